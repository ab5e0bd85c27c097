/*
 * Runs the same vip_balancesub existence check and vip_balance header update as
 * DAFormChksureVipBalanceRecord, both keyed on code.
 */
using Cloud.Public;
namespace Cloud.Domain.DataAccess
{
    namespace formchksure
    {
        public class DAFormChksureVipRefBalanceRecord
        {
            public bool getformBySub(DbFactory db, string id)
            {
                const string sql = @"select top 1 1 from vip_balancesub where code=@id";
                // A true result means at least one sub row exists for this code.
                return db.ExistsSql(sql, new { id = id });
            }

            public void update(DbFactory db, DbObject data, string id)
            {
                db.Update("vip_balance", data, new { code = id });
            }
        }

    }

}
