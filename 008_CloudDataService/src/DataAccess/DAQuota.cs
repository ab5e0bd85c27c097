/*
 * Data access for quotation bills: u_quota headers, u_quotastyle style rows, u_quotasub item rows,
 * and the u_logistics freight records tied to a quotation. Details are added through
 * getSubClothStyleCode, whose returned style row id feeds addSubCloth as style_code. Other methods
 * check whether sales bills already reference the quotation, mark it finished, count and prune
 * details, and read or write freight rows and depots.
 */
using Cloud.Public;
using System;
using System.Linq;
using System.Text;

namespace Cloud.DataService.DataAccess
{
    public class DAQuota
    {
        /// <summary>
        /// 删除报价单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        public void deleteSub(DbFactory db, string code)
        {
            // Deletes the style rows and the item rows of the code in one batch; the parameter
            // object is passed inside a one-element array.
            db.Execute("delete from u_quotastyle where code = @code;\r\n"
                 + "delete from u_quotasub where code = @code;", new object[] { new
                {
                    code = code
                } });
        }

        /// <summary>
        /// 获取款式明细编号
        /// </summary>
        /// <param name="db"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public string getSubClothStyleCode(DbFactory db, object where)
        {
            // Works like the other bill types' style upsert keyed by (code, style_id), except that
            // the caller supplies @boxid for new rows. nums accumulate with nulls as 0, and the
            // final SELECT returns the style row id.
            string sql = @"MERGE INTO dbo.u_quotastyle AS a
USING
(
	SELECT dbo.func_newid() AS id,@code AS code,a.style_id,b.x_price,b.j_price,b.j_cost,1 AS discount,b.x_price AS s_price
	FROM dbo.b_clothing a,b_style b
	WHERE a.id = @clothing_id AND a.style_id = b.id
) AS b ON a.code= b.code AND a.style_id = b.style_id
WHEN NOT MATCHED THEN INSERT(id,code,boxid,style_id,j_cost,j_price,x_price,discount,s_price,nums)
VALUES(b.id,b.code,@boxid,b.style_id,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,@nums)
WHEN MATCHED THEN UPDATE SET a.nums = ISNULL(a.nums,0) + ISNULL(@nums,0);
--返回style_code
SELECT a.id AS style_code FROM u_quotastyle a,dbo.b_clothing b
WHERE a.code = @code and a.style_id = b.style_id AND b.id = @clothing_id;";
            var styleItem = db.QueryItem(sql, where);
            return styleItem.GetString("style_code");
        }

        /// <summary>
        /// 增加报价单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addSubCloth(DbFactory db, object data)
        {
            // Keys on (code, clothing_id). New rows copy prices from b_style with discount 1 and
            // s_price equal to x_price; existing rows only add nums.
            string sql = @"MERGE INTO u_quotasub AS a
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

        /// <summary>
        /// 更新报价单状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ov_name"></param>
        /// <param name="ov_date"></param>
        /// <param name="id"></param>
        public void UpdateQuotaStates(DbFactory db, string ov_name, DateTime ov_date, string id)
        {
            // Sets ov_sure to 1 and records who finished the quotation and when, using the date
            // passed by the caller rather than the server clock.
            db.Execute(@"UPDATE dbo.u_quota 
SET ov_sure=1,
    ov_name=@ov_name,
    ov_date=@ov_date 
WHERE id=@id;", new 
            {
                ov_name = ov_name,
                ov_date = ov_date,
                id = id
            });
        }

        /// <summary>
        /// 获取报价单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbFactory db, string id)
        {
            string sql = "select * from u_quota where id = @id";
            return db.QueryItem(sql, new { id = id });
        }
        
        /// <summary>
        /// 获取报价单明细数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db, string id)
        {
            // Counts only rows whose nums is non-zero; a NULL nums is treated as 0 and excluded.
            string sql = "select count(*) as c_nt from u_quotasub where code = @id and isnull(nums,0) <> 0";
            DbObject countItem = db.QueryItem(sql, new { id = id });
            return countItem.GetInt32("c_nt");
        }


        /// <summary>
        /// 验证是否在销售单里
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkSell(DbFactory db,string id)
        {
            return db.ExistsSql("select id from u_sell where cz_id = @id",new {id = id});
        }

        /// <summary>
        /// 验证销售单是否确认
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkSellSure(DbFactory db,string id)
        {
            // True when at least one sales bill made from this quotation is still unconfirmed
            // (sure NULL or 0). checkSell answers the broader question of whether any such bill
            // exists at all.
            string sql = "select id from u_sell where cz_id = @id and isnull(sure,0)=0";
            return db.ExistsSql(sql,new {id = id});
        }

        /// <summary>
        /// 删除数量为0的
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteQuotaSubByNumsInZero(DbFactory db, string id)
        {
            // Removes item rows with nums exactly 0 first, then style rows of the bill left with
            // no item row pointing to them. In the reverse order, those style rows would survive.
            db.Execute(@"--删除数量为0的明细
DELETE a FROM u_quotasub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_quotastyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_quotasub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id", new { id = id });
        }


        /// <summary>
        /// 验证是否已添加物流费用
        /// </summary>
        /// <returns></returns>
        public bool existsItem(DbFactory db,string id)
        {
            // Looks for freight rows whose code equals the quotation id.
            return db.ExistsSql("select 1 from u_logistics where code = @id",new { id = id });
        }

        /// <summary>
        /// 查找物流仓
        /// </summary>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject getDepot(DbFactory db,string depot_id,string depotid)
        {
            // A row matching either the id or the depotid column qualifies, so both parameters
            // take part in the lookup.
            return db.QueryItem("select * from b_depot where id = @depot_id or depotid = @depotid", new {depot_id= depot_id, depotid= depotid });
        }

        /// <summary>
        /// 增加记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addItem(DbFactory db,object data)
        {
            db.Insert("u_logistics",data);
        }

        /// <summary>
        /// 修改物流费用
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void edit2(DbFactory db,object data,object where)
        {
            // Updates the u_logistics rows matched by the where object; the quotation header is
            // not touched.
            db.Update("u_logistics",data,where);
        }

    }
}
