/*
 * Moves a return-shipment approval record through audit, posting, audit reversal, posting reversal
 * and closing. Each method loads the header with DAOutindentChk.getItem and enforces the chk_sure,
 * sure and ov_sure rules by throwing ResultException. The first four steps then call
 * BLFormSureDomain.ChkSureOutIndentChk with an EnumFormSureType, and closing calls
 * OvSureOutindentchk instead. Posting reversal and closing also query the related return shipments
 * through the data class before they allow the change, and every step except closing writes a
 * LogHelper2 entry.
 */
using System;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 发货退货审批
    /// </summary>
    public class DSOutindentChk : BaseBusiness
    {
        public DSOutindentChk(CloudParamEntity p)
        {
            this.Params = p;
        }
        #region 审核确认
        /// <summary>
        /// 发货退货审批发货单 【下委】审核确认 POSFORM_OUTINDENTCHK
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void ChkSure(DbFactory db,string id, DateTime date, string comment = "")
        {
            DAOutindentChk data = new DAOutindentChk();
            DbObject item = data.getItem(db,id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") > 0) throw new ResultException("单据已审核，不允许此操作！");
            if (item.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // The detail count is taken before DeleteOutIndentChkSubByNumsInZero runs. The count
            // therefore reflects the rows as they were before that call, while the domain audit
            // that follows sees whatever rows remain.
            if (data.getSubCount(db, id) == 0) throw new ResultException("没有单据明细，不允许此操作！");
            data.DeleteOutIndentChkSubByNumsInZero(db,id);
            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params,db);
            mod.ChkSureOutIndentChk(EnumFormSureType.CHK_SURE, id, date, comment);
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.PROCESS, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }
        #endregion

        #region 登帐登出
        /// <summary>
        /// 发货退货审批发货单 【下委】登帐 POSFORM_OUTINDENTCHK
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void Sure(DbFactory db,string id, DateTime date, string comment = "")
        {
            DAOutindentChk data = new DAOutindentChk();
            DbObject item = data.getItem(db,id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (item.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // Posting day must not precede the audit day; time of day is ignored, so posting on
            // the same day always passes this check.
            if (item.GetDateTime("chk_date").Date > date.Date) throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");

            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params,db);
            mod.ChkSureOutIndentChk(EnumFormSureType.SURE, id, date, comment);
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.SURE, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        #endregion

        #region 反审

        /// <summary>
        /// 发货退货审批发货单 【下委】反审核    POSFORM_OUTINDENTCHK
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void UnChksure(DbFactory db,string id)
        {
            DAOutindentChk data = new DAOutindentChk();
            DbObject item = data.getItem(db,id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (item.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // The reversal is dated with the stored chk_date, so both the domain call and the log
            // refer to the original audit day rather than the current one.
            DateTime chkdate = item.GetDateTime("chk_date");
            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params,db);
            mod.ChkSureOutIndentChk(EnumFormSureType.UN_CHKSURE, id, chkdate, "");
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_PROCESS, id, item.GetString("code"), chkdate, JsonHelper.ModelToJson<DbObject>(item), "");
        }
        #endregion

        #region 反登帐

        /// <summary>
        /// 发货退货审批发货单 【下委】反登帐  POSFORM_OUTINDENTCHK
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void Unsure(DbFactory db,string id)
        {
            DAOutindentChk data = new DAOutindentChk();
            DbObject item = data.getItem(db,id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (item.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");
            // A closed record, with ov_sure true, cannot be unposted.
            if (item.GetBoolean("ov_sure")) throw new ResultException("单据已结案，不允许此操作！");
            // Unposting is also refused while checkOutindentSet reports return shipments created
            // from this approval.
            if (data.checkOutindentSet(db,id)) throw new ResultException("已生成退货发货单，不允许此操作！");
            // The stored sure_date is passed to the UN_SURE call and used as the log date.
            DateTime suredate = item.GetDateTime("sure_date");
            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params,db);
            mod.ChkSureOutIndentChk(EnumFormSureType.UN_SURE, id, suredate, "");
            LogHelper2.Add(this.Self.UserName, this.Self.MenuId, EnumLogType2.UN_SURE, id, item.GetString("code"), suredate, JsonHelper.ModelToJson<DbObject>(item), "");
        }
        #endregion

        #region 结案登帐

        /// <summary>
        /// 发货退货审批发货单 【下委】结案登帐  POSFORM_OUTINDENTCHK
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void OvSure(DbFactory db,string id)
        {
            DAOutindentChk data = new DAOutindentChk();
            DbObject item = data.getItem(db,id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (item.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");
            if (item.GetBoolean("ov_sure")) throw new ResultException("单据已结案，不允许此操作！");
            // Closing requires a posted record that is not yet closed, and checkOutIndentSetSure
            // must report no unfinished return shipments.
            if (data.checkOutIndentSetSure(db,id)) throw new ResultException("还有退货发货单未完成，不允许结案审批单！");
            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params,db);
            // The close is dated with Self.GetDate, and this method writes no log entry of its
            // own.
            mod.OvSureOutindentchk(id, this.Self.GetDate);
        }
        #endregion
    }
}
