using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Public.BusinessLogic;
using Cloud.Domain.BusinessLogic ;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 查询明细表逻辑层
    /// </summary>
    public class DSQuerySub : BaseBusiness
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="p"></param>
        public DSQuerySub(CloudParamEntity p)
        {
            // The parameters are assigned through self, unlike the other services, which assign
            // Params directly.
            this.self.Params = p;
        }
        
        /// <summary>
        /// 调用加工明细表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryMakeSub(DbFactory db, string code)
        {
            DAQuerySub cn = new DAQuerySub();
            return cn.queryMakeSub(db, code);
        }

        /// <summary>
        /// 调用配货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryPlanSub(DbFactory db, string code)
        {
            DAQuerySub cn = new DAQuerySub();

            return cn.queryPlanSub(db, code);
        }

        /// <summary>
        /// 调用入库单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryIndepotSub(DbFactory db, string code)
        {
            DAQuerySub cn = new DAQuerySub();

            return cn.queryIndepotSub(db, code);
        }

        /// <summary>
        /// 调用配调出库单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QuerySellSub(DbBase db, string code)
        {
            DAQuerySub cn = new DAQuerySub();

            return cn.querySellSub(db,code);
        }

        /// <summary>
        /// 调用移仓单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryOutindentsetSub(DbBase db, string code)
        {
            DAQuerySub cn = new DAQuerySub();

            return cn.queryOutindentsetSub(db, code);
        }

        /// <summary>
        /// 盘点
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryInventorySub(DbBase db, string code)
        {
            DAQuerySub cn = new DAQuerySub();

            return cn.queryInventorySub(db, code);
        }
        /// <summary>
        /// 箱明细   
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryStyleBoxSub(DbBase db, string code)
        {
            DAQuerySub cn = new DAQuerySub();

            return cn.queryStyleBoxSub(db, code);
        }

    }
}
