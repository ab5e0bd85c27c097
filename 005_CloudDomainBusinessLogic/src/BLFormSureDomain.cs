/*
 * Applies approval-style state changes to business bills of many types, then runs the stock,
 * merchant-account and database-sync work each change needs. Most public ChkSure* methods call
 * GetCommon, which checks the date and finds the bill's table, then ChkSure, which writes that
 * action's column set to the bill's row. Then, by action, they call BLFormStockCommon and/or
 * BLMerchantAccount, and many finish by running a sync stored procedure through ChksureExecute.
 * OvSure* methods skip ChkSure: they write statesovsure = 1 with user and date, then call
 * close-out routines. SureVirtual* methods write no status and only call stock routines.
 */
using System;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.Domain.business;
using Cloud.Public.DataAccess.domain;
using Cloud.Public.DataAccess;
using Cloud.Public.BusinessLogic.stock;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Public.DataAccess.enums;




namespace Cloud.Domain.BusinessLogic
{
    /// <summary>
    /// Holds no per-call state besides the DbFactory and the Params given to the constructor, so
    /// one instance can process any number of bills in sequence against the same connection
    /// factory.
    /// </summary>
    public class BLFormSureDomain : BaseBusiness
    {
        /// <summary>
        /// Every read and write in the class goes through this factory, except RecalcDepotpStock,
        /// which takes its own. It is set only in the constructor.
        /// </summary>
        private DbFactory db
        {
            get;
            set;
        }
        /// <summary>
        /// Both arguments are stored as given without a null check; a null db fails only when the
        /// first status write or stored procedure runs.
        /// </summary>
        public BLFormSureDomain(CloudParamEntity param,DbFactory db)
        {
            this.Params = param;
            this.db = db;
        }
        /// <summary>
        /// This static lock object is not taken anywhere in the class; only ChksureExecuteobj
        /// guards any code.
        /// </summary>
        private static object ChkSureobj = new object();

