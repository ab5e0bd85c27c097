/*
 * Business logic for retail sales documents, built on DARetail and the shared form domains. It
 * covers inserting header, style, line and payment rows, then moving a document through its
 * states: Check (ChkSure), Submit (Sure), Cancel (UnChksure) and UnSure. Each transition reloads
 * the document with GetItem and checks its chk_sure and sure flags. It then checks store inventory
 * and lock dates, runs any parameter-driven stock checks, calls BLFormSureDomain.ChkSureRetail
 * with the matching EnumFormSureType, and writes an audit entry through LogHelper2. Sure requires
 * a prior ChkSure, and UnSure requires a prior Sure, because each reads the flags the previous
 * step set.
 */
using Cloud.Domain.BusinessLogic;
using Cloud.Domain.BusinessLogic.business;
using Cloud.Public;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Public.BusinessLogic.RabbitMQ;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using Cloud.DataService.DataAccess;
using System;
using System.Text;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// Members reach the new-id source, user name, menu id, params and system parameters through
    /// the inherited self member, so these values come from the BaseBusiness context rather than
    /// from arguments.
    /// </summary>
    public class DSRetail : Cloud.Public.Entity.BaseBusiness
    {
        /// <summary>
        /// P1009038 is reset to false here, so CalcSums and ChkSure pass false to calcSums unless
        /// the caller sets the property after construction.
        /// </summary>
        public DSRetail(CloudParamEntity p)
        {
            this.Params = p;
            this.P1009038 = false;
        }

        /// <summary>
        /// Flag passed to DARetail.calcSums by both CalcSums and ChkSure; it only affects how the
        /// header sums are computed.
        /// </summary>
        public bool P1009038 { get; set; }

        /// <summary>
        /// This wrapper and the ones below create a fresh DARetail per call and keep no state, so
        /// they can be called in any order.
        /// </summary>
        public void AddRetail(DbBase db, object data)
        {
            DARetail d = new DARetail();
            d.addRetail(db, data);
        }

        public void EditSub(DbBase db, object data, object where)
        {
            DARetail d = new DARetail();
            d.editSub(db, data, where);
        }

        public void AddSubObj(DbBase db, object data)
        {
            DARetail d = new DARetail();
            d.addSub(db, data);
        }

        public void AddStyleObj(DbBase db, object data)
        {
            DARetail d = new DARetail();
            d.addStyle(db, data);
        }

        public void AddEmpObj(DbBase db, object data)
        {
            DARetail d = new DARetail();
            d.addEmp(db, data);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if db is a DbBase that is not a DbFactory.
        /// </summary>
        public void RefreshSummary(DbBase db, string id)
        {
            BLRefreshSummary d = new BLRefreshSummary();
            d.RefreshRetail((DbFactory)db, id);
        }

        /// <summary>
        /// Writes two linked rows: a style row, then a line row whose s_id points to it. Costs and
        /// prices are copied from the clothing record, and discount is s_price / x_price, or 0 when
        /// x_price is 0 to avoid dividing by zero. For example, x_price 200 and s_price 150 give a
        /// discount of 0.75.
        /// </summary>
        public void AddSub(DbBase db, string code, string clothing_id, int nums, decimal s_price, string comment, string emp_id)
        {
            DARetail d = new DARetail();
            // The style row id is taken first so that the line row inserted second can reference
            // it through s_id.
            string style_row_id = this.self.NewId;
            // style_id and the j_cost, j_price and x_price values for both inserts come from the
            // row getClothing returns for clothing_id.
            DbObject x = d.getClothing(db, clothing_id);
            d.addStyle(db, new
            {
                id = style_row_id,
                optid = 0,
                code = code,
                d_date = CloudHelper.DateTimestamp2(),
                style_id = x.GetString("style_id"),
                nums = nums,
                j_cost = x.GetDecimal("j_cost"),
                j_price = x.GetDecimal("j_price"),
                x_price = x.GetDecimal("x_price"),
                s_price = s_price,
                discount = x.GetDecimal("x_price") == 0 ? 0 : s_price / x.GetDecimal("x_price"),
                comment = comment
            });
            // Same prices and discount as the style row, so the two rows stay consistent for the
            // same clothing item.
            d.addSub(db, new
            {
                id = this.self.NewId,
                s_id = style_row_id,
                code = code,
                clothing_id = clothing_id,
                nums = nums,
                j_cost = x.GetDecimal("j_cost"),
                j_price = x.GetDecimal("j_price"),
                x_price = x.GetDecimal("x_price"),
                s_price = s_price,
                discount = x.GetDecimal("x_price") == 0 ? 0 : s_price / x.GetDecimal("x_price"),
                comment = comment
            });
        }

        /// <summary>
        /// Records a payment row for document code. The payment method is looked up by name, and
        /// its id and value_bit are stored when found.
        /// </summary>
        public void AddSkfs(DbBase db, string code, string skfs_name, decimal sums, decimal card_sums, string comment)
        {
            DARetail d = new DARetail();
            DbObject skfs = d.getSkfs(db, skfs_name);
            // A non-empty id means getSkfs matched a payment method by name.
            if (skfs.GetString("id") != "")
            {
                d.addSkfs(db, new
                {
                    id = this.self.NewId,
                    code = code,
                    skfs_id = skfs.GetString("id"),
                    sums = sums,
                    comment = comment,
                    emp_id = this.self.UserName,
                    d_date = this.self.GetDate,
                    card_sums = card_sums,
                    value_bit = skfs.GetBoolean("value_bit")
                });
            }
            else
            {
                // Unmatched name: the row gets skfs_id "-1" and value_bit false, and the name is
                // kept in comment, so the caller's comment argument is not stored in this branch.
                d.addSkfs(db, new
                {
                    id = this.self.NewId,
                    code = code,
                    skfs_id = "-1",
                    sums = sums,
                    comment = skfs_name,
                    emp_id = this.self.UserName,
                    d_date = this.self.GetDate,
                    card_sums = card_sums,
                    value_bit = false
                });
            }
        }

        public void DelSubFromId(DbBase db, string id)
        {
            DARetail d = new DARetail();
            d.delSubFromId(db, id);
        }

        /// <summary>
        /// Recomputes the document's sums, using the P1009038 setting this instance holds.
        /// </summary>
        public void CalcSums(DbFactory db, string id)
        {
            DARetail d = new DARetail();
            d.calcSums(db, id, this.P1009038);
        }

        /// <summary>
        /// Runs Check and then Submit back to back in one call, passing the comment only to Check.
        /// It then creates the VIP account entries. It calls the domain directly and does not
        /// perform the validations that ChkSure and Sure do.
        /// </summary>
        public void ChkAndSure(DbBase db, string id, DateTime date, string comment)
        {
            BLFormSureDomain da = new BLFormSureDomain(this.self.Params, (DbFactory)db);
            da.ChkSureRetail(EnumFormSureType.Check, id, date, comment);
            da.ChkSureRetail(EnumFormSureType.Submit, id, date, null);
            BLVipAccountDomain vipdom = new BLVipAccountDomain(this.self.Params);
            vipdom.RetailSure((DbFactory)db, id);
        }

        /// <summary>
        /// Throws when the document no longer exists or when chk_sure is above 0, so editing is
        /// only allowed on unchecked documents.
        /// </summary>
        public void CheckEditing(DbBase db, string id)
        {
            DARetail d = new DARetail();
            DbObject data = d.GetItem((DbFactory)db, id);
            if (data.IsEmpty())
            {
                throw new ResultException("单据已被他人删除，不允许此操作！");
            }
            if (data.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
        }

        /// <summary>
        /// Validates a requested transition without changing anything. Check needs chk_sure 0,
        /// Submit needs chk_sure non-zero, and both need sure 0 and a valid date with no lock or
        /// inventory conflict. Cancel checks only the flags. UnSure tests the lock and inventory
        /// conditions against the stored sure_date. Any other enum value passes once the document
        /// exists.
        /// </summary>
        public void CheckChksure(DbBase db, string id, DateTime date, EnumFormSureType states)
        {
            DARetail d = new DARetail();
            DbObject data = d.GetItem((DbFactory)db, id);
            if (data.IsEmpty())
            {
                throw new ResultException("单据已删除，不允许此操作！");
            }
            if (states == EnumFormSureType.Check)
            {
                if (data.GetInt32("chk_sure") != 0)
                {
                    throw new ResultException("单据已审核，不允许此操作！");
                }
                if (data.GetInt32("sure") > 0)
                {
                    throw new ResultException("单据已登帐，不允许此操作！");
                }
                // Dates earlier than 2000-01-01, such as DateTime.MinValue from an unset field,
                // are rejected as invalid.
                if (date < DateTime.Parse("2000-01-01"))
                {
                    throw new ResultException("日期格式不正确，不允许此操作！");
                }
                if (d.checkDptLockdate(db, data.GetString("depot_id"), date))
                {
                    throw new ResultException("日期不能小于店铺锁帐日期！");
                }
                if (d.checkDptInventoyDate(db, data.GetString("depot_id"), date))
                {
                    throw new ResultException("日期之后存在盘点单据，不允许此操作！");
                }
            }
            if (states == EnumFormSureType.Submit)
            {
                if (data.GetInt32("chk_sure") == 0)
                {
                    throw new ResultException("单据没有审核，不允许此操作！");
                }
                if (data.GetInt32("sure") > 0)
                {
                    throw new ResultException("单据已登帐，不允许此操作！");
                }
                if (date < DateTime.Parse("2000-01-01"))
                {
                    throw new ResultException("日期格式不正确，不允许此操作！");
                }
                if (d.checkDptLockdate(db, data.GetString("depot_id"), date))
                {
                    throw new ResultException("店铺已锁帐，不允许此操作！");
                }
                if (d.checkDptInventoyDate(db, data.GetString("depot_id"), date))
                {
                    throw new ResultException("日期之后存在盘点单据，不允许此操作！");
                }
            }
            if (states == EnumFormSureType.Cancel)
            {
                if (data.GetInt32("chk_sure") == 0)
                {
                    throw new ResultException("单据没有审核，不允许此操作！");
                }
                if (data.GetInt32("sure") > 0)
                {
                    throw new ResultException("单据已登帐，不允许此操作！");
                }
            }
            if (states == EnumFormSureType.UnSure)
            {
                if (data.GetInt32("chk_sure") == 0)
                {
                    throw new ResultException("单据没有审核，不允许此操作！");
                }
                if (data.GetInt32("sure") == 0)
                {
                    throw new ResultException("单据没有登帐，不允许此操作！");
                }
                // UnSure tests against the stored sure_date rather than the date argument, because
                // reversing affects the period the document was posted in.
                if (d.checkDptLockdate(db, data.GetString("depot_id"), data.GetDateTime("sure_date")))
                {
                    throw new ResultException("店铺已锁帐，不允许此操作！");
                }
                if (d.checkDptInventoyDate(db, data.GetString("depot_id"), data.GetDateTime("sure_date")))
                {
                    throw new ResultException("日期之后存在盘点单据，不允许此操作！");
                }
            }
        }

        /// <summary>
        /// Finds lines that would exceed stock. The SQL totals quantities per depot and clothing
        /// item into a temp table with k_num 0, fills k_num from b_stock, and returns the rows
        /// where nums is greater than k_num. For example, 5 ordered against 3 in stock is returned,
        /// and an item with no stock row keeps k_num 0 and is returned whenever nums is positive.
        /// </summary>
        public DbArray CheckStoreSure(DbFactory db, string id)
        {
            DbArray ps = new DbArray();
            // The leading IF OBJECT_ID … DROP keeps a repeat call on the same connection from
            // failing because the temp table already exists.
            DbArray data = db.Query(@"IF OBJECT_ID('tempdb.dbo.#tmp33838122323') <> 0 DROP TABLE #tmp33838122323;
SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums,CAST(0 AS INT) AS k_num 
INTO #tmp33838122323
FROM u_retail a,u_retailsub b 
WHERE a.id = b.code AND a.id = @id
GROUP BY a.depot_id,b.clothing_id;

UPDATE aa
SET aa.k_num = bb.k_num
FROM #tmp33838122323 aa,dbo.b_stock(NOLOCK) bb
WHERE aa.depot_id = bb.depot_id AND aa.clothing_id = bb.clothing_id;

SELECT a.depot_id,b.clothingid,b.styleid,b.colorid,b.sizeid,a.nums,a.k_num
FROM #tmp33838122323 a
LEFT JOIN dbo.b_clothing b ON a.clothing_id = b.id
WHERE ISNULL(nums,0) > ISNULL(k_num,0);", new { id = id });
            if (data.IsEmpty())
            {
                return ps;
            }
            return data;
        }

        /// <summary>
        /// Checks the document, running every validation before any write. If a check throws, the
        /// line, payment and sum rows are left as they were.
        /// </summary>
        public void ChkSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DARetail d = new DARetail();
            DbObject doc = d.GetItem(db, id);
            if (doc.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (doc.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (doc.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // Only calendar days are compared. A set_date at 10:30 and a check date at 18:00 on
            // the same day pass.
            if (doc.GetDateTime("set_date").Date != date.Date)
            {
                throw new ResultException("销售日期与审核日期不一致！");
            }
            // A document with no lines cannot be checked.
            if (d.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            DSFormPublic psFun = new DSFormPublic();
            if (psFun.CheckInventory(db, doc.GetString("depot_id"), date))
            {
                throw new ResultException("销售日期之后店铺有盘点单，不允许此操作！");
            }
            // Rejects only when the lock date is strictly later than the check date; a lock on the
            // same day passes.
            if (psFun.GetdepotLockDate(db, doc.GetString("depot_id")).Date > date.Date)
            {
                throw new ResultException("店铺已锁帐，不允许此操作！");
            }
            DbObject depot = d.SelDepot(db, doc.GetString("depot_id"));
            // P1014 is a per-store setting read from the depot's paramjson, whereas P1009032 below
            // is read from the system parameters.
            bool p1014 = JsonHelper.JsonToDbObject(depot.GetString("paramjson")).GetBoolean("P1014");

            // The store-level P1014 and system-level P1009032 flags run the same CheckStock test.
            // Their messages differ only so the user can see which setting blocked the check.
            if (p1014 == true)
            {
                if (d.CheckStock(db, id))
                {
                    throw new ResultException("店铺参数【P1014】单据明细存在无库存或库存超出，不允许此操作！");
                }
            }

            if (this.self.SystemParams.GetBoolean("P1009032"))
            {
                if (d.CheckStock(db, id))
                {
                    throw new ResultException("系统参数【P1009032】单据明细存在无库存或库存超出，不允许此操作！");
                }
            }
            if (this.self.SystemParams.GetBoolean("P1001108"))
            {
                if (d.checkStockShare(db, id))
                {
                    // Shared stock shortage stops the posting: ShowRaiseMessage throws its message,
                    // as the P1014 and P1009032 checks do.
                    this.self.ShowRaiseMessage("【系统控制】已启用共享库存，共享库存不足！");
                }
            }

            // Writes begin here, after all checks have passed. Lines are removed before the cash
            // payment row and sums are computed from them.
            d.DeleteRetailSubByNumsInZero(db, id);

            #region [特殊收款处理]
            //检查是否生成了特殊收款方式 -- 现金
            if (!d.checkSkfs(db, id))
            {
                //没有则生成
                d.InsertXjSkfs(db, id);
            }
            else
            {
                // An existing cash row is rewritten only when CheckSumsDiff returns false.
                if (!d.CheckSumsDiff(db, id))
                {
                    //有更新
                    d.UpdateXjSkfs(db, id);
                }
            }
            #endregion

            //更新金额
            d.calcSums(db, id, P1009038);
            //更新来客数
            d.calcScSums(db, id);
            // The sale-price update for recalculation applies only to d_type 1 documents, and only
            // when P1009017 holds that exact text.
            if (doc.GetInt32("d_type") == 1)
            {
                if (this.self.SystemParams.GetString("P1009017") == "取实销价")
                {
                    d.updateScPriceForFcalc(db, id);
                }
            }
            //审核
            BLFormSureDomain domain = new BLFormSureDomain(this.self.Params, db);
            // The status change comes after the sums and visitor counts are recalculated.
            domain.ChkSureRetail(EnumFormSureType.Check, id, date, comment);

            // doc was loaded before the recalculation and is not reloaded, so the logged JSON
            // holds the values from before the check.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.CHK_SURE, id, doc.GetString("code"), date, Cloud.Public.JsonHelper.ModelToJson<DbObject>(doc), "");
        }

        /// <summary>
        /// Posts a checked document. It repeats the date, inventory, lock and P1009032 stock checks
        /// but not the per-store P1014 check. It then submits, creates the VIP account entries and
        /// queues a retail event, in that order.
        /// </summary>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DARetail d = new DARetail();
            DbObject doc = d.GetItem(db, id);
            if (doc.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (doc.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (doc.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            if (doc.GetDateTime("set_date").Date != date.Date)
            {
                throw new ResultException("销售日期与登帐日期不一致！");
            }

            DSFormPublic psFun = new DSFormPublic();
            if (psFun.CheckInventory(db, doc.GetString("depot_id"), date))
            {
                throw new ResultException("销售日期之后店铺有盘点单，不允许此操作！");
            }
            if (psFun.GetdepotLockDate(db, doc.GetString("depot_id")).Date > date.Date)
            {
                throw new ResultException("店铺已锁帐，不允许此操作！");
            }
            if (this.self.SystemParams.GetBoolean("P1009032"))
            {
                if (d.CheckStock(db, id))
                {
                    throw new ResultException("单据明细存在无库存或库存超出，不允许此操作！");
                }
            }
            if (this.self.SystemParams.GetBoolean("P1001108"))
            {
                if (d.checkStockShare(db, id))
                {
                    this.self.ShowRaiseMessage("【系统控制】已启用共享库存，共享库存不足！");
                }
            }
            BLFormSureDomain domain = new BLFormSureDomain(this.self.Params, db);
            domain.ChkSureRetail(EnumFormSureType.Submit, id, date, comment);
            //生成vip流水帐
            BLVipAccountDomain vipdom = new BLVipAccountDomain(this.self.Params);
            vipdom.RetailSure(db, id);

            //发送消息队列
            BLQueueEvent dom = new BLQueueEvent();
            // The queue message goes out only after the submit and VIP steps succeed. An exception
            // earlier in the method means no message is sent.
            dom.SendRetail(id);

            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.SURE, id, doc.GetString("code"), date, Cloud.Public.JsonHelper.ModelToJson<DbObject>(doc), "");
        }

        /// <summary>
        /// Cancels a check. The stored chk_date, not a caller-supplied date, is used both for the
        /// inventory test and for the Cancel transition. No lock-date check is made here.
        /// </summary>
        public void UnChksure(DbFactory db, string id)
        {
            DARetail d = new DARetail();
            DbObject doc = d.GetItem(db, id);
            if (doc.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (doc.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (doc.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            DateTime date = doc.GetDateTime("chk_date");
            DSFormPublic psFun = new DSFormPublic();
            if (psFun.CheckInventory(db, doc.GetString("depot_id"), date))
            {
                throw new ResultException("销售日期之后店铺有盘点单，不允许此操作！");
            }
            BLFormSureDomain domain = new BLFormSureDomain(this.self.Params, db);
            domain.ChkSureRetail(EnumFormSureType.Cancel, id, date, "");

            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.CANCEL, id, doc.GetString("code"), date, Cloud.Public.JsonHelper.ModelToJson<DbObject>(doc), "");
        }

        /// <summary>
        /// Reverses posting. It requires chk_sure non-zero and sure non-zero, then runs the
        /// follow-up document, date, document-type, deposit and payment checks before the state
        /// change.
        /// </summary>
        public void UnSure(DbFactory db, string id)
        {
            DARetail d = new DARetail();
            DbObject doc = d.GetItem(db, id);
            if (doc.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (doc.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (doc.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            // The related document is always loaded but only inspected when P1009067 is on. A
            // fully returned (back 1), exchanged (d_type 8) or partly returned (d_type 0)
            // follow-up blocks the reversal.
            DbObject czdoc = d.GetCzItem(db, id);
            if (this.self.SystemParams.GetBoolean("P1009067"))
            {
                if (!czdoc.IsEmpty())
                {
                    if (czdoc.GetInt32("back") == 1)
                    {
                        throw new ResultException("已退货单据不允许此操作！");
                    }
                    if (czdoc.GetInt32("d_type") == 8)
                    {
                        throw new ResultException("已换货单据不允许此操作！");
                    }
                    if (czdoc.GetInt32("d_type") == 0)
                    {
                        throw new ResultException("部分退货单据不允许此操作！");
                    }
                }
            }
            // Inventory and lock tests use the stored posting date, matching CheckChksure's UnSure
            // branch.
            DateTime date = doc.GetDateTime("sure_date");
            DSFormPublic psFun = new DSFormPublic();
            if (psFun.CheckInventory(db, doc.GetString("depot_id"), date))
            {
                throw new ResultException("销售日期之后店铺有盘点单，不允许此操作！");
            }
            if (psFun.GetdepotLockDate(db, doc.GetString("depot_id")).Date > date.Date)
            {
                throw new ResultException("店铺已锁帐，不允许此操作！");
            }
            // Documents with d_type 16 can never be unposted.
            if (doc.GetInt32("d_type") == 16)
            {
                throw new ResultException("批发单据不允许反登账，不允许此操作！");
            }
            DbArray retailuse = d.getRetaildjUse(db, id);
            // Use of a deposit slip blocks the reversal: ShowRaiseMessage throws, as the payment
            // check below does.
            if (retailuse.Count > 0)
            {
                this.self.ShowRaiseMessage("使用了订金单支付，不允许反登帐！");
            }
            // Payment rows whose method existsUnsureSkfs reports as non-reversible block the
            // reversal.
            if (d.existsUnsureSkfs(db, id))
            {
                throw new ResultException("【系统控制】特殊收款方式不允许反登帐！");
            }

            //检查是否有分户陈列 
            BLFormCheckCommon common = new BLFormCheckCommon(this.self.Params);
            // The u_retailsub lines are checked for split-display styles before any state change.
            common.CheckHasFHStyle(db, id, doc.GetString("depot_id"), "u_retailsub");

            BLFormSureDomain domain = new BLFormSureDomain(this.self.Params, db);
            // The state change is made before the VIP account entries are removed, the reverse of
            // Sure's order.
            domain.ChkSureRetail(EnumFormSureType.UnSure, id, date, "");

            //删除vip流水帐
            BLVipAccountDomain vipdom = new BLVipAccountDomain(this.self.Params);
            vipdom.RetailUnSure(db, id);

            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.UN_SURE, id, doc.GetString("code"), date, Cloud.Public.JsonHelper.ModelToJson<DbObject>(doc), "");
        }

    }
}
