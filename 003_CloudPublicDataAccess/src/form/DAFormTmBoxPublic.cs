/*
 * Reads and writes return box documents: a header row in u_tmbox, keyed by id and tied to an outer
 * record by cz_id, with child rows in u_tmboxref, u_tmboxsub and u_tmboxcloth whose code holds the
 * header id. The class keeps no state, and every method works through the DbFactory or DbBase
 * passed in. The MERGE methods post one clothing item's quantity onto the style and detail tables
 * of other document kinds. Box numbers come from getBox, and updateBoxSummary recomputes a
 * header's total from its detail rows. That total only counts detail rows inserted before the
 * call.
 */
using System.Data;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.form {
	/// <summary>
    /// 处理退貨單的数据库
	/// </summary>
    public class DAFormTmBoxPublic {

        //根据退貨单id，获取该退貨单对应的主id
        public string getId(DbFactory db, string cz_id) {
            // Looks up the header by its cz_id rather than by its own id, so the result can be
            // passed to del or to the methods that take a header id.
            string sql = "select id from u_tmbox where cz_id=@cz_id";
            DbObject obj = db.QueryItem(sql, new { cz_id });
            // Only the id column of the row returned by QueryItem is read.
            return obj.GetString("id");
        }

		/// <summary>
        /// 删除【退货单】
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
        public void del(DbFactory db, string id) {
            // The header is matched by its id, while each child table below is matched by code
            // equal to that same id.
            db.Delete("u_tmbox", new { id });
			db.Delete("u_tmboxref", new { code = id });
            db.Delete("u_tmboxsub", new { code = id });
            db.Delete("u_tmboxcloth", new { code = id });
            // Label rows go last, through a separate helper, so the label table is cleared with
            // the same id as the child tables.
            this.DelLabel(db, id);
		}

        //删除标签信息
        public void DelLabel(DbFactory db, string id) {
            // SqlBuilderEntity is used here instead of db.Delete because the statement names the
            // table with the @@dblabel prefix.
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            sql.Sql.AppendLine(@"
        delete from @@dblabel.dbo.tm_formlist where code = @code
       ");
            // Every tm_formlist row whose code equals the return document id is removed.
            sql.Execute(new { code = id });
        }

        //根据退貨单id，获取该退貨单对应的主id(批量删除)
        public DbArray getbatchId(DbFactory db, string cz_id) {
            // ''',''' is an SQL literal holding quote, comma, quote, so both sides are wrapped in
            // it before CHARINDEX runs. The parameter is then read as a list of ids joined by
            // quote-comma-quote. For example, @cz_id = A','B becomes ','A','B','. A row with cz_id
            // A searches for ','A','. That text is found. A row with cz_id AB searches for
            // ','AB','. That text is not found, so an id never matches by being part of a longer
            // id.
            string sql = "select id from u_tmbox where CHARINDEX(''',''' + cz_id + ''',''', ''',''' + @cz_id + ''',''') > 0";
            // The result holds one row per matching header and has only the id column, ready to be
            // passed on to batchdel in the same list form.
            var data = db.Query(sql, new { cz_id });
            return data;
        }

        //批量删除退貨
        public void batchdel(DbFactory db, string id) {
            // This uses the same wrapped CHARINDEX match as getbatchId, so @id must be header ids
            // joined by quote-comma-quote.
            db.Execute("delete from u_tmbox where CHARINDEX(''',''' + id + ''',''', ''',''' + @id + ''',''') > 0", new { id });
            // Child tables are matched on code, which holds the header id, so one list deletes the
            // headers and all of their children.
            db.Execute("delete from u_tmboxref where CHARINDEX(''',''' + code + ''',''', ''',''' + @id + ''',''') > 0", new { id });
            db.Execute("delete from u_tmboxsub where CHARINDEX(''',''' + code + ''',''', ''',''' + @id + ''',''') > 0", new { id });
            db.Execute("delete from u_tmboxcloth where CHARINDEX(''',''' + code + ''',''', ''',''' + @id + ''',''') > 0", new { id });
        }

        /// <summary>
        /// 查询是否已有明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public bool existsTmbox(DbFactory db, string id) {
            // The query is true only when a header with this cz_id has at least one detail row
            // with nums above zero. A NULL quantity counts as zero. This is the same filter
            // getTmboxsub uses, so it tells whether that method would return any rows.
            string sql = @"SELECT TOP 1 1 FROM dbo.u_tmbox a,dbo.u_tmboxsub b
WHERE a.id=b.code AND a.cz_id = @id 
	AND ISNULL(b.nums,0)>0";
            // ExistsSql only checks whether a row exists, and TOP 1 1 lets the query stop at the
            // first match.
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 退清总库存信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tablename"></param>
        /// <param name="id"></param>
        public void clearSubNums(DbFactory db, string tablename,string id) {
            // The table name comes from the caller. Every row in it whose code equals id gets nums
            // set to 0, and the rows themselves stay in place.
            db.Update(tablename, 
                new { nums = 0 },new { code=id});
        }

        /// <summary>
        /// 更新吊牌库款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateIndepotSub(DbFactory db, string id, DbObject obj) {
            // The first MERGE adds a style row for the document when the item's style_id is not on
            // it yet. That row gets boxid 'L00001', discount 1, and s_price copied from x_price.
            // The second MERGE reads the style row's id as style_code, so the first MERGE must run
            // before it. If the style row is missing, the join returns nothing and no detail row
            // is written. An existing detail row has @nums added to it, counting NULL as 0. For
            // example, 3 already present plus @nums 2 gives 5. A clothing_id that is not in
            // b_clothing makes both sources empty, and nothing changes.
            string sql = @"MERGE INTO dbo.u_indepotstyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_indepotsub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount
	FROM dbo.b_clothing t1,u_indepotstyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums=isnull(aa.nums,0)+isnull(bb.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price);";
            // @id, @clothing_id and @nums are all bound from obj, so obj must supply all three.
            db.Execute(sql, obj);
        }

        /// <summary>
        /// 更新调入需求款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateOutindentsqSub(DbBase db, string id, DbObject obj) {
            // Works the same way as updateIndepotSub, against u_outindentsqstyle and
            // u_outindentsqsub. It takes a DbBase and casts it to DbFactory to execute, so the
            // object passed in must be a DbFactory or the cast throws.
            string sql = @"MERGE INTO dbo.u_outindentsqstyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_outindentsqsub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount
	FROM dbo.b_clothing t1,u_outindentsqstyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums=isnull(aa.nums,0)+isnull(bb.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price);";
            ((DbFactory)db).Execute(sql, obj);
        }

        /// <summary>
        /// 更新调入配货款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateOutindentsetSub(DbFactory db, string id, DbObject obj) {
            // Same two-step merge as updateIndepotSub, run against u_outindentsetstyle and
            // u_outindentsetsub. Quantities add up when a detail row already exists.
            string sql = @"MERGE INTO dbo.u_outindentsetstyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_outindentsetsub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount
	FROM dbo.b_clothing t1,u_outindentsetstyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums=isnull(aa.nums,0)+isnull(bb.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price);";
            // As above, all parameters come from obj.
            db.Execute(sql, obj);
        }

        /// <summary>
        /// 更新调入配货款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateMsellsetSub(DbBase db, string id, DbObject obj) {
            // Same pattern against u_msellstyle and u_msellsub. New detail rows also copy
            // get_x_price, get_discount and get_s_price from the style row. A matched row only has
            // its nums increased, and those extra columns are left alone. DbBase is cast to
            // DbFactory, as in updateOutindentsqSub.
            string sql = @"MERGE INTO dbo.u_msellstyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_msellsub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount,
            t2.get_x_price,t2.get_discount,t2.get_s_price
	FROM dbo.b_clothing t1,u_msellstyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums=isnull(aa.nums,0)+isnull(bb.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price,
    get_x_price,get_discount,get_s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price,
    bb.get_x_price,bb.get_discount,bb.get_s_price);";
            ((DbFactory)db).Execute(sql, obj);
        }

        /// <summary>
        /// 更新配货调动需求的款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateMovesetSub(DbFactory db, string id, DbObject obj) {
            // Same two-step merge against u_movestyle and u_movesub. The quantity adds onto an
            // existing detail row.
            string sql = @"MERGE INTO dbo.u_movestyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_movesub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount
	FROM dbo.b_clothing t1,u_movestyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums=isnull(aa.nums,0)+isnull(bb.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price);";
            // Parameters are taken from obj.
            db.Execute(sql, obj);
        }

        /// <summary>
        /// 更新退货需求款式表以及款式明细表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateSellSub(DbFactory db, string id, DbObject obj) {
            // Unlike the other merges, a matched u_sellsub row has nums replaced by @nums instead
            // of increased. For example, 3 already present and @nums 2 gives 2, not 5. Calling it
            // twice with the same item therefore leaves the last quantity and does not double it.
            string sql = @"MERGE INTO dbo.u_sellstyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_sellsub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount
	FROM dbo.b_clothing t1,u_sellstyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET nums=bb.nums
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price);";
            // Parameters are taken from obj.
            db.Execute(sql, obj);
        }

        /// <summary>
        /// 生成配货需求sub款式表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        public void updateOutdepotSub(DbFactory db, string id, DbObject obj) {
            // Same two-step merge against u_outdepotstyle and u_outdepotsub. The quantity adds
            // onto an existing detail row.
            string sql = @"MERGE INTO dbo.u_outdepotstyle AS aa
