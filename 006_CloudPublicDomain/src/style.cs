/*
 * Defines the form types that move stock and the direction of a movement.
 * StyleStockTransactionType numbers itself from 1, so formIndepotIn is 1 and formMSellPlanOvsureIn
 * is 17. StyleStockTransactionIO uses 1 for in, -1 for out and 0 for none, so the sign of the
 * value gives the direction. IN and OUT are aliases of In and Out.
 */
using System.ComponentModel;

namespace Cloud.Public.Domain
{
    /// <summary>
    /// 单据类型
    /// </summary>
    public enum StyleStockTransactionType
    {
        [Description("商品入库")]
        formIndepotIn = 1,
        [Description("商品退厂")]
        formOutdepotOut,
        [Description("商品配货")]
        formQuotaOut,
        [Description("商品发货")]
        formSellOut,
        [Description("商品收货")]
        formSellIn,
        [Description("仓店调拨（发货）")]
        formMoveOut,
        [Description("仓店调拨（收货）")]
        formMoveIn,
        [Description("跨区调拨（发出）")]
        formMsellOut,
        [Description("跨区调拨（收货）")]
        formMsellIn,
        [Description("退货发货")]
        formOutindentOut,
        [Description("退货收货")]
        formOutindentIn,
        [Description("店铺销售")]
        formRetailOut,
        [Description("仓店盘点")]
        formInventoyIn,
        [Description("调拨通知")]
        formMovePlanOut,
        [Description("配货结案")]
        formQuotaOvsureIn,
        [Description("同区调拨通知结案")]
        formMovePlanOvsureIn,
        [Description("跨区调拨通知结案")]
        formMSellPlanOvsureIn,
        /// <summary>
        /// The implicit sequence ends at 17, so the explicit values continue from 18 without a gap.
        /// Inserting or reordering members above shifts every implicit value.
        /// </summary>
        Indepot = 18,
        MoveSell = 19,
        Msell = 20,
        Outdepot = 21,
        Outindent = 22,
        Selldepot = 23
    }    

    /// <summary>
    /// 出入状态
    /// </summary>
    public enum StyleStockTransactionIO
    {
        /// <summary>
        /// 无
        /// </summary>
        [Description("无")]
        NULL = 0,

        /// <summary>
        /// 入库
        /// </summary>
        [Description("入库")]
        In = 1,

        /// <summary>
        /// 出库
        /// </summary>
        [Description("出库")]
        Out = -1,
        IN = In,
        OUT = Out
    }
}
