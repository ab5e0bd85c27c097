/*
 * Data access for store transfer bills (u_move) and their details (u_movesub, u_movestyle).
 * Besides loading a bill and counting its details, it offers existence checks against transfer
 * plans, follow-up bills and stock. It also cleans up zero-quantity details and reads a depot's
 * JSON parameters.
 */
using System.Linq;
using System.Text;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DAMove
    {
        /// <summary>
        /// 门店对拨
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_move where id = @id";
            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 门店对拨明细数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            // count(*) always returns one row, so an id with no details gives 0.
            return db.QueryItem("select count(*) as c_count from u_movesub where code = @id", new { id = id }).GetInt32("c_count");
        }


        /// <summary>
        /// 判断是否在计划单已经汇总
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool checkMovePlanOv(DbFactory db, string cz_id)
        {
            // True only when the plan exists and its ov_sure is 1; a NULL ov_sure counts as 0.
            return db.ExistsSql("select id from u_moveplan a where a.id = @cz_id and isnull(a.ov_sure,0) = 1", new { cz_id = cz_id });
        }

        /// <summary>
        /// 判断是否存在计划单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool checkMovePlan(DbFactory db, string cz_id)
        {
            return db.ExistsSql("select id from u_moveplan a where a.id = @cz_id", new { cz_id = cz_id });
        }

        /// <summary>
        /// 删除数量为0的
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteMoveSubByNumsInZero(DbFactory db, string id)
        {
            // Zero-quantity details are deleted before the style rows. A style whose every detail
            // had nums 0 is therefore left unreferenced and removed by the second statement.
            db.Execute(@"--删除数量为0的明细
DELETE a FROM u_movesub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_movestyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_movesub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id", new { id = id });
        }

        /// <summary>
        /// 验证是否已经生成调拨入库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool existsOutindetnsetcy(DbFactory db,string id)
        {
            // Looks for any transfer bill whose cybill_id equals the given id.
            string sql = @"select 1 from u_move where cybill_id is not null and cybill_id=@id";
            return db.ExistsSql(sql,new { id = id});
        }

        /// <summary>
        /// 验证是否存在拨出仓可用库存不足
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ChecKpStock(DbFactory db,string id)
        {
            // Sums detail nums per (bill depot_id, clothing_id) and left-joins b_stock, so a
            // missing stock row counts as p_num 0. Example: 5 units requested against p_num 3
            // makes the check return true. Groups whose total is 0 are skipped.
            string sql = string.Format(@"
WITH sub AS 
(
	SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums
	FROM u_move AS a
	INNER JOIN dbo.u_movesub AS b ON a.id =  b.code
	WHERE a.id = @id
	GROUP BY a.depot_id,b.clothing_id
)
SELECT TOP 1 1
FROM sub AS a
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = a.depot_id AND a.clothing_id = b.clothing_id
WHERE ISNULL(b.p_num,0) < ISNULL(a.nums,0) AND ISNULL(a.nums,0) <> 0;", id);
            return db.ExistsSql(sql, new
            {
                id = id
            });
        }

        /// <summary>
        /// 获取拨入仓的自定义参数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject GetDptParams(DbFactory db,string depot_id)
        {
            DbObject depot = db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id",new
            {
                depot_id = depot_id
            });
            // Takes the paramjson text of the depot row and converts it into a DbObject through
            // JsonHelper.
            return JsonHelper.JsonToDbObject(depot.GetString("paramjson"));
        }
    }
}
