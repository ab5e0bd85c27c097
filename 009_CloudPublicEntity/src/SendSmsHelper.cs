/*
 * Queues SMS messages by rendering a text template and inserting one row per call into the
 * sms_message table. A caller sets Self, Fmt_Message, TelPhone, the template-parameter properties
 * and the SendSmsTemplate values, then calls Add for a plain row or Add_Sure for a row marked as
 * sent. Both of these choose the destination phone and call GetMsgValue. GetMsgValue first fills
 * $-placeholders from the template values, then fills member and coupon placeholders from
 * vip_user, vip_account and vip_ticketsub. StyleAttributeFiled is separate: it maps a style
 * attribute label to a column name and a code.
 */
using Cloud.Public;
using System;
using System.Linq;
using System.Text;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// Holds the settings for one message; the same instance can render and insert several times,
    /// and every method reads the shared _SmsEntity values and the dbcon connection.
    /// </summary>
    public class SendSmsHelper
    {
        /// <summary>
        /// Starts as an empty template built in the constructor and can be replaced through
        /// SmsEntity; its Vipcode keys every member lookup and its Ticketid keys the coupon lookup.
        /// </summary>
        private SendSmsTemplate _SmsEntity;
        /// <summary>
        /// Connection given to the constructor; every query and insert in this class goes through
        /// it.
        /// </summary>
        private DbFactory dbcon;

        public SendSmsHelper(DbFactory _db)
        {
            dbcon = _db;
            _SmsEntity = new SendSmsTemplate();
        }

        /// <summary>
        /// Add and Add_Sure read Self.SystemParams, so this must be set before either is called or
        /// a NullReferenceException follows.
        /// </summary>
        public BaseBusiness Self { set; get; }

        /// <summary>
        /// Template text containing $Name placeholders; it must be non-null when GetMsgValue runs,
        /// because string.Replace is called on it directly.
        /// </summary>
        public string Fmt_Message { set; get; }

        public string TelPhone
        {
            set;
            get;
        }

        /// <summary>
        /// Copied unchanged into sm_template_param by both insert methods.
        /// </summary>
        public string TemplateParam
        {
            set;
            get;
        }
        /// <summary>
        /// 0:发送的参数，1会议费，2标准费
        /// </summary>
        public string TemplateParam_Type
        {
            set;
            get;
        }


        public SendSmsTemplate SmsEntity
        {
            set { _SmsEntity = value; }
            get { return _SmsEntity; }
        }
        /// <summary>
        /// 添加发送短信
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setdate">计划发送时间</param>
        /// <param name="comment">备注信息</param>
        public void Add(CloudParamEntity param, DateTime setdate, string comment = "无")
        {
            // Phone defaults to TelPhone and is overridden only when parameter P1012004 is true
            // and the member's sms_phone is not blank; e.g. TelPhone "A" with a blank sms_phone
            // keeps "A".
            string Phone = TelPhone;
            if (Self.SystemParams.GetBoolean("P1012004"))
            {
                DbObject vipPhone = dbcon.QueryItem("SELECT sms_phone FROM dbo.vip_user WHERE vipcode = @vipcode", _SmsEntity.Vipcode);
                if (!string.IsNullOrWhiteSpace(vipPhone.GetString("sms_phone")))
                {
                    Phone = vipPhone.GetString("sms_phone");
                }
            }
            // The row is written with sm_sendtype 0, sm_resend 0 and no sm_senddate, and sm_date
            // holds the planned send time; building sm_sms runs GetMsgValue, which queries the
            // database before this insert.
            dbcon.Insert("sms_message", new
            {
                sm_id = CloudHelper.NewId(),
                sm_sms = GetMsgValue(),
                sm_date = setdate,
                sm_sendtype = 0,
                sm_phone = Phone,
                sm_adddate = DateTime.Now,
                sm_user = param.UserName,
                sm_template_param = TemplateParam,
                sm_template_param_type = TemplateParam_Type,
                sm_resend = 0,
                sm_remark = comment
            });

        }
        /// <summary>
        /// Uses the same phone choice and message rendering as Add, but stores sm_sendtype 1,
        /// sm_resend 1 and sm_senddate set to the current time.
        /// </summary>
        public void Add_Sure(CloudParamEntity param, DateTime setdate, string comment = "无")
        {
            string Phone = TelPhone;
            if (Self.SystemParams.GetBoolean("P1012004"))
            {
                DbObject vipPhone = dbcon.QueryItem("SELECT sms_phone FROM dbo.vip_user WHERE vipcode = @vipcode", _SmsEntity.Vipcode);
                if (!string.IsNullOrWhiteSpace(vipPhone.GetString("sms_phone")))
                {
                    Phone = vipPhone.GetString("sms_phone");
                }
            }
            dbcon.Insert("sms_message", new
            {
                sm_id = CloudHelper.NewId(),
                sm_sms = GetMsgValue(),
                sm_date = setdate,
                sm_sendtype = 1,
                sm_senddate = DateTime.Now,
                sm_phone = Phone,
                sm_adddate = DateTime.Now,
                sm_user = param.UserName,
                sm_template_param = TemplateParam,
                sm_template_param_type = TemplateParam_Type,
                sm_resend = 1,
                sm_remark = comment
            });

        }

        /// <summary>
        /// Replacements run in a fixed order, and string.Replace with a null value removes the
        /// placeholder, so an unset Username makes $Username disappear. The database-backed
        /// placeholders are filled last, and only those still left in the text are changed.
        /// </summary>
        public string GetMsgValue()
        {
            var msg = Fmt_Message;
            msg = msg.Replace("$Username", _SmsEntity.Username);
            msg = msg.Replace("$Vipcode", _SmsEntity.Vipcode);
            msg = msg.Replace("$Sellid", _SmsEntity.Sellid);
            msg = msg.Replace("$Depotid", _SmsEntity.Depotid);
            msg = msg.Replace("$Dptname", _SmsEntity.Dptname);
            msg = msg.Replace("$Moveid", _SmsEntity.Moveid);
            msg = msg.Replace("$Setdptname", _SmsEntity.Setdptname);
            msg = msg.Replace("$Brithcon", _SmsEntity.Brithcon);
            msg = msg.Replace("$Ticketid", _SmsEntity.Ticketid);
            msg = msg.Replace("$Nums", _SmsEntity.Nums.ToString());
            msg = msg.Replace("$Sums", _SmsEntity.Sums.ToString());
            // An unset DateTime renders as "0001-01-01", because DateTime is a value type and
            // defaults to its minimum.
            msg = msg.Replace("$Begdate", _SmsEntity.Begdate.ToString("yyyy-MM-dd"));
            msg = msg.Replace("$Enddate", _SmsEntity.Enddate.ToString("yyyy-MM-dd"));
            msg = msg.Replace("$Nowdate", _SmsEntity.Nowdate.ToString("yyyy-MM-dd"));
            msg = msg.Replace("$Nowtime", _SmsEntity.Nowtime.ToString("yyyy-MM-dd HH:mm:ss"));
            msg = msg.Replace("$Concentum", _SmsEntity.Concentum.ToString());
            msg = msg.Replace("$Zscentum", _SmsEntity.Zscentum.ToString());
            msg = msg.Replace("$Chgcentum", _SmsEntity.Chgcentum.ToString());
            msg = msg.Replace("$Chgsums", _SmsEntity.Chgsums.ToString());
            msg = msg.Replace("$Ticketce", _SmsEntity.Ticketce.ToString());
            msg = msg.Replace("$Ticketsums", _SmsEntity.Ticketsums.ToString());
            // This must run before the $Ticeff replacement; otherwise "$Ticeff" would match the
            // start of "$Ticeff_Endtime" and leave the value followed by "_Endtime".
            msg = msg.Replace("$Ticeff_Endtime", _SmsEntity.Ticeff_Endtime.ToString("yyyy-MM-dd"));
            // $Ticeff is filled here only when Ticeff is set; otherwise it is left for
            // GetFmtTicketInfo to fill from the coupon row or with the "已失效" text.
            if (null != _SmsEntity.Ticeff)
                msg = msg.Replace("$Ticeff", _SmsEntity.Ticeff.ToString());
            msg = msg.Replace("$FcalcSums", _SmsEntity.FcalcSums.ToString());
            msg = msg.Replace("$VIPnums", _SmsEntity.VIPnums.ToString());
            msg = msg.Replace("$VIPsums", _SmsEntity.VIPsums.ToString());
            msg = msg.Replace("$VIPfcalcsums", _SmsEntity.VIPfcalcsums.ToString());
            msg = msg.Replace("$Nowcentum", _SmsEntity.Nowcentum.ToString());
            msg = msg.Replace("$Retailid", _SmsEntity.Retailid);
            msg = msg.Replace("$LastSums", _SmsEntity.LastSums.ToString());
            // Each helper issues at least one query, so rendering a message always touches the
            // database even when the template has no member or coupon placeholders.
            msg = GetFmtVipInfo(msg);
            msg = GetFmtTicketInfo(msg);

            return msg;
        }

        /// <summary>
        /// With a blank Ticketid the remaining $Ticeff becomes "已失效" without any query; otherwise
        /// the coupon row found by ticket_box supplies the dates.
        /// </summary>
        private string GetFmtTicketInfo(string s)
        {
            if (string.IsNullOrWhiteSpace(_SmsEntity.Ticketid))
            {
                s = s.Replace("$Ticeff", "已失效");
            }
            else
            {
                var item = dbcon.QueryItem("select * from vip_ticketsub where ticket_box = @Ticketid", _SmsEntity.Ticketid);

                s = s.Replace("$Ticeff_Endtime", item.GetString("enddate") ?? "");
                // Joins the row's dates with a tilde, e.g. begdate "X" and enddate "Y" give "X~Y".
                s = s.Replace("$Ticeff", item.GetString("begdate") + "~" + item.GetString("enddate"));
            }

            return s;
        }

        /// <summary>
        /// Looks up the member row by Vipcode once and fills $Vipname, $Usex, $Brithday and
        /// $Vipcentum from it, plus one account query when the row exists.
        /// </summary>
        private string GetFmtVipInfo(string s)
        {
            var vipuserItem = dbcon.QueryItem("select * from vip_user where vipcode=@vipcode", _SmsEntity.Vipcode);

            s = s.Replace("$Vipname", vipuserItem.GetString("name"));
            // st_sex "男" maps to "先生" and "女" maps to "女士"; any other value, including a missing
            // row, removes $Usex.
            if (vipuserItem.GetString("st_sex") == "男")
            {
                s = s.Replace("$Usex", "先生");
            }
            else if (vipuserItem.GetString("st_sex") == "女")
            {
                s = s.Replace("$Usex", "女士");
            }
            else
            {
                s = s.Replace("$Usex", "");
            }

            // An empty birthday becomes "保密"; otherwise only the month and day are shown, e.g.
            // 1990-03-07 gives "03-07".
            if (vipuserItem.IsNullOrEmpty("st_birthday"))
            {
                s = s.Replace("$Brithday", "保密");
            }
            else
            {
                s = s.Replace("$Brithday", vipuserItem.GetDateTime("st_birthday").ToString("MM-dd"));
            }

            // With no member row the points default to "0" and the account query is skipped;
            // otherwise centum is read as an integer from the account linked by the member's id.
            if (vipuserItem.IsEmpty())
                s = s.Replace("$Vipcentum", "0");
            else
            {
                var dt = dbcon.QueryItem("SELECT * FROM dbo.vip_account where vipuser_id = @id", vipuserItem.GetString("id"));

                s = s.Replace("$Vipcentum", dt.GetInt32("centum").ToString());
            }
            return s;
        }
    }
    /// <summary>
    /// 销售短信发送模版
    /// </summary>
    public class SendSmsTemplate
    {
        /// <summary>
        /// 会员名称
        /// </summary>
        public string Vipname { set; get; }
        /// <summary>
        /// 上次实付金额
        /// </summary>
        public decimal LastSums { set; get; }
        /// <summary>
        /// 退货消费积分
        /// </summary>
        public string Retailid { get; set; }
        /// <summary>
        /// 会员囤货减免金额合计
        /// </summary>
        public decimal VIPfcalcsums { get; set; }
        /// <summary>
        /// 会员囤货数金额
        /// </summary>
        public decimal VIPsums { get; set; }
        /// <summary>
        /// 会员囤货数量
        /// </summary>
        public int VIPnums { get; set; }
        /// <summary>
        /// 减免金额
        /// </summary>
        public decimal FcalcSums { get; set; }
        /// <summary>
        /// 会员性别(称呼)
        /// </summary>
        public string Usex { set; get; }
        /// <summary>
        /// 会员优惠券金额
        /// </summary>
        public decimal Ticketsums { get; set; }
        /// <summary>
        /// 会员优惠券金额
        /// </summary>
        public decimal Ticketce { get; set; }
        /// <summary>
        /// 有效天数
        /// </summary>
        public int Days { get; set; }
        /// <summary>
        /// Rendered as yyyy-MM-dd into $Ticeff_Endtime.
        /// </summary>
        public DateTime Ticeff_Endtime { get; set; }
        /// <summary>
        /// 导入有效期
        /// </summary>
        public string Ticeff { get; set; }
        /// <summary>
        /// 优惠券编号
        /// </summary>
        public string Ticketid { get; set; }
        /// <summary>
        /// 换购金额
        /// </summary>
        public decimal Chgsums { get; set; }
        /// <summary>
        /// 换购使用积分
        /// </summary>
        public decimal Chgcentum { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal Zscentum { get; set; }
        /// <summary>
        /// 消费积分
        /// </summary>
        public decimal Concentum { get; set; }
        /// <summary>
        /// 生日优惠码
        /// </summary>
        public string Brithcon { set; get; }
        /// <summary>
        /// 系统日期时间
        /// </summary>
        public DateTime Nowtime
        {
            // Computed on every read, so $Nowtime shows the moment of rendering, not the moment
            // the template was filled.
            get { return DateTime.Now; }
        }
        /// <summary>
        /// 系统日期
        /// </summary>
        public DateTime Nowdate
        {
            // Midnight of the current day; rendered as yyyy-MM-dd into $Nowdate.
            get { return DateTime.Now.Date; }
        }
        /// <summary>
        /// 操作员
        /// </summary>
        public string Username
        {
            set;
            get;
        }
        /// <summary>
        /// 会员码
        /// </summary>
        public string Vipcode
        {
            set;
            get;
        }
        /// <summary>
        /// 会员积分
        /// </summary>
        public decimal Vipcentum
        {
            get;
            set;
        }
        /// <summary>
        /// 会员生日
        /// </summary>
        public string Brithday
        {
            get;
            set;
        }
        /// <summary>
        /// 本次消费积分
        /// </summary>
        public decimal Nowcentum
        {
            get;
            set;
        }
        /// <summary>
        /// 销货单号
        /// </summary>
        public string Sellid { set; get; }
        /// <summary>
        /// 数量
        /// </summary>
        public int Nums
        {
            set;
            get;
        }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Sums
        {
            get;
            set;
        }
        /// <summary>
        /// 原仓库编码
        /// </summary>
        public string Depotid
        {
            set;
            get;
        }
        /// <summary>
        /// 原仓库名称
        /// </summary>
        public string Dptname
        {
            get;
            set;
        }
        /// <summary>
        /// 移仓单号
        /// </summary>
        public string Moveid
        {
            set;
            get;
        }
        /// <summary>
        /// 调入仓库编码
        /// </summary>
        public string Setdepotid { get; set; }
        /// <summary>
        /// 调入仓库名称
        /// </summary>
        public string Setdptname
        {
            set;
            get;
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime Begdate
        {
            set;
            get;
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime Enddate
        {
            set;
            get;
        }
    }
    //获取款式属性对应的字段名称
    public class StyleAttributeFiled
    {
        /// <summary>
        /// Returns a DbObject with "filed", "code" and "name" entries for a recognised label; any
        /// other label, including null, returns an empty DbObject, so callers must check for
        /// missing keys.
        /// </summary>
        public DbObject QueryStyleAttribute(string Attribute)
        {
            DbObject data = new DbObject();
            // The match is exact and ordinal: a label with extra spaces or other wording falls
            // through with no entries added.
            switch (Attribute)
            {
                case "款式年份":
                    data.Add("filed", "st_year");
                    data.Add("code", "1001");
                    data.Add("name", "款式年份");
                    break;
                case "款式季节":
                    data.Add("filed", "st_month");
                    data.Add("code", "1002");
                    data.Add("name", "款式季节");
                    break;
                case "款式品牌":
                    data.Add("filed", "st_brand");
                    data.Add("code", "1000");
                    data.Add("name", "款式品牌");
                    break;
                case "款式大类":
                    data.Add("filed", "st_dl");
                    data.Add("code", "1003");
                    data.Add("name", "款式大类");
                    break;
                case "款式小类":
                    data.Add("filed", "st_xl");
                    data.Add("code", "1004");
                    data.Add("name", "款式小类");
                    break;
                case "款式布种":
                    data.Add("filed", "st_cloth");
                    data.Add("code", "1005");
                    data.Add("name", "款式布种");
                    break;
                case "款式科目":
                    data.Add("filed", "st_xz");
                    data.Add("code", "1006");
                    data.Add("name", "款式科目");
                    break;
                case "款式种类":
                    data.Add("filed", "st_type");
                    data.Add("code", "1007");
                    data.Add("name", "款式种类");
                    break;
                case "款式定位":
                    data.Add("filed", "st_pitch");
                    data.Add("code", "1009");
                    data.Add("name", "款式定位");
                    break;
                case "款式风格":
                    data.Add("filed", "st_patern");
                    data.Add("code", "1010");
                    data.Add("name", "款式风格");
                    break;
                case "款式波段":
                    data.Add("filed", "st_bd");
                    data.Add("code", "1011");
                    data.Add("name", "款式波段");
                    break;
                case "销售类型":
                    data.Add("filed", "st_selltype");
                    data.Add("code", "1013");
                    data.Add("name", "销售类型");
                    break;
            }
            return data;
        }
    }
}
