/*
 * Reads order rows and style-matching quota data. The order header and detail tables are named by
 * the caller and spliced into the SQL text, while code and style_id are passed as bound
 * parameters. The quota queries walk from the quota tables to b_clothing to b_style to turn
 * clothing ids into style ids, names and prices. Each method is a separate query on the DbBase it
 * is given, so they share no state and can be called in any order.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.stylematching
{
	/// <summary>
	/// 总订单求版型搭配
	/// </summary>
	public class DAStyleMatching
	{
		public DbArray Getindent(DbBase db, string code, int menuid, string tabelname)
		{
            string sql = string.Format("SELECT * FROM {0}  WHERE code=@code;", tabelname);
			return db.Query(sql, new {code});
		}
        public DbArray Getindentsub(DbBase db, string code, int menuid, string tabelnamesub)
        {
            string sql = string.Format("SELECT * FROM {0}  WHERE code=@code;", tabelnamesub);
            return db.Query(sql, new { code });
        }
        public DbObject GetindentBoxid(DbBase db, string code, int menuid, string tabelname)
        {
            // With no rows for the code, MAX still returns one row whose boxid is null.
            string sql = string.Format("SELECT MAX(boxid) as boxid FROM {0} WHERE code=@code;", tabelname);
            return db.QueryItem(sql, new { code });
        }

        /// <summary>
        /// 查询配比占比
        /// </summary>
        public DbArray Getquotadpzk(DbBase db)
        {
            // Grouping on both columns collapses duplicate style and sure pairs that several
            // clothing items of one style would produce, and only quotas with a positive sure
            // value are kept.
            string sql = @"SELECT c.id AS style_id,a.sure FROM b_quotadp a
 LEFT JOIN dbo.b_clothing b ON a.clothing_id=b.id
 LEFT JOIN dbo.b_style c ON b.style_id=c.id
 WHERE a.sure > 0
 GROUP BY c.id,a.sure;";
            return db.Query(sql);
        }

        /// <summary>
        /// 查件配比(单面)
        /// </summary>
        public DbArray Getquotadpdp(DbBase db, string code, string tabelname)
        {
            // Sums dp_nums for each matched style, counting only quota lines whose source clothing
            // belongs to a style listed for this code in the given table. isnull turns missing
            // cost or prices into 0.
            string sql = string.Format(@"SELECT c.styleid,c.s_name AS style_name,c.id AS style_id,SUM(a.dp_nums) AS nums,isnull(c.j_cost,0) as j_cost,isnull(c.j_price,0) as j_price,isnull(c.x_price,0) as x_price,c.comment,a.sure
            FROM b_quotadpsub a
            LEFT JOIN dbo.b_clothing b ON a.dp_clothing_id=b.id
            LEFT JOIN dbo.b_style c ON b.style_id=c.id
            WHERE a.dp_nums <> 0 AND EXISTS(
            	SELECT * FROM
            	(SELECT a.clothing_id FROM b_quotadp a
            	LEFT JOIN dbo.b_clothing b ON a.clothing_id=b.id
            	LEFT JOIN dbo.b_style c ON b.style_id=c.id
            	WHERE EXISTS(SELECT style_id FROM {0} e WHERE e.code=@code AND e.style_id=c.id))AS clo 
            	WHERE clo.clothing_id=a.clothing_id
            )
            GROUP BY c.styleid,c.s_name,c.x_price,c.id,c.j_cost,c.j_price,c.x_price,c.comment,a.sure;", tabelname);
            return db.Query(sql, new { code });
        }
        public DbArray Getquotadpsub(DbBase db, string style_id, string style_idzk)
        {
            // style_idzk is pasted into IN(...) as raw SQL, so it must be a comma-separated id
            // list; for example, "3,7" yields f.id IN(3,7).
            string sql = string.Format(@"SELECT c.styleid,c.s_name AS style_name,c.id AS style_id,a.dp_nums AS nums,a.dp_clothing_id,a.clothing_id
            FROM b_quotadpsub a
            LEFT JOIN dbo.b_clothing b ON a.dp_clothing_id=b.id
            LEFT JOIN dbo.b_style c ON b.style_id=c.id
            LEFT JOIN dbo.b_clothing e ON a.clothing_id=e.id
            LEFT JOIN dbo.b_style f ON e.style_id=f.id
            WHERE c.id=@style_id AND a.dp_nums <> 0 AND f.id IN({0})
            GROUP BY c.styleid,c.s_name,c.id,a.dp_nums,a.dp_clothing_id,a.clothing_id;", style_idzk);
            return db.Query(sql, new { style_id});
        }
    }
}
