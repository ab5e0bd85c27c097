/*
 * Builds one T-SQL batch that decides, per product year and season, whether the return document
 * whose rows in tableName have code = id can be accepted for the merchant, runs it with db.Query
 * and returns the rows with the merchant's name. #data starts with every year-season pair; seasons
 * with a c_bt_outindent_rate entry switch to model 1, and the merchant's own rate beats the
 * merchant -1 rate because it is applied second. Model 1 allows shipped amount times rate minus
 * returned amount, while model 2 shares one merchant-wide pool across seasons. The later appended
 * pieces rely on #data and #data_sku from the first.
 */
using System.Text;

using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// 单据正审/反审通用方法
    /// </summary>
    public partial class DAFormCheckCommon
    {
        #region  基础

        /// <summary>
        /// 退货控制(按退货率)
        /// </summary>
        public DbArray BTCheckOCSumsByRate(DbFactory db, string id, string merchant_id, string date, string tableName,decimal sx_spsums)
        {
            //创建sql对象
            StringBuilder sql = new StringBuilder();

            //sql对象添加代码
            sql.AppendLine(@"
--结算方+年份+季节
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;
CREATE TABLE #data
(
    states int,                 --0初始状态 1可退 -1不可退
    states_text varchar(200),   --状态描述 
    model_type int,             --控制模式 1退货率参数 2按月的基本模式
    merchant_id BIGINT NOT NULL,--一级结算方
    st_year VARCHAR(50),        --年份
	st_month VARCHAR(50),       --季节
    fh_nums int,                --发货数量
    fh_spsums DECIMAL(18,6),    --发货金额
    th_nums int,                --已退数量
    th_spsums DECIMAL(18,6),    --已退金额
    rate DECIMAL(18,6),         --退货率
    kt_spsums DECIMAL(18,6),    --可退金额
    bq_zykt_spsums DECIMAL(18,6),    --本期占用可退金额
    qc_sx_kt_spsums DECIMAL(18,6),    --期初失效可退金额
    enddate varchar(100),       --退货截止日期
    bc_nums int,                --本单数量
    bc_spsums DECIMAL(18,6),    --本单金额
    sku_overnums int,           --SKU超出数量
    clothingid varchar(50),
    styleid varchar(50),
    colorid varchar(50),
    sizeid varchar(50),
)

--基础数据(本单)
INSERT INTO #data(states,model_type,merchant_id,st_year,st_month)
SELECT DISTINCT 0,2,aa.id,bb.name,cc.name
FROM dbo.b_merchant AS aa 
INNER JOIN dbo.b_looksub AS bb ON bb.code = '1001'
INNER JOIN dbo.b_looksub AS cc ON cc.code = '1002'
WHERE aa.id = @merchant_id

MERGE INTO #data AS aa
USING
(
    SELECT @merchant_id AS merchant_id,cc.st_year,cc.st_month,max(dd.return_rate) AS return_rate,SUM(aa.nums) AS bc_nums,SUM(aa.nums*aa.s_price) AS bc_spsums
    FROM " + tableName + @" aa 
    INNER JOIN b_clothing bb(nolock) ON aa.clothing_id = bb.id
    INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
    LEFT JOIN c_bt_outindent_type dd ON(dd.merchant_id = @merchant_id)
    WHERE aa.code = @code
    GROUP BY cc.st_year,cc.st_month
) AS bb ON aa.merchant_id = bb.merchant_id AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month
WHEN MATCHED THEN UPDATE SET aa.rate = bb.return_rate,aa.bc_nums = bb.bc_nums,aa.bc_spsums = bb.bc_spsums;

--走退货率参数的 总的+年份+季节
IF OBJECT_ID('tempdb..#data_total')<>0 DROP TABLE #data_total;
SELECT aa.st_year,aa.st_month,aa.enddate,aa.rate
INTO #data_total
FROM c_bt_outindent_rate aa INNER JOIN #data bb ON(aa.merchant_id = -1 AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month)
UPDATE aa SET aa.model_type = 1,aa.enddate = bb.enddate,aa.rate = bb.rate FROM #data aa INNER JOIN #data_total bb ON(aa.st_year = bb.st_year AND aa.st_month = bb.st_month)

--走退货率参数的 客户+年份+季节
IF OBJECT_ID('tempdb..#data_first')<>0 DROP TABLE #data_first;
SELECT aa.merchant_id,aa.st_year,aa.st_month,aa.enddate,aa.rate
INTO #data_first
FROM c_bt_outindent_rate aa INNER JOIN #data bb ON(aa.merchant_id = @merchant_id AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month)
UPDATE aa SET aa.model_type = 1,aa.enddate = bb.enddate,aa.rate = bb.rate FROM #data aa INNER JOIN #data_first bb ON(aa.merchant_id = bb.merchant_id AND aa.st_year = bb.st_year AND aa.st_month = bb.st_month)

DELETE FROM #data WHERE model_type = 1 AND ISNULL(bc_nums,0) = 0;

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
VALUES(bb.merchant_id,bb.selltype);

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
VALUES(bb.merchant_id,bb.selltype);

--发货信息(model_type = 1、2)
IF OBJECT_ID('tempdb..#data_fh')<>0 DROP TABLE #data_fh;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,SUM(ss.nums) AS fh_nums,SUM(ss.nums*ss.s_price) AS fh_spsums
INTO #data_fh
FROM u_sell aa (nolock)
INNER JOIN u_sellsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN #data dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.merchant_id = @merchant_id AND aa.sure>0
AND NOT EXISTS(SELECT 1 FROM #data_ntype2 mm WHERE mm.merchant_id = aa.merchant_id AND mm.selltype = aa.selltype)
--只计算存在于常用资料档案类型
AND EXISTS(SELECT TOP 1 1 FROM dbo.b_looksub AS t2 WHERE t2.code = '3000' AND aa.selltype = t2.name)
GROUP BY bb.id,cc.st_year,cc.st_month

DECLARE @min_result_date DATETIME
SELECT @min_result_date = MIN(DATEADD(DAY, -1 * aa.return_days, aa.return_end_date))
FROM dbo.c_bt_mchaccount_result AS aa 
WHERE aa.merchant_id = @merchant_id

--审批调整可退额 只允许在登账日期与截止日期中使用
DECLARE @min_change_date DATETIME
SELECT @min_change_date = MIN(aa.sure_date)
FROM dbo.c_bt_mchaccount_change AS aa 
INNER JOIN dbo.c_bt_mchaccount_changesub AS bb ON aa.id = bb.code
WHERE bb.merchant_id = @merchant_id
AND ISNULL(aa.sure, 0) > 0

DECLARE @min_date DATETIME
SELECT @min_date = CASE WHEN @min_change_date < ISNULL(@min_result_date, @date) THEN @min_change_date ELSE ISNULL(@min_result_date, @date) END

--1.退货收货(model_type = 1、2 审批单已结案 退货收货)
IF OBJECT_ID('tempdb..#data_thsh')<>0 DROP TABLE #data_thsh;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums,
SUM(CASE WHEN aa.sure_date >= DATEADD(MM,DATEDIFF(MM,0, @min_date),0) THEN ss.nums*ss.s_price ELSE 0 END) AS bq_tfsums
INTO #data_thsh
FROM u_outindent aa (nolock)
INNER JOIN u_outindentset os(nolock) ON aa.cz_id = os.id
INNER JOIN u_outindentchk chk(nolock) ON os.cz_id = chk.id
INNER JOIN u_outindentsq sq(nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN #data dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
--只计算存在于常用资料档案类型
AND EXISTS(SELECT TOP 1 1 FROM dbo.b_looksub AS t2 WHERE t2.code = '3004' AND aa.selltype = t2.name)
GROUP BY bb.id,cc.st_year,cc.st_month

--2.已退未收(model_type = 1、2 审批单已结案 已退未收)
IF OBJECT_ID('tempdb..#data_ytws')<>0 DROP TABLE #data_ytws;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums,
SUM(CASE WHEN aa.sure_date >= DATEADD(MM,DATEDIFF(MM,0, @min_date),0) THEN ss.nums*ss.s_price ELSE 0 END) AS bq_tfsums
INTO #data_ytws
FROM u_outindentset aa (nolock)
INNER JOIN u_outindentchk chk(nolock) ON aa.cz_id = chk.id
INNER JOIN u_outindentsq sq(nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsetsub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN #data dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
AND NOT EXISTS(SELECT 1 FROM u_outindent mm WHERE mm.sure>0 AND mm.cz_id = aa.id)
GROUP BY bb.id,cc.st_year,cc.st_month

--3.审批占用(model_type = 1、2 审批单未结案)
IF OBJECT_ID('tempdb..#data_thchk')<>0 DROP TABLE #data_thchk;
SELECT bb.id AS clothing_id,@merchant_id AS merchant_id,cc.st_year,cc.st_month,
SUM(ss.nums) AS th_nums,SUM(ss.nums*ss.s_price) AS th_spsums,
SUM(CASE WHEN aa.sure_date >= DATEADD(MM,DATEDIFF(MM,0, @min_date),0) THEN ss.nums*ss.s_price ELSE 0 END) AS bq_chksums
INTO #data_thchk
FROM u_outindentchk aa (nolock)
INNER JOIN u_outindentsq sq(nolock) ON aa.cz_id = sq.id
INNER JOIN u_outindentchksub ss (nolock) ON aa.id = ss.code
INNER JOIN b_clothing bb(nolock) ON ss.clothing_id = bb.id
INNER JOIN b_style cc(nolock) ON bb.style_id = cc.id
INNER JOIN #data dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(aa.ov_sure,0) = 0
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = aa.selltype)
GROUP BY bb.id,cc.st_year,cc.st_month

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
INNER JOIN #data dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)
WHERE aa.setmerchant_id = @merchant_id AND aa.sure>0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND aa.sure_date >= DATEADD(MM,DATEDIFF(MM,0, @min_date),0)
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
GROUP BY bb.id,cc.st_year,cc.st_month

--更新已退信息(model_type = 1、2  已退 = 退货收货+已退未收+审批占用)
UPDATE a SET a.th_nums = b.th_nums,a.th_spsums = b.th_spsums
FROM #data a LEFT JOIN 
(
    SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.th_nums) AS th_nums,SUM(aa.th_spsums) AS th_spsums
    FROM #data_thsh aa
    GROUP BY aa.merchant_id,aa.st_year,aa.st_month
)b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month) 

UPDATE a SET a.th_nums = ISNULL(a.th_nums,0)+ISNULL(b.th_nums,0),a.th_spsums = ISNULL(a.th_spsums,0)+ISNULL(b.th_spsums,0)
FROM #data a LEFT JOIN 
(
    SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.th_nums) AS th_nums,SUM(aa.th_spsums) AS th_spsums
    FROM #data_ytws aa
    GROUP BY aa.merchant_id,aa.st_year,aa.st_month
)b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month) 

UPDATE a SET a.th_nums = ISNULL(a.th_nums,0)+ISNULL(b.th_nums,0),a.th_spsums = ISNULL(a.th_spsums,0)+ISNULL(b.th_spsums,0)
FROM #data a LEFT JOIN 
(
    SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.th_nums) AS th_nums,SUM(aa.th_spsums) AS th_spsums
    FROM #data_thchk aa
    GROUP BY aa.merchant_id,aa.st_year,aa.st_month
)b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month)

