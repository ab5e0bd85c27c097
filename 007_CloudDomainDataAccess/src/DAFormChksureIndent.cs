/*
 * Checks whether an indent code is referenced by u_quota rows or has u_indentsub rows with a
 * nonzero quantity, and writes field values to the u_indent row for that code.
 */
using Cloud.Public;
namespace Cloud.Domain.DataAccess
{
    namespace formchksure
    {
        public class DAFormChksureIndent
        {
            public bool getFormByref(DbFactory db, string id)
            {
                return db.ExistsSql("select top 1 1 from u_quota where cz_id=@id", new { id = id });
            }

            public bool existsformSub(DbFactory db, string id)
            {
                // isnull turns a null nums into 0, so sub rows whose quantity is null or zero
                // never count as a match.
                const string sql = "select top 1 1 from u_indentsub where isnull(nums,0)<>0 and code = @id";
                return db.ExistsSql(sql, new { id = id });
            }

            public void update(DbFactory db, Cloud.Public.DbObject dbObject, string id)
            {
                db.Update("u_indent", dbObject, new { code = id });
            }
        }
    }

}
