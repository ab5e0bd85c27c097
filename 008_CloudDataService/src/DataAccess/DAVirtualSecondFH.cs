using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 二级返货单
    /// </summary>
    public class DAVirtualSecondFH
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            // Reads the c_hr_second_fh header, with the whole row selected.
            string sql = "select * from c_hr_second_fh where id = @id";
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
            return db.QueryItem("select count(*) as c_count from c_hr_second_fhsub where code = @id", new { id }).GetInt32("c_count");
        }
    }
}
