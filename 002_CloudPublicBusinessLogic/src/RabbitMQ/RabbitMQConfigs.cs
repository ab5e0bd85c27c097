/*
 * Holds the RabbitMQ routing tables. dic1 maps each producer type to the array of queue types its
 * messages fan out to. dic2, dic3 and dic4 map a queue type to a service code, a queue name and an
 * operation method name. The tables are linked by key: each queue type listed in a dic1 array also
 * has an entry in dic2, dic3 and dic4. All four are static dictionaries filled by collection
 * initializers when the class is first used, so no call order or setup is needed.
 */
using System.Collections.Generic;

namespace Cloud.Public.BusinessLogic.RabbitMQ
{
    /// <summary>
    /// Several queue types share one value, so editing that value moves all of them. In dic3,
    /// color, size, size group, depot, style, emp and F100_NEXT_CUSTOMERORDER_CHANGE all use
    /// F100_FIRST_CHANGE_TO_NEXT. In dic2, every WSYS queue uses one service code.
    /// F100_VIPUSER_CHANGE_TO_YZ appears under both the VIPUSER and VIPTYPE producers. Keys must
    /// stay unique: the initializers call Add, so a repeated key throws during static
    /// initialization and the type fails with TypeInitializationException. Indexing a table with a
    /// queue type it lacks throws KeyNotFoundException, while TryGetValue returns false instead.
    /// </summary>
    public class RabbitMQConfigs
    {
        /// <summary>
        /// Does nothing. The tables are public static and not readonly, so they are shared by the
        /// whole process and read through the class name. Any caller can reassign or edit them,
        /// which changes routing for every user.
        /// </summary>
        public RabbitMQConfigs()
        { }

