/*
 * Reads order-request documents from u_outindentsq. It checks whether the order checks or indent
 * sets pointing to a request through cz_id are still unapproved.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 
    /// </summary>
    public class DAOutindentSq
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_outindentsq where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 检查订单处理是否未审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutIndentChkSure(DbFactory db, string id)
        {
            // Matches order checks for id whose sure is null or 0.
            string sql = "SELECT id FROM dbo.u_outindentchk WHERE cz_id = @id AND isnull(sure,0)=0";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 检查是否生成订货会订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkOutindentSetSure(DbFactory db, string id)
        {
            // Stays false unless QueryItem returns a row.
            bool _ret = false;
            string sql = "select id from u_outindentset where cz_id = @id and isnull(sure,0)=0;";

            // Returns true when an unapproved indent set, with sure null or 0, points to id. It
            // does this through QueryItem and IsEmpty rather than ExistsSql.
            DbObject _jitem = db.QueryItem(sql, new { id });
            if (!_jitem.IsEmpty())
            {
                _ret = true;
            }

            return _ret;
        }

    }
}
