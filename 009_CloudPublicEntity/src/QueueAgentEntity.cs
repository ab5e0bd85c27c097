/*
 * Publishes a text message to a named RabbitMQ queue, opening and closing a connection and a
 * channel for every message.
 */
using System.Text;
using Cloud.Public;
using RabbitMQ.Client;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 队列代理：把消息投递到 RabbitMQ（设置 RabbitMQ_HostName）上的持久队列
    /// </summary>
    public class QueueAgentEntity
    {
        public void SendMQ(string queueName, string msg)
        {
            string hostName = ConfigHelper.GetValue("RabbitMQ_HostName");
            ConnectionFactory factory = new ConnectionFactory
            {
                HostName = string.IsNullOrEmpty(hostName) ? "localhost" : hostName,
                UserName = "guest",
                Password = "guest",
            };
            using (IConnection conn = factory.CreateConnection())
            using (IModel model = conn.CreateModel())
            {
                // Declares the queue durable, non-exclusive and not auto-deleted. Redeclaring an
                // existing queue with different settings makes the broker reject the call.
                model.QueueDeclare(queueName, true, false, false, null);
                IBasicProperties properties = model.CreateBasicProperties();
                properties.Persistent = true;
                // The default exchange, with the queue name as routing key, delivers straight to
                // that queue.
                model.BasicPublish("", queueName, properties, Encoding.UTF8.GetBytes(msg));
            }
        }
    }
}
