/*
 * Reads and cleans outbound-depot documents, with a header in u_outdepot and style and quantity
 * lines under it keyed by code.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 出库单
    /// </summary>
    public class DAOutdepot
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_outdepot where id = @id", new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            // Counts quantity lines in u_outdepotsub for the document.
            DbObject _jdata = db.QueryItem("select count(*) as c_count from u_outdepotsub where code = @id", new { id });
            return _jdata.GetInt32("c_count");
        }

        /// <summary>
        /// 删除明细的数量为0的记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteOutDepotSubByNumsInZero(DbFactory db, string id)
        {
            // Lines with nums 0 are deleted first, then any u_outdepotstyle row of the document
            // left with no line pointing to it. Swapping the two steps would keep the style rows
            // of all-zero lines.
            string sql = @"--删除数量为0的明细
DELETE a FROM u_outdepotsub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_outdepotstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_outdepotsub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id";
            db.Execute(sql, new { id });
        }
    }
}
