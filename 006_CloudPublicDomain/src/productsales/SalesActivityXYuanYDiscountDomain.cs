/*
 * Applies a "spend over X, get Y discount" promotion to the lines of one order. ExecSales chooses
 * the candidate styles, picks the order lines whose clothing_id matches them, and totals their
 * sums. It turns that total into one discount rate with an optional step-down and a floor. It then
 * rewrites the matched lines in place and reports the saved amount and the remaining amount. The
 * order line objects in OrderSubList are shared with every intermediate list, so prices and sums
 * change on the caller's objects. The steps must run in the order ExecSales uses.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;
namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    /// 满X元Y折
    /// </summary>
    public class SalesActivityXYuanYDiscountDomain : ISalesDomain
    {
        /// <summary>
        /// salessub_id and order_id are copied unchanged into the result of ExecSales.
        /// </summary>
        public string salessub_id { get; private set; }
        public string order_id { get; private set; }
        /// <summary>
        /// price is the threshold: the matched total must be strictly greater than it before any
        /// discount applies.
        /// </summary>
        public decimal price { get; private set; }
        public decimal discount { get; private set; }
        /// <summary>
        /// Increasing_price and Increasing_discount form the optional step. The discount drops by
        /// Increasing_discount for each whole Increasing_price above the threshold, and only when
        /// both are positive.
        /// </summary>
        public decimal Increasing_price { get; private set; }
        public decimal Increasing_discount { get; private set; }
        /// <summary>
        /// The initializer 1m is always replaced by the constructor argument; this value is the
        /// floor that GetSalesDisc clamps to.
        /// </summary>
        public decimal min_discount { get; private set; } = 1m;
        public bool combination { get; private set; }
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
        /// <summary>
        /// MainStyleList is used as the candidate list only when byallstyle is true; otherwise the
        /// order lines themselves are the candidates.
        /// </summary>
        public DbArray MainStyleList { get; private set; }
        public DbArray AssiStyleList { get; private set; }
        /// <summary>
        /// ExecSales changes the objects in this list in place and then reassigns the property to
        /// the rewritten list.
        /// </summary>
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// Rebuilt by AssembleStyleList on every ExecSales call, so no state from a previous run
        /// carries over.
        /// </summary>
        private DbArray MainList;
        private DbArray AssiList;
        public int Sales_order { get; private set; }

        private int ExecRoute;
        /// <summary>
        /// 满X元Y折
        /// </summary>
        /// <param name="salessub_id">活动id</param>
        /// <param name="order_id">订单id</param>
        /// <param name="price">满减金额</param>
        /// <param name="discount">折扣</param>
        /// <param name="Increasing_price">递增金额</param>
        /// <param name="Increasing_discount">递增折扣</param>
        /// <param name="min_discount">最低折扣</param>
        /// <param name="bydateset">是否为日期活动</param>
        /// <param name="bytimeset">是否为时间活动</param>
        /// <param name="programme_begdate">方案开始日期</param>
        /// <param name="programme_enddate">方案结束日期</param>
        /// <param name="activity_begdate">活动开始日期</param>
        /// <param name="activity_enddate">活动结束日期</param>
        /// <param name="activity_begtime">活动开始时间</param>
        /// <param name="activity_endtime">活动结束时间</param>
        /// <param name="MainStyleList">需要搭配的款号</param>
        /// <param name="AssiStyleList">主推款号明细</param>
        /// <param name="OrderSubList">订单明细</param>
        public SalesActivityXYuanYDiscountDomain(string salessub_id, string order_id, decimal price, decimal discount, decimal Increasing_price, decimal Increasing_discount, decimal min_discount, bool combination, bool byallstyle, bool byallassistyle, bool bydateset, bool bytimeset, string programme_begdate, string programme_enddate, string activity_begdate, string activity_enddate, string activity_begtime, string activity_endtime, DbArray MainStyleList, DbArray AssiStyleList, DbArray OrderSubList, int sales_order)
        {
            this.salessub_id = salessub_id;
            this.order_id = order_id;
            this.price = price;
            this.discount = discount;
            this.Increasing_price = Increasing_price;
            this.Increasing_discount = Increasing_discount;
            this.min_discount = min_discount;
            this.combination = combination;
            this.byallstyle = byallstyle;
            this.byallassistyle = byallassistyle;


            this.bydateset = bydateset;
            this.bytimeset = bytimeset;
            this.programme_begdate = programme_begdate; this.programme_enddate = programme_enddate;
            this.activity_begdate = activity_begdate; this.activity_enddate = activity_enddate;
            this.activity_begtime = activity_begtime; this.activity_endtime = activity_endtime;
            this.MainStyleList = MainStyleList;
            this.AssiStyleList = AssiStyleList;
            this.OrderSubList = OrderSubList;
            // sales_order is passed to Sort: 1 sorts ascending by s_price, 2 sorts descending, and
            // any other value keeps the incoming order.
            Sales_order = sales_order;
        }
        /// <summary>
        /// 得到折扣商品信息
        /// </summary>
        /// <returns></returns>
        public override DbObject GetDiscountProduct()
        {
            // No discount product is computed for this promotion; it returns a new DbObject built
            // from the key "res" and null.
            return new DbObject("res", null);
        }

        /// <summary>
        /// Order matters here: MainList must exist before matching, the rate depends on the matched
        /// total, and the savings must be measured before ReassemblyOrderSubList overwrites sums.
        /// </summary>
        public override DbObject ExecSales()
        {
            DbObject res = new DbObject();
            // Fills MainList and AssiList. Only MainList is used below, and only as the list
            // searched for clothing_id.
            AssembleStyleList();
            // 得到订单相关款号列表
            var SalesOrderList = GetSalesOrderList(MainList, OrderSubList);
            // 得出订单中相关款号总金额
            decimal SalesOrderSums = GetSalesOrderSums();
            // 得到折扣
            decimal disc = GetSalesDisc(SalesOrderSums);
            // 得到执行后的数据 已经明细列表
            DbArray list = ExecDiscANDretOrderSubList(SalesOrderList, disc);
            // Must run before ReassemblyOrderSubList, which replaces sums with exc_sums;
            // afterwards every sums minus exc_sums would be 0 and yhsums would come out 0.
            DbObject sums = GetYhsumAndXcsums(list, OrderSubList);
            // 重构订单明细
            OrderSubList = ReassemblyOrderSubList(list, OrderSubList);
            res.Add("order_id", order_id);
            res.Add("salessub_id", salessub_id);
            // cxsums and yhsums are read back with GetString, so the result carries them in string
            // form while givenums, ticket_id and centum are numbers.
            res.Add("cxsums", sums.GetString("cxsums"));
            // This promotion gives no free pieces, ticket or centum, so these three keys are fixed
            // at 0.
            res.Add("givenums", 0);
            res.Add("yhsums", sums.GetString("yhsums"));
            res.Add("ticket_id", 0);
            res.Add("centum", 0);
            // exlist holds the same line objects that also appear in list, now carrying exc_sums,
            // exc_price and exc_nums.
            res.Add("exlist", list);
            res.Add("list", OrderSubList);

            return res;
        }
        /// <summary>
        /// 获得款号中同于订单明细的款号
        /// </summary>
        /// <param name="mainList">主推款号</param>
        /// <param name="orderSubList">订单明细</param>
        /// <returns></returns>
        DbArray GetSalesOrderList(DbArray mainList, DbArray orderSubList)
        {
            DbArray list = new DbArray();

            // The result keeps the order of orderSubList; mainList is only searched, so its
            // sorting does not change the output order.
            foreach (var sub in orderSubList)
            {
                foreach (var main in mainList)
                {
                    if (sub.GetString("clothing_id") == main.GetString("clothing_id"))
                    {
                        list.Add(sub);
                        // The break adds each order line at most once, even when several mainList
                        // entries share its clothing_id.
                        break;
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 得到订单中相关款号总金额
        /// </summary>
        /// <returns></returns>
        decimal GetSalesOrderSums()
        {
            decimal sums = 0;
            // Totals the sums of the order lines whose clothing_id appears in MainList.
            foreach (var his in GetSalesOrderList(MainList, OrderSubList))
            {
                sums += his.GetDecimal("sums");
            }
            return sums;
        }
        /// <summary>
        /// 得到折扣
        /// </summary>
        /// <param name="sums">总金额</param>
        /// <returns></returns>
        decimal GetSalesDisc(decimal sums)
        {
            decimal res = 1;
            // Example: price 100, discount 0.9, step 50 and step discount 0.05 with a total of 230
            // gives 0.9 - floor(130/50)*0.05 = 0.8. A total of exactly 100 fails the strict
            // comparison and stays at 1.
            if (price < sums && (Increasing_price == 0 || Increasing_discount == 0))
            {
                res = discount;
            }
            else if (price < sums && Increasing_price > 0 && Increasing_discount > 0)
            {
                // Math.Floor counts only whole steps, so a total of 249 still gives floor(149/50)
                // = 2 steps. With a negative step value, neither branch matches and the rate stays
                // at 1.
                res = discount - (Math.Floor((sums - price) / Increasing_price) * Increasing_discount);
            }
            //统计影响，最低折扣
            res = res < min_discount ? min_discount : res;
            //大于1折是不允许的
            res = res > 1 ? 1 : res;
            // By here the rate lies in the range from min_discount to 1. The floor is applied
            // first, so a min_discount above 1 still ends at 1.
            return res;
        }
        /// <summary>
        /// 得到需要执行活动的列表
        /// </summary>
        /// <param name="mainlist"></param>
        /// <param name="assilist"></param>
        /// <returns></returns>
        DbArray GetExecSalesList(DbArray mainlist, DbArray assilist)
        {
            // When combination is true, each main entry's nums is raised by the nums of every assi
            // entry with the same clothing_id, and its sums is recomputed. The main objects are
            // changed in place; when combination is false the list is returned untouched.
            if (this.combination == true)
            {
                foreach (var main in mainlist)
                {
                    foreach (var assi in assilist)
                    {
                        if (assi.GetString("clothing_id") == main.GetString("clothing_id"))
                        {
                            main.Set("nums", main.GetInt32("nums") + assi.GetInt32("nums"));
                            main.Set("sums", main.GetInt32("nums") * main.GetInt32("s_price"));
                        }
                    }
                }
            }
            return mainlist;
        }
        /// <summary>
        /// 返回执行后订单明细列表
        /// </summary>
        /// <param name="ExecSalesList"></param>
        /// <param name="disc"></param>
        /// <returns></returns>
        DbArray ExecDiscANDretOrderSubList(DbArray ExecSalesList, decimal disc)
        {
            // These items are the order line objects themselves, taken from OrderSubList by
            // GetSalesOrderList, so each Set is visible through OrderSubList too.
            foreach (var item in ExecSalesList)
            {
                // sums keeps the original total and exc_sums holds it discounted once, so with
                // disc 0.8 a sum of 100 gives exc_sums 80.
                item.Set("exc_sums", item.GetDecimal("sums") * disc);
                // Unit price is recomputed from the discounted total: exc_sums 80 over nums 4
                // gives 20. A line with nums 0 makes the decimal division throw
                // DivideByZeroException.
                item.Set("s_price", item.GetDecimal("exc_sums") / item.GetDecimal("nums"));
                item.Set("exc_price", item.GetDecimal("exc_sums") / item.GetDecimal("nums"));
                // exc_nums copies nums unchanged; a discount never changes the quantity.
                item.Set("exc_nums", item.GetDecimal("nums"));
            }

            return ExecSalesList;
        }
        /// <summary>
        /// 得到优惠折扣金额和原始金额相差多少金额
        /// </summary>
        /// <param name="salesList"></param>
        /// <param name="orderSubList"></param>
        /// <returns></returns>
        DbObject GetYhsumAndXcsums(DbArray salesList, DbArray orderSubList)
        {
            DbObject obj = new DbObject();
            decimal cxsums = 0;
            decimal yhsums = 0;
            decimal Ysums = 0;
            foreach (var item in orderSubList)
            {
                Ysums += item.GetDecimal("sums");
            }
            foreach (var item in salesList)
            {
                yhsums += item.GetDecimal("sums") - item.GetDecimal("exc_sums");
            }
            // Example: lines of 100 (matched) and 50 (unmatched) at rate 0.8 give Ysums 150,
            // yhsums 20 and cxsums 130. Ysums counts every order line, while yhsums counts only
            // the executed ones.
            cxsums = Ysums - yhsums;
            obj.Set("Ysums", Ysums);
            obj.Set("yhsums", yhsums);
            obj.Set("cxsums", cxsums);
            return obj;
        }
        /// <summary>
        /// 重构订单中款号的价格
        /// </summary>
        /// <param name="execSalesList"></param>
        /// <param name="orderSubList"></param>
        /// <returns></returns>
        DbArray ReassemblyOrderSubList(DbArray execSalesList, DbArray orderSubList)
        {
            foreach (var item in orderSubList)
            {
                foreach (var item1 in execSalesList)
                {
                    // Lines are matched by object identity rather than by clothing_id, which works
                    // because execSalesList was built from these same objects.
                    if (ReferenceEquals(item, item1))
                    {
                        // Only the order line that was itself executed gets the executed price.
                        item.Set("s_price", item1.GetDecimal("exc_price"));
                        // From here on, sums holds the discounted total, so the savings can no
                        // longer be derived from this line.
                        item.Set("sums", item1.GetDecimal("exc_sums"));
                    }
                }
            }
            return orderSubList;
        }
        /// <summary>
        /// 组合年月日
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        string getDate(DateTime year, DateTime month, DateTime day)
        {
            return $"{year}-{month}-{day}";
        }
        /// <summary>
        /// 将需要的款号存到list中
        /// </summary>
        void AssembleStyleList()
        {
            MainList = new DbArray();
            AssiList = new DbArray();
            // When byallstyle is false, every order line is wrapped as a candidate; when it is
            // true, the configured MainStyleList object itself becomes MainList.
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
            // Same choice for AssiList, using byallassistyle and AssiStyleList.
            if (byallassistyle == false)
            {
                foreach (var item in OrderSubList)
                {
                    AssiList.Add(new DbObject(item));
                }
            }
            else
            {
                AssiList = AssiStyleList;
            }
            // Both lists are sorted by s_price in the direction given by Sales_order.
            MainList = Sort(MainList, "s_price", Sales_order);
            AssiList = Sort(AssiList, "s_price", Sales_order);
        }
        DbArray Sort(DbArray list, string field, int sort)
        {
            // A bubble sort over res. Swaps happen only on a strict comparison, so entries with
            // equal values keep their relative order.
            DbArray res = new DbArray(list);
            DbObject temp = new DbObject();
            //升序
            if (sort == 1)
            {
                for (int i = 0; i < res.Count() - 1; i++)
                {
                    for (int j = 0; j < res.Count() - 1 - i; j++)
                    {
                        // Ascending example: s_price values 30, 10, 20 become 10, 20, 30 after two
                        // outer passes.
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
                // The descending branch makes Count outer passes instead of Count - 1; in the
                // final pass the inner loop does not run, so the result is the same.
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
