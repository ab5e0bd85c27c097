/*
 * Builds the fixed catalogue of promotion types. Each type is a newly constructed
 * SalesPromotionEntity with an Id from EnumSalePromotionType, a display name, a description, some
 * behaviour flags and a set of BusinessParamEntity definitions attached through AddParams.
 * GetSalesPromotionEntities is the entry point: it calls 23 of the per-type builders in a fixed
 * order and returns them as one list. Three further public builders (GetFirstDisAndSecondDis,
 * GetBuySumsGiveTick, GetBuyNumsGiveTick) are reached only when called directly. No state is
 * shared between calls, and the two static helpers at the end supply the option lists for the
 * combo-box parameters. Parameter ids such as 1001 to 1011 are local to one promotion type, so the
 * same id can carry a different label and role in another type.
 */
using System.Collections.Generic;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.domain {
    /// <summary>
    /// The class holds no fields, so every method builds its result from the constants written
    /// here, and two instances return the same content.
    /// </summary>
    public class DASalesPromotion {
        /// <summary>
        /// 获取所有促销活动
        /// </summary>
        /// <returns></returns>
        public List<SalesPromotionEntity> GetSalesPromotionEntities() {
            // Each element is a separate builder call, so the list holds 23 new entities in
            // exactly this order: index 0 is the buy-X-amount discount type and index 22 is the
            // manually chosen gift combination type. Code that relies on position rather than Id
            // depends on this order. The private builders GetBuysumsAndDiscount and
            // GetBuySumsGiftBalance are reachable from outside only through this list.
            var list=new List<SalesPromotionEntity>{
                GetBuysumsAndDiscount(),
                GetBuynumsAndDiscount(),
                GetBuyNumsMinusSums(),
                GetBuySumsMinusSums(),
                GetBuyNumsMinusNums(),
                GetBuySumsMinusNums(),
                GetBuySumsMultiplying(),
                GetBuyDiscount(),
                GetBuyNowPrice(),
                GetBuySumsGiftSums(),
                GetBuySumsGiftBalance(),
                GetTheSecondDiscount(),
                GetLastRetailDK(),
                GetBuyBigHighGiveLowPrice(),
                GetBuyNDisPrice(),
                GetBuyABAndBDis(),
                GetBuySumsNumsMinusSums(),
                GetBuyPriceChangeTJ(),
                GetBuyPriceChangeTJMultiplying(),
                GetBuyNumsAndDisDiscount(),
                GetBuyGoodGivePriceExceedDiffPrice(),
                GetBalanceDiscount(),
                GetAnnaExecuteSalesproBuyHighGiveLow()
            };
            // A new list of new entities is returned on every call, so a caller can add, remove or
            // edit entries without changing what later calls return.
            return list;
        }

        /// <summary>
        /// 买满X元Y倍份额返还到VIP账号
        /// </summary>
        /// <returns></returns>
        private SalesPromotionEntity GetBuySumsGiftBalance() {
            // Besides the texts, only Id and CalcType are set; ByAssist, ByGive and ByTicket keep
            // whatever SalesPromotionEntity defaults to.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuySumsGiftBalance,
                Name = "买单返利",
                Description = "买单后按倍率返利到VIP的赠送户头",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Four parameters are defined: a lower (1001, labelled ">=") and upper (1006, "<=")
            // bound on the purchase amount, the rebate multiplier (1002), and a checkbox (1011)
            // labelled as returning the rebate to the stored-value account, defaulting to false.
            // The checkbox sits at id 1011 rather than the next free number, so any lookup of it
            // must use 1011.
            p.AddParams(new BusinessParamEntity(1001,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"购买金额(>=)",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(<=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1002,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"倍率",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1011, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "退储值账户", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 买满X元打Y折
        /// </summary>
        private SalesPromotionEntity GetBuysumsAndDiscount() {
            // Like GetBuySumsGiftBalance, this builder is private, so outside code gets this type
            // only as the first entry of GetSalesPromotionEntities.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuySumsAndDiscount,
                Name = "买满X元打Y折",
                Description = "买满多少元可以打多少折",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // This is the tiered layout that the piece-count variant below repeats id for id. 1001
            // and 1006 bound the purchase amount, 1002 is the discount, 1003 the amount increment,
            // 1004 the discount reduction per increment, 1005 the lowest discount, and 1010 the
            // checkbox labelled as executing at the current price. Numeric defaults are written as
            // 0.0 and the checkbox default as false.
            p.AddParams(new BusinessParamEntity(1001,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"购买金额(>=)",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(<=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递减折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最低折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 买满X件打Y折
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuynumsAndDiscount() {
            // ByAssist is set to false explicitly here, whereas the amount-based variant leaves it
            // at the entity default.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuynumsAndDiscount,
                Name = "买满X件打Y折",
                Description = "买满多少件打多少折",
                ByAssist=false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // This uses the same ids and order as GetBuysumsAndDiscount, with the amount labels
            // replaced by piece counts. The count fields still use EnumParamFieldType.Number with
            // 0.0 defaults, while GetBuyNumsMinusSums types its counts as CurrentNumber with
            // integer 0.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(>=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(<=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI, "递增件数",EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI, "递减折扣",EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI, "最低折扣",EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 第一件Y折，之后N件Y折
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetFirstDisAndSecondDis() {
            // This builder is not among the entries assembled by GetSalesPromotionEntities, so the
            // type appears only where a caller invokes it directly.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.FirstDisAndSecondDis,
                Name = "第1件X折第N件Y折",
                Description = "买第1打多少折，买第N件多少折",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Five discount slots are indexed by item position: ids 1001 to 1004 are the first to
            // fourth item, and 1005 is labelled as the fifth item and every one after it. There is
            // no bound, increment or current-price checkbox on this type.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第1件折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI, "第2件折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第3件折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第4件折扣", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第5件或以上折扣", EnumParamFieldType.Number, "活动参数", 0.0));
            return p;
        }

        /// <summary>
        /// 买满X件减Y元
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyNumsMinusSums() {
            // ByAssist is false explicitly, and ByGive is left unset, even though the type is
            // count-based like GetBuyNumsMinusNums.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuyNumsMinusSums,
                Name = "买满X件减Y元",
                Description = "买满多少件可以优惠多少元",
                ByAssist=false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // The counts (1001, 1006, 1003) are CurrentNumber with integer 0, and the money values
            // (1002, 1004, 1005) are Number with 0.0, so each default's literal type follows its
            // field type. 1005 is labelled as the maximum discount amount, the ceiling for the
            // extra discounts added by the 1003/1004 increment.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(>=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(<=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "优惠金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增优惠金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大优惠金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }


        /// <summary>
        /// 买满X元减Y元
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuySumsMinusSums() {
            // The flags match GetBuyNumsMinusSums; only the Id and the texts tell the two apart.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuySumsMinusSums,
                Name = "买满X元减Y元",
                Description = "买满多少元可以优惠多少元",
                ByAssist = false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // This mirrors GetBuyNumsMinusSums id for id, with every bound and increment in money:
            // 1001/1006 bound the purchase amount, 1002 is the discount, 1003 the amount
            // increment, 1004 the extra discount per increment, 1005 the maximum discount, and
            // 1010 the current-price checkbox. All numeric defaults are 0.0.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(>=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(<=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "优惠金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增优惠金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大优惠金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }


        /// <summary>
        /// 买满X元送Y元
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuySumsGiftSums() {
            // ByAssist is false and ByGive stays unset, even though the label speaks of giving an
            // amount.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuySumsGiftSums,
                Name = "买满X元送Y元",
                Description = "买满多少元可以送多少元",
                ByAssist = false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // This has the same seven-slot layout as GetBuySumsMinusSums, but 1002, 1004 and 1005
            // are labelled as gift amounts rather than discounts. Within this class, the two types
            // differ only in Id and labels.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(>=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(<=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "赠送金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增赠送金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大赠送金额", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 相同货品买满X件赠送Y件
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyNumsMinusNums() {
            // ByGive is true here and in GetBuySumsMinusNums, the two item-giving types; no other
            // builder in this class sets it.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuyNumsMinusNums,
                Name = "买满X件赠Y件",
                Description = "买满多少件可以赠送多少件",
                ByGive=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // All six parameters are piece counts typed CurrentNumber with integer 0: the
            // 1001/1006 range, the gift count 1002, the purchase increment 1003, the gift
            // increment 1004 and the gift ceiling 1005. There is no 1010 current-price checkbox on
            // this type.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(>=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(<=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增购买件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0));
            return p;
        }

        /// <summary>
        /// 买满X元赠送Y件
        /// 按件均摊赠送
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuySumsMinusNums() {
            // ByGive is set to true, as in GetBuyNumsMinusNums, and ByAssist is left at its
            // default.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuySumsMinusNums,
                Name = "买满X元赠Y件",
                Description = "买满多少元可以赠送多少件",
                ByGive=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // The ids here do not follow the layout of the other threshold types. 1002 is the
            // upper amount bound (instead of 1006), 1003 the gift count, 1004 the amount
            // increment, 1005 the gift-count increment, and 1006 the maximum gift count. A lookup
            // that assumes 1006 is always an upper bound would therefore read the gift ceiling on
            // this type. Every default is an integer 0, including the money fields typed Number.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(>=)", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(<=)", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增购买金额", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0));
            return p;
        }

        /// <summary>
        /// 全场打折
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyDiscount() {
            // Besides the texts, only Id and CalcType are set, so every flag keeps the entity
            // default.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuyDiscount,
                Name = "全场打折",
                Description = "全场或指定商品打折",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Only two parameters are defined: 1001, labelled as the discount that overrides the
            // document's discount ("="), and the 1010 current-price checkbox.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "覆盖单据折扣(=)", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 一口价
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyNowPrice() {
            // The Id is EnumSalePromotionType.NowPrice, and ByAssist is set to true.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.NowPrice,
                Name = "一口价",
                Description = "指定货品一口价销售",
                ByAssist=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // 1001 is an exact piece count (labelled "="), paired with 1002, the fixed price. 1005
            // is a checkbox labelled as a combination style, defaulting to false. Ids 1003 and
            // 1004 are not used on this type.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "一口价", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "组合款", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 买X件高价送低价
        /// </summary>
        public SalesPromotionEntity GetBuyBigHighGiveLowPrice() {
            // ByAssist is true, as on the other types that combine items from more than one style
            // in this class.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuyBigHighGiveLowPrice,
                Name = "买X件高价赠送Y件低价",
                Description = "购买多少件高价商品赠送多少件低价商品",
                ByAssist=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Only the number bought (1001), the number given (1002) and the current-price
            // checkbox (1010) are defined. Neither count has a range, increment or ceiling.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "赠送件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 买X元送券与赠送积分
        /// </summary>
        public SalesPromotionEntity GetBuySumsGiveTick() {
            // ByTicket is set to true only here and in GetBuyNumsGiveTick. Neither builder is
            // called by GetSalesPromotionEntities. The Id used is
            // EnumSalePromotionType.BuySumsGiveTicket.
            var p=new SalesPromotionEntity() {
                Id=EnumSalePromotionType.BuySumsGiveTicket,
                Name="买X元赠送券与积分",
                Description="购买多少金额赠送券与积分",
                ByTicket=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // This is a stepped points layout: 1001 is the purchase amount, 1002 the points given,
            // 1003 the amount increment, 1004 the points per increment and 1005 the points
            // ceiling. There is no upper bound at 1006 and no current-price checkbox.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "赠送积分", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增金额", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增积分", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大赠送积分", EnumParamFieldType.Number, "活动参数", 0));
            return p;
        }

        /// <summary>
        /// 买X件送券与赠送积分
        /// </summary>
        public SalesPromotionEntity GetBuyNumsGiveTick() {
            // This is the count counterpart of GetBuySumsGiveTick, with Id BuyNumsGiveTicket and
            // the same ByTicket flag.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuyNumsGiveTicket,
                Name = "买X件赠送券与积分",
                Description = "购买多少件赠送券与积分",
                ByTicket=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // The same five ids as GetBuySumsGiveTick, but 1001 and 1003 are piece counts typed
            // CurrentNumber, while the points fields stay Number. All defaults are integer 0.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "赠送积分", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增件数", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "递增积分", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "最大赠送积分", EnumParamFieldType.Number, "活动参数", 0));
            return p;
        }

        /// <summary>
        /// 倍数销售
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuySumsMultiplying() {
            // ByAssist is false. The object initializer without parentheses builds the entity the
            // same way as the other builders.
            var p = new SalesPromotionEntity {
                Id = EnumSalePromotionType.BuySumsMultiplying,
                Name = "换倍活动",
                Description = "按1换N倍销售",
                ByAssist=false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // 1001 is the N in one-for-N and 1002 the mall multiplier. The 1010 current-price
            // checkbox exists here but not on the price-change variant
            // GetBuyPriceChangeTJMultiplying.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "1换N倍", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "商场倍率", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 第N件Y折
        /// 销售明细数量大于等于2，则将消费价最低的那件按Y折结算
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetTheSecondDiscount() {
            // No flags are set beyond CalcType. The behaviour described in the summary depends on
            // the parameters below.
            var p = new SalesPromotionEntity {
                Id = EnumSalePromotionType.TheSecondDiscount,
                Name = "指定商品第X件打折",
                Description = "指定商品第几件打折,价格低的那件打折",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Parameters are added in the order 1001, 1006, 1004, 1005, 1002, 1007, 1003 rather
            // than by id. 1001/1006 bound the piece count, 1004 and 1005 are labelled as the
            // starting and ending item position, 1002 is the discount, 1007 is a combo for the
            // ordering rule that decides which item counts as the Nth, and 1003 is a checkbox
            // allowing different styles. That checkbox defaults to true, the only checkbox default
            // in this class that is not false. The text passed to AddCombox just before the
            // get1001115 list equals that list's first entry, so renaming that option means
            // changing this text as well.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(>=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(<=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第几件开始", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第几件结束", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "折扣", EnumParamFieldType.Number, "活动参数", 0),
                BusinessParamEntity.AddCombox(1007, "第N件的排序规则","第N件的排序规则", "P1007","录入顺序升序",get1001115(),"",true),
                new BusinessParamEntity(1003,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"允许是不同款",EnumParamFieldType.Checkbox,"活动参数",true)
                );
            return p;
        }

        /// <summary>
        /// 连单抵扣
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetLastRetailDK() {
            // Besides the texts, only Id and CalcType are set; the deduction is configured
            // entirely through the parameters below.
            var p=new SalesPromotionEntity {
                Id=EnumSalePromotionType.LastRetailDK,
                Name="连单抵扣",
                Description="连单抵扣,本单抵扣指定比例",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // 1001/1006 bound the piece count. 1004 and 1005 are Date fields labelled as the
            // receipt start and end date, and they take integer 0 as their default like the
            // numeric fields. 1002 is the deduction ratio and 1003 the maximum deduction amount.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(>=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(<=)", EnumParamFieldType.CurrentNumber, "活动参数", 0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI, "小票开始日期",EnumParamFieldType.Date,"活动参数",0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"小票结束日期",EnumParamFieldType.Date,"活动参数",0),
                new BusinessParamEntity(1002,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"连单抵扣比例",EnumParamFieldType.Number,"活动参数",0),
                new BusinessParamEntity(1003,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"最大抵扣金额",EnumParamFieldType.Number,"活动参数",0)
                );
            return p;
        }


        /// <summary>
        /// 第N件值N折或者N件固定价格
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyNDisPrice() {
            // The description's sequence 2 4 6 8 is the case N = 2: every item whose position is a
            // multiple of 2 gets the discount or price.
            var p = new SalesPromotionEntity {
                Id = EnumSalePromotionType.BuyNDisPrice,
                Name = "第N件及第N的倍数件折扣或价格",
                Description = "第2 4 6 8 ...件多少折扣或价格",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // 1001 is N, though it is typed Number rather than CurrentNumber. 1002 is a combo
            // whose options from get1001113 are discount and price, matching the discount/price
            // label of 1004. 1003 is the same ordering combo used by GetTheSecondDiscount. 1010 is
            // the current-price checkbox. The text passed to each combo is the first option of its
            // list: discount for 1002 and ascending entry order for 1003.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "第N的倍数件", EnumParamFieldType.Number, "活动参数", 0),
                BusinessParamEntity.AddCombox(1002,"促销类型","促销类型","P1002","折扣",get1001113(),"",true),
                BusinessParamEntity.AddCombox(1003, "第N件的排序规则", "第N件的排序规则", "P1003", "录入顺序升序", get1001115(), "", true),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "折扣/价格", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false)
            );
            return p;
        }

        /// <summary>
        /// 买满X元且N件优惠Y元
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuySumsNumsMinusSums() {
            // ByAssist is false explicitly; the name and description are identical strings.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BuySumsNumsMinusSums,
                Name = "买满X元且N件以上优惠Y元",
                Description = "买满X元且N件以上优惠Y元",
                ByAssist=false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Two ranges are defined: 1001/1006 for the purchase amount and 1007/1008 for the
            // piece count, followed by 1002 for the discount. There are no increment or ceiling
            // ids. The count fields are CurrentNumber with defaults written as 0.0.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(>=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买金额(<=)", EnumParamFieldType.Number, "活动参数", 0.0),
                new BusinessParamEntity(1007, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(>=)", EnumParamFieldType.CurrentNumber, "活动参数", 0.0),
                new BusinessParamEntity(1008, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数(<=)", EnumParamFieldType.CurrentNumber, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "优惠金额", EnumParamFieldType.Number, "活动参数", 0.0));
            return p;
        }

        /// <summary>
        /// 购买商品A和商品B，商品B打折
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyABAndBDis() {
            // ByAssist is true. Its position in the initializer, before the texts, has no effect
            // on the resulting entity.
            var p = new SalesPromotionEntity {
                Id = EnumSalePromotionType.BuyABAndBDis,
                ByAssist=true,
                Name="购买商品A和商品B那么商品B打折",
                Description="购买商品A和商品B那么商品B打折",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // 1002 is the discount for the auxiliary style B, and 1005 is a checkbox labelled as
            // paired execution, defaulting to false. Ids 1001, 1003 and 1004 are not used on this
            // type.
            p.AddParams(new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "辅款B折扣", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1005,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI,"配对执行",EnumParamFieldType.Checkbox,"活动参数",false));
            return p;
        }

        /// <summary>
        /// 调价促销
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyPriceChangeTJ() {
            // The Id is EnumSalePromotionType.FlashPromotion. ByParam is false and ByChangePrice
            // is true. No AddParams call follows, so this builder adds no parameter definitions;
            // GetBalanceDiscount is the other builder that adds none.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.FlashPromotion,
                Name = "调价促销",
                Description = "指定货品进行调价销售",
                CalcType=EnumSalesPromotionCalcType.OrderCalc,
                ByParam=false,
                ByChangePrice=true
            };
            return p;
        }

        /// <summary>
        /// 调价换倍活动
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBuyPriceChangeTJMultiplying() {
            // The Id is PriceChangeBuyNow, ByChangePrice is true and ByAssist is false. Apart from
            // that flag, this type repeats the parameters of GetBuySumsMultiplying, but without
            // the current-price checkbox.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.PriceChangeBuyNow,
                Name = "调价换倍活动",
                Description = "按调价1换N倍销售",
                ByAssist=false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc,
                ByChangePrice=true
            };
            // 1001 is the N in one-for-N and 1002 the mall multiplier. Ids and labels match
            // GetBuySumsMultiplying, so both types share the same roles for these two ids.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "1换N倍", EnumParamFieldType.Number, "活动参数", 0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "商场倍率", EnumParamFieldType.Number, "活动参数", 0));
            return p;
        }

        /// <summary>
        /// 购买满X件且Y折的商品打Z折
        /// </summary>
        public SalesPromotionEntity GetBuyNumsAndDisDiscount() {

            // Besides the texts, only Id and CalcType are set; name and description are the same
            // string.
            var p=new SalesPromotionEntity() {
                Id=EnumSalePromotionType.BuyNumsAndDisDiscount,
                Name="购买满X件且Y折的商品打Z折",
                Description="购买满X件且Y折的商品打Z折",
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // 1001 is the piece count, and 1002/1003 are labelled as the lower (>=) and upper (<=)
            // bound of the purchase discount. 1004 is the discount applied, 1005 the count
            // increment, 1006 the discount reduction per increment and 1007 the lowest discount.
            // On this type the current-price checkbox sits at 1008 instead of 1010. Count fields
            // are CurrentNumber with 0.0 defaults.
            p.AddParams(new BusinessParamEntity(1001, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "购买件数", EnumParamFieldType.CurrentNumber, "活动参数", 0.0),
                new BusinessParamEntity(1002, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"购买折扣(>=)",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1003, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"购买折扣(<=)",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1004, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"折扣",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1005, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI,"递增件数",EnumParamFieldType.CurrentNumber,"活动参数",0.0),
                new BusinessParamEntity(1006, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"递减折扣",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1007, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI,"最低折扣",EnumParamFieldType.Number,"活动参数",0.0),
                new BusinessParamEntity(1008, EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行",EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        /// <summary>
        /// 买X元送X元（超出X元补差价）
        /// </summary>
        public SalesPromotionEntity GetBuyGoodGivePriceExceedDiffPrice() {
            // ByAssist is true. The amounts named in the title are not parameters of this type.
            var p=new SalesPromotionEntity() {
                Id=EnumSalePromotionType.BuyGoodGivePriceExceedDiffPrice,
                Name="买X元赠送X元（超出X元补差价）",
                Description="买X元赠送X元（超出X元补差价）",
                ByAssist=true,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            // Only two checkboxes are defined: 1009, labelled as apportioning line amounts by
            // actual sales, and 1010, the current-price checkbox. Both default to false.
            p.AddParams(new BusinessParamEntity(1009,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"明细按实销均摊",EnumParamFieldType.Checkbox,"活动参数",false),
                new BusinessParamEntity(1010,EnumBusinessParam.SalesPromotionParam,EnumParamClass.SalesPromotion,EnumParamType.UI,"按现价执行",EnumParamFieldType.Checkbox,"活动参数",false)
            );
            return p;
        }

        /// <summary>
        /// 充值的时候，执行的折扣
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetBalanceDiscount() {
            // The Id is EnumSalePromotionType.BanlanceDisCount. No parameters are added, and
            // ByParam is left unset, unlike GetBuyPriceChangeTJ, which sets it to false
            // explicitly.
            var p = new SalesPromotionEntity() {
                Id = EnumSalePromotionType.BanlanceDisCount,
                Name = "会员充值X元享充值优惠折扣",
                Description = "配合会员充值折扣方案使用，可执行充值优惠折扣",
                ByAssist=false,
                CalcType=EnumSalesPromotionCalcType.OrderCalc
            };
            return p;
        }

        /// <summary>
        /// 自定义满足条件后计算优惠
        /// </summary>
        /// <returns></returns>
        public SalesPromotionEntity GetAnnaExecuteSalesproBuyHighGiveLow() {
            // ByAssist is false. The summary's custom condition is not expressed as parameters,
            // only as the two checkboxes below.
            var p = new SalesPromotionEntity {
                Id = EnumSalePromotionType.AnnaExecuteSalesproBuyHighGiveLow,
                Name = "主推赠送组合促销活动",
                Description = "人工选择赠送款，计算促销优惠",
                ByAssist = false,
                CalcType = EnumSalesPromotionCalcType.OrderCalc
            };
            // Both parameters are current-price checkboxes: 1010, and 1011, labelled for excluded
            // styles. Both default to false.
            p.AddParams(new BusinessParamEntity(1010, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行", EnumParamFieldType.Checkbox, "活动参数", false),
                new BusinessParamEntity(1011, EnumBusinessParam.SalesPromotionParam, EnumParamClass.SalesPromotion, EnumParamType.UI, "按现价执行（排除款）", EnumParamFieldType.Checkbox, "活动参数", false));
            return p;
        }

        #region 动态ComBox数据源

        /// <summary>
        /// 促销类型
        /// </summary>
        /// <returns></returns>
        private static DbArray get1001113() {
            // A new DbArray is built on every call, so each AddCombox call that uses this helper
            // gets its own list.
            DbArray array = new DbArray();
            // There are two options, each a DbObject with the key "value": discount, then price.
            // The first one is the text GetBuyNDisPrice passes to its 1002 combo.
            array.AddRange(new []{
                new DbObject("value", "折扣"),
                new DbObject("value", "价格")});
            return array;
        }

        /// <summary>
        /// 第N件的排序规则
        /// </summary>
        /// <returns></returns>
        private static DbArray get1001115() {
            // A new DbArray is built on every call, so GetTheSecondDiscount and the two combos in
            // GetBuyNDisPrice each receive their own list.
            DbArray array = new DbArray();
            // There are six options in ascending/descending pairs: entry order, line settlement
            // price and line current price. The first, ascending entry order, is the text that
            // GetTheSecondDiscount and GetBuyNDisPrice pass to AddCombox together with this list.
            // Changing its wording means changing both of those calls.
            array.AddRange(new[] {
                new DbObject("value", "录入顺序升序"),
                new DbObject("value", "录入顺序降序"),
                new DbObject("value", "明细结算价升序"),
                new DbObject("value", "明细结算价降序"),
                new DbObject("value", "明细现价升序"),
                new DbObject("value", "明细现价降序")});
            return array;
        }
        #endregion
    }
}
