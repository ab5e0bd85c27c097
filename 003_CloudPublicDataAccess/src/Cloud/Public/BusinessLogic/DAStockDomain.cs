/*
 * Posts a stored bill to stock. Each Form method writes a grouped query over a bill header table
 * and its detail table. It passes that query to StockIn or StockOut to merge quantities into
 * b_stock, then passes the same query to UpdateStockRecords to log one b_stock_records row per
 * grouped line. The query never runs on its own: it is pasted as a subquery into the generated
 * MERGE and INSERT statements, so its @id is bound from the same parameter object that supplies
 * @username. The stock change always runs before the log insert, and the other public methods read
 * or write b_stock and b_stock_records directly.
 */
using Cloud.Public.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cloud.Public.BusinessLogic
{
    /// <summary>
    /// 库存账
    /// </summary>
    public class DAStockDomain
    {
        /// <summary>
        /// 单据调入
        /// </summary>
        public void FormIndepotIn(DbBase db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // Collapses the bill's detail lines to one row per bill, depot, style, color and size.
            // Quantities are summed and each price takes its largest value, so lines of 2 and 3
            // for the same size become one row of 5.
            string sql = @"SELECT t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id,SUM(nums) AS nums,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price
FROM u_indepot t1,u_indepotsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id";

            // For any io_type other than In or Out, neither branch runs and stock is unchanged,
            // yet the log insert below still runs.
            if (io_type == StyleStockTransactionIO.In)
            {
                // Only the property names of the first anonymous object matter: they pick the
                // b_stock columns the merge writes, here nums and x_price. Unlike the other bill
                // types, discount is not written.
                StockIn(db, sql, new { nums = 0, x_price = 0 }, new { id = id, username = p.UserName });
            }

            if (io_type == StyleStockTransactionIO.Out)
            {
                StockOut(db, sql, new { nums = 0, x_price = 0 }, new { id = id, username = p.UserName });
            }

            // The log row comes from the same grouped query after the stock merge, and formtype
            // records which bill kind produced it.
            UpdateStockRecords(db, sql, new { id = id, username = p.UserName, formtype = StyleStockTransactionType.Indepot, io_type = io_type });
        }

        /// <summary>
        /// 调出单
        /// </summary>
        public void FormOutdepotOut(DbBase db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            string sql = @"SELECT t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id,SUM(nums) AS nums,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price
FROM u_outdepot t1,u_outdepotsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id";

            if (io_type == StyleStockTransactionIO.In)
            {
                // Same posting as FormIndepotIn but against the outdepot tables, and discount is
                // also written to b_stock.
                StockIn(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            if (io_type == StyleStockTransactionIO.Out)
            {
                StockOut(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            UpdateStockRecords(db, sql, new { id = id, username = p.UserName, formtype = StyleStockTransactionType.Outdepot, io_type = io_type });
        }

        /// <summary>
        /// 零售单
        /// </summary>
        public void FormSellOut(DbBase db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            string sql = @"SELECT t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id,SUM(nums) AS nums,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price
FROM u_sell t1,u_sellsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id";

            if (io_type == StyleStockTransactionIO.In)
            {
                StockIn(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            if (io_type == StyleStockTransactionIO.Out)
            {
                StockOut(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            // The sell tables are posted the same way, logged with formtype Selldepot.
            UpdateStockRecords(db, sql, new { id = id, username = p.UserName, formtype = StyleStockTransactionType.Selldepot, io_type = io_type });
        }

        /// <summary>
        /// 调出零售单
        /// </summary>
        public void FormMoveOut(DbBase db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {

            string sql = @"SELECT t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id,SUM(nums) AS nums,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price
FROM u_move t1,u_movesub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id";

            if (io_type == StyleStockTransactionIO.In)
            {
                StockIn(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            if (io_type == StyleStockTransactionIO.Out)
            {
                StockOut(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            // The move tables are logged with formtype MoveSell.
            UpdateStockRecords(db, sql, new { id = id, username = p.UserName, formtype = StyleStockTransactionType.MoveSell, io_type = io_type });
        }

        /// <summary>
        /// 调出销售单
        /// </summary>
        public void FormMoveSellOut(DbBase db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            string sql = @"SELECT t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id,SUM(nums) AS nums,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price
FROM u_msell t1,u_msellsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id";

            if (io_type == StyleStockTransactionIO.In)
            {
                StockIn(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            if (io_type == StyleStockTransactionIO.Out)
            {
                StockOut(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            UpdateStockRecords(db, sql, new { id = id, username = p.UserName, formtype = StyleStockTransactionType.Msell, io_type = io_type });
        }

        /// <summary>
        /// 出库单
        /// </summary>
        public void FormOutIndentOut(DbBase db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // Same steps against the outindent tables, logged with formtype Outindent.
            string sql = @"SELECT t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id,SUM(nums) AS nums,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price
FROM u_outindent t1,u_outindentsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.depot_id,t2.style_id,t2.color_id,t2.size_id";

            if (io_type == StyleStockTransactionIO.In)
            {
                StockIn(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            if (io_type == StyleStockTransactionIO.Out)
            {
                StockOut(db, sql, new { nums = 0, x_price = 0, discount = 0 }, new { id = id, username = p.UserName });
            }

            UpdateStockRecords(db, sql, new { id = id, username = p.UserName, formtype = StyleStockTransactionType.Outindent, io_type = io_type });
        }

        /// <summary>
        /// 获取商品库存
        /// </summary>
        public DbArray GetStock(DbBase db, string depot_id, string style_id, string color_id, string size_id)
        {
            // Reads with NOLOCK, so rows from an uncommitted merge may be seen. The result is
            // empty when no stock row exists for that depot, style, color and size.
            string sql = @"select id,depot_id,style_id,color_id,size_id,k_num,p_num,kf_num,kx_num,zt_num from b_stock (nolock)
where depot_id=@depot_id and style_id=@style_id and color_id=@color_id and size_id=@size_id";
            return db.Query(sql, new
            {
                depot_id = depot_id,
                style_id = style_id,
                color_id = color_id,
                size_id = size_id
            });
        }


        public void UpdateStock(DbBase db, Object data, Object where)
        {
            // data supplies the column values and where the match condition, both passed to
            // DbBase.Update for b_stock.
            db.Update("b_stock", data, where);
        }

        public void InsertStock(DbBase db, Object data)
        {
            db.Insert("b_stock", data);
        }

        public void InsertStockRecord(DbBase db, Object data)
        {
            // Inserts the single row given, whereas UpdateStockRecords inserts a set built from a
            // query.
            db.Insert("b_stock_records", data);
        }

        /// <summary>
        /// 获取调入单明细数据
        /// </summary>
        public DbArray GetIndepot(DbBase db, string id)
        {
            // Unlike the posting queries, depot_id and sure_date are taken with MAX instead of
            // being grouping keys, so a bill yields one row per style, color and size.
            string sql = @"select a.id,MAX(a.sure_date) AS sure_date,MAX(a.depot_id) AS depot_id,
	b.style_id,b.color_id,b.size_id,SUM(b.nums) AS nums,MAX(b.x_price) AS x_price,
	MAX(b.discount) AS discount,MAX(b.s_price) AS s_price
FROM u_indepot a,u_indepotsub b 
WHERE a.id=b.code and a.id=@id 
GROUP by a.id,b.style_id,b.color_id,b.size_id;";
            return db.Query(sql, new { id = id });
        }

        /// <summary>
        /// Adds the bill's grouped quantities to b_stock with one MERGE keyed on depot, style,
        /// color and size; only the keys of the dictionary built from data are used.
        /// </summary>
        private void StockIn(DbBase db, string sql, Object data, Object where)
        {
            // 生成insert,update语句 
            Dictionary<string, dynamic> p = db.ConvertToDictionary(data);
            StringBuilder sb = new StringBuilder();
            // {1} lists the column names, {2} the matching b. values for a new row and {3} the
            // update list. nums is added, so an existing 5 plus an incoming 3 gives 8, with NULL
            // on either side counted as 0. Every other listed column is overwritten by the
            // incoming value.
            sb.AppendFormat(@"MERGE b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.style_id=b.style_id AND a.color_id=b.color_id AND a.size_id=b.size_id
WHEN NOT MATCHED THEN INSERT(depot_id,style_id,color_id,size_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.style_id,b.color_id,b.size_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;", sql,
string.Join(",", p.Keys.ToList<string>().ConvertAll<string>(j => j).ToArray()),
string.Join(",", p.Keys.ToList<string>().ConvertAll<string>(j => "b." + j).ToArray()),
string.Join(",", p.Keys.ToList<string>().ConvertAll<string>(j => j == "nums" ? "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)" : "a." + j + "=b." + j).ToArray())
);
            // The where object must supply @id for the embedded query and @username for cr_name or
            // update_name.
            db.Execute(sb.ToString(), where);
        }

        /// <summary>
        /// 商品出库
        /// </summary>
        private void StockOut(DbBase db, string sql, Object data, Object where)
        {
            // 生成insert,update语句 
            Dictionary<string, dynamic> p = db.ConvertToDictionary(data);
            StringBuilder sb = new StringBuilder();
            // Mirrors StockIn but subtracts: a missing stock row is created with the negated
            // quantity, so taking 3 from no row gives -3, and an existing 5 drops to 2. The count
            // can go below zero, and other listed columns are overwritten as in StockIn.
            sb.AppendFormat(@"MERGE b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.style_id=b.style_id AND a.color_id=b.color_id AND a.size_id=b.size_id
WHEN NOT MATCHED THEN INSERT(depot_id,style_id,color_id,size_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.style_id,b.color_id,b.size_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;", sql,
string.Join(",", p.Keys.ToList<string>().ConvertAll<string>(j => j).ToArray()),
string.Join(",", p.Keys.ToList<string>().ConvertAll<string>(j => j == "nums" ? "-ISNULL(b.nums,0)" : "b." + j).ToArray()),
string.Join(",", p.Keys.ToList<string>().ConvertAll<string>(j => j == "nums" ? "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)" : "a." + j + "=b." + j).ToArray())
);
            db.Execute(sb.ToString(), where);
        }

        private void UpdateStockRecords(DbBase db, string sql, Object where)
        {
            StringBuilder sb = new StringBuilder();
            // The inner join to b_clothing turns style, color and size into a clothing id, so
            // grouped lines with no matching b_clothing row are not logged. nums is logged as the
            // positive summed quantity for both In and Out, and io_type records the direction.
            sb.AppendFormat(@"INSERT INTO b_stock_records(bill_id, depot_id, clothing_id, nums, 
x_price, discount, s_price,cr_date, cr_name,formtype,io_type)
SELECT tb.id as bill_id,tb.depot_id,c.id AS clothing_id,tb.nums,tb.x_price,tb.discount,tb.s_price,
    getdate() as cr_date,@username as cr_name,@formtype as formtype,@io_type as io_type
FROM ({0}) AS tb INNER JOIN b_clothing c ON c.style_id=tb.style_id AND c.color_id=tb.color_id AND c.size_id=tb.size_id;", sql);
            // where must carry @id, @username, @formtype and @io_type.
            db.Execute(sb.ToString(), where);
        }

    }
}
