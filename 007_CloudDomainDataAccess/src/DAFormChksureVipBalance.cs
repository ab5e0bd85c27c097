/*
 * Checks whether u_vipbalanceprosub has any row for a code, and writes data to the u_vipbalancepro
 * header row for that same code.
 */
using Cloud.Public;
namespace Cloud.Domain.DataAccess
{
    namespace formchksure
    {
        public class DAFormChksureVipBalance
        {
            public bool getformBySub(DbFactory db, string id)
            {
                // With top 1 1 the query can stop at the first matching row, since only existence
                // matters.
                const string sql = @"select top 1 1 from u_vipbalanceprosub where code=@id";

                return db.ExistsSql(sql, new { id = id });
            }

            public void update(DbFactory db, DbObject data, string id)
            {
                db.Update("u_vipbalancepro", data, new { code = id });
            }
        }
    }

}
