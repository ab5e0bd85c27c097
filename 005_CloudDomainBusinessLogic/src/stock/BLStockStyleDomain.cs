/*
 * Applies per-item stock count changes for one depot, chosen when the object is built. StockIn and
 * StockOut walk a list of item rows and call the same updateStock for each, passing five counters.
 * StockOut passes each counter negated, so a single update routine handles both adding and
 * removing stock.
 */
using Cloud.Domain.DataAccess.stock;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Domain.BusinessLogic.stock
{
    public class BLStockStyleDomain:BaseBusiness
    {
        /// <summary>
        /// Depot for every update made by this instance; it is set only in the constructor.
        /// </summary>
        private string depot_id { get; set; }
        public BLStockStyleDomain(string depot_id)
        {
            this.depot_id = depot_id;
        }
        /// <summary>
        /// 商品入库
        /// </summary>
        /// <param name="list"></param>
        public void StockIn(DbFactory db,DbArray list)
        {
            // A blank depot makes the whole call a silent no-op; no row is touched.
            if (string.IsNullOrWhiteSpace(depot_id)) return; //没有提供店铺号
            DAStockStyleDomain dao = new DAStockStyleDomain();
            // One updateStock call per row; nothing here groups the rows into a single batch.
            foreach (DbObject item in list)
            {
                // Rows with no clothing_id are skipped, and the remaining rows are still
                // processed.
                if (string.IsNullOrWhiteSpace(item.GetString("clothing_id"))) continue;
                //自动初始化库存
                dao.updateStock(db,
                    new
                    {
                        depot_id = this.depot_id,
                        clothing_id = item.GetString("clothing_id"),
                        k_num = item.GetInt32("k_num"),                         //开单数
                        p_num = item.GetInt32("p_num"),                         //配货数
                        kf_num = item.GetInt32("kf_num"),                       //款发数
                        kx_num = item.GetInt32("kx_num"),                       //款销数
                        zt_num = item.GetInt32("zt_num")                        //在途数
                    });
            }
        }
        /// <summary>
        /// 商品出库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="list"></param>
        public void StockOut(DbFactory db,DbArray list)
        {
            if (string.IsNullOrWhiteSpace(depot_id)) return; //没有提供店铺号
            DAStockStyleDomain dao = new DAStockStyleDomain();
            // Same walk as StockIn, but every counter is multiplied by -1; for example, a row with
            // k_num 3 and zt_num 0 is sent as -3 and 0.
            foreach (DbObject item in list)
            {
                // Rows with no clothing_id are skipped, as in StockIn.
                if (string.IsNullOrWhiteSpace(item.GetString("clothing_id"))) continue;
                //自动初始化库存
                dao.updateStock(db,
                    new
                    {
                        depot_id = this.depot_id,
                        clothing_id = item.GetString("clothing_id"),
                        k_num = -1 * item.GetInt32("k_num"),                         //开单数
                        p_num = -1 * item.GetInt32("p_num"),                         //配货数
                        kf_num = -1 * item.GetInt32("kf_num"),                       //款发数
                        kx_num = -1 * item.GetInt32("kx_num"),                       //款销数
                        zt_num = -1 * item.GetInt32("zt_num")                        //在途数
                    });
            }
        }
    }
}
