/*
 * Helpers used when documents are confirmed: two methods write a column object to the table row
 * with a matching id, and two read reference and quantity facts by id.
 */
using System.Data;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.domain
{
	public class DAFormSureCommon
	{
		public void chkSure(DbFactory db, string tablename, object data, string id)
		{
			db.Update(tablename, data, new { id = id });
		}

		/// <summary>
		/// 发货单是否引用配货单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool getSellQuotaOvsure(DbFactory db, string id)
		{
			// True only when the u_sell row with this id has byref = 1 and its cz_id matches an
			// existing u_quota id.
			string sql = "select 1 from u_quota a,u_sell b where a.id=b.cz_id and b.byref=1 and b.id=@id";
			return db.ExistsSql(sql, new { id = id });
		}

		public int getTmkeZnums(DbFactory db, string id)
		{
			// With no GROUP BY, SUM still returns one row when no u_tmtake row has this code, and
			// znums is then NULL.
			string sql = "SELECT SUM(d_nums) AS znums FROM dbo.u_tmtake WHERE code = @id";

			DbObject rs = db.QueryItem(sql, new { id = id });
			return rs.GetInt32("znums");
		}

		public void updateOvsureStates(DbFactory db, string tbname, object data, string id)
		{
			db.Update(tbname, data, new { id = id });
		}
	}
}
