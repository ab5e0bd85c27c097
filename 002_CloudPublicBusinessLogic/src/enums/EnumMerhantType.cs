using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    /// <summary>
    /// The codes are 10, 20, 30 and 50, with 40 unused. None of the members is 0.
    /// </summary>
    public enum EnumMerhantType
    {
        /// <summary>
        /// 总公司
        /// </summary>
        [Description("总公司")]
        MerchantControl= 10,
        /// <summary>
        /// 分公司
        /// </summary>
        [Description("分公司")]
        MerchantBranch=20,
        /// <summary>
        /// 代理商
        /// </summary>
        [Description("代理商")]
        MerchantAgency=30,
        /// <summary>
        /// 加盟商
        /// </summary>
        [Description("加盟商")]
        MerchantAlliance=50
    }
}
