/*
 * Runs SQL Server statements that back discount and credit checks for sale and order bills. Some
 * methods find each style's lowest or most recent confirmed discount, from u_sell and u_msell
 * history, at the bill's depot or across its merchant. Others write new discounts onto bill detail
 * rows, compute merchant balance and credit figures, and read or set member birthday, member-day
 * and member-type discount data. Every method uses the caller's db handle and keeps no state.
 * TempOrderSub creates a named work table that GetOrderSub, EditOrderSubByVipDay and
 * EditOrderSubByVip then read and update, so it must run first on the same db.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public.Domain;
namespace Cloud.Public.DataAccess.outindent
{
    /// <summary>
    /// Has no fields. Each method builds one SQL text, binds the caller's values as named
    /// parameters and passes both to db, returning its rows, a single object, an affected-row count
    /// or nothing.
    /// </summary>
    public class DADiscountOperation
    {
        /// <summary>
        /// 按机构级别查询指定销售单货号的最低折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DbArray GetStyleMinDiscountByDepot(DbBase db, string bill_id, string table)
        {
            // The batch drops and recreates #temp and #temp_return before filling them, so it can
            // run again on a session that still holds those tables from an earlier call.
            StringBuilder sSql = new StringBuilder();
            // #temp holds the bill's setdepot_id and setmerchant_id plus each style on it, taken
            // from table and table + "style" joined on id = code, so table must name a header
            // table whose detail table has that suffix. Minimum discounts for those styles at the
            // same depot come from confirmed (sure > 0) u_sell lines and, through get_discount,
            // from u_msell lines, and the last SELECT takes the smaller per style. Example: u_sell
            // minimum 0.80 and u_msell minimum 0.75 give 0.75. A style with no confirmed sale at
            // the depot returns no row.
            sSql.AppendLine("\r\nIF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp\r\nSELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id\r\nINTO #temp\r\nFROM " + table + " AS a (NOLOCK)\r\nINNER JOIN " + table + "style AS b (NOLOCK) ON a.id = b.code\r\nWHERE a.id = @bill_id\r\n\r\nIF OBJECT_ID('tempdb..#temp_return') <> 0 DROP TABLE #temp_return\r\nCREATE TABLE #temp_return(style_id BIGINT,discount DECIMAL(18,6))\r\n\r\nINSERT INTO #temp_return(style_id,discount)\r\nSELECT b.style_id,MIN(b.discount) AS discount\r\nFROM dbo.u_sell AS a (NOLOCK)\r\nINNER JOIN dbo.u_sellstyle b (NOLOCK) ON a.id = b.code\r\nINNER JOIN #temp c ON a.depot_id = c.depot_id AND b.style_id = c.style_id\r\nWHERE a.sure > 0\r\nGROUP BY b.style_id\r\n\r\nINSERT INTO #temp_return(style_id,discount)\r\nSELECT b.style_id,MIN(b.get_discount) AS discount\r\nFROM dbo.u_msell AS a (NOLOCK)\r\nINNER JOIN dbo.u_msellstyle b (NOLOCK) ON a.id = b.code\r\nINNER JOIN #temp c ON a.depot_id = c.depot_id AND b.style_id = c.style_id\r\nWHERE a.sure > 0\r\nGROUP BY b.style_id\r\n\r\nSELECT style_id,MIN(discount) AS discount\r\nFROM #temp_return\r\nGROUP BY style_id");
            // The anonymous object supplies @bill_id, which matches only the header row of the
            // bill being checked.
            return db.Query(sSql.ToString(), new { bill_id = bill_id });
        }
        /// <summary>
        /// 按机构商级别查询指定销售单货号的最低折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DbArray GetStyleMinDiscountByMerchant(DbBase db, string bill_id, string table)
        {
            StringBuilder sSql = new StringBuilder();
            // Same steps as GetStyleMinDiscountByDepot, but history is matched on merchant_id
            // against the bill's setmerchant_id. Confirmed sales from every depot of that merchant
            // therefore count toward each style's minimum.
            sSql.AppendLine("\r\nIF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp\r\nSELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id\r\nINTO #temp\r\nFROM " + table + " AS a (NOLOCK)\r\nINNER JOIN " + table + "style AS b (NOLOCK) ON a.id = b.code\r\nWHERE a.id = @bill_id\r\n\r\nIF OBJECT_ID('tempdb..#temp_return') <> 0 DROP TABLE #temp_return\r\nCREATE TABLE #temp_return(style_id BIGINT,discount DECIMAL(18,6))\r\n\r\nINSERT INTO #temp_return(style_id,discount)\r\nSELECT b.style_id,MIN(b.discount) AS discount\r\nFROM dbo.u_sell AS a (NOLOCK)\r\nINNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code\r\nINNER JOIN #temp c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id\r\nWHERE a.sure > 0\r\nGROUP BY b.style_id\r\n\r\nINSERT INTO #temp_return(style_id,discount)\r\nSELECT b.style_id,MIN(b.get_discount) AS discount\r\nFROM dbo.u_msell AS a (NOLOCK)\r\nINNER JOIN dbo.u_msellstyle b (NOLOCK) ON a.id = b.code\r\nINNER JOIN #temp c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id\r\nWHERE a.sure > 0\r\nGROUP BY b.style_id\r\n\r\nSELECT style_id,MIN(discount) AS discount\r\nFROM #temp_return\r\nGROUP BY style_id");
            return db.Query(sSql.ToString(), new { bill_id = bill_id });
        }
        /// <summary>
        /// 按机构级别查询指定销售单货号的最后折扣(按最后销售单)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DbArray GetStyleLastDiscountByDepot(DbBase db, string bill_id, string table)
        {
            // Only the Sql builder of sb is used here; the finished text goes to db.Query, and the
            // bill id is bound as @id rather than @bill_id.
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // ROW_NUMBER over each style, ordered by sure_date descending, keeps only the most
            // recently confirmed u_sell line at the bill's depot. Example: confirmed lines at 0.90
            // and then 0.85 return 0.85. When two lines share the latest sure_date, either may be
            // kept. #temp_return here has a single source, so the second ROW_NUMBER pass leaves
            // the one row per style unchanged.
            sb.Sql.AppendLine("\r\nIF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp\r\nSELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id\r\nINTO #temp\r\nFROM " + table + " AS a (NOLOCK)\r\nINNER JOIN " + table + "style AS b (NOLOCK) ON a.id = b.code\r\nWHERE a.id = @id\r\n\r\nIF OBJECT_ID('tempdb..#temp_return') <> 0 DROP TABLE #temp_return\r\nCREATE TABLE #temp_return(style_id BIGINT,discount DECIMAL(18,6),sure_date DATETIME)\r\n\r\nINSERT INTO #temp_return(style_id,discount,sure_date)\r\nSELECT t.style_id,t.discount,t.sure_date\r\nFROM ( \r\n\tSELECT a.id,b.style_id,b.discount,a.sure_date,ROW_NUMBER () OVER(PARTITION BY b.style_id ORDER BY a.sure_date DESC) rw \r\n\tFROM dbo.u_sell AS a (NOLOCK) \r\n\tINNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code\r\n\tINNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id\r\n\tWHERE a.sure > 0\r\n) t\r\nWHERE t.rw = 1 \r\n\r\nSELECT t.style_id,t.discount\r\nFROM ( \r\n    SELECT style_id,discount,ROW_NUMBER() OVER(PARTITION BY style_id ORDER BY sure_date DESC) rw \r\n    FROM #temp_return\r\n) t\r\nWHERE t.rw = 1");
            return db.Query(sb.Sql.ToString(), new { id = bill_id });
        }
        /// <summary>
        /// 按机构商级别查询指定销售单货号的最后折扣(按最后销售单)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DbArray GetStyleLastDiscountByMerchant(DbBase db, string bill_id, string table)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Merchant-wide version of GetStyleLastDiscountByDepot: the latest confirmed u_sell
            // line for each style is taken from any depot whose sale row carries the bill's
            // setmerchant_id.
            sb.Sql.AppendLine("\r\nIF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp\r\nSELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id\r\nINTO #temp\r\nFROM " + table + " AS a (NOLOCK)\r\nINNER JOIN " + table + "style AS b (NOLOCK) ON a.id = b.code\r\nWHERE a.id = @id\r\n\r\nIF OBJECT_ID('tempdb..#temp_return') <> 0 DROP TABLE #temp_return\r\nCREATE TABLE #temp_return(style_id BIGINT,discount DECIMAL(18,6),sure_date DATETIME)\r\n\r\nINSERT INTO #temp_return(style_id,discount,sure_date)\r\nSELECT t.style_id,t.discount,t.sure_date\r\nFROM ( \r\n\tSELECT a.id,b.style_id,b.discount,a.sure_date,ROW_NUMBER() OVER(PARTITION BY b.style_id ORDER BY a.sure_date DESC) rw \r\n    FROM dbo.u_sell AS a (NOLOCK) \r\n    INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code\r\n    INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id\r\n    WHERE a.sure > 0\r\n) t\r\nWHERE t.rw = 1\r\n\r\nSELECT t.style_id,t.discount\r\nFROM ( \r\n    SELECT style_id,discount,ROW_NUMBER() OVER(PARTITION BY style_id ORDER BY sure_date DESC) rw \r\n    FROM #temp_return\r\n) t\r\nWHERE t.rw = 1");
            return db.Query(sb.Sql.ToString(), new { id = bill_id });
        }
        /// <summary>
        /// 按机构级别查询指定销售单货号的最后价格(按销售和退货的最后销售单)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DbArray GetStyleLastAllPriceByDepot(DbBase db, string bill_id, string table)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // The newest row per style is taken from u_sell (discount) and, separately, from
            // u_msell (get_discount); both go into #temp_return with their sure_date. The final
            // ROW_NUMBER then keeps whichever is more recent. Example: u_sell confirmed 0.90
            // earlier and u_msell confirmed 0.70 later give 0.70. On equal sure_date either may be
            // returned. A style found in only one source returns that source's value.
            sb.Sql.AppendLine("\r\nIF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp\r\nSELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id\r\nINTO #temp\r\nFROM " + table + " AS a (NOLOCK)\r\nINNER JOIN " + table + "style AS b (NOLOCK) ON a.id = b.code\r\nWHERE a.id = @id\r\n\r\nIF OBJECT_ID('tempdb..#temp_return') <> 0 DROP TABLE #temp_return\r\nCREATE TABLE #temp_return(style_id BIGINT,discount DECIMAL(18,6),sure_date DATETIME)\r\n\r\nINSERT INTO #temp_return(style_id,discount,sure_date)\r\nSELECT t.style_id,t.discount,t.sure_date\r\nFROM ( \r\n\tSELECT a.id,b.style_id,b.discount,a.sure_date,ROW_NUMBER () OVER(PARTITION BY b.style_id ORDER BY a.sure_date DESC) rw \r\n\tFROM dbo.u_sell AS a (NOLOCK) \r\n\tINNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code\r\n\tINNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id\r\n\tWHERE a.sure > 0\r\n) t\r\nWHERE t.rw = 1 \r\n\r\nINSERT INTO #temp_return(style_id,discount,sure_date)\r\nSELECT t.style_id,t.get_discount,t.sure_date\r\nFROM ( \r\n\tSELECT a.id,b.style_id,b.get_discount,a.sure_date,ROW_NUMBER () OVER(PARTITION BY b.style_id ORDER BY a.sure_date DESC) rw \r\n\tFROM dbo.u_msell AS a (NOLOCK) \r\n\tINNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code\r\n\tINNER JOIN #temp AS c ON a.depot_id = c.depot_id AND b.style_id = c.style_id\r\n\tWHERE a.sure > 0\r\n) t\r\nWHERE t.rw = 1 \r\n\r\nSELECT t.style_id,t.discount\r\nFROM ( \r\n    SELECT style_id,discount,ROW_NUMBER() OVER(PARTITION BY style_id ORDER BY sure_date DESC) rw \r\n    FROM #temp_return\r\n) t\r\nWHERE t.rw = 1");
            return db.Query(sb.Sql.ToString(), new { id = bill_id });
        }
        /// <summary>
        /// 按机构商级别查询指定销售单货号的最后价格(按销售和退货的最后销售单)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DbArray GetStyleLastAllPriceByMerchant(DbBase db, string bill_id, string table)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Same two-source, latest-wins selection as GetStyleLastAllPriceByDepot, with both
            // histories matched on merchant_id instead of depot_id.
            sb.Sql.AppendLine("\r\nIF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp\r\nSELECT a.setmerchant_id AS merchant_id,a.setdepot_id AS depot_id,b.style_id\r\nINTO #temp\r\nFROM " + table + " AS a (NOLOCK)\r\nINNER JOIN " + table + "style AS b (NOLOCK) ON a.id = b.code\r\nWHERE a.id = @id\r\n\r\nIF OBJECT_ID('tempdb..#temp_return') <> 0 DROP TABLE #temp_return\r\nCREATE TABLE #temp_return(style_id BIGINT,discount DECIMAL(18,6),sure_date DATETIME)\r\n\r\nINSERT INTO #temp_return(style_id,discount,sure_date)\r\nSELECT t.style_id,t.discount,t.sure_date\r\nFROM ( \r\n\tSELECT a.id,b.style_id,b.discount,a.sure_date,ROW_NUMBER() OVER(PARTITION BY b.style_id ORDER BY a.sure_date DESC) rw \r\n    FROM dbo.u_sell AS a (NOLOCK) \r\n    INNER JOIN dbo.u_sellstyle AS b (NOLOCK) ON a.id = b.code\r\n    INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id\r\n    WHERE a.sure > 0\r\n) t\r\nWHERE t.rw = 1 \r\n\r\nINSERT INTO #temp_return(style_id,discount,sure_date)\r\nSELECT t.style_id,t.get_discount,t.sure_date\r\nFROM ( \r\n\tSELECT a.id,b.style_id,b.get_discount,a.sure_date,ROW_NUMBER() OVER(PARTITION BY b.style_id ORDER BY a.sure_date DESC) rw \r\n    FROM dbo.u_msell AS a (NOLOCK) \r\n    INNER JOIN dbo.u_msellstyle AS b (NOLOCK) ON a.id = b.code\r\n    INNER JOIN #temp AS c ON a.merchant_id = c.merchant_id AND b.style_id = c.style_id\r\n    WHERE a.sure > 0\r\n) t\r\nWHERE t.rw = 1 \r\n\r\nSELECT t.style_id,t.discount\r\nFROM ( \r\n    SELECT style_id,discount,ROW_NUMBER() OVER(PARTITION BY style_id ORDER BY sure_date DESC) rw \r\n    FROM #temp_return\r\n) t\r\nWHERE t.rw = 1");
            return db.Query(sb.Sql.ToString(), new { id = bill_id });
        }
        /// <summary>
        /// 审核指定销售单后去重新修改货号和销售单明细的折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="discount">指定的折扣</param>
        /// <param name="code">指定的销售单编号</param>
        /// <param name="style_id">指定的货号id</param>
        /// <param name="table">销售单表名</param>
        /// <returns></returns>
        public int EditStyleDiscount(DbBase db, decimal discount, string code, string style_id, string table)
        {
            // Rewrites discount and recomputes s_price as x_price times the new discount on the
            // table + "style" rows for one bill and style, and returns the number of rows changed.
            // Example: x_price 200 with discount 0.85 stores s_price 170. The discount is applied
            // as a plain multiplier, so it is expected as a fraction.
            return db.Execute("\r\nUPDATE a SET a.discount = @discount,a.s_price = x_price * @discount \r\nFROM " + table + "style AS a\r\nWHERE a.code = @code AND a.style_id = @style_id", new { discount, code, style_id });
        }
        /// <summary>
        /// 审核指定销售单后去重新修改尺码和销售单明细的折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="discount">指定的折扣</param>
        /// <param name="code">指定的销售单编号</param>
        /// <param name="style_id">指定的货号id</param>
        /// <param name="table">销售单表名</param>
        /// <returns></returns>
        public int EditSubDiscount(DbBase db, decimal discount, string code, string style_id, string table)
        {
            // Applies the same discount and s_price = x_price * discount to the table + "sub" rows
            // whose style_code points at the matching table + "style" row. This keeps those rows
            // in line with what EditStyleDiscount writes for the same code and style_id.
            return db.Execute("\r\nUPDATE b SET b.discount = @discount,b.s_price = b.x_price * @discount \r\nFROM " + table + "style AS a\r\nINNER JOIN " + table + "sub AS b ON a.id = b.style_code\r\nWHERE a.code = @code AND a.style_id = @style_id", new { discount, code, style_id });
        }

        /// <summary>
        /// 修改会员折扣标签(客户生日折扣-生日当月，是否排除生日折扣)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="p"></param>
        public void UpdateBirthDisParam(DbBase db, string bill_id, CloudParamEntity p)
        {
            // Copies the by_novip_birthdis value held in p onto the u_order header row whose id is
            // bill_id.
            db.Update("u_order", new { by_novip_birthdis = p.Get("by_novip_birthdis").Value }, new { id = bill_id });
        }

        /// <summary>
        /// 修改订单主表是否是生日单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateIsBirthDay(DbBase db, object id)
        {
            // id is typed object, so any value the db layer can bind as the order id is accepted.
            // The call sets isbirthday to 1 and validbirthdayquery to 0 on that u_order row.
            db.Update("u_order", new { isbirthday = 1, validbirthdayquery = 0 }, new { id = id });
        }

        /// <summary>
        /// 修改订单子表是否是生日单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UpdateStyleSubIsBirthDay(DbBase db, string id)
        {
            // The id filter applies to u_ordersub, so it selects a single detail row and not every
            // line of an order.
            db.Update("u_ordersub", new { isbirthday = 1 }, new { id = id });
        }
        /// <summary>
        /// 修改会员折扣标签(关闭)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <param name="p"></param>
        public void UpdateBirthDisParamByYes(DbBase db, string bill_id, CloudParamEntity p)
        {
            // Writes fixed values, by_novip_birthdis 0 and is_novip_birthdis 1, onto the u_order
            // row for bill_id.
            db.Update("u_order", new { by_novip_birthdis = 0, is_novip_birthdis = 1 }, new { id = bill_id });
        }

        /// <summary>
        /// 根据指定销售单的机构查询机构余额控制基础信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbArray GetSellMerchantBalanceControl(DbBase db, string bill_id)
        {
            // The subquery finds the merchant of the u_sell bill. If no bill has that id, it
            // yields NULL, id = NULL matches nothing and the result is empty.
            string sSql = @"SELECT  *
                            FROM    dbo.b_merchant
                            WHERE   id = ( SELECT   merchant_id
                                           FROM     dbo.u_sell
                                           WHERE    id = @bill_id
                                         )";
            return db.Query(sSql, new { bill_id = bill_id });
        }

        /// <summary>
        /// 根据指定销售单获取信用额度和余额查询
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbArray GetSellDif(DbBase db, string bill_id)
        {
            // Example: yssums 1000, yfsums 300, p_xysums 500, tzsums 200, fcsums 50 gives mqye 700
            // and mqkyye 700 + 500 - 150 = 1050. A znums of 400 then gives cyje 650. Here ysqwpje
            // is tzsums - fcsums, so with these numbers it is 150. ISNULL turns a missing account
            // or merchant row into zeros.
            string sSql = @"SELECT  ISNULL(ma.yssums, 0) - ISNULL(ma.yfsums, 0) mqye ,		--目前余额
                                    ISNULL(ma.yssums, 0) - ISNULL(ma.yfsums, 0) + ISNULL(m.p_xysums, 0)
                                    - ( ISNULL(ma.tzsums, 0) - ISNULL(ma.fcsums, 0) ) mqkyye ,		--目前可用余额
                                    ISNULL(m.p_djsums, 0) djje ,		--冻结金额
                                    ISNULL(m.p_xysums, 0) xyed ,		--信誉额度
                                    ( ISNULL(ma.tzsums, 0) - ISNULL(ma.fcsums, 0) ) ysqwpje ,		--已申请未批金额
                                    ISNULL(s.znums, 0) mqxqje ,		--目前需求金额
                                    ISNULL(ma.yssums, 0) - ISNULL(ma.yfsums, 0) + ISNULL(m.p_xysums, 0)
                                    - ( ISNULL(ma.tzsums, 0) - ISNULL(ma.fcsums, 0) ) - ISNULL(s.znums, 0) cyje		--差异金额
                            FROM    dbo.u_sell s
                                    LEFT OUTER JOIN dbo.s_merchant_account ma ON s.merchant_id = ma.merchant_id
                                    LEFT OUTER JOIN dbo.b_merchant m ON s.merchant_id = m.id
                            WHERE   s.id = @bill_id ";
            return db.Query(sSql, new { bill_id = bill_id });
        }

        /// <summary>
        /// 根据指定调拨单的机构查询机构余额控制基础信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbArray GetQuotaMerchantBalanceControl(DbBase db, string bill_id)
        {
            // Same lookup as GetSellMerchantBalanceControl, but the merchant is read from the
            // u_quota bill.
            string sSql = @"SELECT  *
                            FROM    dbo.b_merchant
                            WHERE   id = ( SELECT   merchant_id
                                           FROM     dbo.u_quota
                                           WHERE    id = @bill_id
                                         )";
            return db.Query(sSql, new { bill_id = bill_id });
        }

        /// <summary>
        /// 根据指定调拨单获取信用额度和余额查询
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbArray GetQuotaDif(DbBase db, string bill_id)
        {
            // Same sums as GetSellDif but taken from u_quota. Here ysqwpje is tzsums - fcsums, so
            // the same numbers give +150 as well.
            string sSql = @"SELECT  ISNULL(ma.yssums, 0) - ISNULL(ma.yfsums, 0) mqye ,		--目前余额
                                    ISNULL(ma.yssums, 0) - ISNULL(ma.yfsums, 0) + ISNULL(m.p_xysums, 0)
                                    - ( ISNULL(ma.tzsums, 0) - ISNULL(ma.fcsums, 0) ) mqkyye ,		--目前可用余额
                                    ISNULL(m.p_djsums, 0) djje ,		--冻结金额
                                    ISNULL(m.p_xysums, 0) xyed ,		--信誉额度
                                    ( ISNULL(ma.tzsums, 0) - ISNULL(ma.fcsums, 0) ) ysqwpje ,		--已申请未批金额
                                    ISNULL(q.znums, 0) mqxqje ,		--目前需求金额
                                    ISNULL(ma.yssums, 0) - ISNULL(ma.yfsums, 0) + ISNULL(m.p_xysums, 0)
                                    - ( ISNULL(ma.tzsums, 0) - ISNULL(ma.fcsums, 0) ) - ISNULL(q.znums, 0) cyje		--差异金额
                            FROM    dbo.u_quota q
                                    LEFT OUTER JOIN dbo.s_merchant_account ma ON q.merchant_id = ma.merchant_id
                                    LEFT OUTER JOIN dbo.b_merchant m ON q.merchant_id = m.id
                            WHERE   q.id = @bill_id ";
            return db.Query(sSql, new { bill_id = bill_id });
        }
        /// <summary>
        /// 是否固定折扣会员(如果是固定折扣，则不参与订单满赠活动)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbObject GetIsFold(DbBase db, string bill_id)
        {
            // The inner joins run order to member to member type, so an order without a member, or
            // a member whose type row is missing, yields no row. The p1013 column is returned as
            // isfold.
            string sSql = @"
SELECT p1013 AS isfold
FROM dbo.u_order a
INNER JOIN dbo.vip_user b ON a.vipuser_id = b.id
INNER JOIN dbo.vip_type c ON b.viptype_id = c.id
WHERE a.id = @bill_id";
            return db.Single(sSql, new { bill_id = bill_id });
        }
        /// <summary>
        /// 获取会员折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbArray GetOrderSubVipDiscount(DbBase db, string bill_id)
        {
            // Grouped per u_ordersub line, for lines in states 0 or -2. The WHERE tests on e and f
            // columns keep only lines for which a vip_typedis rule matches the member type, the
            // style's brand and the member's centum (NULL counts as 0), and a vip_typedisub row
            // brackets the line discount. Lines with no such rule drop out. Where several rules
            // match, MIN takes the smallest. Example: discount 0.90 and rule discount 0.95 give
            // vipdiscount 0.855; s_price 180 gives vips_price 171.
            string sSql = @"SELECT  b.id ,MAX(b.x_price) AS x_price,
    --多规则时按最小折扣计算
	MIN(b.discount) * MIN(ISNULL(f.discount,1)) AS vipdiscount ,
	MIN(b.s_price) * MIN(ISNULL(f.discount,1)) AS vips_price,
    MAX(a.spsums) AS spsums
FROM    dbo.u_order a
INNER JOIN dbo.u_ordersub b ON a.id = b.code
INNER JOIN dbo.b_style s1 ON b.style_id = s1.id
INNER JOIN dbo.vip_user c ON a.vipuser_id = c.id
LEFT JOIN dbo.vip_account d ON c.id = d.vipuser_id
--必须要满足设置的积分范围与折扣范围
LEFT JOIN dbo.vip_typedis e ON a.viptype_id = e.viptype_id AND s1.brand_id = e.brand_id
LEFT JOIN dbo.vip_typedisub f ON e.id = f.code
WHERE a.id = @bill_id	--订单号
	AND (b.states = 0 or b.states = -2)    
	--积分范围判断 
	AND isnull(d.centum,0) BETWEEN e.beg_centum AND e.end_centum
	--折扣范围判断 
	AND b.discount BETWEEN f.beg_discount AND f.end_discount
GROUP BY b.id";
            return db.Query(sSql, new { bill_id = bill_id });
        }
        /// <summary>
        /// 查询周几或几号及折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbObject GetVipDayDiscount(DbBase db, string bill_id)
        {
            // The statements are built in one StringBuilder and sent as one batch, so the temp
            // tables and variables set early in it are still there for the final SELECT.
            StringBuilder sSql = new StringBuilder();
            // SET DATEFIRST 1 makes DATEPART(WEEKDAY) count Monday as 1 and Sunday as 7. #temp
            // keeps enabled vip_type_param rows with a nonzero discount for the order member's
            // type. The variable assignment takes json_param, viptype_id and dtype from one of
            // those rows; if there are several, which one wins is not fixed. Entries named Value
            // from the JSON array become the allowed days. A NULL json_param parses as an empty
            // array and returns nothing. Example: dtype 0, values 3 and 5, on a Wednesday (weekday
            // 3) returns that type's discount. Any other dtype compares the day of the month
            // instead.
            sSql.AppendLine("\r\nSET DATEFIRST 1\r\n\r\nIF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp\r\nSELECT *\r\nINTO #temp\r\nFROM vip_type_param AS a\r\nWHERE ISNULL(a.by_enable, '') = 1 AND ISNULL(discount,0)!=0\r\nAND EXISTS (\r\n\tSELECT TOP 1 1\r\n\tFROM dbo.u_order AS t1\r\n\tINNER JOIN dbo.vip_user AS t2 ON t1.vipuser_id = t2.id\r\n\tWHERE t1.id = @id AND a.viptype_id = t2.viptype_id\r\n)\r\n\r\nDECLARE @json_param VARCHAR(4000),@viptype_id BIGINT,@dtype INT\r\nSELECT @json_param = a.json_param,@viptype_id = a.viptype_id,@dtype = dtype \r\nFROM #temp AS a\r\n\r\nIF OBJECT_ID('tempdb..#temp_data')<>0 DROP TABLE #temp_data\r\nSELECT @viptype_id AS viptype_id,json.StringValue AS value\r\nINTO #temp_data\r\nFROM fn_parsejsonarray(ISNULL(@json_param,'[]')) AS json\r\nWHERE json.NAME = 'Value'\r\n\r\nSELECT a.viptype_id,a.discount,b.value\r\nFROM #temp AS a\r\nINNER JOIN #temp_data AS b ON a.viptype_id = b.viptype_id\r\nWHERE b.value = (CASE WHEN @dtype = 0 THEN DATEPART(WEEKDAY,GETDATE()) ELSE DAY(GETDATE()) END)");
            // The order id is bound as @id, and QueryItem returns a single object, not an array.
            return db.QueryItem(sSql.ToString(), new { id = bill_id });
        }
        /// <summary>
        /// 插入品牌生日折扣中的品牌数据(VIPUSER_ID)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        public string InsertBirthdayBrand(DbFactory db, string vipuser_id)
        {
            // This method takes a DbFactory rather than a DbBase, and the builder runs the SQL
            // itself through sb.Execute.
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Selects into the @@temptable placeholder the brands flagged byrate = 1 for the
            // member's vip_type. The TOP 1 subquery has no ORDER BY. A vipuser_id with no vip_user
            // row makes it NULL and leaves the table empty.
            sb.AppendLine(@"
SELECT a.id AS viptype_id,b.brand_id
INTO @@temptable
FROM dbo.vip_type AS a (NOLOCK)
INNER JOIN dbo.vip_typebrand AS b (NOLOCK) ON a.id = b.viptype_id
WHERE ISNULL(b.byrate,0) = 1 
      AND a.id = (SELECT TOP 1 k1.viptype_id FROM vip_user AS k1 WHERE k1.id = @vipuser_id)");
            sb.Execute(new { vipuser_id = vipuser_id });
            // The returned sb.TableName identifies the table the SELECT INTO above filled, for
            // later steps to query.
            return sb.TableName;
        }
        /// <summary>
        /// SELECT INTO creates temp, so the name must not already exist on this connection. Only
        /// lines in states 0 or -2 with a nonzero s_price are copied. vipdiscount and vips_price
        /// start as the line's current discount and s_price, and vip_base_discount starts at 1.
        /// Because vip_user is inner joined, an order without a member produces an empty table.
        /// centum comes through a left join and can be NULL.
        /// </summary>
        public void TempOrderSub(DbBase db, string bill_id, string temp)
        {
            string sSql = @"
SELECT  b.id,
        a.viptype_id,
        s1.id AS style_id,
        s1.styleid,
        s1.brand_id,
        d.centum,
		b.x_price,
		b.discount AS vipdiscount ,
		b.s_price AS vips_price,
        b.nums,
        CAST(1 AS DECIMAL(18, 6)) AS vip_base_discount
INTO " + temp + @"
FROM dbo.u_order a
INNER JOIN dbo.u_ordersub b ON a.id = b.code
INNER JOIN dbo.b_style s1 ON b.style_id = s1.id
INNER JOIN dbo.vip_user c ON a.vipuser_id = c.id
LEFT JOIN dbo.vip_account d ON c.id = d.vipuser_id
WHERE a.id = @bill_id
--增另判断H201910050111结算价为0时不执行会员折扣
and isnull(b.s_price,0) <> 0
AND (b.states = 0 or b.states = -2)";
            db.Execute(sSql, new { bill_id = bill_id });
        }
        public DbArray GetOrderSub(DbBase db, string temp)
        {
            // Reads the whole work table filled by TempOrderSub, including any multipliers the
            // edit methods have already applied.
            string sSql = "SELECT * FROM " + temp;
            return db.Query(sSql, new { });
        }
        /// <summary>
        /// Multiplies every row of the work table by one member-day discount. Example: vipdiscount
        /// 0.90 with discount 0.95 becomes 0.855, and vips_price 200 becomes 190. Each call
        /// compounds on the last, so running it twice applies the discount twice.
        /// </summary>
        public void EditOrderSubByVipDay(DbBase db, string temp, decimal discount)
        {
            string sSql = @"UPDATE a SET a.vipdiscount = a.vipdiscount * @discount,a.vips_price = a.vips_price * @discount FROM " + temp + " a";
            db.Execute(sSql, new { discount = discount });
        }
        /// <summary>
        /// Changes only the work-table row with the given id. Among vip_typedis rules for the given
        /// viptype_id and brand_id whose centum range holds centum and whose sub-row discount range
        /// holds vipdiscount, the one with the lowest boxid wins. Its discount multiplies
        /// vipdiscount and vips_price and is stored in vip_base_discount. Example: vipdiscount 0.90
        /// and rule 0.95 give 0.855 and vip_base_discount 0.95. When no rule matches, the row is
        /// left as it is.
        /// </summary>
        public void EditOrderSubByVip(DbBase db, string temp, string id, string viptype_id, string brand_id, decimal centum, decimal vipdiscount)
        {
            string sSql = @"
UPDATE a SET a.vipdiscount = a.vipdiscount * b.discount,a.vips_price=a.vips_price * b.discount,a.vip_base_discount = b.discount
FROM " + temp + @" a 
INNER JOIN (
	SELECT TOP 1 a.viptype_id,a.brand_id,b.discount
	FROM vip_typedis a
	INNER JOIN vip_typedisub b ON a.id=b.code
	WHERE a.viptype_id=@viptype_id AND a.brand_id=@brand_id
	AND @centum BETWEEN a.beg_centum AND a.end_centum
	AND @vipdiscount BETWEEN b.beg_discount AND b.end_discount
	ORDER BY a.boxid
) AS b ON b.viptype_id = a.viptype_id AND b.brand_id = a.brand_id
where a.id=@id";
            db.Execute(sSql, new { id = id, viptype_id = viptype_id, brand_id = brand_id, centum = centum, vipdiscount = vipdiscount });
        }
        /// <summary>
        /// 获取订单明细的会员生日折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbArray GetOrderSubVipBrithDayDiscount(DbBase db, string bill_id)
        {
            // Unlike the other order-line queries, this one keeps only states 0, so lines in state
            // -2 are left out. vipdiscount, vips_price and vipx_price start from the line's
            // current discount, s_price and x_price.
            string sSql = @"SELECT  osub.id ,MAX(osub.x_price) AS x_price,
                                    MIN(osub.discount) AS vipdiscount ,
                                    MIN(osub.s_price) AS vips_price,
                                    MIN(osub.x_price) AS vipx_price
                            FROM    dbo.u_order o
                                    INNER JOIN dbo.u_ordersub osub ON o.id = osub.code
                            WHERE   o.id = @bill_id	--订单号
                                    AND osub.states = 0 --排除赠送
                            GROUP BY osub.id";
            return db.Query(sSql, new { bill_id = bill_id });
        }
        /// <summary>
        /// 获取会员卡号(VIPUSER_ID)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public DbObject GetVipCode(DbBase db, string bill_id)
        {
            // Returns the u_order row's vipuser_id, which the birthday check and discount methods
            // below take as their vipuser_id argument.
            return db.Single("SELECT a.vipuser_id\r\nFROM dbo.u_order a\r\nWHERE a.id =@bill_id", new { bill_id = bill_id });
        }
        /// <summary>
        /// 校验当日是否符合会员生日折扣(VIPUSER_ID)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <returns></returns>
        public bool ChkeckBirthdayDiscountByDay(DbBase db, string vipuser_id)
        {
            // Compares only month and day of st_birthday with today's, ignoring the year, and
            // ExistsSql returns true when a row comes back. A member with a NULL birthday never
            // matches.
            string sSql = @"--先判断是否会员是当日
SELECT TOP 1 1
FROM vip_user a
WHERE a.id=@vipuser_id AND DATEPART(mm,st_birthday)= DATEPART(mm,GETDATE()) AND DATEPART(dd,st_birthday)=DATEPART(dd,GETDATE())";
            return db.ExistsSql(sSql, new { vipuser_id = vipuser_id });
        }
        /// <summary>
        /// 校验当日是否符合会员周生日折扣(VIPUSER_ID)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <returns></returns>
        public bool ChkeckBirthdayDiscountByWeek(DbBase db, string vipuser_id)
        {
            // Builds this year's birthday as a 'year-month-day' string, then finds the
            // Monday-to-Sunday week around it by turning the DATENAME weekday into day offsets.
            // Example: a birthday on a Wednesday gives a window from two days before to four days
            // after it. Today passes when its yyyy-mm-dd text lies in that window, both ends
            // included. The CASE only knows the listed weekday names; any other name takes the
            // ELSE offsets, 6 back and 0 forward. An unknown member leaves the dates NULL, and the
            // check returns false.
            string sSql = @"--校验周
DECLARE @date DATETIME,@begdate DATETIME,@enddate DATETIME
SELECT @date=CONVERT(VARCHAR(4),DATENAME(YEAR,GETDATE()))+'-'+CONVERT(VARCHAR(2),DATEPART(MONTH,a.st_birthday))+'-'+CONVERT(VARCHAR(2),DATENAME(DAY,a.st_birthday))
FROM vip_user a
WHERE a.id=@vipuser_id
SELECT @begdate=DATEADD(DAY,-CASE DATENAME(WEEKDAY,@date) WHEN '星期一' THEN 0 WHEN '星期二' THEN 1 WHEN '星期三' THEN 2 WHEN '星期四' THEN 3 WHEN '星期五' THEN 4 WHEN '星期六' THEN 5 ELSE 6 END,@date),@enddate=DATEADD(DAY,CASE DATENAME(WEEKDAY,@date) WHEN '星期一' THEN 6 WHEN '星期二' THEN 5 WHEN '星期三' THEN 4 WHEN '星期四' THEN 3 WHEN '星期五' THEN 2 WHEN '星期六' THEN 1 ELSE 0 END,@date)
SELECT TOP 1 1
WHERE CONVERT(VARCHAR(10),GETDATE(),126)>=CONVERT(VARCHAR(10),@begdate,126) AND CONVERT(VARCHAR(10),GETDATE(),126)<=CONVERT(VARCHAR(10),@enddate,126)";
            return db.ExistsSql(sSql, new { vipuser_id = vipuser_id });
        }
        /// <summary>
        /// 校验当日是否符合会员月生日折扣(VIPUSER_ID)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <returns></returns>
        public bool ChkeckBirthdayDiscountByMonth(DbBase db, string vipuser_id)
        {
            // Passes when the birthday month equals the current month, whatever the day or year.
            string sSql = @"--先判断是否会员是当月
SELECT TOP 1 1
FROM vip_user a
WHERE a.id=@vipuser_id AND DATEPART(mm,st_birthday)= DATEPART(mm,GETDATE())";
            return db.ExistsSql(sSql, new { vipuser_id = vipuser_id });
        }
        /// <summary>
        /// 获取会员当日折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <returns></returns>
        public DbObject GetBirthdayDiscountByDay(DbBase db, string vipuser_id)
        {
            // Resolves the member's type through vip_cardvip rather than vip_user.viptype_id, and
            // returns the p1016 column as discount.
            return db.Single(@"SELECT p1016 AS discount
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.id=b.vipuser_id
INNER JOIN dbo.vip_type c ON b.viptype_id=c.id
WHERE a.id=@vipuser_id", new { vipuser_id = vipuser_id });
        }
        /// <summary>
        /// 获取会员当周折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <returns></returns>
        public DbObject GetBirthdayDiscountByWeek(DbBase db, string vipuser_id)
        {
            // Same join path as GetBirthdayDiscountByDay, returning the p1018 column as discount.
            return db.Single(@"SELECT p1018 AS discount
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.id=b.vipuser_id
INNER JOIN dbo.vip_type c ON b.viptype_id=c.id
WHERE a.id=@vipuser_id", new { vipuser_id = vipuser_id });
        }
        /// <summary>
        /// 获取会员当月折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <returns></returns>
        public DbObject GetBirthdayDiscountByMonth(DbBase db, string vipuser_id)
        {
            // Same join path again, returning the p1020 column as discount.
            return db.Single(@"SELECT p1020 AS discount
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.id=b.vipuser_id
INNER JOIN dbo.vip_type c ON b.viptype_id=c.id
WHERE a.id=@vipuser_id", new { vipuser_id = vipuser_id });
        }
        /// <summary>
        /// 查询指定销售机构
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id">销售机构</param>
        /// <returns></returns>
        public DbObject SelDepot(DbBase db, string depot_id)
        {
            string sSql = @"select * from b_depot where id=@depot_id";
            // Returns the whole b_depot row for depot_id as one object.
            return db.QueryItem(sSql, new { depot_id = depot_id });
        }
        /// <summary>
        /// 修改订单子表的会员折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public int EditOrderSubVipDiscount(DbBase db, object data, object where)
        {
            // data supplies the column values and where the filter, both passed straight to
            // db.Update against dbo.u_ordersub; the result is returned to the caller unchanged.
            return db.Update("dbo.u_ordersub", data, where);
        }
    }
}
