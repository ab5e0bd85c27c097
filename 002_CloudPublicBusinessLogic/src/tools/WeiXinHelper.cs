/*
 * Holds one card payment's depot, description, amount, auth code and openid, and carries it out
 * through MicroPayPost. The constructor rejects non-positive amounts and keeps the amount as a
 * string. PayCard loads the depot's WeChat Pay settings through DAWeiXinHelper, copies amount,
 * auth code and description into a WeiXinPayCarEntity, and returns the result of
 * MicroPayPost.PayCard for both.
 */
using System.Text;
using Cloud.WeiXin.Entity;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.tools;
using DotNet.Utilities;

namespace Cloud.Public.BusinessLogic.tools
{
    /// <summary>
    /// 微信相关的操作
    /// </summary>
    public class WeiXinHelper
    {
        /// <summary>
        /// 网点ID
        /// </summary>
        public string depot_id { get; private set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string depict { get; private set; }
        /// <summary>
        /// 金额
        /// </summary>
        public string amount { get; private set; }
        /// <summary>
        /// 支付认证码
        /// </summary>
        public string auth_code { get; private set; }
         /// <summary>
        /// openid用户代码
        /// </summary>
        public string openid { get; private set; }
        /// <summary>
        /// The amount arrives as an int, so 1500 becomes "1500". Zero or less throws
        /// ResultException after openid, depot_id and depict are set but before auth_code is.
        /// </summary>
        public WeiXinHelper(string depot_id, string depict, int _amount, string auth_code,string openid)
        {
            this.openid = openid;
            this.depot_id = depot_id;
            this.depict = depict;
            if(_amount>0)
                amount = _amount.ToString();
            else
                throw new ResultException("金额必须大于0！");
            this.auth_code = auth_code;
        }

        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public WeiXinPayResult PayCard(DbBase db, CloudParamEntity p)
        {
            // Throws ResultException when the depot has no settings row, before any payment is
            // sent.
            WeiXinAppEntity App = GetAppEntity(db);
            
            WeiXinPayCarEntity WechatPayCar = new WeiXinPayCarEntity();
            WechatPayCar.amount = this.amount;
            WechatPayCar.auth_code = this.auth_code;
            WechatPayCar.depict = this.depict;

            MicroPayPost micro = new MicroPayPost();
            return micro.PayCard(App, WechatPayCar);
        }

        /// <summary>
        /// 获取微信APP应用信息
        /// </summary>
        /// <returns></returns>
        private WeiXinAppEntity GetAppEntity(DbBase db)
        {
            WeiXinAppEntity app = new WeiXinAppEntity();
            DAWeiXinHelper da = new DAWeiXinHelper();
            DbObject obj = da.getDepotEntity(db, depot_id);
            // An empty object is the sign that no WeChat Pay configuration exists for this depot.
            if (obj.Count == 0)
            {
                throw new ResultException("店铺微信支付参数未配置！");
            }
            app.APPID = obj.GetString("wx_APPID");
            app.APPID = obj.GetString("wx_APPID");
            app.MCHID = obj.GetString("wx_MCHID");
            app.KEY = obj.GetString("wx_KEY");
            app.APPSECRET = obj.GetString("wx_APPSECRET");
            app.SSLCERT_PATH = obj.GetString("wx_SSLCERT_PATH");
            app.SSLCERT_PASSWORD = obj.GetString("wx_SSLCERT_PASSWORD");
            app.NOTIFY_URL = obj.GetString("wx_NOTIFY_URL");
            app.IP = obj.GetString("wx_IP");
            app.PROXY_URL = obj.GetString("wx_PROXY_URL");
            // The two level fields are read as integers; every other setting is copied as a
            // string.
            app.REPORT_LEVENL = obj.GetInt32("wx_REPORT_LEVENL");
            app.LOG_LEVENL = obj.GetInt32("wx_LOG_LEVENL");
            return app;
        }
    }
}
