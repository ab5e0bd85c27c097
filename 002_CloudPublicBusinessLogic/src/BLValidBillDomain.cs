/*
 * Rebuilds per-bill report rows: for a given id it reads source rows from the base database
 * through DAValidBillDomain, deletes that id's existing rows in the stock database, then
 * bulk-inserts the fresh rows into a report table. Each bill kind (plan, plan-sked, indepot plan,
 * indepot, outdepot plan, outdepot) has a pair of methods: a Report method that deletes and
 * reloads, and a Ref method that only deletes. All inserts go through SqlBulkCopyInsert, which
 * turns any failure into a ResultException. The plan report alone runs on a new thread, with its
 * arguments packed into parm and runs serialized by a static lock.
 */
using System;
using System.Data;
using System.Threading;
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using Cloud.Public.Domain;
using Cloud.Public.BusinessLogic;

namespace Cloud.Public.BusinessLogic
{
    /// <summary>
    /// 进销存记录单据计划报表数据业务类
    /// </summary>
    public class BLValidBillDomain : BaseBusiness
    {
        /// <summary>
        /// 初始化进销存进货单计划报表数据(新线程)
        /// </summary>
        public void FormPlanReport(DbBase db, DbStock db2, string id)
        {
            Thread t = new Thread(FormPlanReportThread);
            // The calling thread blocks for one second here before the worker is started, and then
            // returns without waiting for the report work to finish.
            Thread.Sleep(1000);
            // A thread started with an object argument receives a single object, so the three
            // arguments travel together in one parm.
            parm p = new parm();
            p.db = db;
            p.db2 = db2;
            p.id = id;
            t.Start(p);
        }

