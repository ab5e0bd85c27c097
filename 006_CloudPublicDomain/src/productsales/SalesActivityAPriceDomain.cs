/*
 * Prices a bundle promotion over an order's line rows, which are DbObject records in DbArray lists
 * read and written by string key. GetDiscountProduct moves the rows that match the main and
 * assistant style lists out of OrderSubList and reprices the chosen rows to the flat price aprice.
 * ExecSales runs a fixed chain: build sorted main and assistant lists, count bundles and tiers,
 * turn tiers into a discounted total and a piece count, share that total over the covered rows,
 * then write prices back onto OrderSubList and total them. Both paths rewrite the caller's lists
 * and rows in place, so calling GetDiscountProduct first shrinks what ExecSales sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud.Public.Entity;
using Cloud.Public;
namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    /// 组合折扣活动
    /// </summary>
    public class SalesActivityAPriceDomain : ISalesDomain
    {
        /// <summary>
        /// Which set of rows GetDiscountProduct reprices, chosen by GetOrderSubSales: 1 for the
        /// rows left in OrderSubList, 2 for all main-style rows, 3 for main and assistant rows
        /// paired by position.
        /// </summary>
        private int discountWays;
        /// <summary>
        /// listm and lista hold the order rows that GetOrderSubSales matched to MainStyleList and
        /// AssiStyleList; these rows have already been removed from OrderSubList.
        /// </summary>
        private DbArray listm;
        private DbArray lista;
        /// <summary>
        /// Main and assistant candidate lists built by AssembleStyleList and ordered by s_price;
        /// every later ExecSales step walks them in that order, so the leading rows are counted and
        /// discounted first.
        /// </summary>
        private DbArray MainList;
        private DbArray AssiList;
        /// <summary>
        /// Branch chosen in GetSalesGear and read by the later steps: 1 when combination is off, 2
        /// when MainList and AssiList serialize identically, 3 when they differ.
        /// </summary>
        private int ExecRoute;
        /// <summary>
        /// Original-price total of the pieces covered by the matched tier, built by
        /// GetSalesOriginalPrice and used as the denominator when the discounted total is shared
        /// out across rows; it is only ever added to, starting from 0 on a new instance.
        /// </summary>
        private decimal Ysums;

        /// <summary>
        /// 活动id
        /// </summary>
        public string salessub_id { get; private set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public string order_id { get; private set; }
        /// <summary>
        /// 档期数量
        /// </summary>
        public decimal piece { get; private set; }
        /// <summary>
        /// 订单折后总价
        /// </summary>
        public decimal aprice { get; private set; }
        /// <summary>
        /// 新增数量
        /// </summary>
        public decimal Increasing_piece { get; private set; }
        /// <summary>
        /// 新增折扣
        /// </summary>
        public decimal Increasing_pirce { get; private set; }
        /// <summary>
        /// 是否必须满足组合条件
        /// </summary>
        public bool combination { get; private set; }

        /// <summary>
        /// 是否限制日期 
        /// </summary>
        public  bool bydateset{ get; private set; }
        /// <summary>
        /// 是否限制时间
        /// </summary>
        public  bool bytimeset { get; private set; }
        /// <summary>
        /// 活动方案开始日期
        /// </summary>
        public  string programme_begdate { get; private set; }
        /// <summary>
        /// 活动方案结束日期
        /// </summary>
        public  string programme_enddate { get; private set; }
        /// <summary>
        /// 活动限制开始日期
        /// </summary>
        public  string activity_begdate { get; private set; }
        /// <summary>
        /// 活动限制结束日期
        /// </summary>
        public  string activity_enddate { get; private set; }
        /// <summary>
        /// 活动限制开始时间
        /// </summary>
        public  string activity_begtime { get; private set; }
        /// <summary>
        /// 活动限制结束时间
        /// </summary>
        public  string activity_endtime { get; private set; }

        /// <summary>
        /// 是否全会员参与
        /// </summary>
        public bool byallvipuser { get; private set; }
        /// <summary>
        /// 是否全款式参与
        /// </summary>
        public bool byallstyle { get; private set; }
        /// <summary>
        /// 是否全辅款参与
        /// </summary>
        public bool byallassistyle { get; private set; }
        /// <summary>
        /// 订单对应活动款式列表
        /// </summary>
        public DbArray MainStyleList { get; private set; }
        /// <summary>
        /// 订单对应活动辅款列表
        /// </summary>
        public DbArray AssiStyleList { get; private set; }
        /// <summary>
        /// 订单子表数据
        /// </summary>
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// 活动数量
        /// </summary>
        public int Sales_order { get; private set; }

        /// <summary>
        /// 活动实体
        /// </summary>
        public SalesActivityAPriceDomain(string salessub_id, string order_id, decimal piece, decimal aprice, decimal Increasing_piece, decimal Increasing_pirce, bool combination, bool byallstyle, bool byallassistyle, bool bydateset, bool bytimeset, string programme_begdate, string programme_enddate, string activity_begdate, string activity_enddate, string activity_begtime, string activity_endtime, DbArray MainStyleList, DbArray AssiStyleList, DbArray OrderSubList, int sales_order)
        {
            // The DbArrays are stored as passed, so the removals and field rewrites made later by
            // GetDiscountProduct and ExecSales land in the caller's own lists and rows.
            this.salessub_id = salessub_id;
            this.order_id = order_id;
            this.piece = piece;
            this.aprice = aprice;
            this.Increasing_piece = Increasing_piece;
            this.Increasing_pirce = Increasing_pirce;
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
        #region 返回参与活动的订单
        /// <summary>
        /// 返回参与活动的订单
        /// </summary>
        /// <returns></returns>
        private DbArray GetOrderMainSalesList()
        {
            DbArray list = new DbArray();
            // Walks a ToList snapshot so Remove can take rows out of OrderSubList without altering
            // the sequence being enumerated; a row moves to the result when any MainStyleList
            // entry has the same style_id and color_id, and rows with no match stay behind.
            foreach (DbObject orderSub in OrderSubList.ToList())
            {
                if ((from r in this.MainStyleList where (r.GetString("style_id") == orderSub.GetString("style_id") && r.GetString("color_id") == orderSub.GetString("color_id")) select r).Count() > 0)
                {
                    list.Add(orderSub);
                    OrderSubList.Remove(orderSub);
                }
            }
            return list;
        }
        /// <summary>
        /// Same move as GetOrderMainSalesList but against AssiStyleList; it runs second in
        /// GetOrderSubSales, so a row matching both style lists has already gone to the main side
        /// and cannot land here as well.
        /// </summary>
        private DbArray GetOrderAssiSalesList()
        {
            DbArray list = new DbArray();
            foreach (DbObject orderSub in OrderSubList.ToList())
            {
                if ((from r in this.AssiStyleList where (r.GetString("style_id") == orderSub.GetString("style_id") && r.GetString("color_id") == orderSub.GetString("color_id")) select r).Count() > 0)
                {
                    list.Add(orderSub);
                    OrderSubList.Remove(orderSub);
                }
            }
            return list;
        }

        /// <summary>
        /// 返回参与活动的订单
        /// </summary>
        /// <returns></returns>
        private DbObject GetOrderSubSales()
        {
            // Picks discountWays and returns the qualifying quantity under "nums". Example:
            // byallstyle with combination and byallassistyle, main rows totalling 5 pieces and
            // assistant rows totalling 3, give way 3 and nums 3, the smaller side, since each
            // bundle needs one of each. Without byallstyle the count comes from what stays in
            // OrderSubList, with way 1.
            DbObject dbo = new DbObject();
            decimal nums = 0;
            decimal mainsnums = 0;
            decimal assisnums = 0;
            // These two calls consume OrderSubList, so after them it holds only the
            // non-promotional lines. GetDiscountProduct works on that remainder for specified styles.
            listm = GetOrderMainSalesList();
            lista = GetOrderAssiSalesList();
            /*全款式*/
            if (byallstyle)
            {
                foreach (DbObject nitem in listm)
                    mainsnums += nitem.GetDecimal("nums");
                discountWays = 2;
                /*款式必须组合*/
                if (combination && byallassistyle)
                {
                    foreach (DbObject nitem in lista)
                        assisnums += nitem.GetDecimal("nums");
                    discountWays = 3;
                }
            }
            /*指定款式*/
            else
            {
                foreach (DbObject nitem in OrderSubList)
                    nums += nitem.GetDecimal("nums");
                discountWays = 1;
            }
            /*如果全款式*/
            if (byallstyle)
            {
                nums = mainsnums;
                /*款式必须组合*/
                if (combination && byallassistyle)
                    nums = mainsnums > assisnums ? assisnums : mainsnums;
            }
            dbo.Add("nums", nums);
            return dbo;
        }

        /// <summary>
        /// 组合活动执行结果
        /// </summary>
        /// <returns></returns>
        public override DbObject GetDiscountProduct()
        {
            /*执行组合*/
            DbObject tmpSales = new DbObject();
            DbArray lists = new DbArray();
            // The branches below read listm, lista and discountWays, which this call fills, and
            // way 1 reads the OrderSubList it has shrunk.
            DbObject nums = GetOrderSubSales();
            tmpSales.Add("aprice", aprice);
            DbArray orderarray = new DbArray();
            // Way 1 takes OrderSubList itself, so the repricing loop rewrites the caller's
            // remaining rows directly.
            if (discountWays == 1)
                orderarray = OrderSubList;
            else if (discountWays == 2)
            {
                foreach (DbObject item in listm)
                {
                    // Each row is checked against listm, which contains that very row, so the test
                    // always passes and every main-style row is repriced.
                    if ((from r in this.listm where (r.GetString("style_id") == item.GetString("style_id") && r.GetString("color_id") == item.GetString("color_id")) select r).Count() > 0)
                        orderarray.Add(item);
                }
            }
            else if (discountWays == 3)
            {
                // Pairs main and assistant rows by position up to the shorter list's length.
                // Example: three main rows and one assistant row give lists = [m0, a0]; the loop
                // below then keeps m0, any other main row sharing m0's or a0's style and color,
                // and a0, while the rest keep their price.
                for (int i = 0; i < (listm.Count() > lista.Count() ? lista.Count() : listm.Count()); i++)
                {
                    lists.Add(listm[i]);
                    lists.Add(lista[i]);
                }
                foreach (DbObject item in listm.Concat(lista))
                {
                    if ((from r in lists where (r.GetString("style_id") == item.GetString("style_id") && r.GetString("color_id") == item.GetString("color_id")) select r).Count() > 0)
                        orderarray.Add(item);
                }
            }
            foreach (DbObject orderSub in orderarray)
            {
                // Every participating line is repriced to the bundle price aprice, and the original
                // price is kept in "spsums".
                orderSub.Set("spsums", orderSub.GetDecimal("s_price"));
                orderSub.Set("cxsums", aprice);
                // Example: s_price 199 with aprice 150 records spsums 199, cxsums 150 and yhsums
                // 49; a row already priced below aprice gets a negative yhsums.
                orderSub.Set("yhsums", orderSub.GetDecimal("s_price") - aprice);
                orderSub.Set("s_price", aprice);
            }
            // The same array is returned under three keys, APriceList, list and the activity id,
            // so a change made through one key shows through the others.
            tmpSales.Add("APriceList", orderarray);
            tmpSales.Add("list", orderarray);
            tmpSales.Add(salessub_id, orderarray);
            tmpSales.Add("id", salessub_id);
            return tmpSales;
        }
        #endregion

        /// <summary>
        /// 执行优惠活动
        /// </summary>
        /// <returns></returns>
        public override DbObject ExecSales()
        {
            DbObject data = new DbObject();
            // The steps must run in this order, since each reads fields (MainList, AssiList,
            // ExecRoute, Ysums) or row values set by the steps before it.
            AssembleStyleList();
            int frequency = GetSalesGear();//获取档位
            // No tier reached means the activity does not apply and the caller gets null; without
            // increments GetSalesGear always returns 1, so only tiered activities can exit here.
            if (frequency < 1)
                return null;
            decimal sprice = GetSalesDisc(frequency);//获取实际优惠价格
            // frequency changes meaning here, from a tier count to the number of pieces those
            // tiers cover.
            frequency = GetSalesProNums(frequency);//获取匹配档是数量
            GetSalesOriginalPrice(frequency);//获取匹配数量下原价
            DbObject exb = GetSalesExecStyleList(frequency,sprice);//获取执行款式列表
            DbArray ExecSalesList = ExecSalesDisc(exb);//获取执行组合款式列表
            DbArray ExecSalesActArray = GetActivitySalaes(ExecSalesList, sprice);//获取活动所有订单信息
            // Rewrites the matched OrderSubList rows and returns the promotion total cxsums and
            // the saving yhsums, which are copied into the result as strings.
            DbObject Otherdata= TackleOrdersubList(sprice, ref ExecSalesList);//处理原始订单
            /*返回活动执行结果*/
            data.Add("order_id", order_id);
            data.Add("salessub_id", salessub_id);
            data.Add("cxsums", Otherdata.GetString("cxsums"));
            data.Add("givenums", 0);
            data.Add("yhsums", Otherdata.GetString("yhsums"));
            data.Add("ticket_id", 0);
            data.Add("centum", 0);
            data.Add("exlist", ExecSalesList);
            data.Add("list", OrderSubList);
            return data;
        }

        #region 组合活动过程
        /// <summary>
        /// 组合 步骤1：整理 订单子表款式和活动订款式列表
        /// </summary>
        private void AssembleStyleList()
        {
            // Without byallstyle every order row becomes a main candidate; with it, MainStyleList
            // is used as the list itself. The assistant side follows byallassistyle the same way.
            // When both flags are off, MainList and AssiList are built from the same rows, which
            // is the case GetSalesGear detects as route 2.
            DbArray layer1 = new DbArray();
            DbArray layer2 = new DbArray();
            if (!byallstyle)
                foreach (DbObject aitem in OrderSubList)
                {
                    layer1.Add(new DbObject(aitem));
                }
            else
                layer1 = MainStyleList;
            if (!byallassistyle)
                foreach (DbObject aitem in OrderSubList)
                {
                    layer2.Add(new DbObject(aitem));
                }
            else
                layer2 = AssiStyleList;
            var sortField = "s_price";
            // Both sides are ordered by s_price through the inherited Sort with the flag true;
            // later steps fill the leading rows of each list first.
            MainList = base.Sort(layer1, sortField, true);
            AssiList = base.Sort(layer2, sortField, true);
        }

        /// <summary>
        /// 组合活动过程  步骤 2：获取匹配档数
        /// </summary>
        private int GetSalesGear()
        {
            // Counts how many bundles the order can form, then turns that count into a tier number
            // using piece, the pieces needed for the first tier, and Increasing_piece, the pieces
            // per extra tier.
            int frequency = 0;//档次
            int times = 0;//匹配组合组

            #region 获取匹配组合组数
            //只适用于款式不需要指定的组合活动
            //单款式
            if (!combination)
            {
                foreach (DbObject aitem in MainList)
                {
                    frequency += aitem.GetInt32("nums");
                }
                ExecRoute = 1;
            }
            //多款式
            else
            {
                //款式相同
                if (JsonHelper.ModelTofastJSON(MainList) == JsonHelper.ModelTofastJSON(AssiList))
                {
                    foreach (DbObject aitem in MainList)
                    {
                        frequency += aitem.GetInt32("nums");
                    }
                    // Each bundle takes two pieces from the one pool, and frequency / 2 is integer
                    // division: 5 pieces give 2 bundles and the odd piece is dropped.
                    frequency = Convert.ToInt32(Math.Truncate(Convert.ToDecimal(frequency / 2)));
                    ExecRoute = 2;
                }
                else
                {
                    int m = 0, n = 0;
                    foreach (DbObject aitem in MainList)
                    {
                        m += aitem.GetInt32("nums");
                    }
                    foreach (DbObject aitem in AssiList)
                    {
                        n += aitem.GetInt32("nums");
                    }
                    // A bundle needs one main and one assistant piece, so the smaller total wins:
                    // 4 main and 6 assistant pieces make 4 bundles.
                    frequency = m > n ? n : m;
                    ExecRoute = 3;
                }
            }
            #endregion
            //如果未设置档期和增加优惠，数量为 1
            //档期数量 Increasing_piece 档期折扣 Increasing_pirce 
            if (Increasing_piece == 0 || Increasing_pirce == 0)
            {
                // Without increments there is a single tier whatever the count, including 0.
                frequency = 1;
            }
            //当备选数大于订单数量且备选数量和档次数量满足关系，订单数量/档次数
            else if (frequency > piece && (frequency - piece) % Increasing_piece == 0)
            {
                //档次数量和档次折扣
                if (Increasing_piece > 0 && Increasing_pirce > 0)
                {
                    // Exact fit past the base: piece 2, Increasing_piece 2 and 6 bundles give 1 +
                    // (6 - 2) / 2 = 3 tiers.
                    frequency = 1 + (frequency - (int)piece) / (int)Increasing_piece;
                }
                else
                {
                    // Reached only when an increment is negative; the count is then divided by
                    // piece instead.
                    frequency = frequency == (int)piece ? 1 : frequency / (int)piece;
                }
            }
            //当备选数大于等于档次数  且小于 档次数+新增数量
            else if (frequency >= piece && frequency - piece < Increasing_piece)
            {
                // A count from piece up to just under one extra step stays at the first tier:
                // piece 3, step 2 and 4 bundles give 1 tier.
                frequency = 1;
            }
            else if (frequency >= piece && frequency - piece > Increasing_piece)
            {
                // Past at least one full step with a remainder: piece 3, step 2 and 8 bundles
                // leave 5, not a multiple of 2, so the result is 1 + floor(5 / 2) = 3 tiers.
                frequency = 1 + (int)Math.Floor((frequency - piece) / Increasing_piece);
            }
            else
            {
                // With a positive step, only counts below piece reach this branch, and 0 tiers
                // makes ExecSales return null.
                frequency = 0;
            }
            return frequency;
        }

        /// <summary>
        /// 组合活动过程  步骤 3：获取优惠后的总发生额
        /// </summary>
        /// <param name="freq"></param>
        /// <returns></returns>
        private decimal GetSalesDisc(int freq)
        {
            //如果未设置档期和增加优惠，过程结果
            if (Increasing_piece == 0 || Increasing_pirce == 0)
            {
                // GetSalesGear returns 1 in this case, so the result is aprice itself.
                return aprice * freq;
            }
            // Each tier past the first adds Increasing_pirce: aprice 300, Increasing_pirce 100 and
            // 3 tiers give 300 + 2 * 100 = 500 for the whole set.
            return aprice + (freq - 1) * Increasing_pirce;
        }

        /// <summary>
        /// 组合活动过程  步骤 4:获取匹配档是数量
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        private int GetSalesProNums(int frequency)
        {
            // This test uses < 1 where the earlier steps use == 0, so an increment between 0 and 1
            // also takes the piece * tiers path. Example with increments: piece 3,
            // Increasing_piece 2 and 3 tiers cover 3 + 2 * 2 = 7 pieces.
            if (Increasing_piece < 1 || Increasing_pirce < 1)
            {
                frequency = (int)piece * frequency;
            }
            else
            {
                frequency = (int)piece + ((frequency - 1) * (int)Increasing_piece);
            }
            return frequency;
        }

        /// <summary>
        /// 组合活动过程  步骤 5:获取匹配数量下原价
        /// </summary>
        /// <param name="frequency"></param>
        private void GetSalesOriginalPrice(int frequency)
        {
            // Takes pieces from the sorted MainList in order until frequency pieces are used,
            // adding taken * s_price to Ysums. Example: frequency 3 over rows of 2 at 100 and 2 at
            // 80 adds 2 * 100 + 1 * 80 = 280. Routes 2 and 3 walk AssiList the same way with their
            // own counter, so both sides add to the total.
            decimal ExecNums = frequency;
            decimal ExecNumsa = frequency;
            decimal newsums = 0;
            foreach (DbObject aitem in MainList)
            {
                if (ExecNums > 0)
                {
                    newsums = ExecNums > aitem.GetDecimal("nums") ? aitem.GetDecimal("nums") : ExecNums;
                    Ysums += newsums * aitem.GetDecimal("s_price");
                    ExecNums = ExecNums - newsums;
                    decimal sums = aitem.GetDecimal("sums") > 0 ? aitem.GetDecimal("sums") : aitem.GetDecimal("s_price") * aitem.GetDecimal("nums");
                }
            }
            if (ExecRoute > 1)
            {
                foreach (DbObject aitem in AssiList)
                {
                    if (ExecNumsa > 0)
                    {
                        newsums = ExecNumsa > aitem.GetDecimal("nums") ? aitem.GetDecimal("nums") : ExecNumsa;
                        Ysums += newsums * aitem.GetDecimal("s_price");
                        ExecNumsa = ExecNumsa - newsums;
                    }
                }
            }
        }

        /// <summary>
        /// 组合活动过程  步骤 6：获取执行款式列表
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="sprice"></param>
        /// <returns></returns>
        private DbObject GetSalesExecStyleList(int frequency, decimal sprice)
        {
            // Decides which rows, and how many pieces of each, take part, and gives each a
            // promotion unit price exc_price and total exc_sums, rounded to the cent by taking
            // Math.Floor or Math.Ceiling of value * 100 and dividing by 100.
            DbObject models = new DbObject();
            DbArray ExecMainList = new DbArray();
            DbArray ExecAssiList = new DbArray();
            int num = frequency;
            DbObject item;
            //单款式
            if (ExecRoute == 1)
            {
                foreach (DbObject aitem in MainList)
                {
                    if (frequency > 0)
                    {
                        item = new DbObject(aitem);
                        // No increments: the bundle price is split evenly per piece. aprice 100
                        // and piece 3 give exc_price 33.33, and two pieces give exc_sums
                        // floor(66.666...) = 66.66.
                        if (Increasing_pirce < 1 && Increasing_piece < 1)
                        {
                            // The row itself is changed here, not item; the clamp keeps nums at or
                            // below the remaining count, so frequency cannot drop below 0 at the
                            // subtraction below.
                            aitem.Set("nums", aitem.GetInt32("nums") < frequency ? aitem.GetInt32("nums") : frequency);
                            aitem.Set("exc_price", Math.Floor(aprice / piece * 100) / 100);
                            aitem.Set("exc_sums", Math.Floor(aprice / piece * (aitem.GetInt32("nums") < frequency ? aitem.GetInt32("nums") : frequency) * 100) / 100);
                        }
                        else
                        {
                            aitem.Set("nums", aitem.GetInt32("nums") < frequency ? aitem.GetInt32("nums") : frequency);
                            // Tiered: the discounted total sprice is shared by the row's sums over
                            // Ysums. Example: sprice 500, sums 300 and Ysums 600 give exc_sums
                            // 250, and with 2 pieces exc_price 125.
                            aitem.Set("exc_price", Math.Floor(sprice * (aitem.GetDecimal("sums") / Ysums) / (aitem.GetInt32("nums") < frequency ? aitem.GetInt32("nums") : frequency) * 100) / 100);
                            aitem.Set("exc_sums", Math.Floor(sprice * (aitem.GetDecimal("sums") / Ysums) * 100) / 100);
                        }
                        ExecMainList.Add(aitem);
                        frequency -= aitem.GetInt32("nums");
                    }
                    else
                    {
                        // Rows beyond the covered pieces keep their own s_price and sums as
                        // promotion values.
                        aitem.Set("exc_price", aitem.GetDecimal("s_price"));
                        aitem.Set("exc_sums", aitem.GetDecimal("sums"));
                    }
                }
                // The whole MainList is returned, covered and uncovered rows alike, with an empty
                // assistant side.
                models.Add("ExecMainList", MainList);
                models.Add("ExecAssiList", new DbArray());
            }
            //款式相同
            else if (ExecRoute == 2)
            {
                // Route 2 fills both halves from the one pool, so it needs twice as many pieces as
                // bundles.
                decimal ExecNumsaa = frequency * 2;
                foreach (DbObject aitem in MainList)
                {
                    if (aitem.GetInt32("nums") == 1 && ExecNumsaa > 0)
                    {
                        // Single pieces alternate between the two lists, going to the main side
                        // whenever the counts are level, which keeps the halves balanced.
                        if (ExecMainList.Count() == ExecAssiList.Count())
                            ExecMainList.Add(aitem);
                        else
                            ExecAssiList.Add(aitem);
                        ExecNumsaa = ExecNumsaa - 1;
                    }
                    else if (ExecNumsaa > 0)
                    {
                        item = new DbObject(aitem);
                        // A multi-piece row is split: 5 pieces give lowerHalf 2 and upperHalf 3.
                        // With level counts an even row puts one item holding half its pieces on
                        // both sides, and an odd row sends the larger half to the main side; when
                        // the assistant side is behind, it gets the larger half.
                        decimal lowerHalf = Math.Floor(aitem.GetDecimal("nums") / 2), upperHalf = Math.Ceiling(aitem.GetDecimal("nums") / 2);
                        if (ExecMainList.Count() == ExecAssiList.Count())
                        {
                            if (lowerHalf == upperHalf)
                            {
                                item.Set("nums", upperHalf);
                                ExecMainList.Add(item);
                                ExecAssiList.Add(item);
                            }
                            else if (lowerHalf < upperHalf)
                            {
                                item.Set("nums", upperHalf);
                                ExecMainList.Add(item);
                                item = new DbObject(aitem);
                                item.Set("nums", lowerHalf);
                                ExecAssiList.Add(item);
                            }
                        }
                        else
                        {
                            item.Set("nums", lowerHalf);
                            ExecMainList.Add(item);
                            item = new DbObject(aitem);
                            item.Set("nums", upperHalf);
                            ExecAssiList.Add(item);
                        }
                        ExecNumsaa = ExecNumsaa - Convert.ToInt32(lowerHalf);
                    }
                    // Every row, covered or not, gets an unrounded exc_price scaled by sprice /
                    // Ysums.
                    aitem.Set("exc_price", aitem.GetDecimal("s_price") * sprice / Ysums);
                }
                models.Add("ExecMainList", ExecMainList);
                models.Add("ExecAssiList", ExecAssiList);
            }
            //款式不同且有主辅关系
            else if (ExecRoute == 3)
            {
                // mm and nn count the pieces already passed on each side, so a row gives all its
                // pieces while the running total stays within frequency and only frequency - mm
                // when it crosses it. Example: frequency 3 over main rows of 2 and 2 takes 2 and
                // then 1.
                int mm = 0, nn = 0;
                foreach (DbObject aitem in MainList)
                {
                    if (frequency > mm)
                    {
                        item = new DbObject(aitem);
                        item.Set("nums", frequency >= (mm + aitem.GetInt32("nums")) ? aitem.GetInt32("nums") : frequency - mm);
                        // Main prices are rounded up and assistant prices down, to the cent.
                        // Example: sprice 200 and Ysums 300 turn a main s_price of 180 into 120.00
                        // and an assistant s_price of 120 into 80.00.
                        item.Set("exc_price", Math.Ceiling(sprice * aitem.GetDecimal("s_price") / Ysums * 100) / 100);
                        item.Set("exc_sums", Math.Ceiling(sprice * aitem.GetDecimal("s_price") / Ysums * (frequency >= (mm + aitem.GetInt32("nums")) ? aitem.GetInt32("nums") : frequency - mm) * 100) / 100);
                        ExecMainList.Add(item);
                    }
                    mm += aitem.GetInt32("nums");
                }
                foreach (DbObject aitem in AssiList)
                {
                    if (frequency > nn)
                    {
                        item = new DbObject(aitem);
                        item.Set("nums", frequency >= (nn + aitem.GetInt32("nums")) ? aitem.GetInt32("nums") : frequency - nn);
                        item.Set("exc_price", Math.Floor(sprice * aitem.GetDecimal("s_price") / Ysums * 100) / 100);
                        item.Set("exc_sums", Math.Floor(sprice * aitem.GetDecimal("s_price") / Ysums * (frequency >= (nn + aitem.GetInt32("nums")) ? aitem.GetInt32("nums") : frequency - nn) * 100) / 100);
                        ExecAssiList.Add(item);
                    }
                    nn += aitem.GetInt32("nums");
                }
                models.Add("ExecMainList", ExecMainList);
                models.Add("ExecAssiList", ExecAssiList);
            }
            return models;
        }
        #endregion

        /// <summary>
        /// 整理执行款式列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public DbArray ExecSalesDisc(DbObject data)
        {
            DbObject item;
            DbArray ExecMainList = data.GetArray("ExecMainList");
            DbArray ExecAssiList = data.GetArray("ExecAssiList");
            //整理数据 相同款式 累加数量 去除差价
            foreach (DbObject aitem in ExecAssiList)
            {
                // Merges assistant rows into the main list by clothing_id, changing that list in
                // place. A new clothing_id is appended, and a known one adds its nums to every
                // main row with that id: main X with 3 and assistant X with 2 leave main X at 5.
                // When route 2 put one object on both sides, that object adds its own count to
                // itself, restoring the full quantity, e.g. 2 + 2 = 4.
                if ((from r in ExecMainList where r.GetString("clothing_id") == aitem.GetString("clothing_id") select r).Count() < 1)
                    ExecMainList.Add(aitem);
                else
                {
                    foreach (DbObject bitem in ExecMainList)
                    {
                        if (bitem.GetString("clothing_id") == aitem.GetString("clothing_id"))
                            bitem.Set("nums", bitem.GetInt32("nums") + aitem.GetInt32("nums"));
                    }
                }
            }
            return ExecMainList;
        }

        /// <summary>
        /// 处理订单子表数据
        /// </summary>
        /// <param name="sprice"></param>
        /// <param name="ExecSalesList"></param>
        private DbObject TackleOrdersubList(decimal sprice, ref DbArray ExecSalesList)
        {
            DbObject res = new DbObject();
            decimal discsums = 0;
            decimal cxsums;
            // ex_sums is the original-price total, and exc_sums is recomputed from exc_price,
            // replacing the totals set in step 6.
            foreach (DbObject aitem in ExecSalesList)
            {
                aitem.Set("ex_sums", aitem.GetDecimal("s_price") * aitem.GetDecimal("nums"));//实际总额=每款计价X数量
                aitem.Set("exc_sums", aitem.GetDecimal("exc_price") * aitem.GetDecimal("nums"));//发生总额=发生价X数量
            }
            #region 计算发生折扣
            // Without combination each row's s_price is replaced by its promotion unit price; with
            // increments the first row is rounded up to the cent and the others down. With
            // combination only exc_ratio is set and s_price is kept.
            if (!combination)
            {
                foreach (DbObject aitem in ExecSalesList)
                {
                    if (Increasing_piece == 0 || Increasing_pirce == 0)
                    {
                        // Example: exc_sums 150, nums 2 and s_price 100 give exc_ratio 0.75 and
                        // exc_price 75.
                        aitem.Set("exc_ratio", aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") / aitem.GetDecimal("s_price"));//发生折扣=发生总额/数量/价格
                        aitem.Set("exc_price", aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums"));//发生总额=发生价X数量
                        aitem.Set("s_price", aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums"));//设置优惠价
                    }
                    else
                    {
                        //保证第一条折扣数最大
                        if (aitem == ExecSalesList.First())
                        {
                            aitem.Set("exc_ratio", Math.Ceiling(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") / aitem.GetDecimal("s_price") * 100) / 100);//发生折扣=发生总额/数量/价格

                            aitem.Set("exc_price", Math.Ceiling(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") * 100) / 100);//发生总额=发生价X数量
                            aitem.Set("s_price", Math.Ceiling(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") * 100) / 100);//设置优惠价
                        }
                        else
                        {
                            aitem.Set("exc_ratio", Math.Floor(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") / aitem.GetDecimal("s_price") * 100) / 100);//发生折扣=发生总额/数量/价格

                            aitem.Set("exc_price", Math.Floor(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") * 100) / 100);//发生总额=发生价X数量
                            aitem.Set("s_price", Math.Floor(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") * 100) / 100);//设置优惠价
                        }
                    }
                }
            }
            else
            {
                foreach (DbObject aitem in ExecSalesList)
                {
                    if (Increasing_pirce < 1 || Increasing_piece < 1)
                    {
                        aitem.Set("exc_ratio", Math.Ceiling(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") / aitem.GetDecimal("s_price") * 100) / 100);//发生折扣=发生总额/数量/价格
                    }
                    else
                    {
                        aitem.Set("exc_ratio", Math.Floor(aitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") / aitem.GetDecimal("s_price") * 100) / 100);//发生折扣=发生总额/数量/价格
                    }
                }
            }
            // Each order row is matched to executed rows by clothing_id and takes its promotion
            // values from them, and exsales is set to 9 on every match.
            foreach (DbObject aitem in OrderSubList)
            {
                foreach (DbObject bitem in ExecSalesList)
                {
                    if (aitem.GetString("clothing_id") == bitem.GetString("clothing_id"))
                    {
                        if (aitem.GetInt32("nums") > bitem.GetInt32("nums"))
                        {
                            // Only part of the row is covered, so the price is blended: the
                            // uncovered pieces at the current s_price plus the covered exc_sums,
                            // over the row's nums. Example: 3 pieces at 100 with 2 covered for 150
                            // give (100 + 150) / 3 = 83.333..., which is 83.34 on the first row
                            // and 83.33 on others, and exc_ratio divides by the old 100. s_price
                            // is set last because the lines before it read its old value.
                            if (aitem == OrderSubList.First())
                            {
                                // The guard replaces a zero quantity with 1 to avoid dividing by
                                // zero. It does not guard the exc_ratio division when the old
                                // price is 0.
                                aitem.Set("exc_ratio", Math.Ceiling((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100 / aitem.GetDecimal("s_price"));
                                aitem.Set("exc_sums", Math.Ceiling((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100 * aitem.GetInt32("nums"));
                                aitem.Set("exc_price", Math.Ceiling((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums")))*100)/100);
                                aitem.Set("s_price", Math.Ceiling((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100);
                            }
                            else
                            {
                                aitem.Set("exc_ratio", Math.Floor((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100 / aitem.GetDecimal("s_price"));
                                aitem.Set("exc_sums", Math.Floor((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100 * aitem.GetInt32("nums"));
                                aitem.Set("exc_price", Math.Floor((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100);
                                aitem.Set("s_price", Math.Floor((((aitem.GetInt32("nums") - bitem.GetInt32("nums")) * aitem.GetDecimal("s_price") + bitem.GetDecimal("exc_sums")) / (aitem.GetDecimal("nums") == 0 ? 1 : aitem.GetDecimal("nums"))) * 100) / 100);
                            }
                        }
                        else
                        {
                            // The executed row covers the whole order row, so its promotion values
                            // are copied across; the tiered branch leaves s_price unchanged.
                            if (Increasing_piece == 0 || Increasing_pirce == 0)
                            {
                                aitem.Set("exc_ratio", Math.Ceiling(aitem.GetDecimal("nums") / sprice * 100) / 100);
                                aitem.Set("exc_sums", Math.Ceiling(bitem.GetDecimal("exc_sums") * 100) / 100);
                                aitem.Set("exc_price", Math.Ceiling(bitem.GetDecimal("exc_price") * 100) / 100);
                                aitem.Set("s_price", Math.Ceiling(bitem.GetDecimal("s_price") * 100) / 100);
                            }
                            else
                            {
                                aitem.Set("exc_sums", bitem.GetDecimal("exc_sums"));
                                aitem.Set("exc_price", bitem.GetDecimal("exc_price"));
                                aitem.Set("exc_ratio", bitem.GetDecimal("exc_sums") / aitem.GetDecimal("nums") / aitem.GetDecimal("s_price"));
                            }
                        }
                        aitem.Set("exsales", 9);
                    }
                }
            }
            #endregion

            // cxsums prices each row at exc_price when set, otherwise at s_price, while discsums
            // uses s_price, which the branches above may already have replaced; yhsums is the gap.
            // Example: an unmatched row of 2 at 100 adds 200 to both, so it adds nothing to
            // yhsums.
            cxsums = 0;
            foreach (DbObject bitem in OrderSubList)
            {
                cxsums += bitem.GetDecimal("nums") * (bitem.ContainsKey("exc_price") ? bitem.GetDecimal("exc_price") : bitem.GetDecimal("s_price"));
                discsums += bitem.GetDecimal("nums") * bitem.GetDecimal("s_price");
            }
            res.Set("cxsums", cxsums);
            res.Set("yhsums", discsums - cxsums);
            return res;
        }

        /// <summary>
        /// 组合活动过程 步骤 7：获取活动所有订单信息
        /// </summary>
        /// <param name="ExecSalesList"></param>
        /// <param name="sprice"></param>
        private DbArray GetActivitySalaes(DbArray ExecSalesList, decimal sprice)
        {
            // Builds a two-entry list: a header row with the order and activity ids, zeroed
            // cxsums, givenums and ticket_id, and sprice under centum, then a row holding
            // ExecSalesList under OrderSalesactsubList. ExecSalesList is held as the same list, so
            // later changes to its rows show here.
            DbArray list = new DbArray();
            DbObject models = new DbObject();
            int cxsums;

            cxsums = 0;
            models.Add("order_id", order_id);
            models.Add("salessub_id", salessub_id);
            models.Add("cxsums", cxsums);
            models.Add("givenums", 0);
            models.Add("ticket_id", 0);
            models.Add("centum", sprice);
            list.Add(models);
            list.Add(new DbObject("OrderSalesactsubList", ExecSalesList));
            return list;
        }
        #region 测试
        public void lbd()
        {
            // Runs both MidanoWhere overloads on empty lists and orders OrderSubList by s_price
            // into an array; none of the results leave the method.
            List<int> items = new List<int>();
            var rs= MidanoWhere(items, n => n < 90);

            List<DbObject> table2 = new List<DbObject>();
            var a = MidanoWhere(table2, item => item == "");

            var b=(from n in OrderSubList orderby n.GetDecimal("s_price") select n)
            .ToArray();
        }
        /// <summary>
        /// Keeps, in input order, each value that func accepts: [50, 95, 80] with n &lt; 90 gives
        /// [50, 80].
        /// </summary>
        public List<int> MidanoWhere(List<int> list, Func<int, bool> func)
        {
            List<int> newList = new List<int>();
            foreach (var aitem in list)
            {
                if (func(aitem))
                {
                    newList.Add(aitem);
                }
            }
            return newList;

        }
        /// <summary>
        /// Same filter for DbObject rows, except that func is applied to the string each row
        /// returns from GetString with the key written in the call.
        /// </summary>
        public List<DbObject> MidanoWhere(List<DbObject> list, Func<string, bool> func)
        {
            List<DbObject> newList = new List<DbObject>();

            foreach (var aitem in list)
            {
                if (func(aitem.GetString("")))
                {
                    newList.Add(aitem);
                }
            }

            return newList;
        }
        #endregion

        /// <summary>
        /// Bubble sort of the rows by the decimal value of field: sort 1 ascending, sort 2
        /// descending, and any other value returns the rows in their input order. Only neighbours
        /// strictly out of order are swapped, so rows with equal values keep their relative order.
        /// Example ascending [3, 1, 2]: the first pass gives [1, 3, 2] and then [1, 2, 3].
        /// </summary>
        private DbArray Sort(DbArray list, string field,int sort)
        {
            DbArray Ma = new DbArray();
            Ma.AddRange((from r in list orderby r.GetDecimal("s_price") descending select r));
            DbArray mainlist = new DbArray(list);
            DbObject item = new DbObject();
            //1 升序
            if (sort == 1)
            {
                for (int i = 0; i < mainlist.Count() - 1; i++)
                {

                    for (int n = 0; n < mainlist.Count() - 1 - i; n++)
                    {
                        if (mainlist[n].GetDecimal(field) > mainlist[n + 1].GetDecimal(field))
                        {
                            item = mainlist[n + 1];
                            mainlist[n + 1] = mainlist[n];
                            mainlist[n] = item;
                        }
                    }

                }
            }
            else if (sort == 2)
            {
                for (int i = 0; i < mainlist.Count(); i++)
                {

                    for (int n = 0; n < mainlist.Count() - 1 - i; n++)
                    {
                        if (mainlist[n].GetDecimal(field) < mainlist[n + 1].GetDecimal(field))
                        {
                            item = mainlist[n + 1];
                            mainlist[n + 1] = mainlist[n];
                            mainlist[n] = item;
                        }
                    }

                }
            }


            return mainlist;
        }
    }
}