--更新发货信息(model_type = 1、2)
UPDATE a SET a.fh_nums = b.fh_nums,a.fh_spsums = b.fh_spsums 
FROM #data a 
LEFT JOIN 
(
	SELECT aa.merchant_id,aa.st_year,aa.st_month,SUM(aa.fh_nums) AS fh_nums,SUM(aa.fh_spsums) AS fh_spsums
	FROM #data_fh aa
	GROUP BY aa.merchant_id,aa.st_year,aa.st_month
) b ON (a.merchant_id = b.merchant_id AND a.st_year = b.st_year AND a.st_month = b.st_month)

--更新可退金额(model_type = 1 可退金额  =  发货金额*退货率-已退金额)
UPDATE a SET a.kt_spsums = a.fh_spsums * a.rate - ISNULL(a.th_spsums, 0) 
FROM #data a 
WHERE a.model_type = 1 AND a.enddate >= @date;

--审批调整可退额 只允许在登账日期与截止日期中使用
IF OBJECT_ID('tempdb..#temp_result') <> 0 DROP TABLE #temp_change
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
WHERE EXISTS(SELECT TOP 1 1 FROM #data AS mm WHERE mm.model_type = 2 AND mm.st_year = aa.st_year AND mm.st_month = aa.st_month)
GROUP BY aa.merchant_id

IF OBJECT_ID('tempdb..#temp_bqyt') <> 0 DROP TABLE #temp_bqyt
SELECT aa.merchant_id,SUM(aa.th_spsums) AS bq_tfsums
INTO #temp_bqyt
FROM #data_bqyt AS aa
WHERE EXISTS(SELECT TOP 1 1 FROM #data AS mm WHERE mm.model_type = 2 AND mm.st_year = aa.st_year AND mm.st_month = aa.st_month)
GROUP BY aa.merchant_id

DECLARE @tz_ktsums DECIMAL(18, 6),@total_ktsums DECIMAL(18, 6),@zy_sums DECIMAL(18, 6),@bq_tfsums DECIMAL(18, 6)
SELECT @tz_ktsums = tz_ktsums FROM #temp_change
SELECT @total_ktsums = total_ktsums FROM #temp_result
SELECT @zy_sums = zy_sums FROM #temp_thchk
SELECT @bq_tfsums = bq_tfsums FROM #temp_bqyt

--更新可退金额(model_type = 2 
--可退金额 = 调整金额合计(未失效的) + 
--           按月存储的下期可退金额合计(未失效) - 
--           本月未结案的审批单占用的金额 - 
--           本月参照已经结案的审批单的退货发货金额bq_tfsums)
UPDATE a SET a.kt_spsums = ISNULL(@tz_ktsums, 0) + ISNULL(@total_ktsums, 0) - ISNULL(@zy_sums, 0) - ISNULL(@bq_tfsums, 0) - ISNULL('" + sx_spsums.ToString() + @"',0)
FROM #data AS a
LEFT JOIN #temp_change AS tz ON a.merchant_id = tz.merchant_id
LEFT JOIN #temp_result AS b ON a.merchant_id = b.merchant_id
LEFT JOIN #temp_thchk AS c ON a.merchant_id = c.merchant_id
LEFT JOIN #temp_bqyt AS d ON a.merchant_id = d.merchant_id
WHERE a.model_type = 2;

--更新状态
UPDATE a SET a.states = CASE WHEN (ISNULL(a.kt_spsums,0)<ISNULL(a.bc_spsums,0)) THEN -1 ELSE 1 END FROM #data AS a;

--更新状态描述
UPDATE a SET a.states_text = CASE a.states WHEN -1 THEN '可退金额不足' WHEN  1 THEN '可退货' ELSE '不可退货' END FROM #data AS a;

--检查是否包含不可退的款色
IF OBJECT_ID('tempdb..#data_sku')<>0 DROP TABLE #data_sku;
SELECT cc.style_id,bb.clothingid,bb.styleid,bb.colorid,bb.sizeid,dd.st_year,dd.st_month,b.fh_nums,
	   ISNULL(c.th_nums, 0) + ISNULL(ytws.th_nums, 0) + ISNULL(d.th_nums, 0) AS th_nums,aa.nums AS bc_nums 
INTO #data_sku
FROM " + tableName + @" aa 
INNER JOIN b_clothing bb(nolock) ON (aa.code = @code AND aa.clothing_id = bb.id)
INNER JOIN b_style dd(nolock) ON bb.style_id = dd.id
LEFT JOIN c_bt_noreturn_stylec cc ON(cc.merchant_id = @merchant_id AND cc.style_id = bb.style_id AND cc.color_id = bb.color_id)
LEFT JOIN #data_fh b ON aa.clothing_id = b.clothing_id
LEFT JOIN #data_thsh c ON aa.clothing_id = c.clothing_id
LEFT JOIN #data_ytws ytws ON aa.clothing_id = ytws.clothing_id
LEFT JOIN #data_thchk d ON aa.clothing_id = d.clothing_id
WHERE aa.code = @code

UPDATE a SET a.states = -2,a.states_text = '包含不可退的款色'
FROM #data AS a 
INNER JOIN
(
    SELECT aa.st_year,aa.st_month 
    FROM #data_sku aa 
    WHERE aa.style_id IS NOT NULL
    GROUP BY aa.st_year,aa.st_month
) AS b ON a.st_year = b.st_year AND a.st_month = b.st_month
WHERE a.model_type = 1

INSERT INTO #data(states,states_text,merchant_id,st_year,st_month,fh_nums,th_nums,bc_nums,clothingid,styleid,colorid,sizeid)
SELECT -33,'包含不可退的款色',@merchant_id,a.st_year,a.st_month,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
FROM #data_sku a
WHERE EXISTS(SELECT 1 FROM #data aa WHERE aa.st_year = a.st_year AND aa.st_month = a.st_month AND aa.states = -2)");
            // The SKU quantity check is added only when c_bt_outindent_type has at least one row
            // for this merchant whose back_control_no_check_nums is not 1. If the merchant has no
            // row there, or every row is set to 1, the check is skipped. ExistsSql runs as its own
            // query before the batch and uses the same merchant_id value that the batch binds
            // later.
            if (db.ExistsSql("SELECT TOP 1 1 FROM c_bt_outindent_type WHERE merchant_id = @merchant_id AND ISNULL(back_control_no_check_nums, 0) <> 1",
                              new object[] { new { merchant_id = merchant_id } }))
            {
                // This piece must come after #data_sku is filled and before the amount-detail
                // piece. A season becomes -3 when any of its SKUs has fewer shipped units than
                // returned units plus this document's units. For example, fh_nums 10, th_nums 6
                // (received, returned but not received, and pending approvals) and bc_nums 5 give
                // 10 < 11. The states >= -1 filter stops a -2 season (blocked style and colour)
                // from being relabeled, and each failing SKU also gets a -34 detail row. The next
                // piece only picks states = -1, so a season marked -3 here stays -3 and does not
                // become -4.
                sql.AppendLine(@"
--检查SKU数量是否超出
update a set a.states = -3,a.states_text = 'SKU可退数量超出'
from #data a 
inner join
(
    select aa.st_year,aa.st_month 
    from #data_sku aa 
    where isnull(aa.fh_nums,0)< isnull(aa.th_nums, 0) + isnull(aa.bc_nums, 0)
    group by aa.st_year,aa.st_month
) AS b on a.st_year = b.st_year and a.st_month = b.st_month
where a.states >= -1

insert into #data(states,states_text,merchant_id,st_year,st_month,fh_nums,th_nums,bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid)
select - 34,'SKU可退数量超出',@merchant_id,a.st_year,a.st_month,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
 from #data_sku a
where isnull(a.fh_nums,0) < isnull(a.th_nums, 0) + isnull(a.bc_nums, 0)");
            }
            // Seasons still at -1 become -4, and every document SKU in them is listed as a -35
            // row. Model-2 seasons are then folded into one model_type 20 row for the merchant,
            // with state -5 if any season is negative. Their texts are joined by FOR XML PATH,
            // with STUFF dropping the leading comma, and amounts are summed. kt_spsums is taken by
            // MAX because every model-2 season got the same pool. #data_yearmonth saves those
            // seasons first, because their rows are deleted next. Detail rows (states below -10)
            // remain and are recoded -36 when they fall in a model-2 season. The 20 row has no
            // year or season, so it sorts first.
            sql.AppendLine(@"
--可退金额不足明细
update a set a.states = -4,a.states_text = '可退金额不足'
from #data a inner join
(
    select aa.st_year, aa.st_month from #data_sku aa group by aa.st_year,aa.st_month
)b on a.st_year = b.st_year and a.st_month = b.st_month
where a.states = -1

insert into #data(states,states_text,merchant_id,st_year,st_month,fh_nums,th_nums,bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid)
select - 35,'可退金额不足',@merchant_id,a.st_year,a.st_month,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
 from #data_sku a
where exists(select 1 from #data aa where aa.st_year=a.st_year and aa.st_month=a.st_month and aa.states=-4)

--按月基本模式 合并年份季节
IF OBJECT_ID('tempdb..#data_yearmonth') <> 0 DROP TABLE #data_yearmonth;
SELECT a.st_year,a.st_month  
INTO #data_yearmonth
FROM #data a 
WHERE a.model_type = 2
GROUP BY a.st_year,a.st_month;

INSERT INTO #data(states,states_text,model_type,merchant_id,fh_nums,fh_spsums,th_nums,th_spsums,
                  rate,kt_spsums,bc_nums,bc_spsums,qc_sx_kt_spsums,bq_zykt_spsums)
SELECT CASE WHEN MIN(states) < 0 THEN -5 ELSE 1 END,
       STUFF((SELECT DISTINCT ',' + states_text 
	          FROM #data
              WHERE model_type    = 2
              AND a.merchant_id = merchant_id
              FOR XML PATH('')), 1, 1, '') AS states_text,
       20 AS model_type,a.merchant_id,SUM(a.fh_nums),SUM(a.fh_spsums),SUM(a.th_nums),SUM(a.th_spsums),
       MAX(a.rate),MAX(a.kt_spsums),SUM(a.bc_nums),SUM(a.bc_spsums),MAX(a.qc_sx_kt_spsums),
       MAX(a.bq_zykt_spsums)
FROM #data a
WHERE a.model_type = 2
GROUP BY a.merchant_id;
  
UPDATE a SET a.states_text = REPLACE(a.states_text, '可退货', '')
FROM #data a
WHERE a.states = -5;

DELETE FROM #data WHERE model_type = 2 AND states > -10;

UPDATE a SET a.states = -36
FROM #data a
WHERE EXISTS(SELECT TOP 1 1 FROM #data_yearmonth AS aa WHERE aa.st_year  = a.st_year AND aa.st_month = a.st_month)
AND a.states < -10;

SELECT a.*,b.s_name AS merchantname
FROM #data AS a
INNER JOIN dbo.b_merchant AS b ON a.merchant_id = b.id 
ORDER BY a.st_year,a.st_month;");
            // id, merchant_id and date are bound here, with code taking the id value, from the names of the anonymous
            // object's members. @date is compared with enddate as a string, so its format must
            // sort the same way as the stored end dates, or return-rate seasons get no kt_spsums.
            // @date is also used for @min_date when the customer has no c_bt_mchaccount_result
            // rows, and that @min_date sets the start of the current month's window. For example,
            // with @min_date on the 17th of a month, the window starts on the 1st of that month.
            // When kt_spsums is null, the state check treats it as 0, so any non-zero amount on
            // this document marks the season -1.
            object[] paras ={ 
                              new{id = id, merchant_id = merchant_id, date = date, code = id} 
                             }; 
            //执行sql
            return db.Query(sql.ToString(), paras);
        }
        #endregion
    }
}
