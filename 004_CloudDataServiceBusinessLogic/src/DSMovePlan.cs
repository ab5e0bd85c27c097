/*
 * Takes a head-office transfer-out document through delete, review, post, the reversal of a review
 * or a post, and two closing operations. Each method loads the row through DAMovePlan and throws
 * ResultException when the chk_sure, sure, receiving or closing fields forbid the step. It then
 * calls the matching BLFormSureDomain operation on the caller's db and writes a LogHelper2 entry.
 * Later-count and lock-date checks look only at the sending depot setdepot_id, and where the lock
 * check appears, setting P1002046 switches it off. Reversing a post also requires that the
 * receiving side has not reviewed or posted, that the document is not closed and that no other
 * document refers to it.
 */
using System;
using System.Text;
using Cloud.DataService.DataAccess;
using Cloud.Domain.BusinessLogic;
using Cloud.Public;
using Cloud.Public.BusinessLogic;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.tools;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 总店调拨出库单.
    /// </summary>
    public class DSMovePlan : BaseBusiness
    {
        public DSMovePlan(CloudParamEntity p)
        {
            this.Params = p;
        }
        /// <summary>
        /// 删除方法。
        /// - 获取方法
        /// - 验证合法性
        /// - 执行方法
        /// </summary>
        public void Del(Cloud.Public.DbFactory db, string id)
        {
            DAMovePlan bMovePlan = new DAMovePlan();
            // Deletion is allowed only while the document is neither reviewed nor posted. The log
            // is stamped with the current time.
            DbObject item = bMovePlan.getItem(db, id);
            //不存在
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            //已审核
            if (item.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            bMovePlan.delItem(db, id);
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.删除, id, item.GetString("code"), DateTime.Now, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 调拨计划单出库审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date">日期</param>
        /// <param name="comment">备注</param>
        public void ChkSure(Cloud.Public.DbFactory db, string id, DateTime date, string comment = "")
        {
            //检查
            DAMovePlan bMovePlan = new DAMovePlan();
            // Review needs an unreviewed, unposted document with at least one detail row. No date
            // is compared against the document itself.
            DbObject item = bMovePlan.getItem(db, id);
            //单据不存在
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            //已审核
            if (item.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            //检查是否存在明细
            if (bMovePlan.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            // Under P1022001, selltype and getselltype must both be non-blank; a whitespace-only
            // value counts as missing.
            if (this.self.SystemParams.GetBoolean("P1022001"))
            {
                if (string.IsNullOrWhiteSpace(item.GetString("selltype")))
                {
                    this.self.ShowRaiseMessage("【参数控制】无单据类型与调入类型不允许审核！");
                }
                if (string.IsNullOrWhiteSpace(item.GetString("getselltype")))
                {
                    this.self.ShowRaiseMessage("【参数控制】无单据类型与调入类型不允许审核！");
                }
            }
            // Later counts and lock dates are checked only for the sending depot. The receiving
            // depot is looked at only for the cross-region setting below.
            DSFormPublic fpub = new DSFormPublic();
            //审核日期之后有盘点单审核(z-发货地检查,不用收货地检查)
            if (fpub.CheckInventory(db, item.GetString("setdepot_id"), date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            // When P1002046 is on, the lock date is not checked. Otherwise a lock date after the
            // review day rejects, and an equal one passes.
            if (!this.self.SystemParams.GetBoolean("P1002046"))
            {
                //仓店日结
                if (fpub.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date)
                {
                    throw new ResultException("发货地已锁帐，不允许此操作！");
                }
            }

            //跨区调拨
            if (this.self.MenuId == 1022002)
            {
                // Menu 1022002 is the cross-region transfer path. P1304 in either the sending or
                // the receiving depot's own settings raises a message.
                DbObject setparams = SystemParamsHelper.GetRdsDepotParams(db, item.GetString("setdepot_id"));
                DbObject getparams = SystemParamsHelper.GetRdsDepotParams(db, item.GetString("depot_id"));
                if (setparams.GetBoolean("P1304"))
                {
                    this.self.ShowRaiseMessage("[店铺参数] 控制发货地不允许做跨区调拨业务！");
                }
                if (getparams.GetBoolean("P1304"))
                {
                    this.self.ShowRaiseMessage("[店铺参数] 控制收货地不允许做跨区调拨业务！");
                }
            }
            // Runs after every check, so a rejected review deletes no rows.
            bMovePlan.DeleteMovePlanSubByNumsInZero(db, id);
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // ChkSureMovePlan handles all four state changes; the EnumFormSureType value selects
            // review here.
            bDomain.ChkSureMovePlan(EnumFormSureType.审核, id, date, comment);

            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.审核, id, item.GetString("code"), date, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 调拨计划单出库确认更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date">确认日期</param>
        /// <param name="comment">备注</param>
        public void Sure(Cloud.Public.DbFactory db, string id, DateTime date, string comment = "")
        {
            //检查
            DAMovePlan bMovePlan = new DAMovePlan();
            // Posting needs a reviewed, unposted document with details. The posting day must be on
            // or after chk_date by day only, with no tie to a count date as in the inventory post.
            DbObject item = bMovePlan.getItem(db, id);
            //单据不存在
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            //未审核
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            //已登帐
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            //检查是否存在明细
            if (bMovePlan.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            //登帐日期不能小于审核日期
            if (item.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
            DSFormPublic fpub = new DSFormPublic();
            //登帐日期之后有盘点单审核
            if (fpub.CheckInventory(db, item.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (!this.self.SystemParams.GetBoolean("P1002046"))
            {
                //仓店日结
                if (fpub.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date)
                {
                    throw new ResultException("发货地已锁帐，不允许此操作！");
                }
            }
            // Receives the caller's date and comment, with the type set to posting.
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            bDomain.ChkSureMovePlan(EnumFormSureType.登帐, id, date, comment);
            LogHelper2.Add(this.self.UserName,this.self.MenuId, EnumLogType2.登帐, id, item.GetString("code"), date, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 调拨计划单出库反审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UnChksure(Cloud.Public.DbFactory db, string id)
        {
            //检查
            DAMovePlan bMovePlan = new DAMovePlan();
            DbObject item = bMovePlan.getItem(db, id);
            //单据不存在
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            //未审核
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            //已登帐
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // The stored chk_date is the reference for the later-count check, the reversal and the
            // log. There is no lock-date check when reversing a review.
            DateTime db_chk_date = item.GetDateTime("chk_date");
            DSFormPublic fpub = new DSFormPublic();
            //审核日期之后有盘点单审核
            if (fpub.CheckInventory(db, item.GetString("setdepot_id"), db_chk_date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // The original review comment chk_comment is passed back to the reversal.
            bDomain.ChkSureMovePlan(EnumFormSureType.取消审核, id, db_chk_date, item.GetString("chk_comment"));
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.取消审核, id, item.GetString("code"), db_chk_date, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 调拨计划单出库反确认
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(Cloud.Public.DbFactory db, string id)
        {
            //检查
            DAMovePlan bMovePlan = new DAMovePlan();
            DbObject item = bMovePlan.getItem(db, id);
            //单据不存在
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            //未审核
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            //未登帐
            if (item.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }

            // Once the receiving side has reviewed or posted (getchk_sure, get_sure), or the
            // document is closed, the sending post can no longer be reversed.
            if (item.GetInt32("getchk_sure") > 0)
            {
                throw new ResultException("收货已审核，不允许此操作！");
            }
            if (item.GetInt32("get_sure") > 0)
            {
                throw new ResultException("收货已登帐，不允许此操作！");
            }
            if (item.GetBoolean("ov_sure"))
            {
                throw new ResultException("单据已结案，不允许此操作！");
            }

            //被配货单，要货单等引用不允许操作。
            if (bMovePlan.checkMoveAndMsell(db, id))
            {
                // A true result from checkMoveAndMsell, meaning another document refers to this
                // one, rejects the reversal.
                throw new ResultException("单据已被参照，不允许此操作！");
            }
            DSFormPublic fpub = new DSFormPublic();
            // sure_date drives the later-count check, the lock check, the reversal and the log.
            DateTime dbsuredate = item.GetDateTime("sure_date");

            //登帐日期之后有盘点单审核
            if (fpub.CheckInventory(db, item.GetString("setdepot_id"), dbsuredate))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }


            if (!this.self.SystemParams.GetBoolean("P1002046"))
            {
                //仓店日结
                if (fpub.GetdepotLockDate(db, item.GetString("setdepot_id")) > dbsuredate.Date)
                {
                    throw new ResultException("发货地已锁帐，不允许此操作！");
                }
            }

            // When P1050001 is on, an external order-cancel call with moveormsell -1 is made
            // before the local reversal. A failed response throws with its message, so the stock
            // reversal does not run.
            if (this.self.SystemParams.GetBoolean("P1050001"))//对接快麦
            {
                PostHelper post = new PostHelper();
                post.AddItem("id", id);
                post.AddItem("orderType", EnumQmOrderType.B2B采购入库取消.ToString());
                post.AddItem("moveormsell", "-1");
                CloudDataEntity clondataEntity = post.Invoke(this.self, "bbjdwms.order.cancel", false);
                if (!clondataEntity.Success)
                {
                    throw new ResultException("WMS单据取消失败:" + clondataEntity.MessageInfo);
                }
            }
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // The stored sure_comment is passed back to the reversal.
            bDomain.ChkSureMovePlan(EnumFormSureType.取消登帐, id, dbsuredate, item.GetString("sure_comment"));
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.取消登帐, id, item.GetString("code"), dbsuredate, JsonHelper.ModelToJson(item), "");

        }

        /// <summary>
        ///  调拨计划单出库结案
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void OvSureMove(Cloud.Public.DbFactory db, string id)
        {
            //检查
            DAMovePlan bMovePlan = new DAMovePlan();
            // A missing document returns silently here instead of throwing. A posted document that
            // is not yet closed is closed using self.GetDate.
            DbObject item = bMovePlan.getItem(db, id);
            //单据不存在
            if (item.IsEmpty())
            {
                return;
            }

            //未登帐
            if (item.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }

            if (item.GetBoolean("ov_sure"))
            {
                throw new ResultException("单据已结案，不允许此操作！");
            }
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // The same self.GetDate value is used for both the close and the log entry.
            bDomain.OvSureMoveplan(id, this.self.GetDate);
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.结案, id, item.GetString("code"), this.self.GetDate, JsonHelper.ModelToJson(item), "");
        }
        /// <summary>
        ///  调拨计划单出库收货结案
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void OvSureMsell(Cloud.Public.DbFactory db, string id)
        {
            //检查
            DAMovePlan bMovePlan = new DAMovePlan();
            // Same checks as OvSureMove; only the domain call differs, OvSureMsellplan instead of
            // OvSureMoveplan.
            DbObject item = bMovePlan.getItem(db, id);
            //单据不存在
            if (item.IsEmpty())
            {
                return;
            }

            //未登帐
            if (item.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }

            if (item.GetBoolean("ov_sure"))
            {
                throw new ResultException("单据已结案，不允许此操作！");
            }
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            bDomain.OvSureMsellplan(id, this.self.GetDate);
            // Logged as a close under self.GetDate, with the row as it was loaded before closing.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.结案, id, item.GetString("code"), this.self.GetDate, JsonHelper.ModelToJson(item), "");
        }
    }

}
