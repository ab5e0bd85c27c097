/*
 * Applies an X-pieces-Y-discount promotion to the order rows in OrderSubList, along two separate
 * public paths. GetDiscountProduct picks the qualifying rows (the whole order, the rows matching
 * MainStyleList, or main and matching rows paired by position), derives one rate from their piece
 * count and writes discounted unit prices onto those rows. ExecSales instead sorts main and
 * matching lists by x_price and reduces them to a piece count, then gets the rate from
 * GetSalesDisc. It splits rows into main and matching portions, merges them by clothing_id and
 * writes discounted totals back onto OrderSubList. Each path leaves state in fields that its later
 * steps read, so the private steps only work in the order their public method calls them.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;

namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    /// 设计原理 销售条件区分为四种。可以如此理解
    /// 1.不设分组不设搭配
    /// 2.设分组不设搭配
    /// 3.设搭配不设分组
    /// 4.设搭配，且设分组
    /// 二四种情况是必须要对MainList和AssiList分别进行处理的
    /// 这种情况下，显示应该来源于MainStyleList，但是实际折扣计算的方式不同
    /// 分别传入plist和alist，所以说我对这两个list进行主次匹配，最后重新组合整个折扣列表
    /// </summary>
    public class SalesActivityXPieceYDiscountDomain : ISalesDomain
    {
        /// <summary>
        /// 促销方式
        /// </summary>
        int discountWays = 0;
        /// <summary>
        /// 成衣款式列表
        /// </summary>
        DbArray listm;
        /// <summary>
        /// 配饰款式列表
        /// </summary>
        DbArray lista;
        //--------------------------------------------------------
        //以下数据结构用于促销计算构成分析
        /// <summary>
        /// 主设列表
        /// </summary>
        DbArray MainList;
        /// <summary>
        /// 搭配列表
        /// </summary>
        DbArray AssiList;
        /// <summary>
        /// 标识使用的算法构成
        /// </summary>
        private int ExecRoute = 0;

        #region Properties
        public string salessub_id { get; private set; }
        public string order_id { get; private set; }
        /// <summary>
        /// Threshold piece count; the two style filters also require each single row's nums to
        /// reach it.
        /// </summary>
        public decimal piece { get; private set; }
        /// <summary>
        /// Rate used as a price multiplier, so 0.8 turns a price of 100 into 80; 1 means no
        /// discount.
        /// </summary>
        public decimal discount { get; private set; }
        /// <summary>
        /// Step size in pieces beyond piece; zero or less turns off the stepped reduction in both
        /// discount rules.
        /// </summary>
        public decimal Increasing_piece { get; private set; }
        public decimal Increasing_discount { get; private set; }
        /// <summary>
        /// Lowest rate the stepped reduction may reach.
        /// </summary>
        public decimal min_discount { get; private set; }
        /// <summary>
        /// When true, ExecSales counts a main list against a matching list (routes 2 and 3) instead
        /// of MainList alone.
        /// </summary>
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
        /// <summary>
        /// When true, the main side is the order rows matching MainStyleList (GetDiscountProduct)
        /// or MainStyleList itself (ExecSales); when false, the whole order is used.
        /// </summary>
        public bool byallstyle { get; private set; }
        public bool byallassistyle { get; private set; }
        public DbArray MainStyleList { get; private set; }
        public DbArray AssiStyleList { get; private set; }
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// Direction passed to Sort on x_price: 1 ascending, 2 descending, any other value keeps
        /// the given order.
        /// </summary>
        public int Sales_order { get; private set; }
        #endregion

        /// <summary>
        /// Stores each argument in the property of the same name with no checks; nothing is
        /// computed until GetDiscountProduct or ExecSales runs.
        /// </summary>
        public SalesActivityXPieceYDiscountDomain
        (
            string salessub_id, string order_id, decimal piece, decimal discount, decimal Increasing_piece, decimal Increasing_discount, decimal min_discount,
            bool combination, bool byallstyle, bool byallassistyle, bool bydateset, bool bytimeset, string programme_begdate, string programme_enddate, string activity_begdate,
            string activity_enddate, string activity_begtime, string activity_endtime, DbArray MainStyleList, DbArray AssiStyleList, DbArray OrderSubList, int sales_order
        )
        {
            this.salessub_id = salessub_id;
            this.order_id = order_id;
            this.piece = piece;
            this.discount = discount;
            this.Increasing_piece = Increasing_piece;
            this.Increasing_discount = Increasing_discount;
            this.min_discount = min_discount;
            this.combination = combination;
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
            this.AssiStyleList = AssiStyleList;
            this.OrderSubList = OrderSubList;
            this.Sales_order = sales_order;
        }

        /// <summary>
        /// 获取成衣款式列表
        /// </summary>
        /// <returns></returns>
        private DbArray GetOrderMainSalesList()
        {
            DbArray TmpArray = new DbArray();
            // Keeps order rows whose style_id and color_id match a MainStyleList entry and whose
            // own nums is at least piece, so a row below the threshold is left out even if the
            // order has enough pieces overall. A row is added once per matching entry, so repeated
            // entries list it more than once.
            foreach (DbObject row in OrderSubList)
            {
                foreach (DbObject r in MainStyleList)
                {
                    if (r.GetString("style_id") == row.GetString("style_id") && r.GetString("color_id") == row.GetString("color_id") && row.GetDecimal("nums") >= this.piece)
                    {
                        TmpArray.Add(row);
                    }
                }
            }
            return TmpArray;
        }

        /// <summary>
        /// 获取配饰款式列表
        /// </summary>
        /// <returns></returns>
        private DbArray GetOrderAssiSalesList()
        {
            DbArray TmpArray = new DbArray();
            // Same filter as GetOrderMainSalesList, checked against AssiStyleList.
            foreach (DbObject row in OrderSubList)
            {
                foreach (DbObject r in AssiStyleList)
                {
                    if (r.GetString("style_id") == row.GetString("style_id") && r.GetString("color_id") == row.GetString("color_id") && row.GetDecimal("nums") >= this.piece)
                    {
                        TmpArray.Add(row);
                    }
                }
            }
            return TmpArray;
        }

        /// <summary>
        /// 获取用于计算折扣的款式信息和折扣
        /// </summary>
        /// <returns></returns>
        private DbObject GetOrderSubSales()
        {
            DbObject data = new DbObject();
            decimal nums = 0;
            decimal mnums = 0;
            decimal anums = 0;
            // listm and lista are rebuilt on each call; GetDiscountProduct reads them, together
            // with discountWays, to choose the rows that get the rate.
            listm = GetOrderMainSalesList();
            lista = GetOrderAssiSalesList();

            // discountWays records which count was used: 1 for the whole order, 2 for main-style
            // rows only, 3 for main rows paired with matching rows.
            if (byallstyle)
            {
                foreach (DbObject temp in listm)
                {
                    mnums += temp.GetDecimal("nums");
                }

                discountWays = 2;

                if (combination && byallassistyle)
                {
                    foreach (DbObject temp in lista)
                    {
                        anums += temp.GetDecimal("nums");
                    }

                    discountWays = 3;
                }
            }
            else
            {
                // Without byallstyle, every order row counts, including rows that match no style
                // list and rows below piece.
                foreach (DbObject temp in OrderSubList)
                {
                    nums += temp.GetDecimal("nums");
                }

                discountWays = 1;
            }

            if (byallstyle)
            {
                nums = mnums;

                // With pairing, the count is the smaller side: 5 main pieces and 3 matching pieces
                // give nums 3.
                if (combination && byallassistyle)
                {
                    nums = mnums > anums ? anums : mnums;  // 配对数最小值
                }
            }

            decimal disc = 1;

            // With a step set, a count below piece gives 1, a count equal to piece gives discount,
            // and larger counts lose Increasing_discount per full step, floored at min_discount.
            // Example: piece 2, discount 0.9, step 2, Increasing_discount 0.1, min_discount 0.75,
            // nums 8: 0.9 - 3 × 0.1 = 0.6, raised to 0.75.
            if (Increasing_piece > 0)
            {
                if (nums == piece)
                {
                    disc = discount;
                }
                else if (nums > piece)
                {
                    // As in GetSalesDisc, the step count here is floored, so only full steps
                    // count. For example, piece 3, Increasing_piece 2 and nums 4 keep the base
                    // discount.
                    disc = discount - Math.Floor((nums - piece) / (Increasing_piece < 1 ? 1 : Increasing_piece)) * this.Increasing_discount;  // 叠加折 = 原始折 - (输入款式数量 - 搭配款式数量) / 递增件数 * 递增折扣;

                    disc = disc > min_discount ? disc : min_discount;  // 叠加折 大于 最低折?叠加折:最低折;
                }
                else
                {
                    disc = 1;
                }
            }
            else
            {
                // Without a step, only an exact match of nums and piece earns discount; any other
                // count, larger ones included, leaves the rate at 1.
                if (nums == piece)
                {
                    disc = discount;
                }
                else
                {
                    disc = 1;
                }
            }

            data.Add("discount", disc);
            data.Add("nums", nums);

            return data;
        }

        /// <summary>
        /// 计算打折
        /// <param name="disc">折扣</param>
        /// </summary>
        private DbArray CalcSales(DbArray list, decimal discount)
        {
            // When both byallstyle and byallassistyle are set, the rows come back with no fields
            // changed; every discountWays 3 list falls in this case.
            if (byallstyle && byallassistyle)
            {
                
            }
            else
            {
                // Prices stay per unit and are not multiplied by nums. Example: s_price 99.99 and
                // rate 0.85 leave s_price and spsums at 84.9915, cxsums 84.99 and yhsums 15.00.
                foreach (DbObject row in list)
                {
                    row.Set("discount", discount);
                    // s_price is replaced first, so spsums holds the discounted price, while
                    // cxsums and yhsums below are computed from the original price.
                    decimal price = row.GetDecimal("s_price");
                    row.Set("s_price", price * discount);
                    row.Set("spsums", row.GetDecimal("s_price"));
                    row.Set("cxsums", Math.Round(price * discount, 2));
                    row.Set("yhsums", price - Math.Round(price * discount, 2));
                }
            }
            
            return list;
        }

        /// <summary>
        /// 获取 打折商品
        /// </summary>
        /// <returns></returns>
        public override DbObject GetDiscountProduct()
        {
            DbObject data = new DbObject();
            DbArray list = new DbArray();

            // GetOrderSubSales has to run first, since it sets discountWays, listm and lista,
            // which the branch below reads.
            DbObject SubSales = GetOrderSubSales();

            // The rate is stored here as a string, while CalcSales receives it as a decimal.
            data.Add("discount", SubSales.GetString("discount"));

            DbArray MergeList = new DbArray();

            if (discountWays == 1)
            {
                list = OrderSubList;
            }
            else if (discountWays == 2)
            {
                list = listm;
            }
            else if (discountWays == 3)
            {
                // Pairs filtered main and matching rows by position and interleaves them; surplus
                // rows on the longer side are dropped. For example, 3 main rows and 2 matching
                // rows give main0, assi0, main1, assi1.
                for (int i = 0; i < (listm.Count() > lista.Count() ? lista.Count() : listm.Count()); i++)
                {
                    list.Add(listm[i]);
                    list.Add(lista[i]);
                }
            }

            data.Add("list", CalcSales(list, SubSales.GetDecimal("discount")));
            data.Add("salessub_id", this.salessub_id);
            data.Add("order_id", this.order_id);
            data.Add("id", this.salessub_id);

            return data;
        }

        /// <summary>
        /// 计算折扣
        /// <returns>折扣计算后的Array</returns>
        /// </summary>

        public override DbObject ExecSales()
        {
            DbObject data = new DbObject();

            // AssembleStyleList must come first: GetSalesGear reads MainList and AssiList and sets
            // ExecRoute, which GetSalesExecStyleList branches on.
            AssembleStyleList();

            int frequency = GetSalesGear();

            // A zero piece count ends the run with null before any row is changed; a nonzero count
            // below piece continues with a rate of 1.
            if (frequency.Equals(0))  //no condition get then 
                return null;

            decimal disc = GetSalesDisc(frequency);

            DbObject ExecData = GetSalesExecStyleList(frequency);

            DbArray ExecMainList = ExecSalesDisc(ExecData, disc); // 最终需要参加折扣的款式

            // Totals are taken from the merged exec rows before RecombinationOrderSubList rewrites
            // prices on the order rows.
            DbObject tmpdata = TackleOrdersubList(disc, ref ExecMainList);

            RecombinationOrderSubList(disc, ExecMainList);//适用折扣的订货单键值对被控件重组，目前方法为覆盖相关健值内容，也可以产生新的列表

            data.Add("order_id", order_id);
            data.Add("salessub_id", salessub_id);
            // cxsums and yhsums come from the exec rows, while list carries the whole order with
            // its rewritten prices; givenums, ticket_id and centum are fixed at 0.
            data.Add("cxsums", tmpdata.GetString("cxsums"));
            data.Add("givenums", 0);
            data.Add("yhsums", tmpdata.GetString("yhsums"));
            data.Add("ticket_id", 0);
            data.Add("centum", 0);
            data.Add("exlist", ExecMainList);
            data.Add("list", OrderSubList);

            return data;
        }

        /// <summary>
        /// 设置整理数据
        /// </summary>
        private void AssembleStyleList()
        {
            MainList = new DbArray();
            AssiList = new DbArray();

            // Without byallstyle, MainList holds a new DbObject built from each order row; with
            // it, MainList is assigned MainStyleList.
            if (byallstyle == false)
            {
                foreach (DbObject row in OrderSubList)
                {
                    MainList.Add(new DbObject(row));
                }
            }
            else
            {
                MainList = MainStyleList;
            }

            if (byallassistyle == false)
            {
                foreach (DbObject row in OrderSubList)
                {
                    AssiList.Add(new DbObject(row));
                }
            }
            else
            {
                AssiList = AssiStyleList;
            }


            // The order set here decides which rows GetSalesExecStyleList takes first when the
            // count runs out, for example the lowest x_price first when Sales_order is 1.
            MainList = Sort(MainList, "x_price", Sales_order);
            AssiList = Sort(AssiList, "x_price", Sales_order);
        }

        /// <summary>
        /// 获取折扣计算中使用的档位
        /// </summary>
        /// <returns>折扣档位</returns>
        private int GetSalesGear()
        {
            int frequency = 0;
            if (combination == false)
            {
                // Route 1, without pairing: the count is every piece in MainList.
                foreach (DbObject row in MainList)
                {
                    frequency += row.GetInt32("nums");
                }

                ExecRoute = 1;
            }
            else
            {
                //传统的做法，主设和搭配是同一个列表
                if (JsonHelper.ModelTofastJSON(MainList) == JsonHelper.ModelTofastJSON(AssiList))
                {
                    // The two lists are compared by their serialized content, so distinct arrays
                    // with equal rows in equal order take this route; the shared pieces are
                    // counted once and then halved.
                    foreach (DbObject row in MainList)
                    {
                        frequency += row.GetInt32("nums");
                    }

                    // frequency / 2 is integer division done before Convert and Floor, so an odd
                    // total drops its remainder: 7 pieces give 3.
                    frequency = (int)Math.Floor(Convert.ToDecimal(frequency / 2)); // 档位 = 订单总数量 / 2，向下取整

                    ExecRoute = 2;
                }
                else
                {
                    // Route 3: the lists differ, so the count is the smaller total, for example 6
                    // main and 4 matching pieces give 4.
                    int mFrequency = 0;
                    int aFrequency = 0;

                    foreach (DbObject row in MainList)
                    {
                        mFrequency += row.GetInt32("nums");
                    }

                    foreach (DbObject row in AssiList)
                    {
                        aFrequency += row.GetInt32("nums");
                    }

                    frequency = (mFrequency > aFrequency ? aFrequency : mFrequency);//搭配数量为主设和辅设中最小的一个

                    ExecRoute = 3;
                }
            }

            return frequency;
        }

        /// <summary>
        /// 获取实际折扣
        /// <param name="frequency">参与数量</param>
        /// </summary>
        public decimal GetSalesDisc(int frequency)
        {
            decimal disc = 1;

            // Checked in order: exactly piece gives discount; with a step, at least one full step
            // beyond piece subtracts Increasing_discount per full step; any other count above
            // piece gives discount; below piece leaves 1.
            if (frequency == piece)
            {
                disc = discount;
            }
            else if (Increasing_piece > 0 && frequency >= piece + Increasing_piece)
            {
                // Example with piece 2, discount 0.9, step 2, Increasing_discount 0.1: frequency 3
                // gives 0.9, 4 gives 0.8, 7 gives 0.9 - 2 × 0.1 = 0.7.
                disc = discount - Math.Floor((frequency - piece) / Increasing_piece) * Increasing_discount;
            }
            else if (frequency > piece)
            {
                disc = discount;
            }

            // The floor comes before the cap, so the result never exceeds 1, and is at least
            // min_discount unless min_discount is above 1.
            disc = disc < min_discount ? min_discount : disc;
            disc = disc > 1 ? 1 : disc;

            return disc;
        }

        /// <summary>
        /// 计算参加折扣的子单
        /// </summary>
        /// <param name="frequency">参与数量</param>
        /// <returns></returns>
        private DbObject GetSalesExecStyleList(int frequency)
        {
            DbObject data = new DbObject();
            DbArray ExecListMain = new DbArray();
            DbArray ExecListAssi = new DbArray();
            DbObject temp;

            // Route 1: frequency equals the sum of MainList nums, so with non-negative nums no row
            // is cut short; the result holds MainList itself, with its rows set in place, and an
            // empty matching list.
            if (ExecRoute == 1)
            {
                foreach (DbObject row in MainList)
                {
                    if (frequency > 0)
                    {
                        temp = new DbObject(row);
                        row.Set("nums", frequency >= row.GetInt32("nums") ? row.GetInt32("nums") : frequency);
                        ExecListMain.Add(row);
                        frequency -= row.GetInt32("nums");
                    }
                }

                data.Add("ExecMainList", MainList);
                data.Add("ExecAssiList", new DbArray());
            }
            else if (ExecRoute == 2)
            {
                // Route 2 splits the one shared list into main and matching sides: single-piece
                // rows alternate between the sides, starting with main.
                foreach (DbObject row in MainList)
                {
                    if (row.GetInt32("nums") == 1 && frequency > 0)//1件折的情况
                    {
                        if (ExecListMain.Count() == ExecListAssi.Count())
                        {
                            ExecListMain.Add(row);
                        }
                        else
                        {
                            ExecListAssi.Add(row);
                        }
                        frequency--;
                    }
                    else if (frequency > 0)//1件以上则做拆件分配
                    {
                        temp = new DbObject(row);

                        // Example: nums 5 gives lowerHalf 2 and upperHalf 3; when both sides hold
                        // the same number of entries, main gets 3 and matching 2, otherwise main
                        // gets 2 and matching 3.
                        decimal lowerHalf = Math.Floor(row.GetDecimal("nums") / 2);
                        decimal upperHalf = Math.Ceiling(row.GetDecimal("nums") / 2);

                        if (ExecListMain.Count() == ExecListAssi.Count())
                        {
                            if (lowerHalf == upperHalf)  // 中和当前：主设数 <= 搭配数
                            {
                                // For an even nums the same temp object goes into both lists with
                                // half the pieces; ExecSalesDisc finds it by clothing_id and adds
                                // its nums to itself, so nums 4 goes in as 2 and ends at 4.
                                temp.Set("nums", upperHalf);

                                ExecListMain.Add(temp);
                                ExecListAssi.Add(temp);
                            }
                            else if (lowerHalf < upperHalf)   // 小于当前：接着按6：4
                            {
                                temp.Set("nums", upperHalf);
                                ExecListMain.Add(temp);
                                temp = new DbObject(temp);
                                temp.Set("nums", lowerHalf);
                                ExecListAssi.Add(temp);
                            }
                        }
                        else
                        {
                            temp.Set("nums", lowerHalf);
                            ExecListMain.Add(temp);
                            temp = new DbObject(temp);
                            temp.Set("nums", upperHalf);
                            ExecListAssi.Add(temp);
                        }

                        // frequency counts pairs in this route, so a multi-piece row uses only as
                        // many as it can form: 5 pieces use 2.
                        frequency -= Convert.ToInt32(lowerHalf);// 小数减扣
                    }
                }

                data.Add("ExecMainList", ExecListMain);
                data.Add("ExecAssiList", ExecListAssi);
            }
            else if (ExecRoute == 3)
            {
                // Route 3 fills only the main side: copies of rows are taken in sorted order until
                // frequency pieces are reached, the last one trimmed. Example: MainList nums 3, 2,
                // 4 with frequency 4 gives copies with nums 3 and 1.
                int TFrequency = 0;
                int AFrequency = 0;

                foreach (DbObject row in MainList)
                {
                    if (frequency > TFrequency)
                    {
                        temp = new DbObject(row);
                        temp.Set("nums", frequency >= (TFrequency + row.GetInt32("nums")) ? row.GetInt32("nums") : frequency - TFrequency);
                        ExecListMain.Add(temp);
                    }

                    TFrequency += row.GetInt32("nums");
                }

                data.Add("ExecMainList", ExecListMain);
                data.Add("ExecAssiList", ExecListAssi);
            }

            return data;
        }

        /// <summary>
        /// 计算折扣方法
        /// <param name="data">已经拆件的order_sub字典列表</param>
        /// <param name="disc">需要计算的折扣力度</param>
        /// </summary>
        public DbArray ExecSalesDisc(DbObject data, decimal disc)
        {
            DbObject TmpData = new DbObject();
            DbArray MainTable = data.GetArray("ExecMainList");
            DbArray AssiTable = data.GetArray("ExecAssiList");

            // A matching row whose clothing_id is absent from the main table is appended;
            // otherwise its nums is added to every main row with that id. Example: main A×2 with
            // matching A×1 and B×1 gives A×3 and B×1. The table returned is the one held in data,
            // which for route 1 is MainList.
            foreach (DbObject aitem in AssiTable)
            {
                if (MainTable.Where(r => r.GetString("clothing_id") == aitem.GetString("clothing_id")).Count() < 1) //找不到这条记录，做merge动作
                {
                    MainTable.Add(aitem);
                }
                else //找到了，加上去就行了
                {
                    foreach (DbObject mitem in MainTable)
                    {
                        if (mitem.GetString("clothing_id") == aitem.GetString("clothing_id"))
                        {
                            mitem.Set("nums", (mitem.GetInt32("nums") + aitem.GetInt32("nums")));
                        }
                    }
                }
            }

            return MainTable;
        }

        /// <summary>
        /// 处理订单子单
        /// <param name="frequency">折扣后商品列表</param>
        /// </summary>
        private DbObject TackleOrdersubList(decimal disc, ref DbArray ExecSalesList)
        {
            DbObject data = new DbObject();
            decimal old_spsums = 0;
            decimal new_spsums = 0;

            // Example: s_price 100, nums 2, rate 0.8 give spsums and exc_sums 160 and exc_price
            // 80, and add 160 to cxsums and 40 to yhsums.
            foreach (DbObject row in ExecSalesList)
            {
                old_spsums += row.GetDecimal("s_price") * row.GetDecimal("nums");
                new_spsums += row.GetDecimal("s_price") * row.GetInt32("nums") * disc;

                row.Set("spsums", row.GetDecimal("s_price") * row.GetInt32("nums") * disc);
                row.Set("exc_ratio", disc);
                row.Set("exc_price", row.GetDecimal("s_price") * disc);
                row.Set("exc_sums", row.GetDecimal("s_price") * row.GetInt32("nums") * disc);
            }

            data.Set("cxsums", new_spsums);
            data.Set("yhsums", old_spsums - new_spsums);

            return data;
        }

        /// <summary>
        /// 分解重组
        /// </summary>
        /// <param name="disc"></param>
        /// <param name="ExecSalesList"></param>
        private DbArray RecombinationOrderSubList(decimal disc, DbArray ExecSalesList)
        {
            foreach (DbObject OrderRow in OrderSubList)
            {
                foreach (DbObject ExecRow in ExecSalesList)
                {
                    // The order row is repriced from its own sums and s_price whichever way the
                    // nums compare, so all its pieces take the rate, not only the exec count.
                    // exc_price is written before s_price, so both hold the same discounted unit
                    // price; a second exec row with that clothing_id applies the rate again to the
                    // reduced s_price.
                    if (OrderRow.GetString("clothing_id") == ExecRow.GetString("clothing_id"))
                    {
                        if (OrderRow.GetInt32("nums") >= ExecRow.GetInt32("nums"))
                        {
                            OrderRow.Set("exc_ratio", disc);
                            OrderRow.Set("exc_sums", OrderRow.GetDecimal("sums") * disc);
                            OrderRow.Set("exc_price", OrderRow.GetDecimal("s_price") * disc);
                            OrderRow.Set("s_price", OrderRow.GetDecimal("s_price") * disc);
                        }
                        else
                        {
                            OrderRow.Set("exc_ratio", disc);
                            OrderRow.Set("exc_sums", OrderRow.GetDecimal("sums") * disc);
                            OrderRow.Set("exc_price", OrderRow.GetDecimal("s_price") * disc);
                            OrderRow.Set("s_price", OrderRow.GetDecimal("s_price") * disc);
                        }
                    }
                }
            }

            // ExecSales ignores this return value and reads OrderSubList directly.
            return OrderSubList;
        }

        /// <summary>
        /// 分组排序
        /// </summary>
        /// <param name="list"></param>
        /// <param name="field"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        private DbArray Sort(DbArray list, string field, int sort)
        {
            DbArray data = new DbArray(list);
            DbObject temp = new DbObject();

            // Bubble sort on field; neighbours with equal values are never swapped, so ties keep
            // their given order.
            if (sort == 1)
            {
                for (int i = 0; i < data.Count() - 1; i++)
                {
                    for (int j = 0; j < data.Count() - 1 - i; j++)
                    {
                        if (data[j].GetDecimal(field) > data[j + 1].GetDecimal(field))
                        {
                            temp = data[j + 1];
                            data[j + 1] = data[j];
                            data[j] = temp;
                        }
                    }
                }
            }
            else if (sort == 2)
            {
                for (int i = 0; i < data.Count(); i++)
                {
                    for (int j = 0; j < data.Count() - 1 - i; j++)
                    {
                        if (data[j].GetDecimal(field) < data[j + 1].GetDecimal(field))
                        {
                            temp = data[j + 1];
                            data[j + 1] = data[j];
                            data[j] = temp;
                        }
                    }
                }
            }

            return data;
        }
    }
}
