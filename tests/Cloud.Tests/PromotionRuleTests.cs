/*
 * Runs each ISalesDomain promotion rule over the same order of 250 in three pieces. ExecSales
 * returns an object whose "list" holds the repriced lines, with totals in cxsums (after
 * promotion), yhsums (the reduction) or givenums. GetDiscountProduct returns the preview. Each
 * Order call builds fresh lines, so rules never share rows, except in
 * UpXPieceGiveYPieceGivesOnceFromTheThreshold, which keeps its array and edits it between calls.
 */
using System;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Domain.productsales;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// Each promotion rule of 006, built with the arguments BLSalesProductDomain passes it, over an
    /// order made here: two pieces of c1 at 100 and one piece of c2 at 50.
    /// </summary>
    public class PromotionRuleTests
    {
        /// <summary>
        /// A fixed date, passed as all four date arguments of the rules that take them.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 1, 1);

        private static DbObject Line(string clothing, string style, int nums, decimal price)
        {
            // s_price and x_price both equal the given price and sums is nums × price, so c1 gives
            // 200, c2 gives 50, and every reduction is measured from full price.
            return new DbObject { { "clothing_id", clothing }, { "style_id", style }, { "color_id", "k" }, { "nums", nums }, { "s_price", price }, { "x_price", price }, { "sums", nums * price } };
        }

        private static DbArray Order()
        {
            return new DbArray { Line("c1", "s1", 2, 100m), Line("c2", "s2", 1, 50m) };
        }

        private static decimal Price(DbObject result, string clothing)
        {
            // Single also asserts that the clothing id appears exactly once in the result's list.
            return result.GetArray("list").Single(l => l.GetString("clothing_id") == clothing).GetDecimal("s_price");
        }

        private static ISalesDomain AllDiscount(decimal discount, bool byallstyle, DbArray main)
        {
            // Only the discount, the byallstyle flag and the main style list vary; every other
            // argument stays fixed.
            return new SalesActivityAllDiscountDomain("a", "o", discount, byallstyle, false, false, false, "", "", "", "", "", "", main, Order(), 1);
        }

        [Fact]
        public void AllDiscountPricesEveryLine()
        {
            // A discount of 0.8 reprices c1 from 100 to 80 and c2 from 50 to 40. cxsums is 2×80 +
            // 40 = 200, and yhsums is 250 - 200 = 50.
            DbObject result = AllDiscount(0.8m, false, new DbArray()).ExecSales();
            Assert.Equal(80m, Price(result, "c1"));
            Assert.Equal(40m, Price(result, "c2"));
            Assert.Equal(200m, result.GetDecimal("cxsums"));
            Assert.Equal(50m, result.GetDecimal("yhsums"));
        }

        [Fact]
        public void AllDiscountPreviewKeepsToTheListedStyles()
        {
            // With byallstyle true, only styles in the main list count, so the preview holds c1's
            // line alone: price 80 and yhsums 20, the gap from 100.
            DbObject preview = AllDiscount(0.8m, true, new DbArray { new DbObject { { "style_id", "s1" }, { "color_id", "k" } } }).GetDiscountProduct();
            DbObject line = preview.GetArray("list").Single();
            Assert.Equal("c1", line.GetString("clothing_id"));
            Assert.Equal(80m, line.GetDecimal("s_price"));
            Assert.Equal(20m, line.GetDecimal("yhsums"));
        }

        private static ISalesDomain XYuanYDiscount(decimal price, decimal step, decimal stepDiscount, decimal min)
        {
            // Arguments in order: amount threshold, discount 0.9, step, discount per step, and
            // floor.
            return new SalesActivityXYuanYDiscountDomain("a", "o", price, 0.9m, step, stepDiscount, min, false, false, false, false, false, "", "", "", "", "", "", new DbArray(), new DbArray(), Order(), 1);
        }

        [Fact]
        public void XYuanYDiscountAppliesAboveTheAmount()
        {
            // The order's 250 is above 200, so the base 0.9 applies: c1 becomes 90 and c2 becomes
            // 45.
            DbObject result = XYuanYDiscount(200m, 0m, 0m, 0.5m).ExecSales();
            Assert.Equal(90m, Price(result, "c1"));
            Assert.Equal(45m, Price(result, "c2"));
        }

        [Fact]
        public void XYuanYDiscountThresholdAndFloor()
        {
            // 250 is not above 250: no discount.
            Assert.Equal(100m, Price(XYuanYDiscount(250m, 0m, 0m, 0.5m).ExecSales(), "c1"));
            // 0.9 less 0.2 a full step of 10 above 100 goes under the floor 0.5.
            Assert.Equal(50m, Price(XYuanYDiscount(100m, 10m, 0.2m, 0.5m).ExecSales(), "c1"));
            // exactly one step of 100 above 150: 0.9 - 0.1.
            Assert.Equal(80m, Price(XYuanYDiscount(150m, 100m, 0.1m, 0.5m).ExecSales(), "c1"));
        }

        private static ISalesDomain XPieceYDiscount(decimal piece)
        {
            // Arguments in order: piece threshold, discount 0.8, and floor 0.5.
            return new SalesActivityXPieceYDiscountDomain("a", "o", piece, 0.8m, 0m, 0m, 0.5m, false, false, false, false, false, "", "", "", "", "", "", new DbArray(), new DbArray(), Order(), 1);
        }

        [Fact]
        public void XPieceYDiscountAppliesFromThePieceCount()
        {
            // Three pieces reach 2, so every line takes 0.8, with the same 50 reduction as the
            // all-discount rule. With a threshold of 4, c1 stays at 100.
            DbObject result = XPieceYDiscount(2m).ExecSales();
            Assert.Equal(80m, Price(result, "c1"));
            Assert.Equal(40m, Price(result, "c2"));
            Assert.Equal(50m, result.GetDecimal("yhsums"));
            Assert.Equal(100m, Price(XPieceYDiscount(4m).ExecSales(), "c1"));
            // bundled: c1 as the main style against any order line pairs its two pieces.
            DbObject bundle = new SalesActivityXPieceYDiscountDomain("a", "o", 2m, 0.8m, 0m, 0m, 0.5m, true, true, false, false, false, "", "", "", "", "", "", new DbArray { Line("c1", "s1", 2, 100m) }, new DbArray(), Order(), 1).ExecSales();
            Assert.Equal(80m, Price(bundle, "c1"));
            // c2, which is not in the main list, keeps its 50.
            Assert.Equal(50m, Price(bundle, "c2"));
        }

        [Fact]
        public void APriceSellsThePiecesForTheBundlePrice()
        {
            // Two pieces for 120: c1's two pieces become 60 each and c2 stays at 50, so cxsums is
            // 2×60 + 50 = 170.
            DbObject result = new SalesActivityAPriceDomain("a", "o", 2m, 120m, 0m, 0m, false, false, false, false, false, "", "", "", "", "", "", new DbArray(), new DbArray(), Order(), 1).ExecSales();
            Assert.Equal(60m, Price(result, "c1"));
            Assert.Equal(50m, Price(result, "c2"));
            Assert.Equal(170m, result.GetDecimal("cxsums"));
        }

        private static ISalesDomain XYuanYPiece(decimal min, decimal max, decimal step, decimal stepPieces, decimal maxPieces)
        {
            // Arguments in order: lower amount, upper amount, one piece, amount step, pieces per
            // step, and piece cap.
            return new SalesActivityXYuanYPieceDomain("a", "o", min, max, 1m, step, stepPieces, maxPieces, false, false, false, false, "", "", "", "", "", "", new DbArray(), new DbArray(), Order(), 1);
        }

        [Fact]
        public void XYuanYPieceGivesPiecesByAmount()
        {
            // the order's 250 reaches 200: one piece.
            Assert.Equal(1, XYuanYPiece(200m, 1000m, 0m, 0m, 0m).ExecSales().GetInt32("givenums"));
            // The preview reports the same single piece, under "nums" rather than "givenums".
            Assert.Equal(1, XYuanYPiece(200m, 1000m, 0m, 0m, 0m).GetDiscountProduct().GetInt32("nums"));
            // below 300: none.
            Assert.Equal(0, XYuanYPiece(300m, 1000m, 0m, 0m, 0m).ExecSales().GetInt32("givenums"));
            // 150 over 100 in steps of 50, one piece a step: 1 + 3, under a cap of 5.
            Assert.Equal(4, XYuanYPiece(100m, 1000m, 50m, 1m, 5m).ExecSales().GetInt32("givenums"));
        }

        private static ISalesDomain XPieceMinusYYuan(decimal piece)
        {
            // The first argument is the piece threshold and 30 is the amount taken off.
            return new SalesActivityXPieceMinusYYuanDomain("a", "o", piece, 30m, 0m, 0m, 0m, false, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), Order(), 1);
        }

        [Fact]
        public void XPieceMinusYYuanSpreadsTheReduction()
        {
            ISalesDomain rule = XPieceMinusYYuan(2m);
            DbObject result = rule.ExecSales();
            // The 30 off is spread by amount, 30/250 = 12%, so c1 becomes 88 and c2 becomes 44.
            // cxsums is 2×88 + 44 = 220.
            Assert.Equal(88m, Price(result, "c1"));
            Assert.Equal(44m, Price(result, "c2"));
            Assert.Equal(220m, result.GetDecimal("cxsums"));
            Assert.Equal(30m, result.GetDecimal("yhsums"));
            Assert.Equal(30m, XPieceMinusYYuan(2m).GetDiscountProduct().GetDecimal("yhsums"));
            // Below the threshold, ExecSales returns null rather than an unchanged result.
            Assert.Null(XPieceMinusYYuan(4m).ExecSales());
            // bundled from the order's own lines, the three pieces make one pair, below two.
            Assert.Null(new SalesActivityXPieceMinusYYuanDomain("a", "o", 2m, 30m, 0m, 0m, 0m, true, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), Order(), 1).ExecSales());
        }

        private static ISalesDomain XYuanMinusYYuan(decimal amount)
        {
            // Same shape as the piece rule, but the first argument is an amount threshold.
            return new SalesActivityXYuanMinusYYuanDomain("a", "o", amount, 30m, 0m, 0m, 0m, false, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), Order(), 1);
        }

        [Fact]
        public void XYuanMinusYYuanTakesTheReductionOffTheAmount()
        {
            // 250 reaches 200, so the same 12% spread applies. A threshold of 300 is not reached,
            // and the result is null.
            DbObject result = XYuanMinusYYuan(200m).ExecSales();
            Assert.Equal(88m, Price(result, "c1"));
            Assert.Equal(220m, result.GetDecimal("cxsums"));
            Assert.Equal(30m, XYuanMinusYYuan(200m).GetDiscountProduct().GetDecimal("yhsums"));
            Assert.Null(XYuanMinusYYuan(300m).ExecSales());
        }

        private static ISalesDomain XPieceYPiece(decimal init, decimal step, decimal stepGive, decimal max)
        {
            // Arguments in order: initial piece threshold, one free piece, piece step, free pieces
            // per step, and cap.
            return new SalesActivityXPieceYPieceDomain("a", "o", init, 1m, step, stepGive, max, false, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), Order(), 1);
        }

        [Fact]
        public void XPieceYPieceGivesFreePieces()
        {
            // Three pieces reach 2 and earn one free piece; a threshold of 4 earns none.
            Assert.Equal(1, XPieceYPiece(2m, 0m, 0m, 0m).ExecSales().GetInt32("givenums"));
            Assert.Equal(1, XPieceYPiece(2m, 0m, 0m, 0m).GetDiscountProduct().GetInt32("givenums"));
            Assert.Equal(0, XPieceYPiece(4m, 0m, 0m, 0m).ExecSales().GetInt32("givenums"));
            // one piece from 1 on, one more each further piece: 3, capped at 2.
            Assert.Equal(2, XPieceYPiece(1m, 1m, 1m, 2m).ExecSales().GetInt32("givenums"));
        }

        [Fact]
        public void UpXPieceGiveYPieceGivesOnceFromTheThreshold()
        {
            DbArray order = Order();
            // The rule keeps a reference to order, so the later edits change what it reads. With 3
            // pieces at a threshold of 3 it gives 3.
            ISalesDomain rule = new SalesActivityUpXPieceGiveYPieceDomian("a", "o", 3m, 3m, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), order, 1);
            Assert.Equal(3, rule.ExecSales().GetInt32("givenums"));
            order.RemoveAt(1);
            order[0].Set("nums", 1);
            // After removing c2 and cutting c1 to 1 piece, the order falls below the threshold and
            // the preview gives none.
            Assert.Equal(0, rule.GetDiscountProduct().GetInt32("givenums"));
        }

        [Fact]
        public void OnePieceXTwoPieceYDiscountsByPieceCount()
        {
            // The discounts go by piece count, and three pieces take 0.7. c1 becomes 70 and c2
            // becomes 35, so yhsums is 250 - 175 = 75.
            DbObject result = new SalesActivity1PieceXPiece2PieceYPieceDomain("a", "o", 0.9m, 0.8m, 0.7m, 0.6m, 0.5m, false, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), Order(), 1).ExecSales();
            Assert.Equal(70m, Price(result, "c1"));
            Assert.Equal(35m, Price(result, "c2"));
            Assert.Equal(75m, result.GetDecimal("yhsums"));
        }

        [Fact]
        public void OneChangeNMultipleLeavesTheLines()
        {
            // ExecSales leaves prices as they were with an empty exlist, and this rule offers no
            // preview.
            ISalesDomain rule = new SalesActivity1ChengeNMultipleDomain("a", "o", 2m, false, false, Day, Day, Day, Day, "", "", true, false, false, new DbArray(), new DbArray(), Order(), 1);
            DbObject result = rule.ExecSales();
            Assert.Equal(100m, Price(result, "c1"));
            Assert.Empty(result.GetArray("exlist"));
            Assert.Throws<NotSupportedException>(() => rule.GetDiscountProduct());
        }
    }
}
