/*
 * Returns the standard menu list for the requested app_ver and the configured AppVersion, narrowed
 * by at most one filter. filter_file takes precedence and keeps entries whose modulename equals it
 * exactly; otherwise filter_search keeps entries whose itemid text or itemname contains it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data.SqlClient;

namespace Cloud.Plat.DataAccess.DA
{
    public partial class DAMenuRegister
    {
        /// <summary>
        /// 获取标准菜单
        /// </summary>
        /// <returns></returns>
        public List<PlatMenuEntity> getMenus(CloudParamEntity p)
        {
            List<PlatMenuEntity> list = new List<PlatMenuEntity>();
            string appVersion = CloudHelper.GetAppConfig("AppVersion");
            if (p.CheckParameter("filter_file"))
            {
                list = GetMenuList(p.Get("app_ver").AsInt32, appVersion).Where(j => j.modulename == p.Get("filter_file").Value).ToList();
            }
            else if (p.CheckParameter("filter_search"))
            {
                string search = p.Get("filter_search").Value;
                // Matching is case-sensitive substring matching, so searching "15" keeps itemid
                // 100150 and any itemname containing "15".
                list = GetMenuList(p.Get("app_ver").AsInt32, appVersion).Where(j => (j.itemid.ToString().Contains(search) || j.itemname.Contains(search))).ToList();
            }
            else
            {
                list = GetMenuList(p.Get("app_ver").AsInt32, appVersion);
            }

            return list;
        }
    }
}