        /// <summary>
        /// 数据交换中心<生产者，消费者>列表
        /// </summary>
        public static Dictionary<EnumProducterType, EnumQueneType[]> dic1 = new Dictionary<EnumProducterType, EnumQueneType[]> 
        { 
            { EnumProducterType.F100_RETAIL_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_RETAIL_CHANGE_TO_NEXT,//数据需要同步到下游  
                EnumQueneType.F100_RETAIL_CHANGE_TO_YZ ,//数据需要同步到有赞
                EnumQueneType.F100_RETAIL_CHANGE_TO_DM ,//数据需要同步到大摩
                EnumQueneType.F100_RETAIL_CHANGE_GLX_TICKET,//同步各零售返利卷
                EnumQueneType.WSYS_F100_RETAIL_CHANGE_TO_NEXT,//数据需要同步到WSYS下游  
                } }, 
            { EnumProducterType.F100_RETAIL_HISTORY_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_RETAIL_HISTORY_CHANGE_TO_NEXT,//数据需要同步到下游  
                EnumQueneType.WSYS_F100_RETAIL_HISTORY_CHANGE_TO_NEXT//数据需要同步到WSYS下游  
                } },
            { EnumProducterType.F100_COLOR_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_COLOR_CHANGE_TO_NEXT,
                EnumQueneType.WSYS_F100_COLOR_CHANGE_TO_NEXT //数据需要同步到WSYS下游
                } }, 
            { EnumProducterType.F100_SIZE_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_SIZE_CHANGE_TO_NEXT,
                EnumQueneType.WSYS_F100_SIZE_CHANGE_TO_NEXT //数据需要同步到WSYS下游
                } }, 
            { EnumProducterType.F100_SIZEGROUP_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_SIZEGROUP_CHANGE_TO_NEXT,
                EnumQueneType.WSYS_F100_SIZEGROUP_CHANGE_TO_NEXT //数据需要同步到WSYS下游
                } }, 
            { EnumProducterType.F100_DEPOT_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_DEPOT_CHANGE_TO_NEXT,
                EnumQueneType.F100_DEPOT_CHANGE_TO_DM,//数据需要同步到大摩
                EnumQueneType.WSYS_F100_DEPOT_CHANGE_TO_NEXT //数据需要同步到WSYS下游
                } }, 
            { EnumProducterType.F100_STYLE_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_STYLE_CHANGE_TO_NEXT,//数据需要同步到下游
                EnumQueneType.F100_STYLE_CHANGE_TO_DM,//数据需要同步到大摩
                EnumQueneType.WSYS_F100_STYLE_CHANGE_TO_NEXT//数据需要同步到WSYS下游
                } }, 
            { EnumProducterType.F100_EMP_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_EMP_CHANGE_TO_NEXT,//数据需要同步到下游  
                EnumQueneType.F100_EMP_CHANGE_TO_DM,//数据需要同步到大摩
                EnumQueneType.F100_EMP_CHANGE_TO_YZ,//数据需要同步到有赞
                EnumQueneType.WSYS_F100_EMP_CHANGE_TO_NEXT,//数据需要同步到WSYS扩展 
                } }, 
            { EnumProducterType.F100_STOCK_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_STOCK_CHANGE_TO_NEXT,//数据需要同步到下游  
                EnumQueneType.F100_STOCK_CHANGE_TO_GY,//数据需要同步到公云
                EnumQueneType.F100_STOCK_CHANGE_TO_JYOMS//数据需要同步到jyoms
                } }, 
            { EnumProducterType.F100_DPTSTY_STOCK_CHANGE_NEXT, new EnumQueneType[] {
                EnumQueneType.F100_DPTSTY_STOCK_CHANGE_NEXT,//数据需要同步到下游  
                } },
            { EnumProducterType.F100_VIPUSER_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_VIPUSER_CHANGE_TO_NEXT,//数据需要同步到下游  
                EnumQueneType.F100_VIPUSER_CHANGE_TO_YZ,//数据需要同步到有赞
                EnumQueneType.F100_SEND_TEMPLATE_MSG,//发送微信报表提醒
                EnumQueneType.WSYS_F100_VIPUSER_CHANGE_TO_NEXT//数据需要同步到WSYS下游 
                } }, 
            { EnumProducterType.F100_VIPTYPE_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_VIPTYPE_CHANGE_TO_NEXT,//数据需要同步到下游  
                EnumQueneType.F100_VIPUSER_CHANGE_TO_YZ,//数据需要同步到有赞
                EnumQueneType.WSYS_F100_VIPTYPE_CHANGE_TO_NEXT//数据需要同步到WSYS下游 
                } }, 
            { EnumProducterType.F100_VIPTICKET_CHANGE, new EnumQueneType[] {
                EnumQueneType.F100_VIPTICKET_CHANGE_TO_NEXT,//数据需要同步到下游
                EnumQueneType.F100_ADDTICKETSUB_TO_YZ ,//赠送卡券，会员优惠核销同步到有赞
                EnumQueneType.WSYS_F100_VIPTICKET_CHANGE_TO_NEXT,//数据需要同步到WSYS下游
                } }, 
            { EnumProducterType.F100_STOCKSHARE_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_STOCKSHARE_CHANGE,
                } }, 
            { EnumProducterType.F100_MOVEPLAN_BATCH_SURE, new EnumQueneType[] { 
                EnumQueneType.F100_MOVEPLAN_BATCH_SURE,
                } }, 
            { EnumProducterType.F100_QUOTA_BATCH_SURE, new EnumQueneType[] { 
                EnumQueneType.F100_QUOTA_BATCH_SURE,
                } }, 
            { EnumProducterType.F100_NEXT_CUSTOMERORDER_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_NEXT_CUSTOMERORDER_CHANGE,
                } }, 
            { EnumProducterType.F100_SEAT_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_SEAT_CHANGE,
                } }, 
            { EnumProducterType.F100_QUOTA_BATCH_REFINDENT, new EnumQueneType[] { 
                EnumQueneType.F100_QUOTA_BATCH_REFINDENT,
                } }, 
            { EnumProducterType.F100_OUTSTOCKORDER_CREATE, new EnumQueneType[] { 
                EnumQueneType.F100_OUTSTOCKORDER_CENTER,
                } }, 
            { EnumProducterType.F100_OUTSTOCKORDER_SELLSTATES_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_OUTSTOCKORDER_SELLSTATES_TO_NEXT,
                } }, 
            { EnumProducterType.F100_JXC_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_JXC_CHANGE_TO_JINDIE,
                } }, 
            { EnumProducterType.F100_CERT_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_CERT_CHANGE_TO_JINDIE,
                } }, 
            { EnumProducterType.F100_JMSCERT_CHANGE, new EnumQueneType[] { 
                EnumQueneType.F100_JMSCERT_CHANGE_TO_YOUWEI,
                } }, 
             //进销存召回，暗库到明库的同步
            { EnumProducterType.F100_JST_MESSAGE, new EnumQueneType[] { 
                EnumQueneType.F100_JST_SKU_SYN_TO_INVENTORY_QUERY,
                } },
              //货品、商品统一同步
            {EnumProducterType.F100_GY_MESSAGE_SZBT,new EnumQueneType[]
            {
                EnumQueneType.SZBT_F100_GY_SELL_TO_DELIVERYS_GET
            }},
             {EnumProducterType.F100_GY_MESSAGE_SZBB,new EnumQueneType[]
            {
                EnumQueneType.SZBB_F100_GY_SELL_TO_DELIVERYS_GET
            }},
        };

        /// <summary>
        /// 消费者接入中心代理服务名称
        /// </summary>
        public static Dictionary<EnumQueneType, string> dic2 = new Dictionary<EnumQueneType, string> 
        { 
            { EnumQueneType.F100_RETAIL_CHANGE_TO_NEXT, "P1001154" }, 
            { EnumQueneType.F100_RETAIL_HISTORY_CHANGE_TO_NEXT, "P1001154" }, 
            { EnumQueneType.F100_COLOR_CHANGE_TO_NEXT, "P1001151" }, 
            { EnumQueneType.F100_SIZE_CHANGE_TO_NEXT, "P1001152" },
            { EnumQueneType.F100_SIZEGROUP_CHANGE_TO_NEXT, "P1001153" },
            { EnumQueneType.F100_DEPOT_CHANGE_TO_NEXT, "P1001101" },
            { EnumQueneType.F100_STYLE_CHANGE_TO_NEXT, "P1001102" }, 
            { EnumQueneType.F100_EMP_CHANGE_TO_NEXT, "P1001103" }, 
            { EnumQueneType.F100_STOCK_CHANGE_TO_NEXT, "P1001104" },
            { EnumQueneType.F100_DPTSTY_STOCK_CHANGE_NEXT, "P1001104" },
            { EnumQueneType.F100_STOCK_CHANGE_TO_GY, "P1027001" },
            { EnumQueneType.F100_VIPUSER_CHANGE_TO_NEXT, "P1001105" }, 
            { EnumQueneType.F100_VIPTYPE_CHANGE_TO_NEXT, "P1001106" },
            { EnumQueneType.F100_VIPTICKET_CHANGE_TO_NEXT, "P1001107" }, 
            { EnumQueneType.F100_STOCKSHARE_CHANGE, "P1001108" },
            { EnumQueneType.F100_MOVEPLAN_BATCH_SURE, "P1001109" },
            { EnumQueneType.F100_QUOTA_BATCH_SURE, "P1001150" },
            { EnumQueneType.F100_NEXT_CUSTOMERORDER_CHANGE, "P1001101" },
            { EnumQueneType.F100_SEAT_CHANGE, "P1001155" },
            { EnumQueneType.F100_QUOTA_BATCH_REFINDENT,"P1001156"},
            { EnumQueneType.F100_STYLE_CHANGE_TO_GY,"P1001156"},
            { EnumQueneType.F100_OUTSTOCKORDER_TO_NEXT,"P1001157"},
            { EnumQueneType.F100_OUTSTOCKORDER_SELLSTATES_TO_NEXT,"P1001157"},
            { EnumQueneType.F100_JXC_CHANGE_TO_JINDIE,"P1001159"},//JXC转JD发送数据
            { EnumQueneType.F100_CERT_CHANGE_TO_JINDIE,"P1001160"},//JXC转JD发送数据
            { EnumQueneType.F100_VIPUSER_CHANGE_TO_YZ,"P1022064"},//vip资料，转有赞
            { EnumQueneType.F100_VIPTICKET_CHANGE_TO_YZ,"P1022064"},//卡券，转有赞 
            { EnumQueneType.F100_RETAIL_CHANGE_TO_YZ,"P1022064"},//零售，转有赞
            { EnumQueneType.F100_SEND_TEMPLATE_MSG,"P1001161"},//发送微信报表提醒
            { EnumQueneType.F100_JMSCERT_CHANGE_TO_YOUWEI,"P1022080"},//JMS转有为发送数据
            { EnumQueneType.F100_ADDTICKETSUB_TO_YZ,"P1022064"},// 赠送卡券，会员优惠核销同步到有赞
            { EnumQueneType.F100_STYLE_CHANGE_TO_DM,"P1025001"}, //款式发送到大摩
            { EnumQueneType.F100_DEPOT_CHANGE_TO_DM,"P1025001"},//仓库发送到大摩
            { EnumQueneType.F100_EMP_CHANGE_TO_DM,"P1025001"}, //员工资料发送到大摩
            { EnumQueneType.F100_RETAIL_CHANGE_TO_DM,"P1025001"}, //零售单发送到大摩
            { EnumQueneType.F100_OUTSTOCKORDER_CENTER,"P1001100"}, //订单中心创建订单
            { EnumQueneType.F100_EMP_CHANGE_TO_YZ,"P1022064"},//员工转有赞
            { EnumQueneType.F100_RETAIL_CHANGE_GLX_TICKET,"P1028001"},//同步各零售返利卷
            { EnumQueneType.F100_JST_SKU_SYN_TO_INVENTORY_QUERY,"P1080051"},//暗库到明库的同步
            { EnumQueneType.SZBT_F100_GY_SELL_TO_DELIVERYS_GET,"P1027052"},//货品同步到公益
            { EnumQueneType.SZBB_F100_GY_SELL_TO_DELIVERYS_GET,"P1027052"},//货品同步到公益
            { EnumQueneType.F100_STOCK_CHANGE_TO_JYOMS,"P1052001"},//F100转jyoms接口
            //大摩对接wsys
            { EnumQueneType.WSYS_F100_STYLE_CHANGE_TO_NEXT,"P1012009"},//WSYS款式发送数据
            { EnumQueneType.WSYS_F100_VIPTYPE_CHANGE_TO_NEXT,"P1012009"},//WSYS会员等级发送数据
            { EnumQueneType.WSYS_F100_VIPUSER_CHANGE_TO_NEXT,"P1012009"},//WSYS会员资料发送数据
            { EnumQueneType.WSYS_F100_RETAIL_CHANGE_TO_NEXT,"P1012009"},//WSYS零售单数据
            { EnumQueneType.WSYS_F100_DPTSTY_STOCK_CHANGE_NEXT,"P1012009"},//WSYS库存数据
            { EnumQueneType.WSYS_F100_COLOR_CHANGE_TO_NEXT,"P1012009"},//WSYS颜色数据
            { EnumQueneType.WSYS_F100_SIZE_CHANGE_TO_NEXT,"P1012009"},//WSYS尺码数据
            { EnumQueneType.WSYS_F100_SIZEGROUP_CHANGE_TO_NEXT,"P1012009"},//WSYS尺组数据
            { EnumQueneType.WSYS_F100_VIPTICKET_CHANGE_TO_NEXT,"P1012009"},//WSYS卡券数据
            { EnumQueneType.WSYS_F100_DEPOT_CHANGE_TO_NEXT,"P1012009"},//WSYS仓库
            { EnumQueneType.WSYS_F100_EMP_CHANGE_TO_NEXT,"P1012009"},//WSYS员工
            { EnumQueneType.WSYS_F100_RETAIL_HISTORY_CHANGE_TO_NEXT,"P1012009"},//WSYS零售单历史记录
        };

        /// <summary>
        /// 消费者队列标识
        /// </summary>
        public static Dictionary<EnumQueneType, string> dic3 = new Dictionary<EnumQueneType, string> 
        { 
            { EnumQueneType.F100_RETAIL_CHANGE_TO_NEXT, "F100_RETAIL_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_RETAIL_HISTORY_CHANGE_TO_NEXT, "F100_RETAIL_HISTORY_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_COLOR_CHANGE_TO_NEXT, "F100_FIRST_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_SIZE_CHANGE_TO_NEXT, "F100_FIRST_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_SIZEGROUP_CHANGE_TO_NEXT, "F100_FIRST_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_DEPOT_CHANGE_TO_NEXT, "F100_FIRST_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_STYLE_CHANGE_TO_NEXT, "F100_FIRST_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_EMP_CHANGE_TO_NEXT, "F100_FIRST_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_STOCK_CHANGE_TO_NEXT, "F100_STOCK_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_DPTSTY_STOCK_CHANGE_NEXT, "F100_DPTSTY_STOCK_CHANGE_NEXT" }, 
            { EnumQueneType.F100_STOCK_CHANGE_TO_GY, "F100_STOCK_CHANGE_TO_GY" }, 
            { EnumQueneType.F100_VIPUSER_CHANGE_TO_NEXT, "F100_VIPUSER_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_VIPTYPE_CHANGE_TO_NEXT, "F100_VIP_CHANGE_TO_NEXT" },
            { EnumQueneType.F100_VIPTICKET_CHANGE_TO_NEXT, "F100_VIP_CHANGE_TO_NEXT" }, 
            { EnumQueneType.F100_STOCKSHARE_CHANGE, "F100_STOCK_CHANGE_TO_NEXT" },
            { EnumQueneType.F100_MOVEPLAN_BATCH_SURE, "F100_MOVEPLAN_BATCH_SURE" },
            { EnumQueneType.F100_QUOTA_BATCH_SURE, "F100_QUOTA_BATCH_SURE" },
            { EnumQueneType.F100_NEXT_CUSTOMERORDER_CHANGE, "F100_FIRST_CHANGE_TO_NEXT" },
            { EnumQueneType.F100_SEAT_CHANGE, "F100_RETAIL_CHANGE_TO_NEXT" },
            { EnumQueneType.F100_QUOTA_BATCH_REFINDENT, "F100_QUOTA_BATCH_REFINDENT" },
            { EnumQueneType.F100_STYLE_CHANGE_TO_GY,"F100_STYLE_CHANGE_TO_GY"},
            { EnumQueneType.F100_OUTSTOCKORDER_TO_NEXT,"F100_OUTSTOCKORDER_TO_NEXT"},
            { EnumQueneType.F100_OUTSTOCKORDER_SELLSTATES_TO_NEXT,"F100_OUTSTOCKORDER_SELLSTATES_TO_NEXT"},
            { EnumQueneType.F100_JXC_CHANGE_TO_JINDIE, "F100_JXC_CHANGE_TO_JINDIE"},
            { EnumQueneType.F100_CERT_CHANGE_TO_JINDIE, "F100_CERT_CHANGE_TO_JINDIE"}, 
            { EnumQueneType.F100_VIPUSER_CHANGE_TO_YZ, "F100_VIPUSER_CHANGE_TO_YZ" },
            { EnumQueneType.F100_VIPTICKET_CHANGE_TO_YZ, "F100_VIPTICKET_CHANGE_TO_YZ" }, 
            { EnumQueneType.F100_RETAIL_CHANGE_TO_YZ, "F100_RETAIL_CHANGE_TO_YZ" },
            { EnumQueneType.F100_SEND_TEMPLATE_MSG, "F100_SEND_TEMPLATE_MSG" },
            { EnumQueneType.F100_JMSCERT_CHANGE_TO_YOUWEI, "F100_JMSCERT_CHANGE_TO_YOUWEI"},
            { EnumQueneType.F100_ADDTICKETSUB_TO_YZ, "F100_ADDTICKETSUB_TO_YZ"},
            { EnumQueneType.F100_STYLE_CHANGE_TO_DM,"F100_STYLE_CHANGE_TO_DM"},
            { EnumQueneType.F100_DEPOT_CHANGE_TO_DM,"F100_DEPOT_CHANGE_TO_DM"},
            { EnumQueneType.F100_EMP_CHANGE_TO_DM,"F100_EMP_CHANGE_TO_DM"},
            { EnumQueneType.F100_RETAIL_CHANGE_TO_DM,"F100_RETAIL_CHANGE_TO_DM"},
            { EnumQueneType.F100_OUTSTOCKORDER_CENTER,"F100_OUTSTOCKORDER_CENTER"},
            { EnumQueneType.F100_EMP_CHANGE_TO_YZ,"F100_EMP_CHANGE_TO_YZ"},
            { EnumQueneType.F100_RETAIL_CHANGE_GLX_TICKET, "F100_RETAIL_CHANGE_GLX_TICKET"},
            { EnumQueneType.F100_JST_SKU_SYN_TO_INVENTORY_QUERY, "F100_JST_SKU_SYN_TO_INVENTORY_QUERY" },//暗库到明库的同步
            { EnumQueneType.SZBT_F100_GY_SELL_TO_DELIVERYS_GET,"SZBT_F100_GY_SELL_TO_DELIVERYS_GET"},//货品同步到公益
            { EnumQueneType.SZBB_F100_GY_SELL_TO_DELIVERYS_GET, "SZBB_F100_GY_SELL_TO_DELIVERYS_GET" },//货品同步到公益
            { EnumQueneType.F100_STOCK_CHANGE_TO_JYOMS, "F100_STOCK_CHANGE_TO_JYOMS" },//同步库存(F100转jyoms接口)
            { EnumQueneType.WSYS_F100_STYLE_CHANGE_TO_NEXT, "WSYS_F100_STYLE_CHANGE_TO_NEXT" }, //款式发送
            { EnumQueneType.WSYS_F100_VIPTYPE_CHANGE_TO_NEXT, "WSYS_F100_VIPTYPE_CHANGE_TO_NEXT" },//会员等级发送
            { EnumQueneType.WSYS_F100_VIPUSER_CHANGE_TO_NEXT, "WSYS_F100_VIPUSER_CHANGE_TO_NEXT" },//会员资料发送
            { EnumQueneType.WSYS_F100_RETAIL_CHANGE_TO_NEXT, "WSYS_F100_RETAIL_CHANGE_TO_NEXT" },//零售单
            { EnumQueneType.WSYS_F100_DPTSTY_STOCK_CHANGE_NEXT, "WSYS_F100_DPTSTY_STOCK_CHANGE_NEXT" },//库存
            { EnumQueneType.WSYS_F100_COLOR_CHANGE_TO_NEXT, "WSYS_F100_COLOR_CHANGE_TO_NEXT" },//颜色
            { EnumQueneType.WSYS_F100_SIZE_CHANGE_TO_NEXT, "WSYS_F100_SIZE_CHANGE_TO_NEXT" },//尺码
            { EnumQueneType.WSYS_F100_SIZEGROUP_CHANGE_TO_NEXT, "WSYS_F100_SIZEGROUP_CHANGE_TO_NEXT" },//尺组
            { EnumQueneType.WSYS_F100_VIPTICKET_CHANGE_TO_NEXT, "WSYS_F100_VIPTICKET_CHANGE_TO_NEXT" },//会员卡券
            { EnumQueneType.WSYS_F100_DEPOT_CHANGE_TO_NEXT, "WSYS_F100_DEPOT_CHANGE_TO_NEXT" },//仓库
            { EnumQueneType.WSYS_F100_EMP_CHANGE_TO_NEXT, "WSYS_F100_EMP_CHANGE_TO_NEXT" },//员工
            { EnumQueneType.WSYS_F100_RETAIL_HISTORY_CHANGE_TO_NEXT, "WSYS_F100_RETAIL_HISTORY_CHANGE_TO_NEXT" },//零售单历史
        };

        /// <summary>
        /// 消费者操作代理服务名称
        /// </summary>
        public static Dictionary<EnumQueneType, string> dic4 = new Dictionary<EnumQueneType, string> 
        { 
            { EnumQueneType.F100_RETAIL_CHANGE_TO_NEXT, "business.rabbitMQ.retail.tonext.do" }, 
            { EnumQueneType.F100_RETAIL_HISTORY_CHANGE_TO_NEXT, "business.rabbitMQ.retail.tonext.do" },  
            { EnumQueneType.F100_COLOR_CHANGE_TO_NEXT, "business.rabbitMQ.color.tonext.do" }, 
            { EnumQueneType.F100_SIZE_CHANGE_TO_NEXT, "business.rabbitMQ.size.tonext.do" }, 
            { EnumQueneType.F100_SIZEGROUP_CHANGE_TO_NEXT, "business.rabbitMQ.sizegroup.tonext.do" },
            { EnumQueneType.F100_DEPOT_CHANGE_TO_NEXT, "business.rabbitMQ.depot.tonext.do" }, 
            { EnumQueneType.F100_STYLE_CHANGE_TO_NEXT, "business.rabbitMQ.style.tonext.do" },  
            { EnumQueneType.F100_EMP_CHANGE_TO_NEXT, "business.rabbitMQ.emp.tonext.do" }, 
            { EnumQueneType.F100_STOCK_CHANGE_TO_NEXT, "business.rabbitMQ.stock.tonext.do" }, 
            { EnumQueneType.F100_DPTSTY_STOCK_CHANGE_NEXT, "business.rabbitMQ.stock.tonext.do" }, 
            { EnumQueneType.F100_STOCK_CHANGE_TO_GY, "gystock.rabbitMQ.stock.do" }, 
            { EnumQueneType.F100_VIPUSER_CHANGE_TO_NEXT, "business.rabbitMQ.vipuser.tonext.do" }, 
            { EnumQueneType.F100_VIPTYPE_CHANGE_TO_NEXT, "business.rabbitMQ.viptype.tonext.do" },
            { EnumQueneType.F100_VIPTICKET_CHANGE_TO_NEXT, "business.rabbitMQ.vipticket.tonext.do" },  
            { EnumQueneType.F100_STOCKSHARE_CHANGE, "business.rabbitMQ.stockshare.do" },
            { EnumQueneType.F100_MOVEPLAN_BATCH_SURE, "business.rabbitMQ.moveplansure.do" },
            { EnumQueneType.F100_QUOTA_BATCH_SURE, "business.rabbitMQ.quotasure.do" },
            { EnumQueneType.F100_NEXT_CUSTOMERORDER_CHANGE, "business.rabbitMQ.customerorder.tonext.do" }, 
            { EnumQueneType.F100_SEAT_CHANGE, "business.rabbitMQ.seat.tonext.do" },
            { EnumQueneType.F100_QUOTA_BATCH_REFINDENT, "business.rabbitMQ.quotarefindent.do" },
            { EnumQueneType.F100_STYLE_CHANGE_TO_GY,"business.rabbitMQ.styletogy.do"},
            { EnumQueneType.F100_OUTSTOCKORDER_TO_NEXT,"business.rabbitMQ.outstock.order.tonext.do"},
            { EnumQueneType.F100_OUTSTOCKORDER_SELLSTATES_TO_NEXT, "business.outstock.orderedit.tonext.do"},
            { EnumQueneType.F100_JXC_CHANGE_TO_JINDIE,"king.businessorder.state.edit" },//JXC转JD发送数据
            { EnumQueneType.F100_CERT_CHANGE_TO_JINDIE,"king.businessorder.state.edit"},//JXC转JD发送数据
            { EnumQueneType.F100_VIPUSER_CHANGE_TO_YZ,"youzan.business.vipinfo.msg"},//vip资料，转有赞
            { EnumQueneType.F100_VIPTICKET_CHANGE_TO_YZ,"youzan.business.taketicket.msg"},//卡券，转有赞 
            { EnumQueneType.F100_RETAIL_CHANGE_TO_YZ,"youzan.business.retail.msg"},//零售，转有赞
            { EnumQueneType.F100_SEND_TEMPLATE_MSG,"business.template.msg.send"},//发送微信报表提醒
            { EnumQueneType.F100_JMSCERT_CHANGE_TO_YOUWEI,"youwei.businesscert.state.edit" },//JMS转有为发送数据
            { EnumQueneType.F100_ADDTICKETSUB_TO_YZ, "youzan.business.sendticket.msg"},//发卡（电子券）到有赞
            { EnumQueneType.F100_STYLE_CHANGE_TO_DM,"damo.business.style.msg"}, //款式发送到大摩
            { EnumQueneType.F100_DEPOT_CHANGE_TO_DM,"damo.business.depot.msg"},//仓库发送到大摩
            { EnumQueneType.F100_EMP_CHANGE_TO_DM,"damo.business.employee.msg"}, //员工资料发送到大摩
            { EnumQueneType.F100_RETAIL_CHANGE_TO_DM,"damo.business.retail.msg"}, //零售单发送到大摩
            { EnumQueneType.F100_OUTSTOCKORDER_CENTER, "business.omni.data.handle"}, //订单中心创建订单
            { EnumQueneType.F100_EMP_CHANGE_TO_YZ, "youzan.business.empinfo.msg"},//员工发送到有赞
            { EnumQueneType.F100_RETAIL_CHANGE_GLX_TICKET, "business.rebateticket.vipticket.produce"},
            { EnumQueneType.F100_JST_SKU_SYN_TO_INVENTORY_QUERY, "jstapi.sty.inventory.query" },//暗库到明库的同步
            { EnumQueneType.SZBT_F100_GY_SELL_TO_DELIVERYS_GET, "szbtgy.qm.deliverys.detail" },
            { EnumQueneType.SZBB_F100_GY_SELL_TO_DELIVERYS_GET, "szbbgy.qm.deliverys.detail" },
            { EnumQueneType.F100_STOCK_CHANGE_TO_JYOMS,"jyomsstock.rabbitMQ.stock.do" },//库存变更队列
            { EnumQueneType.WSYS_F100_COLOR_CHANGE_TO_NEXT,"wsys.rabbitMQ.color.tonext.do"},//颜色wsys
            { EnumQueneType.WSYS_F100_SIZE_CHANGE_TO_NEXT,"wsys.rabbitMQ.size.tonext.do"},//尺码wsys
            { EnumQueneType.WSYS_F100_SIZEGROUP_CHANGE_TO_NEXT,"wsys.rabbitMQ.sizegroup.tonext.do"},//尺组wsys
            { EnumQueneType.WSYS_F100_STYLE_CHANGE_TO_NEXT,"wsys.rabbitMQ.style.tonext.do"},//款式wsys
            { EnumQueneType.WSYS_F100_DEPOT_CHANGE_TO_NEXT, "wsys.rabbitMQ.depot.tonext.do" }, //WSYS仓库
            { EnumQueneType.WSYS_F100_EMP_CHANGE_TO_NEXT, "wsys.rabbitMQ.emp.tonext.do" },//wsys员工
            { EnumQueneType.WSYS_F100_VIPTYPE_CHANGE_TO_NEXT, "wsys.rabbitMQ.viptype.tonext.do" }, //WSYS会员等级
            { EnumQueneType.WSYS_F100_VIPUSER_CHANGE_TO_NEXT, "wsys.rabbitMQ.vipuser.tonext.do" },//WSYS会员资料
            { EnumQueneType.WSYS_F100_VIPTICKET_CHANGE_TO_NEXT, "wsys.rabbitMQ.vipticket.tonext.do" },//WSYS会员卡券
            { EnumQueneType.WSYS_F100_RETAIL_CHANGE_TO_NEXT, "wsys.rabbitMQ.retail.tonext.do" },  //WSYS零售单
            { EnumQueneType.WSYS_F100_RETAIL_HISTORY_CHANGE_TO_NEXT, "wsys.rabbitMQ.retail.tonext.do" },  //WSYS零售单历史
            { EnumQueneType.WSYS_F100_DPTSTY_STOCK_CHANGE_NEXT, "wsys.rabbitMQ.stock.tonext.do" }, //库存wsys
        };
    }
}
