/*
 * Reads user and role records from plat_user and plat_userrole, and inserts data task rows into
 * s_datatask.
 */
using System.Linq;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.system
{
	public class DAUserDataPower
	{
		/// <summary>
		/// 取得指定用户的设置
		/// </summary>
		public DbObject GetUserInfo(DbFactory db, string user_id)
		{
			string sql = "select * from plat_user where id=@id order by userid";
            DbArray data = db.Query(sql, new { id = user_id });
			// Returns the first match, or an empty DbObject instead of null when no user has this
			// id.
			if (data.Count > 0)
			{
				return data[0];
			}
			else
			{
				return new DbObject();
			}
		}

		public void AddTask(DbBase dbBase, object data)
		{
			dbBase.Insert("s_datatask", data);
		}
		/// <summary>
		/// 取得角色的用户
		/// </summary>
		public DbArray getroleuserlist(DbFactory dbMaster, string role_id)
		{
			// plat_userrole.code holds the user's id, and it is returned as user_id.
			string sql = @"SELECT a.code as user_id,b.userid,b.utype
FROM plat_userrole a,plat_user b
WHERE a.code= b.id and a.role_id=@role_id";
			return dbMaster.Query(sql, new { role_id });
		}
		public DbArray getalluserlist(DbFactory dbMaster)
		{
            // Only users with states = 1 are listed, sorted by userid.
            string sql = "select id as user_id,userid,utype from plat_user where states = 1 order by userid";
			return dbMaster.Query(sql);
		}
    }
}
