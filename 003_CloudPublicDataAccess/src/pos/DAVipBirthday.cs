/*
 * Reads a VIP member's birthday data and decides whether, and how much, birthday discount applies
 * to a point-of-sale bill. The checks match the stored birthday against today by day, week or
 * month. They also count the member's confirmed retail bills, or the pieces per style, inside this
 * year's birth month. The rate readers return each window's discount and centum from the member's
 * VIP type. Each method runs one SQL batch through the DbFactory it is given and holds no state.
 */
using System;
using System.Linq;
using System.Text;

namespace Cloud.Public.DataAccess.pos
{
    public class DAVipBirthday
    {
        /// <summary>
        /// Looks up the member behind an order bill; the retail variant below does the same against
        /// u_retail.
        /// </summary>
        public DbObject GetVipCodeByOrder(DbFactory db,string bill_id)
        {
            string sql = @"SELECT a.vipuser_id
FROM dbo.u_order a
WHERE a.id =@bill_id";
            return db.Single(sql, new { bill_id });
        }

        /// <summary>
        /// Returns the row from Single for the retail bill id, whose vipuser_id feeds the birthday
        /// checks.
        /// </summary>
        public DbObject GetVipCodeByRetail(DbFactory db,string bill_id)
        {
            string sql = @"SELECT a.vipuser_id
FROM dbo.u_retail a
WHERE a.id =@bill_id";
            return db.Single(sql, new { bill_id });
        }

        public bool ChkeckBirthdayByNumBer(DbFactory db,string vipuser_id)
        {

            // The window is this year's birth month: @StartTime is the first of that month minus
            // one millisecond, and @EndTime is the first of the next month minus three
            // milliseconds, the last datetime tick of the birth month. A March birthday spans all
            // of March.
            string sql = @"DECLARE @CurrentTime DATETIME, @StartTime DATETIME, @EndTime DATETIME,@number INT;
SELECT @CurrentTime=dbo.func_IsLeapYear(a.st_birthday)
FROM vip_user a
WHERE a.id=@vipuser_id

SELECT @CurrentTime=dbo.func_IsLeapYear(CONVERT(VARCHAR(4),DATENAME(YEAR,GETDATE()))+'-'+CONVERT(VARCHAR(2),DATEPART(MONTH,@CurrentTime))+'-1')
SELECT @StartTime=DATEADD(ms, -1, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime), 0));
SELECT @EndTime=DATEADD(ms, -3, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime) + 1, 0));

SELECT @number=COUNT(1)
FROM dbo.u_retail a
LEFT JOIN dbo.vip_user b ON a.vipuser_id=b.id
WHERE a.vipuser_id=@vipuser_id AND a.sure > 0 AND a.sure_date BETWEEN @StartTime AND @EndTime
AND ISNULL(a.by_novip_birthdis,0)!=1 AND ISNULL(a.back,0)!=1;  --前端是否执行生日折扣 1为不执行，默认为执行

SELECT TOP 1 1
FROM dbo.vip_user a
INNER join dbo.vip_cardvip b ON a.vipcard_id=b.id
INNER JOIN dbo.vip_type c ON a.viptype_id=c.id
WHERE a.id = @vipuser_id AND c.p1012 > @number AND c.states = 1";

            return db.ExistsSql(sql, new { vipuser_id });
        }

        /// <summary>
        /// Builds a per-style report for the styles in the table named by temp, which must have
        /// style_id and nums columns. Its name is inserted into the SQL text. The report weighs the
        /// current quantities against the pieces already bought this birth month and the allowance
        /// of the active s_vipbirthdaydis_type rule.
        /// </summary>
        public DbArray GetBirthdayByNumBer(DbFactory db,string temp, string vipuser_id)
        {
            // When @code is 0 or null, the IF block is skipped and no final SELECT runs. Mode 0
            // grants @nums to every style, mode 1 only to styles listed in s_vipbirthdaydis_style,
            // and mode 2 to all others. Ungranted styles keep number 0 and get the no-discount
            // label. With nums 3, one piece used and four in the cart: 1 < 3 and 5 > 3, so the
            // partial label and a tip of 2 over apply, with valid_nums 2.
            string sql = @"
DECLARE @CurrentTime DATETIME, @StartTime DATETIME, @EndTime DATETIME,@viptype_id BIGINT;
SELECT @CurrentTime=dbo.func_IsLeapYear(a.st_birthday),@viptype_id = b.id
FROM vip_user a
INNER JOIN dbo.vip_type b ON a.viptype_id = b.id
WHERE a.id = @vipuser_id AND b.states = 1

SELECT @CurrentTime=dbo.func_IsLeapYear(CONVERT(VARCHAR(4),DATENAME(YEAR,GETDATE()))+'-'+CONVERT(VARCHAR(2),DATEPART(MONTH,@CurrentTime))+'-1')
SELECT @StartTime=DATEADD(ms, -1, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime), 0));
SELECT @EndTime=DATEADD(ms, -3, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime) + 1, 0));

