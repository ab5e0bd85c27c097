
/*
 * Builds the column list for the member list screen in the member management system. A single
 * method creates a new CloudFieldList of CloudFieldEntity items, each with a number, field name,
 * caption, width and the 明细 group. The columns are grouped as follows: store and card, account
 * totals, messaging and WeChat, how the card was opened, personal and body details, contact and
 * address, first and last purchase, and children's details, with a closing remark.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Holds no state, so each call returns a freshly built list.
    /// </summary>
    public class DAFieldsVipUser
    {
        /// <summary>
        /// 会员管理系统->会员列表
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipUserqFields()
        {
            // Every entry is in the 明细 group, including code, which is placed first even though
            // its number is 100023.
            CloudFieldList Fields = new CloudFieldList();
            // Many numbers repeat across unrelated columns, for example 100001 for depotid,
            // cremp_name, crdepotid, cr_date and registtime, so these numbers cannot identify a
            // column; the argument order sets the column order.
            Fields.AddFields(
                new CloudFieldEntity(100023, "code", "顾客编号", 165, "明细"),
                new CloudFieldEntity(100001, "depotid", "专属店铺编号", 80, "明细"),
                new CloudFieldEntity(100002, "depot_name", "专属店铺名称", 100, "明细"),
                new CloudFieldEntity(100004, "mobtel", "手机号码", 100, "明细"),
                new CloudFieldEntity(100005, "name", "姓名", 80, "明细"),
                new CloudFieldEntity(100006, "viptype_name", "卡类型", 80, "明细"),
                new CloudFieldEntity(100007, "vipcode", "VIP卡号", 100, "明细"),
                new CloudFieldEntity(100003, "employe_name", "专属导购", 80, "明细"),
                new CloudFieldEntity(100003, "emp_depot_name", "导购专属门店", 100, "明细"),
                new CloudFieldEntity(109001, "account_spsums", "总结算金额", 80, "明细"),
                new CloudFieldEntity(109002, "account_fcalcsums", "总实销金额", 80, "明细"),
                new CloudFieldEntity(100009, "account_centum", "有效积分", 80, "明细"),
                new CloudFieldEntity(100010, "account_amount", "储值余额", 80, "明细"),
                new CloudFieldEntity(100011, "account_money", "赠送金额", 80, "明细"),
                new CloudFieldEntity(300101, "sms_phone", "短信接收号码", 100, "明细"),
                new CloudFieldEntity(300101, "webchat_name", "所属公众号", 80, "明细"),
                new CloudFieldEntity(100001, "cremp_name", "开卡导购", 80, "明细"),
                new CloudFieldEntity(100001, "crdepotid", "开卡店铺编号", 80, "明细"),
                new CloudFieldEntity(100002, "crdepot_name", "开卡店铺名称", 100, "明细"),
                new CloudFieldEntity(100001, "cr_date", "开卡时间", 80, "明细"),
                new CloudFieldEntity(100001, "registtime", "商城注册时间", 80, "明细"),
                new CloudFieldEntity(100012, "st_sex", "性别", 55, "明细"),
                new CloudFieldEntity(100013, "expvip_code", "推荐人", 100, "明细"),
                new CloudFieldEntity(100014, "st_profession", "职业", 80, "明细"),
                new CloudFieldEntity(200102, "st_tzname", "拓展人", 80, "明细"),
                new CloudFieldEntity(200101, "st_usertype", "类型", 80, "明细"),
                new CloudFieldEntity(100015, "st_birthday", "生日", 80, "明细"),
                new CloudFieldEntity(100015, "by_age", "年龄", 50, "明细"),
                new CloudFieldEntity(100015, "by_birth_lunar", "农历生日", 60, "明细"),
                new CloudFieldEntity(100037, "st_height", "身高", 60, "明细"),
                new CloudFieldEntity(100038, "st_weight", "体重", 60, "明细"),
                new CloudFieldEntity(100039, "st_xiongwei", "胸围", 60, "明细"),
                new CloudFieldEntity(100040, "st_yaowei", "腰围", 60, "明细"),
                new CloudFieldEntity(100041, "st_tunwei", "臀围", 60, "明细"),
                new CloudFieldEntity(100042, "st_education", "教育程度", 60, "明细"),
                new CloudFieldEntity(100043, "st_shoesize", "鞋子尺码", 60, "明细"),
                new CloudFieldEntity(100044, "st_shengfen", "省份", 60, "明细"),
                new CloudFieldEntity(100045, "st_chengshi", "城市", 60, "明细"),
                new CloudFieldEntity(100046, "st_xianqu", "县区", 60, "明细"),
                new CloudFieldEntity(100045, "st_hope_gift", "希望礼品", 60, "明细"),
                new CloudFieldEntity(100046, "st_hope_service", "希望品牌增加服务", 60, "明细"),
                new CloudFieldEntity(100016, "st_weixin", "微信", 80, "明细"),
                new CloudFieldEntity(100017, "st_lx_qq", "QQ", 80, "明细"),
                new CloudFieldEntity(100018, "st_province", "省份", 55, "明细"),
                new CloudFieldEntity(100018, "st_city", "城市", 55, "明细"),
                new CloudFieldEntity(100018, "st_address", "地址", 100, "明细"),
                new CloudFieldEntity(100019, "fbuy_code", "首单编号", 165, "明细"),
                new CloudFieldEntity(100019, "fbuy_depotid", "首单店铺", 80, "明细"),
                new CloudFieldEntity(100019, "fbuy_d_name", "首单店铺名称", 120, "明细"),
                new CloudFieldEntity(100020, "fbuysums", "首单金额", 80, "明细"),
                new CloudFieldEntity(100021, "lastbuydate", "最后消费日期", 88, "明细"),
                new CloudFieldEntity(100022, "last_depot", "最后消费店铺", 88, "明细"),
                new CloudFieldEntity(300102, "finance_states", "财年状态", 80, "明细"),
                new CloudFieldEntity(100021, "cr_date", "注册时间", 130, "明细"),
                new CloudFieldEntity(100031, "baby_name1", "宝宝姓名1", 80, "明细"),
                new CloudFieldEntity(100032, "baby_sex1", "宝宝性别1", 60, "明细"),
                new CloudFieldEntity(100033, "baby_birth1", "宝宝生日1", 80, "明细"),
                new CloudFieldEntity(100034, "baby_name2", "宝宝姓名2", 80, "明细"),
                new CloudFieldEntity(100035, "baby_sex2", "宝宝性别2", 60, "明细"),
                new CloudFieldEntity(100036, "baby_birth2", "宝宝生日2", 80, "明细"),
                new CloudFieldEntity(100024, "comment", "备注", 280, "明细")
            );
            // The list ends with the comment column at width 280.
            return Fields;
        }
    }
}
