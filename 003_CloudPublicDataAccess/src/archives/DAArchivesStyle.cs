/*
 * Builds and runs read-only SQL Server queries for style archives: size groups, a labelled style
 * card, outfit-match images, order rows from a caller-named table, and matched-item quantities
 * from b_quotadp and b_quotadpsub. Each public method takes the caller's DbBase and returns its
 * QueryTable, Query or QueryItem result, with no shared state. Table names pass through
 * CheckTableName and the style id list through QuoteIdList before being formatted into the SQL;
 * other values are bound as parameters.
 */
using Cloud.Public.Domain;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Cloud.Public.DataAccess.archives
{
    /// <summary>
    /// 款式公共数据处理
    /// </summary>
    [ApiAttr("款式公共数据处理")]
    public class DAArchivesStyle
    {
        public DataTable GetSizeGroup(DbBase db)
        {
            return db.QueryTable(@"select * from b_sizegroup where states=1 order by name;");
        }

        /// <summary>
        /// 款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public DataTable getStyleLook(DbBase db, string id)
        {
            // Text columns get a display label prefix; under SQL Server's default null
            // concatenation a NULL field yields NULL, not a bare label. Dates keep the first 10
            // chars of style 126, the yyyy-mm-dd part. The brand join is inner and limited to
            // b_looksub code '1000', so a style whose brand is outside that group returns no row.
            var sql = @"SELECT a.id,'编码: '+a.styleid as styleid,'名称: '+a.s_name as s_name,
    '助记: '+a.helpid as helpid,'年份: ' + a.st_year as st_year,
    '品牌: '+b.name AS st_brand,'季节: '+a.st_month as st_month,'大类: '+a.st_dl as st_dl,
    '小类: '+a.st_xl as st_xl,'科目: ' + a.st_xz as st_xz,'种类: '+a.st_type as st_type,
    '风格: '+a.st_patern as st_patern,'波段: '+a.st_bd as st_bd,a.comment,a.image_url,
    '类型: '+a.st_selltype as st_selltype,'定位: ' + a.st_pitch as st_pitch,
    '合同: '+convert(char(10),a.st_htdate,126) as st_htdate_label,
	'上货日期: '+CONVERT(CHAR(10),a.st_dh_date,126) AS st_dh_date
FROM dbo.b_style a(NOLOCK) ,dbo.b_looksub b(NOLOCK)
WHERE a.id=@id 
AND a.brand_id=b.id
AND b.code = '1000';";

            return db.QueryTable(sql, new
            {
                id
            });
        }

        /// <summary>
        /// 根据搭配款式的id和颜色id查找搭配款图片
        /// </summary>
        /// <param name="style_id">搭配款式id</param>
        /// <param name="color_id">搭配颜色id</param>
        public DbArray getdpStyleColor(DbBase db, string style_id, string color_id)
        {
            // The b_stylematch row for this style and colour supplies the id that b_stylematchsub
            // rows carry as code; if none is found, an empty DbArray is returned and no second
            // query runs.
            DbObject match = db.QueryItem("SELECT id,style_id,color_id \r\nFROM b_stylematch \r\nWHERE style_id = @style_id AND color_id = @color_id;", new { style_id,color_id });
            if (match.IsEmpty())
            {
                return new DbArray();
            }
            else
            {
                // Each item takes the colour-specific image from an active b_stylesubc row and
                // falls back to the style's image_url; the requested style_id and color_id are
                // echoed on every row.
                string sql = @"SELECT a.id,b.styleid,b.s_name,c.colorid,c.colorname,
    isnull(d.image_url,b.image_url) as image_url,
	@style_id AS style_id,@color_id AS color_id,
	b.x_price
FROM b_stylematchsub a(NOLOCK)
LEFT JOIN b_style b(NOLOCK) ON a.style_id = b.id
LEFT JOIN b_color c(NOLOCK) ON a.color_id = c.id
LEFT JOIN b_stylesubc d(NOLOCK) ON b.id = d.style_id AND c.id = d.color_id AND d.states = 1
WHERE a.code = @code;";
                return db.Query(sql, new
                {
                    code = match.GetString(@"id"),
                    style_id,
                    color_id
                });
            }
        }

        /// <summary>
        /// 订单查询系列
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="menuid"></param>
        /// <param name="tabelname"></param>
        public DbArray Getindent(DbBase db, string code, int menuid, string tabelname)
        {
            // 执行查询
            var sql = string.Format(@"SELECT * FROM {0}  WHERE code=@code;", CheckTableName(tabelname));
            // The checked table name is spliced into the SQL while code stays a bound parameter;
            // Getindentsub works the same way on the detail table.
            return db.Query(sql, new { code });
        }
        public DbArray Getindentsub(DbBase db, string code, int menuid, string tabelnamesub)
        {
            // 执行查询
            var sql = string.Format(@"SELECT * FROM {0}  WHERE code=@code;", CheckTableName(tabelnamesub));
            return db.Query(sql, new { code });
        }
        /// <summary>
        /// 获取boxid
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="menuid"></param>
        /// <param name="tabelname"></param>
        /// <returns></returns>
        public DbObject GetindentBoxid(DbBase db, string code, int menuid, string tabelname)
        {
            // 执行查询
            var sql = string.Format(@"SELECT MAX(boxid) as boxid FROM {0} WHERE code=@code;", CheckTableName(tabelname));
            // MAX over no matching rows still gives one row, with boxid NULL.
            return db.QueryItem(sql, new { code });
        }

        /// <summary>
        /// 根据搭配大款页面的表获取搭配订单中已经审核通过的款式id
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public DbArray Getquotadpzk(DbBase db)
        {
            // Grouping yields distinct style and sure pairs, so a style appears once per sure
            // value; the left joins leave style_id NULL where clothing or style is missing.
            var sql = @"SELECT c.id AS style_id,a.sure FROM b_quotadp a
 LEFT JOIN dbo.b_clothing b ON a.clothing_id=b.id
 LEFT JOIN dbo.b_style c ON b.style_id=c.id
 GROUP BY c.id,a.sure;";
            return db.Query(sql);
        }
        /// <summary>
        /// 从搭配大款页面表b_quotadp获取所有搭配大款
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public DbArray Getquotadpdp(DbBase db,string code,string tabelname)
        {
            // Sums dp_nums per matched style over rows with positive sure and non-zero quantity
            // whose main clothing belongs to a style listed under code in the given table; because
            // sure is grouped, one style can return several rows.
            var sql = string.Format(@"SELECT c.styleid,c.s_name AS style_name,c.id AS style_id,SUM(a.dp_nums) AS nums,isnull(c.j_cost,0) as j_cost,isnull(c.j_price,0) as j_price,isnull(c.x_price,0) as x_price,c.comment,a.sure
            FROM b_quotadpsub a
            LEFT JOIN dbo.b_clothing b ON a.dp_clothing_id=b.id
            LEFT JOIN dbo.b_style c ON b.style_id=c.id
            WHERE ISNULL(a.sure,0)>0 AND a.dp_nums <> 0 AND EXISTS(
            	SELECT * FROM
            	(SELECT a.clothing_id FROM b_quotadp a
            	LEFT JOIN dbo.b_clothing b ON a.clothing_id=b.id
            	LEFT JOIN dbo.b_style c ON b.style_id=c.id
            	WHERE EXISTS(SELECT style_id FROM {0} e WHERE e.code=@code AND e.style_id=c.id))AS clo 
            	WHERE clo.clothing_id=a.clothing_id
            )
            GROUP BY c.styleid,c.s_name,c.x_price,c.id,c.j_cost,c.j_price,c.x_price,c.comment,a.sure;", CheckTableName(tabelname));
            return db.Query(sql, new { code });
        }
        /// <summary>
        /// 获取搭配款的小款详细单据、
        /// </summary>
        /// <param name="db"></param>
        /// <param name="style_id"></param>
        public DbArray Getquotadpsub(DbBase db, string style_id,string style_idzk)
        {
            // style_idzk is expanded into literal IN items by QuoteIdList, since a single bound
            // parameter cannot carry a list.
            var sql = string.Format(@"SELECT c.styleid,c.s_name AS style_name,c.id AS style_id,a.dp_nums AS nums,a.dp_clothing_id,a.clothing_id
            FROM b_quotadpsub a
            LEFT JOIN dbo.b_clothing b ON a.dp_clothing_id=b.id
            LEFT JOIN dbo.b_style c ON b.style_id=c.id
            LEFT JOIN dbo.b_clothing e ON a.clothing_id=e.id
            LEFT JOIN dbo.b_style f ON e.style_id=f.id
            WHERE ISNULL(a.sure,0)>0 AND c.id=@style_id AND a.dp_nums <> 0 AND f.id IN({0})
            GROUP BY c.styleid,c.s_name,c.id,a.dp_nums,a.dp_clothing_id,a.clothing_id;",QuoteIdList(style_idzk));
            return db.Query(sql,new { style_id });
        }

        /// <summary>
        /// 校验表名，只允许字母、数字、下划线、点和方括号
        /// </summary>
        private static string CheckTableName(string tabelname)
        {
            // Null or empty names skip the check; any other name must contain only letters,
            // digits, underscores, dots and brackets, so dbo.[b_order] passes and a name with a
            // space throws.
            if (!string.IsNullOrEmpty(tabelname) && !Regex.IsMatch(tabelname, @"^[A-Za-z0-9_\.\[\]]+$"))
            {
                throw new ArgumentException("Invalid table name.", "tabelname");
            }
            return tabelname;
        }

        /// <summary>
        /// 将逗号分隔的id列表转为转义后的SQL字面量
        /// </summary>
        private static string QuoteIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            // Each item is trimmed of spaces, then of outer quotes, inner quotes are doubled, and
            // it is wrapped as N'': 12, 'a',b'c becomes N'12',N'a',N'b''c'.
            return string.Join(",", ids.Split(',').Select(s => "N'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
        }
    }
}
