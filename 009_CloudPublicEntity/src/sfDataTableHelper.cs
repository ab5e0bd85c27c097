/*
 * Creates and fills DataTables shaped for table-valued parameters. One layout has a single "value"
 * string column, with an optional "s_price" column added on demand. The other has numbered columns
 * value1..valueN. Callers create a table with a Create* method and then append rows with the
 * matching Add* method.
 */
using System.Text;
using System.Data;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 数据创建表
    /// </summary>
    public static class sfDataTableHelper
    {
        /// <summary>
        /// 创建必填项的数据表
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateTypeKeylistTable()
        {
            DataTable dt = new DataTable();
            DataColumn col = new DataColumn("value", typeof(string));
            dt.Columns.Add(col);
            return dt;
        }
        /// <summary>
        /// 增加指定类型行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="value"></param>
        /// <param name="s_price"></param>
        public static void AddTypeKeylistRow(DataTable dt, string value, double s_price)
        {
            // The price column is added on first use, so a table from CreateTypeKeylistTable gains
            // it the first time a priced row is added. Earlier rows keep null there.
            if (!dt.Columns.Contains("s_price"))
            {
                dt.Columns.Add(new DataColumn("s_price", typeof(double)));
            }
            DataRow NewRow = dt.NewRow();
            NewRow["value"] = value;
            NewRow["s_price"] = s_price;
            dt.Rows.Add(NewRow);
        }
        /// <summary>
        /// 增加指定类型行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="value"></param>
        public static void AddTypeKeylistRow(DataTable dt, string value)
        {
            // Requires a "value" column. A priced table accepts these rows and leaves s_price
            // null.
            DataRow NewRow = dt.NewRow();
            NewRow["value"] = value;
            dt.Rows.Add(NewRow);
        }
        /// <summary>
        /// 创建必填项的数据表
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateTypeKeylistTableByColumn(int col_nums)
        {
            DataTable dt = new DataTable();
            DataColumn col = null;
            // Columns are numbered from 1. For example, col_nums 3 gives value1, value2 and
            // value3, and zero or a negative count gives a table with no columns.
            for (int i = 1; i <= col_nums; i++)
            {
                col = new DataColumn("value" + i.ToString(), typeof(string));
                dt.Columns.Add(col);
            }
            return dt;
        }
        /// <summary>
        /// 增加指定类型行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="obj"></param>
        public static void AddTypeKeylistRowByColumn(DataTable dt, DbObject obj)
        {
            DataRow NewRow = dt.NewRow();
            // Reads value1..valueN, where N is the object's total key count. Any other keys still
            // raise N, and an N larger than the table's column count makes the row indexer throw.
            for (int i = 1; i <= obj.Count; i++)
            {
                NewRow["value" + i.ToString()] = obj.GetString("value" + i.ToString());
            }
            dt.Rows.Add(NewRow);
        }
    }
}
