/*
 * Declares the order state enumerations and an order entity. OrderDomainEntity holds two enums:
 * OrderFormStates for the document stage (0 to 2) and OrderStates for the order life cycle (0 to
 * 9). Both carry Description attributes with display text. OrderDomain inherits BaseBusiness and
 * exposes the order's id, both states, numbers, dates, member, depot and audit fields. All of
 * these have private setters, so only code inside OrderDomain can assign them.
 */
using System;
using Cloud.Public.Entity;
using System.ComponentModel;

namespace Cloud.Public.Domain.order
{
    /// <summary>
    /// Only a container for the nested enums; it has no members of its own, and code refers to the
    /// states as OrderDomainEntity.OrderFormStates and OrderDomainEntity.OrderStates.
    /// </summary>
    public class OrderDomainEntity
    {
        #region 定义状态机

        /// <summary>
        /// 常用状态
        /// </summary>
        public enum OrderFormStates
        {
            /// <summary>
            /// Each value is written out explicitly, so a number stored for a form keeps its
            /// meaning even if the members are reordered.
            /// </summary>
            [Description("草稿单")]
            formWhite = 0,

            [Description("已审核")]
            formChksure = 1,

            [Description("已登陆")]
            formSure = 2,
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public enum OrderStates
        {
            /// <summary>
            /// The values run 0 to 9 with no gaps. The normal path runs from waiting through
            /// locking, payment and shipping to success at 6, and the refund states occupy 7 to 9.
            /// </summary>
            [Description("等待处理")]
            ORDER_STATES_WAITING = 0,
            [Description("订单锁定")]
            ORDER_STATES_LOCKING = 1,
            [Description("等待付款")]
            ORDER_STATES_WAITPAY = 2,
            [Description("付款成功\t")]
            ORDER_STATES_PAYMENT = 3,
            [Description("正在出库")]
            ORDER_STATES_STORAGE = 4,
            [Description("已出库")]
            ORDER_STATES_OUT = 5,
            [Description("订单完成")]
            ORDER_STATES_SUCCESS = 6,
            /// <summary>
            /// The refund values are numbered after success (6), so any code that compares states
            /// numerically will treat them as later than a completed order.
            /// </summary>
            [Description("退款申请")]
            ORDER_STATES_REFING = 7,
            [Description("正在退款")]
            ORDER_STATES_RETURN = 8,
            [Description("退款完成")]
            ORDER_STATES_REFSUCCESS = 9,
        }

        #endregion
    }
    //订单领域对象
    public class OrderDomain : BaseBusiness
    {
        #region 定义属性
        /// <summary>
        /// 订单id
        /// </summary>
        public string id { get; private set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public OrderDomainEntity.OrderFormStates states { get; private set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public OrderDomainEntity.OrderStates order_states { get; private set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public long code { get; private set; }
        /// <summary>
        /// 订单单号
        /// </summary>
        public string order_id { get; private set; }
        /// <summary>
        /// 订单时间
        /// </summary>
        public DateTime order_date { get; private set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime pay_date { get; private set; }
        /// <summary>
        /// 会员id
        /// </summary>
        public string vip_id { get; private set; }
        /// <summary>
        /// 仓库id 也就是提货门店
        /// </summary>
        public string depot_id { get; private set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string cr_name { get; private set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime cr_date { get; private set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string update_name { get; private set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime update_date { get; private set; }
        #endregion
    }
}
