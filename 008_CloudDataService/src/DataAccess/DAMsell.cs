/*
 * Reads and checks shop sell-return documents. Each document has a header row in u_msell and
 * detail lines in u_msellsub, keyed by code. The checks cover missing line prices, the referenced
 * move plan and its approval, documents that refer to this one through cybill_id, and stock
 * shortages. It also reads a depot's JSON parameters.
 */
using System.Text;

using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 门店销退单
    /// </summary>
    public class DAMsell
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_msell where id = @id";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckItemSubPriceIsNull(DbFactory db, string id)
        {
            // True when at least one line of the document has a null get_s_price. Lines with a
            // price of 0 do not count.
            string sql = "select top 1 1 from u_msellsub where code = @id AND get_s_price IS NULL";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            return db.QueryItem("select count(*) as c_count from u_msellsub where code = @id", new { id }).GetInt32("c_count");
        }

        /// <summary>
        /// 检查调拨单是不是存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool checkMovePlan(DbFactory db, string cz_id)
        {
            // Looks up the move plan by its own id, not by cz_id.
            return db.ExistsSql("select id from u_moveplan a where a.id = @cz_id", new { cz_id });
        }

        /// <summary>
        /// 检查调拨单是否审核通知
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cz_id"></param>
        /// <returns></returns>
        public bool checkMovePlanOv(DbFactory db, string cz_id)
        {
            // A null ov_sure counts as 0, so only plans with ov_sure exactly 1 match.
            return db.ExistsSql("select id from u_moveplan a where a.id = @cz_id and isnull(a.ov_sure,0) = 1", new { cz_id });
        }

        /// <summary>
        /// 删除明细的数量为0的记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteMSellSubByNumsInZero(DbFactory db, string id)
        {
            // Deletes lines with nums 0, then any u_msellstyle row of the document that no
            // remaining line points to. The order matters, since the style step relies on the
            // lines already being gone.
            string sql = @"--删除数量为0的明细
DELETE a FROM u_msellsub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_msellstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_msellsub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id";
            db.Execute(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool existsMsellsetcy(DbFactory db, string id)
        {
            // Matches another u_msell whose cybill_id equals id. The not-null test only excludes
            // rows with no cybill_id.
            string sql = "select 1 from u_msell where cybill_id is not null and cybill_id=@id";
            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 检查要审核的入库单是否负库存
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ChecKpStock(DbFactory db, string id)
        {
            System.Text.StringBuilder _sql = new System.Text.StringBuilder();
            // Quantities are summed per depot and clothing before the compare. A missing b_stock
            // row counts as 0 stock. Take two lines of 2 and 3 for one clothing, with p_num 3: the
            // total of 5 exceeds 3, so the check returns true. A non-zero total that is not above
            // p_num, such as -2 against 0, does not match. b_stock is read with nolock.
            string sql = string.Format(@"
WITH sub AS 
(
	SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums
	FROM u_msell AS a
	INNER JOIN dbo.u_msellsub AS b ON a.id =  b.code
	WHERE a.id = @id
	GROUP BY a.depot_id,b.clothing_id
)
SELECT TOP 1 1
FROM sub AS a
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = a.depot_id AND a.clothing_id = b.clothing_id
WHERE ISNULL(b.p_num,0) < ISNULL(a.nums,0) AND ISNULL(a.nums,0) <> 0;", id);

            return db.ExistsSql(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject GetDptParams(DbFactory db, string depot_id)
        {
            // paramjson is read from the depot row and parsed into a DbObject by
            // JsonHelper.JsonToDbObject.
            DbObject _jData = db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new { depot_id });
            return JsonHelper.JsonToDbObject(_jData.GetString("paramjson"));
        }


    }
}
