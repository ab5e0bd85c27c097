/*
 * Data access for sales exchange bills in u_sell and their style, quantity and pick rows; the
 * class holds no state and runs everything through the caller's DbFactory. Reads cover bill,
 * depot, merchant and quota rows, and the checks look for linked records. Writes set return end
 * dates, confirm quotas, prune zero-quantity lines and delete a whole bill. delItem relies on the
 * u_sell row still existing while it adjusts reference counts.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;
using System.Data;

namespace Cloud.DataService.DataAccess
{
    public class DASell
    {
        #region 欠货处理
        public void editPick(DbFactory db, object data, object @where)
        {
            db.Update("u_sellpick", data, @where);
        }
        #endregion

        #region 调换货单
        //选择调换货单绑定部门及经销方式
        public DbObject getItem(DbFactory db, string id)
        {
            string p = "select * from u_sell where id = @id";

            return db.QueryItem(p, new object[] { new { id } });
        }

        /// <summary>
        /// 获取调换货单部门信息
        /// </summary>
        public DbObject GetDptAndMchInfo(DbFactory db,string id)
        {
            // Returns a row only when the bill's depot has a parent merchant, the setdepot_id
            // depot has d_type below 79 and the depot_id depot has d_type above 79. Any other
            // case, including a d_type of exactly 79 on either side, yields nothing. The LEFT JOIN
            // keeps bills whose selltype has no c_myn_oc_type entry, with calc_name then an empty
            // string.
            string p = @"
select a.code,b.merchant_id,b.merchantid,b.merchantname,b.depotid,b.depotname,
b.depot_id,b.d_type,b.merchant_id,a.selltype as fh_typename,a.salestype
,ISNULL(b.by_back_control,0) AS by_back_control
,ISNULL(b.back_control_type,'') AS back_control_type
,ISNULL(d.calc_name,'') AS calc_name
from u_sell a (NOLOCK)
INNER JOIN
(
    SELECT aa.id as depot_id,aa.d_type,bb.id as merchant_id,bb.by_back_control,bb.back_control_type,
    bb.merchantid,bb.s_name as merchantname,aa.depotid,aa.s_name as depotname
    FROM B_DEPOT aa INNER JOIN B_MERCHANT bb on aa.parentid=bb.id
)b on a.depot_id=b.depot_id
INNER JOIN b_depot c ON a.setdepot_id=c.id
LEFT JOIN c_myn_oc_type d ON a.selltype=d.fh_typename
where a.id=@id
AND c.d_type<79
AND b.d_type>79;
";

            return db.QueryItem(p, new object[] { new { id } });
        }

        /// <summary>
        /// 设置退货开始，截至时间
        /// </summary>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void SetEndDateByCalcName(DbFactory db,string id,string date,string calc_name)
        {
            string sql = "";
            // calc_name chooses how the temporary #data table of per-style end dates is filled.
            // The UPDATE appended below copies those dates onto the bill's u_sellstyle rows by
            // style_id.
            if(calc_name.Equals("按款式退货日期计算"))
            {
                // Drops any leftover #data so SELECT INTO can create it again, then takes each
                // style's own end dates from the setup matching the bill's selltype, salestype,
                // merchant and style.
                sql = @"
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;

SELECT b.style_id,c.nums_enddate,c.sums_enddate
INTO #data
FROM u_sell a (NOLOCK) 
INNER JOIN u_sellstyle b (NOLOCK) ON a.id=b.code
INNER JOIN b_depot dpt (NOLOCK) ON a.depot_id=dpt.id
INNER JOIN c_myn_oc_s_mchstyle c ON (a.selltype=c.fh_typename AND a.salestype=c.salestype AND dpt.parentid=c.merchant_id AND b.style_id=c.style_id)
WHERE a.id=@id
";
            }
            else if (calc_name.Equals("按单据退货日期计算"))
            {
                // Builds both end dates as @date plus the merchant-level DAYS, with no per-style
                // setup; for example, DAYS=30 gives @date plus 30 days in both columns.
                sql = @"
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;

SELECT b.style_id, DATEADD(DAY,c.[DAYS],@date) AS nums_enddate,DATEADD(DAY,c.[DAYS],@date) AS sums_enddate
INTO #data
FROM u_sell a (NOLOCK) 
INNER JOIN u_sellstyle b (NOLOCK) ON a.id=b.code
INNER JOIN b_depot dpt (NOLOCK) ON a.depot_id=dpt.id
INNER JOIN c_myn_oc_s_mch c ON (a.selltype=c.fh_typename AND a.salestype=c.salestype AND dpt.parentid=c.merchant_id)
WHERE a.id=@id
";
            }
            // Styles with no #data row keep their existing end dates, because the inner join skips
            // them.
            sql += @"
UPDATE A
SET A.nums_enddate=b.nums_enddate,A.sums_enddate=b.sums_enddate
FROM u_sellstyle a INNER JOIN #data b ON a.style_id=b.style_id
WHERE a.code=@id
";

            db.Execute(sql, new object[] { new { id, date } });
        }

        //直营店时检查终端店经销方式
        public DbObject GetSetDptInfo(DbFactory db, string setdepot_id)
        {
            string p = @"
select a.d_type
from b_depot a (NOLOCK)
where a.id = @setdepot_id";
            return db.QueryItem(p, new object[] { new { setdepot_id } });
        }
        //直营店时检查终端店经销方式
        public DbObject GetMchDptInfo(DbFactory db, string depot_id)
        {
            string p = @"
select ISNULL(b.by_back_control,0) AS by_back_control,
ISNULL(b.back_control_type,'') AS back_control_type,
a.d_type
from b_depot a (NOLOCK)
INNER JOIN b_merchant b (NOLOCK) ON a.parentid=b.id
where a.id = @depot_id";
            return db.QueryItem(p, new object[] { new { depot_id } });
        }

        /// <summary>
        /// 确认 - 是否有定金单
        /// </summary>
        public bool existsRefQuota(DbFactory db, string cz_id)
        {
            string p = "select * from u_quota where id = @cz_id;";
            return db.ExistsSql(p, new object[] { new { cz_id } });
        }

        /// <summary>
        /// 确认 - 更新定金单
        /// </summary>
        public void UpdateQuotaStates(DbFactory db, string ov_name, DateTime ov_date, string cz_id)
        {
            db.Execute(@"UPDATE dbo.u_quota SET ov_sure=1,ov_name=@ov_name,ov_date=@ov_date 
WHERE id=@cz_id", new object[] { new { ov_name, ov_date, cz_id } });
        }

        //查询u_sellsub表记录
        public int getSubCount(DbFactory db, string id)
        {
            return db.QueryItem("select count(*) as c_count from u_sellsub where code = @id", new object[] { new { id } }).GetInt32("c_count"); 
        }

        //删除  u_sell  u_sellstyle u_sellsub
        public void delItem(DbFactory db, string id, int reftype)
        {
            //更新u_form_ref
            db.Execute("UPDATE u_form_ref SET refcount=ISNULL(refcount,0)-1 WHERE code=(SELECT cz_id FROM dbo.u_sell WHERE id=@id) and reftype=@reftype", new object[] { new { id, reftype } });
            // The statement before this one lowered the source document's refcount for this
            // reftype, treating null as 0, so 1 becomes 0 and null becomes -1. This statement
            // removes the u_form_ref row once the count is 0 or less. Both find the source through
            // u_sell.cz_id, so they must run before the u_sell row is deleted below.
            db.Execute(@"IF(SELECT refcount FROM u_form_ref WHERE code=(SELECT cz_id FROM dbo.u_sell WHERE id=@id) and reftype=@reftype)<=0
BEGIN
	DELETE FROM u_form_ref WHERE code=(SELECT cz_id FROM dbo.u_sell WHERE id=@id) and reftype=@reftype
END", new object[] { new { id, reftype } });
            db.Execute("delete from u_sellstyle where code=@id", new object[] { new { id } });
            db.Execute("delete from u_sellsub where code=@id", new object[] { new { id } });
            db.Execute("delete from u_sell where id=@id", new object[] { new { id } });
            db.Execute("delete from u_sellpick where code=@id", new object[] { new { id } });
        }

        //查询u_selljh表记录
        public bool checkSelljh(DbFactory db, string id)
        {
            string p = "select id from u_selljhcode a where a.cz_id = @id";
            return db.ExistsSql(p, new object[] { new { id } });
        }

        public bool existsSellJh(DbFactory db, string id)
        {
            // Unlike checkSelljh, this requires the u_sell row itself to exist, as well as a
            // u_selljhcode row pointing at it.
            string p = @"SELECT a.id
FROM u_sell a
WHERE a.id = @id and EXISTS(SELECT 1 FROM dbo.u_selljhcode t1 WHERE a.id = t1.cz_id)";
            bool result = db.ExistsSql(p, new object[] { new { id } });
            return result;
        }

        //检查定金单是否存在
        public bool CheckQuota(DbFactory db, string cz_id)
        {
            return db.ExistsSql(@"SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id", new object[] { new { cz_id } });
        }

        //检查定金单是否存在、是否审核
        public bool CheckQuotaOv(DbFactory db, string cz_id)
        {
            return db.ExistsSql(@"SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id AND a.ov_sure=1", new object[] { new { cz_id } });
        }

        //查询零售金额
        public DbObject getSellSums(DbFactory db, string id)
        {
            string p = @"SELECT b.parentid AS merchant_id,SUM(c.nums * c.s_price) AS spsums,MAX(a.djkj_rate) AS djkj_rate
FROM u_sell a,dbo.b_depot b ,dbo.u_sellsub c
WHERE a.id = @id AND a.depot_id = b.id
	AND a.id = c.code 
GROUP BY b.parentid";
            return db.QueryItem(p, new object[] { new { id } });
        }

        //查询单位信息
        public DbObject GetDepotItem(DbFactory db, string depot_id)
        {
            
            // Returns no row when the depot has no parent merchant, because both tables must
            // match.
            return db.QueryItem("select b.id,b.m_type,b.merchantid,a.d_type from b_depot a,b_merchant b where a.parentid = b.id and a.id = @depot_id;", new object[] { new { depot_id } });
        }

        //查询u_certmch表记录
        public bool existsCertMch(DbFactory db, string id)
        {
            return db.ExistsSql("select id from u_certmch where cz_id >0 and cz_id = @id and d_type = 1", new object[] { new { id } });
        }

        /// <summary>
        /// 删除数量为0的配货单明细和款式明细
        /// </summary>
        /// <param name="id"></param>
        public void DeleteSellSubByNumsInZero(DbFactory db, string id)
        {
            // Zero-quantity lines go first so that the second delete sees the styles left empty. A
            // style with only zero lines disappears, and one with any nonzero line stays.
            db.Execute(@"--删除数量为0的明细
DELETE a FROM u_sellsub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_sellstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_sellsub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id", new object[] { new { id } });
        }

        //是否已经发货
        public bool existsOutindetnsetcy(DbFactory db, string id)
        {
            string p = "select 1 from u_outindentset where cybill_id is not null and cybill_id=@id";
            return db.ExistsSql(p, new object[] { new { id } });
        }

        public bool ChecKpStock(DbFactory db, string id)
        {
            var p = new StringBuilder();
            // Same shortage test as for outbound bills, but over the sale's u_sellsub lines. A row
            // comes back when any item's summed quantity exceeds the depot's p_num, and a missing
            // stock row counts as 0.
            string str = string.Format(@"
WITH sub AS 
(
	SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums
	FROM u_sell AS a
	INNER JOIN dbo.u_sellsub AS b ON a.id =  b.code
	WHERE a.id = @id
	GROUP BY a.depot_id,b.clothing_id
)
SELECT TOP 1 1
FROM sub AS a
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = a.depot_id AND a.clothing_id = b.clothing_id
WHERE ISNULL(b.p_num,0) < ISNULL(a.nums,0) AND ISNULL(a.nums,0) <> 0;", id);
            return db.ExistsSql(str, new object[] { new { id } });
        }

        /// <summary>
        /// 获取部门价格参数
        /// </summary>
        public DbObject GetDptParams(DbFactory db, string depot_id)
        {
            var dptObj = db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new object[] { new { depot_id } });
            return JsonHelper.JsonToDbObject(dptObj.GetString("paramjson"));
        }

        #endregion
    }

}
