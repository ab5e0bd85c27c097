
/*
 * Builds the column lists for the supplier settings form and its per-brand discount grid. Each
 * method creates a new CloudFieldList on every call and adds CloudFieldEntity items in the order
 * they are written, giving a number, field name, caption, width and group. The group is either 单据
 * or 明细; each list has exactly one 单据 entry, added first, followed by the 明细 entries. Some entries
 * pass an empty string and one or two booleans, while shorter argument lists leave those settings
 * to CloudFieldEntity.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// 供应商系统初设置
    /// </summary>
    public class DAFieldsSellParams
    {
        /// <summary>
        /// 字段设置
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSetFormFields()
        {
            // A new list is built on every call, so callers can change the result without
            // affecting later calls.
            CloudFieldList Fields = new CloudFieldList();
            #region //单据
            // merchantid is the only entry in the 单据 group and passes true as its last argument.
            Fields.AddFields(
                new CloudFieldEntity(100100, "merchantid", "结算方编号", 100, "单据", "", true)
                );
            #endregion

            #region //明细
            // The leading numbers are not unique here: 100800 is given to two entries and 100900
            // to three, so the order of the fields comes from the argument order, not from these
            // numbers.
            Fields.AddFields(
                new CloudFieldEntity(100200, "helpid", "助记码", 100, "明细"),
                new CloudFieldEntity(100300, "s_name", "名称", 130, "明细"),
                new CloudFieldEntity(100400, "st_area", "地区", 80, "明细"),
                new CloudFieldEntity(100500, "m_type", "类别", 80, "明细"),
                new CloudFieldEntity(100601, "p_xysums", "信誉额度", 80, "明细"),
                new CloudFieldEntity(100700, "p_djsums", "冻结金额", 80, "明细"),
                new CloudFieldEntity(100800, "p_pzsums", "保证金", 80, "明细"),
                new CloudFieldEntity(100800, "p_sphksums", "首批货款", 80, "明细"),
                new CloudFieldEntity(100900, "p_pfsums", "配货临时信誉额", 100, "明细"),
                new CloudFieldEntity(101000, "p_pfdate", "配货临时信誉额到期", 80, "明细"),
                new CloudFieldEntity(100900, "jx_quota_sums", "申请配货临时信誉额", 100, "明细"),
                new CloudFieldEntity(101100, "p_fhsums", "发货临时信誉额", 100, "明细"),
                new CloudFieldEntity(101200, "p_fhdate", "发货临时信誉额到期", 80, "明细", "", false),
                new CloudFieldEntity(100900, "jx_sell_sums", "申请发货临时信誉额", 100, "明细"),
                new CloudFieldEntity(101300, "p_htbegdate", "合同生效日期", 80, "明细", "", true, true),
                new CloudFieldEntity(101400, "p_htenddate", "合同失效日期", 80, "明细", "", true, true),
                new CloudFieldEntity(101407, "djkj_scale", "定金扣减比例", 80, "明细", "", true, true),
                new CloudFieldEntity(101401, "p_th_day", "退货天数", 80, "明细"),
                new CloudFieldEntity(101402, "p_dh_backrate", "订货退货率", 80, "明细"),
                new CloudFieldEntity(101403, "p_bh_backrate", "补货退货率", 80, "明细"),
                new CloudFieldEntity(101404, "p_ph_backrate", "铺货退货率", 80, "明细"),
                new CloudFieldEntity(101405, "p_dx_backrate", "代销退货率", 80, "明细"),
                new CloudFieldEntity(101406, "p_md_backrate", "买断退货率", 80, "明细"),
                //发货
                new CloudFieldEntity(101500, "p_zb_set", "允许总部发货", 80, "明细", "", true, true),
                new CloudFieldEntity(101600, "p_wt_th", "无条件退货", 80, "明细", "", true, true),
                new CloudFieldEntity(101700, "p_lk_kc", "显示总部库存", 80, "明细", "", true, true),
                new CloudFieldEntity(101800, "comment", "备注", 250, "明细", "", true, true)
                );

            #endregion
            // The list holds the single 单据 entry followed by all the 明细 entries in the order they
            // were added.
            return Fields;
        }
        /// <summary>
        /// 字段设置
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSetFormDiscountFields()
        {
            // Same shape as GetSetFormFields, but its columns are for discounts per brand.
            CloudFieldList Fields = new CloudFieldList();
            #region //单据
            // brand_code is the only 单据 entry, set up the same way as merchantid in the settings
            // form.
            Fields.AddFields(
                new CloudFieldEntity(100100, "brand_code", "品牌编号", 100, "单据", "", true)
                );
            #endregion

            #region //明细
            // Except for brand_name, every discount column passes an empty string and two true
            // flags, matching the contract date and shipping entries in the settings form.
            Fields.AddFields(
                new CloudFieldEntity(100200, "brand_name", "品牌名称", 100, "明细"),
                new CloudFieldEntity(100300, "p_dh_dis", "订货折扣", 110, "明细", "", true, true),
                new CloudFieldEntity(100400, "p_bh_dis", "补货折扣【默认】", 110, "明细", "", true, true),
                new CloudFieldEntity(100500, "p_ph_dis", "铺货折扣", 110, "明细", "", true, true),
                new CloudFieldEntity(100601, "p_dx_dis", "代销折扣", 110, "明细", "", true, true),
                new CloudFieldEntity(100700, "p_md_dis", "买断折扣", 110, "明细", "", true, true)
                );

            #endregion
            // The list holds one 单据 entry followed by six 明细 entries.
            return Fields;
        }
    }
}
