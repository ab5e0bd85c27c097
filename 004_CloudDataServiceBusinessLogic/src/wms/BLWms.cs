/*
 * Tracks WMS reference state for system documents and dispatches PDA upload events. updateWMS
 * reads a document's wms_states through DAWms and moves it between 0, 1 and 2 according to the
 * action, refusing illegal moves. UpdateF100State logs each PDA event to u_pda_sell, then routes
 * by bill type and filter type to the picking, return receipt or transfer receipt handler. Where
 * posting is possible, it reads the relevant system flag and records both the flag and the
 * handler's message in the log.
 */
using System;
using System.Data;
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.DataService.DataAccess;
using Cloud.DataService.DataAccess.wms;
using Cloud.DataService.BusinessLogic.PDA;

namespace Cloud.DataService.BusinessLogic.wms
{
    /// <summary>
    /// 系统单据的wms状态处理
    /// </summary>
    [ApiAttr("系统单据的wms状态处理")]
    public class BLWms:BaseBusiness
    {
        private CloudParamEntity paramEntity;
        /// <summary>
        /// The lock object is per instance, so the lock only serializes updateWMS calls made
        /// through the same BLWms object.
        /// </summary>
        private Object lockobj = new Object();
        /// <summary>
        /// 增加构造
        /// </summary>
        /// <param name="p"></param>
        public BLWms(CloudParamEntity p)
        {
            this.Params = p;
        }

