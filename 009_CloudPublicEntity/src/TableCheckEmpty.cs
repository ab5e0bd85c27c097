/*
 * Checks a data record against the fields marked required (bynotnull = 1) in s_tabledit for one
 * table code, joined to view_table_fieldsub for display names and ordering. If any required field
 * is null or empty in the record, it throws a ResultException naming the first such field in
 * display order.
 */
using System.Text;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 保存的时候判断必填项是否存在
    /// </summary>
    public class TableCheckEmpty
    {
        /// <summary>
        /// 保存的时候判断必填项是否存在
        /// </summary>
        public void CheckEmpty(DbFactory db,int table_id,DbObject data)
        {
            // ISNULL treats an unset bynotnull as not required. ORDER BY showorder decides which
            // missing field is reported first.
            var array_edit = db.Query(@"SELECT a.*,b.name,b.comment 
FROM dbo.s_tabledit a,dbo.view_table_fieldsub b 
WHERE a.code = @id AND a.code = b.code AND a.fieldname = b.fieldname 
	AND ISNULL(a.bynotnull,0) = 1
ORDER BY b.showorder;
", new { id = table_id });
            foreach (DbObject item in array_edit)
            {
                // Stops at the first empty field, so the error message names only one field even
                // when several are missing.
                if (data.IsNullOrEmpty(item.GetString("fieldname")))
                {
                    throw new ResultException("字段【" + item.GetString("name") + "】已设置必填，不许为空！");
                }
            }

        }
    }
}
