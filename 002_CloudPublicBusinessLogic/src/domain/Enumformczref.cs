using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.domain
{
    /// <summary>
    /// Number 21 is skipped, with rktz_nums at 20 and ckrk_nums at 22. Casting 21 gives an unnamed
    /// value, and a new member should not take 21 without checking stored data. There is also no
    /// member for 0, so default(Enumformczref) is unnamed. Each Description pairs a business area
    /// with a document, in the form "area - document".
    /// </summary>
    public enum Enumformczref
    {   
        /// <summary>
        /// 需求业务 - 订货单
        /// </summary>
        [Description("需求业务 - 订货单")]
        xqdh_nums = 1,
        /// <summary>
        /// 需求业务 - 补货单
        /// </summary>
        [Description("需求业务 - 补货单")]
        xqbh_nums = 2,
        /// <summary>
        /// 需求业务 - 铺货单
        /// </summary>
        [Description("需求业务 - 铺货单")]
        xqpc_nums = 3,
        /// <summary>
        /// 需求业务 - 配货单
        /// </summary>
        [Description("需求业务 - 配货单")]
        xqph_nums = 4,
        /// <summary>
        /// 配发业务 - 发货单
        /// </summary>
        [Description("配发业务 - 发货单")]
        phfc_nums = 5,
        /// <summary>
        /// 配发业务 - 发货收货
        /// </summary>
        [Description("配发业务 - 发货收货")]
        fcfs_nums = 6,
        /// <summary>
        /// 调拨业务 - 调拨通知
        /// </summary>
        [Description("调拨业务 - 调拨通知")]
        mvtz_nums = 7,
        /// <summary>
        /// 调拨业务 - 调拨发货
        /// </summary>
        [Description("调拨业务 - 调拨发货")]
        mvfc_nums = 8,
        /// <summary>
        /// 调拨业务 - 调拨收货
        /// </summary>
        [Description("调拨业务 - 调拨收货")]
        mvfs_nums = 9,
        /// <summary>
        /// 调拨业务 - 跨区发货
        /// </summary>
        [Description("调拨业务 - 跨区发货")]
        kqfc_nums = 10,
        /// <summary>
        /// 调拨业务 - 跨区收货
        /// </summary>
        [Description("调拨业务 - 跨区收货")]
        kqfs_nums = 11,
        /// <summary>
        /// 店铺业务 - 店铺零售
        /// </summary>
        [Description("店铺业务 - 店铺零售")]
        dpls_nums = 12,
        /// <summary>
        /// 退货业务 - 退货申请
        /// </summary>
        [Description("退货业务 - 退货申请")]
        thsq_nums = 13,
        /// <summary>
        /// 退货业务 - 退货审批
        /// </summary>
        [Description("退货业务 - 退货审批")]
        thsp_nums = 14,
        /// <summary>
        /// 退货业务 - 退货发货
        /// </summary>
        [Description("退货业务 - 退货发货")]
        thfc_nums = 15,
        /// <summary>
        /// 退货业务 - 退货收货
        /// </summary>
        [Description("退货业务 - 退货收货")]
        thsh_nums = 16,

        /// <summary>
        /// 生产业务 - 生产计划
        /// </summary>
        [Description("生产业务 - 生产计划")]
        scjh_nums = 17,
        /// <summary>
        /// 生产业务 - 生产制单
        /// </summary>
        [Description("生产业务 - 生产制单")]
        sczd_nums = 18,
        /// <summary>
        /// 生产业务 - 生产实裁
        /// </summary>
        [Description("生产业务 - 生产实裁")]
        zdsc_nums = 19,
        /// <summary>
        /// 生产业务 - 到货通知
        /// </summary>
        [Description("生产业务 - 到货通知")]
        rktz_nums = 20,
        /// <summary>
        /// 生产业务 - 商品入库
        /// </summary>
        [Description("生产业务 - 商品入库")]
        ckrk_nums = 22,
        /// <summary>
        /// 生产业务 - 退厂通知
        /// </summary>
        [Description("生产业务 - 退厂通知")]
        tctz_nums = 23,
        /// <summary>
        /// 生产业务 - 商品退厂
        /// </summary>
        [Description("生产业务 - 商品退厂")]
        cktc_nums = 24,
        销售领用 = 25
    }
}
