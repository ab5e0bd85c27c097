/*
 * Runs the database checks used when outbound request documents (u_outindentsq) and outbound
 * notices (u_outindentchk) are confirmed or created, and the checks on which sale types and styles
 * may be returned. The two bool checks load the document's lines into #temp, joined to style,
 * color and size. They then delete every line that a confirmed order plan covers, and report
 * whether any line is left. GetNoSendStyle uses the same #temp steps but deletes lines already
 * sold or moved and returns the remainder. The setOutindent* methods write per-clothing totals
 * into a builder table and return its name, and the remaining methods are single queries.
 */
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.DataAccess;

namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// 单据检测共用数据库操作类
    /// </summary>
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// 出货申请单审核时检测结算方订货计划是否存在
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <param name="setdepot_id">结算方id</param>
        /// <param name="type">检测方式</param>
        /// <returns>返加检测结果</returns>
        public bool CheckOutIndentSQIndentBh(DbFactory db, string id, string setdepot_id, string type)
        {
            // Starts as true, so a type that matches none of the four strings returns true without
            // any database call.
            bool nopass = true;
            // Each branch differs only in how a plan line must match a document line: by style and
            // color or by style alone, and planned for the settlement depot itself or for any
            // depot of its merchant.
            if (type == "按款色控制")
            {
                // #temp keeps one row per document line (sub id, style line, clothing). The MAX
                // calls only carry through the clothing's single style, color and size. Lines
                // whose clothing lacks a style, color or size row are dropped by the inner joins.
                // The DELETE removes a line when a confirmed (sure > 0) plan with d_type = 1 for
                // @setdepot_id holds the same style and color. A row is returned only if an
                // unplanned line is left. Example: the line is style S1 in color C2 and the plan
                // has only S1 in color C1, so the line stays and the method gives true.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentsqstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentsqsub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按款式控制")
            {
                // Same as the style-color branch, but a plan line only needs the same style_id. In
                // the S1/C2 example the line is deleted, because the plan holds S1 in another
                // color.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentsqstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentsqsub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款色控制")
            {
                // #mert holds the merchant_id of the settlement depot. The plan's own depot is not
                // checked: any confirmed d_type = 1 plan whose merchant_id is in #mert counts,
                // matched on style and color. If @setdepot_id has no b_depot row, #mert is empty,
                // no plan can match, and every line remains.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#mert')<>0 DROP TABLE #mert
select merchant_id id into #mert from b_depot where id=@setdepot_id

IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentsqstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentsqsub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款式控制")
            {
                // Merchant-wide match as in the branch above, but only style_id has to agree, so
                // any color of a planned style clears the line.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#mert')<>0 DROP TABLE #mert
select merchant_id id into #mert from b_depot where id=@setdepot_id

IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentsqstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentsqsub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k3.style_id = a.style_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            // True means at least one line has no matching plan, or the type was not recognised.
            return nopass;
        }

        /// <summary>
        /// 出库单审核时检测回单据的货主是否存在
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <param name="setdepot_id">结算方id</param>
        /// <param name="type">检测方式</param>
        /// <returns>返加检测结果</returns>
        public bool CheckOutIndentChkIndentBh(DbFactory db, string id, string setdepot_id, string type)
        {
            // Starts as true, so an unrecognised type returns true without querying.
            bool nopass = true;
            // Same four branches and matching rules as CheckOutIndentSQIndentBh. The only
            // difference is that document lines come from u_outindentchkstyle/u_outindentchksub
            // rather than the request tables.
            if (type == "按款色控制")
            {
                // Notice lines are grouped per sub id into #temp. A line is deleted when a
                // confirmed d_type = 1 plan for @setdepot_id has the same style and color, and a
                // row comes back only if a line is left.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentchkstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentchksub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按款式控制")
            {
                // Style-only match against plans of the settlement depot; the line's color is
                // ignored.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentchkstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentchksub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款色控制")
            {
                // Plans of any depot whose merchant matches the settlement depot's merchant (from
                // #mert) count, matched on style and color. An unknown @setdepot_id leaves #mert
                // empty, so no line is deleted.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#mert')<>0 DROP TABLE #mert
SELECT merchant_id id INTO #mert FROM b_depot WHERE id = @setdepot_id

IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentchkstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentchksub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款式控制")
            {
                // Merchant-wide plans, matched on style alone.
                nopass = db.ExistsSql(@"
IF OBJECT_ID('tempdb..#mert')<>0 DROP TABLE #mert
select merchant_id id into #mert from b_depot where id=@setdepot_id

IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentchkstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentchksub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE NOT EXISTS (
    SELECT k3.style_id
    FROM dbo.u_indent AS k1
    INNER JOIN dbo.u_indentsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k1.d_type = 1 AND k3.style_id = a.style_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }

            // True when some notice line has no covering plan under the chosen rule, or when the
            // type was not one of the four.
            return nopass;
        }

        /// <summary>
        /// 出库单制单时检测回单据的货号是否在其他单据有出现
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <param name="setdepot_id">结算方id</param>
        /// <returns>返加检测结果</returns>
        public DbArray GetNoSendStyle(DbFactory db, CloudParamEntity param, string id, string setdepot_id)
        {
            // The builder runs the batch in the same connection given by db.
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Starts from the same per-line #temp of the notice and then runs three deletes in
            // turn. A line is removed if its style appears on any confirmed u_sell, u_move or
            // u_msell document for @setdepot_id. Color and size play no part here. Example: style
            // S1 sold once to the depot removes every S1 line, in all colors.
            sb.Append(@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.id AS sub_id,b.style_code,b.clothing_id,MAX(c.style_id) AS style_id,MAX(c.color_id) AS color_id,MAX(c.size_id) AS size_id,
	   MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(e.colorid) AS colorid,
	   MAX(e.colorname) AS color_name,MAX(f.sizeid) AS sizeid,
	   SUM(b.nums) AS nums
INTO #temp
FROM dbo.u_outindentchkstyle AS a (NOLOCK)
INNER JOIN dbo.u_outindentchksub AS b (NOLOCK) ON a.id = b.style_code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.b_color AS e (NOLOCK) ON c.color_id = e.id
INNER JOIN dbo.b_size AS f (NOLOCK) ON c.size_id = f.id
WHERE a.code = @id
GROUP BY b.id,b.style_code,b.clothing_id

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k2.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellstyle AS k2 ON k1.id = k2.code
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k2.style_id = a.style_id
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k2.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movestyle AS k2 ON k1.id = k2.code
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k2.style_id = a.style_id
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k2.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellstyle AS k2 ON k1.id = k2.code
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k2.style_id = a.style_id
)

SELECT * FROM #temp");

            // Returns every #temp column for the lines whose style has not yet appeared on a
            // confirmed sell, move or msell document for the settlement depot. The result is empty
            // when all styles have.
            return sb.Query(new { id, setdepot_id });
        }

        /// <summary>
        /// 取出库申请单信息
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <returns>返加出库申请单信息</returns>
        public DbObject getOutindentsq(DbFactory db, string id)
        {
            // Reads the request header by its primary key.
            string strSql = "select * from u_outindentsq where id=@id";
            // The id parameter fills @id in the query text.
            return db.QueryItem(strSql, new { id });
        }

        /// <summary>
        /// Builds the per-clothing totals for an outbound request: the quantity on the request
        /// against the quantity already packed into boxes tied to it through u_tmbox.cz_id.
        /// </summary>
        public string setOutindentsq(DbFactory db, string id)
        {
            // The builder supplies the table that @@temptable stands for in the SQL, and its name
            // is returned after execution.
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // The UNION ALL puts request quantities in nums and packed quantities in box_nums,
            // with zero in the other columns; ref_nums is always 0 here. The GROUP BY then sums
            // per clothing. Example: clothing X has 10 on the request and 4 in boxes, which gives
            // the row (X, 10, 4, 0). A clothing that is only boxed gets nums 0.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,CAST(0 AS INT) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_outindentsqsub a  
	WHERE a.code=@id
	UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id    
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");

            // Runs the batch, which fills the builder's table before its name is read.
            sb.Execute(new { id });
            // The caller reads the totals from the table with this name.
            return sb.TableName;
        }

        /// <summary>
        /// 出库通知临时单
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <returns>返加出库通知临时单数据</returns>
        public DbObject getOutindentset(DbFactory db, string id)
        {
            // Reads the temporary outbound notice header by its id.
            string strSql = "select * from u_outindentset where id=@id";
            // Yields the u_outindentset row whose id equals the argument.
            return db.QueryItem(strSql, new { id });
        }

        /// <summary>
        /// 审核出库通知单时检测
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <returns>返加检测结果</returns>
        public string setOutindentchk(DbFactory db, string id)
        {
            // Totals for a notice: its own quantity (in both nums and box_nums) and, in ref_nums,
            // what is still open on the request it refers to.
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // The first part gives this notice's lines, with box_nums equal to nums. The second
            // part subtracts the lines of every confirmed notice whose cz_id points at the same
            // request; this notice counts too if it is already confirmed. The third part adds that
            // request's lines, but only if the request is confirmed. Example: request 10, another
            // confirmed notice 6 and this notice 5 give nums 5, box_nums 5 and ref_nums 10 - 6 =
            // 4.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,a.nums AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_outindentchksub a  
	WHERE a.code=@id
    UNION ALL
	--参照单据
	SELECT c.clothing_id,0,0,-1*c.nums
	FROM dbo.u_outindentsq a,dbo.u_outindentchk b,u_outindentchksub c
	WHERE a.id=b.cz_id AND b.id=c.code
		AND EXISTS(SELECT 1 FROM dbo.u_outindentchk t1 WHERE t1.id=@id AND t1.cz_id=a.id)
		AND b.sure>0
	UNION ALL
    SELECT b.clothing_id,0,0,b.nums
	FROM dbo.u_outindentsq a,dbo.u_outindentsqsub b
	WHERE a.id=b.code AND a.sure>0 
		AND EXISTS(SELECT 1 FROM u_outindentchk t1 WHERE t1.id=@id AND t1.cz_id=a.id)
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");

            // Executes with @id bound, filling the table named below.
            sb.Execute(new { id });
            // Returns the table name so the caller can compare nums against ref_nums per clothing.
            return sb.TableName;
        }

        /// <summary>
        /// 取出库通知单
        /// </summary>
        /// <param name="db">连接对像</param>
        /// <param name="id">单据id</param>
        /// <returns>返加出库通知单的信息</returns>
        public DbObject getOutindentchk(DbFactory db, string id)
        {
            // Reads the notice header by its id.
            string strSql = "select * from u_outindentchk where id=@id";
            // Yields the u_outindentchk row for this id.
            return db.QueryItem(strSql, new { id });
        }

        #region //退货类型控制相关函数
        /// <summary>
        /// 退货通知单退货类型不可退检验-取得出库单部门信息
        /// </summary>
        public DbObject GetDptAndMchInfo(DbFactory db, string id)
        {
            // Joins the notice's settlement depot to its parent merchant (b_depot.parentid =
            // b_merchant.id) and returns the codes and names of both. A NULL by_back_control
            // becomes 0 and a NULL back_control_type becomes ''. No row comes back if the notice's
            // own depot has d_type 79 or higher, or if the settlement depot has no parent
            // merchant.
            string strSql = @"
select a.code,b.merchant_id,b.merchantid,b.merchantname,b.depotid,b.depotname,a.selltype,
b.depot_id,a.d_type as chk_type,b.d_type,b.merchant_id
,ISNULL(b.by_back_control,0) AS by_back_control
,ISNULL(b.back_control_type,'') AS back_control_type
from u_outindentchk a
INNER JOIN
(
    SELECT aa.id as depot_id,aa.d_type,bb.id as merchant_id,bb.by_back_control,bb.back_control_type,
    bb.merchantid,bb.s_name as merchantname,aa.depotid,aa.s_name as depotname
    FROM B_DEPOT aa INNER JOIN B_MERCHANT bb on aa.parentid=bb.id
)b on a.setdepot_id=b.depot_id
INNER JOIN b_depot c ON a.depot_id=c.id
where a.id=@id
AND c.d_type<79;
";
            // A single header row is expected, as the filter is on the notice id.
            return db.QueryItem(strSql, new { id });
        }

        /// <summary>
        /// 退货通知单退货类型不可退检验-取得客户的退货类型
        /// </summary>
        public DbObject GetMchReturnType(DbFactory db, string merchant_id)
        {
            // Reads the return-type settings kept for one merchant.
            string strSql = @"
select *
from c_bt_outindent_type where merchant_id=@merchant_id
";
            // Returns the merchant's c_bt_outindent_type row, queried by merchant_id.
            return db.QueryItem(strSql, new { merchant_id });
        }

        /// <summary>
        /// 退货通知单退货类型不可退检验-取得不可退类型
        /// </summary>
        public DbArray QueryNoReturnSellType(DbFactory db, string merchant_id)
        {
            // Collects sale types that may not be returned: first those set for this merchant,
            // then the global ones stored with a NULL merchant_id, both limited to business_type
            // '退货类型'. Both sets are always combined, so a type listed in both appears twice.
            string strSql = @"
--不可退类型(按客户设置)
IF object_id('tempdb..#data_ntype')<>0 drop table #data_ntype;
select b.selltype 
into #data_ntype 
from c_bt_noreturn_type b
where b.merchant_id=@merchant_id and b.business_type='退货类型'

--不可退类型(按总设置)
insert into #data_ntype(selltype)
select a.selltype
from c_bt_noreturn_type a
where a.merchant_id is null and a.business_type='退货类型'
--and not exists(select 1 from c_bt_noreturn_type aa where aa.merchant_id=@merchant_id and aa.business_type='退货类型')

select * from #data_ntype;
";
            // Returns the single selltype column of #data_ntype.
            return db.Query(strSql, new { merchant_id });
        }

        /// <summary>
        /// 退货通知单退货类型不可退检验-取得通知单款式
        /// </summary>
        public DbArray QueryNoReturnStylec(DbFactory db, string id,string merchant_id,string tableName)
        {
            // tableName is put into the text by string.Format rather than bound as a parameter. It
            // must name a line table with id, code and clothing_id columns. A line is returned
            // when its clothing's style and color pair is listed in c_bt_noreturn_stylec for this
            // merchant.
            string strSql = string.Format(@"
select a.id
from {0} a (nolock)
inner join b_clothing b(nolock) on a.clothing_id=b.id
inner join c_bt_noreturn_stylec c(nolock) on(c.merchant_id=@merchant_id and c.style_id=b.style_id and c.color_id=b.color_id)
where a.code=@code
", tableName);
            // The document id is bound to @code, so the query returns the ids of that document's
            // lines that may not be returned. The result is empty if there are none.
            return db.Query(strSql, new { code=id,merchant_id });
        } 
        #endregion
    }
}
