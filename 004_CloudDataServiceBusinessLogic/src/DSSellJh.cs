/*
 * Handles receipt and its reversal for a merged pick list (捡货单), and records its audit and
 * posting. GetSure and GetUnSure read the list through DASellJh and throw ResultException on flag,
 * stocktake or lock-date conditions at the receiving depot. They then pass the step to
 * BLFormSureDomain.ChkSureSellJhGet and log it. ChkSure and Sure run no checks. They write the
 * list's audit or posting fields with the current user, then set the pick record to 3 or 4.
 */
using Cloud.Public.Entity;
using System;
using Cloud.Public;
using Cloud.DataService.DataAccess;
using Cloud.Domain.BusinessLogic;



namespace Cloud.DataService.BusinessLogic
{
    public class DSSellJh : Cloud.Public.Entity.BaseBusiness
    {
        public DSSellJh(Cloud.Public.CloudParamEntity p)
        {
            this.Params = p;
        }
        public void GetSure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "")
        {
            DASellJh da = new DASellJh();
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
            // The receipt day must be the posting day or later. Only day parts are compared here.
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
            if (dsForm.GetdepotLockDate(db, item.GetString("depot_id")) > date)
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }

            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSellJhGet(EnumFormSureType.收货, id, date, "");
            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.收货, id, item.GetString("code"), date, JsonHelper.ModelToJson(item));
        }

        public void GetUnSure(Cloud.Public.DbFactory db, String id, DateTime date, string comment = "")
        {
            DASellJh da = new DASellJh();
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


            DSFormPublic dsForm = new DSFormPublic();
            // The stocktake and lock tests use the stored getsure_date, while the domain reversal
            // and the log use the caller's date.
            if (dsForm.CheckInventory(db, item.GetString("depot_id"), item.GetDateTime("getsure_date")))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            if (dsForm.GetdepotLockDate(db, item.GetString("depot_id")) > item.GetDateTime("getsure_date"))
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }


            BLFormSureDomain d = new BLFormSureDomain(this.self.Params, db);
            d.ChkSureSellJhGet(EnumFormSureType.收货反审, id, date, "");
            LogHelper2.Add(base.self.UserName, base.self.MenuId, EnumLogType2.收货反审, id, item.GetString("code"), date, JsonHelper.ModelToJson(item));
        }


        /// <summary>
        /// 单据审核
        /// </summary>
        public void ChkSure(Cloud.Public.DbFactory db, String id, DateTime date,string comment)
        {
            DASellJh da = new DASellJh();
            // Writes without reading the list first, whatever state it is in. The user name goes
            // into chk_user_id and the user id into chk_user_no.
            da.edit(db, new { chk_sure = 1, chk_state = 1, chk_user_id = this.self.UserName, chk_user_no = this.self.UserId, chk_date = date, comment = comment }, new { id = id });
            da.editPick(db, new { chk_sure = 3 }, new { id = id });
        }

        /// <summary>
        /// 单据登帐
        /// </summary>
        public void Sure(Cloud.Public.DbFactory db, String id, DateTime date,string comment)
        {
            DASellJh da = new DASellJh();
            // Posting sets chk_sure to 2 and sure to 1 on the list itself while the pick record
            // goes to 4. The comment replaces the one stored at audit.
            da.edit(db, new { chk_sure = 2, sure = 1, sure_date = date, sure_user_id = this.self.UserName, sure_user_no = this.self.UserId, comment = comment }, new { id = id });
            da.editPick(db, new { chk_sure = 4 }, new { id = id });
        }
    }
}
