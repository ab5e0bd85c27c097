/*
 * Calls the public library helpers and checks their effects: the command text and parameters in
 * StandIn.Sent, a thrown message, and for the SMS and negative-stock cases, Redis entries through
 * RedisHelper and the file at SmsOutbox.FilePath. Shared parameters come from TestBase's Param,
 * which also takes name-value pairs. The depot dialog is reached through TestBase's Public by API
 * code, class and method name.
 */
using System;
using System.IO;
using System.Linq;
using Cloud.ALiYun.Entity;
using Cloud.Public;
using Cloud.Public.BusinessLogic;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Public.BusinessLogic.report;
using Cloud.Public.BusinessLogic.system;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// The library classes of 002 (over 003) that the bill services and the larger program call.
    /// </summary>
    public class PublicLibraryTests : TestBase
    {
        private static DbBase Db()
        {
            return new DbBase(new CloudParamEntity());
        }

        [Fact]
        public void ReferenceCountsAreAddedToTheTypesColumn()
        {
            using (DbBase db = Db())
            {
                // Add names the enum's column, xqbh_nums, in the insert text and binds the count
                // as @nums.
                new BLFromczrefDomain().Add(db, Enumformczref.xqbh_nums, "q1", 3);
                SentCommand insert = Sent("insert into u_form_refsub");
                Assert.Contains("xqbh_nums", insert.Text);
                Assert.Equal(3, insert.Values["@nums"]);

                StandIn.Rows("from u_form_refsub where code", new { code = "q1" });
                // Once a row for q1 exists, Del sends an update whose @nums is the negated count,
                // -3.
                new BLFromczrefDomain().Del(db, Enumformczref.xqbh_nums, "q1", 3);
                Assert.Equal(-3, Sent("update u_form_refsub").Values["@nums"]);
            }
        }

        [Fact]
        public void QueueRowsOnlyForKnownQueues()
        {
            using (DbBase db = Db())
            {
                // A known queue is written with its API code; an undefined value such as 999 sends
                // no command at all.
                new BLQueueHelper().Add(db, EnumQueue.queue_retail_get, "{}");
                Assert.Equal("queue.retail.report.data.get", Sent("INSERT INTO plat_u_queue").Values["@apicode"]);
                StandIn.Reset();
                new BLQueueHelper().Add(db, (EnumQueue)999, "{}");
                Assert.Empty(StandIn.Sent);
            }
        }

        [Fact]
        public void ReportDatesStayWithinTheUsersDays()
        {
            CloudParamEntity p = Param();
            p.User_Id = "u1";
            // The user's byretailday is 7. A range starting 3 days back passes, while one starting
            // 7 days back throws an Exception whose message contains 7.
            StandIn.Rows("SELECT byretailday FROM plat_user", new { byretailday = 7 });
            using (DbBase db = Db())
            {
                BLPublicReportCheck check = new BLPublicReportCheck();
                check.CheckDate(db, DateTime.Today.AddDays(-3), DateTime.Today, p);
                Assert.Equal("u1", Sent("SELECT byretailday").Values["@user_id"]);
                Assert.Contains("7", Assert.Throws<Exception>(() => check.CheckDate(db, DateTime.Today.AddDays(-7), DateTime.Today, p)).Message);
            }
        }

        [Fact]
        public void OrderNeedsItsDepot()
        {
            CloudParamEntity p = Param();
            p.OrderId = "rel1";
            BLOrderDomain order = new BLOrderDomain(p);
            using (DbBase db = Db())
            {
                // An order without depot_id is refused. With one, the INSERT binds the parameter's
                // OrderId as @order_rel_id.
                Assert.Equal("店铺编号不能为空！", Assert.Throws<ResultException>(() => order.Add(db, new DbObject("id", "o1"))).Message);
                order.Add(db, new DbObject { { "id", "o1" }, { "depot_id", "d1" } });
                Assert.Equal("rel1", StandIn.Sent.First(c => c.Text.Contains("INSERT")).Values["@order_rel_id"]);
            }
        }

        [Fact]
        public void StyleReportFieldsAreListed()
        {
            CustomReportFieldsArray fields = new BLReportBaseFieldsAttr().GetStyleFields();
            Assert.NotEmpty(fields);
            Assert.All(fields, f => Assert.False(string.IsNullOrEmpty(f.FieldName)));
        }

        [Fact]
        public void VerificationCodeIsSentAndKept()
        {
            // A random number makes each run use its own phone and Redis key.
            string phone = "139" + new Random().Next(10000000, 99999999);
            using (RedisHelper redis = new RedisHelper())
            {
                // The code sent is written as a line to the outbox and kept in Redis under the
                // phone encrypted by Eecode. The line must end with the stored code, and the key
                // is removed afterwards.
                new VipSendMSMHelp().VipSendSMS(phone, redis);
                string line = File.ReadAllLines(SmsOutbox.FilePath).Last(l => l.Contains(phone));
                string key = new AesHelp().Eecode(phone);
                Assert.EndsWith(redis.GetString(key), line);
                redis.Remove(key);
            }
        }

        [Fact]
        public void RefreshSummariesSendTheBill()
        {
            using (DbBase db = Db())
            {
                // Both refreshes only need to send some command bound to the bill id.
                new BLRefreshSummary().RefreshMove(db, "mv1");
                Assert.NotEmpty(StandIn.Sent.Where(c => c.Values.Values.Contains("mv1")));
            }
        }

        [Fact]
        public void StockMovesAreWrittenForTheBill()
        {
            using (DbBase db = Db())
            {
                new Cloud.Public.BusinessLogic.stock.BLFormStockCommon(Param()).FormMove(db, "mv2");
                Assert.NotEmpty(StandIn.Sent.Where(c => c.Values.Values.Contains("mv2")));
            }
        }

        [Fact]
        public void BillSubQueriesReadTheHeader()
        {
            StandIn.Rows("u_move", new { id = "mv3", code = "M3" });
            using (DbBase db = Db())
            {
                // Move reads the queued u_move header and returns its code, M3.
                Assert.Equal("M3", new Cloud.Public.BusinessLogic.form.BLFormSubPublic().Move(db, "mv3").GetString("code"));
            }
        }

        [Fact]
        public void BillStatesAreChecked()
        {
            using (DbBase db = Db())
            {
                // With no rows queued, the test passes only if CheckBillStates throws nothing.
                new Cloud.Public.BusinessLogic.form.BLFormCheckPublic(Param()).CheckBillStates(db, "b1");
            }
        }

        [Fact]
        public void StockMayNotGoBelowZeroUnlessTheDepotAllowsIt()
        {
            // A fresh depot id makes the Redis key for the depot's parameters unique to this run.
            // The bill is approved and posted, and the second row matches the query that finds
            // stock going below zero.
            string depot = "dz-" + Guid.NewGuid().ToString("N");
            StandIn.Rows("", new { id = "q1", depot_id = depot, setdepot_id = depot, states = 1, chk_sure = 1, sure = 1 });
            StandIn.Rows("ISNULL(a.p_num,0) - ISNULL(b.nums,0) < 0", new { depot_id = depot, clothing_id = "c1", p_num = 0, k_num = 0 });
            using (DbBase db = Db())
            {
                var stock = new Cloud.Public.BusinessLogic.stock.BLFormStockCommon(Param());
                Assert.Equal("【参数控制】单据登帐后库存小于零，不允许此操作！", Assert.Throws<ResultException>(() => stock.FromQuota(db, "q1")).Message);
                // The key is "cloudstore.depot.params:", the base database name, ".depot.", then
                // the depot id. Setting P1017 to true there lets the same FromQuota call go
                // through, and the key is removed right after.
                string key = "cloudstore.depot.params:" + CloudHelper.BaseDB() + ".depot." + depot;
                using (RedisHelper redis = new RedisHelper())
                {
                    redis.Set(key, "{\"P1017\":true}", 60);
                    stock.FromQuota(db, "q1");
                    redis.Remove(key);
                }
            }
        }

        [Fact]
        public void StockAndLedgerTypeFiltersAreParameters()
        {
            // The filters are read from the parameter pairs and passed through as strings:
            // @filter_formtype "5" and @filter_jxc_type "2".
            CloudParamEntity p = Param("", "filter_formtype", "5", "filter_jxc", "1", "filter_jxc_type", "2");
            using (DbBase db = Db())
            {
                new BLBusinessDataGet().GetStockRecords(db, p);
                Assert.Equal("5", Sent("FROM dbo.b_stock_records").Values["@filter_formtype"]);
                new BLBusinessDataGet().GetMerchantAccountReords(db, p);
                Assert.Equal("2", Sent("FROM dbo.s_merchant_account_records").Values["@filter_jxc_type"]);
            }
        }

        [Fact]
        public void BoxDeleteRemovesItsLabels()
        {
            // The box for bill r1 is found by cz_id, and its labels are deleted by that box id,
            // b1, bound as @code.
            StandIn.Rows("select id from u_tmbox where cz_id", new { id = "b1" });
            using (DbBase db = Db())
            {
                new Cloud.Public.BusinessLogic.form.BLFormTmBoxPublic().Del(db, "r1");
                Assert.Equal("b1", Sent("tm_formlist").Values["@code"]);
            }
        }

        [Fact]
        public void RetailBillKeepsTheIdItsLinesCarry()
        {
            RetailMain retail = new RetailMain("r1", "d1", "m1", "v1", DateTime.Today, DateTime.Today, 0m, 0m, 0m, 0m);
            retail.AddSub("s1", "k1", "z1", 1, 50m, 100m, 100m, 100m, 1m, 100m, "");
            using (DbBase db = Db())
            {
                // The u_retail header is inserted under @id r1, and its style rows carry the same
                // id as @code.
                new BLRetailDomain().Add(db, retail);
                Assert.Equal("r1", Sent("INSERT INTO u_retail (").Values["@id"]);
                Assert.Equal("r1", Sent("INSERT INTO u_retailstyle (").Values["@code"]);
            }
        }

        [Fact]
        public void DepotDialogNarrowsEntryScreensToCreatableDepots()
        {
            // An entry screen (orderd001) limits the dialog's depot query to selcreate > 0, while
            // a report screen (report015) leaves that condition out.
            CloudParamEntity entry = Param("", "menuid", ((int)EnumMenuId.orderd001).ToString());
            Public("public.dialog.setdepot.single", "dialogs.BLDialogDepot", "QuerySetdptSingle", entry);
            Assert.Contains("selcreate > 0", Sent("FROM dbo.b_depot a").Text);
            StandIn.Reset();
            Public("public.dialog.setdepot.single", "dialogs.BLDialogDepot", "QuerySetdptSingle", Param("", "menuid", ((int)EnumMenuId.report015).ToString()));
            Assert.DoesNotContain("selcreate > 0", Sent("FROM dbo.b_depot a").Text);
        }
    }
}
