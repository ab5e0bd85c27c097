/*
 * Reads bill data for printing from a family of bill tables. Each bill kind has a header table, a
 * detail table whose rows point at the header through code, and a style table also keyed by code.
 * For most bill kinds the class offers three reads by the same id (header row, joined detail
 * lines, style rows), plus a separate query that totals quantities and amounts straight from the
 * detail table. refreshSell2 and refreshOutindentchk2 work the other way, writing totals from
 * detail rows back into style rows and the header. Every statement binds the id as a parameter
 * through an anonymous object instead of building it into the SQL text.
 */
using System.Linq;
using System.Web;
using System.Text;


namespace Cloud.Public.DataAccess.form
{
    /// <summary>
    /// Holds no state; each method gets the DbFactory to run on, so calls are independent. Header
    /// columns such as znums returned by getSell are only as current as the last refreshSell2 run,
    /// while getsellSummary computes the same totals from u_sellsub at call time.
    /// </summary>
    public class DAFormSubPublic
    {
        //销售进货单打印
        public DbArray getSellJhSub(DbFactory db, string id)
        {
            // Joins the u_selljh header (a) to its u_selljhsub lines (b) on a.id=b.code. Each
            // returned row repeats the header fields beside one line's quantity and prices, and
            // a.id is renamed bill_id so it does not clash with the line's own id. Unlike the
            // later detail reads it selects no style_code and lists the line's id, code and
            // comment before clothing_id. ISNULL(b.nums,0)!=0 drops lines whose quantity is null
            // or zero, so a header with no such lines yields an empty array.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    a.get_sure,a.getsure_date,a.setdepot_id,a.depot_id
,b.id ,b.code ,b.comment,
 b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price
from u_selljh a,u_selljhsub b 
where a.id=b.code AND a.id=@id AND ISNULL(b.nums,0)!=0";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// Returns the whole u_selljh header row for the id as one DbObject through QueryItem, to
        /// go with the lines from getSellJhSub.
        /// </summary>
        public DbObject getSellJh(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_selljh where id = @id", new { id });
        }

        //销售单打印
        public DbArray getSellSub(DbFactory db, string id)
        {
            // Same join shape as getSellJhSub over u_sell and u_sellsub, and it also returns
            // b.style_code. refreshSell2 matches that value against u_sellstyle.id. get_sure,
            // getsure_date and setdepot_id are read from the header here, not filled with
            // constants.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    a.get_sure,a.getsure_date,a.setdepot_id,a.depot_id
,b.id ,b.code ,b.style_code ,b.comment,
 b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price
from u_sell a,u_sellsub b 
where a.id=b.code AND a.id=@id AND ISNULL(b.nums,0)!=0";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// Full u_sell header row for the id. Its stored totals change only when something such as
        /// refreshSell2 rewrites them.
        /// </summary>
        public DbObject getSell(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_sell where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a sell bill from u_sellstyle, selected by code and skipping null or zero
        /// nums. nums here is the field refreshSell2 recomputes from u_sellsub, so a style whose
        /// lines were all removed drops out of this read after that refresh.
        /// </summary>
        public DbArray getSellStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_sellstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }

        //零售单打印
        public DbArray getRetailSub(DbFactory db, string id)
        {
            // This query does not take get_sure, getsure_date or setdepot_id from the header. It
            // returns typed constants instead: 0 as INT, and NULL cast to DATETIME and CHAR(36).
            // The rows therefore carry the same column names as the sell reads, with line fields
            // listed after clothing_id. The zero-quantity filter matches the other detail reads.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_retail a,u_retailsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }


        /// <summary>
        /// Full u_retail header row for the id.
        /// </summary>
        public DbObject getRetail(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_retail where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a retail bill. The column list and null or zero nums filter are the same
        /// as every other style read in this class.
        /// </summary>
        public DbArray getRetailStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_retailstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        
        //订货单打印
        public DbArray getPlanSub(DbFactory db, string id)//订货单
        {
            // Plan lines joined to their u_plan header, using the same constant columns as
            // getRetailSub. get_sure is 0 and getsure_date and setdepot_id are NULL on every row.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_plan a,u_plansub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_plan header row for the id.
        /// </summary>
        public DbObject getPlan(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_plan where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a plan bill from u_planstyle, skipping null or zero nums.
        /// </summary>
        public DbArray getPlanStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_planstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        //入库订单打印
        public DbArray getIndepotSub(DbFactory db, string id)//入库单
        {
            // Indepot lines with their header. As in getRetailSub, setdepot_id is a NULL CHAR(36)
            // and get_sure is 0 on every row.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_indepot a,u_indepotsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_indepot header row for the id.
        /// </summary>
        public DbObject getIndepot(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_indepot where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an indepot bill.
        /// </summary>
        public DbArray getIndepotStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_indepotstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        //出库单打印
        public DbArray getOutdepotSub(DbFactory db, string id)//出库单
        {
            // Outdepot lines with their header, using the same constant columns and zero-quantity
            // filter as getIndepotSub.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_outdepot a,u_outdepotsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_outdepot header row for the id.
        /// </summary>
        public DbObject getOutdepot(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outdepot where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an outdepot bill.
        /// </summary>
        public DbArray getOutdepotStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_outdepotstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        //出库计划打印
        public DbArray getOutdepotplanSub(DbFactory db, string id)//出库计划
        {
            // Outdepotplan lines with their header, in the same shape as the outdepot read.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_outdepotplan a,u_outdepotplansub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_outdepotplan header row for the id.
        /// </summary>
        public DbObject getOutdepotplan(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outdepotplan where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an outdepotplan bill.
        /// </summary>
        public DbArray getOutdepotplanStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_outdepotplanstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        //生产单打印
        public DbArray getMakeSub(DbFactory db, string id)//生产单
        {
            // Make lines with their header. The three constant columns keep the row shape
            // identical to the plan and depot reads.
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_make a,u_makesub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_make header row for the id.
        /// </summary>
        public DbObject getMake(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_make where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a make bill.
        /// </summary>
        public DbArray getMakeStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_makestyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// Recomputes a sell bill's stored totals from its u_sellsub lines in one batch of three
        /// statements. First it zeroes the bill's style rows, then merges per-style quantity sums
        /// into them, then merges whole-bill totals into the u_sell header. Both MERGEs only update
        /// matched rows, so a missing style row or header is never created. Example: two style S1
        /// lines, nums 3 at j_cost 10 and nums 2 at j_cost 12, give the S1 style row nums 5, header
        /// znums 5 and jcsums 3*10+2*12=54.
        /// </summary>
        public void refreshSell2(DbFactory db, string id)
        {
            // The first MERGE reaches only styles that still have lines, so the leading UPDATE is
            // what sets a style with no remaining lines to 0 instead of leaving its old count.
            // Lines with a NULL style_code form a group that matches no style row, because aa.id =
            // NULL is not true. The header MERGE aggregates without GROUP BY, so its source always
            // has exactly one row. For a bill with no lines the header sums become NULL, not 0,
            // and a line with a NULL price adds nothing to that price's sum.
            string sql = @"UPDATE dbo.u_sellstyle SET nums = 0 WHERE code=@code;
MERGE INTO u_sellstyle AS aa
USING
(
	SELECT a.style_code,SUM(a.nums) AS nums
	FROM dbo.u_sellsub a
	WHERE a.code = @code
	GROUP BY a.style_code
	) AS bb ON aa.id = bb.style_code AND aa.code = @code
WHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;

MERGE INTO dbo.u_sell AS aa
USING
(
	SELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,
		SUM(nums*a.j_price) AS jpsums,
        SUM(nums*a.x_price) AS xpsums,
		SUM(nums*a.s_price) AS spsums
	FROM dbo.u_sellsub a
    WHERE a.code=@code
	) AS bb ON aa.id = @code
WHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,
	aa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,
	aa.xpsums=bb.xpsums,aa.spsums=bb.spsums;"
;
            // The id is bound under the name code because every statement in the batch refers to
            // @code, not @id.
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// Plansked lines with their header, in the constant-column form used by getPlanSub.
        /// </summary>
        public DbArray getPlanskedSub(DbFactory db, string id)//预定单
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_plansked a,u_planskedsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_plansked header row for the id.
        /// </summary>
        public DbObject getPlansked(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_plansked where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a plansked bill.
        /// </summary>
        public DbArray getPlanskedStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_planskedstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// One u_vipbalancepro row by id.
        /// </summary>
        public DbObject getVipBalance(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_vipbalancepro where id = @id", new { id });
        }

        /// <summary>
        /// One vip_balance row by id.
        /// </summary>
        public DbObject getVipBalanceRecord(DbFactory db, string id)
        {
            return db.QueryItem("select * from vip_balance where id = @id", new { id });
        }

        /// <summary>
        /// Runs the same vip_balance query as getVipBalanceRecord, so both return the same row for
        /// a given id.
        /// </summary>
        public DbObject getVipRefBalanceRecord(DbFactory db, string id)
        {
            return db.QueryItem("select * from vip_balance where id = @id", new { id });
        }

        public void RefreshOutindentsqStyle(DbFactory db, string id)
        {

        }
        /// <summary>
        /// Indepotplan lines with their header, in the constant-column form. The matching header
        /// and style reads are getIndepotplan and getIndepotplanStyle.
        /// </summary>
        public DbArray getIndepotplanSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_indepotplan a,u_indepotplansub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// Applies the same three-step recount as refreshSell2 to an outindentchk bill.
        /// u_outindentchkstyle nums are zeroed, then re-summed by style_code from
        /// u_outindentchksub. Then u_outindentchk gets znums and the four nums-times-price sums.
        /// getoutindentchkSummary computes those columns with the same formulas, so after this call
        /// the header and that summary agree while the lines stay unchanged.
        /// </summary>
        public void refreshOutindentchk2(DbFactory db, string id)
        {
            // Zeroing before the merge keeps a style with no remaining lines at 0. A bill with no
            // lines leaves NULL in every header sum.
            string sql = @"UPDATE dbo.u_outindentchkstyle SET nums = 0 WHERE code=@code;
MERGE INTO u_outindentchkstyle AS aa
USING
(
	SELECT a.style_code,SUM(a.nums) AS nums
	FROM dbo.u_outindentchksub a
	WHERE a.code = @code
	GROUP BY a.style_code
	) AS bb ON aa.id = bb.style_code AND aa.code = @code
WHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;

MERGE INTO dbo.u_outindentchk AS aa
USING
(
	SELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,
		SUM(nums*a.j_price) AS jpsums,
        SUM(nums*a.x_price) AS xpsums,
		SUM(nums*a.s_price) AS spsums
	FROM dbo.u_outindentchksub a
    WHERE a.code=@code
	) AS bb ON aa.id = @code
WHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,
	aa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,
	aa.xpsums=bb.xpsums,aa.spsums=bb.spsums;"
;
            // Bound as code to match the @code references in the batch.
            db.Execute(sql, new { code = id });
        }
        /// <summary>
        /// Full u_indepotplan header row for the id.
        /// </summary>
        public DbObject getIndepotplan(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_indepotplan where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an indepotplan bill.
        /// </summary>
        public DbArray getIndepotplanStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_indepotplanstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Indent lines with their header. Unlike the retail-style reads, setdepot_id is read from
        /// the header; get_sure and getsure_date are still the constants 0 and NULL.
        /// </summary>
        public DbArray getIndentSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_indent a,u_indentsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_indent header row for the id. The SQL is kept in a local but runs like the other
        /// header reads.
        /// </summary>
        public DbObject getIndent(DbFactory db, string id)
        {
            string sql = "select * from u_indent where id = @id";
            return db.QueryItem(sql, new { id });
        }
        /// <summary>
        /// Style rows of an indent bill.
        /// </summary>
        public DbArray getIndentStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_indentstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Quota lines, in the same shape as getIndentSub: real setdepot_id, constant get_sure and
        /// getsure_date.
        /// </summary>
        public DbArray getQuotaSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_quota a,u_quotasub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_quota header row for the id.
        /// </summary>
        public DbObject getQuota(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_quota where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a quota bill.
        /// </summary>
        public DbArray getQuotaStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_quotastyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Moveplan lines add each line's get_s_price, get_x_price and get_discount beside s_price,
        /// x_price and discount. These rows carry three more columns than most other detail reads.
        /// The verbatim string starts with a line break, which SQL treats as whitespace.
        /// </summary>
        public DbArray getMoveplanSub(DbFactory db, string id)
        {
            string sql = @"
select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.get_s_price,b.get_x_price,b.get_discount,b.id,b.code,b.style_code,b.comment
from u_moveplan a,u_moveplansub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_moveplan header row for the id.
        /// </summary>
        public DbObject getMoveplan(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_moveplan where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a moveplan bill. They hold only the plain price columns, not the get_
        /// prices of the lines.
        /// </summary>
        public DbArray getMoveplanStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_moveplanstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Move lines read get_sure, getsure_date and setdepot_id from the header, like getSellSub,
        /// with no constants.
        /// </summary>
        public DbArray getMoveSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    a.get_sure,a.getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_move a,u_movesub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_move header row for the id.
        /// </summary>
        public DbObject getMove(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_move where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of a move bill.
        /// </summary>
        public DbArray getMoveStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_movestyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// Msell lines take get_sure, getsure_date and setdepot_id from the header, as getMoveSub
        /// does. They also include the extra get_s_price, get_x_price and get_discount columns seen
        /// in getMoveplanSub.
        /// </summary>
        public DbArray getMsellSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    a.get_sure,a.getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.get_s_price,b.get_x_price,b.get_discount,b.id ,b.code ,b.style_code ,b.comment
from u_msell a,u_msellsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_msell header row for the id.
        /// </summary>
        public DbObject getMsell(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_msell where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an msell bill.
        /// </summary>
        public DbArray getMsellStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_msellstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Outindentsq lines, in the indent form: setdepot_id from the header, get_sure 0 and
        /// getsure_date NULL.
        /// </summary>
        public DbArray getOutindentsqSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_outindentsq a,u_outindentsqsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_outindentsq header row for the id.
        /// </summary>
        public DbObject getOutindentsq(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outindentsq where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an outindentsq bill.
        /// </summary>
        public DbArray getOutindentsqStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_outindentsqstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Outindentchk lines in the indent form. Their style rows are the ones
        /// refreshOutindentchk2 recounts.
        /// </summary>
        public DbArray getOutindentchkSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_outindentchk a,u_outindentchksub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_outindentchk header row, including the totals refreshOutindentchk2 writes.
        /// </summary>
        public DbObject getOutindentchk(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outindentchk where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an outindentchk bill. Rows zeroed by refreshOutindentchk2 are left out by
        /// the nums filter.
        /// </summary>
        public DbArray getOutindentchkStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_outindentchkstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Outindentset lines in the indent form.
        /// </summary>
        public DbArray getOutindentsetSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_outindentset a,u_outindentsetsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_outindentset header row for the id.
        /// </summary>
        public DbObject getOutindentset(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outindentset where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an outindentset bill.
        /// </summary>
        public DbArray getOutindentsetStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_outindentsetstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Outindent lines in the indent form.
        /// </summary>
        public DbArray getOutindentSub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,a.setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_outindent a,u_outindentsub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_outindent header row for the id.
        /// </summary>
        public DbObject getOutindent(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outindent where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an outindent bill.
        /// </summary>
        public DbArray getOutindentStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_outindentstyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Inventory lines with their header, using NULL setdepot_id and constant get_sure like the
        /// depot reads.
        /// </summary>
        public DbArray getInventorySub(DbFactory db, string id)
        {
            string sql = @"select a.id as bill_id,a.cz_id,a.d_type,a.selltype,a.sure,a.sure_date,
    CAST(0 AS INT) AS get_sure,CAST(NULL AS DATETIME) AS getsure_date,CAST(NULL AS CHAR(36)) AS setdepot_id,a.depot_id,
    b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.id ,b.code ,b.style_code ,b.comment
from u_inventory a,u_inventorysub b 
where a.id=b.code and a.id=@id AND ISNULL(b.nums,0)!=0;";
            return db.Query(sql, new { id });
        }
        /// <summary>
        /// Full u_inventory header row for the id.
        /// </summary>
        public DbObject getInventory(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_inventory where id = @id", new { id });
        }
        /// <summary>
        /// Style rows of an inventory bill.
        /// </summary>
        public DbArray getInventoryStyle(DbFactory db, string id)
        {
            string sql = @"select id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment 
from u_inventorystyle where code = @id AND ISNULL(nums,0)!=0";
            return db.Query(sql, new { id });
        }
        public DbObject getInventorysSummary(DbFactory db, string id)
        {
            string sql = @"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_inventorysub where code=@id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// Same aggregate over u_plansub. The output names znums, jcsums, jpsums, xpsums and spsums
        /// are the header total columns that the refresh methods write for their bill kinds.
        /// </summary>
        public DbObject getPlanSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_plansub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_makesub, one row even when the bill has no lines.
        /// </summary>
        public DbObject getMakeSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_makesub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_planskedsub.
        /// </summary>
        public DbObject getPlanskedSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_planskedsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_indepotplansub.
        /// </summary>
        public DbObject getIndepotplanSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_indepotplansub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_indepotsub.
        /// </summary>
        public DbObject getIndepotSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_indepotsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_outdepotplansub.
        /// </summary>
        public DbObject getoutdepotplanSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_outdepotplansub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_outdepotsub.
        /// </summary>
        public DbObject getoutdepotSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_outdepotsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_indentsub.
        /// </summary>
        public DbObject getindentSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_indentsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_quotasub.
        /// </summary>
        public DbObject getquotaSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_quotasub where code=@id", new { id });
        }

        /// <summary>
        /// Computes the same five totals that refreshSell2 merges into u_sell, from the same
        /// u_sellsub rows. It therefore reflects the lines at call time even before a refresh.
        /// </summary>
        public DbObject getsellSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_sellsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_moveplansub. The get_ price columns are not summed.
        /// </summary>
        public DbObject getmoveplanSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_moveplansub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_movesub.
        /// </summary>
        public DbObject getmoveSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_movesub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_msellsub, using only the plain prices, not get_s_price or
        /// get_x_price.
        /// </summary>
        public DbObject getmsellSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_msellsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_outindentsqsub.
        /// </summary>
        public DbObject getoutindentsqSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_outindentsqsub where code=@id", new { id });
        }

        /// <summary>
        /// Live version of the header totals refreshOutindentchk2 stores in u_outindentchk.
        /// </summary>
        public DbObject getoutindentchkSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_outindentchksub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_outindentsetsub.
        /// </summary>
        public DbObject getoutindentsetSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_outindentsetsub where code=@id", new { id });
        }

        /// <summary>
        /// Same aggregate over u_outindentsub.
        /// </summary>
        public DbObject getoutindentSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_outindentsub where code=@id", new { id });
        }

        public DbObject getvipbalanceSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(a.balance) as zsums,sum(a.waysums) as wsums
from dbo.vip_balancesub a where code=@id", new { id });
        }

        /// <summary>
        /// Order totals from u_ordersub, with the same nums-times-price sums as the summaries.
        /// fcalcsums is added up as stored on each line, not multiplied by nums. The id is not
        /// echoed, so the returned row has no id column.
        /// </summary>
        public DbObject getOrderFooter(DbFactory db, string id)
        {
            string sql = @"SELECT SUM(nums) AS znums,
	SUM(j_cost*nums) AS jcsums,SUM(j_price*nums) AS jpsums,
	SUM(x_price*nums) AS xpsums,SUM(s_price*nums) AS spsums,
	SUM(fcalcsums) AS fcalcsums
FROM dbo.u_ordersub
WHERE code = @id;";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// Same aggregate over u_retailsub, matching the lines getRetailSub prints apart from their
        /// zero-quantity filter.
        /// </summary>
        public DbObject getretailSummary(DbFactory db, string id)
        {
            return db.QueryItem(@"select @id as id, 
    sum(nums) as znums,sum(nums*s_price) as spsums,sum(nums*j_cost) as jcsums,
    sum(nums*x_price) as xpsums,sum(nums*j_price) as jpsums 
from u_retailsub where code=@id", new { id });
        }

        /// <summary>
        /// Totals for u_orderpcsub lines, like getOrderFooter plus pay_hx_price summed directly
        /// into pay_hx_sums without a nums factor. Lines (nums 2, pay_hx_price 5) and (nums 3,
        /// pay_hx_price 4) give pay_hx_sums 9, while their nums total is 5.
        /// </summary>
        public DbObject getOrderPC(DbFactory db, string id)
        {
            // The builder receives one fixed statement; AppendLine only adds a trailing line break
            // to the text sent to QueryItem.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT SUM(nums) AS znums,
	   SUM(j_cost * nums) AS jcsums,SUM(j_price * nums) AS jpsums,
	   SUM(x_price * nums) AS xpsums,SUM(s_price * nums) AS spsums,
	   SUM(fcalcsums) AS fcalcsums,sum(pay_hx_price) as pay_hx_sums
FROM dbo.u_orderpcsub
WHERE code = @id;");
            return db.QueryItem(sql.ToString(), new { id });
        }
    }

}
