/*
 * Loads which fields of one table code are editable (byedit = 1 in s_tabledit) and answers lookups
 * by field name. Names are upper-cased both when stored and when looked up, so Get ignores case.
 * Fields not listed are reported as not editable.
 */
using System;
using System.Text;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// table_edit表查询类
    /// </summary>
    public class sfTableEdit
    {
        DbObject obj = new DbObject();
        /// <summary>
        /// table_edit表查询类加载
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        public sfTableEdit(DbFactory db,int code)
        {
            DbArray array = db.Query("SELECT * FROM s_tabledit where code = @code and byedit = 1", new object[]{
                new {code = code}
            });

            foreach (DbObject o in array)
            {
                // Only the key matters; the stored true is never read back, because Get checks key
                // presence alone.
                obj.Add(o.GetString("fieldname").ToUpper(), true);
            }
        }
        /// <summary>
        /// 返回字段是否可编辑
        /// </summary>
        /// <param name="fieldname"></param>
        /// <returns></returns>
        public bool Get(string fieldname)
        {
            // A null fieldname throws here, since ToUpper is called on it.
            return obj.ContainsKey(fieldname.ToUpper());
        }
    }
}
