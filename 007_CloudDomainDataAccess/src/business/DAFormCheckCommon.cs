/*
 * Supplies the database reads used while auditing store and sales bills: single-row lookups of
 * bill headers, store parameters and stock totals, checks for bill lines with negative quantities,
 * and builders of per-item comparison tables. Every method takes the caller's DbFactory, or a
 * DbBase cast to one, so connection scope stays with the caller and the class keeps no state
 * between calls. The set* methods run a SELECT INTO through SqlBuilderEntity and return its
 * TableName. That gives the caller one row per clothing_id with nums, box_nums and ref_nums to
 * compare. checkQuotaStocknot queries such a table itself right after Execute.
 */
using System.Linq;
using Cloud.Public.Domain.business;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// 审核处理用到的数据查询函数
    /// </summary>
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// Holds no fields; each method works only on the connection it is passed, so one instance
        /// can serve any number of bills.
        /// </summary>
        public DAFormCheckCommon()
        {
        }

        /// <summary>
        /// 根据门店ID获取门店参数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject getDepotParams(DbFactory db, string depot_id)
        {
            string sql = @"select b.*
FROM b_depot_params b
where b.depot_id = @depot_id";
            // QueryItem yields the single matching row as a DbObject, with depot_id bound as a
            // query parameter rather than pasted into the SQL text.
            return db.QueryItem(sql, new { depot_id = depot_id });
        }

        /// <summary>
        /// Totals stock (k_num) and expected quantity (p_num) for one store, plus both weighted by
        /// each style's x_price, over items whose style has st_wl NULL or 0. For example, two items
        /// with k_num 3 and 5 at x_price 10 and 20 give k_num 8 and k_xpsums 130. NOLOCK reads take
        /// no shared locks, so the totals may include uncommitted changes. With no matching rows,
        /// SQL still returns one row whose sums are NULL.
        /// </summary>
        public DbObject getDepotKcNums(DbFactory db, string depot_id)
        {
            /*
             *  排除物料款式，统计 库存数量   理应数量
             */
            string sql = @"SELECT SUM(k_num) AS k_num,SUM(p_num) AS p_num,
	SUM(k_num*c.x_price) AS k_xpsums,
	SUM(p_num*c.x_price) AS p_xpsums
FROM dbo.b_stock(NOLOCK) a,dbo.b_clothing(NOLOCK) b,dbo.b_style(NOLOCK) c
WHERE a.clothing_id = b.id AND b.style_id = c.id
    --排除物料款式
    and isnull(c.st_wl,0) = 0
	AND depot_id = @depot_id;";
            
            return db.QueryItem(sql, new { depot_id = depot_id });
        }

        public DbObject getSelljh(DbFactory db, string id)
        {
            // Reads one u_selljh header plus the depot's parentid and the parent merchant's
            // merchantid and djkj_scale, renamed js_djkj_scale. The LEFT JOINs keep the header row
            // when the depot or merchant is not found, leaving those columns NULL.
            string sql = @"select a.*,b.parentid,c.merchantid,c.djkj_scale AS js_djkj_scale 
from u_selljh a
LEFT JOIN view_b_depot b ON a.depot_id = b.id 
LEFT JOIN view_b_merchant c ON b.parentid = c.id
WHERE a.id=@id";
            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 销售管理-参照发货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getSellpick(DbFactory db, string id)
        {
            // Same shape as getSelljh, but over u_sell headers.
            string sql = @"select a.*,b.parentid,c.merchantid,c.djkj_scale AS js_djkj_scale 
from u_sell a
LEFT JOIN view_b_depot b ON a.depot_id = b.id 
LEFT JOIN view_b_merchant c ON b.parentid = c.id
WHERE a.id=@id";
            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 出库门店发货指令单 参照出库单 临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setIndepotpick(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Builds a per-item table for the bill. Its own u_indepotsub lines feed nums, and
            // lines of boxes whose cz_id is this bill feed box_nums; both are summed per
            // clothing_id. The CAST(0 AS INT) placeholders fix column order and type for the UNION
            // ALL, whose column names come from the first SELECT. ref_nums is 0 in both branches,
            // so it sums to 0.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,CAST(0 AS INT) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_indepotsub a  
	WHERE a.code=@id
	UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id    
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            // Execute binds @id for every occurrence in the statement. TableName is read only
            // after it, naming the table the SELECT INTO filled.
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public bool checkMovesubZero(DbFactory db, string id)
        {
            // Counts lines of the bill with nums below zero, treating NULL as 0; true means at
            // least one negative line. A bill with no lines counts 0 and returns false.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_movesub WHERE code = @code
	AND ISNULL(nums,0) < 0";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0;
        }

        /// <summary>
        /// 出库门店发货单 参照出库单 临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setOutdepotpick(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Same layout as setIndepotpick, reading lines from u_outdepotsub. An item that is
            // boxed but has no bill line still gets a row, with nums 0.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,CAST(0 AS INT) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_outdepotsub a  
	WHERE a.code=@id
	UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public bool checkMovePlansubZero(DbFactory db, string id)
        {
            // Same negative-line test against u_moveplansub; the ternary passes the comparison
            // result through unchanged.
            string sql = @"SELECT COUNT(*) AS c_count
FROM u_moveplansub WHERE code = @code
    AND ISNULL(nums,0) < 0 ";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0 ? true : false;
            
        }

        /// <summary>
        /// 门店借货发货单 参照出库单 临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setSelljh(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Same layout as setIndepotpick, reading lines from u_selljhsub.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,CAST(0 AS INT) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_selljhsub a  
	WHERE a.code=@id
	UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id  
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        /// <summary>
        /// 出库门店发货指令单 参照出库单 临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setIndepotPlan(DbBase db, string id)
        {
            // The cast throws InvalidCastException unless db is a DbFactory. Otherwise this
            // matches setIndepotpick, reading u_indepotplansub.
            SqlBuilderEntity sb = new SqlBuilderEntity((DbFactory)db);
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,CAST(0 AS INT) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_indepotplansub a  
	WHERE a.code=@id
	UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id    
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public DbObject getIndepotPlan(DbBase db, string id)
        {
            // Needs the same cast as setIndepotPlan and returns the whole u_indepotplan header.
            return ((DbFactory)db).QueryItem("select * from u_indepotplan where id = @id", new { id = id });
        }

        public string setSellpick(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Adds reference rows to the bill and box rows. For the u_quota this u_sell points to
            // through cz_id, ref_nums gets the quota's line quantities when the quota has sure>0.
            // It then subtracts the lines of every u_sell with sure>0 pointing to that quota, this
            // bill included once it has sure>0. For example, a quota line of 10 with confirmed
            // sells of 3 and 4 gives ref_nums 3, the quantity still open.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,CAST(0 AS INT) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_sellsub a  
	WHERE a.code=@id
	UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id
    UNION ALL
	--参照单据
	SELECT c.clothing_id,0,0,-1*c.nums
	FROM u_quota a,u_sell b,u_sellsub c
	WHERE a.id=b.cz_id AND b.id=c.code
		AND EXISTS(SELECT 1 FROM dbo.u_sell t1 WHERE t1.id=@id AND t1.cz_id=a.id)
		AND b.sure>0
	UNION ALL
    SELECT b.clothing_id,0,0,b.nums
	FROM dbo.u_quota a,u_quotasub b
	WHERE a.id=b.code AND a.sure>0 
		AND EXISTS(SELECT 1 FROM u_sell t1 WHERE t1.id=@id AND t1.cz_id=a.id)
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public bool checkMsellPlansubZero(DbFactory db, string id)
        {
            // Runs the same count over u_moveplansub as checkMovePlansubZero.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_moveplansub WHERE code = @code
	AND ISNULL(nums,0) < 0 ";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0;
        }

        /// <summary>
        /// 门店调剂单 参照调剂指令单 临时表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setMoveset(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Same four-branch layout as setSellpick, with u_moveplan as the referenced plan and
            // u_move/u_movesub as the referencing bills. The subtracting branch does not test the
            // plan's sure, while the adding branch does. Under a plan without sure>0, confirmed
            // bills therefore make ref_nums negative.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,cast(0 as int) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_movesub a  
	WHERE a.code=@id
    UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id
    UNION ALL
	--参照单据
	SELECT c.clothing_id,0,0,-1*c.nums
	FROM dbo.u_moveplan a,dbo.u_move b,u_movesub c
	WHERE a.id=b.cz_id AND b.id=c.code
		AND EXISTS(SELECT 1 FROM dbo.u_move t1 WHERE t1.id=@id AND t1.cz_id=a.id)
		AND b.sure>0
	UNION ALL
    SELECT b.clothing_id,0,0,b.nums
	FROM dbo.u_moveplan a,dbo.u_moveplansub b
	WHERE a.id=b.code AND a.sure>0 
		AND EXISTS(SELECT 1 FROM u_move t1 WHERE t1.id=@id AND t1.cz_id=a.id)
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public bool checkMsellsubZero(DbFactory db, string id)
        {
            // Same negative-line count over u_msellsub.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_msellsub WHERE code = @code
	AND ISNULL(nums,0) < 0";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0;
        }

        public DbObject getMoveset(DbFactory db, string id)
        {
            string sql = @"select * from u_move where id = @id";
            return db.QueryItem(sql, new { id = id });
        }

        public string setMoveplan(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Reads only the plan's own lines, and box_nums copies nums. A plan line of 7 thus
            // gives nums 7, box_nums 7 and ref_nums 0. Several lines for one item are summed
            // together.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,a.nums AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_moveplansub a  
	WHERE a.code=@id
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public DbObject getMoveplan(DbFactory db,string id)
        {
            string sql = @"select * from u_moveplan where id = @id";
            return db.QueryItem(sql, new { id = id });
        }

        public string setMsellset(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Follows setMoveset, but the referencing bills are u_msell/u_msellsub while the
            // referenced side is still u_moveplan/u_moveplansub.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,cast(0 as int) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_msellsub a  
	WHERE a.code=@id
    UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id
    UNION ALL
	--参照单据
	SELECT c.clothing_id,0,0,-1*c.nums
	FROM dbo.u_moveplan a,dbo.u_msell b,u_msellsub c
	WHERE a.id=b.cz_id AND b.id=c.code
		AND EXISTS(SELECT 1 FROM dbo.u_msell t1 WHERE t1.id=@id AND t1.cz_id=a.id)
		AND b.sure>0
	UNION ALL
    SELECT b.clothing_id,0,0,b.nums
	FROM dbo.u_moveplan a,dbo.u_moveplansub b
	WHERE a.id=b.code AND a.sure>0 
		AND EXISTS(SELECT 1 FROM u_msell t1 WHERE t1.id=@id AND t1.cz_id=a.id)
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }


        public bool checkOutindentSetsubZero(DbFactory db, string id)
        {
            // Same negative-line count over u_outindentsetsub.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_outindentsetsub WHERE code = @code
	AND ISNULL(nums,0) < 0";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0;
        }

        public bool chkQuotasubNumsLessthanZero(DbFactory db, object bill_id)
        {
            // bill_id is typed object and passed straight in as the @code parameter. Otherwise
            // this is the same negative-line count over u_quotasub.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_quotasub WHERE code = @code
	AND ISNULL(nums,0) < 0";
            DbObject dbJson = db.QueryItem(sql, new { code = bill_id });
            return dbJson.GetInt32("c_count") > 0;
        }

        /// <summary>
        /// 门店调拨申请单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getMsellset(DbFactory db, string id)
        {
            // Uses an inner join to b_depot, so the query yields no row when the bill's depot is
            // missing there, unlike the LEFT JOINs in getSelljh.
            string sql = @"select a.*,b.parentid 
from u_msell a,dbo.b_depot b 
WHERE a.depot_id = b.id AND a.id=@id";
            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 是否存在参照指令单-调剂成本总价与调剂指令单是否一致
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getMsellsetGetspsums(DbFactory db, string id)
        {
            // Sums nums*get_s_price over the bill's lines. A line with NULL nums or price adds
            // nothing, and a bill with no lines gives NULL.
            string sql = @"select sum(a.nums*a.get_s_price) as getspsums
from u_msellsub a where a.code=@code";
            return db.QueryItem(sql, new { code = id });
        }

        public DbObject getMsellPlanGetspsums(DbFactory db, string id)
        {
            // The same cost total over u_moveplansub lines, giving the plan-side figure of the
            // comparison.
            string sql = @"select sum(a.nums*a.get_s_price) as getspsums
from u_moveplansub a where a.code=@code";
            return db.QueryItem(sql, new { code = id });
        }

        /// <summary>
        /// 门店调剂单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setMsellPlan(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Same SQL as setMoveplan: box_nums equals nums and ref_nums is 0.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,a.nums AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_moveplansub a  
	WHERE a.code=@id
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        public DbObject getMsellPlan(DbFactory db, string id)
        {
            // Returns the u_moveplan header with its depot's parentid. The inner join yields no
            // row when the depot is missing.
            string sql = @"select a.*,b.parentid 
from u_moveplan a,dbo.b_depot b 
WHERE a.depot_id = b.id AND a.id=@id";
            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 原有款式库存由于其他单据不足投放
        /// </summary>
        /// <param name="db"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public string checkQuotaStocknot(DbFactory db, FormCheckCommon item)
        {
            // Builds one row per quota line with the requested nums, on-hand k_num plus zt_num
            // from b_stock, and m_nums from stock_depot_data in the database named by @@dbstock.
            // The WHERE keeps only lines with m_nums and nums above zero. That also drops lines
            // with no stock_depot_data row, despite the LEFT JOIN.
            string sql = @"SELECT b.clothing_id,isnull(b.nums,0) as nums,isnull(c.k_num,0) + ISNULL(c.zt_num,0) as k_num,d.m_nums
into @@temptable
FROM dbo.u_quota  a
LEFT JOIN dbo.u_quotasub b ON a.id = b.code
LEFT JOIN dbo.b_stock c(nolock) ON a.depot_id = c.depot_id AND b.clothing_id = c.clothing_id
LEFT JOIN @@dbstock.dbo.stock_depot_data d ON a.depot_id = d.depot_id AND b.clothing_id = d.clothing_id
WHERE ISNULL(d.m_nums,0) > 0 and isnull(b.nums,0) > 0 and a.id = @id";

            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            sb.AppendLine(sql);
            sb.Execute(new { id = item.id });

            // Flags the item when any line exceeds its limit. For example, nums 6 with k_num 3+2=5
            // against m_nums 10 gives 11 > 10. item.exists is only ever set to true here, so a
            // value already true stays true.
            if (db.ExistsSql("select 1 from " + sb.TableName + " where nums+k_num > m_nums"))
            {
                item.exists = true;
            }
            // Returned in both cases, with item.exists carrying the outcome of the check.
            return sb.TableName;
        }

        /// <summary>
        /// 门店调拨单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string setOutindentset(DbFactory db, string id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Same four-branch layout as setSellpick. The referenced document is
            // u_outindentchk/u_outindentchksub, and the referencing bills are
            // u_outindentset/u_outindentsetsub.
            sb.AppendLine(@"WITH sub AS
(
	--单据数量
	SELECT a.clothing_id,a.nums AS nums,cast(0 as int) AS box_nums,CAST(0 AS INT) AS ref_nums
	FROM u_outindentsetsub a  
	WHERE a.code=@id
    UNION ALL
	--装箱数量
	SELECT b.clothing_id,0,b.nums,0
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id
    UNION ALL
	--参照单据
	SELECT c.clothing_id,0,0,-1*c.nums
	FROM dbo.u_outindentchk a,dbo.u_outindentset b,u_outindentsetsub c
	WHERE a.id=b.cz_id AND b.id=c.code
		AND EXISTS(SELECT 1 FROM dbo.u_outindentset t1 WHERE t1.id=@id AND t1.cz_id=a.id)
		AND b.sure>0
	UNION ALL
    SELECT b.clothing_id,0,0,b.nums
	FROM dbo.u_outindentchk a,dbo.u_outindentchksub b
	WHERE a.id=b.code AND a.sure>0 
		AND EXISTS(SELECT 1 FROM u_outindentset t1 WHERE t1.id=@id AND t1.cz_id=a.id)
	)
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,
    SUM(sub.ref_nums) AS ref_nums
INTO @@temptable
FROM sub 
GROUP BY sub.clothing_id;");
            sb.Execute(new { id = id });
            return sb.TableName;
        }

        /// <summary>
        /// 获取门店信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject getDepotItem(DbFactory db, string depot_id)
        {
            // Returns the parent merchant's own id as id, with its merchantid and m_type, plus the
            // depot's depotid and d_type. The inner join yields no row when the depot has no
            // matching b_merchant parent.
            string sql = @"select b.id,b.merchantid,b.m_type,a.depotid,a.d_type 
from b_depot a,b_merchant b where a.parentid = b.id and a.id = @depot_id";
            return db.QueryItem(sql, new { depot_id = depot_id });
        }


        public bool checkOutindentSqsubZero(DbFactory db, string id)
        {
            // Same negative-line count over u_outindentsqsub.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_outindentsqsub WHERE code = @code
	AND ISNULL(nums,0) < 0";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0;
        }

        public bool checkOutindentChksubZero(DbFactory db, string id)
        {
            // Same negative-line count over u_outindentchksub.
            string sql = @"SELECT COUNT(*) AS c_count
FROM dbo.u_outindentchksub WHERE code = @code
	AND ISNULL(nums,0) < 0";
            DbObject dbJson = db.QueryItem(sql, new { code = id });
            return dbJson.GetInt32("c_count") > 0;
        }
    }
}
