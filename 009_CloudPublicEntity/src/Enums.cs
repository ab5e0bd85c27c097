/*
 * Defines the integer codes that the entity layer shares for app editions, parameter categories,
 * document types, document operations, log actions, menu scopes, stock movements, promotion rules
 * and several small type tables. Every member has an explicit value, and most primary members
 * carry a Chinese DescriptionAttribute for display. Many enums end with a block of extra members
 * that either reuse an earlier member's value under another English, abbreviated or Chinese name,
 * or add new literal codes; none of these carry a Description. Numbers are local to each enum: the
 * same integer means different things in, for example, EnumFormSureType and EnumLogType2, so a
 * value must be read with the enum it was stored with.
 */
namespace Cloud.Public.Entity
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Edition codes where 1, 4 and 7 are single editions and 2, 3 and 6 name a pair by their
    /// descriptions. This is not a [Flags] enum, so verStand | verEnterprise gives 5, which no
    /// member has, rather than verStandEnterprise (2).
    /// </summary>
    public enum EnumAppVersion
    {
        /// <summary>
        /// verDefault is 0, so it is also the value of default(EnumAppVersion) and of any unset
        /// field of this type.
        /// </summary>
        [Description("版本-通用")]
        verDefault = 0,
        [Description("版本-标准版")]
        verStand = 1,
        [Description("版本-标准版与企业版")]
        verStandEnterprise = 2,
        [Description("版本-标准版与集团版")]
        verStandCVN = 3,
        [Description("版本-企业版")]
        verEnterprise = 4,
        [Description("版本-企业版与集团版")]
        verEnterpriseCVN = 6,
        [Description("版本-集团版")]
        verCVN = 7
    }

    /// <summary>
    /// 参数类别，作用在业务档案表中表体参数要数
    /// </summary>
    public enum EnumBusinessParam
    {
        /// <summary>
        /// 默认参数
        /// </summary>
        [Description("默认参数")]
        ParamDefault = 0,
        /// <summary>
        /// 全局参数
        /// </summary>
        [Description("全局参数")]
        ParamGlobal = 10,
        /// <summary>
        /// 系统参数
        /// </summary>
        [Description("系统参数")]
        ParamSystem = 11,
        /// <summary>
        /// 结算方参数
        /// </summary>
        [Description("结算方参数")]
        ParamMerchant = 12,
        /// <summary>
        /// 店铺参数
        /// </summary>
        [Description("店铺参数")]
        ParamDepot = 13,
        /// <summary>
        /// 供应商参数
        /// </summary>
        [Description("供应商参数")]
        ParamSupplier = 14,
        /// <summary>
        /// 商品参数
        /// </summary>
        [Description("商品参数")]
        ParamStyle = 15,
        /// <summary>
        /// 会员参数
        /// </summary>
        [Description("会员参数")]
        ParamVip = 16,
        /// <summary>
        /// 促销活动参数
        /// </summary>
        [Description("促销活动")]
        ParamSalesTion = 18,
        /// <summary>
        /// SalesPromotionParam is a second name for 18, not a new category, and no member has 17.
        /// Enum.ToString on 18 may return either name, and only the ParamSalesTion field carries
        /// the Description, so a description lookup that goes from value to name to field can miss
        /// it.
        /// </summary>
        SalesPromotionParam = ParamSalesTion
    }

    /// <summary>
    /// Input kinds for user-defined parameters, numbered 0 to 7. EnumParamFieldType lists similar
    /// kinds under other numbers (ComboBox is 2 here and 4 there), so casting Integer (4) from this
    /// enum to EnumParamFieldType yields ComboBox.
    /// </summary>
    public enum EnumDefineParam
    {
        /// <summary>
        /// Date is 0, so an uninitialised value of this enum reads as the date kind.
        /// </summary>
        [Description("日期型")]
        Date = 0,
        [Description("文本")]
        Text = 1,
        [Description("下接列表框")]
        ComboBox = 2,
        [Description("复选框")]
        CheckBox = 3,
        [Description("整数")]
        Integer = 4,
        [Description("数值")]
        Float = 5,
        [Description("日期时间")]
        DateTime = 6,
        [Description("单选结算方")]
        SelectMerchant = 7
    }

    /// <summary>
    /// Selector kinds for definable permissions, 0 to 8. PowerOvsure (7) is the only member whose
    /// description is an exclusion rather than a choice of an entity.
    /// </summary>
    public enum EnumDefinePower
    {
        [Description("选择发货地")]
        PowerSetdpt = 0,
        [Description("选择收货地")]
        PowerGetdpt = 1,
        [Description("选择店铺")]
        PowerDepot = 2,
        [Description("选择供应商")]
        PowerSupplier = 3,
        [Description("选择结算方")]
        PowerMerchant = 4,
        [Description("选择款式")]
        PowerStyle = 5,
        [Description("选择会员")]
        PowerVipUser = 6,
        [Description("排除结案")]
        PowerOvsure = 7,
        [Description("选择会员卡类型")]
        PowerVipType = 8
    }

    /// <summary>
    /// Report kinds run 0, 1, then 3 to 6. A stored 2 still casts to this enum, but Enum.IsDefined
    /// returns false for it and its ToString is the digits "2".
    /// </summary>
    public enum EnumDefineReport
    {
        [Description("固定报表")]
        FixedType = 0,
        [Description("动态报表")]
        DynamicType = 1,
        [Description("动态交叉-固定字段")]
        CustomreportType = 3,
        [Description("自定抬头-固定字段")]
        CustomreportHeaderFix = 4,
        [Description("自定抬头-动态字段")]
        CustomreportHeader = 5,
        [Description("动态交叉-动态字段")]
        CustomreportTypeQuery = 6
    }

    /// <summary>
    /// SkMax is 2 and SkCount 4 here, while SummaryItem uses Count = 2 and Max = 3, so casting
    /// SkMax to SummaryItem gives Count.
    /// </summary>
    [Serializable]
    public enum EnumFieldSummany
    {
        [Description("无")]
        SkNone = 0,
        [Description("求和")]
        SkSum = 1,
        [Description("最大值")]
        SkMax = 2,
        [Description("最小值")]
        SkMin = 3,
        [Description("计数")]
        SkCount = 4,
        [Description("平均")]
        SkAvg = 5,
        /// <summary>
        /// eNoSummany shares 0 with SkNone; both equal default(EnumFieldSummany), and formatting 0
        /// may produce either name.
        /// </summary>
        eNoSummany = SkNone
    }

    /// <summary>
    /// 单据处理类型
    /// </summary>
    public enum EnumFormSureType
    {
        /// <summary>
        /// 单据审核
        /// </summary>
        [Description("审核")]
        ChkSure = 1,

        /// <summary>
        /// 单据登帐
        /// </summary>
        [Description("登帐")]
        Sure = 2,

        /// <summary>
        /// 单据反审核
        /// </summary>
        [Description("反审核")]
        UnChksure = 3,

        /// <summary>
        /// 单据反登帐
        /// </summary>
        [Description("反登帐")]
        UnSure = 4,

        /// <summary>
        /// 单据收货审核
        /// </summary>
        [Description("收货审核")]
        GetChkSure = 5,

        /// <summary>
        /// 单据收货登帐
        /// </summary>
        [Description("收货登帐")]
        GetSure = 6,

        /// <summary>
        /// 单据收货反审
        /// </summary>
        [Description("收货反审")]
        GetUnChksure = 7,

        /// <summary>
        /// 单据收货反登
        /// </summary>
        [Description("收货反登")]
        GetUnSure = 8,

        /// <summary>
        /// 单据取消审核登帐
        /// </summary>
        [Description("取消审核登帐")]
        GetUnChkAndSure = 9,

        /// <summary>
        /// 单据收货审核登帐
        /// </summary>
        [Description("收货审核登帐")]
        GetChkAndSure = 10,

        /// <summary>
        /// 单据结案
        /// </summary>
        [Description("结案")]
        OvSure = 11,

        /// <summary>
        /// 单据反结案
        /// </summary>
        [Description("反结案")]
        UnOvsure = 12,

        /// <summary>
        /// 直接审核登账
        /// </summary>
        [Description("审核且登帐")]
        ChksureAndSure = 13,
        /// <summary>
        /// From here on, members assigned an existing member reuse its code (收核审核 is GetChkSure,
        /// 5), while those given a literal number add new codes from 24 upward. No number from 14
        /// to 23 has a name. None of these members carries a Description, so display text must come
        /// from the primary members above.
        /// </summary>
        收核审核 = GetChkSure,
        收核反审 = GetUnChksure,
        收核登帐 = GetSure,
        收核反登 = GetUnSure,
        审核确认 = ChkSure,
        登帐确认 = Sure,
        反审确认 = UnChksure,
        反登确认 = UnSure,
        结案确认 = OvSure,
        反结确认 = UnOvsure,
        /// <summary>
        /// Literal codes 24 to 34 are operations with no counterpart among 1 to 13, so they never
        /// compare equal to an original member such as ChkSure.
        /// </summary>
        删除 = 24,
        取消审批 = 25,
        取消确认 = 26,
        审批 = 27,
        审批不通过 = 28,
        审批并生效 = 29,
        审批生效 = 30,
        确认 = 31,
        级联终止 = 32,
        终止 = 33,
        闭单 = 34,
        /// <summary>
        /// CHK_SURE, Check, Chk and URetailChkSure below all resolve to ChkSure (1), so Enum.Parse
        /// accepts any of these spellings and the results compare equal.
        /// </summary>
        CHK_SURE = ChkSure,
        /// <summary>
        /// Cancel resolves to UnChksure (3), the reverse of an audit, not to a deletion code such
        /// as 删除 (24).
        /// </summary>
        Cancel = UnChksure,
        CancelSureGetMoveSell = GetUnSure,
        Check = ChkSure,
        Chk = ChkSure,
        /// <summary>
        /// The Virtual members (40, 41, 44, 45 and 53 to 56) are separate literal codes, not
        /// aliases of ChkSure, Sure, UnChksure or UnSure, so a test such as value == ChkSure is
        /// false for ChkOutdepotVirtual.
        /// </summary>
        ChkOutdepotVirtual = 40,
        ChkSellMoveVirtual = 41,
        SURE = Sure,
        /// <summary>
        /// Submit resolves to Sure (2), the 登帐 code, not to ChkSure (1), so submitting and 登帐 share
        /// one value.
        /// </summary>
        Submit = Sure,
        SureGetMoveSell = GetSure,
        SureOutdepotVirtual = 44,
        SureSellMoveVirtual = 45,
        /// <summary>
        /// UMoveCopySell (46) and UMoveGetCopy (47) are new literal codes between the Virtual
        /// ranges.
        /// </summary>
        UMoveCopySell = 46,
        UMoveGetCopy = 47,
        UN_CHKSURE = UnChksure,
        UN_SURE = UnSure,
        URetailChkSure = ChkSure,
        URetailSure = Sure,
        UnChk = UnChksure,
        UnChkOutdepotVirtual = 53,
        UnChkSellMoveVirtual = 54,
        UnSureOutdepotVirtual = 55,
        UnSureSellMoveVirtual = 56,
        /// <summary>
        /// gSure, sure and SURE are distinct names that differ from Sure only by prefix or case and
        /// all equal 2. Enum.Parse is case-sensitive by default, so each spelling matches only its
        /// own name, yet every one yields 2.
        /// </summary>
        gSure = Sure,
        getNeedSure = GetSure,
        sure = Sure,
        unChkSure = UnChksure,
        unGet = GetUnSure,
        unSure = UnSure,
        反审 = UnChksure,
        反审核 = UnChksure,
        反登 = UnSure,
        取消审核 = UnChksure,
        取消登帐 = UnSure,
        审核 = ChkSure,
        /// <summary>
        /// 弃审 is a literal 66, unlike 反审 and 取消审核 above which resolve to UnChksure (3), so these
        /// names do not compare equal to each other.
        /// </summary>
        弃审 = 66,
        /// <summary>
        /// 收货 resolves to GetSure (6), whereas the same name in EnumLogType2 is a separate code,
        /// 62.
        /// </summary>
        收货 = GetSure,
        收货反审 = GetUnChksure,
        登帐 = Sure
    }

    /// <summary>
    /// 单据类型
    /// </summary>
    public enum EnumFormType
    {
        /// <summary>
        /// Document type codes. Many members are hex literals in the 1000s (formDefault 0x3e8 =
        /// 1000, formIndepot 0x3e9 = 1001), while others equal the four-digit prefix of their
        /// Description (formPurchPlan 0x7d8 = 2008). For the rest the prefix is only a display
        /// label, so a value must not be derived from the Description text.
        /// </summary>
        [Description("9999-默认类型")]
        formDefault = 0x3e8,
        /// <summary>
        /// The four plugin types occupy 9995 to 9998 (0x270b to 0x270e), counting down from
        /// formCustomPrintInfo and lying above the 1000 to 2922 range used by the business types.
        /// </summary>
        [Description("9998-业务插件-打印格式")]
        formCustomPrintInfo = 0x270e,
        [Description("9997-业务插件-报表模块")]
        formPluginReport = 0x270d,
        [Description("9996-业务插件-功能模块")]
        formPlugin = 0x270c,
        [Description("9995-业务数据-自定打印")]
        formPluginCustom = 0x270b,
        /// <summary>
        /// Production codes are not in declaration order: formIndepot is 1001 and formOutdepot
        /// 1002, while formProducePlan is 0x3ed = 1005 and formMake is 0x409 = 1033.
        /// </summary>
        [Description("2001-生产业务-商品计划")]
        formProducePlan = 0x3ed,
        [Description("2002-生产业务-生产制造")]
        formMake = 0x409,
        [Description("2003-生产业务-生产裁床")]
        formProducePlansked = 0x3ee,
        [Description("2004-生产业务-到货通知")]
        formIndepotPlan = 0x3eb,
        [Description("2005-生产业务-商品入库")]
        formIndepot = 0x3e9,
        [Description("2006-生产业务-退厂通知")]
        formOutdepotPlan = 0x3ec,
        [Description("2007-生产业务-商品退厂")]
        formOutdepot = 0x3ea,
        [Description("2008-生产业务-采购计划")]
        formPurchPlan = 0x7d8,
        /// <summary>
        /// The five demand types take consecutive codes 0x3ef to 0x3f3, that is 1007 to 1011.
        /// </summary>
        [Description("2100-需求业务-店铺订货")]
        formIndentDH = 0x3ef,
        [Description("2101-需求业务-店铺补货")]
        formIndentBH = 0x3f0,
        [Description("2102-需求业务-店铺铺货")]
        formIndentPH = 0x3f1,
        [Description("2103-需求业务-店铺代销")]
        formIndentDX = 0x3f2,
        [Description("2104-需求业务-店铺买断")]
        formIndentMD = 0x3f3,
        /// <summary>
        /// formQuota is 0x3f4 = 1012 and formSell 0x3f5 = 1013, whereas formSellGet below is 0x418
        /// = 1048.
        /// </summary>
        [Description("2200-配发业务-商品配货")]
        formQuota = 0x3f4,
        [Description("2201-配发业务-商品发货")]
        formSell = 0x3f5,
        [Description("2202-配发业务-发货收货")]
        formSellGet = 0x418,
        /// <summary>
        /// formSellExpressSet through formSmartStyQuota run 0x89b to 0x8a2, i.e. 2203 to 2210,
        /// matching their Description prefixes.
        /// </summary>
        [Description("2203-配发业务-物流发货确认")]
        formSellExpressSet = 0x89b,
        [Description("2204-配发业务-一级分货")]
        formAreaQuota = 0x89c,
        [Description("2205-配发业务-一级分货-区域仓回收")]
        formAreaQuotaHS = 0x89d,
        [Description("2206-配发业务-二级分货-按款")]
        formAreaQuotaSS = 0x89e,
        [Description("2207-配发业务-二级分货-按单")]
        formAreaQuotaSB = 0x89f,
        [Description("2208-配发业务-一级分货-区域仓调整")]
        formAreaQuotaTZ = 0x8a0,
        [Description("2209-配发业务-多款多店参照配货")]
        formSmartRefQuota = 0x8a1,
        [Description("2210-配发业务-多款多店按款配货")]
        formSmartStyQuota = 0x8a2,
        /// <summary>
        /// formQuotaLogistics is written in decimal as 2211 and continues the 2203 to 2210 run
        /// above.
        /// </summary>
        [Description("2211-配发业务-物流打印")]
        formQuotaLogistics = 2211,
        [Description("2300-捡货业务-仓库捡货")]
        formTmboxPickPrint = 0x410,
        [Description("2301-捡货业务-合并捡货")]
        formSellPickSet = 0x421,
        [Description("2302-捡货业务-合并捡货-捡货单打印")]
        formSelljh = 0x424,
        [Description("2303-捡货业务-合并捡货-发货单打印")]
        formSelljhSet = 0x425,
        [Description("2304-捡货业务-合并捡货-收货")]
        formSelljhGet = 0x429,
        [Description("2400-装箱业务-标准业务")]
        formTmbox = 0x400,
        [Description("2401-装箱业务-标签打印")]
        formTmboxLabelPrint = 0x423,
        [Description("2402-装箱业务-装箱档案-标签打印")]
        formStyleBoxLabelPrint = 0x41f,
        /// <summary>
        /// 0x96c is 2412, which matches its prefix, as do 0x96a (2410) and 0x96b (2411) below; the
        /// 2403 to 2409 types between them use codes in the 1000s, such as formTmboxIndepotPrint at
        /// 0x412 = 1042.
        /// </summary>
        [Description("2412-装箱业务-到货通知-装箱单打印")]
        formTmboxIndepotPlanPrint = 0x96c,
        [Description("2403-装箱业务-商品入库-装箱单打印")]
        formTmboxIndepotPrint = 0x412,
        [Description("2404-装箱业务-商品退厂-装箱单打印")]
        formTmboxOutdepotPrint = 0x41e,
        [Description("2405-装箱业务-仓库捡货-装箱单打印")]
        formTmboxSellPrint = 0x40f,
        [Description("2406-装箱业务-合并捡货-装箱单打印")]
        formSelljhTmbox = 0x426,
        [Description("2407-装箱业务-调拨发货-装箱单打印")]
        formTmboxMovesetPrint = 0x413,
        [Description("2408-装箱业务-跨区发货-装箱单打印")]
        formTmboxMsellSetPrint = 0x414,
        [Description("2409-装箱业务-退货发货-装箱单打印")]
        formTmboxOutSetPrint = 0x411,
        [Description("2410-装箱业务-下级店铺发货-装箱单打印")]
        formTmboxXjSellPrint = 0x96a,
        [Description("2411-装箱业务-盘点单-装箱单打印")]
        formTmboxInventoryPrint = 0x96b,
        /// <summary>
        /// The transfer types use 0x3f6 to 0x3f9 (1014 to 1017) for notices and shipments, but
        /// 0x419 and 0x41a (1049 and 1050) for receipts.
        /// </summary>
        [Description("2500-调拨业务-同区调拨-通知")]
        formMovePlan = 0x3f6,
        [Description("2501-调拨业务-跨区调拨-通知")]
        formMsellPlan = 0x3f7,
        [Description("2502-调拨业务-同区调拨-发货")]
        formMove = 0x3f8,
        [Description("2503-调拨业务-跨区调拨-发货")]
        formMsell = 0x3f9,
        [Description("2504-调拨业务-同区调拨-收货")]
        formMoveGet = 0x419,
        [Description("2505-调拨业务-跨区调拨-收货")]
        formMSellGet = 0x41a,
        /// <summary>
        /// formSmartMove is 0x9ca = 2506, matching its prefix.
        /// </summary>
        [Description("2506-调拨业务-多款多店调拨")]
        formSmartMove = 0x9ca,
        /// <summary>
        /// The return types take consecutive codes 0x3fa to 0x3fd, that is 1018 to 1021.
        /// </summary>
        [Description("2600-退货业务-退货申请")]
        formOutindentsq = 0x3fa,
        [Description("2601-退货业务-退货审批")]
        formOutindentchk = 0x3fb,
        [Description("2602-退货业务-退货发货")]
        formOutindentset = 0x3fc,
        [Description("2603-退货业务-退货收货")]
        formOutindent = 0x3fd,
        [Description("2700-盘点业务-盘点通知")]
        formInventoryTz = 0x422,
        [Description("2701-盘点业务-仓店盘点")]
        formInventory = 0x404,
        [Description("2702-盘点业务-库存调整")]
        formInventoryCy = 0x405,
        [Description("2703-盘点业务-款式库存-调整")]
        formInventoryStyCy = 0x427,
        [Description("2800-店铺业务-促销方案")]
        formSalespro = 0x403,
        [Description("2801-店铺业务-店铺销售")]
        formDptRetail = 0x401,
        [Description("2802-店铺业务-总部销售")]
        formHQRetail = 0x40c,
        [Description("2803-店铺业务-小票打印")]
        formDepotRetailPrint = 0x415,
        [Description("2804-店铺业务-店铺日结")]
        formDepotDayKnot = 0x420,
        /// <summary>
        /// formDepotBalancePrint through formOrderSet are 0xaf5 to 0xaf8, i.e. 2805 to 2808,
        /// matching their prefixes.
        /// </summary>
        [Description("2805-店铺业务-充值小票打印")]
        formDepotBalancePrint = 0xaf5,
        [Description("2806-店铺业务-目标设置")]
        formTargetSet = 0xaf6,
        [Description("2807-店铺业务-无货预售方案")]
        formAdvanceRetailAct = 0xaf7,
        [Description("2808-店铺业务-全渠道订单发货")]
        formOrderSet = 0xaf8,
        [Description("2900-财务业务-款式定价")]
        formStylePriceFollow = 0x40a,
        [Description("2901-财务业务-发货定价")]
        formSellPriceFollow = 0x40b,
        [Description("2902-财务业务-销售定价")]
        formRetailPriceFollow = 0x40d,
        [Description("2903-财务业务-销售调价")]
        formDepotChangexs = 0x3fe,
        [Description("2904-财务业务-发货调价")]
        formDepotChangefc = 0x3ff,
        [Description("2905-财务业务-供应商付款-凭证")]
        formCertSupplier = 0x406,
        [Description("2906-财务业务-店铺收付款-凭证")]
        formCertDepot = 0x407,
        [Description("2907-财务业务-结算方收款-凭证")]
        formCertMerchant = 0x408,
        [Description("2908-财务业务-结算方对帐")]
        formMerchantCertPrint = 0x416,
        [Description("2909-财务业务-供应商对帐")]
        formSupplierCertPrint = 0x417,
        /// <summary>
        /// formMerchantTh is 0xb5e = 2910, and the three types after it are 0xb68 to 0xb6a, i.e.
        /// 2920 to 2922.
        /// </summary>
        [Description("2910-财务业务-结算方可退余额调整")]
        formMerchantTh = 0xb5e,
        [Description("2920-财务业务-商场科目")]
        formCertEdit = 0xb68,
        [Description("2921-财务业务-订金收款-凭证")]
        formDJCertMerchant = 0xb69,
        [Description("2922-财务业务-商场结算单")]
        formMallSettlement = 0xb6a,
        /// <summary>
        /// formVipUser is 0x402 = 1026, whereas formVipTicket is 0x428 = 1064.
        /// </summary>
        [Description("3000-会员业务-VIP用户")]
        formVipUser = 0x402,
        [Description("3001-会员业务-积分调整")]
        formVipPointsChange = 0x40e,
        [Description("3002-会员业务-充值方案")]
        formVipBalance = 0x41b,
        [Description("3003-会员业务-会员充值")]
        formVipBalanceRecord = 0x41c,
        [Description("3004-会员业务-会员反充值")]
        formVipRefBalanceRecord = 0x41d,
        [Description("3005-会员业务-优惠券档案")]
        formVipTicket = 0x428,
        /// <summary>
        /// From here on, members either alias a type above (VIP积分调整 is formVipPointsChange, 0x40e =
        /// 1038) or take a literal code from 9999 upward, clear of 9995 to 9998 and of the business
        /// range. One type can have many names, e.g. formVipPointsChange also answers to
        /// ScoreChange, UVipJfChange and 会员积分变更, so converting 1038 to a name may return any of
        /// them.
        /// </summary>
        VIP上传修改单 = 9999,
        VIP积分调整 = formVipPointsChange,
        上传VIP数据 = 10001,
        会员余额充值 = formVipBalanceRecord,
        会员余额录入 = formVipBalance,
        会员余额退款 = formVipRefBalanceRecord,
        供应商退货通知单 = formMerchantTh,
        供应商验货单 = formCertSupplier,
        促销活动申请单 = formSalespro,
        入库修改单 = 10008,
        商品入库单 = formIndepot,
        商品入库指令 = formIndepotPlan,
        商品出库单 = formOutdepot,
        商品出库指令 = formOutdepotPlan,
        商品出库通知 = formOutindent,
        商品定价修改单 = formStylePriceFollow,
        商品移库单 = formMove,
        商品移库计划单 = formMovePlan,
        商品进货计划单 = formProducePlan,
        商城单据结算 = formMallSettlement,
        商家载台表 = formSmartRefQuota,
        导入尺寸表 = 10020,
        店铺盘点单 = formInventory,
        店铺验货入库单 = formCertMerchant,
        批发价修改单 = formSellPriceFollow,
        批发单 = formSell,
        批发端提货 = 10025,
        批发订货单 = 10026,
        提交商家 = 10027,
        数量盘点单 = 10028,
        普销订货单 = 10029,
        智能移库单 = formSmartMove,
        物流载台表 = formSmartStyQuota,
        特殊店铺订货单 = 10032,
        生产中心进货单 = formMsell,
        生产中心验货单 = formCertDepot,
        生产制单 = formMake,
        生成零售单 = 10036,
        盘点调整单 = 10037,
        目标设置 = formTargetSet,
        直发店铺出库审批 = formOutindentchk,
        移库计划单 = 10040,
        订货单 = formQuota,
        货源出库调拨 = formOutindentset,
        货源编号 = 10043,
        货源订单 = 10044,
        车次配好单 = formProducePlansked,
        进货定金可卖量 = formOrderSet,
        进货调价指令单 = 10047,
        送货通知单 = 10048,
        选款结单 = formSelljhGet,
        通发商品转发 = 10050,
        通发店铺出库申请 = formOutindentsq,
        采购订货单 = 10052,
        销售订货单 = formIndentDH,
        销售调价指令单 = 10054,
        零售价修改单 = formRetailPriceFollow,
        零售单 = formDptRetail,
        预售订货单 = formAdvanceRetailAct,
        Indepot = formIndepot,
        IndepotPlan = formIndepotPlan,
        Make = formMake,
        Move = formMove,
        MoveSell = formMsell,
        OutIndentChk = formOutindentchk,
        OutIndentSet = formOutindentset,
        Outdepot = formOutdepot,
        Quota = formQuota,
        Sell = formSell,
        会员资料 = formVipUser,
        List = 10069,
        orderClothingAssort = 10070,
        orderClothingInSale = 10071,
        returnClothingSaleWiseOrder = 10072,
        MSell = formMsell,
        MSellGet = formMSellGet,
        MoveGet = formMoveGet,
        MovePlan = formMovePlan,
        OutIndent = formOutindent,
        /// <summary>
        /// OutIndentset aliases OutIndentSet, which differs only in case and itself aliases
        /// formOutindentset, so both resolve to 0x3fc = 1020.
        /// </summary>
        OutIndentset = OutIndentSet,
        Retail = formDptRetail,
        ScoreChange = formVipPointsChange,
        SellGet = formSellGet,
        SellJHGet = formSelljhGet,
        VipBalanceRecord = formVipBalanceRecord,
        单据_入库计划单 = formIndepotPlan,
        单据_出库计划单 = formOutdepotPlan,
        单据_委托书 = formMake,
        单据_提前确认返利活动 = formAdvanceRetailAct,
        单据_核算本位币设置 = formTargetSet,
        单据_生产计划排期 = formProducePlansked,
        单据_生产计划表 = formProducePlan,
        单据_盘点单 = formInventory,
        单据_经销商证书退换货表 = formMerchantTh,
        单据_聚合领用申请单 = formSelljhGet,
        单据_证书申请表 = formCertMerchant,
        单据_调拨出库单 = formMove,
        单据_调拨计划单 = formMovePlan,
        单据_配额单 = formQuota,
        单据_采购入库单 = formIndepot,
        单据_销售出库单 = formOutdepot,
        单据_销售单 = formSell,
        单据_销售征订单 = formIndentDH,
        单据_销售订单 = formOutindent,
        单据_销售订单审核 = formOutindentchk,
        单据_销售订单设置 = formOutindentset,
        单据_销售订单调整 = formOutindentsq,
        单据_门店销售单 = formMsell,
        单据_零售单 = formDptRetail,
        面单系统_工单单 = formOrderSet,
        DB = 10108,
        FtMove = 10109,
        FtMsell = 10110,
        Ftdfsell = 10111,
        /// <summary>
        /// The U-prefixed names mix aliases (UMove is formMove, 0x3f8 = 1016) with new literal
        /// codes (UMoveOut is 10113), so the prefix alone does not tell whether a name maps to an
        /// existing document type.
        /// </summary>
        UMove = formMove,
        UMoveOut = 10113,
        UMoveSell = formMsell,
        UMoveSellOut = 10115,
        UOrderOutStock = 10116,
        UOutIndentSet = formOutindentset,
        URetail = formDptRetail,
        URetailReturn = 10119,
        USell = formSell,
        UVipJfChange = formVipPointsChange,
        efeMove = 10122,
        efeMsell = 10123,
        efeQtOut = 10124,
        efeSell = 10125,
        会员积分变更 = formVipPointsChange,
        定金扣减单 = 10127,
        退货发货单 = formOutindentset,
        /// <summary>
        /// 采购单 is one of five names for 1001, alongside formIndepot, 商品入库单, Indepot and 单据_采购入库单.
        /// </summary>
        采购单 = formIndepot
    }

    /// <summary>
    /// 表单处理类型
    /// </summary>
    public enum EnumLogType2
    {
        /// <summary>
        /// 日志类型-新增
        /// </summary>
        [Description("新增")]
        logAdd = 1,
        /// <summary>
        /// 日志类型-删除
        /// </summary>
        [Description("删除")]
        logDel = 2,
        /// <summary>
        /// 日志类型-编辑
        /// </summary>
        [Description("修改")]
        logEdit = 3,
        /// <summary>
        /// 日志类型-审核
        /// </summary>
        [Description("审核")]
        logChksure = 4,
        /// <summary>
        /// 日志类型-登帐
        /// </summary>
        [Description("登帐")]
        logSure = 5,
        /// <summary>
        /// 日志类型-反审核
        /// </summary>
        [Description("反审核")]
        logUnChksure = 6,
        /// <summary>
        /// 日志类型-反登帐
        /// </summary>
        [Description("反登帐")]
        logUnSure = 7,
        /// <summary>
        /// 日志类型-审核登帐
        /// </summary>
        [Description("审核登帐")]
        logChkAndSure = 8,
        /// <summary>
        /// 日志类型-取消审核登帐
        /// </summary>
        [Description("取消审核登帐")]
        logUnChkAndSure = 9,
        /// <summary>
        /// 日志类型-结案
        /// </summary>
        [Description("结案")]
        logOvSure = 11,
        /// <summary>
        /// 日志类型-参照
        /// </summary>
        [Description("参照")]
        logCzBill = 12,
        /// <summary>
        /// 日志类型-打印
        /// </summary>
        [Description("打印")]
        logPrint = 20,
        /// <summary>
        /// 日志类型-其它
        /// </summary>
        [Description("其它")]
        logElse = -9,
        /// <summary>
        /// Log codes differ from EnumFormSureType: audit is 4 here but 1 there, so casting
        /// EnumFormSureType.ChkSure to EnumLogType2 yields logAdd. The members below alias existing
        /// log codes or add literal ones (29 to 39 and 61 to 64) without Descriptions. logElse is
        /// -9, so a check such as value &gt; 0 excludes it.
        /// </summary>
        参照生成 = logCzBill,
        CANCEL = logUnChksure,
        CHK_SURE = logChksure,
        CancelSure = logUnSure,
        Chk = logChksure,
        ChkSure = logChksure,
        ChkSureShip = logChksure,
        DEL = logDel,
        /// <summary>
        /// GetCancelSure, GetSure, PROCESS, SureGet, UN_PROCESS and UnGetSure are literal codes, so
        /// the receipt-side actions never equal logSure (5) or logUnSure (7); GetSure is 30 here
        /// but 6 in EnumFormSureType.
        /// </summary>
        GetCancelSure = 29,
        GetSure = 30,
        PROCESS = 31,
        SURE = logSure,
        Sure = logSure,
        SureGet = 34,
        UN_PROCESS = 35,
        UN_SURE = logUnSure,
        UnChk = logUnChksure,
        UnChksureShip = logUnChksure,
        UnGetSure = 39,
        UnSure = logUnSure,
        UnSureChk = logUnChksure,
        /// <summary>
        /// The lower-case names map to the same codes as their log-prefixed forms, e.g. chkandsure
        /// is logChkAndSure (8) and print is logPrint (20).
        /// </summary>
        add = logAdd,
        chkandsure = logChkAndSure,
        chksure = logChksure,
        del = logDel,
        edit = logEdit,
        print = logPrint,
        sure = logSure,
        unchkandsure = logUnChkAndSure,
        unchksure = logUnChksure,
        unsure = logUnSure,
        删除 = logDel,
        反审 = logUnChksure,
        反审核 = logUnChksure,
        反登 = logUnSure,
        /// <summary>
        /// Both 反登帐 and 反登账 are kept, so either character variant parses to logUnSure (7); 登帐 and
        /// 登账 below likewise both map to logSure (5).
        /// </summary>
        反登帐 = logUnSure,
        反登账 = logUnSure,
        取消审核 = logUnChksure,
        取消登帐 = logUnSure,
        审核 = logChksure,
        /// <summary>
        /// 弃审, 收货, 收货反审 and 生成 are literal codes 61 to 64, not aliases, so 弃审 never equals 反审 (6).
        /// </summary>
        弃审 = 61,
        收货 = 62,
        收货反审 = 63,
        生成 = 64,
        登帐 = logSure,
        登账 = logSure,
        结案 = logOvSure
    }

    /// <summary>
    /// 菜单类型
    /// </summary>
    public enum EnumMenuType
    {
        /// <summary>
        /// 总部和直营店铺公用
        /// </summary>
        [Description("通用")]
        msDefault = 0,
        /// <summary>
        /// 总部菜单
        /// </summary>
        [Description("总部")]
        msGeneral = 1,
        /// <summary>
        /// 分支机构
        /// </summary>
        [Description("分支")]
        msMerchant = 2,
        /// <summary>
        /// 店铺
        /// </summary>
        [Description("店铺")]
        msDepot = 3,

        /// <summary>
        /// 总部 or 分支
        /// </summary>
        [Description("总部-分支")]
        msGeneralOrMerchant = 4,

        /// <summary>
        /// 总部 or 店铺
        /// </summary>
        [Description("总部-店铺")]
        msGeneralOrDepot = 5,

        /// <summary>
        /// 分支 or 店铺
        /// </summary>
        [Description("分支-店铺")]
        msMerchantOrDepot = 6,
        /// <summary>
        /// This is not a [Flags] enum: combined scopes have their own codes 4 to 6, and msGeneral |
        /// msMerchant gives 3, which is msDepot. BRANCH, HEAD, SHOP and Merchant rename 1 to 3,
        /// while Agent and the members after it add literal codes between 7 and 13.
        /// </summary>
        BRANCH = msMerchant,
        HEAD = msGeneral,
        SHOP = msDepot,
        Agent = 7,
        DptpdaMch = 8,
        MchpdaDpt = 9,
        MchpdaMch = 10,
        Merchant = msMerchant,
        Public = 12,
        Sys = 13
    }

    /// <summary>
    /// 订单主表订单状态：
    /// </summary>
    public enum EnumOutStockOrderStates
    {
        ///<summary>
        ///缺货
        ///</summary>
        [Description("缺货")]
        OutStock = 0,

        /// <summary>
        /// 已推送
        /// </summary>
        [Description("已推送")]
        Sended = 1,

        /// <summary>
        /// 已路由
        /// </summary>
        [Description("已路由")]
        Routed = 2,

        /// <summary>
        /// 已发货
        /// </summary>
        [Description("已发货")]
        Selled = 3,

        /// <summary>
        /// 已退回
        /// </summary>
        [Description("已退回")]
        Refused = 4
    }

    /// <summary>
    /// 参数类别，作用到类面上
    /// </summary>
    public enum EnumParamClass
    {
        /// <summary>
        /// 默认参数
        /// </summary>
        [Description("默认参数")]
        ParamDefault = 0,

        /// <summary>
        /// 会员参数-会员档案
        /// </summary>
        [Description("会员参数-档案")]
        ParamVipArchives = 0x64a,

        /// <summary>
        /// 会员参数-会员卡类型
        /// </summary>
        [Description("会员参数-卡类型")]
        ParamVipType = 0x64b,

        /// <summary>
        /// 会员参数-会员实体卡
        /// </summary>
        [Description("会员参数-实体卡")]
        ParamVipCard = 0x64c,

        /// <summary>
        /// 促销方法-活动参数
        /// </summary>
        [Description("促销方法-活动参数")]
        ParamSalesTionParam = 0x709,

        /// <summary>
        /// 档案设置参数
        /// </summary>
        [Description("店铺参数-档案设置")]
        DepotArchives = 0x51e,

        /// <summary>
        /// 款式档案属性
        /// </summary>
        [Description("款式参数-款式属性")]
        ParamStyleEntity = 0x6f4,
        /// <summary>
        /// SalesPromotion is 1802, one above ParamSalesTionParam (0x709 = 1801), so the two are
        /// separate classes and never compare equal. The hex classes are 1610 to 1612 for the three
        /// 会员参数 classes, 1310 for DepotArchives and 1780 for ParamStyleEntity.
        /// </summary>
        SalesPromotion = 1802
    }

    /// <summary>
    /// 参数类型
    /// </summary>
    public enum EnumParamFieldType
    {
        /// <summary>
        /// 时间型
        /// </summary>
        [Description("日期型")]
        Date = 0,
        /// <summary>
        /// 文本
        /// </summary>
        [Description("文本")]
        Text = 1,
        /// <summary>
        /// 整数型
        /// </summary>
        [Description("整数型")]
        IntNumber = 2,
        /// <summary>
        /// 数值
        /// </summary>
        [Description("数值型")]
        FloatNumber = 3,
        /// <summary>
        /// 下拉列表框
        /// </summary>
        [Description("下接列表框")]
        ComboBox = 4,
        /// <summary>
        /// 是否选择
        /// </summary>
        [Description("复选框")]
        CheckBox = 5,
        /// <summary>
        /// 编辑框
        /// </summary>
        [Description("下拉多行文本编辑框")]
        BlobMemoEdit = 6,
        /// <summary>
        /// 带按钮的编辑框
        /// </summary>
        [Description("带按钮的编辑框")]
        ButtonEdit = 7,
        /// <summary>
        /// RadioGroup
        /// </summary>
        [Description("单选按钮组")]
        RadioGroup = 8,
        /// <summary>
        /// LookupCombobox
        /// </summary>
        [Description("带标题列表框")]
        LookupCombobox = 9,
        /// <summary>
        /// Checkbox differs from CheckBox only in case and shares 5. CurrentNumber (10) and Number
        /// (11) are new kinds with no Description.
        /// </summary>
        Checkbox = CheckBox,
        CurrentNumber = 10,
        Number = 11
    }

    /// <summary>
    /// 参数类别表类型
    /// </summary>
    public enum EnumParamType
    {
        /// <summary>
        /// 通用
        /// </summary>
        [Description("通用")]
        ParamTypePublic = 0,

        /// <summary>
        /// 定制
        /// </summary>
        [Description("定制")]
        ParamTypeCustom = 1,
        /// <summary>
        /// UI adds a third class, 2, with no Description; 0 (ParamTypePublic) remains the default.
        /// </summary>
        UI = 2
    }

    /// <summary>
    /// 出入库单据类型
    /// </summary>
    public enum EnumQmOrderType
    {
        /// <summary>
        /// 0-生产入库
        /// </summary>
        [Description("生产入库")]
        SCRK = 0,
        /// <summary>
        /// 领用入库
        /// </summary>
        [Description("领用入库")]
        LYRK = 1,
        /// <summary>
        /// 残次品入库
        /// </summary>
        [Description("残次品入库")]
        CCRK = 2,
        /// <summary>
        /// 采购入库
        /// </summary>
        [Description("采购入库")]
        CGRK = 3,
        /// <summary>
        /// 调拨入库
        /// </summary>
        [Description("调拨入库")]
        DBRK = 4,
        /// <summary>
        /// 其他入库
        /// </summary>
        [Description("其他入库")]
        QTRK = 5,
        /// <summary>
        /// B2B入库
        /// </summary>
        [Description("B2B入")]
        B2BRK = 6,
        /// <summary>
        /// 虚拟入库
        /// </summary>
        [Description("虚拟入库")]
        XNRK = 7,
        /// <summary>
        /// 普通出库
        /// </summary>
        [Description("普通出库")]
        PTCK = 8,
        /// <summary>
        /// 调拨出库
        /// </summary>
        [Description("调拨出库")]
        DBCK = 9,
        /// <summary>
        /// B2B出库
        /// </summary>
        [Description("B2B出库")]
        B2BCK = 10,
        /// <summary>
        /// 其他出库
        /// </summary>
        [Description("其他出库")]
        QTCK = 11,
        /// <summary>
        /// 采购退货
        /// </summary>
        [Description("采购退货出库")]
        CGTH = 12,
        /// <summary>
        /// 虚拟出库
        /// </summary>
        [Description("虚拟出库")]
        XNCK = 13,
        /// <summary>
        /// 唯品出库
        /// </summary>
        [Description("唯品出库")]
        JITCK = 14,
        /// <summary>
        /// The members with Descriptions place inbound kinds at 0 to 7 and outbound kinds at 8 to
        /// 14; codes 15 to 20 below have no Description and fall outside that split.
        /// </summary>
        B2B采购入库取消 = 15,
        Move_Transfer_Virtual = 16,
        QmSendReport = 17,
        发货单 = 18,
        退取单 = 19,
        零售10 = 20
    }

    /// <summary>
    /// 促销方法类型
    /// 用来管理促销方法的类型
    /// </summary>
    public enum EnumSalePromotionType
    {
        /// <summary>
        /// 买X元打Y折
        /// </summary>
        [Description("买X元打Y折")]
        PromotionBuySumsAndDiscount = 1,

        /// <summary>
        /// 买X件打Y折
        /// </summary>
        [Description("买X件打Y折")]
        PromotionBuyNumsAndDiscount = 2,

        /// <summary>
        /// 第1件X折第2件Y折
        /// </summary>
        [Description("第1件X折第2件Y折")]
        PromotionBuyFirstDisAndSecondDis = 3,

        /// <summary>
        /// 买X件减Y元
        /// </summary>
        [Description("买X件减Y元")]
        PromotionBuyNumsMinusSums = 4,

        /// <summary>
        /// 买X元减Y元
        /// </summary>
        [Description("买X元减Y元")]
        PromotionBuySumsMinusSums = 5,

        /// <summary>
        /// 买X件赠Y件
        /// </summary>
        [Description("买X件赠Y件")]
        PromotionBuyNumsMinusNums = 6,

        /// <summary>
        /// 买X元赠Y件
        /// </summary>
        [Description("买X元赠Y件")]
        PromotionBuySumsMinusNums = 7,

        /// <summary>
        /// 全场打折
        /// </summary>
        [Description("全场打折")]
        PromotionBuyDiscount = 8,

        /// <summary>
        /// 一口价
        /// </summary>
        [Description("一口价")]
        PromotionBuyNowPrice = 9,

        /// <summary>
        /// 调价促销
        /// </summary>
        [Description("调价促销")]
        PromotionBuyChangePrice = 10,

        /// <summary>
        ///  买X件高价赠送Y件低价
        /// </summary>
        [Description("买X件高价赠送Y件低价")]
        PromotionBuyBigHighGiveLowPrice = 11,

        /// <summary>
        ///  买X元赠送券与积分
        /// </summary>
        [Description("买X元赠送券与积分")]
        PromotionBuySumsGiveTick = 12,

        /// <summary>
        ///  买X件赠送券与积分
        /// </summary>
        [Description("买X件赠送券与积分")]
        PromotionBuyNumsGiveTick = 13,

        /// <summary>
        /// 1换N倍活动
        /// </summary>
        [Description("1换N倍活动")]
        PromotionBuySumsMultiplying = 14,

        /// <summary>
        ///  买X元送Y元
        /// </summary>
        [Description("买X元送Y元")]
        PromotionBuySumsGiftSums = 15,

        /// <summary>
        /// 买单返利
        /// </summary>
        [Description("买单返利")]
        PromotionBuySumsGiftBalance = 16,

        /// <summary>
        /// 指定商品第X件打折
        /// </summary>
        [Description("指定商品第X件打折")]
        PromotionBuyTheSecondDiscount = 17,

        /// <summary>
        /// 连单抵扣
        /// </summary>
        [Description("连单抵扣")]
        PromotionBuyLastRetailDK = 18,

        /// <summary>
        /// 第N件及第N的倍数件折扣或价格
        /// </summary>
        [Description("第N件及第N的倍数件折扣或价格")]
        PromotionBuyNorderDisPrice = 19,

        /// <summary>
        /// 购买商品A和商品B那么商品B打折
        /// </summary>
        [Description("购买商品A和商品B那么商品B打折")]
        PromotionBuyABAndBDis = 20,

        /// <summary>
        /// 买满X元且N件以上优惠Y元
        /// </summary>
        [Description("买满X元且N件以上优惠Y元")]
        PromotionBuySumsNumsMinusSums = 21,

        /// <summary>
        /// 换倍-调价
        /// </summary>
        [Description("换倍-调价")]
        PromotionBuyPriceChangeTJMultiplying = 22,

        /// <summary>
        /// 购买满X件且Y折的商品打Z折
        /// </summary>
        [Description("购买满X件且Y折的商品打Z折")]
        PromotionBuyNumsAndDisDiscount = 23,

        /// <summary>
        /// 买X元赠送X元（超出X元补差价）
        /// </summary>
        [Description("买X元赠送X元（超出X元补差价）")]
        PromotionBuyGoodGivePriceExceedDiffPrice = 24,
        /// <summary>
        /// 25 and 26 are new literal kinds. The names after them drop the Promotion prefix and
        /// alias 1 to 24, e.g. FlashPromotion is PromotionBuyChangePrice (10) and PriceChangeBuyNow
        /// is PromotionBuyPriceChangeTJMultiplying (22). No member is 0, so
        /// default(EnumSalePromotionType) has no name.
        /// </summary>
        AnnaExecuteSalesproBuyHighGiveLow = 25,
        BanlanceDisCount = 26,
        BuyABAndBDis = PromotionBuyABAndBDis,
        BuyBigHighGiveLowPrice = PromotionBuyBigHighGiveLowPrice,
        BuyDiscount = PromotionBuyDiscount,
        BuyGoodGivePriceExceedDiffPrice = PromotionBuyGoodGivePriceExceedDiffPrice,
        BuyNDisPrice = PromotionBuyNorderDisPrice,
        BuyNumsAndDisDiscount = PromotionBuyNumsAndDisDiscount,
        BuyNumsGiveTicket = PromotionBuyNumsGiveTick,
        BuyNumsMinusNums = PromotionBuyNumsMinusNums,
        BuyNumsMinusSums = PromotionBuyNumsMinusSums,
        BuySumsAndDiscount = PromotionBuySumsAndDiscount,
        BuySumsGiftBalance = PromotionBuySumsGiftBalance,
        BuySumsGiftSums = PromotionBuySumsGiftSums,
        BuySumsGiveTicket = PromotionBuySumsGiveTick,
        BuySumsMinusNums = PromotionBuySumsMinusNums,
        BuySumsMinusSums = PromotionBuySumsMinusSums,
        BuySumsMultiplying = PromotionBuySumsMultiplying,
        BuySumsNumsMinusSums = PromotionBuySumsNumsMinusSums,
        /// <summary>
        /// BuynumsAndDiscount differs from other names only in case and resolves to
        /// PromotionBuyNumsAndDiscount (2).
        /// </summary>
        BuynumsAndDiscount = PromotionBuyNumsAndDiscount,
        FirstDisAndSecondDis = PromotionBuyFirstDisAndSecondDis,
        FlashPromotion = PromotionBuyChangePrice,
        LastRetailDK = PromotionBuyLastRetailDK,
        NowPrice = PromotionBuyNowPrice,
        PriceChangeBuyNow = PromotionBuyPriceChangeTJMultiplying,
        TheSecondDiscount = PromotionBuyTheSecondDiscount
    }

    /// <summary>
    /// Promotion scope, where 1 is applied per item and 2 to the whole document. No member is 0, so
    /// an unset value matches none of them.
    /// </summary>
    public enum EnumSalesPromotionCalcType
    {
        /// <summary>
        /// 单品活动
        /// </summary>
        [Description("单品促销")]
        PromotionStyle = 1,

        /// <summary>
        /// 整单活动
        /// </summary>
        [Description("整单促销")]
        PromotionForm = 2,
        /// <summary>
        /// OrderCalc is a third scope, 3, with no Description.
        /// </summary>
        OrderCalc = 3
    }

    /// <summary>
    /// Stock and sales figures shown while editing a document. Sending-side items are 0x3e9 to
    /// 0x3ef (1001 to 1007) and receiving-side items 0x7d1 to 0x7d8 (2001 to 2008), so value / 1000
    /// gives the side. Items 1 to 6 line up (1001 and 2001 are both current stock), but 1007 is the
    /// sending total while 2007 is 已配未发, so the receiving total moves to 2008.
    /// </summary>
    public enum FormEditInfoEnums
    {
        [Description("发货地-目前库存")]
        info_setdpt_k_num = 0x3e9,
        [Description("发货地-可配库存")]
        info_setdpt_p_num = 0x3ea,
        [Description("发货地-在途库存")]
        info_setdpt_zt_num = 0x3eb,
        [Description("发货地-销售数据")]
        info_setdpt_retail_nums = 0x3ec,
        [Description("发货地-7天销售")]
        info_setdpt_retail_nums_7day = 0x3ed,
        [Description("发货地-15天销售")]
        info_setdpt_retail_nums_15day = 0x3ee,
        [Description("发货地-总库存（目前+在途库存）")]
        info_setdpt_stock_total = 0x3ef,
        [Description("收货地-目前库存")]
        info_getdpt_k_num = 0x7d1,
        [Description("收货地-可配库存")]
        info_getdpt_p_num = 0x7d2,
        [Description("收货地-在途库存")]
        info_getdpt_zt_num = 0x7d3,
        [Description("收货地-销售数据")]
        info_getdpt_retail_nums = 0x7d4,
        [Description("收货地-7天销售")]
        info_getdpt_retail_nums_7day = 0x7d5,
        [Description("收货地-15天销售")]
        info_getdpt_retail_nums_15day = 0x7d6,
        [Description("收货地-已配未发")]
        info_getdpt_quota_nosell_nums = 0x7d7,
        [Description("收货地-总库存（目前+在途库存）")]
        info_getdpt_stock_total = 0x7d8
    }

    /// <summary>
    /// Summary kinds without Descriptions, numbered 0 to 4. Max is 3 here, whereas 3 is SkMin in
    /// EnumFieldSummany, so a value cast between the two changes meaning.
    /// </summary>
    public enum SummaryItem
    {
        None = 0,
        Sum = 1,
        Count = 2,
        Max = 3,
        Min = 4
    }

    /// <summary>
    /// Tells a toolbar menu what to pass when invoked. NoneParams is 0 and is the default.
    /// </summary>
    public enum ToolMenusParamType
    {
        [Description("不传参数")]
        NoneParams = 0,
        [Description("当前选定第一行单据")]
        SingleFormRecored = 1,
        [Description("当前批量选定的单据")]
        BatchFormRecords = 2
    }

    /// <summary>
    /// 类型枚举-全渠道队列类型
    /// </summary>
    public enum enum_plat_api_queue_collect_d_type
    {
        /// <summary>
        /// 销售单自动审核登帐
        /// </summary>
        [Description("销售单自动审核登帐")]
        D_TYPE_RETIAL_AUTO_SURE = 1001
    }

    /// <summary>
    /// 角色类型
    /// </summary>
    public enum enum_role_type
    {
        /// <summary>
        /// 报表类型
        /// </summary>
        [Description("类型-报表工具")]
        d_type_report = 1
    }

    /// <summary>
    /// 数据权限类型
    /// </summary>
    public enum enum_s_datahtysub_d_type
    {
        /// <summary>
        /// 品牌
        /// </summary>
        [Description("数据权限-品牌")]
        d_type_brand = 1,
        /// <summary>
        /// 结算方
        /// </summary>
        [Description("数据权限-结算方")]
        d_type_jms = 2,
        /// <summary>
        /// 发货地
        /// </summary>
        [Description("数据权限-发货地")]
        d_type_setdpt = 3,
        /// <summary>
        /// 收货地
        /// </summary>
        [Description("数据权限-收货地")]
        d_type_getdpt = 4,
        /// <summary>
        /// 店铺
        /// </summary>
        [Description("数据权限-仓店")]
        d_type_dpt = 6,
        /// <summary>
        /// 供应商
        /// </summary>
        [Description("数据权限-供应商")]
        d_type_supp = 5,
        /// <summary>
        /// 退货仓
        /// </summary>
        [Description("数据权限-退货仓")]
        d_type_outdpt = 7,
        /// <summary>
        /// VIP卡类型
        /// </summary>
        [Description("数据权限-VIP卡类型")]
        d_type_viptype = 8
    }

    /// <summary>
    /// 调价枚举类型
    /// </summary>
    public enum enum_s_followpricedis_d_type
    {
        /// <summary>
        /// 基本设置发货折扣设置-按销售类型调整
        /// </summary>
        [Description("发货折扣-按销售类型调整")]
        d_type_sell_salestype = 2
    }

    /// <summary>
    /// 调价枚举类型
    /// </summary>
    public enum enum_s_followpricestyc_d_type
    {
        /// <summary>
        /// 零售调价表设定类型-款色定价
        /// </summary>
        [Description("零售调价-款色定价")]
        d_type_followc = 1,

        /// <summary>
        /// 零售调价表设定类型-款色调价
        /// </summary>
        [Description("零售调价-款色调价")]
        d_type_changestytj = 2,

        /// <summary>
        /// 零售调价表设定类型-款色最低折扣
        /// </summary>
        [Description("零售调价-款色最低折扣")]
        d_type_min_discount = 3
    }

    /// <summary>
    /// 结算方凭证类型
    /// </summary>
    public enum enum_u_certmch_d_type
    {
        /// <summary>
        /// 货额收款
        /// </summary>
        [Description("结算方凭证-货额收款凭证")]
        d_type_fhsk = 0,
        /// <summary>
        /// 定金收款
        /// </summary>
        [Description("结算方凭证-定金收款凭证")]
        d_type_djsk = 1
    }

    /// <summary>
    /// 一级分货方式类型
    /// </summary>
    public enum enum_u_fh_quota_d_type
    {
        /// <summary>
        /// 一级分货
        /// </summary>
        [Description("一级分货")]
        d_type_fh = 0,
        /// <summary>
        /// 一级分货回收
        /// </summary>
        [Description("一级分货回收")]
        d_type_hs = 1,
        /// <summary>
        /// 一级分货调整
        /// </summary>
        [Description("一级分货调整")]
        d_type_tz = 2,
        /// <summary>
        /// 二级分货（按款）
        /// </summary>
        [Description("二级分货（按款）")]
        d_type_ss = 3
    }

    /// <summary>
    /// 需求业务类型
    /// </summary>
    public enum enum_u_indent_d_type
    {
        /// <summary>
        /// d_type and d_type_dh both hold 0, so default(enum_u_indent_d_type) is both the default
        /// kind and 订货, and ToString on 0 may return either name.
        /// </summary>
        [Description("需求业务-默认")]
        d_type = 0,//默认类型
        /// <summary>
        /// 订货
        /// </summary>
        [Description("需求业务-订货单")]
        d_type_dh = 0,
        /// <summary>
        /// 补货单
        /// </summary>
        [Description("需求业务-补货单")]
        d_type_bh = 1,
        /// <summary>
        /// 铺货
        /// </summary>
        [Description("需求业务-铺货单")]
        d_type_ph = 2,
        /// <summary>
        /// 代销
        /// </summary>
        [Description("需求业务-代销单")]
        d_type_dx = 3,
        /// <summary>
        /// 单品买断
        /// </summary>
        [Description("需求业务-买断单")]
        d_type_md = 4
    }

    /// <summary>
    /// 入库业务类型
    /// </summary>
    public enum enum_u_indepot_d_type
    {
        /// <summary>
        /// A single member, 0, which is also the default value of this enum.
        /// </summary>
        [Description("入库业务-默认")]
        d_type = 0//默认类型
    }
}
