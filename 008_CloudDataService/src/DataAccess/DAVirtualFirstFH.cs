using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 一级返货单
    /// </summary>
    public class DAVirtualFirstFH
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            // Reads the first-level return header from c_hr_first_fh.
            string sql = "select * from c_hr_first_fh where id = @id";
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
            // count(*) returns one row, so an id with no lines gives 0.
            return db.QueryItem("select count(*) as c_count from c_hr_first_fhsub where code = @id", new { id }).GetInt32("c_count");
        }
    }
}
