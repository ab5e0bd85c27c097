/*
 * Handles audit, posting, deletion and audit reversal of a logistics-merchant return record. Each
 * method first loads the header through DAMerchantTH.getItem and checks its chk_sure and sure
 * flags. Audit, posting and reversal pass the state change to BLFormSureDomain.ChkSureCertMchTH
 * with the matching EnumFormSureType, while deletion calls DAMerchantTH.del directly. Each method
 * finishes with a LogHelper2 entry that carries the serialized header loaded at its start.
 */
using System;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;

namespace Cloud.DataService.BusinessLogic { 
    /// <summary>
    /// 物流商退货业务
    /// </summary>
    /// <remarks>
    /// 平台物流商退货专用类
    /// </remarks>
    public class DSMerchantTH : BaseBusiness {

        public DSMerchantTH(CloudParamEntity param) {
            this.Self.Params = param;
        }

        /// <summary>
        /// 物流商退货审核
        /// </summary>
        /// <param name="id">单据id</param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public void Chksure(DbFactory db, string id, DateTime date, string comment = "") {
            // Audit requires an existing header with both flags at zero and at least one detail
            // row according to getSubCount; any failed check throws before the domain call.
            Cloud.DataService.DataAccess.财务.DAMerchantTH daMerchantTH = new Cloud.DataService.DataAccess.财务.DAMerchantTH();
            DbObject posMerchantTH = daMerchantTH.getItem(db, id);
            if (posMerchantTH.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posMerchantTH.GetInt32("chk_sure") > 0) throw new ResultException("单据已审核，不允许此操作！");
            if (posMerchantTH.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            if (daMerchantTH.getSubCount(db, id) == 0) throw new ResultException("没有单据明细，不允许此操作！");

            //审核
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, db);
            formSureDomain.ChkSureCertMchTH(EnumFormSureType.CHK_SURE, id, date, comment);

            //审核日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.PROCESS, id, posMerchantTH.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(posMerchantTH), "");
        }


        /// <summary>
        /// 物流商退货登帐
        /// </summary>
        /// <param name="id">单据id</param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "") {
            Cloud.DataService.DataAccess.财务.DAMerchantTH daMerchantTH = new Cloud.DataService.DataAccess.财务.DAMerchantTH();
            DbObject posMerchantTH = daMerchantTH.getItem(db, id);
            if (posMerchantTH.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            // Posting requires chk_sure set and sure still zero.
            if (posMerchantTH.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posMerchantTH.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // Only the date parts are compared, so posting on the audit day passes whatever the
            // time, and an earlier posting day throws.
            if (posMerchantTH.GetDateTime("chk_date").Date > date.Date) throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");

            //登帐
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, db);
            formSureDomain.ChkSureCertMchTH(EnumFormSureType.SURE, id, date, comment);

            //登帐日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.SURE, id, posMerchantTH.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(posMerchantTH), "");
        }

        /// <summary>
        /// 删除物流商退货
        /// </summary>
        /// <param name="id">单据id</param>
        /// <returns></returns>
        public void Del(DbFactory db, string id) {
            Cloud.DataService.DataAccess.财务.DAMerchantTH daMerchantTH = new Cloud.DataService.DataAccess.财务.DAMerchantTH();
            DbObject posMerchantTH = daMerchantTH.getItem(db, id);
            if (posMerchantTH.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            // Deletion is allowed only while the record is neither audited nor posted.
            if (posMerchantTH.GetInt32("chk_sure") > 0) throw new ResultException("单据已审核，不允许此操作！");
            // The header read before del is the one serialized into the DEL log entry, so the log
            // still holds the record's content after it is gone.
            if (posMerchantTH.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");

            //删除
            daMerchantTH.del(db, id);

            //删除日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.DEL, id, posMerchantTH.GetString("code"), this.GetDate, JsonHelper.ModelToJson<DbObject>(posMerchantTH), "");
        }

        /// <summary>
        /// 反审核物流商退货
        /// </summary>
        /// <param name="id">单据id</param>
        /// <returns></returns>
        public void UnChksure(DbBase db, string id) {
            // db is declared as DbBase but is cast to DbFactory here and for the domain
            // constructor, so a caller passing any other DbBase gets an InvalidCastException
            // before any check runs.
            Cloud.DataService.DataAccess.财务.DAMerchantTH daMerchantTH = new Cloud.DataService.DataAccess.财务.DAMerchantTH();
            DbObject posMerchantTH = daMerchantTH.getItem((DbFactory)db, id);
            if (posMerchantTH.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (posMerchantTH.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (posMerchantTH.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");

            //反审核
            BLFormSureDomain formSureDomain = new BLFormSureDomain(this.Self.Params, (DbFactory)db);
            // The reversal is dated with Self.GetDate rather than the stored chk_date, and the
            // same value is used as the log date.
            formSureDomain.ChkSureCertMchTH(EnumFormSureType.UN_CHKSURE, id, this.Self.GetDate, "");

            //反审核日志
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_PROCESS, id, posMerchantTH.GetString("code"), this.Self.GetDate, JsonHelper.ModelToJson<DbObject>(posMerchantTH), "");
        }
    }
}
