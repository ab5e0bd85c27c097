/*
 * Reads and writes member accounts, members, depots and retail bill data through a DbFactory that
 * each caller passes in, so the caller picks the connection and any transaction, and the class
 * itself keeps no state. Most methods run one parameterised statement, or one Insert or Update on
 * a named table. The two points methods build a multi-step SQL Server script: it stages a bill's
 * lines in temp tables, applies card type, brand, member-day and store-activity rules in turn, and
 * returns the points for each line. The aggregate readers then total a bill's points or balances,
 * or a point-change bill's lines per member.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Domain.vip;

namespace Cloud.Domain.DataAccess
{
    /// <summary>
    /// Every method uses only its arguments, so one instance can serve any number of calls.
    /// </summary>
    public class DAVipAccountDomain
    {
        public DbObject getAccount(DbFactory db, string vipuser_id)
        {
            string strSql = @"select * from vip_account where vipuser_id=@vipuser_id";
            return db.QueryItem(strSql, new object[] { new { vipuser_id = vipuser_id } });

        }

        /// <summary>
        /// The LEFT JOIN means a member with no vip_account row still comes back, with the account
        /// columns null; no row at all means there is no vip_user with that id.
        /// </summary>
        public DbObject GetVipItem(DbFactory db, string vipuser_id)
        {
            string strSql = @"
SELECT a.id,a.vipcode,a.name,a.mobtel,
    b.centum account_centum,account_amount,account_money,a.image_url,a.mobtel,
    --余额
    b.balance as account_balance,b.waysums as account_way
FROM dbo.vip_user a
LEFT JOIN dbo.vip_account b ON a.id=b.vipuser_id
WHERE a.id = @vipuser_id";

            return db.QueryItem(strSql, new object[] { new { vipuser_id = vipuser_id } });

        }

        /// <summary>
        /// data and where go straight to db.Update, so the caller decides which columns change and
        /// which rows match.
        /// </summary>
        public void updateAccount(DbFactory db, object data, object where)
        {
            db.Update("vip_account", data, where);
        }

        /// <summary>
        /// Adds a vip_account row built from the caller's data object.
        /// </summary>
        public void insertAccount(DbFactory db, object data)
        {
            db.Insert("vip_account", data);
        }

        /// <summary>
        /// Writes one VipAccountRecords object as a row of vip_account_records.
        /// </summary>
        public void insertRecord(DbFactory db, VipAccountRecords data)
        {
            db.Insert("vip_account_records", data);
        }

        /// <summary>
        /// Reads the whole b_depot row for the given id.
        /// </summary>
        public DbObject GetDepot(DbFactory db, string depot_id)
        {
            string strSql = @"select * from b_depot where id = @depot_id";
            return db.QueryItem(strSql, new object[] { new { depot_id = depot_id } });
        }

        /// <summary>
        /// Returns the bill's member, dates, depot and type flags, selected by the bill id.
        /// </summary>
        public DbObject GetVipCodeByRetail(DbFactory db, string id)
        {
            string strSql = @"SELECT a.vipuser_id,a.set_date,a.nocentum,a.depot_id,a.d_type,a.cz_id,a.back
FROM dbo.u_retail a
WHERE a.id =@id";
            return db.Single(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// The inner joins require the bill to have a u_retailsalesact row whose activity has
        /// act_id 16, and a member. Otherwise nothing comes back. The row carries the activity
        /// params, the balance and waysums from u_retailsalesact, and the member's vipcode.
        /// </summary>
        public DbObject GetSalesProGiftWaysums(DbFactory db, string id)
        {
            string strSql =
@"
select b.id,b.act_id,b.act_params,a.[balance],a.[waysums],d.vipcode
from u_retailsalesact a 
inner join u_salespro_act b on a.salesact_id=b.id
inner join u_retail c on a.code=c.id
inner join vip_user d on c.vipuser_id=d.id
where a.code=@id
and b.act_id=16
"
;
            return db.Single(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// Lists every ticket_id recorded against the bill; the result is an array because one bill
        /// can carry several.
        /// </summary>
        public DbArray GetRetailTicket(DbFactory db, string id)
        {
            string strSql = @"
select a.ticket_id 
from u_retailticket a 
where a.code=@id
";
            return db.Query(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// Writes the vip_balance header; VipBalanceRecordSub later reads it back, joined to
        /// vip_balancesub on code = id.
        /// </summary>
        public void InsertVipBalanceBill(DbFactory db, object data)
        {
            db.Insert("vip_balance", data);
        }

        public void InsertVipBalanceBillsub(DbFactory db, object data)
        {
            db.Insert("vip_balancesub", data);
        }

        /// <summary>
        /// parout chooses the line filter: 0 totals every line of the bill, and any other value
        /// totals only lines with back = 1. Grouping by the line id gives one row per line, with
        /// its vipcentum as bdjf and its dk_centum.
        /// </summary>
        public DbArray GetRetailSubByOut(DbFactory db, string id, string vipuser_id, int parout)
        {
            StringBuilder strSql = new StringBuilder();
            if (parout == 0)
            {
                strSql.AppendLine(@"
SELECT b.id,SUM(b.vipcentum) AS bdjf,SUM(b.dk_centum) AS dk_centum
FROM dbo.u_retail AS a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
WHERE a.id = @id
GROUP BY b.id");
            }
            else
            {
                strSql.AppendLine(@"
SELECT b.id,SUM(b.vipcentum) AS bdjf,SUM(b.dk_centum) AS dk_centum
FROM dbo.u_retail AS a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
WHERE a.id = @id AND b.back = 1
GROUP BY b.id");
            }
            return db.Query(strSql.ToString(), new object[] { new { id = id, vipuser_id = vipuser_id } });
        }

        /// <summary>
        /// Returns, for each line of bill id that is not a returned line, the points it earns
        /// (bdjf), its fcalcsums, and spsums = nums * s_price. The script runs as one batch, so its
        /// variables and temp tables stay in scope from step to step. Each temp table is dropped
        /// first if it exists, so a second run on the same session does not fail on SELECT INTO.
        /// </summary>
        public DbArray GetRetailSubStyleVipCentum(DbFactory db, string id, string vipuser_id)
        {
            StringBuilder strSql = new StringBuilder();
            // @CurrentTime becomes the member's birthday moved into the current year. @EndTime is
            // 3 ms before the next month begins, which is the last DATETIME tick (23:59:59.997) of
            // the birthday month. @Number counts the member's bills confirmed in that month window
            // that are not flagged by_novip_birthdis; later, a birthday multiplier applies only
            // while jfcs >= @Number. SET DATEFIRST 1 must come before the later DATEPART(wk) and
            // WEEKDAY calls, since both depend on it.
            strSql.AppendLine(@"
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
WHERE a.vipuser_id=@vipuser_id AND a.sure_date BETWEEN @StartTime AND @EndTime AND ISNULL(a.by_novip_birthdis,0) != 1

--设置周数以星期一为一周的开始
SET DATEFIRST 1

--获取店铺和卡类型
DECLARE @depot_id BIGINT,@viptype_id BIGINT;
SELECT @depot_id = t1.depot_id,@viptype_id = t2.viptype_id
FROM u_retail AS t1
INNER JOIN dbo.vip_user AS t2 ON t1.vipuser_id = t2.id
WHERE t1.id = @id;");
            // Collects brand rates for all card types, keeping only brands with bycentum = 1 and a
            // positive vipcentum. The later LEFT JOIN matches them by card type and by the style's
            // brand.
            strSql.AppendLine(@"
--卡类型品牌参数
IF OBJECT_ID('tempdb..#temp_param_brand')<> 0 DROP TABLE #temp_param_brand
SELECT a.id AS viptype_id,b.brand_id,ISNULL(b.vipcentum,0) AS brand_centum
INTO #temp_param_brand
FROM vip_type AS a (NOLOCK)
INNER JOIN vip_typebrand AS b (NOLOCK) ON a.id = b.viptype_id
WHERE ISNULL(b.bycentum,0) = 1 AND ISNULL(b.vipcentum,0) > 0");
            // Holds one row, for the card type found above. The three birthday multipliers default
            // to 1 when null, while the other settings default to 0.
            strSql.AppendLine(@"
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
       ISNULL(a.p1021,1) dyjf,   -- 生日月积分优惠
       ISNULL(a.p1028,0) AS by_fcalc_discount_check     -- 是否积分按实销折扣判断
INTO #temp_param
FROM dbo.vip_type AS a
WHERE a.id = @viptype_id");
            // Builds one row per bill line, leaving out lines with back = 1. The sale date and the
            // birthday are split into year, month, day and week-of-year, so later CASE tests
            // compare parts rather than whole dates. The inner joins drop any line whose clothing,
            // style or member is missing.
            strSql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<> 0 DROP TABLE #temp_sub
SELECT b.id,
       b.clothing_id,
       a.vipuser_id, --会员id
       e.viptype_id, --会员卡类型
       ISNULL(b.nums,0) AS nums,
       ISNULL(b.s_price,0) AS s_price,
       ISNULL(b.discount,0) AS discount,
       ISNULL(b.fcalc_discount,0) AS fcalc_discount,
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
       d.brand_id, --款式品牌
       b.by_novip_birthdis AS sub_by_novip_birthdis --是否执行生日优惠
INTO #temp_sub
FROM dbo.u_retail AS a (NOLOCK)
INNER JOIN dbo.u_retailsub AS b (NOLOCK) ON a.id = b.code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.vip_user AS e (NOLOCK) ON a.vipuser_id = e.id
WHERE a.id = @id 
AND ISNULL(b.back,0) = 0  --排除部分退货");
            // Merges each line with its card settings. A positive brand rate replaces type_centum
            // and turns off the discount rule (sfxzzk 0, xxzk 1). Example: type_centum 1 and a
            // brand rate of 2 for the line's brand give vipcentum 2 and no discount check. With no
            // brand row, vipcentum stays 1 and the card's own sfxzzk and xxzk apply.
            strSql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp')<> 0 DROP TABLE #temp
SELECT a.id,a.clothing_id,a.by_novip_birthdis,a.s_year,a.s_month,a.s_day,a.s_wk,
       a.vipuser_id,a.nums,a.s_price,a.discount,a.fcalc_discount,a.fcalcsums,a.n_year,a.n_month,a.n_day,a.n_wk,a.sub_by_novip_birthdis,
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 
            THEN ISNULL(c.brand_centum ,0) ELSE ISNULL(b.type_centum ,0) 
       END AS vipcentum, --消费积分 (如果品牌积分大于0，则取品牌积分，反之亦然)
       b.by_fcalc_discount_check,     -- 是否积分按实销折扣判断  
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 
            THEN 0 ELSE b.sfxzzk 
       END AS sfxzzk, --不在折扣范围不积分 (如果品牌积分大于0，则不执行卡类型积分规则，反之亦然)
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 
            THEN 1 ELSE b.xxzk 
       END AS xxzk, --低于此折扣不积分 (如果品牌积分大于0，则不执行卡类型积分规则，反之亦然)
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
            // Member-day rule: it looks for an enabled vip_type_param row with non-zero centum for
            // the bill's card type. Its json_param values named Value are compared with today's
            // weekday when dtype is 0 (Monday = 1 under DATEFIRST 1), or with the day of the month
            // for any other dtype. On a match, every line's vipcentum is overwritten by that
            // centum, replacing the brand or type rate. With no such row, ISNULL turns the
            // parameter into an empty array and nothing changes.
            strSql.AppendLine(@"
--执行会员日积分倍数活动
IF OBJECT_ID('tempdb..#temp_vipday')<>0 DROP TABLE #temp_vipday
SELECT *
INTO #temp_vipday
FROM vip_type_param AS a
WHERE ISNULL(a.by_enable, '') = 1 AND ISNULL(centum,0)!=0
AND EXISTS (
	SELECT TOP 1 1
	FROM dbo.u_retail AS t1
	INNER JOIN dbo.vip_user AS t2 ON t1.vipuser_id = t2.id
	WHERE t1.id = @id AND a.viptype_id = t2.viptype_id
)

DECLARE @json_param VARCHAR(4000),@dtype INT
SELECT @json_param = a.json_param,@dtype = dtype 
FROM #temp_vipday AS a

IF OBJECT_ID('tempdb..#temp_data')<>0 DROP TABLE #temp_data
SELECT @viptype_id AS viptype_id,json.StringValue AS value
INTO #temp_data
FROM fn_parsejsonarray(ISNULL(@json_param,'[]')) AS json
WHERE json.NAME = 'Value'

IF OBJECT_ID('tempdb..#temp_vipdaydata')<>0 DROP TABLE #temp_vipdaydata
SELECT a.viptype_id,a.centum,b.value
INTO #temp_vipdaydata
FROM #temp_vipday AS a
INNER JOIN #temp_data AS b ON a.viptype_id = b.viptype_id
WHERE b.value = CASE WHEN @dtype = 0 THEN DATEPART(WEEKDAY,GETDATE()) ELSE DAY(GETDATE()) END 

IF EXISTS(SELECT TOP 1 1 FROM #temp_vipdaydata)
BEGIN
	UPDATE a SET a.vipcentum = (SELECT TOP 1 centum FROM #temp_vipdaydata) FROM #temp AS a;
END;");
            // Maps DayOfWeek (Sunday 0 to Saturday 6) to a Monday-first index, Monday 0 through
            // Sunday 6. Example: Wednesday is 3, and week[3] gives 2.
            int[] week = new int[7] { 6, 0, 1, 2, 3, 4, 5 };
            int parWeek = week[Convert.ToInt32(DateTime.Now.DayOfWeek.ToString("d"))];
            // The index is an int, so the concatenated text is a single digit, matched by LIKE
            // against st_weekday. A store activity must match this depot and card type, be current
            // by date and weekday, and have by_nodis_set = 1. Such an activity lifts the discount
            // rule: by_style_type 0 for all lines, 1 only for listed styles, 2 only for styles not
            // listed. Setting sfxzzk to 0 is enough on its own to pass the discount test in the
            // final CASE.
            strSql.AppendLine(@"
--执行销售单积分活动
DECLARE @by_style_type INT,@code BIGINT;
SELECT @code = code,@by_style_type = by_style_type
FROM s_followcentum_viptype
WHERE depot_id = @depot_id AND viptype_id = @viptype_id
AND CAST(GETDATE() AS DATE) BETWEEN begdate AND enddate
AND (ISNULL(by_weekday,0) = 0 OR (ISNULL(by_weekday,0) = 1 AND st_weekday LIKE '%" + parWeek.ToString() + @"%'))
AND ISNULL(by_nodis_set,0) = 1;

IF ISNULL(@code,0) != 0
BEGIN
    --0 所有款式参加
    IF ISNULL(@by_style_type,0)=0 
    BEGIN
	    UPDATE a SET a.sfxzzk = 0,a.xxzk  = 99 FROM #temp AS a
    END;
    --1 指定款式参加
    IF ISNULL(@by_style_type,0)=1	
    BEGIN
        UPDATE a SET a.sfxzzk = 0,a.xxzk  = 99 
        FROM #temp AS a
        INNER JOIN b_clothing AS b ON a.clothing_id = b.id
        WHERE EXISTS(SELECT top 1 1 FROM s_followcentum_style AS t1 WHERE t1.code = @code AND b.style_id = t1.style_id)
    END;
    --2 指定款式不参加
    IF ISNULL(@by_style_type,0)=2	
    BEGIN
        UPDATE a SET a.sfxzzk = 0,a.xxzk  = 99 
        FROM #temp AS a
        INNER JOIN b_clothing AS b ON a.clothing_id = b.id
        WHERE NOT EXISTS(SELECT top 1 1 FROM s_followcentum_style AS t1 WHERE t1.code = @code AND b.style_id = t1.style_id)
    END
END;");
            // Lines flagged sub_by_novip_birthdis get all three birthday multipliers set to zero.
            // A matching multiply branch then yields 0 points, and an add branch yields fcalcsums
            // * vipcentum.
            strSql.AppendLine(@"UPDATE a SET a.drjf = 0,a.dzjf = 0,dyjf = 0 FROM #temp AS a WHERE ISNULL(a.sub_by_novip_birthdis,0) = 1");
            // When the whole bill has by_novip_birthdis = 1, points are fcalcsums * vipcentum if
            // the discount test passes, else 0. Otherwise the branches are tried in order and the
            // first match wins: birthday day, then week number, then month. jfxc = 1 multiplies by
            // drjf, dzjf or dyjf; jfxj = 1 adds that value to vipcentum. The test passes when
            // sfxzzk is 0, or when the discount (fcalc_discount if by_fcalc_discount_check is 1)
            // is at least xxzk. Example: fcalcsums 200, vipcentum 1, drjf 2, a sale on the
            // birthday, jfcs 1 and @Number 0 give 400 by multiplying and 600 by adding.
            strSql.AppendLine(@"
SELECT n.id,n.vipuser_id,
( 
     CASE WHEN ISNULL(n.by_novip_birthdis,0) != 1
     THEN 
	 (
		 --积分相乘,日积分倍数
		 CASE WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
					AND n.s_month = n.n_month 
					AND n.s_day = n.n_day 
					AND n.jfxc = 1 
					AND jfcs >= @Number THEN n.fcalcsums * n.vipcentum * n.drjf 
		  --积分相乘,周积分倍数 
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dzjf
		  --积分相乘,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dyjf
		  --积分相乘 AND 积分相加,日积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.s_day = n.n_day
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum * n.drjf 
		  --积分相乘 AND 积分相加,周积分倍数 
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dzjf
		  --积分相乘 AND 积分相加,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dyjf
		  --积分相加,日积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.s_day = n.n_day
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.drjf) 
		   --积分相加,周积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.dzjf)
		   --积分相加,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.dyjf)
		  WHEN n.sfxzzk = 1
				AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) < n.xxzk THEN 0
          ELSE n.fcalcsums * n.vipcentum  END
	  )
      ELSE
      (
           CASE WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0) 
			      THEN n.fcalcsums * n.vipcentum 
				  ELSE 0 
		   END
      )
      END ) AS bdjf,n.fcalcsums,n.nums * n.s_price spsums
FROM #temp n");
            return db.Query(strSql.ToString(), new object[] { new { id = id, vipuser_id = vipuser_id } });
        }

        /// <summary>
        /// Runs the same script as GetRetailSubStyleVipCentum, except that #temp_sub keeps every
        /// line of the bill, including lines with back = 1, so the result has one row per line. A
        /// change to the scoring rules has to be made in both methods to keep them alike.
        /// </summary>
        public DbArray GetRetailSubStyleVipCentumByZb(DbFactory db, string id, string vipuser_id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(@"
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
WHERE a.vipuser_id=@vipuser_id AND a.sure_date BETWEEN @StartTime AND @EndTime AND ISNULL(a.by_novip_birthdis,0) != 1

--设置周数以星期一为一周的开始
SET DATEFIRST 1

--获取店铺和卡类型
DECLARE @depot_id BIGINT,@viptype_id BIGINT;
SELECT @depot_id = t1.depot_id,@viptype_id = t2.viptype_id
FROM u_retail AS t1
INNER JOIN dbo.vip_user AS t2 ON t1.vipuser_id = t2.id
WHERE t1.id = @id;");
            strSql.AppendLine(@"
--卡类型品牌参数
IF OBJECT_ID('tempdb..#temp_param_brand')<> 0 DROP TABLE #temp_param_brand
SELECT a.id AS viptype_id,b.brand_id,ISNULL(b.vipcentum,0) AS brand_centum
INTO #temp_param_brand
FROM vip_type AS a (NOLOCK)
INNER JOIN vip_typebrand AS b (NOLOCK) ON a.id = b.viptype_id
WHERE ISNULL(b.bycentum,0) = 1 AND ISNULL(b.vipcentum,0) > 0");
            strSql.AppendLine(@"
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
       ISNULL(a.p1021,1) dyjf,   -- 生日月积分优惠
       ISNULL(a.p1028,0) AS by_fcalc_discount_check     -- 是否积分按实销折扣判断
INTO #temp_param
FROM dbo.vip_type AS a
WHERE a.id = @viptype_id");
            // Unlike the other method, there is no back filter here, so returned lines are scored
            // too.
            strSql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp_sub')<> 0 DROP TABLE #temp_sub
SELECT b.id,
       b.clothing_id,
       a.vipuser_id, --会员id
       e.viptype_id, --会员卡类型
       ISNULL(b.nums,0) AS nums,
       ISNULL(b.s_price,0) AS s_price,
       ISNULL(b.discount,0) AS discount,
       ISNULL(b.fcalc_discount,0) AS fcalc_discount,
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
       d.brand_id, --款式品牌
       b.by_novip_birthdis AS sub_by_novip_birthdis --是否执行生日优惠
INTO #temp_sub
FROM dbo.u_retail AS a (NOLOCK)
INNER JOIN dbo.u_retailsub AS b (NOLOCK) ON a.id = b.code
INNER JOIN dbo.b_clothing AS c (NOLOCK) ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d (NOLOCK) ON c.style_id = d.id
INNER JOIN dbo.vip_user AS e (NOLOCK) ON a.vipuser_id = e.id
WHERE a.id = @id");
            strSql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp')<> 0 DROP TABLE #temp
SELECT a.id,a.clothing_id,a.by_novip_birthdis,a.s_year,a.s_month,a.s_day,a.s_wk,
       a.vipuser_id,a.nums,a.s_price,a.discount,a.fcalc_discount,a.fcalcsums,a.n_year,a.n_month,a.n_day,a.n_wk,a.sub_by_novip_birthdis,
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 
            THEN ISNULL(c.brand_centum ,0) ELSE ISNULL(b.type_centum ,0) 
       END AS vipcentum, --消费积分 (如果品牌积分大于0，则取品牌积分，反之亦然)
       b.by_fcalc_discount_check,     -- 是否积分按实销折扣判断  
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 
            THEN 0 ELSE b.sfxzzk
       END AS sfxzzk, --不在折扣范围不积分 (如果品牌积分大于0，则不执行卡类型积分规则，反之亦然)
       CASE WHEN ISNULL(c.brand_centum ,0) > 0 
            THEN 1 ELSE b.xxzk 
       END AS xxzk, --低于此折扣不积分 (如果品牌积分大于0，则不执行卡类型积分规则，反之亦然)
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
            // This runs after the merge into #temp, so a matching member day replaces the rate on
            // every line, returned lines included.
            strSql.AppendLine(@"
--执行会员日积分倍数活动
IF OBJECT_ID('tempdb..#temp_vipday')<>0 DROP TABLE #temp_vipday
SELECT *
INTO #temp_vipday
FROM vip_type_param AS a
WHERE ISNULL(a.by_enable, '') = 1 AND ISNULL(centum,0)!=0
AND EXISTS (
	SELECT TOP 1 1
	FROM dbo.u_retail AS t1
	INNER JOIN dbo.vip_user AS t2 ON t1.vipuser_id = t2.id
	WHERE t1.id = @id AND a.viptype_id = t2.viptype_id
)

DECLARE @json_param VARCHAR(4000),@dtype INT
SELECT @json_param = a.json_param,@dtype = dtype 
FROM #temp_vipday AS a

IF OBJECT_ID('tempdb..#temp_data')<>0 DROP TABLE #temp_data
SELECT @viptype_id AS viptype_id,json.StringValue AS value
INTO #temp_data
FROM fn_parsejsonarray(ISNULL(@json_param,'[]')) AS json
WHERE json.NAME = 'Value'

IF OBJECT_ID('tempdb..#temp_vipdaydata')<>0 DROP TABLE #temp_vipdaydata
SELECT a.viptype_id,a.centum,b.value
INTO #temp_vipdaydata
FROM #temp_vipday AS a
INNER JOIN #temp_data AS b ON a.viptype_id = b.viptype_id
WHERE b.value = CASE WHEN @dtype = 0 THEN DATEPART(WEEKDAY,GETDATE()) ELSE DAY(GETDATE()) END 

IF EXISTS(SELECT TOP 1 1 FROM #temp_vipdaydata)
BEGIN
	UPDATE a SET a.vipcentum = (SELECT TOP 1 centum FROM #temp_vipdaydata) FROM #temp AS a;
END;");
            // Uses the same Monday-first index as the other method: Sunday maps to 6 and Monday to
            // 0.
            int[] week = new int[7] { 6, 0, 1, 2, 3, 4, 5 };
            int parWeek = week[Convert.ToInt32(DateTime.Now.DayOfWeek.ToString("d"))];
            strSql.AppendLine(@"
--执行销售单积分活动
DECLARE @by_style_type INT,@code BIGINT;
SELECT @code = code,@by_style_type = by_style_type
FROM s_followcentum_viptype
WHERE depot_id = @depot_id AND viptype_id = @viptype_id
AND CAST(GETDATE() AS DATE) BETWEEN begdate AND enddate
AND (ISNULL(by_weekday,0) = 0 OR (ISNULL(by_weekday,0) = 1 AND st_weekday LIKE '%" + parWeek.ToString() + @"%'))
AND ISNULL(by_nodis_set,0) = 1;

IF ISNULL(@code,0) != 0
BEGIN
    --0 所有款式参加
    IF ISNULL(@by_style_type,0)=0 
    BEGIN
	    UPDATE a SET a.sfxzzk = 0,a.xxzk  = 99 FROM #temp AS a
    END;
    --1 指定款式参加
    IF ISNULL(@by_style_type,0)=1	
    BEGIN
        UPDATE a SET a.sfxzzk = 0,a.xxzk  = 99 
        FROM #temp AS a
        INNER JOIN b_clothing AS b ON a.clothing_id = b.id
        WHERE EXISTS(SELECT top 1 1 FROM s_followcentum_style AS t1 WHERE t1.code = @code AND b.style_id = t1.style_id)
    END;
    --2 指定款式不参加
    IF ISNULL(@by_style_type,0)=2	
    BEGIN
        UPDATE a SET a.sfxzzk = 0,a.xxzk  = 99 
        FROM #temp AS a
        INNER JOIN b_clothing AS b ON a.clothing_id = b.id
        WHERE NOT EXISTS(SELECT top 1 1 FROM s_followcentum_style AS t1 WHERE t1.code = @code AND b.style_id = t1.style_id)
    END
END;");
            strSql.AppendLine(@"UPDATE a SET a.drjf = 0,a.dzjf = 0,dyjf = 0 FROM #temp AS a WHERE ISNULL(a.sub_by_novip_birthdis,0) = 1");
            // Uses the same ordered CASE as the other method; the first matching branch fixes each
            // line's bdjf.
            strSql.AppendLine(@"
SELECT n.id,n.vipuser_id,
( 
     CASE WHEN ISNULL(n.by_novip_birthdis,0) != 1
     THEN 
	 (
		 --积分相乘,日积分倍数
		 CASE WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
					AND n.s_month = n.n_month 
					AND n.s_day = n.n_day 
					AND n.jfxc = 1 
					AND jfcs >= @Number THEN n.fcalcsums * n.vipcentum * n.drjf 
		  --积分相乘,周积分倍数 
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dzjf
		  --积分相乘,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dyjf
		  --积分相乘 AND 积分相加,日积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.s_day = n.n_day
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum * n.drjf 
		  --积分相乘 AND 积分相加,周积分倍数 
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dzjf
		  --积分相乘 AND 积分相加,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxj = 1 AND n.jfxc = 1 AND jfcs>=@Number THEN n.fcalcsums * n.vipcentum  * n.dyjf
		  --积分相加,日积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.s_day = n.n_day
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.drjf) 
		   --积分相加,周积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_wk = n.n_wk
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.dzjf)
		   --积分相加,月积分倍数
		  WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0)
				AND n.s_month = n.n_month
				AND n.jfxj = 1 AND jfcs>=@Number THEN n.fcalcsums * (n.vipcentum + n.dyjf)
		  WHEN n.sfxzzk = 1
				AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) < n.xxzk THEN 0
          ELSE n.fcalcsums * n.vipcentum  END
	  )
      ELSE
      (
           CASE WHEN ((n.sfxzzk = 1 AND (CASE WHEN n.by_fcalc_discount_check = 1 THEN n.fcalc_discount ELSE n.discount END) >= n.xxzk) OR n.sfxzzk = 0) 
			      THEN n.fcalcsums * n.vipcentum 
				  ELSE 0 
		   END
      )
      END ) AS bdjf,n.fcalcsums,n.nums * n.s_price spsums
FROM #temp n");
            return db.Query(strSql.ToString(), new object[] { new { id = id, vipuser_id = vipuser_id } });
        }

        public void CalcVipJfchangeCentum(DbFactory db, string id)
        {
            string strSql = @"proc_calc_vipcentum_jfchange @bill_id;";
            db.Execute(strSql, new object[] { new { bill_id = id } });
        }

        /// <summary>
        /// Updates vip_user with the columns and filter that the caller supplies.
        /// </summary>
        public void updateLastBuyDate(DbFactory db, object data, object where)
        {
            db.Update("vip_user", data, where);
        }

        /// <summary>
        /// Returns the int from db.Update on u_retailsub unchanged, so the caller sees what the
        /// update reported.
        /// </summary>
        public int EditRetailSubStyleVipCentum(DbFactory db, object data, object where)
        {
            return db.Update("dbo.u_retailsub", data, where);
        }

        /// <summary>
        /// Totals a bill's lines: points, fcalcsums and s_price * nums. vipuser_id and sure_date
        /// come from the header and are the same on every joined row, so MAX only serves GROUP BY.
        /// Because of the inner join, a bill with no lines gives no row.
        /// </summary>
        public DbObject GetRetailVipCentum(DbFactory db, string id)
        {
            string strSql = @"SELECT  r.id ,
                                    MAX(r.vipuser_id) vipuser_id ,
                                    MAX(r.sure_date) sure_date ,
                                    SUM(ISNULL(rsub.vipcentum, 0)) vipcentum ,
                                    SUM(ISNULL(rsub.fcalcsums, 0)) fcalcsums ,
                                    SUM(ISNULL(rsub.s_price, 0) * ISNULL(rsub.nums, 0)) spsums
                            FROM    dbo.u_retail r
                                    INNER JOIN dbo.u_retailsub rsub ON r.id = rsub.code
                            WHERE   r.id = @id
                            GROUP BY r.id";
            return db.QueryItem(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// HAVING drops the result when the lines' vipcentum sums to 0. It also drops it when there
        /// are no lines, because the sum is then null. Callers get a row only for a non-zero total.
        /// </summary>
        public DbObject GetUseCentum(DbFactory db, string id)
        {
            string strSql = @"
SELECT SUM(ISNULL(a.vipcentum, 0)) AS vipcentum
FROM dbo.u_retailsub AS a
WHERE a.code = @id
HAVING SUM(ISNULL(a.vipcentum, 0)) != 0";
            return db.QueryItem(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// Returns the bill's vip_balance and vip_waysums with the sign flipped, so 50 becomes -50.
        /// A row comes back only when at least one of them is non-zero.
        /// </summary>
        public DbObject GetRetailVipBalance(DbFactory db, string id)
        {
            string strSql = @"SELECT -1 * ISNULL(a.vip_balance,0) as vip_balance,-1 * ISNULL(vip_waysums,0) as vip_waysums
FROM dbo.u_retail a
WHERE a.id=@id and (ISNULL(a.vip_balance,0)!=0 OR ISNULL(a.vip_waysums,0)!=0)";
            return db.QueryItem(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// Returns one row per member on the point-change bill, with that member's centum summed.
        /// sure_date belongs to the bill, so MAX only serves GROUP BY.
        /// </summary>
        public DbArray GetJFChangeSubVipCentum(DbFactory db, string id)
        {
            string strSql = @"SELECT  jfc.id ,
                                    jfcsub.vipuser_id ,
                                    MAX(jfc.sure_date) sure_date ,
                                    SUM(ISNULL(jfcsub.centum, 0)) centum
                            FROM    dbo.vip_jfchange jfc
                                    INNER JOIN dbo.vip_jfchangesub jfcsub ON jfc.id = jfcsub.code
                            WHERE   jfc.id = @id
                            GROUP BY jfc.id ,
                                    jfcsub.vipuser_id";
            return db.Query(strSql, new object[] { new { id = id } });
        }

        /// <summary>
        /// Lines where both balance and waysums are zero are filtered out before grouping, so a
        /// member with only such lines gets no row. Every other member gets one row with summed
        /// balance and waysums.
        /// </summary>
        public DbArray VipBalanceRecordSub(DbFactory db, string id)
        {
            string strSql = @"SELECT a.id ,b.vipuser_id ,MAX(a.sure_date) sure_date ,SUM(ISNULL(b.balance, 0)) balance,SUM(ISNULL(b.waysums, 0)) waysums
FROM dbo.vip_balance a 
INNER JOIN dbo.vip_balancesub b ON a.id=b.code 
WHERE (ISNULL(b.balance,0)!=0 OR ISNULL(b.waysums,0)!=0) AND a.id=@id 
GROUP BY a.id,b.vipuser_id";
            return db.Query(strSql, new object[] { new { id = id } });
        }
    }
}
