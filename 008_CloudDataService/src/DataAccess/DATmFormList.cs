/*
 * Adds and deletes tm_formlist rows. The deletes name the table through the database returned by
 * DbHelper2.GetDbLabelName() and cast db to DbFactory, which throws for any other type.
 */
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    public class DATmFormList
    {
        public void add(DbFactory db, object data)
        {
            db.Insert("tm_formlist", data);
        }

        public void delete(DbBase db, string code)
        {
            string str = "delete from "+ DbHelper2.GetDbLabelName() + ".dbo.tm_formlist where code = @code";
            ((DbFactory)db).Execute(str, new object[] { new { code } });
        }
        public void deleteform(DbBase db, string code, int menuid)
        {
            string p = "delete from "+ DbHelper2.GetDbLabelName() + ".dbo.tm_formlist where code = @code and menuid=@menuid";
            ((DbFactory)db).Execute(p, new object[] { new { code, menuid } });
        }

    }
}
