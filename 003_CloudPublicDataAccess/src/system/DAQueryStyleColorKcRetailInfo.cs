/*
 * Queries the size-level figures for one style and color in one depot. Each method takes a
 * DbFactory and ids, binds them as named parameters and returns the rows as a DbArray. The first
 * method lists the active sizes of the style in display order. Most of the other methods return
 * rows of sizeid and nums, so their results line up per size. The last method returns a single
 * date instead. No state is kept between calls, and the methods can be called in any order.
 */
using System.Linq;
using System.Text;

using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.system
{
    /// <summary>
    /// 工具-款色零售库存信息DA
    /// </summary>
    public class DAQueryStyleColorKcRetailInfo
    {
        #region 查询款色网等信息
        /// <summary>
        /// 返回款色信息
        /// </summary>
        /// <param name="db"><see cref="DbFactory"/></param>
        /// <param name="style_id">款id</param>
        public DbArray getStyleColorObject(DbFactory db, string style_id)
        {
            // Only active size links (states = 1) are kept, and ties in showorder fall back to
            // sizeid. For example, showorder 1, 1, 2 with sizeids S, M, L gives size_order 1 for
            // M, 2 for S and 3 for L.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY b.showorder,b.sizeid) AS size_order,b.sizeid
		FROM b_stylesubs a,b_size b
		WHERE a.style_id=@style_id
			AND a.states = 1
			AND a.size_id=b.id";
            return db.Query(sql, new { style_id = style_id });
        }
        /// <summary>
        /// 查询库存余数
        /// </summary>
        public DbArray getDepotStyleColork_num(DbFactory db, string depot_id, string style_id, string color_id)
        {
            // Unlike the in-transit and sales queries, there is no GROUP BY here. One row comes
            // back per matching stock record, not one per size.
            string sql = @"SELECT b.sizeid,a.k_num AS nums
FROM dbo.b_stock(NOLOCK) a,dbo.b_clothing(NOLOCK) b
WHERE a.clothing_id=b.id 
    AND a.depot_id=@depot_id and b.style_id=@style_id AND b.color_id = @color_id;";
            return db.Query(sql, new { depot_id = depot_id, style_id = style_id, color_id = color_id });
        }

        /// <summary>
        /// 查询订货余数
        /// </summary>
        public DbArray getDepotStyleColorp_num(DbFactory db, string depot_id, string style_id, string color_id)
        {
            // This is the same shape as the k_num query, reading p_num instead, also ungrouped.
            string sql = @"SELECT b.sizeid,a.p_num AS nums
FROM dbo.b_stock(NOLOCK) a,dbo.b_clothing(NOLOCK) b
WHERE a.clothing_id=b.id 
    AND a.depot_id=@depot_id and b.style_id=@style_id AND b.color_id = @color_id;";
            return db.Query(sql, new { depot_id = depot_id, style_id = style_id, color_id = color_id });
        }

        /// <summary>
        /// 查询在途
        /// </summary>
        public DbArray getDepotStyleColorz_num(DbFactory db, string depot_id, string style_id, string color_id)
        {
            // zt_num is summed per sizeid, so several stock records of the same size collapse into
            // one row.
            string sql = @"SELECT b.sizeid,sum(a.zt_num) AS nums
FROM dbo.b_stock(NOLOCK) a,dbo.b_clothing(NOLOCK) b
WHERE a.clothing_id=b.id 
AND a.depot_id=@depot_id and b.style_id=@style_id AND b.color_id = @color_id
GROUP BY b.sizeid";
            return db.Query(sql, new { depot_id = depot_id, style_id = style_id, color_id = color_id });
        }

        /// <summary>
        /// 查询现销
        /// </summary>
        public DbArray getDepotStyleColorx_num(DbFactory db, string depot_id, string style_id, string color_id)
        {
            // Header rows are joined to their lines through b.code. Only documents with sure > 0
            // are counted, and nums is summed per size.
            string sql = @"SELECT c.sizeid,SUM(b.nums) AS nums 
FROM u_retail AS a (NOLOCK),u_retailsub AS b (NOLOCK),dbo.b_clothing AS c (NOLOCK)
WHERE a.id = b.code AND b.clothing_id = c.id
	AND a.depot_id = @depot_id
	AND c.style_id = @style_id
	AND c.color_id = @color_id
    and a.sure > 0
GROUP BY c.sizeid;";
            return db.Query(sql, new { depot_id = depot_id, style_id = style_id, color_id = color_id });
        }

        /// <summary>
        /// 查询预配未发
        /// </summary>
        public DbArray getYPWF_num(DbFactory db, string depot_id, string style_id, string color_id)
        {
            StringBuilder sql = new StringBuilder();
            // Any existing temp tables are dropped first so the script can rerun on the same
            // connection. #data takes confirmed quota documents with ov_sure null or 0, per
            // document and size. #data2 sums sell lines whose cz_id points at one of those
            // documents. The LEFT JOIN keeps unshipped quotas at their full amount. For example,
            // Q1 size M ph 10 with 4 shipped gives 6, Q2 size M ph 5 with none shipped gives 5,
            // and the result for M is 11.
            sql.AppendLine(@"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
SELECT a.id,c.sizeid,SUM(b.nums) AS ph_nums,CAST(0 AS INT) AS ypwf_nums 
INTO #data
FROM dbo.u_quota AS a (NOLOCK) 
INNER JOIN dbo.u_quotasub AS b (NOLOCK) ON a.id = b.code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
WHERE a.sure > 0 AND ISNULL(a.ov_sure, 0) = 0
AND a.depot_id = @depot_id
AND c.style_id = @style_id
AND c.color_id = @color_id
GROUP BY a.id,c.sizeid

IF OBJECT_ID(N'tempdb.dbo.#data2') IS NOT NULL DROP TABLE #data2;
SELECT a.cz_id,c.sizeid,SUM(b.nums) AS fh_nums 
INTO #data2
FROM dbo.u_sell AS a (NOLOCK) 
INNER JOIN dbo.u_sellsub AS b (NOLOCK) ON a.id = b.code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
WHERE a.sure > 0
AND a.depot_id = @depot_id
AND c.style_id = @style_id
AND c.color_id = @color_id
AND EXISTS(SELECT TOP 1 1 FROM #data AS t1 WHERE a.cz_id = t1.id)
GROUP BY a.cz_id,c.sizeid

UPDATE a SET a.ypwf_nums = ISNULL(a.ph_nums, 0) - ISNULL(b.fh_nums, 0)
FROM #data AS a 
LEFT JOIN #data2 AS b ON (a.id = b.cz_id AND a.sizeid = b.sizeid)

SELECT b.sizeid,SUM(b.ypwf_nums) AS nums
FROM #data AS b 
GROUP BY b.sizeid");
            return db.Query(sql.ToString(), new { depot_id = depot_id, style_id = style_id, color_id = color_id });
        }

        
        public DbArray getStockDepotDataLs7_nums(DbFactory db, string depot_id, string style_id, string color_id)
        {
            // ls7_nums is summed per size from stock_depot_data, reached through the @@dbstock
            // prefix that SqlBuilderEntity receives in the text.
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            sql.AppendLine(@"select b.sizeid,sum(a.ls7_nums) as nums
from @@dbstock.dbo.stock_depot_data(NOLOCK) a,b_clothing(NOLOCK) b
where a.depot_id = @depot_id and a.clothing_id = b.id and b.style_id = @style_id and b.color_id = @color_id
group by b.sizeid");

            return sql.Query(new
            {
                depot_id = depot_id,
                style_id = style_id,
                color_id = color_id,
            });
        }
        /// <summary>
        /// This is identical to the ls7 query except that it sums ls15_nums.
        /// </summary>
        public DbArray getStockDepotDataLs15_nums(DbFactory db, string depot_id, string style_id, string color_id)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            sql.AppendLine(@"select b.sizeid,sum(a.ls15_nums) as nums
from @@dbstock.dbo.stock_depot_data(NOLOCK) a,b_clothing(NOLOCK) b
where a.depot_id = @depot_id and a.clothing_id = b.id and b.style_id = @style_id and b.color_id = @color_id
group by b.sizeid");

            return sql.Query(new
            {
                depot_id = depot_id,
                style_id = style_id,
                color_id = color_id,
            });
        }
        //查询末次到货
        public DbArray getStyleLastindepot(DbFactory db, string depot_id, string style_id, string color_id)
        {
            // Newest sure_date first with top 1 yields at most one row, formatted by style 23 as
            // yyyy-mm-dd. The result is empty when no stock total exists.
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            sql.AppendLine(@"
select top 1 CONVERT(varchar(20),sure_date,23) as dates
from b_stock_total a,b_clothing b
where a.clothing_id=b.id and a.depot_id=@depot_id and b.style_id=@style_id and b.color_id=@color_id
order by sure_date desc");
            return sql.Query(new
            {
                depot_id = depot_id,
                style_id = style_id,
                color_id = color_id,
            });  
        }
        #endregion
    }

}
