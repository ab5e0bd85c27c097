/*
 * Runs the life cycle of a return-shipment document and of the return-receipt document created
 * from it. Approval, posting, reversal of approval and reversal of posting each load the row
 * through DAOutindentSet, check its chk_sure and sure flags and the depot's stocktake and lock
 * dates, then hand the state change to BLFormSureDomain and write a log entry. Posting ends by
 * building the receipt in u_outindent, which copies the header and re-ties detail rows,
 * attachments and logistics. The receiving side then posts or reverses that receipt through its
 * cz_id back-link. The posting side may also cascade final approval to upstream documents.
 */
namespace Cloud.DataService.BusinessLogic
{
    using Cloud.Domain.BusinessLogic;
    using Cloud.Domain.BusinessLogic.business;
    using Cloud.Public;
    using Cloud.Public.BusinessLogic.tools;
    using Cloud.Public.DataAccess.system;
    using Cloud.Public.Entity;
    using System;
    using Cloud.DataService.DataAccess;

    /// <summary>
    /// Holds no fields of its own. Each public method creates its own data-access and helper
    /// objects, takes the caller's DbFactory, and reads user, menu and system parameters through
    /// self.
    /// </summary>
    public class DSOutindentSet : BaseBusiness
    {
        /// <summary>
        /// Stores the parameter entity on the base class. BLFormSureDomain, BLFormCheckCommon and
        /// the nested DS* objects below are built from self.Params, so they receive this same
        /// entity.
        /// </summary>
        public DSOutindentSet(CloudParamEntity p)
        {
            base.Params = p;
        }

