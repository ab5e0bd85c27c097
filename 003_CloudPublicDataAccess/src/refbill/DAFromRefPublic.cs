/*
 * Creates new bills from the bills they refer to: orders become allocations, allocations become
 * sells, move plans become moves, return requests become approvals and then return shipments,
 * production plans become make bills, and make bills and in/out plans become in/out bills. For
 * most of these pairs a Get…Sub method works out, per item, how much of the source bill is still
 * open. It subtracts the quantities on downstream bills whose cz_id points back to the source and,
 * depending on CloudParamEntity flags, caps the result by stock at a depot. Several of these
 * methods write their result into the table named by temp, which the matching Insert…Sub method
 * then reads to create style rows and detail rows under the new bill id. The Add… methods insert
 * header, detail and style rows. Get…Style regroups the details per style, and Get…Summany totals
 * quantities and amounts for the Update…Summany call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Cloud.Public.Entity;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.refbill
{
    /// <summary>
    /// 单据参照单据基类（跨模块）
    /// </summary>
    public class DAFromRefPublic
    {
        #region 从参照转入

        /// <summary>
        /// 获取单据是否已经从参照转入的
        /// </summary>
        /// <remarks>
        /// 有才能更新
        /// </remarks>
        public DbObject formrefbill(DbBase db, string id,int reftype,int dtype)
        {
            // Returns a row with op = 1 when u_form_ref holds a record for this code with the
            // given reftype and dtype. id is bound as a parameter, while reftype and dtype are
            // ints written into the SQL text as quoted literals, so reftype 3 is compared as '3'.
            return db.Single("SELECT 1 as op FROM u_form_ref WHERE code =@id AND reftype = '" + reftype + "' AND dtype ='"+dtype+"'", new
            {
                id = id
            });
        }

        /// <summary>
        /// 改变转入的标记
        /// </summary>
        public void UptFromRef(DbBase db, string id,int reftype)
        {
            // Adds one to refcount on the u_form_ref rows that match both code and reftype. ISNULL
            // turns a missing count into 0 first, so a NULL refcount becomes 1 instead of staying
            // NULL. No row is created when none matches; AddFromRef is what creates the record.
            db.Execute("UPDATE u_form_ref SET refcount=ISNULL(refcount,0)+1 WHERE code=@id and reftype=@reftype", 
                new 
                {
                    id = id ,
                    reftype=reftype
                });
        }

        /// <summary>
        /// 添加从参照转入记录
        /// </summary>
        public void AddFromRef(DbBase db, object data)
        {
            // Creates the record that formrefbill looks up and UptFromRef increments. For those
            // lookups to match, data needs code, reftype and dtype values.
            db.Insert("u_form_ref", data);
        }
        #endregion

        #region 获取参照备货数据
        /// <summary>
        /// 获取参照时备货单表头数据
        /// </summary>
        public DbObject GetIndent(DbBase db, string id)
        {
            // Loads the whole u_indent header by id. GetIndentSub works on the detail lines whose
            // code equals this same id.
            return db.Single("select * from dbo.u_indent where id=@id", new
            {
                id = id
            });
        }

        public decimal getdjkj_rate(DbBase db, object @where)
        {
            // Joins the depot to its merchant through b_depot.parentid, and the where object must
            // supply depot_id. ISNULL maps a merchant without a djkj_scale to 0, so an unset scale
            // is read as 0.
            DbObject item = db.QueryItem("SELECT isnull(b.djkj_scale ,0) as djkj_scale\r\nFROM b_depot a,dbo.b_merchant b\r\nWHERE a.parentid = b.id AND a.id = @depot_id;", @where);
            return item.GetDecimal("djkj_scale");
        }

        public decimal getdjkj_rate2(DbBase db, object @where)
        {
            // Same lookup as getdjkj_rate, except the depot is linked to the merchant through
            // merchant_id instead of parentid. When those two columns differ, the two methods read
            // different merchants for the same depot.
            DbObject item = db.QueryItem("SELECT isnull(b.djkj_scale ,0) as djkj_scale\r\nFROM b_depot a,dbo.b_merchant b\r\nWHERE a.merchant_id = b.id AND a.id = @depot_id;", @where);
            return item.GetDecimal("djkj_scale");
        }
        /// <summary>
        /// 查询供货方备货单明细数据
        /// </summary>
        public DbArray GetIndentSub(DbBase db, string indent_id, string setdepot_id, string temp, CloudParamEntity p)
        {
            // Builds one SQL batch out of flag-specific blocks. Each block sums this order's lines
            // per item in #temp_sub, subtracts what downstream allocations have already taken, and
            // selects the remainder INTO the table named by temp. Its columns are exactly the ones
            // InsertQuotaSub reads back. The four stock flags are tested independently, and the
            // last block is appended only when none of them is on.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Scheduling-aware cap: stock is p_num from view_b_stock minus what other scheduled
            // orders still need, and this order's remainder is limited to that. Lines with
            // scheduling_ov_sure set are left out of this order's lines. Example: an order line of
            // 10 with 3 already allocated leaves 7. Stock of 12 with 8 still owed elsewhere leaves
            // 4, so 4 is offered; stock of 8 leaves nothing.
            if (p.CheckParameter("filter_ref_pnum_over_scheduling"))
            {
                // Two kinds of other orders claim stock, both confirmed, scheduled and not closed.
                // The first kind has a boxid and a sure_date earlier than this order's reference
                // date; the second has no boxid, whatever its date. The reference date is
                // 1900-01-01 when this order has by_first_sell, so no boxid order precedes it;
                // otherwise it is this order's sure_date if confirmed, else the current time. In
                // #temp_cz each insert fills either nums (taken from this order) or
                // scheduling_nums (others' lines minus their own allocations and sells). SUM skips
                // the NULLs, and ISNULL turns an empty sum into 0.
                sql.AppendLine(@"
--参照明细数量
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM dbo.u_indentsub AS a 
INNER JOIN dbo.b_clothing AS b ON a.clothing_id=b.id
WHERE a.code = @indent_id
AND ISNULL(a.scheduling_ov_sure, 0) = 0
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

--排单数据
IF OBJECT_ID('tempdb..#temp_scheduling_data') <> 0 DROP TABLE #temp_scheduling_data
CREATE TABLE #temp_scheduling_data
(
	id BIGINT,
	clothing_id BIGINT,
	scheduling_nums INT
)

--小程序排单
INSERT INTO #temp_scheduling_data(id,clothing_id,scheduling_nums)
SELECT a.id,b.clothing_id,b.nums
FROM dbo.u_indent AS a
INNER JOIN dbo.u_indentsub AS b ON a.id = b.code
WHERE a.sure = 1
AND a.by_scheduling = 1
AND a.id != @indent_id
AND ISNULL(b.scheduling_ov_sure, 0) = 0
AND ISNULL(a.ov_sure, 0) = 0
AND CAST((CASE WHEN ISNULL(a.boxid, '') != '' THEN 1 ELSE 0 END) AS BIT) = 1 AND a.sure_date < (SELECT TOP 1 CASE WHEN ISNULL(k1.by_first_sell, 0) = 1 THEN '1900-01-01 00:00:00' ELSE (CASE WHEN ISNULL(k1.sure, 0) = 1 THEN k1.sure_date ELSE GETDATE() END) END AS sure_date FROM dbo.u_indent AS k1 WHERE k1.id = @indent_id)
AND EXISTS(SELECT TOP 1 1 FROM dbo.u_indent AS t1 INNER JOIN dbo.u_indentsub AS t2 ON t1.id = t2.code WHERE t1.id = @indent_id AND b.clothing_id = t2.clothing_id)
ORDER BY CAST((CASE WHEN ISNULL(a.boxid, '') != '' THEN 1 ELSE 0 END) AS BIT),a.sure_date;

--总部排单数据（排除明细已结案的排单数据）
INSERT INTO #temp_scheduling_data(id,clothing_id,scheduling_nums)
SELECT a.id,b.clothing_id,b.nums
FROM dbo.u_indent AS a
INNER JOIN dbo.u_indentsub AS b ON a.id = b.code
WHERE a.sure = 1
AND a.by_scheduling = 1
AND a.id != @indent_id
AND ISNULL(b.scheduling_ov_sure, 0) = 0
AND ISNULL(a.ov_sure, 0) = 0
AND CAST((CASE WHEN ISNULL(a.boxid, '') != '' THEN 1 ELSE 0 END) AS BIT) = 0
AND EXISTS(SELECT TOP 1 1 FROM dbo.u_indent AS t1 INNER JOIN dbo.u_indentsub AS t2 ON t1.id = t2.code WHERE t1.id = @indent_id AND b.clothing_id = t2.clothing_id)
ORDER BY CAST((CASE WHEN ISNULL(a.boxid, '') != '' THEN 1 ELSE 0 END) AS BIT),a.sure_date;

--参照数量，(有结案，则取发货)
IF OBJECT_ID('tempdb..#temp_cz') <> 0 drop table #temp_cz
CREATE TABLE #temp_cz(clothing_id BIGINT,nums INT,scheduling_nums INT)

--参照数量，配货数量，非结案单据（草稿、审核、登账）
INSERT INTO #temp_cz(clothing_id,nums)
SELECT b.clothing_id,SUM(b.nums) AS nums
FROM dbo.u_quota AS a 
INNER JOIN u_quotasub AS b ON a.id = b.code
WHERE ISNULL(a.ov_sure,0) = 0 AND a.cz_id = @indent_id
GROUP BY b.clothing_id

--参照数量，结案单据取发货数量
INSERT INTO #temp_cz(clothing_id,nums)
SELECT c.clothing_id,SUM(c.nums) AS nums
FROM dbo.u_quota AS a
INNER JOIN dbo.u_sell AS b ON a.id = b.cz_id
INNER JOIN dbo.u_sellsub AS c ON b.id = c.code
WHERE b.cz_id > 0 AND b.sure > 0 AND a.ov_sure > 0 AND a.cz_id = @indent_id
GROUP BY c.clothing_id

--参照单据 -已完成
INSERT INTO #temp_cz(clothing_id,scheduling_nums)
SELECT b.clothing_id,b.nums AS scheduling_nums
FROM dbo.u_indent AS a
INNER JOIN dbo.u_indentsub AS b ON a.id = b.code
INNER JOIN dbo.b_clothing AS c ON b.clothing_id = c.id
INNER JOIN #temp_scheduling_data AS d ON a.id = d.id AND b.clothing_id = d.clothing_id
WHERE ISNULL(b.scheduling_ov_sure, 0) = 0

INSERT INTO #temp_cz(clothing_id,scheduling_nums)
--参照数量，配货数量，非结案单据（草稿、审核、登账）
SELECT b.clothing_id,-1 * SUM(b.nums) AS nums
FROM dbo.u_quota AS a 
INNER JOIN dbo.u_quotasub AS b ON a.id = b.code
INNER JOIN #temp_scheduling_data AS d ON a.cz_id = d.id AND b.clothing_id = d.clothing_id
WHERE ISNULL(a.ov_sure,0) = 0
GROUP BY b.clothing_id

INSERT INTO #temp_cz(clothing_id,scheduling_nums)
--参照数量，结案单据取发货数量
SELECT c.clothing_id,-1 * SUM(c.nums) AS nums
FROM dbo.u_quota AS a
INNER JOIN dbo.u_sell AS b ON a.id = b.cz_id
INNER JOIN dbo.u_sellsub AS c ON b.id = c.code
INNER JOIN #temp_scheduling_data AS d ON a.cz_id = d.id AND c.clothing_id = d.clothing_id
WHERE b.cz_id > 0 AND b.sure > 0 AND a.ov_sure > 0
GROUP BY c.clothing_id

IF OBJECT_ID('tempdb..#temp_cysub') <> 0 drop table #temp_cysub
SELECT a.clothing_id,c.style_id,c.color_id,c.size_id,SUM(a.nums) AS nums,SUM(a.scheduling_nums) AS scheduling_nums
INTO #temp_cysub
FROM #temp_cz AS a
INNER JOIN dbo.b_clothing AS c ON a.clothing_id = c.id
GROUP BY a.clothing_id,c.style_id,c.color_id,c.size_id

--库存数量
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.p_num
INTO #temp_stock
FROM view_b_stock AS a
INNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id
WHERE depot_id = @setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	   CASE WHEN ISNULL(aa.nums,0) - ISNULL(bb.nums,0) > cc.p_num - ISNULL(bb.scheduling_nums,0)
		    THEN cc.p_num - ISNULL(bb.scheduling_nums,0) ELSE ISNULL(aa.nums,0) - ISNULL(bb.nums,0) END AS nums,
	   aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub AS aa
LEFT JOIN #temp_cysub AS bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock AS cc ON aa.clothing_id=cc.clothing_id
WHERE cc.p_num - ISNULL(bb.scheduling_nums,0) > 0
AND CASE WHEN ISNULL(aa.nums,0) - ISNULL(bb.nums,0) > cc.p_num - ISNULL(bb.scheduling_nums,0)
         THEN cc.p_num - ISNULL(bb.scheduling_nums,0)
         ELSE ISNULL(aa.nums,0) - ISNULL(bb.nums,0) END > 0");
                // Appended right after this block's final WHERE clause. The EXISTS subquery that
                // UserPowerData.GetStyle builds for p.UserId, correlated on aa.style_id, narrows
                // the rows selected into temp. The block must keep ending in that WHERE clause for
                // the AND to attach correctly.
                if (p.CheckParameter("filter_ref_style"))
                {
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Stock cap without scheduling. Taken quantity is the open allocations' lines plus,
            // for closed allocations, the lines of confirmed sells made from them. The remainder
            // is capped by p_num from view_b_stock at setdepot_id. Example: ordered 10, open
            // allocation 2 and closed allocation shipped 3 leave 5. A p_num of 4 gives 4, and a
            // p_num of 9 gives 5.
            if (p.CheckParameter("filter_ref_pnum_over"))
            {
                // Unlike the scheduling branch, #temp_sub here also keeps lines whose
                // scheduling_ov_sure is set, and no other orders are counted against stock.
                sql.AppendLine(@"
--参照明细数量
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_indentsub AS a 
INNER JOIN dbo.b_clothing AS b ON a.clothing_id=b.id
WHERE a.code = @indent_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id
	
--参照数量，(有结案，则取发货)
IF OBJECT_ID('tempdb..#temp_cz') <> 0 drop table #temp_cz
CREATE TABLE #temp_cz
(
    clothing_id BIGINT,
    nums INT
)
--参照数量，配货数量，非结案单据（草稿、审核、登账）
INSERT INTO #temp_cz(clothing_id,nums)
SELECT b.clothing_id,SUM(b.nums) AS nums
FROM dbo.u_quota AS a 
INNER JOIN u_quotasub AS b ON a.id = b.code
WHERE ISNULL(a.ov_sure,0) = 0 AND a.cz_id = @indent_id
GROUP BY b.clothing_id

--参照数量，结案单据取发货数量
INSERT INTO #temp_cz(clothing_id,nums)
SELECT c.clothing_id,SUM(c.nums) AS nums
FROM dbo.u_quota AS a
INNER JOIN dbo.u_sell AS b ON a.id = b.cz_id
INNER JOIN dbo.u_sellsub AS c ON b.id = c.code
WHERE b.cz_id > 0 AND b.sure > 0 AND a.ov_sure > 0 AND a.cz_id = @indent_id
GROUP BY c.clothing_id

IF OBJECT_ID('tempdb..#temp_cysub') <> 0 drop table #temp_cysub
SELECT a.clothing_id,c.style_id,c.color_id,c.size_id,SUM(a.nums) AS nums
INTO #temp_cysub
FROM #temp_cz AS a
INNER JOIN dbo.b_clothing AS c ON a.clothing_id = c.id
GROUP BY a.clothing_id,c.style_id,c.color_id,c.size_id

--库存数量
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.p_num
INTO #temp_stock
FROM view_b_stock AS a
INNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id
WHERE depot_id = @setdepot_id");
                // An item with no stock row at setdepot_id gets a NULL p_num from the left join.
                // The cc.p_num > 0 test then drops it, so only stocked items reach temp.
                sql.AppendLine(@"
SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	   CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num 
		    THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	   aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub AS aa
LEFT JOIN #temp_cysub AS bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock AS cc ON aa.clothing_id=cc.clothing_id
WHERE cc.p_num > 0 
AND CASE WHEN ISNULL(aa.nums,0) - ISNULL(bb.nums,0) > cc.p_num 
         THEN cc.p_num 
         ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Same style restriction, attached to this block's final WHERE clause.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Counts as taken only allocations made by reference (byref = 1) and confirmed (sure >
            // 0). Drafts are ignored and the closed/shipped split is not used. The cap is p_num
            // read from b_stock under NOLOCK, which can see uncommitted stock changes. Example:
            // ordered 6 with confirmed allocations of 1 leaves 5, and p_num 3 gives 3.
            if (p.CheckParameter("filter_ref_pnum"))
            {
                // The temp tables are dropped first so the SELECT … INTO statements below can
                // recreate them if an earlier block of this batch, or earlier work on the
                // connection, left them in place.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_indentsub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@indent_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_quota a
INNER JOIN dbo.u_quotasub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@indent_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.p_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num 
		THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.p_num > 0 AND CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END >0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the p_num block, appended directly after its final
                    // WHERE clause.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Same as filter_ref_pnum except that the cap uses k_num from b_stock instead of
            // p_num.
            if (p.CheckParameter("filter_ref_knum"))
            {
                // nums is the smaller of the remainder and k_num: a remainder of 5 with k_num 2
                // gives 2, and a remainder of 1 with k_num 2 gives 1. A remainder of 0 or less
                // drops the row even when stock exists.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_indentsub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@indent_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_quota a
INNER JOIN dbo.u_quotasub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@indent_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.k_num >0 AND CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END >0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the k_num block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Fallback when no stock flag is set. No stock is read, so the offered quantity is the
            // order total minus confirmed by-reference allocations. Example: 8 ordered with 8
            // allocated gives 0, and the item is omitted.
            if (!p.CheckParameter("filter_ref_pnum_over_scheduling") && !p.CheckParameter("filter_ref_pnum_over") && !p.CheckParameter("filter_ref_pnum") && !p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_indentsub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@indent_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_quota a
INNER JOIN dbo.u_quotasub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@indent_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1=1 and ISNULL(aa.nums,0)-ISNULL(bb.nums,0)>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the fallback block, appended after its WHERE clause.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
            
            // Both parameters are passed whichever blocks were built, even though only the stock
            // blocks reference @setdepot_id. The batch ends in SELECT … INTO, which returns no
            // rows of its own; the lines are left in temp.
            return db.Query(sql.ToString(), new
            {
                indent_id = indent_id,
                setdepot_id = setdepot_id
            });
        }
        #endregion

        #region 生成配货相关代码

        /// <summary>
        /// 生成配货明细信息
        /// </summary>
        public void InsertQuotaSub(DbBase db, string temp, string quota_id, CloudParamEntity p)
        {
                // Runs two steps in order. First it creates one u_quotastyle row per style_id in
                // temp, summing nums and taking MAX of each price, with boxid 'CZ' plus the
                // style's rank by style_id padded to five digits. For example, the third style
                // gets CZ00003, and past 99999 only the last five digits remain. Then each temp
                // line becomes a u_quotasub row whose style_code is the id of the style row under
                // this quota with the same style_id. If there are several such style rows under
                // the code, each one yields its own detail row.
                db.Execute(@"--款式明细
INSERT INTO dbo.u_quotastyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'CZ'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_quotasub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_quotastyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new
            {
                code = quota_id
            });
        }

        public void AddQuota(DbBase db,object data)
        {
            // Inserts the allocation header. InsertQuotaSub stores the new quota id in the code
            // column of the style and detail rows, so the header's id links them.
            db.Insert("u_quota", data);
        }

        public void AddQuotaSub(DbBase db, object data)
        {
            // Inserts one allocation detail row as given, without the style grouping
            // InsertQuotaSub performs.
            db.Insert("u_quotasub", data);
        }

        public DbArray GetQuotaStyle(DbBase db, string id)
        {
            // Regroups one quota's details per style. boxid is a plain sequence ordered by
            // b_style.styleid (1, 2, 3, …), id is the largest style_code on that style's lines,
            // nums is summed, and the prices take MAX. Lines whose item lacks a b_clothing or
            // b_style row drop out through the inner joins.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_quotasub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddQuotaStyle(DbBase db,object data)
        {
            // Inserts one u_quotastyle row as given, for example a row built from the
            // GetQuotaStyle result.
            db.Insert("u_quotastyle", data);
        }

        public DbObject GetQuotaSummany(DbBase db, string id)
        {
            // Totals one quota's details. znums sums quantities, and each *sums column sums
            // quantity times one price. Lines of 2×100 and 3×50 at s_price give znums 5 and spsums
            // 350. With no detail lines the single result row holds NULLs.
            return db.Single(@"select sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums from u_quotasub where code=@id
             ", new { id = id });
        }

        public void UpdateQuotaSummany(DbBase db, object data, string code)
        {
            // Writes totals into the u_quota rows matched by the anonymous where object. Its only
            // member is code, so rows are matched on the code column, not on id.
            db.Update("u_quota", data, new { code = code });
        }

        public void addIndentcz(DbBase db, object where)
        {
            // Inserts the (code, cz_id, now) pair into u_indent_cz only when that pair is absent,
            // so repeated calls with the same pair leave one row. The where object must supply
            // both code and cz_id.
            string sql = @"if not exists(select 1 from u_indent_cz where code = @code and cz_id = @cz_id)
begin
    insert into u_indent_cz(code,cz_id,cr_date)values(@code,@cz_id,getdate());
end;";
            db.Execute(sql, where);
        }
        #endregion

        #region 生成发货相关
        /// <summary>
        /// 获取要生成发货的单据
        /// </summary>
        public DbObject GetQuota(DbBase db, string id)
        {
            // Loads the full u_quota header by id. GetQuotaSub reads that quota's lines through
            // u_quotasub.code.
            return db.Single("select * from dbo.u_quota where id=@id", new
            {
                id = id
            });
        }

        public DbArray GetQuotaSub(DbBase db, string quota_id, string setdepot_id, string temp, CloudParamEntity p)
        {
            // Same scheme as GetIndentSub one step further on. The quota's lines, minus sells made
            // from it by reference and confirmed (u_sell.cz_id = quota_id), are optionally capped
            // by stock at setdepot_id. The result is selected into temp with the columns
            // InsertSellSub reads.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Caps the remainder by p_num from b_stock. Example: 7 allocated, 2 already sold by
            // reference and p_num 3 give 3; with p_num 0, or no stock row, the item is dropped.
            if (p.CheckParameter("filter_ref_pnum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_quotasub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@quota_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_sell a
INNER JOIN dbo.u_sellsub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@quota_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.p_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num 
		THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.p_num > 0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the p_num block, attached to its final WHERE clause.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Same as the p_num block but capped by k_num. When both flags are on, both blocks are
            // appended and each selects into temp.
            if (p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_quotasub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@quota_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_sell a
INNER JOIN dbo.u_sellsub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@quota_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.k_num >0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the k_num block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Without a stock flag the remainder is just quota lines minus confirmed by-reference
            // sells, and rows at 0 or below are left out.
            if (!p.CheckParameter("filter_ref_pnum") && !p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_quotasub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@quota_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_sell a
INNER JOIN dbo.u_sellsub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@quota_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1=1 and ISNULL(aa.nums,0)-ISNULL(bb.nums,0)>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the fallback block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
            
            // quota_id and setdepot_id are both bound; the fallback block reads only @quota_id.
            return db.Query(sql.ToString(), new
            {
                quota_id = quota_id,
                setdepot_id = setdepot_id
            });
        }
        #endregion

        #region 发货
        /// <summary>
        /// 上层单据看是否已经生成调整单
        /// </summary>
        public bool existsMove(DbBase db, string moveplan_id)
        {
            // True when any u_move row already has this plan as cz_id. State is not checked, so an
            // unconfirmed move also counts, unlike the byref/sure tests in the remainder queries.
            return db.ExistsSql("select id from u_move where cz_id = @moveplan_id", new
            {
                moveplan_id = moveplan_id
            });
        }

        /// <summary>
        /// 参照发货计划生成的发货单明细
        /// </summary>
        public void InsertSellSub(DbBase db, string temp, string sell_id, CloudParamEntity p)
        {
            // Same two-step fill as InsertQuotaSub, writing u_sellstyle first and then u_sellsub,
            // under sell_id. The detail insert finds style_code by style_id among this sell's
            // style rows, so it depends on the first statement having run.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_sellstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'CZ'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_sellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_sellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new
            {
                code = sell_id
            });
        }

        /// <summary>
        /// 插入配货单信息
        /// </summary>
        public void insertSellPick(DbBase db, object p)
        {
            // Inserts the u_sellpick row exactly as the caller built it.
            db.Insert("u_sellpick", p);
        }

        /// <summary>
        /// 参照调整计划生成的调整单明细
        /// </summary>
        public void InsertMoveSub(DbBase db, string temp, string move_id, CloudParamEntity p)
        {
            // Same two-step fill for a move: u_movestyle rows with CZ-numbered boxids first, then
            // u_movesub lines pointing at them by style_id. Only the standard price columns are
            // read from temp.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_movestyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'CZ'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_movesub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_movestyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new
            {
                code = move_id
            });
        }

        /// <summary>
        /// 上层单据看是否已经生成调整退货单
        /// </summary>
        public bool existsMsellczItem(DbBase db, string moveplan_id)
        {
            // True when any u_msell row already has this plan as cz_id, whatever its state.
            return db.ExistsSql("select id from u_msell where cz_id = @moveplan_id", new
            {
                moveplan_id = moveplan_id
            });
        }

        /// <summary>
        /// 参照调整退货计划生成的调整退货单明细
        /// </summary>
        public void InsertMsellSub(DbBase db, string temp, string msell_id, CloudParamEntity p)
        {
            // Same two-step fill for a move-return: u_msellstyle first, then u_msellsub joined
            // back by style_id within msell_id.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_msellstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'CZ'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_msellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_msellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new
            {
                code = msell_id
            });
        }

        public void AddSell(DbBase db, object data)
        {
            // Inserts the sell header. InsertSellSub and GetSellStyle key its details by the
            // sell's id through code.
            db.Insert("u_sell", data);
        }

        public void AddSellSub(DbBase db, object data)
        {
            // Inserts one sell detail row as given.
            db.Insert("u_sellsub", data);
        }

        public DbArray GetSellStyle(DbBase db, string id)
        {
            // Per-style regrouping of a sell's details, built like GetQuotaStyle. boxid is a
            // sequence by styleid, id is the MAX style_code, nums is summed and prices take MAX.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_sellsub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddSellStyle(DbBase db, object data)
        {
            // Inserts one u_sellstyle row as given.
            db.Insert("u_sellstyle", data);
        }
        #endregion

        #region 调整

        #region 1.调整单生成关联单据代码（调整计划、调整退货计划）

        #region 参照调整计划代码

        /// <summary>
        /// 获取计划单据
        /// </summary>
        public DbObject GetMovePlan(DbBase db, string id)
        {
            // Loads the full u_moveplan header by id.
            return db.Single("select * from dbo.u_moveplan where id=@id", new
            {
                id = id
            });
        }

        /// <summary>
        /// 获取 调整单附表（参照：调整计划）
        /// </summary>
        public DbArray GetMovePlanSub(DbBase db, string moveplan_id, string setdepot_id, string temp, CloudParamEntity p)
        {
            // Same scheme for move plans. Plan lines minus confirmed by-reference moves
            // (u_move.cz_id = moveplan_id) are optionally capped by stock at setdepot_id and
            // selected into temp. Each block also carries get_s_price, get_x_price and
            // get_discount, aggregated with MAX like the other prices.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Caps by p_num from b_stock. Example: planned 5 with 1 already moved leaves 4, and
            // p_num 2 gives 2.
            if (p.CheckParameter("filter_ref_pnum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment,MAX(a.get_s_price) AS get_s_price,
		MAX(a.get_x_price) AS get_x_price,MAX(a.get_discount) AS get_discount
INTO #temp_sub
FROM u_moveplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@moveplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums  
INTO #temp_cysub
FROM dbo.u_move a
INNER JOIN dbo.u_movesub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@moveplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.p_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num 
		THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment,aa.get_s_price,aa.get_x_price,aa.get_discount
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.p_num >0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the p_num block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Same as the p_num block but capped by k_num.
            if (p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment,MAX(a.get_s_price) AS get_s_price,
		MAX(a.get_x_price) AS get_x_price,MAX(a.get_discount) AS get_discount
INTO #temp_sub
FROM u_moveplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@moveplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_move a
INNER JOIN dbo.u_movesub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@moveplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment,aa.get_s_price,aa.get_x_price,aa.get_discount
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.k_num > 0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the k_num block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // No stock cap: planned minus confirmed by-reference moves, keeping rows above 0.
            if (!p.CheckParameter("filter_ref_pnum") && !p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment,MAX(a.get_s_price) AS get_s_price,
		MAX(a.get_x_price) AS get_x_price,MAX(a.get_discount) AS get_discount
INTO #temp_sub
FROM u_moveplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@moveplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_move a
INNER JOIN dbo.u_movesub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@moveplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment,aa.get_s_price,aa.get_x_price,aa.get_discount
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1=1 AND ISNULL(aa.nums,0)-ISNULL(bb.nums,0)>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the fallback block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
            
            // @setdepot_id is bound in every case but read only by the stock blocks.
            return db.Query(sql.ToString(), new
            {
                moveplan_id = moveplan_id,
                setdepot_id = setdepot_id
            });
        }

        /// <summary>
        /// 添加调整数数据
        /// </summary>
        public void AddMove(DbBase db, object data)
        {
            // Inserts the move header; its id is the code the move's details and styles use.
            db.Insert("u_move", data);
        }

        /// <summary>
        /// 添加调整数据附表
        /// </summary>
        public void AddMoveSub(DbBase db, object data)
        {
            // Inserts one move detail row as given.
            db.Insert("u_movesub", data);
        }

        public DbArray GetMoveStyle(DbBase db, string id)
        {
            // Per-style regrouping of a move's details, with boxid as a sequence by styleid and id
            // as the MAX style_code.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_movesub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddMoveStyle(DbBase db, object data)
        {
            // Inserts one u_movestyle row as given.
            db.Insert("u_movestyle", data);
        }

        public DbObject GetMoveSummany(DbBase db, string id)
        {
            // Totals one move's details in the same way as GetQuotaSummany, returning NULL totals
            // when the move has no lines.
            return db.Single(@"select sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums from u_movesub where code=@id
             ", new { id = id });
        }

        public void UpdateMoveSummany(DbBase db, object data, string code)
        {
            // Updates the u_move rows whose code column equals code.
            db.Update("u_move", data, new { code = code });
        }
        #endregion

        #region 参照调整退货计划

        public void AddMoveSell(DbBase db, object data)
        {
            // Inserts the move-return header into u_msell, which existsMsellczItem later finds
            // through cz_id.
            db.Insert("u_msell", data);
        }

        public void AddMoveSellSub(DbBase db, object data)
        {
            // Inserts one u_msellsub row as given.
            db.Insert("u_msellsub", data);
        }

        public DbArray GetMoveSellStyle(DbBase db, string id)
        {
            // Per-style regrouping of a move-return's details. Besides the standard prices it also
            // takes MAX of get_x_price, get_s_price and get_discount per style.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment,
    MAX(a.get_x_price) as get_x_price,
    MAX(a.get_s_price) as get_s_price,
    MAX(a.get_discount) as get_discount
FROM u_msellsub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddMoveSellStyle(DbBase db, object data)
        {
            // Inserts one u_msellstyle row as given.
            db.Insert("u_msellstyle", data);
        }
        #endregion

        #endregion

        #endregion

        #region 生成客户退货
        public void CheckChkBill(DbBase db, string outindentsq_id)
        {
            // Throws ResultException with the message shown when any u_outindentchk row already
            // has this return request as cz_id, regardless of its state. The check blocks a second
            // approval from the same request.
            if (db.ExistsSql("SELECT TOP 1 1 FROM dbo.u_outindentchk a WHERE a.cz_id=@id", new { id = outindentsq_id }))
            {
                throw new ResultException("已生成退货审批，无法再次生成！");
            }
        }
        /// <summary>
        /// 获取退货申请单
        /// </summary>
        public DbObject GetOutIndentSQ(DbBase db, string id)
        {
            // Loads the full return-request header by id.
            return db.Single("select * from dbo.u_outindentsq where id=@id", new { id = id });
        }

        public void AddOutIndentChk(DbBase db, object data)
        {
            // Inserts the return-approval header; its cz_id is what CheckChkBill looks for.
            db.Insert("u_outindentchk", data);
        }

        /// <summary>
        /// 获取参照退货申请单的未审批明细
        /// </summary>
        public DbArray GetOutIndentSQSub(DbBase db, string outindentsq_id, string setdepot_id, string temp, CloudParamEntity p)
        {
            // No stock cap here. Taken quantity is the open approvals' lines plus, for closed
            // approvals, the lines of confirmed return shipments made from them. The remainder
            // goes into temp for InsertOutIndentChkSub. Example: requested 6, an open approval of
            // 2 and a closed approval shipped 1 leave 3.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Each #temp_cz insert adds rows for only one source, either open approvals or shipped
            // closed ones. #temp_cysub then sums both per item, so an item that appears in both is
            // subtracted once with the combined total.
            sql.AppendLine(@"
--参照明细数量
IF OBJECT_ID('tempdb..#temp_sub') <> 0 drop table #temp_sub
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_outindentsqsub AS a 
INNER JOIN dbo.b_clothing AS b ON a.clothing_id=b.id
WHERE a.code = @outindentsq_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

--参照数量，(有结案，则取发货)
IF OBJECT_ID('tempdb..#temp_cz') <> 0 drop table #temp_cz
CREATE TABLE #temp_cz
(
    clothing_id BIGINT,
    nums INT
)
--参照数量，配货数量，非结案单据（草稿、审核、登账）
INSERT INTO #temp_cz(clothing_id,nums)
SELECT b.clothing_id,SUM(b.nums) AS nums
FROM dbo.u_outindentchk AS a 
INNER JOIN u_outindentchksub AS b ON a.id = b.code
WHERE ISNULL(a.ov_sure,0) = 0 AND a.cz_id = @outindentsq_id
GROUP BY b.clothing_id

--参照数量，结案单据取发货数量
INSERT INTO #temp_cz(clothing_id,nums)
SELECT c.clothing_id,SUM(c.nums) AS nums
FROM dbo.u_outindentchk AS a
INNER JOIN dbo.u_outindentset AS b ON a.id = b.cz_id
INNER JOIN dbo.u_outindentsetsub AS c ON b.id = c.code
WHERE b.cz_id > 0 AND b.sure > 0 AND a.ov_sure > 0 AND a.cz_id = @outindentsq_id
GROUP BY c.clothing_id

IF OBJECT_ID('tempdb..#temp_cysub') <> 0 drop table #temp_cysub
SELECT a.clothing_id,c.style_id,c.color_id,c.size_id,SUM(a.nums) AS nums
INTO #temp_cysub
FROM #temp_cz AS a
INNER JOIN dbo.b_clothing AS c ON a.clothing_id = c.id
GROUP BY a.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
  	   ISNULL(aa.nums,0) - ISNULL(bb.nums,0) AS nums,
	   aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub AS aa
LEFT JOIN #temp_cysub AS bb ON aa.clothing_id = bb.clothing_id
WHERE ISNULL(aa.nums,0) - ISNULL(bb.nums,0) > 0");
            if (p.CheckParameter("filter_ref_style"))
            {
                // Style restriction on the remainder selected into temp.
                sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
            }

            // setdepot_id is bound although the batch references only @outindentsq_id.
            return db.Query(sql.ToString(), new
            {
                outindentsq_id = outindentsq_id,
                setdepot_id = setdepot_id
            });
        }
        /// <summary>
        /// 插入退货审批单详细信息
        /// </summary>
        public void InsertOutIndentChkSub(DbBase db, string temp, string outindentchk_id, CloudParamEntity p)
        {
            // Same two-step fill for a return approval: u_outindentchkstyle rows first, then
            // u_outindentchksub lines linked to them by style_id under outindentchk_id.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_outindentchkstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'CZ'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_outindentchksub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_outindentchkstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new
            {
                code = outindentchk_id
            });
        }

        public void AddOutIndentChkSub(DbBase db, object data)
        {
            // Inserts one approval detail row as given.
            db.Insert("u_outindentchksub", data);
        }

        public DbArray GetOutIndentChkStyle(DbBase db, string id)
        {
            // Per-style regrouping of an approval's details, with boxid as a sequence by styleid.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_outindentchksub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddOutIndentChkStyle(DbBase db, object data)
        {
            // Inserts one u_outindentchkstyle row as given.
            db.Insert("u_outindentchkstyle", data);
        }

        public DbObject GetOutIndentChkSummany(DbBase db, string id)
        {
            // Totals one approval's details, giving quantity and amount sums per price column.
            return db.Single(@"select sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums from u_outindentchksub where code=@id
             ", new { id = id });
        }
        #endregion

        #region 生成客户退货发货单
        public void CheckSetBill(DbBase db, string outindentchk_id)
        {
            // Throws ResultException when any u_outindentset row already references this approval
            // through cz_id, whatever its state.
            if (db.ExistsSql("SELECT TOP 1 1 FROM dbo.u_outindentset a WHERE a.cz_id=@id", new { id = outindentchk_id }))
            {
                throw new ResultException("已生成退货发货单据，无法再次生成！");
            }
        }
        /// <summary>
        /// 获取退货审批单
        /// </summary>
        public DbObject GetOutIndentChk(DbBase db, string id)
        {
            // Loads the full return-approval header by id.
            return db.Single("select * from dbo.u_outindentchk where id=@id", new { id = id });
        }

        public void AddOutIndentSet(DbBase db,object data)
        {
            // Inserts the return-shipment header; its cz_id is what CheckSetBill checks.
            db.Insert("u_outindentset", data);
        }

        public DbArray GetOutIndentChkSub(DbBase db, string outindentchk_id, string setdepot_id, string temp, CloudParamEntity p)
        {
            // Same scheme for return shipments. Approval lines minus confirmed by-reference return
            // shipments (u_outindentset.cz_id = outindentchk_id) are optionally capped by stock at
            // setdepot_id and written into temp.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Caps by p_num from b_stock. Example: 4 approved with none shipped and p_num 10 gives
            // 4.
            if (p.CheckParameter("filter_ref_pnum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_outindentchksub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@outindentchk_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_outindentset a
INNER JOIN dbo.u_outindentsetsub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@outindentchk_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.p_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num 
		THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.p_num >0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.p_num THEN cc.p_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the p_num block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // Same as the p_num block but capped by k_num.
            if (p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_outindentchksub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@outindentchk_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_outindentset a
INNER JOIN dbo.u_outindentsetsub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@outindentchk_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@setdepot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.k_num >0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the k_num block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }

            // No stock cap: approved minus confirmed by-reference return shipments, keeping rows
            // above 0.
            if (!p.CheckParameter("filter_ref_pnum") && !p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_outindentchksub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@outindentchk_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_outindentset a
INNER JOIN dbo.u_outindentsetsub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON b.clothing_id=c.id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@outindentchk_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
INTO " + temp + @"
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id 
WHERE 1=1 and ISNULL(aa.nums,0)-ISNULL(bb.nums,0)>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the fallback block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
            
            // setdepot_id is read only by the two stock blocks.
            return db.Query(sql.ToString(), new
            {
                outindentchk_id = outindentchk_id,
                setdepot_id = setdepot_id
            });
        }

        public void InsertOutIndentSetSub(DbBase db, string temp, string outindentset_id, CloudParamEntity p)
        {
            // Same two-step fill as the other Insert…Sub methods. The detail insert also copies
            // x_price, discount and s_price into y_x_price, y_discount and y_s_price, so each new
            // line starts with both sets equal.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_outindentsetstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'CZ'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_outindentsetsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment,y_x_price,y_discount,y_s_price)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment,a.x_price,a.discount,a.s_price
FROM " + temp + @" a
INNER JOIN u_outindentsetstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new
            {
                code = outindentset_id
            });
        }

        public void AddOutIndentSetSub(DbBase db, object data)
        {
            // Inserts one return-shipment detail row as given.
            db.Insert("u_outindentsetsub", data);
        }

        public void AddOutIndentSetStyle(DbBase db, object data)
        {
            // Inserts one u_outindentsetstyle row as given.
            db.Insert("u_outindentsetstyle", data);
        }

        public DbArray GetOutIndentSetStyle(DbBase db, string id)
        {
            // Per-style regrouping of a return shipment's details, with boxid as a sequence by
            // styleid and id as the MAX style_code.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_outindentsetsub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public DbObject GetOutIndentSetSummany(DbBase db, string id)
        {
            // Totals one return shipment's details, with NULL totals when it has none.
            return db.Single(@"select sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums from u_outindentsetsub where code=@id
             ", new { id = id });
        }

        public DataTable GetOutIndentSetItem(DbBase db, string id)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Returns the return-shipment header with codes and names of both depots, joining
            // b_depot once for setdepot_id and once for depot_id. Both joins are inner joins, so
            // the table is empty if either depot row is missing.
            sb.AppendLine(@"SELECT a.*,b.depotid AS setdepotid,b.s_name AS setdepot_name,
	c.depotid AS depotid,c.s_name AS depot_name
FROM dbo.u_outindentset a
INNER JOIN dbo.b_depot b ON a.setdepot_id=b.id
INNER JOIN dbo.b_depot c ON a.depot_id=c.id
WHERE a.id = @id");
            return db.QueryTable(sb.ToString(), new
            {
                id = id
            });
        }
        #endregion

        #region 生成生产委外单

        /// <summary>
        /// 通过生产计划得到入库委外单数据
        /// </summary>
        public DbArray GetPlanByBatch(DbBase db, string id)
        {
            // Returns one row per distinct effective supplier among the plan's items. That
            // supplier is the style's supplier_id when non-empty, otherwise the plan's. Example:
            // plan supplier S1, style A with supplier S2 and style B with none give two rows, S2
            // and S1. The rows differ only in supplier_id.
            return db.Query(@"
SELECT DISTINCT a.id,a.selltype,a.salestype,a.code,a.set_date,a.get_date,
       CASE WHEN ISNULL(d.supplier_id,'')='' THEN a.supplier_id ELSE d.supplier_id END AS supplier_id,
       a.depot_id,a.merchant_id,a.comment
FROM dbo.u_plan a
INNER JOIN dbo.u_plansub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
INNER JOIN dbo.b_style d ON d.id=c.style_id
WHERE a.id=@id", new { id = id });
        }

        public void AddMake(DbBase db, object data)
        {
            // Inserts a make header into u_make; GetPlanSubByBatch later subtracts confirmed
            // by-reference makes through their cz_id.
            db.Insert("u_make", data);
        }

        /// <summary>
        /// 通过生产计划得到入库委外单的附表
        /// </summary>
        public DbArray GetPlanSubByBatch(DbBase db, string plan_id, string supplier_id, string depot_id,CloudParamEntity p)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Selects the plan lines whose effective supplier equals supplier_id, using the same
            // CASE as GetPlanByBatch, so each make covers one supplier's items. Already-made
            // quantities from confirmed by-reference makes are subtracted per item; that sum is
            // not filtered by supplier. Example: planned 9, made 4 leaves 5.
            sql.AppendLine(@"WITH sub AS 
(	
SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums,MAX(b.j_cost) AS j_cost,
    MAX(b.x_price) AS x_price,MAX(b.j_price) AS j_price,MAX(b.discount) AS discount,
    MAX(b.s_price) AS s_price,MAX(b.comment) AS comment
FROM dbo.u_plan a
INNER JOIN dbo.u_plansub b ON a.id=b.code
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
INNER JOIN dbo.b_style d ON d.id=c.style_id
WHERE a.id=@plan_id
AND CASE WHEN ISNULL(d.supplier_id,'')='' THEN a.supplier_id ELSE d.supplier_id END=@supplier_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id
),
cysub AS
(
	SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
    FROM dbo.u_make a
    INNER JOIN dbo.u_makesub b ON b.code=a.id
    INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
    WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@plan_id
    GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id
)
SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM sub aa
LEFT JOIN cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1=1 and ISNULL(aa.nums,0)-ISNULL(bb.nums,0)>0
");
            if (p.CheckParameter("filter_ref_style"))
            {
                // Style restriction on the CTE result, attached to its final WHERE clause.
                sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
            }
            // depot_id is bound but not referenced by this statement.
            return db.Query(sql.ToString(), new { plan_id = plan_id, supplier_id = supplier_id, depot_id = depot_id });
        }

        public void AddMakeSub(DbBase db, object data)
        {
            // Inserts one u_makesub row as given.
            db.Insert("u_makesub", data);
        }

        public DbArray GetMakeStyle(DbBase db, string id)
        {
            // Per-style regrouping of a make's details, with boxid as a sequence by styleid.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_makesub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddMakeStyle(DbBase db, object data)
        {
            // Inserts one u_makestyle row as given.
            db.Insert("u_makestyle", data);
        }

        public DbObject GetMakeSummany(DbBase db, string id)
        {
            // Totals one make's details: quantity sum and quantity-times-price sums.
            return db.Single(@"select sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums from u_makesub where code=@id
             ", new { id = id });
        }

        public void UpdateMakeSummany(DbBase db, object data, string code)
        {
            // Updates the u_make rows whose code column equals code.
            db.Update("u_make", data, new { code = code });
        }
        #endregion

        #region 生成入库计划单

        /// <summary>
        /// 根据入库计划单获取单表记录
        /// </summary>
        public DbObject GetPlan(DbBase db, string id)
        {
            // Loads selected plan header columns by id, including supplier_id.
            return db.Single("select id,selltype,salestype,code,set_date,get_date,depot_id,merchant_id,supplier_id,comment from dbo.u_plan where id=@id\r\n             ", new { id = id });
        }

        /// <summary>
        /// 根据入库计划单获取计划详情
        /// </summary>
        public DbArray GetPlanSub(DbBase db, string plan_id, string depot_id, CloudParamEntity p)
        {
            // The two branches are complementary on filter_ref_knum, so exactly one WITH statement
            // is built. The CTE therefore starts the batch, as SQL Server requires when a WITH
            // statement follows nothing else.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Caps the remainder of plan lines minus confirmed by-reference makes by k_num at
            // depot_id. Items without a stock row, or with the capped value at 0 or below, are
            // dropped.
            if (p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"WITH sub AS 
                (	
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
	MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM u_plansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@plan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id
	                ),
                cysub AS
                (
SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
FROM dbo.u_make a
INNER JOIN dbo.u_makesub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@plan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id
	                ),
                stock AS 
                (
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@depot_id
	                )
SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM sub aa
LEFT JOIN cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.k_num >0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END>0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the k_num CTE.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
                        
            if (!p.CheckParameter("filter_ref_knum"))
            {
                // The WHERE test also keeps negative plan lines. When planned is positive it keeps
                // planned minus made above 0; otherwise it keeps made minus planned above 0.
                // Example: planned -5 with nothing made gives 0 - (-5) = 5 > 0, so the row stays
                // with nums -5. Planned 10 with 4 made gives 6.
                sql.AppendLine(@"WITH sub AS 
                (	
SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
	MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
	MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
FROM u_plansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@plan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id
	                ),
                cysub AS
                (
	                SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
FROM dbo.u_make a
INNER JOIN dbo.u_makesub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@plan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id
	                )
SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM sub aa
LEFT JOIN cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1 = 1 AND CASE WHEN ISNULL(aa.nums, 0) > 0 THEN ISNULL(aa.nums, 0) - ISNULL(bb.nums, 0) ELSE ISNULL(bb.nums, 0) - ISNULL(aa.nums, 0) END  > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the uncapped CTE.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
            
            // depot_id is bound in both cases but read only by the k_num CTE.
            return db.Query(sql.ToString(), new { plan_id = plan_id, depot_id = depot_id });
        }

        #endregion

        #region 入库
        
        #region 入库单入库计划
        /// <summary>
        /// 获取要生成入库计划的单据
        /// </summary>
        public DbObject GetMake(DbBase db, string id)
        {
            // Loads selected make header columns by id, including bill.
            return db.Single("select id,bill,selltype,salestype,code,set_date,get_date,depot_id,merchant_id,supplier_id,comment from dbo.u_make where id=@id\r\n             ", new { id = id });
        }

        public void AddIndepotPlan(DbBase db, object data)
        {
            // Inserts the in-plan header into u_indepotplan.
            db.Insert("u_indepotplan", data);
        }

        public DbArray GetMakeSub(DbBase db, string make_id, string depot_id, CloudParamEntity p)
        {
            // Remainder of make lines minus confirmed by-reference in-plans (u_indepotplan.cz_id =
            // make_id), optionally capped by k_num at depot_id. Unlike the temp-based methods, the
            // final SELECT returns the rows directly.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            if (p.CheckParameter("filter_ref_knum"))
            {
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
    MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
    MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_makesub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@make_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_indepotplan a
INNER JOIN dbo.u_indepotplansub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@make_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id=@depot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
LEFT JOIN #temp_stock cc ON aa.clothing_id=cc.clothing_id
WHERE cc.k_num > 0 and CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // When the request carries byemp, the style restriction is built for "emp_"
                    // plus the employeid from UserInfo instead of the user. The assignment
                    // overwrites p.UserId on the shared parameter object, so code that reads
                    // p.UserId after this call sees the employee id.
                    var byemp = p.Get("byemp").ToBool();
                    if (byemp)
                    {//调用判断有没有传byemp获取对应的要查询的参数
                        p.UserId = p.UserInfo.GetString("employeid");
                        var emp_part = "emp_" + p.UserId;
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(emp_part, 1, "aa.style_id"));
                    }
                    else
                    {
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                    }
                }
            }
            if (!p.CheckParameter("filter_ref_knum"))
            {
                // Uncapped remainder using the same sign-aware test as GetPlanSub: positive lines
                // keep planned minus made above 0, and others keep made minus planned above 0.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
    MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
    MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_makesub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code=@make_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_indepotplan a
INNER JOIN dbo.u_indepotplansub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id=@make_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1 = 1 AND CASE WHEN ISNULL(aa.nums, 0) > 0 THEN ISNULL(aa.nums, 0) - ISNULL(bb.nums, 0) ELSE ISNULL(bb.nums, 0) - ISNULL(aa.nums, 0) END  > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    var byemp = p.Get("byemp").ToBool();
                    if (byemp)
                    {//调用判断有没有传byemp获取对应的要查询的参数
                        // Same byemp switch as in the k_num branch, including the change to
                        // p.UserId.
                        p.UserId = p.UserInfo.GetString("employeid");
                        var emp_part = "emp_" + p.UserId;
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(emp_part, 1, "aa.style_id"));
                    }
                    else
                    {
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                    }
                }
            }
            

            // depot_id is read only by the k_num branch.
            return db.Query(sql.ToString(), new
            {
                make_id = make_id,
                depot_id = depot_id
            });
        }

        public void AddIndepotPlanSub(DbBase db, object data)
        {
            // Inserts one u_indepotplansub row as given.
            db.Insert("u_indepotplansub", data);
        }

        public DbArray GetIndepotplanStyle(DbBase db, string id)
        {
            // Per-style regrouping of an in-plan's details, with boxid as a sequence by styleid.
            string sql = @"SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_indepotplansub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id=b.id AND a.code=@id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddIndepotPlanStyle(DbBase db, object data)
        {
            // Inserts one u_indepotplanstyle row as given.
            db.Insert("u_indepotplanstyle", data);
        }

        public DbObject GetIndepotplanSummany(DbBase db, string id)
        {
            // Totals one in-plan's details in the Summany shape.
            return db.Single(@"select sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums from u_indepotplansub where code=@id
             ", new { id = id });
        }

        public void UpdateIndepotplanSummany(DbBase db, object data, string code)
        {
            // Updates the u_indepotplan rows whose code column equals code.
            db.Update("u_indepotplan", data, new { code = code });
        }
        #endregion

        #region 入库计划单入库

        /// <summary>
        /// 获取要生成入库的单据
        /// </summary>
        public DbObject GetIndepotPlan(DbBase db, string id)
        {
            // Reads the in-plan header through QueryItem and, unlike GetMake, includes refstates.
            return db.QueryItem(@"
select id,selltype,salestype,code,set_date,get_date,depot_id,merchant_id,supplier_id,comment,refstates 
from dbo.u_indepotplan 
where id = @id
             ", new { id = id });
        }

        public void AddIndepot(DbBase db, object data)
        {
            // Inserts the in-bill header into u_indepot.
            db.Insert("u_indepot", data);
        }

        public DbArray GetIndepotPlanSub(DbBase db, string indepotplan_id, string depot_id, CloudParamEntity p)
        {
            // Remainder of in-plan lines minus confirmed by-reference in-bills (u_indepot.cz_id =
            // indepotplan_id), optionally capped by k_num at depot_id, returned directly rather
            // than through a temp table.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            if (p.CheckParameter("filter_ref_knum"))
            {
                // nums is the smaller of the remainder and k_num. Example: 6 planned with 2
                // received leaves 4, and k_num 3 gives 3. A missing stock row makes k_num NULL and
                // drops the item.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
	   MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
	   MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_indepotplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code = @indepotplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_indepot a
INNER JOIN dbo.u_indepotsub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref = 1 AND a.sure > 0 AND a.cz_id = @indepotplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id = @depot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM #temp_sub AS aa
LEFT JOIN #temp_cysub AS bb ON aa.clothing_id = bb.clothing_id
LEFT JOIN #temp_stock AS cc ON aa.clothing_id = cc.clothing_id
WHERE cc.k_num > 0 
AND CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
	THEN cc.k_num ELSE ISNULL(aa.nums,0) - ISNULL(bb.nums,0) END > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Same byemp switch: the style restriction uses "emp_" plus employeid, and
                    // p.UserId is overwritten with that id.
                    var byemp = p.Get("byemp").ToBool();
                    if (byemp)
                    {//调用判断有没有传byemp获取对应的要查询的参数
                        p.UserId = p.UserInfo.GetString("employeid");
                        var emp_part = "emp_" + p.UserId;
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(emp_part, 1, "aa.style_id"));
                    }
                    else
                    {
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                    }
                }
            }

            if (!p.CheckParameter("filter_ref_knum"))
            {
                // Uncapped remainder with the sign-aware WHERE test, so negative plan lines whose
                // made quantity leaves a positive gap stay in the result.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_indepotplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id = b.id
WHERE a.code = @indepotplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_indepot a
INNER JOIN dbo.u_indepotsub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id = @indepotplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1 = 1 AND CASE WHEN ISNULL(aa.nums, 0) > 0 THEN ISNULL(aa.nums, 0) - ISNULL(bb.nums, 0) ELSE ISNULL(bb.nums, 0) - ISNULL(aa.nums, 0) END  > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    var byemp = p.Get("byemp").ToBool();
                    if (byemp)
                    {//调用判断有没有传byemp获取对应的要查询的参数
                        // Same byemp switch as the k_num branch.
                        p.UserId = p.UserInfo.GetString("employeid");
                        var emp_part = "emp_" + p.UserId;
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(emp_part, 1, "aa.style_id"));
                    }
                    else
                    {
                        sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                    }
                }
            }
            
            // depot_id is read only by the k_num branch.
            return db.Query(sql.ToString(), new
            {
                indepotplan_id = indepotplan_id,
                depot_id = depot_id
            });
        }

        public void AddIndepotSub(DbBase db, object data)
        {
            // Inserts one u_indepotsub row as given.
            db.Insert("u_indepotsub", data);
        }

        public DbArray GetIndepotStyle(DbBase db, string id)
        {
            // Per-style regrouping of an in-bill's details, with boxid as a sequence by styleid.
            string sql = @"
SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_indepotsub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id = b.id AND a.code = @id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddIndepotStyle(DbBase db, object data)
        {
            // Inserts one u_indepotstyle row as given.
            db.Insert("u_indepotstyle", data);
        }

        public DbObject GetIndepotSummany(DbBase db, string id)
        {
            // Totals one in-bill's details through QueryItem. The quantity and amount sums are
            // NULL when it has no lines.
            return db.QueryItem(@"
SELECT sum(nums) AS znums,sum(nums*s_price) AS spsums,sum(nums*j_cost) AS jcsums,
       sum(nums*x_price) AS xpsums,sum(nums*j_price) AS jpsums 
FROM u_indepotsub 
WHERE code = @id
             ", new { id = id });
        }

        public void UpdateIndepotSummany(DbBase db, object data, string code)
        {
            // Updates the u_indepot rows whose code column equals code.
            db.Update("u_indepot", data, new { code = code });
        }
        #endregion

        #endregion

        #region 出库
        /// <summary>
        /// 获取要生成出库的出库计划单据
        /// </summary>
        public DbObject GetOutdepotPlan(DbBase db, string id)
        {
            // Reads the out-plan header, including refstates, through QueryItem.
            return db.QueryItem(@"
select id,selltype,salestype,code,set_date,get_date,depot_id,merchant_id,supplier_id,comment,refstates 
from dbo.u_outdepotplan 
where id = @id
             ", new { id = id });
        }

        public void AddOutdepot(DbBase db, object data)
        {
            // Inserts the out-bill header into u_outdepot.
            db.Insert("u_outdepot", data);
        }

        public DbArray GetOutdepotPlanSub(DbBase db, string outdepotplan_id, string depot_id, CloudParamEntity p)
        {
            // Remainder of out-plan lines minus confirmed by-reference out-bills (u_outdepot.cz_id
            // = outdepotplan_id), optionally capped by k_num at depot_id and returned directly.
            // Unlike GetIndepotPlanSub, there is no byemp switch here.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            if (p.CheckParameter("filter_ref_knum"))
            {
                // Example: 8 planned with 5 issued leaves 3, and k_num 1 gives 1. Items with no
                // stock row or k_num of 0 or below are dropped.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub
IF OBJECT_ID('tempdb..#temp_stock')<>0 drop table #temp_stock

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
	   MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
	   MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_outdepotplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE a.code = @outdepotplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_outdepot a
INNER JOIN dbo.u_outdepotsub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref = 1 AND a.sure > 0 AND a.cz_id = @outdepotplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,a.k_num
INTO #temp_stock
FROM b_stock a(nolock)
INNER JOIN dbo.b_clothing b ON a.clothing_id=b.id
WHERE depot_id = @depot_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
		THEN cc.k_num ELSE ISNULL(aa.nums,0)-ISNULL(bb.nums,0) END AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM #temp_sub AS aa
LEFT JOIN #temp_cysub AS bb ON aa.clothing_id = bb.clothing_id
LEFT JOIN #temp_stock AS cc ON aa.clothing_id = cc.clothing_id
WHERE cc.k_num > 0 
AND CASE WHEN ISNULL(aa.nums,0)-ISNULL(bb.nums,0) > cc.k_num 
	THEN cc.k_num ELSE ISNULL(aa.nums,0) - ISNULL(bb.nums,0) END > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the k_num block, always built for p.UserId.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }


            if (!p.CheckParameter("filter_ref_knum"))
            {
                // Uncapped remainder with the sign-aware test: positive lines keep planned minus
                // issued above 0, and non-positive lines keep issued minus planned above 0.
                sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<>0 drop table #temp_sub
IF OBJECT_ID('tempdb..#temp_cysub')<>0 drop table #temp_cysub

SELECT a.clothing_id,b.style_id,b.color_id,b.size_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,
		MAX(a.x_price) AS x_price,MAX(a.j_price) AS j_price,MAX(a.discount) AS discount,
		MAX(a.s_price) AS s_price,MAX(a.comment) AS comment
INTO #temp_sub
FROM u_outdepotplansub a 
INNER JOIN dbo.b_clothing b ON a.clothing_id = b.id
WHERE a.code = @outdepotplan_id
GROUP BY a.clothing_id,b.style_id,b.color_id,b.size_id

SELECT b.clothing_id,c.style_id,c.color_id,c.size_id,SUM(b.nums) AS nums
INTO #temp_cysub
FROM dbo.u_outdepot a
INNER JOIN dbo.u_outdepotsub b ON b.code=a.id
INNER JOIN dbo.b_clothing c ON c.id=b.clothing_id
WHERE a.byref=1 AND a.sure>0 AND a.cz_id = @outdepotplan_id
GROUP BY b.clothing_id,c.style_id,c.color_id,c.size_id

SELECT aa.clothing_id,aa.style_id,aa.color_id,aa.size_id,
	ISNULL(aa.nums,0)-ISNULL(bb.nums,0) AS nums,
	aa.j_cost,aa.x_price,aa.j_price,aa.discount,aa.s_price,aa.comment
FROM #temp_sub aa
LEFT JOIN #temp_cysub bb ON aa.clothing_id=bb.clothing_id
WHERE 1 = 1 AND CASE WHEN ISNULL(aa.nums, 0) > 0 THEN ISNULL(aa.nums, 0) - ISNULL(bb.nums, 0) ELSE ISNULL(bb.nums, 0) - ISNULL(aa.nums, 0) END  > 0");
                if (p.CheckParameter("filter_ref_style"))
                {
                    // Style restriction for the uncapped block.
                    sql.AppendFormat(" AND EXISTS({0})", UserPowerData.GetStyle(p.UserId, 1, "aa.style_id"));
                }
            }
            
            // depot_id is read only by the k_num block.
            return db.Query(sql.ToString(), new
            {
                outdepotplan_id = outdepotplan_id,
                depot_id = depot_id
            });
        }

        public void AddOutdepotSub(DbBase db, object data)
        {
            // Inserts one u_outdepotsub row as given.
            db.Insert("u_outdepotsub", data);
        }

        public DbArray GetOutdepotStyle(DbBase db, string id)
        {
            // Per-style regrouping of an out-bill's details, with boxid as a sequence by styleid
            // and id as the MAX style_code.
            string sql = @"
SELECT ROW_NUMBER()OVER(ORDER BY c.styleid) AS boxid,
	MAX(a.style_code) AS id,b.style_id,SUM(a.nums) AS nums,
	MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,
	MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,MAX(a.comment) AS comment	
FROM u_outdepotsub a
INNER JOIN dbo.b_clothing b ON b.id=a.clothing_id
INNER JOIN dbo.b_style c ON b.style_id=c.id
WHERE a.clothing_id = b.id AND a.code = @id
GROUP BY b.style_id,c.styleid";

            return db.Query(sql, new
            {
                id = id
            });
        }

        public void AddOutdepotStyle(DbBase db, object data)
        {
            // Inserts one u_outdepotstyle row as given.
            db.Insert("u_outdepotstyle", data);
        }

        public DbObject GetOutdepotSummany(DbBase db, string id)
        {
            // Totals one out-bill's details through QueryItem, NULL when there are no lines.
            return db.QueryItem(@"
SELECT sum(nums) AS znums,sum(nums*s_price) AS spsums,sum(nums*j_cost) AS jcsums,
       sum(nums*x_price) AS xpsums,sum(nums*j_price) AS jpsums 
FROM u_outdepotsub 
WHERE code = @id
             ", new { id = id });
        }

        public void UpdateOutdepotSummany(DbBase db, object data, string code)
        {
            // Updates the u_outdepot rows whose code column equals code.
            db.Update("u_outdepot", data, new { code = code });
        }
        #endregion
    }
}