DECLARE @by_style_type INT,@code BIGINT,@nums INT;
SELECT @by_style_type = a.s_style_type,@code = a.code,@nums = a.nums
FROM dbo.s_vipbirthdaydis_type AS a
WHERE viptype_id = @viptype_id
AND CAST(GETDATE() AS DATE) BETWEEN begdate AND enddate

IF OBJECT_ID('tempdb..#temp_style')<>0 DROP TABLE #temp_style
SELECT c.style_id,SUM(b.nums) AS use_number,0 AS retail_nums,0 AS number
INTO #temp_style
FROM dbo.u_retail a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
INNER JOIN dbo.b_clothing AS c ON b.clothing_id = c.id
WHERE a.vipuser_id = @vipuser_id AND a.sure > 0 AND a.sure_date BETWEEN @StartTime AND @EndTime
AND ISNULL(a.by_novip_birthdis,0)!=1 AND ISNULL(a.back,0)!=1  --前端是否执行生日折扣 1为不执行，默认为执行
GROUP BY c.style_id;

INSERT INTO #temp_style(style_id,retail_nums,number)
SELECT style_id,SUM(nums) AS retail_nums,0 AS number
FROM " + temp + @" AS a 
GROUP BY a.style_id;

IF ISNULL(@code, 0) != 0
BEGIN
	IF ISNULL(@by_style_type, 0) = 0
	BEGIN
         UPDATE a SET a.number = @nums
         FROM #temp_style AS a
	END
	ELSE IF ISNULL(@by_style_type, 0) = 1
	BEGIN
   	     UPDATE a SET a.number = @nums
         FROM #temp_style AS a
		 WHERE EXISTS(SELECT TOP 1 1 FROM dbo.s_vipbirthdaydis_style k1 WHERE k1.code = @code AND a.style_id = k1.style_id)
	END
	ELSE IF ISNULL(@by_style_type, 0) = 2
	BEGIN
   	     UPDATE a SET a.number = @nums
         FROM #temp_style AS a
		 WHERE NOT EXISTS(SELECT TOP 1 1 FROM dbo.s_vipbirthdaydis_style k1 WHERE k1.code = @code AND a.style_id = k1.style_id)
	END

    SELECT k1.style_id,k1.styleid,
           CASE WHEN k1.use_number < k1.number AND k1.use_number + k1.retail_nums > k1.number THEN '部分可优惠'
                WHEN k1.use_number < k1.number AND k1.use_number + k1.retail_nums <= k1.number THEN '可优惠'
                WHEN k1.use_number >= k1.number THEN '无优惠' 
           END AS type,
           CASE WHEN k1.use_number < k1.number AND k1.use_number + k1.retail_nums > k1.number THEN k1.styleid + '超出'+ CAST(k1.use_number + k1.retail_nums - k1.number AS VARCHAR(100)) +'件'
           END AS tips,
           k1.number - k1.use_number AS valid_nums
    FROM (
	    SELECT a.style_id,
	           MAX(b.styleid) AS styleid,
		       SUM(ISNULL(use_number,0)) AS use_number,
		       SUM(ISNULL(a.retail_nums,0)) AS retail_nums,
		       MAX(ISNULL(number,0)) AS number
	    FROM #temp_style AS a
	    INNER JOIN b_style AS b ON a.style_id = b.id
	    GROUP BY a.style_id
	    HAVING SUM(ISNULL(a.retail_nums,0)) > 0
    ) AS k1
    ORDER BY k1.styleid
