/*
 * Posts and unposts a virtual-warehouse return record against the depot named in its setdepot_id
 * column. After the chk_sure and sure flag checks, both directions ask DSFormPublic two things:
 * whether an inventory count was audited after the relevant day, and whether the depot's lock date
 * lies beyond that day. Only when both answers are no does the method call
 * BLFormSureDomain.SureVirtualReturn with SURE or UN_SURE. No log entry is written in this class.
 */
using System;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    public class DSVirtualReturn : BaseBusiness
    {
        public DSVirtualReturn(CloudParamEntity p)
        {
            this.Params = p;
        }

        #region 审核登帐
        /// <summary>
        /// 虚拟仓退货单 【下委】登帐 POSFORM_SENDINDENT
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
            // Posting day must not precede the audit day, comparing dates only.
            if (item.GetDateTime("chk_date").Date > date.Date) throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");

            DSFormPublic dsfp = new DSFormPublic();
            // Both depot checks use the posting day. A CheckInventory hit blocks posting, and so
            // does a lock date later than that day; a lock date equal to the posting day passes
            // because the comparison is strict.
            if (dsfp.CheckInventory(db, item.GetString("setdepot_id"), date)) throw new ResultException("登帐日期之后回收仓有盘点单审核，不允许此操作！");
            if (dsfp.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date) throw new ResultException("回收仓已锁帐，不允许此操作！");

            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params, db);
            mod.SureVirtualReturn(EnumFormSureType.SURE, id, date, comment);

        }

        #endregion

        #region 反登帐

        /// <summary>
        /// 虚拟仓退货单 【下委】反登帐 POSFORM_SENDINDENT
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void Unsure(DbFactory db,string id, DateTime date, string comment = "")
        {
            DAVirtualReturn data = new DAVirtualReturn();
            DbObject item = data.getItem(db, id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            // Unposting requires both flags set.
            if (item.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");

            DSFormPublic dsfp = new DSFormPublic();
            // The depot checks here use the stored sure_date rather than the caller's date, while
            // the UN_SURE call below still receives date and comment.
            if (dsfp.CheckInventory(db, item.GetString("setdepot_id"), item.GetDateTime("sure_date"))) throw new ResultException("登帐日期之后回收仓有盘点单审核，不允许此操作！");
            if (dsfp.GetdepotLockDate(db, item.GetString("setdepot_id")) > item.GetDateTime("sure_date").Date) throw new ResultException("回收仓已锁帐，不允许此操作！");

            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params, db);
            mod.SureVirtualReturn(EnumFormSureType.UN_SURE, id, date, comment);
        }
        #endregion
    }
}
