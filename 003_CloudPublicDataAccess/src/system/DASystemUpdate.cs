/*
 * Keeps the plat_update list of program files used for automatic upgrade. Rows are inserted and
 * deleted from caller-supplied objects, and one flag per client type is set on a row. The latest
 * version of each file is read together with a download path built from a URL prefix. It also
 * reads the application version string from plat_appver.
 */
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.system
{
	/// <summary>
	/// 自动升级
	/// </summary>
	public class DASystemUpdate
	{
		/// <summary>
		/// 添加新程序内容
		/// </summary>
		public void add(DbMaster db, object p)
		{
			db.Insert("plat_update", p);
        }

        /// <summary>
        /// 删除更新文件
        /// </summary>
        public void delete(DbMaster db, object p)
        {
            db.Delete("plat_update", p);
        }
		/// <summary>
		/// 取得最新版本
		/// </summary>
		public DbArray getVersion(DbMaster db, int dtype, string url)
		{
			// Each filename appears once. @url+fileurl prefixes the stored path, so the prefix
			// "srv/" with "a.dll" gives "srv/a.dll". byplugin is 1 when any row for that file has
			// by4 = 1.
			string sql = @"SELECT filename,MAX(version) AS version,MAX(@url+fileurl)  as fileurl,
    max(fileurl) as srv_file_url,MAX(CASE by4 WHEN 1 THEN 1 ELSE 0 END) AS byplugin
FROM plat_update 
GROUP BY filename
ORDER BY filename;";
            return db.Query(sql, new { dtype, url });
		}
		/// <summary>
		/// 取得更新程序清单
		/// </summary>
		public DbArray getList(DbMaster db)
		{
			return db.Query("SELECT * FROM plat_update WHERE states = 1 ORDER BY filename;");
		}
		/// <summary>
		/// 更新版本号
		/// </summary>
		public void UpdateVersion(DbMaster db, string id, int dtype)
		{
			// A dtype of 0 to 3 sets by1 to by4 on the row with the given id, and any other value
			// changes nothing.
			switch (dtype)
			{
				case 0:
					db.Update("plat_update", new { by1 = true }, new { id });
					break;
				case 1:
					db.Update("plat_update", new { by2 = true }, new { id });
					break;
				case 2:
					db.Update("plat_update", new { by3 = true }, new { id });
					break;
				case 3:
					db.Update("plat_update", new { by4 = true }, new { id });
					break;
			}
		}

		public DbArray getVersion2(DbMaster db, string url)
		{
            string sql = @"SELECT filename,MAX(version) AS version,
    MAX(@url+fileurl)  as fileurl,max(fileurl) as srv_file_url,
    MAX(CASE by4 WHEN 1 THEN 1 ELSE 0 END) AS byplugin
FROM plat_update 
GROUP BY filename
ORDER BY filename;";
            return db.Query(sql, new { url });
		}

		public string getVerStr(DbMaster db)
		{
            string sql = @"SELECT * FROM dbo.plat_appver";
            // Reads one row of plat_appver and returns its version column as text.
            dynamic result = db.QueryItem(sql);
            return result.GetString("version");
		}
	}
}
