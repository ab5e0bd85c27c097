/*
 * Checks whether a supplier-return bill stays within its allowed return limits, and loads the
 * header rows those checks need. BBCheckOCSumsByRate compares a bill's amount per style year and
 * season with a rate-scaled share of the shipped amount, then tests each SKU's quantity.
 * CheckOCNums tests per-SKU quantity for an approval against shipments, returns, adjustments and
 * holds. GetChkInfo and GetSqInfo read the same header columns from the approval and application
 * tables, and CheckOutindentControlSetting reads the shipping and return type pairing for an
 * approval. Each method builds one SQL batch, binds an anonymous parameter object, runs it through
 * the passed DbFactory and touches no fields.
 */
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Domain.DataAccess.business
{
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// 按退货率参数校验可退金额及SKU可退数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id">单据id</param>
        /// <param name="merchant_id">一级结算方</param>
        /// <param name="date">日期</param>
        /// <param name="tableName">单据明细表名</param>
        /// <param name="selltype">发货类型</param>
        /// <returns></returns>
        public DbArray BBCheckOCSumsByRate(DbFactory db,string id, string merchant_id, string date, string tableName, string selltype)
        {
            #region
            // tableName is inserted as {0} by string.Format, so it must be a detail table with
            // code, clothing_id, nums and s_price columns. The batch builds one #data row per
            // style year and season of the bill and takes rate rows and confirmed u_sell totals.
            // It counts returned as received returns, plus open-approval holds, plus closed
            // approvals whose return sets have no confirmed u_outindent. It then sets allowed
            // amount to shipped amount times rate minus returned amount. Example: 10000 at rate
            // 0.3 gives 3000; minus 1200 returned leaves 1800, so a bill of 2000 is short. With no
            // rate row, the allowed amount is 0 minus returned.
            string sql = string.Format(@"
--结算方+年份+季节
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;
CREATE TABLE #data
(
    states int,                 --0初始状态 1可退 -1不可退
    states_text varchar(200),   --状态描述 
    model_type int,             --控制模式 1退货率参数
    merchant_id BIGINT NOT NULL,--一级结算方
    st_year VARCHAR(50),        --年份
	st_month VARCHAR(50),       --季节
	fh_selltype VARCHAR(50),    --发货类型
    fh_nums int,                --发货数量
    fh_spsums DECIMAL(18,6),    --发货金额
    th_nums int,                --已退数量
    th_spsums DECIMAL(18,6),    --已退金额
    kt_spsums DECIMAL(18,6),    --可退金额
    bc_nums int,                --本单数量
    bc_spsums DECIMAL(18,6),    --本单金额
    sku_overnums int,           --SKU超出数量
    clothingid varchar(50),
    styleid varchar(50),
    colorid varchar(50),
    sizeid varchar(50),
)

--基础数据(本单)
INSERT INTO #data(states,model_type,merchant_id,st_year,st_month,fh_selltype,bc_nums,bc_spsums)
SELECT 0,1,@merchant_id,cc.st_year,cc.st_dh_month,@selltype,sum(aa.nums),sum(aa.nums*aa.s_price)
FROM {0} aa 
inner join b_clothing bb(nolock) on aa.clothing_id=bb.id
inner join b_style cc(nolock) on bb.style_id=cc.id
WHERE aa.code=@code
group by cc.st_year,cc.st_dh_month

--走退货率参数的 客户+年份+季节+发货类型
IF OBJECT_ID('tempdb..#data_first')<>0 DROP TABLE #data_first;
select aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype,aa.rate,
cast(0 as int) as fh_nums,
cast(0 as decimal(18,6)) as fh_spsums,
cast(0 as decimal(18,6)) as kt_spsums
into #data_first
from c_bb_outindent_rate aa inner join #data bb on(aa.merchant_id=@merchant_id and aa.st_year=bb.st_year and aa.st_month=bb.st_month and aa.fh_selltype=bb.fh_selltype)

--发货信息(model_type=1)
IF OBJECT_ID('tempdb..#data_fh')<>0 DROP TABLE #data_fh;
select bb.id as clothing_id,@merchant_id as merchant_id,cc.st_year,cc.st_dh_month as st_month,aa.selltype,sum(ss.nums) as fh_nums,sum(ss.nums*ss.s_price) as fh_spsums
into #data_fh
from u_sell aa (nolock)
inner join u_sellsub ss (nolock) on aa.id=ss.code
inner join b_clothing bb(nolock) on ss.clothing_id=bb.id
inner join b_style cc(nolock) on bb.style_id=cc.id
inner join #data_first dd on (dd.st_year=cc.st_year and dd.st_month=cc.st_dh_month and aa.selltype=dd.fh_selltype)
where aa.merchant_id=@merchant_id and aa.sure>0
group by bb.id,cc.st_year,cc.st_dh_month,aa.selltype


update a set a.fh_nums=b.fh_nums,a.fh_spsums=b.fh_spsums 
from #data_first a inner join
(
	SELECT AA.ST_YEAR,AA.ST_MONTH,AA.SELLTYPE,SUM(AA.FH_NUMS) AS FH_NUMS,SUM(AA.FH_SPSUMS) AS FH_SPSUMS
	FROM #data_fh AA
	GROUP BY AA.ST_YEAR,AA.ST_MONTH,AA.SELLTYPE
)
b on(a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.selltype)


--1.已退货收货(审批单已结案)
IF OBJECT_ID('tempdb..#data_thsh')<>0 DROP TABLE #data_thsh;
select bb.id as clothing_id,@merchant_id as merchant_id,cc.st_year,cc.st_dh_month as st_month,dd.fh_selltype,
sum(ss.nums) as thsh_nums,sum(ss.nums*ss.s_price) as thsh_spsums
into #data_thsh
from u_outindent aa (nolock)
inner join u_outindentset aaa (nolock) on aa.cz_id=aaa.id
inner join u_outindentchk chk(nolock) on aaa.cz_id=chk.id
inner join u_outindentsq sq(nolock) on chk.cz_id=sq.id
inner join u_outindentsub ss (nolock) on aa.id=ss.code
inner join b_clothing bb(nolock) on ss.clothing_id=bb.id
inner join b_style cc(nolock) on bb.style_id=cc.id
inner join #data dd on (dd.st_year=cc.st_year and dd.st_month=cc.st_dh_month and dd.fh_selltype=chk.selltype)
where aa.setmerchant_id=@merchant_id and aa.sure>0 and isnull(chk.ov_sure,0)=1
and sq.d_type=0
group by bb.id,cc.st_year,cc.st_dh_month,dd.fh_selltype

--2.审批占用(审批单未结案 审批占用数)
IF OBJECT_ID('tempdb..#data_spzy')<>0 DROP TABLE #data_spzy;
select bb.id as clothing_id,@merchant_id as merchant_id,cc.st_year,cc.st_dh_month as st_month,dd.fh_selltype,
sum(ss.nums) as spzy_nums,sum(ss.nums*ss.s_price) as spzy_spsums
into #data_spzy
from u_outindentchk chk(nolock)
inner join u_outindentsq sq(nolock) on chk.cz_id=sq.id
inner join u_outindentchksub ss (nolock) on chk.id=ss.code
inner join b_clothing bb(nolock) on ss.clothing_id=bb.id
inner join b_style cc(nolock) on bb.style_id=cc.id
inner join #data dd on (dd.st_year=cc.st_year and dd.st_month=cc.st_dh_month and dd.fh_selltype=chk.selltype)
where chk.setmerchant_id=@merchant_id and chk.sure>0 and isnull(chk.ov_sure,0)<1
and sq.d_type=0
group by bb.id,cc.st_year,cc.st_dh_month,dd.fh_selltype

--3.已退未收(审批单已结案)
IF OBJECT_ID('tempdb..#data_ytws')<>0 DROP TABLE #data_ytws;
select bb.id as clothing_id,@merchant_id as merchant_id,cc.st_year,cc.st_dh_month as st_month,dd.fh_selltype,
sum(ss.nums) as ytws_nums,sum(ss.nums*ss.s_price) as ytws_spsums
into #data_ytws
from u_outindentset aaa
inner join u_outindentchk chk(nolock) on aaa.cz_id=chk.id
inner join u_outindentsq sq(nolock) on chk.cz_id=sq.id
inner join u_outindentsetsub ss (nolock) on aaa.id=ss.code
inner join b_clothing bb(nolock) on ss.clothing_id=bb.id
inner join b_style cc(nolock) on bb.style_id=cc.id
inner join #data dd on (dd.st_year=cc.st_year and dd.st_month=cc.st_dh_month and dd.fh_selltype=chk.selltype)
where aaa.setmerchant_id=@merchant_id and aaa.sure>0 and isnull(chk.ov_sure,0)=1
and not exists(select 1 from u_outindent os where os.cz_id=aaa.id and os.sure>0)
and sq.d_type=0
group by bb.id,cc.st_year,cc.st_dh_month,dd.fh_selltype

--更新已退信息(model_type=1 已退=1.已退货收货+2.审批占用+3.已退未发)
update a set a.th_nums=b.th_nums,a.th_spsums=b.th_spsums
from #data a left join 
(
    select aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype,sum(aa.thsh_nums) as th_nums,sum(aa.thsh_spsums) as th_spsums
    from #data_thsh aa
    group by aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype
)b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.fh_selltype) 

update a set a.th_nums=isnull(a.th_nums,0)+isnull(b.th_nums,0),a.th_spsums=isnull(a.th_spsums,0)+isnull(b.th_spsums,0)
from #data a left join 
(
    select aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype,sum(aa.spzy_nums) as th_nums,sum(aa.spzy_spsums) as th_spsums
    from #data_spzy aa
    group by aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype
)b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.fh_selltype) 

update a set a.th_nums=isnull(a.th_nums,0)+isnull(b.th_nums,0),a.th_spsums=isnull(a.th_spsums,0)+isnull(b.th_spsums,0)
from #data a left join 
(
    select aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype,sum(aa.ytws_nums) as th_nums,sum(aa.ytws_spsums) as th_spsums
    from #data_ytws aa
    group by aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype
)b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.fh_selltype) 




