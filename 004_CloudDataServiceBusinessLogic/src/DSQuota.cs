/*
 * Handles a shipping bill that moves goods from the ship-from depot in setdepot_id to the depot in
 * depot_id. It covers importing item lines, then audit, posting, their reversals and closing. Each
 * action loads the header through DAQuota, throws ResultException on the first rule broken,
 * delegates the state change to BLFormSureDomain and logs the header as JSON through LogHelper2.
 * Stock-count and lock-date checks are made against the ship-from depot. After an audit, a private
 * helper may create or refresh a logistics record built from both depots' details.
 */
using System;
using System.Text;
using Cloud.Public;
using Cloud.DataService.DataAccess;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;
namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 配货动副装箱清单(发货单) 业务类
    /// </summary>
    public class DSQuota : BaseBusiness
    {
        /// <summary>
        /// 传入系统参数
        /// </summary>
        public DSQuota(CloudParamEntity p)
        {
            this.self.Params = p;
        }
        /// <summary>
        /// 删除配码单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        public void DeleteSub(DbFactory db, string code)
        {
            // Rejects an empty bill code before all detail lines under it are deleted.
            this.self.VarIsEmpty("单据编号", code);
            DAQuota query = new DAQuota();
            query.deleteSub(db, code);
        }
        /// <summary>
        /// 配码单导入
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void AddSub(DbFactory db, string code, string boxid, string clothing_id, int nums)
        {
            // A blank code or item, or a zero quantity, returns silently. boxid is not validated
            // and takes part only in the style-code lookup, not in the insert.
            if (string.IsNullOrWhiteSpace(code)) { return; }
            if (string.IsNullOrWhiteSpace(clothing_id)) { return; }
            if (nums == 0) { return; }
            DAQuota da = new DAQuota();
            string style_code = da.getSubClothStyleCode(db, new { boxid, code, clothing_id, nums });
            da.addSubCloth(db, new { code, style_code, clothing_id, nums });
        }
        
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="db"></param>
        public void ChkSure(DbFactory db, string id, DateTime date, string comment="")
        {
            DAQuota da = new DAQuota();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Audit needs chk_sure and sure both at 0 and at least one detail row.
            if (obj.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            if (da.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            DSFormPublic dsFormPublic = new DSFormPublic();
            // The stock-count and lock checks use setdepot_id, the shipping location, not
            // depot_id.
            if (dsFormPublic.CheckInventory(db, obj.GetString("setdepot_id"), date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            // The comparison is by calendar day: a lock date of day 11 blocks an audit dated day
            // 10, while a lock date of day 10 passes.
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            // The detail cleanup runs after the line count and the depot checks, and before the
            // domain audit step.
            da.DeleteQuotaSubByNumsInZero(db, id);
            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params,db);
            bll.ChkSureQuota(EnumFormSureType.审核, id, date, comment);

            // When parameter P1005024 is on, the logistics record is created or refreshed after
            // the audit, unless the session value no_refresh_logistics converts to true. Both
            // depot ids come from the header loaded before the audit.
            if (this.self.SystemParams.GetBoolean("P1005024"))
            {

                if (this.self.Get("no_refresh_logistics").ToBool() == false)
                {
                    string setdepot_id = obj.GetString("setdepot_id");
                    string depot_id = obj.GetString("depot_id");
                    this.UpdatedptLogistics2(db, id,setdepot_id,depot_id);
                }
            }
            // The log stores the header as loaded, before the audit, serialised to JSON.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.审核, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");
        }
       
        /// <summary>
        /// 登帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAQuota da = new DAQuota();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // Posting checks again that the bill still has detail rows.
            if (da.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            
            // The posting day may equal the audit day but not precede it: for a bill audited on
            // day 10, posting on day 9 throws and posting on day 10 passes.
            if (obj.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }

            DSFormPublic dsFormPublic = new DSFormPublic();
            if (dsFormPublic.CheckInventory(db, obj.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }

            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            // This is the same domain call as the audit, with the posting operation type and the
            // caller's comment.
            bll.ChkSureQuota(EnumFormSureType.登帐, id, date, comment);
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.登账, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");

        }

        /// <summary>
        /// 取消审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UnChksure(DbFactory db, string id)
        {
            DAQuota da = new DAQuota();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // The date comes from the stored chk_date, so the stock-count check covers the period
            // since the original audit.
            DateTime date = obj.GetDateTime("chk_date");
            DSFormPublic dsFormPublic = new DSFormPublic();
            if (dsFormPublic.CheckInventory(db, obj.GetString("setdepot_id"), date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }

            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            bll.ChkSureQuota(EnumFormSureType.取消审核, id, date, "");

            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.反审, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");

        }
        /// <summary>
        /// 取消登帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(DbFactory db, string id)
        {
            DAQuota da = new DAQuota();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }

            // A closed bill (ov_sure set) cannot be unposted, and neither can one that
            // DAQuota.checkSell reports as referenced.
            if (obj.GetBoolean("ov_sure"))
            {
                throw new ResultException("单据已结案，不允许此操作！");
            }


            if (da.checkSell(db, id))
            {
                throw new ResultException("单据已被参照，不允许反登账！");
            }
          
            DSFormPublic dsFormPublic = new DSFormPublic();
            // The reversal checks use the stored posting date, not the current time.
            DateTime date = obj.GetDateTime("sure_date");
            if (dsFormPublic.CheckInventory(db, obj.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }

            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            bll.ChkSureQuota(EnumFormSureType.取消登帐, id, date, "");
            
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.反登账, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");
        }

        /// <summary>
        /// 结案
        /// </summary>
        /// <param name="db"></param>
        public void OvSure(DbFactory db, string id)
        {
            DAQuota da = new DAQuota();
            DbObject obj = da.getItem(db, id);

            // A missing bill returns silently here, whereas the other actions throw.
            if (obj.IsEmpty())
            {
                return;
            }
            // Closing needs a posted bill that is not yet closed, and checkSellSure must report
            // false; a true result is reported as an unfinished shipment.
            if (obj.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            if (obj.GetBoolean("ov_sure"))
            {
                throw new ResultException("单据已结案，不允许此操作！");
            }
            if (da.checkSellSure(db, id))
            {
                throw new ResultException("发货单未完成，不允许结案！");
            }
            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            // The domain close step gets the current time, then the stored procedure
            // proc_ovsure_quota runs for the same id on the same db object.
            bll.OvSureQuota(id, this.self.GetDate);
            db.Execute("exec proc_ovsure_quota @id;",new {id});
            // The entry is logged with the current time as the close date.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.结案, id, obj.GetString("code"), this.self.GetDate, JsonHelper.ModelToJson(obj), "");
        }


        /// <summary>
        /// 更新物流单信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        private void UpdatedptLogistics2(DbFactory db,string id,string setdepot_id,string depot_id)
        {
            // Fills the sender (f_) and receiver (t_) fields from getDepot for the ship-from and
            // destination depots. When existsItem finds nothing for the bill id, it inserts a new
            // row linked to the bill through f_id; otherwise it updates the row whose f_id is the
            // bill id.
            DAQuota da = new DAQuota();
            if (!da.existsItem(db, id))
            {
                DbObject fritem = da.getDepot(db, setdepot_id, setdepot_id);
                DbObject toitem = da.getDepot(db, depot_id, depot_id);


                // The department name falls back to s_name when f_name is blank, so an empty
                // f_name with s_name set gives s_name. f_date and f_ddate both take the current
                // time.
                da.addItem(db, new
                {
                    id = this.self.NewId,
                    f_id = id,
                    f_date = this.self.GetDate,
                    f_depart = string.IsNullOrWhiteSpace(fritem.GetString("f_name")) ? fritem.GetString("s_name") : fritem.GetString("f_name"),
                    f_type = fritem.GetString("st_lx_name"),
                    f_province = fritem.GetString("st_province"),
                    f_tel = fritem.GetString("st_phone"),
                    f_adr = fritem.GetString("st_add"),
                    t_depart = string.IsNullOrWhiteSpace(toitem.GetString("f_name")) ? toitem.GetString("s_name") : toitem.GetString("f_name"),
                    t_type = toitem.GetString("st_lx_name"),
                    t_province = toitem.GetString("st_province"),
                    t_tel = toitem.GetString("st_phone"),
                    t_adr = toitem.GetString("st_add"),
                    f_ddate = this.self.GetDate,
                    f_operator = this.self.UserName,
                });
            }
            else
            {
                DbObject fritem = da.getDepot(db, setdepot_id, setdepot_id);
                DbObject toitem = da.getDepot(db, depot_id, depot_id);

              // The update rewrites the same address fields plus f_ddate and f_operator, but
              // leaves id, f_id and f_date as they were first written.
              da.edit2(db, new
                {
                    f_depart = string.IsNullOrWhiteSpace(fritem.GetString("f_name")) ? fritem.GetString("s_name") : fritem.GetString("f_name"),
                    f_type = fritem.GetString("st_lx_name"),
                    f_province = fritem.GetString("st_province"),
                    f_tel = fritem.GetString("st_phone"),
                    f_adr = fritem.GetString("st_add"),
                    t_depart = string.IsNullOrWhiteSpace(toitem.GetString("f_name")) ? toitem.GetString("s_name") : toitem.GetString("f_name"),
                    t_type = toitem.GetString("st_lx_name"),
                    t_province = toitem.GetString("st_province"),
                    t_tel = toitem.GetString("st_phone"),
                    t_adr = toitem.GetString("st_add"),
                    f_ddate = this.self.GetDate,
                    f_operator = this.self.UserName,
                },new
                {
                    f_id = id
                });
            }
        }
    }
}
