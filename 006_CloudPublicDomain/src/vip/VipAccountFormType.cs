/*
 * Lists member-account transaction kinds with display descriptions. Retail and points entries use
 * 0 to 2 and stored-value entries use 10 to 12. The unprefixed names are aliases that share those
 * values.
 */
using System.ComponentModel;

namespace Cloud.Public.Domain.vip
{
    public enum VipAccountFormType
    {
        [Description("销售业务")]
        ftRetail=0,
        [Description("积分调整")]
        ftJfChange = 1,
        [Description("积分抵扣")]
        ftJfLosses = 2,
        [Description("会员储值-充值")]
        ftBalance = 10,
        [Description("会员储值-反充值")]
        ftRefBalance = 11,
        [Description("会员储值-使用")]
        ftBalanceSure = 12,
        JFChange = ftJfChange,
        Retail = ftRetail,
        RetailVipbalance = ftBalanceSure,
        VipBalance = ftBalance,
        VipRef = ftRefBalance
    }
}
