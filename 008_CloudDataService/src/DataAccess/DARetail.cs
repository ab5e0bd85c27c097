/*
 * Data access for retail bills: the u_retail header, u_retailstyle and u_retailsub detail rows,
 * u_retailskfs payment rows and u_retailemp salesperson rows. Insert and update methods write
 * these tables, while stored procedures and UPDATEs recompute amounts. ExistsSql checks test lock
 * dates, inventory dates, stock, and payment and salesperson totals. Methods typed on DbBase cast
 * it to DbFactory, so they need a DbFactory instance at run time. InsertXjSkfs, UpdateXjSkfs and
 * InsertEmpAchieve all derive their amounts from the detail total SUM(s_price*nums).
 */
using Cloud.Public;
using System;
using System.Linq;
using System.Text;

namespace Cloud.DataService.DataAccess
{
    public class DARetail
    {
        /// <summary>
        /// 增加零售单主表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addRetail(DbBase db, object data)
        {
            ((DbFactory)db).Insert("u_retail", data);
        }

        /// <summary>
        /// 计算 应收应退折扣金额 应退实退金额 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void calcSums(DbFactory db, string id,bool p1009038)
        {
            // proc_calc_retailfcalcsums runs first with the p1009038 flag, then
            // proc_calc_retailfaccsums runs as a second, separate execution on the same db.
            db.Execute("exec proc_calc_retailfcalcsums @id,@p1009038;",new { id = id,p1009038 = p1009038 });

            db.Execute("exec proc_calc_retailfaccsums @id;",new {id = id});
        }

        /// <summary>
        /// 计算核算金额
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void calcScSums(DbFactory db,string id)
        {
            db.Execute("exec proc_calc_retailscsums @id;",new { id = id});
        }

