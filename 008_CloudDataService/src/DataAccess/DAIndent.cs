/*
 * Builds order-bill details on two levels: u_indentstyle holds one row per style and u_indentsub
 * one row per clothing item, linked through style_code. A caller first runs getSubClothStyleCode
 * to upsert the style row and get its id, then passes that id as style_code to addSubCloth.
 * deleteSub removes both levels for a bill code in one batch.
 */
using Cloud.Public;
using System.Linq;
using System.Text;

namespace Cloud.DataService.DataAccess
{
    public class DAIndent
    {
        /// <summary>
        /// 删除订货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        public void deleteSub(DbFactory db, string code)
        {
            db.Execute("delete from u_indentstyle where code = @code;\r\ndelete from u_indentsub where code = @code;", new
            {
                code = code
            });
        }

        /// <summary>
        /// 获取款式明细编号
        /// </summary>
        /// <param name="db"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public string getSubClothStyleCode(DbFactory db, object where)
        {
            // The MERGE keys on (code, style_id). A new style gets boxid 'L00001', discount 1 and
            // s_price equal to x_price from b_style. An existing one adds @nums, with nulls
            // counted as 0, so adding 2 then 3 leaves 5. The trailing SELECT then reads back that
            // style row's id.
            string sql = @"MERGE INTO dbo.u_indentstyle AS a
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
SELECT a.id AS style_code FROM u_indentstyle a,dbo.b_clothing b
WHERE a.code = @code and a.style_id = b.style_id AND b.id = @clothing_id ;";
            var styleItem = db.QueryItem(sql, where);
            return styleItem.GetString("style_code");
        }

        /// <summary>
        /// 增加订货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addSubCloth(DbFactory db, object data)
        {
            // Keys on (code, clothing_id) and adds nums the same way; @style_code is used only
            // when a new row is inserted.
            string sql = @"MERGE INTO u_indentsub AS a
USING
(
	SELECT @code AS code,a.id AS clothing_id,b.id as style_code,@nums AS nums,
        b.x_price,b.j_price,b.j_cost,1 AS discount,b.x_price AS s_price
	FROM dbo.b_clothing a,b_style b
	WHERE a.style_id = b.id AND a.id = @clothing_id
	) AS b ON a.code = b.code AND a.clothing_id = b.clothing_id
WHEN MATCHED THEN UPDATE SET a.nums = ISNULL(a.nums,0)+ISNULL(b.nums,0)
WHEN NOT MATCHED THEN INSERT(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price)
    VALUES(dbo.func_newid(),b.code,@style_code,b.clothing_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price);";
            db.Execute(sql, data);
        }
    }
}
