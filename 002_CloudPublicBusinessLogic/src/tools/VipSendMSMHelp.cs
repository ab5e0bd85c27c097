/*
 * Sends SMS codes and looks up SMS platform settings. VipSendSMS derives a Redis key from the
 * phone number through AesHelp.Eecode, reads the value stored there, passes the phone and that
 * value to SendSMSCore, and on "OK" stores the returned code under the same key; any other message
 * is thrown. GetSmsParamType returns a fixed list of type codes with names, and the
 * GetSmsPlatParam and GetSmsPlatParamSub pairs forward to DAVipSendMSMHelp, the DbBase overloads
 * casting to DbFactory first.
 */
using Cloud.ALiYun.Entity;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.tools;
using System;

namespace Cloud.Public.BusinessLogic.tools
{
    /// <summary>
    /// 阿里大于短信发送接口
    /// </summary>
    public class VipSendMSMHelp : BaseBusiness
    {
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="hel"></param>
        public void VipSendSMS(string phone, RedisHelper hel)
        {
            AesHelp hep = new AesHelp();
            string str = phone;
            string ahp = hep.Eecode(str);

            // Whatever is stored under the key (after a successful send, the code from that send)
            // is handed to SendSMS along with the phone.
            string ras = hel.GetString(ahp);
            SendSMSCore core = new SendSMSCore();
           var dbo= core.SendSMS(phone, ras);
            string msg =dbo.GetString("msg");
            string code = dbo.GetString("code");
            if (msg == "OK")
            {
                // Overwrites any earlier value under this key with the new code, with an expiry
                // argument of 3600.
                hel.Set<string>(ahp,code, 3600);
            }
            else
            {
                // Any msg other than exactly "OK" becomes an exception carrying that text, and
                // nothing is cached.
                throw new Exception(msg);
            }
            
        }

        /// <summary>
        /// Codes are strings and the list has no "3"; entries come back in the order shown.
        /// </summary>
        public DbArray GetSmsParamType()
        {
            DbArray dba = new DbArray();

            DbObject dbo = new DbObject();
            dbo.Add("d_type", "0");
            dbo.Add("d_type_name", "充值使用");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "1");
            dbo.Add("d_type_name", "充值");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "2");
            dbo.Add("d_type_name", "反充值");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "4");
            dbo.Add("d_type_name", "订金充值");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "5");
            dbo.Add("d_type_name", "订金反充值");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "6");
            dbo.Add("d_type_name", "订金使用");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "7");
            dbo.Add("d_type_name", "储值变动");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "8");
            dbo.Add("d_type_name", "积分抵扣");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "9");
            dbo.Add("d_type_name", "积分变动");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "10");
            dbo.Add("d_type_name", "积分兑换券");
            dba.Add(dbo);

            dbo = new DbObject();
            dbo.Add("d_type", "11");
            dbo.Add("d_type_name", "发放券");
            dba.Add(dbo);
            return dba;

        }

        public DbObject GetSmsPlatParam(DbFactory db, string d_type)
        {
            CloudDataEntity rest = new CloudDataEntity();
            DAVipSendMSMHelp da = new DAVipSendMSMHelp();
            DbObject obj = da.GetSmsPlatParam(db, d_type);
            return obj;
        }
        /// <summary>
        /// A DbBase that is not a DbFactory makes this cast throw InvalidCastException.
        /// </summary>
        public DbObject GetSmsPlatParam(DbBase db, string d_type)
        {
            CloudDataEntity rest = new CloudDataEntity();
            DAVipSendMSMHelp da = new DAVipSendMSMHelp();
            DbObject obj = da.GetSmsPlatParam((DbFactory)db, d_type);
            return obj;
        }

        public DbArray GetSmsPlatParamSub(DbFactory db, string id)
        {
            CloudDataEntity rest = new CloudDataEntity();
            DAVipSendMSMHelp da = new DAVipSendMSMHelp();
            DbArray arry = da.GetSmsPlatParamSub(db,id);
            return arry;
        }
        public DbArray GetSmsPlatParamSub(DbBase db, string id)
        {
            CloudDataEntity rest = new CloudDataEntity();
            DAVipSendMSMHelp da = new DAVipSendMSMHelp();
            DbArray arry = da.GetSmsPlatParamSub((DbFactory)db, id);
            return arry;
        }
    }
}
