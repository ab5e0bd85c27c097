/*
 * Defines integer type codes for promotion schemes, member stored-value and points ledgers,
 * recharge schemes, member level changes and points activities. Most of these enums use 0 for a
 * head-office scheme and 1 for a branch scheme. Both ledger enums add 9 for recorded entries, plus
 * codes 10 and 11 without Description attributes. The enums share no state and declare no methods.
 */
using System.ComponentModel;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 促销方案
    /// </summary>
    public enum enum_u_salespro_dtype
    {
        [Description("促销方案-总部方案")]
        dtype_zb = 0,
        [Description("促销方案-分支方案")]
        dtype_mch = 1,
    }

    #region 会员信息流水类型
  
    /// <summary>
    /// 会员余额流水类型
    /// </summary>
    public enum enum_vip_balance_d_type
    {
        [Description("会员储值-充值")]
        d_type = 0,
        [Description("会员储值-反充值")]
        d_type_ref = 1,
        [Description("小程序-充值")]
        d_type_wx = 2,
        [Description("促销买单返利-充值赠送余额")]
        d_type_salespro=3,
        [Description("促销买单返利-整单退货返回赠送余额")]
        d_type_salespro_back=4,

        [Description("会员储值-记录流水")]
        dtype_unsure = 9,
        /// <summary>
        /// Unlike 0 to 4 and 9, codes 10 and 11 have no Description attribute, and 5 to 8 are not
        /// named.
        /// </summary>
        sales_pro_gift = 10,
        sales_pro_gift_back = 11
    }
  
    /// <summary>
    /// 充值方案
    /// </summary>
    public enum enum_u_vipbalancepro_d_type
    {
        [Description("会员充值方案-总部方案")]
        dtype_zb = 0,
        [Description("会员充值方案-分支方案")]
        dtype_mch = 1,
    }


    /// <summary>
    /// 会员升降级类型
    /// </summary>
    public enum enum_vip_upset_d_type
    {
        [Description("会员升降级-升级")]
        d_type_sjup = 0,
        [Description("会员升降级-单笔消费升级")]
        d_type_retail_up = 1,
        [Description("会员升降级-降级")]
        d_type_down = 2,

    }  
    /// <summary>
    /// 会员积分流水类型
    /// </summary>
    public enum enum_vip_jfchange_d_type
    {
        [Description("积分调整-总部调整单")]
        dtype_zb = 0,
        [Description("积分调整-分支调整单")]
        dtype_mch = 1,
        [Description("积分调整-记录流水")]
        dtype_unsure = 9,
        [Description("积分兑换商品-店铺业务")]
        dtype_dpt = 2,
        /// <summary>
        /// Declaration order is not value order here, since 9 is declared before 2. Codes 10 and 11
        /// have no Description, and the name for 11 is a non-ASCII identifier, which C# allows.
        /// </summary>
        Online_Sell = 10,
        会员积分变更 = 11
    }

    /// <summary>
    /// 积分活动
    /// </summary>
    public enum enum_u_vipcentumtj_d_type
    {
        [Description("积分活动-总部方案")]
        dtype_zb = 0,
        [Description("积分活动-分支方案")]
        dtype_mch = 1
    }

    /// <summary>
    /// 积分方案
    /// </summary>
    public enum enum_vip_jfchangestyle_d_type
    {
        [Description("积分兑换商品方案-总部方案")]
        dtype_zb = 0,
        [Description("积分兑换商品方案-分支方案")]
        dtype_mch = 1,
    }
   
    #endregion
}