        /// <summary>
        /// Static, so one lock is shared by every instance: at most one plan report rebuild runs at
        /// a time in the process, and later threads queue behind it.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// 进销存进货单计划报表数据Thread处理
        /// </summary>
        public void FormPlanReportThread(object obj)
        {
            lock (locker)
            {
                parm p = obj as parm;
                DAValidBillDomain da = new DAValidBillDomain();
                DataTable dt = da.GetPlanInfo(p.db, p.id);

                if (dt != null)
                {
                    // The using block disposes the passed-in p.db2 when the rebuild ends, so the
                    // caller gives up that connection; p.db is not disposed here.
                    using (DbStock db2 = p.db2)
                    {
                        // Deleting this id's rows before inserting makes a rerun replace the rows
                        // rather than add duplicates.
                        da.FormPlanDelete(db2, p.id);
                        string strTableName = "u_plan_data";
                        try
                        {
                            // Only a ResultException from the insert is caught; when it is, the
                            // rows deleted above are not restored.
                            SqlBulkCopyInsert(db2, strTableName, dt);
                        }
                        catch (ResultException)
                        {
                            // 后台线程中不再向外抛出异常
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初始化进销存进货单计划报表数据(引用线程)
        /// </summary>
        public void FormPlanReportRef(DbStock db2, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            // Disposes the DbStock the caller passed in, so the caller must not use it afterwards.
            using (DbStock db = db2)
            {
                // The Ref variant only clears this id's plan rows and loads nothing.
                da.FormPlanDelete(db, id);
            }
        }

        #region 计划配货单

        /// <summary>
        /// 初始化进销存计划配货单报表数据
        /// </summary>
        public void FormPlanskedReport(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            // Unlike the plan report, this runs on the caller's thread: source rows come from db
            // and the write uses a new stock connection from self.GetDbStock(), which is disposed
            // at the end.
            DataTable dt = da.GetPlanSkedInfo(db, id);

            // A null table skips the delete as well, so existing report rows for the id are kept.
            if (dt != null)
            {
                using (DbStock db2 = self.GetDbStock())
                {
                    da.FormPlanSkedDelete(db2, id);
                    string strTableName = "u_plansked_data";
                    // No catch here, so a ResultException from the insert reaches the caller after
                    // the delete has already run.
                    SqlBulkCopyInsert(db2, strTableName, dt);
                }
            }
        }

        /// <summary>
        /// 初始化进销存计划配货单报表数据(引用线程)
        /// </summary>
        public void FormPlanskedReportRef(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            using (DbStock db2 = self.GetDbStock())
            {
                // Clears this id's plan-sked rows on a fresh stock connection without reloading
                // them.
                da.FormPlanSkedDelete(db2, id);
            }
        }

        #endregion

        #region 进货明细

        /// <summary>
        /// 初始化进销存进退货计划单报表数据
        /// </summary>
        public void FormIndepotPlanReport(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            // Same delete-then-reload sequence as the plan-sked report, for the u_indepotplan_data
            // table.
            DataTable dt = da.GetIndepotPlanInfo(db, id);

            if (dt != null)
            {
                using (DbStock db2 = self.GetDbStock())
                {
                    da.FormIndepotPlanDelete(db2, id);
                    string strTableName = "u_indepotplan_data";
                    SqlBulkCopyInsert(db2, strTableName, dt);
                }
            }
        }

        /// <summary>
        /// 初始化进销存进退货计划单报表数据(引用线程)
        /// </summary>
        public void FormIndepotPlanReportRef(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            using (DbStock db2 = self.GetDbStock())
            {
                da.FormIndepotPlanDelete(db2, id);
            }
        }

        /// <summary>
        /// 初始化进销存进货单报表数据
        /// </summary>
        public void FormIndepotReport(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            // Same sequence, writing into u_indepot_data.
            DataTable dt = da.GetIndepotInfo(db, id);

            if (dt != null)
            {
                using (DbStock db2 = self.GetDbStock())
                {
                    da.FormIndepotDelete(db2, id);
                    string strTableName = "u_indepot_data";
                    SqlBulkCopyInsert(db2, strTableName, dt);
                }
            }
        }

        /// <summary>
        /// 初始化进销存进货单报表数据(引用线程)
        /// </summary>
        public void FormIndepotReportRef(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            using (DbStock db2 = self.GetDbStock())
            {
                da.FormIndepotDelete(db2, id);
            }
        }

        #endregion

        #region 退货明细

        /// <summary>
        /// 初始化进销存出退货计划单报表数据
        /// </summary>
        public void FormOutdepotPlanReport(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            // Same sequence, writing into u_outdepotplan_data.
            DataTable dt = da.GetOutdepotPlanInfo(db, id);

            if (dt != null)
            {
                using (DbStock db2 = self.GetDbStock())
                {
                    da.FormOutdepotPlanDelete(db2, id);
                    string strTableName = "u_outdepotplan_data";
                    SqlBulkCopyInsert(db2, strTableName, dt);
                }
            }
        }

        /// <summary>
        /// 初始化进销存出退货计划单报表数据(引用线程)
        /// </summary>
        public void FormOutdepotPlanReportRef(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            using (DbStock db2 = self.GetDbStock())
            {
                da.FormOutdepotPlanDelete(db2, id);
            }
        }

        /// <summary>
        /// 初始化进销存出退货单报表数据
        /// </summary>
        public void FormOutdepotReport(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            // Same sequence, writing into u_outdepot_data.
            DataTable dt = da.GetOutdepotInfo(db, id);

            if (dt != null)
            {
                using (DbStock db2 = self.GetDbStock())
                {
                    da.FormOutdepotDelete(db2, id);
                    string strTableName = "u_outdepot_data";
                    SqlBulkCopyInsert(db2, strTableName, dt);
                }
            }
        }

        /// <summary>
        /// 初始化进销存出退货单报表数据(引用线程)
        /// </summary>
        public void FormOutdepotReportRef(DbBase db, string id)
        {
            DAValidBillDomain da = new DAValidBillDomain();
            using (DbStock db2 = self.GetDbStock())
            {
                // Clears this id's outdepot rows without reloading them.
                da.FormOutdepotDelete(db2, id);
            }
        }
        #endregion
        /// <summary>
        /// 数据插入临时表
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="dtData"></param>
        public void SqlBulkCopyInsert(DbStock db, string strTableName, DataTable dtData)
        {
            CloudDataEntity cedata = new CloudDataEntity();
            try
            {
                // Writes the whole table in one UpdateBatch call against the given stock
                // connection; this method leaves the connection open.
                db.UpdateBatch(strTableName, dtData);
            }
            catch (Exception e)
            {
                // Any exception is rewrapped as a ResultException that carries only the original
                // message.
                throw new ResultException(e.Message);
            }
        }

        /// <summary>
        /// Carries the arguments for FormPlanReportThread; an object that is not a parm arrives
        /// there as null.
        /// </summary>
        public class parm
        {
            public DbBase db { set; get; }
            public DbStock db2 { set; get; }
            public string id { set; get; }
        }
    }
}
