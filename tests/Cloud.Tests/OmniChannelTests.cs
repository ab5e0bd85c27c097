/*
 * Checks omni-channel order handling. OmniFactory maps each OmniBusinessType to a handler class.
 * Each handler's PrepareData looks up its own source bill by the order id in the parameters.
 * Reject marks an online order as being handled and refuses a second rejection of the same id.
 * ChkOnLineOrder refuses missing, cancelled and shipped orders. Every handler here is built by
 * Create, which puts the one id under both "id" and "ids", so each handler finds it whichever key
 * it reads.
 */
using System;
using Cloud.DataService.BusinessLogic;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// Omni-channel routing: the factory's choice of handler, each handler's source bill, and the
    /// shared order rules.
    /// </summary>
    public class OmniChannelTests : TestBase
    {
        /// <summary>
        /// Builds a handler the way callers do: a BaseBusiness carrying the id is handed to the
        /// factory along with the chosen type, and the factory returns the matching subclass.
        /// </summary>
        private static OmniChannelBusiness Create(OmniBusinessType type, string id)
        {
            BaseBusiness self = new BaseBusiness { Params = Param("", "id", id, "ids", id) };
            return new OmniFactory().CreateInstance(self, type);
        }

        [Fact]
        public void FactoryPicksTheHandlerByType()
        {
            Assert.IsType<OmniChannelQueHuo>(Create(OmniBusinessType.QueHuo, "o1"));
            Assert.IsType<OmniChannelJieHuo>(Create(OmniBusinessType.JieHuo, "o1"));
            Assert.IsType<OmniChannelBuHuo>(Create(OmniBusinessType.BuHuo, "o1"));
        }

        [Theory]
        [InlineData(OmniBusinessType.QueHuo, "from u_order a")]
        [InlineData(OmniBusinessType.JieHuo, "from u_borrow a")]
        [InlineData(OmniBusinessType.BuHuo, "from u_indent a")]
        public void EachHandlerReadsItsSourceBill(OmniBusinessType type, string source)
        {
            // No source-bill row is queued, so PrepareData throws the missing-order error. The
            // test then checks that the id was bound as @order_id into the query on that handler's
            // own table, which shows which table each type reads.
            ResultException ex = Assert.Throws<ResultException>(() => Create(type, "o1").PrepareData());
            Assert.StartsWith("原订单不存在", ex.Message);
            Assert.Equal("o1", Sent(source).Values["@order_id"]);
        }

        [Fact]
        public void RejectedOrderIsLockedWhileItIsHandled()
        {
            // The second Reject on the same id below must be refused. A unique id keeps the first
            // call from meeting a lock that already exists.
            string id = "o-" + Guid.NewGuid().ToString("N");
            CloudDataEntity res = Create(OmniBusinessType.QueHuo, id).Reject();
            Assert.True(res.Success);
            SentCommand update = Sent("UPDATE u_order_online SET states");
            // State 3 is written against the order id as @w_id. While it holds, a second Reject of
            // the same id gets the retry message instead of succeeding.
            Assert.Equal(3, update.Values["@states"]);
            Assert.Equal(id, update.Values["@w_id"]);
            Assert.Equal("该线上订单已经在处理中，10秒后重试！", Assert.Throws<ResultException>(() => Create(OmniBusinessType.QueHuo, id).Reject()).Message);
        }

        [Fact]
        public void ShipmentRulesForOnlineOrders()
        {
            BaseBusiness self = new BaseBusiness { Params = Param() };
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                OmniChannelBusiness omni = new OmniFactory().CreateInstance(self, OmniBusinessType.QueHuo);
                // With no row for "x" the check fails on existence. Each queued row then moves it
                // one rule further: states -2 is the cancelled case, and chk_sure and sure both 1
                // is the shipped case.
                Assert.Equal("该单据不存在，不允许此操作！", Assert.Throws<ResultException>(() => omni.ChkOnLineOrder(db, "x")).Message);
                StandIn.Rows("", new { id = "x", states = -2, chk_sure = 0, sure = 0 });
                Assert.Equal("该订单已取消，不允许此操作！", Assert.Throws<ResultException>(() => omni.ChkOnLineOrder(db, "x")).Message);
                StandIn.Rows("", new { id = "x", states = 1, chk_sure = 1, sure = 1 });
                Assert.Equal("该订单已发货，不允许此操作！", Assert.Throws<ResultException>(() => omni.ChkOnLineOrder(db, "x")).Message);
            }
        }
    }
}
