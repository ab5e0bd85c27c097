/*
 * Handles packing (box) records for documents. It deletes them by a window record id, inserts box
 * headers and lines, reads and refreshes box counts, and rewrites a document's detail quantities
 * from its packing lines. Every method creates its own DAFormTmBoxPublic and runs all work on the
 * db the caller passes in, so nothing is kept between calls. The Update methods share one order:
 * ExistsTmBox guards, clearSubNums zeroes the document's detail table, each packing line from
 * getTmboxSub is written back, and a BLRefreshSummary call recomputes the totals.
 */
using System.Collections.Generic;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.form;
using Cloud.Public.BusinessLogic.domain;

namespace Cloud.Public.BusinessLogic.form
{
    /// <summary>
    /// Business wrapper over DAFormTmBoxPublic. Methods typed with DbBase cast it to DbFactory
    /// before reaching the data layer.
    /// </summary>
    public class BLFormTmBoxPublic : BaseBusiness
    {
        #region 公共方法

        /// <summary>
        /// 根据窗口ID 主键，删除对应的数据包数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        public void Del(DbFactory db, string cz_id)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            // The stored id is looked up from cz_id first. A null, empty or whitespace result
            // means nothing is stored, and the delete is skipped rather than run with a blank key.
            string id = _DAFormTmBoxPublic.getId(db, cz_id);
            if (!string.IsNullOrWhiteSpace(id))
            {
                _DAFormTmBoxPublic.del(db, id);
            }
        }

