using System.Text;
using Cloud.Public;
using Cloud.Public.BusinessLogic.RabbitMQ;
using RabbitMQ.Client;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// Messages to the RabbitMQ broker on this machine (RabbitMQ_HostName).
    /// </summary>
    public class QueueTests : TestBase
    {
        [Fact]
        public void RetailChangeIsQueuedForTheStockDatabase()
        {
            ConnectionFactory factory = new ConnectionFactory { HostName = ConfigHelper.GetValue("RabbitMQ_HostName") };
            using (IConnection conn = factory.CreateConnection())
            using (IModel model = conn.CreateModel())
            {
                // Durable, not exclusive, not auto-deleted; declaring first makes the purge work
                // on a fresh broker.
                model.QueueDeclare("F100_RETAIL_TO_STOCK_DB", true, false, false, null);
                // Purging drops leftover messages so BasicGet reads the one this test sends.
                model.QueuePurge("F100_RETAIL_TO_STOCK_DB");
                new BLQueueEvent().SendRetail("r42");
                // autoAck true takes the message off the queue.
                BasicGetResult message = model.BasicGet("F100_RETAIL_TO_STOCK_DB", true);
                Assert.Equal("r42", Encoding.UTF8.GetString(message.Body));
                Assert.True(message.BasicProperties.Persistent);
            }
        }
    }
}
