/*
 * Turns a DbArray into a one- or two-column string DataTable, adding one row per element in the
 * array's order. This lets a list of records be passed as a table parameter.
 */
using System.Text;
using System.Data;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// 数据类型参数
    /// </summary>
    public class sfDataTypeParamter
    {
        /// <summary>
        /// 数据项表参数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fieldname"></param>
        /// <returns></returns>
        public DataTable CreateDataItemValueTable(DbArray data, string fieldname)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("value", typeof(string));
            // Each element contributes the string form of the named field. An empty array gives a
            // table with its column and no rows.
            foreach (DbObject obj in data)
            {
                dt.Rows.Add(new object[]{
                    obj.GetString(fieldname)
                });
            }
            return dt;
        }
        /// <summary>
        /// 数据项键值表参数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="keyfield"></param>
        /// <param name="valuefield"></param>
        /// <returns></returns>
        public DataTable CreateDataKeyValueTable(DbArray data,string keyfield, string valuefield)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("value", typeof(string));
            // The key field goes to "name" and the value field to "value", in that column order.
            // Duplicate keys are kept as separate rows.
            foreach (DbObject obj in data)
            {
                dt.Rows.Add(new object[]{
                    obj.GetString(keyfield),
                    obj.GetString(valuefield)
                });
            }
            return dt;
        }

    }
}
