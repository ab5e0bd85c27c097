/*
 * Works out how many free pieces a "spend X, get Y pieces" promotion grants for one order. The
 * qualifying spend is a sum of s_price times nums, taken from order lines or from configured main
 * styles depending on byallstyle. That spend is turned into a piece count using a base piece, an
 * optional step and a cap. GetDiscountProduct also writes that count into each gift style entry.
 * ExecSales returns the count as givenums and leaves order prices unchanged. The two paths measure
 * steps differently: GetDiscountProduct measures from maxPrice, and ExecSales measures from
 * minPirce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;
namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    /// 满X元Y件
    /// </summary>
    public class SalesActivityXYuanYPieceDomain : ISalesDomain
    {
        public string salessub_id { get; private set; }
        public string order_id { get; private set; }
        /// <summary>
        /// minPirce and maxPrice bound the band that earns the base piece count in
        /// GetOrderSubSales.
        /// </summary>
        public decimal minPirce { get; private set; }
        public decimal maxPrice { get; private set; }
        public decimal piece { get; private set; }
        public decimal Increasing_Pirce { get; private set; }
        public decimal Increasing_piece { get; private set; }
        /// <summary>
        /// max_piece caps the count only when stepping applies; the base piece alone is never
        /// capped.
        /// </summary>
        public decimal max_piece { get; private set; }
        public bool bydateset { get; private set; }
        public bool bytimeset { get; private set; }

        public string programme_begdate { get; private set; }
        public string programme_enddate { get; private set; }

        public string activity_begdate { get; private set; }
        public string activity_enddate { get; private set; }

        public string activity_begtime { get; private set; }
        public string activity_endtime { get; private set; }

        public bool byallvipuser { get; private set; }

        public bool byallstyle { get; private set; }

        public bool byallassistyle { get; private set; }

        public DbArray MainStyleList { get; private set; }
        /// <summary>
        /// GetOrderSubSales overwrites nums on every entry of this list, so the caller's objects
        /// carry the computed gift count afterwards.
        /// </summary>
        public DbArray GiveStyleList { get; private set; }
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// listm is filled by GetOrderSubSales with the order lines whose style and color appear in
        /// MainStyleList.
        /// </summary>
        private DbArray listm;
        private DbArray listg;
        /// <summary>
        /// MainList is assigned first by AssembleStyleList and then again by GetSalesGear, so the
        /// sum in ExecSales uses the second assignment.
        /// </summary>
        private DbArray MainList;
        private DbArray AssiList;
        public int Sales_order { get; private set; }

        private int ExecRoute;
        /// <summary>
        /// 满X元Y件
        /// </summary>
        /// <param name="salessub_id">活动id</param>
        /// <param name="order_id">订单id</param>
        /// <param name="minPirce">最低金额</param>
        /// <param name="maxPrice">最高金额</param>
        /// <param name="piece">赠送件数</param>
        /// <param name="Increasing_piece">递增金额</param>
        /// <param name="Increasing_discount">递增件数</param>
        /// <param name="min_discount">最大件数</param>
        /// <param name="bydateset">是否为日期活动</param>
        /// <param name="bytimeset">是否为时间活动</param>
        /// <param name="programme_begdate">方案开始日期</param>
        /// <param name="programme_enddate">方案结束日期</param>
        /// <param name="activity_begdate">活动开始日期</param>
        /// <param name="activity_enddate">活动结束日期</param>
        /// <param name="activity_begtime">活动开始时间</param>
        /// <param name="activity_endtime">活动结束时间</param>
        /// <param name="MainStyleList">需要搭配的款号</param>
        /// <param name="GiveStyleList">赠送款号明细</param>
        /// <param name="OrderSubList">订单明细</param>
        public SalesActivityXYuanYPieceDomain(string salessub_id, string order_id, decimal minPirce, decimal maxPrice, decimal piece, decimal Increasing_piece, decimal Increasing_discount, decimal min_discount, bool byallstyle, bool byallassistyle, bool bydateset, bool bytimeset, string programme_begdate, string programme_enddate, string activity_begdate, string activity_enddate, string activity_begtime, string activity_endtime, DbArray MainStyleList, DbArray GiveStyleList, DbArray OrderSubList, int sales_order)
        {
            this.salessub_id = salessub_id;
            this.order_id = order_id;
            this.minPirce = minPirce;
            this.maxPrice = maxPrice;
            this.piece = piece;
            // Arguments map by position: the one named Increasing_piece becomes the amount step
            // Increasing_Pirce, Increasing_discount becomes the pieces per step Increasing_piece,
            // and min_discount becomes the cap max_piece. The rest of the class uses these
            // meanings.
            this.Increasing_Pirce = Increasing_piece;
            this.Increasing_piece = Increasing_discount;
            this.max_piece = min_discount;
            this.byallstyle = byallstyle;
            this.byallassistyle = byallassistyle;
            this.bydateset = bydateset;
            this.bytimeset = bytimeset;
            this.programme_begdate = programme_begdate;
            this.programme_enddate = programme_enddate;
            this.activity_begdate = activity_begdate;
            this.activity_enddate = activity_enddate;
            this.activity_begtime = activity_begtime;
            this.activity_endtime = activity_endtime;
            this.MainStyleList = MainStyleList;
            this.GiveStyleList = GiveStyleList;
            this.OrderSubList = OrderSubList;
            this.Sales_order = sales_order;
        }
        /// <summary>
        /// 获取订单明细中在主推款中的款号
        /// </summary>
        /// <returns></returns>
        DbArray GetOrderMainSalesList()
        {
            DbArray list = new DbArray();
            //得到订单款号在主推的款号
            foreach (var orderSub in OrderSubList.ToList())
            {
                // A line counts when any main style entry has both the same style_id and the same
                // color_id; a match on style alone is not enough.
                int count = MainStyleList.Where(r => r.GetString("style_id") == orderSub.GetString("style_id") && r.GetString("color_id") == orderSub.GetString("color_id")).Count();
                if (count > 0)
                {
                    list.Add(orderSub);
                }
            }
            return list;
        }

        /// <summary>
        /// 计算赠送件数
        /// </summary>
        /// <returns></returns>
        DbObject GetOrderSubSales()
        {
            DbObject res = new DbObject();
            decimal subSuns = 0;
            decimal GiveNums = 0;
            listm = GetOrderMainSalesList();
            DbArray temp = new DbArray();
            // When byallstyle is true, only lines matching the main styles count toward the spend;
            // otherwise every order line counts.
            if (byallstyle == true)
            {
                foreach (var sub in OrderSubList)
                {
                    foreach (var main in listm)
                    {
                        if (sub.GetString("style_id") == main.GetString("style_id") && sub.GetString("color_id") == main.GetString("color_id"))
                        {
                            // A line is added once per listm entry with the same style and color.
                            // Since listm holds order lines, two lines of one style and color are
                            // each added twice.
                            temp.Add(sub);
                        }
                    }
                }
                foreach (var item in temp)
                {
                    subSuns += item.GetDecimal("s_price") * item.GetDecimal("nums");
                }
                // Spend inside the band earns the base piece. Spend below minPirce leaves GiveNums
                // at 0.
                if (subSuns >= minPirce && subSuns <= maxPrice)
                {
                    GiveNums = piece;

                }
                else if (subSuns > maxPrice)
                {
                    // Example: minPirce 100, maxPrice 200, piece 1, step 50, step pieces 1, cap 3
                    // and spend 330 give floor(130/50)*1 + 1 = 3, which stays at the cap of 3. A
                    // step below 1 is treated as 1 to avoid dividing by zero.
                    GiveNums = Math.Floor((subSuns - maxPrice) / (Increasing_Pirce < 1 ? 1 : Increasing_Pirce)) * Increasing_piece + piece;
                    GiveNums = GiveNums > max_piece ? max_piece : GiveNums;//统计影响，最大件数
                }
            }
            else
            {
                foreach (var orderSub in OrderSubList)
                {
                    // The unit price s_price is multiplied by the quantity nums.
                    subSuns += orderSub.GetDecimal("s_price") * orderSub.GetDecimal("nums");
                }
                if (subSuns >= minPirce && subSuns <= maxPrice)
                {
                    GiveNums = piece;

                }
                else if (subSuns > maxPrice)
                {
                    GiveNums = Math.Floor((subSuns - maxPrice) / (Increasing_Pirce < 1 ? 1 : Increasing_Pirce)) * Increasing_piece + piece;
                    GiveNums = GiveNums > max_piece ? max_piece : GiveNums;//统计影响，最大件数
                }
            }

            // Every gift style receives the same count; the count is not split among them.
            foreach (var item in GiveStyleList)
            {
                item.Set("nums", GiveNums);
            }

            res.Add("nums", GiveNums);
            res.Add("GiveStyleList", GiveStyleList);
            // The gift list is also stored under the activity id itself as a key, next to the
            // fixed key GiveStyleList.
            res.Add(salessub_id, GiveStyleList);
            // The list key holds the gift styles only when at least one piece is earned, so
            // callers can read list without checking nums.
            if (GiveNums > 0)
            {
                res.Add("list", GiveStyleList);
            }
            else
            {
                res.Add("list", new DbArray());
            }
            res.Add("id", salessub_id);

            return res;
        }
        /// <summary>
        /// 执行后商品列表
        /// </summary>
        /// <param name="list"></param>
        /// <param name="discount"></param>
        /// <returns></returns>
        DbArray CalcSales(DbArray list, decimal discount)
        {
            // For s_price 100, a per-line discount of 0.9 and a discount argument of 0.85: s_price
            // becomes 90, cxsums becomes 76.5 and yhsums becomes 13.5. The rounding to two places
            // is applied to cxsums and yhsums but not to the new s_price.
            foreach (var item in list)
            {
                item.Set("s_price", item.GetDecimal("s_price") * item.GetDecimal("discount"));//STOREprice
                item.Set("spsums", item.GetDecimal("s_price"));//sums
                item.Set("cxsums", Math.Round((item.GetDecimal("s_price") * discount), 2));//cxsums折扣价
                item.Set("yhsums", item.GetDecimal("s_price") - Math.Round(item.GetDecimal("s_price") * discount, 2));//保留两位小数
            }
            return list;
        }

        /// <summary>
        /// Returns the gift computation from GetOrderSubSales; as a side effect it sets listm and
        /// the nums of the gift styles.
        /// </summary>
        public override DbObject GetDiscountProduct()
        {
            //所有满足活动的到店铺款号
            //分配几件
            return GetOrderSubSales();
        }

        public override DbObject ExecSales()
        {
            DbObject res = new DbObject();
            // Sorts candidates by x_price. GetSalesGear then reassigns MainList, and the sum it
            // takes does not depend on order.
            AssembleStyleList();
            // 得出满足金额的总金额
            decimal accordPrice = GetSalesGear();
            // 得出满足金额的次数
            int Freq = GetSalesActivityGiveFreq(accordPrice);
            // 得出活动数据
            var execOrder = GetActivitySalaes(Freq);

            res.Add("order_id", order_id);
            res.Add("salessub_id", salessub_id);
            res.Add("cxsums", 0);
            res.Add("givenums", Freq);
            res.Add("ticket_id", 0);
            res.Add("centum", 0);
            // OrderSubList is returned unchanged and exlist is empty, since the order lines are
            // not altered here.
            res.Add("list", OrderSubList);
            res.Add("exlist", new DbArray());
            return res;
        }
        void AssembleStyleList()
        {
            MainList = new DbArray();
            AssiList = new DbArray();
            if (byallstyle == false)
            {
                foreach (var item in OrderSubList)
                {
                    MainList.Add(new DbObject(item));
                }
            }
            else
            {
                MainList = MainStyleList;
            }
            // This class sorts by x_price, whereas the discount promotion sorts by s_price.
            MainList = Sort(MainList, "x_price", Sales_order);
        }
        decimal GetSalesGear()
        {
            decimal sums = 0;
            if (byallstyle == false)
            {
                // Same object as OrderSubList, not a copy, so the spend is taken directly from the
                // order lines.
                MainList = OrderSubList;
            }
            else
            {
                MainList = new DbArray();
                foreach (var item in OrderSubList)
                {
                    // With byallstyle true, the spend uses the s_price and nums of MainStyleList
                    // entries whose id equals an order line's id. An entry matched by two order
                    // lines with that id is counted twice.
                    MainList.AddRange(MainStyleList.Where(r => r.GetString("id") == item.GetString("id")));
                }
            }
            foreach (var item in MainList)
            {
                sums += item.GetDecimal("s_price") * item.GetDecimal("nums");
            }
            return sums;
        }
        /// <summary>
        /// 得出满足金额的次数
        /// </summary>
        /// <param name="accordPrice"></param>
        /// <returns></returns>
        int GetSalesActivityGiveFreq(decimal accordPrice)
        {
            int Freq = 0;
            // Spend below minPirce yields 0. maxPrice plays no part in this count.
            if (accordPrice >= minPirce)
                if (Increasing_Pirce > 0 && Increasing_piece > 0)
                {
                    // Example: min 100, piece 1, step 50, step pieces 1 and total 230 give
                    // 1+floor(130/50)*1=1+2 = 3. The steps are floored before the multiplication,
                    // and max_piece caps the result.
                    Freq = (int)piece + (int)(Math.Floor((accordPrice - minPirce) / Increasing_Pirce) * Increasing_piece);
                    Freq = Freq > max_piece ? (int)max_piece : Freq;//统计影响，最大件数
                }
                else
                {
                    // Without a usable step, the base piece applies at any spend from minPirce up.
                    // The (int) cast drops any fraction, so a piece of 1.5 gives 1.
                    Freq = (int)piece;
                }

            return Freq;
        }
        /// <summary>
        /// 得到活动将执行的数据
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        DbArray GetActivitySalaes(int frequency)
        {
            DbArray res = new DbArray();
            DbObject SalesAct = new DbObject();
            // The summary object mirrors the keys of the ExecSales result, with givenums set to
            // the frequency.
            SalesAct.Add("order_id", order_id);
            SalesAct.Add("salessub_id", salessub_id);
            SalesAct.Add("cxsums", 0);
            SalesAct.Add("givenums", frequency);//满减商品数量
            SalesAct.Add("ticket_id", 0);
            SalesAct.Add("centum", 0);
            res.Add(SalesAct);

            // A second element carries an empty OrderSalesactsubList, so callers that read it find
            // an empty array rather than a missing key.
            res.Add(new DbObject("OrderSalesactsubList", new DbArray()));
            return res;
        }
        /// <summary>
        /// Same bubble sort as the discount promotion: 1 sorts ascending, 2 sorts descending, and
        /// any other value keeps the incoming order. Swaps happen only on strict comparisons, so
        /// equal entries keep their relative order.
        /// </summary>
        DbArray Sort(DbArray list, string field, int sort)
        {
            DbArray res = new DbArray(list);
            DbObject temp = new DbObject();
            //升序
            if (sort == 1)
            {
                for (int i = 0; i < res.Count() - 1; i++)
                {
                    for (int j = 0; j < res.Count() - 1 - i; j++)
                    {
                        if (res[j].GetDecimal(field) > res[j + 1].GetDecimal(field))
                        {
                            temp = res[j + 1];
                            res[j + 1] = res[j];
                            res[j] = temp;
                        }
                    }
                }
            }
            //降序
            else if (sort == 2)
            {
                for (int i = 0; i < res.Count(); i++)
                {
                    for (int j = 0; j < res.Count() - 1 - i; j++)
                    {
                        if (res[j].GetDecimal(field) < res[j + 1].GetDecimal(field))
                        {
                            temp = res[j + 1];
                            res[j + 1] = res[j];
                            res[j] = temp;
                        }
                    }
                }
            }
            return res;
        }
    }
}
