/*
 * Runs database checks before bill operations. It builds a per-clothing table of sold versus boxed
 * quantities, checks depot stock against requested quantities, looks for confirmed inventories
 * from a date onward, reads depot settings, and rejects bills that are deleted, audited or posted.
 * Callers supply the DbFactory, and the stock checks bind a table parameter on it before querying.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.form
{
	public class DAFormCheckPublic
	{
		public string getSellPickAddCySubTempTable(DbFactory db, string id)
		{
			SqlBuilderEntity sql = new SqlBuilderEntity(db);
			// Sale lines add positively and box lines with cz_id equal to @id subtract, so after
			// grouping cy_nums is sold minus boxed; for example, 10 sold and 4 boxed gives 6.
			sql.AppendLine(@"WITH sub AS 
(
	SELECT b.clothing_id,b.nums AS nums,CAST(0 AS INT) AS box_nums,b.nums AS cy_nums 
	FROM dbo.u_sell a,u_sellsub b 
	WHERE a.id=b.code AND a.code=@id
	UNION all
	SELECT b.clothing_id,0,b.nums AS box_nums,-1*b.nums
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id=b.code AND a.cz_id=@id
	) 
SELECT sub.clothing_id,SUM(sub.nums) AS nums,SUM(sub.box_nums) AS box_nums,SUM(sub.cy_nums) AS cy_nums
into @@temptable
FROM sub 
GROUP BY sub.clothing_id");
			sql.Execute(new { id });
			return sql.TableName;
		}

		public bool check_depot_kc_p_num(DbFactory db, string depot_id, UserDefinedTableType dt)
		{
			// The left join treats clothing missing from b_stock as p_num 0, so any positive
			// requested quantity for it counts as short; the method returns true only when no row
			// is short.
			string sql = @"select count(*) as cnt from @sub b 
left join b_stock a(nolock) on a.depot_id = @depot_id and a.clothing_id = b.clothing_id
where isnull(a.p_num,0) < isnull(b.nums,0);";
			db.AddParameterTable("@sub", "type_clothing_nums", dt);
			DbObject obj = db.QueryItem(sql, new { depot_id });
			return obj.GetInt32("cnt") == 0;
		}

		public bool getDepotdateInventory(DbFactory db, string depot_id, DateTime date)
		{
			// Casting both sides to date ignores time, so an inventory confirmed later on the same
			// day still matches.
			string sql = @"select top 1 1 from u_inventory a
where a.sure > 0
    and a.depot_id=@depot_id
    and cast(a.sure_date as date) >= cast(@date as date);";
			return db.ExistsSql(sql, new { depot_id, date });
		}

		/// <summary>
		/// 检查该仓库相关的衣服可出库数量
		/// </summary>
		public bool check_depot_kc_k_num(DbFactory db, string depot_id, UserDefinedTableType dt)
		{
			// The inner join skips clothing absent from b_stock instead of counting it as short.
			string sql = @"select count(*) as cnt from b_stock a(nolock),@sub b 
where a.depot_id = @depot_id and a.clothing_id = b.clothing_id
    and isnull(a.k_num,0) < isnull(b.nums,0);";
			db.AddParameterTable("@sub", "type_clothing_nums", dt);
			DbObject obj = db.QueryItem(sql, new { depot_id });
			return obj.GetInt32("cnt") == 0;
		}

		public DbObject getDepotParams(DbFactory db, string depot_id)
		{
			DbObject item = db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new { depot_id });
			return JsonHelper.JsonToDbObject(item.GetString("paramjson"));
		}

		public void GetBillInfo(DbFactory db, string table_name, string id)
		{
			// The name is concatenated into the SQL, so only letters, digits and underscores with
			// an optional schema prefix pass.
			if (string.IsNullOrEmpty(table_name) || !Regex.IsMatch(table_name, @"^[A-Za-z0-9_]+(\.[A-Za-z0-9_]+)?$"))
			{
				throw new ResultException("表名无效，不允许此操作！");
			}
			DbObject info = db.QueryItem("SELECT id,chk_sure,sure FROM " + table_name + " WHERE id = @id", new { id });
			if (info.IsEmpty())
			{
				throw new ResultException("单据已删除，不允许此操作！");
			}
			if (info.GetInt32("chk_sure") > 0)
			{
				throw new ResultException("单据已审核，不允许此操作！");
			}
			if (info.GetInt32("sure") > 0)
			{
				throw new ResultException("单据已登账，不允许此操作！");
			}
		}
	}
}
