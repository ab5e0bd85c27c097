
/*
 * Supplies the column layouts for the promotion-scheme list and for the member stored-value
 * screens: transaction detail, card-type schemes, discount-card schemes, store detail for card
 * types, top-ups, reverse top-ups and account balances. Every method builds a new CloudFieldList
 * and adds CloudFieldEntity items giving a number, field name, caption, width and group. Most
 * lists start with code in the 单据 group and put everything else in 明细. The methods share no state,
 * so they can be called in any order.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Has no fields, so every method depends only on its literals.
    /// </summary>
    public class DAFieldsVipInfo
    {
        /// <summary>
        /// 获取销售促销方案列表
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSalesProAdminQueryFields()
        {
            // A new list is created on each call, so changes made by one caller do not reach
            // another.
            CloudFieldList Fields = new CloudFieldList();
            // run_states_name and selltype both use number 100002, so that number cannot tell
            // these two columns apart.
            Fields.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "run_states_name", "执行状态", 75, "明细"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "sales_name", "方案名称", 150, "明细"),
                new CloudFieldEntity(100004, "sales_type_name", "方案类型", 80, "明细"),
                new CloudFieldEntity(100005, "sales_run_type_name", "执行方式", 80, "明细"),
                new CloudFieldEntity(100006, "begdate", "开始日期", 80, "明细"),
                new CloudFieldEntity(100007, "enddate", "结束日期", 80, "明细"),
                new CloudFieldEntity(100008, "comment", "方案说明", 260, "明细"),
                new CloudFieldEntity(100009, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100010, "cr_date", "建立时间", 140, "明细"),
                new CloudFieldEntity(100011, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100012, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100013, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100014, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100015, "update_name", "修改人", 80, "明细"),
                new CloudFieldEntity(100016, "update_date", "修改时间", 140, "明细"),
                new CloudFieldEntity(100017, "end_name", "终止人", 80, "明细"),
                new CloudFieldEntity(100018, "end_date", "终止时间", 140, "明细")
            );
            // The list holds code in 单据 followed by the scheme details and the create, check,
            // post, update and termination columns in 明细.
            return Fields;
        }

        /// <summary>
        /// 会员储值明细查询
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipBalanceRecordFields()
        {
            // Unlike the other lists in this class, code is placed in 明细, so this list has no 单据
            // entry.
            CloudFieldList Fields = new CloudFieldList();
            // Numbering starts at 100003, and each top-up or bonus amount is paired with its
            // reversed amount and its spent amount.
            Fields.AddFields(
                new CloudFieldEntity(100003, "code", "单据编号", 150, "明细"),
                new CloudFieldEntity(100004, "selltype", "单据类型", 80, "明细"),
                new CloudFieldEntity(100005, "bill_date", "业务时间", 80, "明细"),
                new CloudFieldEntity(100006, "depotid", "店铺编号", 80, "明细"),
                new CloudFieldEntity(100007, "depot_name", "店铺名称", 80, "明细"),
                new CloudFieldEntity(100008, "balance", "充值金额", 260, "明细"),
                new CloudFieldEntity(100009, "waysums", "赠送金额", 80, "明细"),
                new CloudFieldEntity(100010, "ref_balance", "反充值金额", 140, "明细"),
                new CloudFieldEntity(100011, "ref_waysums", "反赠送金额", 80, "明细"),
                new CloudFieldEntity(100012, "use_balance", "储值消费", 140, "明细"),
                new CloudFieldEntity(100013, "use_waysums", "赠送抵扣", 80, "明细")
            );
            // The list holds eleven 明细 columns.
            return Fields;
        }

        /// <summary>
        /// 会员储值卡类型方案查询
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipBalanceFields()
        {
            // Used for stored-value card schemes; its discount-card counterpart,
            // GetVipBalanceDiscountFields, follows below.
            CloudFieldList Fields = new CloudFieldList();
            // card_sums, card_way and card_scale use numbers 100071 to 100073, so they fall
            // outside the ascending 1000xx run of the entries around them.
            Fields.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "card_text", "方案描述", 200, "明细"),
                new CloudFieldEntity(100006, "begdate", "生效日期", 90, "明细"),
                new CloudFieldEntity(100007, "enddate", "失效日期", 90, "明细"),
                new CloudFieldEntity(100071, "card_sums", "充值金额", 80, "明细"),
                new CloudFieldEntity(100072, "card_way", "赠送金额", 80, "明细"),
                new CloudFieldEntity(100073, "card_scale", "赠送比例%", 80, "明细"),
                new CloudFieldEntity(100009, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100010, "cr_date", "建立时间", 140, "明细"),
                new CloudFieldEntity(100011, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100012, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100013, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100014, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100015, "comment", "单据备注", 277, "明细")
            );
            // The list ends with the comment column at width 277.
            return Fields;
        }

        /// <summary>
        /// 会员折扣卡类型方案查询
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipBalanceDiscountFields()
        {
            // Matches GetVipBalanceFields except that the two bonus columns become a single
            // vip_discount column.
            CloudFieldList Fields = new CloudFieldList();
            // vip_discount reuses 100072, the number card_way has in the stored-value list, so the
            // two lists stay aligned at that position.
            Fields.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "card_text", "方案描述", 200, "明细"),
                new CloudFieldEntity(100006, "begdate", "生效日期", 90, "明细"),
                new CloudFieldEntity(100007, "enddate", "失效日期", 90, "明细"),
                new CloudFieldEntity(100071, "card_sums", "充值金额", 80, "明细"),
                new CloudFieldEntity(100072, "vip_discount", "会员折扣", 80, "明细"),
                new CloudFieldEntity(100009, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100010, "cr_date", "建立时间", 140, "明细"),
                new CloudFieldEntity(100011, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100012, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100013, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100014, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100015, "comment", "单据备注", 277, "明细")
            );
            // The list has one column fewer than GetVipBalanceFields.
            return Fields;
        }

        /// <summary>
        /// 会员储值卡类型门店明细
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipBalanceSubFields()
        {
            // Only two columns: the card-type code in 单据 and its name in 明细.
            CloudFieldList Fields = new CloudFieldList();
            // The card-type name uses width 75, which is narrower than the code column at 165.
            Fields.AddFields(
                new CloudFieldEntity(100001, "viptype_code", "卡类型编号", 165, "单据"),
                new CloudFieldEntity(100002, "name", "卡类型名称", 75, "明细")
            );
            return Fields;
        }

        /// <summary>
        /// 会员储值充值查询
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipBalanceChangeFields()
        {
            // A top-up record: which store, the date, the amount paid and the bonus, followed by
            // the check and posting columns.
            CloudFieldList Fields = new CloudFieldList();
            // zsums holds the amount topped up and wsums the bonus; GetVipRefBalanceFields uses
            // the same field names for the reversal.
            Fields.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 177, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "depotid", "店铺编号", 77, "明细"),
                new CloudFieldEntity(100004, "depot_name", "充值店铺", 100, "明细"),
                new CloudFieldEntity(100005, "set_date", "充值日期", 80, "明细"),
                new CloudFieldEntity(100006, "zsums", "充值金额", 80, "明细"),
                new CloudFieldEntity(100007, "wsums", "赠送金额", 80, "明细"),
                new CloudFieldEntity(100008, "set_text", "充值说明", 180, "明细"),
                new CloudFieldEntity(100009, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100010, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100011, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100012, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100013, "sure_name", "登账人", 80, "明细"),
                new CloudFieldEntity(100014, "sure_date", "登账时间", 140, "明细"),
                new CloudFieldEntity(100015, "comment", "单据备注", 300, "明细")
            );
            // The list ends with a comment column at width 300.
            return Fields;
        }

        /// <summary>
        /// 会员储值赠送查询
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipRefBalanceFields()
        {
            // Uses the same field names as GetVipBalanceChangeFields, but with reversal captions,
            // so the same data shape can be shown as a reversal.
            CloudFieldList Fields = new CloudFieldList();
            // The numbers are not in list order; depotid carries 100014 yet comes third, so the
            // order on screen follows the argument order.
            Fields.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 177, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100014, "depotid", "店铺编号", 77, "明细"),
                new CloudFieldEntity(100015, "depot_name", "充值店铺", 100, "明细"),
                new CloudFieldEntity(100003, "set_date", "反充日期", 80, "明细"),
                new CloudFieldEntity(100012, "zsums", "反充值金额", 80, "明细"),
                new CloudFieldEntity(100013, "wsums", "反充值赠送", 80, "明细"),
                new CloudFieldEntity(100004, "set_text", "反充值说明", 180, "明细"),
                new CloudFieldEntity(100005, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100006, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100007, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100008, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100009, "sure_name", "登账人", 80, "明细"),
                new CloudFieldEntity(100010, "sure_date", "登账时间", 140, "明细"),
                new CloudFieldEntity(100011, "comment", "单据备注", 300, "明细")
            );
            // The list holds fifteen columns, the same count as the top-up list.
            return Fields;
        }

        /// <summary>
        /// 会员储值账户情况
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetVipRechargeBalanceFields()
        {
            // Shows a member's account: the owning store, contact details, card and guide, then
            // totals.
            CloudFieldList Fields = new CloudFieldList();
            // code is captioned as the customer number here, while most other lists use it for the
            // document number.
            Fields.AddFields(
                new CloudFieldEntity(100001, "code", "客户编号", 165, "单据"),
                new CloudFieldEntity(100002, "depotid", "店铺编号", 77, "明细"),
                new CloudFieldEntity(100003, "depot_name", "店铺名称", 100, "明细"),
                new CloudFieldEntity(100004, "mobtel", "手机号码", 100, "明细"),
                new CloudFieldEntity(100005, "name", "姓名", 80, "明细"),
                new CloudFieldEntity(100006, "viptype_name", "卡类型", 80, "明细"),
                new CloudFieldEntity(100007, "vipcode", "VIP卡号", 100, "明细"),
                new CloudFieldEntity(100008, "employe_name", "专属导购", 80, "明细"),
                new CloudFieldEntity(100009, "account_sums", "总消费金额", 77, "明细"),
                new CloudFieldEntity(100010, "account_centum", "有效积分", 77, "明细"),
                new CloudFieldEntity(100011, "account_amount", "储值余额", 77, "明细"),
                new CloudFieldEntity(100012, "account_money", "赠送金额", 77, "明细")
            );
            // The list ends with four amount columns, each at width 77.
            return Fields;
        }
    }
}
