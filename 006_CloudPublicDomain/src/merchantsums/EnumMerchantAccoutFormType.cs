/*
 * Lists the kinds of form that post to a merchant account, each with a display description. Value
 * 3 is not used. The unprefixed names are aliases of ft members, except Mbuy, which has its own
 * value 9.
 */
using System.ComponentModel;

namespace Cloud.Public.Domain.merchantsums
{
    public enum EnumMerchantAccoutFormType
    {
        [Description("发货业务")]
        ftSell = 0,
        [Description("退货业务")]
        ftOutindent = 1,
        [Description("跨区业务")]
        ftMsellset = 2,
        [Description("收款凭证")]
        ftCert = 4,
        [Description("配发业务")]
        ftQuota = 5,
        [Description("跨区通知")]
        ftMsellPlan = 6,
        [Description("参照配货发货冲减")]
        ftSellczQuota = 7,
        [Description("跨区收货")]
        ftMsellget = 8,
        Cert = ftCert,
        Mbuy = 9,
        Msell = ftMsellset,
        Outindent = ftOutindent,
        Quota = ftQuota,
        Sell = ftSell
    }
}
