/*
 * Two order-promotion calculators share one shape: each is built from the activity settings and
 * the order lines, and ExecSales returns a DbObject with order_id, salessub_id, cxsums, givenums,
 * yhsums, ticket_id, centum, exlist and list. Both first call AssembleStyleList to fill the
 * private MainList and AssiList from the order lines or the given style lists, sorted by s_price,
 * and later steps read those two fields, so that call must come first. The gift calculator sums
 * the main quantities and reports a gift count once a threshold is met. The amount-off calculator
 * counts qualifying pieces by one of three routes kept in ExecRoute, turns the count into a tier
 * and a discount amount, picks the pieces that take part, spreads the discount over them and
 * writes the new prices back into the order lines, or returns null when no tier is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.productsales
{
    /// <summary>
    /// 满赠处理
    /// </summary>
    public class SalesActivityUpXPieceGiveYPieceDomian : ISalesDomain
    {
        #region 属性
        /// <summary>
        /// 优惠商品列表，无分段优选
        /// </summary>
        private DbArray MainList;
        /// <summary>
        /// 处理商品列表，无分段优选
        /// </summary>
        private DbArray AssiList;
        /// <summary>
        /// 执行路线
        /// </summary>
        private int ExecRoute;
        /// <summary>
        /// 订货单id
        /// </summary>
        public string Salessub_id { get; private set; }
        /// <summary>
        /// 订单id
        /// </summary>
        public string Order_id { get; private set; }
        /// <summary>
        /// 最低赠送订量
        /// </summary>
        public decimal InitPiece { get; private set; }
        /// <summary>
        /// 赠送基量
        /// </summary>
        public decimal GivePiece { get; private set; }
        /// <summary>
        /// 是否按日期支持设置
        /// </summary>
        public bool Bydateset { get; private set; }
        /// <summary>
        /// 是否按时间限制设置
        /// </summary>
        public bool Bytimeset { get; private set; }
        /// <summary>
        /// 方案开始日期
        /// </summary>
        public DateTime Programme_begdate { get; private set; }
        /// <summary>
        /// 方案截至日期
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
        /// 是否全客户支持
        /// </summary>
        public bool Byallvipuser { get; private set; }
        /// <summary>
        /// 是否支持全商品
        /// </summary>
        public bool Byallstyle { get; private set; }
        /// <summary>
        /// 是否全处理商品
        /// </summary>
        public bool Byallassistyle { get; private set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public DbArray MainStyleList { get; private set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public DbArray AssiStyleList { get; private set; }
        /// <summary>
        /// 订单商品列表
        /// </summary>
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// 优选排序
        /// </summary>
        public int Sales_order { get; private set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// 活动构造函数
        /// </summary>
        /// <param name="initpiece">最低赠送订量</param>
        /// <param name="givepiece">赠送</param>
        /// <param name="bydateset">是否按日期支持设置</param>
        /// <param name="bytimeset">是否按时间限制设置</param>
        /// <param name="programme_begdate">方案开始日期</param>
        /// <param name="programme_enddate">方案截至日期</param>
        /// <param name="activity_begdate">活动开始日期</param>
        /// <param name="activity_enddate">活动结束日期</param>
        /// <param name="activity_begtime">活动开始时间</param>
        /// <param name="activity_endtime">活动结束时间</param>
        /// <param name="byallvipuser">是否全客户支撑</param>
        /// <param name="byallstyle">是否支持全商品</param>
        /// <param name="byallassistyle">是否全处理商品</param>
        /// <param name="mainStyleList">商品列表</param>
        /// <param name="assiStyleList">处理商品列表</param>
        /// <param name="orderSubList">订单商品列表</param>
        /// <param name="sales_order">优选排序</param>
        public SalesActivityUpXPieceGiveYPieceDomian
        (
            string salessub_id,
            string order_id,
            decimal initpiece,//最低赠送订量
            decimal givepiece,//赠送
            bool bydateset,//是否按日期支持设置
            bool bytimeset,//是否按时间限制设置
            DateTime programme_begdate,//方案开始日期
            DateTime programme_enddate,//方案截至日期
            DateTime activity_begdate,//活动开始日期
            DateTime activity_enddate,//活动截至日期
            string activity_begtime,//活动开始时间
            string activity_endtime,//活动结束时间
            bool byallvipuser,//是否全客户支撑
            bool byallstyle,//是否支持全商品
            bool byallassistyle,//是否全处理商品
            DbArray mainStyleList,//支持享受优惠的商品列表
            DbArray assiStyleList,//支持享受优惠的处理商品ID列表
            DbArray orderSubList,//订单商品列表
            int sales_order
        )
        {
            // Each argument is stored as given, with no checks; nothing is computed until
            // ExecSales, which reads InitPiece, GivePiece, the two all-flags, the two style lists,
            // OrderSubList and the two ids.
            Salessub_id = salessub_id;
            Order_id = order_id;
            InitPiece = initpiece;
            GivePiece = givepiece;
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
        #endregion

        #region 公共方法
        /// <summary>
        /// 执行营销
        /// </summary>
        /// <returns></returns>
        /// <summary>
        /// The discounted lines are the result of ExecSales.
        /// </summary>
        public override DbObject GetDiscountProduct()
        {
            return ExecSales();
        }

        /// <summary>
        /// Builds the gift result: OrderSubList is returned under list as received, no money
        /// discount is given (cxsums and yhsums are 0, exlist is empty), and givenums is the value
        /// from GetSalesGear, either 0 or GivePiece.
        /// </summary>
        public override DbObject ExecSales()
        {
            DbObject returnObject = new DbObject();
            // GetSalesGear sums the MainList filled here, so this call has to come before it.
            AssembleStyleList();
            decimal freq_bool;
            // With InitPiece 5 and GivePiece 1, main lines with nums 2 and 3 total 5, so freq is
            // 1; a total of 4 gives 0.
            decimal freq = GetSalesGear(MainList, AssiList, OrderSubList, out freq_bool);
            returnObject.Add("order_id", Order_id);
            returnObject.Add("salessub_id", Salessub_id);
            returnObject.Add("cxsums", 0);
            returnObject.Add("givenums", freq);
            returnObject.Add("yhsums", 0);
            returnObject.Add("ticket_id", 0);
            returnObject.Add("centum", 0);
            returnObject.Add("exlist" , new DbArray());
            returnObject.Add("list" , OrderSubList);
            return returnObject;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 算出订单该处理活动的可赠送倍数
        /// </summary>
        /// <param name="mainlist">优惠商品列表，无分段优选</param>
        /// <param name="assilist">处理商品列表，无分段优选</param>
        /// <param name="ordersublist">订单商品详细列表，包含不参与营销活动项</param>
        /// <param name="frequrncy">判断数量</param>
        /// <returns></returns>
        private decimal GetSalesGear(DbArray mainlist, DbArray assilist, DbArray ordersublist, out decimal frequrncy)
        {
            // The nums of every main line are added into the out value, which is then compared
            // with InitPiece.
            frequrncy = 0;
            //计算活动当前订单数
            foreach (DbObject mitem in mainlist)
            {
                frequrncy += mitem.GetInt32("nums");
            }
            // Reaching the threshold gives the fixed GivePiece however far it is passed: with
            // InitPiece 5, totals of 5 and 12 both return GivePiece and 4 returns 0. An InitPiece
            // of 0 or below lets even an empty main list qualify.
            if (frequrncy >= InitPiece)
                return GivePiece;
            else
                return 0;
        }

        /// <summary>
        /// 计算赠送货物数量
        /// </summary>
        /// <param name="gears">赠送倍数</param>
        /// <returns></returns>
        private decimal GetGiveNums(decimal gears)
        {
            return gears * GivePiece;
        }

        //组装商品列表
        private void AssembleStyleList()
        {
            DbArray MainGroupList = new DbArray();
            DbArray AssigroupList = new DbArray();
            // When Byallstyle is false the main side is every order line wrapped in a new
            // DbObject; when it is true MainStyleList is used as it is. Byallassistyle picks the
            // assistant side from the order lines or AssiStyleList the same way.
            if (!Byallstyle)
            {
                foreach (DbObject orderSub in OrderSubList)
                {
                    MainGroupList.Add(new DbObject(orderSub));
                }
            }
            else
            {
                MainGroupList = MainStyleList;
            }
            if (!Byallassistyle)
            {
                foreach (DbObject orderSub in OrderSubList)
                {
                    AssigroupList.Add(new DbObject(orderSub));
                }
            }
            else
            {
                AssigroupList = AssiStyleList;
            }
            //排序主商品列表，按展示优先级
            string field = "s_price";
            // Both fields are replaced on every call, so repeated ExecSales runs do not pile up
            // lines.
            MainList = new DbArray();
            AssiList = new DbArray();
            MainList.AddRange(MainGroupList.OrderByDescending(i => i.GetDecimal(field)));
            AssiList.AddRange(AssigroupList.OrderBy(i => i.GetDecimal(field)));
        }
        /// <summary>
        /// 获取订单商品列表剩余数量
        /// </summary>
        /// <param name="ordersublist">订单商品列表</param>
        /// <returns>返回剩余数量</returns>
        private int GetSurplusNums(DbArray ordersublist)
        {
            int i = 0;
            foreach (DbObject ordersub in ordersublist)
            {
                i += ordersub.GetInt32("nums");
            }
            return i;
        }
        #endregion
    }

    /// <summary>
    /// 满减处理
    /// </summary>
    public class SalesActivityXPieceMinusYYuanDomain : ISalesDomain
    {
        #region 属性
        /// <summary>
        /// 优惠商品列表，无分段优选
        /// </summary>
        private DbArray MainList;
        /// <summary>
        /// 处理商品列表，无分段优选
        /// </summary>
        private DbArray AssiList;
        /// <summary>
        /// 执行路线，1-非捆绑非全处理，2-捆绑
        /// </summary>
        private int ExecRoute;
        /// <summary>
        /// 订单商品id
        /// </summary>
        public string Salessub_id { get; private set; }
        /// <summary>
        /// 订单id
        /// </summary>
        public string Order_id { get; private set; }
        /// <summary>
        /// 满折件数
        /// </summary>
        public decimal Piece { get; private set; } = 1;
        /// <summary>
        /// 满折价款
        /// </summary>
        public decimal Price { get; private set; }
        /// <summary>
        /// 是否支持自增
        /// </summary>
        public decimal Increasing_piece { get; private set; }
        /// <summary>
        /// 自增折扣
        /// </summary>
        public decimal Increasing_price { get; private set; }
        /// <summary>
        /// 最高让利价款
        /// </summary>
        public decimal Max_salesprice { get; private set; }
        /// <summary>
        /// 是否捆绑可用
        /// </summary>
        public bool Combination { get; private set; } = false;
        /// <summary>
        /// 是否按日期支持设置
        /// </summary>
        public bool Bydateset { get; private set; }
        /// <summary>
        /// 是否按时间限制设置
        /// </summary>
        public bool Bytimeset { get; private set; }
        /// <summary>
        /// 方案开始日期
        /// </summary>
        public DateTime Programme_begdate { get; private set; }
        /// <summary>
        /// 方案截至日期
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
        /// 是否全客户支持
        /// </summary>
        public bool Byallvipuser { get; private set; }
        /// <summary>
        /// 是否支持全商品
        /// </summary>
        public bool Byallstyle { get; private set; }
        /// <summary>
        /// 是否全处理商品
        /// </summary>
        public bool Byallassistyle { get; private set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public DbArray MainStyleList { get; private set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public DbArray AssiStyleList { get; private set; }
        /// <summary>
        /// 订单商品列表
        /// </summary>
        public DbArray OrderSubList { get; private set; }
        /// <summary>
        /// 优选排序
        /// </summary>
        public int Sales_order { get; private set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// 满折构造             
        /// </summary>
        /// <param name="piece">满折件数</param>
        /// <param name="price">满折折扣</param>
        /// <param name="increasing_piece">是否支持自增</param>
        /// <param name="increasing_price">自增折款</param>
        /// <param name="bydateset">是否按日期支持设置</param>
        /// <param name="bytimeset">是否按时间限制设置</param>
        /// <param name="programme_begdate">方案开始日期</param>
        /// <param name="programme_enddate">方案截至日期</param>
        /// <param name="activity_begdate">活动开始日期</param>
        /// <param name="activity_enddate">活动截至日期</param>
        /// <param name="activity_begtime">活动开始时间</param>
        /// <param name="activity_endtime">活动结束时间</param>
        /// <param name="byallvipuser">是否全客户支撑</param>
        /// <param name="byallstyle">是否支持全商品</param>
        /// <param name="byallassistyle">是否全处理商品</param>
        /// <param name="mainStyleList">商品列表</param>
        /// <param name="assiStyleList">处理商品列表</param>
        /// <param name="orderSubList">订单商品列表</param>
        /// <param name="sales_order">优选排序</param>
        public SalesActivityXPieceMinusYYuanDomain
        (
            string salessub_id,
            string order_id,
            decimal piece,
            decimal price,
            decimal increasing_piece,
            decimal increasing_price,
            decimal max_salesprice,
            bool combination,
            bool bydateset,
            bool bytimeset,
            DateTime programme_begdate,
            DateTime programme_enddate,
            DateTime activity_begdate,
            DateTime activity_enddate,
            string activity_begtime,
            string activity_endtime,
            bool byallvipuser,
            bool byallstyle,
            bool byallassistyle,
            DbArray mainStyleList,
            DbArray assiStyleList,
            DbArray orderSubList,
            int sales_order
        )

        {
            // Each argument is stored as given, with no checks. GetSalesGear divides by Piece when
            // no step is set, so Piece is expected to be nonzero; an Increasing_piece or
            // Increasing_price of 0 turns step tiers off.
            Salessub_id = salessub_id;
            Order_id = order_id;
            Piece = piece;
            Price = price;
            Increasing_piece = increasing_piece;
            Increasing_price = increasing_price;
            Max_salesprice = max_salesprice;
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
        #endregion

        #region 公共方法
        /// <summary>
        /// 执行营销
        /// </summary>
        /// <returns></returns>
        /// <summary>
        /// The discounted lines are the result of ExecSales.
        /// </summary>
        public override DbObject GetDiscountProduct()
        {
            return ExecSales();
        }

        /// <summary>
        /// Runs the amount-off steps in a fixed order. GetSalesGear sets ExecRoute and returns the
        /// tier, and GetSalesOrderList reads ExecRoute to choose pieces; if it ran first on a new
        /// instance, ExecRoute would still be 0 and both of its lists would come back empty.
        /// </summary>
        public override DbObject ExecSales()
        {
            DbObject returnObject = new DbObject();
            // GetSalesGear reads MainList and AssiList, which only exist once this call has filled
            // them.
            AssembleStyleList();
            decimal freq_bool;
            // freq is the tier, while freq_bool receives the counted pieces; the tier sets the
            // discount amount and the piece count drives the piece selection.
            decimal freq = GetSalesGear(MainList, AssiList, OrderSubList, out freq_bool);
            // A tier of 0 means fewer than Piece pieces qualified; null is returned instead of a
            // result object, so callers have to handle null.
            if (freq == 0)
            {
                return null;
            }
            //字段计算供应促销金额
            decimal CxSums = GetCxsums(freq);
            //更新订单商品列表以、可参加活动商品列表
            DbObject execSalesLists = GetSalesOrderList(MainList, AssiList, freq_bool);
            // Because selection uses the piece count and not the tier, Piece 3 with 7 counted
            // pieces gives tier 2 for the amount, yet in route 1 all 7 pieces share that discount.
            DbArray ExecSalesList = GetExecSalesList(execSalesLists);
            //纠正已优惠价款至订单详情单价
            decimal ExecSalesListSums = GetCxSumsAndReassemblySalesList(CxSums, ref ExecSalesList);
            //返参组织
            OrderSubList = GetReassemblyOrderSabList(ExecSalesList, OrderSubList);
            // cxsums is what the taking-part pieces cost after the discount and yhsums is the
            // discount itself: 200 of list value with a discount of 20 gives 180 and 20. exlist
            // holds the taking-part pieces and list the rewritten order lines.
            returnObject.Add("order_id", Order_id);
            returnObject.Add("salessub_id", Salessub_id);
            returnObject.Add("cxsums", ExecSalesListSums);
            returnObject.Add("givenums", 0);
            returnObject.Add("yhsums", CxSums);
            returnObject.Add("ticket_id", 0);
            returnObject.Add("centum", 0);
            returnObject.Add("exlist", ExecSalesList);
            returnObject.Add("list" , OrderSubList);

            return returnObject;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 算出订单该处理活动的可赠送倍数
        /// </summary>
        /// <param name="mainlist">优惠商品列表，无分段优选</param>
        /// <param name="assilist">处理商品列表，无分段优选</param>
        /// <param name="ordersublist">订单商品详细列表，包含不参与营销活动项</param>
        /// <param name="freq">判断数量</param>
        /// <returns></returns>
        private decimal GetSalesGear(DbArray mainlist, DbArray assilist, DbArray ordersublist, out decimal freq)
        {
            freq = 0;
            decimal Result;
            // Without Combination every main piece counts toward the threshold (route 1).
            if (!Combination)
            {
                foreach (DbObject MainList in mainlist)
                {
                    freq += MainList.GetInt32("nums");
                }
                // ExecRoute is kept in a field so that GetSalesOrderList, called later by
                // ExecSales, splits the pieces by the same route.
                ExecRoute = 1;
            }
            else
            {
                //优惠商品列表存在，且订单数量匹配时
                if (JsonHelper.ModelTofastJSON(mainlist) == JsonHelper.ModelTofastJSON(assilist))
                {
                    foreach (DbObject MainList in mainlist)
                    {
                        freq += MainList.GetInt32("nums");
                    }
                    // In route 2 the main and assistant lists serialize to the same JSON, so both
                    // sides draw on one pool and each combination uses two of its pieces; the
                    // total is halved and rounded down, so 5 pieces give 2 and 1 piece gives 0.
                    freq = Math.Floor(Convert.ToDecimal(freq / 2));
                    ExecRoute = 2;
                }
                else//优惠商品列表不存在，或者订单数量不匹配时
                {
                    // Route 3: the lists differ, so a combination needs one main and one assistant
                    // piece and the smaller total sets the count; 6 main and 4 assistant pieces
                    // give 4.
                    int MainTotal = 0, AssiTotal = 0;
                    foreach (DbObject MainList in mainlist)
                    {
                        MainTotal += MainList.GetInt32("nums");
                    }
                    foreach (DbObject AssiList in assilist)
                    {
                        AssiTotal += AssiList.GetInt32("nums");
                    }
                    freq = MainTotal > AssiTotal ? AssiTotal : MainTotal;
                    ExecRoute = 3;
                }
            }
            // Below Piece no tier is reached. With no step (either step value 0) the tier is the
            // number of whole Pieces that fit, so Piece 3 and 7 pieces give 2.
            if (freq < this.Piece)
            {
                Result = 0;
            }
            else if (Increasing_piece == 0 || Increasing_price == 0)
            {
                Result = Math.Floor(freq / Piece);
            }
            else if (freq < Piece + Increasing_piece)
            {
                // With Piece 3 and Increasing_piece 2, counts 3 and 4 stay at tier 1; a count of 5
                // goes on to the step formula and gives 2.
                Result = 1;
            }
            else
            {
                // Without step increases, the tier count is floored. Here the extra steps are
                // floored too, so only whole steps count. For example, with Piece 3,
                // Increasing_piece 2 and 8 pieces, the tier is 1 + floor(5/2) = 3.
                Result = 1 + Math.Floor((freq - Piece) / Increasing_piece);
            }
            return Result;
        }

        /// <summary>
        /// 计算优惠金额
        /// </summary>
        /// <param name="freq">优惠倍数</param>
        /// <returns></returns>
        private decimal GetCxsums(decimal freq)
        {
            decimal returnd;
            // The uncapped amount is Price at tier 1 and Price plus (tier - 1) times
            // Increasing_price above it: Price 10, Increasing_price 5 and tier 3 give 20.
            // Max_salesprice caps it only when it is positive, above Price and below that amount,
            // so a cap of 15 yields 15 while a cap of 8 or 0 leaves 20. With Increasing_price 0
            // every tier yields just Price.
            returnd = Max_salesprice > 0 && Max_salesprice > Price && (Max_salesprice < (freq == 1 ? Price : (Price + (freq - 1) * Increasing_price))) ? Max_salesprice : (freq == 1 ? Price : (Price + (freq - 1) * Increasing_price));
            return returnd;
        }

        /// <summary>
        /// 组织主辅商品匹配列表
        /// </summary>
        /// <param name="mainlist">优惠主商品列表</param>
        /// <param name="assilist">优惠辅商品列表</param>
        /// <param name="freq">参与活动的商品数量</param>
        /// <returns></returns>
        private DbObject GetSalesOrderList(DbArray mainlist, DbArray assilist, decimal freq)
        {
            // Splits the qualifying pieces into a main list and an assistant list by the ExecRoute
            // that GetSalesGear set; freq here is the counted piece number, not the tier. Any
            // other ExecRoute value leaves both lists empty.
            DbObject returnObject = new DbObject();
            DbArray OrderMainList = new DbArray();
            DbArray OrderAssiList = new DbArray();
            DbObject MainList1;
            decimal MainPiece = freq;

            // In route 1 freq is the total of the main nums, so while it is above zero every main
            // line is added; a line is cut to MainPiece only if its own nums exceed that whole
            // count, and its sums is not rescaled. These are the MainList objects themselves, not
            // new DbObject instances, so later Set calls change the MainList entries too.
            if (ExecRoute == 1)
            {
                foreach (DbObject ordermain in mainlist)
                {
                    if (freq > 0)
                    {
                        if (ordermain.GetDecimal("nums") > MainPiece)
                        {
                            ordermain.Set("nums", MainPiece);
                        }
                        OrderMainList.Add(ordermain);
                    }
                }
            }
            else if (ExecRoute == 2)
            {
                foreach (DbObject ordermain in mainlist)
                {
                    MainList1 = new DbObject(ordermain);
                    // Lines with one piece go to main when both lists are the same length, and to
                    // assistant otherwise. Each split below adds one line to each side, so the
                    // main list is never more than one line ahead, and single pieces alternate
                    // main, assistant, main.
                    if (freq > 0 && ordermain.GetInt32("nums") == 1)
                    {
                        if (OrderMainList.Count() == OrderAssiList.Count())
                        {
                            OrderMainList.Add(MainList1);
                        }
                        else
                        {
                            OrderAssiList.Add(MainList1);
                        }
                    }
                    else if (freq > 0)
                    {
                        decimal Main, Assi;
                        // A larger line is halved, so nums 5 gives Main 2 and Assi 3. When the
                        // lists are level, the main side takes the larger half; when main is one
                        // line ahead, it takes the smaller half.
                        Main = Math.Floor(ordermain.GetDecimal("nums") / 2);
                        Assi = Math.Ceiling(ordermain.GetDecimal("nums") / 2);
                        if (OrderMainList.Count() <= OrderAssiList.Count())
                        {
                            // Each list gets its own copy of the line, with its own nums and sums.
                            MainList1.Set("nums", Assi);
                            MainList1.Set("sums", ordermain.GetDecimal("sums") * Assi / MainList1.GetDecimal("nums"));
                            OrderMainList.Add(MainList1);
                            MainList1 = new DbObject(ordermain);
                            MainList1.Set("nums", Main);
                            MainList1.Set("sums", MainList1.GetDecimal("sums") * Main / MainList1.GetDecimal("nums"));
                            OrderAssiList.Add(MainList1);
                        }
                        else
                        {
                            MainList1.Set("nums", Main);
                            MainList1.Set("sums", MainList1.GetDecimal("sums") * Main / MainList1.GetDecimal("nums"));
                            OrderMainList.Add(MainList1);
                            MainList1 = new DbObject(ordermain);
                            MainList1.Set("nums", Assi);
                            MainList1.Set("sums", MainList1.GetDecimal("sums") * Assi / MainList1.GetDecimal("nums"));
                            OrderAssiList.Add(MainList1);
                        }
                    }
                }
            }
            else if (ExecRoute == 3)
            {
                decimal MainFrequncy, AssiFrequncy;
                // The usable count is split evenly between the main and assistant side. An odd
                // count gives the extra piece to the main side; for example, 5 becomes 3 and 2.
                MainFrequncy = Math.Ceiling(freq / 2);
                AssiFrequncy = Math.Floor(freq / 2);
                DbObject item;
                foreach (DbObject ordermain in mainlist)
                {
                    // Main lines are taken in MainList order, which follows the s_price sort,
                    // until MainFrequncy runs out. A line that fits whole keeps its sums, and a
                    // partly taken line gets sums scaled by the share taken: nums 4, sums 400 and
                    // 3 still needed give nums 3 and sums 300.
                    if (MainFrequncy > 0)
                    {
                        item = new DbObject(ordermain);
                        item.Set("nums", MainFrequncy > ordermain.GetInt32("nums") ? ordermain.GetInt32("nums") : MainFrequncy);
                        item.Set("sums", MainFrequncy > ordermain.GetInt32("nums") ? ordermain.GetDecimal("sums") : ordermain.GetDecimal("sums") * MainFrequncy / ordermain.GetInt32("nums"));
                        OrderMainList.Add(item);
                        MainFrequncy -= item.GetDecimal("nums");
                    }
                }
                // Assistant lines are filled the same way from AssiFrequncy; with 6 main and 4
                // assistant pieces, freq 4 gives 2 to each side.
                foreach (DbObject orderassi in assilist)
                {
                    if (freq > 0)
                    {
                        if (AssiFrequncy > 0)
                        {
                            item = new DbObject(orderassi);
                            item.Set("nums", AssiFrequncy > orderassi.GetInt32("nums") ? orderassi.GetInt32("nums") : AssiFrequncy);
                            item.Set("sums", AssiFrequncy > orderassi.GetInt32("nums") ? orderassi.GetDecimal("sums") : orderassi.GetDecimal("sums") * AssiFrequncy / orderassi.GetInt32("nums"));
                            OrderAssiList.Add(item);
                            AssiFrequncy -= item.GetDecimal("nums");
                        }
                    }
                }
            }
            // GetExecSalesList reads the two lists back under these exact keys.
            returnObject.Add("ExecMainList", OrderMainList);
            returnObject.Add("ExecAssiList", OrderAssiList);

            return returnObject;
        }

        /// <summary>
        /// 获取实际享受优惠列表
        /// </summary>
        /// <param name="execSalesLists">商品列表</param>
        /// <returns></returns>
        private DbArray GetExecSalesList(DbObject execSalesLists)
        {
            DbArray ExecMainList = execSalesLists.GetArray("ExecMainList");
            DbArray ExecAssiList = execSalesLists.GetArray("ExecAssiList");
            // Merges the assistant side into the main side by clothing_id. An assistant entry with
            // no main match is appended; otherwise its nums and sums are added onto every main
            // entry with that clothing_id. The main array itself is changed and returned, so in
            // route 1, where the assistant list is empty, it comes back as it was.
            foreach (var aitem in ExecAssiList)
            {
                //存在处理商品时，否则直接赋值
                if (ExecMainList.Where(r => r.GetString("clothing_id") == aitem.GetString("clothing_id")).Count() < 1)
                {
                    ExecMainList.Add(aitem);
                    continue;
                }
                foreach (DbObject eitem in ExecMainList)
                {
                    if (eitem.GetString("clothing_id") == aitem.GetString("clothing_id"))
                    {
                        // Main A with nums 2 and sums 200 plus assistant A with nums 1 and sums
                        // 100 becomes one A entry with nums 3 and sums 300.
                        eitem.Set("nums", eitem.GetInt32("nums") + aitem.GetInt32("nums"));
                        eitem.Set("sums", eitem.GetDecimal("sums") + aitem.GetDecimal("sums"));
                    }
                }
            }
            return ExecMainList;
        }

        /// <summary>
        /// 计算每件商品实际购买价款，均价值差
        /// </summary>
        /// <param name="yhsums">总差价</param>
        /// <param name="execSalesList">受惠商品列表</param>
        /// <returns></returns>
        public decimal GetCxSumsAndReassemblySalesList(decimal yhsums, ref DbArray execSalesList)
        {
            // The incoming sums fields are not read: the list value is rebuilt from nums times
            // s_price, and the discount is spread by one common ratio. Entries of 2 × 50 and 1 ×
            // 100 give 200; a discount of 20 gives ratio 0.9, new sums of 90 and 90, s_price 45
            // and 90, and a return of 180.
            decimal sums = 0;
            foreach (DbObject eitem in execSalesList)
            {
                sums += eitem.GetDecimal("nums") * eitem.GetDecimal("s_price");
            }
            // An empty list or an all-zero total makes sums 0, and this decimal division then
            // throws DivideByZeroException.
            decimal ratio = (sums - yhsums) / sums;
            foreach (DbObject eitem in execSalesList)
            {
                // s_price is reset from the new sums, so afterwards exc_sums equals sums and
                // exc_price is the discounted unit price for every entry.
                eitem.Set("sums", eitem.GetDecimal("nums") * eitem.GetDecimal("s_price") * ratio);
                eitem.Set("s_price", eitem.GetDecimal("sums") / eitem.GetDecimal("nums"));
                eitem.Set("exc_sums", eitem.GetDecimal("sums"));
                eitem.Set("exc_price", eitem.GetDecimal("s_price"));
            }
            return sums - yhsums;
        }

        /// <summary>
        /// 纠正订单商品列表的更新
        /// </summary>
        /// <param name="execSalesList">受惠列表</param>
        /// <param name="orderSubList">订单列表</param>
        /// <returns></returns>
        private DbArray GetReassemblyOrderSabList(DbArray execSalesList, DbArray orderSubList)
        {
            //分离出已参与的部分
            foreach (DbObject orderSub in orderSubList)
            {
                foreach (DbObject execSale in execSalesList)
                {
                    // Pieces outside the promotion keep the line's s_price, and pieces inside
                    // bring in their discounted sums. A line with nums 3, s_price 100 and sums
                    // 300, matched by nums 2 and sums 180, gets sums 280, s_price and exc_price of
                    // about 93.33, exc_ratio 280/300 and ysums 300.
                    if (orderSub.GetString("clothing_id") == execSale.GetString("clothing_id"))
                    {
                        //未参与部分应该款
                        orderSub.Set("ysums", orderSub.GetDecimal("sums"));
                        //未参与部分实际款
                        orderSub.Set("sums", orderSub.GetDecimal("s_price") * (orderSub.GetDecimal("nums") - execSale.GetDecimal("nums")) + execSale.GetDecimal("sums"));
                        orderSub.Set("s_price", orderSub.GetDecimal("sums") / orderSub.GetInt32("nums"));
                        orderSub.Set("exc_ratio", orderSub.GetDecimal("sums") / orderSub.GetDecimal("ysums"));
                        orderSub.Set("exc_sums", orderSub.GetDecimal("sums"));
                        orderSub.Set("exc_price", orderSub.GetDecimal("sums") / orderSub.GetInt32("nums"));
                    }
                }
            }
            // The order lines are changed in place and the same array is returned, which ExecSales
            // stores back in OrderSubList; lines with no matching clothing_id stay as they were.
            return orderSubList;
        }

        //组装商品列表
        private void AssembleStyleList()
        {
            DbArray MainGroupList = new DbArray();
            DbArray AssigroupList = new DbArray();
            // As in SalesActivityUpXPieceGiveYPieceDomian, the main side is the order lines
            // wrapped in new DbObject instances when Byallstyle is false, and MainStyleList itself
            // when it is true; Byallassistyle picks the assistant side the same way.
            if (!Byallstyle)
            {
                foreach (DbObject orderSub in OrderSubList)
                {
                    MainGroupList.Add(new DbObject(orderSub));
                }
            }
            else
            {
                MainGroupList = MainStyleList;
            }
            if (!Byallassistyle)
            {
                foreach (DbObject orderSub in OrderSubList)
                {
                    AssigroupList.Add(new DbObject(orderSub));
                }
            }
            else
            {
                AssigroupList = AssiStyleList;
            }
            //排序主商品列表，按展示优先级
            string field = "s_price";
            // Both fields are rebuilt from nothing on each call, so earlier runs leave no lines
            // behind.
            MainList = new DbArray();
            AssiList = new DbArray();

            // A Sales_order below 2 sorts by s_price ascending and any other value sorts
            // descending, with both sides in the same direction. This order decides which pieces
            // route 3 takes first; with ascending order the cheapest lines fill MainFrequncy and
            // AssiFrequncy. When both lists come from the order lines, it also keeps them in the
            // same order, which the route 2 JSON comparison in GetSalesGear depends on.
            MainList.AddRange(Sales_order < 2 ? MainGroupList.OrderBy(i => i.GetDecimal(field)) : MainGroupList.OrderByDescending(i => i.GetDecimal(field)));

            //排序主商品列表，按处理优先级
            AssiList.AddRange(Sales_order < 2 ? AssigroupList.OrderBy(i => i.GetDecimal(field)) : AssigroupList.OrderByDescending(i => i.GetDecimal(field)));
        }

        /// <summary>
        /// 排序方法
        /// </summary>
        /// <param name="list">需要排序的列表</param>
        /// <param name="field">排序字段</param>
        /// <param name="sort">排序方式：1-升序排序，2-降序排序</param>
        /// <returns></returns>
        private DbArray Sort(DbArray list, string field,int sort)
        {
            DbArray array = new DbArray(list);
            DbObject item = new DbObject();
            if(sort == 1)
            {
                for (int i = 0; i < array.Count() - 1; i++)
                {
                    for (int a = 0; a < array.Count() - 1 - i; a++)
                    {
                        if (array[a].GetDecimal(field) > array[a + 1].GetDecimal(field))
                        {
                            //排序处理
                            item = array[a+1];
                            array[a + 1] = array[a];
                            array[a] = item;
                        }
                    }
                }
            }
            else if (sort == 2)
            {
                for (int i = 0; i < array.Count(); i++)
                {
                    for (int a = 0; a < array.Count() - 1 - i; a++)
                    {
                        if (array[a].GetDecimal(field) < array[a + 1].GetDecimal(field))
                        {
                            //排序处理
                            item = array[a + 1];
                            array[a + 1] = array[a];
                            array[a] = item;
                        }
                    }
                }
            }
            return array;
        }
        #endregion
    }
}
