using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.RabbitMQ
{
    /// <summary>
    /// Queue kinds are numbered 0 to 54 with no gaps. A number can differ from the producer entry
    /// of the same name: F100_STOCKSHARE_CHANGE is 13 there and 14 here. Mapping between the two
    /// enums should therefore go by name or by an explicit table, not by integer value. Several
    /// targets, such as NEXT, GY, YZ, DM and JINDIE, can share one source change, so one producer
    /// kind may fan out to more than one queue. The DORDADOR_ entries repeat the NEXT queues under
    /// their own numbers 43 to 54, so appended members must take 55 or higher.
    /// </summary>
    public enum EnumQueneType
    {
        /// <summary>
        /// F100零售单变更
        /// </summary>
        [Description("F100零售单变更同步到NEXT队列")] 
        F100_RETAIL_CHANGE_TO_NEXT=0,
        /// <summary>
        /// F100历史零售单变更
        /// </summary>
        [Description("F100历史零售单变更同步到NEXT队列")] 
        F100_RETAIL_HISTORY_CHANGE_TO_NEXT =1, 
        /// <summary>
        /// F100颜色资料变更
        /// </summary>
        [Description("F100颜色资料变更同步到NEXT队列")] 
        F100_COLOR_CHANGE_TO_NEXT =2,
        /// <summary>
        /// F100尺码资料变更
        /// </summary>
        [Description("F100尺码资料变更同步到NEXT队列")] 
        F100_SIZE_CHANGE_TO_NEXT =3,
        /// <summary>
        /// F100尺码组资料变更
        /// </summary>
        [Description("F100尺码组资料变更同步到NEXT队列")] 
        F100_SIZEGROUP_CHANGE_TO_NEXT =4, 
        /// <summary>
        /// F100店铺资料变更
        /// </summary>
        [Description("F100店铺资料变更同步到NEXT队列")]
        F100_DEPOT_CHANGE_TO_NEXT =5,
        /// <summary>
        /// F100款式资料变更
        /// </summary>
        [Description("F100款式资料变更同步到NEXT队列")] 
        F100_STYLE_CHANGE_TO_NEXT =6,
        /// <summary>
        /// F100导购资料变更
        /// </summary>
        [Description("F100导购资料变更同步到NEXT队列")] 
        F100_EMP_CHANGE_TO_NEXT =7,
        /// <summary>
        /// F100库存资料变更
        /// </summary>
        [Description("F100库存资料变更同步到NEXT队列")] 
        F100_STOCK_CHANGE_TO_NEXT =8,
         /// <summary>
        /// F100店铺商品库存主动同步到NEXT
        /// </summary>
        [Description("F100店铺商品库存主动同步到NEXT队列")]
        F100_DPTSTY_STOCK_CHANGE_NEXT=9,
        /// <summary>
        /// F100库存资料变更
        /// </summary>
        [Description("F100库存资料变更同步到管易队列")] 
        F100_STOCK_CHANGE_TO_GY =10,
        /// <summary>
        /// F100会员资料变更
        /// </summary>
        [Description("F100会员资料变更同步到NEXT队列")] 
        F100_VIPUSER_CHANGE_TO_NEXT = 11,
        /// <summary>
        /// F100会员类型变更
        /// </summary>
        [Description("F100会员类型变更同步到NEXT队列")] 
        F100_VIPTYPE_CHANGE_TO_NEXT = 12,
        /// <summary>
        /// F100会员券变更
        /// </summary>
        [Description("F100会员券变更同步到NEXT队列")] 
        F100_VIPTICKET_CHANGE_TO_NEXT = 13,
        /// <summary>
        /// F100共享库存变更
        /// </summary>
        [Description("F100共享库存变更队列")]
        F100_STOCKSHARE_CHANGE = 14,

        /// <summary>
        /// F100调拨通知单批量登账队列
        /// </summary>
        [Description("F100调拨通知单批量登账队列")]
        F100_MOVEPLAN_BATCH_SURE = 15,
        /// <summary>
        /// F100配货单批量登账队列
        /// </summary>
        [Description("F100配货单批量登账队列")]
        F100_QUOTA_BATCH_SURE = 16,
        /// <summary>
        /// F100NEXT批发订单状态变更
        /// </summary>
        [Description("F100NEXT批发订单状态变更")]
        F100_NEXT_CUSTOMERORDER_CHANGE = 17,
        /// <summary>
        /// F100仓位变更队列
        /// </summary>
        [Description("F100仓位变更队列")]
        F100_SEAT_CHANGE = 18,
        /// <summary>
        /// F100批量参照需求生成配货单
        /// </summary>
        [Description("F100批量参照需求生成配货单队列")]
        F100_QUOTA_BATCH_REFINDENT = 19,
          /// <summary>
        /// F100款式资料变更
        /// </summary>
        [Description("F100款式资料变更同步到管易队列")] 
        F100_STYLE_CHANGE_TO_GY =20,
        /// <summary>
        /// F100缺货订单生成同步到对应发货门店
        /// </summary>
        [Description("F100缺货订单生成上传NEXT")]
        F100_OUTSTOCKORDER_TO_NEXT =21,
        /// <summary>
        /// F100缺货订单发货单状态变更(发货完成/拒单)同步到对应发货门店
        /// </summary>
        [Description("F100缺货订单发货单状态变更(发货完成/拒单)上传NEXT")]
        F100_OUTSTOCKORDER_SELLSTATES_TO_NEXT=22,
        /// <summary>
        /// F100进销存业务变更(登账反登账)
        /// </summary>
        [Description("F100进销存业务变更(登账反登账) 通知 金蝶对接接口")]
        F100_JXC_CHANGE_TO_JINDIE = 23,
        /// <summary>
        /// F100凭证业务变更(登账反登账)
        /// </summary>
        [Description("F100凭证业务变更(登账反登账) 通知 金蝶对接接口")]
        F100_CERT_CHANGE_TO_JINDIE = 24,

        /// <summary>
        /// F100会员资料变更
        /// </summary>
        [Description("F100会员资料变更同步到有赞队列")] 
        F100_VIPUSER_CHANGE_TO_YZ = 25,
        /// <summary>
        /// F100会员券变更
        /// </summary>
        [Description("F100会员券变更同步到有赞队列")] 
        F100_VIPTICKET_CHANGE_TO_YZ = 26,
        /// <summary>
        /// F100店铺变更
        /// </summary>
        [Description("F100店铺变更同步到有赞队列")] 
        F100_DEPOT_CHANGE_TO_YZ = 27,
        /// <summary>
        /// F100销售单同步到有赞
        /// </summary>
        [Description("F100销售单同步到有赞队列")] 
        F100_RETAIL_CHANGE_TO_YZ = 28,
        /// <summary>
        /// F100发送公众号模板消息
        /// </summary>
        [Description("F100发送公众号模板消息")] 
        F100_SEND_TEMPLATE_MSG = 29,
		 /// <summary>
        /// F100结算方收款凭证同步到有为
        /// </summary>
        [Description("F100结算方收款凭证同步到有为队列")]
        F100_JMSCERT_CHANGE_TO_YOUWEI = 30,
		/// <summary>
        /// F100发券通知有赞
        /// </summary>
        [Description("F100发券通知有赞队列")] 
        F100_ADDTICKETSUB_TO_YZ = 31,
		
        /// <summary>
        /// F100款式资料变更
        /// </summary>
        [Description("F100款式资料变更同步到达摩队列")] 
        F100_STYLE_CHANGE_TO_DM =32,
        /// <summary>
        /// F100店铺资料变更
        /// </summary>
        [Description("F100店铺变更同步到达摩队列")]
        F100_DEPOT_CHANGE_TO_DM = 33,
        /// <summary>
        /// F100导购资料变更
        /// </summary>
        [Description("F100导购资料变更同步到达摩队列")] 
        F100_EMP_CHANGE_TO_DM = 34,
        /// <summary>
        /// F100销售单同步到达摩
        /// </summary>
        [Description("F100销售单同步到达摩队列")] 
        F100_RETAIL_CHANGE_TO_DM = 35,
		/// <summary>
        /// F100全渠道路由单处理中心
        /// </summary>
        [Description("F100全渠道路由单处理中心")]
        F100_OUTSTOCKORDER_CENTER = 36,
        /// <summary>
        /// F100导购资料变更
        /// </summary>
        [Description("F100导购资料变更同步到有赞队列")] 
        F100_EMP_CHANGE_TO_YZ = 37,
        /// <summary>
        /// F100销售单同步返利券
        /// </summary>
        [Description("F100销售单产生返利券")] 
        F100_RETAIL_CHANGE_GLX_TICKET = 38,
        /// <summary>
        /// F100回调聚水潭商品库存查询
        /// </summary>
        [Description("F100回调聚水潭商品库存查询")] 
        F100_JST_SKU_SYN_TO_INVENTORY_QUERY = 39,
        /// <summary>
        /// F100回调管易奇门发货单查询-renrozo
        /// </summary>
        [Description("深圳百图F100回调管易奇门发货单查询")] 
        IXTETOR_F100_GY_SELL_TO_DELIVERYS_GET = 40,
        /// <summary>
        /// F100回调管易奇门发货单查询-torronex
        /// </summary>
        [Description("深圳邦宝F100回调管易奇门发货单查询")] 
        VALNENIX_F100_GY_SELL_TO_DELIVERYS_GET = 41,
        /// <summary>
        /// F100库存资料变更推送巨益oms 查询库存
        /// </summary>
        [Description("F100库存资料变更同步到巨益OMS队列")] 
        F100_STOCK_CHANGE_TO_JYOMS = 42,
        /// <summary>
        /// 吾三有十F100款式资料变更
        /// </summary>
        [Description("吾三有十F100款式资料变更同步到NEXT队列")] 
        DORDADOR_F100_STYLE_CHANGE_TO_NEXT=43,
        /// <summary>
        /// 吾三有十F100会员类型变更
        /// </summary>
        [Description("吾三有十F100会员卡类型变更同步到NEXT队列")] 
        DORDADOR_F100_VIPTYPE_CHANGE_TO_NEXT=44,
        /// <summary>
        /// 吾三有十F100会员资料变更
        /// </summary>
        [Description("吾三有十F100会员资料变更同步到NEXT队列")] 
        DORDADOR_F100_VIPUSER_CHANGE_TO_NEXT = 45,
        /// <summary>
        /// 吾三有十F100销售单变更
        /// </summary>
        [Description("吾三有十F100销售单同步到NEXT队列")] 
        DORDADOR_F100_RETAIL_CHANGE_TO_NEXT = 46,
        /// <summary>
        /// 吾三有十F100店铺商品库存主动同步到NEXT
        /// </summary>
        [Description("吾三有十F100店铺商品库存主动同步到NEXT队列")]
        DORDADOR_F100_DPTSTY_STOCK_CHANGE_NEXT = 47,
        /// <summary>
        /// 吾三有十F100颜色资料变更
        /// </summary>
        [Description("吾三有十F100颜色资料变更同步到NEXT队列")]
        DORDADOR_F100_COLOR_CHANGE_TO_NEXT=48, 
        /// <summary>
        /// 吾三有十F100尺码资料变更
        /// </summary>
        [Description("吾三有十F100尺码资料变更同步到NEXT队列")]
        DORDADOR_F100_SIZE_CHANGE_TO_NEXT =49,
        /// <summary>
        /// 吾三有十F100尺码组资料变更
        /// </summary>
        [Description("吾三有十F100尺码组资料变更同步到NEXT队列")]
        DORDADOR_F100_SIZEGROUP_CHANGE_TO_NEXT =50,
         /// <summary>
        /// 吾三有十F100会员券变更同步到NEXT队列
        /// </summary>
        [Description("吾三有十F100会员券变更同步到NEXT队列")]
        DORDADOR_F100_VIPTICKET_CHANGE_TO_NEXT = 51,
          /// <summary>
        /// 吾三有十F100店铺资料变更同步到NEXT队列
        /// </summary>
        [Description("吾三有十F100店铺资料变更同步到NEXT队列")]
        DORDADOR_F100_DEPOT_CHANGE_TO_NEXT = 52,
           /// <summary>
        /// 吾三有十F100导购变更同步到NEXT队列
        /// </summary>
        [Description("吾三有十F100导购资料变更同步到NEXT队列")]
        DORDADOR_F100_EMP_CHANGE_TO_NEXT = 53,
           /// <summary>
        /// 吾三有十F100历史零售单变更同步到NEXT队列
        /// </summary>
        [Description("吾三有十F100历史零售单变更同步到NEXT队列")]
        DORDADOR_F100_RETAIL_HISTORY_CHANGE_TO_NEXT =54,
        SZBB_F100_GY_SELL_TO_DELIVERYS_GET = 55,
        SZBT_F100_GY_SELL_TO_DELIVERYS_GET = 56,
        WSYS_F100_COLOR_CHANGE_TO_NEXT = 57,
        WSYS_F100_DEPOT_CHANGE_TO_NEXT = 58,
        WSYS_F100_DPTSTY_STOCK_CHANGE_NEXT = 59,
        WSYS_F100_EMP_CHANGE_TO_NEXT = 60,
        WSYS_F100_RETAIL_CHANGE_TO_NEXT = 61,
        WSYS_F100_RETAIL_HISTORY_CHANGE_TO_NEXT = 62,
        WSYS_F100_SIZEGROUP_CHANGE_TO_NEXT = 63,
        WSYS_F100_SIZE_CHANGE_TO_NEXT = 64,
        WSYS_F100_STYLE_CHANGE_TO_NEXT = 65,
        WSYS_F100_VIPTICKET_CHANGE_TO_NEXT = 66,
        WSYS_F100_VIPTYPE_CHANGE_TO_NEXT = 67,
        WSYS_F100_VIPUSER_CHANGE_TO_NEXT = 68
    }
}
