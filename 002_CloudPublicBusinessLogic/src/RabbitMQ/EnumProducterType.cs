using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.RabbitMQ
{
    /// <summary>
    /// Producer kinds are numbered 0 to 26 in an unbroken run, and each Description gives a display
    /// label. Values 14 onward sit one lower than the entries of the same name in EnumQueneType,
    /// which inserts F100_STOCK_CHANGE_TO_GY at 10. A producer value therefore cannot be cast
    /// straight to a queue value. F100_JMSCERT_CHANGE reuses the Description of F100_CERT_CHANGE,
    /// so the label alone cannot tell the two apart.
    /// </summary>
    public enum EnumProducterType
    {                       
        /// <summary>
        /// F100零售单变更
        /// </summary>
        [Description("F100零售单变更")]
        F100_RETAIL_CHANGE=0,
        /// <summary>
        /// F100历史零售单变更
        /// </summary>
        [Description("F100历史零售单变更")]
        F100_RETAIL_HISTORY_CHANGE =1, 
        /// <summary>
        /// F100颜色资料变更
        /// </summary>
        [Description("F100颜色资料变更")]
        F100_COLOR_CHANGE =2,
        /// <summary>
        /// F100尺码资料变更
        /// </summary>
        [Description("F100尺码资料变更")]
        F100_SIZE_CHANGE =3,
        /// <summary>
        /// F100尺码组资料变更
        /// </summary>
        [Description("F100尺码组资料变更")]
        F100_SIZEGROUP_CHANGE =4, 
        /// <summary>
        /// F100店铺资料变更
        /// </summary>
        [Description("F100店铺资料变更")] 
        F100_DEPOT_CHANGE =5,
        /// <summary>
        /// F100款式资料变更
        /// </summary>
        [Description("F100款式资料变更")] 
        F100_STYLE_CHANGE =6,
        /// <summary>
        /// F100导购资料变更
        /// </summary>
        [Description("F100导购资料变更")]
        F100_EMP_CHANGE =7,
        /// <summary>
        /// F100库存资料变更
        /// </summary>
        [Description("F100库存资料变更")]
        F100_STOCK_CHANGE =8,
         /// <summary>
        /// F100店铺商品库存主动同步到NEXT
        /// </summary>
        [Description("F100店铺商品库存主动同步到NEXT队列")]
        F100_DPTSTY_STOCK_CHANGE_NEXT=9,
        /// <summary>
        /// F100会员资料变更
        /// </summary>
        [Description("F100会员资料变更")]
        F100_VIPUSER_CHANGE = 10,
        /// <summary>
        /// F100会员资料变更
        /// </summary>
        [Description("F100会员资料变更")]
        F100_VIPTYPE_CHANGE = 11,
        /// <summary>
        /// F100会员券变更
        /// </summary>
        [Description("F100会员券变更")] 
        F100_VIPTICKET_CHANGE = 12,
        /// <summary>
        /// F100共享库存变更
        /// </summary>
        [Description("F100共享库存变更")]
        F100_STOCKSHARE_CHANGE = 13,

         /// <summary>
        /// F100调拨通知单批量登账
        /// </summary>
        [Description("F100调拨通知单批量登账")]
        F100_MOVEPLAN_BATCH_SURE = 14,
         /// <summary>
        /// F100配货单批量登账
        /// </summary>
        [Description("F100配货单批量登账")]
        F100_QUOTA_BATCH_SURE = 15,
        /// <summary>
        /// F100NEXT批发订单状态变更
        /// </summary>
        [Description("F100NEXT批发订单状态变更")]
        F100_NEXT_CUSTOMERORDER_CHANGE = 16,
        /// <summary>
        /// F100仓位变更
        /// </summary>
        [Description("F100仓位变更")]
        F100_SEAT_CHANGE = 17,
        /// <summary>
        /// F100批量参照需求生成配货单
        /// </summary>
        [Description("F100批量参照需求生成配货单")]
        F100_QUOTA_BATCH_REFINDENT = 18,
        /// <summary>
        /// F100缺货订单生成同步到对应发货门店
        /// </summary>
        [Description("F100缺货订单生成")]
        F100_OUTSTOCKORDER_CREATE=19,
        /// <summary>
        /// F100缺货订单发货单状态变更(发货完成/拒单)同步到对应发货门店
        /// </summary>
        [Description("F100缺货订单发货单状态变更(发货完成/拒单)")]
        F100_OUTSTOCKORDER_SELLSTATES_CHANGE=20,
        /// <summary>
        /// F100进销存业务变更(登账反登账)
        /// </summary>
        [Description("F100进销存业务变更(登账反登账)")]
        F100_JXC_CHANGE = 21,
        /// <summary>
        /// F100凭证业务变更(登账反登账)
        /// </summary>
        [Description("F100凭证业务变更(登账反登账)")]
        F100_CERT_CHANGE = 22,

		/// <summary>
        /// F100凭证登账(福袋核销)
        /// </summary>
        [Description("F100凭证业务变更(登账反登账)")]
        F100_JMSCERT_CHANGE = 23,

        /// <summary>
        /// F100聚水潭消息订阅
        /// </summary>
        [Description("F100聚水潭消息订阅")]
        F100_JST_MESSAGE = 24,

        /// <summary>
        /// 深圳百图F100管易消息订阅
        /// </summary>
        [Description("深圳百图F100管易消息订阅")]
        F100_GY_MESSAGE_IXTETOR = 25,

        /// <summary>
        /// 深圳邦宝F100管易消息订阅
        /// </summary>
        [Description("深圳邦宝F100管易消息订阅")]
        F100_GY_MESSAGE_VALNENIX = 26,
        F100_GY_MESSAGE_SZBB = 27,
        F100_GY_MESSAGE_SZBT = 28,
        euslcentum = 29,
        eusltickets = 30,
        default_target_class_id = 31,
        收货单出库仓库单据锁定状态 = 32,
        更新缓存仓库前十 = 33,
        线上发货单拒单 = 34,
        进店仓库结束 = 35
    }
}
