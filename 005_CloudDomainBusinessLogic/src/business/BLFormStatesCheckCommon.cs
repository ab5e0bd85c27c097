/*
 * Guards state changes on stock-related forms. A change is rejected when the data-access layer
 * reports a conflicting stocktake, and merged-delivery receipts are also checked against a
 * merged-receipt flag. CheckForm is the single entry point: it reads the form's type and its
 * "states" value, picks the matching private guard, and passes the form's "id" and, for approval
 * and confirmation, its "date". Each stocktake guard builds a fresh DAFormStatesCheckCommon, calls
 * the query of the same name on it, and throws ResultException when that query returns true. A
 * rejection therefore shows up only as an exception, never in the return value. No state is shared
 * between calls apart from the Params set in the constructor.
 */
using System;
using Cloud.Domain.DataAccess.business;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Domain.BusinessLogic.business
{
    /// <summary>
    /// Declares no fields of its own. Each check creates its own DAFormStatesCheckCommon rather
    /// than keeping one, so nothing carries over from one CheckForm call to the next except the
    /// inherited Params.
    /// </summary>
    public class BLFormStatesCheckCommon : BaseBusiness
    {
        /// <summary>
        /// Stores the caller's parameter entity in the inherited Params property. No method shown
        /// in this class reads it again.
        /// </summary>
        public BLFormStatesCheckCommon(CloudParamEntity param)
        {
            Params = param;
        }

        /// <summary>
        /// Returns 0 on every path that does not throw, so callers learn of a rejected operation
        /// only from a ResultException raised by a guard. The type blocks are separate if
        /// statements, each testing a different enum member; Retail and ScoreChange share one
        /// block. Inside each block, the states value 1 (approval), 2 (confirmation) or 4 (reverse
        /// confirmation) selects one guard, and -1 is also handled for SellJHGet. Any other states
        /// value, such as 0 or 3, passes with no query at all.
        /// </summary>
        public int CheckForm(DbBase db, EnumFormType type, DbObject obj)
        {
            // Never reassigned, so the method's result is 0 whenever it returns normally.
            var result = 0;
            //进仓单
            if (type == EnumFormType.Indepot)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Example: an inbound-depot form with states 1 and date D calls
                    // CheckIndepotChkByPD(db, id, D). If the data layer reports a conflict for
                    // that id and D, the guard throws and nothing below runs; otherwise control
                    // falls through the remaining blocks without a match and returns 0.
                    CheckIndepotChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckIndepotSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    // Reverse confirmation passes only the id; the form's "date" is not read for
                    // this state.
                    CheckIndepotRefSureByPD(db, obj.GetString("id"));
                }
            }
            //出仓单
            if (type == EnumFormType.Outdepot)
            {
                // Outbound forms follow the same 1/2/4 mapping as inbound ones, each state calling
                // its own Outdepot query.
                if (obj.GetInt32("states") == 1)
                {
                    //审批后的增加盘点日验证
                    CheckOutdepotChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckOutdepotSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckOutdepotRefSureByPD(db, obj.GetString("id"));
                }
            }

            //报价
            if (type == EnumFormType.Quota)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // The three quota guards have empty bodies, so a quota form passes every state
                    // change here without touching the database.
                    CheckQuotaChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckQuotaSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckQuotaRefSureByPD(db, obj.GetString("id"));
                }
            }

            //销售出库单
            if (type == EnumFormType.Sell)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Sales delivery forms use the full 1/2/4 mapping, each state with its own
                    // Sell query.
                    CheckSellChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckSellSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }
                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckSellRefSureByPD(db, obj.GetString("id"));
                }
            }

            //销售收货单
            if (type == EnumFormType.SellGet)
            {

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    // Plain sales receipts are checked only on confirmation (states 2). Approval
                    // and reverse confirmation of this type run no check and return 0.
                    CheckSellGetSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

            }

            //配送收货单
            if (type == EnumFormType.SellJHGet)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Merged-delivery receipts reuse the plain sales-receipt guards (the
                    // CheckSellGet... methods) for their stocktake checks at every state handled
                    // here.
                    CheckSellGetChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                // States -1 is handled only for this form type. The stocktake check runs before
                // the merged-receipt check, so when both would fail, the stocktake message is the
                // one the caller sees.
                if (obj.GetInt32("states") == -1)
                {
                    // Passes the form's date just as the confirmation branch does. Only if this
                    // passes does CheckSellJhGetUnSureByID run, and it rejects the change when the
                    // looked-up record's get_sure is greater than 0.
                    CheckSellGetSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                    //校验是否能继续操作 
                    CheckSellJhGetUnSureByID(db, obj.GetString("id"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    // Same order as the -1 branch: stocktake check first, then
                    // CheckSellJhGetSureByID, which rejects when a record is found but its
                    // get_sure is 0.
                    CheckSellGetSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                    //校验是否能继续操作 
                    CheckSellJhGetSureByID(db, obj.GetString("id"));

                }
                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    // Reverse confirmation of a merged-delivery receipt runs only the stocktake
                    // query; neither get_sure check is applied.
                    CheckSellGetRefSureByPD(db, obj.GetString("id"));
                }

            }

            //移仓计划单
            if (type == EnumFormType.MovePlan)
            {

                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Move-plan forms use the full 1/2/4 mapping with their own MovePlan queries.
                    CheckMovePlanChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                if (obj.GetInt32("states") == 2)
                {

                    //确认后的增加盘点日验证
                    CheckMovePlanSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckMovePlanRefSureByPD(db, obj.GetString("id"));
                }
            }

            //移仓出货
            if (type == EnumFormType.Move)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Move-out and move-in forms (this block and the next) are checked separately,
                    // each against its own query.
                    CheckMoveChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }


                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckMoveSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckMoveRefSureByPD(db, obj.GetString("id"));
                }
            }

            //移仓收货
            if (type == EnumFormType.MoveGet)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    CheckMoveGetChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckMoveGetSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckMoveGetRefSureByPD(db, obj.GetString("id"));
                }
            }

            //外仓销售出货单
            if (type == EnumFormType.MSell)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // External-warehouse sales and their receipts follow the same 1/2/4 mapping,
                    // with their own MSell and MSellGet queries.
                    CheckMSellChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckMSellSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckMSellRefSureByPD(db, obj.GetString("id"));
                }
            }

            //外仓销售收货单
            if (type == EnumFormType.MSellGet)
            {

                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    CheckMSellGetChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckMSellGetSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckMSellGetRefSureByPD(db, obj.GetString("id"));
                }
            }

            //要货申请
            if (type == EnumFormType.OutIndentset)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Request forms and request-based outbound forms (this block and the next)
                    // each have their own queries for all three states.
                    CheckOutIndentsetChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckOutIndentsetSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckOutIndentsetRefSureByPD(db, obj.GetString("id"));
                }
            }

            //要货出仓单
            if (type == EnumFormType.OutIndent)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    CheckOutIndentChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckOutIndentSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckOutIndentRefSureByPD(db, obj.GetString("id"));
                }
            }

            //零售
            if (type == EnumFormType.Retail || type == EnumFormType.ScoreChange)
            {
                //审批后的增加盘点日验证
                if (obj.GetInt32("states") == 1)
                {
                    // Score-change forms go through the retail guards too, so both types hit the
                    // same CheckRetail queries for states 1, 2 and 4.
                    CheckRetailChkByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //确认后的增加盘点日验证
                if (obj.GetInt32("states") == 2)
                {
                    CheckRetailSureByPD(db, obj.GetString("id"), obj.GetDateTime("date"));
                }

                //反确认的增加盘点日验证
                if (obj.GetInt32("states") == 4)
                {
                    CheckRetailRefSureByPD(db, obj.GetString("id"));
                }
            }

            // Reached only when no guard threw, so a 0 here means every applicable check passed.
            return result;
        }

        /// <summary>
        /// 校验销售方能否进行收货操作
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sell_id"></param>
        private void CheckSellJhGetUnSureByID(DbBase db, string sell_id)
        {
            var da = new DAFormStatesCheckCommon();
            // The form id is passed as the sell_id argument to getSelljhForSell_Code, and the
            // returned object's fields decide the outcome.
            var obj = da.getSelljhForSell_Code(db, sell_id);
            // Any positive get_sure rejects; 0 or a negative value lets the change through. Unlike
            // CheckSellJhGetSureByID, there is no test for an empty id first.
            if (obj.GetInt32("get_sure") > 0)
            {
                // The message tells the user to use the merged-receipt function to receive the
                // goods again.
                throw new ResultException("请使用合单收货功能进行重新收货！");
            }
        }

        /// <summary>
        /// The mirror of CheckSellJhGetUnSureByID. This one rejects an unconfirmed record, while
        /// the other rejects a confirmed one.
        /// </summary>
        private void CheckSellJhGetSureByID(DbBase db, string sell_id)
        {
            var da = new DAFormStatesCheckCommon();
            var obj = da.getSelljhForSell_Code(db, sell_id);
            // An empty or whitespace id is treated as no matching record, and the check passes.
            // Only a found record is inspected further.
            if (string.IsNullOrWhiteSpace(obj.GetString("id"))) { }
            else if (obj.GetInt32("get_sure") == 0)
            {
                // Example: a found record with get_sure 0 throws here, and get_sure 1 passes. For
                // the same record, CheckSellJhGetUnSureByID would pass on 0 and throw on 1. The
                // message tells the user to confirm the receipt through the merged-receipt
                // function.
                throw new ResultException("请使用合单收货功能进行收货确认！");
            }
        }

        #region 其他单据审批后校验

        //进仓单
        private void CheckIndepotChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Approval guard. The decision rests entirely on the data-access query for this id and
            // date; the method only turns a true result into ResultException. The message says a
            // stocktake form exists after this date and the operation is not allowed, and every
            // stocktake guard below throws that same text.
            if (da.CheckIndepotChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //出仓单
        private void CheckOutdepotChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Same pattern as the inbound guard, but it calls the outbound approval query.
            if (da.CheckOutdepotChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //报价
        private void CheckQuotaChkByPD(DbBase db, string id, DateTime date)
        {
        }
        //销售出库单
        private void CheckSellChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Reached from CheckForm for sales delivery forms at states 1.
            if (da.CheckSellChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //销售收货单
        private void CheckSellGetChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Reached from CheckForm only for merged-delivery receipts at states 1. Plain sales
            // receipts have no approval check.
            if (da.CheckSellGetChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓计划单
        private void CheckMovePlanChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Each remaining approval guard differs only in the data-access method it calls; all
            // receive the same id and date.
            if (da.CheckMovePlanChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓出货
        private void CheckMoveChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckMoveChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓收货
        private void CheckMoveGetChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Approval guard for move-in forms; it runs independently of the move-out guard above.
            if (da.CheckMoveGetChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //外仓销售出货单
        private void CheckMSellChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckMSellChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //外仓销售收货单
        private void CheckMSellGetChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckMSellGetChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //要货申请
        private void CheckOutIndentsetChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Approval guard for request forms; the query receives the form's own date.
            if (da.CheckOutIndentsetChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //要货出仓单
        private void CheckOutIndentChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckOutIndentChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //零售
        private void CheckRetailChkByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Shared by Retail and ScoreChange forms at states 1.
            if (da.CheckRetailChkByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }

        #endregion 

        #region 其他单据确认后校验

        //进仓单
        private void CheckIndepotSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guards mirror the approval guards but call the ...SureByPD queries,
            // which receive the same id and date.
            if (da.CheckIndepotSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //出仓单
        private void CheckOutdepotSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guard for outbound forms, reached at states 2.
            if (da.CheckOutdepotSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //报价
        private void CheckQuotaSureByPD(DbBase db, string id, DateTime date)
        {
        }
        //销售出库单
        private void CheckSellSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Reached for sales delivery forms at states 2.
            if (da.CheckSellSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //销售收货单
        private void CheckSellGetSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Shared by plain sales receipts at states 2 and merged-delivery receipts at states -1
            // and 2. A change to its query affects all three paths.
            if (da.CheckSellGetSureByPD(db, id, date))
            {
                throw new ResultException("此日期之后存在盘点单，不允许此操作！");
            }
        }

        /// <summary>
        /// Same pattern as CheckSellGetSureByPD, but it queries CheckSelljhGetSureByPD on the data
        /// layer with the id and date.
        /// </summary>
        private void CheckSellJhGetSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckSelljhGetSureByPD(db, id, date))
            {
                throw new ResultException("此日期之后存在盘点单，不允许此操作！");
            }
        }
        //移仓计划单
        private void CheckMovePlanSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guard for move-plan forms.
            if (da.CheckMovePlanSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓出货
        private void CheckMoveSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckMoveSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓收货
        private void CheckMoveGetSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guard for move-in forms, reached at states 2; same message as every
            // other stocktake guard.
            if (da.CheckMoveGetSureByPD(db, id, date))
            {
                throw new ResultException("此日期之后存在盘点单，不允许此操作！");
            }
        }
        //外仓销售出货单
        private void CheckMSellSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guards for external-warehouse sales and receipts (this and the next)
            // call separate queries.
            if (da.CheckMSellSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //外仓销售收货单
        private void CheckMSellGetSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            if (da.CheckMSellGetSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //要货申请
        private void CheckOutIndentsetSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guard for request forms.
            if (da.CheckOutIndentsetSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //要货出仓单
        private void CheckOutIndentSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Confirmation guard for request-based outbound forms.
            if (da.CheckOutIndentSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //零售
        private void CheckRetailSureByPD(DbBase db, string id, DateTime date)
        {
            var da = new DAFormStatesCheckCommon();
            // Shared by Retail and ScoreChange forms at states 2.
            if (da.CheckRetailSureByPD(db, id, date)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        #endregion 

        #region 其他单据反确认后校验

        //进仓单
        private void CheckIndepotRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guards take no date. Whether a stocktake conflicts is decided
            // by the data-access query from the id alone.
            if (da.CheckIndepotRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //出仓单
        private void CheckOutdepotRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for outbound forms, reached at states 4.
            if (da.CheckOutdepotRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //报价
        private void CheckQuotaRefSureByPD(DbBase db, string id)
        {
        }
        //销售出库单
        private void CheckSellRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reached for sales delivery forms at states 4.
            if (da.CheckSellRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //销售收货单
        private void CheckSellGetRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reached only for merged-delivery receipts at states 4. Plain sales receipts never
            // call it, because CheckForm handles only states 2 for them.
            if (da.CheckSellGetRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓计划单
        private void CheckMovePlanRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for move-plan forms.
            if (da.CheckMovePlanRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓出货
        private void CheckMoveRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for move-out forms.
            if (da.CheckMoveRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //移仓收货
        private void CheckMoveGetRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for move-in forms.
            if (da.CheckMoveGetRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //外仓销售出货单
        private void CheckMSellRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for external-warehouse sales forms.
            if (da.CheckMSellRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //外仓销售收货单
        private void CheckMSellGetRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for external-warehouse sales receipts.
            if (da.CheckMSellGetRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //要货申请
        private void CheckOutIndentsetRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for request forms.
            if (da.CheckOutIndentsetRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //要货出仓单
        private void CheckOutIndentRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Reverse-confirmation guard for request-based outbound forms.
            if (da.CheckOutIndentRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        //零售
        private void CheckRetailRefSureByPD(DbBase db, string id)
        {
            var da = new DAFormStatesCheckCommon();
            // Like the other reverse guards, this gets only the id. CheckForm reaches it at states
            // 4 for both Retail and ScoreChange forms.
            if (da.CheckRetailRefSureByPD(db, id)) throw new ResultException("此日期之后存在盘点单，不允许此操作！");
        }
        #endregion
    }
}
