/*
 * Reads, checks and cleans inventory documents. Each document is a header row in u_inventory,
 * keyed by id, with style rows in u_inventorystyle and quantity lines in u_inventorysub, both
 * keyed by code. u_inventorycy holds a derived copy of non-zero lines that insertIntoCy builds.
 * The checks look at approved documents, where sure is above 0, of d_type 0 or 1, per depot and
 * date. delItem and DeleteInventorySubByNumsInZero remove child rows before the rows that the
 * children point to.
 */
using System;

using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 库存管理
    /// </summary>
    public class DAInventory
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_inventory where id = @id";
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
            // The count is of style rows in u_inventorystyle, not of quantity lines in
            // u_inventorysub.
            DbObject _jdata = db.QueryItem("select count(*) as c_count from u_inventorystyle where code = @id", new { id });
            return _jdata.GetInt32("c_count");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool getStyleNumszero(DbFactory db, string id)
        {
            // Lines are grouped by the style of their clothing. The query matches when at least
            // one style's summed nums is non-zero, so the method returns true if any style has a
            // non-zero total. For example, lines of +2 and -2 for one style cancel out. Lines
            // whose clothing is missing from b_clothing group under a null style_id.
            string sql = @"select top 1 b.style_id
from u_inventorysub a
left join b_clothing b on a.clothing_id = b.id
where a.code = @id
group by b.style_id
having isnull(sum(a.nums),0)<>0";

            return db.ExistsSql(sql, new { id });
        }


        /// <summary>
        /// 可用库存内的可补货款量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool getFHZY(DbFactory db, string depot_id, string id)
        {
            // True when some line of inventory @id meets three tests. Its style must appear in
            // u_fh_fhstyle. The inventory's own depot must appear in u_fh_fhdpt. Finally, a quota
            // for the @depot_id parameter, with sure below 0 and vfh_id above 0, must hold the
            // same clothing_id. The depot test uses the header's depot, while the quota test uses
            // the parameter.
            string sql = @"select top 1 a.code
from u_inventory a 
left join u_inventorysub sub on a.id=sub.code
left join b_clothing b on sub.clothing_id = b.id
where a.id=@id
and exists(select 1 from u_fh_fhstyle aa where aa.style_id=b.style_id)
and exists(select 1 from u_fh_fhdpt aa where aa.depot_id=a.depot_id)
and exists(
    select 1 
    from u_quota aa(nolock) left join u_quotasub bb(nolock) on aa.id=bb.code
    where isnull(aa.sure,0)<0
    and aa.depot_id=@depot_id
    and isnull(aa.vfh_id,0)>0
    and bb.clothing_id=sub.clothing_id
)

";
            return db.ExistsSql(sql, new { depot_id, id });
        }

        /// <summary>
        /// 拉出虚拟出库的款式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray getCyStyle(DbFactory db, string depot_id, string id)
        {
            // Returns one row per distinct style_id among the non-zero u_inventorycy lines of @id
            // that are listed in u_fh_fhstyle. The u_fh_fhdpt test does not depend on the line, so
            // if @depot_id is not listed the result is empty.
            string sql = @"select distinct b.style_id
from u_inventorycy sub
left join b_clothing b on sub.clothing_id = b.id
where sub.code=@id
and exists(select 1 from u_fh_fhstyle aa where aa.style_id=b.style_id)
and exists(select 1 from u_fh_fhdpt aa where aa.depot_id=@depot_id)
and isnull(sub.nums,0)!=0
";
            return db.Query(sql, new { depot_id, id });
        }

        /// <summary>
        /// 判断当天是否盘点
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool checkTodayInventory(DbFactory db, string depot_id, DateTime date)
        {
            // Both sides are cast to date, so any approved type 0 or 1 inventory set on the same
            // calendar day matches, whatever its time.
            string sql = @"select id from u_inventory where d_type in(0,1) and depot_id = @depot_id
and cast(set_date as date) = cast(@date as date) and sure > 0;";
            return db.ExistsSql(sql, new { depot_id, date });
        }

        /// <summary>
        /// 判断盘点时间是否合法
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="depot_id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool checkInventory(DbFactory db, string id, string depot_id, DateTime date)
        {
            // Matches another approved type 0 or 1 inventory of the depot whose set_date is
            // strictly later than date. b.id <> @id keeps the document being checked from matching
            // itself.
            string whereSql = @"SELECT b.id,b.code
FROM  dbo.u_inventory b
WHERE b.sure > 0 AND b.d_type IN(0,1)
    AND b.depot_id = @depot_id
	AND b.set_date > @date 
    AND b.id <> @id";

            return db.ExistsSql(whereSql, new { depot_id, date, id });
        }

        /// <summary>
        /// 将24盘点的虚拟出库记录检索
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void insertIntoCy(DbFactory db, string id)
        {
            // The DELETE runs first, so calling this again rebuilds the rows for @id rather than
            // duplicating them. The copied quantity depends on d_type: 3 and 5 use nums, and every
            // other value, including a null treated as 0, uses dnums. Rows whose chosen quantity
            // is 0 or null are skipped. For example, a line with nums 4 and dnums 0 is copied with
            // 4 under d_type 3 but skipped under d_type 1. Each copied row reuses the
            // u_inventorysub id.
            string sql = @"DELETE FROM u_inventorycy WHERE code = @id;
INSERT INTO u_inventorycy(id,code,clothing_id,nums,j_cost,j_price,x_price,s_price,discount)
SELECT b.id,b.code,b.clothing_id,CASE ISNULL(a.d_type,0) 
			WHEN 0 THEN b.dnums
			WHEN 1 THEN b.dnums 
			WHEN 2 THEN b.dnums 
			WHEN 3 THEN b.nums
			WHEN 5 THEN b.nums
			ELSE 
				b.dnums
			END AS nums,
	b.j_cost,b.j_price,b.x_price,b.s_price,b.discount
FROM dbo.u_inventory a,dbo.u_inventorysub b 
WHERE a.id = b.code AND a.id = @id
	AND ISNULL(CASE ISNULL(a.d_type,0) 
			WHEN 0 THEN b.dnums
			WHEN 1 THEN b.dnums 
			WHEN 2 THEN b.dnums 
			WHEN 3 THEN b.nums
			WHEN 5 THEN b.nums
			ELSE 
				b.dnums
			END,0) <>0";
            db.Execute(sql, new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void delItem(DbFactory db, string id)
        {
            // Style rows, lines and the derived copy are deleted before the header row.
            db.Execute("delete from u_inventorystyle where code=@id", new { id });
            db.Execute("delete from u_inventorysub where code=@id", new { id });
            db.Execute("delete from u_inventorycy where code=@id", new { id });
            db.Execute("delete from u_inventory where id=@id", new { id });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void editItem(DbFactory db, object data, string id)
        {
            db.Update("u_inventory", data, new { id });
        }

        /// <summary>
        /// 删除数量为0明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteInventorySubByNumsInZero(DbFactory db, string id)
        {
            // The cleanup runs only for documents of d_type 3. Other types keep their zero lines.
            if (db.ExistsSql(@"select * from u_inventory a where a.id=@id AND a.d_type=3", new { id }))
            {
                // Zero lines are deleted first, and then any style row of @id that no remaining
                // line points to through style_code. Reversing the order would keep style rows
                // whose lines are all zero.
                string sql = @"--删除数量为0的明细
DELETE a FROM u_inventorysub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_inventorystyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_inventorysub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id";
                db.Execute(sql, new { id });
            }
        }

        /// <summary>
        /// 按门店得出盘点审核通知中的"调拨吊牌在途"实际数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public int getInventoryTmboxNums(DbFactory db,string id)
        {
            // Sums the non-zero lines of every u_tmbox whose cz_id is @id. Boxes with several
            // lines add up across all of them.
            string sql = @"SELECT sum(b.nums) as nums FROM u_tmbox a,u_tmboxsub b 
WHERE a.id =b.code AND a.cz_id = @id
	AND ISNULL(b.nums,0) <> 0;";
            DbObject _jdata = db.QueryItem(sql, new { id });
            return _jdata.GetInt32("nums");
        }
    }
}