USING
(
	SELECT t1.style_id,t1.j_cost,t1.x_price,t1.j_price
	FROM dbo.b_clothing t1
	WHERE t1.id = @clothing_id
	) bb ON aa.code = @id AND aa.style_id=bb.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,'L00001',bb.style_id,bb.j_cost,bb.j_price,1,bb.x_price,bb.x_price);

MERGE INTO u_outdepotsub AS aa
USING
(
	SELECT t2.id AS style_code,t1.id AS clothing_id,@nums AS nums,
			t2.j_cost,t2.j_price,t2.x_price,t2.s_price,t2.discount
	FROM dbo.b_clothing t1,u_outdepotstyle t2
	WHERE t1.id = @clothing_id AND t1.style_id=t2.style_id
        AND t2.code = @id
	) AS bb ON aa.code = @id AND aa.style_code=bb.style_code
        AND aa.clothing_id=bb.clothing_id
WHEN MATCHED THEN UPDATE SET aa.nums=isnull(aa.nums,0)+isnull(bb.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,discount,x_price,s_price)
VALUES(dbo.func_newid(),@id,bb.style_code,bb.clothing_id,@nums,bb.j_cost,bb.j_price,bb.discount,bb.x_price,bb.s_price);";
            // Parameters are taken from obj.
            db.Execute(sql, obj);
        }

        //退貨单对应的退清款号明细
        public DbArray getTmboxsub(DbFactory db, string id) {
            // Returns clothing_id and nums for every detail row with a positive quantity under any
            // header whose cz_id is @id. It joins through the header because the detail rows only
            // hold the header id.
            string sql = @"SELECT a.clothing_id,a.nums
FROM u_tmboxsub a,dbo.u_tmbox b
WHERE a.code=b.id AND b.cz_id=@id
	AND ISNULL(a.nums,0)>0;";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// 新增退货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addtmbox(DbFactory db, object data) {
            // The shape of data decides which u_tmbox columns are written.
            db.Insert("u_tmbox", data);
        }

        /// <summary>
        /// 新增退货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addtmboxsub(DbFactory db, object data) {
            // The new detail row does not change the header's znums. updateBoxSummary must be
            // called after the inserts to refresh it.
            db.Insert("u_tmboxsub", data);
        }

        /// <summary>
        /// 获取下一个箱号
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        public int getBox(DbFactory db, string cz_id) {
            // isnull turns the empty case into 0, so the query always returns exactly one row.
            string sql = "select isnull(max(sellbox),0) as sellbox from u_tmbox where cz_id = @cz_id";
            DataTable dt = db.QueryTable(sql, new { cz_id });
			// The value is cast directly to int, so the sellbox column must come back as an int
			// value.
			int sellbox = (int)dt.Rows [0] ["sellbox"];
            // The next box number is the highest so far plus one. Boxes 1, 2 and 3 give 4, and an
            // outer record with no boxes yet gives 1.
            sellbox++;
			return sellbox;
        }

        /// <summary>
        /// 更新箱单汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void updateBoxSummary(DbFactory db, string id) {
            // SUM over no detail rows still returns one row with NULL, and isnull turns that into
            // 0. The header's znums is therefore reset to 0 and not left stale. For example,
            // detail rows with nums 2 and 5 set znums to 7.
            string sql = @"with sub as
(
    select @id as code,sum(nums) as znums from u_tmboxsub where code=@id
)
update a
set a.znums = isnull(b.znums,0)
from u_tmbox a,sub b where a.id=b.code;";
            // Only the header whose id equals @id is updated, because the CTE's code is that same
            // id.
            db.Execute(sql, new { id });
        }
    }
}