--更新发货信息(model_type=1)
update a set a.fh_nums=b.fh_nums,a.fh_spsums=b.fh_spsums,a.kt_spsums=b.kt_spsums 
from #data a left join 
(
    select aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype,sum(aa.fh_nums) as fh_nums,sum(aa.fh_spsums) as fh_spsums,sum(aa.fh_spsums*aa.rate) as kt_spsums
    from #data_first aa
    group by aa.merchant_id,aa.st_year,aa.st_month,aa.fh_selltype
)b on (a.merchant_id=b.merchant_id and a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.fh_selltype)



--更新可退金额(model_type=1 可退金额=发货可退金额-已退金额)
update a set a.kt_spsums=isnull(a.kt_spsums,0)-isnull(a.th_spsums,0) from #data a where a.model_type=1;




--更新状态
update a set a.states=case when (isnull(a.kt_spsums,0)<isnull(a.bc_spsums,0)) then -1 else 1 end from #data a


--更新状态描述
update a set a.states_text=case a.states when -1 then '可退金额不足' when  1 then '可退货' else '不可退货' end from #data a;


IF OBJECT_ID('tempdb..#data_sku')<>0 DROP TABLE #data_sku;
select bb.style_id,bb.clothingid,bb.styleid,bb.colorid,bb.sizeid,dd.st_year,dd.st_dh_month as st_month,@selltype as fh_selltype, b.fh_nums,
isnull(c.thsh_nums,0)+isnull(d.spzy_nums,0)+isnull(e.ytws_nums,0) as th_nums,aa.nums as bc_nums 
into #data_sku
from {0} aa 
inner join b_clothing bb(nolock) on (aa.code=@code and aa.clothing_id=bb.id)
inner join b_style dd(nolock) on bb.style_id=dd.id
left join #data_fh b on aa.clothing_id=b.clothing_id
left join #data_thsh c on aa.clothing_id=c.clothing_id
left join #data_spzy d on aa.clothing_id=d.clothing_id
left join #data_ytws e on aa.clothing_id=e.clothing_id
where aa.code=@code

