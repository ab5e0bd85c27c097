/*
 * Routes an outstock order's requested items to stores or warehouses and manages the online
 * shipping orders that result. Route ranks depots by stock, reject history, level and haversine
 * distance. For each chosen depot it writes an online order, a same-depot move plan that is
 * refreshed, checked and posted, and the order lines, then pushes each order to WMS after commit.
 * ReRouteWhole, ReRouteSell and PostRoute rebuild a request from stored data and post it to the
 * business.order.route.do service. Reject and Esc reject or cancel online orders and return their
 * move plans, while UpdateRouteInfo writes route logs and the -1, 0 and -2 statuses that the
 * reroute checks test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Cloud.Public.DataAccess;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Public.DataAccess.domain;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Public.BusinessLogic;
using Cloud.Public.DataAccess.system;
using Cloud.Public.BusinessLogic.RabbitMQ;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// Base class that holds the shared routing logic. Derived classes implement PrepareData and
    /// Sell and may override the virtual operations; each operation reads its request parameters
    /// from self.
    /// </summary>
    public abstract class OmniChannelBusiness
    {
        /// <summary>
        /// Request context used by every member. Get and Params hold the request, GetDbBase and
        /// GetDbLabel give connections, NewId and GetDate give ids and timestamps, and
        /// ShowRaiseMessage reports user-facing errors.
        /// </summary>
        public BaseBusiness self;
        /// <summary>
        /// 平均地球半径，单位米
        /// </summary>
        const double EARTH_RADIUS = 6378137;

        /// <summary>
        /// Each derived class implements this and Sell; both return a CloudDataEntity, and the
        /// routing code in this base class does not depend on them.
        /// </summary>
        public abstract CloudDataEntity PrepareData();

        public abstract CloudDataEntity Sell();

        /// <summary>
        /// Every method dereferences self, so the context passed here must be non-null; it is kept
        /// for the object's lifetime.
        /// </summary>
        public OmniChannelBusiness(BaseBusiness self)
        {
            this.self = self;
        }

        /// <summary>
        /// Reads typename, order ids, consignee coordinates and the subs JSON from self, then takes
        /// one of two paths. If u_order_online_reject has rows for orderonline_id, allocation
        /// follows those reject rows. Otherwise it first tries to give the whole request to one
        /// depot and falls back to splitting each item across ranked depots. Missing coordinates,
        /// no lines, no depots or short stock record a failed route through UpdateRouteInfo and
        /// return the message.
        /// </summary>
        public virtual CloudDataEntity Route()
        {
            // Returned on every exit. MessageInfo is set only on the early-stop, short-stock and
            // single-depot paths, so a successful split route returns it without a message.
            CloudDataEntity result = new CloudDataEntity();
            // One data-access object serves every query and write below. All of them run on the db
            // connection opened further down, except the tm_formlist delete.
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            // Used only to allocate a form id for each move plan created.
            DASystemFormBill daSystemFormBill = new DASystemFormBill();
            // An empty or missing typename defaults to 缺货, so a request without one, as
            // ReRouteWhole and ReRouteSell send, routes as 缺货. The value also picks the table that
            // supplies order_code and decides whether short stock stops routing.
            string typename = string.IsNullOrEmpty(self.Get("typename").Value) ? "缺货" : self.Get("typename").Value;
            string order_id = self.Get("order_id").Value;
            string outstockorder_id = self.Get("outstockorder_id").Value;
            // Non-empty when an existing online order is rerouted. It keys the reject-row lookup
            // below and is passed to UpdateRouteInfo as the old order to cancel on success.
            string orderonline_id = self.Get("orderonline_id").Value;
            string st_longitude = self.Get("st_longitude").Value;
            string st_latitude = self.Get("st_latitude").Value;
            // JSON array of requested lines. It is parsed into a DbArray for the emptiness check
            // and converted to a DataTable for the temp table.
            string subs = self.Get("subs").Value;

            // Only outstockorder_id and subs are required. order_id and orderonline_id may be
            // empty, and an empty orderonline_id makes failures mark the outstock order instead of
            // an online order.
            self.CheckStringParams("原单id", outstockorder_id);
            self.CheckStringParams("subs", subs);

            // rs and det are created once and reused for every move plan this call writes; det is
            // built from self.Params.
            BLRefreshSummary rs = new BLRefreshSummary();
            DSMovePlan det = new DSMovePlan(self.Params);
            // A separate connection from GetDbLabel deletes this order's tm_formlist rows under
            // menu id 2001001 before any routing work. The delete runs outside the transaction
            // opened later, so it stays even when routing stops early.
            using (var dbt = self.GetDbLabel())
                dbt.Execute("delete a from tm_formlist AS a WHERE a.menuid = '2001001' AND a.code = @id", new { id = order_id });
            // All routing reads and writes below share this connection. Success paths open a
            // transaction only after allocation is decided, so the failure exits write their logs
            // and statuses outside any transaction.
            using (DbBase db = self.GetDbBase())
            {
                if (string.IsNullOrEmpty(st_longitude) || string.IsNullOrEmpty(st_latitude))
                {
                    // The stop message is both returned and logged. With orderonline_id empty,
                    // UpdateRouteInfo marks the outstock order -1; otherwise it marks the online
                    // order -1.
                    result.MessageInfo = "收货地经纬度为空，路由停止。";
                    // 更新原单、发货单状态、路由日志信息
                    UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, result.MessageInfo, orderonline_id);
                    return result;
                }
                // The parsed array is used only for this emptiness check. orderSubs is later
                // replaced by the grouped lines read back from the temp table.
                DbArray orderSubs = subs.JsonToDbArray();
                if (orderSubs.Count == 0)
                {
                    result.MessageInfo = "没有明细，路由停止。";
                    // 更新原单、发货单状态、路由日志信息
                    UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, result.MessageInfo, orderonline_id);
                    return result;
                }
                // Stays an empty DbObject for any typename other than the three handled below, and
                // its code becomes order_code on every move plan.
                DbObject orderPerson = new DbObject();
                // 缺货 looks up u_retail by order_id, while 借货 and 补货 look up u_borrow and u_indent
                // by id.
                if (typename == "缺货")
                {
                    orderPerson = db.QueryItem("SELECT code FROM dbo.u_retail AS a (NOLOCK) WHERE a.order_id = @order_id", new { order_id = order_id });
                }
                else if (typename == "借货")
                {
                    orderPerson = db.QueryItem("SELECT code FROM dbo.u_borrow AS a (NOLOCK) WHERE a.id = @order_id", new { order_id = order_id });
                }
                else if (typename == "补货")
                {
                    orderPerson = db.QueryItem("SELECT code FROM dbo.u_indent AS a (NOLOCK) WHERE a.id = @order_id", new { order_id = order_id });
                }
                BulkCopyHelper bulkCopyHelper = new BulkCopyHelper();
                // Bulk-copies the subs rows into a temporary table and keeps its name. GetDepots,
                // GetGroupSubs and both GetStockItems calls read the request from this table
                // rather than from the JSON.
                string QJSubTmp = bulkCopyHelper.GetTMPtable(subs.JsonToModel<DataTable>(), self);
                // 获取可用的门店/仓库信息
                var depots = da.GetDepots(db, outstockorder_id, QJSubTmp);
                // No depot returned means nothing can be allocated. Otherwise depots is sorted in
                // place by SortDepots, and every allocation loop below walks it in that ranked
                // order.
                if (depots.Count == 0)
                {
                    result.MessageInfo = "没有找到可以路由的仓店，路由停止。";
                    // 更新原单、发货单状态、路由日志信息
                    UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, result.MessageInfo, orderonline_id);
                    return result;
                }
                // 获取请求货品信息
                orderSubs = da.GetGroupSubs(db, QJSubTmp);
                //计算路由仓店距离
                SortDepots(ref depots, Convert.ToDouble(st_longitude), Convert.ToDouble(st_latitude));
                // 存在拒绝订货，请求行，进行拆单。
                bool route_flag = db.ExistsSql("SELECT TOP 1 1 FROM dbo.u_order_online_reject AS a WHERE a.code = @id", new { id = orderonline_id });
                // When u_order_online_reject holds rows keyed by orderonline_id, the reject rows
                // drive allocation instead of the request lines. Their quantities are spread over
                // new depots, and the request lines are not used on this path.
                if (route_flag)
                {
                    // Returns one row per original depot, item, reject state and selected depot,
                    // with quantities summed. ORDER BY reject_states puts state-0 rows first, so
                    // they draw on stock before the other rows.
                    DbArray rejectItems = db.Query(@"
SELECT setdepot_id AS depot_id,clothing_id,MAX(b.clothingid) AS clothingid,SUM(nums) AS nums,ISNULL(reject_states, 0) AS reject_states,a.sel_depot_id
FROM dbo.u_order_online_reject AS a
INNER JOIN b_clothing AS b ON a.clothing_id = b.id
WHERE a.code = @id
GROUP BY setdepot_id,clothing_id,ISNULL(reject_states, 0),a.sel_depot_id
ORDER BY ISNULL(reject_states, 0)", new { id = orderonline_id });
                    // Collects allocations per target depot id. Each key becomes one online order
                    // and one move plan, and each value holds clothing_id and nums rows; an item
                    // can appear more than once under a depot when several rows allocate to it.
                    Dictionary<string, DbArray> dictSubs = new Dictionary<string, DbArray>();
                    // Stock rows are read with mode 1. Their p_num is reduced as allocations are
                    // made, so each later reject row sees only what is left.
                    DbArray rejectStockItems = da.GetStockItems(db, QJSubTmp, 1);
                    foreach (DbObject item in rejectItems)
                    {
                        string clothing_id = item.GetString("clothing_id");
                        // Rows with reject state 0, or with a selected depot, are filled from one
                        // depot only: sel_depot_id when set, otherwise the row's own depot_id. All
                        // other rows are spread over the ranked depots, excluding their own depot.
                        if (item.GetInt32("reject_states") == 0 || !string.IsNullOrWhiteSpace(item.GetString("sel_depot_id")))
                        {
                            string reject_depot_id = item.GetString("depot_id");
                            if (!string.IsNullOrWhiteSpace(item.GetString("sel_depot_id")))
                            {
                                //处理指定门店拒绝
                                reject_depot_id = item.GetString("sel_depot_id");
                            }
                            //处理指定门店拒绝以及每日拒单
                            foreach (DbObject rejectStock in rejectStockItems)
                            {
                                // 请求行分配完以后，不再分配。
                                if (item.GetInt32("nums") == 0) break;
                                // p_num on the stock row is reduced after each match, so several
                                // reject rows sharing a depot and item draw on what is left.
                                if (rejectStock.GetString("depot_id") == reject_depot_id && rejectStock.GetString("clothing_id") == clothing_id && rejectStock.GetInt32("p_num") > 0)
                                {
                                    // The allocated amount is the smaller of remaining stock and
                                    // remaining need. Example: a need of 5 against a stock row
                                    // with p_num 3 allocates 3, leaving need 2 and that stock row
                                    // at 0.
                                    DbObject dpt_item = new DbObject();
                                    dpt_item.Set("clothing_id", clothing_id);
                                    // 数值分配到原单门店
                                    dpt_item.Set("nums", Math.Min(rejectStock.GetInt32("p_num"), item.GetInt32("nums")));
                                    // A non-positive amount can only arise when the row's nums is
                                    // negative. p_num is above zero here, and a zero nums has
                                    // already ended the loop.
                                    if (dpt_item.GetInt32("nums") <= 0)
                                    {
                                        self.ShowRaiseMessage("分配的数量小于0，不允许此操作！");
                                    }
                                    // Several allocations to one depot go into the same list, so
                                    // that depot still gets a single online order and move plan.
                                    if (dictSubs.ContainsKey(reject_depot_id))
                                    {
                                        DbArray dcdt = dictSubs[reject_depot_id];
                                        dcdt.Add(dpt_item);
                                    }
                                    else
                                    {
                                        DbArray dcdt = new DbArray();
                                        dcdt.Add(dpt_item);
                                        dictSubs.Add(reject_depot_id, dcdt);
                                    }
                                    // 分配完成的请求行数量直接扣除。
                                    item.Set("nums", item.GetInt32("nums") - dpt_item.GetInt32("nums"));
                                    // Reducing both sides keeps the totals consistent. The reject
                                    // row stops once its nums reaches 0, and the stock row drops
                                    // out once its p_num reaches 0.
                                    rejectStock.Set("p_num", rejectStock.GetInt32("p_num") - dpt_item.GetInt32("nums"));
                                }
                            }
                        }
                        else
                        {
                            //处理每日拒单
                            foreach (DbObject item2 in depots)
                            {
                                // Depots are walked in SortDepots order, so higher-ranked depots
                                // take as much as their stock allows before lower-ranked ones are
                                // used.
                                string reject_depot_id = item2.GetString("depot_id");
                                // 请求行分配完以后，不再分配。
                                if (item.GetInt32("nums") == 0) break;
                                foreach (DbObject rejectStock in rejectStockItems)
                                {
                                    if (item.GetInt32("nums") == 0) break;
                                    // The row's own depot_id is skipped, so the depot that
                                    // rejected the item does not receive it again. This test sits
                                    // inside the stock loop and is repeated for each stock row.
                                    if (item.GetString("depot_id") == reject_depot_id)
                                    {
                                        // 原仓店不分配
                                        continue;
                                    }
                                    // Same matching rule as the first case, but the depot comes
                                    // from the ranking instead of the reject row.
                                    if (rejectStock.GetString("depot_id") == reject_depot_id && rejectStock.GetString("clothing_id") == clothing_id && rejectStock.GetInt32("p_num") > 0)
                                    {
                                        DbObject dpt_item = new DbObject();
                                        dpt_item.Set("clothing_id", clothing_id);
                                        // 数值分配到原单门店
                                        dpt_item.Set("nums", Math.Min(rejectStock.GetInt32("p_num"), item.GetInt32("nums")));
                                        if (dpt_item.GetInt32("nums") <= 0)
                                        {
                                            self.ShowRaiseMessage("分配的数量小于0，不允许此操作！");
                                        }
                                        if (dictSubs.ContainsKey(reject_depot_id))
                                        {
                                            DbArray dcdt = dictSubs[reject_depot_id];
                                            dcdt.Add(dpt_item);
                                        }
                                        else
                                        {
                                            DbArray dcdt = new DbArray();
                                            dcdt.Add(dpt_item);
                                            dictSubs.Add(reject_depot_id, dcdt);
                                        }
                                        // 分配完成的请求行数量直接扣除。
                                        item.Set("nums", item.GetInt32("nums") - dpt_item.GetInt32("nums"));
                                        // Stock is reduced here as well, so allocations made for
                                        // earlier reject rows limit later ones at the same depot.
                                        rejectStock.Set("p_num", rejectStock.GetInt32("p_num") - dpt_item.GetInt32("nums"));
                                    }
                                }
                            }
                        }
                    }
                    // 请求行没有分配完，路由结果停止。
                    foreach (DbObject item in rejectItems)
                    {
                        // Any reject row with nums left over means stock ran short. For 补货, each
                        // short row is logged and marked failed, but the loop goes on and the
                        // allocated part is still written below. For other types, the first short
                        // row ends routing with nothing written.
                        if (item.GetInt32("nums") > 0)
                        {
                            if (typename == "补货")
                            {
                                // The message names the item's clothingid and the quantity that
                                // could not be placed.
                                string msg = "库存不足，SKU：" + item.GetString("clothingid") + "，未分配完成数量：" + item.GetInt32("nums");
                                // 更新原单、发货单状态、路由日志信息
                                UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, msg, orderonline_id);
                            }
                            else
                            {
                                result.MessageInfo = "库存不足，SKU：" + item.GetString("clothingid") + "，未分配完成数量：" + item.GetInt32("nums");
                                // 更新原单、发货单状态、路由日志信息
                                UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, result.MessageInfo, orderonline_id);
                                return result;
                            }
                        }
                    }
                    // 拆单路由成功，生成移动单
                    db.BeginTransaction();
                    // The transaction opened just above covers every online order and move plan
                    // for all depots and the UpdateRouteInfo writes, and it ends in one Commit.
                    // ols records each new online order id so the WMS pushes happen only after
                    // that commit.
                    DbArray ols = new DbArray();
                    foreach (var item in dictSubs)
                    {
                        // Each depot gets its own ids: ol_id names the online order and becomes
                        // the move plan's formcode, md_id is passed to InsertOnline, and a third
                        // id names the move plan.
                        string ol_id = self.NewId;
                        string md_id = self.NewId;
                        // 生成发货单
                        da.InsertOnline(db, ol_id, outstockorder_id, item.Key, md_id, self.UserName, orderonline_id);
                        // 移动单生成
                        string plan_id = self.NewId;
                        // The depot's merchant fills both from and to merchant, because the plan
                        // moves stock from the depot to itself. It is read on the same connection
                        // inside the transaction.
                        string toMerchant_id = db.QueryItem("select merchant_id from b_depot where id=@depot_id", new { depot_id = item.Key }).GetString("merchant_id");
                        // The plan starts with ischeck and total_nums at 0. The lines are added
                        // next, then the summary is refreshed, and ChkSure and Sure run in that
                        // order with the same set_date and comment.
                        var plan_item = new
                        {
                            id = plan_id,
                            ischeck = 0,
                            formid = daSystemFormBill.GetID(db, EnumFormType.DB, self.UserId, plan_id),
                            formcode = ol_id,
                            order_code = orderPerson.GetString("code"),
                            comment = typename + "路由占用可配-自动",
                            special = 0,
                            fromdepot_id = item.Key,
                            frommerchant_id = toMerchant_id,
                            todepot_id = item.Key,
                            tomerchant_id = toMerchant_id,
                            set_date = self.GetDate,
                            date = self.GetDate,
                            expense = 0,
                            total_nums = 0,
                            send_date = self.GetDate,
                            areacode = "0000",
                            adjust_comment = typename + "占用可配自动单据，不可参照"
                        };
                        da.AddMovePlan(db, plan_item);
                        // Plan lines are written before the refresh, check and post calls that
                        // follow, so those steps see the complete set of lines for this depot.
                        foreach (DbObject sub in item.Value)
                        {
                            var sub_item = new
                            {
                                clothing_id = sub.GetString("clothing_id"),
                                nums = sub.GetInt32("nums")
                            };
                            da.AddMovePlanSub(db, plan_id, sub_item.clothing_id, sub_item.nums);
                        }
                        // 刷新汇总
                        rs.RefreshMoveplan(db, plan_item.id);
                        // 验货
                        det.ChkSure(db, plan_item.id, plan_item.set_date, plan_item.comment);
                        // 过账
                        det.Sure(db, plan_item.id, plan_item.set_date, plan_item.comment);
                        // 生成发货单明细
                        foreach (DbObject sub in item.Value)
                        {
                            // The online order gets the same clothing and quantities as the move
                            // plan, one line per allocation row, each with a new id and code set
                            // to ol_id.
                            var sub_item = new
                            {
                                id = self.NewId,
                                code = ol_id,
                                clothing_id = sub.GetString("clothing_id"),
                                nums = sub.GetInt32("nums")
                            };
                            da.InsertOnlineSub(db, sub_item);
                        }
                        // 更新原单、发货单状态、路由日志信息
                        UpdateRouteInfo(db, da, outstockorder_id, ol_id, 1, result.MessageInfo, orderonline_id);
                        // The id is recorded after UpdateRouteInfo runs with route_success 1. That
                        // call sets the outstock order to 0 and cancels the old online order when
                        // one was given, so with several depots those updates and logs repeat.
                        ols.Add(new DbObject("id", ol_id));
                    }
                    db.Commit();
                    // WMS pushes run after Commit, and each writes its own route log. A failed
                    // push is logged, not raised.
                    foreach (var ol in ols)
                    {
                        OrderToWms(db, outstockorder_id, ol.GetString("id"));
                    }
                }
                else
                {
                    // Non-reject path. rejectItems lists depots that refused this order; it
                    // excludes those depots entirely in the first pass and per item in the second.
                    // stockItems is read with mode 0 for the whole-order attempt.
                    DbArray rejectItems = da.GetRejectItems(db, order_id, outstockorder_id);
                    DbArray stockItems = da.GetStockItems(db, QJSubTmp, 0);
                    // 首先找本仓本店
                    if (stockItems.Count > 0)
                    {
                        // First pass, run only when mode-0 stock rows exist. The first ranked
                        // depot with no reject row that appears in those stock rows receives every
                        // request line at its full quantity in one online order, and Route then
                        // returns.
                        foreach (var depot in depots)
                        {
                            // 不是每日拒绝的仓店
                            var rejectFlag = rejectItems.Where(p => p.GetString("depot_id") == depot.GetString("depot_id"));
                            // Any reject row for the depot excludes it from the whole-order
                            // attempt, whatever item the row names.
                            if (rejectFlag != null && rejectFlag.Count() > 0)
                            {
                                continue;
                            }
                            foreach (DbObject stock in stockItems)
                            {
                                // A single stock row for the depot is enough to choose it. The
                                // quantities written come from orderSubs as they stand and are not
                                // compared with p_num here.
                                if (stock.GetString("depot_id") == depot.GetString("depot_id"))
                                {
                                    // 开始分配，生成移动单。
                                    db.BeginTransaction();
                                    // The transaction opened just above covers the online order,
                                    // move plan and lines. Unlike the split paths, UpdateRouteInfo
                                    // and the WMS push run after Commit here.
                                    string ol_id = self.NewId;
                                    string md_id = self.NewId;
                                    // 生成发货单
                                    da.InsertOnline(db, ol_id, outstockorder_id, depot.GetString("depot_id"), md_id, self.UserName, orderonline_id);
                                    // 移动单生成
                                    string plan_id = self.NewId;
                                    string toMerchant_id = db.QueryItem("select merchant_id from b_depot where id=@depot_id", new { depot_id = depot.GetString("depot_id") }).GetString("merchant_id");
                                    var plan_item = new
                                    {
                                        id = plan_id,
                                        ischeck = 0,
                                        formid = daSystemFormBill.GetID(db, EnumFormType.DB, self.UserId, plan_id),
                                        formcode = ol_id,
                                        order_code = orderPerson.GetString("code"),
                                        comment = typename + "路由占用可配-自动",
                                        special = 0,
                                        fromdepot_id = depot.GetString("depot_id"),
                                        frommerchant_id = toMerchant_id,
                                        todepot_id = depot.GetString("depot_id"),
                                        tomerchant_id = toMerchant_id,
                                        set_date = self.GetDate,
                                        date = self.GetDate,
                                        expense = 0,
                                        total_nums = 0,
                                        send_date = self.GetDate,
                                        areacode = "0000",
                                        adjust_comment = typename + "占用可配自动单据，不可参照"
                                    };
                                    da.AddMovePlan(db, plan_item);
                                    foreach (DbObject sub in orderSubs)
                                    {
                                        var sub_item = new
                                        {
                                            clothing_id = sub.GetString("clothing_id"),
                                            nums = sub.GetInt32("nums")
                                        };
                                        da.AddMovePlanSub(db, plan_id, sub_item.clothing_id, sub_item.nums);
                                    }
                                    // 刷新汇总
                                    rs.RefreshMoveplan(db, plan_item.id);
                                    // 验货
                                    det.ChkSure(db, plan_item.id, plan_item.set_date, plan_item.comment);
                                    // 过账
                                    det.Sure(db, plan_item.id, plan_item.set_date, plan_item.comment);
                                    // 生成发货单明细
                                    foreach (DbObject sub in orderSubs)
                                    {
                                        var sub_item = new
                                        {
                                            id = self.NewId,
                                            code = ol_id,
                                            clothing_id = sub.GetString("clothing_id"),
                                            nums = sub.GetInt32("nums")
                                        };
                                        da.InsertOnlineSub(db, sub_item);
                                    }
                                    db.Commit();
                                    // Only this path reports success in MessageInfo, with the
                                    // chosen depot's depotid appended. The same text becomes the
                                    // route log message.
                                    result.MessageInfo = "就全路由完成。" + depot.GetString("depotid");
                                    // 更新原单、发货单状态、路由日志信息
                                    UpdateRouteInfo(db, da, outstockorder_id, ol_id, 1, result.MessageInfo, orderonline_id);
                                    OrderToWms(db, outstockorder_id, ol_id);
                                    // Returning at the first match means at most one depot
                                    // receives the whole order.
                                    return result;
                                }
                            }
                        }
                    }
                    // Second pass, reached when no depot took the whole order. Each request line
                    // is split across ranked depots, using stock re-read with mode 1.
                    Dictionary<string, DbArray> dictSubs = new Dictionary<string, DbArray>();
                    stockItems = da.GetStockItems(db, QJSubTmp, 1);
                    foreach (var item in orderSubs)
                    {
                        string clothing_id = item.GetString("clothing_id");
                        foreach (DbObject item2 in depots)
                        {
                            string setdepot_id = item2.GetString("depot_id");
                            // 请求行分配完以后，不再分配。
                            if (item.GetInt32("nums") == 0) break;
                            // 如果是拒绝，则继续
                            var dataitem = rejectItems.Where(p => p.GetString("depot_id") == setdepot_id && p.GetString("clothing_id") == clothing_id);
                            // Here a depot is skipped only for the items it rejected, so it may
                            // still receive other items of the same order.
                            if (dataitem != null && dataitem.Count() > 0)
                            {
                                continue;
                            }
                            foreach (DbObject stock in stockItems)
                            {
                                if (item.GetInt32("nums") == 0) break;
                                // On this path only the request's nums is reduced, and stock p_num
                                // stays as read. Example: a need of 5 with depot A at p_num 3 and
                                // depot B at p_num 4 gives A 3 and B 2, so two online orders are
                                // created.
                                if (stock.GetString("depot_id") == setdepot_id && stock.GetString("clothing_id") == clothing_id && stock.GetInt32("p_num") > 0)
                                {
                                    DbObject dpt_item = new DbObject();
                                    dpt_item.Set("clothing_id", clothing_id);
                                    // 数值分配到原单门店
                                    dpt_item.Set("nums", Math.Min(stock.GetInt32("p_num"), item.GetInt32("nums")));
                                    if (dpt_item.GetInt32("nums") <= 0)
                                    {
                                        self.ShowRaiseMessage("分配的数量小于0，不允许此操作！");
                                    }
                                    if (dictSubs.ContainsKey(setdepot_id))
                                    {
                                        DbArray dcdt = dictSubs[setdepot_id];
                                        dcdt.Add(dpt_item);
                                    }
                                    else
                                    {
                                        DbArray dcdt = new DbArray();
                                        dcdt.Add(dpt_item);
                                        dictSubs.Add(setdepot_id, dcdt);
                                    }
                                    // 分配完成的请求行数量直接扣除。
                                    item.Set("nums", item.GetInt32("nums") - dpt_item.GetInt32("nums"));
                                }
                            }
                        }
                    }
                    // 请求行没有分配完，路由结果停止。
                    foreach (DbObject item in orderSubs)
                    {
                        // Same shortfall rule as the reject path, applied to request lines: 补货
                        // logs each short line and continues, while other types stop at the first
                        // short line before anything is written.
                        if (item.GetInt32("nums") > 0)
                        {
                            if (typename == "补货")
                            {
                                string msg = "库存不足，SKU：" + item.GetString("clothingid") + "，未分配完成数量：" + item.GetInt32("nums");
                                // 更新原单、发货单状态、路由日志信息
                                UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, msg, orderonline_id);
                            }
                            else
                            {
                                result.MessageInfo = "库存不足，SKU：" + item.GetString("clothingid") + "，未分配完成数量：" + item.GetInt32("nums");
                                // 更新原单、发货单状态、路由日志信息
                                UpdateRouteInfo(db, da, outstockorder_id, orderonline_id, 0, result.MessageInfo, orderonline_id);
                                return result;
                            }
                        }
                    }
                    // 拆单路由成功，生成移动单
                    db.BeginTransaction();
                    // The transaction opened just above covers all depots' online orders, move
                    // plans and UpdateRouteInfo writes, with WMS pushes deferred until after
                    // Commit through ols.
                    DbArray ols = new DbArray();
                    foreach (var dictsub in dictSubs)
                    {
                        string ol_id = self.NewId;
                        string md_id = self.NewId;
                        // 生成发货单
                        da.InsertOnline(db, ol_id, outstockorder_id, dictsub.Key, md_id, self.UserName, orderonline_id);
                        // 移动单生成
                        string plan_id = self.NewId;
                        // The merchant is looked up per depot and used as both source and target,
                        // as in the reject path.
                        string toMerchant_id = db.QueryItem("select merchant_id from b_depot where id=@depot_id", new { depot_id = dictsub.Key }).GetString("merchant_id");
                        var plan_item = new
                        {
                            id = plan_id,
                            ischeck = 0,
                            formid = daSystemFormBill.GetID(db, EnumFormType.DB, self.UserId, plan_id),
                            formcode = ol_id,
                            order_code = orderPerson.GetString("code"),
                            comment = typename + "路由占用可配-自动",
                            special = 0,
                            fromdepot_id = dictsub.Key,
                            frommerchant_id = toMerchant_id,
                            todepot_id = dictsub.Key,
                            tomerchant_id = toMerchant_id,
                            set_date = self.GetDate,
                            date = self.GetDate,
                            expense = 0,
                            total_nums = 0,
                            send_date = self.GetDate,
                            areacode = "0000",
                            adjust_comment = typename + "占用可配自动单据，不可参照"
                        };
                        // The move plan header is written first, then its lines, then the refresh,
                        // ChkSure and Sure, then the online order lines.
                        da.AddMovePlan(db, plan_item);
                        foreach (DbObject sub in dictsub.Value)
                        {
                            var sub_item = new
                            {
                                clothing_id = sub.GetString("clothing_id"),
                                nums = sub.GetInt32("nums")
                            };
                            da.AddMovePlanSub(db, plan_id, sub_item.clothing_id, sub_item.nums);
                        }
                        // 刷新汇总
                        rs.RefreshMoveplan(db, plan_item.id);
                        // 验货
                        det.ChkSure(db, plan_item.id, plan_item.set_date, plan_item.comment);
                        // 过账
                        det.Sure(db, plan_item.id, plan_item.set_date, plan_item.comment);
                        // 生成发货单明细
                        foreach (DbObject sub in dictsub.Value)
                        {
                            var sub_item = new
                            {
                                id = self.NewId,
                                code = ol_id,
                                clothing_id = sub.GetString("clothing_id"),
                                nums = sub.GetInt32("nums")
                            };
                            da.InsertOnlineSub(db, sub_item);
                        }
                        // 更新原单、发货单状态、路由日志信息
                        UpdateRouteInfo(db, da, outstockorder_id, ol_id, 1, result.MessageInfo, orderonline_id);
                        // Records the committed online order for the WMS push loop below.
                        ols.Add(new DbObject("id", ol_id));
                    }
                    db.Commit();
                    foreach (var ol in ols)
                    {
                        OrderToWms(db, outstockorder_id, ol.GetString("id"));
                    }
                }
            }
            // Reached only after a split route has committed on either path.
            return result;
        }
        /// <summary>
        /// Pushes one online order to WMS through the bbjdwms.stockout.create service when system
        /// parameter P1050001 is on. It then writes a route log of the outcome whether the push
        /// succeeded, failed or threw.
        /// </summary>
        private void OrderToWms(DbBase db, string outstockorder_id, string orderonline_id)
        {
            DAOmniChannelBusiness daOmniChannelBusiness = new DAOmniChannelBusiness();
            // 判断是否开启WMS
            if (self.SystemParams.GetBoolean("P1050001"))
            {
                var newData = new DbObject();
                // Starts as a failure with a default message, so the log written in finally
                // records a failure if the push throws before returning.
                CloudDataEntity wmsData = new CloudDataEntity();
                wmsData.Success = false;
                wmsData.MessageInfo = "校验是否推送WMS失败！";
                // Reads the online order back by id; that id is what is sent and what is logged.
                var orderOnline = db.QueryItem("SELECT a.id AS orderonline_id\r\nFROM dbo.u_order_online AS a\r\nWHERE a.id = @orderonline_id", new { orderonline_id = orderonline_id });
                try
                {
                    PostHelper helper = new PostHelper();
                    helper.AddItem("id", orderOnline.GetString("orderonline_id"));
                    // Sends the enum member's name as text.
                    helper.AddItem("orderType", EnumQmOrderType.发货单.ToString());
                    wmsData = helper.Invoke(self, "bbjdwms.stockout.create");
                }
                catch (Exception ex)
                {
                    wmsData.Success = false;
                    // An exception's message becomes the logged route message, and the exception
                    // is not rethrown.
                    wmsData.MessageInfo = ex.Message;
                }
                finally
                {
                    newData.Set("id", self.NewId);
                    newData.Set("outstockorder_id", outstockorder_id);
                    newData.Set("orderonline_id", orderOnline.GetString("orderonline_id"));
                    newData.Set("route_date", self.GetDate);
                    newData.Set("route_success", wmsData.Success);
                    // route_message is capped at 220 characters: a 300-character message keeps its
                    // first 220, and a 50-character message is kept whole.
                    newData.Set("route_message", wmsData.MessageInfo.Length > 220 ? wmsData.MessageInfo.Substring(0, 220) : wmsData.MessageInfo);
                    newData.Set("cr_date", self.GetDate);
                    // cr_name is the fixed value 0000, as in the logs written by UpdateRouteInfo.
                    newData.Set("cr_name", "0000");
                    daOmniChannelBusiness.InsertRouteLog(db, newData);
                }
            }
        }
        /// <summary>
        /// 重路由就全（直接路由原仓单）
        /// </summary>
        /// <returns></returns>
        public virtual CloudDataEntity ReRouteWhole()
        {
            // Reroutes a whole outstock order whose last route failed. It rebuilds the request
            // from the stored outstock lines and the consignee coordinates, then posts it with an
            // empty orderonline_id, so no old online order is cancelled on success.
            CloudDataEntity result = new CloudDataEntity();
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            // Here id is the outstock order id.
            string outstockorder_id = self.Get("id").Value;
            using (DbBase db = self.GetDbBase())
            {
                var o = da.ChkOutstockOrder(db, outstockorder_id);
                if (o.Count <= 0)
                {
                    throw new ResultException("该单据不存在，不允许此操作！");
                }
                // Only state -1 is accepted; UpdateRouteInfo sets it when a route with no online
                // order id fails.
                if (o.GetString("states") != "-1")
                {
                    throw new ResultException("该订单没有路由失败，不允许此操作！");
                }
                // Consignee coordinates come from u_logistics, keyed by the customer order id
                // rather than the outstock id.
                var dbObject = db.QueryItem("select a.get_id,a.get_mobile,a.get_name,a.get_address,a.st_longitude,a.st_latitude from u_logistics a where a.code=@id", new { id = o.GetString("order_id") });
                // Lines are grouped per clothing id with quantities summed, giving the
                // clothing_id, clothingid and nums columns that Route uses.
                var subs = db.Query("select b.id as clothing_id, b.clothingid,sum(a.nums) as nums from u_orderoutstocksub a inner join b_clothing b on a.clothing_id=b.id where a.code=@code group by b.id,b.clothingid ", new { code = outstockorder_id });
                PostHelper helper = new PostHelper();
                helper.AddItem("order_id", o.GetString("order_id"));
                helper.AddItem("outstockorder_id", o.GetString("id"));
                // No typename is added, so Route treats the request as 缺货.
                helper.AddItem("orderonline_id", "");
                helper.AddItem("st_longitude", dbObject.GetString("st_longitude"));
                helper.AddItem("st_latitude", dbObject.GetString("st_latitude"));
                helper.AddItem("subs", subs.ModelToJson());
                var data = helper.Invoke(self, "business.order.route.do");
                if (!data.Success)
                {
                    // A failed route is shown to the user with the service's message; on success
                    // the returned entity carries nothing.
                    self.ShowRaiseMessage(data.MessageInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// 重路由区域重选(先变更发货单状态为取消，再进行路由)
        /// </summary>
        /// <returns></returns>
        public virtual CloudDataEntity ReRouteSell()
        {
            // Reroutes one online order whose route failed. The request is rebuilt from that
            // order's own lines and sent with its id as orderonline_id, so Route consults its
            // reject rows and, on success, cancels it in favour of the new online orders.
            CloudDataEntity result = new CloudDataEntity();
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            // Here id is the online order id.
            string orderonline_id = self.Get("id").Value;
            using (DbBase db = self.GetDbBase())
            {
                var ids = da.ChkOnLineOrder(db, orderonline_id);
                if (ids.Count <= 0)
                {
                    throw new ResultException("该单据不存在，不允许此操作！");
                }
                // State -1 on an online order is what UpdateRouteInfo sets when a reroute that
                // carries this online order id fails.
                if (ids.GetString("states") != "-1")
                {
                    throw new ResultException("该订单没有路由失败，不允许此操作！");
                }
                var dbObject = db.QueryItem("select a.get_id,a.get_mobile,a.get_name,a.get_address,a.st_longitude,a.st_latitude from u_logistics a where a.code=@id", new { id = ids.GetString("order_id") });
                // Lines come from u_ordersub_online for this online order, grouped per clothing
                // id.
                var subs = db.Query("select b.id as clothing_id, b.clothingid,sum(a.nums) as nums from u_ordersub_online a inner join b_clothing b on a.clothing_id=b.id where a.code=@code group by b.id,b.clothingid ", new { code = orderonline_id });
                PostHelper helper = new PostHelper();
                helper.AddItem("order_id", ids.GetString("order_id"));
                helper.AddItem("outstockorder_id", ids.GetString("outstockorder_id"));
                helper.AddItem("orderonline_id", orderonline_id);
                helper.AddItem("st_longitude", dbObject.GetString("st_longitude"));
                helper.AddItem("st_latitude", dbObject.GetString("st_latitude"));
                helper.AddItem("subs", subs.ModelToJson());
                var data = helper.Invoke(self, "business.order.route.do");
                if (!data.Success)
                {
                    self.ShowRaiseMessage(data.MessageInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// 拒单处理
        /// </summary>
        /// <returns></returns>
        public virtual CloudDataEntity Reject()
        {
            // Rejects an online order for the store. After the state checks and the lock, it sets
            // state 3 with out_sure 1 and the reject comment, returns the move plan, writes a
            // route log, and publishes the order's lines to RabbitMQ under the reject message
            // type.
            CloudDataEntity dc = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAOmniChannelBusiness da = new DAOmniChannelBusiness();
                string id = self.Get("id").Value;
                self.CheckStringParams("单据编号", id);
                var form = da.ChkOnLineOrder(db, id);
                // An order counts as shipped only when both chk_sure and sure are 1.
                if (form.GetString("chk_sure") == "1" && form.GetString("sure") == "1")
                {
                    throw new ResultException("该订单已发货，不允许此操作！");
                }
                if (form.GetString("states") == "-2")
                {
                    throw new ResultException("该订单已取消，不允许此操作！");
                }
                if (form.GetString("out_sure") == "1")
                {
                    throw new ResultException("该订单已退回客服，不允许此操作！");
                }
                // The lock key is online_order_notice plus the id, the same key that
                // ChkOnLineOrder and the route checks build. This makes these operations on one id
                // exclude each other while the key exists.
                if (RdsCheckHelper.ExistsLockValue("online_order_notice" + id))
                {
                    self.ShowRaiseMessage("该线上订单已经在处理中，10秒后重试！");
                }
                // The stored lock value is the caller's user parameters as JSON.
                RdsCheckHelper.LockValue("online_order_notice" + id, self.UserParams.AsJson());
                // 更新单据状态已拒绝
                da.EditOnLineOrderStates(db, new { states = 3, out_sure = 1, out_date = self.GetDate, out_id = self.UserId, out_name = self.UserName, out_comment = self.Get("out_comment").Value }, new { id = id });
                // 退回移动单
                OverSureMovePlan(db, id);
                // 写入路由日志
                var subs = db.Query("select b.id as clothing_id, b.clothingid,sum(a.nums) as nums from u_ordersub_online a inner join b_clothing b on a.clothing_id=b.id where a.code=@code group by b.id,b.clothingid", new { code = id });
                // Logged as a successful route event with the reject comment appended. cr_name is
                // the acting user here, unlike the 0000 used by UpdateRouteInfo.
                da.InsertRouteLog(db, new { id = self.NewId, outstockorder_id = form.GetString("outstockorder_id"), orderonline_id = form.GetString("id"), route_date = self.GetDate, route_success = 1, route_message = "店铺拒单：" + self.Get("out_comment").Value, cr_date = self.GetDate, cr_name = self.UserName });
                // These parameters form the message body: the online order id, edit_flag -1,
                // set_date formatted to the second, the comment and the grouped lines as JSON.
                self.Params.Set("orderonline_id", id);
                self.Params.Set("edit_flag", "-1");
                self.Params.Set("set_date", self.GetDate.ToString("yyyy-MM-dd HH:mm:ss"));
                self.Params.Set("comment", self.Get("out_comment").Value);
                self.Params.Set("subs", Cloud.Public.JsonHelper.ModelToJson<DbArray>(subs));
                // Params is serialized and deserialized into a separate CloudParamEntity before
                // sending, so the message carries the values as set just above. The order's
                // next_sell_code is passed alongside.
                ProducterHelper.SendRabbitMQ(Cloud.Public.JsonHelper.JsonToModel<CloudParamEntity>(Cloud.Public.JsonHelper.ModelToJson<CloudParamEntity>(self.Params)), EnumProducterType.线上发货单拒单, form.GetString("next_sell_code"), null, "id");
            }
            return dc;
        }

        /// <summary>
        /// 取消路由
        /// </summary>
        /// <returns></returns>
        public virtual CloudDataEntity Esc()
        {
            // Cancels routing for either an outstock order (dtype 0) and its unconfirmed online
            // orders, or a single online order. Each cancelled online order gets state -2 and a
            // route log, and its move plan is returned when the order is not yet confirmed.
            CloudDataEntity result = new CloudDataEntity();
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            string id = self.Get("id").Value;
            self.CheckStringParams("单据编号", id);
            string dtype = self.Get("dtype").Value;
            self.CheckStringParams("订单类型", dtype);
            using (DbBase db = self.GetDbBase())
            {
                if (dtype == "0")         // 出库单
                {
                    // Validates and locks the outstock order. It throws if the order is cancelled
                    // or completed, or if any of its online orders is confirmed.
                    var o = ChkOutStockOrderRoute(db, id);
                    // Only online orders whose sure is empty or 0 are considered.
                    var ols = db.Query("SELECT * FROM dbo.u_order_online WHERE outstockorder_id = @id and ISNULL(sure,0)=0", new { id = id });
                    foreach (DbObject ol in ols)
                    {
                        // The checks on o test the outstock order itself. When it is in state -1
                        // or has out_sure 1, every online order is skipped, yet the outstock order
                        // is still set to -2 below.
                        if (ol.GetInt32("states") == -2) continue;
                        if (o.GetInt32("states") == -1) continue;
                        if (o.GetInt32("out_sure") == 1) continue;
                        if (ol.GetString("chk_sure") == "1" && o.GetString("sure") == "1") continue;
                        // Move plans are returned only for orders that are not confirmed and not
                        // already sent back, the same condition the single-order branch uses.
                        if (ol.GetInt32("sure") == 0 && ol.GetInt32("out_sure") != 1)
                        {
                            // 退回移动单
                            OverSureMovePlan(db, ol.GetString("id"));
                        }
                        // 更新发货单状态
                        da.EditOnLineOrderStates(db, new { states = -2 }, new { id = ol.GetString("id") });
                        //写入路由日志
                        da.InsertRouteLog(db, new
                        {
                            id = self.NewId,
                            outstockorder_id = ol.GetString("outstockorder_id"),
                            orderonline_id = ol.GetString("id"),
                            route_date = self.GetDate,
                            route_success = 1,
                            route_message = "取消",
                            cr_date = self.GetDate,
                            cr_name = self.UserName
                        });
                    }
                    // Runs after the loop, whatever number of online orders was skipped.
                    da.EditOnLineOrderRouteStates(db, new { states = -2 }, new { id = id });
                }
                else // 发货单
                {
                    // ChkOnlineOrderRoute limits store users to their own depot's orders before
                    // anything changes.
                    var ol = ChkOnlineOrderRoute(db, id);
                    da.EditOnLineOrderStates(db, new { states = -2 }, new { id = id });
                    //写入路由日志
                    da.InsertRouteLog(db, new
                    {
                        id = self.NewId,
                        outstockorder_id = ol.GetString("outstockorder_id"),
                        orderonline_id = ol.GetString("id"),
                        route_date = self.GetDate,
                        route_success = 1,
                        route_message = "退单取消：发货单据点击取消",
                        cr_date = self.GetDate,
                        cr_name = self.UserName
                    });
                    // In this branch the state change and the log come before the move plan is
                    // returned.
                    if (ol.GetInt32("sure") == 0 && ol.GetInt32("out_sure") != 1)
                    {
                        // 退回移动单
                        OverSureMovePlan(db, ol.GetString("id"));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the move plan whose cz_id is the online order id. It posts a one-element array
        /// holding that plan's id, plus filter_type 5, to the business.over.order.item.add service,
        /// and returns that call's Success flag.
        /// </summary>
        public bool OverSureMovePlan(DbFactory db, string id)
        {
            var mp = db.QueryItem("select id from u_moveplan where cz_id=@id", new { id = id });
            DbArray items = new DbArray();
            DbObject item = new DbObject();
            item.Set("id", mp.GetString("id"));
            items.Add(item);
            PostHelper postHelper = new PostHelper();
            postHelper.AddData(items.ModelToJson());
            postHelper.AddItem("filter_type", "5");
            var data = postHelper.Invoke(self, "business.over.order.item.add");
            return data.Success;
        }

        /// <summary>
        /// Starts a first route for an outstock order. Lines come from QueryOutStockOrderSub and
        /// coordinates from u_logistics for order_id, and the request goes to
        /// business.order.route.do with the given typename, which Route turns into 缺货 when empty.
        /// Start, failure and completion are each written to the system log under the order id.
        /// </summary>
        public void PostRoute(DbFactory db, string order_id, string outstockorder_id, string typename = "")
        {
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            var items = da.QueryOutStockOrderSub(db, outstockorder_id);
            var dbObject = db.QueryItem("select a.get_id,a.get_mobile,a.get_name,a.get_address,a.st_longitude,a.st_latitude from u_logistics a where a.code=@id", new { id = order_id });
            PostHelper helper = new PostHelper();
            helper.AddItem("typename", typename);
            helper.AddItem("order_id", order_id);
            helper.AddItem("outstockorder_id", outstockorder_id);
            helper.AddItem("st_longitude", dbObject.GetString("st_longitude"));
            helper.AddItem("st_latitude", dbObject.GetString("st_latitude"));
            helper.AddItem("subs", items.ModelToJson());
            LogHelper2.AddSysLog("路由日志", order_id, "开始分配", 1);
            var data = helper.Invoke(self, "business.order.route.do");
            if (!data.Success)
            {
                LogHelper2.AddSysLog("路由日志", order_id, data.MessageInfo, 1);
                self.ShowRaiseMessage(data.MessageInfo);
            }
            else
            {
                LogHelper2.AddSysLog("路由日志", order_id, "路由完成", 1);
            }
        }

        /// <summary>
        /// Pre-shipment check for an online order. It throws ResultException for a missing,
        /// shipped, cancelled or returned order, for unscanned items or for a missing logistics
        /// number, and then takes the online_order_notice lock.
        /// </summary>
        public void ChkOnLineOrder(DbBase db, string id)
        {
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            var form = da.ChkOnLineOrder(db, id);
            if (form.Count <= 0)
            {
                throw new ResultException("该单据不存在，不允许此操作！");
            }
            if (form.GetString("chk_sure") == "1" && form.GetString("sure") == "1")
            {
                throw new ResultException("该订单已发货，不允许此操作！");
            }
            if (form.GetString("states") == "-2")
            {
                throw new ResultException("该订单已取消，不允许此操作！");
            }
            if (form.GetString("out_sure") == "1")
            {
                throw new ResultException("该订单已退回客服，不允许此操作！");
            }
            // 检验是否扫单完成
            if (da.ChkOnLineOrderTake(db, id))
            {
                // ChkOnLineOrderTake returning true is treated as scanning not finished.
                throw new ResultException("货品未扫描完，不允许发货！");
            }
            // 检验是否录入物流单号
            if (!da.ChkOnLineOrderLogistics(db, id))
            {
                throw new ResultException("未设置物流单号，不允许发货！");
            }
            if (RdsCheckHelper.ExistsLockValue("online_order_notice" + id))
            {
                self.ShowRaiseMessage("该线上订单已经在处理中，10秒后重试！");
            }
            RdsCheckHelper.LockValue("online_order_notice" + id, self.UserParams.AsJson());
        }

        /// <summary>
        /// Validates an outstock order before its routing is cancelled and returns the row. Esc
        /// passes the outstock order id here, and states -2 and 2 both block.
        /// </summary>
        public DbObject ChkOutStockOrderRoute(DbBase db, string id)
        {
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            // 是否允许重发判断
            var o = da.ChkOnLineOrderRoute(db, id);
            if (o.Count <= 0)
            {
                throw new ResultException("该单据不存在，不允许此操作！");
            }
            if (o.GetInt32("states") == -2)
            {
                throw new ResultException("该订单已取消，不允许此操作！");
            }
            if (o.GetInt32("states") == 2)
            {
                throw new ResultException("该订单已完成，不允许此操作！");
            }
            // Any online order under this outstock order with a non-zero sure blocks the whole
            // cancel.
            var ols = db.Query("SELECT * FROM dbo.u_order_online WHERE outstockorder_id = @id and ISNULL(sure,0)!=0", new { id = id });
            if (ols.Count > 0)
            {
                throw new ResultException("该订单已存在发货完成的单据，不允许此操作！");
            }
            // The lock check and lock take place after every state check has passed.
            if (RdsCheckHelper.ExistsLockValue("online_order_notice" + id))
            {
                self.ShowRaiseMessage("该线上订单已经在处理中，10秒后重试！");
            }
            RdsCheckHelper.LockValue("online_order_notice" + id, self.UserParams.AsJson());
            return o;
        }

        /// <summary>
        /// Validates a single online order before it is cancelled and returns the row. It blocks
        /// cancelled or shipped orders and orders from other depots for store users, then takes the
        /// lock.
        /// </summary>
        public DbObject ChkOnlineOrderRoute(DbBase db, string id)
        {
            DAOmniChannelBusiness da = new DAOmniChannelBusiness();
            // 是否允许重发判断
            var ol = da.ChkOnLineOrder(db, id);
            if (ol.Count <= 0)
            {
                throw new ResultException("该单据不存在，不允许此操作！");
            }
            if (ol.GetInt32("states") == -2)
            {
                throw new ResultException("该订单已取消，不允许此操作！");
            }
            if (ol.GetString("chk_sure") == "1" && ol.GetString("sure") == "1")
            {
                throw new ResultException("该订单已发货，不允许此操作！");
            }
            // Store users may act only on online orders whose depot_id equals their own Depot_Id;
            // other user types skip this check.
            if (self.UserType == EnumUserType.门店用户)
            {
                if (db.ExistsSql("SELECT top 1 1 FROM u_order_online WHERE id = @id AND depot_id != @depot_id", new { id = id, depot_id = self.Depot_Id }))
                {
                    throw new ResultException("不是该店的单据，不允许此操作！");
                }
            }
            if (RdsCheckHelper.ExistsLockValue("online_order_notice" + id))
            {
                self.ShowRaiseMessage("该线上订单已经在处理中，10秒后重试！");
            }
            RdsCheckHelper.LockValue("online_order_notice" + id, self.UserParams.AsJson());
            return ol;
        }

        /// <summary>
        /// Writes a route log with cr_name 0000 and applies status changes. route_success 0 marks
        /// the online order -1 when orderonline_id is given, otherwise the outstock order.
        /// route_success 1 sets the outstock order to 0 and cancels old_orderonline_id with -2,
        /// each with an extra log; any other value only logs.
        /// </summary>
        private void UpdateRouteInfo(DbFactory db, DAOmniChannelBusiness da, string outstockorder_id, string orderonline_id, int route_success, string route_message, string old_orderonline_id)
        {
            da.InsertRouteLog(db, new
            {
                id = self.NewId,
                outstockorder_id = outstockorder_id,
                orderonline_id = orderonline_id,
                route_date = self.GetDate,
                route_success = route_success,
                route_message = route_message,
                cr_date = self.GetDate,
                cr_name = "0000"
            });
            // On failure Route passes the same id as both online arguments, so an empty id marks
            // the outstock order and a non-empty one marks that online order.
            if (route_success == 0)
            {
                if (string.IsNullOrWhiteSpace(orderonline_id))
                {
                    da.UpdateOutStockOrder(db, new { states = -1 }, new { id = outstockorder_id });
                }
                else
                {
                    da.UpdateOnlineOorder(db, new { states = -1 }, new { id = orderonline_id });
                }
            }
            else if (route_success == 1)
            {
                // On success Route passes the new online order as orderonline_id and the rerouted
                // one as old_orderonline_id, so the new order is logged while the old one is
                // cancelled.
                if (!string.IsNullOrWhiteSpace(outstockorder_id))
                {
                    da.UpdateOutStockOrder(db, new { states = 0 }, new { id = outstockorder_id });
                    //写入路由日志
                    da.InsertRouteLog(db, new
                    {
                        id = self.NewId,
                        outstockorder_id = outstockorder_id,
                        orderonline_id = orderonline_id,
                        route_date = self.GetDate,
                        route_success = route_success,
                        route_message = "重新路由成功,将原单状态自动变为变为未完成。",
                        cr_date = self.GetDate,
                        cr_name = "0000"
                    });
                }
                if (!string.IsNullOrWhiteSpace(old_orderonline_id))
                {
                    da.UpdateOnlineOorder(db, new { states = -2 }, new { id = old_orderonline_id });
                    //写入路由日志
                    da.InsertRouteLog(db, new
                    {
                        id = self.NewId,
                        outstockorder_id = outstockorder_id,
                        orderonline_id = old_orderonline_id,
                        route_date = self.GetDate,
                        route_success = route_success,
                        route_message = "发货单重新路由成功,将原发货单状态自动变为取消状态。",
                        cr_date = self.GetDate,
                        cr_name = "0000"
                    });
                }
            }
        }

        /// <summary>
        /// 计算路由仓店平均距离排序
        /// </summary>
        /// <param name="items"></param>
        private void SortDepots(ref DbArray items, double st_longitude, double st_latitude)
        {
            // Adds a distance in meters from the consignee to each depot, then sorts the list in
            // place. With P1009080 on, the order is p_num high to low, then total_p_num high to
            // low, then st_level low to high, then distance near to far; with it off, only
            // st_level and then distance are used.
            foreach (var dt_key in items)
            {
                // The consignee point is passed first, and each depot's own st_latitude and
                // st_longitude second.
                dt_key.Set("distance", GetDistance(st_latitude, st_longitude, dt_key.GetDouble("st_latitude"), dt_key.GetDouble("st_longitude")));
            }
            if (self.SystemParams.GetBoolean("P1009080"))
            {
                items.Sort(delegate (DbObject d1, DbObject d2)
                {
                    // Inequality is tested on Int32 values, but ordering uses doubles. Example: A
                    // with p_num 5 and B with p_num 3 puts A first. With equal p_num and
                    // total_p_num, st_level 1 goes before st_level 2.
                    if (d1.GetInt32("p_num") != d2.GetInt32("p_num"))
                    {
                        return d1.GetDouble("p_num") > d2.GetDouble("p_num") ? -1 : 1;
                    }
                    else if (d1.GetInt32("total_p_num") != d2.GetInt32("total_p_num"))
                    {
                        return d1.GetDouble("total_p_num") > d2.GetDouble("total_p_num") ? -1 : 1;
                    }
                    else if (d1.GetInt32("st_level") != d2.GetInt32("st_level"))
                    {
                        // 小的在前
                        return d1.GetDouble("st_level") < d2.GetDouble("st_level") ? -1 : 1;
                    }
                    else
                    {
                        // 小的在前
                        return d1.GetDouble("distance") < d2.GetDouble("distance") ? -1 : 1;
                    }
                });
            }
            else
            {
                // Without the parameter, stock amounts play no part in the ranking. Example:
                // st_level 1 at 9000 m goes before st_level 2 at 500 m, and between two level-1
                // depots the nearer one goes first.
                items.Sort(delegate (DbObject d1, DbObject d2)
                {
                    if (d1.GetInt32("st_level") != d2.GetInt32("st_level"))
                    {
                        // 小的在前
                        return d1.GetDouble("st_level") < d2.GetDouble("st_level") ? -1 : 1;
                    }
                    else
                    {
                        // 小的在前
                        return d1.GetDouble("distance") < d2.GetDouble("distance") ? -1 : 1;
                    }
                });
            }
        }
        /// <summary>
        /// Haversine great-circle distance in meters between two points given in degrees. Example:
        /// 0°N and 1°N on one meridian give a = 0.0174533 rad and b = 0, so the result is
        /// 2·asin(sin(0.0087266)) × 6378137 = 111319.49.
        /// </summary>
        private double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Rad(lat1);
            double radLng1 = Rad(lng1);
            double radLat2 = Rad(lat2);
            double radLng2 = Rad(lng2);
            double a = radLat1 - radLat2;
            double b = radLng1 - radLng2;
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2))) * EARTH_RADIUS;
            // Rounded to two decimals, so depots closer than about 0.005 m to each other compare
            // as the same distance.
            return Math.Round(result, 2);
        }

        /// <summary>
        /// 经纬度转化成弧度
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private double Rad(double d)
        {
            // Converts degrees to radians: 180 gives π and 90 gives about 1.5708.
            return (double)d * Math.PI / 180d;
        }
    }
}
