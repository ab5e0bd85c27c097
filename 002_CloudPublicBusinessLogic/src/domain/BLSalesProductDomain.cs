/*
 * Runs sales promotions against a stored order and records the result, and also previews the
 * programmes now in force for that order. ExecSalesProgramme and ExecSalesActivity load the order
 * and its lines, pick promotion rows, and pass them to ExecSales. ExecSales runs each activity
 * through ExecActivity's rule objects in list order, so each activity works on the line list left
 * by the one before. Inside one database transaction it writes activity rows, detail rows and a
 * header row, spreads the result back over the stored lines by quantity, rounds with the order's
 * P1102/P1103 settings, lets the last line absorb the remainder, and updates the order totals.
 * GetProdSalesInfos, behind the GetIsCombinationStyle API method, first runs that execution and
 * then evaluates the current programmes through SalesActivity, inserting one row per discounted
 * item.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public.DataAccess.domain;
using Cloud.Public.Domain.productsales;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.domain
{
    /// <summary>
    /// Members use self to get the database handle (GetDbBase), fresh row ids (NewId), request
    /// values (Get) and parameter checks (CheckStringParams), alongside the this.Check* helpers;
    /// the same DbBase is then handed down through every private helper rather than opened again.
    /// </summary>
    [global::Cloud.Public.ApiAttr("促销")]
    public class BLSalesProductDomain : BaseBusiness
    {
        #region 获取订单商品活动信息
        /// <summary>
        /// 根据订单id获取商品销售明细
        /// </summary>
        /// <param name="order_id">订单Id</param>
        /// <returns>查询结果集</returns>
        public DbArray GetProdSalesInfos(String order_id) {
            // The connection opened here is disposed when the block ends, and the same DbBase is
            // passed to the execution call and to every read below, so all of them share one
            // handle.
            using (DbBase db = self.GetDbBase()) {
                // activityType is set to 0 right here, so the programme branch is the one that
                // runs: promotions are executed and written for the order before any of the reads
                // that follow.
                int activityType = 0;
                //执行查询
                if (activityType == 0)
                {
                    // An empty programme id and sales_order 1 are passed. The returned string (new
                    // header id, no-match message or null) is not inspected, so an empty or failed
                    // run still falls through to the queries below.
                    ExecSalesProgramme(db,order_id, "",1);
                }
                else
                {
                    ExecSalesActivity(db, order_id, "", 1);
                }
                self.CheckStringParams("order_id", order_id);
                DbArray results = new DbArray();
                DASalesProductDomain da = new DASalesProductDomain();
                //查询订单数据
                DbObject orderinfos = GetOrderInfos(db,da,order_id);
                // A missing order gives null rather than an empty DbArray, so the caller receives
                // either null or an array of id objects.
                if (orderinfos == null) {
                    return null;
                }
                // depot_id and vip_typeid from the order row decide which programmes
                // GetSalesProgramme returns for the preview.
                String depot_id = orderinfos.GetString("depot_id");
                String viptype_id = orderinfos.GetString("vip_typeid");
                // The same db handle is passed on, so the reads below see whatever the execution
                // call above committed.
                return GetProdSalesOrderInfosByProgramme(db,orderinfos,order_id, depot_id, viptype_id);
               
            }
        }
        /// <summary>
        /// Evaluates every programme valid for the depot and VIP type against the order's lines,
        /// then stores each non-null result's item list through AddOrderSalesPros. The returned
        /// array holds only {id} objects for the rows just inserted, in programme order and then
        /// item order. A programme whose rule gives null, including one with an act_id that
        /// SalesActivity has no case for, adds nothing. No BeginTransaction or Commit is called in
        /// this method.
        /// </summary>
        public DbArray GetProdSalesOrderInfosByProgramme(DbBase db,DbObject orderinfos,String order_id, String depot_id, String viptype_id) {
            DASalesProductDomain da = new DASalesProductDomain();
            DbArray data = new DbArray();
            DbArray dataList = new DbArray();
            //查询订单数据
            DbArray OrderSubList = GetOrderSubList(db,da,order_id);
            //查询活动
            DbArray Programmelist = GetSalesProgramme(db, da, depot_id, viptype_id);
            // Despite its name, the loop variable is a whole programme row; SalesActivity reads
            // id, act_id, act_params, the flags, and the date and time fields from it.
            foreach (DbObject activity_id in Programmelist) {
                DbObject sales = SalesActivity(db, da, activity_id, orderinfos, OrderSubList, order_id);
                if (sales != null)
                {
                    dataList.Add(sales);
                }
            }
            foreach (DbObject items in dataList)
            {
                // Each stored result must carry its own id and a list array; AddOrderSalesPros
                // inserts one row per list entry and returns their new ids, which are flattened
                // into data.
                DbArray proList = AddOrderSalesPros(db, da, items, order_id);
                foreach (DbObject item2 in proList) {
                    data.Add(item2);
                }
                
            }
                return data;
        }

        /// <summary>
        /// Evaluates one activity, selected by activity_id and depot_id, against the order's lines
        /// through SalesActivity, which only computes a discount result. When several rows match,
        /// only the first is used. When none match, the result is an object whose res entry is
        /// "101"; a matched row with an act_id outside SalesActivity's cases gives null.
        /// </summary>
        public DbObject GetProdSalesOrderInfosByActivity(DbBase db, String order_id, String activity_id, String depot_id, String vipcard_id)
        {
            DASalesProductDomain da = new DASalesProductDomain();
            DbObject orderinfos = new DbObject();
            DbArray OrderSubList = GetOrderSubList(db,da,order_id);
            DbArray data = GetSalesActivity(db, da, activity_id, depot_id);
            if (data.Count() > 0)
            {
                // An empty DbObject is passed in the orderInfos position.
                return SalesActivity(db, da, data[0], new DbObject(), OrderSubList, order_id);
            }
            else {
                return new DbObject("res", "101");
            }
        }
        /// <summary>
        /// Reads order_id from the request through .Value, runs GetProdSalesInfos (which executes
        /// promotions and inserts rows before returning) and puts the JSON form of its array into
        /// Data.
        /// </summary>
        [ApiAttr("test.test.GetIsCombinationStyle", "获取促销组合")]
        public CloudDataEntity GetIsCombinationStyle() {
            return new CloudDataEntity { Data = JsonHelper.ModelToJson(this.GetProdSalesInfos(self.Get("order_id").Value)) };
        }
        /// <summary>
        /// 促销方案
        /// </summary>
        /// <returns></returns>
        private DbObject SalesProgramme(DbBase db,DASalesProductDomain da,String activity_id,String depot_id,DbArray SalesActivityList, DbArray OrderSubList,String order_id){
            // Builds one object keyed by each activity's act_name, holding that activity's
            // discount result, plus a nums entry with the total entry count of all results.
            // SalesActivity, with its style queries, runs twice per activity: once for the stored
            // value and once for the count. Example: two activities whose results have 3 and 2
            // entries give nums 5.
            DbObject data = new DbObject();
            DbArray ActivityInfo = GetSalesActivity(db, da, activity_id, depot_id);
            int num = 0;
            foreach (DbObject item in SalesActivityList)
            {
                data.Add(item.GetString("act_name"), SalesActivity(db, da, item, new DbObject(), OrderSubList, order_id));
                num+=SalesActivity(db, da, item, new DbObject(), OrderSubList, order_id).Count();
            }
            data.Add("nums", num);
            return data;
        }
        
        /// <summary>
        /// 活动
        /// </summary>
        /// <returns></returns>
        private DbObject SalesActivity(DbBase db, DASalesProductDomain da, DbObject ActivityInfo, DbObject orderInfos, DbArray OrderSubList, String order_id) {
            // Preview path for one activity row: loads the main, secondary and gift style lists,
            // parses act_params, builds the rule object for act_id 2, 7, 8 or 9 with sales_order
            // 0, and returns GetDiscountProduct's result. ExecSales is not called here.
            String OrderSubStr=GetOrderSunStr(db,da,OrderSubList);
            DbArray MainStyles = GetMainStyleList(db,da, ActivityInfo, order_id);
            DbArray AssiStyles = GetAssiStyleList(db, da, ActivityInfo, order_id);
            DbArray GiveStyles = GetSalesGiveStyleList(db,da, ActivityInfo);
            // act_params is a JSON object whose P1001, P1002 and following keys become the rule's
            // decimal and boolean settings; how many keys are read, and which are booleans,
            // differs per case.
            DbObject ActivityParams=JsonHelper.JsonToDbObject(ActivityInfo.GetString("act_params"));
            ISalesDomain act;
            // This switch reads the unprefixed column names (act_id, byallstyle,
            // programme_begdate, activity_begtime and so on) found on GetSalesActivity and
            // GetSalesProgramme rows, unlike ExecActivity, which reads salesact_-prefixed columns.
            switch (ActivityInfo.GetString("act_id")) { 
                case "2":
                    // Each rule gets the activity id, order id, P-parameters, the two byall flags,
                    // the date and time flags, programme and activity date strings, the daily time
                    // strings, the style lists and the order lines, with 0 as sales_order.
                    act = new SalesActivityXPieceYDiscountDomain(ActivityInfo.GetString("id"), 
                        order_id, 
                        ActivityParams.GetDecimal("P1001"), 
                        ActivityParams.GetDecimal("P1002"), 
                        ActivityParams.GetDecimal("P1003"), 
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetBoolean("P1006"),
                        ActivityInfo.GetBoolean("byallstyle"),
                        ActivityInfo.GetBoolean("byallassistyle"),
                        ActivityInfo.GetBoolean("bydateset"),
                        ActivityInfo.GetBoolean("bytimeset"),
                        ActivityInfo.GetString("programme_begdate"),
                        ActivityInfo.GetString("programme_enddate"),
                        ActivityInfo.GetString("activity_begdate"),
                        ActivityInfo.GetString("activity_enddate"),
                        ActivityInfo.GetValue("activity_begtime").ToString(),
                        ActivityInfo.GetValue("activity_endtime").ToString(),
                        MainStyles,
                        AssiStyles,
                        OrderSubList, 0);
                    break;
                case "7":
                    // Case 7 reads six decimal parameters, including P1006, and passes the gift
                    // style list in the slot where cases 2 and 9 pass the secondary styles.
                    act = new SalesActivityXYuanYPieceDomain(ActivityInfo.GetString("id"),
                         order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetDecimal("P1006"),
                        ActivityInfo.GetBoolean("byallstyle"),
                        ActivityInfo.GetBoolean("byallassistyle"),
                        ActivityInfo.GetBoolean("bydateset"),
                        ActivityInfo.GetBoolean("bytimeset"),
                        ActivityInfo.GetString("programme_begdate"),
                        ActivityInfo.GetString("programme_enddate"),
                        ActivityInfo.GetString("activity_begdate"),
                        ActivityInfo.GetString("activity_enddate"),
                        ActivityInfo.GetValue("activity_begtime").ToString(),
                        ActivityInfo.GetValue("activity_endtime").ToString(),
                        MainStyles,
                        GiveStyles,
                        OrderSubList, 0);
                    break;
                case "8":
                    // Case 8 reads only P1001 and takes the main style list alone, with no
                    // secondary or gift list.
                    act = new SalesActivityAllDiscountDomain(ActivityInfo.GetString("id"),
                         order_id,
                        ActivityParams.GetDecimal("P1001"),
                         
                        ActivityInfo.GetBoolean("byallstyle"),
                        ActivityInfo.GetBoolean("byallassistyle"),
                        ActivityInfo.GetBoolean("bydateset"),
                        ActivityInfo.GetBoolean("bytimeset"),
                        ActivityInfo.GetString("programme_begdate"),
                        ActivityInfo.GetString("programme_enddate"),
                        ActivityInfo.GetString("activity_begdate"),
                        ActivityInfo.GetString("activity_enddate"),
                        ActivityInfo.GetValue("activity_begtime").ToString(),
                        ActivityInfo.GetValue("activity_endtime").ToString(),
                        MainStyles,
                        OrderSubList, 0);
                    break;
                case "9":
                    act = new SalesActivityAPriceDomain(ActivityInfo.GetString("id"),
                         order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetBoolean("P1005"),
                        ActivityInfo.GetBoolean("byallstyle"),
                        ActivityInfo.GetBoolean("byallassistyle"),
                        ActivityInfo.GetBoolean("bydateset"),
                        ActivityInfo.GetBoolean("bytimeset"),
                        ActivityInfo.GetString("programme_begdate"),
                        ActivityInfo.GetString("programme_enddate"),
                        ActivityInfo.GetString("activity_begdate"),
                        ActivityInfo.GetString("activity_enddate"),
                        ActivityInfo.GetValue("activity_begtime").ToString(),
                        ActivityInfo.GetValue("activity_endtime").ToString(),
                        MainStyles,
                        AssiStyles,
                        OrderSubList, 0);
                    break;
                default:
                    act = null;
                    break;
            }
            // The default case leaves act null, so an unknown act_id gives null.
            return act == null ? null : act.GetDiscountProduct(); 
        }

        /// <summary>
        /// 判断商品是否为组合商品
        /// </summary>
        /// <param name="db"></param>
        /// <param name="salessub_id"></param>
        /// <returns></returns>
        private Boolean GetIsCombinationStyle(DbBase db, String salessub_id)
        {
            // Loads the activity settings for one sales line and reports whether the parameter
            // numbered after the entry count holds "True". For example, act_params with six
            // entries is checked at key P1006. No record, or blank act_params, gives false.
            DASalesProductDomain da = new DASalesProductDomain();
            Boolean flag = false;
            DbObject item = da.GetIsCombinationStyle(db, salessub_id);
            if (item != null && !String.IsNullOrWhiteSpace(item.GetString("act_params")))
            {
                DbObject json = JsonHelper.JsonToDbObject(item.GetString("act_params"));
                // The value is compared as a string; a .NET boolean true stringifies as "True", so
                // a stored true passes, while text such as "true" or "1" gives false.
                flag = json["P100" + json.Count].ToString() == "True";
            }
            return flag;
        }
        /// <summary>
        /// 拼接订单款式id
        /// </summary>
        /// <param name="da"></param>
        /// <param name="OrderSubList"></param>
        /// <returns></returns>
        private String GetOrderSunStr(DbBase db,DASalesProductDomain da,DbArray OrderSubList) {
            // Joins the id of every line with no separator, so ids "a1" and "b2" give "a1b2"; an
            // empty list gives an empty string.
            StringBuilder str = new StringBuilder();
            foreach (DbObject item in OrderSubList)
            {
                str.Append(item.GetString("id"));
            }
            return str.ToString();
        }
        /// <summary>
        /// 获取订单信息
        /// </summary>
        /// <param name="da"></param>
        /// <param name="order_id"></param>
        /// <returns></returns>
        private DbObject GetOrderInfos(DbBase db,DASalesProductDomain da, String order_id)
        {
          // The preview path reads the order through da.GetOrderInfos, while ExecSalesProgramme
          // and ExecSalesActivity call da.GetOrderInfo.
          return da.GetOrderInfos(db,order_id);
        }

        /// <summary>
        /// 查询订单款式列表
        /// </summary>
        /// <param name="da"></param>
        /// <param name="order_id"></param>
        /// <returns></returns>
        private DbArray GetOrderSubList(DbBase db,DASalesProductDomain da, String order_id)
        {
            // Likewise da.GetOrderSubList here, while the execution path calls da.GetOrdersubList.
            return da.GetOrderSubList(db, order_id);
        }

        /// <summary>
        /// 获取促销活动设置
        /// </summary>
        /// <param name="da"></param>
        /// <param name="activity_id"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        private DbArray GetSalesActivity(DbBase db, DASalesProductDomain da, String activity_id, String depot_id)
        {
            // Returns every activity row matching the id and depot;
            // GetProdSalesOrderInfosByActivity takes index 0 when there is at least one.
            return da.GetSalesActivityList(db, activity_id, depot_id);
        }
        /// <summary>
        /// 获取促销方案设置
        /// </summary>
        /// <param name="da"></param>
        /// <param name="depot_id"></param>
        /// <param name="viptype_id"></param>
        /// <returns></returns>
        private DbArray GetSalesProgramme(DbBase db, DASalesProductDomain da, String depot_id, String viptype_id)
        {
            // Keeps only the programme rows in force now. The current date and time come from each
            // row's own NOWDATE and NOWTIME columns, not the local clock. bydateset chooses
            // between the programme date range and the activity date range, and bytimeset adds a
            // daily time window; every bound is inclusive, so a row whose end equals NOWDATE is
            // still kept. A row whose flags are not 0 or 1 matches no branch and is dropped.
            DbArray data = new DbArray();
            DbArray list = da.GetSalesProgrammeList(db, depot_id, viptype_id);
            foreach (DbObject item in list)
            {
                if (item.GetInt32("bydateset") == 0 && item.GetInt32("bytimeset") == 0 
                    && item.GetDateTime("programme_begdate") <= item.GetDateTime("NOWDATE") 
                    && item.GetDateTime("programme_enddate") >= item.GetDateTime("NOWDATE"))
                {
                    data.Add(item);
                }
                else if (item.GetInt32("bydateset") == 0 && item.GetInt32("bytimeset") == 1 
                    && item.GetDateTime("programme_begdate") <= item.GetDateTime("NOWDATE") 
                    && item.GetDateTime("programme_enddate") >= item.GetDateTime("NOWDATE")
                    && item.GetDateTime("activity_begtime")<=item.GetDateTime("NOWTIME")
                    && item.GetDateTime("activity_endtime")>=item.GetDateTime("NOWTIME")
                    )
                {
                    data.Add(item);
                }
                else if (item.GetInt32("bydateset") == 1 && item.GetInt32("bytimeset") == 0
                    && item.GetDateTime("activity_begdate") <= item.GetDateTime("NOWDATE")
                    && item.GetDateTime("activity_enddate") >= item.GetDateTime("NOWDATE"))
                {
                    data.Add(item);
                }
                else if (item.GetInt32("bydateset") == 1 && item.GetInt32("bytimeset") == 1
                    && item.GetDateTime("activity_begdate") <= item.GetDateTime("NOWDATE")
                    && item.GetDateTime("activity_enddate") >= item.GetDateTime("NOWDATE")
                    && DateTime.Parse(item.GetValue("activity_begtime").ToString()) <= item.GetDateTime("NOWTIME")
                    && DateTime.Parse(item.GetValue("activity_endtime").ToString()) >= item.GetDateTime("NOWTIME")
                    )
                {
                    data.Add(item);
                }
            }
            return data;
        }

        /// <summary>
        /// 获取可用的主款风格
        /// </summary>
        /// <returns></returns>
        private DbArray GetMainStyleList(DbBase db, DASalesProductDomain da, DbObject ActivityInfo, String orderId)
        {
            // Used by the preview path, which passes the activity id, order id and both flags and
            // always queries; the execution path uses GetSalesMainStyleList instead.
            return da.GetMainStyleList(db, ActivityInfo.GetString("id"), orderId, ActivityInfo.GetBoolean("bydateset"), ActivityInfo.GetBoolean("bytimeset"));
        }

        /// <summary>
        /// 获取可用的副款风格
        /// </summary>
        /// <returns></returns>
        private DbArray GetAssiStyleList(DbBase db, DASalesProductDomain da, DbObject ActivityInfo, String orderId)
        {
            // Preview counterpart of GetSalesAssiStyleList; it always queries, whatever
            // byallassistyle holds.
            return da.GetAssiStyleList(db, ActivityInfo.GetString("id"), orderId, ActivityInfo.GetBoolean("bydateset"), ActivityInfo.GetBoolean("bytimeset"));
        }

        /// <summary>
        /// 获取可用的赠送款风格
        /// </summary>
        /// <returns></returns>
        private DbArray GetSalesGiveStyleList(DbBase db, DASalesProductDomain da, DbObject ActivityInfo)
        {
            // Gift styles are looked up by activity id alone; no order id or flags are passed.
            return da.GetSalesGiveStyleList(db, ActivityInfo.GetString("id"));
        }

        /// <summary>
        /// 获取订单商品的销售可选用的开始-结束时间
        /// </summary>
        /// <param name="salessub_id"></param>
        /// <returns></returns>
        private DbObject GetSalesDateTimeOption(DbBase db, DASalesProductDomain da, String salessub_id)
        {
            return da.GetSalesDateTimeOption(db, salessub_id);
        }
        /// <summary>
        /// 更新促销-折扣
        /// </summary>
        /// <returns></returns>
        private int UpdateOrderDisccount(DbBase db, DASalesProductDomain da, Decimal disccount, Decimal prices, String id)
        {
            // Passes the discount and price as one anonymous object and the line id as a separate
            // one, and returns the data layer's count, which the overload below adds up.
            return da.UpdateOrderDisccount(db, new { disccount, prices }, new { id });
        }
        /// <summary>
        /// 更新促销-折扣
        /// </summary>
        /// <returns></returns>
        private int UpdateOrderDisccount(DbBase db, DASalesProductDomain da, DbObject DiscProd)
        {
            // Applies the object's single top-level discount to every entry in discountProList,
            // each with its own prices, and returns the summed counts; an empty list gives 0.
            int num = 0;
            foreach (DbObject item in DiscProd.GetArray("discountProList"))
            {
                num += UpdateOrderDisccount(db, da, DiscProd.GetDecimal("discount"), item.GetDecimal("prices"), item.GetString("id"));
            }
            return num;
        }
        /// <summary>
        /// 添加方案信息
        /// </summary>
        /// <param name="sales"></param>
        /// <param name="order_id"></param>
        /// <param name="da"></param>
        /// <returns></returns>
        private DbArray AddOrderSalesPros(DbBase db, DASalesProductDomain da, DbObject sales, String order_id)
        {
            // Inserts one order-promotion row per entry in the result's list, each with a fresh id
            // from self.NewId, and returns those ids as {id} objects. The result's own id goes
            // into the orderid column and each entry's id into product_salesid.
            DbObject data = new DbObject();
            DbArray result = new DbArray();
            //插入用的方案值
            String oldsalespro_id = sales.GetString("id");
            foreach (DbObject item in sales.GetArray("list"))
            {
                String newsalespro_id = self.NewId;
               
                //插入 表tb.订单_促销方案表
                da.AddOrderSalesPro(db, new
                {
                    id = newsalespro_id,
                    orderid = oldsalespro_id,
                    product_salesid = item.GetString("id"),
                    order_id = order_id,
                    x_price = item.GetString("x_price") == null ? "0" : item.GetString("x_price"),
                    disccount = item.GetString("discount") == null ? "1" : item.GetString("discount"),
                    j_price = item.GetString("s_price") == null ? "0" : item.GetString("s_price"),
                    s_clothings = item.GetString("nums") == null ? "0" : item.GetString("nums"),
                    spsums = item.GetString("spsums") == null ? "0" : item.GetString("spsums"),
                    cxsums = item.GetString("cxsums") == null ? "0" : item.GetString("cxsums"),
                    yhsums = item.GetString("yhsums") == null ? "0" : item.GetString("yhsums")
                });
                result.Add(new DbObject("id", newsalespro_id));
            }
            return result;
        }
        /// <summary>
        /// 通过促销方案执行促销
        /// </summary>
        /// <param name="programme_id">促销方案id</param>
        /// <param name="order_id">订单id</param>
        /// <returns></returns>
        public String ExecSalesProgramme(DbBase db, String order_id, String programme_id, int sales_order)
        {
            // Values below 1, such as 0 or -3, become 1 before being passed to the rule objects as
            // sales_order.
            sales_order = sales_order < 1 ? 1 : sales_order;
            DbObject orderinfo = new DbObject();
            DbArray ordersublist = new DbArray();
            DbArray activitylist = new DbArray();
            DASalesProductDomain da = new DASalesProductDomain();
            //查询订单数据
            orderinfo = da.GetOrderInfo(db, order_id);
            //查询订单款式列表
            ordersublist = da.GetOrdersubList(db, order_id);
            // The line list has already been read by this point; a missing order returns null
            // here, before any activity is looked up.
            if (orderinfo == null) {
                return null;
            }
            String depot_id = orderinfo.GetString("depot_id");
            String viptype_id = orderinfo.GetString("vip_typeid");
            //查询活动
            activitylist = da.GetSalesActivityListByProgramme(db, programme_id,viptype_id);
            // Returns a string in every case: the new header id, or null if a write inside
            // ExecSales failed, when activities match; otherwise the fixed no-match message.
            return activitylist.Count() > 0 ? ExecSales(db, da, activitylist, ordersublist, order_id, sales_order,orderinfo) : "没有符合的促销活动!";
        }
        /// <summary>
        /// 通过促销活动执行促销
        /// </summary>
        /// <param name="activity_id">促销活动id</param>
        /// <param name="order_id">订单id</param>
        /// <returns></returns>
        public String ExecSalesActivity(DbBase db, String order_id, String activity_id, int sales_order)
        {
            // Same flow as ExecSalesProgramme, with the same null, message and id results; only
            // the activity lookup differs, selecting by activity_id and VIP type.
            sales_order = sales_order < 1 ? 1 : sales_order;
            DASalesProductDomain da = new DASalesProductDomain();
            //查询订单数据
            DbObject orderinfo = da.GetOrderInfo(db, order_id);
            //查询订单款式列表
            DbArray ordersublist = da.GetOrdersubList(db, order_id);
            if (orderinfo == null) {
                return null;
            }
            String depot_id = orderinfo.GetString("depot_id");
            String viptype_id = orderinfo.GetString("vip_typeid");
            DbArray activitylist = da.GetSalesActivityListByActivity(db, activity_id, viptype_id);
            return activitylist.Count() > 0 ? ExecSales(db, da, activitylist, ordersublist, order_id, sales_order, orderinfo) : "没有符合的促销活动!";
        }
        /// <summary>
        /// 执行促销活动
        /// </summary>
        /// <param name="db"></param>
        /// <param name="da"></param>
        /// <param name="activitylist"></param>
        /// <param name="ordersublist"></param>
        /// <param name="order_id"></param>
        /// <param name="sales_order"></param>
        /// <returns></returns>
        private String ExecSales(DbBase db, DASalesProductDomain da, DbArray activitylist, DbArray ordersublist, String order_id, int sales_order, DbObject orderinfo)
        {
            //执行结果集
            DbArray exc_ordersublist = new DbArray();
            DbObject exc_activity = new DbObject();
            // An empty list throws before BeginTransaction, so nothing has been written yet.
            if (activitylist.Count < 1) throw new Exception("活动异常!");
            // All activities are recorded under the first row's sales_id, which AddOrderSalespro
            // stores as the header's product_salesid.
            String salespro_id = activitylist[0].GetString("sales_id");
            //促销活动用
            String id = self.NewId;
            // salesact_id is filled through ref by AddOrderSalesact and then used as the parent of
            // that activity's detail rows.
            String salesact_id = string.Empty;
            //促销活动执行值
            decimal activity_cxsums = 0;
            int activity_givenums = 0;
            decimal activity_yhsums = 0;
            // Every write from here to the commit belongs to one transaction. Each failed write
            // rolls back and returns null.
            db.BeginTransaction();
            //执行促销
            foreach (DbObject dt in activitylist)
            {
                // Activities run in list order. Because ordersublist is replaced by each result's
                // list below, every activity works on the lines left by the previous one; a
                // skipped activity leaves the list unchanged.
                exc_activity = ExecActivity(db, da, dt, order_id, sales_order, ordersublist);
                if (exc_activity == null)
                {
                    continue;
                }
                //促销活动执行值
                activity_cxsums = activity_cxsums + exc_activity.GetDecimal("cxsums");
                activity_givenums = activity_givenums + exc_activity.GetInt32("givenums");
                activity_yhsums = activity_yhsums + exc_activity.GetDecimal("yhsums");
                //订单款式
                ordersublist =exc_activity.GetArray("list");
                //促销活动表
                if (AddOrderSalesact(db, da, exc_activity, id, order_id, ref salesact_id) < 1)
                {
                    db.Rollback();
                    return null;
                }

                // AddOrderSalesact must come first because it produces salesact_id. Each exlist
                // entry then becomes one detail row under that activity row, tagged with the
                // activity's salesact_boxid.
                foreach (DbObject act in exc_activity.GetArray("exlist"))
                {
                    if (AddOrderSalesactsub(db, da, act, salesact_id, order_id, (int)dt.GetInt32("salesact_boxid")) < 1)
                    {
                        db.Rollback();
                        return null;
                    }
                }
            }
            //促销方案表
            DbObject sales = new DbObject();
            // The header's spsums is the order's spsums minus the summed discounts, e.g. 500 − 50
            // = 450. sc_scale 1 and pricetype 0 are fixed values.
            sales.Set("spsums", orderinfo.GetDecimal("spsums") - activity_yhsums);
            sales.Set("cxsums", activity_cxsums);
            sales.Set("yhsums", activity_yhsums);
            sales.Set("sc_scale", 1);
            sales.Set("pricetype", 0);
            // The header row is written after all activity rows, using the id generated at the
            // start as its own id.
            if (AddOrderSalespro(db, da, sales, salespro_id, order_id, id) < 1)
            {
                db.Rollback();
                return null;
            }
            //按数量均摊 重算消数量
            DbArray OrderlistAMT=da.GetOrdersubListAMT(db,order_id);
            ordersublist=AveragePrice(OrderlistAMT,ordersublist);
            DbArray EndPrices=new DbArray();
            // HandleRooudingShareEqually changes each object in place and returns it, so EndPrices
            // and ordersublist hold the same objects.
            foreach (DbObject item in ordersublist)
            {
                EndPrices.Add(HandleRooudingShareEqually(orderinfo, item)); 
            }
            // The last line is then corrected so that the line sums add up to activity_cxsums.
            DbArray newordersublist=HandleRooudingShareDecimalEqually(ordersublist,EndPrices, orderinfo.GetDecimal("spsums"), activity_cxsums, activity_yhsums, orderinfo);
            foreach (DbObject item in newordersublist)
            {
                // Only lines that carry exc_sums are written back; AveragePrice sets it on each
                // stored line it matched.
                if (item.ContainsKey("exc_sums"))
                {
                    // One failed line update rolls back the activity, detail, header and earlier
                    // line writes made so far.
                    if (EditOrderSub(db, da, item, order_id, orderinfo) < 1)
                    {
                        db.Rollback();
                        return null;
                    }
                }
            }
            //执行完成订单
            if (EditOrder(db, da, sales, order_id, orderinfo) < 1)
            {
                db.Rollback();
                return null;
            }
            //没有异常时提交
            db.Commit();
            // The footer refresh runs after the commit.
            BLRefreshSummary blrefresh = new BLRefreshSummary();
            blrefresh.RefreshOrderFooter(db, order_id);
            return id;
        }
        /// <summary>
        /// 执行对应的促销活动
        /// </summary>
        /// <param name="da"></param>
        /// <param name="activity"></param>
        /// <param name="ordersublist"></param>
        /// <returns></returns>
        private DbObject ExecActivity(DbBase db, DASalesProductDomain da, DbObject activity, String order_id, int sales_order, DbArray ordersublist)
        {
            //主款
            DbArray MainStyles = GetSalesMainStyleList(db, da, activity, order_id);
            //副款
            DbArray AssiStyles = GetSalesAssiStyleList(db, da, activity, order_id);
            //赠款
            DbArray GiveStyles = GetSalesGiveStyleListByActivity_id(db, da, activity);
            //促销活动参数
            DbObject ActivityParams = JsonHelper.JsonToDbObject(activity.GetString("salesact_act_params"));

            // Turns one activity row into its rule object and runs it. Columns are read with the
            // salesact_ prefix, dates from sales_begdate and sales_enddate, and P1001 upward from
            // salesact_act_params. The rule's ExecSales result supplies cxsums, givenums, yhsums,
            // list and exlist for ExecSales here, plus salessub_id, ticket_id and centum for
            // AddOrderSalesact.
            ISalesDomain act;
            // salesact_act_id picks the discount rule. Codes outside the listed cases leave act
            // null, and ExecSales then skips the activity.
            switch (activity.GetString("salesact_act_id"))
            {
                case "2":
                    act = new SalesActivityXPieceYDiscountDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetBoolean("P1006"),
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetString("sales_begdate"),
                        activity.GetString("sales_enddate"),
                        activity.GetString("salesact_begdate"),
                        activity.GetString("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "7":
                    // As in the preview switch, case 7 passes the gift styles where other cases
                    // pass the secondary styles.
                    act = new SalesActivityXYuanYPieceDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetDecimal("P1006"),
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetString("sales_begdate"),
                        activity.GetString("sales_enddate"),
                        activity.GetString("salesact_begdate"),
                        activity.GetString("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        MainStyles,
                        GiveStyles,
                        ordersublist, sales_order);
                    break;
                case "8":
                    act = new SalesActivityAllDiscountDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetString("sales_begdate"),
                        activity.GetString("sales_enddate"),
                        activity.GetString("salesact_begdate"),
                        activity.GetString("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        MainStyles,
                        ordersublist, sales_order);
                    break;
                case "9":
                    act = new SalesActivityAPriceDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetBoolean("P1005"),
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetString("sales_begdate"),
                        activity.GetString("sales_enddate"),
                        activity.GetString("salesact_begdate"),
                        activity.GetString("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "1":
                    // Case 1 uses the same constructor shape as case 2: six parameters with P1006
                    // read as a boolean, date strings, and both style lists.
                    act = new SalesActivityXYuanYDiscountDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetBoolean("P1006"),
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetString("sales_begdate"),
                        activity.GetString("sales_enddate"),
                        activity.GetString("salesact_begdate"),
                        activity.GetString("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "4":
                    // Cases 4, 5, 6, 11, 3 and 14 use a different constructor shape: dates come
                    // through GetDateTime, a literal true follows the time strings, and the two
                    // byall flags come after it rather than before the date flags.
                    act = new SalesActivityXPieceMinusYYuanDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetBoolean("P1006"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetDateTime("sales_begdate"),
                        activity.GetDateTime("sales_enddate"),
                        activity.GetDateTime("salesact_begdate"),
                        activity.GetDateTime("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        true,
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "5":
                    act = new SalesActivityXYuanMinusYYuanDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetBoolean("P1006"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetDateTime("sales_begdate"),
                        activity.GetDateTime("sales_enddate"),
                        activity.GetDateTime("salesact_begdate"),
                        activity.GetDateTime("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        true,
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "6":
                    act = new SalesActivityXPieceYPieceDomain(activity.GetString("salesact_id"),
                        order_id,
                        ActivityParams.GetDecimal("P1001"),
                        ActivityParams.GetDecimal("P1002"),
                        ActivityParams.GetDecimal("P1003"),
                        ActivityParams.GetDecimal("P1004"),
                        ActivityParams.GetDecimal("P1005"),
                        ActivityParams.GetBoolean("P1006"),
                        activity.GetBoolean("salesact_bydateset"),
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetDateTime("sales_begdate"),
                        activity.GetDateTime("sales_enddate"),
                        activity.GetDateTime("salesact_begdate"),
                        activity.GetDateTime("salesact_enddate"),
                        activity.GetValue("salesact_begintime").ToString(),
                        activity.GetValue("salesact_endtime").ToString(),
                        true,
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "11":
                    // Case 11 reads only P1001 and P1002.
                    act = new SalesActivityUpXPieceGiveYPieceDomian(activity.GetString("salesact_id"), 
                        order_id, 
                        ActivityParams.GetDecimal("P1001"), 
                        ActivityParams.GetDecimal("P1002"), 
                        activity.GetBoolean("salesact_bydateset"), 
                        activity.GetBoolean("salesact_bytimeset"), 
                        activity.GetDateTime("sales_begdate"), 
                        activity.GetDateTime("sales_enddate"),
                        activity.GetDateTime("salesact_begdate"),
                        activity.GetDateTime("salesact_enddate"), 
                        activity.GetValue("salesact_begintime").ToString(), 
                        activity.GetValue("salesact_endtime").ToString(), 
                        true,
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "3":
                    act = new SalesActivity1PieceXPiece2PieceYPieceDomain(activity.GetString("salesact_id"), 
                        order_id, 
                        ActivityParams.GetDecimal("P1001"), 
                        ActivityParams.GetDecimal("P1002"), 
                        ActivityParams.GetDecimal("P1003"), 
                        ActivityParams.GetDecimal("P1004"), 
                        ActivityParams.GetDecimal("P1005"), 
                        ActivityParams.GetBoolean("P1006"), 
                        activity.GetBoolean("salesact_bydateset"), 
                        activity.GetBoolean("salesact_bytimeset"),
                        activity.GetDateTime("sales_begdate"), 
                        activity.GetDateTime("sales_enddate"),
                        activity.GetDateTime("salesact_begdate"),
                        activity.GetDateTime("salesact_enddate"), 
                        activity.GetValue("salesact_begintime").ToString(), 
                        activity.GetValue("salesact_endtime").ToString(), 
                        true, 
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                case "14":
                    // Case 14 reads only P1001.
                    act = new SalesActivity1ChengeNMultipleDomain(activity.GetString("salesact_id"), 
                        order_id, 
                        ActivityParams.GetDecimal("P1001"), 
                        activity.GetBoolean("salesact_bydateset"), 
                        activity.GetBoolean("salesact_bytimeset"), 
                        activity.GetDateTime("sales_begdate"), 
                        activity.GetDateTime("sales_enddate"),
                        activity.GetDateTime("salesact_begdate"),
                        activity.GetDateTime("salesact_enddate"), 
                        activity.GetValue("salesact_begintime").ToString(), 
                        activity.GetValue("salesact_endtime").ToString(), 
                        true,
                        activity.GetBoolean("salesact_byallstyle"),
                        activity.GetBoolean("salesact_byallassistyle"),
                        MainStyles,
                        AssiStyles,
                        ordersublist, sales_order);
                    break;
                default:
                    act = null;
                    break;
            }
            return act == null ? null : act.ExecSales();
        }
        /// <summary>
        /// 获取促销活动主款风格
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        private DbArray GetSalesMainStyleList(DbBase db, DASalesProductDomain da, DbObject activity, String order_id)
        {
            // The activity id is validated first, whatever the flag. Main styles are queried only
            // when the row's byallstyle value is false; otherwise the empty array is returned.
            // This reads the byallstyle key, while the rule objects receive salesact_byallstyle.
            DbArray SalesMainStyleList = new DbArray();
            this.CheckStringParams("促销主款式获取-活动编号", activity.GetString("salesact_id"));
            if (activity.GetBoolean("byallstyle") == false)
            {
                SalesMainStyleList = da.GetSalesMainStyleList(db, activity.GetString("salesact_id"), order_id);
            }
            return SalesMainStyleList;
        }
        /// <summary>
        /// 获取促销活动副款款风格
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        private DbArray GetSalesAssiStyleList(DbBase db, DASalesProductDomain da, DbObject activity, String order_id)
        {
            DbArray SalesAssiStyleList = new DbArray();
            this.CheckStringParams("促销辅款式获取-活动编号", activity.GetString("salesact_id"));
            // When byallassistyle is true, no style list is loaded and an empty list is passed on.
            if (activity.GetBoolean("byallassistyle") == false)
            {
                SalesAssiStyleList = da.GetSalesAssiStyleList(db, activity.GetString("salesact_id"), order_id);
            }
            return SalesAssiStyleList;
        }
        /// <summary>
        /// 获取促销活动赠送款风格
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        private DbArray GetSalesGiveStyleListByActivity_id(DbBase db, DASalesProductDomain da, DbObject activity)
        {
            // Unlike the main and secondary lists, the gift list is queried whatever the byall
            // flags hold.
            this.CheckStringParams("促销赠送款式获取-活动编号", activity.GetString("salesact_id"));
            return da.GetSalesGiveStyleListByActivity_id(db, activity.GetString("salesact_id"));
        }
        /// <summary>
        /// 添加tb.订单_促销方案表
        /// </summary>
        /// <param name="da"></param>
        /// <returns></returns>
        private int AddOrderSalespro(DbBase db, DASalesProductDomain da, DbObject data, String salesact_id,String order_id,String id)
        {
            // Validates the header values and inserts the order-promotion header row.
            // product_salesid takes the salesact_id argument, which ExecSales fills with the first
            // activity's sales_id, and the row id is the one ExecSales generated; s_sum comes from
            // znums.
            this.CheckStringParams("order_id", order_id);
            this.CheckStringParams("activity_id", salesact_id);
            this.CheckIntParams("znums", data.GetInt32("znums"));
            this.CheckDecimalParams("spsums", data.GetDecimal("spsums"));
            this.CheckDecimalParams("cxsums", data.GetDecimal("cxsums"));
            this.CheckDecimalParams("yhsums", data.GetDecimal("yhsums"));
            this.CheckDecimalParams("sc_scale", data.GetDecimal("sc_scale"));
            this.CheckIntParams("pricetype", data.GetInt32("pricetype"));
            return da.AddOrderSalespro(db, new
            {
                id = id,
                order_id = order_id,
                product_salesid = salesact_id,
                s_sum = data.GetInt32("znums"),
                spsums = data.GetDecimal("spsums"),
                cxsums = data.GetDecimal("cxsums"),
                yhsums = data.GetDecimal("yhsums"),
                sc_scale = data.GetDecimal("sc_scale"),
                pricetype = data.GetInt32("pricetype")
            });
        }
        /// <summary>
        /// 添加tb.订单_订单_表
        /// </summary>
        /// <param name="da"></param>
        /// <returns></returns>
        private int AddOrderSalesact(DbBase db, DASalesProductDomain da, DbObject data, String pro_id, String order_id, ref String id)
        {
            // A new id is generated on every call and written back through ref, so each activity
            // gets its own row sharing the header's pro_id. yfsum takes the result's cxsums.
            this.CheckStringParams("order_id", order_id);
            this.CheckStringParams("pro_id", pro_id);
            id = self.NewId;
            return da.AddOrderSalesact(db,
                new
                {
                    id = id,
                    order_id = order_id,
                    pro_id = pro_id,
                    ordersub_id = data.GetString("salessub_id"),
                    yfsum = data.GetDecimal("cxsums"),
                    givenums = data.GetInt32("givenums"),
                    ticket_id = data.GetString("ticket_id"),
                    centum = data.GetDecimal("centum"),
                });
        }
        /// <summary>
        /// 添加tb.订单_订单_明细表
        /// </summary>
        /// <param name="da"></param>
        /// <returns></returns>
        private int AddOrderSalesactsub(DbBase db, DASalesProductDomain da, DbObject data, String act_id, String order_id,int boxid)
        {
            // Maps one exlist entry to a detail row: x_price and s_price become the old price and
            // old sums, exc_price is both the new price and the new sums, and exc_sums goes into
            // discount. A zero exc_ratio is stored as 1 in both ratio columns, e.g. 0 becomes 1
            // and 0.8 stays 0.8.
            this.CheckStringParams("order_id", order_id);
            this.CheckStringParams("act_id", act_id);
            String id = self.NewId;
            return da.AddOrderSalesactsub(db,
                new
                {
                    id = id,
                    order_id = order_id,
                    act_id = act_id,
                    clothing_id = data.GetString("clothing_id"),
                    nums = data.GetInt32("nums"),
                    oldprice = data.GetString("x_price"),
                    old_ratio = data.GetDecimal("exc_ratio") == 0 ? 1 : data.GetDecimal("exc_ratio"),
                    old_sums = data.GetString("s_price"),
                    new_price = data.GetString("exc_price"),
                    new_ratio = data.GetDecimal("exc_ratio") == 0 ? 1 : data.GetDecimal("exc_ratio"),
                    new_sums = data.GetString("exc_price"),
                    discount = data.GetString("exc_sums"),
                    product_box = boxid,
                });
        }

        /// <summary>
        /// 按2位小数计算的价格 如果后事不为0 则最后一单调整2位小数
        /// </summary>
        /// <param name="orderinfo"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private DbObject HandleRooudingShareEqually(DbObject orderinfo,DbObject data)
        {
            //按设置的方式四舍六入 将现价根据设置的规则取值
            DbObject order_data = JsonHelper.JsonToDbObject(orderinfo.GetString("paramjson"));
            // P1103 in the order's paramjson gives the number of decimal places and P1102 the
            // rounding mode. number becomes 10 to that power, e.g. 2 gives 100, used to scale for
            // Ceiling and Floor.
            int digits = order_data.GetInt32("P1103");
            decimal number=decimal.One;
            for (int i = 0; i < digits; i++)
            {
                  number*=10;
            }
            decimal endprice=decimal.Zero;
            // Example with digits 2 and exc_price 33.333: 四舍五入 gives 33.33 (half away from zero),
            // 只入不舍 gives Ceiling(3333.3)/100 = 33.34, 只舍不入 gives 33.33, and any other mode leaves
            // 33.333.
            if (order_data.GetString("P1102") == "四舍五入")
            {
                endprice = Math.Round(data.GetDecimal("exc_price"), digits, MidpointRounding.AwayFromZero);
            }
            else if (order_data.GetString("P1102") == "只入不舍")
            {
                endprice=(Math.Ceiling(data.GetDecimal("exc_price") * number) / number);
            }
            else if (order_data.GetString("P1102") == "只舍不入")
            {
                endprice = Math.Floor(data.GetDecimal("exc_price") * number) / number;
            }
            else
            {
                endprice = data.GetDecimal("exc_price");
            }
            //改变对象的属性。同时改变折扣系数
            decimal endsums=endprice * data.GetDecimal("nums");
            // A line whose nums or s_price is zero aborts the whole run with an exception instead
            // of producing a ratio.
            if (data.GetDecimal("nums") * data.GetDecimal("s_price") == 0)
            {
                throw new Exception("活动异常!");
            }
            // Example: nums 3, endprice 33.34 and x_price 50 give spsums 100.02 and exc_ratio
            // 100.02 / 150 = 0.6668.
            decimal ratio=endsums/(data.GetDecimal("nums") * data.GetDecimal("x_price"));
            data.Set("exc_ratio",ratio);
            data.Set("exc_price",endprice);
            data.Set("spsums",endsums);
            return data;
        }
        /// <summary>
        /// 最后一单分摊2位小数允许价格如 59.98 则比保持之前的分摊金额多了0.08 用总体总金额已分摊的金额余下金额为分摊的金额 保证小数位相等
        /// </summary>
        /// <param name="ordersublist">按原价计算的订单列表</param>
        /// <param name="newordersublist">HandleRooudingShareEqually 按2位小数里分摊的价格</param>
        /// <param name="cxsums">总金额</param>
        /// <returns></returns>
        private DbArray HandleRooudingShareDecimalEqually(DbArray ordersublist, DbArray newordersublist,decimal spsums, decimal cxsums,decimal yhsums,DbObject orderinfo)
        {
            // Running total of the line sums already given to earlier lines. The last line takes
            // whatever remains.
            decimal share_total = 0;
            //最后一条为原原价与分摊的和 差为最后一条的分摊的金额
            foreach (DbObject item in newordersublist)
            {
                if (item == newordersublist.Last())
                {
                    if (share_total != cxsums)
                    {
                        //分摊尾数为总共分摊的金额再减掉已分摊的金额
                        DbObject order_data = JsonHelper.JsonToDbObject(orderinfo.GetString("paramjson"));
                        int digits = order_data.GetInt32("P1103");
                        decimal number = decimal.One;
                        // The remainder is rounded with the same P1102/P1103 settings as the line
                        // prices; with any other mode it stays as computed.
                        decimal tail = cxsums - share_total;
                        for (int i = 0; i < digits; i++)
                        {
                            number *= 10;
                        }
                        if (order_data.GetString("P1102") == "四舍五入")
                        {
                            tail = Math.Round(tail, digits, MidpointRounding.AwayFromZero);
                        }
                        else if (order_data.GetString("P1102") == "只入不舍")
                        {
                            tail = Math.Ceiling(tail * number) / number;
                        }
                        else if (order_data.GetString("P1102") == "只舍不入")
                        {
                            tail = Math.Floor(tail * number) / number;
                        }
                        //分摊为原始价格减去该条的折扣
                        item.Set("exc_price", tail / item.GetDecimal("nums"));
                        // The ratio is the line sum against nums × x_price. For example, a tail of
                        // 19.98 on one piece at an x_price of 29.97 gives about 0.6667.
                        item.Set("exc_ratio", tail / (item.GetDecimal("nums") * item.GetDecimal("x_price")));
                        item.Set("spsums", tail);
                    }
                }
                share_total += item.GetDecimal("spsums");
            }
          return newordersublist;
        }
        /// <summary>
        /// 修改商品的sql
        /// </summary>
        /// <param name="orderinfo"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private int EditOrderSub(DbBase db,DASalesProductDomain da,DbObject data,String order_id, DbObject orderinfo)
        {
            // Writes the line's final ratio, unit price and sum, copying the ratio and price into
            // new_ratio and new_price too. The second object carries id, order_id, states and
            // clothing_id taken from the line.
            return da.EditOrderSub(db, new
            {
                 exc_ratio=data.GetDecimal("exc_ratio"),
                 exc_price=data.GetDecimal("exc_price"),
                 spsums=data.GetDecimal("spsums"),
                 new_ratio = data.GetDecimal("exc_ratio"),
                 new_price = data.GetDecimal("exc_price"),
            }, new
            {
                id = data.GetString("id"),
                order_id = order_id,
                states = data.GetString("states"),
                clothing_id = data.GetString("clothing_id")
            });
        }
        /// <summary>
        /// 按2位小数里分摊的金额 分摊之后计算订单的总金额
        /// </summary>
        /// <param name="da"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public int EditOrder(DbBase db,DASalesProductDomain da, DbObject data, String order_id, DbObject orderinfo)
        {
            // Rounds the header's spsums with the order's P1102/P1103 settings and writes it as
            // both spsums and ssums; the order's cxsums column gets the difference from the
            // original spsums. Example: original 300, header spsums 200.005, digits 2 and 四舍五入
            // give 200.01, and cxsums 99.99. With any other mode the value is not rounded.
            this.CheckStringParams("order_id", order_id);
            DbObject order_data = JsonHelper.JsonToDbObject(orderinfo.GetString("paramjson"));
            int digits = order_data.GetInt32("P1103");
            decimal number = decimal.One;
            decimal cxsums = data.GetDecimal("spsums");
            for (int i = 0; i < digits; i++)
            {
                number *= 10;
            }
            if (order_data.GetString("P1102") == "四舍五入")
            {
                cxsums = Math.Round(data.GetDecimal("spsums"), digits, MidpointRounding.AwayFromZero);
            }
            else if (order_data.GetString("P1102") == "只入不舍")
            {
                cxsums = (Math.Ceiling(data.GetDecimal("spsums") * number) / number);
            }
            else if (order_data.GetString("P1102") == "只舍不入")
            {
                cxsums = Math.Floor(data.GetDecimal("spsums") * number) / number;
            }
            decimal yhsums = orderinfo.GetDecimal("spsums") - cxsums;
            //通过计算出来的值修改将原价减去优惠金额为促销金额
            return da.EditOrder(db, new
            {
                spsums = cxsums,
                cxsums = yhsums,
                ssums = cxsums
            }, new { id = order_id });
        }
        /// <summary>
        /// 按款式数量分摊促销金额
        /// </summary>
        /// <param name="orderlistAMT"></param>
        /// <param name="ordersublist"></param>
        /// <returns></returns>
        private DbArray AveragePrice(DbArray orderlistAMT, DbArray ordersublist)
        {
            // For each stored line, finds result lines with the same clothing_id that carry
            // exc_ratio, exc_sums and exc_price, and gives it a share in proportion to its own
            // nums. Example: a result line with exc_sums 90 for nums 3 and a stored line with nums
            // 2 give spsums and exc_sums 60 and exc_price 30. When several result lines match, the
            // last one wins; unmatched stored lines stay as read.
            foreach (DbObject dt in orderlistAMT)
            {
                foreach (DbObject data in ordersublist)
                {
                    if (data.ContainsKey("exc_ratio") && data.ContainsKey("exc_sums")&&data.ContainsKey("exc_price")&&dt.GetString("clothing_id") == data.GetString("clothing_id"))
                    {
                        dt.Set("spsums",data.GetDecimal("exc_sums")/data.GetDecimal("nums")*dt.GetDecimal("nums"));
                        dt.Set("exc_sums",data.GetDecimal("exc_sums")/data.GetDecimal("nums")*dt.GetDecimal("nums"));
                        dt.Set("exc_price",data.GetDecimal("exc_sums")/data.GetDecimal("nums"));
                        // The ratio comes from the result line's s_price / x_price. A matching
                        // result line with nums or x_price 0 raises DivideByZeroException in these
                        // decimal divisions.
                        dt.Set("exc_ratio", data.GetDecimal("s_price") /data.GetDecimal("x_price"));
                    }
                }
            }
            // Returns the stored-line objects, now updated in place, which ExecSales then uses as
            // its line list.
            return orderlistAMT;
        }
        #endregion
    }
}
