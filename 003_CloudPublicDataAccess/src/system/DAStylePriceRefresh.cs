using System.Linq;
using System.Text;
using System;
using Cloud.Public.Entity;
namespace Cloud.Public.DataAccess.system
{
	/// <summary>
	/// 改价小工具数据访问类
	/// </summary>
	public class DAStylePriceRefresh
    {

        /// <summary>
        /// 获取从单据类型
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="d_type"></param>
        /// <returns></returns>
        public DbObject GetBillByRef(DbBase db, string id, string table_main)
        {
            // table_main is spliced in as a table name, and the bill is looked up by its id
            // column. ISNULL turns a NULL byref into 0, so such a bill reads the same as one
            // explicitly marked 0.
            string sql = string.Format(
            @"select isnull(byref,0) byref from {0} where id = @id", table_main);
            // The id is passed as the bound parameter @id, never concatenated into the text.
            return db.Single(sql, new { id = id });
        }

        /// <summary>
        /// 获取对应的配货单据的领用方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetQuotaBillIndentType(DbBase db, string id)
        {
            // Starts from the u_quota row with the given id, follows its cz_id to the u_indent row
            // it points to, and returns that indent's d_type.
            string sql = string.Format(
            @"SELECT a.d_type
FROM dbo.u_indent a
INNER JOIN dbo.u_quota b ON a.id=b.cz_id
WHERE b.id=@id");
            // If the quota's cz_id has no matching u_indent row, the inner join yields no row to
            // return.
            return db.Single(sql, new { id = id });
        }
        

        /// <summary>
        /// 创建单据对应的类目的临时表
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string CreateTempTable(DbBase db, string id, string merchant_id, string depot_id, string table_main, string table_style)
        {
            // The SELECT ... INTO @@temptable below creates a fresh table, and the method returns
            // builder.TableName. That returned name is the temp_table that later Edit*, Update*
            // and Back* methods receive.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            // merchant_id and depot_id are column names on table_main, not values: they are
            // spliced as a.{0} and a.{1}. Each resulting row is one line of table_style (b) of
            // bill @id, keyed by that line's id. Prices come from b_style: pj_price becomes
            // j_price, px_price becomes both x_price and s_price, discount starts at 1.000000 and
            // edit_type starts at 0. Example: px_price 200 gives x_price 200, s_price 200,
            // discount 1. The comma join to b_depot on a.depot_id drops every line if the bill's
            // depot_id has no b_depot row.
            string sql = string.Format(
            @"SELECT b.id ,
        a.cz_id ,
        ISNULL(a.byref,0) byref ,
        a.{0} merchant_id,
        a.{1} depot_id,
        b.style_id ,
        0 edit_type,
        s.j_cost ,
        s.pj_price j_price ,
        s.px_price x_price ,
        CONVERT(NUMERIC(18,6), 1.000000) AS discount ,
        s.px_price s_price
into @@temptable 
FROM    {2} a ,
        {3} b ,
        dbo.b_style s,
        dbo.b_depot d
where   a.id = b.code
        and b.style_id = s.id 
        AND a.depot_id=d.id
        AND a.id = @id", merchant_id, depot_id, table_main, table_style);

            // The text is appended to the builder's buffer and sent in one Execute. Execute must
            // run before TableName is read, or the returned table does not exist yet.
            builder.Sql.AppendLine(sql);
            // @id is bound here and filters the bill with a.id = @id.
            builder.Execute(new { id = id });

            return builder.TableName;
        }

        /// <summary>
        /// 创建单据对应的类目的临时表(特殊写法,根据款号取吊牌价格而非类目吊牌价格)
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string CreateTempTableByXprice(DbBase db, string id, string merchant_id, string depot_id, string table_main, string table_style)
        {
            // Same row shape as CreateTempTable, with two differences. The merchant column is read
            // from b_depot (d.{0}) instead of the bill header. Prices come from b_style.j_price
            // and b_style.x_price instead of pj_price and px_price, so x_price and s_price start
            // at the style's x_price.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            // The depot column is still read from the header (a.{1}), while the join to b_depot
            // always uses a.depot_id, whatever column name is passed in.
            string sql = string.Format(
            @"SELECT b.id ,
        a.cz_id ,
        ISNULL(a.byref,0) byref ,
        d.{0} merchant_id,
        a.{1} depot_id,
        b.style_id ,
        0 edit_type,
        s.j_cost ,
        s.j_price j_price ,
        s.x_price x_price ,
        CONVERT(NUMERIC(18,6), 1.000000) AS discount ,
        s.x_price s_price
into @@temptable 
FROM    {2} a ,
        {3} b ,
        dbo.b_style s,
        dbo.b_depot d
where   a.id = b.code
        and b.style_id = s.id 
        AND a.depot_id=d.id
        AND a.id = @id", merchant_id, depot_id, table_main, table_style);

            builder.Sql.AppendLine(sql);
            builder.Execute(new { id = id });

            return builder.TableName;
        }

        /// <summary>
        /// price_custom is the name of a b_style column used for both x_price and s_price. For
        /// example, passing a column holding 180 starts each row at x_price 180, s_price 180,
        /// discount 1.
        /// </summary>
        public string CreateTempTableByPriceCustom(DbBase db, string id, string merchant_id, string depot_id, string table_main, string table_style, string price_custom)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            // price_custom is concatenated into the text before string.Format runs, so Format sees
            // it as part of the template. The merchant column comes from b_depot (d.{0}), as in
            // CreateTempTableByXprice.
            string sql = string.Format(
            @"
SELECT b.id ,
       a.cz_id ,
       ISNULL(a.byref,0) AS byref ,
       d.{0} AS merchant_id,
       a.{1} AS depot_id,
       b.style_id ,
       0 AS edit_type,
       s.j_cost,
       s.j_price AS j_price ,
       s." + price_custom + @" AS x_price ,
       CONVERT(NUMERIC(18,6), 1.000000) AS discount ,
       s." + price_custom + @" AS s_price
INTO @@temptable 
FROM {2} AS a ,
     {3} AS b ,
     dbo.b_style AS s,
     dbo.b_depot AS d
WHERE a.id = b.code
      AND b.style_id = s.id 
      AND a.depot_id=d.id
      AND a.id = @id", merchant_id, depot_id, table_main, table_style);

            builder.Sql.AppendLine(sql);
            builder.Execute(new { id = id });

            return builder.TableName;
        }
        /// <summary>
        /// Same prices as CreateTempTableByXprice (b_style j_price and x_price), but the merchant
        /// column is read from the bill header (a.{0}) as in CreateTempTable.
        /// </summary>
        public string CreateTempTableByPriceCustom2(DbBase db, string id, string merchant_id, string depot_id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            string sql = string.Format(
            @"SELECT b.id ,
        a.cz_id ,
        ISNULL(a.byref,0) byref ,
        a.{0} merchant_id,
        a.{1} depot_id,
        b.style_id ,
        0 edit_type,
        s.j_cost ,
        s.j_price j_price ,
        s.x_price x_price ,
        CONVERT(NUMERIC(18,6), 1.000000) AS discount ,
        s.x_price s_price
into @@temptable 
FROM    {2} a ,
        {3} b ,
        dbo.b_style s,
        dbo.b_depot d
where   a.id = b.code
        and b.style_id = s.id 
        AND a.depot_id=d.id
        AND a.id = @id", merchant_id, depot_id, table_main, table_style);

            builder.Sql.AppendLine(sql);
            builder.Execute(new { id = id });

            return builder.TableName;
        }

        /// <summary>
        /// 筛选需要改价的零售类目 单据的条形码
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string ScreenTempTableByTmBox(DbBase db, string temp_table, string id)
        {
            // Narrows an existing working table to the styles that need repricing, returning the
            // name of a new table. The input table is left as it was, so callers must go on with
            // the returned name.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            // The inner query collects styles from u_tmboxsub lines with nums = 0 under u_tmbox
            // headers whose cz_id is the bill id. GROUP BY makes each style appear once, so the
            // inner join keeps each working row at most once. Rows whose style has no such line
            // are dropped.
            builder.Sql.AppendLine(
            @"SELECT a.* 
INTO @@temptable 
FROM " + temp_table + " a" + @"
INNER JOIN ( 
	select c.style_id
	from dbo.u_tmbox a
	inner join dbo.u_tmboxsub b on a.id = b.code
	inner join b_clothing c on c.id=b.clothing_id
	where a.cz_id = @id AND b.nums=0
	group by c.style_id
) AS b ON a.style_id=b.style_id");
            // The same @id drives the cz_id filter in the subquery.
            builder.Execute(new { id = id });

            return builder.TableName;
        }

        /// <summary>
        /// 筛选需要改价的零售类目 领用的条形码
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string ScreenTempTableByTmtake(DbBase db, string temp_table, string id)
        {
            // Keeps the working rows whose style appears in u_tmtake for code @id but not in
            // u_outindentsub for the same code.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            // The LEFT JOIN to the outindent style list followed by isnull(c.style_id,'') = '' is
            // an anti-join: a style already present on u_outindentsub is excluded. Example: tmtake
            // styles {A, B} and outindent styles {B} leave only A. Both filters use the same @id
            // value.
            builder.Sql.AppendLine(
            @"SELECT a.* 
INTO @@temptable 
FROM " + temp_table + " a" + @"
INNER JOIN ( 
	select b.style_id
    from dbo.u_tmtake as a
    inner join dbo.b_clothing as b on a.clothing_id = b.id
    left join (
        select b.style_id
        from dbo.u_outindentsub as a
        inner join dbo.b_clothing as b on a.clothing_id = b.id
        where a.code = @id
        group by b.style_id
    ) as c on b.style_id = c.style_id
    where a.code = @id and isnull(c.style_id,'')=''
) AS b ON a.style_id=b.style_id");
            // One bound @id serves both the u_tmtake code filter and the u_outindentsub code
            // filter.
            builder.Execute(new { id = id });

            return builder.TableName;
        }

        /// <summary>
        /// 筛选需要改价的零售类目 零售出库单 单据的条形码
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string ScreenTempTableByTmboxOutindent(DbBase db, string temp_table, string id)
        {
            // Same anti-join as ScreenTempTableByTmtake, but the candidate styles come from
            // u_tmboxsub lines whose box header has cz_id = @id, rather than from u_tmtake.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);

            // The WHERE b.cz_id = @id test rejects rows where the left join to u_tmbox found no
            // header, so that join filters like an inner join. Styles already on u_outindentsub
            // for code @id are removed by the isnull(d.style_id,'') = '' test.
            builder.Sql.AppendLine(
            @"SELECT a.* 
INTO @@temptable 
FROM " + temp_table + " a" + @"
INNER JOIN ( 
	select c.style_id 
	from u_tmboxsub a left join u_tmbox b on a.code=b.id
	inner join dbo.b_clothing as c on a.clothing_id = c.id
    left join (
        select b.style_id
        from dbo.u_outindentsub as a
        inner join dbo.b_clothing as b on a.clothing_id = b.id
        where a.code = @id
        group by b.style_id
    ) as d on c.style_id = d.style_id
    where b.cz_id = @id and isnull(d.style_id,'')=''
) AS b ON a.style_id=b.style_id");
            // A single @id binds both the box cz_id test and the outindent code test.
            builder.Execute(new { id = id });

            return builder.TableName;
        }

        /// <summary>
        /// 按折扣修改临时表
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public void EditTempTablePriceByOneDiscount(DbBase db, string temp_table)
        {
            // Resets every row to full price, whatever its edit_type: discount becomes 1 and
            // s_price becomes x_price, with NULL x_price giving 0. edit_type is not changed, so
            // rows still at 0 remain open for the later rule methods.
            string sql = string.Format(
            @"
UPDATE a SET a.discount = 1,a.s_price = ISNULL(a.x_price,0)
FROM {0} a", temp_table);
            // No parameters are needed; the table name is already in the text.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public void UpdateTempTableXJPrice(DbBase db, string id, string x_price, string add_x_price, string temp_table, string table_main, string table_style,
            string cztable_main, string cztable_style, int byref, bool P1002052)
        {
            // P1002052 picks which b_style column serves as the style price. It is x_price when
            // true and px_price when false. It is used in the non-byref "取款式现价" option and in
            // every "取上级参照单据" sub-option, while the direct byref options read b_style.x_price,
            // h_cost or j_cost by fixed name.
            string px_price = P1002052 ? "x_price" : "px_price";

            // The chosen statements accumulate here and run as one batch at the end. If neither
            // option string matches any branch, the buffer stays empty and nothing is updated.
            StringBuilder str = new StringBuilder();

            //表示从单据
            if (byref == 1)
            {
                // With byref = 1, x_price selects the rule, and add_x_price is read only when
                // x_price is "取上级参照单据". Here the new price is b_style.x_price and discount is new
                // price / the row's current x_price. Example: row x_price 200 and style x_price
                // 160 give s_price 160 and discount 0.800000. A zero or NULL row x_price gives
                // discount 0, which avoids dividing by zero.
                if (x_price == "取款式现价")
                {
                    str.AppendLine(string.Format(
                    @"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(isnull(b.x_price,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.x_price,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
                }
                // Same shape as the branch above, with b_style.h_cost as the new price. Example:
                // x_price 200 and h_cost 90 give discount 0.450000.
                if (x_price == "取款式计划成本")
                {
                    str.AppendLine(string.Format(
                    @"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(isnull(b.h_cost,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.h_cost,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
                }
                // Same shape, with b_style.j_cost as the new price. Rows without a b_style match
                // are not updated and keep edit_type 0.
                if (x_price == "取款式实际成本")
                {
                    str.AppendLine(string.Format(
                    @"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(isnull(b.j_cost,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.j_cost,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
                }
                // Last purchase price. #temp holds this bill's supplier and styles, which requires
                // table_main to have a supplier_id column. #temp1 holds every confirmed (sure > 0)
                // u_indepot line from that supplier for those styles. #temp2 keeps, per style, the
                // lowest s_price among lines on that style's latest sure_date. Example: lines at
                // 50 and 48 on the latest date and 45 earlier give 48. The INNER JOIN leaves
                // styles with no purchase history at edit_type 0.
                if (x_price == "取最后进货价")
                {
                    // Each block drops its # tables first because a # table lasts for the session.
                    // Without the drop, a second call on the same connection would fail at SELECT
                    // ... INTO. @id is bound at the final Execute, not by this Format.
                    str.AppendLine(string.Format(
                    @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
WHERE a.edit_type = 0", temp_table, table_main, table_style, id));
                }
                // Same #temp2 as the last-purchase option. The LEFT JOIN keeps styles without
                // purchases, and those fall back to b_style.j_cost. Example: no purchases, j_cost
                // 70 and x_price 200 give s_price 70 and discount 0.35. Every remaining row with a
                // b_style match ends at edit_type 1.
                if (x_price == "取最后进货价(无价格取实际成本)")
                {
                    str.AppendLine(string.Format(
                    @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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

UPDATE a SET a.discount = CASE WHEN ISNULL(b.style_id, '') = '' THEN (CASE WHEN ISNULL(a.x_price,0) = 0 THEN 0 ELSE CAST(ISNULL(c.j_cost, 0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END) ELSE 
                                    (CASE WHEN ISNULL(a.x_price,0) = 0 THEN 0 ELSE 
                                               CAST(ISNULL(b.s_price,0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END)
                          END,
             a.s_price = CASE WHEN ISNULL(b.style_id, '') = '' THEN ISNULL(c.j_cost, 0) ELSE ISNULL(b.s_price,0) END,
             a.edit_type = 1
FROM {0} AS a
LEFT JOIN #temp2 AS b ON a.style_id = b.style_id
INNER JOIN b_style AS c ON a.style_id = c.id
WHERE a.edit_type = 0", temp_table, table_main, table_style, id));
                }
                // Same purchase lookup, but a style with no #temp2 row gets s_price 0 and discount
                // 0. With no b_style join here, every row still at edit_type 0 is marked 1 by this
                // rule.
                if (x_price == "取最后进货价(无价格取0)")
                {
                    str.AppendLine(string.Format(
                    @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
WHERE a.edit_type = 0", temp_table, table_main, table_style, id));
                }
                // Takes prices from the upstream bill named by cztable_main/cztable_style, which
                // a.cz_id points to. add_x_price decides what to use when that bill has no line
                // for the style.
                if (x_price == "取上级参照单据")
                {
                    // When the upstream bill has a line for the style (c.id not empty), its
                    // j_price, x_price, discount and s_price are copied as they are. Otherwise
                    // both x_price and s_price take the style price column chosen by P1002052, so
                    // discount is price/price = 1, or 0 when that price is 0. Only rows with byref
                    // = 1 whose cz_id matches an upstream header are touched.
                    if (add_x_price == "取款式现价")
                    {
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN CASE ISNULL(d." + px_price + @",0) WHEN 0 THEN 0 ELSE CAST(ISNULL(d." + px_price + @", 0) / ISNULL(d." + px_price + @", 0) AS NUMERIC(18, 6)) END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d." + px_price + @", 0) ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
INNER JOIN dbo.b_style AS d ON a.style_id = d.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                    // Fallback price is b_style.h_cost. Discount is measured against the style
                    // price column, not the row's old x_price. Example: px_price 200 and h_cost 90
                    // give x_price 200, s_price 90, discount 0.45.
                    if (add_x_price == "取款式计划成本")
                    {
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN CASE ISNULL(d." + px_price + @",0) WHEN 0 THEN 0 ELSE CAST(ISNULL(d.h_cost, 0) / ISNULL(d." + px_price + @", 0) AS NUMERIC(18, 6)) END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.h_cost, 0) ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
INNER JOIN dbo.b_style AS d ON a.style_id = d.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                    // Fallback price is b_style.j_cost, with discount = j_cost / the chosen style
                    // price column, and 0 when that price is 0.
                    if (add_x_price == "取款式实际成本")
                    {
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN CASE ISNULL(d." + px_price + @",0) WHEN 0 THEN 0 ELSE CAST(ISNULL(d.j_cost, 0) / ISNULL(d." + px_price + @", 0) AS NUMERIC(18, 6)) END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.j_cost, 0) ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
INNER JOIN dbo.b_style AS d ON a.style_id = d.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                    // The purchase lookup is appended first so #temp2 exists before the update in
                    // the next append uses it. Both statements run in the same batch.
                    if (add_x_price == "取最后进货价")
                    {
                        str.AppendLine(string.Format(
                        @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
GROUP BY k1.style_id", temp_table, table_main, table_style, id));
                        // INNER JOIN #temp2 means a style with no purchase history is skipped even
                        // when the upstream bill has a line for it, and stays at edit_type 0. For
                        // matched styles without an upstream line, s_price is the purchase price
                        // and discount divides it by the style price column from e.
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(e.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(e." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN CASE ISNULL(e." + px_price + @", 0) WHEN 0 THEN 0 ELSE CAST(ISNULL(d.s_price, 0) / ISNULL(e." + px_price + @", 0) AS NUMERIC(18, 6)) END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.s_price, 0) ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
INNER JOIN #temp2 AS d ON a.style_id = d.style_id
INNER JOIN b_style AS e ON a.style_id = e.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                    // Same structure as the option above, but without purchases the price falls
                    // back to the style's j_cost.
                    if (add_x_price == "取最后进货价(无价格取实际成本)")
                    {
                        // Builds the same #temp2 per-style latest purchase price (lowest price on
                        // the latest confirmed date from this bill's supplier) for the update
                        // appended below.
                        str.AppendLine(string.Format(
                        @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
GROUP BY k1.style_id", temp_table, table_main, table_style));
                        // The j_cost fallback inside this update only applies when #temp2 has no
                        // row for the style. The LEFT JOIN to #temp2 keeps such styles, so they
                        // are updated as well.
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(e.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(e." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN 
                               CASE WHEN ISNULL(d.style_id, '') = '' THEN (CASE WHEN ISNULL(e." + px_price + @",0) = 0 THEN 0 ELSE CAST(ISNULL(e.j_cost, 0) / ISNULL(e." + px_price + @",0) AS NUMERIC(18,6)) END) ELSE 
                                        (CASE WHEN ISNULL(e." + px_price + @",0) = 0 THEN 0 ELSE 
                                                   CAST(ISNULL(d.s_price,0) / ISNULL(e." + px_price + @",0) AS NUMERIC(18,6)) END)
                          END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN CASE WHEN ISNULL(d.style_id, '') = '' THEN ISNULL(e.j_cost, 0) ELSE ISNULL(d.s_price,0) END ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
LEFT JOIN #temp2 AS d ON a.style_id = d.style_id
INNER JOIN b_style AS e ON a.style_id = e.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                    // Like the option above, but a style with neither an upstream line nor a
                    // purchase gets s_price 0 and discount 0.
                    if (add_x_price == "取最后进货价(无价格取0)")
                    {
                        // Same #temp, #temp1 and #temp2 chain, appended separately so the update
                        // that follows can LEFT JOIN #temp2.
                        str.AppendLine(string.Format(
                        @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
GROUP BY k1.style_id", temp_table, table_main, table_style));
                        // Nested CASE: an upstream line wins, then a #temp2 purchase price, then
                        // 0. Every byref = 1 row with a valid cz_id and a b_style match is marked
                        // edit_type 1.
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(e.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(e." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN 
                               CASE WHEN ISNULL(d.style_id, '') = '' THEN 0 ELSE 
                                    (CASE WHEN ISNULL(e." + px_price + @",0) = 0 THEN 0 ELSE 
                                               CAST(ISNULL(d.s_price,0) / ISNULL(e." + px_price + @",0) AS NUMERIC(18,6)) END)
                          END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN CASE WHEN ISNULL(d.style_id, '') = '' THEN 0 ELSE ISNULL(d.s_price,0) END ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
LEFT JOIN #temp2 AS d ON a.style_id = d.style_id
INNER JOIN b_style AS e ON a.style_id = e.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                    // This produces the same statement as the "取款式现价" sub-option: upstream line
                    // values, or the chosen style price at discount 1.
                    if (add_x_price == "取上级参照单据")
                    {
                        str.AppendLine(string.Format(
                        @"
UPDATE a SET a.j_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d.j_price, 0) ELSE ISNULL(c.j_price, 0) END,
             a.x_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d." + px_price + @", 0) ELSE ISNULL(c.x_price, 0) END ,
             a.discount = CASE WHEN ISNULL(c.id, '') = '' THEN CASE ISNULL(d." + px_price + @",0) WHEN 0 THEN 0 ELSE CAST(ISNULL(d." + px_price + @", 0) / ISNULL(d." + px_price + @", 0) AS NUMERIC(18, 6)) END ELSE ISNULL(c.discount, 0) END ,
             a.s_price = CASE WHEN ISNULL(c.id, '') = '' THEN ISNULL(d." + px_price + @", 0) ELSE ISNULL(c.s_price, 0) END ,
             a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
LEFT JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
INNER JOIN dbo.b_style AS d ON a.style_id = d.id
WHERE a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style));
                    }
                }
            }

            //表示不从单据
            else
            {
                // With byref other than 1, only add_x_price is read. Prices come from b_style,
                // with discount relative to the row's current x_price. Here the style column is
                // the one P1002052 selects. Example: row x_price 200 and px_price 180 give s_price
                // 180 and discount 0.9.
                if (add_x_price == "取款式现价")
                {
                    str.AppendLine(string.Format(
                    @"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(ISNULL(b." + px_price + @",0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b." + px_price + @",0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
                }
                // Plan cost h_cost as the new price. A row x_price of 0 gives discount 0.
                if (add_x_price == "取款式计划成本")
                {
                    str.AppendLine(string.Format(
                    @"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(ISNULL(b.h_cost,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.h_cost,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
                }
                // Actual cost j_cost as the new price, with the same zero guard on the row's
                // x_price.
                if (add_x_price == "取款式实际成本")
                {
                    str.AppendLine(string.Format(
                    @"UPDATE a SET a.discount=CASE ISNULL(a.x_price,0) WHEN 0 THEN 0 ELSE CAST(ISNULL(b.j_cost,0)/ISNULL(a.x_price,0) AS NUMERIC(18,6)) END,s_price=isnull(b.j_cost,0),a.edit_type = 1
FROM {0} a
INNER JOIN dbo.b_style b ON a.style_id=b.id
WHERE a.edit_type = 0", temp_table));
                }
                // Same last-purchase lookup and inner-join update as the byref variant. Styles
                // never purchased from this bill's supplier stay at edit_type 0.
                if (add_x_price == "取最后进货价")
                {
                    str.AppendLine(string.Format(
                    @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
WHERE a.edit_type = 0", temp_table, table_main, table_style, id));
                }
                // Same as the byref "(无价格取实际成本)" variant: purchase price, else b_style.j_cost,
                // with discount against the row's x_price.
                if (add_x_price == "取最后进货价(无价格取实际成本)")
                {
                    str.AppendLine(string.Format(
                    @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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

UPDATE a SET a.discount = CASE WHEN ISNULL(b.style_id, '') = '' THEN (CASE WHEN ISNULL(a.x_price,0) = 0 THEN 0 ELSE CAST(ISNULL(c.j_cost, 0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END) ELSE 
                                    (CASE WHEN ISNULL(a.x_price,0) = 0 THEN 0 ELSE 
                                               CAST(ISNULL(b.s_price,0) / ISNULL(a.x_price,0) AS NUMERIC(18,6)) END)
                          END,
             a.s_price = CASE WHEN ISNULL(b.style_id, '') = '' THEN ISNULL(c.j_cost, 0) ELSE ISNULL(b.s_price,0) END,
             a.edit_type = 1
FROM {0} AS a
LEFT JOIN #temp2 AS b ON a.style_id = b.style_id
INNER JOIN b_style AS c ON a.style_id = c.id
WHERE a.edit_type = 0", temp_table, table_main, table_style, id));
                }
                // Same as the byref "(无价格取0)" variant: purchase price, else 0. Every remaining row
                // is marked edit_type 1.
                if (add_x_price == "取最后进货价(无价格取0)")
                {
                    str.AppendLine(string.Format(
                    @"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.supplier_id,b.style_id
INTO #temp
FROM {1} AS a (NOLOCK)
INNER JOIN {2} AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_indepot AS a (NOLOCK)
INNER JOIN dbo.u_indepotstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.supplier_id = c.supplier_id AND b.style_id = c.style_id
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
WHERE a.edit_type = 0", temp_table, table_main, table_style, id));
                }
            }

            // The whole batch runs in one call. @id is bound once and used by every #temp block
            // that filters on the bill.
            db.Execute(str.ToString(), new { id = id });
        }

        /// <summary>
        /// 修改临时表
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public void EditTempTableRefPrice(DbBase db, string temp_table, string cztable_main, string cztable_style)
        {
            //首先与参考单据的类目对应
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_price = isnull(c.j_price,0) ,
        a.x_price = isnull(c.x_price,0) ,
        a.discount = isnull(c.discount,0) ,
        a.s_price = isnull(c.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        {1} b ,
        {2} c
WHERE   a.cz_id = b.id
        AND b.id = c.code
        AND a.style_id = c.style_id
        AND a.edit_type = 0
        AND a.byref = 1", temp_table, cztable_main, cztable_style);

            // Only rows with byref = 1 whose upstream bill has a line for the same style are
            // filled. All four prices are copied as they are, with NULL becoming 0. Other rows
            // stay at edit_type 0 for later rules and for CheckTempTable.
            db.Execute(sql, new { });
        }
        /// <summary>
        /// 修改临时表
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public void EditTempTablePriceByCustom1(DbBase db, string temp_table, string cztable_main, string cztable_style)
        {
            // Keeps the upstream line's discount but reprices from the current b_style: x_price
            // and j_price come from the style, and s_price = style x_price × upstream discount.
            // Example: style x_price 300 and upstream discount 0.7 give s_price 210. Rows need an
            // upstream line, a b_style match and byref = 1.
            string sql = string.Format(
                @"
UPDATE a
SET a.j_price = ISNULL(d.j_price, 0) ,
    a.x_price = ISNULL(d.x_price, 0) ,
    a.discount = ISNULL(c.discount, 0) ,
    a.s_price = ISNULL(d.x_price, 0) * ISNULL(c.discount, 0) ,
    a.edit_type = 1
FROM {0} AS a
INNER JOIN {1} AS b ON a.cz_id = b.id
INNER JOIN {2} AS c ON b.id = c.code AND a.style_id = c.style_id
INNER JOIN b_style AS d ON c.style_id = d.id
WHERE  a.edit_type = 0 AND a.byref = 1", temp_table, cztable_main, cztable_style);
            // No parameters; all three table names are already in the text.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public void EditTempTableCrossRefPrice(DbBase db, string temp_table, string cztable_main, string cztable_style)
        {
            //首先与参考单据的类目对应
            string sql = string.Format(
            @"UPDATE  a
SET     a.x_price = isnull(c.get_x_price,0) ,
        a.discount = isnull(c.get_discount,0) ,
        a.s_price = isnull(c.get_s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        {1} b ,
        {2} c
WHERE   a.cz_id = b.id
        AND b.id = c.code
        AND a.style_id = c.style_id
        AND a.edit_type = 0
        AND a.byref = 1", temp_table, cztable_main, cztable_style);
            // Copies the upstream line's get_x_price, get_discount and get_s_price into the
            // working row's x_price, discount and s_price. j_price and j_cost keep the values the
            // working table was created with.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 返还价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public void BackPrice(DbBase db, string temp_table, string table_style)
        {
            // Writes the working prices back to the bill's style lines. {0} is table_style and {1}
            // is temp_table, the reverse of the parameter order. Matching is a.id = b.id, since
            // each working row carries its style line's id. j_cost is also written back, using the
            // value captured when the working table was built.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_cost = isnull(b.j_cost,0) ,
        a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0)
FROM    {0} a ,
        {1} b
WHERE   a.id = b.id", table_style, temp_table);

            // Lines with no working row are left unchanged, because the comma join only matches
            // rows present in both tables.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 返还价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public void BackSubPrice(DbBase db, string temp_table, string table_sub, string id)
        {
            // Writes the working prices to the sub (detail) rows of bill @id. Sub rows link to a
            // working row through style_code = the style line id.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_cost = isnull(b.j_cost,0) ,
        a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0)
FROM    {0} a ,
        {1} b
WHERE   a.style_code = b.id
    AND a.code = @id", table_sub, temp_table);

            // The code = @id filter keeps the update within this bill's sub rows.
            db.Execute(sql, new { id = id });
        }

        /// <summary>
        /// 返还价格 - 特殊
        /// </summary>
        public void BackSubPrice_special(DbBase db, string temp_table, string table_sub, string id)
        {
            // Like BackSubPrice, but also sets fcalcprice to s_price and fcalcsums to s_price ×
            // nums. Example: s_price 160 and nums 3 give fcalcsums 480, and a NULL nums gives 0.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_cost = isnull(b.j_cost,0) ,
        a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0),
        a.fcalcprice = ISNULL(b.s_price, 0),
        a.fcalcsums = ISNULL(b.s_price, 0)*ISNULL(a.nums,0)
FROM    {0} a ,
        {1} b
WHERE   a.style_code = b.id
    AND a.code = @id", table_sub, temp_table);

            db.Execute(sql, new { id = id });
        }
        /// <summary>
        /// 返还价格 - 特殊（零售出库使用）
        /// </summary>
        public void BackSubPriceByRetail(DbBase db, string temp_table, string table_sub, string id)
        {
            // Runs the same statement as BackSubPrice_special against the given sub table: prices,
            // plus fcalcprice and fcalcsums.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_cost = isnull(b.j_cost,0) ,
        a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0),
        a.fcalcprice = ISNULL(b.s_price, 0),
        a.fcalcsums = ISNULL(b.s_price, 0)*ISNULL(a.nums,0)
FROM    {0} a ,
        {1} b
WHERE   a.style_code = b.id
    AND a.code = @id", table_sub, temp_table);

            db.Execute(sql, new { id = id });
        }

        /// <summary>
        /// 返还价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public void BackCrossPrice(DbBase db, string temp_table, string table_style)
        {
            // Cross variant: only the get_x_price, get_discount and get_s_price columns of the
            // style lines are written. j_cost, j_price and the plain price columns are left as
            // they were.
            string sql = string.Format(
            @"UPDATE  a
SET     a.get_x_price = isnull(b.x_price,0) ,
        a.get_discount = isnull(b.discount,0) ,
        a.get_s_price = isnull(b.s_price,0)
FROM    {0} a ,
        {1} b
WHERE   a.id = b.id", table_style, temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 返还价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public void BackCrossSubPrice(DbBase db, string temp_table, string table_sub, string id)
        {
            // Cross variant for sub rows of bill @id, matched through style_code. Only the get_
            // columns are written.
            string sql = string.Format(
            @"UPDATE  a
SET     a.get_x_price = isnull(b.x_price,0) ,
        a.get_discount = isnull(b.discount,0) ,
        a.get_s_price = isnull(b.s_price,0)
FROM    {0} a ,
        {1} b
WHERE   a.style_code = b.id
    AND a.code = @id", table_sub, temp_table);

            db.Execute(sql, new { id = id });
        }

        /// <summary>
        /// 修改临时表－门店吊牌体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableModifyPrice(DbBase db, string temp_table)
        {
            // Fills rows from s_followpricesty entries of d_type 2 for the row's depot and style,
            // when GETDATE() falls between begdate and enddate. Rows with no such entry keep
            // edit_type 0. If several entries match one row, SQL Server's UPDATE ... FROM applies
            // only one of them, with no defined choice.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        s_followpricesty b
WHERE   a.depot_id = b.depot_id
        AND a.style_id = b.style_id
        AND a.edit_type = 0
        AND b.d_type = 2
        --AND a.byref = 0
        AND GETDATE() BETWEEN b.begdate AND b.enddate", temp_table);

            // All filtering is in the text, so no parameters are bound.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表－门店吊牌体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableCrossModifyPrice(DbBase db, string temp_table)
        {
            // Same lookup as EditTempTableModifyPrice (d_type 2, valid on today's date). It writes
            // x_price, discount and s_price but leaves j_price as created.
            string sql = string.Format(
            @"UPDATE  a
SET     a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        s_followpricesty b
WHERE   a.depot_id = b.depot_id
        AND a.style_id = b.style_id
        AND a.edit_type = 0
        AND b.d_type = 2
        --AND a.byref = 0
        AND GETDATE() BETWEEN b.begdate AND b.enddate", temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表－门店吊牌体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableSetPrice(DbBase db, string temp_table)
        {
            // Uses s_followpricesty entries of d_type 1 for the row's depot and style. There is no
            // date window, so any such entry applies.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        s_followpricesty b
WHERE   a.depot_id = b.depot_id
        AND a.style_id = b.style_id
        AND a.edit_type = 0
        --AND a.byref = 0
        AND b.d_type = 1;", temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表－款式销售类型定价表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableStyleSellSetPrice(DbBase db, string temp_table)
        {
            // Prices by style alone from b_style_sellprice, so every depot's rows take the same
            // values. Only rows still at edit_type 0 change.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        b_style_sellprice b
WHERE   a.style_id = b.style_id
        AND a.edit_type = 0
        --AND a.byref = 0", temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表－门店吊牌体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableCrossSetPrice(DbBase db, string temp_table)
        {
            // d_type 1 depot/style prices without the date window. j_price is not written.
            string sql = string.Format(
            @"UPDATE  a
SET     a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        s_followpricesty b
WHERE   a.depot_id = b.depot_id
        AND a.style_id = b.style_id
        AND a.edit_type = 0
        --AND a.byref = 0
        AND b.d_type = 1;", temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表 折扣体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableByMerchant(DbBase db, string temp_table, string column_name)
        {
            //门店款式销售类型折扣表
            string _sql = string.Format(
            @"
UPDATE a SET a.discount = CASE WHEN ISNULL(a.x_price, 0) = 0 THEN 1 ELSE ISNULL(s.h_cost,0) * ISNULL(b.discount, 1) / a.x_price END,
	   a.s_price = ISNULL(s.h_cost,0) * ISNULL(b.discount, 1) ,
	   a.edit_type = 1
FROM {0} AS a
INNER JOIN dbo.b_style AS s ON a.style_id = s.id
INNER JOIN dbo.s_followpricedis AS b ON a.merchant_id = b.merchant_id AND s.st_selltype = b.sales_name
WHERE ISNULL(s.st_selltype, '') <> ''
AND b.d_type = 2
AND CAST(GETDATE() AS DATE) BETWEEN b.begdate AND b.enddate
AND a.edit_type = 0
AND ISNULL(b.price_type, 0) = 1;

UPDATE  a SET a.discount = ISNULL(b.discount, 1) ,
		a.s_price = ISNULL(a.s_price, 0) * ISNULL(b.discount, 1),
		a.edit_type = 1
FROM {0} AS a
INNER JOIN dbo.b_style AS s ON a.style_id = s.id
INNER JOIN dbo.s_followpricedis AS b ON a.merchant_id = b.merchant_id AND s.st_selltype = b.sales_name
WHERE ISNULL(s.st_selltype, '') <> ''
AND b.d_type = 2
AND CAST(GETDATE() AS DATE) BETWEEN b.begdate AND b.enddate
AND a.edit_type = 0
AND ISNULL(b.price_type, 0) = 0;", temp_table);
            // Two passes against s_followpricedis (d_type 2, valid on today's date, merchant plus
            // the style's non-empty st_selltype). price_type 1 rows are priced from cost: s_price
            // = h_cost × discount, and discount is restated against x_price. Example: h_cost 100,
            // discount 1.2 and x_price 200 give s_price 120 and discount 0.6. price_type 0 or NULL
            // rows get s_price × discount. The first pass sets edit_type 1, so the second pass
            // does not touch those rows.
            db.Execute(_sql, new { });

            //商品大类折扣表
            _sql = string.Format(
            @"UPDATE  a
SET     a.discount = ISNULL(b.{0},1) ,
        a.s_price = isnull(a.s_price,0) * ISNULL(b.{0},1) ,
        a.edit_type = 1
FROM    {1} a ,
        dbo.b_style s ,
        dbo.b_merchantdis b
WHERE   a.style_id = s.id
        AND s.brand_id = b.brand_id
        AND a.merchant_id = b.code
        AND a.edit_type = 0
        --AND a.byref = 0;", column_name, temp_table);

            // A second rule over the rows still open: the brand discount from b_merchantdis, with
            // the column chosen by column_name. Example: s_price 200 and a column value of 0.85
            // give 170. A NULL column counts as 1 and leaves s_price as it is.
            db.Execute(_sql, new { });
        }

        /// <summary>
        /// 修改临时表 折扣体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableByMerchantDis(DbBase db, string temp_table, string column_name)
        {
            // Applies only the brand discount rule from EditTempTableByMerchant. It multiplies the
            // row's current s_price by b_merchantdis.{column_name} (NULL counts as 1) for rows
            // still at edit_type 0, matched on merchant code and the style's brand.
            string sql = string.Format(
            @"UPDATE  a
SET     a.discount = ISNULL(b.{0},1) ,
        a.s_price = isnull(a.s_price,0) * ISNULL(b.{0},1) ,
        a.edit_type = 1
FROM    {1} a ,
        dbo.b_style s ,
        dbo.b_merchantdis b
WHERE   a.style_id = s.id
        AND s.brand_id = b.brand_id
        AND a.merchant_id = b.code
        AND a.edit_type = 0
        --AND a.byref = 0;", column_name, temp_table);

            // column_name is spliced in as a column of b_merchantdis, so it must name an existing
            // column.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表－款式销售类型定价表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableCrossStyleSellSetPrice(DbBase db, string temp_table)
        {
            // Runs the same statement as EditTempTableStyleSellSetPrice: b_style_sellprice prices
            // by style for rows still at edit_type 0, including j_price.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_price = isnull(b.j_price,0) ,
        a.x_price = isnull(b.x_price,0) ,
        a.discount = isnull(b.discount,0) ,
        a.s_price = isnull(b.s_price,0) ,
        a.edit_type = 1
FROM    {0} a ,
        b_style_sellprice b
WHERE   a.style_id = b.style_id
        AND a.edit_type = 0
        --AND a.byref = 0", temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表 折扣体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableCrossByMerchant(DbBase db, string temp_table, string column_name)
        {
            // Unlike EditTempTableByMerchantDis, this resets x_price to b_style.x_price and
            // computes s_price from it, instead of multiplying the current s_price. Example: style
            // x_price 300 and a discount column of 0.9 give s_price 270.
            string sql = string.Format(
            @"UPDATE  a
SET     a.x_price = isnull(s.x_price,0) ,
        a.discount = ISNULL(b.{0},1) ,
        a.s_price = isnull(s.x_price,0) * ISNULL(b.{0},1) ,
        a.edit_type = 1
FROM    {1} a ,
        dbo.b_style s ,
        dbo.b_merchantdis b
WHERE   a.style_id = s.id
        AND s.brand_id = b.brand_id
        AND a.merchant_id = b.code
        AND a.edit_type = 0
        --AND a.byref = 0;", column_name, temp_table);

            // One statement; rows without a b_merchantdis entry for their merchant and brand stay
            // open.
            db.Execute(sql, new { });
        }

        /// <summary>
        /// 修改临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void EditTempTableArchivesPrice(DbBase db, string temp_table)
        {
            // Falls back to the style record for rows with byref = 0 only. j_price and x_price
            // come from b_style, discount is 1 and s_price equals x_price. byref = 1 rows still
            // open stay at edit_type 0.
            string sql = string.Format(
            @"UPDATE  a
SET     a.j_price = isnull(s.j_price,0) ,
        a.x_price = isnull(s.x_price,0) ,
        a.discount = 1 ,
        a.s_price = isnull(s.x_price,0) * 1 ,
        a.edit_type = 1
FROM    {0} a ,
        dbo.b_style s
WHERE   a.style_id = s.id
        AND a.edit_type = 0
        AND byref = 0; ", temp_table);

            db.Execute(sql, new { });
        }

        /// <summary>
        /// 判断该临时表是否还有需要修改的数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public bool CheckTempTable(DbBase db, string temp_table)
        {
            // Returns true while any row is still at edit_type 0, so a caller can stop applying
            // further rules once every row is priced. All open rows are fetched just to count
            // them.
            string sql = string.Format(
            @"select * from {0} where edit_type = 0", temp_table);
            return db.Query(sql, new { }).Count > 0;
        }

        /// <summary>
        /// 返还合计
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public void BackSummany(DbBase db, string table_main, string table_style, string id)
        {
            // Recomputes the header totals of bill @id from its style lines: total quantity and
            // quantity-weighted sums of s_price, j_cost, x_price and j_price. Example: lines (nums
            // 2, s_price 100) and (nums 1, s_price 50) give znums 3 and spsums 250. A bill with no
            // lines yields no grouped row, so its header keeps its old totals.
            string sql = string.Format(
            @"UPDATE  a
SET     a.znums = b.znums ,
        a.spsums = b.spsums ,
        a.jcsums = b.jcsums ,
        a.xpsums = b.xpsums ,
        a.jpsums = b.jpsums
FROM    {0} a ,
        ( SELECT    code id ,
                    SUM(nums) AS znums ,
                    SUM(nums * s_price) AS spsums ,
                    SUM(nums * j_cost) AS jcsums ,
                    SUM(nums * x_price) AS xpsums ,
                    SUM(nums * j_price) AS jpsums
          FROM      {1}
          WHERE     code = @id
             GROUP BY code
        ) b
WHERE   a.id = b.id
        AND a.id = @id", table_main, table_style);//根据指定的单据保存合计
            // @id filters both the grouped lines and the header row.
            db.Execute(sql, new { id = id });
        }

        /// <summary>
        /// 返还合计
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        /// <param name="table_main"></param>
        /// <param name="table_style"></param>
        public void BackCrossSummany(DbBase db, string table_main, string table_style, string id)
        {
            // Cross totals: getspsums and getxpsums use the get_ prices, while getjpsums still
            // uses the plain j_price. Other header totals are not touched.
            string sql = string.Format(
            @"UPDATE  a
SET     a.getspsums = b.spsums ,
        a.getxpsums = b.xpsums ,
        a.getjpsums = b.jpsums
FROM    {0} a ,
        ( SELECT    code id ,
                    SUM(nums * get_s_price) AS spsums ,
                    SUM(nums * get_x_price) AS xpsums ,
                    SUM(nums * j_price) AS jpsums
          FROM      {1}
          WHERE     code = @id
             GROUP BY code
        ) b
WHERE   a.id = b.id
        AND a.id = @id", table_main, table_style);
            // As in BackSummany, a bill with no lines produces no grouped row and keeps its
            // existing get totals.
            db.Execute(sql, new { id = id });
        }

        /// <summary>
        /// Builds a style_id/discount table: the lowest discount each of this bill's styles had on
        /// any confirmed (sure &gt; 0) u_sell at the bill's setdepot_id. The columns match what
        /// UpdateDiscountOperationPublic reads.
        /// </summary>
        public string GetStyleMinDiscountByDepot(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // #temp takes setmerchant_id and setdepot_id from the bill header, so table_main must
            // have both columns. Styles never sold at that depot get no row.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" a (NOLOCK)
INNER JOIN " + table_style + @" b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.discount) AS discount
INTO @@temptable
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            // @id selects the bill whose styles and depot drive the lookup.
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Same as GetStyleMinDiscountByDepot, but sales are matched on the bill's setmerchant_id
        /// against u_sell.merchant_id, so sales at any depot of that merchant count.
        /// </summary>
        public string GetStyleMinDiscountByMerchant(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The result has one row per style with the minimum discount across all of the
            // merchant's confirmed sales of that style.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.discount) AS discount
INTO @@temptable
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Latest discount per style at the bill's depot. Among confirmed sales, only lines on the
        /// style's latest sure_date are kept. If several lines share that date, the lowest discount
        /// and the lowest sale id are taken. Example: 0.8 and 0.75 on the latest date and 0.6
        /// earlier give 0.75.
        /// </summary>
        public string GetStyleLastDiscountByDepot(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The correlated MAX(sure_date) subquery finds each style's latest date. Grouping by
            // style_id and sure_date then gives exactly one row per style.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Latest-date discount per style, taken from sales of the bill's setmerchant_id across all
        /// its depots.
        /// </summary>
        public string GetStyleLastDiscountByMerchant(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Same latest-date filtering and MIN tie-break as the depot variant. Only the join key
            // to u_sell changes.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Lowest confirmed retail s_price per style at the bill's setdepot_id. The
        /// style_id/s_price columns fit UpdatePriceOperationPublic.
        /// </summary>
        public string GetStyleMinPriceByDepot(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The text starts directly with the IF line; the batch runs the same as the versions
            // with a leading newline.
            builder.Sql.AppendLine(@"IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" a (NOLOCK)
INNER JOIN " + table_style + @" b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.s_price) AS s_price
INTO @@temptable
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Lowest confirmed retail s_price per style over every sale of the bill's setmerchant_id.
        /// </summary>
        public string GetStyleMinPriceByMerchant(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Styles without a confirmed sale for that merchant get no row, so
            // UpdatePriceOperationPublic leaves their working rows unchanged.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.s_price) AS s_price
INTO @@temptable
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Latest retail s_price per style at the bill's depot: the lowest price on the style's
        /// latest confirmed sure_date, plus the lowest sale id on that date.
        /// </summary>
        public string GetStyleLastPriceByDepot(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Example: 150 and 140 on the latest date and 120 earlier give s_price 140.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Latest retail s_price per style across the bill merchant's confirmed sales.
        /// </summary>
        public string GetStyleLastPriceByMerchant(DbBase db, string id, string table_main, string table_style)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The result keeps id and sure_date columns as well. UpdatePriceOperationPublic reads
            // only style_id and s_price.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        //获取所有价格策略

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetStyleMinAllPriceByDepot(DbBase db, string id, string table_main, string table_style)
        {
            // Lowest price per style at the bill's depot, taken across both retail sales
            // (u_sellstyle.s_price) and u_msell lines (get_s_price). Both minima go into
            // #temp_merge, and the final grouping keeps the smaller. Example: retail minimum 90
            // and u_msell minimum 85 give 85.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // #temp_merge is created with NUMERIC(18,6) for s_price, so both sources are stored at
            // six decimals before the final MIN.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" a (NOLOCK)
INNER JOIN " + table_style + @" b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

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
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.get_s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
INTO @@temptable
FROM #temp_merge AS a
GROUP BY a.style_id");
            // A style sold in only one of the two sources still gets a row from that source alone.
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetStyleMinAllPriceByMerchant(DbBase db, string id, string table_main, string table_style)
        {
            // Merchant-level version of GetStyleMinAllPriceByDepot: both u_sell and u_msell are
            // matched on merchant_id against the bill's setmerchant_id.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The two INSERTs can add two rows per style. The closing GROUP BY collapses them to
            // one per style.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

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
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.get_s_price) AS s_price
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
INTO @@temptable
FROM #temp_merge AS a
GROUP BY a.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetStyleLastAllPriceByDepot(DbBase db, string id, string table_main, string table_style)
        {
            // Latest price per style at the bill's depot across retail and u_msell sales. #temp2
            // carries get_s_price, which UNION places in the s_price position because result
            // column names come from the first SELECT. UNION also drops rows identical in all four
            // columns.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The latest sure_date is chosen over the merged set, so whichever source sold the
            // style most recently sets the date. Ties on that date take the lowest price.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.get_s_price,a.sure_date
INTO #temp2
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0


IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
select * from #temp1
union 
select * from #temp2
)a 


SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            // The id bound here is the bill id used by #temp; the id column in the result is a
            // sale id.
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetStyleLastAllPriceByMerchant(DbBase db, string id, string table_main, string table_style)
        {
            // Merchant-level version of GetStyleLastAllPriceByDepot, merging u_sell and u_msell on
            // merchant_id.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Same merge-then-latest logic: the per-style latest date across both sources, then
            // the lowest price and lowest sale id on that date.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.get_s_price,a.sure_date
INTO #temp2
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
select * from #temp1
union 
select *from #temp2
)a 


SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// Returns true when the named table has at least one row, using SELECT TOP 1 so at most
        /// one row is read.
        /// </summary>
        public bool CheckTempTableByOutIndent(DbBase db, string arr_temp)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(@"SELECT TOP 1 1 FROM " + arr_temp);
            return db.ExistsSql(builder.ToString(), new { });
        }

        /// <summary>
        /// 修改临时表 折扣体系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="x_price"></param>
        /// <param name="temp_table"></param>
        public void UpdateDiscountOperationPublic(DbBase db, string temp_table, string arr_temp)
        {
            // Applies a lookup table of style discounts to every working row with a matching
            // style, whatever its edit_type. s_price = discount × x_price, for example 0.8 × 200 =
            // 160. A NULL discount gives 0. Rows whose style is absent from arr_temp are
            // untouched.
            string sql = string.Format(
            @"
UPDATE a SET a.discount = ISNULL(b.discount,0) ,a.s_price = ISNULL(b.discount,0) * ISNULL(a.x_price,0)
FROM {0} a ,{1} b 
WHERE a.style_id = b.style_id", temp_table, arr_temp);
            db.Execute(sql, new { });
        }

        public void UpdatePriceOperationPublic(DbBase db, string temp_table, string arr_temp)
        {
            // Applies a lookup table of style prices: s_price takes the looked-up price and
            // discount is restated as price / x_price. Example: 150 against x_price 200 gives
            // 0.75. A zero or NULL x_price gives discount 1. edit_type is not changed.
            string sql = string.Format(
            @"
UPDATE a SET a.discount = CASE WHEN ISNULL(a.x_price,0) != 0 THEN ISNULL(b.s_price,0)/ISNULL(a.x_price,0) ELSE 1 END,a.s_price = ISNULL(b.s_price,0)
FROM {0} a ,{1} b 
WHERE a.style_id = b.style_id", temp_table, arr_temp);
            db.Execute(sql, new { });
        }

        /// <summary>
        /// Rounds s_price on every row and recomputes discount from the rounded value. digit_name
        /// picks the mode, and any other value leaves the batch empty.
        /// </summary>
        public void BackRoundDigit(DbBase db, string temp_table, string digit_name, int digit)
        {
            StringBuilder str = new StringBuilder();

            if (digit_name == "四舍五入")
            {
                // Outside 0 to 6 decimals, the precision falls back to 6, the scale of the
                // NUMERIC(18,6) discount column built into the working table. Example: 8 or -1
                // become 6.
                if(digit < 0 || digit > 6)
                {
                    digit = 6;
                }

                // Example: s_price 159.456 with digit 2 becomes 159.46, and with x_price 200
                // discount becomes 159.46 / 200 = 0.7973. A zero or NULL x_price gives discount 1.
                str.AppendLine(@"
UPDATE a SET a.discount = CASE WHEN ISNULL(x_price, 0) = 0 THEN 1 ELSE ROUND(a.s_price, " + digit.ToString() + @") / x_price END ,
	         a.s_price = ROUND(a.s_price, " + digit.ToString() + @")
FROM " + temp_table + @" AS a");
            }
            else if (digit_name == "只入不舍")
            {
                // Always rounds up to a whole number. Example: 159.2 becomes 160, and discount is
                // then 160 / x_price.
                str.AppendLine(@"
UPDATE a SET a.discount = CASE WHEN ISNULL(x_price, 0) = 0 THEN 1 ELSE CEILING(a.s_price) / x_price END ,
	         a.s_price = CEILING(a.s_price)
FROM " + temp_table + @" AS a");
            }
            else if (digit_name == "只舍不入")
            {
                // Always rounds down to a whole number. Example: 159.8 becomes 159, and discount
                // is then 159 / x_price.
                str.AppendLine(@"
UPDATE a SET a.discount = CASE WHEN ISNULL(x_price, 0) = 0 THEN 1 ELSE FLOOR(a.s_price) / x_price END ,
	         a.s_price = FLOOR(a.s_price)
FROM " + temp_table + @" AS a");
            }

            // One statement, or none if digit_name matched no mode.
            db.Execute(str.ToString(), new { });
        }



        // <------------------------------------------------大批发价格策略 start-------------------------------------------------------->

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleMinDiscountByDepot(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string discount_column_name)
        {
            // Wholesale version of the minimum-discount lookup. The caller names the bill header's
            // merchant and depot columns, and sales come from u_msell matched on its setdepot_id.
            // The result is a style_id/discount table of each style's lowest confirmed discount.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // merchant_column_name and depot_column_name are spliced as columns of table_main, so
            // they must exist there.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" a (NOLOCK)
INNER JOIN " + table_style + @" b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.discount) AS discount
INTO @@temptable
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setdepot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleMinDiscountByMerchant(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string discount_column_name)
        {
            // Same wholesale minimum discount, matched on u_msell.setmerchant_id against the bill
            // header's merchant column.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Only confirmed (sure > 0) u_msell headers count. Styles with no such sale get no
            // row.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.discount) AS discount
INTO @@temptable
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setmerchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleLastDiscountByDepot(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string discount_column_name)
        {
            // Wholesale latest discount per style at the bill's depot: the lowest discount on the
            // style's latest confirmed sure_date, plus the lowest sale id.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The correlated MAX(sure_date) keeps only each style's latest-date lines, and the
            // grouping turns them into one row.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setdepot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleLastDiscountByMerchant(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string discount_column_name)
        {
            // Wholesale latest discount per style over every u_msell of the bill's merchant.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Example: discounts 0.9 and 0.85 on the latest date give 0.85, whatever earlier sales
            // had.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.discount AS discount,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setmerchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.discount) AS discount,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.discount,a.sure_date
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleMinPriceByDepot(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Wholesale lowest s_price per style at the bill's depot, as a style_id/s_price table
            // for UpdatePriceOperationPublic.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Example: confirmed u_msellstyle prices of 120, 110 and 130 for a style give 110.
            builder.Sql.AppendLine(@"IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" a (NOLOCK)
INNER JOIN " + table_style + @" b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.s_price) AS s_price
INTO @@temptable
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setdepot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleMinPriceByMerchant(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Wholesale lowest s_price per style across the bill merchant's confirmed u_msell
            // sales.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Matching is on u_msell.setmerchant_id, not on its depot.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

SELECT b.style_id,MIN(b.s_price) AS s_price
INTO @@temptable
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setmerchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleMinAllPriceByDepot(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Lowest price per style at the bill's depot across wholesale and retail sales. The
            // u_msell part reads u_msellstyle.s_price, while the retail-side
            // GetStyleMinAllPriceByDepot reads get_s_price from the same table.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Retail sales are matched on u_sell.depot_id and wholesale sales on
            // u_msell.setdepot_id, both against the same #temp depot.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" a (NOLOCK)
INNER JOIN " + table_style + @" b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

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
INNER JOIN #temp AS c ON a.setdepot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
INTO @@temptable
FROM #temp_merge AS a
GROUP BY a.style_id");
            // A style sold in only one of the two sources still gets a row.
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取从门店最小折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleMinAllPriceByMerchant(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Merchant-level version of GetMSellStyleMinAllPriceByDepot, merging u_msell
            // (setmerchant_id) and u_sell (merchant_id) minima.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // The final GROUP BY over #temp_merge keeps one row per style with the smaller of the
            // two source minima.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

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
INNER JOIN #temp AS c ON a.setmerchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

INSERT INTO #temp_merge(style_id,s_price)
SELECT b.style_id,MIN(b.s_price) AS s_price
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0
GROUP BY b.style_id

SELECT a.style_id,MIN(a.s_price) AS s_price
INTO @@temptable
FROM #temp_merge AS a
GROUP BY a.style_id");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleLastPriceByDepot(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Wholesale latest price per style at the bill's depot: the lowest s_price on the
            // latest confirmed sure_date.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Ties on the latest date resolve to the lowest price and lowest sale id.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setdepot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleLastPriceByMerchant(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Wholesale latest price per style across every confirmed u_msell of the bill's
            // merchant.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Only #temp and #temp1 are used; nothing from retail sales enters this result.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setmerchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp1 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp1 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleLastAllPriceByDepot(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Latest price per style at the bill's depot, choosing the most recent confirmed sale
            // across u_msell and u_sell. Both sources read s_price.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // UNION drops rows identical in all four columns. The latest-date filter then runs
            // over the merged rows, so a newer retail sale overrides an older wholesale one.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setdepot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp2
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
    select * from #temp1
    union 
    select * from #temp2
) AS a 

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            // One row per style in the result, as the grouping is by style and its single latest
            // date.
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        /// <summary>
        /// 获取最后折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetMSellStyleLastAllPriceByMerchant(DbBase db, string id, string table_main, string table_style, string merchant_column_name, string depot_column_name, string price_column_name)
        {
            // Merchant-level version of GetMSellStyleLastAllPriceByDepot, merging u_msell by
            // setmerchant_id and u_sell by merchant_id.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // Example: a wholesale sale at 100 on an earlier date and a retail sale at 95 on a
            // later date give 95.
            builder.Sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a." + merchant_column_name + @" AS merchant_id,a." + depot_column_name + @" AS depot_id,b.style_id
INTO #temp
FROM " + table_main + @" AS a (NOLOCK)
INNER JOIN " + table_style + @" AS b (NOLOCK) ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp1') <> 0 DROP TABLE #temp1
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp1
FROM dbo.u_msell AS a (NOLOCK)
INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.setmerchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp2') <> 0 DROP TABLE #temp2
SELECT a.id,b.style_id,b.s_price,a.sure_date
INTO #temp2
FROM dbo.u_sell AS a (NOLOCK)
INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code
INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id
WHERE a.sure > 0

IF OBJECT_ID('tempdb..#temp3') <> 0 DROP TABLE #temp3
select id,style_id,s_price,sure_date into #temp3 from 
(
    select * from #temp1
    union 
    select *from #temp2
) AS a 

SELECT MIN(k1.id) AS id,k1.style_id,MIN(k1.s_price) AS s_price,k1.sure_date
INTO @@temptable
FROM (
	SELECT a.id,a.style_id,a.s_price,a.sure_date 
    FROM #temp3 AS a
	WHERE sure_date = (
	   SELECT MAX(b.sure_date) FROM #temp3 AS b WHERE a.style_id = b.style_id
    )
) AS k1
GROUP BY k1.style_id,k1.sure_date");
            builder.Execute(new { id = id });
            return builder.TableName;
        }

        // <------------------------------------------------大批发价格策略 end-------------------------------------------------------->

        /// <summary>
        /// 获取表记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="table_main"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetTableInfo(DbFactory db, string table_main, string id)
        {
            // Looks up rows of the given table by its code column, not by id, and returns them
            // through QueryItem.
            return db.QueryItem(@"SELECT a.* FROM " + table_main + @" AS a WHERE a.code = @id", new { id = id });
        }

        /// <summary>
        /// 清空门店物流
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject ClearDepotLogistics(DbFactory db, string id)
        {
            // Removes every u_logistics row whose code equals id. The DELETE is sent through
            // QueryItem, the same call used for reads.
            return db.QueryItem(@"DELETE a FROM dbo.u_logistics AS a WHERE a.code = @id", new { id = id });
        }

        /// <summary>
        /// 获取门店
        /// </summary>
        /// <param name="db"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public DbObject getDepot(DbFactory db, string depot_id, string depotid)
        {
            // A depot matches on either its id or its depotid, so one argument can be empty while
            // the other finds the depot. If the two values match different rows, more than one row
            // qualifies.
            return db.QueryItem(
            @"SELECT * FROM b_depot WHERE id = @depot_id or depotid = @depotid",
            new { depot_id = depot_id, depotid = depotid });
        }

        /// <summary>
        /// 添加物流记录
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public void addItem(DbFactory db, object data)
        {
            // Inserts the given object into u_logistics; mapping its members to columns is left to
            // db.Insert.
            db.Insert("u_logistics", data);
        }
	}
}
