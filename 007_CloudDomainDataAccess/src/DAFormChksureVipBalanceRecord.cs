/*
 * Checks for vip_balancesub rows under a code and writes data to the vip_balance header row with
 * that code.
 */
using Cloud.Public;
namespace Cloud.Domain.DataAccess
{
    namespace formchksure
    {
        public class DAFormChksureVipBalanceRecord
        {
            public bool getformBySub(DbFactory db, string id)
            {
                const string sql = @"select top 1 1 from vip_balancesub where code=@id";

                return db.ExistsSql(sql, new { id = id });
            }

            public void update(DbFactory db, DbObject data, string id)
            {
                // The anonymous object names code as the column matched against id when the update
                // is applied.
                db.Update("vip_balance", data, new { code = id });
            }
        }
    }
}
