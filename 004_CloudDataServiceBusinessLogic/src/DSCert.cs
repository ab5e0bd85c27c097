/*
 * Drives the four-step lifecycle of a factory voucher (audit, post, reverse audit, reverse post)
 * in two variants. In the first region, each method validates the record and then hands the state
 * change to BLFormSureDomain.ChkSureCertMch with the matching EnumFormSureType. In the
 * document-mode region, each method writes the flag columns itself through DACert.EditCert. Every
 * method loads the header with DACert.getItem_mch and throws a ResultException when the chk_sure
 * and sure flags do not allow the step; only then does it apply the change and write a LogHelper2
 * entry. The settlement party's lock date is checked only in the first region, through
 * DSFormPublic.GetMerchantLockDate.
 */
using System;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic {
    /// <summary>
    /// 凭证业务
    /// </summary>
    /// <remarks>
    /// 工厂凭证专用类
    /// </remarks>
    public class DSCert : BaseBusiness {
        public DSCert(CloudParamEntity param) {
            this.Params = param;
        }

        #region   工厂凭证

        /// <summary>
        /// 工厂凭证审核
        /// </summary>
        /// <param name="id">单据id</param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public void ChkSureMch(DbFactory db, string id, DateTime date, string comment = "") {
            // Audit requires an existing header with chk_sure and sure both at zero and at least
            // one detail row; each failed check throws before anything is written.
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") > 0) throw new ResultException("单据已审核，不允许此操作！");
            if (posCert.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            if (daCert.getSubCount(db, id) == 0) throw new ResultException("没有单据明细，不允许此操作！");
            //结算方月结
            DSFormPublic daFormPublic = new DSFormPublic();
            // The merchant lock date is compared with the audit day using a strict greater-than,
            // and the time of day is dropped from date first. A lock date later than the audit day
            // throws, while a lock date equal to it still passes.
            if (daFormPublic.GetMerchantLockDate(db, posCert.GetString("merchant_id")) > date.Date) throw new ResultException("结算方凭证已锁帐，不允许此操作！[锁账界面菜单：1081044]");
            //审核
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, db);
            // CHK_SURE selects the audit path in the shared domain method. The methods below make
            // the same call with SURE, UN_CHKSURE and UN_SURE for the other three steps.
            formSureDomain.ChkSureCertMch(EnumFormSureType.CHK_SURE, id, date, comment);

            //审核日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.PROCESS, id, posCert.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }


        /// <summary>
        /// 工厂凭证登帐
        /// </summary>
        /// <param name="id">单据id</param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public void SureMch(DbFactory db, string id, DateTime date, string comment = "") {
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            // Posting needs a header that is audited and not yet posted; unlike audit, no detail
            // count is checked here.
            if (posCert.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posCert.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // Only calendar days are compared: a record audited at 18:00 and posted at 09:00 the
            // same day passes, but a posting day earlier than the audit day throws.
            if (posCert.GetDateTime("chk_date").Date > date.Date) throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");

            //结算方月结
            DSFormPublic daFormPublic = new DSFormPublic();
            // The lock check for posting uses the new posting day, so the lock date must not be
            // later than the day being posted.
            if (daFormPublic.GetMerchantLockDate(db, posCert.GetString("merchant_id")) > date.Date) throw new ResultException("结算方凭证已锁帐，不允许此操作！[锁账界面菜单：1081044]");

            //登帐
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, db);
            formSureDomain.ChkSureCertMch(EnumFormSureType.SURE, id, date, comment);

            //登帐日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.SURE, id, posCert.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }


        /// <summary>
        /// 工厂凭证反审核
        /// </summary>
        /// <param name="id">单据id</param>
        /// <returns></returns>
        public void UnChksureMch(DbFactory db, string id) {
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posCert.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");

            // Reversing an audit reuses the stored chk_date instead of a caller date. The lock
            // check, the domain call and the log entry therefore all refer to the day the audit
            // was recorded, and a lock date after that day blocks the reversal.
            DateTime chkDate = posCert.GetDateTime("chk_date");
            //结算方月结
            DSFormPublic daFormPublic = new DSFormPublic();
            if (daFormPublic.GetMerchantLockDate(db, posCert.GetString("merchant_id")) > chkDate.Date) throw new ResultException("结算方凭证已锁帐，不允许此操作！[锁账界面菜单：1081044]");

            //反审核
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, db);
            formSureDomain.ChkSureCertMch(EnumFormSureType.UN_CHKSURE, id, chkDate, "");

            //反审核日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_PROCESS, id, posCert.GetString("code"), chkDate, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }


        /// <summary>
        /// 工厂凭证反登帐
        /// </summary>
        /// <param name="id">单据id</param>
        /// <returns></returns>
        public void UnsureMch(DbFactory db, string id) {
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            // Reverse posting requires both flags set, and it is the only step in this region that
            // does not reject a posted record.
            if (posCert.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");

            // The stored sure_date drives the lock check, the UN_SURE call and the log date, in
            // the same way as chk_date in the audit reversal.
            DateTime sureDate = posCert.GetDateTime("sure_date");
            //结算方月结
            DSFormPublic daFormPublic = new DSFormPublic();
            if (daFormPublic.GetMerchantLockDate(db, posCert.GetString("merchant_id")) > sureDate.Date) throw new ResultException("结算方凭证已锁帐，不允许此操作！[锁账界面菜单：1081044]");

            //反登帐
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, db);
            formSureDomain.ChkSureCertMch(EnumFormSureType.UN_SURE, id, sureDate, "");

            //反登帐日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_SURE, id, posCert.GetString("code"), sureDate, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }

        #endregion

        #region  单据模式

        /// <summary>
        /// 工厂凭证审核(单据模式)
        /// </summary>
        /// <param name="id">单据id</param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public void ChkSureMchDJ(DbFactory db, string id, DateTime date, string comment = "") {
            // Document mode has the same flag and detail preconditions as ChkSureMch, but it has
            // no merchant lock-date check and makes no domain call.
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") > 0) throw new ResultException("单据已审核，不允许此操作！");
            if (posCert.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // Once the detail count passes, EditCert updates the row keyed by the loaded record's
            // id column. It sets state to 1 and chk_sure to 1, and stores the current user's name
            // and id, the given date as chk_date and the comment.
            if (daCert.getSubCount(db, id) == 0) throw new ResultException("没有单据明细，不允许此操作！");

            //审核
            daCert.EditCert(db, new { state = 1, chk_sure = 1, chk_sure_user = this.Self.UserName, chk_sure_userid = this.Self.UserId, chk_date = date, chk_comment = comment }, posCert.GetString("id"));

            //审核日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.PROCESS, id, posCert.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }


        /// <summary>
        /// 工厂凭证登帐(单据模式)
        /// </summary>
        /// <param name="id">单据id</param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public void SureMchDJ(DbFactory db, string id, DateTime date, string comment = "") {
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posCert.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // EditCert then moves state from 1 to 2, sets sure to 1, and stamps the sure user
            // fields, the sure_date and the comment; the same day-only date rule as SureMchDJ's
            // counterpart applies.
            if (posCert.GetDateTime("chk_date").Date > date.Date) throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            //登帐
            daCert.EditCert(db, new { state = 2, sure = 1, sure_user = this.Self.UserName, sure_userid = this.Self.UserId, sure_date = date, sure_comment = comment }, posCert.GetString("id"));

            //登帐日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.SURE, id, posCert.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }

        /// <summary>
        /// 工厂凭证(单据模式) 凭证反审核
        /// </summary>
        /// <param name="id">单据id</param>
        /// <returns></returns>
        public void UnChksureMchDJ(DbFactory db, string id) {
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posCert.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");

            // chk_date is read before the update and is used only as the log date. The update
            // resets state and chk_sure to 0 and leaves the chk_date, user and comment columns as
            // they were.
            DateTime chkDate = posCert.GetDateTime("chk_date");
            //反审核
            daCert.EditCert(db, new { state = 0, chk_sure = 0 }, posCert.GetString("id"));

            //反审核日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_PROCESS, id, posCert.GetString("code"), chkDate, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }

        /// <summary>
        /// 工厂凭证(单据模式) 凭证反登帐
        /// </summary>
        /// <param name="id">单据id</param>
        /// <returns></returns>
        public void UnsureMchDJ(DbFactory db, string id) {
            DACert daCert = new DACert();
            DbObject posCert = daCert.getItem_mch(db, id);
            if (posCert.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posCert.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posCert.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");

            // The update sets sure back to 0 and state back to 1, the same state value that
            // ChkSureMchDJ writes; the log is dated with the stored sure_date.
            DateTime sureDate = posCert.GetDateTime("sure_date");

            //反登帐
            daCert.EditCert(db, new { state = 1, sure = 0 }, posCert.GetString("id"));

            //反登帐日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_SURE, id, posCert.GetString("code"), sureDate, JsonHelper.ModelToJson<DbObject>(posCert), "");
        }

        #endregion
    }
}
