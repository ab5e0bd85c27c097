/*
 * Returns the active (states=1) b_look rows for one numeric code, ordered by showorder then name,
 * serialized to JSON.
 */
using System.Linq;
using System.Text;

namespace Cloud.Public.DataAccess.archives
{
    [ApiAttr("常用资料类别表数据处理")]
    public class DAArchivesLook
    {
        public string Query(DbBase db, int code, CloudParamEntity p)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"select * from b_look where code=@code and states=1");
            sb.AppendLine("order by showorder,name");

            return JsonHelper.ModelToJson(db.QueryTable(sb.ToString(), new { code = code }));
        }
    }
}
