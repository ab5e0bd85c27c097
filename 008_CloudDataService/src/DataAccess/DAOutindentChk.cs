/*
 * Reads and updates order-check documents, stored in u_outindentchk with detail lines in
 * u_outindentchksub. Their cz_id links to quotas in u_quota. It also handles outbound indents in
 * u_outindent and indent sets in u_outindentset. The quota methods test whether a quota exists and
 * whether it is approved, meaning ov_sure is 1. SetOutindentsetSub copies a set's style and
 * quantity lines into an outbound indent. Cleanup removes lines with a quantity of 0 and the style
 * rows they leave empty.
 */
using System;

using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 
    /// </summary>
    public class DAOutindentChk
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_outindentchk where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 判断配额单是否存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool existsRefQuota(DbFactory db, string cz_id)
        {
            // Gives the same existence check as CheckQuota, looking up the quota by its id.
            string sql = "select * from u_quota where id = @id;";
            return db.ExistsSql(sql, new { id = cz_id });
        }

        /// <summary>
        /// 更新配额单的状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ov_name"></param>
        /// <param name="ov_date"></param>
        /// <param name="cz_id"></param>
        public void UpdateQuotaStates(DbFactory db, string ov_name, DateTime ov_date, string cz_id)
        {
            // Sets ov_sure to 1 and records the approver name and date without checking the
            // current state. Calling it on an approved quota overwrites ov_name and ov_date, and
            // an id with no match changes nothing.
            db.Execute(@"UPDATE dbo.u_quota SET ov_sure=1,ov_name=@ov_name,ov_date=@ov_date 
WHERE id=@cz_id", new { ov_name, ov_date, cz_id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            // Counts quantity lines in u_outindentchksub for the document.
            return db.QueryItem("select count(*) as c_count from u_outindentchksub where code = @id", new { id }).GetInt32("c_count");
        }

        /// <summary>
        /// 判断是否存在进货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkSelljh(DbFactory db, string id)
        {
            // Matches any u_selljhcode row whose cz_id is id.
            string sql = "select id from u_selljhcode a where a.cz_id = @id";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 检查配额是不是存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool CheckQuota(DbFactory db, string cz_id)
        {
            return db.ExistsSql("SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id", new { cz_id });
        }

        /// <summary>
        /// 检查要审核的单据是否已经审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool CheckQuotaOv(DbFactory db, string cz_id)
        {
            // A null ov_sure does not equal 1, so an unapproved quota with a null flag also
            // returns false.
            return db.ExistsSql("SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id AND a.ov_sure=1", new { cz_id });
        }

        /// <summary>
        /// 判断是否存在发货通知单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutindent(DbFactory db, string id)
        {
            // Matches any outbound indent that points to id through cz_id.
            string sql = "select id from u_outindent where cz_id = @id";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 将订货会订单详细插入到发货通知单详细表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="code"></param>
        public void SetOutindentsetSub(DbFactory db, string id, string code)
        {
            // The style rows are inserted first, because the second insert joins to them. Each
            // style row gets a new id from func_newid, and each quantity line gets its style_code
            // through the style_id of its clothing. A line whose clothing is missing from
            // b_clothing is not copied. A line is inserted once for every style row under code
            // with that style_id. For example, two such rows give two copies of the line.
            string sql = @"--款式明细
INSERT INTO dbo.u_outindentstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,boxid,style_id,a.nums,a.j_cost,
	a.x_price,a.discount,a.s_price,a.comment
FROM dbo.u_outindentsetstyle a
WHERE a.code=@id;

--数量明细
INSERT INTO u_outindentsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code,b.id,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM u_outindentsetsub a,dbo.b_clothing c,u_outindentstyle b
WHERE a.code=@id AND b.code=@code AND a.clothing_id=c.id AND c.style_id = b.style_id;";
            db.Execute(sql, new { id, code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getOutindentItem(DbFactory db, string id)
        {
            string sql = "select * from u_outindent where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void updateOutindent(DbFactory db, object data, string id)
        {
            // Writes the fields of data onto the u_outindent row whose id matches.
            db.Update("u_outindent", data, new { id });
        }

        /// <summary>
        /// 判断是否存在订货会订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutindentSet(DbFactory db, string id)
        {
            // Matches any indent set that points to id through cz_id, approved or not.
            return db.ExistsSql("select id from u_outindentset where cz_id = @id", new { id });
        }

        /// <summary>
        /// 删除明细的数量为0的记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteOutIndentChkSubByNumsInZero(DbFactory db, string id)
        {
            // Deletes lines with nums 0 first, then any u_outindentchkstyle row of the document
            // that no remaining line points to.
            string sql = @"--删除数量为0的明细
DELETE a FROM u_outindentchksub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_outindentchkstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_outindentchksub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id";
            db.Execute(sql, new { id });
        }

        /// <summary>
        ///  检查订货会订单是否未审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutIndentSetSure(DbFactory db, string id)
        {
            // True when an indent set pointing to id has sure null or 0. Approved sets are
            // ignored.
            string sql = "SELECT id FROM dbo.u_outindentset WHERE cz_id = @id AND isnull(sure,0)=0";
            return db.ExistsSql(sql, new { id });
        }
    }
}
