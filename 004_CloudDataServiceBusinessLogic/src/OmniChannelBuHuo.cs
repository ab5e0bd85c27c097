/*
 * Handles restocking of out-of-stock online orders. PrepareData takes the original order id from
 * the "ids" parameter and makes sure an out-stock order exists for it; if none exists, it inserts
 * the header and its sub-rows in their own transaction. It then posts a route labelled "补货". Sell
 * confirms shipment of an online order: it runs the inherited checks, loads the order and its
 * lines into a temp table inside one transaction, and builds one of three bill types. Each bill
 * path creates the bill, refreshes its summary, checks and confirms it, then records unique codes,
 * before the order state is updated and logged.
 */
using System.Text;
using System.Data;

using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;

using Cloud.Public.DataAccess.system;
using Cloud.Public.Domain;

using Cloud.Domain.BusinessLogic;

using Cloud.Public.BusinessLogic;
using Cloud.Public.BusinessLogic.domain;

using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 电商单据，补货缺货
    /// </summary>
    public class OmniChannelBuHuo : OmniChannelBusiness
    {
        /// <summary>
        /// Every method here reads parameters, new ids, the current date and user details through
        /// the inherited self context passed in here.
        /// </summary>
        public OmniChannelBuHuo(Public.Entity.BaseBusiness self)
             : base(self)
        {

        }

        /// <summary>
        /// 准备数据
        /// </summary>
        public override CloudDataEntity PrepareData()
        {
            CloudDataEntity result = new CloudDataEntity();
            DASystemFormBill da = new DASystemFormBill();
            DAOmniChannelBuHuo da_order = new DAOmniChannelBuHuo();
            DbArray rows = new DbArray();

            // The same parent id drives both lookups below and becomes the order_id of any new
            // out-stock order.
            string parent_id = self.Get("ids").Value;       //原订单
            string child_id = "";

            using (DbBase db = self.GetDbBase())
            {
                // obj_order is the source order; obj_osorder is the out-stock order already linked
                // to it, which may be empty.
                DbObject obj_order = da_order.GetOrder(db, parent_id);
                DbObject obj_osorder = da_order.GetOutStockOrder(db, parent_id);

                // depot_id and cr_name are read from obj_order further down when a new out-stock
                // order is built.
                if (obj_order.IsEmpty())
                {
                    self.ShowRaiseMessage("原订单不存在：" + parent_id);
                }

                // This is read before the emptiness check; when no out-stock order exists, it is
                // replaced by the freshly drawn id.
                child_id = obj_osorder.GetString("id");

                // A new id is drawn on every call, but it is stored only when an out-stock order
                // has to be created.
                string id = self.NewId;

                if (obj_osorder.IsEmpty())
                {
                    child_id = id;

                    // The bill code is generated for table u_orderoutstock with the "TB" prefix,
                    // scoped to the current user.
                    string code = da.GetCode(db, "u_orderoutstock", self.UserId, "TB");

                    var model = new
                    {
                        id,
                        code,
                        order_id = parent_id,
                        depot_id = obj_order.GetString("depot_id"),
                        make_date = self.GetDate,
                        clerk_name = obj_order.GetString("cr_name"),
                        is_reduce = 2
                    };
                    // The header insert and AddSub, which builds sub-rows from the parent order,
                    // run in one transaction that commits before the row is read back.
                    db.BeginTransaction();
                    da_order.Add(db, model);
                    da_order.AddSub(db, id, model.order_id);
                    db.Commit();

                    // The row is re-read so that obj_osorder carries the stored id used by
                    // PostRoute below, rather than the empty object.
                    obj_osorder = da_order.GetOutStockOrder(db, parent_id);
                }

                // After this line, obj_osorder holds either the pre-existing or the newly created
                // out-stock order.
                PostRoute(db, parent_id, obj_osorder.GetString("id"),"补货");



            }

            // Nothing is set on result in this method, so callers get a new, empty entity.
            return result;
        }


        public override Public.CloudDataEntity Sell()
        {
            CloudDataEntity result = new CloudDataEntity();
            DAOmniChannelBuHuo da = new DAOmniChannelBuHuo();

            // This is the online order id; it is validated before any database work starts.
            string id = self.Get("id").Value;        //订单ID

            self.CheckStringParams("单据编号", id, true, 301);

            using (DbBase db = self.GetDbBase())
            {
                // Both inherited checks run before BeginTransaction, so any database work they do
                // is outside the transaction opened next.
                ChkOnLineOrder(db, id);
                OverSureMovePlan(db, id);

                db.BeginTransaction();
                DbObject obj_main = da.GetOnLineOrder(db, id);

                // The temp table name is filled with the order lines by GetOnLineOrderSub, and
                // every Add*Sub call reads its lines from it.
                string temp = self.GetTempTable;

                da.GetOnLineOrderSub(db, id, temp);


                // The barcode label rows of the order are passed to UniqueCode after whichever
                // bill is confirmed.
                DbArray arr_tmcode = da.GetTmLabel(db, obj_main.GetString("id"));

                string setdepot_id = obj_main.GetString("setdepot_id");
                string depot_id = obj_main.GetString("depot_id");

                // The query parameter named depot_id is bound to the settlement depot. When that
                // depot's d_type is in the listed set, a sale bill is made with obj_dptz null, so
                // its merchant and depot come from the order's set* fields.
                if (db.ExistsSql("SELECT TOP 1 1 FROM dbo.b_depot AS a WHERE a.id = @depot_id AND a.d_type IN (0,1,80,81,90,91)", new { depot_id = setdepot_id }))
                {
                    AddSell(db, obj_main, null, temp, arr_tmcode);
                }
                else
                {
                    // This is an exact string match. Any other value, including empty, takes the
                    // AddMSell path, which is commented as a move plus wholesale.
                    if (obj_main.GetString("diff_merchant") == "相同结算方")
                    {
                        AddMove(db, obj_main, temp, arr_tmcode);
                    }
                    else
                    {
                        AddMSell(db, obj_main, temp, arr_tmcode);
                    }
                }

                // State is written only after the bill has been created and confirmed. It sets
                // order_state 2, out_stock 1 and is_sure 1, and stores the caller's out_comment
                // with the current user as out clerk.
                da.EditOnLineOrderStates(db, new { order_state = 2, out_stock = 1, is_sure = 1, out_date = self.GetDate, out_clerk_id = self.UserId, out_clerk_name = self.UserName, out_comment = self.Get("out_comment").Value }
                    , new { id });

                AddLog(db, id, "物流发货");

                // One commit covers bill creation, confirmation, the unique-code changes, the
                // order state and the log; an exception from UniqueCode or ChkSure stops execution
                // before this line.
                db.Commit();
            }

            return result;
        }


        /// <summary>
        /// obj_dptz overrides the selling merchant and depot when it is not null; Sell always
        /// passes null.
        /// </summary>
        private void AddSell(DbBase db, DbObject obj_main, DbObject obj_dptz, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelBuHuo da = new DAOmniChannelBuHuo();
            DASystemFormBill dao_form = new DASystemFormBill();
            string id = self.NewId;

            var model = new
            {
                id,
                is_black = 0,
                bill_code = dao_form.GetID(db, EnumFormType.Ftdfsell, self.UserId, id),
                sys_bill_code = obj_main.GetValue("bill_code"),
                reorder_no = obj_main.GetValue("code"),
                order_comment = "补货缺货",
                is_posting_free = 0,
                merchant_id = obj_main.GetString("setmerchant_id"),
                depot_id = obj_main.GetString("setdepot_id"),
                b_depot_id = obj_main.GetString("depot_id"),
                c_merchant_id = obj_main.GetString("merchant_id"),
                make_date = self.GetDate,
                set_date = self.GetDate,
                design_date = self.GetDate,
                comment = self.Get("comment").Value,
                is_sure = 0,
                is_black_out = 0,
                is_stockout = 0,
                modify_time = self.GetDate,
                sysflag = "0000",
                version_id = "0000"
            };

            // The second initializer keeps the same property names, order and types, because C#
            // only lets it be assigned to model when both anonymous types are identical.
            if (obj_dptz != null)
            {
                model = new
                {
                    id,
                    is_black = 0,
                    bill_code = dao_form.GetID(db, EnumFormType.Ftdfsell, self.UserId, id),
                    sys_bill_code = obj_main.GetValue("bill_code"),
                    reorder_no = obj_main.GetValue("code"),
                    order_comment = "补货缺货",
                    is_posting_free = 0,
                    merchant_id = obj_dptz.GetString("merchant_id"),
                    depot_id = obj_dptz.GetString("depot_id"),
                    b_depot_id = obj_main.GetString("depot_id"),
                    c_merchant_id = obj_main.GetString("merchant_id"),
                    make_date = self.GetDate,
                    set_date = self.GetDate,
                    design_date = self.GetDate,
                    comment = self.Get("comment").Value,
                    is_sure = 0,
                    is_black_out = 0,
                    is_stockout = 0,
                    modify_time = self.GetDate,
                    sysflag = "0000",
                    version_id = "0000"
                };
            }

            // The header is written first, then its lines are copied from the temp table under the
            // new bill id.
            da.AddSell(db, model);
            da.AddSellSub(db, temp, model.id, self.Params);


            // The summary refresh runs after the lines are inserted and before ChkSure and Sure.
            BLRefreshSummary bl = new BLRefreshSummary();
            bl.RefreshSell(db, model.id);

            DSSell da_sell = new DSSell(self.Params);
            // Only the sale path passes the extra true argument to ChkSure; the move paths call
            // ChkSure with four arguments.
            da_sell.ChkSure(db, model.id, model.set_date, model.comment, true);
            da_sell.Sure(db, model.id, model.set_date, model.comment);

            // Each bill type passes its own menu id (1021002, 2001006 or 2001008), which is stored
            // with each barcode row.
            UniqueCode(db, "1021002", model.id, arr_tmcode);
        }

        /// <summary>
        /// Each row's sign decides the action. When nums &gt; 0, the code is added, but only if
        /// GetValues finds no existing entry. Otherwise, including zero, an entry must already
        /// exist and is deleted. For example, nums 1 for a code already listed throws the duplicate
        /// message, and nums -1 for an unlisted code throws the not-scanned message.
        /// </summary>
        private void UniqueCode(DbBase db, string menuid, string id, DbArray arr_tmcode)
        {
            DAOmniChannelBuHuo da = new DAOmniChannelBuHuo();
            foreach (DbObject rw in arr_tmcode)
            {
                var maxdel = new
                {
                    id = self.NewId,
                    menu_id = menuid,
                    bill_id = id,
                    tmcode = rw.GetValue("tmcode"),
                    clothingid = rw.GetValue("clothingid"),
                    clothing_id = rw.GetValue("clothing_id"),
                    nums = rw.GetInt32("nums"),
                    op_user = self.UserName,
                    op_date = self.GetDate,
                };
                if (maxdel.nums > 0)
                {
                    DbArray arr_tmlist = da.GetValues(db, maxdel, self.Params);

                    if (arr_tmlist.Count > 0)
                    {
                        throw new ResultException("款式流水码重复！");
                    }
                    da.AddTmList(db, maxdel, self.Params);
                }
                else
                {
                    DbArray arr_tmlist = da.GetValues(db, maxdel, self.Params);

                    if (arr_tmlist.Count == 0)
                    {
                        throw new ResultException("单据没有扫描过此流水码或已扫出！");
                    }
                    da.DelTmList(db, maxdel, self.Params);
                }

            }
        }


        /// <summary>
        /// comment defaults to an empty string; the Sell call passes none.
        /// </summary>
        private void AddLog(DbBase db, string id, string op_name, string comment = "")
        {
            DAOmniChannelBuHuo da = new DAOmniChannelBuHuo();
            da.AddOnLineOrderLog(db, new { id = self.NewId, order_id = id, op_user = self.UserName, op_name, op_date = self.GetDate, comment });
        }

        /// <summary>
        /// 结算方相同调拨
        /// </summary>
        private void AddMove(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            // This is built like AddSell, but it uses the FtMove form type, the move data calls
            // and summary refresh, and menu 2001006.
            DAOmniChannelBuHuo da = new DAOmniChannelBuHuo();
            DASystemFormBill dao_form = new DASystemFormBill();
            string id = self.NewId;

            var model = new
            {
                id,
                is_black = 0,
                bill_code = dao_form.GetID(db, EnumFormType.FtMove, self.UserId, id),
                sys_bill_code = obj_main.GetValue("bill_code"),
                reorder_no = obj_main.GetValue("code"),
                order_comment = "补货缺货调拨",
                comment = "补货缺货调拨",
                is_posting_free = 0,
                out_merchant_id = obj_main.GetString("setmerchant_id"),
                depot_id = obj_main.GetString("setdepot_id"),
                depot_id1 = obj_main.GetString("depot_id"),
                set_merchant_id = obj_main.GetString("merchant_id"),
                make_date = self.GetDate,
                set_date = self.GetDate,
                send_date = self.GetDate,
                userdef_set_comment = self.Get("comment").Value,
                is_sure = 0,
                is_send = 0,
                is_receive = 0,
                is_black_out = 0,
                is_stockout = 0,
                modify_time = self.GetDate,
                sysflag = "0000",
                version_id = "0000"
            };
            // The lines come from the same temp table that Sell filled, keyed by the new move id.
            da.AddMove(db, model);
            da.AddMoveSub(db, temp, model.id, self.Params);

            BLRefreshSummary bl = new BLRefreshSummary();
            bl.RefreshMove(db, model.id);

            DSMove da_sell = new DSMove(self.Params);
            da_sell.ChkSure(db, model.id, model.set_date, model.comment);
            da_sell.Sure(db, model.id, model.set_date, model.comment);

            UniqueCode(db, "2001006", model.id, arr_tmcode);
        }

        /// <summary>
        /// 结算方不相同，调拨+批发
        /// </summary>
        private void AddMSell(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            // The model has the same fields and mapping as AddMove; only the form type FtMsell,
            // the Msell data, refresh and confirm classes, and menu 2001008 differ.
            DAOmniChannelBuHuo da = new DAOmniChannelBuHuo();
            DASystemFormBill dao_form = new DASystemFormBill();
            string id = self.NewId;

            var model = new
            {
                id,
                is_black = 0,
                bill_code = dao_form.GetID(db, EnumFormType.FtMsell, self.UserId, id),
                sys_bill_code = obj_main.GetValue("bill_code"),
                reorder_no = obj_main.GetValue("code"),
                order_comment = "补货缺货调拨",
                comment = "补货缺货调拨",
                is_posting_free = 0,
                out_merchant_id = obj_main.GetString("setmerchant_id"),
                depot_id = obj_main.GetString("setdepot_id"),
                depot_id1 = obj_main.GetString("depot_id"),
                set_merchant_id = obj_main.GetString("merchant_id"),
                make_date = self.GetDate,
                set_date = self.GetDate,
                send_date = self.GetDate,
                userdef_set_comment = self.Get("comment").Value,
                is_sure = 0,
                is_send = 0,
                is_receive = 0,
                is_black_out = 0,
                is_stockout = 0,
                modify_time = self.GetDate,
                sysflag = "0000",
                version_id = "0000"
            };
            // The header and lines are inserted before RefreshMsell, and both run before ChkSure
            // and Sure.
            da.AddMSell(db, model);
            da.AddMSellSub(db, temp, model.id, self.Params);

            BLRefreshSummary bl = new BLRefreshSummary();
            bl.RefreshMsell(db, model.id);

            DSMsell da_sell = new DSMsell(self.Params);
            da_sell.ChkSure(db, model.id, model.set_date, model.comment);
            da_sell.Sure(db, model.id, model.set_date, model.comment);

            UniqueCode(db, "2001008", model.id, arr_tmcode);
        }

    }
}
