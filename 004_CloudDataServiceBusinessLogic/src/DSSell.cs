/*
 * Moves a shipping note (发货单) through its life cycle: deletion, audit, posting, receipt, the
 * reversal of each, closing the referenced allocation note, and the deposit-deduction account
 * entries. Audit, posting, receipt and the three reversals all follow the same pattern. Each reads
 * the note through DASell, then throws ResultException when the note's flags (chk_sure, sure,
 * get_sure, getchk_sure) or a depot's stocktake or lock date forbid the step. Otherwise it hands
 * the work to BLFormSureDomain with an EnumFormSureType and writes a LogHelper2 entry holding the
 * note as first read. The flags force an order: audit, then posting, then receipt, with reversals
 * undoing the latest step first. Every method builds its own data-access objects per call.
 */
using System;
using Cloud.Public.Entity;
using Cloud.Public;
using Cloud.Public.BusinessLogic.form;
using Cloud.Public.DataAccess.system;
using Cloud.Public.BusinessLogic;
using Cloud.DataService.DataAccess;
using Cloud.Public.DataAccess.form;
using Cloud.Domain.BusinessLogic;
using Cloud.ALiYun.Entity;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 发货单
    /// </summary>
    public class DSSell : Cloud.Public.Entity.BaseBusiness
    {
        /// <summary>
        /// Stores p in Params. No other instance state is set here, and every method news up its
        /// own DASell and helper objects.
        /// </summary>
        public DSSell(Cloud.Public.CloudParamEntity p)
        {
            this.Params = p;
        }

        /// <summary>
        /// 删除发货单
        /// </summary>
        public void Del(Cloud.Public.DbFactory db, String id)
        {
            // The note is read once at the start. That snapshot drives the checks and is
            // serialized into the log after deletion, so the log keeps the content that was
            // removed.
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (item.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // A note merged into a pick list cannot be deleted, even while it is unaudited and
            // unposted.
            if (da.existsSellJh(db, id))
            {
                throw new ResultException("单据已被合并生成捡货单，不允许此操作！");
            }

            // The note is removed first, then BLFormTmBoxPublic removes the box data kept under
            // the same id.
            da.delItem(db, id, 1013);
            BLFormTmBoxPublic formTmBox = new BLFormTmBoxPublic();
            formTmBox.Del(db, id);
            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.删除, id, item.GetString("code"), DateTime.Now, JsonHelper.ModelToJson(item));
        }

        /// <summary>
        /// 发货单 审核
        /// </summary>
        public void ChkSure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "", bool selljh = true)
        {
            // Every check runs before anything is written, so a rejected audit changes nothing.
            // selljh defaults to true. Passing false skips only the pick-list check, the one
            // condition not read from the note itself.
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (item.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // At least one detail row is required. The count is taken before
            // DeleteSellSubByNumsInZero runs further down.
            if (da.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }

            DSFormPublic dsForm = new DSFormPublic();
            // Audit and posting test the sending depot (setdepot_id). The receipt methods test the
            // receiving depot (depot_id) instead.
            if (dsForm.CheckInventory(db, item.GetString("setdepot_id"), date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }

            // Only the day of the audit date is used, and the test is strict. A lock date equal to
            // that day's midnight lets the audit through, while a lock date one day later rejects
            // it.
            if (dsForm.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }

            if (selljh)
            {
                if (da.checkSelljh(db, id))
                {
                    throw new ResultException("单据已合并生成捡货单，不允许审核！");
                }
            }

            // Reached only after all checks pass, so a refused audit leaves the detail rows
            // untouched.
            da.DeleteSellSubByNumsInZero(db, id);

            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSell(EnumFormSureType.审核, id, date, comment);

            // The pick record is set to 3 only after the domain audit returns without an
            // exception. Sure raises it to 4 and Unsure sets it back to 3.
            da.editPick(db, new { chk_sure = 3 }, new { id = id });

            // Logged with the audit date rather than the current time.
            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.审核, id, item.GetString("code"), date, JsonHelper.ModelToJson(item));

        }

        /// <summary>
        /// 审核并登帐；业务消息作为失败的应答返回
        /// </summary>
        public CloudDataEntity SellChkAndSure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "")
        {
            // Runs audit and posting back to back with one date and comment. Only a
            // ResultException becomes a failed result carrying its message; any other exception
            // still propagates. This method does not reverse ChkSure when Sure then throws.
            CloudDataEntity result = new CloudDataEntity();
            try
            {
                ChkSure(db, id, date, comment);
                Sure(db, id, date, comment);
            }
            catch (ResultException ex)
            {
                result.Success = false;
                result.MessageInfo = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 发货单 登帐
        /// </summary>
        public void Sure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "")
        {
            // Posting needs an audited, unposted note and a date no earlier than the audit day.
            // With chk_date on day N, posting on day N passes, while posting on day N-1 is
            // rejected.
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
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
            if (item.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }

            // An empty cz_id means no allocation note is referenced, so the closure check is
            // skipped.
            if (item.GetString("cz_id") != "")
            {
                //检查配货单是否结案
                if (da.CheckQuotaOv(db, item.GetString("cz_id")))
                {
                    throw new ResultException("参照的配货单已结案，不允许反登账！");
                }
            }

            DSFormPublic dsForm = new DSFormPublic();
            if (dsForm.CheckInventory(db, item.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }

            if (dsForm.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }

            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSell(EnumFormSureType.登帐, id, date, comment);

            // Raised to 4 only after the domain posting call has returned.
            da.editPick(db, new { chk_sure = 4 }, new { id = id });


            // When system parameter P1006009 is on, SetEndDateByCalcName is called with the
            // seller's calc_name. This happens only if the merchant's back control is enabled with
            // type 按季节控制可退金额. The date is passed as DateTime.ToString() text, so its format
            // follows the current culture.
            if (this.self.SystemParams.GetBoolean("P1006009"))
            {
                //季节类退货控制
                DbObject seller = da.GetDptAndMchInfo(db, id);

                // The IsEmpty test comes first, so a missing row skips the step instead of reading
                // fields from an empty object.
                if (!seller.IsEmpty() && seller.GetInt32("by_back_control")==1 && seller.GetString("back_control_type").Equals("按季节控制可退金额"))
                {
                    da.SetEndDateByCalcName(db, id, date.ToString(), seller.GetString("calc_name"));
                }
            }

            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.登帐, id, item.GetString("code"), date, JsonHelper.ModelToJson(item));
        }
        /// <summary>
        /// 发货单 配货单结案
        /// </summary>
        public void SellOvsureQuota(Cloud.Public.DbFactory db, String id)
        {
            // Calls DSQuota.OvSure on the allocation note in cz_id when CheckQuota reports true
            // for it. Nothing is logged, and the note's own flags are not tested.
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
            if (da.CheckQuota(db, item.GetString("cz_id")))
            {
                DSQuota ds = new DSQuota(this.self.Params);
                ds.OvSure(db, item.GetString("cz_id"));
            }
        }

        /// <summary>
        /// Reverses an audit on an audited, unposted note. The stored chk_date, not a caller date,
        /// is used for the stocktake check, the domain reversal and the log entry.
        /// </summary>
        public void UnChksure(Cloud.Public.DbFactory db, String id)
        {
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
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
            DateTime chkdate = item.GetDateTime("chk_date");


            DSFormPublic dsForm = new DSFormPublic();
            if (dsForm.CheckInventory(db, item.GetString("setdepot_id"), chkdate))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }


            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSell(EnumFormSureType.反审, id, chkdate, "");

            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.反审, id, item.GetString("code"), chkdate, JsonHelper.ModelToJson(item));
        }


        /// <summary>
        /// Reverses posting. It refuses once the receiving side has audited or posted the receipt
        /// (getchk_sure, get_sure), so a receipt must be reversed with GetUnSure before its posting
        /// can be.
        /// </summary>
        public void Unsure(Cloud.Public.DbFactory db, String id, bool selljh = true)
        {
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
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
            if (item.GetInt32("getchk_sure") > 0)
            {
                throw new ResultException("收货已审核，不允许此操作！");
            }
            if (item.GetInt32("get_sure") > 0)
            {
                throw new ResultException("收货已登帐，不允许此操作！");
            }

            if (selljh)
            {
                if (da.checkSelljh(db, id))
                {
                    throw new ResultException("单据已合并生成捡货单，不允许反登帐！");
                }
            }

            if (item.GetString("cz_id") != "")
            {
                //检查配货单是否结案
                if (da.CheckQuotaOv(db, item.GetString("cz_id")))
                {
                    throw new ResultException("参照的配货单已结案，不允许反登账！");
                }
            }



            DSFormPublic dsForm = new DSFormPublic();
            // All later date checks and the domain reversal use the stored posting date. The
            // sending depot's lock date therefore must not fall after the original posting day.
            DateTime surordate = item.GetDateTime("sure_date");
            if (dsForm.CheckInventory(db, item.GetString("setdepot_id"), surordate))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }

            if (dsForm.GetdepotLockDate(db, item.GetString("setdepot_id")) > surordate.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }



            // Rejects only when all four conditions hold: the receiving depot has by_back_control
            // 1, its type is 按季节控制可退金额, the sending depot's d_type is below 79, and the receiving
            // depot's d_type is above 79. A d_type of exactly 79 on either side never triggers it.
            if (this.self.SystemParams.GetBoolean("P1006009")) //启用季节退货
            {
                DbObject mchinfo = da.GetSetDptInfo(db, item.GetString("setdepot_id"));  //发货仓库

                DbObject retmch = da.GetMchDptInfo(db, item.GetString("depot_id"));

                if (retmch.GetInt32("by_back_control") == 1 && retmch.GetString("back_control_type").Equals("按季节控制可退金额") && mchinfo.GetInt32("d_type") < 79 && retmch.GetInt32("d_type") > 79)
                {
                    throw new ResultException("启用了季节退货，不允许此操作！");
                }

            }

            // The pick record drops back to 3, the value ChkSure sets, before the domain reversal
            // runs.
            da.editPick(db, new { chk_sure = 3 }, new { id = id });

            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSell(EnumFormSureType.反登, id, surordate, "");

            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.反登, id, item.GetString("code"), surordate, JsonHelper.ModelToJson(item));
        }


        /// <summary>
        /// Confirms receipt at the receiving depot (depot_id). The date must lie between the
        /// posting day and now. The lower bound compares days only, but the upper bound compares
        /// full timestamps with DateTime.Now, so a later hour of the current day is also refused.
        /// </summary>
        public void GetSure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "", bool selljh = true)
        {
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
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
            if (item.GetDateTime("sure_date").Date > date.Date)
            {
                throw new ResultException("收货日期不能小于发货日期，不允许此操作！");
            }
            if (item.GetInt32("get_sure") > 0)
            {
                throw new ResultException("业务单据已收货，不允许此操作！");
            }

            DSFormPublic dsForm = new DSFormPublic();
            if (dsForm.CheckInventory(db, item.GetString("depot_id"), date))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            if (dsForm.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date)
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            if (date > DateTime.Now)
            {
                throw new ResultException("收货日期不允许大于今天，不允许此操作！");
            }

            // With selljh true, a note merged into a pick list is refused and must be received
            // through merged receipt instead.
            if (selljh)
            {
                if (da.checkSelljh(db, id))
                {
                    throw new ResultException("请使用合单收货功能进行收货确认！");
                }
            }

            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            // Receipt goes through ChkSureSellGet, not the ChkSureSell call used for audit and
            // posting.
            d.ChkSureSellGet(EnumFormSureType.收货, id, date, comment);
            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.收货, id, item.GetString("code"), date, JsonHelper.ModelToJson(item));
        }


        public void GetUnSure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "", bool selljh = true)
        {
            DASell da = new DASell();
            DbObject item = da.getItem(db, id);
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

            if (item.GetInt32("get_sure") == 0)
            {
                throw new ResultException("单据未收货，不允许此操作！");
            }



            // Receipt can no longer be reversed once existsOutindetnsetcy reports a
            // difference-handling document for the note.
            if (da.existsOutindetnsetcy(db, id))
            {
                throw new ResultException("已生成差异处理单据，不允许此操作！");
            }

            DSFormPublic dsForm = new DSFormPublic();
            // The stocktake and lock tests use the stored getsure_date rather than the caller's
            // date.
            if (dsForm.CheckInventory(db, item.GetString("depot_id"), item.GetDateTime("getsure_date")))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            if (dsForm.GetdepotLockDate(db, item.GetString("depot_id")) > item.GetDateTime("getsure_date"))
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }

            DbObject dpt_params = da.GetDptParams(db, item.GetString("depot_id"));

            //重新收货时判断可配库存是否不足（收货仓账套设置-P1017"重新收货允许库存为负"设置为是时不进行此项检测）
            if (!dpt_params.GetBoolean("P1017"))
            {
                if (da.ChecKpStock(db, id))
                {
                    throw new ResultException("可配库存不足，不允许重新收货");
                }
            }
            if (selljh)
            {
                if (da.checkSelljh(db, id))
                {
                    throw new ResultException("请使用合单收货功能进行重新收货！");
                }
            }

            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSellGet(EnumFormSureType.收货反审, id, this.self.GetDate, comment);
            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.收货反审, id, item.GetString("code"), date, JsonHelper.ModelToJson(item));
        }


        #region 定金扣款 货款结算
        /// <summary>
        /// 发货单 提交第三方结算金额
        /// </summary>
        public void SellToCert_djkj(Cloud.Public.DbFactory db, string id, int io_type)
        {
            //发货公司必须为仓库公司，收货公司必须为专柜公司，单据类型必须为【联营发货单】
            proc_selltocert_djkj(db, id, io_type, base.self.Params);
        }


        /// <summary>
        /// Writes a pair of deposit-deduction account entries for one note. Each guard below
        /// returns without writing anything when the note does not qualify. The guards are:
        /// existsCertMch reports true, the note type is not EnumTypeF.LY, djkj_rate is zero or
        /// less, the sender depot is neither WTCK nor WLCK, or the receiver is neither ZGC nor DZ.
        /// </summary>
        private void proc_selltocert_djkj(Cloud.Public.DbFactory db, string id, int io_type, Cloud.Public.CloudParamEntity param)
        {

            DASell da = new DASell();

            DbObject seller = da.getItem(db, id);

            bool existsCertMch = da.existsCertMch(db, id);
            if (existsCertMch)
            {
                return;
            }

            if (seller.GetInt32("d_type") != (int)EnumTypeF.LY)
            {
                return;
            }

            if (seller.GetDecimal("djkj_rate") <= 0)
            {
                return;
            }


            DbObject depot1 = da.GetDepotItem(db, seller.GetString("setdepot_id"));
            if (depot1.GetInt32("m_type") != (int)EnumMachineType.WTCK && depot1.GetInt32("m_type") != (int)EnumMachineType.WLCK)  //发货公司为仓库公司
            {
                return;
            }

            DbObject depot2 = da.GetDepotItem(db, seller.GetString("depot_id"));
            if (depot2.GetInt32("m_type") != (int)EnumMachineType.ZGC && depot2.GetInt32("m_type") != (int)EnumMachineType.DZ)   //收货公司为专柜公司
            {
                return;
            }


            // sum_dian supplies the merchant_id, spsums and djkj_rate used below. merchant_id
            // selects both the balance procedure result and the b_merchant row.
            DbObject sum_dian = da.getSellSums(db, id);

            DASystemFormBill da_formBill = new DASystemFormBill();

            string Certnewid = CloudHelper.NewId();
            // Both headers take bill numbers from GetID under the same form type, with the
            // arguments 0000 and 0001.
            string Certmchbillno = da_formBill.GetID(db, EnumFormType.定金扣减单, "0000", Certnewid);

            // dj_mqye is read here before any entry exists. It is queried again after posting to
            // see the resulting balance.
            DbObject depotOfStore = db.QueryItem("EXEC [proc_check_merchant_sell_acc] @merchant_id", new { merchant_id = sum_dian.GetString("merchant_id") });

            DbObject merchant = db.QueryItem("SELECT * FROM b_merchant WHERE id = @merchant_id", new { merchant_id = sum_dian.GetString("merchant_id") });
            decimal yfdjkj = 0;   //定金扣减

            // A note rate above the merchant's djkj_scale stops here: ShowRaiseMessage throws, so
            // no entries are written.
            if (sum_dian.GetDecimal("djkj_rate") > merchant.GetDecimal("djkj_scale"))
            {
                base.self.ShowRaiseMessage("【订金扣减异常】单据的扣减比例 大于 结算方设置扣减比例，请重新审核登账该单据！");
            }
            else if (sum_dian.GetDecimal("djkj_rate") == merchant.GetDecimal("djkj_scale"))
            {
                // Used when the note's rate equals the merchant's scale. For example, spsums
                // 1234.567 at rate 30 with io_type 1 gives 370.3701, and truncating to cents gives
                // 370.37. Math.Floor moves a negative amount away from zero, so -370.3701 becomes
                // -370.38.
                yfdjkj = sum_dian.GetDecimal("spsums") * sum_dian.GetDecimal("djkj_rate") * (int)io_type / 100;

                yfdjkj = Math.Floor(yfdjkj * 100) / 100;
            }
            else
            {
                // Used when the note's rate is below the scale. The amount is the store's current
                // balance negated, not a share of spsums, so a dj_mqye of -500 gives 500.
                yfdjkj = -1 * depotOfStore.GetDecimal("dj_mqye");   //专柜当前余额   

            }

            DACert dacert = new DACert();
            // The income header carries +yfdjkj and the expense header carries -yfdjkj, so the
            // pair nets to zero. Each header's line copies its amount. For any io_type other than
            // 1, the comments switch to the 反登帐 wording.
            dynamic entity = new
            {
                id = Certnewid,
                acc_id = 0,
                forminfo_id = id,
                num_id = Certmchbillno,
                code = seller.GetString("code"),
                io_type = (int)EnumIOType.收入,
                merchant_id = sum_dian.GetString("merchant_id"),
                merchant_id_name = "自动扣减",
                occur_date = DateTime.Now,
                yfsums = yfdjkj,   //定金扣减金额
                chk_sure = 0,
                chk_date = DateTime.Now,
                comment = io_type == 1 ? ("发货单" + seller.GetString("code") + "定金扣减") : ("发货单" + seller.GetString("code") + "定金扣减-反登帐"),
                chk_user_id = "0000",
                chk_user_id_name = "系统管理员",
                make_date = DateTime.Now,
                is_sys_make = 0,
                konghu = 0
            };



            string subId = CloudHelper.NewId();
            dynamic entitysub = new
            {
                id = subId,
                main_id = Certnewid,
                is_qc = 1,  //代表 期初
                bill_no = "0000",
                d_type = "定金扣减",
                note = "发货单" + seller.GetString("code") + "定金转货款",
                yfsums = entity.yfsums,
                clse_sure = 0,
                comment = "系统自动生成",
                make_id_name = "系统管理员",
                make_date = DateTime.Now
            };



            string revenueNewid = CloudHelper.NewId();
            string revenuembillno = da_formBill.GetID(db, EnumFormType.定金扣减单, "0001", revenueNewid);

            dynamic entity_2 = new
            {
                id = revenueNewid,
                acc_id = 0,
                forminfo_id = id,
                num_id = revenuembillno,
                code = seller.GetString("code"),
                io_type = (int)EnumIOType.支出,
                merchant_id = sum_dian.GetString("merchant_id"),
                merchant_id_name = "定金转货款",
                occur_date = DateTime.Now,
                yfsums = -1 * yfdjkj,
                chk_sure = 0,
                chk_date = DateTime.Now,
                comment = io_type == 1 ? ("发货单" + seller.GetString("code") + "定金转货款") : ("发货单" + seller.GetString("code") + "定金转货款-反登帐"),
                chk_user_id = "0000",
                chk_user_id_name = "系统管理员",
                make_date = DateTime.Now,
                is_sys_make = 0,
                konghu = 0
            };



            string subId2 = CloudHelper.NewId();
            dynamic entitysub_2 = new
            {
                id = subId2,
                main_id = revenueNewid,
                is_qc = 1,  //1代表 期初
                bill_no = "0000",
                d_type = "定金转货款",
                note = "发货单" + seller.GetString("code") + "定金转货款",
                yfsums = entity_2.yfsums,
                clse_sure = 0,
                comment = "系统自动生成",
                make_id_name = "系统管理员",
                make_date = DateTime.Now
            };

            // All four rows are inserted before DSCert audits and posts the two headers by id.
            db.Insert("u_certmch", entity);

            db.Insert("u_certsub", entitysub);   //插入账款子单  的定金扣减


            db.Insert("u_certmch", entity_2);


            db.Insert("u_certsub", entitysub_2);  //插入账款子单  的定金转货款


            DSCert ds = new DSCert(param);


            // The income header goes through the deposit variants ChkSureMchDJ and SureMchDJ, the
            // expense header through ChkSureMch and SureMch. Each audit precedes its posting.
            ds.ChkSureMchDJ(db, Certnewid, DateTime.Now, "");//审核

            ds.SureMchDJ(db, Certnewid, DateTime.Now, "");//登账


            ds.ChkSureMch(db, revenueNewid, DateTime.Now, "");//审核


            ds.SureMch(db, revenueNewid, DateTime.Now, "");//登账



            // After posting, a positive dj_mqye raises a message. Both amounts in it are rounded
            // half away from zero to two places, so 12.345 shows as 12.35.
            depotOfStore = db.QueryItem("EXEC [proc_check_merchant_sell_acc] @merchant_id", new { merchant_id = entity_2.merchant_id });


            if (depotOfStore.GetDecimal("dj_mqye") > 0)    //赊欠为正
            {
                base.self.ShowRaiseMessage(string.Format("定金余额发生变化，此单定金转货款{0}后，会造成定金目前余额欠款{1}", Math.Round(entitysub_2.yfsums, 2, MidpointRounding.AwayFromZero).ToString("#0.00"), Math.Round(depotOfStore.GetDecimal("dj_mqye"), 2, MidpointRounding.AwayFromZero).ToString("#0.00")));
            }

        }
        #endregion
    }
}
