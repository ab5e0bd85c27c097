/*
 * Covers the domain objects: StyleStock, VipAccount, MerchantAccout and RetailMain keep their
 * totals and record lists in memory without a database. MerchantAccount and
 * class_get_merchant_account read a queued row through DbBase, and what they write is checked in
 * StandIn.Sent.
 */
using System;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Domain.merchantsums;
using Cloud.Public.Domain.stocktransport;
using Cloud.Public.Domain.vip;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// The rules of 006's stock, VIP-account and merchant-account domains.
    /// </summary>
    public class DomainTests : TestBase
    {
        [Fact]
        public void StockMovesRecordTheirDirectionAndBalance()
        {
            // Both counts start at 10. The stock-in of 3 raises both to 13, and the stock-out of 4
            // lowers only k_num, to 9. Each record's kc_nums is k_num after its move: 13, then 9.
            StyleStock stock = new StyleStock("id", "d", "s", "c", "z", 10, 10, 0, 0, 0, true);
            stock.StockIn(DateTime.Today, "b1", 3, 100m, 1m, 100m, StyleStockTransactionType.formIndepotIn);
            stock.StockOut(DateTime.Today, "b2", 4, 100m, 1m, 100m, StyleStockTransactionType.formOutdepotOut);
            Assert.Equal(9, stock.k_num);
            Assert.Equal(13, stock.p_num);
            Assert.Equal(new[] { StyleStockTransactionIO.In, StyleStockTransactionIO.Out }, stock.StockTranRecords.Select(r => r.io_type));
            Assert.Equal(new[] { 13, 9 }, stock.StockTranRecords.Select(r => r.kc_nums));
            Assert.Equal(stock.StockTranRecords[0].id, stock.StockTranRecords[0].id);
            DbObject row = new DbObject();
            row.Set("discount", 0.8m);
            // StockTransportRecords takes discount from the row it is built on.
            Assert.Equal(0.8m, new StockTransportRecords(row, StyleStockTransactionType.formOutdepotOut, StyleStockTransactionIO.Out).discount);
            // An empty style id, the third argument, is refused in the constructor itself.
            Assert.Equal("款式id不能为空！", Assert.Throws<ResultException>(() => new StyleStock("id", "d", "", "c", "z", 0, 0, 0, 0, 0, false)).Message);
        }

        [Fact]
        public void VipAccountAddsAndReversesAmounts()
        {
            // Add then Del on the same bill nets out: spsums goes 100 + 50 - 20 = 130 and balance
            // goes 10 + 5 - 2 = 13. Del stores its amounts negated, so the last record's centum is
            // -2.
            VipAccount account = new VipAccount("v", 100m, 90m, 10m, 10m, 0m);
            account.Add("b1", VipAccountFormType.ftRetail, DateTime.Today, 50m, 45m, 5m, 5m, 1m);
            account.Del("b1", VipAccountFormType.ftRetail, DateTime.Today, 20m, 18m, 2m, 2m, 0m);
            Assert.Equal(130m, account.spsums);
            Assert.Equal(13m, account.balance);
            Assert.Equal(-2m, account.account_records.Last().centum);
        }

        [Fact]
        public void MerchantAccountWritesItsPendingChange()
        {
            // The queued account row starts yfsums at 100, and exists is true because that row was
            // found.
            StandIn.Rows("from s_merchant_account", new { merchant_id = "m", yfsums = 100m, yssums = 0m, tzsums = 0m, fcsums = 0m, phwf_sums = 0m, phfc_sums = 0m });
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                MerchantAccount account = new MerchantAccount(db, "m");
                Assert.True(account.exists);
                // After adding 25, yfsums is 125, but the INSERT into s_merchant_account_ins
                // carries only the change of 25 as @var_yfsums. UpdateMerchantAccount then calls
                // the procedure with the merchant id.
                account.Addyfsums(25m);
                account.UpdateSums();
                account.UpdateMerchantAccount();
                Assert.Equal(125m, account.yfsums);
                SentCommand insert = StandIn.SentWith("INSERT INTO s_merchant_account_ins").Single();
                Assert.Equal(25m, insert.Values["@var_yfsums"]);
                Assert.Equal("m", StandIn.SentWith("proc_update_merchant_account_obj @merchant_id").Single().Values["@merchant_id"]);
            }
        }

        [Fact]
        public void RetailLinesShareAStyleRowPerPrice()
        {
            // Three lines of style s1, colour k1: z1 at 1 piece and z2 at 2 pieces, both at 100,
            // share one RetailStyle row of 3 pieces. z3 at 80 with discount 0.8 gets a second row.
            // That gives znums 4 and spsums 100 + 200 + 80 = 380.
            RetailMain retail = new RetailMain("r1", "d1", "m1", "v1", DateTime.Today, DateTime.Today, 0m, 0m, 0m, 0m);
            retail.AddSub("s1", "k1", "z1", 1, 50m, 100m, 100m, 100m, 1m, 100m, "");
            retail.AddSub("s1", "k1", "z2", 2, 50m, 100m, 100m, 100m, 1m, 100m, "");
            retail.AddSub("s1", "k1", "z3", 1, 50m, 100m, 100m, 80m, 0.8m, 80m, "");
            Assert.Equal(3, retail.RetailSub.Count);
            Assert.Equal(2, retail.RetailStyle.Count);
            Assert.Equal(retail.RetailSub[0].style_code, retail.RetailSub[1].style_code);
            Assert.Equal(3, retail.RetailStyle[0].nums);
            Assert.Equal(4, retail.znums);
            Assert.Equal(380m, retail.spsums);
            // DateTime.MinValue as the sale date counts as missing and is refused.
            Assert.Equal("销售日期不能为空！", Assert.Throws<ResultException>(() => new RetailMain("r2", "d1", "m1", "v1", DateTime.MinValue, DateTime.Today, 0m, 0m, 0m, 0m)).Message);
        }

        [Fact]
        public void MerchantAccoutRecordsEachChange()
        {
            // MerchantAccout starts at yfsums 100; one Addyfsums of 25 gives 125 and a single
            // record holding the 25.
            MerchantAccout account = new MerchantAccout("m", 100m, 0m, 0m, 0m, true);
            account.Addyfsums("b1", EnumMerchantAccoutFormType.Sell, DateTime.Today, 25m);
            Assert.Equal(125m, account.yfsums);
            Assert.Equal(25m, account.account_records.Single().yfsums);
        }

        [Fact]
        public void MerchantQuotaAccountComesFromTheProcedure()
        {
            // The procedure row supplies xj_kyye 12, and Query binds the merchant id as
            // @merchant_id.
            StandIn.Rows("proc_check_merchant_quota_acc", new { merchant_id = "m", xj_kyye = 12m });
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                class_get_merchant_account acc = new class_get_merchant_account(db);
                acc.Query("m");
                Assert.Equal(12m, acc.xj_kyye);
                Assert.Equal("m", Sent("proc_check_merchant_quota_acc").Values["@merchant_id"]);
            }
        }
    }
}
