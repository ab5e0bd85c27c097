/*
 * Checks that sending calls put messages on durable RabbitMQ queues, reading them back over a
 * separate connection to the host named in configuration. Each test declares and purges its queue
 * before sending, so the only message it can fetch is the one from the call under test. The second
 * test also writes parameter flags to Redis for the current database, polls for the message and
 * removes the key afterward.
 */
using System.Text;
using System.Threading;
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
                // Durable, not exclusive, not auto-deleted; declaring first means the purge and
                // get find the queue even on a new broker.
                model.QueueDeclare("F100_RETAIL_TO_STOCK_DB", true, false, false, null);
                model.QueuePurge("F100_RETAIL_TO_STOCK_DB");
                new BLQueueEvent().SendRetail("r42");
                // Fetched once with no wait, so the send must already have published;
                // auto-acknowledge removes the message.
                BasicGetResult message = model.BasicGet("F100_RETAIL_TO_STOCK_DB", true);
                Assert.Equal("r42", Encoding.UTF8.GetString(message.Body));
                Assert.True(message.BasicProperties.Persistent);
            }
        }

        [Fact]
        public void SeatChangeReachesItsQueue()
        {
            ConnectionFactory factory = new ConnectionFactory { HostName = ConfigHelper.GetValue("RabbitMQ_HostName") };
            using (RedisHelper redis = new RedisHelper())
            using (IConnection conn = factory.CreateConnection())
            using (IModel model = conn.CreateModel())
            {
                model.QueueDeclare("F100_RETAIL_CHANGE_TO_NEXT", true, false, false, null);
                model.QueuePurge("F100_RETAIL_CHANGE_TO_NEXT");
                redis.Set("cloudstore.system.params:database." + CloudHelper.BaseDB(), "{\"P1001100\":true,\"P1001155\":true}", 60);
                ProducterHelper.SendRabbitMQ(new CloudParamEntity(), EnumProducterType.F100_SEAT_CHANGE, "seat1");
                BasicGetResult message = null;
                // Polls up to 50 times at 100 ms, about five seconds in all.
                for (int i = 0; i < 50 && message == null; i++)
                {
                    Thread.Sleep(100);
                    message = model.BasicGet("F100_RETAIL_CHANGE_TO_NEXT", true);
                }
                // Cleared before the assertion, so a failing assertion still leaves the key
                // removed.
                redis.Remove("cloudstore.system.params:database." + CloudHelper.BaseDB());
                Assert.Contains("seat1", Encoding.UTF8.GetString(message.Body));
            }
        }
    }
}
