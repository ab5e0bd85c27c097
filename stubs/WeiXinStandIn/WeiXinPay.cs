// Stand-in for the WeChat Pay SDK (namespace Cloud.WeiXin.Entity), which no registry serves: a
// plain stand-in, not a payment service. Every card payment answers unpaid unless a test's own
// call sets MicroPayPost.Answer.
namespace Cloud.WeiXin.Entity
{
    /// <summary>
    /// A shop's WeChat Pay application settings.
    /// </summary>
    public class WeiXinAppEntity
    {
        public string APPID { get; set; }
        public string MCHID { get; set; }
        public string KEY { get; set; }
        public string APPSECRET { get; set; }
        public string SSLCERT_PATH { get; set; }
        public string SSLCERT_PASSWORD { get; set; }
        public string NOTIFY_URL { get; set; }
        public string IP { get; set; }
        public string PROXY_URL { get; set; }
        public int REPORT_LEVENL { get; set; }
        public int LOG_LEVENL { get; set; }
    }

    /// <summary>
    /// One card payment: amount in cents, the customer's authorisation code, the description.
    /// </summary>
    public class WeiXinPayCarEntity
    {
        public string amount { get; set; }
        public string auth_code { get; set; }
        public string depict { get; set; }
    }

    public enum WeiXinPayEnum
    {
        Cuccess,
        Unpaid,
    }

    /// <summary>
    /// What the payment service answered.
    /// </summary>
    public class WxPayData
    {
        public string transaction_id { get; set; }
    }

    public class WeiXinPayResult
    {
        public WeiXinPayEnum PayStates { get; set; }
        public string ResultMessage { get; set; }
        public WxPayData PayData { get; set; }
    }

    public class MicroPayPost
    {
        /// <summary>
        /// The answer a test sets for the next payments; null answers unpaid.
        /// </summary>
        public static WeiXinPayResult Answer { get; set; }

        public WeiXinPayResult PayCard(WeiXinAppEntity app, WeiXinPayCarEntity card)
        {
            return Answer ?? new WeiXinPayResult { PayStates = WeiXinPayEnum.Unpaid, ResultMessage = "未支付", PayData = new WxPayData() };
        }
    }
}
