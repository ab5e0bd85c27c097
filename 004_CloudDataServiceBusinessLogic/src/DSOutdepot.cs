/*
 * Drives an out-depot document through check, post and their two reversals. Each method loads the
 * header with DAOutdepot.getItem and validates the chk_sure and sure flags. It then tests depot_id
 * for a later stock-take and a lock date, passes an EnumFormSureType value to
 * BLFormSureDomain.ChkSureOutdepot, and logs the header as first loaded through LogHelper2. The
 * flags fix the order: Chksure before Sure. Undoing runs Unsure before UnChksure, because
 * UnChksure refuses a posted document and Unsure refuses an unchecked one.
 */
using System;
using System.Text;
using Cloud.Public;
using System.Data;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic;
using Cloud.Domain.BusinessLogic.business;
using Cloud.DataService.DataAccess;
using Cloud.Domain.BusinessLogic ;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 出库单业务
    /// </summary>
    public class DSOutdepot : BaseBusiness
    {
        /// <summary>
        /// 增加出库单构造函数
        /// </summary>
        /// <param name="param"></param>
        public DSOutdepot(CloudParamEntity param)
        {
            this.Params = param;
        }

        /// <summary>
        /// 审核操作
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        /// <param name="date">审核日期</param>
        public void Chksure(DbFactory db, string id, DateTime date, string comment = null)
        {
            // A check requires chk_sure and sure both at 0 and at least one line. date is the
            // check date used by the depot tests and the domain call.
            var cn = new DAOutdepot();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            if (item.GetInt32("chk_sure") > 0) { throw new ResultException("单据已审核，不允许此操作！"); }
            if (item.GetInt32("sure") > 0) { throw new ResultException("单据已登帐，不允许此操作！"); }
            if (cn.getSubCount(db, id) == 0) { throw new ResultException("没有单据明细，不允许此操作！"); }

            DSFormPublic dp = new DSFormPublic();
            // Both tests use depot_id. The lock date is compared with date.Date, so a lock date at
            // midnight of that same day passes.
            if (dp.CheckInventory(db, item.GetString("depot_id"), date)) { throw new ResultException("审核日期之后有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }
            // The line cleanup runs after every validation, so a rejected check leaves the lines
            // as they were.
            cn.DeleteOutDepotSubByNumsInZero(db, id);
            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureOutdepot(EnumFormSureType.ChkOutdepotVirtual, id, date, comment);
            
            // The logged JSON is the header as read at the start, so it shows the state before the
            // domain call.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.ChkSure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 登帐操作
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        /// <param name="date">登帐日期</param>
        public void Sure(DbFactory db, string id, DateTime date, string comment)
        {
            var cn = new DAOutdepot();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            // Posting requires a checked document that is not yet posted.
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") > 0) { throw new ResultException("单据已登帐，不允许此操作！"); }
            // Only days are compared, so a posting date on the same day as chk_date passes at any
            // time.
            if (item.GetDateTime("chk_date").Date > date.Date) { throw new ResultException("登帐日期不能小于审核日期，不允许此操作！"); }
                        
            DSFormPublic dp = new DSFormPublic();
            if (dp.CheckInventory(db, item.GetString("depot_id"), date)) { throw new ResultException("登帐日期之后有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            // Unlike Chksure, comment has no default here, so callers must pass it.
            f.ChkSureOutdepot(EnumFormSureType.SureOutdepotVirtual, id, date, comment);

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.Sure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 审核取消
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        public void UnChksure(DbFactory db, string id)
        {
            var cn = new DAOutdepot();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") > 0) { throw new ResultException("单据已登帐，不允许此操作！"); }

            // The reversal reuses the stored chk_date for the stock-take, lock and domain steps,
            // so callers pass no date.
            DateTime date = item.GetDateTime("chk_date");
            DSFormPublic dp = new DSFormPublic();
            if (dp.CheckInventory(db, item.GetString("depot_id"), date)) { throw new ResultException("审核日期之后有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureOutdepot(EnumFormSureType.UnChkOutdepotVirtual, id, date, "");

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.UnSureChk, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 取消登帐
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        public void Unsure(DbFactory db, string id)
        {
            var cn = new DAOutdepot();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") == 0) { throw new ResultException("单据没有登帐，不允许此操作！"); }

            DSFormPublic dp = new DSFormPublic();
            // Unposting uses the stored sure_date the same way for its tests and for the reversal
            // date.
            DateTime date = item.GetDateTime("sure_date");
            if (dp.CheckInventory(db, item.GetString("depot_id"), date)) { throw new ResultException("登帐日期之后有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }

            BLFormCheckCommon chk = new BLFormCheckCommon(self.Params);
            // This check runs on u_outdepotsub for depot_id before the domain reversal, so if it
            // throws, the posting stays in place.
            chk.CheckHasFHStyle(db, id, item.GetString("depot_id"), "u_outdepotsub");

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureOutdepot(EnumFormSureType.UnSureOutdepotVirtual, id, date, "");

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.CancelSure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }
    }
}
