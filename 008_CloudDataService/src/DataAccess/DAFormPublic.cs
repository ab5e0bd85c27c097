/*
 * Reads the date values that gate document dates for depots and merchants. Both lock-date readers
 * add one day in SQL and drop the time part, so a caller gets the first day after the lock. A
 * missing lock date falls back to the ISNULL default, so the result is the day after that default.
 * checkInventory compares a date against the latest approved depot inventory.
 */
using System;

using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 表单
    /// </summary>
    public class DAFormPublic
    {
        /// <summary>
        /// 获取门店日结的时间-已经加上1天
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public DateTime GetdepotLockdate(DbFactory db, string depot_id)
        {
            // dateadd runs after ISNULL, so a null zmlockdate still yields a value, namely the
            // fallback plus one day.
            string sql = @"SELECT dateadd(dd,1,ISNULL(zmlockdate,'1900-01-01')) AS lockdate 
FROM dbo.b_depot
WHERE id = @depot_id";
            DbObject _jdata = db.QueryItem(sql, new { depot_id });
            return _jdata.GetDateTime("lockdate").Date;
        }

        /// <summary>
        /// 判断盘点时间是否合法
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool checkInventory(DbFactory db, string depot_id, DateTime date)
        {
            // If QueryItem returns nothing, the method answers false, meaning no approved
            // inventory blocks the date.
            bool _bool = false;
            // MAX over no rows gives NULL, and ISNULL turns it into the fallback date, so a depot
            // with no approved type 0 or 1 inventory still returns one row.
            DbObject _jtem = db.QueryItem(@"select CAST(ISNULL(max(set_date),'1900-01-01') AS DATE) as date from 
view_u_inventory 
where chk_sure > 0 and depot_id = @depot_id and d_type in(0,1)
", new { depot_id });

            if (_jtem.IsEmpty())
                return _bool;

            // Both sides are compared by date only. The result is true when the latest approved
            // inventory falls on or after the given day, including the same day.
            return _jtem.GetDateTime("date").Date >= date.Date;
        }

        /// <summary>
        /// 获取商家日结的时间-已经加上1天
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public DateTime GetMerchantLockdate(DbFactory db, string merchant_id)
        {
            // Same pattern as GetdepotLockdate, but it reads cert_zmlockdate from b_merchant.
            string sql = @"
SELECT dateadd(dd,1,ISNULL(cert_zmlockdate,'1900-01-01')) AS lockdate 
FROM dbo.b_merchant
WHERE id = @merchant_id";
            DbObject _jdata = db.QueryItem(sql, new { merchant_id });
            return _jdata.GetDateTime("lockdate").Date;
        }
    }
}
