/*
 * Checks a bill's lines against stock, quota allocations and merchant money before the bill goes
 * on. Most stock checks read a temp table of lines with clothing_id and nums. They compare nums
 * with one stock column (k_num, p_num or kf_num) for a depot, and either return true on the first
 * short row or return the short rows. Quota checks build session temp tables from U_QUOTASUB and
 * compare them with second-level allocation or region stock. Merchant money checks fill
 * item.result and item.data, and checkdjSums reads the djkj_sums that checkkySums leaves in
 * item.result, so it runs after it.
 */
using Cloud.Public;
using Cloud.Public.Domain.business;
using Cloud.Public.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Cloud.Domain.DataAccess.business
{
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// item.temptable is formatted straight into FROM, so it must name an existing table with
        /// clothing_id and nums. The LEFT JOIN makes a missing b_stock row count as k_num 0.
        /// Example: nums 5 and k_num 3 gives 3 &lt; 5, so a row exists and the result is true.
        /// Lines with nums 0 or NULL are never counted short.
        /// </summary>
        public bool checkkStock(DbFactory db,FormCheckCommon item,string depot_id)
        {
            string sql = string.Format(@"SELECT TOP 1 1 
FROM {0} A
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
WHERE ISNULL(b.k_num,0)<ISNULL(a.nums,0) and isnull(a.nums,0)<>0;"
                , item.temptable);
            return db.ExistsSql(sql, new { depot_id = depot_id });
        }

        public bool CheckkStock_Custom(DbFactory db, FormCheckCommon item, string id)
        {
            string sql = string.Format(@"SELECT TOP 1 1 
FROM {0} AS a
LEFT JOIN (
	SELECT a.clothing_id,SUM(a.k_num) AS k_num
	FROM dbo.b_stock AS a (NOLOCK)
	WHERE EXISTS(SELECT TOP 1 1 FROM dbo.u_selljhsetdptsub AS t1 (NOLOCK) WHERE a.depot_id = t1.setdepot_id AND t1.code = @id)
	GROUP BY a.clothing_id
) AS b ON a.clothing_id = b.clothing_id
WHERE ISNULL(b.k_num, 0) < ISNULL(a.nums, 0) AND ISNULL(a.nums,0) <> 0;"
                , item.temptable);
            return db.ExistsSql(sql, new { id = id });
        }

        /// <summary>
        /// Same test as checkkStock, but against p_num of the same depot's b_stock rows.
        /// </summary>
        public bool checkpStock(DbFactory db, FormCheckCommon item, string depot_id)
        {
            string sql = string.Format(@"SELECT TOP 1 1 
FROM {0} A
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
WHERE ISNULL(b.p_num,0)<ISNULL(a.nums,0) and isnull(a.nums,0)<>0;"
                , item.temptable);
            return db.ExistsSql(sql, new { depot_id = depot_id });
        }

        public DbArray checkStockShare(DbFactory db, FormCheckCommon item, string depot_id)
        {
            string sql = string.Format(@"SELECT clothingid
FROM {0} A
LEFT JOIN b_stock_share b ON a.clothing_id=b.clothing_id
LEFT JOIN B_CLOTHING c ON a.clothing_id=c.id
LEFT JOIN B_STYLE d ON c.style_id=d.id
LEFT JOIN B_DEPOT e ON e.id=@depot_id
WHERE ISNULL(b.p_num,0)<ISNULL(a.nums,0)
AND ISNULL(a.nums,0)>0
AND ISNULL(d.STOCK_SHARE_FLAG,0)=1
AND ISNULL(E.STOCK_SHARE_FLAG,0)=1
AND ISNULL(d.EC_NEXT_SET,0)=1
AND ISNULL(e.EC_NEXT_SET,0)=1
AND EXISTS
(
    SELECT 1 
    FROM B_STOCK_SHARE_RECORDS AA (NOLOCK)
    WHERE AA.CLOTHING_ID=C.ID
    GROUP BY AA.CLOTHING_ID
    HAVING ISNULL(SUM(AA.NUMS),0)>0
)
;"
                , item.temptable);
            return db.Query(sql, new { depot_id = depot_id });
        }

        /// <summary>
        /// Checks kf_num for positive lines only. A row is reported only when its style is listed
        /// in u_fh_fhstyle and the depot is listed in u_fh_fhdpt. Each short row comes back with
        /// the depot's depotid and s_name and the clothingid.
        /// </summary>
        public DbArray CheckFirstKFStock(DbFactory db, FormCheckCommon item, string depot_id)
        {
            string sql = string.Format(@"
SELECT 
E.depotid,e.s_name AS depotname,c.clothingid
FROM {0} A
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
LEFT JOIN B_CLOTHING c ON a.clothing_id=c.id
LEFT JOIN B_STYLE d ON c.style_id=d.id
LEFT JOIN B_DEPOT e ON e.id=@depot_id
WHERE ISNULL(b.kf_num,0)<ISNULL(a.nums,0)
AND ISNULL(a.nums,0)>0
AND EXISTS(SELECT 1 FROM u_fh_fhstyle aa WHERE aa.style_id=d.id)
AND EXISTS(SELECT 1 FROM u_fh_fhdpt aa where aa.depot_id=@depot_id)
;"
                , item.temptable);
            return db.Query(sql, new { depot_id = depot_id });
        }

        public DbArray CheckFirstKFStockNa(DbFactory db, string code, string depot_id, string tablename)
        {
            string sql = string.Format(@"
SELECT 
E.depotid,e.s_name AS depotname,c.clothingid
FROM {0} A
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
LEFT JOIN B_CLOTHING c ON a.clothing_id=c.id
LEFT JOIN B_STYLE d ON c.style_id=d.id
LEFT JOIN B_DEPOT e ON e.id=@depot_id
WHERE ISNULL(b.kf_num,0)<ISNULL(a.nums,0)*(-1)
AND ISNULL(a.nums,0)<0
AND A.CODE=@code
AND EXISTS(SELECT 1 FROM u_fh_fhstyle aa WHERE aa.style_id=d.id)
AND EXISTS(SELECT 1 FROM u_fh_fhdpt aa where aa.depot_id=@depot_id)
;"
                , tablename);
            return db.Query(sql, new { code = code, depot_id = depot_id });
        }

        public DbArray CheckHasFHStyle(DbFactory db, string code, string depot_id, string tablename)
        {
            string sql = string.Format(@"
SELECT 
E.depotid,e.s_name AS depotname,c.styleid
FROM {0} A
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
LEFT JOIN B_CLOTHING c ON a.clothing_id=c.id
LEFT JOIN B_STYLE d ON c.style_id=d.id
LEFT JOIN B_DEPOT e ON e.id=@depot_id
WHERE ISNULL(a.nums,0)!=0
AND A.CODE=@code
AND EXISTS(SELECT 1 FROM u_fh_fhstyle aa WHERE aa.style_id=d.id)
AND EXISTS(SELECT 1 FROM u_fh_fhdpt aa where aa.depot_id=@depot_id)
;"
                , tablename);
            return db.Query(sql, new { code = code, depot_id = depot_id });
        }

        /// <summary>
        /// Same test as checkkStock, but kf_num is read from c_hr_b_stock instead of b_stock.
        /// </summary>
        public bool checkfStock2(DbFactory db, FormCheckCommon item, string depot_id)
        {
            string sql = string.Format(@"SELECT TOP 1 1 
FROM {0} A
LEFT JOIN dbo.c_hr_b_stock b(nolock) ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
WHERE ISNULL(b.kf_num,0)<ISNULL(a.nums,0) and isnull(a.nums,0)<>0;"
                , item.temptable);
            return db.ExistsSql(sql, new { depot_id = depot_id });
        }

        public DbArray CheckQuotaNumsWithFHNums(DbFactory db, string quota_id, string vregion_id, string vfh_id)
        {
            // OBJECT_ID gives NULL when a temp table is absent, so each DROP runs only when the
            // table is left over in the session. The batch can then run again on the same
            // connection.
            string sql = string.Format(@"

--明细数据
IF OBJECT_ID('tempdb..#tmp_data')<>0 DROP TABLE #tmp_data;
SELECT a.id,cast('' as varchar(50)) as code, main.itemtype,main.depot_id,a.clothing_id,a.nums as bc_nums,cast(0 as int) as fh_nums
into #tmp_data
FROM U_QUOTASUB A(NOLOCK)
left join u_quota main(nolock) on a.code=main.id
WHERE main.id=@quota_id

--二级分货的数量
IF OBJECT_ID('tempdb..#tmp_second')<>0 DROP TABLE #tmp_second;
select a.code,b.itemtype,b.depot_id,b.clothing_id,sum(nums) as fh_nums
into #tmp_second
from c_hr_second_fh a inner join c_hr_second_fhsub b on a.id=b.code
where a.id=@vfh_id
group by a.code,b.itemtype,b.clothing_id,b.depot_id

--更新数据
update a set a.fh_nums=b.fh_nums,a.code=b.code
from #tmp_data a left join #tmp_second b on (a.itemtype=b.itemtype and a.depot_id=b.depot_id and a.clothing_id=b.clothing_id)

SELECT 
a.id,a.code,a.itemtype,dpt.depotid,dpt.s_name as depotname,c.clothingid,d.styleid,d.s_name as stylename,c.clothingid,e.colorid,e.colorname,f.sizeid,f.sizename,
isnull(a.bc_nums,0) as bc_nums,isnull(a.fh_nums,0) as fh_nums,ISNULL(a.bc_nums,0)-ISNULL(a.fh_nums,0) as cy_nums
from #tmp_data a
LEFT JOIN B_CLOTHING C(NOLOCK) ON A.CLOTHING_ID=C.ID
LEFT JOIN b_style d(nolock) ON c.style_id=d.id
LEFT JOIN B_COLOR e(NOLOCK) ON c.color_id=e.id
LEFT JOIN B_SIZE f(NOLOCK) ON c.size_id=f.id
left join view_fhorder px on a.itemtype=px.itemtype
left join b_depot dpt on dpt.id=a.depot_id
WHERE ISNULL(a.bc_nums,0)>ISNULL(a.fh_nums,0)
ORDER BY px.showorder,d.styleid,e.colorid,f.showorder
;
");
            return db.Query(sql, new { quota_id = quota_id, vregion_id = vregion_id, vfh_id = vfh_id });
        }

        /// <summary>
        /// Compares quota lines with the region's kf_num in c_hr_b_stock, copied into sjkf_nums.
        /// When calc_sjkf is exactly '1', nums of other unconfirmed quotas of the same region with
        /// vfh_id &gt; 0 are subtracted; any other value skips that step. The current quota is
        /// excluded so its own lines are not deducted. Example: bc_nums 10, kf_num 8 and 3 held by
        /// drafts gives sjkf_nums 5, so the row is returned with cy_nums 5.
        /// </summary>
        public DbArray CheckRegionSJKFStock(DbFactory db, string quota_id, string vregion_id,string calc_sjkf)
        {
            string sql = string.Format(@"

--明细数据
IF OBJECT_ID('tempdb..#tmp_data')<>0 DROP TABLE #tmp_data;
SELECT a.id,a.clothing_id,a.nums as bc_nums,cast(0 as int) as sjkf_nums
into #tmp_data
FROM U_QUOTASUB A(NOLOCK)
left join u_quota main(nolock) on a.code=main.id
WHERE main.id=@quota_id

--区域数量
IF OBJECT_ID('tempdb..#tmp_region')<>0 DROP TABLE #tmp_region;
select a.clothing_id,a.kf_num as sjkf_nums
into #tmp_region
from c_hr_b_stock a
where a.depot_id=@vregion_id
and exists(select 1 from #tmp_data aa where aa.clothing_id=a.clothing_id)

--更新数据
update a set a.sjkf_nums=b.sjkf_nums
from #tmp_data a left join #tmp_region b on (a.clothing_id=b.clothing_id)

--是否包含未登账的配货单数量
if @calc_sjkf='1'
begin
    --由虚拟分货产生的草稿的配货单占用二级可分
    if object_id('tempdb..#temp_zy')<>0 drop table #temp_zy;
    select b.clothing_id,sum(b.nums) as zy_num into #temp_zy
    from u_quota a (nolock) 
    inner join u_quotasub b(nolock) on a.id=b.code
    where isnull(a.sure,0)<1
    and a.vfh_id>0
    and a.vregion_id=@vregion_id
    and exists(select 1 from #tmp_data aa where aa.clothing_id=b.clothing_id)
    and a.id<>@quota_id
    group by b.clothing_id

    --更新
    update a set a.sjkf_nums=isnull(a.sjkf_nums,0)-isnull(b.zy_num,0)
    from #tmp_data a left join #temp_zy b on(a.clothing_id=b.clothing_id)
end


SELECT 
a.id,c.clothingid,d.styleid,d.s_name as stylename,c.clothingid,e.colorid,e.colorname,f.sizeid,f.sizename,
isnull(a.bc_nums,0) as bc_nums,isnull(a.sjkf_nums,0) as sjkf_nums,ISNULL(a.bc_nums,0)-ISNULL(a.sjkf_nums,0) as cy_nums
from #tmp_data a
LEFT JOIN B_CLOTHING C(NOLOCK) ON A.CLOTHING_ID=C.ID
LEFT JOIN b_style d(nolock) ON c.style_id=d.id
LEFT JOIN B_COLOR e(NOLOCK) ON c.color_id=e.id
LEFT JOIN B_SIZE f(NOLOCK) ON c.size_id=f.id
WHERE ISNULL(a.bc_nums,0)>ISNULL(a.sjkf_nums,0)
ORDER BY d.styleid,e.colorid,f.showorder
;
");
            return db.Query(sql, new { quota_id = quota_id, vregion_id = vregion_id, calc_sjkf = calc_sjkf });
        }

        /// <summary>
        /// 查询区域可分库存不足的货品
        /// </summary>
        /// <param name="db"></param>
        /// <param name="quota_id"></param>
        /// <param name="vregion_id"></param>
        /// <returns></returns>
        public DbArray CheckRegionKFStock(DbFactory db, string quota_id, string vregion_id)
        {
            // A missing c_hr_b_stock row counts as kf_num 0. Only styles in u_fh_fhstyle are
            // checked, and kf_num and nums are returned side by side for display.
            string sql = string.Format(@"SELECT 
d.styleid,d.s_name as stylename,c.clothingid,e.colorid,f.sizeid,ISNULL(b.kf_num,0) as kf_num,ISNULL(a.nums,0) as nums
FROM U_QUOTASUB A(NOLOCK)
LEFT JOIN dbo.c_hr_b_stock b(nolock) ON b.depot_id = @vregion_id AND a.clothing_id=b.clothing_id
LEFT JOIN B_CLOTHING C(NOLOCK) ON A.CLOTHING_ID=C.ID
LEFT JOIN b_style d(nolock) ON c.style_id=d.id
LEFT JOIN B_COLOR e(NOLOCK) ON c.color_id=e.id
LEFT JOIN B_SIZE f(NOLOCK) ON c.size_id=f.id
WHERE a.code=@quota_id
AND EXISTS(SELECT 1 FROM u_fh_fhstyle aa WHERE aa.style_id=d.id)
AND ISNULL(b.kf_num,0)<ISNULL(a.nums,0) and isnull(a.nums,0)<>0
ORDER BY d.styleid,e.colorid,f.showorder
;
"
                );
            return db.Query(sql, new { quota_id = quota_id, vregion_id = vregion_id });
        }

        /// <summary>
        /// 检查是否存在装箱数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool existsBox(DbFactory db, FormCheckCommon item)
        {
            // True when any row has a nonzero box_nums, NULL counting as 0. No parameters are
            // bound.
            string sql = string.Format(@"select top 1 1 
from {0} a where isnull(a.box_nums,0)<>0"
                , item.temptable);
            return db.ExistsSql(sql, null);
        }

        /// <summary>
        /// Finds the virtual region that holds the quota's depot and lists the quota's type among
        /// its d_types. d_types is a comma list, and both sides are wrapped in commas so that '1'
        /// cannot match inside '11'. Example: d_type 3 becomes ',1,', which is found in ',1,5,'. A
        /// NULL d_type is read as 0, so it searches for -2.
        /// </summary>
        public DbObject GetVRegionId(DbFactory db, string quota_id)
        {
            string sql = string.Format(@"
SELECT d.vregion_id,d.vregion_name,d.vregion_code
FROM U_QUOTA A(NOLOCK) INNER JOIN(
		SELECT aa.d_types,aa.id AS vregion_id,bb.depot_id,aa.name as vregion_name,aa.code as vregion_code
		FROM c_hr_virtual_regiondpt aa INNER JOIN c_hr_virtual_regiondptsub bb ON aa.id=bb.code
)d ON a.depot_id=d.depot_id
WHERE A.ID=@id
AND CHARINDEX(','+ CAST((ISNULL(a.d_type,0)-2) AS varchar(10)) +','  ,  ','+d.d_types+',')>0
");
            return db.QueryItem(sql, new { id = quota_id });
        }

        public bool existsBoxnums(DbFactory db, FormCheckCommon item)
        {
            // True when any row's box_nums differs from nums, with NULL read as 0 on both sides. A
            // row with box_nums 0 and nums 0 passes.
            string sql = string.Format(@"SELECT TOP 1 1 
FROM {0} a
WHERE ISNULL(a.box_nums,0) <> ISNULL(a.nums,0)"
                , item.temptable);
            return db.ExistsSql(sql, null);
        }

        /// <summary>
        /// 用于插入指定入库的计划参照
        /// 要转入指定入库的生产订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string InsertIndepotPlanRefSub(DbFactory db,string id)
        {
            // The rows are written INTO @@temptable, and the method returns sql.TableName after
            // running the batch with @id.
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            // Three UNION ALL streams place planned, other confirmed and this-bill quantities in
            // separate columns, and the sums give cy_nums = plan - others - this bill. Example:
            // plan 100, others confirmed 30 and this plan 50 give cy_nums 20. The current bill is
            // excluded from the confirmed stream so its own nums are counted only once. Only
            // clothing_ids that appear on this plan's own lines are kept.
            sql.AppendLine(@"DECLARE @cz_id BIGINT;
SELECT @cz_id = cz_id FROM dbo.u_indepotplan AS a WHERE a.id = @id;
WITH sub AS 
(
	SELECT b.clothing_id,b.nums AS plan_nums,CAST(NULL AS INT) AS in_nums,CAST(NULL AS INT) AS bd_nums
	FROM u_make AS a,dbo.u_makesub AS b 
	WHERE a.id = b.code AND a.id = @cz_id
	UNION ALL
	SELECT b.clothing_id,NULL,b.nums AS in_nums,NULL
	FROM u_indepotplan AS a,u_indepotplansub AS b 
	WHERE a.id = b.code AND a.sure > 0 AND a.cz_id= @cz_id
		AND a.id <>@id
	UNION ALL
	SELECT b.clothing_id,NULL,NULL,b.nums
	FROM u_indepotplan AS a,u_indepotplansub AS b
	WHERE a.id = b.code AND a.id = @id
	)
SELECT sub.clothing_id,SUM(sub.plan_nums) AS plan_nums,SUM(sub.in_nums) AS in_nums,SUM(sub.bd_nums) AS bd_nums,
	SUM(ISNULL(sub.plan_nums,0) - ISNULL(sub.in_nums,0) - ISNULL(sub.bd_nums,0)) AS cy_nums
INTO @@temptable
FROM sub
where exists(select 1 from u_indepotplansub AS mm(nolock) where mm.clothing_id=sub.clothing_id and mm.code=@id)
GROUP BY sub.clothing_id;");
            sql.Execute(new { id = id });
            return sql.TableName;
        }

        /// <summary>
        /// 用于插入指定入库的入库参照
        /// 参照入库计划单的数量，扣减其他已审核入库单的数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string InsertIndepotRefSub(DbFactory db, string id)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            // Same layout one level down. u_indepotplan gives the planned nums, and other
            // confirmed u_indepot bills with the same cz_id give in_nums. Example: plan 40, other
            // confirmed 25 and this bill 20 give cy_nums -5.
            sql.AppendLine(@"DECLARE @cz_id BIGINT;
SELECT @cz_id = cz_id FROM dbo.u_indepot a WHERE a.id = @id;
WITH sub AS 
(
	SELECT b.clothing_id,b.nums AS plan_nums,CAST(NULL AS INT) AS in_nums,CAST(NULL AS INT) AS bd_nums
	FROM u_indepotplan a,dbo.u_indepotplansub b 
	WHERE a.id = b.code AND a.id = @cz_id
	UNION ALL
	SELECT b.clothing_id,NULL,b.nums AS in_nums,NULL
	FROM u_indepot a,u_indepotsub b 
	WHERE a.id = b.code AND a.sure > 0 AND a.cz_id= @cz_id
		AND a.id <>@id
	UNION ALL
	SELECT b.clothing_id,NULL,NULL,b.nums
	FROM u_indepot a,u_indepotsub b 
	WHERE a.id = b.code AND a.id = @id
	)
SELECT sub.clothing_id,SUM(sub.plan_nums) AS plan_nums,SUM(sub.in_nums) AS in_nums,SUM(sub.bd_nums) AS bd_nums,
	SUM(ISNULL(sub.plan_nums,0) - ISNULL(sub.in_nums,0) - ISNULL(sub.bd_nums,0)) AS cy_nums
INTO @@temptable
FROM sub
where exists(select 1 from u_indepotsub mm(nolock) where mm.clothing_id=sub.clothing_id and mm.code=@id)
GROUP BY sub.clothing_id;
");
            sql.Execute(new { id = id });
            return sql.TableName;
        }

        public bool checkRefnum(DbFactory db, FormCheckCommon item)
        {
            // True when any row's nums exceeds ref_nums, with NULL read as 0.
            string sql = string.Format(@"select 1
from {0} a
where isnull(nums,0)>isnull(ref_nums,0)",item.temptable);
            return db.ExistsSql(sql, null);
        }

        /// <summary>
        /// 检查货品是否存在于客户已审核的大货订单中
        /// </summary>
        public bool checkIndentbh(DbFactory db, FormCheckCommon item)
        {
            // The NOT EXISTS part does not depend on the row. When the merchant's m_type is 10 or
            // 20, the result is false for every line. Otherwise it is true when any line's
            // clothing belongs to a style on one of the merchant's confirmed d_type 1 indents.
            string sql = string.Format(@"SELECT top 1 1 
	FROM  {0} a
	WHERE EXISTS(SELECT top 1 1  FROM dbo.b_clothing t1,dbo.u_indent t2,dbo.u_indentstyle t3
		WHERE t1.style_id=t3.style_id AND t2.id=t3.code AND t2.d_type = 1
			AND t2.merchant_id = @merchant_id AND t2.sure > 0
			AND a.clothing_id=t1.id)
            --加盟商与代理商进行检查
			AND NOT EXISTS(SELECT 1 FROM dbo.b_merchant t1 WHERE t1.id = @merchant_id
					AND t1.m_type IN(10,20));", item.temptable);
            return db.ExistsSql(sql, new { merchant_id = item.merchant_id });
        }

        /// <summary>
        /// 检查客户今日余额
        /// 今日余额小于送货数量时，不允许
        /// 投入订单累计占用余额
        /// </summary>
        public bool checkkySums(DbFactory db,FormCheckCommon item)
        {
            // A zero spsums returns false before any query and leaves item.result and item.data as
            // they were.
            if (item.spsums == 0) return false;
            DbObject record = getMerchantSums(db, item);
            // item.result is replaced by the fetched account record. The keys added here and
            // djkj_sums stay in it for checkdjSums.
            item.result = record;
            item.result.Add("dj_sp_sums", item.djsums + item.spsums);
            if (item.check_djkj)
            {
                // This key is added only when check_djkj is set.
                item.result.Add("djkj_zy_sums", record.GetDecimal("djkj_sums"));
            }
            item.data = JsonHelper.ModelToJson(record);
            // Example: spsums 300 and mqkyye 200 gives true, meaning the request exceeds the
            // available balance.
            return item.spsums > record.GetDecimal("mqkyye") ;
        }

        /// <summary>
        /// 检查客户可用信誉额度（含定金）
        /// 需求金额额大于信誉额度时，返回真
        /// </summary>
        public bool checkMqSums(DbFactory db, FormCheckCommon item)
        {
            // A zero spsums returns false without a query.
            if( item.spsums == 0) return false;
            DbObject record = getMerchantSums(db,item);
            item.data = JsonHelper.ModelToJson(record);
            // The limit is xyed minus mqye. Example: mqye -500 and xyed 1000 give a limit of 1500,
            // so spsums 1600 returns true and 1500 returns false.
            return item.spsums > record.GetDecimal("mqye") * -1 + record.GetDecimal("xyed");
        }

        /// <summary>
        /// 获取客户今日可用余额
        /// </summary>
        public decimal GetMerchantMqkyye(DbFactory db, string merchant_id)
        {
            // Each of these getters runs the account function again, so reading several figures
            // costs one query each.
            DbObject record = func_get_merchant_account(db, merchant_id);
            return record.GetDecimal("ky_sums");
        }
        
        /// <summary>
        /// 获取客户账户余额
        /// </summary>
        public decimal GetMerchantMqye(DbFactory db, string merchant_id)
        {
            DbObject record = func_get_merchant_account(db, merchant_id);
            return record.GetDecimal("acc_sums");
        }  
      
        /// <summary>
        /// 获取客户信誉余额
        /// </summary>
        public decimal GetMerchantXyye(DbFactory db, string merchant_id)
        {
            DbObject record = func_get_merchant_account(db, merchant_id);
            return record.GetDecimal("xy_sums");
        }

        /// <summary>
        /// 获取客户已审核的临时额度总额
        /// </summary>
        public decimal GetMerchantMqQuotaSpsums(DbFactory db, string merchant_id)
        {
            // Counts only approved records (chk_sure > 0) whose end_date is today or later.
            // quota_sums adds rows with d_type 0 and sell_sums adds rows with by_sell 1, so one
            // row can feed both. CASE has no ELSE, so a sum with no matching rows is NULL.
            string sql = @"--计算临时信誉额度
SELECT a.merchant_id,SUM(CASE a.by_sell WHEN 1 THEN a.sqsums END) AS sell_sums,
	SUM(CASE a.d_type WHEN 0 THEN a.sqsums END ) AS quota_sums
FROM dbo.u_quota_sp a
WHERE a.merchant_id = @merchant_id
	AND a.chk_sure > 0
	AND a.end_date >= CAST(GETDATE() AS DATE)
GROUP BY a.merchant_id;";
            DbObject quota = db.QueryItem(sql, new { merchant_id = merchant_id });
            return quota.GetDecimal("quota_sums");
        }
        
        /// <summary>
        /// 获取客户已审核确认销货的临时额度总额
        /// </summary>
        public decimal GetMerchantMqSellSpsums(DbFactory db, string merchant_id)
        {
            // Same query as GetMerchantMqQuotaSpsums, but the sell_sums column is returned.
            string sql = @"--计算临时信誉额度
SELECT a.merchant_id,SUM(CASE a.by_sell WHEN 1 THEN a.sqsums END) AS sell_sums,
	SUM(CASE a.d_type WHEN 0 THEN a.sqsums END ) AS quota_sums
FROM dbo.u_quota_sp a
WHERE a.merchant_id = @merchant_id
	AND a.chk_sure > 0
	AND a.end_date >= CAST(GETDATE() AS DATE)
GROUP BY a.merchant_id;";
            DbObject quota = db.QueryItem(sql, new { merchant_id = merchant_id });
            return quota.GetDecimal("sell_sums");
        }

        /// <summary>
        /// 获取分店的自定义参数包括
        /// 是否检查客户可用额度
        /// </summary>
        public DbObject getdptParams(DbFactory db,string depot_id)
        {
            // The depot's paramjson text is parsed into a DbObject, and callers read their
            // settings from that.
            DbObject dpt = db.QueryItem(@"SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new { depot_id = depot_id });
            return JsonHelper.JsonToDbObject(dpt.GetString("paramjson"));
        }

        /// <summary>
        /// 产生账户余额的业务显示余额继续使用
        /// </summary>
        private DbObject getMerchantSums(DbFactory db,FormCheckCommon item)
        {
            // ysqwpje subtracts the deposit offset from the two pending amounts. cyje is ky_sums
            // minus the request. Example: ky_sums 200 and spsums 300 give cyje -100.
            string sql = @"SELECT a.merchantid + ' '+a.s_name AS merchant_name,
		--目前余额
		a.acc_sums AS mqye,
		--目前可用余额
		a.ky_sums AS mqkyye,
		a.dj_sums AS djje,
		a.xy_sums AS xyed,
		--已申请未批金额，即配货占用=配货金额-定金扣减占用
		ISNULL(a.phwf_sums,0)+ISNULL(a.phfc_sums,0)-isnull(a.djkj_sums,0) AS ysqwpje ,
		--目前需求金额		
		@spsums mqxqje ,		
        --配货定金占用
        isnull(a.djkj_sums,0) as djkj_sums,
        ISNULL(a.ky_sums,0) - ISNULL(@spsums, 0) cyje		
        --差异金额
FROM dbo.func_get_merchant_account(@merchant_id) a";
            return db.QueryItem(sql, new { merchant_id = item.merchant_id, spsums = item.spsums });
        }

        /// <summary>
        /// 直接调用客户账户函数
        /// </summary>
        /// <returns></returns>
        private DbObject func_get_merchant_account(DbFactory db, string merchant_id)
        {
            // Returns every column of the account function unchanged. Callers read ky_sums,
            // acc_sums and xy_sums from it.
            string sql = @"SELECT * FROM dbo.func_get_merchant_account(@merchant_id)";
            return db.QueryItem(sql, new { merchant_id = merchant_id });
        }

        /// <summary>
        /// 检查主单表中的明细货品表中的数量小于0的有
        /// 返回-1表示有
        /// </summary>
        public int chkIndentsubNumsLessthanZero(DbBase db, string billId)
        {
            // Returns -1 when at least one line of the bill has negative nums, otherwise 0. db
            // must be a DbFactory at run time, or the cast throws InvalidCastException.
            string sql = @"SELECT COUNT(*) AS c_count
FROM u_indentsub WHERE code = @code
    AND ISNULL(nums,0) < 0 ";
            DbObject record = ((DbFactory)db).QueryItem(sql, new { code = billId });
            return record.GetInt32("c_count") > 0 ? -1 : 0;
        }

        /// <summary>
        /// 检查主单表中的明细货品表中的数量小于0的有
        /// 返回-1表示有
        /// </summary>
        public int chkOutindentsetsubNumsLessthanZero(DbBase db, string billId)
        {
            // Same rule as chkIndentsubNumsLessthanZero, applied to u_outindentsetsub lines.
            string sql = @"SELECT COUNT(*) AS c_count
FROM u_outindentsetsub WHERE code = @code
    AND ISNULL(nums,0) < 0 ";
            DbObject record = ((DbFactory)db).QueryItem(sql, new { code = billId });
            return record.GetInt32("c_count") > 0 ? -1 : 0;
        }

        /// <summary>
        /// 统计订单中属于分货款式的款式数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        public int chkIndentStyleInFHStyle(DbFactory db, string billId)
        {
            // Counts only u_fh_fhstyle entries with states 1. A bill with no such styles returns
            // 0.
            string sql = @"SELECT 
COUNT(1) AS c_count
FROM u_indentstyle a 
WHERE a.code = @code
AND exists (select 1 from u_fh_fhstyle aa where aa.style_id=a.style_id and aa.states=1)
";
            DbObject record = db.QueryItem(sql, new { code = billId });
            return record.GetInt32("c_count");
        }

        public DbArray chkQuotaStyleInVirtualFHStyle(DbFactory db, string billId)
        {
            // A list version of chkIndentStyleInFHStyle for quota styles, with each style's
            // styleid and s_name.
            string sql = @"SELECT 
A.style_id,b.styleid,b.s_name as stylename
FROM u_quotastyle a INNER JOIN b_style b on a.style_id=b.id
WHERE a.code = @code
AND exists (select 1 from u_fh_fhstyle aa where aa.style_id=a.style_id and aa.states=1)
";
            return db.Query(sql, new { code = billId });
        }

        public DbObject CheckIsFHdpt(DbFactory db, string id)
        {
            // The INNER JOIN yields a row only when the quota's setdepot_id is listed in
            // u_fh_fhdpt.
            string sql = @"
SELECT 
a.setdepot_id
FROM u_quota a INNER JOIN u_fh_fhdpt b on a.setdepot_id=b.depot_id
WHERE a.id = @id
";
            return db.QueryItem(sql, new { id = id });
        }

        public bool checkdjSums(DbFactory db, FormCheckCommon item)
        {
            // A zero djsums returns false without touching item.result.
            if (item.djsums == 0) return false;

            DbObject record = getMerchantSumsDJ(db, item);
            item.result.Add("mch_djye", record.GetDecimal("djsums"));
            // The usable deposit is the balance minus the djkj_sums that checkkySums stored in
            // item.result. Example: balance 1000 and djkj_sums 200 give 800, so a djsums of 900
            // returns true.
            item.result.Add("mch_djye_sums", record.GetDecimal("djsums") - item.result.GetDecimal("djkj_sums"));
            item.result.Add("mch_djsp_sums", item.djsums);
            item.result.Add("mch_djcy_sums", record.GetDecimal("djsums") - item.djsums);
            // The rate is formatted with two decimals and a percent sign, for example 12.5 becomes
            // "12.50%".
            item.result.Add("mch_djkj_rate", item.djkj_rate.ToString("F2") + "%");
            return item.djsums > item.result.GetDecimal("mch_djye_sums");
        }

        /// <summary>
        /// 获取客户的定金余额
        /// </summary>
        private DbObject getMerchantSumsDJ(DbFactory db, FormCheckCommon item)
        {
            // The sign is flipped so that money held shows as positive. Example: yfsums 100 and
            // yssums 300 give djsums 200. Only confirmed d_type 1 records of the merchant are
            // counted.
            string sql = @"--计算指定结算方的定金余额=应收-已收，负数表有示钱
SELECT a.merchant_id,-1 * SUM(ISNULL(b.yfsums,0) - ISNULL(b.yssums,0)) AS djsums 
FROM dbo.u_certmch a,u_certsub b 
WHERE a.id = b.code AND a.sure > 0
	AND a.merchant_id = @merchant_id
	AND a.d_type = 1
GROUP BY a.merchant_id";
            return db.QueryItem(sql, new { merchant_id = item.merchant_id });
        }
    }
}
