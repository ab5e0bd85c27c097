/*
 * Looks up active merchants together with their parent's code, name and help id through a self
 * left join. Rows are limited by the subquery that p.GetMerchant returns. A 加盟商 sees only its
 * child merchants. Search text narrows the match and keeps only the first row.
 */
#region define.

using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;

#endregion

namespace Cloud.Public.DataAccess.dialogs
{
	public class DADialogMerchant
	{
		/// <summary>
		/// 单条记录取得
		/// </summary>
		public Object getSingle(DbBase db, CloudParamEntity p)
		{
			StringBuilder sql = new StringBuilder();
			// With search text the query takes top 1, so getSingle returns at most one row;
			// without it, every permitted merchant is returned.
			if (p.CheckParameter("filter_search_text"))
			{
				sql.Append(@"SELECT top 1 a.id,a.merchantid,a.s_name,a.helpid,a.st_area,
	b.merchantid AS parentid,b.s_name AS parent_name,b.helpid as parent_help
FROM dbo.b_merchant a
LEFT JOIN dbo.b_merchant b ON a.parentid=b.id 
WHERE a.states = 1");
			}
			else
			{
				sql.Append(@"SELECT a.id,a.merchantid,a.s_name,a.helpid,a.st_area,
	b.merchantid AS parentid,b.s_name AS parent_name,b.helpid as parent_help
FROM dbo.b_merchant a
LEFT JOIN dbo.b_merchant b ON a.parentid=b.id 
WHERE a.states = 1");
			}
			sql.AppendFormat(" AND exists({0})",p.GetMerchant(0,"a.id"));
			
			if (p.UserType == EnumUserType.加盟商)
			{
				// parent_id comes from the user's merchant_id. Excluding a.id = a.parentid leaves
				// out a merchant that is its own parent.
				sql.AppendLine(" and a.parentid=@parent_id and a.id <> a.parentid");
			}
			
			if (p.CheckParameter("filter_search_text"))
			{	
				sql.AppendLine(@" and (a.merchantid like '%'+@filter_search_text+'%'
or a.s_name like '%'+@filter_search_text+'%')");
			}
			sql.AppendLine("order by a.merchantid");
			// Both parameters are passed on every call, even when the SQL does not use them.
			return db.QueryTable(sql.ToString(), new { parent_id = p.UserInfo.GetString("merchant_id"), filter_search_text = p.Get("filter_search_text").Value });
		}
		
	}
}
