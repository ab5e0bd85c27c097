/*
 * Handles the out-of-stock (缺货) omni-channel route: PrepareData turns an original order into a
 * shipping order plus an inventory adjustment, then posts the route. Sell ships a routed online
 * order, choosing among transfer, wholesale, shipping and depot-transfer documents from the
 * order's d_type, its settlement party, the source depot's type and two system parameters. Esc
 * cancels either a whole shipping order or a return, reversing stock through a retail return or an
 * outindent service call plus a stock-adding adjustment. Each private helper builds one document
 * as an anonymous object, inserts its header and lines (mostly from a shared temp table),
 * refreshes totals, audits and then posts it. Helpers take the open DbBase from their caller and,
 * apart from AddReturnRetail, open no transaction of their own. Every method reads ids, dates,
 * user data and parameters through self.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cloud.Public;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Public.DataAccess.system;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Domain.BusinessLogic;
using Cloud.Domain.BusinessLogic.business;
using Cloud.Public.BusinessLogic.system;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 全渠道自动路由
    /// </summary>
    public class OmniChannelQueHuo : OmniChannelBusiness
    {
        /// <summary>
        /// Hands the business context to the base class; every method below reads request values,
        /// new ids, the current date, the user and the system parameters through self.
        /// </summary>
        public OmniChannelQueHuo(BaseBusiness self)
            : base(self)
        { }

        /// <summary>
        /// 路由准备
        /// </summary>
        public override CloudDataEntity PrepareData()
        {
            // No field is set on this entity anywhere in the method, so callers see its work only
            // through the database and the route post.
            CloudDataEntity cde = new CloudDataEntity();

            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DbArray arr_param = new DbArray();
            // A single order id read from the "ids" key; it drives both lookups and every log line
            // written here.
            string id = self.Get("ids").Value;
            string outstockorder_id = "";

            using (DbBase db = self.GetDbBase())
            {
                Public.Entity.LogHelper2.AddSysLog("路由日志", id, "开始路由", 1);

                DASystemFormBill daFormBill = new DASystemFormBill();
                BLRefreshSummary blRefresh = new BLRefreshSummary();
                DSInventory dsInventory = new DSInventory(self.Params);
                BLStylePriceRefreshPublic blStyleRefresh = new BLStylePriceRefreshPublic(self.Params);

                // The original order must exist. The out-stock order lookup decides whether a new
                // one is created, so a second call for the same id skips creation and only posts
                // the route again.
                DbObject obj_o = da.GetOrder(db, id);
                DbObject obj_o3 = da.GetOutStockOrder(db, id);

                if (obj_o.IsEmpty())
                {
                    Public.Entity.LogHelper2.AddSysLog("路由日志", id, "原订单不存在", 1);
                    self.ShowRaiseMessage("原订单不存在：" + id);
                }

                outstockorder_id = obj_o3.GetString("id");

                // newid becomes the shipping order's order_id; the inventory adjustment's bill_id
                // points back to the same value, tying the two documents together.
                string newid = self.NewId;

                // A shipping order and its adjustment are created only when no out-stock order
                // exists yet for this original order.
                if (obj_o3.IsEmpty())
                {
                    outstockorder_id = newid;

                    //开始审核:
                    string code = daFormBill.GetCode(db, "u_orderoutstock", self.UserId, "TB");

                    // z_order_id keeps the link to the original order, and depot and creator are
                    // copied from it; comment "0" is the same initial value every document in this
                    // class gets.
                    var data = new
                    {
                        order_id = newid,
                        code = code,
                        z_order_id = id,
                        depot_id = obj_o.GetString("depot_id"),
                        set_date = self.GetDate,
                        cr_name = obj_o.GetString("cr_name"),
                        comment = "0",
                    };

                    string idInventory = self.NewId;
                    // The adjustment's id is drawn separately and its code comes from the
                    // UOrderOutStock form type, the same form type AddInventoryCy and
                    // AddInventoryTz use for their adjustments.
                    string codeInventory = daFormBill.GetID(db, EnumFormType.UOrderOutStock, self.UserId, idInventory);
                    // Created with states 3 and cr_name "0000" and tagged 缺货库存调整-自动, the same
                    // shape AddInventoryCy uses when a cancel puts stock back.
                    var init = new
                    {
                        id = idInventory,
                        comment = "0",
                        code = codeInventory,
                        bill_id = data.order_id,
                        a = "缺货库存调整-自动",
                        states = 3,
                        pd_type = 0,
                        depot_id = obj_o.GetString("depot_id"),
                        merchant_id = obj_o.GetString("merchant_id"),
                        import_date = self.GetDate,
                        bill_date = self.GetDate,
                        se_status = 0,
                        order_type = 0,
                        cr_date = self.GetDate,
                        cr_name = "0000"
                    };

                    // Both numbers are drawn before this point, so they sit outside the
                    // transaction. The shipping order, its lines, the adjustment, the refreshes,
                    // the audit and the posting all commit or fail together.
                    db.BeginTransaction();

                    //生成发货单：
                    da.Add(db, data);
                    // Both arguments are newid, because data.order_id was set to newid above.
                    da.AddSub(db, newid, data.order_id);

                    //生成库存调整单,并且确认登账：
                    da.AddInventory(db, init);
                    // The adjustment's lines are derived from the new shipping order by its id, so
                    // the shipping order lines must already be inserted.
                    da.AddInventoryStySubByOrderId(db, idInventory, data.order_id);

                    //刷新汇总
                    blRefresh.RefreshInventory(db, idInventory);
                    // 1020114 is also the menu id UniqueCode uses for the inventory adjustments
                    // created in AddInventoryTz.
                    blStyleRefresh.RefreshPricePublic(db, idInventory, 1020114);

                    //库存调整单审核
                    dsInventory.Chksure(db, idInventory, self.GetDate, "");

                    //库存调整单登账
                    dsInventory.Sure(db, idInventory, self.GetDate, "");

                    // obj_o3 is read again after the commit so that PostRoute gets the id of the
                    // row just created instead of the empty lookup.
                    db.Commit();

                    obj_o3 = da.GetOutStockOrder(db, id);
                }
                else
                {
                    // Reached when an out-stock order already exists; the route is still posted
                    // below with that existing order's id.
                    Public.Entity.LogHelper2.AddSysLog("路由日志", id, "原缺货订单已处理，请勿重复操作", 1);
                }

                //推送路由单：
                PostRoute(db, id, obj_o3.GetString("id"), "缺货");
            }

            return cde;
        }

        /// <summary>
        /// 物流发货
        /// </summary>
        public override CloudDataEntity Sell()
        {
            CloudDataEntity cde = new CloudDataEntity();
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();

            string orderid = self.Get("id").Value;

            // Validates the order number before any database work starts.
            self.CheckStringParams("单据编号", orderid, true, 301);

            using (DbBase db = self.GetDbBase())
            {
                // Both checks run before BeginTransaction, so any work they do is not part of the
                // transaction committed at the end of this method.
                ChkOnLineOrder(db, orderid);

                OverSureMovePlan(db, orderid);

                db.BeginTransaction();

                DbObject obj = da.GetOnLineOrder(db, orderid);

                // One temp table holds the online order's lines and is shared by every document
                // builder called below, so each document copies the same lines.
                string sub_temp = self.GetTempTable;

                da.GetOnLineOrderSub(db, orderid, sub_temp);

                // The serial-code labels are read once and passed to every builder, each of which
                // records them under its own menu id through UniqueCode.
                DbArray arr_tmcode = da.GetTmLabel(db, obj.GetString("id"));

                //1调拨仓库，生成【商品调拨单】
                if (obj.GetString("d_type") == "1")
                {
                    // The settlement-party text decides the document: the same party gets a goods
                    // transfer (AddMove), a different party gets a wholesale transfer (AddMSell).
                    // In both cases a retail sale is then created at the receiving store.
                    if (obj.GetString("diff_merchant") == "相同结算方")
                    {
                        //生成零售发货单（查看库存是否足够）
                        AddMove(db, obj, sub_temp, arr_tmcode);
                    }
                    else
                    {
                        AddMSell(db, obj, sub_temp, arr_tmcode);
                    }

                    //生成销售单
                    AddRetail(db, obj, sub_temp);
                }
                else //=0 发货仓库
                {
                    // setdepot_id is the depot the route sends from and is the one whose type is
                    // tested; depot_id is the receiving store written as the destination of the
                    // documents.
                    string setdepot_id = obj.GetString("setdepot_id");
                    string depot_id = obj.GetString("depot_id");

                    //判定路由的仓库是如下类别则直接生成发货单【总仓\普通仓\批发仓\调度仓】
                    if (db.ExistsSql("SELECT TOP 1 1 FROM dbo.b_depot AS a WHERE a.id = @depot_id AND a.d_type IN (0,1,80,81,90,91)", new { depot_id = setdepot_id }))
                    {
                        //发货仓库产生发货单
                        AddSell(db, obj, null, sub_temp, arr_tmcode);
                    }
                    else
                    {
                        // Used when the source depot's type is not in the list 0, 1, 80, 81, 90,
                        // 91. With P1009095 on, the stock goes by transfer or wholesale documents
                        // as in the d_type 1 branch, but no retail sale is created.
                        bool isgoods = self.SystemParams.GetBoolean("P1009095");
                        if (isgoods)
                        {
                            if (obj.GetString("diff_merchant") == "相同结算方")
                            {
                                //商品调拨:
                                //生成零售发货单（查看库存是否足够）
                                AddMove(db, obj, sub_temp, arr_tmcode);
                            }
                            else
                            {
                                //生成批发收货单
                                AddMSell(db, obj, sub_temp, arr_tmcode);
                            }
                        }
                        else
                        {
                            // P1001401 holds a depot code matched against b_depot.depotid, not
                            // against id. It must be non-empty, exist and be of type 0 or 1; each
                            // failure shows a message and returns before the Commit at the end.
                            string zc = self.SystemParams.GetString("P1001401");

                            if (zc == "")
                            {
                                self.ShowRaiseMessage("P1001401参数设置的中转仓库为空。");
                                return cde;
                            }
                            else if (!db.ExistsSql(@"SELECT TOP 1 1 FROM b_depot where depotid = @depotid", new { depotid = zc }))
                            {
                                self.ShowRaiseMessage("P1001401参数设置的中转仓库不存在。");
                                return cde;
                            }
                            else if (!db.ExistsSql(@"SELECT TOP 1 1 FROM dbo.b_depot AS a WHERE a.depotid = @depotid AND a.d_type IN(0, 1)", new { depotid = zc }))
                            {
                                self.ShowRaiseMessage("P1001401参数设置的中转仓库类别必须为【0、公司总仓】和【1、公司仓库】。");
                                return cde;
                            }

                            // Aliasing id as depot_id gives obj_zc the same depot_id and
                            // merchant_id fields that AddOutIndentSet and AddSell read from their
                            // second argument. The depot first sends stock to the transfer depot,
                            // then ships from there.
                            DbObject obj_zc = db.QueryItem(@"SELECT id AS depot_id,merchant_id FROM dbo.b_depot AS a WHERE a.depotid = @depotid", new { depotid = zc });

                            //补发仓调出单
                            AddOutIndentSet(db, obj, obj_zc, sub_temp, arr_tmcode);

                            //调出仓产生发货单
                            AddSell(db, obj, obj_zc, sub_temp, arr_tmcode);
                        }
                    }

                    //门店，调度仓，扣减库存调整【调度仓会库存不足???】
                    AddInventoryTz(db, obj, sub_temp, arr_tmcode);

                    //验证流水码(单据已经确认结束)
                    UniqueCode(db, "2001001", obj.GetString("order_id"), arr_tmcode);
                }

                //临时方案【路由单自动发货，线上单未生成发货单???】
                da.EditOnLineOrderStates(db, new
                {
                    states = 2,
                    out_states = 1,
                    out_send = 1,
                    send_date = self.GetDate,
                    ywy_id = self.UserId,
                    ywy_name = self.UserName,
                    comment_pd = self.Get("out_comment").Value,
                }, new { id = orderid });

                //全渠道增加日志：
                AddLog(db, orderid, "物流发货", "");

                // Commits every document built above together with the online order state change
                // (states 2, out_states 1, out_send 1) and the 物流发货 log line. Outside d_type 1, a
                // depot adjustment and a serial-code check against the order_id are also made just
                // before.
                db.Commit();
            }

            return cde;
        }

        /// <summary>
        /// 转单取消
        /// </summary>
        public override CloudDataEntity Esc()
        {
            CloudDataEntity cde = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
                // Both parameters are required: id is the shipping-order route id when dtype is
                // "0", and otherwise the id of the return being cancelled.
                string id = self.Get("id").Value;
                self.CheckStringParams("单据编号", id, true, 301);
                string dtype = self.Get("dtype").Value;
                self.CheckStringParams("订单类型", dtype, true, 301);

                // dtype "0" cancels a whole shipping order; any other value is treated as
                // cancelling a return.
                if (dtype == "0") //发货单取消
                {
                    //检查订单状态
                    DbObject objSub = ChkOutStockOrderRoute(db, id);

                    //回写零售单：
                    DbObject objmain = db.QueryItem(@"SELECT * FROM u_orderoutstock a WHERE a.id = @id", new { id = id });
                    // The out-stock order's order_id is the key that links it to its retail sale
                    // in u_retail.
                    string id_retail = objmain.GetString("order_id");
                    DbObject objRetail = db.QueryItem(@"SELECT * FROM u_retail a WHERE a.order_id = @order_id", new { order_id = id_retail });

                    //校验支付方式是否有计算比列的支付方式：存在则不允许取消
                    DbArray list = db.Query(@"SELECT a.id,a.code,a.skfs_id,a.sums,a.byfcalc FROM u_retailskfs a(nolock) inner join u_retail b(nolock) on a.code=b.id WHERE b.order_id=@order_id", new { order_id = id_retail });

                    //判断是否销售，如果生成【零售发货单、仓库发货单】调拨则不走【销售退单】否则走【销售退单】:
                    if (!db.ExistsSql(@"select top 1 1 from u_order_online a where a.outstockorder_id=@id and (a.sure>0)", new { id = id }))
                    {
                        // No online order under this out-stock order is posted (sure > 0), so the
                        // sale is reversed through the business.order.outindent.item.out service
                        // with the retail id, then stock is added back with an adjustment. No
                        // retail return is created on this path.
                        var post = new PostHelper();
                        post.AddItem("id", objRetail.GetString("id"));//发货单的销售单ID
                        post.AddItem("is_auto", "1");
                        post.AddItem("date", self.GetDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        post.AddItem("comment", "取消订单生成：路由单号:" + objmain.GetString("code"));
                        CloudDataEntity cde2 = post.Invoke(self, "business.order.outindent.item.out", false);
                        // The service runs with the same self context; its failure text is passed
                        // on unchanged.
                        if (!cde2.Success)
                        {
                            self.ShowRaiseMessage(cde2.MessageInfo);
                        }

                        //取消生成库存变动单：库存加回去
                        //将发货单子表进行拼接插入临时表
                        BulkCopyHelper help = new BulkCopyHelper();
                        DbArray list_sub_sell = da.GetOutStockOrderAllReturn(db, id, objRetail.GetString("id"));
                        // The rows are turned into a DataTable by a JSON round trip and
                        // bulk-copied into a temp table, whose name is what AddInventoryCy and the
                        // data-access inserts take.
                        string sub_sell_temp = help.GetTMPtable(JsonHelper.JsonToModel<DataTable>(JsonHelper.ModelToJson(list_sub_sell)), self);

                        // Uses the out-stock order's depot and the retail id as bill_id. Esc
                        // itself calls no BeginTransaction, so this adjustment runs outside any
                        // transaction opened here.
                        AddInventoryCy(db, da, sub_sell_temp, objmain.GetString("depot_id"), objRetail.GetString("id"));
                    }
                    else
                    {
                        // Payment method 2005 blocks cancelling once any online order is posted;
                        // the check runs only in this branch.
                        IEnumerable<DbObject> list2 = list.Where(p => p.GetString("skfs_id") == "2005");

                        if (list2.Count() > 0)
                        {
                            self.ShowRaiseMessage("原单包含未计算实销的收款方式，不允许此操作！");
                        }
                        else
                        {
                            string outstockorder_id = id; //发货单取消，订单回到线上订单。

                            //取消生成销售退单：
                            DbArray ds_sub = da.GetOutStockOrderFilterReturn(db, id, objRetail.GetString("id"));

                            // Builds a retail return from the filtered lines of the out-stock
                            // order; an empty ds_sub creates nothing.
                            AddReturnRetail(db, da, objRetail, ds_sub, outstockorder_id);
                        }
                    }

                    //修改路由订单状态
                    //待发货、发货中的在线订单，回写取消：
                    DbArray arr_online = db.Query(@"SELECT * FROM dbo.u_order_online WHERE outstockorder_id = @id and ISNULL(sure,0)=0", new { id = id });

                    // Only unposted online orders (sure null or 0) of this shipping order are
                    // visited; those already at states -2 fall into the empty branch and are left
                    // as they are.
                    foreach (var item3 in arr_online)
                    {
                        if (item3.GetInt32("states") == -2)
                        {
                        }
                        else
                        {
                            // This check and the next two read objSub, the route returned by
                            // ChkOutStockOrderRoute, so they skip either every online order or
                            // none. The third also needs the online order's own chk_sure to be
                            // "1".
                            if (objSub.GetInt32("states") == -1)
                            {
                                continue;
                            }

                            if (objSub.GetInt32("out_sure") == 1)
                            {
                                continue;
                            }

                            if (item3.GetString("chk_sure") == "1" && objSub.GetString("sure") == "1")
                            {
                                continue;
                            }

                            // A move plan is finished off only for orders neither posted nor
                            // out-confirmed, before the order is marked cancelled.
                            if (item3.GetInt32("sure") == 0 && item3.GetInt32("out_sure") != 1)
                            {
                                OverSureMovePlan(db, item3.GetString("id"));
                            }

                            // Each online order that passes the checks is set to -2 and gets a
                            // route log entry with zmode 取消 and zstatus 1.
                            da.EditOnLineOrderStates(db, new { states = -2 }, new
                            {
                                id = item3.GetString("id")
                            });

                            da.InsertRouteLog(db, new
                            {
                                id = self.NewId,
                                outstockorder_id = item3.GetString("outstockorder_id"),
                                online_id = item3.GetString("id"),
                                ztime = self.GetDate,
                                zstatus = 1,
                                zmode = "取消",
                                update_time = self.GetDate,
                                update_by = self.UserName,
                            });
                        }

                    }

                    // The route itself is set to -2 after the loop, whether or not any online
                    // order was changed in it.
                    da.EditOnLineOrderRouteStates(db, new
                    {
                        states = -2,
                    }, new
                    {
                        id = id,
                    });
                }
                else //退单取消
                {
                    //校验退单信息
                    DbObject objOut = ChkOnlineOrderRoute(db, id);

                    // objOut is the return's online order row; its order_id leads to the retail
                    // sale and its outstockorder_id to the shipping order.
                    string id_retail = objOut.GetString("order_id");
                    DbObject objRetail = db.QueryItem(@"SELECT * FROM u_retail a WHERE a.order_id = @order_id", new { order_id = id_retail });

                    //校验支付方式是否有计算比列的支付方式：存在则不允许取消
                    DbArray list = db.Query(@"SELECT a.id,a.code,a.skfs_id,a.sums,a.byfcalc FROM u_retailskfs a(nolock) inner join u_retail b(nolock) on a.code=b.id WHERE b.order_id=@order_id", new { order_id = id_retail });
                    // Orders paid with method 2005 cannot be partly reversed. They are undone in
                    // full only if nothing under the shipping order is posted and the quantities
                    // match; every other case shows the same refusal message.
                    IEnumerable<DbObject> list2 = list.Where(p => p.GetString("skfs_id") == "2005");

                    if (list2.Count() > 0)
                    {
                        if (!db.ExistsSql(@"select top 1 1 from u_order_online a where a.outstockorder_id=@id and (a.sure>0)", new { id = objOut.GetString("outstockorder_id") }))
                        {
                            //取消发货单，线上订单：
                            //生成退单销售单（少了销售单子表的指定组件的销售信息）
                            DbObject objSubSum = db.QueryItem(@"select sum(nums) as nums from u_ordersub_online where code=@code", new { code = id });

                            //判断单销售有没有出库：
                            if (db.ExistsSql(@"select top 1 1 from u_order a where a.id=@order_id and isnull(a.znums,0)=@nums", new { order_id = id_retail, nums = objSubSum.GetInt32("nums") }))
                            {
                                //处理退单：
                                var post = new PostHelper();
                                // Reached only when the order's znums equals the total quantity of
                                // this return's lines. For example, a 3-unit return against znums
                                // 3 reverses the sale through the service, while znums 5 leads to
                                // the message below.
                                post.AddItem("id", objRetail.GetString("id"));//发货单的销售单ID
                                post.AddItem("is_auto", "1");
                                post.AddItem("date", self.GetDate.ToString("yyyy-MM-dd HH:mm:ss"));
                                post.AddItem("comment", "取消订单生成：发货单号:" + objOut.GetString("code"));
                                CloudDataEntity cde2 = post.Invoke(self, "business.order.outindent.item.out", false);
                                if (!cde2.Success)
                                {
                                    self.ShowRaiseMessage(cde2.MessageInfo);
                                }

                                //取消生成库存变动单：库存加回去
                                //将发货单子表进行拼接插入临时表
                                BulkCopyHelper help = new BulkCopyHelper();
                                // Lines come from the shipping order linked to the return, not
                                // from the return id itself.
                                DbArray list_sub_sell = da.GetOutStockOrderAllReturn(db, objOut.GetString("outstockorder_id"), objRetail.GetString("id"));
                                string sub_sell_temp = help.GetTMPtable(JsonHelper.JsonToModel<DataTable>(JsonHelper.ModelToJson(list_sub_sell)), self);

                                // Unlike the dtype "0" path, the depot here is taken from the
                                // retail sale rather than from the out-stock order.
                                AddInventoryCy(db, da, sub_sell_temp, objRetail.GetString("depot_id"), objRetail.GetString("id"));
                            }
                            else
                            {
                                self.ShowRaiseMessage("原单包含未计算实销的收款方式，不允许此操作！"); //退单详情是原单信息：全退全取消
                            }
                        }
                        else
                        {
                            self.ShowRaiseMessage("原单包含未计算实销的收款方式，不允许此操作！");
                        }
                    }
                    else
                    {
                        //退单部分退时的部分退取消，不取消发货单：
                        //生成销售退单：
                        string outstockorder_id = objOut.GetString("outstockorder_id");
                        // Without method 2005 only the returned lines are reversed through a
                        // retail return; the shipping order itself stays active.
                        DbArray ds_sub = da.GetOutStockOrderPartReturn(db, id, objRetail.GetString("id"));
                        AddReturnRetail(db, da, objRetail, ds_sub, outstockorder_id);
                    }

                    // The return's online order is marked -2 and logged as 退单取消 whichever reversal
                    // path ran above.
                    da.EditOnLineOrderStates(db, new { states = -2 }, new
                    {
                        id = id
                    });

                    //插入路由日志
                    da.InsertRouteLog(db, new
                    {
                        id = self.NewId,
                        outstockorder_id = objOut.GetString("outstockorder_id"),
                        online_id = objOut.GetString("id"),
                        ztime = self.GetDate,
                        zstatus = 1,
                        zmode = "退单取消：发货单据点击取消",
                        update_time = self.GetDate,
                        update_by = self.UserName,
                    });

                    // A move plan is finished off only when the return's order is neither posted
                    // nor out-confirmed, matching the rule in the dtype "0" loop.
                    if (objOut.GetInt32("sure") == 0 && objOut.GetInt32("out_sure") != 1)
                    {
                        OverSureMovePlan(db, objOut.GetString("id"));
                    }

                    //更改原始单据状态，判断是否所有单据都已经操作完成（判断所有在线订单单据是否已经全部处理【发货退单，已经生成为退单】）
                    db.Execute(@"
--存在发货单，不存在，则单据未完成
IF EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS a WHERE a.outstockorder_id = @outstockorder_id)
BEGIN
	--存在发货单，但存在
	IF NOT EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS a WHERE a.states <> -2 AND a.outstockorder_id = @outstockorder_id)
	BEGIN
		UPDATE a SET a.comment = '已取消',a.states= -2 FROM dbo.u_orderoutstock AS a WHERE id = @outstockorder_id
	END
END", new { outstockorder_id = objOut.GetString("outstockorder_id") });
                }
            }

            // Just before this, the SQL batch sets the out-stock order to 已取消 and -2 only when it
            // has online orders and none of them is still outside -2. For example, orders at -2
            // and -2 close it, while -2 and 1 leave it open.
            return cde;
        }

        /// <summary>
        /// 退单取消处理销售退单：部分退
        /// </summary>
        private void AddReturnRetail(DbBase db, DAOmniChannelQueHuo da, DbObject obj, DbArray arr_sub, string outstockorder_id)
        {
            // An empty line set returns before any document or transaction is created.
            if (arr_sub.Count == 0)
            {
                return;
            }

            DASystemFormBill daFormBill = new DASystemFormBill();
            BLRefreshSummary blRefresh = new BLRefreshSummary();
            DSRetail dsRetail = new DSRetail(self.Params);
            DSInventory dsInventory = new DSInventory(self.Params);
            BLStylePriceRefreshPublic blStyleRefresh = new BLStylePriceRefreshPublic(self.Params);

            // Only the out-stock order's code is read, to name it in the return's comment2 text.
            DbObject objOut = db.QueryItem("SELECT code FROM dbo.u_orderoutstock WHERE id = @id", new { id = outstockorder_id });

            //生成退单
            db.BeginTransaction();

            // The return is created unposted (sure 0) and linked to the original sale by src_id
            // and bill_id; ChkAndSure below audits and posts it.
            string id = self.NewId;
            var init = new
            {
                id = id,
                comment = "0",
                code = daFormBill.GetID(db, EnumFormType.URetailReturn, "0000", id),
                bill_id = obj.GetString("code"),
                a = "缺货自动取消",
                states = enum_u_retail_d_type.Return,
                vipuser_id = obj.GetString("vipuser_id"),
                viptype_id = obj.GetValue("viptype_id"),
                set_date = self.GetDate,
                comment2 = "缺货取消部分退货，原销售单：" + objOut.GetString("code"),
                depot_id = obj.GetString("depot_id"),
                src_id = obj.GetString("id"),
                import_date = self.GetDate,
                sure = 0,
                sure_status = 0,
                sure_date = self.GetDate,
                sure_by = "0000",
                sure_check = "0000",
                sure_check_date = self.GetDate,
                sure_check_by = "0000",
                se_status = 0,
                order_type = 1,
                b做发货单返回 = 0
            };

            da.AddReturnRetail(db, init);


            //用零售的子表创建退货子表
            BulkCopyHelper help = new BulkCopyHelper();
            // The selected lines go into a temp table that the style, line, payment and employee
            // inserts and the back-count update all read, so they all cover the same items.
            string sub_ds_temp = help.GetTMPtable(JsonHelper.JsonToModel<DataTable>(JsonHelper.ModelToJson(arr_sub)), self);

            da.AddReturnRetailStyle(db, sub_ds_temp, init.id);
            da.AddReturnRetailSub(db, sub_ds_temp, init.id);
            da.AddReturnRetailSkfs(db, init.id, obj.GetString("id"), sub_ds_temp);
            da.AddReturnRetailEmp(db, init.id, obj.GetString("id"), sub_ds_temp);

            // A count of 0 means no line of the original sale was updated. The transaction is
            // rolled back and the message reports that a return already exists.
            int count = da.UpdateOldRetailsubBack(db, obj.GetString("id"), sub_ds_temp); //退回旧零售的销售数量
            if (!(count > 0))
            {
                db.Rollback();
                self.ShowRaiseMessage("已存在退货销售单，不允许此操作！");
            }


            //零售单审核
            dsRetail.RefreshSummary(db, init.id);
            // Totals must be refreshed before auditing and posting so the return carries amounts
            // that match its lines.
            dsRetail.ChkAndSure(db, init.id, self.GetDate, "缺货单据取消");

            //生成库存调整：
            AddInventoryCy(db, da, sub_ds_temp, init.depot_id, init.id);


            // The stock adjustment built by AddInventoryCy just before this runs on the same
            // connection, so it commits with the return.
            db.Commit();
        }

        /// <summary>
        /// 取消 生成库存调整单
        /// </summary>
        private void AddInventoryCy(DbBase db, DAOmniChannelQueHuo da, string tablename, string depot_id, string billid)
        {
            DASystemFormBill daFormBill = new DASystemFormBill();
            BLRefreshSummary blRefresh = new BLRefreshSummary();
            DSInventory dsInventory = new DSInventory(self.Params);
            BLStylePriceRefreshPublic blStyleRefresh = new BLStylePriceRefreshPublic(self.Params);

            string id = self.NewId;
            // The code uses the UOrderOutStock form type, the same one used for the adjustment
            // PrepareData creates.
            string code = daFormBill.GetID(db, EnumFormType.UOrderOutStock, self.UserId, id);
            // The merchant is looked up from the depot row, so the adjustment is booked to the
            // depot's own merchant.
            string merchant_id = db.QueryItem("select merchant_id from b_depot where id=@depot_id", new { depot_id = depot_id }).GetString("merchant_id");
            // Same layout as the PrepareData adjustment, but tagged 缺货取消库存调整-自动 so cancel
            // adjustments can be told apart.
            var init = new
            {
                id = id,
                comment = "0",
                code = code,
                bill_id = billid,
                a = "缺货取消库存调整-自动",
                states = 3,
                pd_type = 0,
                depot_id = depot_id,
                merchant_id = merchant_id,
                import_date = self.GetDate,
                bill_date = self.GetDate,
                se_status = 0,
                order_type = 0,
                cr_date = self.GetDate,
                cr_name = "0000",
            };

            da.AddInventory(db, init);
            // The lines come from the temp table named by tablename, whichever caller built it.
            da.AddInventoryStySub(db, id, tablename);

            //刷新汇总
            blRefresh.RefreshInventory(db, id);
            // The adjustment is refreshed and its prices set, then audited (Chksure) and posted
            // (Sure), in that order. There is no transaction here, so it joins whatever
            // transaction the caller holds.
            blStyleRefresh.RefreshPricePublic(db, id, 1020114);

            //库存调整审核
            dsInventory.Chksure(db, id, self.GetDate, "");

            //库存调整登账
            dsInventory.Sure(db, id, self.GetDate, "");
        }

        /// <summary>
        /// 创建补发仓调出单
        /// </summary>
        private void AddOutIndentSet(DbBase db, DbObject obj_main, DbObject obj_dptz, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DASystemFormBill daFormBill = new DASystemFormBill();

            string id = self.NewId;
            // Sends stock from the route's source depot (o_) to the transfer depot passed as
            // obj_dptz (i_). The document's code reuses the online order code, and the form number
            // goes into defid instead.
            var init = new
            {
                id = id,

                comment = "0",

                z_id = obj_main.GetString("id"),

                code = obj_main.GetValue("code"),//暂时使用线上订单code

                defid = daFormBill.GetID(db, EnumFormType.UOutIndentSet, self.UserId, id),

                a = "零售缺货",

                states = 0,

                o_merchant_id = obj_main.GetString("setmerchant_id"),

                o_depot_id = obj_main.GetString("setdepot_id"),

                i_depot_id = obj_dptz.GetString("depot_id"),

                i_merchant_id = obj_dptz.GetString("merchant_id"),

                set_date = self.GetDate,

                bill_date = self.GetDate,

                import_date = self.GetDate,

                comment2 = self.Get("comment").Value,

                ss_sx = 0,

                szp = 0,

                spsp = 0,

                cr_date = self.GetDate,

                cr_name = "0000",

                se_status = "0000",
            };

            da.AddOutIndentSet(db, init);
            // Lines are copied from the shared temp table built by Sell.
            da.AddOutIndentSetSub(db, temp, init.id, self.Params);

            BLRefreshSummary blRefresh = new BLRefreshSummary();
            blRefresh.RefreshOutindentset(db, init.id);

            DSOutindentSet ds_os = new DSOutindentSet(self.Params);

            ds_os.ChkSure(db, init.id, init.set_date, init.comment);

            // The transfer-out is audited and then posted; the receiving document is looked up or
            // created only after this.
            ds_os.Sure(db, init.id, init.set_date, init.comment);


            //收货单
            DSOutindentSet ds_ol = new DSOutindentSet(self.Params);
            string ol_id = "";

            // Reuses an existing receiving document (u_outindent with cz_id equal to this
            // transfer-out) or creates one with IntoOutindent2, so it is not created twice for the
            // same transfer-out.
            if (!db.ExistsSql("select id from u_outindent where cz_id = @id", new { id = init.id }))
            {
                ol_id = ds_ol.IntoOutindent2(db, init.id);
            }
            else
            {
                ol_id = db.QueryItem("select id from u_outindent where cz_id = @id", new { id = init.id }).GetString("id");
            }

            if (ol_id == "")
            {
                self.ShowRaiseMessage("退货收货单未生成！");
            }

            // Confirms receipt at the transfer depot, then records the labels under menu 1023004
            // against the transfer-out id.
            ds_ol.GetSure(db, ol_id, self.GetDate, "");

            //验证流水码
            UniqueCode(db, "1023004", init.id, arr_tmcode);
        }

        /// <summary>
        /// 创建发货单
        /// </summary>
        private void AddSell(DbBase db, DbObject obj_main, DbObject obj_dptz, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DASystemFormBill daFormBill = new DASystemFormBill();

            string id = self.NewId;
            // z_ is the sending side (the route's source depot) and o_ the receiving store;
            // bill_code and the online order code are carried over for tracing.
            var init = new
            {
                id = id,

                comment = "0",

                code = daFormBill.GetID(db, EnumFormType.USell, self.UserId, id),

                bill_code = obj_main.GetValue("bill_code"),

                z_code = obj_main.GetValue("code"),//暂时使用线上订单code

                a = "零售缺货",

                states = 0,

                z_merchant_id = obj_main.GetString("setmerchant_id"),

                z_depot_id = obj_main.GetString("setdepot_id"),

                o_depot_id = obj_main.GetString("depot_id"),

                o_merchant_id = obj_main.GetString("merchant_id"),

                set_date = self.GetDate,

                bill_date = self.GetDate,

                import_date = self.GetDate,

                comment2 = self.Get("comment").Value,

                s_mode = 0,

                s_paymode = 0,

                s_source = 0,

                cr_date = self.GetDate,

                cr_name = "0000",

                se_status = "0000",
            };

            // When a transfer depot is given, the whole object is rebuilt with z_ pointing at it,
            // so AddSell then ships from the transfer depot instead of the source depot. The form
            // code is requested again for the same id.
            if (obj_dptz != null)
            {
                init = new
                {
                    id = id,

                    comment = "0",

                    code = daFormBill.GetID(db, EnumFormType.USell, self.UserId, id),

                    bill_code = obj_main.GetValue("bill_code"),

                    z_code = obj_main.GetValue("code"),

                    a = "零售缺货",

                    states = 0,

                    z_merchant_id = obj_dptz.GetString("merchant_id"),

                    z_depot_id = obj_dptz.GetString("depot_id"),

                    o_depot_id = obj_main.GetString("depot_id"),

                    o_merchant_id = obj_main.GetString("merchant_id"),

                    set_date = self.GetDate,

                    bill_date = self.GetDate,

                    import_date = self.GetDate,

                    comment2 = self.Get("comment").Value,

                    s_mode = 0,

                    s_paymode = 0,

                    s_source = 0,

                    cr_date = self.GetDate,

                    cr_name = "0000",

                    se_status = "0000",
                };
            }

            da.AddSell(db, init);
            // Lines are copied from the shared temp table, the same lines the transfer documents
            // used.
            da.AddSellSub(db, temp, init.id, self.Params);

            BLRefreshSummary blRefresh = new BLRefreshSummary();
            blRefresh.RefreshSell(db, init.id);

            //审核单据
            DSSell ds = new DSSell(self.Params);
            // Audited with the extra flag set to true, then posted, then confirmed on receipt
            // through a second DSSell instance; labels are then recorded under menu 1021002.
            ds.ChkSure(db, init.id, init.set_date, init.comment, true);

            //登账
            ds.Sure(db, init.id, init.set_date, init.comment);

            //审核单据
            DSSell ds2 = new DSSell(self.Params);
            ds2.GetSure(db, init.id, init.set_date, init.comment, true);

            //验证流水码
            UniqueCode(db, "1021002", init.id, arr_tmcode);
        }

        /// <summary>
        /// 创建调度仓库存调整单
        /// </summary>
        private void AddInventoryTz(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DASystemFormBill daFormBill = new DASystemFormBill();

            string id = self.NewId;
            // Deducts from the receiving store's depot; bill_id carries the online order code and
            // c takes the request's cz_id value.
            var init = new
            {
                id = id,
                comment = "0",
                code = daFormBill.GetID(db, EnumFormType.UOrderOutStock, self.UserId, id),
                bill_id = obj_main.GetString("code"),
                a = "零售缺货扣减",
                states = 3,
                pd_type = 0,
                depot_id = obj_main.GetString("depot_id"),
                merchant_id = obj_main.GetValue("merchant_id"),
                import_date = self.GetDate,
                bill_date = self.GetDate,
                se_status = 0,
                order_type = 0,
                comment2 = self.Get("comment").Value,
                cr_date = self.GetDate,
                cr_name = "0000",
                up_name = "0000",
                b = 0,
                c = self.Get("cz_id").Value,
            };

            da.AddInventoryTz(db, init);
            // Lines come from the shared temp table, so the amount deducted matches what the other
            // documents moved.
            da.AddInventoryTzSub(db, temp, init.id, self.Params);

            //刷新汇总
            BLRefreshSummary blRefresh = new BLRefreshSummary();
            blRefresh.RefreshInventory(db, init.id);

            //库存调整审核
            DSInventory ds = new DSInventory(self.Params);
            // The adjustment is audited and posted with the note 自动审核登账, then its labels are
            // recorded under menu 1020114.
            ds.Chksure(db, init.id, self.GetDate, "自动审核登账");

            //库存调整登账
            ds.Sure(db, init.id, self.GetDate, "自动审核登账");

            //验证流水码
            UniqueCode(db, "1020114", init.id, arr_tmcode);
        }

        /// <summary>
        /// 验证流水码
        /// </summary>
        private void UniqueCode(DbBase db, string menuid, string id, DbArray arr_tmcode)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();

            // Each label is handled on its own, and an exception stops the loop, leaving earlier
            // labels recorded unless the caller's transaction rolls back.
            foreach (var item in arr_tmcode)
            {
                var init = new
                {
                    id = self.NewId,
                    menuid = menuid,
                    bill_id = id,
                    tmcode = item.GetValue("tmcode"),
                    clothingid = item.GetValue("clothingid"),
                    clothing_id = item.GetValue("clothing_id"),
                    nums = item.GetInt32("nums"),
                    cr_name = self.UserName,
                    cr_date = self.GetDate,
                };

                // A positive quantity scans the label in and fails if a record already exists.
                // Zero or a negative quantity scans it out and needs an existing record. For
                // example, nums 1 with no record adds one, nums -1 with a record deletes it, and
                // nums 0 with no record throws.
                if (init.nums > 0)
                {
                    //校验是否已经扫描记录
                    DbArray list = da.GetValues(db, init, self.Params);

                    if (list.Count > 0)
                    {
                        //已经扫码，不允许重复扫出
                        throw new ResultException("款式流水码重复！");
                    }
                    else
                    {
                        da.AddTmList(db, init, self.Params);
                    }
                }
                else
                {
                    //校验是否已经扫描记录
                    DbArray list = da.GetValues(db, init, self.Params);

                    if (list.Count == 0)
                    {
                        //如果没扫描记录，不允许反扫，提示
                        throw new ResultException("单据没有扫描过此流水码或已扫出！");
                    }
                    else
                    {
                        //如果有，直接反扫
                        da.DelTmList(db, init, self.Params);
                    }
                }
            }
        }

        /// <summary>
        /// 添加操作日志
        /// </summary>
        private void AddLog(DbBase db, string id, string op_name, string comment = "")
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();

            var init = new
            {
                id = self.NewId,
                online_order_id = id,
                operator_name = self.UserName,
                operation_name = op_name,
                operation_time = self.GetDate,
                comment = comment
            };

            // Adds one row to the online order log, naming the current user and time.
            da.AddOnLineOrderLog(db, init);
        }

        /// <summary>
        /// 创建商品调拨单
        /// </summary>
        private void AddMove(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DASystemFormBill daFormBill = new DASystemFormBill();

            string id = self.NewId;
            // Moves stock from the route's source depot (o_) to the receiving store (i_); z_code
            // keeps the online order code.
            var init = new
            {

                id = id,

                comment = "0",

                code = daFormBill.GetID(db, EnumFormType.UMove, self.UserId, id),

                bill_code = obj_main.GetValue("bill_code"),

                z_code = obj_main.GetValue("code"),

                a = "路由订单销售调拨",

                comment2 = "路由订单销售调拨",

                states = 0,

                o_merchant_id = obj_main.GetString("setmerchant_id"),

                o_depot_id = obj_main.GetString("setdepot_id"),

                i_depot_id = obj_main.GetString("depot_id"),

                i_merchant_id = obj_main.GetString("merchant_id"),

                set_date = self.GetDate,

                bill_date = self.GetDate,

                import_date = self.GetDate,

                comment3 = self.Get("comment").Value,

                ss_sx = 0,

                zp_num = 0,

                sp_sp = 0,

                calc_status = 0,

                calc_status2 = 0,

                cr_date = self.GetDate,

                cr_name = "0000",

                se_status = "0000",
            };

            da.AddMove(db, init);
            // Lines are copied from the shared temp table.
            da.AddMoveSub(db, temp, init.id, self.Params);

            BLRefreshSummary blRefresh = new BLRefreshSummary();
            blRefresh.RefreshMove(db, init.id);

            //审核单据
            DSMove ds = new DSMove(self.Params);
            // Audit, then post. The transfer-out check with states 2 and the automatic audit of
            // the outbound copy and then the inbound copy complete the transfer in a single call.
            ds.ChkSure(db, init.id, init.set_date, init.comment);

            //登账
            ds.Sure(db, init.id, init.set_date, init.comment);

            //审核单据
            DbObject form_status = new DbObject();
            form_status.Add("id", init.id);
            form_status.Add("date", init.set_date);
            form_status.Add("states", 2);

            BLFormStatesCheckCommon blStatesCommon = new BLFormStatesCheckCommon(self.Params);
            // Checked against UMoveOut with states 2 and the posting date before the two copy
            // documents are audited.
            blStatesCommon.CheckForm(db, EnumFormType.UMoveOut, form_status);

            //出库单自动审核
            BLFormSureDomain bl = new BLFormSureDomain(self.Params, db);
            // The outbound copy is audited before the inbound copy; the labels are then recorded
            // under menu 1022003.
            bl.ChkSureMoveGet(EnumFormSureType.UMoveCopySell, init.id, init.set_date, init.comment);

            //入库单自动审核
            BLFormSureDomain bli = new BLFormSureDomain(self.Params, db);
            bli.ChkSureMoveGet(EnumFormSureType.UMoveGetCopy, init.id, init.set_date, init.comment);

            //验证流水码
            UniqueCode(db, "1022003", init.id, arr_tmcode);
        }

        /// <summary>
        /// 创建批发单单
        /// </summary>
        private void AddMSell(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DASystemFormBill daFormBill = new DASystemFormBill();

            string id = self.NewId;
            // Same layout as AddMove, but numbered from the UMoveSell form type for a different
            // settlement party.
            var init = new
            {
                id = id,

                comment = "0",

                code = daFormBill.GetID(db, EnumFormType.UMoveSell, self.UserId, id),

                bill_code = obj_main.GetValue("bill_code"),

                z_code = obj_main.GetValue("code"),

                a = "路由订单销售调拨",

                comment2 = "路由订单销售调拨",

                states = 0,

                o_merchant_id = obj_main.GetString("setmerchant_id"),

                o_depot_id = obj_main.GetString("setdepot_id"),

                i_depot_id = obj_main.GetString("depot_id"),

                i_merchant_id = obj_main.GetString("merchant_id"),

                set_date = self.GetDate,

                bill_date = self.GetDate,

                import_date = self.GetDate,

                comment3 = self.Get("comment").Value,

                ss_sx = 0,

                zp_num = 0,

                sp_sp = 0,

                calc_status = 0,

                calc_status2 = 0,

                cr_date = self.GetDate,

                cr_name = "0000",

                se_status = "0000",
            };

            da.AddMSell(db, init);
            da.AddMSellSub(db, temp, init.id, self.Params);

            BLRefreshSummary blRefresh = new BLRefreshSummary();
            // Totals are refreshed before the audit and posting that follow.
            blRefresh.RefreshMsell(db, init.id);

            //审核单据
            DSMsell ds = new DSMsell(self.Params);
            ds.ChkSure(db, init.id, init.set_date, init.comment);

            //登账
            ds.Sure(db, init.id, init.set_date, init.comment);

            //审核单据
            DbObject form_status = new DbObject();
            form_status.Add("id", init.id);
            form_status.Add("date", init.set_date);
            form_status.Add("states", 2);

            BLFormStatesCheckCommon blStatesCommon = new BLFormStatesCheckCommon(self.Params);
            // Uses the UMoveSellOut form type and the ChkSureMoveSellGet path, unlike AddMove's
            // UMoveOut and ChkSureMoveGet; labels are recorded under menu 1022005.
            blStatesCommon.CheckForm(db, EnumFormType.UMoveSellOut, form_status);

            //出库单自动审核
            BLFormSureDomain bl = new BLFormSureDomain(self.Params, db);
            bl.ChkSureMoveSellGet(EnumFormSureType.UMoveCopySell, init.id, init.set_date, init.comment);

            //入库单自动审核
            BLFormSureDomain bli = new BLFormSureDomain(self.Params, db);
            bli.ChkSureMoveSellGet(EnumFormSureType.UMoveGetCopy, init.id, init.set_date, init.comment);

            //验证流水码
            UniqueCode(db, "1022005", init.id, arr_tmcode);
        }

        /// <summary>
        /// 创建销售单
        /// </summary>
        private void AddRetail(DbBase db, DbObject obj_main, string temp)
        {
            DAOmniChannelQueHuo da = new DAOmniChannelQueHuo();
            DASystemFormBill daFormBill = new DASystemFormBill();

            string id = self.NewId;
            // A retail sale of type Lsdd at the receiving store, linked to the online order by
            // bill_id and bill_code and created active (isactive_id 1).
            var init = new
            {
                id = id,

                comment = "0",

                code = daFormBill.GetID(db, EnumFormType.URetail, self.UserId, id),

                bill_code = obj_main.GetValue("bill_code"),

                bill_id = obj_main.GetValue("code"),

                a = "路由订单销售",

                states = enum_u_retail_d_type.Lsdd,

                depot_id = obj_main.GetString("depot_id"),

                vipuser_id = obj_main.GetValue("vipuser_id"),

                set_date = self.GetDate,

                bill_date = self.GetDate,

                comment2 = obj_main.GetString("comment"),

                se_status = 0,

                order_type = 0,

                cr_date = self.GetDate,

                cr_name = "0000",

                up_name = "0000",

                isactive_id = 1,
                ispoint_id = 0,
            };

            da.AddRetail(db, init);
            // Lines come from the shared temp table; the single payment row and the sales-staff
            // row both use the order's spsums as their amount.
            da.InsertRetailSub(db, temp, init.id, self.Params);

            // 支付方式表
            da.InsertSkfs(db, init.id, self.UserName, obj_main.GetDecimal("spsums"));

            // 导购表
            var init2 = new
            {
                id = self.NewId,
                retail_id = id,
                emp_id = self.Get("emp_id").Value,
                ys_amount = obj_main.GetDecimal("spsums"),
                cr_name = self.UserName,
                cr_date = self.GetDate
            };
            da.InsertRetailEmp(db, init2);

            BLRefreshSummary blRefresh = new BLRefreshSummary();
            blRefresh.RefreshRetail(db, init.id);

            //审核登账
            DateTime setDate = init.set_date;

            DbObject form = da.GetItem(db, init.id);
            // The sale is read back after the summary refresh and must exist before it can be
            // audited.
            if (form.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");

            BLFormSureDomain bl = new BLFormSureDomain(self.Params, db);
            bl.ChkSureRetail(EnumFormSureType.URetailChkSure, init.id, setDate, init.comment);

            //检查订单状态
            DbObject form2 = da.GetItem(db, init.id);
            // After the audit, posting is allowed only if the sale is audited, not yet posted and
            // dated the same day as setDate. For example, a set_date on another day than setDate
            // is rejected.
            if (form2.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (form2.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            if (form2.GetDateTime("set_date").Date != setDate.Date)
            {
                throw new ResultException("销售日期与登帐日期不一致！");
            }

            DSFormPublic ds = new DSFormPublic();
            // Posting is refused when the store has a stock count after the sale date, or its lock
            // date falls after that date.
            if (ds.CheckInventory(db, form2.GetString("depot_id"), setDate))
            {
                throw new ResultException("销售日期之后店铺有盘点单，不允许此操作！");
            }
            if (ds.GetdepotLockDate(db, form2.GetString("depot_id")).Date > setDate.Date)
            {
                throw new ResultException("店铺已锁帐，不允许此操作！");
            }

            // With P1009032 on, a sale whose lines have no stock or too little stock is refused
            // before posting.
            if (self.SystemParams.GetBoolean("P1009032"))
            {
                if (da.CheckStock(db, init.id))
                {
                    throw new ResultException("单据明细存在无库存或库存超出，不允许此操作！");
                }
            }

            BLFormSureDomain bls = new BLFormSureDomain(self.Params, db);
            //登账
            bls.ChkSureRetail(EnumFormSureType.URetailSure, init.id, setDate, init.comment);

            //赠送积分
            bool use_zskf = da.CheckVipUserInfo(db, obj_main.GetString("vipuser_id"));

            if (use_zskf)
            {
                //自动赠送积分：销售
                DbObject ys = new DbObject();
                ys.Add("code", obj_main.GetDecimal("code"));
                ys.Add("vipuser_id", obj_main.GetString("vipuser_id"));
                ys.Add("centum", obj_main.GetDecimal("spsums"));
                ys.Add("comment", "线上订单销售");

                string jf_id = self.NewId;

                // The points change is numbered from the UVipJfChange form type, typed Online_Sell
                // and created unposted, then marked checked and posted by the TableUpdate below.
                var jf = new
                {
                    id = jf_id,
                    states = 0,
                    code = daFormBill.GetID(db, EnumFormType.UVipJfChange, self.UserId, jf_id),
                    d_type = enum_vip_jfchange_d_type.Online_Sell,
                    bill_date = self.GetDate,
                    title = "线上订单销售积分：" + ys.GetString("code"),
                    comment = "线上订单",
                    import_date = self.GetDate,
                    import_name = self.UserName,
                    check_date = 0,
                    sure = 0,
                    sure_date = 0,
                    cancel = "该单据不允许反登帐",
                };

                da.AddCentum(db, jf);

                //销售积分明细
                var jfsub = new
                {
                    id = self.NewId,
                    vip_jfchange_id = jf_id,
                    vip_id = ys.GetString("vipuser_id"),
                    point_value = ys.GetString("centum"),
                    comment = ys.GetString("comment"),
                    cr_date = self.GetDate,
                    cr_name = self.UserName,
                };

                // One detail row gives the member the order's spsums as the point value.
                da.AddCentumSub(db, jfsub);

                self.TableUpdate(db, "vip_jfchange", new
                {
                    check_id = 2,
                    sure_id = 1,
                    sure_date = self.GetDate,
                    sure_date2 = self.UserId,
                    sure_name = self.UserName,
                    comment = ys.GetString("comment"),
                    se_status = 1,
                    account_date = self.GetDate,
                    account_date2 = self.UserId,
                    account_name = self.UserName,
                    comment2 = ys.GetString("comment"),
                }, new { id = jf_id });

                BLVipAccountDomain bla = new BLVipAccountDomain(self.Params);
                // JFChangeSure runs only after the header is marked checked and posted.
                bla.JFChangeSure(db, jf_id);
            }
            else
            {
                // Receives the retail sale's id, not the member id.
                da.UpdateVipCentum(db, id);
            }
        }
    }
}
