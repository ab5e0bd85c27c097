/*
 * Runs a return-rate check on one return document in two SQL passes against a caller-named table
 * (temp_data). BTCheckOCSumsByRateToTempData runs first. It builds one row per year/season for the
 * merchant, sets each row's control mode (rate parameter or monthly mode) and loads the document's
 * quantity and amount into it. BTCheckOCSumsByRateNew must run afterward on a connection that can
 * still see that table. It adds shipped, returned and returnable figures, sets a status per row
 * and adds per-SKU detail rows for failures. It then collapses the monthly-mode rows into one
 * summary row and returns every row with the merchant name.
 */
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using System.Linq;

namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// 存货收/发货检查
    /// </summary>
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// bt_check_ocsumsbyrate
        /// 单据检查按销售发货退货率控制退货
        /// </summary>
        public void BTCheckOCSumsByRateToTempData(DbFactory db, string id, string merchant_id, string date, string tableName, string temp_data)
        {
            // Working table for the first pass; every later statement in this batch reads or
            // updates it, and its columns become the columns of temp_data.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" --结算方+年份+季节 ");
            // Dropping any leftover #data first lets the batch run again on the same connection
            // without CREATE TABLE failing.
            sb.AppendLine(" IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data; ");
            sb.AppendLine(" CREATE TABLE #data ");
            sb.AppendLine(" ( ");
            sb.AppendLine("     states int,                 --0初始状态 1可退 -1不可退 ");
            sb.AppendLine("     states_text varchar(200),   --状态描述  ");
            sb.AppendLine("     model_type int,             --控制模式 1退货率参数 2按月的基本模式 ");
            sb.AppendLine("     merchant_id BIGINT NOT NULL,--一级结算方 ");
            sb.AppendLine("     st_year VARCHAR(50),        --年份 ");
            sb.AppendLine(" 	st_month VARCHAR(50),       --季节 ");
            sb.AppendLine("     fh_nums int,                --发货数量 ");
            sb.AppendLine("     fh_spsums DECIMAL(18,6),    --发货金额 ");
            sb.AppendLine("     th_nums int,                --已退数量 ");
            sb.AppendLine("     th_spsums DECIMAL(18,6),    --已退金额 ");
            sb.AppendLine("     rate DECIMAL(18,6),         --退货率 ");
            sb.AppendLine("     kt_spsums DECIMAL(18,6),    --可退金额 ");
            sb.AppendLine("     bq_zykt_spsums DECIMAL(18,6),    --本期占用可退金额 ");
            sb.AppendLine("     qc_sx_kt_spsums DECIMAL(18,6),    --期初失效可退金额 ");
            sb.AppendLine("     enddate varchar(100),       --退货截止日期 ");
            sb.AppendLine("     bc_nums int,                --本单数量 ");
            sb.AppendLine("     bc_spsums DECIMAL(18,6),    --本单金额 ");
            sb.AppendLine("     sku_overnums int,           --SKU超出数量 ");
            sb.AppendLine("     clothingid varchar(50), ");
            sb.AppendLine("     styleid varchar(50), ");
            sb.AppendLine("     colorid varchar(50), ");
            sb.AppendLine("     sizeid varchar(50), ");
            sb.AppendLine(" ) ");

            sb.AppendLine(" --基础数据(本单) ");
            // Cross joins the merchant with every b_looksub row of both codes, giving every year ×
            // season pair, starting in monthly mode (2) with status 0. For example, 3 year names
            // and 4 season names give 12 rows. DISTINCT collapses repeated name pairs. An unknown
            // merchant_id leaves #data empty.
            sb.AppendLine(" INSERT INTO #data(states,model_type,merchant_id,st_year,st_month) ");
            sb.AppendLine(" SELECT DISTINCT 0,2,aa.id,bb.name,cc.name ");
            sb.AppendLine(" FROM dbo.b_merchant AS aa  ");
            sb.AppendLine(" INNER JOIN dbo.b_looksub AS bb ON bb.code = '1001' ");
            sb.AppendLine(" INNER JOIN dbo.b_looksub AS cc ON cc.code = '1002' ");
	        sb.AppendLine(" WHERE aa.id = @merchant_id ");

            // Sums the document's lines (code = @code) by each style's year/season. Only MATCHED
            // rows are updated, so a year/season in the document that is missing from the grid
            // adds nothing. Rows the document does not touch keep NULL quantity and amount.
            sb.AppendLine(" MERGE INTO #data AS aa ");
            sb.AppendLine(" USING ");
            sb.AppendLine(" ( ");
            // rate takes the largest return_rate among the merchant's c_bt_outindent_type rows, or
            // NULL when it has none.
            sb.AppendLine("     SELECT @merchant_id AS merchant_id,cc.st_year,cc.st_month,max(dd.return_rate) AS return_rate,SUM(aa.nums) AS bc_nums,SUM(aa.nums*aa.s_price) AS bc_spsums ");
            sb.AppendLine("     FROM " + tableName + " aa  ");
            sb.AppendLine("     INNER JOIN b_clothing bb(nolock) ON aa.clothing_id = bb.id ");
            sb.AppendLine("     INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id ");
            sb.AppendLine("     LEFT JOIN c_bt_outindent_type dd ON(dd.merchant_id = @merchant_id) ");
            sb.AppendLine("     WHERE aa.code = @code ");
            sb.AppendLine("     GROUP BY cc.st_year,cc.st_month ");
            sb.AppendLine(" ) AS bb ON aa.merchant_id = bb.merchant_id AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month ");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET aa.rate = bb.return_rate,aa.bc_nums = bb.bc_nums,aa.bc_spsums = bb.bc_spsums; ");

            // Rate parameters stored with merchant_id -1 switch the matching year/season rows to
            // mode 1 and replace enddate and rate.
            sb.AppendLine(" --走退货率参数的 总的+年份+季节 ");
            sb.AppendLine(" IF OBJECT_ID('tempdb..#data_total')<>0 DROP TABLE #data_total; ");
            sb.AppendLine(" SELECT aa.st_year,aa.st_month,aa.enddate,aa.rate ");
	        sb.AppendLine(" INTO #data_total ");
            sb.AppendLine(" FROM c_bt_outindent_rate aa INNER JOIN #data bb ON(aa.merchant_id = -1 AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month) ");
            sb.AppendLine(" UPDATE aa SET aa.model_type = 1,aa.enddate = bb.enddate,aa.rate = bb.rate FROM #data aa INNER JOIN #data_total bb ON(aa.st_year = bb.st_year AND aa.st_month = bb.st_month) ");

            // Runs after the -1 step, so a merchant's own rate parameter for the same year/season
            // overwrites the general one.
            sb.AppendLine(" --走退货率参数的 客户+年份+季节 ");
            sb.AppendLine(" IF OBJECT_ID('tempdb..#data_first')<>0 DROP TABLE #data_first; ");
            sb.AppendLine(" SELECT aa.merchant_id,aa.st_year,aa.st_month,aa.enddate,aa.rate ");
	        sb.AppendLine(" INTO #data_first ");
            sb.AppendLine(" FROM c_bt_outindent_rate aa INNER JOIN #data bb ON(aa.merchant_id = @merchant_id AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month) ");
            sb.AppendLine(" UPDATE aa SET aa.model_type = 1,aa.enddate = bb.enddate,aa.rate = bb.rate FROM #data aa INNER JOIN #data_first bb ON(aa.merchant_id = bb.merchant_id AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month) ");

            // Mode-1 rows not touched by this document are dropped. Mode-2 rows stay even at zero
            // quantity, because the second pass sums them into one row.
            sb.AppendLine(" DELETE FROM #data WHERE model_type = 1 AND ISNULL(bc_nums,0) = 0; ");

            //关联数据
	        sb.AppendLine(" SELECT * ");
	        // SELECT INTO creates the caller-named table, so it must not exist yet. The second
	        // pass reads and updates this table.
	        sb.AppendLine(" INTO " + temp_data);
	        sb.AppendLine(" FROM #data ");

            // The values bound to @code and @merchant_id here are id and merchant_id.
            db.Execute(sb.ToString(), new { code = id, merchant_id = merchant_id, date = date });
        }

        /// <summary>
        /// bt_check_ocsumsbyratenew
        /// 单据检查按销售发货退货率控制退货
        /// </summary>
        public DbArray BTCheckOCSumsByRateNew(DbFactory db, string id, string merchant_id, string date, string tableName, decimal kt_sums, string temp_data)
        {
            // The whole check is one batch, so temp tables made early stay visible to later
            // statements. Only the ExistsSql probe runs on its own before execution, to decide
            // whether the SKU-quantity block is added.
            StringBuilder sb = new StringBuilder();
            // Excluded shipment types are the merchant's own rows plus the general rows
            // (merchant_id NULL) relabelled with @merchant_id. NOT MATCHED inserts only types not
            // already present, so a type set at both levels appears once.
            sb.AppendLine(@"
--不参与计算的发货类型(按客户设置)
IF OBJECT_ID('tempdb..#data_ntype2') <> 0 DROP TABLE #data_ntype2;
SELECT a.merchant_id,a.selltype 
INTO #data_ntype2
FROM c_bt_noreturn_type a
WHERE a.merchant_id = @merchant_id AND a.business_type = '发货类型'

MERGE INTO #data_ntype2 aa
USING
(
    --不参与计算的发货类型(按总设置)
    SELECT @merchant_id AS merchant_id,a.selltype
    FROM c_bt_noreturn_type a
    WHERE a.merchant_id IS NULL AND a.business_type = '发货类型'
) AS bb ON aa.merchant_id = bb.merchant_id AND aa.selltype = bb.selltype
WHEN NOT MATCHED THEN INSERT(merchant_id,selltype)
VALUES(bb.merchant_id,bb.selltype);");
            // Same union for excluded return types; only #data_ntype is read by the return queries
            // below.
            sb.AppendLine(@"
--不参与计算的退货类型(按客户设置)
IF OBJECT_ID('tempdb..#data_ntype')<>0 DROP TABLE #data_ntype;
SELECT a.merchant_id,a.selltype
INTO #data_ntype
FROM dbo.c_bt_noreturn_type AS a
WHERE a.merchant_id = @merchant_id AND a.business_type = '退货类型'

MERGE INTO #data_ntype AS aa
USING
(
    --不参与计算的退货类型(按总设置)
    SELECT @merchant_id AS merchant_id,a.selltype
    FROM dbo.c_bt_noreturn_type AS a
    WHERE a.merchant_id IS NULL AND a.business_type = '退货类型'
) AS bb ON aa.merchant_id = bb.merchant_id AND aa.selltype = bb.selltype
WHEN NOT MATCHED THEN INSERT(merchant_id,selltype)
VALUES(bb.merchant_id,bb.selltype);");

            #region 发货信息 model_type = 1 model_type = 2
            // Shipped quantity and amount per clothing item for confirmed sales (sure > 0) in
            // year/seasons present in temp_data. Sales of excluded types are skipped, and so is
            // any selltype not listed under b_looksub code '3000'. Keeping it per item lets
            // #data_sku join it by clothing_id later.
            sb.AppendLine(@"
--发货信息(model_type = 1、2)
IF OBJECT_ID('tempdb..#data_fh')<>0 DROP TABLE #data_fh;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,SUM(ss.nums) AS fh_nums,SUM(ss.nums*ss.s_price) AS fh_spsums
INTO #data_fh
FROM u_sell aa (nolock)
INNER JOIN u_sellsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN " + temp_data + @" AS dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.merchant_id = @merchant_id AND aa.sure>0
AND NOT EXISTS(SELECT 1 FROM #data_ntype2 mm WHERE mm.merchant_id = aa.merchant_id AND mm.selltype = aa.selltype)
--只计算存在于常用资料档案类型
AND EXISTS(SELECT TOP 1 1 FROM dbo.b_looksub AS t2 WHERE t2.code = '3000' AND aa.selltype = t2.name)
GROUP BY bb.id,cc.st_year,cc.st_month
");
            #endregion

            #region 退货相关 model_type = 1 model_type = 2
            // @min_date is the earliest start of any stored result window (return_end_date minus
            // return_days) or the earliest confirmed change date. A result ending with return_days
            // 30 contributes a day 30 days before its end. MIN skips NULLs, so with neither source
            // @min_date falls back to @date.
            sb.AppendLine(@"
DECLARE @min_date DATETIME
SELECT @min_date = ISNULL(MIN(day), @date)
FROM (
    SELECT MIN(DATEADD(DAY, -1 * aa.return_days, aa.return_end_date)) AS day
    FROM dbo.c_bt_mchaccount_result AS aa 
    WHERE aa.merchant_id = @merchant_id
    UNION ALL
    SELECT MIN(aa.sure_date) AS day
    FROM dbo.c_bt_mchaccount_change AS aa 
    INNER JOIN dbo.c_bt_mchaccount_changesub AS bb ON aa.id = bb.code
    WHERE bb.merchant_id = @merchant_id
    AND ISNULL(aa.sure, 0) > 0
) AS a");

            // Received returns follow the chain outindent → set → chk → sq through cz_id. They
            // require a closed approval (ov_sure = 1) and sq.d_type = 0. Exclusion is tested on
            // the approval's selltype, but the b_looksub '3004' filter is tested on the receipt's
            // own selltype. bq_tfsums keeps only the amount dated on or after @min_date.
            sb.AppendLine(@"
--1.退货收货(model_type = 1、2 审批单已结案 退货收货)
IF OBJECT_ID('tempdb..#data_thsh')<>0 DROP TABLE #data_thsh;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
       SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums,
       SUM(CASE WHEN aa.sure_date >= @min_date THEN ss.nums*ss.s_price ELSE 0 END) AS bq_tfsums
INTO #data_thsh
FROM u_outindent aa (nolock)
INNER JOIN u_outindentset os(nolock) ON aa.cz_id = os.id
INNER JOIN u_outindentchk chk(nolock) ON os.cz_id = chk.id
INNER JOIN u_outindentsq sq(nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN " + temp_data + @" dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
--只计算存在于常用资料档案类型
AND EXISTS(SELECT TOP 1 1 FROM dbo.b_looksub AS t2 WHERE t2.code = '3004' AND aa.selltype = t2.name)
GROUP BY bb.id,cc.st_year,cc.st_month
");

            // Sent but not yet received: a set row counts only while no confirmed u_outindent
            // points back to it through cz_id. That keeps goods from being counted here and in
            // #data_thsh at once.
            sb.AppendLine(@"
--2.已退未收(model_type = 1、2 审批单已结案 已退未收)
IF OBJECT_ID('tempdb..#data_ytws')<>0 DROP TABLE #data_ytws;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
       SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums,
       SUM(CASE WHEN aa.sure_date >= @min_date THEN ss.nums*ss.s_price ELSE 0 END) AS bq_tfsums
INTO #data_ytws
FROM u_outindentset aa (nolock)
INNER JOIN u_outindentchk chk(nolock) ON aa.cz_id = chk.id
INNER JOIN u_outindentsq sq(nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsetsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN " + temp_data + @" dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
AND NOT EXISTS(SELECT 1 FROM u_outindent mm WHERE mm.sure>0 AND mm.cz_id = aa.id)
GROUP BY bb.id,cc.st_year,cc.st_month
");

            // Approvals still open (ov_sure = 0) count as already returned. Their amount since
            // @min_date (bq_chksums) is summed later as the open-approval usage.
            sb.AppendLine(@"
--3.审批占用(model_type = 1、2 审批单未结案)
IF OBJECT_ID('tempdb..#data_thchk')<>0 DROP TABLE #data_thchk;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
       SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums,
       SUM(CASE WHEN aa.sure_date >= @min_date THEN ss.nums*ss.s_price ELSE 0 END) AS bq_chksums
INTO #data_thchk
FROM u_outindentchk aa (nolock)
INNER JOIN u_outindentsq sq(nolock) ON aa.cz_id = sq.id
INNER JOIN u_outindentchksub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN " + temp_data + @" dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(aa.ov_sure,0) = 0
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = aa.selltype)
GROUP BY bb.id,cc.st_year,cc.st_month
");

            // Set amounts since @min_date on closed approvals, whether received or not. This
            // overlaps #data_thsh and #data_ytws, so it is read only for the bq_tfsums total,
            // never added into th_*.
            sb.AppendLine(@"
--本月已退货发货(model_type = 1、2 审批单已结案 已退货发货)
IF OBJECT_ID('tempdb..#data_bqyt')<>0 DROP TABLE #data_bqyt;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
       SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums
INTO #data_bqyt
FROM u_outindentset aa (nolock)
INNER JOIN u_outindentchk chk(nolock) ON aa.cz_id = chk.id
INNER JOIN u_outindentsq sq(nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsetsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN " + temp_data + @" dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND aa.sure_date >= @min_date
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
GROUP BY bb.id,cc.st_year,cc.st_month
");

            // The first UPDATE overwrites th_* (NULL when nothing was received) so stale values
            // never carry over. The next two add with ISNULL. Example: received 100, unreceived
            // 30, open approvals 20 give th_spsums 150.
            sb.AppendLine(@"
--更新已退信息(model_type = 1、2  已退 = 退货收货+已退未收+审批占用)
UPDATE a SET a.th_nums = b.th_nums,a.th_spsums = b.th_spsums
FROM " + temp_data + @" a 
LEFT JOIN 
(
    SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.th_nums) AS th_nums,SUM(aa.th_spsums) AS th_spsums
    FROM #data_thsh aa
    GROUP BY aa.merchant_id,aa.st_year,aa.st_month
)b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month) 

UPDATE a SET a.th_nums = ISNULL(a.th_nums,0)+ISNULL(b.th_nums,0),a.th_spsums = ISNULL(a.th_spsums,0)+ISNULL(b.th_spsums,0)
FROM " + temp_data + @" a LEFT JOIN 
(
    SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.th_nums) AS th_nums,SUM(aa.th_spsums) AS th_spsums
    FROM #data_ytws aa
    GROUP BY aa.merchant_id,aa.st_year,aa.st_month
)b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month) 

UPDATE a SET a.th_nums = ISNULL(a.th_nums,0)+ISNULL(b.th_nums,0),a.th_spsums = ISNULL(a.th_spsums,0)+ISNULL(b.th_spsums,0)
FROM " + temp_data + @" a 
LEFT JOIN 
(
    SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.th_nums) AS th_nums,SUM(aa.th_spsums) AS th_spsums
    FROM #data_thchk aa
    GROUP BY aa.merchant_id,aa.st_year,aa.st_month
)b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month)
");

            // LEFT JOIN leaves fh_* NULL when nothing was shipped in that year/season.
            sb.AppendLine(@"
--更新发货信息(model_type = 1、2)
UPDATE a SET a.fh_nums = b.fh_nums,a.fh_spsums = b.fh_spsums 
FROM " + temp_data + @" a 
LEFT JOIN 
(
	SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.fh_nums) AS fh_nums,SUM(aa.fh_spsums) AS fh_spsums
	FROM #data_fh aa
	GROUP BY aa.merchant_id,aa.st_year,aa.st_month
) b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month)
");

            // Returnable amount in mode 1, e.g. shipped 10000 × rate 0.2 − returned 1500 = 500.
            // Rows whose enddate is before @date (a varchar comparison) keep kt_spsums NULL, which
            // the status step treats as 0.
            sb.AppendLine(@"
--更新可退金额(model_type = 1 可退金额  =  发货金额*退货率-已退金额)
UPDATE a SET a.kt_spsums = a.fh_spsums * a.rate - ISNULL(a.th_spsums, 0) 
FROM " + temp_data + @" a 
WHERE a.model_type = 1 AND a.enddate >= @date;");

            // Merchant-level totals for the monthly mode. Changes count while sure_date plus
            // change_days is still on or after @min_date. Stored results count while
            // return_end_date is on or after @min_date. Open-approval and sent amounts are limited
            // to year/seasons in mode 2.
            sb.AppendLine(@"
--审批调整可退额 只允许在登账日期与截止日期中使用
IF OBJECT_ID('tempdb..#temp_change') <> 0 DROP TABLE #temp_change
SELECT bb.merchant_id,SUM(bb.change_sums) AS tz_ktsums
INTO #temp_change
FROM dbo.c_bt_mchaccount_change AS aa 
INNER JOIN dbo.c_bt_mchaccount_changesub AS bb ON aa.id = bb.code
WHERE bb.merchant_id = @merchant_id
AND ISNULL(aa.sure, 0) > 0
AND DATEADD(DAY, bb.change_days, aa.sure_date) >= @min_date
GROUP BY bb.merchant_id

IF OBJECT_ID('tempdb..#temp_result') <> 0 DROP TABLE #temp_result
SELECT aa.merchant_id,SUM(aa.next_th_spsums) AS total_ktsums
INTO #temp_result
FROM dbo.c_bt_mchaccount_result AS aa
WHERE aa.merchant_id = @merchant_id AND aa.return_end_date >= @min_date
GROUP BY aa.merchant_id

IF OBJECT_ID('tempdb..#temp_thchk') <> 0 DROP TABLE #temp_thchk
SELECT aa.merchant_id,SUM(aa.bq_chksums) AS zy_sums
INTO #temp_thchk
FROM #data_thchk AS aa
WHERE EXISTS(SELECT TOP 1 1 FROM " + temp_data + @" AS mm WHERE mm.model_type = 2 AND mm.st_year = aa.st_year AND mm.st_month = aa.st_month)
GROUP BY aa.merchant_id

IF OBJECT_ID('tempdb..#temp_bqyt') <> 0 DROP TABLE #temp_bqyt
SELECT aa.merchant_id,SUM(aa.th_spsums) AS bq_tfsums
INTO #temp_bqyt
FROM #data_bqyt AS aa
WHERE EXISTS(SELECT TOP 1 1 FROM " + temp_data + @" AS mm WHERE mm.model_type = 2 AND mm.st_year = aa.st_year AND mm.st_month = aa.st_month)
GROUP BY aa.merchant_id

DECLARE @tz_ktsums DECIMAL(18, 6),@total_ktsums DECIMAL(18, 6),@zy_sums DECIMAL(18, 6),@bq_tfsums DECIMAL(18, 6)
SELECT @tz_ktsums = tz_ktsums FROM #temp_change
SELECT @total_ktsums = total_ktsums FROM #temp_result
SELECT @zy_sums = zy_sums FROM #temp_thchk
SELECT @bq_tfsums = bq_tfsums FROM #temp_bqyt");

            // Every mode-2 row receives the same caller-supplied kt_sums as its returnable amount.
            // The second UPDATE then lifts any negative amount on every row to 0, e.g. −200
            // becomes 0.
            sb.AppendLine(@"
--更新可退金额(model_type = 2 
--可退金额 = 调整金额合计(未失效的) + 
--           按月存储的下期可退金额合计(未失效) - 
--           本月未结案的审批单占用的金额 - 
--           本月参照已经结案的审批单的退货发货金额bq_tfsums)
UPDATE a SET a.kt_spsums = ISNULL('"+ kt_sums + @"',0)
FROM " + temp_data + @" AS a
LEFT JOIN #temp_change AS tz ON a.merchant_id = tz.merchant_id
LEFT JOIN #temp_result AS b ON a.merchant_id = b.merchant_id
LEFT JOIN #temp_thchk AS c ON a.merchant_id = c.merchant_id
LEFT JOIN #temp_bqyt AS d ON a.merchant_id = d.merchant_id
WHERE a.model_type = 2;

UPDATE a SET a.kt_spsums = CASE WHEN a.kt_spsums < 0 THEN 0 ELSE a.kt_spsums END FROM " + temp_data + @" AS a");

            // A row passes (1) when returnable ≥ document amount, both NULLs read as 0, so a row
            // with no document amount always passes. #data_sku keeps one row per document line
            // with shipped quantity and returned quantity (received + unreceived + open
            // approvals). style_id is filled only when that style/color is in the merchant's
            // no-return list. Year/seasons with such a line become −2 in mode 1. Every SKU line of
            // those year/seasons is then added as a −33 detail row.
            sb.AppendLine(@"
--更新状态
UPDATE a SET a.states = CASE WHEN (ISNULL(a.kt_spsums,0)<ISNULL(a.bc_spsums,0)) THEN -1 ELSE 1 END FROM " + temp_data + @" AS a;

--更新状态描述
UPDATE a SET a.states_text = CASE a.states WHEN -1 THEN '可退金额不足' WHEN  1 THEN '可退货' ELSE '不可退货' END FROM " + temp_data + @" AS a;

--检查是否包含不可退的款色
IF OBJECT_ID('tempdb..#data_sku')<>0 DROP TABLE #data_sku;
SELECT cc.style_id,bb.clothingid,bb.styleid,bb.colorid,bb.sizeid,dd.st_year,dd.st_month,b.fh_nums,
	   ISNULL(c.th_nums, 0) + ISNULL(ytws.th_nums, 0) + ISNULL(d.th_nums, 0) AS th_nums,aa.nums AS bc_nums 
INTO #data_sku
FROM " + tableName+ @" aa 
INNER JOIN b_clothing bb(nolock) ON (aa.code = @code AND aa.clothing_id = bb.id)
INNER JOIN b_style dd(nolock) ON bb.style_id = dd.id
LEFT JOIN c_bt_noreturn_stylec cc ON(cc.merchant_id = @merchant_id AND cc.style_id = bb.style_id AND cc.color_id = bb.color_id)
LEFT JOIN #data_fh b ON aa.clothing_id = b.clothing_id
LEFT JOIN #data_thsh c ON aa.clothing_id = c.clothing_id
LEFT JOIN #data_ytws ytws ON aa.clothing_id = ytws.clothing_id
LEFT JOIN #data_thchk d ON aa.clothing_id = d.clothing_id
WHERE aa.code = @code

UPDATE a SET a.states = -2,a.states_text = '包含不可退的款色'
FROM " + temp_data + @" AS a 
INNER JOIN
(
    SELECT aa.st_year,aa.st_month 
    FROM #data_sku aa 
    WHERE aa.style_id IS NOT NULL
    GROUP BY aa.st_year,aa.st_month
) AS b ON a.st_year = b.st_year AND a.st_month = b.st_month
WHERE a.model_type = 1

INSERT INTO " + temp_data + @"(states,states_text,merchant_id,st_year,st_month,fh_nums,th_nums,bc_nums,clothingid,styleid,colorid,sizeid)
SELECT -33,'包含不可退的款色',@merchant_id,a.st_year,a.st_month,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
FROM #data_sku a
WHERE EXISTS(SELECT 1 FROM " + temp_data + @" aa WHERE aa.st_year = a.st_year AND aa.st_month = a.st_month AND aa.states = -2)");

            //检查SKU可退数量	--退货记录  数量、金额  +  本单
            if (db.ExistsSql("SELECT TOP 1 1 FROM c_bt_outindent_type WHERE merchant_id = @merchant_id AND ISNULL(back_control_no_check_nums, 0) <> 1", new QueryParam<string>(merchant_id)))
            {
                // Added only when the merchant has a c_bt_outindent_type row with
                // back_control_no_check_nums other than 1. A year/season is flagged −3 when any
                // SKU has shipped < returned + this document, e.g. 10 < 6 + 5. states >= −1 keeps
                // an earlier −2 in place. Only the offending SKUs get −34 detail rows.
                sb.AppendLine(@"
--检查SKU数量是否超出
update a set a.states = -3,a.states_text = 'SKU可退数量超出'
from " + temp_data + @" a 
inner join
(
    select aa.st_year,aa.st_month 
    from #data_sku aa 
    where isnull(aa.fh_nums,0)< isnull(aa.th_nums, 0) + isnull(aa.bc_nums, 0)
    group by aa.st_year,aa.st_month
) AS b on a.st_year = b.st_year and a.st_month = b.st_month
where a.states >= -1

insert into " + temp_data + @"(states,states_text,merchant_id,st_year,st_month,fh_nums,th_nums,bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid)
select - 34,'SKU可退数量超出',@merchant_id,a.st_year,a.st_month,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
 from #data_sku a
where isnull(a.fh_nums,0) < isnull(a.th_nums, 0) + isnull(a.bc_nums, 0)");
            }

            // Rows still at −1 become −4 when the document has lines in that year/season. Every
            // document line of those year/seasons is added as a −35 detail row.
            sb.AppendLine(@"
--可退金额不足明细
update a set a.states = -4,a.states_text = '可退金额不足'
from " + temp_data + @" a inner join
(
    select aa.st_year, aa.st_month from #data_sku aa group by aa.st_year,aa.st_month
)b on a.st_year = b.st_year and a.st_month = b.st_month
where a.states = -1

insert into " + temp_data + @"(states,states_text,merchant_id,st_year,st_month,fh_nums,th_nums,bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid)
select - 35,'可退金额不足',@merchant_id,a.st_year,a.st_month,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
 from #data_sku a
where exists(select 1 from " + temp_data + @" aa where aa.st_year=a.st_year and aa.st_month=a.st_month and aa.states=-4)");

            #endregion
            #region 汇总
            // #data_yearmonth records the mode-2 year/seasons before those rows are deleted, for
            // the final −36 recode. One mode-20 row per merchant sums the mode-2 rows. Its status
            // is −5 if any of them is negative, and its text is their distinct texts joined by
            // commas (STUFF drops the leading comma). Detail rows have NULL model_type, so they
            // are outside these sums. Every mode-2 row has status above −10, so the delete removes
            // them all. Their detail rows (≤ −33) are recoded to −36. The year-ordered select puts
            // the summary row, whose year is NULL, first.
            sb.AppendLine(@"
--按月基本模式 合并年份季节
IF OBJECT_ID('tempdb..#data_yearmonth') <> 0 DROP TABLE #data_yearmonth;
SELECT a.st_year,a.st_month  
INTO #data_yearmonth
FROM " + temp_data + @" a 
WHERE a.model_type = 2
GROUP BY a.st_year,a.st_month;

INSERT INTO " + temp_data + @"(states,states_text,model_type,merchant_id,fh_nums,fh_spsums,th_nums,th_spsums,
                  rate,kt_spsums,bc_nums,bc_spsums,qc_sx_kt_spsums,bq_zykt_spsums)
SELECT CASE WHEN MIN(states) < 0 THEN -5 ELSE 1 END,
       STUFF((SELECT DISTINCT ',' + states_text 
	          FROM " + temp_data + @"
              WHERE model_type    = 2
              AND a.merchant_id = merchant_id
              FOR XML PATH('')), 1, 1, '') AS states_text,
       20 AS model_type,a.merchant_id,SUM(a.fh_nums),SUM(a.fh_spsums),SUM(a.th_nums),SUM(a.th_spsums),
       MAX(a.rate),MAX(a.kt_spsums),SUM(a.bc_nums),SUM(a.bc_spsums),MAX(a.qc_sx_kt_spsums),
       MAX(a.bq_zykt_spsums)
FROM " + temp_data + @" a
WHERE a.model_type = 2
GROUP BY a.merchant_id;
  
UPDATE a SET a.states_text = REPLACE(a.states_text, '可退货', '')
FROM " + temp_data + @" a
WHERE a.states = -5;

DELETE FROM " + temp_data + @" WHERE model_type = 2 AND states > -10;

UPDATE a SET a.states = -36
FROM " + temp_data + @" a
WHERE EXISTS(SELECT TOP 1 1 FROM #data_yearmonth AS aa WHERE aa.st_year  = a.st_year AND aa.st_month = a.st_month)
AND a.states < -10;

SELECT a.*,b.s_name AS merchantname
FROM " + temp_data + @" AS a
INNER JOIN dbo.b_merchant AS b ON a.merchant_id = b.id 
ORDER BY a.st_year,a.st_month;");
            #endregion

            // Returns every remaining row of temp_data: mode-1 rows, the mode-20 summary and
            // detail rows, each with the merchant's short name.
            return db.Query(sb.ToString(), new { code = id, merchant_id = merchant_id, date = date });
        }
    }
}
