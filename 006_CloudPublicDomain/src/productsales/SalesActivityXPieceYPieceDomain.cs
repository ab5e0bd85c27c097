/*
 * Works out how many free items an order earns under a piece-count promotion and packs that count
 * into a result object. ExecSales first calls AssembleStyleList, which rebuilds the private
 * MainList and AssiList from either the order lines or the configured style lists, ordered by
 * s_price. GetSalesGear then totals the "nums" of MainList, and GetGiveNums turns that total into
 * a capped give count. The order lines go back out in the result as they came in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    ///  X件Y件活动处理
    /// </summary> 
    public class SalesActivityXPieceYPieceDomain : ISalesDomain
    {
        /// <summary>
        /// 活动单号
        /// </summary>
        public string Salessub_id { get; private set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string Order_id { get; private set; }
        /// <summary>
        /// 初始件数
        /// </summary>
        public decimal InitPiece { get; private set; } = 0;
        /// <summary>
        /// 赠送件数
        /// </summary>
        public decimal GivePiece { get; private set; } = 0;
        /// <summary>
        /// 递增件数
        /// </summary>
        public decimal Increasing_piece { get; private set; } = 0;
        /// <summary>
        /// 递增赠送比例
        /// </summary>
        public decimal Increasing_givepiece { get; private set; } = 0;
        /// <summary>
        /// 最大赠送件数
        /// </summary>
        public decimal Max_GivePiece { get; private set; }
        /// <summary>
        /// 是否参与组合
        /// </summary>
        public bool Combination { get; private set; } = false;
        /// <summary>
        /// 是否时间段判断
        /// </summary>
        public bool Bydateset { get; private set; }
        /// <summary>
        /// 是否有效时间段判断
        /// </summary>
        public bool Bytimeset { get; private set; }
        /// <summary>
        /// 方案开始日期
        /// </summary>
        public DateTime Programme_begdate { get; private set; }
        /// <summary>
        /// 方案结束日期
        /// </summary>
        public DateTime Programme_enddate { get; private set; }
        /// <summary>
        /// 活动开始日期
        /// </summary>
        public DateTime Activity_begdate { get; private set; }
        /// <summary>
        /// 活动结束日期
        /// </summary>
        public DateTime Activity_enddate { get; private set; }
        /// <summary>
        /// 活动开始时间
        /// </summary>
        public string Activity_begtime { get; private set; }
        /// <summary>
        /// 活动结束时间
        /// </summary>
        public string Activity_endtime { get; private set; }
        /// <summary>
        /// 所有会员是否
        /// </summary>
        public bool Byallvipuser { get; private set; }
        /// <summary>
        /// 主商品
        /// </summary>
        public bool Byallstyle { get; private set; }
        /// <summary>
        /// 副商品判断
        /// </summary>
        public bool Byallassistyle { get; private set; }

        /// <summary>
        /// 销售方案主查询商品明细
        /// </summary>
        public DbArray MainStyleList { get; private set; }
        /// <summary>
        /// 销售方案副查询商品明细
        /// </summary>
        public DbArray AssiStyleList { get; private set; }
        /// <summary>
        /// 订单单查询商品明细
        /// </summary>
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// 主商品排序备用数据集
        /// </summary>
        private DbArray MainList;
        /// <summary>
        /// 副商品排序备用数据集
        /// </summary>
        private DbArray AssiList;
        /// <summary>
        /// 销售排序方式
        /// </summary>
        public int Sales_order { get; private set; }
        /// <summary>
        /// 执行路由
        /// </summary>
        private int ExecRoute;

        /// <summary>
        /// Stores each setting as given, with no checks. MainList and AssiList stay unset until
        /// AssembleStyleList runs, so ExecSales must be the entry point.
        /// </summary>
        public SalesActivityXPieceYPieceDomain(string salessub_id, string order_id, decimal initpiece, decimal givepiece, decimal increasing_piece, decimal increasing_givepiece, decimal max_GivePiece,
            bool combination, bool bydateset, bool bytimeset, DateTime programme_begdate, DateTime programme_enddate, DateTime activity_begdate, DateTime activity_enddate,
            string activity_begtime, string activity_endtime, bool byallvipuser, bool byallstyle, bool byallassistyle,
            DbArray mainStyleList, DbArray assiStyleList, DbArray orderSubList, int sales_order)
        {
            Salessub_id = salessub_id;
            Order_id = order_id;
            InitPiece = initpiece;
            GivePiece = givepiece;
            Increasing_piece = increasing_piece;
            Increasing_givepiece = increasing_givepiece;
            Max_GivePiece = max_GivePiece;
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
        /// <summary>
        /// The discounted lines are the result of ExecSales.
        /// </summary>
        public override DbObject GetDiscountProduct()
        {
            return ExecSales();
        }

        /// <summary>
        /// The steps run in a fixed order: AssembleStyleList comes first because GetSalesGear reads
        /// MainList. GetGiveNums receives the summed item count that GetSalesGear returns, and the
        /// out value gears holds that same sum.
        /// </summary>
        public override DbObject ExecSales()
        {
            DbObject result = new DbObject();
            this.AssembleStyleList();
            decimal gears;
            decimal freq = this.GetSalesGear(MainList, AssiList, OrderSubList, out gears);
            decimal givenums = this.GetGiveNums(freq);
            result.Add("order_id", Order_id);
            result.Add("salessub_id", Salessub_id);
            // The money keys are fixed at 0 and exlist is an empty array. Of the keys, only
            // givenums is worked out by this class.
            result.Add("cxsums", 0);
            result.Add("givenums", givenums);
            result.Add("yhsums", 0);
            result.Add("ticket_id", 0);
            result.Add("centum", 0);
            result.Add("exlist", new DbArray());
            result.Add("list", OrderSubList);
            return result;

        }

        /// <summary>
        /// Adds the "nums" of every main line into the out parameter and returns that same total.
        /// Example: lines with nums 2, 3 and 3 give 8.
        /// </summary>
        private decimal GetSalesGear(DbArray mainlist, DbArray assilist, DbArray ordersublist, out decimal freq)
        {
            decimal gear = 0;
            freq = 0;
            // An empty mainlist leaves the total at 0, which GetGiveNums turns into 0 free items
            // whenever InitPiece is above 0.
            foreach (DbObject item in mainlist)
            {
                freq = freq + item.GetInt32("nums");
            }
            ExecRoute = 1;
            //如果未达到初始件数，则为0
            if (freq < InitPiece)
            {
                gear = 0;
            }
            else if (Increasing_piece == 0 || Increasing_piece == 0)
            { //如果递增件数为0，则为N件N件
                gear = Math.Floor(freq / InitPiece);
            }
            else if (freq < (InitPiece + Increasing_piece)) //如果未达到递增件数，则为1
            {
                gear = 1;
            }
            else
            {
                gear = 1 + ((freq - InitPiece) / Increasing_piece);
            }
            return (freq);
        }
        /// <summary>
        /// Turns an item count into free items. Example: InitPiece 3, GivePiece 1, Increasing_piece 2,
        /// Increasing_givepiece 1 and 8 items give 1 + floor(5 / 2) * 1 = 3. Below InitPiece the result
        /// is 0.
        /// </summary>
        private decimal GetGiveNums(decimal gears)
        {
            // Three cases are checked in order: below InitPiece, a flat repeat when either
            // increasing setting is under 1, and a stepped rate otherwise. The cap is then applied
            // to whichever value results. Flat example: InitPiece 3, GivePiece 1, Increasing_piece
            // 0 and 7 items give floor(7 / 3) * 1 = 2. That branch divides by InitPiece, so an
            // InitPiece of 0 makes it throw DivideByZeroException.
            decimal result = 0;
            if (gears < InitPiece)
            {
                result = 0;
            }
            else if (Increasing_piece < 1 || Increasing_givepiece < 1)
            {
                //如果递增件数或赠送件数其中一项为0，则为N件N件
                result = Math.Floor(gears / InitPiece) * GivePiece;
            }
            else
            {
                // Increasing_piece is at least 1 here, so this division cannot hit zero. gears -
                // InitPiece is never negative, because smaller counts already returned 0.
                result = GivePiece + Math.Floor((gears - InitPiece) / Increasing_piece) * Increasing_givepiece;
            }
            // A Max_GivePiece of 0 means no cap. It is replaced by int.MaxValue and written back
            // to the property, so the property reads int.MaxValue after the first call.
            Max_GivePiece = Max_GivePiece == 0 ? int.MaxValue : Max_GivePiece;
            // Example: a cap of 2 turns 3 free items into 2.
            result = result >= Max_GivePiece ? Max_GivePiece : result;
            return result;
        }
        /// <summary>
        /// 组合商品排序
        /// </summary>
        private void AssembleStyleList()
        {

            DbArray modelmainlist = new DbArray();
            DbArray modelassilist = new DbArray();

            // With Byallstyle false, each order line is wrapped in a new DbObject. With it true,
            // the configured MainStyleList is used instead.
            if (!Byallstyle)
            {
                foreach (DbObject item in OrderSubList)
                {
                    modelmainlist.Add(new DbObject(item));
                }
            }
            else
            {
                modelmainlist = MainStyleList;
            }
            // Byallassistyle picks the source for the Assi list in the same way.
            if (!Byallassistyle)
            {
                foreach (DbObject item in OrderSubList)
                {
                    modelassilist.Add(new DbObject(item));
                }
            }
            else
            {
                modelassilist = AssiStyleList;
            }
            // Sales_order below 2 (e.g. 0 or 1) sorts by s_price cheapest first, and any other
            // value sorts most expensive first. LINQ ordering is stable, so equal prices keep
            // their source order.
            string _filter = "s_price";
            // Both lists are replaced on every call, so a second ExecSales does not stack entries
            // from an earlier run.
            MainList = new DbArray();
            AssiList = new DbArray();
            this.MainList.AddRange(Sales_order < 2 ? modelmainlist.OrderBy(i => i.GetDecimal(_filter)) : modelmainlist.OrderByDescending(i => i.GetDecimal(_filter)));
            this.AssiList.AddRange(Sales_order < 2 ? modelassilist.OrderBy(i => i.GetDecimal(_filter)) : modelassilist.OrderByDescending(i => i.GetDecimal(_filter)));
        }
        /// <summary>
        /// Bubble sort over a new DbArray built from list, keyed by the decimal value of field.
        /// sort 1 gives ascending order, sort 2 descending, and any other value returns the
        /// elements unsorted. Example: values 5, 3, 4 with sort 1 become 3, 4, 5.
        /// </summary>
        private DbArray Sort(DbArray list, string field, int sort)
        {
            DbArray _list = new DbArray(list);
            DbObject dbget = new DbObject();
            if (sort == 1)
            {
                // After pass i the largest i + 1 values sit at the end, which is why the inner
                // loop stops i positions earlier.
                for (int i = 0; i < _list.Count() - 1; i++)
                {
                    for (int l = 0; l < _list.Count() - 1 - i; l++)
                    {
                        // The strict comparison never swaps equal values, so ties keep their
                        // relative order.
                        if (_list[l].GetDecimal(field) > _list[l + 1].GetDecimal(field))
                        {
                            dbget = _list[l + 1];
                            _list[l + 1] = _list[l];
                            _list[l] = dbget;
                        }
                    }
                }
            }
            else if (sort == 2)
            {
                // Each pass moves the smallest remaining value to the end of the unsorted part.
                // When i reaches Count - 1 the inner loop has nothing left to compare.
                for (int i = 0; i < _list.Count(); i++)
                {
                    for (int l = 0; l < _list.Count() - 1 - i; l++)
                    {
                        // Strict less-than, so equal values stay in their original order here too.
                        if (_list[l].GetDecimal(field) < _list[l + 1].GetDecimal(field))
                        {
                            dbget = _list[l + 1];
                            _list[l + 1] = _list[l];
                            _list[l] = dbget;
                        }
                    }
                }
            }
            return _list;
        }
    }
}
