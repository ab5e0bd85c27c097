/*
 * Applies one flat discount rate through two separate paths, and both change the DbObjects they
 * receive in place. GetDiscountProduct discounts either every order line or, when byallstyle is
 * set, only lines whose style_id and color_id match a MainStyleList entry. It keeps the unrounded
 * discounted unit price and a two-decimal rounded copy. ExecSales works differently: it takes
 * MainList entries whose clothing_id appears in the order and truncates each discounted unit price
 * down to whole cents. It then totals the charged amount and the reduction, and writes the
 * discounted prices back onto matching order lines.
 */
using Cloud.Public.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cloud.Public.Domain.productsales
{
    public class SalesActivityAllDiscountDomain:ISalesDomain
    {
        /// <summary>
        /// 暂存指定款号列表
        /// </summary>
        private DbArray listm;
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
        /// <summary>
        /// 活动ID
        /// </summary>
        public string salessub_id { get; private set; }
        /// <summary>
        /// 销售单号
        /// </summary>
        public string order_id { get; private set; }
        /// <summary>
        /// 优惠折扣
        /// </summary>
        public decimal discount { get; private set; }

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

        public DbArray MainStyleList { get; private set; }

        public DbArray OrderSubList { get; private set; }

        public int Sales_order { get; private set; }

        /// <summary>
        /// Date and time values are kept as strings and are not parsed or checked here.
        /// </summary>
        public SalesActivityAllDiscountDomain(string salessub_id,string order_id,
                     decimal discount, bool byallstyle, bool byallassistyle, bool bydateset, bool bytimeset,
                     string programme_begdate, string programme_enddate, string activity_begdate, string activity_enddate, string activity_begtime,
                     string activity_endtime, DbArray MainStyleList, DbArray OrderSubList,int sales_order)
        {
            this.salessub_id = salessub_id;
            this.order_id = order_id;
            this.discount = discount;
            this.byallstyle = byallstyle;
            this.bydateset = bydateset;
            this.bytimeset = bytimeset;
            this.programme_begdate = programme_begdate;
            this.programme_enddate = programme_enddate;
            this.activity_begdate = activity_begdate;
            this.activity_enddate = activity_enddate;
            this.activity_begtime = activity_begtime;
            this.activity_endtime = activity_endtime;
            this.MainStyleList = MainStyleList;
            this.OrderSubList = OrderSubList;
            Sales_order = sales_order;
        }

        private DbArray GetOrderMainSalesList()
        {
            DbArray list = new DbArray();
            foreach (DbObject orderSub in OrderSubList)
            {
                // A line qualifies when any MainStyleList entry has both the same style_id and the
                // same color_id. No other field is compared, and the order line object itself is
                // added.
                if (MainStyleList.Where(r => (r.GetString("style_id") == orderSub.GetString("style_id")) && (r.GetString("color_id") == orderSub.GetString("color_id"))).Count() > 0)
                {
                    list.Add(orderSub);
                }
            }
            return list;
        }

        private DbObject GetOrderSubSales()
        {
            DbArray list = new DbArray();
            DbObject discountdb = new DbObject();
            // With byallstyle set, only matching lines are discounted. Otherwise the whole
            // OrderSubList is, and CalcSales then changes the original order lines.
            if (byallstyle)
            {
                list = GetOrderMainSalesList();
            }else
            {
                list = OrderSubList;
            }
            discountdb.Add("list", CalcSales(list));
            discountdb.Add("discount", discount);
            discountdb.Add("id", salessub_id);
            return discountdb;
        }

        private DbArray CalcSales(DbArray list)
        {
            foreach(DbObject dbo in list)
            {
                dbo.Set("discount", discount);
                // spsums keeps the unit price before discount, then s_price is overwritten with
                // the unrounded discounted price. cxsums is that price rounded to two places with
                // Math.Round's default banker's rounding, and yhsums is the unit reduction. For
                // example, 99.99 at 0.85 gives s_price 84.9915, cxsums 84.99 and yhsums 15.00. All
                // values are per unit and nums is not used.
                dbo.Set("spsums", dbo.GetDecimal("s_price"));
                dbo.Set("s_price", dbo.GetDecimal("s_price")*discount);
                dbo.Set("cxsums",Math.Round(dbo.GetDecimal("spsums") * discount,2));
                dbo.Set("yhsums", dbo.GetDecimal("spsums")- Math.Round(dbo.GetDecimal("spsums") * discount,2));
            }
            return list;
        }

        /// <summary>
        /// Uses the CalcSales path, not ExecSales. The two paths apply the rate to different lists
        /// and with different rounding.
        /// </summary>
        public override DbObject GetDiscountProduct()
        {
            return GetOrderSubSales();
        }


        #region ******执行方法区：ExecSales******
        public override DbObject ExecSales()
        {
            DbObject dbret = new DbObject();
            // Fills and sorts MainList, which GetSalesExecStyleList then filters against the
            // order.
            AssembleStyleList();

            DbArray execlist = GetSalesExecStyleList();

            //尝试除存一个折后金额
            DbArray resexeclist = ExecSalesDisc(execlist);
            // Totals are taken from the exec entries before RecombinationOrderSubList writes
            // exc_price into the order lines' s_price.
            DbObject diffsums = TackleOrdersubList(resexeclist);
            // The return value is not needed, because the method changes the OrderSubList entries
            // in place.
            RecombinationOrderSubList(resexeclist);

            dbret.Add("order_id", order_id);
            dbret.Add("salessub_id", salessub_id);
            // cxsums is the discounted total and yhsums the reduction, both summed over exec
            // entries only.
            dbret.Add("cxsums", diffsums.GetString("cxsums"));
            dbret.Add("givenums", 0);
            dbret.Add("yhsums", diffsums.GetString("yhsums"));
            dbret.Add("ticket_id", 0);
            dbret.Add("centum", 0);
            dbret.Add("exlist", resexeclist);
            dbret.Add("list", OrderSubList);
            return dbret;
        }

        /// <summary>
        /// 排序后的list
        /// </summary>
        /// <returns></returns>
        private void AssembleStyleList()
        {

            MainList = new DbArray();
            AssiList = new DbArray();
            // When byallstyle is false, MainList holds a new DbObject per order line. When it is
            // true, it is MainStyleList itself, so later steps change MainStyleList entries.
            if (!byallstyle)
            {
                foreach (DbObject dbo in OrderSubList)
                {
                    MainList.Add(new DbObject(dbo));
                }
            }
            else
            {
                MainList = MainStyleList;
            }

            // Sorted by x_price according to Sales_order: 1 ascending, 2 descending, any other
            // value keeps the input order.
            MainList=Sort(MainList, "x_price", Sales_order);

        }

        /// <summary>
        /// 获取使用执行优惠的款号
        /// </summary>
        /// <returns></returns>
        private DbArray GetSalesExecStyleList()
        {
            DbArray list = new DbArray();
            HashSet<string> addedIds = new HashSet<string>();
            foreach(DbObject item in OrderSubList)
            {
                // HashSet.Add returns false for a clothing_id already seen, and && then skips the
                // MainList lookup. So each clothing_id is handled once, even when the order lists
                // it on several lines. The id is recorded even when MainList has no match.
                if (addedIds.Add(item.GetString("clothing_id")) && MainList.Where(r=>r.GetString("clothing_id") == item.GetString("clothing_id")).Count()>0)
                {
                    // All MainList entries with that clothing_id are added. Groups follow the
                    // order in which ids first appear in OrderSubList, and MainList's sorted order
                    // is kept within each group.
                    list.AddRange(MainList.Where(r => r.GetString("clothing_id") == item.GetString("clothing_id")));
                }
            }
            return list;
        }

        private DbArray ExecSalesDisc(DbArray data)
        {
            // s_price is left unchanged here. spsums is the line value, s_price times nums.
            // exc_price truncates to cents with Math.Floor rather than rounding: 99.99 at 0.85 is
            // 84.9915, which becomes 84.99, and exc_sums for 3 pieces is 254.97.
            foreach(DbObject item in data)
            {
                //计算出该款的[商品小计 = 单价 * 数量]
                item.Set("spsums", item.GetDecimal("s_price")*item.GetInt32("nums"));

                //设置可执行优惠率
                item.Set("exc_ratio", discount);
                //计算商品执行优惠后的单价[[s.x_prict * p.discount] * 100)/100] 含小数后两位
                item.Set("exc_price", Math.Floor(item.GetDecimal("s_price") * discount * 100) / 100);
                //计算商品执行优惠后的小计［（exc_price * 100）／100 * nums]
                item.Set("exc_sums", Math.Floor(item.GetDecimal("s_price") * discount * 100) / 100*item.GetInt32("nums"));
            }
            // Returns the same array it was given, with each entry updated.
            return data;
        }

        private DbObject TackleOrdersubList(DbArray data)
        {
            DbObject diffsums = new DbObject();
            decimal spsums = 0;
            decimal exspsums = 0;
            foreach (DbObject item in data)
            {
                // One entry at 99.99 × 3 with exc_price 84.99 gives spsums 299.97 and exspsums
                // 254.97, so cxsums is 254.97 and yhsums 45.00. nums is read as a decimal here,
                // but as an Int32 in ExecSalesDisc.
                spsums += item.GetDecimal("s_price") * item.GetDecimal("nums");
                exspsums += item.GetDecimal("exc_price") * item.GetDecimal("nums");
            }
            diffsums.Set("cxsums", exspsums);
            diffsums.Set("yhsums", spsums - exspsums);
            return diffsums;
        }

        private DbArray RecombinationOrderSubList(DbArray ExecSalesList)
        {
            foreach(DbObject item in OrderSubList)
            {
                foreach(DbObject exchangeitem in ExecSalesList)
                {
                    // Each order line is compared with each exec entry by clothing_id. If several
                    // exec entries share an id, the last one's values remain. Unmatched order
                    // lines are left untouched.
                    if (item.GetString("clothing_id") == exchangeitem.GetString("clothing_id"))
                    {
                        // s_price becomes the discounted unit price, so after this step s_price on
                        // the order holds the charged price, not the original.
                        item.Set("s_price", exchangeitem.GetDecimal("exc_price"));
                        item.Set("exc_ratio", exchangeitem.GetDecimal("exc_ratio"));
                        item.Set("exc_sums", exchangeitem.GetDecimal("exc_sums"));
                        item.Set("exc_price", exchangeitem.GetDecimal("exc_price"));
                    }
                }
            }
            return OrderSubList;
        }

        /// <summary>
        /// 用冒泡算法对数组指定字段进行排序
        /// </summary> 
        /// <param name="list">待排序的数组</param>
        /// <param name="field">排序字段名</param>
        /// <param name="sort">1:升序，2:降序，否则不排序</param>
        /// <returns>list集合对象</returns> 
        private DbArray Sort(DbArray list, string field, int sort)
        {
            // Swaps happen in str, which is built from list. Callers use the returned array.
            DbArray str = new DbArray(list);
            DbObject temp = new DbObject();//设置一个中间量放在循环外是为了避免反复分配、释放内存，节约内存和时间

            // Bubble sort with strict comparisons, so equal values never swap and keep their input
            // order. Ascending on 30, 10, 20, the first pass gives 10, 30, 20 and then 10, 20, 30;
            // the second pass makes no swap.
            if (sort == 1)
            {
                //升序
                //用for循环进行控制比较的趟数，一次比较后出现一个最大数在后面，所以比较的趟数为数组长度-1
                for (int i = 0; i < str.Count() - 1; i++)
                {
                    //用for循环控制每一趟比较中对应的值做比较
                    for (int j = 0; j < str.Count() - 1 - i; j++)
                    {
                        if (str[j].GetDecimal(field) > str[j + 1].GetDecimal(field))    //如果后一位的值小于前面一位的值则交换
                        {
                            temp = str[j + 1];
                            str[j + 1] = str[j];
                            str[j] = temp;        //完成交换
                        }
                    }
                }
            }
            else if (sort == 2)
            {
                //降序
                for (int i = 0; i < str.Count(); i++)
                {
                    for (int j = 0; j < str.Count() - 1 - i; j++)
                    {
                        // Swaps when the next value is larger. For 10, 30, 20, the first pass
                        // gives 30, 10, 20 and then 30, 20, 10.
                        if (str[j].GetDecimal(field) < str[j + 1].GetDecimal(field))    //如果后一位的值大于前面一位的值则交换
                        {
                            temp = str[j + 1];
                            str[j + 1] = str[j];
                            str[j] = temp;
                        }
                    }
                }
            }
            // Any sort value other than 1 or 2 returns str in its input order.
            return str;
        }
        #endregion
    }
}
