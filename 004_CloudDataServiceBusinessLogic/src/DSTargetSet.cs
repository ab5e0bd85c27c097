/*
 * Runs the workflow steps of a target set document, identified by id: check, post, undo check and
 * undo post. Each method reads the header through DATargetSet. It throws a ResultException when
 * the chk_sure and sure flags, the detail count or the dates don't allow the step. It then passes
 * the matching EnumFormSureType to BLFormSureDomain.ChkSureTargetSet and finally logs the header
 * as JSON through LogHelper2, as it was read before the change. The flag checks fix the order: a
 * header must be checked before it is posted, posted before its posting can be undone, and
 * unposted before its check can be undone.
 */
using System;
using System.Text;
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.BusinessLogic;
using System.Data.SqlClient;
using Cloud.Public.Entity;
using System.Data;
using Cloud.Domain.BusinessLogic;
using Cloud.DataService.DataAccess;
using Cloud.ALiYun;


namespace Cloud.DataService.BusinessLogic
{
    public class DSTargetSet : BaseBusiness
    {
        public DSTargetSet(CloudParamEntity p)
        {
            Params = p;
        }

        /// <summary>
        /// Checking needs both flags at zero or below and at least one detail row from getSubCount.
        /// There is no style-type condition here.
        /// </summary>
        public void ChkSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DATargetSet d = new DATargetSet();
            DbObject p = d.getItem(db, id);
            if (p.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (p.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }

            if (p.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            if (d.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }

            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureTargetSet(EnumFormSureType.Chk, id, date, comment);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.Chk, id, p.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(p), "");
        }

        /// <summary>
        /// Posting checks only the flags and the date, not the detail count. Only the date parts
        /// are compared, so a chk_date on a given day and a posting date later that same day pass.
        /// </summary>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DATargetSet d = new DATargetSet();
            DbObject p = d.getItem(db, id);
            if (p.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (p.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }

            if (p.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            if (p.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }

            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureTargetSet(EnumFormSureType.Sure, id, date, comment);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.Sure, id, p.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(p), "");
        }

        public void UnChksure(DbFactory db, string id)
        {
            DATargetSet d = new DATargetSet();
            DbObject p = d.getItem(db, id);
            if (p.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (p.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }

            if (p.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // The stored chk_date, not a caller value, dates both the undo and its log entry.
            DateTime curDate = p.GetDateTime("chk_date");
            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureTargetSet(EnumFormSureType.UnChk, id,curDate, "");
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.UnChk, id, p.GetString("code"), curDate, JsonHelper.ModelToJson<DbObject>(p), "");
        }

        /// <summary>
        /// Undoing a posting needs both flags set and is dated with the stored sure_date. It passes
        /// EnumFormSureType.UnSure to the domain layer and logs the step as EnumLogType2.UnSure.
        /// </summary>
        public void Unsure(DbFactory db, string id)
        {
            DATargetSet d = new DATargetSet();
            DbObject p = d.getItem(db, id);
            if (p.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (p.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }

            if (p.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }

            DateTime curDate = p.GetDateTime("sure_date");
            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureTargetSet(EnumFormSureType.UnSure, id,curDate, "");
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.UnSure, id, p.GetString("code"), curDate, JsonHelper.ModelToJson<DbObject>(p), "");
        }
    }
}
