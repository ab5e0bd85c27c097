/*
 * Enforces a per-user limit on how far back a report query may reach. It reads the user's
 * byretailday from plat_user, and a value of zero means there is no limit. Otherwise it throws
 * when the start or end of the range falls on or before the cutoff day.
 */
using System;

using Cloud.Public.Entity;
using Cloud.Public.DataAccess.fields;
using Cloud.Public.DataAccess;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 报表公共检查接口
    /// </summary>
    [ApiAttr("报表公共检查接口")]
    public class BLPublicReportCheck
    {
        public void CheckDate(DbFactory db,DateTime filter_begdate,DateTime filter_enddate,CloudParamEntity p) {
            DbObject userObj = db.QueryItem("SELECT byretailday FROM plat_user AS a WHERE a.id = @user_id",new QueryParam<string>(p.User_Id));

            int byRetailDay = userObj.GetInt32("byretailday");

            if (byRetailDay != 0)
            {
                int byretailday = byRetailDay;
                string s, d;
                // Formatting to yyyy-MM-dd and parsing back drops the time of day, so the cutoff
                // is measured from today's midnight.
                s = DateTime.Now.ToString("yyyy-MM-dd");
                DateTime date = Convert.ToDateTime(s);
                // Example: with byretailday 7 the cutoff is midnight seven days before today. A
                // begin or end at that midnight or earlier throws, while any later time passes.
                date = date.AddDays(-1 * byretailday);
                d = date.ToShortDateString();
                #region
                if (Convert.ToDateTime(filter_begdate) <= Convert.ToDateTime(d))
                {
                    throw new Exception("【用户常规权限】查询开始时间超出【" + byretailday.ToString() + "】天！");
                }
                if (Convert.ToDateTime(filter_enddate) <= Convert.ToDateTime(d))
                {
                    throw new Exception("【用户常规权限】查询结束时间超出【" + byretailday.ToString() + "】天！");
                }
                #endregion
            }
        }
    }
}
