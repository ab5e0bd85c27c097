/*
 * Reads and writes customer accounts, balance certificates, orders and member (VIP) retail data,
 * with each method sending one SQL batch or one table insert, update or delete through the
 * DbFactory it is given. The class keeps no state of its own, so several calls share a connection
 * or transaction only through the DbFactory the caller passes in. CreateTMP builds a work table
 * from a column list and returns its name. The certificate summary and over-confirm methods take
 * that name and join the table as an id list, so it must be created and hold the ids before they
 * run. Other methods merge balance deltas into h_customer_account and compute birthday-adjusted
 * points for each line of a retail bill.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Domain.vip;
using Cloud.Public.Entity;

namespace Cloud.Domain.DataAccess
{
    public class DACustomerAccountDomain
    {
        /// <summary>
        /// Returns the b_depot row whose id matches, through QueryItem with a named parameter.
        /// </summary>
        public DbObject GetDepot(DbFactory db,string depot_id)
        {
            var sql = "select * from b_depot where id=@depot_id";
            return db.QueryItem(sql, new { depot_id });
        }
        public DbObject GetCustomer(DbFactory db, string customer_id)
        {
            string sql = "select a.* from h_customer a where a.id=@customer_id";
            return db.QueryItem(sql, new { customer_id });
        }
        public DbObject GetEmploye(DbFactory db, string employe_id)
        {
            string sql = "select * from b_employe where id=@employe_id";
            return db.QueryItem(sql, new { employe_id });
        }
        /// <summary>
        /// fields_type is pasted in as the column definition list of #tmp, for example "id
        /// varchar(50)", so it must be valid T-SQL column syntax. Dropping any earlier #tmp first
        /// lets the batch run twice in one session. The returned TableName is what callers pass as
        /// tablename to the certificate methods below.
        /// </summary>
        public string CreateTMP( DbFactory db,string fields_type)
        {
            SqlBuilderEntity sqlbuilder = new SqlBuilderEntity(db);
            sqlbuilder.Sql.AppendLine(string.Format(
                @"
IF OBJECT_ID(N'tempdb.dbo.#tmp') IS NOT NULL DROP TABLE #tmp;
CREATE TABLE #tmp
(
    {0}
)

SELECT *
INTO @@temptable
FROM #tmp
", fields_type));
            sqlbuilder.Execute(new { });
            return sqlbuilder.TableName;
        }

        /// <summary>
        /// The #temp1 step reduces the work table to distinct ids, so the INNER JOIN yields each
        /// h_balance_customer row at most once even if an id was listed twice. Only rows with
        /// SURE=1 come back, and ov_sure is reported as 0 when NULL so callers can tell which rows
        /// are already over-confirmed.
        /// </summary>
        public DbArray GetCertArr(DbFactory db,string tablename)
        {
            string sql = string.Format(@"

--去重
IF OBJECT_ID(N'tempdb.dbo.#temp1') IS NOT NULL DROP TABLE #temp1;
select distinct id
into #temp1
from {0}

select ISNULL(a.ov_sure,0) as ov_sure,a.depot_id,a.customer_id,a.boxid
from h_balance_customer a INNER JOIN #temp1 B ON A.ID=B.ID
WHERE ISNULL(A.SURE,0)=1
",tablename);
            return db.Query(sql, new { });
        }

        /// <summary>
        /// Sums the balance of confirmed rows that are not yet over-confirmed. Because ids are made
        /// distinct first, ids {A, A} with A holding 100 give 100, not 200. The outer ISNULL turns
        /// the NULL of an empty SUM into 0.
        /// </summary>
        public DbObject GetBalanceCertSummary(DbFactory db, string tablename)
        {
            string sql = string.Format(@"

--去重
IF OBJECT_ID(N'tempdb.dbo.#temp1') IS NOT NULL DROP TABLE #temp1;
select distinct id
into #temp1
from {0}

select ISNULL(SUM(a.balance),0) AS balance
from h_balance_customer a INNER JOIN #temp1 B ON A.ID=B.ID
WHERE ISNULL(A.SURE,0)=1 and ISNULL(a.ov_sure,0)=0
", tablename);
            return db.QueryItem(sql, new { });
        }

        /// <summary>
        /// Same filter as GetBalanceCertSummary, but totals per depot and customer pair, so each
        /// row carries the depot, customer and amount that UpdateCustomerAccount takes. There is no
        /// ISNULL around SUM here, so a group whose balances are all NULL yields NULL.
        /// </summary>
        public DbArray GetBalanceCertGroupByDepot(DbFactory db, string tablename)
        {
            string sql = string.Format(@"

--去重
IF OBJECT_ID(N'tempdb.dbo.#temp1') IS NOT NULL DROP TABLE #temp1;
select distinct id
into #temp1
from {0}

select A.DEPOT_ID,A.CUSTOMER_ID,SUM(a.balance) AS balance
from h_balance_customer a INNER JOIN #temp1 B ON A.ID=B.ID
WHERE ISNULL(A.SURE,0)=1 and ISNULL(a.ov_sure,0)=0
GROUP BY A.DEPOT_ID,A.CUSTOMER_ID
", tablename);
            return db.Query(sql, new { });
        }

        /// <summary>
        /// Nets yssums against yfsums per certificate, treating NULL as 0: yssums 300 and yfsums 50
        /// give 250. Only certificates whose parent u_retail bill has ov_sure 0 or NULL count. With
        /// no matching rows the SUM is NULL.
        /// </summary>
        public DbObject GetRetailCertSummary(DbFactory db,string tablename)
        {
            string sql = string.Format(@"
select SUM(ISNULL(a.yssums,0)-ISNULL(a.yfsums,0)) AS yesums
from u_retailcert a(nolock) 
inner join {0} b on(a.code=b.id)
INNER JOIN u_retail c(nolock) on a.code=c.id
WHERE ISNULL(c.ov_sure,0)=0
", tablename);
            return db.QueryItem(sql, new { });
        }

        /// <summary>
        /// The ov_sure=0 filter means a repeat call leaves rows that are already marked, with their
        /// OV_NAME and OV_DATE, unchanged. OV_DATE takes the database server's clock through
        /// GETDATE.
        /// </summary>
        public void SetRetailCertOverSure(DbFactory db,string tablename,string username)
        {
            string sql = string.Format(@"
UPDATE A SET A.OV_SURE=1,A.OV_NAME=@username,A.OV_DATE=GETDATE()
FROM u_retailcert A 
INNER JOIN {0} B ON A.CODE=B.ID
WHERE ISNULL(A.OV_SURE,0)=0;
",tablename);
            db.Execute(sql, new { username });
        }
        /// <summary>
        /// Marks balance certificates like SetRetailCertOverSure and also stamps cz_id and cz_code
        /// on each newly marked row. Rows marked earlier keep their old cz values.
        /// </summary>
        public void SetBalanceCertOverSure(DbFactory db,string tablename,string username,string cz_id,string cz_code)
        {
            string sql = string.Format(@"
UPDATE A SET A.OV_SURE=1,A.OV_NAME=@username,A.OV_DATE=GETDATE(),CZ_ID=@cz_id,CZ_CODE=@cz_code
FROM h_balance_customer A 
INNER JOIN {0} B ON A.ID=B.ID
WHERE ISNULL(A.OV_SURE,0)=0;
", tablename);
            db.Execute(sql, new { username, cz_id, cz_code });
        }

        public DbObject GetOrder(DbFactory db, string id)
        {
            string sql = @"
select *
from u_order
where ID=@id
";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// NULL in s_price or nums makes that line's product NULL, and SUM skips it. An order with
        /// no lines gives a NULL spsums.
        /// </summary>
        public DbObject GetOrderSubSummary(DbFactory db, string id)
        {
            string sql = @"
select sum(s_price*nums) as spsums
from u_orderSUB
where CODE=@id
";
            return db.QueryItem(sql, new { id });
        }

        /// <summary>
        /// Removes every u_orderskfs row for the order code. Calling it before AddOrderSkfs
        /// replaces an order's set rather than appending to it.
        /// </summary>
        public void DeleteOrderSkfs(DbFactory db, string code)
        {
            db.Delete("u_orderskfs", new { code = code });
        }

        public void AddOrderSkfs(DbFactory db, object data)
        {
            db.Insert("u_orderskfs", data);
        }

        /// <summary>
        /// Looks up by the same depot_id and customer_id pair that UpdateCustomerAccount's MERGE
        /// matches on.
        /// </summary>
        public DbObject GetCustomerAccount(DbFactory db,string depot_id, string customer_id)
        {
            return db.QueryItem("select * from h_customer_account where depot_id=@depot_id and customer_id=@customer_id"
                , new { depot_id, customer_id });
        }

        /// <summary>
        /// Totals the customer's balance across all depots. When the customer has no account rows
        /// the result is NULL.
        /// </summary>
        public DbObject GetCustomerAccountGroup(DbFactory db,  string customer_id)
        {
            return db.QueryItem("select sum(balance) as balance from h_customer_account where customer_id=@customer_id"
                , new { customer_id });
        }

        /// <summary>
        /// balance is a delta added to the stored value, not a new value. A stored 100 with balance
        /// -30 becomes 70, and a NULL stored balance counts as 0. When no row exists for the pair,
        /// one is inserted with balance as its starting amount.
        /// </summary>
        public void UpdateCustomerAccount(DbFactory db, string depot_id, string customer_id, decimal balance, string username)
        {
            string sql = @"
MERGE INTO h_customer_account AS AA
USING
(
    SELECT @depot_id AS DEPOT_ID,@customer_id AS CUSTOMER_ID,@balance AS BALANCE,@username AS USERNAME
) AS BB ON AA.DEPOT_ID=BB.DEPOT_ID AND AA.CUSTOMER_ID=BB.CUSTOMER_ID
WHEN MATCHED THEN UPDATE SET AA.BALANCE=ISNULL(AA.BALANCE,0)+ISNULL(BB.BALANCE,0),UPDATE_DATE=GETDATE(),UPDATE_NAME=BB.USERNAME
WHEN NOT MATCHED THEN INSERT(DEPOT_ID,CUSTOMER_ID,BALANCE,UPDATE_DATE,UPDATE_NAME)
VALUES(BB.DEPOT_ID,BB.CUSTOMER_ID,BB.BALANCE,GETDATE(),BB.USERNAME);
";
            db.Execute(sql, new { depot_id, customer_id, balance, username });
        }

        public void UpdateFcalcField(DbFactory db, string id)
        {
            // Copies BYFCALC from VIEW_SKFS onto each of the order's u_orderskfs rows, matched by
            // SKFS_ID. Rows with no match in the view keep their value.
            db.Execute("UPDATE A SET A.BYFCALC=B.BYFCALC FROM U_ORDERSKFS A INNER JOIN VIEW_SKFS B ON A.SKFS_ID=B.ID WHERE A.CODE=@id ", new { id });
        }

        public void AddCustomerBalanceCert(DbFactory db, object data)
        {
            db.Insert("h_balance_customer",data);
        }

        public void AddOrderCert(DbFactory db, object data)
        {
            db.Insert("u_ordercert", data);
        }

        #region 卡类型
        /// <summary>
        /// Reads the vip_account row keyed by vipuser_id.
        /// </summary>
        public DbObject getAccount(DbFactory db, string vipuser_id)
        {
            var sql = "select * from vip_account where vipuser_id=@vipuser_id";
            return db.QueryItem(sql, new { vipuser_id });
        }
        /// <summary>
        /// p1 and p2 go to DbFactory.Update in the same positions as data and where in
        /// updateLastBuyDate.
        /// </summary>
        public void updateAccount(DbFactory db, object p1, object p2)
        {
            db.Update("vip_account", p1, p2);
        }
        public void insertAccount(DbFactory db, object o)
        {
            db.Insert("vip_account", o);
        }
        public void insertRecord(DbFactory db, VipAccountRecords p)
        {
            db.Insert("vip_account_records", p);
        }
        #endregion

        #region 零售单返利
        /// <summary>
        /// 查询 零售单
        /// </summary>
        public DbObject GetVipCodeByRetail(DbFactory db, string id)
        {
            // Fetches the member, date, point-exclusion flag, depot and other header fields that
            // the rebate steps need from one retail bill.
            return db.Single(@"SELECT a.vipuser_id,a.set_date,a.nocentum,a.depot_id,a.d_type,a.cz_id
FROM dbo.u_retail a
WHERE a.id =@id", new { id });
        }

        /// <summary>
        /// 交返券，好评返代金券
        /// </summary>
        public DbObject GetSalesProGiftWaysums(DbFactory db, string id)
        {
            // Joins the bill's applied promotions to their definitions and the member's vipcode,
            // keeping only act_id 16, and returns one row through Single.
            return db.Single(@"
select b.id,b.act_id,b.act_params,a.[balance],d.vipcode
from u_retailsalesact a 
inner join u_salespro_act b on a.salesact_id=b.id
inner join u_retail c on a.code=c.id
inner join vip_user d on c.vipuser_id=d.id
where a.code=@id
and b.act_id=16
", new { id });
        }

        /// <summary>
        /// 查询赠券
        /// </summary>
        public DbArray GetRetailTicket(DbFactory db, string id)
        {
            return db.Query(@"
select a.ticket_id 
from u_retailticket a 
where a.code=@id
", new { id });
        }

        /// <summary>
        /// 赠券扣卷
        /// </summary>
        public void InsertVipBalanceBill(DbFactory db, object data)
        {
            // Inserts the header row. Rows from InsertVipBalanceBillsub link to it through code,
            // as the join in VipBalanceRecordSub shows.
            db.Insert("vip_balance", data);
        }
        /// <summary>
        /// 赠券扣卷
        /// </summary>
        public void InsertVipBalanceBillsub(DbFactory db,object data)
        {
            db.Insert("vip_balancesub", data);
        }

        /// <summary>
        /// 查询生日信任的数据(款式积分)
        /// </summary>
        public DbArray GetRetailSubStyleVipCentum(DbFactory db, string id, string vipuser_id)
        {
            // The batch builds temp tables step by step and ends with one SELECT. The later steps
            // read the earlier tables and @Number, so the appended pieces must stay in this order.
            var sql_date=new StringBuilder();
            // The birthday month and day are moved onto the current year through func_IsLeapYear.
            // @StartTime and @EndTime bracket the calendar month of that date, and @Number counts
            // the member's bills confirmed within it. SET DATEFIRST 1 must run before the
            // DATEPART(wk) calls in #temp_sub so both week numbers start on Monday.
            sql_date.AppendLine(@"
DECLARE @CurrentTime DATETIME, @StartTime DATETIME, @EndTime DATETIME,@Number INT;
SELECT @CurrentTime=dbo.func_IsLeapYear(a.st_birthday)
FROM vip_user a (NOLOCK)
WHERE a.id=@vipuser_id
SELECT @CurrentTime=dbo.func_IsLeapYear(CONVERT(VARCHAR(4),DATENAME(YEAR,GETDATE()))+'-'+CONVERT(VARCHAR(2),DATEPART(MONTH,@CurrentTime))+'-'+CONVERT(VARCHAR(2),DATENAME(DAY,@CurrentTime)))
SELECT @StartTime=DATEADD(ms, -1, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime), 0));
SELECT @EndTime=DATEADD(ms, -3, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime) + 1, 0));

SELECT @Number = COUNT(*)
FROM dbo.u_retail a (NOLOCK)
INNER JOIN dbo.vip_user b (NOLOCK) ON a.vipuser_id=b.id
WHERE a.vipuser_id=@vipuser_id AND a.sure_date BETWEEN @StartTime AND @EndTime 

--设置周数以星期一为一周的开始
SET DATEFIRST 1");
            // Only brand settings with bycentum=1 and a positive vipcentum are kept, so the later
            // LEFT JOIN finds a brand rate only where one is switched on.
            sql_date.AppendLine(@"
--卡类型品牌参数
IF OBJECT_ID('tempdb..#temp_param_brand')<> 0 DROP TABLE #temp_param_brand
SELECT a.id AS viptype_id,b.brand_id,ISNULL(b.vipcentum,0) AS brand_centum
INTO #temp_param_brand
FROM vip_type AS a (NOLOCK)
INNER JOIN vip_typebrand AS b (NOLOCK) ON a.id = b.viptype_id
WHERE ISNULL(b.bycentum,0) = 1 AND ISNULL(b.vipcentum,0) > 0");
            // One row per card type. When NULL, the day, week and month multipliers default to 1
            // and the other parameters default to 0.
            sql_date.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_param')<> 0 DROP TABLE #temp_param
SELECT a.id AS viptype_id,
       ISNULL(a.vipcentum,0) AS type_centum, --消费积分资格
       CAST(ISNULL(a.p1005,0) AS INT) sfxzzk , --不在折扣内范围控制
       ISNULL(a.p1012,0) jfcs,  -- 生日允许享受积分次数
       ISNULL(a.p1006,0) xxzk, -- 低于此折扣不积分
       ISNULL(a.p1014,0) jfxc, -- 生日积分相乘
       CAST(ISNULL(a.p1015,0) AS INT) jfxj,  -- 生日积分相加
       ISNULL(a.p1017,1) drjf,   -- 生日日积分优惠
       ISNULL(a.p1019,1) dzjf,   -- 生日周积分优惠
       ISNULL(a.p1021,1) dyjf   -- 生日月积分优惠
INTO #temp_param
FROM dbo.vip_type AS a");
            // One row per line of bill @id, with the sale's and the birthday's year, month, day
            // and week parts. A line is dropped if any INNER JOIN finds no clothing, style or
            // member row.
            sql_date.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<> 0 DROP TABLE #temp_sub
SELECT b.id,
       a.vipuser_id, --会员id
       e.viptype_id, --会员卡类型
       ISNULL(b.nums,0) AS nums,
       ISNULL(b.s_price,0) AS s_price,
       ISNULL(b.discount,0) AS discount,
       ISNULL(b.fcalcsums,0) AS fcalcsums,
	   a.by_novip_birthdis,  --是否不执行生日优惠，0：执行 、1：不执行
       YEAR(a.set_date) AS s_year,  --销售年
       MONTH(a.set_date) AS s_month ,  --销售月
       DAY(a.set_date) AS s_day,     --销售日
       DATEPART(wk, a.set_date) AS s_wk, --销售周
       YEAR(e.st_birthday) AS n_year, --生日年
       MONTH(e.st_birthday) AS n_month,  --生日月
       DAY(e.st_birthday) AS n_day,  --生日天
       DATEPART(wk, e.st_birthday) AS n_wk, --生日周
       d.brand_id --款式品牌
INTO #temp_sub
FROM dbo.u_retail AS a (NOLOCK)
INNER JOIN dbo.u_retailsub AS b (NOLOCK) ON a.id = b.code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.vip_user AS e (NOLOCK) ON a.vipuser_id = e.id
WHERE a.id = @id");
            // A positive brand rate takes priority over the card type rate. In that case sfxzzk
            // becomes 0 and xxzk becomes 1, which switches off the discount threshold check.
            sql_date.AppendLine(@"
IF OBJECT_ID('tempdb..#temp')<> 0 DROP TABLE #temp
SELECT a.id,a.by_novip_birthdis,a.s_year,a.s_month,a.s_day,a.s_wk,
       a.vipuser_id,a.nums,a.s_price,a.discount,a.fcalcsums,a.n_year,a.n_month,a.n_day,a.n_wk,
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 THEN ISNULL(c.brand_centum ,0) ELSE ISNULL(b.type_centum ,0) END AS vipcentum, --消费积分 (如果品牌积分大于0，则取品牌积分，反之亦然)
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 THEN 0 ELSE b.sfxzzk END AS sfxzzk, --不在折扣范围不积分 (如果品牌积分大于0，则不执行卡类型积分规则，反之亦然)
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 THEN 1 ELSE b.xxzk END AS xxzk, --低于此折扣不积分 (如果品牌积分大于0，则不执行卡类型积分规则，反之亦然)
       b.jfcs, --可用次数
       b.jfxc, --积分倍数相乘
       b.jfxj, --积分倍数相加
       b.drjf, --日倍数
       b.dzjf, --周倍数
       b.dyjf --月倍数
INTO #temp
FROM #temp_sub AS a
INNER JOIN #temp_param AS b ON a.viptype_id = b.viptype_id
LEFT JOIN #temp_param_brand AS c ON a.viptype_id = c.viptype_id AND a.brand_id = c.brand_id");
            // CASE takes the first branch that matches, checking day, then week, then month. The
            // week match compares only week numbers, not years. For example, with fcalcsums 200,
            // vipcentum 1, a same-day sale, drjf 2 and jfcs >= @Number, jfxc=1 gives 400, while
            // jfxj=1 alone gives 200*(1+2)=600. If sfxzzk=1 and the discount is below xxzk, the
            // line gets 0. Bills with by_novip_birthdis=1 get plain fcalcsums*vipcentum under the
            // same discount check.
            sql_date.AppendLine(@"
SELECT n.id,n.vipuser_id,
( 
     CASE WHEN ISNULL(n.by_novip_birthdis,0) != 1
     THEN 
		(
		 --积分相乘,日积分倍数
		 CASE WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
					AND n.s_month = n.n_month 
					AND n.s_day = n.n_day 
					AND n.jfxc = 1 
					AND jfcs >= @Number THEN n.fcalcsums * n.vipcentum * n.drjf 
		  --积分相乘,周积分倍数 
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dzjf
		  --积分相乘,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dyjf
		  --积分相乘 AND 积分相加,日积分倍数
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.s_day = n.n_day
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum * n.drjf 
		  --积分相乘 AND 积分相加,周积分倍数 
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dzjf
		  --积分相乘 AND 积分相加,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dyjf
		  --积分相加,日积分倍数
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.s_day = n.n_day
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.drjf) 
		   --积分相加,周积分倍数
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.dzjf)
		   --积分相加,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.dyjf)
		  WHEN n.sfxzzk = 1
				AND n.discount < n.xxzk THEN 0
          ELSE n.fcalcsums * n.vipcentum  END
	  )
      ELSE 
      (
           CASE WHEN ((n.sfxzzk = 1 AND n.discount >= n.xxzk) OR n.sfxzzk = 0) 
			      THEN n.fcalcsums * n.vipcentum 
				  ELSE 0 
		   END
      )
      END ) AS bdjf,n.fcalcsums,n.nums * n.s_price spsums
FROM #temp n");
            // id selects the bill's lines, and vipuser_id drives both the birthday lookup and
            // @Number.
            return db.Query(sql_date.ToString(), new { id, vipuser_id });
        }

        /// <summary>
        /// 计算卡类型的积分兑换的积分
        /// </summary>
        /// <param name="id">兑换积分ID</param>
        public void CalcVipJfchangeCentum(DbFactory db, string id)
        {
            // Hands the exchange bill id to the stored procedure proc_calc_vipcentum_jfchange as
            // @bill_id.
            var sql = @"proc_calc_vipcentum_jfchange @bill_id;";
            db.Execute(sql, new { bill_id = id });
        }

        /// <summary>
        /// 更新会员的最近购买日期
        /// </summary>
        public void updateLastBuyDate(DbFactory db, object data, object @where)
        {
            db.Update("vip_user", data, @where);
        }
        #endregion


        /// <summary>
        /// 更新零售单明细的积分
        /// </summary>
        public int EditRetailSubStyleVipCentum(DbFactory db, object data, object where)
        {
            // Returns the value DbFactory.Update returns for the u_retailsub update.
            return db.Update("dbo.u_retailsub", data, where);
        }

        /// <summary>
        /// 根据零售单，获取当前零售单应返利积分 
        /// </summary>
        public DbObject GetRetailVipCentum(DbFactory db, string id)
        {
            // Totals points, points base and list value over the bill's lines. MAX only lifts the
            // single header values out of the GROUP BY on r.id. A bill with no lines returns no
            // row.
            var sql = @"SELECT  r.id ,
                                    MAX(r.vipuser_id) vipuser_id ,
                                    MAX(r.sure_date) sure_date ,
                                    SUM(ISNULL(rsub.vipcentum, 0)) vipcentum ,
                                    SUM(ISNULL(rsub.fcalcsums, 0)) fcalcsums ,
                                    SUM(ISNULL(rsub.s_price, 0) * ISNULL(rsub.nums, 0)) spsums
                            FROM    dbo.u_retail r
                                    INNER JOIN dbo.u_retailsub rsub ON r.id = rsub.code
                            WHERE   r.id = @id
                            GROUP BY r.id";
            return db.Single(sql, new { id });
        }
        public DbObject GetRetailVipBalance(DbFactory db, string id)
        {
            // Flips both signs, so a stored vip_balance of 50 comes back as -50. A row is returned
            // only when at least one of the two values is non-zero.
            var sql = @"SELECT -1 * ISNULL(a.vip_balance,0) as vip_balance,-1 * ISNULL(vip_waysums,0) as vip_waysums
FROM dbo.u_retail a
WHERE a.id=@id and (ISNULL(a.vip_balance,0)!=0 OR ISNULL(a.vip_waysums,0)!=0)";
            return db.Single(sql, new { id });
        }
        public DbArray GetJFChangeSubVipCentum(DbFactory db, string id)
        {
            // Yields one row per member on the exchange bill, with that member's total centum.
            var sql = @"SELECT  jfc.id ,
                                    jfcsub.vipuser_id ,
                                    MAX(jfc.sure_date) sure_date ,
                                    SUM(ISNULL(jfcsub.centum, 0)) centum
                            FROM    dbo.vip_jfchange jfc
                                    INNER JOIN dbo.vip_jfchangesub jfcsub ON jfc.id = jfcsub.code
                            WHERE   jfc.id = @id
                            GROUP BY jfc.id ,
                                    jfcsub.vipuser_id";
            return db.Query(sql, new { id });
        }

        /// <summary>
        /// 计算会员赠送券
        /// </summary>
        public DbArray VipBalanceRecordSub(DbFactory db,string id)
        {
            // Yields one row per member on the balance bill, totalling balance and waysums. Detail
            // lines where both are zero or NULL are left out.
            string sql = @"SELECT a.id ,b.vipuser_id ,MAX(a.sure_date) sure_date ,SUM(ISNULL(b.balance, 0)) balance,SUM(ISNULL(b.waysums, 0)) waysums
FROM dbo.vip_balance a 
INNER JOIN dbo.vip_balancesub b ON a.id=b.code 
WHERE (ISNULL(b.balance,0)!=0 OR ISNULL(b.waysums,0)!=0) AND a.id=@id 
GROUP BY a.id,b.vipuser_id";
            return db.Query(sql, new { id });
        }
    }
}
