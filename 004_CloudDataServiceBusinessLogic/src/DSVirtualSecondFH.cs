/*
 * Checks the state of an e-commerce shipping and collection bill loaded through DAVirtualSecondFH,
 * throwing ResultException on the first rule broken. Posting requires an audited, unposted bill
 * whose audit day is not after the posting day. Unposting requires the bill to be both audited and
 * posted.
 */
using System;
using Cloud.Public;
using Cloud.DataService.DataAccess;
using Cloud.Public.Entity;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 电商发货收账单 业务类
    /// </summary>
    public class DSVirtualSecondFH : BaseBusiness
    {
        /// <summary>
        /// 传入系统参数
        /// </summary>
        public DSVirtualSecondFH(CloudParamEntity p)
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
            DAVirtualSecondFH da = new DAVirtualSecondFH();
            DbObject obj = da.getItem(db, id);
            // An empty header, meaning the bill was not found, is rejected before any flag is
            // read.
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

            // The comparison is by calendar day: a bill audited on day 10 allows a posting date of
            // day 10 or later, and day 9 throws.
            if (obj.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
        }

        /// <summary>
        /// 取消登帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAVirtualSecondFH da = new DAVirtualSecondFH();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Both chk_sure and sure must be set, so a bill that is only audited is rejected.
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
        }
    }
}
