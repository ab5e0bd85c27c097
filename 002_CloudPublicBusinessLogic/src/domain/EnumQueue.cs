/*
 * Defines two queue kinds, numbered from 1, each with a Description holding its display text; 0
 * matches no member.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.domain
{
    public enum EnumQueue
    {
        /// <summary>
        /// 销售订单数据收集
        /// </summary>
        [Description("销售订单数据收集")]
        queue_retail_get = 1, 

        /// <summary>
        /// 库存变动流水处理
        /// </summary>
        [Description("库存变动流水处理")]
        queue_stock_records_get = 2, 
    }
}