--检查SKU数量是否超出
update a set a.states=-3,a.states_text='SKU可退数量超出'
from #data a inner join
(
    select aa.st_year,aa.st_month,aa.fh_selltype from #data_sku aa 
    where isnull(aa.fh_nums,0)<isnull(aa.th_nums,0)+isnull(aa.bc_nums,0)
    group by aa.st_year,aa.st_month,aa.fh_selltype
)b on a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.fh_selltype
where a.states>=-1

insert into #data(states,states_text,merchant_id,st_year,st_month,fh_selltype,fh_nums,th_nums,bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid)
select -34,'SKU可退数量超出',@merchant_id,a.st_year,a.st_month,a.fh_selltype,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
from #data_sku a
where isnull(a.fh_nums,0)<isnull(a.th_nums,0)+isnull(a.bc_nums,0)

--可退金额不足明细
update a set a.states=-4,a.states_text='可退金额不足'
from #data a inner join
(
    select aa.st_year,aa.st_month,aa.fh_selltype from #data_sku aa group by aa.st_year,aa.st_month,aa.fh_selltype
)b on a.st_year=b.st_year and a.st_month=b.st_month and a.fh_selltype=b.fh_selltype
where a.states=-1


insert into #data(states,states_text,merchant_id,st_year,st_month,fh_selltype,fh_nums,th_nums,bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid)
select -35,'可退金额不足',@merchant_id,a.st_year,a.st_month,a.fh_selltype,a.fh_nums,a.th_nums,a.bc_nums,a.clothingid,a.styleid,a.colorid,a.sizeid
from #data_sku a
where exists(select 1 from #data aa where aa.st_year=a.st_year and aa.st_month=a.st_month and aa.fh_selltype=a.fh_selltype and aa.states=-4)



SELECT a.*,b.s_name as merchantname 
FROM #data a inner join b_merchant b on a.merchant_id=b.id order by a.st_year,a.st_month;
", tableName);

            #endregion

            // The bill id is bound as both id and code, and the batch filters detail rows with
            // @code, so the id must be the value the detail table stores in its code column.
            // merchant_id is written into every #data row and matched directly against
            // u_sell.merchant_id, the rate table and the setmerchant_id of the return tables, with
            // no parent lookup. selltype becomes fh_selltype for every year and season.
            var p=new { id = id, code = id, merchant_id = merchant_id, date = date, selltype = selltype };
            // Summary rows, one per year and season, end as 1 when the amount fits, as -3 when any
            // SKU there has shipped quantity below returned plus this bill, or as -4 (set from -1)
            // when the amount is short. A -3 wins over a short amount, and such a group gets no
            // -35 rows. SKU rows follow, without amounts: -34 for each over-quantity SKU and -35
            // for every SKU of a -4 group. Example: shipped 20, returned 15 and bill 8 give 20 <
            // 23, so that SKU is -34 and its group -3. An unknown merchant_id returns nothing,
            // because the final select inner-joins b_merchant.
            return db.Query(sql, new[] {p});
        }

        /// <summary>
        /// Loads one approval header from u_outindentchk with its settlement merchant, depot and
        /// type codes. merchant_id is the approval's setmerchant_id, while merchantid and
        /// merchantname come from the merchant that owns setdepot_id.
        /// </summary>
        public DbObject GetChkInfo(DbFactory db, string id)
        {
            // The builder holds one fixed string from a single AppendLine, so the bound @id is the
            // only part of the SQL that varies.
            StringBuilder sb = new StringBuilder();
            // Rows with d_type 1 are excluded, and a null d_type counts as 0. A row must also pass
            // one of two pairings: either setdepot's merchant has m_type 30 or 50 and depot's
            // merchant has m_type 10 or 50, or setdepot's d_type is above 79 and depot's d_type is
            // below 79. Example: depot types 80 and 78 pass the second test, while a 79 on either
            // side fails it, so such a row needs the merchant test. All four joins are inner, so a
            // missing depot or merchant drops the row.
            sb.AppendLine(@"
SELECT a.code,a.setmerchant_id as merchant_id,e.merchantid,
       e.s_name as merchantname,c.depotid,c.s_name as depotname,
       a.selltype,a.setdepot_id as depot_id,a.d_type as chk_type
FROM u_outindentchk a
INNER JOIN b_depot c ON a.setdepot_id = c.id
INNER JOIN b_depot d ON a.depot_id = d.id
INNER JOIN b_merchant e on c.merchant_id = e.id
INNER JOIN b_merchant f on d.merchant_id = f.id
WHERE a.id = @id
AND ISNULL(a.d_type,0) <> 1
AND (((e.m_type = 30 OR e.m_type = 50) AND (f.m_type = 10 OR f.m_type = 50)) OR (c.d_type > 79 AND d.d_type < 79));");

            var p = new { id = id };
            // The single item exposes the aliased columns, so callers read merchant_id for the
            // settlement merchant, depot_id for setdepot_id and chk_type for the header's d_type.
            return db.QueryItem(sb.ToString(), new[] { p });
        }

        /// <summary>
        /// Runs the same query as GetChkInfo against u_outindentsq, so the application header comes
        /// back with identical column names, chk_type included. A change to the filter or the
        /// columns in one should be matched in the other, so that callers can read either result
        /// the same way.
        /// </summary>
        public DbObject GetSqInfo(DbFactory db, string id)
        {
            StringBuilder sb = new StringBuilder();
            // The depot and merchant pairing filter matches GetChkInfo, including the exclusion of
            // d_type 1 with null counted as 0.
            sb.AppendLine(@"
SELECT a.code,a.setmerchant_id as merchant_id,e.merchantid,
       e.s_name as merchantname,c.depotid,c.s_name as depotname,
       a.selltype,a.setdepot_id as depot_id,a.d_type as chk_type
FROM u_outindentsq a
INNER JOIN b_depot c ON a.setdepot_id = c.id
INNER JOIN b_depot d ON a.depot_id = d.id
INNER JOIN b_merchant e on c.merchant_id = e.id
INNER JOIN b_merchant f on d.merchant_id = f.id
WHERE a.id = @id
AND ISNULL(a.d_type,0) <> 1
AND (((e.m_type = 30 OR e.m_type = 50) AND (f.m_type = 10 OR f.m_type = 50)) OR (c.d_type > 79 AND d.d_type < 79));");

            var p = new { id = id };
            return db.QueryItem(sb.ToString(), new[] { p });
        }

        /// <summary>
        /// 校验审批单的退货参数设置（退货参数维护的发货类型和退货类型与当前的一致,报：审批单的退货类型未建立退货控制关系；反之报：审批单的发货类型未建立退货控制关系）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject CheckOutindentControlSetting(DbFactory db, string id)
        {
            // Reads an approval's salestype together with the return-control type row whose
            // th_typename equals the approval's selltype. Because of the LEFT JOIN, an approval
            // with no matching control row still returns a row, with fh_typename, th_typename and
            // calc_name null; an unknown id returns no row.
            StringBuilder sb = new StringBuilder();
            // fh_typename, th_typename and salestype share their names with the parameters of
            // CheckOCNums. When present, th_typename here always equals the approval's selltype,
            // because the join is on it.
            sb.AppendLine(@"
select a.salestype,b.fh_typename,b.th_typename,b.calc_name
from u_outindentchk a LEFT JOIN c_myn_oc_type b on a.selltype=b.th_typename
where a.id=@id
");

            var p = new { id = id };
            // If c_myn_oc_type holds several rows with the same th_typename, the query yields one
            // row per match.
            return db.QueryItem(sb.ToString(), new[] { p });
        }

        /// <summary>
        /// 校验数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id">退货申请单id</param>
        /// <param name="merchant_id">退货申请店铺一级客户</param>
        /// <param name="fh_typename">发货类型</param>
        /// <param name="th_typename">退货类型</param>
        /// <param name="salestype">销售类型</param>
        /// <returns></returns>
        public DbArray CheckOCNums(DbFactory db, string id, string merchant_id, string fh_typename, string th_typename, string salestype)
        {
            #region
            // Checks quantity per SKU for the first-level customer (parentid) of the returning
            // shop. Flow records are kept only for SKUs on this bill and with sure_date up to now.
            // Step 1 marks SKUs whose style is not in c_myn_oc_style as -1. Steps 2 and 3 only
            // touch rows still at 0. ok = shipped * backrate/100 - returned + quantity adjustments
            // - approval holds. Step 3 caps ok at the sum of unexpired shipped and adjustment
            // quantities minus holds. Holds have no nums_enddate, so they are kept in that cap sum
            // apart from the date test. Example: shipped 100 at backrate 30 gives 30. With 5
            // returned, an adjustment of +4 and a hold of 6, ok = 23. If only the adjustment is
            // still unexpired, ok = min(23, 4-6) = -2. A bill of 10 is then -1, with cy_nums -12.
            // Decimal results lose their fraction when stored into INT ok_nums. Holds count an
            // approval's quantity minus quantities already sent against it, and count nothing once
            // ov_sure=1. Only -1 rows are returned, so an empty result means every SKU passes.
            string sql = @"

--结果数据
IF OBJECT_ID('tempdb..#mchsku')<>0 DROP TABLE #mchsku;
CREATE TABLE #mchsku
(
    merchant_id BIGINT NOT NULL,--退货店铺所属一级结算方
    clothing_id BIGINT NOT NULL,
    bill_nums INT,--单据退货数量
    ok_nums INT,--可退数量
    q_nums INT,--占用数量
    cy_nums INT,--差异数量(bill_nums-ok_nums)
    states_text VARCHAR(300),--状态描述
    states INT,--状态：默认0可退，-1不可退 
)

--发退流水 调整单 审批占用
IF OBJECT_ID('tempdb..#records')<>0 DROP TABLE #records;
CREATE TABLE #records
(
    id BIGINT NOT NULL,--发退+数量调整+金额调整+审批占用 单据id
    merchant_id BIGINT NOT NULL,--一级结算方
    d_type INT,--0发货 1退货 2数量调整单 3金额调整单 4审批占用
    clothing_id BIGINT,
    backrate DECIMAL(18,2),--退货率
    bill_nums INT,--单据数量
    bill_sums DECIMAL(18,6),--单据金额
    sure_date DATE,--当d_type=0,1时的登账日期
    nums_enddate DATE,--当d_type=0 数量可退日期(按款-取u_sellstyle,按单-取发货单的backdate) 当d_type=2 数量可退日期
    sums_enddate DATE,--当d_type=0 金额可退日期(按款-取u_sellstyle,按单-取发货单的backdate) 当d_type=3 金额可退日期
)

--退货店铺的一级结算方+SKU
INSERT INTO #mchsku(merchant_id,clothing_id,bill_nums,states)
SELECT c.parentid,b.clothing_id,b.nums,0 FROM u_outindentchk a INNER JOIN u_outindentchksub b ON a.id=b.code
LEFT JOIN b_merchant c ON a.setmerchant_id=c.id
WHERE a.id=@id;

--审批占用
INSERT INTO #records(id,merchant_id,d_type,clothing_id,bill_nums)
SELECT 1,a.parentid,4,a.clothing_id,SUM(CASE a.ov_sure WHEN 1 THEN 0 ELSE ISNULL(a.chk_nums,0)-ISNULL(a.thfh_nums,0) END) AS q_nums
FROM(
	--审批单
	SELECT a.sure_date,a.id,c.parentid,a.selltype,a.salestype,b.clothing_id,b.s_price,b.nums AS chk_nums,0 AS thfh_nums,isnull(a.ov_sure,0) as ov_sure
	FROM u_outindentchk a (NOLOCK),u_outindentchksub b (NOLOCK),b_merchant c (NOLOCK)
	WHERE a.id = b.code AND a.setmerchant_id=c.id AND a.sure > 0
	UNION ALL
	--参照审批单退货发货
	SELECT a.sure_date,a.id,c.parentid,a.selltype,a.salestype,b.clothing_id,b.s_price,0 AS chk_nums,b.nums AS thfh_nums,isnull(t1.ov_sure,0) as ov_sure
	FROM u_outindentchk t1 (NOLOCK),dbo.u_outindentset a (NOLOCK),dbo.u_outindentsetsub b (NOLOCK),b_merchant c (NOLOCK)
	WHERE t1.id = a.cz_id AND a.setmerchant_id=c.id AND a.id = b.code AND a.sure >0
) a
LEFT JOIN c_myn_oc_type c ON a.selltype=c.th_typename
WHERE a.parentid=@merchant_id
AND a.selltype=@th_typename
AND a.salestype=@salestype
AND a.sure_date <=GETDATE()
AND EXISTS(SELECT 1 FROM #mchsku aa WHERE aa.clothing_id=a.clothing_id) 
GROUP BY a.parentid,a.clothing_id


--发流水
INSERT INTO #records(id,merchant_id,d_type,clothing_id,backrate,sure_date,bill_nums,nums_enddate)
SELECT a.id,c.parentid,0,b.clothing_id,ISNULL(a.backrate,0)/100.0,a.sure_date,b.nums,sty.nums_enddate
FROM u_sell a (NOLOCK) 
INNER JOIN u_sellstyle sty (NOLOCK) ON a.id=sty.code
INNER JOIN u_sellsub b (NOLOCK) ON a.id=b.code AND b.style_code=sty.id
INNER JOIN b_merchant c (NOLOCK) ON a.merchant_id=c.id
LEFT JOIN c_myn_oc_type t ON a.selltype=t.fh_typename
WHERE a.sure>0 
AND c.parentid=@merchant_id
AND a.selltype=@fh_typename
AND a.salestype=@salestype
AND a.d_type>=0
AND a.sure_date <=GETDATE()
AND EXISTS(SELECT 1 FROM #mchsku aa WHERE aa.clothing_id=b.clothing_id)

--退流水
INSERT INTO #records(id,merchant_id,d_type,clothing_id,sure_date,bill_nums)
SELECT a.id,c.parentid,1,b.clothing_id,a.sure_date,b.nums 
FROM u_outindentset a (NOLOCK) INNER JOIN u_outindentsetsub b (NOLOCK) ON a.id=b.code
INNER JOIN b_merchant c (NOLOCK) ON a.setmerchant_id=c.id
LEFT JOIN c_myn_oc_type t ON a.selltype=t.th_typename
WHERE a.sure>0 
AND c.parentid=@merchant_id
AND a.selltype=@th_typename
AND a.salestype=@salestype
AND a.d_type>=0
AND a.sure_date <=GETDATE()
AND EXISTS(SELECT 1 FROM #mchsku aa WHERE aa.clothing_id=b.clothing_id)

--数量调整单
INSERT INTO #records(id,merchant_id,d_type,clothing_id,bill_nums,nums_enddate)
SELECT a.id,c.parentid,2,b.clothing_id,b.nums,b.nums_enddate 
FROM c_myn_oc_nums_change a 
INNER JOIN c_myn_oc_nums_changesub b ON a.id=b.code
INNER JOIN b_merchant c ON b.merchant_id=c.id
LEFT JOIN c_myn_oc_type t ON a.selltype=t.fh_typename
WHERE a.sure>0
AND c.parentid=@merchant_id
AND a.selltype=@fh_typename
AND a.salestype=@salestype
AND a.sure_date <=GETDATE()
AND EXISTS(SELECT 1 FROM #mchsku aa WHERE aa.clothing_id=b.clothing_id)

--1.没有参与退货控制的SKU，设置状态states=-1不可退 
UPDATE a SET a.states=CASE WHEN c.style_id IS NULL THEN -1 ELSE 0 END,
a.states_text=CASE WHEN c.style_id IS NULL THEN '此款式未参与退货控制,不允许退' ELSE '' END
FROM #mchsku a INNER JOIN b_clothing b (NOLOCK) ON a.clothing_id=b.id
LEFT JOIN
(
    SELECT cc.style_id
    FROM c_myn_oc_style cc 
)c ON b.style_id=c.style_id;

--2.可退数量=发货数*换货率-已退+调整-审批占用
UPDATE a SET a.ok_nums=ISNULL(b.ok_nums,0)
FROM #mchsku a LEFT JOIN
(
    SELECT SUM(CASE WHEN aa.d_type=0 THEN aa.bill_nums*aa.backrate 
                    WHEN aa.d_type=1 THEN -1*aa.bill_nums 
                    WHEN aa.d_type=2 THEN aa.bill_nums 
                    WHEN aa.d_type=4 THEN -1*aa.bill_nums ELSE 0 END) AS ok_nums,
    aa.merchant_id,aa.clothing_id
    FROM #records aa 
    GROUP BY aa.merchant_id,aa.clothing_id
)b ON a.merchant_id=b.merchant_id AND a.clothing_id=b.clothing_id
WHERE a.states=0;

--3.可退数量=MIN(可退数量,SUM(未过期的d_type=0,2的可退数量)-审批占用)
UPDATE a SET a.ok_nums=CASE WHEN a.ok_nums>ISNULL(b.ok_nums,0) THEN ISNULL(b.ok_nums,0) ELSE a.ok_nums END
FROM #mchsku a LEFT JOIN
(
    SELECT SUM(CASE WHEN aa.d_type=0 THEN aa.bill_nums*aa.backrate 
                    WHEN aa.d_type=2 THEN aa.bill_nums 
                    WHEN aa.d_type=4 THEN -1*aa.bill_nums ELSE 0 END) AS ok_nums,
    aa.merchant_id,aa.clothing_id
    FROM #records aa 
    WHERE (aa.nums_enddate>=CAST(GETDATE() AS DATE) OR aa.d_type=4)
    GROUP BY aa.merchant_id,aa.clothing_id
)b ON (a.merchant_id=b.merchant_id AND a.clothing_id=b.clothing_id)
WHERE a.states=0;

--更新占用数量和差异数量
UPDATE a SET a.q_nums=b.q_nums,a.cy_nums=ISNULL(a.ok_nums,0)-ISNULL(a.bill_nums,0)
FROM #mchsku a LEFT JOIN
(
    SELECT aa.merchant_id,aa.clothing_id,SUM(aa.bill_nums) AS q_nums
    FROM #records aa 
    WHERE aa.d_type=4
    GROUP BY aa.merchant_id,aa.clothing_id
)b ON a.merchant_id=b.merchant_id AND a.clothing_id=b.clothing_id;

--更新状态和描述
UPDATE a SET a.states=-1,a.states_text='可退数量不足'
FROM #mchsku a
WHERE ISNULL(a.bill_nums,0)>ISNULL(a.ok_nums,0)
AND a.states=0;

--返回结果
SELECT a.states_text, b.clothingid,c.styleid,c.s_name as stylename,D.colorid,e.sizeid,a.q_nums,a.ok_nums,a.bill_nums,a.cy_nums
FROM #mchsku a 
INNER JOIN b_clothing b (NOLOCK) ON a.clothing_id=b.id
INNER JOIN B_STYLE C (NOLOCK) ON B.STYLE_ID=C.ID
INNER JOIN B_COLOR D (NOLOCK) ON B.COLOR_ID=D.ID
INNER JOIN B_SIZE E (NOLOCK) ON B.SIZE_ID=E.ID
WHERE a.states=-1
ORDER BY C.STYLEID ASC,D.COLORID ASC,E.SHOWORDER ASC;




";
            #endregion

            // Each value binds to the @ name with the same spelling. fh_typename filters shipments
            // and quantity adjustments, th_typename filters returns and approval holds, and
            // salestype filters all four record kinds. #mchsku takes its merchant from the parent
            // of the approval's setmerchant_id, while records are filtered by the passed
            // merchant_id. If the two differ, no records join, ok_nums stays 0, and every
            // controlled SKU with a positive bill quantity is reported.
            var p = new
            {
                id = id,
                merchant_id = merchant_id,
                fh_typename = fh_typename,
                th_typename = th_typename,
                salestype = salestype
            };
            // Each #mchsku row comes from one approval detail line, so a SKU listed twice is
            // checked twice, and each line is compared with the full allowance on its own. q_nums
            // is the summed hold quantity and is null when the SKU has no hold record. SKUs
            // rejected for an uncontrolled style keep a null ok_nums, so their cy_nums is minus
            // the bill quantity. Rows are sorted by style code, then color code, then the size's
            // display order.
            return db.Query(sql, new[] { p });
        }
    }
}
