using System.ComponentModel;

namespace Cloud.Public.Entity.enums
{
    /// <summary>
    /// 店铺属性
    /// </summary>
    public enum EnumLookDepot
    {



        /// <summary>
        /// 币种
        /// </summary>
        [Description("币种")]
        DepotCurrency = 2000,

        /// <summary>
        /// 营业班次
        /// </summary>
        [Description("营业班次")]
        DepotFlight = 2002,
        

        /// <summary>
        /// 商场卡
        /// </summary>
        [Description("商场卡")]
        DepotMallCard = 2003,

        /// <summary>
        /// 快递
        /// </summary>
        [Description("快递公司")]
        DepotExpress = 2004,

        /// <summary>
        /// 供应商类别
        /// </summary>
        [Description("供应商类别")]
        SupplierType = 2005,

        /// <summary>
        /// 地区档案
        /// </summary>
        [Description("地区档案")]
        AreaType = 2006,

        /// <summary>
        /// 店铺等级
        /// </summary>
        [Description("店铺等级")]
        LevelType = 2007,

        /// <summary>
        /// 店铺分级
        /// </summary>
        [Description("店铺分级")]
        DepotClassify = 2008,

        /// <summary>
        /// 店铺分区
        /// </summary>
        [Description("店铺分区")]
        DepotArea = 2009,

        /// <summary>
        /// 专员分区
        /// </summary>
        [Description("专员分区")]
        DepotCommissioner = 2010,

        /// <summary>
        /// 督导分区
        /// </summary>
        [Description("督导分区")]
        Depotsuparea = 2011,

        /// <summary>
        /// 特批人
        /// </summary>
        [Description("特批人")]
        DepottbName = 2012,

        /// <summary>
        /// 负责人
        /// </summary>
        [Description("负责人")]
        stTakeName = 2013,

        /// <summary>
        /// 汇款方式
        /// </summary>
        [Description("汇款方式")]
        stRemitName = 2014,

        /// <summary>
        /// 批发客户类型
        /// </summary>
        [Description("批发客户类型")]
        stCstmerType = 2015,

        /// <summary>
        /// 顾客订金类型
        /// </summary>
        [Description("顾客订金类型")]
        stDepotdjType = 2016,


        /// <summary>
        /// 省份
        /// </summary>
        [Description("省份")]
        ProvinceName = 2017,

        /// <summary>
        /// 城市
        /// </summary>
        [Description("城市")]
        CityName = 2018,

        /// <summary>
        /// 区域
        /// </summary>
        [Description("区域")]
        RegionName = 2019,
        /// <summary>
        /// Members from 2020 on carry no summary comment. Their labels are the only description.
        /// </summary>
        [Description("供应商买手")]
        buyerName = 2020,

        [Description("供应商品类")]
        categorySupp = 2021,
        [Description("是否开票")]
        ifBilling = 2022,
        /// <summary>
        /// 2000 to 2026 are category numbers for store lookups. 2001 is unused.
        /// </summary>
        [Description("快递支付方式")]
        exppayType = 2023,
        [Description("会员职业")]
        profession = 2024,
        [Description("店铺位置")]
        dptPlace = 2025,
        /// <summary>
        /// 2026 is the highest value. A new category must not reuse a number already stored.
        /// </summary>
        [Description("营业时长")]
        dptBushours = 2026,
    }
    /// <summary>
    /// 员工类型
    /// </summary>
    public enum EnumLookEmployeeType
    {
        /// <summary>
        /// 区域
        /// </summary>
        [Description("区域")]
        empTypeArea=5101,

        /// <summary>
        /// 工作
        /// </summary>
        [Description("工作")]
        empTypeWork = 5102,

    }

    /// <summary>
    /// 款式属性
    /// </summary>
    public enum EnumLookStyle
    {
        /// <summary>
        /// 款式品牌
        /// </summary>
        [Description("款式品牌")]
        StyleBrand = 1000,

