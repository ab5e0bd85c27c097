/*
 * Drives stock movement for whole bills and holds helpers that read and write one depot, style,
 * color and size stock row. The public in and out methods store the caller's parameters on this
 * object. Both then hand the bill id to the same data-access routine, with a direction flag that
 * tells them apart. The private helpers load a stock row into a StyleStock with zero defaults and
 * write it back with an update or an insert, chosen by its exists flag. They also append the
 * transaction records it carries.
 */
using System.Text;
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.domain;


namespace Cloud.Public.BusinessLogic.domain
{
    public class BLStockDomain : BaseBusiness
    {
        /// <summary>
        /// 单据入库
        /// </summary>
        /// <param name="db">上下文</param>
        /// <param name="id">入库单ID</param>
        /// <param name="p">当前登录用户信息</param>
        public void FormIndepotIn(DbBase db, string id, CloudParamEntity p)
        {
            // Stores the caller's parameters on this object so that base-class members see the
            // same user; the data-access call below also receives p directly.
            this.Params = p;
            DAStockDomain dastock = new DAStockDomain();
            // Only the StyleStockTransactionIO value separates stock-in from stock-out; both go
            // through DAStockDomain.FormIndepotIn.
            dastock.FormIndepotIn(db, id, p, StyleStockTransactionIO.IN);
        }

        /// <summary>
        /// 单据出库
        /// </summary>
        /// <param name="db">上下文</param>
        /// <param name="id">入库单ID</param>
        /// <param name="p">当前登录用户信息</param>
        public void FormIndepotOut(DbBase db, string id, CloudParamEntity p)
        {
            this.Params = p;
            DAStockDomain dastock = new DAStockDomain();
            // Reuses the stock-in routine, passing OUT so the data-access layer applies the bill
            // in the other direction.
            dastock.FormIndepotIn(db, id, p, StyleStockTransactionIO.OUT);
        }

        /// <summary>
        /// 获得指定款号的库存信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <param name="color_id"></param>
        /// <param name="size_id"></param>
        /// <returns></returns>
        private StyleStock GetStyleStock(DbBase db, string depot_id, string style_id, string color_id, string size_id)
        {
            DAStockDomain dastock = new DAStockDomain();
            // Looks up the single stock row for this depot, style, color and size; only the first
            // returned row is used.
            DbArray da = dastock.GetStock(db, depot_id, style_id, color_id, size_id);
            // Starts with a freshly generated id and zero quantities, which stand when no stock
            // row exists yet.
            string id = self.NewId;
            int k_num = 0;
            int kf_num = 0;
            int kx_num = 0;
            int p_num = 0;
            int zt_num = 0;
            bool exists = false;

            // A null result and an empty result are handled the same way: both give a zeroed
            // StyleStock with exists false.
            if (da != null && da.Count > 0)
            {
                id = da[0].GetString("id");
                // A blank or null column reads as 0 rather than being parsed, so a row whose k_num
                // is empty yields k_num = 0.
                k_num = string.IsNullOrEmpty(da[0].GetString("k_num")) ? 0 : da[0].GetInt32("k_num");
                kf_num = string.IsNullOrEmpty(da[0].GetString("kf_num")) ? 0 : da[0].GetInt32("kf_num");
                kx_num = string.IsNullOrEmpty(da[0].GetString("kx_num")) ? 0 : da[0].GetInt32("kx_num");
                zt_num = string.IsNullOrEmpty(da[0].GetString("zt_num")) ? 0 : da[0].GetInt32("zt_num");
                p_num = string.IsNullOrEmpty(da[0].GetString("p_num")) ? 0 : da[0].GetInt32("p_num");
                exists = true;
            }

            // The exists flag set here tells UpdateStock whether to update the row or insert a new
            // one.
            return new StyleStock(id, depot_id, style_id, color_id, size_id, k_num, kf_num, kx_num, p_num, zt_num, exists);
        }

        /// <summary>
        /// 更新指定款号的库存信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="stock"></param>
        private void UpdateStock(DbBase db, StyleStock stock)
        {
            DAStockDomain dastock = new DAStockDomain();
            // A stock object loaded from an existing row is updated in place, matched by its id.
            if (stock.exists)
            {
                // Writes all five quantities as absolute values, so the StyleStock must hold final
                // totals, not deltas.
                dastock.UpdateStock(db, new { k_num = stock.k_num, p_num = stock.p_num, kf_num=stock.kf_num,kx_num=stock.kx_num,zt_num= stock.zt_num}, new { id = stock.id });
            }
            else
            {
                // The inserted row gets a newly generated self.NewId rather than the id held in
                // stock.
                dastock.InsertStock(db, new
                {
                    id = self.NewId,
                    depot_id = stock.depot_id,
                    style_id = stock.style_id,
                    color_id = stock.color_id,
                    size_id = stock.size_id,
                    k_num = stock.k_num,
                    p_num = stock.p_num,
                    kf_num = stock.kf_num,
                    kx_num = stock.kx_num,
                    zt_num = stock.zt_num
                });
            }
        }

        /// <summary>
        /// 更新指定款号的库存流水账
        /// </summary>
        /// <param name="db"></param>
        /// <param name="stock"></param>
        private void UpdateStockRecords(DbBase db, StyleStock stock)
        {
            DAStockDomain dastock = new DAStockDomain();
            // Writes one ledger row per record the StyleStock has collected; an empty list writes
            // nothing.
            foreach (StyleStockTransactionRecord item in stock.StockTranRecords)
            {
                dastock.InsertStockRecord(db, item);
            }
        }
    }
}
