/*
 * Reads b_looksub lookup entries in two ways: one query merges general lookup codes with brand
 * entries limited to the current user, and the other lists active entries with optional code and
 * d_type filters, ranked for display.
 */
using System.Text;
using System.Data;

namespace Cloud.Public.DataAccess.archives
{
    [ApiAttr("常用资料档案数据处理")]
    public class DAArchivesLooksub
    {


        public DataTable GetStyleLook(DbBase db, int p, CloudParamEntity p1)
        {
            StringBuilder strSql = new StringBuilder();

            // Active rows with codes '1001' to '1017' are combined with code '1000' rows whose id
            // is a brand linked to the user in plat_user_brand, which carry no states filter.
            // row_no numbers the combined set by code, showorder, lookid, and NOLOCK reads without
            // taking shared locks.
            strSql.AppendLine(@"WITH sub AS 
(
	SELECT id,states,code,lookid,name,showorder,value_str,value_int,
		value_float,value_date,value_bit,comment
	FROM b_looksub(NOLOCK)
	WHERE code BETWEEN '1001' AND '1017' and states=1
	),
sub2 AS 
(	
	SELECT id,states,code,lookid,name,showorder,value_str,value_int,
		value_float,value_date,value_bit,comment
	FROM b_looksub a(NOLOCK) ,dbo.plat_user_brand p1(NOLOCK)
	WHERE a.code = '1000'
		AND a.id = p1.brand_id
		AND p1.user_id = @user_id
	)
SELECT *,ROW_NUMBER()OVER(ORDER BY code,showorder,lookid) AS  row_no
FROM 
(
	SELECT * FROM sub 
	UNION ALL
	SELECT * FROM sub2
	) AS tb
ORDER BY code,showorder,lookid;");
            return db.QueryTable(strSql.ToString(), new { user_id = p1.User_Id });
        }

        #region GetFilterLooksub
        public DataTable GetFilterLooksub(DbBase db, CloudParamEntity p, int d_type)
        {
            StringBuilder sb = new StringBuilder();

            // Within each code, rowno puts value_bit 1 rows first, then by_default 1 rows (null
            // counts as 0), then orders by showorder, lookid and name.
            sb.AppendLine(@"SELECT ROW_NUMBER()OVER(ORDER BY code,CASE value_bit WHEN 1 THEN 0 ELSE 1 END,
			CASE ISNULL(by_default,0) WHEN 1 THEN 0 ELSE 1 END,
		showorder,lookid,name) AS rowno,
    id,states,code,lookid,name,showorder,value_str,value_int,
    value_float,value_date,value_bit,comment,by_default
FROM dbo.b_looksub  
where states = 1");
            // The code condition is added only when code is present in p, although its value is
            // always bound as a parameter below.
            if (p.CheckParameter("code"))
            {
                sb.AppendLine(@" and code=@code");
            }
            if (d_type != 0)
            {
                // A nonzero d_type keeps rows whose d_type is 0 or null plus rows equal to it;
                // d_type 0 adds no filter at all.
                sb.AppendLine(@" and (isnull(d_type,0)=0 or isnull(d_type,0) = @d_type)");
            }
            return db.QueryTable(sb.ToString(),
                      new { code = p.Get("code").Value, d_type = d_type });
        }
        #endregion

    }
}
