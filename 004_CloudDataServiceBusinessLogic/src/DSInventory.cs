/*
 * Takes an inventory count document through its life cycle: review, post, delete, and the reversal
 * of a review or a post. Each public method loads the document row through DAInventory and throws
 * ResultException when the chk_sure, sure or date fields do not allow the step. Only after those
 * checks does it hand the stock work to BLFormSureDomain on the caller's db, and it ends with a
 * LogHelper2 entry. Review must come before posting, and a post must be reversed before its review
 * can be reversed, because each method reads the flags the previous step left. Posting and
 * unposting also start background tasks that recalculate per-style quantities on separate
 * connections and publish queue notifications.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.DataService.DataAccess;
using Cloud.Domain.BusinessLogic;
using Cloud.Public;
using Cloud.Public.BusinessLogic;
using Cloud.Public.BusinessLogic.RabbitMQ;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using System.Threading.Tasks;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 盘点单。
    /// </summary>
    public class DSInventory : BaseBusiness
    {
        public DSInventory(CloudParamEntity p)
        {
            // Stores the request parameters on self; every BLFormSureDomain created below is built
            // from self.Params, and the queue messages are copied from it.
            this.self.Params = p;
        }
        /// <summary>
        ///  盘点单审核
        /// </summary>
        /// <param name="db">事务处理对像</param>
        /// <param name="id">盘点单id</param>
        /// <param name="comment">审核备注</param>
        public void Chksure(Cloud.Public.DbFactory db, string id, DateTime date, string comment = null)
        {
            //验证
            DAInventory dbInventory = new DAInventory();
            // The row is read through the caller's db, so the checks below see the same state that
            // the stock update will later change.
            DbObject item = dbInventory.getItem(db, id);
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
            //已登帐
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // Only the day parts are compared, so any time of day on set_date passes. For example,
            // a count set at 09:00 and reviewed at 17:30 on the same day is accepted.
            if (item.GetDateTime("set_date").Date != date.Date)//实盘日期
            {
                throw new ResultException("盘点日期与审核日期不一致！");
            }
            // Together with the previous check, this rejects a set_date later than the current day
            // on the server clock.
            if (item.GetDateTime("set_date").Date > DateTime.Now.Date)
            {
                throw new ResultException("盘点日期不能大于今天！");
            }
            // Count types 0 and 1 must already have differences generated (cyref) and must pass
            // the same-day check for the depot. Other d_type values skip both rules.
            if (item.GetInt32("d_type") == 1 || item.GetInt32("d_type") == 0)
            {
                if (!item.GetBoolean("cyref"))
                {
                    throw new ResultException("没有生成盘点差异，不允许此操作！");
                }
                if (dbInventory.checkTodayInventory(db, item.GetString("depot_id"), date))
                {
                    throw new ResultException("当天存在盘点单，不允许此操作！");
                }
            }
            if (item.GetInt32("d_type") == 5)
            {
                // For d_type 5, a true result from getStyleNumszero means the rule is broken and
                // the review stops.
                if (dbInventory.getStyleNumszero(db, id))
                {
                    throw new ResultException("库存调整单中的款式合计数量必须等于零！");
                }
            }

            DSFormPublic formPublic=new DSFormPublic();
            //审核日期之后有盘点单审核
            if (dbInventory.checkInventory(db, id, item.GetString("depot_id"), date))
            {
                throw new ResultException("审核日期之后有盘点单审核，不允许此操作！");
            }
            //仓店日结
            if (formPublic.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date)
            {
                throw new ResultException("仓店已锁帐，不允许此操作！");
            }
            //检查是否存在明细
            if (dbInventory.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            if (item.GetInt32("d_type") == 1 || item.GetInt32("d_type") == 0)
            {
                // For count types 0 and 1, detail quantities are also screened for negatives under
                // the system and depot settings in checkkStockrk.
                checkkStockrk(db,id,item.GetString("depot_id"));
            }
            //装箱数量核对
            int qy=dbInventory.getInventoryTmboxNums(db, id);
            if (qy != 0)
            {
                if (!(item.GetInt32("znums") == qy))
                {
                    this.self.ShowRaiseMessage("装箱数量与盘点数量不一致，请重新生成差异！");
                }
            }
            // Runs only after every check has passed, directly before the stock processing for the
            // review.
            dbInventory.DeleteInventorySubByNumsInZero(db,id);
            //盘点的库存处理
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // The domain object works on the same db as the checks and deletions above, and it
            // receives the caller's review date and comment.
            bDomain.ChkSureInventory(EnumFormSureType.审核, id, date, comment);
            // The log stores the row as it was loaded before the review, serialized to JSON, under
            // the review date that was passed in.
            LogHelper2.Add(this.self.UserName,this.self.MenuId, EnumLogType2.审核, id, item.GetString("code"), date, JsonHelper.ModelToJson(item), "");
        
        }

        /// <summary>
        /// 盘点确认操作。
        /// </summary>
        /// <param name="db">事务处理对象</param>
        /// <param name="id">盘点单id</param>
        public void Sure(Cloud.Public.DbFactory db, string id,DateTime date,string comment)
        {
            //验证
            DAInventory dbInventory = new DAInventory();
            // Posting needs a reviewed document that is not yet posted. The date checks below tie
            // the posting day to both the review day and the count day.
            DbObject item = dbInventory.getItem(db, id);  //盘点单
            if (item.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (item.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            //已登帐
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            //登帐日期不能小于审核日期
            if (item.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
            //实盘日期与登帐日期
            if (item.GetDateTime("set_date").Date != date.Date)
            {
                throw new ResultException("盘点日期与登帐日期不一致！");
            }
            DSFormPublic formPublic = new DSFormPublic();
            //登帐日期之后有盘点单审核
            if (dbInventory.checkInventory(db, id, item.GetString("depot_id"), date))
            {
                throw new ResultException("登帐日期之后有盘点单审核，不允许此操作！");
            }
            //仓店日结
            if (formPublic.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date)
            {
                throw new ResultException("仓店已锁帐，不允许此操作！");
            }
            if (item.GetInt32("d_type") == 1 || item.GetInt32("d_type") == 0)
            {
                if (dbInventory.checkTodayInventory(db, item.GetString("depot_id"), date))
                {
                    throw new ResultException("当天存在盘点单，不允许此操作！");
                }
            }
            if (item.GetInt32("d_type") == 0 || item.GetInt32("d_type") == 1)
            {
                if (!item.GetBoolean("cyref"))
                {
                    throw new ResultException("没有生成盘点差异，不允许此操作！");
                }
            }
            // When this setting is on, a true result from getFHZY for the depot and document
            // blocks posting until the occupying allocation documents are deleted.
            if (SystemParamsHelper.GetParams().GetBoolean("P1005012"))
            {
                bool b1 = dbInventory.getFHZY(db, item.GetString("depot_id"), id);
                if (b1) {
                    throw new ResultException("存在未登账的配货单在占用分货款。请先删除配货单。");

                }
            }
            
            #region 检查配码和相应的执行文件
            // Repeats the review-time quantity screening against the current detail rows, again
            // only for count types 0 and 1.
            if (item.GetInt32("d_type") == 1 || item.GetInt32("d_type") == 0)
            {
                checkkStockrk(db, id, item.GetString("depot_id"));
            }
            #endregion

            // insertIntoCy runs for every d_type before the branch, so both posting paths run
            // after it.
            dbInventory.insertIntoCy(db,id);     // 追加盘点差异到盘点单
            // Count types 0 and 1 post through ChkSureInventory and then recalculate the whole
            // depot with RecalcDepotpStock. Every other d_type, such as 5, posts through
            // ChkSureInventorytz without that recalculation.
            if (item.GetInt32("d_type") == 1 || item.GetInt32("d_type") == 0)
            {
                //盘点的库存处理
                BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
                bDomain.ChkSureInventory(EnumFormSureType.登帐, id, date, comment);
                bDomain.RecalcDepotpStock(db, item.GetString("depot_id"));
            }
            else
            {
                BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
                bDomain.ChkSureInventorytz(EnumFormSureType.登帐, id, date, comment);
            }

            if (this.self.SystemParams.GetBoolean("P1005012"))
            {
                // Styles with differences are read on the caller's db before the task starts, so
                // the task only needs the depot id and the style ids.
                DbArray cy_styles = dbInventory.getCyStyle(db, item.GetString("depot_id"), id);
                // The task is not awaited. Each style opens its own DbAny connection, so this work
                // is outside the caller's db, and any exception ends the loop without reaching the
                // caller.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        foreach (DbObject cy_style in cy_styles)
                        {
                            using (DbAny dbnew = new DbAny("DbBase"))
                            {
                                //配货模式
                                if (this.self.SystemParams.GetBoolean("P1005111"))
                                {
                                    dbnew.Execute("exec proc_calc_stock_kfnum_style_jhf @depot_id,@style_id", new { depot_id = item.GetString("depot_id"), style_id = cy_style.GetString("style_id") });
                                }
                                else {
                                    dbnew.Execute("exec proc_calc_stock_kfnum_style_hr @depot_id,@style_id", new { depot_id = item.GetString("depot_id"), style_id = cy_style.GetString("style_id") });
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                });
            }
            //发送rabbitmq消息
            SendRabbitMQ(id,"u_inventory");

            // Logged as a post under the posting date, with the row as it was loaded before
            // posting.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.登帐, id, item.GetString("code"), date, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 取消审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UnChksure(Cloud.Public.DbFactory db, string id)
        {
            //验证
            DAInventory dbInventory = new DAInventory();
            // Reversing a review needs a reviewed, unposted document. Unlike review, it has no
            // date or lock checks.
            DbObject item = dbInventory.getItem(db, id);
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
            if (item.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // The stored chk_date, not the current date, is the reference for both the reversal
            // and the log.
            DateTime time = item.GetDateTime("chk_date");
            DSFormPublic formPublic = new DSFormPublic();

            //审核的库存处理
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // The reversal is passed an empty comment.
            bDomain.ChkSureInventory(EnumFormSureType.取消审核, id, time, "");
            if (item.GetInt32("d_type") == 0 || item.GetInt32("d_type") == 1)
            {
                // For count types 0 and 1, the negative flag is reset to 0 after the reversal.
                dbInventory.editItem(db, new { negative = 0 }, id);
            }
            LogHelper2.Add(this.self.UserName,this.self.MenuId, EnumLogType2.取消审核, id, item.GetString("code"), time, JsonHelper.ModelToJson(item), "");
        }

        /// <summary>
        /// 取消确认
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(Cloud.Public.DbFactory db, string id)
        {
            //验证
            DAInventory dbInventory = new DAInventory();
            DbObject item = dbInventory.getItem(db, id);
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

            //登帐日期
            DateTime time = item.GetDateTime("sure_date");
            //服务
            DSFormPublic formPublic = new DSFormPublic();
            //登帐日期之后有盘点单审核
            if (dbInventory.checkInventory(db, id, item.GetString("depot_id"), time))
            {
                throw new ResultException("登帐日期之后有盘点单审核，不允许此操作！");
            }
            //仓店日结
            if (formPublic.GetdepotLockDate(db, item.GetString("depot_id")) > time.Date)
            {
                throw new ResultException("仓店已锁帐，不允许此操作！");
            }
            //清除处理
            db.Execute("delete from [u_inventorycy] where code = @id", new { id = id });
            //修改单据信息
            dbInventory.editItem(db, new { negative = 0 }, id);
            //库存处理
            BLFormSureDomain bDomain = new BLFormSureDomain(this.self.Params, db);
            // Runs after the document's u_inventorycy rows are deleted and negative is reset, all
            // on the caller's db.
            bDomain.ChkSureInventory(EnumFormSureType.取消登帐, id, time, "");

            // Unlike posting, unposting recalculates the depot for every d_type.
            bDomain.RecalcDepotpStock(db, item.GetString("depot_id"));

            if (this.self.SystemParams.GetBoolean("P1005012"))
            {
                // Same background per-style recalculation as posting, started after the reversal
                // and not awaited.
                DbArray cy_styles = dbInventory.getCyStyle(db, item.GetString("depot_id"), id);
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        foreach (DbObject cy_style in cy_styles)
                        {
                            using (DbAny dbnew = new DbAny("DbBase"))
                            {
                                //配货模式
                                if (this.self.SystemParams.GetBoolean("P1005111"))
                                {
                                    dbnew.Execute("exec proc_calc_stock_kfnum_style_jhf @depot_id,@style_id", new { depot_id = item.GetString("depot_id"), style_id = cy_style.GetString("style_id") });
                                }
                                else {
                                    dbnew.Execute("exec proc_calc_stock_kfnum_style_hr @depot_id,@style_id", new { depot_id = item.GetString("depot_id"), style_id = cy_style.GetString("style_id") });
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                });
            }
            //发送rabbitmq消息
            SendRabbitMQ(id, "u_inventory");
            LogHelper2.Add(this.self.UserName,this.self.MenuId, EnumLogType2.取消登帐, id, item.GetString("code"), time, JsonHelper.ModelToJson(item), "");
        }
        /// <summary>
        /// Does nothing unless P1001100 is on. All the work runs in an unawaited task with its own
        /// DbBase connection. typename selects the lookup; only u_inventory is handled, and any
        /// other value leaves depot_id and the clothing list empty.
        /// </summary>
        private void SendRabbitMQ(string id, string typename)
        {
            try
            {
                if (!SystemParamsHelper.GetParams().GetBoolean("P1001100")) return;
                Task.Factory.StartNew(() =>
                {
                    string depot_id = string.Empty;
                    DbArray arrClothId = new DbArray();
                    using (DbBase db = this.self.GetDbBase())
                    {
                        switch (typename)
                        {
                            case "u_inventory":
                                depot_id = db.QueryItem(@"SELECT depot_id FROM u_inventory WHERE id=@id", new { id = id }).GetString("depot_id");
                                // Collects each clothing id in the document's detail only once,
                                // and only when a difference row with a nonzero quantity exists
                                // for it.
                                arrClothId = db.Query(@"SELECT DISTINCT a.clothing_id as id FROM u_inventorysub a WHERE a.code=@id and exists(select 1 from u_inventorycy aa where aa.code=a.code and aa.clothing_id=a.clothing_id and nums!=0)", new { id = id });
                                break;
                        }
                    }
                    // The lock-status message goes out only when at least one clothing id was
                    // found. The two messages after it are sent either way.
                    if (arrClothId.Count > 0)
                    {
                        // self.Params is changed in place, and each message gets its own copy
                        // through a JSON round trip, carrying the keys set up to that point.
                        this.self.Params.Set("depot_id", depot_id, CloudDataType.String);
                        ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<Public.CloudParamEntity>(JsonHelper.ModelToJson(this.self.Params)), EnumProducterType.收货单出库仓库单据锁定状态, "", arrClothId, "id");
                    }

                    // These keys are set after the first message, so only the last two messages
                    // carry them.
                    this.self.Params.Set("jindie_billid", id, CloudDataType.String);
                    this.self.Params.Set("typename", typename, CloudDataType.String);
                    ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<Public.CloudParamEntity>(JsonHelper.ModelToJson(this.self.Params)), EnumProducterType.进店仓库结束, id, null, "id");
                    ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<Public.CloudParamEntity>(JsonHelper.ModelToJson(this.self.Params)), EnumProducterType.更新缓存仓库前十, "", arrClothId, "id");
                });
            }
            catch
            {

            }
        }
        /// <summary>
        /// 检查配码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool checkkStockrk(Cloud.Public.DbFactory db,string id,string depot_id)
        {
            //参数控制
            if (this.self.SystemParams.GetBoolean("P1002114"))
            {
                // Under system setting P1002114, any detail row below zero, with null counted as
                // 0, raises the message.
                string strSql = @"select id from u_inventorysub where code = @id and isnull(nums,0) < 0";
                if (db.ExistsSql(strSql, new { id = id }))// 检查
                {
                    this.self.ShowRaiseMessage("系统控制，盘点明细不允许录入负数！");
                }
            }
            // Depot settings are checked separately: when the depot's P1017 is off, the same
            // negative-quantity query raises a depot-level message.
            DbObject dppar = SystemParamsHelper.GetRdsDepotParams(db, depot_id);
            if (!dppar.GetBoolean("P1017"))//是否自动生成配码执行文件
            {
                string strSql = @"select id from u_inventorysub where code = @id and isnull(nums,0) < 0";
                if (db.ExistsSql(strSql, new { id = id }))// 检查
                {
                    this.self.ShowRaiseMessage("店铺控制，盘点单审核后库存为负，不允许此操作！");
                }
            }
            return true;
        }
        /// <summary>
        /// 删除。
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Del(Cloud.Public.DbFactory db, string id)
        {
            // Only documents that are neither reviewed nor posted can be deleted. The log entry
            // uses the current time because no action date is given.
            DAInventory dbInventory = new DAInventory();
            DbObject item = dbInventory.getItem(db, id);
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
            dbInventory.delItem(db, id);
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.删除, id, item.GetString("code"), DateTime.Now, JsonHelper.ModelToJson(item), "");
        }
        /// <summary>
        /// 检查配码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool checktzStockrk(Cloud.Public.DbFactory db, string id, string depot_id)
        {
            //参数控制
            string examsql;

            // Returns false without querying unless P1002114 is on and the depot's P1017 is off.
            if (this.self.SystemParams.GetBoolean("P1002114"))
            {
                DbObject dppar = SystemParamsHelper.GetRdsDepotParams(db, depot_id);//店铺参数
                if (dppar.GetBoolean("P1017"))//是否自动生成配码执行文件
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            // Sums the detail quantities per clothing item and adds them to the depot's current
            // b_stock k_num, counting missing stock as 0. It returns true if any item would end
            // below zero; for example, k_num 3 plus summed nums of -5 gives -2.
            examsql = string.Format(@"SELECT TOP 1 1 
FROM (SELECT a.clothing_id,SUM(a.nums) AS nums
	FROM u_inventorysub a  
	WHERE a.code=@id 
    GROUP BY a.clothing_id) A
LEFT JOIN dbo.b_stock b ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
WHERE (ISNULL(b.k_num,0)+ISNULL(a.nums,0))<0;");
            return db.ExistsSql(examsql, new { id = id, depot_id = depot_id });
        }

        /// <summary>
        /// Reads the depot's paramjson column from b_depot and parses it into a DbObject.
        /// </summary>
        private DbObject getdptParams(Cloud.Public.DbFactory db, string depot_id)
        {
            DbObject dpt = db.QueryItem(@"SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new { depot_id = depot_id });//店铺参数
            return JsonHelper.JsonToDbObject(dpt.GetString("paramjson"));
        }
    }

}
