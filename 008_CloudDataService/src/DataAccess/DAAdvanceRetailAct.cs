/*
 * Reads and updates presale-activity records: getItem loads the u_presell header by id, the two
 * count methods report how many store rows and style rows point to that id through their code
 * column, and Over closes the activity.
 */
using Cloud.Public;
using System.Linq;

namespace Cloud.DataService.DataAccess
{
    public class DAAdvanceRetailAct
    {

        /// <summary>
        /// 获取预售活动
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db,string id)
        {
            string sql = "select * from u_presell where id = @id";
            return db.QueryItem(sql,new {id = id});
        }

        /// <summary>
        /// 门店信息
        /// </summary>
        /// <returns></returns>
        public int getDptSubCount(DbFactory db,string id)
        {
            // count(*) always yields exactly one row, so GetInt32 reads 0 rather than facing a
            // missing row when no store is attached.
            return db.QueryItem("select count(*) as c_count from u_preselldpt where code = @id", new { id = id }).GetInt32("c_count");
        }

        /// <summary>
        /// 款式信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getStySubCount(DbFactory db, string id)
        {
            return db.QueryItem("select count(*) as c_count from u_presellsub where code = @id", new { id = id }).GetInt32("c_count");
        }


        /// <summary>
        /// 结束
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Over(DbFactory db,string id)
        {
            // Sets states to 3 and clears chk_sure and sure in the same statement; the store and
            // style rows are left as they are.
            db.Execute("update u_presell set states = 3 ,chk_sure = 0,sure = 0 where id = @id",new { id = id });
        }

    }
}
