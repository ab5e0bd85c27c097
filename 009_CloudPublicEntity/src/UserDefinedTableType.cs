/*
 * A DataTable that can be reshaped into the column layouts sent as table-valued parameters. Each
 * create_type_* method wipes the current columns and rows and defines one layout. Add2 then fills
 * a row from a DbObject, copying only the keys that match a column name.
 */
using System;
using System.Data;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// 数据库临时表实体，用于TVP参数传递
    /// </summary>
    public class UserDefinedTableType : DataTable
    {
        /// <summary>
        /// 数量信息
        /// </summary>
        public void create_type_clothing_nums()
        {
            // Rows are cleared along with columns, so calling a create_type_* method throws away
            // any data already added.
            this.Columns.Clear();
            this.Rows.Clear();
            this.Columns.Add("clothing_id", typeof(string));
            this.Columns.Add("nums", typeof(int));
        }
        /// <summary>
        /// 数据项
        /// </summary>
        public void create_type_data_keylist()
        {
            this.Columns.Clear();
            this.Rows.Clear();
            this.Columns.Add("value", typeof(string));
        }
        /// <summary>
        /// 批量行数据
        /// </summary>
        /// <param name="obj"></param>
        public void Add2(DbObject obj)
        {
            DataRow row = this.NewRow();
            foreach (var key in obj.Keys)
            {
                // Keys with no matching column are skipped. Columns with no matching key keep
                // their default value in the new row.
                if (this.Columns.Contains(key))
                {
                    row[key] = obj.GetValue(key);
                }
            }
            this.Rows.Add(row);
        }
    }
}
