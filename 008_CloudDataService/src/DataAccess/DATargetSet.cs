using System.Linq;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// Data access for sales target headers and their detail rows.
    /// </summary>
    public class DATargetSet
    {
        /// <summary>
        /// 目标设置表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db,string id)
        {
            string sql = "select * from u_targetset where id = @id";
            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 目标设置明细数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db,string id)
        {
            // Counts every detail row of the target, whatever its values.
            return db.QueryItem("select count(*) as c_count from u_targetsetsub where code = @id",new { id = id }).GetInt32("c_count");
        }
    }
}
