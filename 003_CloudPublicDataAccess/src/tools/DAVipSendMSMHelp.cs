/*
 * Reads SMS platform settings: the newest parameter row for a type, on the platform chosen by
 * configuration, and the parameter names listed under a parameter row's id.
 */
using System.Text;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.tools
{
    public class DAVipSendMSMHelp
    {
        #region GetSmsPlatParam
        /// <summary>
        /// GetSmsPlatParam
        /// </summary>
        /// <returns></returns>
        public DbObject GetSmsPlatParam(DbFactory db, string d_type)
        {
            #region sql
            int plat_type = 0;
            
            string SendSms = ConfigHelper.GetValue("SendSms");
            // Only the configured value "mandao" selects platform 1; any other value leaves it at
            // 0.
            if (SendSms == "mandao")
            {
                plat_type = 1;
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // A NULL plat_type counts as 0, so rows with no platform set still match when the
            // setting is 0. TOP 1 with cr_date descending picks the newest matching row.
            sql.AppendLine(@"
SELECT TOP 1 t1.* 
FROM dbo.u_smsparam AS t1
WHERE t1.d_type = @d_type AND ISNULL(t1.plat_type, 0) = '" + plat_type.ToString() + @"'
ORDER BY t1.cr_date DESC");
            return db.QueryItem(sql.ToString(), new { d_type });
            #endregion
        }
        #endregion

        #region GetSmsPlatParamSub
        /// <summary>
        /// GetSmsPlatParamSub
        /// </summary>
        /// <returns></returns>
        public DbArray GetSmsPlatParamSub(DbFactory db, string id)
        {
            #region sql
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Returns the parameter names in creation order.
            sql.AppendLine(@"
SELECT a.param_name
FROM u_smsparamsub AS a 
WHERE a.code = @id
ORDER BY a.cr_date");
            return db.Query(sql.ToString(), new { id });
            #endregion
        }
        #endregion
    }
}