        /// <summary>
        /// 年份
        /// </summary>
        [Description("款式年份")]
        StyleYear = 1001,

        /// <summary>
        /// 季节
        /// </summary>
        [Description("款式季节")]
        StyleMonth = 1002,

        /// <summary>
        /// 大类
        /// </summary>
        [Description("款式大类")]
        StyleDL = 1003,
        /// <summary>
        /// 小类
        /// </summary>
        [Description("款式小类")]
        StyleXL = 1004,

        /// <summary>
        /// 布种
        /// </summary>
        [Description("款式布种")]
        StyleCloth = 1005,

        /// <summary>
        /// 科目性别
        /// </summary>
        [Description("款式科目")]
        StyleXZ = 1006,

        /// <summary>
        /// 种类
        /// </summary>
        [Description("款式种类")]
        StyleType = 1007,

        /// <summary>
        /// 性别
        /// </summary>
        [Description("款式性别")]
        StyleSex = 1008,

        /// <summary>
        /// 定位
        /// </summary>
        [Description("款式定位")]
        StylePitch = 1009,

        /// <summary>
        /// 风格
        /// </summary>
        [Description("款式风格")]
        StylePatern = 1010,
        /// <summary>
        ///  波段
        /// </summary>
        [Description("款式波段")]
        StyleBD = 1011,

        /// <summary>
        ///  销售类型
        /// </summary>
        [Description("销售类型")]
        StyleSellType = 1013,

        /// <summary>
        ///  计量单位
        /// </summary>
        [Description("计量单位")]
        StyleUnit = 1014,

        /// <summary>
        ///  打板师傅
        /// </summary>
        [Description("打板师傅")]
        StyleForm = 1015,

        /// <summary>
        ///设计师
        /// </summary>
        [Description("设计师")]
        StyleList = 1016,

        /// <summary>
        ///价格带
        /// </summary>
        [Description("价格带")]
        StylePrice = 1017,

        /// <summary>
        /// 面料
        /// </summary>
        [Description("面料")]
        StyleMaterial = 1018,

        /// <summary>
        /// 版型
        /// </summary>
        [Description("版型")]
        StyleTemplate = 1020,

        /// <summary>
        /// 领型
        /// </summary>
        [Description("领型")]
        StyleCollar = 1021,

        /// <summary>
        /// 元素
        /// </summary>
        [Description("元素")]
        StyleElement = 1022,

        /// <summary>
        /// 衣长
        /// </summary>
        [Description("衣长")]
        StyleClothlen = 1024,

        /// <summary>
        /// 袖长
        /// </summary>
        [Description("袖长")]
        StyleOutside = 1025,

        /// <summary>
        /// 厚度
        /// </summary>
        [Description("厚度")]
        StyleThickness = 1026,
        /// <summary>
        /// 买手
        /// </summary>
        [Description("买手")]
        StyleBuyer = 1027,

        /// <summary>
        /// 订货季度
        /// </summary>
        [Description("订货季度")]
        StyleDhMonth = 1028,

        /// <summary>
        /// 订货类型
        /// </summary>
        [Description("订货类型")]
        StyleDhType = 1029,

        /// <summary>
        /// 款式属性
        /// </summary>
        [Description("款式属性")]
        StyleAttribute = 1031,

        /// <summary>
        /// 款式色系
        /// </summary>
        [Description("款式色系")]
        StyleColorSystem = 1032,

        /// <summary>
        /// 款式色块
        /// </summary>
        [Description("款式色块")]
        StyleColorBlock = 1033,
        /// <summary>
        /// 年龄段
        /// </summary>
        [Description("年龄段")]
        StyleAges = 1034,
        /// <summary>
        /// 目标类别
        /// </summary>
        [Description("目标类别")]
        StylembType = 1035,

        /// <summary>
        /// 产地
        /// </summary>
        [Description("产地")]
        StyleProduces = 1036,

        /// <summary>
        /// 状态
        /// </summary>
        [Description("状态")]
        StyleState = 1037,
    }