        /// <summary>
        /// Only the status columns change here: both action branches are empty, and no stock,
        /// account or sync call follows.
        /// </summary>
        public void ChkSureIndent(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售征订单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
            }
            if (formsuretype == EnumFormSureType.终止)
            {
            }
        }
        /// <summary>
        /// Like ChkSureIndent, this writes status only; there is no stock, account or sync step for
        /// either action.
        /// </summary>
        public void ChkSureProducePlan(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_生产计划表, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
            }
            if (formsuretype == EnumFormSureType.终止)
            {
            }
        }
        public void ChkSureMake(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_委托书, formsuretype);
          
            // The status update comes first, so if GetCommon or ChkSure throws (for example on a
            // bad date), the sync procedure never runs.
            ChkSure(common);

            ////同步
            ChksureExecute(db, "exec proc_sure_sync_make @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }
        /// <summary>
        /// Has no stock or account step. For any action it updates status, then runs the
        /// plan-schedule sync procedure with the bill id and action.
        /// </summary>
        public void ChkSureProducePlanSked(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_生产计划排期, formsuretype);
            ChkSure(common);

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_plansked] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }
        /// <summary>
        /// Uses the db argument rather than the class field, so a caller can recalculate a depot's
        /// stock on a different factory. No status is written and no lock is taken.
        /// </summary>
        public void RecalcDepotpStock(DbFactory db, string  depot_id)
        {
            db.Execute("exec proc_calc_stock_pnum_obj @depot_id", new
            {
                @depot_id = depot_id
            });
        }
        /// <summary>
        /// Same shape as ChkSureProducePlanSked: a status write, then an unconditional sync with
        /// the in-depot plan procedure.
        /// </summary>
        public void ChkSureIndepotPlan(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_入库计划单, formsuretype);
            ChkSure(common);

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_indepotplan] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }
        /// <summary>
        /// The stock movement runs only for 审批生效 (FormIndepot) or 终止 (FormIndepotRef); other
        /// actions just update status and sync.
        /// </summary>
        public void ChkSureIndepot(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_采购入库单, formsuretype);
          
            // This status write must succeed before the stock routine runs, because an exception
            // here leaves stock and sync untouched.
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                // A new BLFormStockCommon is built per branch from self.Params, so stock routines
                // see the same parameters as this instance.
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormIndepot(db, id);
            }
            // 终止 calls the Ref counterpart of the approval routine, pairing each effective
            // approval with a reversal on the same bill id.
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormIndepotRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec proc_sure_sync_indepot @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }

        /// <summary>
        /// Writes status only, with no stock step, then runs the out-depot plan sync procedure for
        /// every action.
        /// </summary>
        public void ChkSureOutdepotPlan(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
           
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_出库计划单, formsuretype);
            ChkSure(common);

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_OutdepotPlan] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }


        /// <summary>
        /// Mirrors ChkSureIndepot for outbound bills: FormOutdepot on 审批生效, FormOutdepotRef on 终止,
        /// then a sync for any action.
        /// </summary>
        public void ChkSureOutdepot(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
          
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售出库单, formsuretype);
            ChkSure(common);
            // 审批生效 and 终止 are separate ifs on one enum value, so at most one branch runs per call.
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormOutdepot(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormOutdepotRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec proc_sure_sync_Outdepot @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }
        /// <summary>
        /// Both stock and merchant account are touched for quota bills. Stock always runs before
        /// the account call in each branch, so an exception in the stock step skips the account
        /// step and the sync.
        /// </summary>
        public void ChkSureQuota(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_配额单, formsuretype);
          
            ChkSure(common);
            // On 审批生效 the quota posts to stock via FromQuota, then the account records it via
            // SureQuota.
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FromQuota(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureQuota(db, id);
            }
            // On 终止 the reversals run in the same stock-then-account order: FromQuotaRef, then
            // UnSureQuota.
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FromQuotaRef(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.UnSureQuota(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_quota] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }

        /// <summary>
        /// Handles sale bills like ChkSureQuota: stock first (FormSell/FormSellRef), then the
        /// merchant account (SureSell/UnSureSell), then the sell sync procedure.
        /// </summary>
        public void ChkSureSell(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormSell(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureSell(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormSellRef(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.UnSureSell(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_sell] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }


        /// <summary>
        /// Drives the sale bill through the confirm-style actions rather than 审批生效/终止. It resolves
        /// to the same form type, table and sync procedure as ChkSureSell.
        /// </summary>
        public void ChkSureSellGet(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售单, formsuretype);
            ChkSure(common);
            // 确认 and 取消确认 both call FormSellGet; 删除 and 级联终止 both call FormSellGetRef. Any other
            // action only updates status and syncs.
            if (formsuretype == EnumFormSureType.确认)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormSellGet(db, id);
            }
            if (formsuretype == EnumFormSureType.取消确认)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormSellGet(db, id);
            }
            if (formsuretype == EnumFormSureType.删除)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormSellGetRef(db, id);
            }
            if (formsuretype == EnumFormSureType.级联终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormSellGetRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_sell] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }

        /// <summary>
        /// Maintains a reference record keyed by Enumformczref.销售领用 instead of touching stock, and
        /// runs no sync procedure. 取消确认 and 级联终止 only update status.
        /// </summary>
        public void ChkSureSellJhGet(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_聚合领用申请单, formsuretype);
            ChkSure(common);
            // On 确认 a count is read for the bill through getTmkeZnums, and that count is passed to
            // BLFromczrefDomain.Add with the bill id.
            if (formsuretype == EnumFormSureType.确认)
            {
                DAFormSureCommon da = new DAFormSureCommon();
                int tmke_znums = da.getTmkeZnums(db, id);
                BLFromczrefDomain bdomain = new BLFromczrefDomain();
                bdomain.Add(db, Enumformczref.销售领用, id, tmke_znums);
              
            }
            if (formsuretype == EnumFormSureType.取消确认)
            {

            }
            // On 删除 the same count is read again and passed to Del. If the stored data changed
            // between the confirm and the delete, the two counts can differ.
            if (formsuretype == EnumFormSureType.删除)
            {
                DAFormSureCommon da = new DAFormSureCommon();
                int tmke_znums = da.getTmkeZnums(db, id);
                BLFromczrefDomain bdomain = new BLFromczrefDomain();
                bdomain.Del(db, Enumformczref.销售领用, id, tmke_znums);
            }
            if (formsuretype == EnumFormSureType.级联终止)
            {
               
            }
        }

        /// <summary>
        /// Closes a quota bill outside the ChkSure switch and skips GetCommon, so no date check and
        /// no table lookup happen. The table name u_quota is written directly.
        /// </summary>
        public void OvSureQuota(string id, DateTime date)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            var tstock = new BLFormStockCommon(this.self.Params);
            // Marks the row closed with statesovsure = 1 and records who closed it and when,
            // before stock and account close-out run.
            taccess.updateOvsureStates(db, "u_quota", new
            {
                statesovsure = 1,
                s_user = this.self.UserName,
                s_date = date
            }, id);
            // Stock close-out runs before the merchant-account close-out; an exception in
            // FormQuotaOvSure leaves the account untouched.
            tstock.FormQuotaOvSure(db, id);
            BLMerchantAccount taccount = new BLMerchantAccount();
            taccount.OvSureQuota(db, id);
        }
        /// <summary>
        /// Status only; both action branches are empty.
        /// </summary>
        public void ChkSureTargetSet(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_核算本位币设置, formsuretype);

            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
               
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                
            }
        }


        /// <summary>
        /// Applies stock effects for transfer plans on 审批生效 (FormMovePlanGet) and 终止
        /// (FormMovePlanGetRef) and runs no sync procedure.
        /// </summary>
        public void ChkSureMovePlan(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_调拨计划单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMovePlanGet(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMovePlanGetRef(db, id);
            }
        }


        /// <summary>
        /// Transfer-out bills follow the same order as ChkSureIndepot: status, then stock movement
        /// or reversal, then the move sync procedure for every action.
        /// </summary>
        public void ChkSureMove(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_调拨出库单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMove(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_move] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }


        /// <summary>
        /// Uses the same form type, and so the same table and sync procedure, as ChkSureMove, but
        /// reacts to the confirm-style actions.
        /// </summary>
        public void ChkSureMoveGet(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            // With 确认 or 取消确认, FormMoveGet runs; with 删除 or 级联终止, FormMoveGetRef runs. Other
            // actions fall through to the sync.
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_调拨出库单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.确认)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveGet(db, id);
            }
            if (formsuretype == EnumFormSureType.取消确认)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveGet(db, id);
            }
            if (formsuretype == EnumFormSureType.删除)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveGetRef(db, id);
            }
            if (formsuretype == EnumFormSureType.级联终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveGetRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_move] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }


        /// <summary>
        /// Store-sale bills post to stock and then to the merchant account (SureMsell/UnSureMsell),
        /// followed by the msell sync procedure.
        /// </summary>
        public void ChkSureMoveSell(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
           
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_门店销售单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveSell(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureMsell(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveSellRef(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.UnSureMsell(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_msell] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }


        /// <summary>
        /// Shares the store-sale form type with ChkSureMoveSell. Confirm-style actions map to
        /// FormMoveSellGet or FormMoveSellGetRef in pairs.
        /// </summary>
        public void ChkSureMoveSellGet(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
           
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_门店销售单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.确认)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveSellGet(db, id);
            }
            if (formsuretype == EnumFormSureType.取消确认)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveSellGet(db, id);
            }
            if (formsuretype == EnumFormSureType.删除)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveSellGetRef(db, id);
            }
            if (formsuretype == EnumFormSureType.级联终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormMoveSellGetRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_msell] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }
        /// <summary>
        /// Closes a transfer plan: sets statesovsure = 1 on u_moveplan, then runs the stock
        /// close-out. There is no date check and no account step.
        /// </summary>
        public void OvSureMoveplan(string id, DateTime date)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            taccess.updateOvsureStates(db, "u_moveplan", new
            {
                statesovsure = 1,
                s_user = this.self.UserName,
                s_date = date
            }, id);
            var tstock = new BLFormStockCommon(this.self.Params);
            tstock.FormMovePlanOvSure(db, id);
        }

        /// <summary>
        /// Writes the close flag to u_moveplan, as OvSureMoveplan does, then calls
        /// FormMSellPlanOvSure for the stock close-out.
        /// </summary>
        public void OvSureMsellplan(string id, DateTime date)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            var tstock = new BLFormStockCommon(this.self.Params);
            taccess.updateOvsureStates(db, "u_moveplan", new
            {
                statesovsure = 1,
                s_user = this.self.UserName,
                s_date = date
            }, id);
            tstock.FormMSellPlanOvSure(db, id);
        }

        /// <summary>
        /// Status only, with no sync procedure; both action branches are empty.
        /// </summary>
        public void ChkSureOutIndentSQ(EnumFormSureType  formsuretype, string  id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售订单调整, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
            }
            if (formsuretype == EnumFormSureType.终止)
            {
            }
        }

        /// <summary>
        /// Touches only the merchant account, with no stock step: SureOutindentchk on 审批生效,
        /// UnSureOutindentchk on 终止, then the sync for any action.
        /// </summary>
        public void ChkSureOutIndentChk(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售订单审核, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureOutindentchk(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.UnSureOutindentchk(db, id);
            }

            ////同步
            ChksureExecute(db, "exec proc_sure_sync_outindentchk @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }

        /// <summary>
        /// Touches only stock: FormOutIndentSet or FormOutIndentSetRef, then the outindentset sync
        /// procedure.
        /// </summary>
        public void ChkSureOutIndentSet(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售订单设置, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormOutIndentSet(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormOutIndentSetRef(db, id);
            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_outindentset] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }

        /// <summary>
        /// Sales orders post to stock and then to the merchant account in each branch; the sync
        /// runs last for every action.
        /// </summary>
        public void ChkSureOutIndent(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售订单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
              
                tstock.FormOutIndent(db, id);
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureOutindent(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormOutIndentRef(db, id);

                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.UnSureOutindent(db, id);

            }

            ////同步
            ChksureExecute(db, "exec [dbo].[proc_sure_sync_outindent] @bill_id,@states", new
            {
                @bill_id = id,
                @states = formsuretype
            });
        }


        /// <summary>
        /// Closes an adjustment bill: writes statesovsure = 1 to u_outindentsq, then lets the
        /// merchant account close it out. There is no stock step.
        /// </summary>
        public void OvSureOutIndentSq(string id, DateTime date)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            taccess.updateOvsureStates(db, "u_outindentsq", new
            {
                statesovsure = 1,
                s_user = this.self.UserName,
                s_date = date
            }, id);
            BLMerchantAccount taccount = new BLMerchantAccount();
            taccount.OvSureOutIndentSq(db, id);
        }

        /// <summary>
        /// Same close-out pattern as OvSureOutIndentSq, against u_outindentchk and the matching
        /// account routine.
        /// </summary>
        public void OvSureOutindentchk(string id, DateTime date)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            taccess.updateOvsureStates(db, "u_outindentchk", new
            {
                statesovsure = 1,
                s_user = this.self.UserName,
                s_date = date
            }, id);
            BLMerchantAccount taccount = new BLMerchantAccount();
            taccount.OvSureOutindentchk(db, id);
        }


        /// <summary>
        /// Stocktake bills apply or reverse stock through FormInventory or FormInventoryRef, and no
        /// sync procedure follows.
        /// </summary>
        public void ChkSureInventory(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_盘点单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormInventory(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                
                 var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormInventoryRef(db, id);
            }
        }

        /// <summary>
        /// Resolves to the same form type and table as ChkSureInventory but calls the tz variants
        /// of the stock routines.
        /// </summary>
        public void ChkSureInventorytz(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_盘点单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormInventorytz(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {

                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormInventoryReftz(db, id);
            }
        }

        /// <summary>
        /// Retail bills apply or reverse stock on 审批生效 or 终止 and have no account or sync step.
        /// </summary>
        public void ChkSureRetail(EnumFormSureType  formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_零售单, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormRetail(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormRetailRef(db, id);
            }
        }


        /// <summary>
        /// Takes no comment parameter: an empty string is passed, so any action that writes a
        /// comment column stores it empty.
        /// </summary>
        public void ChkSureOrderSet(EnumFormSureType formsuretype, string  id, DateTime date)
        {
            FormSureCommon common = GetCommon(id, date, "", EnumFormType.面单系统_工单单, formsuretype);
            ChkSure(common);
        }

        /// <summary>
        /// Records a user id as well as a name, and reads both from this rather than this.self as
        /// the other OvSure* methods do.
        /// </summary>
        public void OvSureOrderSet(string id, DateTime date)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            taccess.updateOvsureStates(db, "ec_orderset", new
            {
                statesovsure = 1,
                s_user = this.UserName,
                s_userid = this.UserId,
                s_date = date
            }, id);
        }
        /// <summary>
        /// Status only; both action branches are empty.
        /// </summary>
        public void ChkSureAdvanceRetailAct(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_提前确认返利活动, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
               
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                
            }
        }

        /// <summary>
        /// Status update only, using the out-depot form type, so it writes to the same table as
        /// ChkSureOutdepot without that method's stock or sync steps.
        /// </summary>
        public void ChkSureWeixin(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_销售出库单, formsuretype);
            ChkSure(common);
        }
        /// <summary>
        /// Certificate applications affect only the merchant account: SureCertmch on 审批生效,
        /// UnSureCertmch on 终止.
        /// </summary>
        public void ChkSureCertMch(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_证书申请表, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批生效)
            {
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureCertmch(db, id);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.UnSureCertmch(db, id);
            }
        }

        /// <summary>
        /// Only 审批生效 has an effect beyond status, through SureCertTh. The 审批 and 取消审批 branches are
        /// empty, and 终止 has no reversal here.
        /// </summary>
        public void ChkSureCertMchTH(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            FormSureCommon common = GetCommon(id, date, comment, EnumFormType.单据_经销商证书退换货表, formsuretype);
            ChkSure(common);
            if (formsuretype == EnumFormSureType.审批)
            {

            }
            if (formsuretype == EnumFormSureType.取消审批)
            {
                
            }
            if (formsuretype == EnumFormSureType.审批生效)
            {
                BLMerchantAccount taccount = new BLMerchantAccount();
                taccount.SureCertTh(db, id);
            }
        }

        #region 
        /// <summary>
        /// 确认虚拟出库首次返货委外
        /// </summary>
        /// <param name="formsuretype"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <param name="comment"></param>
        public void SureVirtualFirstFH(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            // There is no GetCommon or ChkSure call, so no date check and no status write. The
            // date goes straight to the stock routine.
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualFirstFH(db, id, date);
            }
            // 终止 passes the same date to the Ref routine, so reversals are dated as the caller
            // supplies rather than by the clock.
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualFirstFHRef(db, id, date);
            }
        }

        /// <summary>
        /// 确认虚拟出库二次返货委外
        /// </summary>
        /// <param name="formsuretype"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <param name="comment"></param>
        public void SureVirtualSecondFH(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            // Same shape as SureVirtualFirstFH: 审批生效 applies FormVirtualSecondFH and 终止 reverses
            // it, with no status change.
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualSecondFH(db, id, date);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualSecondFHRef(db, id, date);
            }
        }

        /// <summary>
        /// 确认虚拟出库整单返回出库营销费用
        /// </summary>
        /// <param name="formsuretype"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <param name="comment"></param>
        public void SureVirtualReturn(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            // Applies FormVirtualReturn or its reversal with the caller's date; the comment
            // parameter is not used.
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualReturn(db, id, date);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualReturnRef(db, id, date);
            }
        }

        /// <summary>
        /// 确认虚拟出库营销费用调整
        /// </summary>
        /// <param name="formsuretype"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <param name="comment"></param>
        public void SureVirtualChange(EnumFormSureType formsuretype, string id, DateTime date, string comment)
        {
            // Same pattern for FormVirtualChange and FormVirtualChangeRef. Other action values do
            // nothing at all.
            if (formsuretype == EnumFormSureType.审批生效)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualChange(db, id, date);
            }
            if (formsuretype == EnumFormSureType.终止)
            {
                var tstock = new BLFormStockCommon(this.self.Params);
                tstock.FormVirtualChangeRef(db, id, date);
            }
        }
        #endregion

        #region 公共
        /// <summary>
        /// Turns the action into an anonymous object whose property names are the columns to set.
        /// Each case passes its object to chkSure with the resolved table and bill id. An action
        /// with no case writes nothing and raises no error.
        /// </summary>
        private void ChkSure(FormSureCommon common)
        {
            DAFormSureCommon taccess = new DAFormSureCommon();
            switch (common.formsuretype)
            {
                // Sets state = 1 and statesovsure = 1 and stores the date, user and comment in the
                // i-prefixed columns.
                case EnumFormSureType.审批:
                    var pa1 = new
                    {
                        state = 1,
                        statesovsure = 1,
                        idate = common.date,
                        iuserid = common.userid,
                        iuser = common.username,
                        incomment = common.comment
                    };
                    //编辑
                    taccess.chkSure(db, common.tablename, pa1, common.id);
                    break;
                // Resets state and statesovsure to 0 and records only who did it, in the shdate
                // columns; no date or comment is written.
                case EnumFormSureType.取消审批:
                    var pa2 = new { state = 0, statesovsure = 0, shdateuserid = common.userid, shdateuser = common.username };
                    //编辑
                    taccess.chkSure(db, common.tablename, pa2, common.id);
                    break;
                // Sets state = 2 and statesovsure = 1 with the s-prefixed date, user and comment.
                // Callers run the stock and account posting after this write.
                case EnumFormSureType.审批生效:
                    var pu1 = new { state = 2, statesovsure = 1, sdate = common.date, sdateuserid = common.userid, sdateuser = common.username, scomment = common.comment };
                    taccess.chkSure(db, common.tablename, pu1, common.id);
                    break;
                // Sets state back to 1 and statesovsure to 0, keeping the i-prefixed columns
                // written by 审批.
                case EnumFormSureType.终止:
                    var pu2 = new { state = 1, statesovsure = 0, sdateuserid = common.userid, sdateuser = common.username};
                    taccess.chkSure(db, common.tablename, pu2, common.id);
                    break;
                // Leaves state unchanged. It stamps bsdate with the server clock, not common.date,
                // and fills the add* columns from the caller's date and comment.
                case EnumFormSureType.闭单:
                    var pu9 = new
                    {
                        statesovsure = 1,
                        bsdate = System.DateTime.Now,
                        bsdateuser = common.username,
                        addstates = 1,
                        addtime = common.date,
                        adduserid = common.userid,
                        adduser = common.username,
                        addcomment = common.comment
                    };
                    taccess.chkSure(db, common.tablename, pu9, common.id);
                    break;
                // Writes the same state = 2 and statesovsure = 1 as 审批生效, with the comment going
                // to the comment column rather than scomment.
                case EnumFormSureType.取消确认:
                    var pu6 = new
                    {
                        state = 2,
                        statesovsure = 1,
                        sdate = common.date,
                        sdateuserid = common.userid,
                        sdateuser = common.username,
                        comment = common.comment
                    };
                    taccess.chkSure(db, common.tablename, pu6, common.id);
                    break;
                // Returns state and statesovsure to 0 and records the user in the bhdate columns.
                case EnumFormSureType.审批不通过:
                    var pu4 = new { state = 0, statesovsure = 0, bhdateuserid = common.userid, bhdateuser = common.username };
                    taccess.chkSure(db, common.tablename, pu4, common.id);
                    break;
                // Like 终止 it sets state = 1 and statesovsure = 0, but records the user in the
                // curedate columns.
                case EnumFormSureType.级联终止:
                    var pu5 = new { state = 1, statesovsure = 0, curedateuserid = common.userid, curedateuser = common.username };
                    taccess.chkSure(db, common.tablename, pu5, common.id);
                    break;
                // Clears idate, iuser and curedateuser with DBNull.Value, sets addstates = 0, and
                // still stores the acting user id in iuserid and curedateuserid.
                case EnumFormSureType.删除:
                    var pu7 = new
                    {
                        state = 0,
                        statesovsure = 0,
                        idate = DBNull.Value,
                        iuserid = common.userid,
                        iuser = DBNull.Value,
                        addstates = 0,
                        curedateuserid = common.userid,
                        curedateuser = DBNull.Value
                    };
                    taccess.chkSure(db, common.tablename, pu7, common.id);
                    break;
                // Combines the 审批生效 columns with the 闭单 columns in one write: state = 2,
                // statesovsure = 1, bsdate from the clock, and add* from the caller.
                case EnumFormSureType.确认:
                    var pu10 = new
                    {
                        state = 2,
                        statesovsure = 1,
                        bsdate = System.DateTime.Now,
                        bsdateuser = common.username,
                        sdate = common.date,
                        sdateuserid = common.userid,
                        sdateuser = common.username,
                        comment = common.comment,
                        addstates = 1,
                        addtime = common.date,
                        adduserid = common.userid,
                        adduser = common.username,
                        addcomment = common.comment
                    };
                    taccess.chkSure(db, common.tablename, pu10, common.id);
                    break;
                // Performs two writes on the same row: first the 审批 columns with state = 1, then
                // the 审批生效 columns, leaving state = 2. The second write overwrites state and
                // statesovsure but adds the s-prefixed columns.
                case EnumFormSureType.审批并生效:
                    var pu11 = new
                    {
                        state = 1,
                        statesovsure = 1,
                        idate = common.date,
                        iuser = common.username,
                        iuserid = common.userid,
                        incomment = common.comment
                    };
                    taccess.chkSure(db, common.tablename, pu11, common.id);
                    var pu12 = new { state = 2, statesovsure = 1, sdate = common.date, sdateuserid = common.userid, sdateuser = common.username, scomment = common.comment };
                    taccess.chkSure(db, common.tablename, pu12, common.id);
                    break;
              
            }
        }

        /// <summary>
        /// Validates the date for approval actions, then packs the call's data with the current
        /// user's id and name. It also resolves the table once, so ChkSure needs no lookup.
        /// </summary>
        private FormSureCommon GetCommon(string id, DateTime date, string comment, EnumFormType formtype, EnumFormSureType formsuretype)
        {
            // Only 审批 and 审批生效 are date-checked; every other action accepts any date.
            if (formsuretype == EnumFormSureType.审批 || formsuretype== EnumFormSureType.审批生效)
            {
                bool bcontinue = false;
                // For example, 1989-12-31 throws, while 1990-01-01 passes.
                if (date.Year < 1990)
                {
                    throw new ResultException("日期不能小于1990年，不允许此操作！");
                }
                // Compares calendar dates only, so any time later today passes, while tomorrow at
                // 00:00 throws. The check uses server local time.
                if (date.Date > System.DateTime.Now.Date)
                {
                    throw new ResultException("日期不能大于今天，不允许此操作！");
                }
            }
            
            // The user comes from this.self, so the recorded user is the one bound to this
            // instance's parameters, not a value the caller passes.
            FormSureCommon common = new FormSureCommon(id, date, comment, formtype, formsuretype, this.self.UserId, this.self.UserName);
            common.tablename = GetTableName(common.formtype);
            return common;
        }

        /// <summary>
        /// Resolves the table through DAFormType.GetFormInfo. Two form types with the same table
        /// name send their status writes to the same table.
        /// </summary>
        private string GetTableName(EnumFormType formType)
        {
            DAFormType taccess = new DAFormType();
            return taccess.GetFormInfo(formType).tbname;
        }

        /// <summary>
        /// This static lock is shared by every instance in the process, so sync procedures from
        /// different requests run one at a time.
        /// </summary>
        private static Object ChksureExecuteobj = new Object();
        /// <summary>
        /// Only the sync stored procedures go through this method; status writes, stock and account
        /// calls run without the lock.
        /// </summary>
        private void ChksureExecute(DbFactory db, string sql, Object where)
        {
            // Holding the lock across the whole Execute call also serializes unrelated bill types,
            // so one slow procedure delays every other sync.
            lock (ChksureExecuteobj)
            {
                db.Execute(sql, where);
            }
        }
        #endregion
    }
}
