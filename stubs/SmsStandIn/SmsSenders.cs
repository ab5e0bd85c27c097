// Replacement for the carriers' SMS SDKs (ManDao, Alidayu, Tencent), which no registry serves:
// each sender writes the message to the local outbox (SmsOutbox) and answers "OK".
using System.Collections.Generic;
using Cloud.Public;

namespace Cloud.ALiYun.Entity.ManDao
{
    /// <summary>
    /// One message: mobile and text.
    /// </summary>
    public class ManDaoEntity
    {
        public string mobile { get; set; }
        public string content { get; set; }
    }

    public class ManDaoSmsSend
    {
        private readonly CloudParamEntity param;

        public ManDaoSmsSend(CloudParamEntity p)
        {
            param = p;
        }

        /// <summary>
        /// Sends the content as it is; MessageInfo is "OK".
        /// </summary>
        public CloudDataEntity SendSms(DbFactory db, ManDaoEntity sms)
        {
            SmsOutbox.Send(sms.mobile, sms.content);
            return new CloudDataEntity { MessageInfo = "OK" };
        }
    }
}

namespace Cloud.ALiYun.Entity.Alidayu
{
    public class SendSmsPlat
    {
        /// <summary>
        /// Sends a template message: the sign name, template code and its parameters (JSON).
        /// </summary>
        public string GetSmsPlat(string mobile, string accessKeyId, string accessKeySecret, string signName, string templateCode, string templateParam)
        {
            SmsOutbox.Send(mobile, "【" + signName + "】" + templateCode + " " + templateParam);
            return "OK";
        }
    }
}

namespace Cloud.ALiYun.Entity.Tencentyu
{
    public class TencentSMSSend
    {
        /// <summary>
        /// Sends a template message with its values in order; msg is "OK".
        /// </summary>
        public DbObject Send(string mobile, List<string> values, string signName, string templateId)
        {
            SmsOutbox.Send(mobile, signName + templateId + " " + string.Join(",", values));
            DbObject result = new DbObject();
            result.Add("msg", "OK");
            return result;
        }
    }
}