        /// <summary>
        /// 通过款式编号匹配信息 批发价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="clothing_id"></param>
        /// <returns></returns>
        public DbObject getClothing(DbBase db,string clothing_id)
        {
            // Joins the clothing row to its style and returns the style's x_price, j_price and
            // j_cost alongside both ids. The query yields no row if the clothing id or its style
            // is absent.
            return ((DbFactory)db).QueryItem(@"SELECT a.id AS clothing_id,b.id AS style_id,b.x_price,b.j_price,b.j_cost
FROM dbo.b_clothing a, dbo.b_style b
WHERE a.id = @clothing_id and a.style_id = b.id", new { clothing_id = clothing_id });
        }

        /// <summary>
        /// 增加款式信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addStyle(DbBase db,object data)
        {
            ((DbFactory)db).Insert("u_retailstyle",data);
        }

        /// <summary>
        /// 增加零售单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addSub(DbBase db,object data)
        {
            ((DbFactory)db).Insert("u_retailsub",data);
        }

        /// <summary>
        /// 查找收款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="skfs_name"></param>
        /// <returns></returns>
        public DbObject getSkfs(DbBase db,string skfs_name)
        {
            // Payment methods are looked up by their name in view_skfs, not by id.
            return ((DbFactory)db).QueryItem("SELECT * FROM dbo.view_skfs WHERE name = @skfs_name",new { skfs_name = skfs_name });
        }

        /// <summary>
        /// 增加营业员
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addEmp(DbBase db,object data)
        {
            ((DbFactory)db).Insert("u_retailemp",data);
        }

        /// <summary>
        /// 增加零售单收款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addSkfs(DbBase db,object data)
        {
            ((DbFactory)db).Insert("u_retailskfs",data);
        }


        /// <summary>
        /// 修改零售单主表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void edit(DbBase db,object data,string id)
        {
            ((DbFactory)db).Update("u_retail", data,new { id = id });
        }

        /// <summary>
        /// 修改零售单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        public void editSub(DbBase db,object data,object where)
        {
            ((DbFactory)db).Update("u_retailsub", data,where);
        }

        /// <summary>
        /// 获取零售单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetItem(DbFactory db,string id)
        {
            return db.QueryItem("select * from u_retail where id = @id",new { id = id});
        }

        /// <summary>
        /// 查询出仓名
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DbObject SelDepot(DbFactory db,string depot_id)
        {
            string sql = @"select * from b_depot where id=@depot_id";
            return db.QueryItem(sql,new { depot_id = depot_id});
        }

        /// <summary>
        /// 根据id删除子表明细 零售单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void delSubFromId(DbBase db,string id)
        {
            ((DbFactory)db).Delete("u_retailsub",new { id = id});
        }

        /// <summary>
        /// 校验零售单门店录入日期与门店禁止调单日期判断
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool checkDptLockdate(DbBase db, string depot_id, DateTime date)
        {
            // True when the depot has a zmlockdate later than the bill date. Only the date part of
            // @date is compared, and a depot without a lock date never matches.
            return ((DbFactory)db).ExistsSql(@"SELECT 1 FROM dbo.b_depot
WHERE id = @depot_id AND zmlockdate > CAST(@date AS DATE)
	AND zmlockdate IS NOT NULL", new
            {
                depot_id = depot_id,
                date = date
            });
        }

        /// <summary>
        /// 校验零售单门店录入日期与门店盘点锁定月份 判断
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool checkDptInventoyDate(DbBase db,string depot_id,DateTime date)
        {
            // True when the depot has a confirmed (sure > 0) inventory of d_type 0 or 1 whose
            // confirm date falls strictly after the bill date.
            return ((DbFactory)db).ExistsSql(@"SELECT 1
FROM dbo.u_inventory a
WHERE a.sure >0 and a.d_type in(0,1)
	AND a.depot_id = @depot_id
	AND CAST(a.sure_date AS DATE) > CAST(@date AS DATE)",new { depot_id=depot_id,date=date});
        }

        /// <summary>
        /// 获取零售单明细数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getSubCount(DbFactory db,string id)
        {
            // count(*) yields one row even for an unknown id, so the result is 0 rather than
            // missing.
            DbObject countItem = db.QueryItem("select count(*) as cnt from u_retailsub where code =@id",new { id = id});
            return countItem.GetInt32("cnt");
        }

        /// <summary>
        /// 校验是否存在收款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkSkfs(DbFactory db,string id)
        {
            // True once any payment row exists for the bill, whatever its amount.
            return db.ExistsSql("select id from u_retailskfs where code = @id",new { id = id});
        }

        /// <summary>
        /// 生成现金收款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void InsertXjSkfs(DbFactory db, string id)
        {
            // Inserts one cash row worth the bill total SUM(s_price*nums), with byfcalc set to 1.
            // If view_skfs has no row named 现金, or the bill has no detail rows, the grouped SELECT
            // yields nothing and no row is inserted.
            string sql = @"INSERT INTO u_retailskfs(id,code,skfs_id,sums,comment,byfcalc)
SELECT dbo.func_newid(),@id AS code,b.id AS skfs_id,SUM(a.s_price*a.nums),'自动生成现金实销' AS comment,
	1 AS bycalc
FROM u_retailsub a,dbo.view_skfs b
WHERE a.code = @id AND b.name = '现金'
GROUP BY b.id;";
            // The anonymous object new { id } takes its property name from the variable, so it
            // binds to @id.
            db.Execute(sql,new
            {
                id
            });
        }

        /// <summary>
        /// 验证是否存在 营业员分摊 返回true 存在 反之 不存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkEmp(DbFactory db, string id)
        {
            // Any salesperson row counts, whatever its amount.
            return db.ExistsSql("select id from u_retailemp where code = @id", new
            {
                id = id
            });
        }

        /// <summary>
        /// 返回true 收款方式总额与实收总额相等 反之 不相等
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckSumsDiff(DbFactory db, string id)
        {
            // Returns true only when the payment total equals the detail total SUM(s_price*nums).
            // With no payment rows or no detail rows, the inner join is empty and the result is
            // false. Example: details worth 120 against payments of 100 and 20 give true.
            return db.ExistsSql(@"WITH sub1 AS
(
	SELECT code,SUM(sums) AS sums 
	FROM u_retailskfs 
	WHERE code=@id
	GROUP BY code
),
sub2 AS 
(
	SELECT code,SUM(s_price*nums) AS sums 
	FROM u_retailsub 
	WHERE code=@id
	GROUP BY code
)
SELECT TOP 1 1 
FROM sub1 a
INNER JOIN sub2 b ON a.code=b.code
WHERE a.sums=b.sums", new { id = id });
        }

        /// <summary>
        /// 返回true 营业员总额与实收总额相等 反之 不相等
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckEmpSumsDiff(DbFactory db, string id)
        {
            // Applies the same comparison as CheckSumsDiff, but against salesperson amounts in
            // u_retailemp; a 300 bill split 100 and 200 gives true.
            return db.ExistsSql(@"WITH sub1 AS
(
	SELECT code,SUM(sums) AS sums 
	FROM u_retailemp 
	WHERE code=@id
	GROUP BY code
),
sub2 AS 
(
	SELECT code,SUM(s_price*nums) AS sums 
	FROM u_retailsub 
	WHERE code=@id
	GROUP BY code
)
SELECT TOP 1 1 
FROM sub1 a
INNER JOIN sub2 b ON a.code=b.code
WHERE a.sums=b.sums", new
    {
         id=id
    });
        }

        /// <summary>
        /// 插入默认营业员业绩
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="p"></param>
        public void InsertEmpAchieve(DbFactory db, string id,CloudParamEntity p)
        {
            // Splits the bill total evenly across every employee of the bill's depot. All
            // employees except the one picked by TOP 1 get spsums/@count; that one gets the total
            // minus all amounts already stored for the bill, which absorbs rounding. Example:
            // total 100 with 3 employees gives two rows of 100/3 and a last row of 100 minus their
            // sum. Existing temp tables are dropped first so a rerun on one connection does not
            // collide.
            string sql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT @id AS code,SUM(b.s_price*b.nums) AS spsums,'自动生成营业员业绩' AS comment
INTO #temp
FROM dbo.u_retail AS a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
WHERE a.id = @id

DECLARE @depot_id BIGINT
SELECT @depot_id = a.depot_id 
FROM dbo.u_retail AS a 
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp_emp')<>0 DROP TABLE #temp_emp
SELECT id AS emp_id
INTO #temp_emp
FROM dbo.b_employe AS a
WHERE a.depot_id = @depot_id

--取其中一个营业员
IF OBJECT_ID('tempdb..#temp_emplast')<>0 DROP TABLE #temp_emplast
SELECT TOP 1 a.emp_id
INTO #temp_emplast
FROM #temp_emp AS a

--获取次数
DECLARE @count INT
SELECT @count = COUNT(1) FROM #temp_emp

--均摊金额
INSERT INTO dbo.u_retailemp(id,code,emp_id,sums,comment,cr_name,cr_date)
SELECT dbo.func_newid() AS id,a.code,b.emp_id,a.spsums/@count,a.comment,@cr_name,GETDATE()
FROM #temp AS a,(
	SELECT t1.emp_id
	FROM #temp_emp AS t1
	WHERE NOT EXISTS (SELECT TOP 1 1 FROM #temp_emplast t2 WHERE t1.emp_id = t2.emp_id)
) AS b

INSERT INTO dbo.u_retailemp(id,code,emp_id,sums,comment,cr_name,cr_date)
SELECT dbo.func_newid(),a.code,b.emp_id,(a.spsums - ISNULL((SELECT SUM(sums) FROM u_retailemp WHERE code = @id),0))AS sums,a.comment,@cr_name,GETDATE()
FROM #temp AS a,#temp_emplast AS b";
            // cr_name comes from the caller's parameter entity UserName and is written to every
            // inserted row.
            db.Execute(sql,new { id=id,@cr_name=p.UserName});
        }

        /// <summary>
        /// Makes the payment rows add up to the bill total by putting the gap into the cash row.
        /// With details worth 200 and payments of 150 already stored, a new cash row is created
        /// with 50, or an existing cash row is raised by 50. A negative gap lowers the cash amount
        /// the same way.
        /// </summary>
        public void UpdateXjSkfs(DbFactory db,string id)
        {
            StringBuilder sbsql = new StringBuilder();
            // ISNULL sets @skfs_sums to 0 when no payment rows exist, so the whole bill total goes
            // to cash.
            sbsql.AppendLine(@"
DECLARE @spsums NUMERIC(18,6),@skfs_sums NUMERIC(18,6)

SELECT @skfs_sums=ISNULL(SUM(a.sums),0) 
FROM dbo.u_retailskfs a
WHERE a.code=@id

SELECT @spsums=SUM(b.s_price * b.nums)
FROM dbo.u_retail AS a
inner join u_retailsub AS b ON a.id = b.code
WHERE a.id=@id

MERGE INTO dbo.u_retailskfs AS a
USING
(
	SELECT id FROM dbo.view_skfs WHERE name='现金'
) AS b ON a.skfs_id = b.id AND a.code = @id
WHEN NOT MATCHED THEN INSERT(id,code,skfs_id,sums,comment,byfcalc)
VALUES(dbo.func_id(),@id,b.id,(@spsums - @skfs_sums),'二维录入自动生成',1)
WHEN MATCHED THEN UPDATE SET a.sums = a.sums + (@spsums - @skfs_sums),comment = '二维录入自动生成';");
            db.Execute(sbsql.ToString(),new { id = id});
        }

        /// <summary>
        /// 存在待验证的现金实收方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool existsUnsureSkfs(DbFactory db,string id)
        {
            // True when the bill has a non-zero payment whose method is marked byunsure = 1. The
            // method is matched by casting view_skfs_sys.code to bigint and comparing it with
            // skfs_id.
            string sql = @"SELECT a.id
FROM dbo.u_retailskfs a,dbo.view_skfs_sys t1
WHERE a.code = @id and a.skfs_id = cast(t1.code as bigint)
      AND isnull(a.sums,0) <> 0
	  AND t1.byunsure=1";
            return db.ExistsSql(sql, new { id = id});
        }

        /// <summary>
        /// 删除数量为0的
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteRetailSubByNumsInZero(DbFactory db,string id)
        {
            // Zero-quantity details are removed before style rows, so styles left without any
            // detail through style_code are removed too; details with NULL nums are not deleted.
            db.Execute(@"--删除数量为0的明细
DELETE a FROM u_retailsub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_retailstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_retailsub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id", new
            {
                id = id
            });
        }

        /// <summary>
        /// 实际销售价赋值
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void updateScPriceForFcalc(DbFactory db, string id)
        {
            // Copies the fcalc price and sums into the sc columns for every detail of the bill.
            // sc_discount is fcalcprice / x_price, so x_price 200 and fcalcprice 150 give 0.75; a
            // NULL or zero x_price gives 0 instead of dividing by zero.
            db.Execute(@"update u_retailsub 
set sc_price = fcalcprice,
    sc_sums = fcalcsums,
    sc_discount = case isnull(x_price,0) when 0 then 0 else fcalcprice / x_price end
where code = @id",new { id = id});
        }


        /// <summary>
        /// 是否有可用库存不足
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckStock(DbFactory db,string id)
        {
            StringBuilder sbsql = new StringBuilder();
            // The first INSERT fills nums and leaves k_num NULL; the second adds k_num from
            // b_stock, with nums NULL, for the same keys. The final GROUP BY merges the two rows
            // per depot and clothing. Example: 3 sold against k_num 2 returns true, and a clothing
            // with no b_stock row has k_num 0 and fails for any positive quantity.
            sbsql.AppendLine(@"IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
CREATE TABLE #temp
(
    depot_id BIGINT,
    clothing_id BIGINT,
    nums INT,
    k_num INT
)
INSERT INTO #temp(depot_id,clothing_id,nums)
SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums 
FROM dbo.u_retail AS a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
WHERE a.id = @id
GROUP BY a.depot_id,b.clothing_id

INSERT INTO #temp(depot_id,clothing_id,k_num)
SELECT a.depot_id,a.clothing_id,SUM(a.k_num) AS k_num
FROM b_stock AS a
INNER JOIN #temp AS b ON b.depot_id = a.depot_id AND b.clothing_id = a.clothing_id
GROUP BY a.depot_id,A.clothing_id

SELECT TOP 1 1
FROM
(
    SELECT depot_id,clothing_id,SUM(nums) AS nums,SUM(k_num) AS k_num
    FROM #temp AS a
    GROUP BY a.depot_id,A.clothing_id
) AS k1
WHERE ISNULL(k1.nums,0) > ISNULL(k1.k_num,0)");
            return db.ExistsSql(sbsql.ToString(), new
            {
                id = id
            });
        }


        /// <summary>
        /// 零售单（非直拨）款式统调调配量小于下单量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool checkStockShare(DbFactory db,string id)
        {
            // Flags a shortage only when both the style and the depot have STOCK_SHARE_FLAG set to
            // 1. b_stock_share is joined on clothing_id alone, and a missing share row counts as
            // p_num 0.
            string sql = string.Format(@"SELECT TOP 1 1
FROM 
(
	SELECT bb.depot_id,aa.clothing_id,SUM(aa.nums) AS nums
	FROM u_retailsub aa INNER JOIN u_retail bb ON aa.code=bb.id
	WHERE bb.id=@id
	GROUP BY bb.depot_id,aa.clothing_id
)a
LEFT JOIN b_stock_share b ON a.clothing_id=b.clothing_id
LEFT JOIN B_CLOTHING c ON a.clothing_id=c.id
LEFT JOIN B_STYLE d ON c.style_id=d.id
LEFT JOIN B_DEPOT e ON e.id=a.depot_id
WHERE ISNULL(b.p_num,0)<ISNULL(a.nums,0)
AND ISNULL(d.STOCK_SHARE_FLAG,0)=1
AND ISNULL(E.STOCK_SHARE_FLAG,0)=1

;");
            return db.ExistsSql(sql, new
            {
                id = id
            });
        }

        /// <summary>
        /// 获取零售单使用代金券记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray getRetaildjUse(DbFactory db,string id)
        {
            // Returns only voucher rows whose use_sums is non-zero; a NULL use_sums is treated as
            // 0.
            return db.Query("select * from u_retaildjuse where code = @id and isnull(use_sums,0) <> 0;",new { id=id});
        }

        /// <summary>
        /// 获取零售单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetCzItem(DbFactory db, string id)
        {
            // Looks the bill up by its cz_id column rather than by id.
            return db.QueryItem("select * from u_retail where cz_id = @id", new { id = id });
        }
    }
}
