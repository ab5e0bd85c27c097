/*
 * Reads a depot's lock date and the role permissions a user holds on one menu item.
 */
using Cloud.Public;
using System;

namespace Cloud.Domain.DataAccess
{
    public class DAFormCheckDomain
    {
        public DateTime getDepotLockdate(DbFactory db, string depot_id)
        {
            // ISNULL returns a fixed early date when zmlockdate is NULL, so GetDateTime always
            // gets a value.
            string sql = @"SELECT ISNULL(zmlockdate,'1990-01-01') AS zmlockdate FROM dbo.b_depot WHERE id = @depot_id";
            DbObject rs = db.QueryItem(sql, new { depot_id = depot_id });
            return rs.GetDateTime("zmlockdate");
        }

        public System.Data.DataTable getbysure(DbFactory db, string userid, string itemid)
        {
            // menugroup prefixes the menu name with a four-character key. For example, DENSE_RANK
            // 5 becomes '00005', RIGHT keeps '005', and the '1' prefix gives '1005 ' plus
            // menuname. Only active (states = 1) role rows are returned.
            string sql = @"SELECT a.*,b.itemid,b.itemname,b.grouplabel,c.menuname,
	CAST('1'+RIGHT('0000'+LTRIM(DENSE_RANK()OVER(ORDER BY c.showorder,c.menuid)),3) +' '+ c.menuname AS VARCHAR(100)) AS menugroup,
    c.showorder AS _key_1,c.menuid AS _key_2,b.showorder AS _key_3,b.itemid as _key_4	
FROM plat_rolemenu a
INNER JOIN dbo.plat_menusub b ON a.menusub_id=b.id
INNER JOIN plat_menu c ON b.code=c.id
INNER JOIN plat_userrole d ON a.role_id=d.role_id
INNER JOIN plat_user e ON d.code=e.id
WHERE b.itemid=@itemid and e.userid=@userid and a.states=1
";
            return db.QueryTable(sql, new { userid = userid, itemid = itemid });
        }
    }
}
