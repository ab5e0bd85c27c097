/*
 * Builds T-SQL text and runs it through a DbFactory, binding each value as a named parameter from
 * an anonymous object. Results come back as one row (DbObject), a row set (DbArray), a value read
 * from a row, or the name of a table filled through SqlBuilderEntity. The two large scripts work
 * out how much a top-level settlement merchant can still return. One groups by shipping type,
 * return type and sales type and returns one summary row. The other groups the request's items by
 * year, season and category and returns a status for each group. The remaining methods look up
 * single documents, balances or a depot lock date, or test sell lines for negative quantities. The
 * methods share no state, and each call stands on its own.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// 单据检查服务层
    /// </summary>
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// 退货申请检查结算方剩余可退金额等信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id">退货申请单Id</param>
        /// <param name="merchant_id">一级结算方merchantid</param>
		public DbObject CheckOCSums(DbFactory db, string id, string merchant_id, string fh_typename, string th_typename, string salestype)
        {
            // The script fills #mchsums in a fixed order, each step matched on merchant, shipping
            // type, return type and sales type. It seeds one row for each pairing of a
            // c_myn_oc_type row with a b_looksub row of code 3010. It then sets type_sums from
            // confirmed shipments of child merchants (backrate percent × nums × s_price),
            // subtracts returns, adds adjustments and caps the result. Rows no shipment matches
            // keep NULL, stay NULL, and drop out of SUM. Example: 1000 shipped at backrate 30
            // gives 300, minus 50 returned, plus 20 adjusted is 270; valid-period shipments of 180
            // plus 20 cap it at 200.
            string sql = @"
--结算方金额信息
IF OBJECT_ID('tempdb..#res')<>0 DROP TABLE #res;
CREATE TABLE #res
(
    merchant_id BIGINT NOT NULL,--一级结算方
    total_sums DECIMAL(18,6),--客户可退金额
    type_sums DECIMAL(18,6),--类型可退金额
    q_sums DECIMAL(18,6),--审批占用金额
    bill_sums DECIMAL(18,6),--本单金额
)

--结算方金额信息
IF OBJECT_ID('tempdb..#mchsums')<>0 DROP TABLE #mchsums;
CREATE TABLE #mchsums
(
    merchant_id BIGINT NOT NULL,--一级结算方
    fh_typename VARCHAR(50),
	th_typename VARCHAR(50),
	salestype VARCHAR(50),
    type_sums DECIMAL(18,6),--类型可退金额
    q_sums DECIMAL(18,6),--审批占用金额
)

INSERT INTO #mchsums(merchant_id,fh_typename,th_typename,salestype)
SELECT @merchant_id,aa.fh_typename,aa.th_typename,bb.[name]
FROM c_myn_oc_type aa,b_looksub bb
WHERE bb.code=3010

--发货金额
UPDATE aa SET aa.type_sums=ISNULL(bb.type_sums,0)
FROM #mchsums aa INNER JOIN (
	SELECT @merchant_id AS merchant_id,a.selltype AS fh_typename,t.th_typename,a.salestype,SUM((ISNULL(a.backrate,0)/100.0)*b.nums*b.s_price) AS type_sums 
	FROM u_sell a (NOLOCK) 
	INNER JOIN u_sellstyle sty (NOLOCK) ON a.id=sty.code
	INNER JOIN c_myn_oc_style oc (NOLOCK) ON sty.style_id=oc.style_id
	INNER JOIN u_sellsub b (NOLOCK) ON (a.id=b.code AND b.style_code=sty.id)
	INNER JOIN b_merchant c (NOLOCK) ON a.merchant_id=c.id
	LEFT JOIN c_myn_oc_type t ON a.selltype=t.fh_typename
	WHERE a.sure>0 
	AND c.parentid=@merchant_id
	AND a.sure_date <=GETDATE()
	GROUP BY a.selltype,t.th_typename,a.salestype
)bb ON aa.merchant_id=bb.merchant_id AND aa.fh_typename=bb.fh_typename AND aa.th_typename=bb.th_typename AND aa.salestype=bb.salestype

--退货金额
UPDATE aa SET aa.type_sums=aa.type_sums-ISNULL(bb.type_sums,0)
FROM #mchsums aa INNER JOIN (
	SELECT @merchant_id AS merchant_id,t.fh_typename,a.selltype as th_typename,a.salestype,SUM(b.nums*b.s_price) AS type_sums 
	FROM u_outindentset a (NOLOCK) 
	INNER JOIN u_outindentsetstyle sty (NOLOCK) ON a.id=sty.code
	INNER JOIN c_myn_oc_style oc (NOLOCK) ON sty.style_id=oc.style_id
	INNER JOIN u_outindentsetsub b (NOLOCK) ON (a.id=b.code AND b.style_code=sty.id)
	INNER JOIN b_merchant c (NOLOCK) ON a.setmerchant_id=c.id
	LEFT JOIN c_myn_oc_type t ON a.selltype=t.th_typename
	WHERE a.sure>0 
	AND c.parentid=@merchant_id
	AND a.sure_date <=GETDATE()
	GROUP BY t.fh_typename,a.selltype,a.salestype
)bb ON aa.merchant_id=bb.merchant_id AND aa.fh_typename=bb.fh_typename AND aa.th_typename=bb.th_typename AND aa.salestype=bb.salestype

--调整金额
UPDATE aa SET aa.type_sums=aa.type_sums+ISNULL(bb.tz_sums,0)
FROM #mchsums aa INNER JOIN (
	SELECT b.merchant_id,a.fh_typename,c.th_typename,a.salestype,SUM(b.sums) AS tz_sums
	FROM c_myn_oc_sums_change a
	INNER JOIN c_myn_oc_sums_changesub b on a.id=b.code
	LEFT JOIN c_myn_oc_type c ON a.fh_typename=c.fh_typename
	WHERE b.merchant_id=@merchant_id
	AND a.sure_date <=GETDATE()
	GROUP BY b.merchant_id,a.fh_typename,c.th_typename,a.salestype
)bb ON aa.merchant_id=bb.merchant_id AND aa.fh_typename=bb.fh_typename AND aa.th_typename=bb.th_typename AND aa.salestype=bb.salestype

--MIN(type_sums,有效期内的发货金额*退货率+调整金额)
UPDATE aa 
SET aa.type_sums=CASE WHEN aa.type_sums>ISNULL(bb.sums,0) THEN ISNULL(bb.sums,0) ELSE aa.type_sums END
FROM #mchsums aa INNER JOIN (

	SELECT mm.merchant_id,mm.fh_typename,mm.th_typename,mm.salestype,SUM(sums) AS sums
	FROM(
		SELECT @merchant_id AS merchant_id,a.selltype AS fh_typename,t.th_typename,a.salestype,SUM((ISNULL(a.backrate,0)/100.0)*b.nums*b.s_price) AS sums 
		FROM u_sell a (NOLOCK) 
		INNER JOIN u_sellstyle sty (NOLOCK) ON a.id=sty.code
		INNER JOIN c_myn_oc_style oc (NOLOCK) ON sty.style_id=oc.style_id
		INNER JOIN u_sellsub b (NOLOCK) ON (a.id=b.code AND b.style_code=sty.id)
		INNER JOIN b_merchant c (NOLOCK) ON a.merchant_id=c.id
		LEFT JOIN c_myn_oc_type t ON a.selltype=t.fh_typename
		WHERE a.sure>0 
		AND c.parentid=@merchant_id
		AND a.sure_date <=GETDATE()
		AND sty.sums_enddate>=GETDATE()
		GROUP BY a.selltype,t.th_typename,a.salestype

		UNION ALL

		SELECT b.merchant_id,a.fh_typename,c.th_typename,a.salestype,SUM(b.sums) AS sums
		FROM c_myn_oc_sums_change a
		INNER JOIN c_myn_oc_sums_changesub b on a.id=b.code
		LEFT JOIN c_myn_oc_type c ON a.fh_typename=c.fh_typename
		WHERE b.merchant_id=@merchant_id
		AND a.sure_date <=GETDATE()
		GROUP BY b.merchant_id,a.fh_typename,c.th_typename,a.salestype
	)mm GROUP BY mm.merchant_id,mm.fh_typename,mm.th_typename,mm.salestype
)bb ON aa.merchant_id=bb.merchant_id AND aa.fh_typename=bb.fh_typename AND aa.th_typename=bb.th_typename AND aa.salestype=bb.salestype


--占用金额
UPDATE aa SET aa.type_sums=aa.type_sums-ISNULL(bb.q_sums,0),aa.q_sums=ISNULL(bb.q_sums,0)
FROM #mchsums aa INNER JOIN (
	SELECT a.parentid AS merchant_id,c.fh_typename,a.selltype as th_typename,a.salestype,
	SUM(CASE a.ov_sure WHEN 1 THEN 0 ELSE ISNULL(a.s_price,0)*(ISNULL(a.chk_nums,0)-ISNULL(a.thfh_nums,0)) END) AS q_sums  
	FROM(
		--审批单
		SELECT a.sure_date,c.parentid,a.selltype,a.salestype,b.clothing_id,b.s_price,b.nums AS chk_nums,0 AS thfh_nums,isnull(a.ov_sure,0) as ov_sure
		FROM u_outindentchk a (NOLOCK),u_outindentchksub b (NOLOCK),b_merchant c (NOLOCK)
		WHERE a.id = b.code AND a.setmerchant_id=c.id AND a.sure > 0
		UNION ALL
		--参照审批单退货发货
		SELECT a.sure_date,c.parentid,a.selltype,a.salestype,b.clothing_id,b.s_price,0 AS chk_nums,b.nums AS thfh_nums,isnull(t1.ov_sure,0) as ov_sure
		FROM u_outindentchk t1 (NOLOCK),dbo.u_outindentset a (NOLOCK),dbo.u_outindentsetsub b (NOLOCK),b_merchant c (NOLOCK)
		WHERE t1.id = a.cz_id AND a.setmerchant_id=c.id AND a.id = b.code AND a.sure >0
	)a
	INNER JOIN b_clothing clo (NOLOCK) ON a.clothing_id=clo.id
	INNER JOIN c_myn_oc_style oc (NOLOCK) ON clo.style_id=oc.style_id
	LEFT JOIN c_myn_oc_type c ON a.selltype=c.th_typename
	WHERE a.parentid=@merchant_id
	AND a.sure_date <=GETDATE()
	GROUP BY a.parentid,c.fh_typename,a.selltype,a.salestype
)bb ON aa.merchant_id=bb.merchant_id AND aa.fh_typename=bb.fh_typename AND aa.th_typename=bb.th_typename AND aa.salestype=bb.salestype

INSERT INTO #res(merchant_id,total_sums)
SELECT @merchant_id,SUM(type_sums)
FROM #mchsums;

UPDATE a SET a.type_sums=ISNULL(B.type_sums,0),a.q_sums=ISNULL(B.q_sums,0)
FROM #res a LEFT JOIN #mchsums b 
ON b.fh_typename=@fh_typename AND b.th_typename=@th_typename AND b.salestype=@salestype;

UPDATE a SET a.bill_sums=ISNULL(B.bill_sums,0)
FROM #res a LEFT JOIN 
(
    SELECT SUM(aa.nums*aa.s_price) AS bill_sums
    FROM U_OUTINDENTCHKSUB aa
    WHERE aa.code=@id
)b ON 1=1

SELECT * FROM #res;
";
            // Occupancy counts unclosed approvals (ov_sure not 1) at s_price × (approved −
            // returned or shipped against them). For example, 10 approved at 15 with 4 handled
            // gives q_sums 90 and cuts type_sums from 200 to 110. #res holds one row. Its
            // total_sums sums every combination, while type_sums and q_sums come from the
            // combination named by fh_typename, th_typename and salestype, or are 0 when none
            // matches. Its bill_sums totals nums × s_price of approval lines whose code is id; ON
            // 1=1 works because that aggregate yields one row, whose NULL for no lines becomes 0.
            return db.QueryItem(sql, new { id, merchant_id, fh_typename, th_typename, salestype });
        }

        /// <summary>
        /// 退货申请单检查结算方剩余可退金额等信息(按订货季)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id">退货申请单Id</param>
        /// <param name="merchant_id">一级结算方merchantid</param>
		public DbArray CheckOCSumsAYJY(DbFactory db, string id, string merchant_id, string selltype, string ope_date)
        {
            // #data holds one row for each year, season and category (st_year, st_month, st_dl) of
            // this request's approval lines, with the request's own quantity and amount and the
            // merchant's rate row. states starts at 1 when a rate row exists and at 0 otherwise,
            // and every later step touches only rows with states > 0, so groups without rates end
            // at 0. Shipments count only sell documents that trace through u_quota back to an
            // indent with d_type 0. Returned totals add closed approvals (actual return quantity
            // less difference quantities from d_type -1 sell documents) to unclosed approvals at
            // full quantity. '换货退货' feeds the dj columns and '跨季退货' the kj columns.
            string sql = @"
--结算方+年份+季节+大类
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;
CREATE TABLE #data
(
    states int,                 --1可退 -1不可退 0可退(未设置退货率)
    states_text varchar(200),   --状态描述 
    merchant_id BIGINT NOT NULL,--一级结算方
    st_year VARCHAR(50),        --年份
	st_month VARCHAR(50),       --季节
	st_dl VARCHAR(50),          --大类
    dh_nums int,                --订货数量
    dh_sums DECIMAL(18,6),      --订货金额
    fh_nums int,                --订货发货数量(订货发货)
    fh_sums DECIMAL(18,6),      --订货发货金额(订货发货)
    begdate1 date,
    enddate1 date,
    rate1 decimal(18,6),
    begdate2 date,
    enddate2 date,
    rate2 decimal(18,6),
    total_nums int,             --总可退数量
    total_sums DECIMAL(18,6),   --总可退金额
    totalsykt_sums DECIMAL(18,6),--总剩余可退金额
    djkt_nums int,              --当季可退数量
    djkt_sums DECIMAL(18,6),    --当季可退金额
    kjkt_nums int,              --跨季可退数量
    kjkt_sums DECIMAL(18,6),    --跨季可退金额
    djyt_nums int,              --当季已退数量
    djyt_sums DECIMAL(18,6),    --当季已退金额
    kjyt_nums int,              --跨季已退数量
    kjyt_sums DECIMAL(18,6),    --跨季已退金额
    djsykt_nums int,            --当季剩余可退数量
    djsykt_sums DECIMAL(18,6),  --当季剩余可退金额
    kjsykt_nums int,            --跨季剩余可退数量
    kjsykt_sums DECIMAL(18,6),  --跨季剩余可退金额
    bc_nums int,                --本单数量
    bc_sums DECIMAL(18,6),      --本单金额
)

--基础数据(本单)
INSERT INTO #data(states,merchant_id,st_year,st_month,st_dl,begdate1,enddate1,rate1,begdate2,enddate2,rate2,bc_nums,bc_sums)
SELECT 
case when dd.id is null then 0 else 1 end,
@merchant_id,cc.st_year,cc.st_month,cc.st_dl,dd.begdate1,dd.enddate1,dd.rate1,dd.begdate2,dd.enddate2,dd.rate2,sum(aa.nums),sum(aa.nums*aa.s_price)
FROM u_outindentchksub aa 
inner join b_clothing bb(nolock) on aa.clothing_id=bb.id
inner join b_style cc(nolock) on bb.style_id=cc.id
left join c_ay_outindent_rate dd(nolock) on(dd.merchant_id=@merchant_id and dd.st_year=cc.st_year and dd.st_month=cc.st_month and dd.st_dl=cc.st_dl)
WHERE aa.code=@id
group by cc.st_year,cc.st_month,cc.st_dl,dd.begdate1,dd.id,dd.enddate1,dd.rate1,dd.begdate2,dd.enddate2,dd.rate2

--订货信息
IF OBJECT_ID('tempdb..#data_dh')<>0 DROP TABLE #data_dh;
select @merchant_id as merchant_id,cc.st_year,cc.st_month,cc.st_dl,sum(ss.nums) as dh_nums,sum(ss.nums*ss.s_price) as dh_sums
into #data_dh
from u_indent aa (nolock)
inner join u_indentsub ss (nolock) on aa.id=ss.code
left join b_clothing bb(nolock) on ss.clothing_id=bb.id
left join b_style cc(nolock) on bb.style_id=cc.id
where aa.merchant_id=@merchant_id and aa.sure>0
and exists(select 1 from #data m where m.st_year=cc.st_year and m.st_month=cc.st_month and m.st_dl=cc.st_dl and m.states>0)
group by cc.st_year,cc.st_month,cc.st_dl

--更新订货信息
update a set a.dh_nums=b.dh_nums,a.dh_sums=b.dh_sums from #data a left join #data_dh b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.st_dl=b.st_dl)

--订货发货信息
IF OBJECT_ID('tempdb..#data_fh')<>0 DROP TABLE #data_fh;
select @merchant_id as merchant_id,cc.st_year,cc.st_month,cc.st_dl,sum(ss.nums) as fh_nums,sum(ss.nums*ss.s_price) as fh_sums
into #data_fh
from u_sell aa (nolock)
inner join u_sellsub ss (nolock) on aa.id=ss.code
left join b_clothing bb(nolock) on ss.clothing_id=bb.id
left join b_style cc(nolock) on bb.style_id=cc.id
where aa.merchant_id=@merchant_id and aa.sure>0
and exists(select 1 from #data m where m.st_year=cc.st_year and m.st_month=cc.st_month and m.st_dl=cc.st_dl and m.states>0)
and exists(select 1 from u_quota mm(nolock) inner join u_indent nn(nolock) on mm.cz_id=nn.id where nn.d_type=0 and aa.cz_id=mm.id)
group by cc.st_year,cc.st_month,cc.st_dl

--退货审批(已结案 取退货收货 排除收货差异)
IF OBJECT_ID('tempdb..#data_th')<>0 DROP TABLE #data_th;
select @merchant_id as merchant_id,cc.st_year,cc.st_month,cc.st_dl,
sum(case when chk.selltype='换货退货' then (ss.nums-isnull(ms.cy_nums,0)) else 0 end) as djth_nums,
sum(case when chk.selltype='换货退货' then (ss.nums-isnull(ms.cy_nums,0))*ss.s_price else 0 end) as djth_sums,
sum(case when chk.selltype='跨季退货' then (ss.nums-isnull(ms.cy_nums,0)) else 0 end) as kjth_nums,
sum(case when chk.selltype='跨季退货' then (ss.nums-isnull(ms.cy_nums,0))*ss.s_price else 0 end) as kjth_sums
into #data_th
from u_outindent aa (nolock)
inner join u_outindentset aaa (nolock) on aa.cz_id=aaa.id
inner join u_outindentchk chk(nolock) on aaa.cz_id=chk.id
inner join u_outindentsq sq(nolock) on chk.cz_id=sq.id
inner join u_outindentsub ss (nolock) on aa.id=ss.code
left join (
    select sm.cybill_id,sb.clothing_id,sum(sb.nums) as cy_nums
    from u_sell sm(nolock) inner join u_sellsub sb(nolock) on sm.id=sb.code
    where sm.d_type=-1 and sm.sure>0
    group by sm.cybill_id,sb.clothing_id
) ms on ms.cybill_id=aa.id and ms.clothing_id=ss.clothing_id
left join b_clothing bb(nolock) on ss.clothing_id=bb.id
left join b_style cc(nolock) on bb.style_id=cc.id
where aa.setmerchant_id=@merchant_id and aa.sure>0 and isnull(chk.ov_sure,0)=1
and sq.d_type=0
and chk.selltype IN('换货退货','跨季退货')
and exists(select 1 from #data m where m.st_year=cc.st_year and m.st_month=cc.st_month and m.st_dl=cc.st_dl and m.states>0)
group by cc.st_year,cc.st_month,cc.st_dl

--退货审批(未结案)
IF OBJECT_ID('tempdb..#data_thchk')<>0 DROP TABLE #data_thchk;
select @merchant_id as merchant_id,cc.st_year,cc.st_month,cc.st_dl,
sum(case when aa.selltype='换货退货' then ss.nums else 0 end) as djchk_nums,
sum(case when aa.selltype='换货退货' then ss.nums*ss.s_price else 0 end) as djchk_sums,
sum(case when aa.selltype='跨季退货' then ss.nums else 0 end) as kjchk_nums,
sum(case when aa.selltype='跨季退货' then ss.nums*ss.s_price else 0 end) as kjchk_sums
into #data_thchk
from u_outindentchk aa (nolock)
inner join u_outindentsq sq(nolock) on aa.cz_id=sq.id
inner join u_outindentchksub ss (nolock) on aa.id=ss.code
left join b_clothing bb(nolock) on ss.clothing_id=bb.id
left join b_style cc(nolock) on bb.style_id=cc.id
where aa.setmerchant_id=@merchant_id and aa.sure>0 and isnull(aa.ov_sure,0)=0
and sq.d_type=0
and exists(select 1 from #data m where m.st_year=cc.st_year and m.st_month=cc.st_month and m.st_dl=cc.st_dl and m.states>0)
group by cc.st_year,cc.st_month,cc.st_dl

--更新已退信息 当季/跨季总已退=退货+占用的审批
update a set a.djyt_nums=b.djth_nums,a.djyt_sums=b.djth_sums,a.kjyt_nums=b.kjth_nums,a.kjyt_sums=b.kjth_sums 
from #data a left join #data_th b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.st_dl=b.st_dl)
where a.states>0

update a set 
a.djyt_nums=isnull(a.djyt_nums,0)+isnull(b.djchk_nums,0),a.djyt_sums=isnull(a.djyt_sums,0)+isnull(b.djchk_sums,0),
a.kjyt_nums=isnull(a.kjyt_nums,0)+isnull(b.kjchk_nums,0),a.kjyt_sums=isnull(a.kjyt_sums,0)+isnull(b.kjchk_sums,0) 
from #data a left join #data_thchk b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.st_dl=b.st_dl)
where a.states>0

--更新发货信息 当季可退数量 跨季可退数量 总可退数量 都 = 发货数量
update a set a.fh_nums=b.fh_nums,a.fh_sums=b.fh_sums,a.total_nums=b.fh_nums,a.djkt_nums=b.fh_nums,a.kjkt_nums=b.fh_nums
from #data a left join #data_fh b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.st_dl=b.st_dl)
where a.states>0

--更新 当季/跨季 可退金额=退货率*订货发货金额  总可退金额=当季可退金额+跨季可退金额
update a set a.djkt_sums=a.fh_sums*a.rate1,a.kjkt_sums=a.fh_sums*a.rate2,
a.total_sums=isnull(a.fh_sums*a.rate1,0)+isnull(a.fh_sums*a.rate2,0),
a.totalsykt_sums=isnull(a.fh_sums*a.rate1+a.fh_sums*a.rate2,0)-isnull(a.djyt_sums,0)-isnull(a.kjyt_sums,0)
from #data a
where a.states>0

--更新 当季剩余可退数量  当季剩余可退金额 跨季剩余可退数量  跨季剩余可退金额
update a set 
a.djsykt_nums=isnull(a.total_nums,0)-isnull(a.djyt_nums,0)-isnull(a.kjyt_nums,0),
a.djsykt_sums=isnull(a.djkt_sums,0)-isnull(a.djyt_sums,0),
a.kjsykt_nums=isnull(a.total_nums,0)-isnull(a.kjyt_nums,0)-isnull(a.djyt_nums,0),
a.kjsykt_sums=isnull(a.kjkt_sums,0)-isnull(a.kjyt_sums,0)
from #data a
where a.states>0

--更新状态
update a set a.states=case  when (@selltype='换货退货' and (@ope_date not between a.begdate1 and a.enddate1)) then -8
                            when (@selltype='跨季退货' and (@ope_date not between a.begdate2 and a.enddate2)) then -9
                            when (@selltype='换货退货' and isnull(a.djsykt_nums,0)<isnull(a.bc_nums,0)) then -1
                            when (@selltype='换货退货' and isnull(a.djsykt_sums,0)<isnull(a.bc_sums,0)) then -2
                            when (@selltype='跨季退货' and isnull(a.kjsykt_nums,0)<isnull(a.bc_nums,0)) then -3
                            when (@selltype='跨季退货' and isnull(a.kjsykt_sums,0)<isnull(a.bc_sums,0)) then -4
                      else 1 end
from #data a
where a.states>0

--更新状态描述
update a set a.states_text=case a.states when -1 then '当季剩余可退数量不足'
                                         when -2 then '当季剩余可退金额不足'
                                         when -3 then '跨季剩余可退数量不足'
                                         when -4 then '跨季剩余可退金额不足'
                                         when -8 then '审批时间不在当季日期范围内,不可退'
                                         when -9 then '审批时间不在跨季日期范围内,不可退'
                                         when  0 then '未设置退货率,不控制'
                                         when  1 then '可退货'
                           else '不可退货' end
from #data a

SELECT a.*,b.s_name as merchantname FROM #data a inner join b_merchant b on a.merchant_id=b.id order by a.st_year,a.st_month,a.st_dl;
";
            // Both return kinds draw their remaining quantity from one pool, fh_nums less both
            // returned quantities. Amounts are split: fh_sums × rate1 less dj returns, and fh_sums
            // × rate2 less kj returns, with the rates used as plain multipliers. Example: fh_nums
            // 100, fh_sums 10000, rate1 0.2, rate2 0.1, with dj returns of 5 pieces / 500 and kj
            // returns of 3 / 300, leaves 92 pieces for either kind, 1500 dj and 700 kj. Status
            // rules run in order: date window (-8/-9), then quantity (-1/-3), then amount (-2/-4),
            // each checked against this request's bc figures. Any other selltype leaves status 1.
            // Only rows whose merchant_id exists in b_merchant come back.
            return db.Query(sql, new { id, merchant_id ,selltype,ope_date});
        }

        /// <summary>
        /// 计算配额表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="indent_id"></param>
        /// <returns></returns>
        public string setQuota(DbFactory db, string id, string indent_id)
        {
            // The builder carries the SQL text, the parameters and the TableName that the caller
            // receives.
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            // The CTE puts three sources side by side for each clothing_id. Lines of quota id
            // supply nums and box_nums. Completed quantities from func_quota_ovnums(indent_id),
            // limited to the cz_id of quota id, are subtracted. Confirmed indent lines of the
            // indent that quota id references are added. A UNION takes its column names from the
            // first branch, so the value aliased nums in the second branch lands in ref_nums.
            // Example: 50 ordered and 20 completed gives ref_nums 30. A quota with a cz_id of 0 or
            // none adds nothing to ref_nums.
            sql.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,a.nums AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_quotasub a  
	WHERE a.code=@id
    UNION ALL
	--参照单据 -已完成
    SELECT c.clothing_id,0,0,-1*sum(c.f_nums) as nums
    FROM dbo.func_quota_ovnums(@indent_id) c
	WHERE c.cz_id > 0 
            and exists(select 1 from dbo.u_quota t1 where t1.id=@id and t1.cz_id=c.cz_id and t1.cz_id>0)
    group by c.clothing_id
    UNION ALL
    /*
    SELECT c.clothing_id,0,0,-1*c.nums
	FROM dbo.u_indent a,dbo.u_quota b,u_quotasub c
	WHERE a.id=b.cz_id AND b.id=c.code
		AND EXISTS(SELECT 1 FROM dbo.u_quota t1 WHERE t1.id=@id AND t1.cz_id=a.id)
		AND b.sure>0
	UNION ALL
    */
    SELECT b.clothing_id,0,0,b.nums
	FROM dbo.u_indent a,u_indentsub b
	WHERE a.id=b.code AND a.sure>0 
		AND EXISTS(SELECT 1 FROM u_quota t1 WHERE t1.id=@id AND t1.cz_id=a.id)
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            // The SQL reads indent_id only as the argument to func_quota_ovnums.
            sql.Execute(new { id, indent_id });

            // The caller reads the per-clothing results from this table, which the SELECT ... INTO
            // @@temptable statement creates.
            return sql.TableName;
        }
        /// <summary>
        /// 单据检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="chkdate"></param>
        /// <returns></returns>
        public DbObject checkLockzmDate(DbFactory db, string depot_id, System.DateTime chkdate)
        {
            // A row comes back only when the depot has a zmlockdate on or after the day of
            // chkdate. CAST to DATE drops the time, so a lock date on the same day still matches.
            // Style 126 in char(10) keeps only the yyyy-mm-dd part of the lock date for display,
            // next to the depot code and name.
            string sql = @"SELECT depotid+' '+s_name AS depot_name,convert(char(10),zmlockdate ,126) as zmlockdate
FROM dbo.b_depot WHERE id = @depot_id
	AND zmlockdate IS NOT NULL
    AND zmlockdate >=CAST(@chkdate AS DATE)";

            // A returned row means chkdate falls on or before the depot's lock date.
            return db.QueryItem(sql, new { depot_id ,chkdate});
        }
        /// <summary>
        /// 获取报单信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getQuota(DbFactory db, string id)
        {
            // The LEFT JOINs keep the quota row even when its depot or that depot's parent
            // merchant is missing; parentid, merchantid and js_djkj_scale are then NULL.
            string sql = @"select a.*,b.parentid,c.merchantid,c.djkj_scale AS js_djkj_scale 
from u_quota a
LEFT JOIN view_b_depot b ON a.depot_id = b.id 
LEFT JOIN view_b_merchant c ON b.parentid = c.id
WHERE a.id=@id";
            // Looks the quota up by its own id only.
            return db.QueryItem(sql, new { id });
        }
        /// <summary>
        /// 获取账户类型
        /// </summary>
        /// <param name="db"></param>
        /// <param name="merchant_id">账户</param>
        /// <returns></returns>
        public int getMerchantType(DbFactory db, string merchant_id)
        {
            // Reads the m_type of the single merchant whose id matches.
            string sql = @"select m_type from b_merchant(nolock) where id = @merchant_id";
            // The type is read as an Int32 from the m_type column of the returned row.
            return db.QueryItem(sql, new { merchant_id }).GetInt32("m_type");
        }
        /// <summary>
        /// 获取收货单信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getIndepot(DbFactory db, string id)
        {
            // The comma join acts as an inner join, so a receiving document whose depot_id matches
            // no b_depot row returns nothing.
            string sql = @"select a.*,b.parentid 
from u_indepot a,dbo.b_depot b 
WHERE a.depot_id = b.id AND a.id=@id";
            // The document's columns come back with the depot's parentid added.
            return db.QueryItem(sql, new { id });
        }
        /// <summary>
        /// 获取发货单信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getOutdepot(DbFactory db, string id)
        {
            // As with the receiving lookup, a dispatch document whose depot has no b_depot row
            // returns nothing.
            string sql = @"select a.*,b.parentid 
from u_outdepot a,dbo.b_depot b 
WHERE a.depot_id = b.id AND a.id=@id";
            // The document's columns come back with the depot's parentid added.
            return db.QueryItem(sql, new { id });
        }
        /// <summary>
        /// 获取批发商保证金
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getMerchantCert(DbFactory db, string id)
        {
            // bcye is yfsums minus yssums, with NULLs taken as 0: yfsums 500 and yssums 200 give
            // 300.
            string sql = @"SELECT A.[id],A.[merchant_id],ISNULL(yfsums,0)-ISNULL(yssums,0) AS bcye FROM view_u_certmch a WHERE a.id=@id";
            // The view row is matched on the document id, not on the merchant.
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 获取批发商期末定金
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getMerchantqmdj(DbFactory db, string id)
        {
            // Sums yfsums − yssums over the lines of every confirmed d_type 1 document of the
            // merchant and returns the absolute value, so a net −300 and a net 300 both give qmdj
            // 300. Grouping by merchant_id gives one row when the merchant has such documents and
            // none otherwise.
            string sql = @"SELECT a.merchant_id, (CASE WHEN SUM(ISNULL(b.yfsums, 0) - ISNULL(b.yssums, 0)) < 0 THEN ABS(SUM(ISNULL(b.yfsums, 0) - ISNULL(b.yssums, 0))) ELSE
								 SUM(ISNULL(b.yfsums, 0) - ISNULL(b.yssums, 0)) END) AS qmdj
FROM dbo.view_u_certmch a
INNER JOIN dbo.view_u_certsub b ON a.id = b.code
WHERE a.d_type = 1 AND a.sure > 0 AND a.[merchant_id] = @id
GROUP BY a.merchant_id;";
            // Here id carries a merchant id, compared with merchant_id rather than a document id.
            return db.QueryItem(sql, new { id } );
        }
		/// <summary>
		/// 获取批发商账户期末定金
		/// </summary>
		/// <param name="db"></param>
		/// <param name="merchant_id"></param>
		/// <returns></returns>
		public DbObject getMerchantqmAccount(DbFactory db, string merchant_id)
        {
            // Only the listed formtype values count toward qmsums. An aggregate without GROUP BY
            // yields one row even when nothing matches, with qmsums NULL in that case.
            string sql = @"SELECT SUM(ISNULL(yfsums,0) - ISNULL(yssums,0)) AS qmsums FROM view_merchant_account_data where formtype IN (0,1,2,4,8) AND merchant_id = @merchant_id";
            // The caller gets that single row, which holds the merchant's summed balance.
            return db.QueryItem(sql, new { merchant_id });
        }

        /// <summary>
        /// 检查发货单是否存在小于0的数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id">单据ID</param>
        /// <returns></returns>
        public bool checkSellsubZero(DbFactory db, string id)
        {
            // COUNT(*) yields exactly one row, so c_count is present even for a document with no
            // lines. Lines with NULL nums count as 0 and are not treated as negative.
            var rs = db.QueryItem("SELECT COUNT(*) AS c_count\r\nFROM dbo.u_sellsub WHERE code = @code\r\n\tAND ISNULL(nums,0) < 0", new { code = id });
            // True when at least one line of the sell document has a quantity below zero.
            return rs.GetInt32("c_count") > 0;
        }
    }
}