END";
            return db.Query(sql, new { vipuser_id });
        }

        /// <summary>
        /// Lists the rows of the temp table for one style. xuhao numbers them from 1 in descending
        /// vips_price order, so the highest-priced row comes first.
        /// </summary>
        public DbArray GetPartRetailInfo(DbFactory db,string temp,string style_id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"
SELECT ROW_NUMBER() OVER (ORDER BY vips_price DESC) AS xuhao,*
FROM " + temp + @"
WHERE style_id = @style_id");
            return db.Query(sb.ToString(), new { style_id });
        }

        /// <summary>
        /// True when the birthday's month and day, passed through dbo.func_IsLeapYear, both equal
        /// today's.
        /// </summary>
        public bool ChkeckBirthdayByDay(DbFactory db,string vipuser_id)
        {

            string sql = @"--先判断是否会员是当日
SELECT TOP 1 1
FROM vip_user a
WHERE a.id=@vipuser_id AND DATEPART(mm,dbo.func_IsLeapYear(st_birthday))= DATEPART(mm,GETDATE()) AND DATEPART(dd,dbo.func_IsLeapYear(st_birthday))=DATEPART(dd,GETDATE())";

            return db.ExistsSql(sql, new { vipuser_id });
        }

        /// <summary>
        /// Rebuilds the birthday in the current year and compares its DATEPART(WEEK) with today's.
        /// That week number depends on the session's DATEFIRST setting.
        /// </summary>
        public bool ChkeckBirthdayByWeek(DbFactory db,string vipuser_id)
        {

            string sql = @"--校验周
DECLARE @date DATETIME,@begdate DATETIME,@enddate DATETIME
SELECT @date=dbo.func_IsLeapYear(a.st_birthday)
FROM vip_user a
WHERE a.id=@vipuser_id

--获取去年的今天的日期
DECLARE @get_date DATETIME
SELECT @get_date=dbo.func_IsLeapYear(CAST(YEAR(GETDATE()) AS VARCHAR(4))+'-'+CAST(MONTH(@date) AS VARCHAR(2))+'-'+CAST(DAY(@date) AS VARCHAR(2)))

SELECT TOP 1 1 WHERE DATEPART(WEEK,@get_date) = DATEPART(WEEK,GETDATE())";

            return db.ExistsSql(sql, new { vipuser_id });
        }

        /// <summary>
        /// True when the birth month, after dbo.func_IsLeapYear, equals the current month.
        /// </summary>
        public bool ChkeckBirthdayByMonth(DbFactory db, string vipuser_id)
        {

            string sql = @"--先判断是否会员是当月
SELECT TOP 1 1
FROM vip_user a
WHERE a.id=@vipuser_id AND DATEPART(mm,dbo.func_IsLeapYear(st_birthday))= DATEPART(mm,GETDATE())";

            return db.ExistsSql(sql, new { vipuser_id });
        }

        /// <summary>
        /// Reads the day-window rates p1016 (discount) and p1017 (centum). The week and month
        /// readers use p1018/p1019 and p1020/p1021. The type is reached through the card's
        /// viptype_id, and nulls become 0.
        /// </summary>
        public DbObject GetBirthdayByDay(DbFactory db,string vipuser_id)
        {
            string sql = @"SELECT ISNULL(p1016,0) AS discount,ISNULL(p1017,0) as centum
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.vipcard_id=b.id
INNER JOIN dbo.vip_type c ON b.viptype_id=c.id
WHERE a.id=@vipuser_id";
            return db.Single(sql, new { vipuser_id });
        }

        public DbObject GetBirthdayByWeek(DbFactory db, string vipuser_id)
        {
            string sql = @"SELECT ISNULL(p1018,0) AS discount,ISNULL(p1019,0) as centum
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.vipcard_id=b.id
INNER JOIN dbo.vip_type c ON b.viptype_id=c.id
WHERE a.id=@vipuser_id";
            return db.Single(sql, new { vipuser_id });
        }

        public DbObject GetBirthdayByMonth(DbFactory db, string vipuser_id)
        {
            string sql = @"SELECT ISNULL(p1020,0) AS discount,ISNULL(p1021,0) as centum
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.vipcard_id=b.id
INNER JOIN dbo.vip_type c ON b.viptype_id=c.id
WHERE a.id=@vipuser_id";
            return db.Single(sql, new { vipuser_id });
        }

        /// <summary>
        /// Same logic and result as ChkeckBirthdayByNumBer, but every table is read WITH NOLOCK, so
        /// the bill count can include uncommitted rows.
        /// </summary>
        public bool CheckBirthdayByNumBer2(DbFactory db, string vipuser_id)
        {

            string sql = @"DECLARE @CurrentTime DATETIME, @StartTime DATETIME, @EndTime DATETIME,@number INT;
SELECT @CurrentTime=dbo.func_IsLeapYear(a.st_birthday)
FROM vip_user a (NOLOCK)
WHERE a.id=@vipuser_id

SELECT @CurrentTime=dbo.func_IsLeapYear(CONVERT(VARCHAR(4),DATENAME(YEAR,GETDATE()))+'-'+CONVERT(VARCHAR(2),DATEPART(MONTH,@CurrentTime))+'-1')
SELECT @StartTime=DATEADD(ms, -1, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime), 0));
SELECT @EndTime=DATEADD(ms, -3, DATEADD(mm, DATEDIFF(m, 0, @CurrentTime) + 1, 0));

SELECT @number=COUNT(1)
FROM dbo.u_retail a (NOLOCK)
LEFT JOIN dbo.vip_user b (NOLOCK) ON a.vipuser_id=b.id
WHERE a.vipuser_id=@vipuser_id 
AND a.sure > 0
AND a.sure_date BETWEEN @StartTime AND @EndTime
AND ISNULL(a.by_novip_birthdis,0)!=1 AND ISNULL(a.back,0)!=1;  --前端是否执行生日折扣 1为不执行，默认为执行

SELECT TOP 1 1
FROM dbo.vip_user a (NOLOCK)
INNER join dbo.vip_cardvip b (NOLOCK) ON a.vipcard_id=b.id
INNER JOIN dbo.vip_type c (NOLOCK) ON a.viptype_id=c.id
WHERE a.id = @vipuser_id AND c.p1012 > @number AND c.states = 1";

            return db.ExistsSql(sql, new { vipuser_id });
        }
    }
}
