/*
 * Adds quantity deltas to five counters of the b_stock row for one depot and clothing item in a
 * single update statement.
 */
using Cloud.Public;
namespace Cloud.Domain.DataAccess
{
    namespace stock
    {
        public class DAStockStyleDomain
        {
            public void updateStock(DbFactory db, object where)
            {
                // isnull on both sides treats a null counter or a null delta as 0, so a null k_num
                // plus @k_num 5 gives 5.
                const string sql = @"update b_stock 
set k_num = isnull(k_num,0)+isnull(@k_num,0),
    p_num = isnull(p_num,0)+isnull(@p_num,0),
    kf_num = isnull(kf_num,0)+isnull(@kf_num,0),
    kx_num = isnull(kx_num,0)+isnull(@kx_num,0),
    zt_num = isnull(zt_num,0)+isnull(@zt_num,0)
where depot_id = @depot_id and clothing_id=@clothing_id;";
                // where must supply depot_id, clothing_id and the five delta parameters; if no row
                // matches, no row changes and none is created.
                db.Execute(sql,where);
            }
        }
    }
}
