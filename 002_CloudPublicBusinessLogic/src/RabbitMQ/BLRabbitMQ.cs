/*
 * Publishes data-sync messages to RabbitMQ and reports how many consumers each configured queue
 * has. SendRabbitMQ runs on a background task. It logs a start row, checks the global system
 * parameter P1001100, then hands the ids to SendMsg either in one message or in batches of 50.
 * SendMsg opens one connection and channel. For each queue type mapped to the producer type, it
 * checks that type's own parameter, declares the durable queue and publishes the JSON body with
 * headers. Log rows go through LogHelper2.AddSysLogByMQ with api_code nested as mq-group,
 * mq-group-message and mq-group-message-n.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using System.Data;
using RabbitMQ.Client;
using System.Threading.Tasks;
using System.Threading;
using RabbitMQ.Client.Events;

namespace Cloud.Public.BusinessLogic.RabbitMQ
{
    public class BLQueueEvent
    {
        /// <summary>
        /// Hands the id to QueueAgentEntity.SendMQ under the fixed key F100_RETAIL_TO_STOCK_DB;
        /// nothing is returned or logged here.
        /// </summary>
        public void SendRetail(string id)
        {
            Cloud.Public.Entity.QueueAgentEntity agent = new Cloud.Public.Entity.QueueAgentEntity();
            agent.SendMQ("F100_RETAIL_TO_STOCK_DB", id);//终端上传修改商品信息
        }
    }

    [ApiAttr("BLRabbitMQ")]
    public class BLRabbitMQ : BaseBusiness
    {
        /// <summary>
        /// Returns a JSON array in result.Data with one entry per distinct configured queue name,
        /// holding either its consumer count or the error text. Passive declaration only reads
        /// queue state and never creates a queue.
        /// </summary>
        [ApiAttr("business.rabbitMQ.start.check", "唤醒消费者接收消息")]
        public CloudDataEntity CheckRabbitMQConsumer()
        {
            CloudDataEntity result = new CloudDataEntity();
            string hostName = ConfigHelper.GetValue("RabbitMQ_HostName");
            ConnectionFactory factory = ProducterHelper.CreateFactory(string.IsNullOrEmpty(hostName) ? "localhost" : hostName);
            DbArray queues = new DbArray();
            using (IConnection conn = factory.CreateConnection())
            {
                // Distinct keeps a queue name shared by several queue types from being checked and
                // listed twice.
                foreach (string queueName in RabbitMQConfigs.dic3.Values.Distinct())
                {
                    DbObject queue = new DbObject("queue", queueName);
                    // 被动声明只查询队列；队列不存在时 broker 关闭该通道，故每个队列用一个通道
                    using (IModel model = conn.CreateModel())
                    {
                        try
                        {
                            queue.Set("consumer_count", model.QueueDeclarePassive(queueName).ConsumerCount);
                        }
                        catch (Exception ex)
                        {
                            // A missing queue or any other failure is recorded on that queue's
                            // entry, which then has message but no consumer_count, and the check
                            // goes on with the next queue.
                            queue.Set("message", ex.Message);
                        }
                    }
                    queues.Add(queue);
                }
            }
            result.Data = JsonHelper.ModelToJson(queues);
            return result;
        }
    }

    /// <summary>
    /// 生产者
    /// </summary>
    public class ProducterHelper:BaseBusiness
    {
        /// <summary>
        /// 发送rabbitMQ消息
        /// </summary>
        /// <param name="p">参数</param>
        /// <param name="producterType">发送类型</param>
        /// <param name="id">若发送消息id为spid或bill_id：bill_no；分批次投递使用idArr；</param>
        /// <param name="idArr">发送消息集合</param>
        /// <param name="idName">集合元素id对应名称</param>
        public static void SendRabbitMQ(CloudParamEntity p, EnumProducterType producterType, string id = "", DbArray idArr = null,string idName = "id")
        {
            // The caller returns at once and never learns of failures, which only reach the log.
            // The task writes ids into the caller's p, so p changes after this method returns.
            Task.Factory.StartNew(() =>
            {
                DbObject dbQueue = new DbObject();
                try
                {
                    BaseBusiness baseBo = new BaseBusiness();
                    // newid groups every SendMsg call made for this request, and SendMsg prefixes
                    // its own api_code with it.
                    string newid = baseBo.NewId;
                    dbQueue.Set("api_code", "mq-" + newid);
                    dbQueue.Set("invoke_sign", producterType.ToString());
                    dbQueue.Set("invoke_success", "1");

                    // With no idArr, the single id is sent in one message; a non-empty idArr
                    // switches to batched delivery.
                    if (idArr == null || idArr.Count == 0)
                    {
                        dbQueue.Set("invoke_message", "Task单个id投递开始");
                        dbQueue.Set("invoke_params", id);
                    }
                    else
                    {
                        dbQueue.Set("invoke_message", "Task分批次投递开始");
                        dbQueue.Set("invoke_params", JsonHelper.ModelToJson(idArr).Replace("\r\n", "").Replace("  ", ""));
                    }
                    // With the global switch off nothing is sent. The return still runs finally,
                    // so two rows are logged: this one and the end row.
                    if (!SystemParamsHelper.GetParams().GetBoolean("P1001100"))//P1001100:使用RabbitMQ实现DB之间数据同步
                    {
                        dbQueue.Set("invoke_result", "系统参数P1001100未开启同步!");
                        LogHelper2.AddSysLogByMQ(dbQueue);
                        return;
                    }
                    LogHelper2.AddSysLogByMQ(dbQueue);
                    if (idArr == null || idArr.Count == 0)
                    {
                        p.Set("ids", id);
                        SendMsg(producterType, JsonHelper.ModelToJson(p), newid, baseBo);
                    }
                    else
                    {
                        List<string> idParamsArr = idArr.Select(x => x.GetString(idName)).ToList();
                        // Ids go 50 per message. For example, 120 ids give Math.Ceiling(120/50.0)
                        // = 3 messages holding ids 0-49, 50-99 and 100-119, the last cut short by
                        // Math.Min.
                        int batchNum = 50;
                        double count = Math.Ceiling((idParamsArr.Count * 1.00) / batchNum);
                        for (int i = 0; i < count; i++)
                        {
                            List<string> paramsids = new List<string>();
                            for (int j = i * batchNum; j < Math.Min(idParamsArr.Count, i * batchNum + batchNum); j++)
                            {
                                paramsids.Add(idParamsArr[j]);
                            }
                            // Each batch overwrites ids in the same p before serializing, so each
                            // message carries only its own batch, joined by commas.
                            p.Set("ids", string.Join(",", paramsids.ToArray()));
                            SendMsg(producterType, JsonHelper.ModelToJson(p), newid, baseBo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The failure is kept on dbQueue, and the finally block below logs it together
                    // with the end message.
                    dbQueue.Set("invoke_success", "-1");
                    dbQueue.Set("invoke_result", "消息投递出错:" + ex.ToString());
                }
                finally
                {
                    if (idArr == null || idArr.Count == 0)
                    {
                        dbQueue.Set("invoke_message", "Task单个id投递结束");
                    }
                    else
                    {
                        dbQueue.Set("invoke_message", "Task分批次投递结束");
                    }

                    LogHelper2.AddSysLogByMQ(dbQueue);
                }
            });
        }

        /// <summary>
        /// 连接 rabbitMQ 的工厂
        /// </summary>
        /// <param name="hostName">rabbitMQ部署Ip</param>
        internal static ConnectionFactory CreateFactory(string hostName)
        {
            // Only a non-localhost host gets VirtualHost and Port set explicitly; localhost keeps
            // the client library defaults.
            ConnectionFactory factory = new ConnectionFactory();
            if(hostName != "localhost")
            {
                factory.VirtualHost="/";
                factory.Port = 5672;
            }
            factory.HostName = hostName;// rabbitMQ部署Ip
            factory.UserName = "guest";//用于访问 RabbitMQ 的用户名
            factory.Password = "guest";//用于访问 RabbitMQ 的密码
            return factory;
        }

        /// <summary>
        /// 真正发送消息
        /// </summary>
        /// <param name="msg">发送的字符串消息</param>
        /// <param name="guid">当前投递消息的组guid</param>
        /// <param name="busi">基础Bo类</param>
        private static void SendMsg(EnumProducterType producterType, string msg, string guid,BaseBusiness busi)
        {
            // Writes one summary row and one detail row per queue type. The summary row is logged
            // with invoke_success 0 before any check, so an early exit leaves it at 0 in the end
            // row.
            DbObject dbQueue = new DbObject();
            string hostName = "";
            string rabbit_posturl = "";
            try
            {
                string newGuid = busi.NewId;
                dbQueue.Set("api_code", "mq-"+guid+"-"+newGuid);
                dbQueue.Set("invoke_sign", producterType.ToString());
                dbQueue.Set("invoke_params", msg);
                dbQueue.Set("invoke_success", "0");
                dbQueue.Set("invoke_message", "开始循环发送消息");
                LogHelper2.AddSysLogByMQ(dbQueue);

                // Returning here still runs finally, so an end row is logged with invoke_success
                // left at 0.
                if (!SystemParamsHelper.GetParams().GetBoolean("P1001100")) return;//P1001100:使用RabbitMQ实现DB之间数据同步
                hostName = ConfigHelper.GetValue("RabbitMQ_HostName");
                rabbit_posturl = ConfigHelper.GetValue("RabbitMQ_PostUrl");
                if (string.IsNullOrEmpty(hostName))
                {
                    hostName = "localhost";
                }
                ConnectionFactory factory = CreateFactory(hostName);

                // A failure in this lookup or in connecting is caught by the outer catch and
                // logged with hostName and rabbit_posturl.
                EnumQueneType[] arrQueneType = RabbitMQConfigs.dic1[producterType];

                using (IConnection conn = factory.CreateConnection())
                {
                    using (IModel model = conn.CreateModel())
                    {
                        // queneI numbers the detail rows (api_code ending -1, -2, ...). It is
                        // increased in finally, so skipped or failed queue types still use up a
                        // number.
                        int queneI = 1;
                        foreach (EnumQueneType quType1 in arrQueneType)
                        {
                            EnumQueneType quType = quType1;
                            // For this queue type, dic3, dic4 and dic2 give the queue name, the
                            // apicode header value and the name of the system parameter that
                            // switches the queue on.
                            string queueName = RabbitMQConfigs.dic3[quType];
                            string queneApicode = RabbitMQConfigs.dic4[quType];
                            string configName = RabbitMQConfigs.dic2[quType];
                            string idetailApicode = dbQueue.GetString("api_code") + "-" + queneI.ToString();
                            DbObject dbQueueDetail = new DbObject();
                            dbQueueDetail.Set("api_code", idetailApicode);
                            dbQueueDetail.Set("invoke_sign", queueName + "-" + queneApicode);
                            dbQueueDetail.Set("invoke_params", msg);
                            dbQueueDetail.Set("invoke_success", "0");
                            dbQueueDetail.Set("invoke_message", "按类型开始发送消息");

                            try
                            {
                                // When this type's switch is off, continue still runs finally. The
                                // detail row is then logged with invoke_success 0 and the reason.
                                if (!SystemParamsHelper.GetParams().GetBoolean(configName))//Quene_P1001100：使用RabbitMQ实现DB之间数据同步-终端上传修改商品信息
                                {
                                    dbQueueDetail.Set("invoke_result", "系统参数" + configName + "未开启同步!");
                                    continue;
                                }

                                bool durable = true;
                                Dictionary<string, object> headers = new Dictionary<string, object>();
                                headers.Add("apicode", queneApicode);

                                headers.Add("rabbit_posturl", rabbit_posturl);

                                byte[] bmsg = Encoding.UTF8.GetBytes(msg);
                                //声明队列
                                model.QueueDeclare(queueName, durable, false, false, null);
                                var properties = model.CreateBasicProperties();//表示生产者向Broker推送消息时可以指定一组属性
                                properties.Headers = headers;
                                // DeliveryMode 2 marks the message persistent, and
                                // SetPersistent(true) sets the same flag again.
                                properties.DeliveryMode = 2;
                                properties.SetPersistent(durable);
                                //第一个参数：根据指定的routingkey将msg发送到与其绑定的队列，若用缺省的exchange（设为""）发送消息，RabbitMQ会自动绑定
                                //          与发送消息的routingkey同名的队列。故上几步也可以不声明exchange。
                                //第二个参数是routingkey(Specifies the routing key for the message.例如一个路由KEY为"nsettle.concur”）
                                //第三个参数是basicProperties(Specifies message properties.是一个message properties类型的对象）
                                //第四个参数是body(Specifies the message body)
                                model.BasicPublish("", queueName, properties, bmsg);

                                dbQueueDetail.Set("invoke_success", "1");
                                dbQueueDetail.Set("invoke_message", "明细处理完成：" + rabbit_posturl);
                            }
                            catch(Exception ex)
                            {
                                // A failure for one queue type is logged on its own detail row,
                                // and the loop moves on to the next type.
                                dbQueueDetail.Set("invoke_success", "-1");
                                dbQueueDetail.Set("invoke_result", "按类型处理消息出错：" + ex.ToString());
                            }
                            finally
                            {
                                LogHelper2.AddSysLogByMQ(dbQueueDetail);
                                queneI++;
                            }
                        }
                    }
                }
                // Success is set after the loop even when some detail rows failed or were skipped;
                // the outcome for each queue lives only in the detail rows.
                dbQueue.Set("invoke_success", "1");
                
            }
            catch (Exception ex)
            {
                dbQueue.Set("invoke_success", "-1");
                dbQueue.Set("invoke_result", "hostName:" + hostName + "；rabbit_posturl:" + rabbit_posturl + "；循环处理消息出错:" + ex.ToString());
            }
            finally
            {
                dbQueue.Set("invoke_message", "发送消息结束");
                LogHelper2.AddSysLogByMQ(dbQueue);
            }
        }

        /// <summary>
        /// Works on its own thread. It appends msg to the newest s_batchbill_info row for this
        /// typename, bill_id and cr_user, treating a null MSG as empty, and overwrites states and
        /// code1-code3. When no row matches, it inserts data instead, and data is used only for
        /// that insert. All exceptions are swallowed.
        /// </summary>
        public static void BatchBillOpeLogger(string typename, string bill_id, string cr_user, string msg, int states, string code1, string code2, string code3, object data)
        {
            System.Threading.Thread t = new System.Threading.Thread(() =>
            { 
                try
                {
                    using (DbBase db = new DbBase(new CloudParamEntity()))
                    {
                        // TOP 1 with ORDER BY cr_date DESC picks the latest row when several
                        // match.
                        DbObject iDb = db.QueryItem("SELECT TOP 1 id FROM s_batchbill_info WHERE typename=@typename AND bill_id=@bill_id AND cr_user=@cr_user order by cr_date desc;", new { typename, bill_id, cr_user });
                        if (!iDb.IsEmpty())
                        {
                            db.Execute(@"
UPDATE A SET A.MSG=ISNULL(A.MSG,'')+@msg,a.UPDATE_DATE=GETDATE(),a.states=@states,a.code1=@code1,a.code2=@code2,a.code3=@code3
FROM s_batchbill_info A WHERE A.id=@id", new { id = iDb.GetString("id"), msg, states, code1, code2, code3 });
                        }
                        else
                        {
                            db.Insert("s_batchbill_info", data);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
            t.Start();
        }
    }
}