        /// <summary>
        /// Approves a shipment. The document must exist, must be neither approved nor posted, and
        /// must have at least one detail row. The shipping depot (setdepot_id) must have no
        /// stocktake approved after date, and its lock date must not be later than date's day. Each
        /// failed check throws ResultException before anything is written.
        /// </summary>
        public void ChkSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            var daOutindentSet = new DAOutindentSet();
            var item = daOutindentSet.getItem(db, id);
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Any positive chk_sure counts as approved, so values other than 1 also block
            // approval.
            if (item.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            if (daOutindentSet.getSubCount(db, id)== 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            var formPublic = new DSFormPublic();
            // CheckInventory returning true is the blocking case: a stocktake at this depot was
            // approved after the given date.
            if (formPublic.CheckInventory(db,item.GetString("setdepot_id"), date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            // The comparison is strict and date is cut to its day. If the lock date is the 10th,
            // approving on the 10th passes and approving on the 9th throws.
            if (formPublic.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            // Detail rows are removed through DeleteOutIndentSetSubByNumsInZero before the
            // approval is recorded. The domain step and the log therefore run against the detail
            // set left after this call.
            daOutindentSet.DeleteOutIndentSetSubByNumsInZero(db, id);
            // This class only validates. The approval itself, passed as the 审核 type with the
            // caller's date and comment, is done by BLFormSureDomain.
            var domain = new BLFormSureDomain(self.Params, db);
            domain.ChkSureOutIndentSet(EnumFormSureType.审核, id, date, comment);
            // The logged JSON is the row as read before approval, so it shows the pre-approval
            // state.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.审核,id, item.GetString("code"), date, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// Posts an approved, unposted shipment and then generates its return receipt. Stocktake
        /// and lock checks use the posting date against the shipping depot.
        /// </summary>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            var daOutindentSet = new DAOutindentSet();
            var item = daOutindentSet.getItem(db, id);
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // Both sides are cut to days. If the document was approved on the 5th in the
            // afternoon, posting on the 5th in the morning passes, while posting on the 4th
            // throws.
            if (item.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
            var formPublic = new DSFormPublic();
            if (formPublic.CheckInventory(db, item.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (formPublic.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            var domain = new BLFormSureDomain(self.Params, db);
            // This must leave sure set on the row. IntoOutindent re-reads the document and throws
            // if sure is still 0.
            domain.ChkSureOutIndentSet(EnumFormSureType.登帐, id, date, comment);
            // Runs after the domain posting and before the log, so the receipt exists by the time
            // the posting is logged.
            this.IntoOutindent(db, id);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.登帐, id, item.GetString("code"), date, JsonHelper.ModelToJson(item), "接口处理");

        }

        /// <summary>
        /// Reverses approval of a shipment that is not yet posted. It has no date parameter: the
        /// stored chk_date is used for the stocktake and lock checks, the domain call and the log,
        /// so the reversal is judged on the day the approval was booked.
        /// </summary>
        public void UnChksure(DbFactory db, string id)
        {
            var daOutindentSet = new DAOutindentSet();
            var item = daOutindentSet.getItem(db, id);
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // GetDateTime keeps the time of day. Only the lock-date check cuts it with .Date,
            // while CheckInventory receives the full timestamp.
            var dt = item.GetDateTime("chk_date");
            var formPublic = new DSFormPublic();
            if (formPublic.CheckInventory(db,item.GetString("setdepot_id"), dt))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (formPublic.GetdepotLockDate(db,item.GetString("setdepot_id")) > dt.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            var domain = new BLFormSureDomain(self.Params, db);
            domain.ChkSureOutIndentSet(EnumFormSureType.反审核, id, dt, "");
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.反审核, id, item.GetString("code"),dt , JsonHelper.ModelToJson(item), "");

        }

        /// <summary>
        /// Reverses posting of a shipment. The order is: state flags, existing receipt, stocktake
        /// and lock on the stored sure_date, optional season-return rule, then up to three external
        /// cancel calls. Only after these does the domain reversal run.
        /// </summary>
        public void Unsure(DbFactory db, string id)
        {
            var daOutindentSet = new DAOutindentSet();
            var item = daOutindentSet.getItem(db, id);
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (item.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            // Uses the same checkOutindent test that IntoOutindent uses before creating a receipt.
            // A true result blocks reversal.
            if (daOutindentSet.checkOutindent(db, id))
            {
                throw new ResultException("已生成退货收货单，不允许此操作！");
            }
            var formPublic = new DSFormPublic();
            if (formPublic.CheckInventory(db, item.GetString("setdepot_id"), item.GetDateTime("sure_date")))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (formPublic.GetdepotLockDate(db, item.GetString("setdepot_id")) > item.GetDateTime("sure_date").Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            // With P1006009 on, the receiving depot (depot_id) and the shipping depot
            // (setdepot_id) are loaded separately. The rule throws only when four conditions all
            // hold: by_back_control is 1, back_control_type equals the season-control text, the
            // receiving d_type is below 79, and the shipping d_type is above 79. A d_type of
            // exactly 79 on either side never triggers it.
            if (self.SystemParams.GetBoolean("P1006009"))
            {
                var outindentset = daOutindentSet.GetDptInfo(db, item.GetString("depot_id"));
                var thdepotinfo = daOutindentSet.GetSetMchDptInfo(db, item.GetString("setdepot_id"));
                if (thdepotinfo.GetInt32("by_back_control") == 1 && thdepotinfo.GetString("back_control_type").Equals("按季节控制可退金额")
                    && outindentset.GetInt32("d_type") < 79 && thdepotinfo.GetInt32("d_type") > 79)
                {
                    throw new ResultException("启用了季节退货，不允许此操作！");
                }
            }
            // The three flagged cancel calls run in order P1030001, P1050001, P1051001. The first
            // one that reports failure throws with the remote MessageInfo, so later calls and the
            // domain reversal below do not run.
            if (self.SystemParams.GetBoolean("P1030001"))//退单接口    WMS
            {
                var posthelper = new PostHelper();
                posthelper.AddItem("id", id);
                // orderType is sent as the enum member's name through ToString, so renaming the
                // member changes the value sent.
                posthelper.AddItem("orderType", EnumQmOrderType.退取单.ToString());
                posthelper.AddItem("moveormsell", "-1");
                var s = posthelper.Invoke(self, "order.cancel", false);
                if (!s.Success)
                {
                    throw new ResultException("WMS单据取消失败:" + s.MessageInfo);
                }
            }
            // Same request shape as the block above, sent to a different service method and using
            // the 零售10 order type.
            if (self.SystemParams.GetBoolean("P1050001"))//退单接口
            {
                var posthelper1 = new PostHelper();
                posthelper1.AddItem("id", id);
                posthelper1.AddItem("orderType", EnumQmOrderType.零售10.ToString());
                posthelper1.AddItem("moveormsell", "-1");
                var s1 = posthelper1.Invoke(self, "bbjdwms.order.cancel", false);
                if (!s1.Success)
                {
                    throw new ResultException("WMS单据取消失败:" + s1.MessageInfo);
                }
            }
            // Same request shape again, sent to a third service method.
            if (self.SystemParams.GetBoolean("P1051001"))//退单接口
            {
                var posthelper2 = new PostHelper();
                posthelper2.AddItem("id", id);
                posthelper2.AddItem("orderType", EnumQmOrderType.零售10.ToString());
                posthelper2.AddItem("moveormsell", "-1");
                var s2 = posthelper2.Invoke(self, "szylbswms.order.cancel", false);
                if (!s2.Success)
                {
                    throw new ResultException("WMS单据取消失败:" + s2.MessageInfo);
                }
            }
            var domain = new BLFormSureDomain(self.Params, db);
            // The reversal is dated with the stored sure_date rather than the current time.
            domain.ChkSureOutIndentSet(EnumFormSureType.弃审, id, item.GetDateTime("sure_date"), "");
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.弃审, id, item.GetString("code"), item.GetDateTime("sure_date") , JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 自动生成退货收货单据
        /// </summary>
        public void IntoOutindent(DbFactory db, string id)
        {
            // Builds the return-receipt header in u_outindent from a posted shipment. It also ties
            // the shipment's detail rows, attachments and logistics record to that header. It
            // repeats the state checks so it can be called on its own as well as from Sure.
            var daOutindentSet = new DAOutindentSet();
            var source = daOutindentSet.getItem(db, id);
            if (source.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (source.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (source.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            // Prevents a second receipt for the same shipment. If one exists, nothing is inserted.
            if (daOutindentSet.checkOutindent(db, id))
            {
                throw new ResultException("已生成退货收货单，不允许此操作！");
            }
            // Captured once because the header id must match what GetID, UpdateCzcode,
            // SetOutindentsetSub and the attachment links receive. The attachment and logistics
            // rows below read self.NewId separately for their own ids.
            var newId = self.NewId;
            var bill = new DASystemFormBill();
            // The header copies the party, depot, date, type, comment and total fields from the
            // shipment. chk_sure, sure and print start at 0. make_date and print_date are both
            // stamped with self.GetDate, and from_id and from_code point back at the shipment.
            var values = new
            {
                id = newId,
                chk_sure = 0,
                code = bill.GetID(db, EnumFormType.退货发货单, self.UserId, newId),
                from_id = source.GetValue("id"),
                from_code = source.GetValue("code"),
                d_type = source.GetInt32("d_type"),
                setmerchant_id = source.GetString("setmerchant_id"),
                setdepot_id = source.GetString("setdepot_id"),
                merchant_id = source.GetString("merchant_id"),
                depot_id = source.GetString("depot_id"),
                set_date = source.GetValue("set_date"),
                get_date = source.GetValue("get_date"),
                make_date = self.GetDate,
                comment = source.GetValue("comment"),
                selltype = source.GetValue("selltype"),
                salestype = source.GetValue("salestype"),
                sure = 0,
                print = 0,
                print_date = self.GetDate,
                make_user = self.UserId,
                make_name = self.UserName,
                znums = source.GetValue("znums"),
                spsums = source.GetValue("spsums"),
                jcsums = source.GetValue("jcsums"),
                xpsums = source.GetValue("xpsums"),
                jpsums = source.GetValue("jpsums")
            };
            // The header is inserted before the detail, attachment and logistics rows are pointed
            // at newId.
            self.TableInsert(db, "u_outindent", values);
            bill.UpdateCzcode(newId, source.GetString("id"));
            // Passes both the shipment id and newId so the shipment's detail rows become tied to
            // the new receipt header.
            daOutindentSet.SetOutindentsetSub(db, id, newId);
            // The log keeps the full header values as JSON, and its message carries the generated
            // receipt code.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.生成, id, source.GetString("code"), JsonHelper.AsJson(values), "生成退货收货单[" + values.code + "]");

            //获取发货附件并生成退货附件
            var sid = source.GetString("id");
            // Each attachment of the shipment gets its own code from GetCode and its own
            // self.NewId. It is tied to the receipt's code and newId, with the constant 8 passed
            // through as given.
            var array = daOutindentSet.getTmbox(db, sid);
            foreach (DbObject item in array)
            {
                var code = bill.GetCode(db, "u_tmbox", "0000", "TB");
                daOutindentSet.SetTmboxInfo(db, item.GetString("id"), self.NewId, code, values.code, newId, 8);
            }
            //获取物流信息
            var logistics = daOutindentSet.GetLogistics(db, id);
            // Only one logistics record is copied, read field by field. relation_id points it at
            // the new receipt, order_time and set_sure are stamped now, and set_sure_user is the
            // current user name.
            if (logistics.Count > 0)
            {
                daOutindentSet.AddLogisticeItem(db,
                    new
                    {
                        id = self.NewId,
                        relation_id = values.id,
                        order_time = self.GetDate,
                        exp_name = logistics.GetValue("exp_name"),
                        exp_number = logistics.GetValue("exp_number"),
                        exptype = logistics.GetValue("exptype"),
                        exp_rough_extra = logistics.GetValue("exp_rough_extra"),
                        valins_pay = logistics.GetValue("valins_pay"),
                        collection = logistics.GetValue("collection"),
                        set_company = logistics.GetValue("set_company"),
                        set_name = logistics.GetValue("set_name"),
                        set_province = logistics.GetString("set_province"),
                        set_city = logistics.GetString("set_city"),
                        set_district = logistics.GetString("set_district"),
                        set_phone = logistics.GetString("set_phone"),
                        set_mobile = logistics.GetValue("set_mobile"),
                        set_address = logistics.GetString("set_address"),
                        get_company = logistics.GetValue("get_company"),
                        get_name = logistics.GetString("get_name"),
                        get_province = logistics.GetString("get_province"),
                        get_region = logistics.GetString("get_region"),
                        get_city = logistics.GetString("get_city"),
                        get_district = logistics.GetString("get_district"),
                        get_phone = logistics.GetString("get_phone"),
                        get_mobile = logistics.GetValue("get_mobile"),
                        get_address = logistics.GetString("get_address"),
                        exp_nums = logistics.GetValue("exp_nums"),
                        exp_cartons = logistics.GetValue("exp_cartons"),
                        exp_weight = logistics.GetValue("exp_weight"),
                        exp_weight_sure = logistics.GetValue("exp_weight_sure"),
                        exp_extra = logistics.GetValue("exp_extra"),
                        exp_discount = logistics.GetValue("exp_discount"),
                        exp_s_price = logistics.GetValue("exp_s_price"),
                        exp_fkfs = logistics.GetValue("exp_fkfs"),
                        exp_y_price = logistics.GetValue("exp_y_price"),
                        exp_capacity = logistics.GetValue("exp_capacity"),
                        comment = logistics.GetValue("comment"),
                        set_sure = self.GetDate,
                        set_sure_user = self.UserName
                    });
            }
        }
        /// <summary>
        /// 自动生成退货收货单据
        /// </summary>
        public string IntoOutindent2(DbFactory db, string id)
        {
            // Does the same work as IntoOutindent, with these differences: it also copies the bill
            // field, does not call UpdateCzcode, writes the logistics record before the log and
            // attachments, and returns the new receipt id.
            var daOutindentSet = new DAOutindentSet();
            var source = daOutindentSet.getItem(db, id);
            if (source.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (source.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (source.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            // Same duplicate guard as IntoOutindent. Calling either method a second time for one
            // shipment throws here.
            if (daOutindentSet.checkOutindent(db, id))
            {
                throw new ResultException("已生成退货收货单，不允许此操作！");
            }
            var newId = self.NewId;
            var bill = new DASystemFormBill();
            var values = new
            {
                id = newId,
                chk_sure = 0,
                code = bill.GetID(db, EnumFormType.退货发货单, self.UserId, newId),
                from_id = source.GetValue("id"),
                from_code = source.GetValue("code"),
                bill = source.GetValue("bill"),
                d_type = source.GetInt32("d_type"),
                setmerchant_id = source.GetString("setmerchant_id"),
                setdepot_id = source.GetString("setdepot_id"),
                merchant_id = source.GetString("merchant_id"),
                depot_id = source.GetString("depot_id"),
                set_date = source.GetValue("set_date"),
                get_date = source.GetValue("get_date"),
                make_date = self.GetDate,
                comment = source.GetValue("comment"),
                selltype = source.GetValue("selltype"),
                salestype = source.GetValue("salestype"),
                sure = 0,
                print = 0,
                print_date = self.GetDate, 
                make_user = self.UserId,
                make_name = self.UserName,
                znums = source.GetValue("znums"),
                spsums = source.GetValue("spsums"),
                jcsums = source.GetValue("jcsums"),
                xpsums = source.GetValue("xpsums"),
                jpsums = source.GetValue("jpsums")
            };
            // Insert first, then detail rows are re-tied to newId, exactly as in IntoOutindent.
            self.TableInsert(db, "u_outindent", values);
            daOutindentSet.SetOutindentsetSub(db, id, newId);
            //获取物流信息
            var logistics = daOutindentSet.GetLogistics(db, id);
            if (logistics.Count > 0)
            {
                daOutindentSet.AddLogisticeItem(db,
                    new
                    {
                        id = self.NewId,
                        relation_id = values.id,
                        order_time = self.GetDate,
                        exp_name = logistics.GetValue("exp_name"),
                        exp_number = logistics.GetValue("exp_number"),
                        exptype = logistics.GetValue("exptype"),
                        exp_rough_extra = logistics.GetValue("exp_rough_extra"),
                        valins_pay = logistics.GetValue("valins_pay"),
                        collection = logistics.GetValue("collection"),
                        set_company = logistics.GetValue("set_company"),
                        set_name = logistics.GetValue("set_name"),
                        set_province = logistics.GetString("set_province"),
                        set_city = logistics.GetString("set_city"),
                        set_district = logistics.GetString("set_district"),
                        set_phone = logistics.GetString("set_phone"),
                        set_mobile = logistics.GetValue("set_mobile"),
                        set_address = logistics.GetString("set_address"),
                        get_company = logistics.GetValue("get_company"),
                        get_name = logistics.GetString("get_name"),
                        get_province = logistics.GetString("get_province"),
                        get_region = logistics.GetString("get_region"),
                        get_city = logistics.GetString("get_city"),
                        get_district = logistics.GetString("get_district"),
                        get_phone = logistics.GetString("get_phone"),
                        get_mobile = logistics.GetValue("get_mobile"),
                        get_address = logistics.GetString("get_address"),
                        exp_nums = logistics.GetValue("exp_nums"),
                        exp_cartons = logistics.GetValue("exp_cartons"),
                        exp_weight = logistics.GetValue("exp_weight"),
                        exp_weight_sure = logistics.GetValue("exp_weight_sure"),
                        exp_extra = logistics.GetValue("exp_extra"),
                        exp_discount = logistics.GetValue("exp_discount"),
                        exp_s_price = logistics.GetValue("exp_s_price"),
                        exp_fkfs = logistics.GetValue("exp_fkfs"),
                        exp_y_price = logistics.GetValue("exp_y_price"),
                        exp_capacity = logistics.GetValue("exp_capacity"),
                        comment = logistics.GetValue("comment"),
                        set_sure = self.GetDate,
                        set_sure_user = self.UserName
                    });
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.生成, id, source.GetString("code"), JsonHelper.AsJson(values), "生成退货收货单[" + values.code + "]");

            //获取发货附件并生成退货附件
            var sid = source.GetString("id");
            // Attachment copying matches IntoOutindent: a fresh code and id per attachment, linked
            // to the new receipt.
            var array = daOutindentSet.getTmbox(db, sid);
            foreach (DbObject item in array)
            {
                var code = bill.GetCode(db, "u_tmbox", "0000", "TB");
                daOutindentSet.SetTmboxInfo(db, item.GetString("id"), self.NewId, code, values.code, newId, 8);
            }
            
            // values.id is newId, so the caller receives the id of the header inserted above.
            return values.id;
        }

        //生成，登帐
        public void GetSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            // Posts (receives) a return receipt identified by id. The shipment it came from is
            // found through the receipt's cz_id. Stocktake, lock and stock checks apply to the
            // receiving depot (depot_id).
            var doAutindentSet = new DAOutindentSet();
            var dbObject = doAutindentSet.getOutindentItem(db, id);
            // The shipment is looked up with the receipt's cz_id before the receipt's own
            // emptiness is checked.
            var dbObject2 = doAutindentSet.getItem(db, dbObject.GetString("cz_id"));
            if (dbObject2.IsEmpty())
            {
                throw new ResultException("退货发货单据不存在，不允许此操作！");
            }
            if (dbObject.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (dbObject.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // Receiving may fall on the same day the shipment was posted, but not on an earlier
            // day.
            if (dbObject2.GetDateTime("sure_date").Date > date.Date)
            {
                throw new ResultException("收货日期不能小于发货日期！");
            }
            // Compares full timestamps against the current time. A date later today than the
            // current clock time is also rejected.
            if (date > DateTime.Now)
            {
                throw new ResultException("收货日期不允许大于今天，不允许此操作！");
            }
            if (self.Params.SystemParams.GetBoolean("P1006013"))               //退货收货确认收货时，必须先扫描退货发货附件才允许确认收货
            {
                // The scan requirement applies only under menu 1023005. It looks for a u_tmtake
                // row whose code equals this receipt id and whose d_nums is non-zero; if none
                // exists, ShowRaiseMessage is called with the message.
                if (self.Params.MenuId == 1023005)
                {
                    var sql = "SELECT top 1 id FROM dbo.u_tmtake WHERE code=@code AND ISNULL(d_nums,0) <> 0";
                    if (!db.ExistsSql(sql, new { code = id }))
                    {
                        self.ShowRaiseMessage("参数控制，退货收货没有扫描不允许确认收货！");
                    }
                }
            }
            var formPublic = new DSFormPublic();
            if (formPublic.CheckInventory(db, dbObject.GetString("depot_id"), date))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            if (formPublic.GetdepotLockDate(db, dbObject.GetString("depot_id"))>date.Date)
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            var businessDomain = new BLFormCheckCommon(self.Params);
            // CheckFirstKFStockNa runs on the receipt's u_outindentsub rows for the receiving
            // depot before any state is written.
            businessDomain.CheckFirstKFStockNa(db, id, dbObject.GetString("depot_id"), "u_outindentsub");
            // The receipt row is marked sure = 1 and chk_sure = 2 directly, with the receiving
            // date, user and depot_comment, before the domain posting runs.
            doAutindentSet.updateOutindent(db, new { sure = 1, sure_date = date, sure_user = self.UserName, sure_id = self.UserId, depot_comment = comment, chk_sure = 2 }, id);
            
            BLFormSureDomain blformSureDomain = new BLFormSureDomain(self.Params, db);
            blformSureDomain.ChkSureOutIndent(EnumFormSureType.登帐, id, date, comment);
            // With P1006024 on, the cascade follows two links. The receipt's cz_id leads to the
            // shipment row, and the shipment's own cz_id leads to the upstream check document. If
            // that document's ov_sure is false, final approval is run on it through a new instance
            // sharing these Params.
            if (self.SystemParams.GetBoolean("P1006024"))
            {
                DbObject dbObject3 = db.QueryItem("select * from u_outindentset where id = @id", new { id = dbObject.GetString("cz_id") });
                DbObject dbObject4 = doAutindentSet.GetOutIndentChk(db, dbObject3.GetString("cz_id"));
                if (!dbObject4.GetBoolean("ov_sure"))
                {
                    DSOutindentSet dSOutindentSet = new DSOutindentSet(self.Params);
                    dSOutindentSet.OutIndentSetOvSure(db, dbObject3.GetString("cz_id"));
                }
            }
            // The row logged is the receipt as read before it was marked posted.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.反登帐, id, dbObject.GetString("code"), date, JsonHelper.ModelToJson(dbObject), "");
        }
        /// <summary>
        /// 反登帐
        /// </summary>
        public void GetUnSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            // Reverses a received return receipt. It is blocked once an existsSellcy record exists
            // for it, and the stocktake and lock checks use the receipt's stored sure_date.
            var daOutindentSet = new DAOutindentSet();
            var source = daOutindentSet.getOutindentItem(db, id);
            var source1 = daOutindentSet.getItem(db, source.GetString("cz_id"));
            if (source1.IsEmpty())
            {
                throw new ResultException("退货发货单据不存在，不允许此操作！");
            }
            if (source.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (source.GetInt32("sure") == 0)
            {
                throw new ResultException("单据未收货，不允许此操作！");
            }
            if (daOutindentSet.existsSellcy(db, id))
            {
                throw new ResultException("已生成差异处理单据，不允许此操作！");
            }
            var formPublic = new DSFormPublic();
            if (formPublic.CheckInventory(db, source.GetString("depot_id"), source.GetDateTime("sure_date")))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            // Unlike the other lock checks in this class, neither side is cut to its day, so the
            // time of day in both values takes part in the comparison.
            if (formPublic.GetdepotLockDate(db, source.GetString("depot_id")) > source.GetDateTime("sure_date"))
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            var depotinfo = daOutindentSet.GetDptParams(db, source.GetString("depot_id"));
            // When the receiving depot's P1017 is false, ChecKpStock returning true blocks the
            // reversal.
            if (!depotinfo.GetBoolean("P1017")) //参数控制可配库存是否允许变为负数
            {
                if (daOutindentSet.ChecKpStock(db, id))
                {
                    throw new ResultException("可配库存不足，不允许重新收货");
                }
            }

            var domain = new BLFormSureDomain(self.Params, db);
            // The domain reversal runs first. The row reset below runs only if this call returns
            // without throwing.
            domain.ChkSureOutIndent(EnumFormSureType.弃审, id, date, comment);
            // Both sure and chk_sure go back to 0. unsure_date and chk_sure_date are stamped now,
            // and the sure and chk_sure user fields are overwritten with the current user.
            daOutindentSet.updateOutindent(db, new { sure = 0, sure_date = 0, unsure_date = self.GetDate, sure_user = self.UserName, sure_id = self.UserId, chk_sure_date = self.GetDate, chk_sure_user = self.UserName, chk_sure_id = self.UserId, chk_sure = 0 }, id);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.反登帐, id, source.GetString("code"), date, JsonHelper.ModelToJson(source), "");
        }

        /// <summary>
        /// 退货手工入库验货单据只有当选货源作业单能库全部审核时才生成退货进销存单,即退货进销存单终审
        /// </summary>
        public void OutIndentSetOvSure(DbFactory db, string cz_id)
        {
            // Cascades final approval upward. If CheckOutIndentChk is false for cz_id, nothing
            // happens and nothing throws. Otherwise DSOutindentChk.OvSure runs on cz_id. The check
            // document's own cz_id is then read, and DSOutindentSq.OvSure runs on it only if
            // CheckOutIndentSq is true.
            var daOutindentSet = new DAOutindentSet();
            if (daOutindentSet.CheckOutIndentChk(db, cz_id))
            {
                var dSOutindentChk = new DSOutindentChk(self.Params);
                dSOutindentChk.OvSure(db, cz_id);
                // The check document is read after its final approval, so the cz_id taken for the
                // second stage comes from the row as it is after that step.
                var dbObject = daOutindentSet.GetOutIndentChk(db, cz_id);
                if (daOutindentSet.CheckOutIndentSq(db, dbObject.GetString("cz_id")))
                {
                    var dSOutindentSq = new DSOutindentSq(self.Params);
                    dSOutindentSq.OvSure(db, dbObject.GetString("cz_id"));
                }
            }
        }
    }
}
