/*
 * Runs the bill-confirm services and the account, stock and form-check domains over DbBase
 * connections, and checks what they send. Each test queues header or lookup rows with StandIn.Rows
 * and calls one public entry. It then either reads the parameters of the resulting UPDATE or
 * INSERT from StandIn.Sent, or asserts the ResultException message. Header builds the shared bill
 * b1, so a test picks the workflow step it starts from by the chk_sure and sure flags it passes.
 */
using System;
using System.Linq;
using Cloud.Domain.BusinessLogic;
using Cloud.Domain.BusinessLogic.business;
using Cloud.Domain.BusinessLogic.formchksure;
using Cloud.Domain.BusinessLogic.stock;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// The confirm services and account domains of 005 (over 007's data access), from their public
    /// entries as 004's services call them.
    /// </summary>
    public class DomainServiceTests : TestBase
    {
        private static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// Queues bill b1 with states set to chk_sure + sure, so Header(1, 0) gives states 1
        /// (approved, not posted) and Header(1, 1) gives states 2. chk_date is today, depot_id is
        /// d1 and merchant_id is m1, which the domain tests reuse as arguments.
        /// </summary>
        private static void Header(int chk_sure, int sure)
        {
            StandIn.Rows("", new { id = "b1", code = "C1", states = chk_sure + sure, chk_sure = chk_sure, sure = sure, ov_sure = 0, depot_id = "d1", merchant_id = "m1", set_date = Today, chk_date = Today, c_count = 1, nums = 1, paramjson = "{}" });
        }

        private static DbBase Db()
        {
            return new DbBase(new CloudParamEntity());
        }

        /// <summary>
        /// Builds the confirm request for bill b1 with the given date, user u1 and user name
        /// tester. Sure compares this date with the header's chk_date, so passing Today.AddDays(-1)
        /// makes the posting date fall before the approval date.
        /// </summary>
        private static FormChksureEntity Entity(DateTime date)
        {
            FormChksureEntity entity = new FormChksureEntity(new DbObject { { "id", "b1" }, { "date", date }, { "comment", "ok" } });
            entity.userid = "u1";
            entity.username = "tester";
            return entity;
        }

        [Fact]
        public void IndentConfirmWritesTheApproval()
        {
            Header(0, 0);
            using (DbBase db = Db())
            {
                // Chksure on an unapproved header (0, 0) ends in an UPDATE; the last one sent is
                // the approval write that the asserts read.
                new BLFormChksureIndent(Entity(Today)).Chksure(db);
                SentCommand update = StandIn.Sent.Last(c => c.Text.StartsWith("UPDATE"));
                // The approval sets chk_sure to 1, takes chk_name from the entity's username, and
                // binds the bill id as @w_code.
                Assert.Equal(1, update.Values["@chk_sure"]);
                Assert.Equal("tester", update.Values["@chk_name"]);
                Assert.Equal("b1", update.Values["@w_code"]);
            }
        }

        [Fact]
        public void ConfirmStatesForbidTheWrongStep()
        {
            // Three cases, each with its own header: approving a bill already approved, posting a
            // bill not yet approved, and posting with a date a day before chk_date. Each must
            // throw a ResultException with exactly the given message.
            using (DbBase db = Db())
            {
                Header(1, 0);
                Assert.Equal("单据已审核，不允许此操作！", Assert.Throws<ResultException>(() => new BLFormChksureIndent(Entity(Today)).Chksure(db)).Message);
                // Reset runs before each new Header so the next case reads only its own header
                // row.
                StandIn.Reset();
                Header(0, 0);
                Assert.Equal("单据没有审核，不允许此操作！", Assert.Throws<ResultException>(() => new BLFormChksureIndent(Entity(Today)).Sure(db)).Message);
                StandIn.Reset();
                Header(1, 0);
                Assert.Equal("登帐日期不能小于审核日期，不允许此操作！", Assert.Throws<ResultException>(() => new BLFormChksureIndent(Entity(Today.AddDays(-1))).Sure(db)).Message);
            }
        }

        [Fact]
        public void VipBalanceRecordPostsAfterApproval()
        {
            Header(1, 0);
            using (DbBase db = Db())
            {
                new BLFormChksureVipBalanceRecord(Entity(Today)).Sure(db);
                // Posting on an approved header writes an UPDATE with @sure 1. 1.Equals compares
                // against the boxed value, so it holds only for an int 1.
                Assert.Contains(StandIn.Sent, c => c.Text.StartsWith("UPDATE") && c.Values.ContainsKey("@sure") && 1.Equals(c.Values["@sure"]));
            }
        }

        [Fact]
        public void VipBalanceConfirmApproves()
        {
            Header(0, 0);
            using (DbBase db = Db())
            {
                new BLFormChksureVipBalance(Entity(Today)).Chksure(db);
                Assert.Contains(StandIn.Sent, c => c.Text.StartsWith("UPDATE") && c.Values.ContainsKey("@chk_sure"));
            }
        }

        [Fact]
        public void FormSureDomainApprovesAnIndent()
        {
            Header(0, 0);
            using (DbBase db = Db())
            {
                // ChkSureIndent with 审批生效 must write state 2 to u_indent for b1. ChkSureOrderSet
                // with 审批 must write state 1 to ec_orderset.
                BLFormSureDomain domain = new BLFormSureDomain(Param(), db);
                domain.ChkSureIndent(EnumFormSureType.审批生效, "b1", Today, "");
                SentCommand update = Sent("UPDATE u_indent SET state");
                Assert.Equal(2, update.Values["@state"]);
                Assert.Equal("b1", update.Values["@w_id"]);
                domain.ChkSureOrderSet(EnumFormSureType.审批, "b1", Today);
                Assert.Equal(1, Sent("UPDATE ec_orderset SET state").Values["@state"]);
            }
        }

        [Fact]
        public void MerchantAccountIsRecalculatedOnPosting()
        {
            using (DbBase db = Db())
            {
                // No rows are queued; the test only requires that some sent command carries the
                // bill id s1.
                new BLMerchantAccount().SureSell(db, "s1");
                Assert.Contains(StandIn.Sent, c => c.Values.Values.Contains("s1"));
            }
        }

        [Fact]
        public void MerchantAccoutDomainPostsTheSell()
        {
            Header(1, 1);
            using (DbBase db = Db())
            {
                new BLMerchantAccoutDomain(Param(), false).SellSure(db, "b1");
                Assert.Contains(StandIn.Sent, c => c.Values.Values.Contains("b1"));
            }
        }

        [Fact]
        public void VipAccountTakesTheRetailCentum()
        {
            Header(1, 1);
            using (DbBase db = Db())
            {
                // With b1 approved and posted, JFChangeSure must send at least one command bound
                // to b1.
                new BLVipAccountDomain(Param()).JFChangeSure(db, "b1");
                Assert.Contains(StandIn.Sent, c => c.Values.Values.Contains("b1"));
            }
        }

        [Fact]
        public void StockStyleDomainMovesStock()
        {
            using (DbBase db = Db())
            {
                // Moves 3 pieces of c1 into depot d1; any command carrying d1 satisfies the
                // assert.
                new BLStockStyleDomain("d1").StockIn(db, new DbArray { new DbObject { { "clothing_id", "c1" }, { "nums", 3 } } });
                Assert.Contains(StandIn.Sent, c => c.Values.Values.Contains("d1"));
            }
        }

        [Fact]
        public void DepotRetailPriceIsRead()
        {
            // A single price row is queued; GetPrice must return a non-empty object for depot d1
            // and clothing c1.
            StandIn.Rows("", new { x_price = 99m, s_price = 80m, j_price = 100m, discount = 0.8m });
            using (DbBase db = Db())
            {
                DbObject price = new BLDepotStyleRetailPriceDomain(db, "d1", "c1").GetPrice();
                Assert.False(price.IsEmpty());
            }
        }

        [Fact]
        public void FormStatesAreCheckedForTheBill()
        {
            Header(0, 0);
            using (DbBase db = Db())
            {
                // CheckForm returns the bill's states as an int; only a non-negative result is
                // required.
                int states = new BLFormStatesCheckCommon(Param()).CheckForm(db, EnumFormType.formIndepot, new DbObject { { "id", "b1" } });
                Assert.True(states >= 0);
            }
        }

        [Fact]
        public void FormCheckRulesOnDepotsAndLockDates()
        {
            using (DbBase db = Db())
            {
                BLFormCheckCommon check = new BLFormCheckCommon(Param());
                // One row serves both checks. Its states of 0 makes CheckDepotNoUse refuse the
                // depot. Its zmlockdate of today makes CheckLockzmDate refuse yesterday's date
                // with a message containing 已锁帐.
                StandIn.Rows("", new { states = 0, zmlockdate = Today, depotid = "D1", s_name = "一店" });
                Assert.Equal("仓店资料没有启用，不允许此操作！", Assert.Throws<ResultException>(() => check.CheckDepotNoUse(db, "d1")).Message);
                Assert.Contains("已锁帐", Assert.Throws<ResultException>(() => check.CheckLockzmDate(db, "d1", Today.AddDays(-1))).Message);
            }
        }

        [Fact]
        public void ReturnApprovalChecksGoOnWithoutAReturnType()
        {
            CloudParamEntity p = Param();
            // Both system parameters are switched on. The three queued rows answer, by text
            // fragment, the u_outindentchk header (selltype 正常退货), the c_bt_noreturn_stylec
            // lookup, and a lookup returning states -1.
            p.SystemParams = new DbObject { { "P1006018", true }, { "P1006020", true } };
            StandIn.Rows("FROM u_outindentchk a", new { merchant_id = "m1", selltype = "正常退货" });
            StandIn.Rows("c_bt_noreturn_stylec", new { id = "l1" });
            StandIn.Rows("--结算方+年份+季节", new { states = -1 });
            using (DbBase db = Db())
            {
                // the bill holds a style excluded from returns and the merchant has no return type.
                Assert.Equal(10007, new BLFormCheckCommon(p).GetOutindentchk(db, "b1", Today).tag);
            }
        }

        [Fact]
        public void FormCheckDomainReadsTheDepotLock()
        {
            using (DbBase db = Db())
            {
                // With no rows queued, CheckDepotLock must report the depot as not locked.
                Assert.False(new BLFormCheckDomain().CheckDepotLock(db, "d1", Today));
            }
        }

        [Fact]
        public void CustomerAccountRefusesAnUnknownOrder()
        {
            using (DbBase db = Db())
            {
                // The same info is refused twice in order. With no customer row, the customer
                // check fails first. Once cu1 is queued, the refusal moves on to order o9, which
                // still has no row.
                DbObject info = new DbObject { { "order_id", "o9" }, { "customer_id", "cu1" } };
                Assert.Equal("此客户不存在，不允许此操作！", Assert.Throws<ResultException>(() => new BLCustomerAccountDomain(Param()).OrderSure(db, info)).Message);
                StandIn.Rows("from h_customer a where a.id", new { id = "cu1" });
                Assert.Equal("传输的订单id不存在，不允许此操作！", Assert.Throws<ResultException>(() => new BLCustomerAccountDomain(Param()).OrderSure(db, info)).Message);
            }
        }
    }
}
