/*
 * Reads the header and detail lines of six bill types (transfer plans, purchase plans, warehouse
 * transfer plans, transfers, warehouse return plans, returns) and deletes each type's rows from
 * its matching *_data table. Each Get method runs the same query shape against a different
 * header/sub table pair, so callers get the same column layout whichever bill type they pass.
 * Reads go through a DbBase, while deletes go through a DbStock. The class keeps no state, so the
 * methods can be called in any order.
 */
using Cloud.Public;
using System.Data;
using Cloud.Public.DataAccess;

namespace Cloud.Public.BusinessLogic
{
    /// <summary>
    /// 单据数据处理,泛型实例
    /// </summary>
    public class DAValidBillDomain
    {
        #region 调拨计划单
        /// <summary>
        /// 调拨计划单单据头档
        /// </summary>
        public DataTable GetPlanInfo(DbBase db, string id)
        {
            // Gives one row per detail line, with the header columns repeated on each row and
            // detail rows joined where b.code equals the header id. Because the join is INNER, a
            // header that has no detail lines, or an unknown id, gives an empty table. supplier_id
            // and depot_id are renamed setdpt_id and getdpt_id so that all six bill types share
            // the same column names.
            return db.QueryTable(@"SELECT a.id,a.supplier_id AS setdpt_id,a.depot_id AS getdpt_id,a.sure_date,b.style_id,b.color_id,b.size_id,b.nums,b.j_price,b.x_price,b.s_price,b.j_price,b.discount
FROM dbo.u_plan a
INNER JOIN u_plansub b ON a.id=b.code
WHERE a.id=@id", new { id = id });
        }

        /// <summary>
        /// 删除需求推算数据库
        /// </summary>
        public void FormPlanDelete(DbStock db, string id)
        {
            // Removes every u_plan_data row whose id column equals the bill id. Only this
            // plan-data table is touched, and the bill itself stays in place.
            db.Delete("dbo.u_plan_data", new { id = id });
        }

        #endregion 调拨计划单

        #region 进货计划单
        /// <summary>
        /// 市场需求计划单单据头档
        /// </summary>
        public DataTable GetPlanSkedInfo(DbBase db, string id)
        {
            // Same query shape as GetPlanInfo, run against u_plansked and u_planskedsub, so the
            // result has the same setdpt_id/getdpt_id columns.
            return db.QueryTable(@"SELECT a.id,a.supplier_id AS setdpt_id,a.depot_id AS getdpt_id,a.sure_date,b.style_id,b.color_id,b.size_id,b.nums,b.j_price,b.x_price,b.s_price,b.j_price,b.discount
FROM dbo.u_plansked a
INNER JOIN u_planskedsub b ON a.id=b.code
WHERE a.id=@id", new { id = id });
        }

        /// <summary>
        /// 删除需求推算数据库
        /// </summary>
        public void FormPlanSkedDelete(DbStock db, string id)
        {
            // Deletes the rows of u_plansked_data that belong to this purchase-plan id.
            db.Delete("u_plansked_data", new { id = id });
        }

        #endregion 进货计划单

        #region 仓库调拨计划单

        /// <summary>
        /// 调拨计划单单据头档
        /// </summary>
        public DataTable GetIndepotPlanInfo(DbBase db, string id)
        {
            // Same query shape as GetPlanInfo, run against the warehouse transfer plan tables
            // u_indepotplan and u_indepotplansub.
            return db.QueryTable(@"SELECT a.id,a.supplier_id AS setdpt_id,a.depot_id AS getdpt_id,a.sure_date,b.style_id,b.color_id,b.size_id,b.nums,b.j_price,b.x_price,b.s_price,b.j_price,b.discount
FROM dbo.u_indepotplan a
INNER JOIN u_indepotplansub b ON a.id=b.code
WHERE a.id=@id", new { id = id });
        }

        /// <summary>
        /// 删除需求推算数据库
        /// </summary>
        public void FormIndepotPlanDelete(DbStock db, string id)
        {
            // Deletes the rows of u_indepotplan_data that match the given id.
            db.Delete("u_indepotplan_data", new { id = id });
        }

        #endregion 仓库调拨计划单

        #region 调拨单
        /// <summary>
        /// 调拨单单据头档
        /// </summary>
        public DataTable GetIndepotInfo(DbBase db, string id)
        {
            // Same query shape as GetPlanInfo, run against the transfer bill tables u_indepot and
            // u_indepotsub.
            return db.QueryTable(@"SELECT a.id,a.supplier_id AS setdpt_id,a.depot_id AS getdpt_id,a.sure_date,b.style_id,b.color_id,b.size_id,b.nums,b.j_price,b.x_price,b.s_price,b.j_price,b.discount
FROM dbo.u_indepot a
INNER JOIN u_indepotsub b ON a.id=b.code
WHERE a.id=@id", new { id = id });
        }

        /// <summary>
        /// 删除需求推算数据库
        /// </summary>
        public void FormIndepotDelete(DbStock db, string id)
        {
            // Deletes the rows of u_indepot_data that match the given id.
            db.Delete("u_indepot_data", new { id = id });
        }
        #endregion 调拨单

        #region 仓库退货计划单
        /// <summary>
        /// 退货计划单单据头档
        /// </summary>
        public DataTable GetOutdepotPlanInfo(DbBase db, string id)
        {
            // Same query shape as GetPlanInfo, run against the warehouse return plan tables
            // u_outdepotplan and u_outdepotplansub.
            return db.QueryTable(@"SELECT a.id,a.supplier_id AS setdpt_id,a.depot_id AS getdpt_id,a.sure_date,b.style_id,b.color_id,b.size_id,b.nums,b.j_price,b.x_price,b.s_price,b.j_price,b.discount
FROM dbo.u_outdepotplan a
INNER JOIN u_outdepotplansub b ON a.id=b.code
WHERE a.id=@id", new { id = id });
        }

        /// <summary>
        /// 删除需求推算数据库
        /// </summary>
        public void FormOutdepotPlanDelete(DbStock db, string id)
        {
            // Deletes the rows of u_outdepotplan_data that match the given id.
            db.Delete("u_outdepotplan_data", new { id = id });
        }
        #endregion 仓库退货计划单

        #region 退换货单
        /// <summary>
        /// 退换货单单据头档
        /// </summary>
        public DataTable GetOutdepotInfo(DbBase db, string id)
        {
            // Same query shape as GetPlanInfo, run against the return/exchange tables u_outdepot
            // and u_outdepotsub.
            return db.QueryTable(@"SELECT a.id,a.supplier_id AS setdpt_id,a.depot_id AS getdpt_id,a.sure_date,b.style_id,b.color_id,b.size_id,b.nums,b.j_price,b.x_price,b.s_price,b.j_price,b.discount
FROM dbo.u_outdepot a
INNER JOIN u_outdepotsub b ON a.id=b.code
WHERE a.id=@id", new { id = id });
        }

        /// <summary>
        /// 删除需求推算数据库
        /// </summary>
        public void FormOutdepotDelete(DbStock db, string id)
        {
            // Deletes the rows of u_outdepot_data that match the given id.
            db.Delete("u_outdepot_data", new { id = id });
        }
        #endregion 退换货单


    }
}
