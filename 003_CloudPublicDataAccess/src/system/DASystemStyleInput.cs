/*
 * Data access for entering style lines on documents: it reads a style's active colours, sizes and
 * barcodes, and it prices a one-row working table for the style. CreateTempTable copies the style
 * into that table and returns its name, which is the temp_table that UpdateTempTableByPriceCustom,
 * UpdateTempTableXJPrice, BackRoundDigit and GetStyle/GetStyle2 take, so it must be called first.
 * The pricing methods act on rows whose edit_type is still 0, and UpdateTempTableXJPrice sets it
 * to 1. The remaining methods each run one read-only query against confirmed retail (u_sell) or
 * wholesale (u_msell) documents, or against barcode, brand and merchant-discount tables, and
 * return the result as a DataTable, DbObject or DbArray.
 */
using System;
using Cloud.Public.Entity;
using System.Data.SqlClient;
using System.Data;
using Cloud.Public;
using Cloud.Public.Domain;
using System.Text;

namespace Cloud.Public.DataAccess.system
{
    /// <summary>
    /// Holds no fields; every method takes the database handle from the caller and works only
    /// through it, so one instance can serve any connection, and temp tables made on one connection
    /// are seen only by calls that pass that same handle.
    /// </summary>
    public class DASystemStyleInput
    {
        /// <summary>
        /// 获取颜色
        /// </summary>
        /// <param name="db"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DataTable GetColor(DbBase db, string style_id)
        {
            // Only colour links with states = 1 are returned for the style. showorder is
            // recomputed by ROW_NUMBER over the colour code, so three active colours with codes
            // 01, 05, 09 come back numbered 1, 2, 3 whatever their stored order.
            string sql = @"SELECT color_id,b.colorid,b.colorname,
    ROW_NUMBER()OVER(ORDER BY b.colorid) AS showorder
FROM dbo.b_stylesubc a,dbo.b_color b
WHERE a.color_id=b.id and a.style_id=@style_id and a.states=1";
            return db.QueryTable(sql, new { style_id = style_id });
        }
        /// <summary>
        /// 获取尺码
        /// </summary>
        /// <param name="db"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DataTable GetSize(DbBase db, string style_id)
        {
            // At most 30 active sizes are returned. Their showorder is renumbered from 1 by the
            // size table's own showorder, with sizeid breaking ties, so gaps in the stored order
            // are closed up.
            string sql = @"SELECT TOP 30 a.size_id,b.sizeid,b.sizename,
	ROW_NUMBER()OVER(ORDER BY b.showorder,b.sizeid) AS showorder
FROM dbo.b_stylesubs a,dbo.b_size b
WHERE a.size_id=b.id and a.style_id=@style_id and a.states=1;";
            return db.QueryTable(sql, new { style_id = style_id });
        }

        #region 单货号录入添加2中钭货号类型查询 色码是取外贸货号或外贸填外贸货号，否则外贸填外贸货号
        /// <summary>
        /// 判断货号是否存在色码
        /// </summary>
        /// <param name="db"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public bool existsStyleColorAndSize(DbBase db, string style_id)
        {
            // Probes b_clothing with TOP 1 and returns what db.ExistsSql reports for it. The check
            // is on any clothing row for the style, with no filter on colour or size states.
            return db.ExistsSql(@"SELECT TOP 1 id  FROM dbo.b_clothing WHERE style_id = @style_id;", new { style_id = style_id });
        }
        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public string CreateTempTable(DbBase db, CloudParamEntity p, string id)
        {
            // The builder takes the same db, so the table it makes lives on the connection that
            // later calls receive.
            SqlBuilderEntity sb = new SqlBuilderEntity(db);

            // Copies at most one active style (states = 1) into the working table. discount starts
            // at 1.000000 as NUMERIC(18,6), s_price starts equal to x_price, and edit_type starts
            // at 0. An inactive or unknown id gives a table with no rows, and every later update
            // then changes nothing.
            string sql = @"
SELECT TOP 1 id AS style_id,
       styleid,
       s_name,
       x_price,
       CONVERT(NUMERIC(18,6), 1.000000) AS discount ,
       x_price AS s_price,
       j_price,
       j_cost,
       comment,
       0 AS edit_type
INTO @@temptable
FROM dbo.b_style AS a 
WHERE states = 1 
AND id = @id";

            sb.Sql.AppendLine(sql);

            // Runs the SELECT ... INTO with @id bound to the id argument.
            sb.Execute(new { id = id });

            // The returned name is what every temp_table parameter below expects.
            return sb.TableName;
        }

