/*
 * Refreshes stored summaries for business forms, with one public method per form kind, each taking
 * the database handle and a form id. Most methods build a DARefreshSummary and call its matching
 * refresh method, passing db and id unchanged; a few call DAFormSubPublic instead. Three methods,
 * for vip balance, order footer and order PC, work in two steps: they read totals from
 * DAFormSubPublic for the id, then write them through DARefreshSummary. No method returns a value
 * or checks id here, and every call makes a fresh data-access object, so no state is shared
 * between calls.
 */
using Cloud.Public.DataAccess.domain;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.form;

namespace Cloud.Public.BusinessLogic.domain
{
    public class BLRefreshSummary
    {
        #region 销售单-开单
        public void RefreshTicket(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshTicket2(db, id);
        }
        #endregion

        #region 盘点单
        public void RefreshInventory(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshInventory2(db, id);
        }
        #endregion

        #region 配货方案
        public void RefreshPlan(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshPlan2(db, id);
        }
        #endregion

        #region 生产制单
        public void RefreshMake(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshMake2(db, id);
        }
        #endregion


        #region 配货单
        public void RefreshPlansked(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshPlansked2(db, id);
        }
        #endregion

        #region 销售结算
        /// <summary>
        /// Calls refreshSellJh, a name without the 2 ending its neighbours use.
        /// </summary>
        public void RefreshSellJh(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshSellJh(db, id);
        }
        #endregion
        #region 入货商品确认单
        public void RefreshIndepotplan(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshIndepotplan2(db, id);
        }
        #endregion
        #region 入货业务单
        public void RefreshIndepot(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshIndepot2(db, id);
        }
        #endregion

        #region 出货货商品确认单
        public void RefreshOutdepotplan(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshOutdepotplan2(db, id);
        }
        #endregion

        #region 出货业务单
        public void RefreshOutdepot(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshOutdepot2(db, id);
        }
        #endregion

        #region 调入单
        public void RefreshIndent(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshIndent2(db, id);
        }
        #endregion

        #region 补货指标分配单
        public void RefreshQuota(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshQuota2(db, id);
        }
        #endregion

        #region 销售单
        /// <summary>
        /// Goes to DAFormSubPublic.refreshSell2, not DARefreshSummary, so changes to sell totals
        /// belong in that class.
        /// </summary>
        public void RefreshSell(DbFactory db, string id)
        {
            DAFormSubPublic da = new DAFormSubPublic();
            da.refreshSell2(db, id);
        }
        #endregion

        #region 调拨商品确认单
        public void RefreshMoveplan(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshMoveplan2(db, id);
        }
        #endregion
        #region 调拨业务单
        /// <summary>
        /// Delegates to refreshMoveset2, whose name differs from this method's.
        /// </summary>
        public void RefreshMove(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshMoveset2(db, id);
        }
        #endregion
        #region 仓位商品销售
        public void RefreshMsell(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshMsell2(db, id);
        }
        #endregion
        #region 入仓配货申请
        /// <summary>
        /// Calls RefreshOutindentsq2, capitalised unlike the other data-access names.
        /// </summary>
        public void RefreshOutindentsq(DbFactory db,string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.RefreshOutindentsq2(db, id);
        }
        #endregion
        #region 入仓配货核对
        /// <summary>
        /// Like RefreshSell, this delegates to DAFormSubPublic rather than DARefreshSummary.
        /// </summary>
        public void RefreshOutindentchk(DbFactory db,string id)
        {
            DAFormSubPublic da = new DAFormSubPublic();
            da.refreshOutindentchk2(db, id);
        }
        #endregion
        #region 入仓配货明细
        /// <summary>
        /// RefreshOutindentset and RefreshOutindent share a region label but call different
        /// methods, refreshOutindentset2 and refreshOutindent2.
        /// </summary>
        public void RefreshOutindentset(DbFactory db,string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshOutindentset2(db,id);
        }
        #endregion 
        #region 入仓配货明细
        public void RefreshOutindent(DbFactory db,string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshOutindent2(db, id);
        }
        #endregion

        #region 积分金额充值单刷新汇总
        /// <summary>
        /// Reads zsums and wsums for the id through getvipbalanceSummary, then passes them as
        /// decimals to refreshVipBalance. The read must come first because the write uses its
        /// values.
        /// </summary>
        public void RefreshVipBalanceRecord(DbFactory db,string id)
        {
            DAFormSubPublic da = new DAFormSubPublic();
            var item=da.getvipbalanceSummary(db, id);
            DARefreshSummary dam = new DARefreshSummary();
            dam.refreshVipBalance(db, id, new { 
            zsums=item.GetDecimal("zsums"),
            wsums=item.GetDecimal("wsums")
            });
        }
        #endregion

        #region 订单管理刷新订单汇总-基础信息
        /// <summary>
        /// Reads footer totals with getOrderFooter and writes the same six fields through
        /// refreshOrderFooter. znums is read as a 32-bit integer and the five sums as decimals, so
        /// the anonymous object's field names must match what refreshOrderFooter expects.
        /// </summary>
        public void RefreshOrderFooter(DbFactory db, string id)
        {
            DAFormSubPublic da = new DAFormSubPublic();
            var item = da.getOrderFooter(db, id);
            DARefreshSummary dam = new DARefreshSummary();
            dam.refreshOrderFooter(db, id, new
            {
                
                znums= item.GetInt32("znums"),
                spsums= item.GetDecimal("spsums"),
                xpsums= item.GetDecimal("xpsums"),
                jcsums= item.GetDecimal("jcsums"),
                jpsums= item.GetDecimal("jpsums"),
                fcalcsums= item.GetDecimal("fcalcsums"),
                
            });
        }
        #endregion

        #region 收货单-订单业务
        public void RefreshRetail(DbFactory db,string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshRetail2(db, id);
        }
        #endregion
        #region 订货单-订单业务-刷新明细
        /// <summary>
        /// Same shape as RefreshOrderFooter, but reads through getOrderPC and carries a seventh
        /// field, pay_hx_sums, on to refreshOrderPC.
        /// </summary>
        public void RefreshOrderPC(DbFactory db, string id)
        {
            DAFormSubPublic da = new DAFormSubPublic();
            var item = da.getOrderPC(db, id);
            DARefreshSummary dam = new DARefreshSummary();
            dam.refreshOrderPC(db, id, new
            {
                znums = item.GetInt32("znums"),
                spsums = item.GetDecimal("spsums"),
                xpsums = item.GetDecimal("xpsums"),
                jcsums = item.GetDecimal("jcsums"),
                jpsums = item.GetDecimal("jpsums"),
                fcalcsums = item.GetDecimal("fcalcsums"),
                pay_hx_sums=item.GetDecimal("pay_hx_sums")

            });
        }

        #endregion
        #region 销售订货申请单
        /// <summary>
        /// Calls refreshIndentSq, with no 2 suffix.
        /// </summary>
        public void RefreshIndentSq(DbFactory db, string id)
        {
            DARefreshSummary da = new DARefreshSummary();
            da.refreshIndentSq(db, id);
        }
        #endregion
    }
}
