/*
 * Posts and unposts an e-commerce shipping bill. Each method reloads the header through
 * DAVirtualFirstFH, checks the audit and posting flags, and runs stock-count and lock-date checks
 * against the ship-from depot in setdepot_id. It then hands the change to
 * BLFormSureDomain.SureVirtualFirstFH with the posting or cancel-posting type. Neither method
 * writes a log entry.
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
    /// 电商首页发货单 业务类
    /// </summary>
    public class DSVirtualFirstFH : BaseBusiness
    {
        /// <summary>
        /// 传入系统参数
        /// </summary>
        public DSVirtualFirstFH(CloudParamEntity p)
        {
            this.Params = p;
        }
        
        /// <summary>
        /// 登帐
        /// </summary>
        /// <param name="db">操作对象</param>
        /// <param name="id">单据编号</param>
        /// <param name="date">登帐时间</param>
        /// <param name="comment">备注</param>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAVirtualFirstFH da = new DAVirtualFirstFH();
            DbObject obj = da.getItem(db, id);
            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Posting needs an audited, unposted bill.
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // The comparison is by calendar day: a bill audited on day 10 can be posted on day 10
            // or later, and posting on day 9 throws.
            if (obj.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }

            DSFormPublic dsFormPublic = new DSFormPublic();

            // The stock-count and lock checks use the caller's posting date.
            if (dsFormPublic.CheckInventory(db, obj.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }

            BLFormSureDomain bll = new BLFormSureDomain(this.Params, db);
            bll.SureVirtualFirstFH(EnumFormSureType.登帐, id, date, comment);
        }

        /// <summary>
        /// 取消登帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAVirtualFirstFH da = new DAVirtualFirstFH();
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

            DSFormPublic dsFormPublic = new DSFormPublic();
            // Unposting checks use the stored sure_date, while the domain step below receives the
            // caller's date and comment.
            if (dsFormPublic.CheckInventory(db, obj.GetString("setdepot_id"), obj.GetDateTime("sure_date")))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            // A lock date later than the stored posting day blocks the reversal: for a bill posted
            // on day 10, a lock on day 12 throws and a lock on day 10 passes.
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("setdepot_id")) > obj.GetDateTime("sure_date").Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }

            BLFormSureDomain bll = new BLFormSureDomain(this.Params, db);
            bll.SureVirtualFirstFH(EnumFormSureType.取消登帐, id, date, comment);
        }
    }
}
