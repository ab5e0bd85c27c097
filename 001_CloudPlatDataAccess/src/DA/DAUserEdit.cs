/*
 * Reads, deletes and inserts plat_useredit rows. query inner-joins each row to its plat_user
 * owner, so rows whose user_id matches no user are left out, and the result is ordered by that
 * user's userid.
 */
using Cloud.Public;

namespace Cloud.Plat.DataAccess.DA
{
    public class DAUserEdit
    {
        public DbArray query(DbFactory db, string code)
        {
            string sql = @"SELECT a.*,b.userid,b.username
FROM plat_useredit a,plat_user b 
WHERE a.user_id=b.id and a.code= @code
ORDER BY b.userid;";

            return db.Query(sql,new{code=code});
        }


        public void del(DbFactory db, string id)
        {
            db.Delete("plat_useredit", new { id = id });
        }

        public void add(DbFactory db, object data,object p)
        {
            db.InsertMerge("plat_useredit", data,p);
        }
    }
}
