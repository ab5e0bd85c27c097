/*
 * Data access for stock-in bills (u_indepot) and their two detail levels: u_indepotstyle per style
 * and u_indepotsub per clothing item. Details are added by calling getSubClothStyleCode to upsert
 * the style row and obtain its id, then addSubCloth with that id as style_code. checkInventory and
 * getSubCount act as checks on a bill, and DeleteInDepotSubByNumsInZero prunes empty details.
 */
using Cloud.Public;
using System;
using System.Linq;
using System.Text;

namespace Cloud.DataService.DataAccess
{
    public class DAIndepot
    {
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_indepot where id = @id", new { id = id });
        }


        /// <summary>
        /// 增加数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addItem(DbFactory db, object data)
        {
            db.Insert("u_indepot", data);
        }

        /// <summary>
        /// 增加款式明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addSubCloth(DbFactory db, object data)
        {
            // Matches on (code, clothing_id) and adds to nums when found. On insert, the
            // y_x_price, y_discount and y_s_price columns receive the same starting values as
            // x_price, discount and s_price; a later match leaves them unchanged.
            string sql = @"MERGE INTO u_indepotsub AS a
USING
(
	SELECT @code AS code,a.id AS clothing_id,b.id as style_code,@nums AS nums,
        b.x_price,b.j_price,b.j_cost,1 AS discount,b.x_price AS s_price
	FROM dbo.b_clothing a,b_style b
	WHERE a.style_id = b.id AND a.id = @clothing_id
	) AS b ON a.code = b.code AND a.clothing_id = b.clothing_id
WHEN MATCHED THEN UPDATE SET a.nums = ISNULL(a.nums,0)+ISNULL(b.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,y_x_price,y_discount,y_s_price)
    VALUES(dbo.func_newid(),b.code,@style_code,b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.x_price,b.discount,b.s_price);";
            db.Execute(sql, data);
        }

        /// <summary>
        /// 返回款式明细编号
        /// </summary>
        /// <param name="db"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public string getSubClothStyleCode(DbFactory db, object where)
        {
            // Upserts the style row keyed by (code, style_id), defaulting boxid to 'L00001' and
            // adding nums with nulls as 0, then selects that row's id as style_code.
            string sql = @"MERGE INTO dbo.u_indepotstyle AS a
USING
(
	SELECT dbo.func_newid() AS id,@code AS code,a.style_id,b.x_price,b.j_price,b.j_cost,1 AS discount,b.x_price AS s_price
	FROM dbo.b_clothing a,b_style b
	WHERE a.id = @clothing_id
		AND a.style_id = b.id
		) AS b ON a.code= b.code AND a.style_id = b.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,x_price,discount,s_price,nums)
VALUES(b.id,b.code,'L00001',b.style_id,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,@nums)
WHEN MATCHED THEN UPDATE SET a.nums = ISNULL(a.nums,0) + ISNULL(@nums,0);
--返回style_code
SELECT a.id AS style_code FROM u_indepotstyle a,dbo.b_clothing b
WHERE a.code = @code and a.style_id = b.style_id AND b.id = @clothing_id ;";
            var styleItem = db.QueryItem(sql, where);
            return styleItem.GetString("style_code");
        }

        /// <summary>
        /// 验证盘点库存
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool checkInventory(DbFactory db,string id,DateTime date)
        {
            // True when a confirmed (chk_sure > 0) inventory of d_type 0 or 1 exists for the
            // bill's depot with a set_date on or after the given date. Only the date parts are
            // compared, so a later time on the same day still matches.
            return db.ExistsSql(@"
SELECT b.id,b.code
FROM u_indepot a,dbo.u_inventory b
WHERE a.id = @id AND a.depot_id = b.depot_id 
    AND b.chk_sure > 0	and b.d_type in(0,1) 
	AND cast(b.set_date as date) >= cast(@date as date)", new { id = id, date = date });
        }

        /// <summary>
        /// 获取入库明细数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db,string id)
        {
            int count = db.QueryItem("select count(*) as code_count from u_indepotsub where code = @id", new { id = id }).GetInt32("code_count");
            return count;
        }


        /// <summary>
        /// 删除数量为0的
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteInDepotSubByNumsInZero(DbFactory db,string id)
        {
            // Order matters here. Detail rows with nums exactly 0 go first, and NULL nums are kept
            // because NULL = 0 is not true. Then any style row of the bill that no remaining
            // detail points to through style_code is removed.
            db.Execute(@"--删除数量为0的明细
DELETE a FROM u_indepotsub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_indepotstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_indepotsub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id", new { id = id });
        }
    }
}
