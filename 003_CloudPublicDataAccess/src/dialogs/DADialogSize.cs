/*
 * Returns every b_size row as JSON, ordered by showorder then sizeid, each with a selection column
 * fixed at unchecked bit 0.
 */
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using System.Linq;

namespace Cloud.Public.DataAccess.dialogs
{
    [ApiAttr("尺码选择对话框数据处理")]
    public class DADialogSize
    {
        public string Query(DbBase db)
        {
            string sql = @"select cast(0 as bit) as selection,* from b_size order by showorder,sizeid;";

            return JsonHelper.ModelToJson(db.QueryTable(sql));
        }
    }
}
