/*
 * Posts and unposts a virtual-warehouse replacement record. The header is loaded through
 * DAVirtualReturn.getItem and checked against its chk_sure and sure flags.
 * BLFormSureDomain.SureVirtualChange then makes the change with SURE or UN_SURE, and neither
 * method writes a log entry here.
 */
using System;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    public class DSVirtualChange : BaseBusiness
    {
        public DSVirtualChange(CloudParamEntity p)
        {
            this.Params = p;
        }

        #region 审核登帐
        /// <summary>
        /// 虚拟仓替换单 【下委】登帐 POSFORM_SENDINDENT
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAVirtualReturn data = new DAVirtualReturn();
            DbObject item = data.getItem(db, id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (item.GetInt32("sure") > 0) throw new ResultException("单据已登帐，不允许此操作！");
            // Posting requires an audited, unposted record whose audit day is not later than the
            // posting day; times are dropped, so same-day posting passes.
            if (item.GetDateTime("chk_date").Date > date.Date) throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");

            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params, db);
            mod.SureVirtualChange(EnumFormSureType.SURE, id, date, comment);
        }

        #endregion

        #region 反登帐

        /// <summary>
        /// 虚拟仓替换单 【下委】反登帐 POSFORM_SENDINDENT
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void Unsure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAVirtualReturn data = new DAVirtualReturn();
            DbObject item = data.getItem(db, id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            // Unposting only needs both flags set.
            if (item.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");


            // The caller's date and comment are passed to the UN_SURE call, rather than the stored
            // sure_date.
            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params, db);
            mod.SureVirtualChange(EnumFormSureType.UN_SURE, id, date, comment);
        }
        #endregion
    }
}
