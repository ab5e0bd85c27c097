/*
 * Builds the SELECT text for one user's access list in PowerDB(), from the table
 * power_<kind><userid>. Each method returns ids with access = 1, optionally narrowed to selected
 * rows, and optionally tied to a caller-supplied SQL expression. The text is meant for use inside
 * larger queries, for example within EXISTS. All six methods follow the same steps and differ only
 * in the table kind.
 */
using System.Linq;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// 用户权限函数
    /// </summary>
    public static class UserPowerData
    {
        /// <summary>
        /// 机构权限SQL
        /// </summary>
        /// <param name="where">过滤机构条件</param>
        public static string GetDepot(string userid, int selection, string where)
        {
            // For user "u01", GetDepot("u01", 1, "a.depot_id") returns "select power.id from
            // <PowerDB>.dbo.power_dptu01 as power where access = 1 and selection=1 and
            // power.id=a.depot_id".
            string sql = "select power.id from " + CloudHelper.PowerDB() + ".dbo.power_dpt" + userid + " as power where access = 1";
            // Any non-zero selection adds the selection filter. Zero returns every accessible row,
            // whether selected or not.
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            // where is inserted as raw SQL, not as a bound value. A column name makes the query a
            // correlated subquery, and an empty or null value leaves it unrestricted.
            if (!string.IsNullOrEmpty(where))
            {
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }
        /// <summary>
        /// 售卖机构权限SQL
        /// </summary>
        /// <param name="where">过滤机构条件</param>
        public static string GetSetdpt(string userid, int selection, string where)
        {
            // Same pattern as GetDepot, over the sale-depot table power_setdpt<userid>.
            string sql = "select power.id from " + CloudHelper.PowerDB() + ".dbo.power_setdpt" + userid + " as power where access = 1";
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            if (!string.IsNullOrEmpty(where))
            {
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }
        /// <summary>
        /// 商家权限SQL
        /// </summary>
        /// <param name="where">过滤商家条件</param>
        public static string GetMerchant(string userid, int selection, string where)
        {
            // Same pattern, over the merchant table power_jms<userid>.
            string sql = "select power.id from " + CloudHelper.PowerDB() + ".dbo.power_jms" + userid + " as power where access = 1";
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            if (!string.IsNullOrEmpty(where))
            {
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }
        /// <summary>
        /// 模式权限SQL
        /// </summary>
        /// <param name="where">过滤模式条件</param>
        public static string GetStyle(string userid, int selection, string where)
        {
            // Same pattern, over the style table power_sty<userid>.
            string sql = "select power.id from " + CloudHelper.PowerDB() + ".dbo.power_sty" + userid + " as power where access = 1";
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            if (!string.IsNullOrEmpty(where))
            {
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }
        /// <summary>
        /// 供应商权限SQL
        /// </summary>
        /// <param name="where">过滤供应商条件</param>
        public static string GetSupplier(string userid, int selection, string where)
        {
            // Same pattern, over the supplier table power_supp<userid>.
            string sql = "select power.id from " + CloudHelper.PowerDB() + ".dbo.power_supp" + userid + " as power where access = 1";
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            if (!string.IsNullOrEmpty(where))
            {
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }

        /// <summary>
        /// 订购机构权限SQL
        /// </summary>
        /// <param name="where">过滤机构条件</param>
        public static string GetGetdpt(string userid, int selection, string where)
        {
            // Same pattern, over the order-depot table power_getdpt<userid>.
            string sql = "select power.id from " + CloudHelper.PowerDB() + ".dbo.power_getdpt" + userid + " as power where access = 1";
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            if (!string.IsNullOrEmpty(where))
            {
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }
    }
}
