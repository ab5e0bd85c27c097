/*
 * Runs the workflow steps of an advance retail act document, identified by id: check (ChkSure),
 * post (Sure), undo check (UnChksure) and Over. Each method reads the header row through
 * DAAdvanceRetailAct. It throws a ResultException when the chk_sure and sure flags or the detail
 * counts don't allow the step, makes the change, and then writes a LogHelper2 entry holding the
 * header as JSON. The change goes to BLFormSureDomain.ChkSureAdvanceRetailAct with an
 * EnumFormSureType, except in Over, which calls DAAdvanceRetailAct.Over. Because logging comes
 * last, a change that throws leaves no log entry, and the logged JSON is the header as it was read
 * before the change.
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
    public class DSAdvanceRetailAct : BaseBusiness
    {
        public DSAdvanceRetailAct(CloudParamEntity p)
        {
            Params = p;
        }

        /// <summary>
        /// Checking requires chk_sure and sure both at zero or below and at least one store detail
        /// row. It also requires style detail rows unless s_style_type is 0.
        /// </summary>
        public void ChkSure(DbFactory db, string id,DateTime date, string comment = "")
        {
            DAAdvanceRetailAct d = new DAAdvanceRetailAct();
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

            if (d.getDptSubCount(db,id) == 0)
            {
                throw new ResultException("没有店铺明细，不允许此操作！");
            }

            // Example: a header with s_style_type 0 and no style rows passes, but one with
            // s_style_type 1 and no style rows is rejected.
            if (d.getStySubCount(db, id) == 0 && p.GetInt32("s_style_type")!=0)
            {
                throw new ResultException("没有款式明细，不允许此操作！");
            }

            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureAdvanceRetailAct(EnumFormSureType.Chk, id,date, comment);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.Chk, id, p.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(p), "");
        }

        /// <summary>
        /// Posting requires a checked, unposted header and the same detail rows as checking. The
        /// posting date may not fall on an earlier calendar day than the stored chk_date.
        /// </summary>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAAdvanceRetailAct d = new DAAdvanceRetailAct();
            DbObject p = d.getItem(db, id);
            if (p.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (p.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }

            if (d.getDptSubCount(db, id) == 0)
            {
                throw new ResultException("没有店铺明细，不允许此操作！");
            }

            if (d.getStySubCount(db, id) == 0 && p.GetInt32("s_style_type") != 0)
            {
                throw new ResultException("没有款式明细，不允许此操作！");
            }

            if (p.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // Only the date parts are compared, so a chk_date at 15:00 and a posting date at 09:00
            // on the same day pass.
            if (p.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }

            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureAdvanceRetailAct(EnumFormSureType.Sure, id,date,comment);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.Sure, id, p.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(p), "");            
        }

        public void UnChksure(DbFactory db, string id)
        {
            DAAdvanceRetailAct d = new DAAdvanceRetailAct();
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

            // The undo takes its date from the stored check date, not from the caller, uses it for
            // both the domain call and the log entry, and sends an empty comment.
            DateTime curDate = p.GetDateTime("chk_date");
            BLFormSureDomain sureBs = new BLFormSureDomain(self.Params, db);
            sureBs.ChkSureAdvanceRetailAct(EnumFormSureType.UnChk, id,curDate, "");
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.UnChk, id, p.GetString("code"), curDate, JsonHelper.ModelToJson<DbObject>(p), "");
        }

        /// <summary>
        /// Over needs a header that is both checked and posted. It calls DAAdvanceRetailAct.Over
        /// directly instead of BLFormSureDomain, then logs the step as EnumLogType2.UnSure, dated
        /// with the stored sure_date.
        /// </summary>
        public void Over(DbFactory db, string id)
        {
            DAAdvanceRetailAct d = new DAAdvanceRetailAct();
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

            d.Over(db, id);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.UnSure, id, p.GetString("code"), curDate, JsonHelper.ModelToJson<DbObject>(p), "");

        }
    }
}