        /// <summary>
        /// 将临时表的吊牌价销售价改为从款式档案取出的自定义价格,折后金额置空
        /// </summary>
        /// <param name="db"></param>
        /// <param name="temp_table"></param>
        /// <param name="price_custom"></param>
        public void UpdateTempTableByPriceCustom(DbBase db, string temp_table, string price_custom)
        {
            // Wraps the column name in square brackets and doubles any closing bracket, so the
            // name stays one identifier: "p]x" becomes "[p]]x]".
            string column = "[" + (price_custom ?? "").Replace("]", "]]") + "]";
            StringBuilder sb = new StringBuilder();
            // Both x_price and s_price take the chosen b_style column, or 0 when it is null.
            // discount is not touched, so a fresh row keeps 1.000000. edit_type stays 0, so a
            // later UpdateTempTableXJPrice still acts on the row and divides by the x_price
            // written here.
            sb.AppendLine(String.Format(@"
UPDATE a SET a.x_price = ISNULL(b." + column + @", 0),
             a.s_price = ISNULL(b." + column + @", 0)
FROM {0} AS a
INNER JOIN dbo.b_style AS b ON a.style_id = b.id
WHERE a.edit_type = 0", temp_table));
            // No parameters are bound; the only inputs are the two names built into the text.
            db.Execute(sb.ToString(), new { });
        }
        #endregion

        /// <summary>
        /// 获取款式后，对静态表进行等级、进销存过滤的查询
        /// </summary>
        /// <param name="db"></param>
        /// <param name="temp_table"></param>
        /// <returns></returns>
        public DataTable GetStyle(DbBase db, string temp_table)
        {
            // Returns every column of the working table as a DataTable. After CreateTempTable that
            // is at most one row.
            return db.QueryTable(@"select * from " + temp_table );
        }
        public DbObject GetStyle2(DbBase db, string temp_table)
        {
            // Same query as GetStyle, but returned through db.QueryItem as a single DbObject.
            return db.QueryItem(@"select * from " + temp_table);
        }

        /// <summary>
        /// Rounds s_price on every row of the working table, whatever its edit_type, and recomputes
        /// discount from the rounded price. When x_price is null or 0, discount is set to 1 here,
        /// while UpdateTempTableXJPrice uses 0 in that case.
        /// </summary>
        public void BackRoundDigit(DbBase db, string temp_table, string digit_name, int digit)
        {
            StringBuilder sb = new StringBuilder();
            // "四舍五入" selects SQL ROUND to digit decimal places. Example: s_price 123.456, x_price
            // 200, digit 1 gives s_price 123.5 and discount 123.5 / 200 = 0.6175.
            if (digit_name == "四舍五入")
            {
                // digit is written straight into the ROUND call, so any value below 0 or above 6
                // is replaced by 6, the scale of the NUMERIC(18,6) columns.
                if (digit < 0 || digit > 6)
                {
                    digit = 6;
                }
                // discount is computed from ROUND(a.s_price, digit) in the same UPDATE, because
                // SQL Server reads pre-update values on the right-hand side; a.s_price in the
                // discount expression is still the unrounded price.
                sb.AppendLine(@"
UPDATE a SET a.discount = CASE WHEN ISNULL(x_price, 0) = 0 THEN 1 ELSE ROUND(a.s_price, " + digit + @") / x_price END ,
	         a.s_price = ROUND(a.s_price, " + digit + @")
FROM " + temp_table + " AS a");
            }
            else if (digit_name == "只入不舍")
            {
                // "只入不舍" uses CEILING, which ignores digit: s_price 123.456 with x_price 200
                // becomes 124, and discount 0.62.
                sb.AppendLine(@"
UPDATE a SET a.discount = CASE WHEN ISNULL(x_price, 0) = 0 THEN 1 ELSE CEILING(a.s_price) / x_price END ,
	         a.s_price = CEILING(a.s_price)
FROM " + temp_table + " AS a");
            }
            else if (digit_name == "只舍不入")
            {
                // "只舍不入" uses FLOOR, which also ignores digit: s_price 123.456 with x_price 200
                // becomes 123, and discount 0.615.
                sb.AppendLine(@"
UPDATE a SET a.discount = CASE WHEN ISNULL(x_price, 0) = 0 THEN 1 ELSE FLOOR(a.s_price) / x_price END ,
	         a.s_price = FLOOR(a.s_price)
FROM " + temp_table + " AS a");
            }

            // Any other digit_name appends nothing, and Execute still runs with the empty text.
            db.Execute(sb.ToString(), new { });
        }

        /// <summary>
        /// 看此订单是否按订单生成，是取1,不是取0
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="table_main"></param>
        /// <returns></returns>
        public DbObject GetBillByRef(DbBase db, string id, string table_main)
        {
            // table_main names the header table and is built into the text, while id is bound. A
            // null byref reads as 0, so the value returned is the stored flag or 0.
            string sql = string.Format(@"select isnull(byref,0) byref from {0} where id = @id", table_main);
            return db.Single(sql, new { id = id });
        }


        /// <summary>
        /// 计算临时表的销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        /// <param name="id"></param>
        public void UpdateTempTableXJPrice(DbBase db, string x_price, string temp_table, string table_main, string table_style, string id)
        {
            StringBuilder sb = new StringBuilder();
            // x_price here is the mode text, not a price. The modes are compared one after another
            // with no else, and since their texts all differ, at most one block is appended. Each
            // block changes only rows with edit_type = 0 and sets them to 1, so a row priced once
            // is not priced again by a later call.
            if (x_price == "取款式现价")
            {
                // "取款式现价" takes b_style.x_price as the new s_price. discount is that price divided
                // by the row's x_price, cast to NUMERIC(18,6), or 0 when x_price is null or 0.
                // Example: x_price 200 and b_style.x_price 150 give s_price 150 and discount
                // 0.750000.
                sb.AppendLine(string.Format(@"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(isnull(b.x_price,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.x_price,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
            }
            // "取款式计划成本" uses b_style.h_cost in the same way: x_price 200 and h_cost 80 give
            // s_price 80 and discount 0.400000.
            if (x_price == "取款式计划成本")
            {
                sb.AppendLine(string.Format(@"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(isnull(b.h_cost,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.h_cost,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
            }
            // "取款式实际成本" uses b_style.j_cost in the same way. Its result is the same as the
            // fallback in the "无价格取实际成本" mode below.
            if (x_price == "取款式实际成本")
            {
                sb.AppendLine(string.Format(@"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(isnull(b.j_cost,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.j_cost,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
            }
            // "取最后进货价" prices from the latest confirmed purchase receipt of this document's
            // supplier. Because the final join to #temp2 is INNER, a style with no such receipt is
            // left untouched and keeps edit_type 0.
            if (x_price == "取最后进货价")
            {
                // #temp holds the supplier_id of the header row in table_main with the bound @id.
                // #temp1 holds confirmed (sure > 0) u_indepot lines from that supplier for styles
                // in the working table. #temp2 keeps, per style, the rows on the latest sure_date
                // and takes MIN(s_price) among them: receipts dated D1 at 50 and D2 at 60 and 58
                // give 58. Each # table is dropped first if it exists, because SELECT INTO fails
                // on a name already present in the session.
                sb.AppendLine(string.Format(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id
INTO #temp
FROM {1} AS a (NOLOCK)
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id
INNER JOIN {0} AS d ON b.style_id = d.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT k1.style_id,MIN(k1.s_price) AS s_price
INTO #temp2
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id

UPDATE a SET a.discount = CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(ISNULL(b.s_price,0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,
             a.s_price = ISNULL(b.s_price,0),
             a.edit_type = 1
FROM {0} AS a
INNER JOIN #temp2 AS b ON a.style_id = b.style_id
WHERE a.edit_type = 0", temp_table, table_main, table_style));
            }
            // "取最后进货价(无价格取实际成本)" builds the same #temp, #temp1 and #temp2. It then LEFT JOINs
            // #temp2, so a style with no receipt is still priced from b_style.j_cost.
            if (x_price == "取最后进货价(无价格取实际成本)")
            {
                // A missing #temp2 match shows as a null b.style_id. In that case s_price becomes
                // j_cost (or 0 when null), and discount becomes j_cost / x_price, or 0 when
                // x_price is 0. Matched rows are priced as in the plain mode. Example: no receipt,
                // j_cost 90, x_price 200 gives s_price 90 and discount 0.450000. All rows that
                // join b_style get edit_type 1.
                sb.AppendLine(string.Format(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id
INTO #temp
FROM {1} AS a (NOLOCK)
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id
INNER JOIN {0} AS d ON b.style_id = d.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT k1.style_id,MIN(k1.s_price) AS s_price
INTO #temp2
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id

UPDATE a SET a.discount = CASE WHEN ISNULL(b.style_id, '') = '' AND ISNULL(a.x_price,0) = 0 THEN 0 
							   WHEN ISNULL(b.style_id, '') = '' AND ISNULL(a.x_price,0) != 0  THEN  CAST(ISNULL(c.j_cost, 0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) 
							   ELSE 
							      (CASE WHEN ISNULL(a.x_price,0) = 0 THEN 0 ELSE CAST(ISNULL(b.s_price,0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END)
						  END,
             a.s_price = CASE WHEN ISNULL(b.style_id, '') = '' THEN ISNULL(c.j_cost, 0) ELSE ISNULL(b.s_price,0) END,
             a.edit_type = 1
FROM {0} AS a
LEFT JOIN #temp2 AS b ON a.style_id = b.style_id
INNER JOIN b_style AS c ON a.style_id = c.id
WHERE a.edit_type = 0", temp_table, table_main, table_style));
            }
            // "取最后进货价(无价格取0)" works like the mode above, except that a style with no receipt gets
            // s_price 0 and discount 0 rather than its cost.
            if (x_price == "取最后进货价(无价格取0)")
            {
                // With a matched receipt, discount is the receipt price over x_price, or 0 when
                // x_price is 0. Unmatched rows still have edit_type set to 1, so they will not be
                // repriced later.
                sb.AppendLine(string.Format(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id
INTO #temp
FROM {1} AS a (NOLOCK)
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id
INNER JOIN {0} AS d ON b.style_id = d.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT k1.style_id,MIN(k1.s_price) AS s_price
INTO #temp2
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id

UPDATE a SET a.discount = CASE WHEN ISNULL(b.style_id, '') = '' THEN 0 ELSE 
                                    (CASE WHEN ISNULL(a.x_price,0) = 0 THEN 0 ELSE 
                                               CAST(ISNULL(b.s_price,0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END)
                          END,
             a.s_price = CASE WHEN ISNULL(b.style_id, '') = '' THEN 0 ELSE ISNULL(b.s_price,0) END,
             a.edit_type = 1
FROM {0} AS a
LEFT JOIN #temp2 AS b ON a.style_id = b.style_id
INNER JOIN b_style AS c ON a.style_id = c.id
WHERE a.edit_type = 0", temp_table, table_main, table_style));
            }

            // Only @id is bound. It is read just by the three last-purchase modes, through the
            // header lookup into #temp.
            db.Execute(sb.ToString(), new { id = id });
        }


        #region 取销售折扣与价格

        /// <summary>
        /// 取该仓库历史最小销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleMinDiscountByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Confirmed (sure > 0) retail lines for this depot and style, reduced to the lowest
            // discount ever used. With no such sales the query returns no row.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.discount) discount
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位历史最小销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleMinDiscountByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // The depot is used only to find its merchant_id. Confirmed retail sales whose
            // merchant_id matches it are searched at any depot: depot D7 with merchant M2 matches
            // every u_sell with merchant_id M2.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.discount) discount
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库最后一次销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleLastDiscountByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // #temp1 gathers the confirmed retail lines. The outer query keeps the rows on the
            // latest sure_date and, per style and date, returns MIN(id) and MIN(discount). These
            // minima are taken independently, so when two documents share the latest date, id and
            // discount can come from different lines.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位最后一次销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleLastDiscountByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Same latest-date selection as GetStyleLastDiscountByDepot, but over the merchant's
            // sales found through the depot's merchant_id.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库历史最小销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleMinPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Lowest retail line s_price among confirmed u_sell documents of this depot for the
            // style.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位历史最小销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleMinPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Lowest retail s_price over confirmed sales whose merchant_id equals the given
            // depot's merchant_id.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库历史最小销售价（含批发单销售及批发单调货）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleMinAllPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // #temp_merge receives at most one row from retail (u_sellstyle.s_price) and one from
            // wholesale (u_msellstyle.get_s_price); the final MIN picks the lower of the two.
            // Example: retail minimum 120 and wholesale minimum 110 give 110. When only one source
            // has sales, its value is returned unchanged.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_merge') <> 0 DROP TABLE #temp_merge
CREATE TABLE #temp_merge
(
    style_id BIGINT,
    s_price NUMERIC(18,6)
)

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.get_s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
FROM #temp_merge AS a
GROUP BY a.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位历史最小销售价（含批发单销售及批发单调货）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleMinAllPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Same merge as GetStyleMinAllPriceByDepot, with both u_sell and u_msell matched on
            // merchant_id through the depot's merchant.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_merge') <> 0 DROP TABLE #temp_merge
CREATE TABLE #temp_merge
(
    style_id BIGINT,
    s_price NUMERIC(18,6)
)

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.get_s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
FROM #temp_merge AS a
GROUP BY a.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库最后一次销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleLastPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Latest-date retail price for the depot. When several confirmed lines share the
            // latest sure_date, the lowest s_price and the lowest id are returned, chosen
            // independently.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位最后一次销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleLastPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Latest-date retail price over the merchant's sales at any depot, found through the
            // given depot's merchant_id.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库最后一次销售价(含批发单销售及批发单调货)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleLastAllPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // #temp3 is the UNION of retail lines (s_price) and wholesale lines (get_s_price). Its
            // column names come from the first SELECT, so the wholesale price lands in s_price.
            // UNION drops rows that match in all four columns. The latest sure_date across both
            // sources wins, and ties take the lowest price: retail 100 and wholesale 95 on the
            // same latest date give 95.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.get_s_price,a.sure_date
INTO #temp2
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
select * from #temp1
union 
select *from #temp2
)a 

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位最后一次销售价（含批发单销售及批发单调货）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetStyleLastAllPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Same merge as GetStyleLastAllPriceByDepot, with both sources matched on merchant_id
            // through the given depot.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.get_s_price,a.sure_date
INTO #temp2
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
select * from #temp1
union 
select *from #temp2
)a 


SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库历史最小批发销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleMinDiscountByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Lowest discount on confirmed wholesale (u_msell) lines for this depot and style.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.discount) AS discount
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位历史最小批发销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleMinDiscountByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // The wholesale merchant match uses u_msell.setmerchant_id, not merchant_id as in the
            // retail queries above.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.discount) discount
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.setmerchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库最后一次批发销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleLastDiscountByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Latest-date wholesale discount for the depot; the lowest discount and lowest id on
            // that date are taken independently.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位最后一次批发销售折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleLastDiscountByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Latest-date wholesale discount over documents whose setmerchant_id equals the given
            // depot's merchant_id.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.setmerchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库历史最小批发销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleMinPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Lowest wholesale s_price for the depot. This reads u_msellstyle.s_price, while the
            // retail *All* queries above read get_s_price from the same table.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位历史最小批发销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleMinPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Lowest wholesale s_price, matched through setmerchant_id to the depot's merchant.
            sb.AppendLine(@"
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.setmerchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库历史最小批发销售价(含零售单销售)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleMinAllPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Merges the lowest wholesale s_price and the lowest retail s_price for the depot and
            // returns the smaller. Both sources read s_price here.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_merge') <> 0 DROP TABLE #temp_merge
CREATE TABLE #temp_merge
(
    style_id BIGINT,
    s_price NUMERIC(18,6)
)

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
FROM #temp_merge AS a
GROUP BY a.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位历史最小批发销售价(含零售单销售)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleMinAllPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Same merge as GetMSellStyleMinAllPriceByDepot, but wholesale is matched on
            // setmerchant_id and retail on merchant_id, each against the given depot's merchant.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_merge') <> 0 DROP TABLE #temp_merge
CREATE TABLE #temp_merge
(
    style_id BIGINT,
    s_price NUMERIC(18,6)
)

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.setmerchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot AS c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
FROM #temp_merge AS a
GROUP BY a.style_id");

            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库最后一次批发销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleLastPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Latest-date wholesale s_price for the depot, with lowest price and lowest id taken
            // independently on that date.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位最后一次批发销售价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleLastPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Latest-date wholesale s_price over documents whose setmerchant_id equals the given
            // depot's merchant_id.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.setmerchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该仓库最后一次批发销售价(含零售单销售)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleLastAllPriceByDepot(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Unions wholesale and retail lines, both carrying s_price, then returns the
            // latest-dated price across both. Ties on that date keep the lowest s_price.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp2
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
WHERE a.sure > 0 AND a.depot_id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
select * from #temp1
union 
select *from #temp2
)a 

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }

        /// <summary>
        /// 取该往来单位最后一次批发销售价(含零售单销售)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="style_id"></param>
        /// <returns></returns>
        public DbObject GetMSellStyleLastAllPriceByMerchant(DbBase db, string depot_id, string style_id)
        {
            StringBuilder sb = new StringBuilder();
            // Same union as GetMSellStyleLastAllPriceByDepot, with wholesale matched through
            // setmerchant_id and retail through merchant_id.
            sb.AppendLine(@"
IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.setmerchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp2
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN b_depot c (NOLOCK) ON c.merchant_id = a.merchant_id
WHERE a.sure > 0 AND c.id = @depot_id AND b.style_id = @style_id

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
select * from #temp1
union 
select *from #temp2
)a 


SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            return db.QueryItem(sb.ToString(), new { depot_id = depot_id, style_id = style_id });
        }
        #endregion

        #region 扫描录入单货号sql
        public DbArray getClothingInfo(DbBase db, string code)
        {
            // code is compared with style_id, so it takes a style id. The CTE keeps only clothing
            // whose colour and size are both active for the style. rowno numbers colours within
            // each size by colour code. sfield is "s" followed by the size's position within its
            // colour, ordered by size showorder then sizeid, so a colour with sizes S, M, L gets
            // s1, s2, s3.
            string sql = @"WITH sub AS 
(
	SELECT a.id,a.clothingid,a.style_id,a.color_id,a.size_id
	FROM b_clothing a,dbo.b_stylesubc b,dbo.b_stylesubs c
	WHERE a.style_id=@code
		AND a.style_id=b.style_id AND a.color_id=b.color_id
		AND a.style_id=c.style_id AND a.size_id=c.size_id
		AND b.states = 1 AND c.states = 1
	) 
SELECT ROW_NUMBER()OVER(PARTITION BY a.size_id ORDER BY b.colorid) AS rowno,
	's'+LTRIM(ROW_NUMBER()OVER(PARTITION BY b.colorid ORDER BY c.showorder,c.sizeid)) AS sfield,
	a.id as clothing_id,a.clothingid,a.color_id,b.colorid,b.colorname,c.sizeid
FROM sub a,dbo.b_color b,dbo.b_size c
WHERE a.color_id=b.id AND a.size_id=c.id;";
            // Returned through db.Query as a DbArray, one element per active colour-and-size
            // combination.
            return db.Query(sql, new { code = code });
        }
        /// <summary>
        /// 获取款号
        /// </summary>
        /// <param name="db"></param>
        /// <param name="style"></param>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public DataTable GetStyleCode(DbBase db, string style,string user_id,int filter_inputstyle_type)
        {
            StringBuilder sb = new StringBuilder();
            // Matches the text against either styleid or helpid. The LEFT JOIN is narrowed by
            // b.user_id in WHERE, which drops unmatched rows, so only styles whose brand has a
            // selection = 1 row for this user come back.
            sb.AppendLine(@"SELECT a.id,styleid FROM dbo.b_style a
left join plat_user_brand b on a.brand_id = b.brand_id and b.selection = 1
where (a.styleid=@style or a.helpid = @style)
    and b.user_id = @user_id");
            // Type 2 restricts results to styles with st_wl = 1, and a null st_wl counts as 0.
            // Other values add no filter.
            if (filter_inputstyle_type == 2)
            {
                sb.AppendLine(" and isnull(a.st_wl,0) = 1");
            }
            return db.QueryTable(sb.ToString(), new { style = style, user_id = user_id });
        }
        /// <summary>
        /// 获取条码详细信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbObject getClothing(DbBase db, string code,string user_id,int filter_inputstyle_type)
        {
            // Only type 2 adds a filter; it is appended after the user condition and reads st_wl
            // from the style alias c.
            string style_filter = "";
            if (filter_inputstyle_type == 2)
            {
                style_filter = " and isnull(c.st_wl,0) = 1";
            }
            // Looks up the barcode in b_clothingsub.tmid and fills style, colour, size and
            // supplier through LEFT JOINs. discount is fixed at integer 1 and s_price starts at
            // the style's x_price. The user condition on s2 drops barcodes whose brand is not
            // selected for the user.
            string sql = @"SELECT b.id as clothing_id,b.style_id,b.color_id,b.size_id,a.tmid,b.clothingid,a.styleid,
    c.s_name,c.x_price,a.colorid,d.colorname,a.sizeid,c.image_url,
    c.j_price,c.j_cost,cast(1 as int) as discount,c.x_price as s_price,
	s1.s_name AS supplier_name
FROM dbo.b_clothingsub a(nolock)
LEFT JOIN dbo.b_clothing b(nolock) ON a.code = b.id 
LEFT JOIN dbo.b_style c(nolock) ON b.style_id = c.id
LEFT JOIN dbo.b_color d(nolock) ON b.color_id = d.id
LEFT JOIN dbo.b_supplier s1(nolock) ON c.supplier_id = s1.id
left join plat_user_brand s2(nolock) on c.brand_id=s2.brand_id and s2.selection = 1
WHERE a.tmid=@code
    and s2.user_id = @user_id " + style_filter;
            return db.QueryItem(sql, new { code = code, user_id = user_id });
        }
        /// <summary>
        /// 获取条码详细信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbObject getClothingRetail(DbBase db, string code,string user_id)
        {
            // Same barcode lookup and user brand restriction as getClothing, but never applies the
            // st_wl filter.
            string sql = @"SELECT b.id as clothing_id,b.style_id,b.color_id,b.size_id,a.tmid,b.clothingid,a.styleid,
    c.s_name,c.x_price,a.colorid,d.colorname,a.sizeid,c.image_url,
    c.j_price,c.j_cost,cast(1 as int) as discount,c.x_price as s_price,
	s1.s_name AS supplier_name
FROM dbo.b_clothingsub a(nolock)
LEFT JOIN dbo.b_clothing b(nolock) ON a.code = b.id 
LEFT JOIN dbo.b_style c(nolock) ON b.style_id = c.id
LEFT JOIN dbo.b_color d(nolock) ON b.color_id = d.id
LEFT JOIN dbo.b_supplier s1(nolock) ON c.supplier_id = s1.id
left join plat_user_brand s2(nolock) on c.brand_id=s2.brand_id and s2.selection = 1
WHERE a.tmid=@code
    and s2.user_id = @user_id";
            return db.QueryItem(sql, new { code = code, user_id = user_id });
        }
        /// <summary>
        /// 扫描输入根据扫描条码取得款颜色的信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cloth"></param>
        /// <returns></returns>
        public DbObject getClothInfo(DbFactory db, string cloth)
        {
            // Takes a DbFactory, not a DbBase. INNER joins return nothing for a barcode without a
            // b_clothing row, and x_price here comes from b_clothing, not b_style.
            string sql = @"SELECT b.id,b.clothingid,b.style_id,b.color_id,b.size_id,b.x_price
FROM dbo.b_clothingsub a,dbo.b_clothing b
WHERE a.code=b.id
    AND a.tmid = @cloth";
            return db.QueryItem(sql, new { cloth = cloth });
        }
        #endregion

        public DbObject GetBrandMerchantDis(DbBase db, string depot_id, string style_id)
        {
            // Finds the b_merchantdis row whose brand is the style's brand and whose code is the
            // depot's merchant_id, and returns its five discount columns.
            return db.QueryItem(@"SELECT a.p_dh_dis,a.p_bh_dis,a.p_ph_dis,a.p_dx_dis,a.p_md_dis
FROM dbo.b_merchantdis AS a
INNER JOIN dbo.b_style AS b ON a.brand_id = b.brand_id
INNER JOIN dbo.b_depot AS c ON a.code = c.merchant_id
WHERE c.id = @depot_id AND b.id = @style_id", new { depot_id = depot_id, style_id = style_id });
        }
    }
}