        #region wms状态状态
        /// <summary>
        /// 更新wms状态{save,del,tag}
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="table"></param>
        /// <param name="action">save,del,tag</param>
        /// <returns></returns>
        public CloudDataEntity updateWMS(DbBase db, string id,string table ,string action,bool isUSellGet=false)
        {            
            // The read and the state change run inside one lock so a concurrent save on the same
            // instance cannot see the old state.
            DAWms d = new DAWms();
            CloudDataEntity result = new CloudDataEntity();
            lock (lockobj)
            {
                DbObject wms = d.getwms(db, table, id,isUSellGet);
                // A missing document returns failure before any action is examined.
                if ((object)wms == null)
                {
                    result.Success = false;
                    result.MessageInfo = "参照单据不存在";
                    return result;
                }
                int wms_states = wms.GetInt32("wms_states");
                // The save action succeeds only from state 0 and moves to 1, so a second save on
                // the same document is refused.
                if (action.Equals("save"))
                {
                    //保存
                    if (wms_states != 0)
                    {
                        result.Success = false;
                        result.MessageInfo = "单据已被参照";
                    }
                    else
                    {
                        d.updatewms(db, table, id, 1, 1,isUSellGet);
                        result.Success = true;
                        result.MessageInfo = "参照成功";
                    }
                }
                else if (action.Equals("del"))
                {
                    // The del action is refused only at state 2; from 0 or 1 it resets both values
                    // to 0.
                    if (wms_states == 2)
                    {
                        result.Success = false;
                        result.MessageInfo = "单据已参照完成，不可删除";
                    }
                    else
                    {
                        d.updatewms(db, table, id, 0, 0,isUSellGet);
                        result.Success = true;
                        result.MessageInfo = "参照解除";
                    }
                }
                else
                {
                    // Any action other than save or del is handled as completion; it is refused at
                    // 2 and otherwise writes state 2.
                    if (wms_states == 2)
                    {
                        result.Success = false;
                        result.MessageInfo = "参照单据已结案，不可上传";
                    }
                    else
                    {
                        d.updatewms(db, table, id, 2, 1,isUSellGet);
                        result.Success = true;
                        result.MessageInfo = "参照结案";
                    }
                }
            }
            return result;
        }
        #endregion

        
        #region PDA处理
        /// <summary>
        /// Returns Success true unless an exception escapes a handler; handler failures show up
        /// only in MessageInfo.
        /// </summary>
        public CloudDataEntity UpdateF100State(DbFactory db, string pda_id,string f100_id, string filter_type, string filter_billtype,string pda_userid)
        {
            CloudDataEntity result = new CloudDataEntity();
            result.Success = true;
            result.MessageInfo = "";

            // The event is logged before any work, and the returned log id is used below to attach
            // the posting flags as the row's remark.
            string pdaLog_id = AddLog(db, pda_id, f100_id, filter_type, filter_billtype, pda_userid,"");
           
            try
            {
                // The operator name comes from plat_user and is passed to each handler.
                DbObject plat_user = db.QueryItem("select username from plat_user where userid = @userid", new { userid = pda_userid });
                #region 发货捡货
                // Bill type and filter type are matched as exact strings; unmatched combinations
                // do nothing beyond the initial log and return success with an empty message.
                if (filter_billtype == "发货捡货")
                {
                    if (filter_type == "参照")
                    {
                        BLWmsSellPick b = new BLWmsSellPick(db, f100_id, pda_id, pda_userid, plat_user.GetString("username"));
                        CloudDataEntity di_result = b.SellPickRef();
                    }
                    if (filter_type == "删除")
                    {
                        BLWmsSellPick b = new BLWmsSellPick(db, f100_id, pda_id, pda_userid, plat_user.GetString("username"));
                        CloudDataEntity di_result = b.DelSellPick();
                    }
                    if (filter_type == "上传完成")
                    {
                        bool p1005041 = Self.SystemParams.GetBoolean("P1005041");//b2b捡货确认是否登帐
                        bool p1005042 = Self.SystemParams.GetBoolean("P1005042");//捡货确认是否登帐

                        // Both flags are written to the log row whichever kind of picking order
                        // the id turns out to be.
                        db.Update("u_pda_sell", new { remark = string.Format("P1005041：{0} P1005042：{1}", p1005041, p1005042) }, new { id = pdaLog_id });

                        //同步到wms
                        BLWmsSellPick b = new BLWmsSellPick(db, f100_id, pda_id, pda_userid, plat_user.GetString("username"));
                        CloudDataEntity di_result = b.SyncSellPick(p1005041, p1005042);

                        //记录操作日志
                        AddLog(db, pda_id, f100_id, "自动登帐", filter_billtype, pda_userid, di_result.MessageInfo);

                        // A second log row is written first with the handler's message as its
                        // comment; for picking, that message is returned even when posting failed.
                        result.MessageInfo = di_result.MessageInfo; 
                          
                    }
                }
                #endregion

                #region 退货收货
                if (filter_billtype == "退货收货")
                {
                    if (filter_type == "上传完成")
                    {
                        bool p1005043 = Self.SystemParams.GetBoolean("P1005043");//退货单收货是否登帐

                        db.Update("u_pda_sell", new { remark = string.Format("P1005043：{0}", p1005043) }, new { id = pdaLog_id });

                        //同步到wms
                        BLWmsOutindent b = new BLWmsOutindent(db, f100_id, pda_id, pda_userid, plat_user.GetString("username"));
                        CloudDataEntity di_result = b.SyncOutindent(p1005043);
                         //记录操作日志
                        AddLog(db, pda_id, f100_id, "自动登帐", filter_billtype, pda_userid, di_result.MessageInfo);

                        // A failed return receipt, including one where the form check failed, is
                        // reported with a generic message instead of the handler's.
                        if (!di_result.Success)
                        {
                            result.MessageInfo = "未收货确认，在后台处理！";
                        }else
                            result.MessageInfo = di_result.MessageInfo;
                    }
                }
                #endregion

                #region 调拨收货
                if (filter_billtype == "同区调拨收货")
                {
                    if (filter_type == "上传完成")
                    {
                        bool p1005044 = Self.SystemParams.GetBoolean("P1005044");//同区调拨单收货是否登帐

                        db.Update("u_pda_sell", new { remark = string.Format("P1005044：{0}", p1005044) }, new { id = pdaLog_id });

                        //同步到wms
                        BLWmsMoveGet b = new BLWmsMoveGet(db, f100_id, pda_id, pda_userid, plat_user.GetString("username"));
                        CloudDataEntity di_result = b.SyncMoveGet(p1005044);
                        //记录操作日志
                        AddLog(db, pda_id, f100_id, "自动登帐", filter_billtype, pda_userid, di_result.MessageInfo);
                        // As with returns, failure is reported with the generic message.
                        if (!di_result.Success)
                        {
                            result.MessageInfo = "未收货确认，在后台处理！";
                        }
                        else
                            result.MessageInfo = di_result.MessageInfo;
                    }
                }
                #endregion
            }
            catch(Exception ex)
            {
                // Work already written before the exception, such as the log row or status
                // updates, is not undone here.
                result.Success = false;
                result.MessageInfo = ex.Message;
            }
            return result;
        }

        private string AddLog(DbFactory db, string pda_id, string f100_id, string filter_type, string filter_billtype, string pda_userid,string comment)
        {
            // One u_pda_sell row per event; optid and optname both hold the user id, and parentid
            // links the row to the scanned document.
            var pda = new
            { 
                id = Self.NewId,
                parentid = f100_id,
                pda_id = pda_id,
                filter_billtype = filter_billtype,
                filter_type = filter_type,
                optid = pda_userid,
                optname = pda_userid,
                optdate = self.GetDate,
                comment = comment,
                type = 0,
            };
            db.Insert("u_pda_sell", pda);
            // The id of the new row is returned so callers can update it later, as UpdateF100State
            // does with the remark.
            return pda.id;
        }
        #endregion

    }
}