        /// <summary>
        /// 根据窗口ID 主键，批量删除对应的数据包数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        public void BatchDel(DbFactory db, string cz_id)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            DbArray arr = _DAFormTmBoxPublic.getbatchId(db, cz_id);
            // The id field of each returned row is joined with "','" between items, so rows a and
            // b give a','b, and batchdel receives that as one string.
            string ids = sfStringHelper.GetArrayJoinStr(arr, "id", "','");
            // With no matching rows the joined string is blank and no batch delete is issued.
            if (!string.IsNullOrWhiteSpace(ids))
            {
                _DAFormTmBoxPublic.batchdel(db, ids);
            }
        }

        /// <summary>
        /// 新增包
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addtmbox(DbBase db, object data)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            // The DbBase argument is cast to DbFactory, so passing any other kind of DbBase throws
            // InvalidCastException before anything is inserted.
            _DAFormTmBoxPublic.addtmbox((DbFactory)db, data);
        }

        /// <summary>
        /// 新增包
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addtmboxsub(DbBase db, object data)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            // Lines are inserted through the same cast as headers, independently of addtmbox, so
            // the caller decides the order of header and line inserts.
            _DAFormTmBoxPublic.addtmboxsub((DbFactory)db, data);
        }

        /// <summary>
        /// 获取包数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public int getBox(DbBase db, string cz_id)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            // Returns the box count the data layer reads for cz_id. updateBoxSummary below is the
            // write side, keyed by a document id instead.
            return _DAFormTmBoxPublic.getBox((DbFactory)db, cz_id);
        }

        /// <summary>
        /// 更新包数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void updateBoxSummary(DbBase db, string id)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            _DAFormTmBoxPublic.updateBoxSummary((DbFactory)db, id);
        }

        /// <summary>
        /// 进仓单明细装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateIndepot(DbFactory db, string id)
        {
            // Must run first: without a packing record this throws ResultException, and the detail
            // table is left untouched.
            ExistsTmBox(db, id);

            // Quantities on u_indepotsub are zeroed before the rewrite, so detail rows with no
            // matching packing line end at zero instead of keeping their old counts.
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums(db, "u_indepotsub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                // Each packing line is tagged with the document id before updateIndepotSub uses
                // it. The same id is also passed as the separate parameter.
                o.Add("id", id);
                _DAFormTmBoxPublic.updateIndepotSub(db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            // Totals are recomputed only after every detail row is rewritten, so the summary
            // reflects the final packed quantities.
            blRefreshSummary.RefreshIndepot(db, id);

        }

        /// <summary>
        /// 出仓单明细装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateOutdepot(DbFactory db, string id)
        {
            // Same guard, clear, rewrite and refresh order as UpdateIndepot, applied to
            // u_outdepotsub and finished with RefreshOutdepot.
            ExistsTmBox(db, id);

            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums(db, "u_outdepotsub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                o.Add("id", id);
                _DAFormTmBoxPublic.updateOutdepotSub(db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            blRefreshSummary.RefreshOutdepot(db, id);

        }

        /// <summary>
        /// 发货单明细装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateOutindentsq(DbBase db, string id)
        {

            // Follows the UpdateIndepot sequence on u_outindentsqsub. Here db arrives as DbBase
            // and is cast to DbFactory where clearSubNums needs one.
            ExistsTmBox(db, id);

            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();

            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums((DbFactory)db, "u_outindentsqsub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                o.Add("id", id);
                _DAFormTmBoxPublic.updateOutindentsqSub(db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            blRefreshSummary.RefreshOutindentsq(db, id);


        }

        /// <summary>
        /// 批发销售明细装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateSell(DbFactory db, string id)
        {
            // Same sequence on u_sellsub, with RefreshSell recomputing the totals once all rows
            // are rewritten.
            ExistsTmBox(db, id);

            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums(db, "u_sellsub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                o.Add("id", id);
                _DAFormTmBoxPublic.updateSellSub(db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            blRefreshSummary.RefreshSell(db, id);

        }

        /// <summary>
        /// 加工发出明细装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateOutindentset(DbBase db, string id)
        {
            // Same sequence on u_outindentsetsub. Both the clear step and each row update cast db
            // to DbFactory.
            ExistsTmBox(db, id);

            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums((DbFactory)db, "u_outindentsetsub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                o.Add("id", id);
                _DAFormTmBoxPublic.updateOutindentsetSub((DbFactory)db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            blRefreshSummary.RefreshOutindentset(db, id);
        }

        /// <summary>
        /// 调拨单装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateMoveset(DbBase db, string id)
        {
            // Works on u_movesub and refreshes with RefreshMove, using the same guard, clear,
            // rewrite and refresh order.
            ExistsTmBox(db, id);

            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums((DbFactory)db, "u_movesub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                o.Add("id", id);
                _DAFormTmBoxPublic.updateMovesetSub((DbFactory)db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            blRefreshSummary.RefreshMove(db, id);
        }

        /// <summary>
        /// 批发销货单装箱更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateMsellset(DbBase db, string id)
        {
            // Same sequence on u_msellsub, finished by RefreshMsell.
            ExistsTmBox(db, id);

            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            //清空明细数量
            _DAFormTmBoxPublic.clearSubNums((DbFactory)db, "u_msellsub", id);

            //更新明细数量
            foreach (DbObject o in (List<DbObject>)getTmboxSub(db, id))
            {
                o.Add("id", id);
                _DAFormTmBoxPublic.updateMsellsetSub(db, id, o);
            }

            //刷新汇总
            BLRefreshSummary blRefreshSummary = new BLRefreshSummary();
            blRefreshSummary.RefreshMsell(db, id);
        }
        #endregion

        #region 逻辑方法
        /// <summary>
        /// Guard shared by every Update method. It only checks existence through existsTmbox for
        /// the document id and returns nothing.
        /// </summary>
        private void ExistsTmBox(DbFactory db, string id)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            if (!_DAFormTmBoxPublic.existsTmbox(db, id))
            {
                // The message tells the user that no packing list has been entered, so the
                // operation is refused.
                throw new ResultException("没有录入装箱单，不允许此操作！");
            }
        }

        /// <summary>
        /// Returns the packing lines for document id. The Update methods cast the result to
        /// List&lt;DbObject&gt; to iterate it and add the id field to each row.
        /// </summary>
        private DbArray getTmboxSub(DbFactory db, string id)
        {
            DAFormTmBoxPublic _DAFormTmBoxPublic = new DAFormTmBoxPublic();
            return _DAFormTmBoxPublic.getTmboxsub(db, id);
        }
        #endregion

    }
}