    /// <summary>
    /// 业务类型
    /// </summary>
    public enum EnumLookSelltype
    {
        /// <summary>
        /// 需求
        /// </summary>
        [Description("需求业务")]
        sellTypeIndent =3000,

        /// <summary>
        /// 生产
        /// </summary>
        [Description("生产业务")]
        sellTypeProduce = 3001,

        /// <summary>
        /// 调拔
        /// </summary>
        [Description("调拨类型")]
        sellTypeMove = 3002,

        /// <summary>
        /// 零售
        /// </summary>
        [Description("店铺销售")]
        sellTypeRetail = 3003,

        /// <summary>
        /// 退货
        /// </summary>
        [Description("退货类型")]
        sellTypeOutindent = 3004,

        /// <summary>
        /// 盘点
        /// </summary>
        [Description("盘点类型")]
        sellTypeInventory = 3005,

        /// <summary>
        /// 店铺促销
        /// </summary>
        [Description("促销类型")]
        sellTypeSalespro = 3006,

        /// <summary>
        /// 款式定价
        /// </summary>
        [Description("款式定价")]
        sellTypeFixPrice = 3007,

        /// <summary>
        /// 调价
        /// </summary>
        [Description("调价类型")]
        sellTypePriceChange = 3008,

        /// <summary>
        /// 积分
        /// </summary>
        [Description("积分类型")]
        sellTypeJFChange = 3009,


        /// <summary>
        /// 所有销售类型
        /// </summary>
        [Description("销售类型")]
        salesTypeFormlist = 3010,

        /// <summary>
        /// 会员储值类型
        /// </summary>
        [Description("充值类型")]
        salesTypeVipBalance = 3011,

        /// <summary>
        /// 调整类型
        /// </summary>
        [Description("调整类型")]
        tzformType = 3012,

        /// <summary>
        /// 促销活动类型
        /// </summary>
        [Description("促销活动类型")]
        sellTypeSalesActpro = 3013,

        /// <summary>
        /// 维修单据类型
        /// </summary>
        [Description("维修单据类型")]
        mainTenanceType = 3014,

        /// <summary>
        /// 联营对账款式类型
        /// </summary>
        [Description("联营对账款式类型")]
        statementStyleType = 3015,

        /// <summary>
        /// 借货类型
        /// </summary>
        [Description("借货类型")]
        depotborrowType = 3016,
    }

    /// <summary>
    /// 用户属性
    /// </summary>
    public enum EnumLookUser
    {
        /// <summary>
        /// 用户类型
        /// </summary>
        [Description("用户类型")]
        flagUserType = 1000,

        /// <summary>
        /// 用户部门
        /// </summary>
        [Description("所在部门")]
        flagUserDepart = 1001,
    }

    /// <summary>
    /// 单据凭证小标签的类型
    /// </summary>
    public enum EnumLookCertType
    {

        /// <summary>
        /// 收付方式
        /// </summary>
        [Description("收付方式")]
        certTypesfks = 4001,

        /// <summary>
        /// 帐户名称
        /// </summary>
        [Description("帐户名称")]
        certTypeaccount = 4002,

        /// <summary>
        /// 凭证摘要
        /// </summary>
        [Description("凭证摘要")]
        certTypezy = 4003,

        /// <summary>
        /// 科目档案
        /// </summary>
        [Description("科目档案")]
        certTypesubject = 4004,

        /// <summary>
        /// 店铺费用科目
        /// </summary>
        [Description("店铺费用科目")]
        certDepotkm = 4005,

        /// <summary>
        /// 凭证收款人
        /// </summary>
        [Description("凭证收款人")]
        certSkName = 4006,

        /// <summary>
        /// 凭证收款帐号
        /// </summary>
        [Description("凭证收款帐号")]
        certSkAccount = 4007,

        /// <summary>
        /// 凭证报销类型
        /// </summary>
        [Description("凭证报销类型")]
        certRemibure = 4008,
    }
}
