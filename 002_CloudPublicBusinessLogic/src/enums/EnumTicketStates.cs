/*
 * Coupon ticket states. The Description on each of the first six members also states whether a
 * ticket in that state can be used or changed. The values have gaps and include a negative: -1, 0,
 * 1, 2, 8, 9, 10, 11.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    public enum EnumTicketStates
    {
          /// <summary>
        /// 未发放-后台手工或批量生成未发放-不可使用
        /// </summary>
        [Description("未发放-后台手工或批量生成未发放-不可使用")]
        st_default=0,

         /// <summary>
        /// 已领用-绑定券到会员-可使用
        /// </summary>
        [Description("已领用-绑定券到会员-可使用")]
        st_vipuser_use=1,

        /// <summary>
        /// 已发放-用于发放券或发券到店铺-可使用
        /// </summary>
        [Description("已发放-用于发放券或发券到店铺-可使用")]
        st_depot_use = 2, 

         /// <summary>
        /// 已回收-用于回收会员券-不可使用与变更状态
        /// </summary>
        [Description("已回收-用于回收会员券-不可使用与变更状态")]
        st_vipuser_return=8,

        /// <summary>
        /// 已使用-收银使用过券-不可使用与变更状态
        /// </summary>
        [Description("已使用-收银使用过券-不可使用与变更状态")]
        st_retail_return=9,

        /// <summary>
        /// 已作废-用于停止券的使用与发放-不可使用与变更状态
        /// </summary>
        [Description("已作废-用于停止券的使用与发放-不可使用与变更状态")]
        st_blank=-1,
        /// <summary>
        /// 十 and 销售至会员 are the only members with no Description attribute, so a lookup by
        /// Description finds nothing for them.
        /// </summary>
        十 = 10,
        销售至会员 = 11
    }
}
