/*
 * Runs two form checks through DAFormCheckDomain on a caller's DbFactory: whether a depot is
 * locked on a date, and whether a user's rows for an item carry a true bysure flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud.Domain.DataAccess;
using Cloud.Public;
using System.Data;
namespace Cloud.Domain.BusinessLogic
{
    public class BLFormCheckDomain
    {
        /// <summary>
        /// 仓库锁定检查
        /// </summary>
        public bool CheckDepotLock(DbFactory db, string depot_id, DateTime date)
        {
            DAFormCheckDomain sd = new DAFormCheckDomain();
            // Compares dates only, so with a lock date of the 5th, any time on the 5th or earlier
            // returns true.
            if (sd.getDepotLockdate(db, depot_id).Date >= date.Date)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 四权分立检查
        /// </summary>
        public bool CheckAuthority(DbFactory db, string userid,string itemid)
        {
            DAFormCheckDomain sd = new DAFormCheckDomain();
                DataTable dt = sd.getbysure(db, userid, itemid);
                List<string> bysure = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    bysure.Add(dr["bysure"].ToString());
                }
                // Passes only if some row's text reads exactly "True", and no rows gives false.
                return bysure.Contains("True");
        }
    }
}
