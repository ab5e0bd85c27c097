/*
 * Applies a tiered discount whose rate depends on the total piece count in the candidate list. One
 * piece uses X1Disccount, two X2, three X3, four X4, and five or more X5. ExecSales builds the
 * sorted MainList, then counts its pieces and sums their pre-discount value. It then picks the
 * rate and reprices every MainList entry in place. Finally, each order line that shares a
 * clothing_id is replaced by its repriced entry, and the price difference is added to yhsums. This
 * order matters because repricing overwrites s_price, and both the piece total and the original
 * value must be read before that happens.
 */
using Cloud.Public.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cloud.Public.Domain.productsales
{
    public class SalesActivity1PieceXPiece2PieceYPieceDomain : ISalesDomain
    {
        /// <summary>
        /// 暂时存放主销货区款号（降序排）
        /// </summary>
        private DbArray MainList;
        /// <summary>
        /// 暂时存放协销货区款号（降序排）
        /// </summary>
        private DbArray AssiList;
        /// <summary>
        /// 暂时存放登记区已执行的款号
        /// </summary>
        private int ExecRoute;

        public string Salessub_id { get; private set; }

        public string Order_id { get; private set; }

        public bool Bydateset { get; private set; }

        public bool Bytimeset { get; private set; }

        public DateTime Programme_begdate { get; private set; }

        public DateTime Programme_enddate { get; private set; }

        public DateTime Activity_begdate { get; private set; }

        public DateTime Activity_enddate { get; private set; }

        public string Activity_begtime { get; private set; }

        public string Activity_endtime { get; private set; }

        public bool Byallvipuser { get; private set; }

        public bool Byallstyle { get; private set; }

        public bool Byallassistyle { get; private set; }

        public DbArray MainStyleList { get; private set; }

        public DbArray AssiStyleList { get; private set; }

        public DbArray OrderSubList { get; private set; }

        public int Sales_order { get; private set; }

        //1件X折2件Y折3件Z件N折
        public decimal X1Disccount { get; private set; } = 1;

        public decimal X2Disccount { get; private set; } = 1;

        public decimal X3Disccount { get; private set; } = 1;

        public decimal X4Disccount { get; private set; } = 1;

        public decimal X5Disccount { get; private set; } = 1;

        public bool Combination { get; private set; } = false;

        public SalesActivity1PieceXPiece2PieceYPieceDomain(string salessub_id, string order_id, decimal x1Disccount, decimal x2Disccount, decimal x3Disccount, decimal x4Disccount, decimal x5Disccount, bool combination, bool bydateset,
                     bool bytimeset,
                     DateTime programme_begdate, DateTime programme_enddate, DateTime activity_begdate, DateTime activity_enddate, string activity_begtime, string activity_endtime,
                     bool byallvipuser, bool byallstyle, bool byallassistyle, DbArray mainStyleList, DbArray assiStyleList, DbArray orderSubList,int sales_order)
        {
            Salessub_id = salessub_id;
            Order_id = order_id;
            X1Disccount = x1Disccount;
            X2Disccount = x2Disccount;
            X3Disccount = x3Disccount;
            X4Disccount = x4Disccount;
            X5Disccount = x5Disccount;
            Combination = combination;
            Bydateset = bydateset;
            Bytimeset = bytimeset;
            Programme_begdate = programme_begdate;
            Programme_enddate = programme_enddate;
            Activity_begdate = activity_begdate;
            Activity_enddate = activity_enddate;
            Activity_begtime = activity_begtime;
            Activity_endtime = activity_endtime;
            Byallvipuser = byallvipuser;
            Byallstyle = byallstyle;
            Byallassistyle = byallassistyle;
            MainStyleList = mainStyleList;
            AssiStyleList = assiStyleList;
            OrderSubList = orderSubList;
            Sales_order = sales_order;
        }

        public override DbObject ExecSales()
        {
            DbObject dbret = new DbObject();
            // Must run first: GetOrderProNums and GetExecList both read MainList, which only this
            // call sets.
            AssembleStyleList();
            // LrRatio receives the pre-discount value of MainList (nums times s_price, summed). It
            // is filled before GetExecList lowers s_price, so it reflects original prices.
            decimal LrRatio=0;

            //销售单商品当前数量
            int pronums = GetOrderProNums(MainList, ref LrRatio);

            //执行优惠
            decimal ratio = GetDiscount(pronums);
            // GetExecList changes the MainList entries themselves and returns the same array, so
            // exlist and MainList are one array from here on. With Byallstyle set, those entries
            // are the MainStyleList objects.
            DbArray exlist = GetExecList(MainList, ratio);

            //销售单筛选允许计算的商品以及对应的优惠金额
            decimal yhsums = 0;
            decimal cxsums = 0;
            // OrderSubList is reassigned to the returned array. That is the same array, with
            // matching lines swapped for repriced entries.
            OrderSubList = GetOrderSubList(OrderSubList, exlist, ref yhsums);

            // cxsums is the original value minus the reduction, i.e. the amount charged. For
            // example, LrRatio 200 and yhsums 40 give 160.
            cxsums = LrRatio - yhsums;
            dbret.Add("order_id", Order_id);
            dbret.Add("salessub_id", Salessub_id);
            dbret.Add("cxsums", cxsums);
            dbret.Add("givenums", 0);
            dbret.Add("yhsums", yhsums);
            dbret.Add("ticket_id", 0);
            dbret.Add("centum", 0);
            dbret.Add("exlist", exlist);
            dbret.Add("list", OrderSubList);
            return dbret;
        }

        /// <summary>
        /// 获取销售单商品总数
        /// </summary>
        /// <param name="ordersublist"></param>
        /// <returns></returns>
        private int GetOrderProNums(DbArray ordersublist,ref decimal spsums)
        {
            // spsums is added to, not reset, so the caller's variable must start at zero for the
            // total to be correct.
            int num = 0;
            foreach (DbObject dbo in ordersublist)
            {
                num += dbo.GetInt32("nums");
                // Lines of 2 × 50 and 1 × 100 leave num at 3 and spsums at 200, so the three-piece
                // rate X3Disccount applies.
                spsums += dbo.GetInt32("nums")* dbo.GetDecimal("s_price");
            }
            return num;
        }

        private decimal GetDiscount(int nums)
        {
            decimal disc;
            // Every count above four falls to X5Disccount. A count of zero or less also reaches
            // default, but the return below turns it into 1.
            switch (nums)
            {
                case 1: disc = X1Disccount; break;
                case 2: disc = X2Disccount; break;
                case 3: disc = X3Disccount; break;
                case 4: disc = X4Disccount; break;
                default: disc = X5Disccount; break;
            }
            // A non-positive count yields 1, meaning no reduction. An empty MainList therefore
            // leaves every price unchanged.
            return nums <= 0 ? 1 : disc;
        }

        private DbArray GetExecList(DbArray list,decimal disc)
        {
            foreach (DbObject dbo in list)
            {
                // s_price is discounted first, and sums, exc_price and exc_sums are then derived
                // from the new s_price, so this order must stay. For s_price 100, nums 2 and disc
                // 0.8, the result is s_price 80, sums 160, exc_price 80 and exc_sums 160, with no
                // rounding. Running this twice on the same list would apply the rate twice.
                dbo.Set("s_price", dbo.GetDecimal("s_price")*disc);
                dbo.Set("discount", disc);
                dbo.Set("sums", dbo.GetDecimal("s_price")*dbo.GetDecimal("nums"));
                dbo.Set("exc_price", dbo.GetDecimal("s_price"));//执行折扣后价格（只计算参与)
                dbo.Set("exc_ratio", dbo.GetDecimal("discount"));//参与本次优惠的优惠率（只计算参与)
                dbo.Set("exc_sums", dbo.GetDecimal("sums"));//执行折扣后总金额（只计算参与)
            }
            return list;
        }

        private DbArray GetOrderSubList(DbArray ordersublist,DbArray exlist, ref decimal yhsums)
        {
            foreach(DbObject excdbo in exlist)
            {
                for (int i = 0; i < ordersublist.Count(); i++)
                {
                    // Every order line with the same clothing_id matches. One exec entry can
                    // therefore replace, and be counted against, several lines.
                    if (excdbo.GetString("clothing_id") == ordersublist[i].GetString("clothing_id"))
                    {
                        // The order line's own sums field is taken as the pre-discount amount, so
                        // each order line must already carry sums. For an order sums of 200
                        // against an exec sums of 160, yhsums grows by 40.
                        yhsums += ordersublist[i].GetDecimal("sums") - excdbo.GetDecimal("sums");
                        // The line is replaced by a new DbObject built from the exec entry, not
                        // merged with it, so the order line's earlier fields are not carried over.
                        ordersublist[i] = new DbObject(excdbo);
                    }
                }
            }
            return ordersublist;
        }
        /// <summary>
        /// Candidates are the order lines when Byallstyle is false, otherwise MainStyleList. The
        /// assistant list is built the same way, but ExecSales reads only MainList.
        /// </summary>
        private void AssembleStyleList()
        {

            DbArray bylist = new DbArray();
            DbArray baylist = new DbArray();
            if (!Byallstyle)
            {
                foreach (DbObject dbo in OrderSubList)
                {
                    bylist.Add(new DbObject(dbo));
                }
            }
            else
            {
                bylist = MainStyleList;
            }
            if (!Byallassistyle)
            {
                foreach (DbObject dbo in OrderSubList)
                {
                    baylist.Add(new DbObject(dbo));
                }
            }
            else
            {
                baylist = AssiStyleList;
            }
            //价格排序字段
            string filter = "s_price";

            MainList = new DbArray();
            AssiList = new DbArray();
            // Sales_order below 2 sorts cheapest first, otherwise dearest first. Every entry gets
            // the same rate, so the order only affects the sequence of exlist.
            MainList.AddRange(Sales_order < 2 ? bylist.OrderBy(i => i.GetDecimal(filter)) : bylist.OrderByDescending(i => i.GetDecimal(filter)));
            AssiList.AddRange(Sales_order < 2 ? baylist.OrderBy(i => i.GetDecimal(filter)) : baylist.OrderByDescending(i => i.GetDecimal(filter)));
        }

        public override DbObject GetDiscountProduct()
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
