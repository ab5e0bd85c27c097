/*
 * Works out, for an order document identified by its code, whether any of its item lines is still
 * not matched by a document with sure > 0 in the sell, move or msell tables. Each branch runs one
 * T-SQL batch through db.ExistsSql. The batch copies the order's lines into the session temp table
 * #temp, deletes every line that a matching document covers, and ends with a SELECT that yields a
 * row only if a line is left. The type string picks the matching rule: depot plus style and color,
 * depot plus style, or the depot's merchant plus either key. The two public methods differ only in
 * the header and sub tables they read lines from: u_outindentsq* or u_outindentchk*.
 */
using System.Linq;
using Cloud.Public;

namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// 单据检查
    /// </summary>
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// 检查退单价订单是否已经关闭
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="setdepot_id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CheckOutIndentSQSell(DbFactory db, string id, string setdepot_id, string type)
        {
            // Starts at true, so a type that equals none of the four mode strings below never
            // reaches the database and reports true.
            bool returnmsg = true;
            // The comparison is exact string equality. Mode text with extra spaces or different
            // characters falls through every branch and keeps the default true.
            if (type == "按款色控制")
            {
                // The batch first drops any #temp left on this connection, because SELECT INTO
                // fails if the table already exists. It then builds one row per sub line (grouped
                // by b.id) under headers whose code equals @id, with SUM(b.nums) as the quantity.
                // Three DELETEs remove rows whose style_id and color_id appear in a sub line of a
                // u_sell, u_move or u_msell header with sure > 0 and depot_id = @setdepot_id.
                // Example: lines S-red and S-blue, and a sure u_sell in that depot holding S-red.
                // The red row is deleted, blue survives, and the final SELECT returns a row.
                returnmsg = db.ExistsSql(@"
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
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movesub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按款式控制")
            {
                // Builds the same #temp, but the DELETEs match on style only. They read style_id
                // straight from u_sellstyle, u_movestyle and u_msellstyle rows instead of going
                // through sub lines and b_clothing. With the S-red and S-blue lines, a qualifying
                // document holding any color of style S deletes both rows, so the final SELECT
                // returns nothing.
                returnmsg = db.ExistsSql(@"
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

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款色控制")
            {
                // #mert holds the merchant_id of the b_depot row whose id is @setdepot_id. The
                // DELETEs join documents to it on merchant_id and no longer filter on depot_id, so
                // a document counts whatever its own depot_id is. If no depot row matches, #mert
                // is empty and the inner joins find nothing. No line is deleted, and any line of
                // the order is left for the final SELECT.
                returnmsg = db.ExistsSql(@"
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
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movesub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款式控制")
            {
                // In this merchant mode the key is style alone. Unlike the depot style-only
                // branch, it still reaches style_id through the sell, move and msell sub lines and
                // b_clothing; it just drops the color comparison.
                returnmsg = db.ExistsSql(@"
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
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id 
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movesub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id 
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id 
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            // Holds either the untouched default true or the value ExistsSql gave for the chosen
            // branch's batch.
            return returnmsg;
        }

        /// <summary>
        /// 拒绝订单是否已经关闭
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="setdepot_id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CheckOutIndentChkSell(DbFactory db, string id, string setdepot_id, string type)
        {
            // Same default as the first method: a type outside the four modes skips the query and
            // yields true.
            bool returnmsg = true;
            // The four mode strings equal those in CheckOutIndentSQSell, so a caller can pass one
            // setting to either method.
            if (type == "按款色控制")
            {
                // Same batch as the first method's style-plus-color branch, except lines come from
                // u_outindentchkstyle headers with code @id and their u_outindentchksub rows,
                // linked by style_code. In every branch the inner joins drop a line if its
                // clothing_id, style, color or size has no master row. Such a line never enters
                // #temp and so can never keep the result true.
                returnmsg = db.ExistsSql(@"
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
    SELECT k3.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movesub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    WHERE k1.sure > 0 AND k1.depot_id = @setdepot_id AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按款式控制")
            {
                // Style-only matching against the depot's sure sell, move and msell style tables,
                // applied to the chk order lines. Color is ignored, so one qualifying document for
                // a style clears every color and size of that style from #temp.
                returnmsg = db.ExistsSql(@"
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

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款色控制")
            {
                // Merchant plus style and color for the chk order lines. #mert is dropped first
                // for the same reason as #temp: SELECT INTO cannot create a table that already
                // exists on this connection.
                returnmsg = db.ExistsSql(@"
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
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movesub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id AND k3.color_id = a.color_id
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            else if (type == "按结算方+款式控制")
            {
                // Merchant plus style only for the chk order lines. Style is again reached through
                // sub lines and b_clothing, so a qualifying document under the depot's merchant
                // with any color of the style removes that style's lines.
                returnmsg = db.ExistsSql(@"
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
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_sell AS k1
    INNER JOIN dbo.u_sellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id 
)

DELETE a
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_move AS k1
    INNER JOIN dbo.u_movesub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id 
)

DELETE a 
FROM #temp AS a
WHERE EXISTS (
    SELECT k3.style_id
    FROM dbo.u_msell AS k1
    INNER JOIN dbo.u_msellsub AS k2 ON k1.id = k2.code
    INNER JOIN dbo.b_clothing AS k3 ON k2.clothing_id = k3.id
    INNER JOIN #mert AS mer ON k1.merchant_id = mer.id
    WHERE k1.sure > 0 AND k3.style_id = a.style_id 
)

SELECT TOP 1 1 FROM #temp", new { id, setdepot_id });
            }
            // Result follows the same rule as the first method: true by default, or whatever
            // ExistsSql reported for the branch's batch.
            return returnmsg;
        }
    }
}
