/*
 * Reads, checks and deletes move-plan documents. Each document is a header row in u_moveplan, with
 * style rows in u_moveplanstyle and quantity lines in u_moveplansub keyed by code.
 * checkMoveAndMsell finds move or msell documents that point back to a plan through cz_id.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 移库计划
    /// </summary>
    public class DAMovePlan
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_moveplan where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            // Counts quantity lines in u_moveplansub for the plan.
            return db.QueryItem("select count(*) as c_count from u_moveplansub where code = @id", new { id }).GetInt32("c_count");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkMoveAndMsell(DbFactory db, string id)
        {
            // u_move is checked first. The u_msell query runs only when no move refers to the
            // plan, so the result is true if either table has a row with cz_id equal to id.
            string sql = "select id from u_move where cz_id = @id";
            bool _Bool = db.ExistsSql(sql, new { id });
            if (!_Bool)
            {
                sql = "select id from u_msell where cz_id = @id";
                _Bool = db.ExistsSql(sql, new { id });
            }
            return _Bool;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void delItem(DbFactory db, string id)
        {
            // Deletes the child tables before the header.
            db.Execute("delete from u_moveplanstyle where code=@id", new { id });
            db.Execute("delete from u_moveplansub where code=@id", new { id });
            db.Execute("delete from u_moveplan where id=@id", new { id });
        }

        /// <summary>
        /// 删除明细的数量为0的记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteMovePlanSubByNumsInZero(DbFactory db, string id)
        {
            // Lines with nums 0 go first. Then any style row of the plan that no remaining line
            // points to is removed. Running the style step first would leave the style rows of
            // zeroed lines in place.
            string sql = @"--删除数量为0的明细
DELETE a FROM u_moveplansub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_moveplanstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_moveplansub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id";
            db.Execute(sql, new { id });
        }
    }
}
