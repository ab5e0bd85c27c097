/*
 * Publishes a CloudParamEntity as a JSON text message to an ActiveMQ queue through Apache.NMS.
 * Each Send opens its own connection and session from the broker address and queue name read from
 * configuration, and closes both when its using blocks end.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.ActiveMQ.Commands;
using System;




namespace Cloud.Public.Entity
{
    /// <summary>
    /// Mq助手
    /// </summary>
    public class MqHelper
    {
        private IConnection CreateConnection()
        {
            // The broker URI comes from the MqAddress setting; every Send creates a new factory
            // and connection.
            ConnectionFactory connectionFactory = new ConnectionFactory(ConfigHelper.GetValue("MqAddress"));
            IConnection connection = connectionFactory.CreateConnection();
            return connection;
        }
        public void Send(string filter,CloudParamEntity data)
        {
            using (IConnection connection = CreateConnection())
            {
                using (ISession session = connection.CreateSession())
                {
                    IDestination destination = new ActiveMQQueue(ConfigHelper.GetValue("MqProducer"));
                    IMessageProducer producer = session.CreateProducer(destination);
                    ITextMessage msg = producer.CreateTextMessage();
                    msg.Text = JsonHelper.ModelToJson(data);
                    // The filter string travels as a message property, separate from the JSON
                    // body, so consumers can select on it; the message is then sent non-persistent
                    // at normal priority.
                    msg.Properties.SetString("filter", filter);
                    //发送优先级
                    producer.Send(msg, MsgDeliveryMode.NonPersistent,
                        MsgPriority.Normal, TimeSpan.MinValue);
                }
            }
           
        }
    }
}
