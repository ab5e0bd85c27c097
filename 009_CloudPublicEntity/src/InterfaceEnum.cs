/*
 * Defines integer type codes for document kinds in returns, allocation, stock-take, price changes,
 * shipments, transfers, store sales, deposits and packing lists, with a Description label on each
 * member. Several enums give two names to one value, so turning a number back into a name with
 * Enum.ToString may return either alias. The same number can mean different things in different
 * enums, so a stored code is only meaningful alongside the enum used to read it. The enums share
 * no state and have no methods.
 */
using System.ComponentModel;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 退货-正常申请-特殊申请
    /// </summary>
    public enum enum_u_outindent_d_type
    {
        /// <summary>
        /// d_type and d_type_sq are both 0, so comparing against either name gives the same result.
        /// Enum.GetName or ToString on 0 is not guaranteed to pick one of the two.
        /// </summary>
        [Description("退货业务-默认-正常申请-发货")]
        d_type = 0,
        [Description("退货业务-正常申请-发货")]
        d_type_sq = 0,
        [Description("退货业务-特殊申请-发货")]
        d_type_st = 1,
        /// <summary>
        /// The -1 discrepancy kind puts this enum's range at -1 to 15 with gaps, so Enum.IsDefined
        /// is false for 2 through 14.
        /// </summary>
        [Description("退货业务-发收差异-发货")]
        d_type_cy = -1,
        /// <summary>
        /// 15 is also the interface kind in the sell, cross-area transfer and retail enums, so a
        /// stored 15 reads the same way under each of them.
        /// </summary>
        [Description("管易接口-退货")]
        d_type_gy = 15,
    }

    /// <summary>
    /// 退货-总部发货
    /// </summary>
    public enum enum_u_outindentset_d_type
    {
        /// <summary>
        /// The names and values here match enum_u_outindent_d_type member for member.
        /// </summary>
        [Description("退货业务-默认-正常申请-发货")]
        d_type = 0,
        [Description("退货业务-正常申请-发货")]
        d_type_sq = 0,
        [Description("退货业务-特殊申请-发货")]
        d_type_st = 1,
        [Description("退货业务-发收差异-发货")]
        d_type_cy = -1,
        [Description("管易接口-退货")]
        d_type_gy = 15,
    }

    /// <summary>
    /// 退货-分支收货-正常申请-特殊申请
    /// </summary>
    public enum enum_u_outindentsq_d_type
    {
        /// <summary>
        /// Only the 0 and 1 kinds exist here. Casting the -1 or 15 codes of the other return enums
        /// gives a value with no name.
        /// </summary>
        [Description("退货业务-默认-正常申请")]
        d_type = 0,
        [Description("退货业务-正常申请")]
        d_type_sq = 0,
        [Description("退货业务-特殊申请")]
        d_type_st = 1,
    }

    /// <summary>
    /// 需求业务
    /// </summary>
    public enum enum_u_quota_d_type
    {
        /// <summary>
        /// Values 2 through 7 match the sell enum's codes for the same allocation kinds, so
        /// d_type_dh is 2 in both.
        /// </summary>
        [Description("配货单-默认")]
        d_type = 0,
        [Description("配货单-二级分货（按款）")]
        d_type_ss = 1,
        [Description("配货单-订货配货")]
        d_type_dh=2,
        [Description("配货单-补货配货")]
        d_type_bh=3,
        [Description("配货单-铺货配货")]
        d_type_ph=4,
        [Description("配货单-代销配货")]
        d_type_dx=5,
        [Description("配货单-买断配货")]
        d_type_md=6,
        [Description("配货单-V+线上路由发货")]
        d_type_vjquota=7
    }
    /// <summary>
    /// 临时信誉额度
    /// </summary>
    public enum enum_u_quotasp_d_type
    {
        [Description("配货临时信誉额度")]
        d_type_quota =0,
        [Description("发货临时信誉额度")]
        d_type_sell =1
    }

    /// <summary>
    /// 盘点类型
    /// </summary>
    public enum enum_u_inventory_d_type
    {
        /// <summary>
        /// Value 0 has two names, and 2 and 4 have none, so the named set is 0, 1, 3 and 5.
        /// </summary>
        [Description("盘点业务-默认-全局盘点")]
        d_type = 0,
        [Description("盘点业务-全局盘点")]
        d_type_pd = 0,
        [Description("盘点业务-局部盘点")]
        d_type_pc = 1,
        [Description("盘点业务-库存调整")]
        d_type_tz=3,
        [Description("盘点业务-款式库存调整")]
        d_type_stytz= 5
    }

    /// <summary>
    /// 调价单
    /// </summary>
    public enum enum_u_pricechangestytj_d_type
    {
        [Description("调价单-零售调价-款色调价")]
        d_type = 0,
        [Description("调价单-发货调价-款式调价")]
        d_type_sell = 1,
        [Description("调价单-发货调价-按销售类型调价")]
        d_type_sell_salestype=2,
        [Description("调价单-零售调价-设置最低折扣")]
        d_type_retail_min_discount = 3
    }

    /// <summary>
    /// 发货
    /// </summary>
    public enum enum_u_sell_d_type
    {
        /// <summary>
        /// d_type_cy and d_type_tscy are both -1. The difference-handling and
        /// return-receipt-difference kinds therefore share one stored value, and the number alone
        /// cannot tell them apart.
        /// </summary>
        [Description("发货业务-差异处理")]
        d_type_cy = -1,
        [Description("发货业务-总部发货")]
        d_type = 0,
        [Description("发货业务-退收货差异")]
        d_type_tscy = -1,
        [Description("发货业务-分支发货给店铺")]
        d_type_mch_todpt = 10,
        [Description("发货业务-订货配货发货")]
        d_type_dh = 2,
        [Description("发货业务-补货配货发货")]
        d_type_bh = 3,
        [Description("发货业务-铺货配货发货")]
        d_type_ph = 4,
        [Description("发货业务-代销配货发货")]
        d_type_dx = 5,
        [Description("发货业务-买断配货发货")]
        d_type_md = 6,
        [Description("发货业务-V+线上路由发货")]
        d_type_vjsell = 7,
        [Description("发货业务-NEXT-MP-全渠道发货单")]
        d_type_nextmpsell = 8,
        [Description("管易接口-发货")]
        d_type_gy = 15
    }

    /// <summary>
    /// 调拨
    /// </summary>
    public enum enum_u_move_d_type
    {
        /// <summary>
        /// For example, (enum_u_move_d_type)15 is d_type_vfhtz, while (enum_u_sell_d_type)15 is
        /// d_type_gy.
        /// </summary>
        [Description("调拨业务-差异处理单")]
        d_type_cy = -1,
        [Description("调拨业务-默认")]
        d_type = 0,
        [Description("调拨业务-参照销售订单生成")]
        d_type_order = 1,
        [Description("调拨业务-参照发货单生成")]
        d_type_sell = 2,
        [Description("调拨业务-多款多店调拨自动生成")]
        d_type_smartmove = 3,
        [Description("调拨业务-退货按品牌自动调拨功能")]
        d_type_OutindenMove = 4,
        [Description("调拨业务-总仓负库存自动回调功能")]
        d_type_BackStockMove = 5,
        /// <summary>
        /// Codes 10 to 15 form the first-level allocation group. Each virtual code is its real
        /// counterpart plus 3: 10 becomes 13, 11 becomes 14, and 12 becomes 15.
        /// </summary>
        [Description("调拨业务-一级区域分货")]
        d_type_fh = 10,
        [Description("调拨业务-一级分货回收")]
        d_type_hs = 11,
        [Description("调拨业务-一级分货调整")]
        d_type_fhtz = 12,
        [Description("调拨业务-一级虚拟分货")]
        d_type_vfh = 13,
        [Description("调拨业务-一级虚拟分货回收")]
        d_type_vhs = 14,
        [Description("调拨业务-一级虚拟分货调整")]
        d_type_vfhtz = 15
    }

    /// <summary>
    /// 调拨预览
    /// </summary>
    public enum enum_u_moveplan_d_type
    {
        [Description("调拨业务-默认-同区调拨")]
        d_type = 0,
        [Description("调拨业务-同区调拨")]
        d_type_tv = 0,
        [Description("调拨业务-跨区调拨")]
        d_type_tz = 1,

    }

    /// <summary>
    /// 跨区调拨
    /// </summary>
    public enum enum_u_msell_d_type
    {
        [Description("调拨业务-差异处理单")]
        d_type_cy = -1,
        [Description("调拨业务-默认")]
        d_type = 0,
        [Description("调拨业务-参照销售订单生成")]
        d_type_order = 1,
        [Description("管易接口-跨区调拨")]
        d_type_gy = 15
    }

    /// <summary>
    /// 店铺销售类型
    /// </summary>
    public enum enum_u_retail_d_type
    {
        [Description("店铺销售-前台收银")]
        d_type =  0,
        [Description("店铺销售-后台录入")]
        d_type_zb =  1,
        [Description("店铺销售-积分换购")]
        d_type_centum =  2,
        [Description("店铺销售-离线收银")]
        d_type_offline =  3,
        [Description("店铺销售-整单退货")]
        d_type_back =  7,
        [Description("店铺销售-换货")]
        d_type_change =  8,
        [Description("店铺销售-预售")]
        d_type_presell =9,
        [Description("线上销售-接口生成")]
        d_type_interface =11,
        [Description("小程序收银-正常销售")]
        d_type_weixin_offline =12,
        [Description("小程序收银-整单退货")]
        d_type_weixin_back =13,
        [Description("小程序收银-部分退货")]
        d_type_weixin_partoffline = 14,
        [Description("管易接口-销售")]
        d_type_gy = 15,
        [Description("小程序批发-销售开单")]
        d_type_weixin_wholesale= 16,
        /// <summary>
        /// Lsdd and Return have no Description attribute, so reflection over their fields finds
        /// none.
        /// </summary>
        Lsdd = 17,
        Return = 18
    }

    /// <summary>
    /// 店铺客户订金类型
    /// </summary>
    public enum enum_u_retaildjsub_d_type
    {
        [Description("店铺订金-退订金")]
        d_type_tk = 0,
        [Description("店铺订金-使用订金")]
        d_type_su = 1,
        [Description("店铺订金-整单退货")]
        d_type_ou =2
    }

    /// <summary>
    /// 装箱单
    /// </summary>
    public enum enum_u_tmbox_d_type
    {
        /// <summary>
        /// d_type and d_type_sell are both 0 with the same label, and 1 to 12 cover the other
        /// packing kinds.
        /// </summary>
        [Description("装箱单-发货装箱")]
        d_type = 0,
        [Description("装箱单-发货装箱")]
        d_type_sell = 0,
        [Description("装箱单-入库装箱")]
        d_type_rk = 1,
        [Description("装箱单-退厂装箱")]
        d_type_tc =2,
        [Description("装箱单-调拔发货装箱")]
        d_type_mf= 3,
        [Description("装箱单-调拔收货装箱")]
        d_type_ms= 4,
        [Description("装箱单-跨区发货装箱")]
        d_type_kf= 5,
        [Description("装箱单-跨区收货装箱")]
        d_type_ks= 6,
        [Description("装箱单-退货发货装箱")]
        d_type_tf=7,
        [Description("装箱单-退货收货装箱")]
        d_type_ts=8,
        [Description("装箱单-正常退货申请装箱")]
        d_type_thsq=9,
        [Description("装箱单-合并捡货单装箱")]
        d_type_selljh= 10,
        [Description("装箱单-特殊退货申请装箱")]
        d_type_txsq = 11,
        [Description("装箱单-盘点单装箱")]
        d_type_inventory = 12
    }
}
