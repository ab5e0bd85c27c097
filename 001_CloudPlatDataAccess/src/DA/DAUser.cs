/*
 * Data access for users, their role links, personal menus and data permissions, run as SQL through
 * a DbFactory supplied by the caller. Role-granted menus are computed from plat_userrole joined to
 * plat_rolemenu and plat_menusub, merging all of a user's roles. Personal menus are stored rows
 * that setmenu rebuilds from those roles. The one piece of instance state is removedRoles: delrole
 * fills it and setmenu reads it, so both calls must go to the same DAUser instance, with delrole
 * first.
 */
using System.Collections.Generic;
using Cloud.Public;
using Cloud.Public.DataAccess.system;
using Cloud.Public.Entity;

namespace Cloud.Plat.DataAccess.DA
{
    /// <summary>
    /// 用户管理数据：plat_user，用户角色 plat_userrole（code 为用户 id），个性化菜单 plat_usermenu，
    /// 用户业务数据权限 plat_userdata
    /// </summary>
    public class DAUser
    {
        /// <summary>
        /// delrole 删除的用户角色关联 id 到其用户 id
        /// </summary>
        private readonly Dictionary<string, string> removedRoles = new Dictionary<string, string>();

        /// <summary>
        /// Shared SELECT for role-granted sub-menus. It ends inside the WHERE clause, so callers
        /// append further AND conditions and then the GROUP BY. Each permission flag is the MAX
        /// over all the user's roles, so a right granted by any role wins: role A with byadd 0 and
        /// role B with byadd 1 give byadd 1. Only enabled role-menu rows and enabled sub-menus
        /// count.
        /// </summary>
        private const string RoleMenuSql = @"SELECT s.id AS menusub_id,s.itemid,s.itemname,s.grouplabel,
    MAX(CAST(b.byquery AS INT)) AS byquery,MAX(CAST(b.byadd AS INT)) AS byadd,MAX(CAST(b.byedit AS INT)) AS byedit,
    MAX(CAST(b.bydel AS INT)) AS bydel,MAX(CAST(b.bychksure AS INT)) AS bychksure,MAX(CAST(b.bysure AS INT)) AS bysure,
    MAX(CAST(b.byunchk AS INT)) AS byunchk,MAX(CAST(b.byunsure AS INT)) AS byunsure,MAX(CAST(b.byprint AS INT)) AS byprint,
    MAX(CAST(b.byexport AS INT)) AS byexport,MAX(CAST(b.bySet AS INT)) AS bySet,MAX(CAST(b.byviewcost AS INT)) AS byviewcost,
    MAX(CAST(b.byviewprice AS INT)) AS byviewprice,MAX(CAST(b.byeditprice AS INT)) AS byeditprice
FROM plat_userrole a
INNER JOIN plat_rolemenu b ON a.role_id=b.role_id AND b.states=1
INNER JOIN plat_menusub s ON b.menusub_id=s.id AND s.states=1
WHERE a.code=@user_id";

        /// <summary>
        /// Shared SELECT for the user's enabled personal menu rows that point to an enabled
        /// sub-menu; callers append conditions and ORDER BY. getmenu removes the exact text ' AND
        /// u.states=1', so that fragment must stay unchanged.
        /// </summary>
        private const string IndexMenuSql = @"SELECT u.*,s.itemid,s.itemname,s.grouplabel
FROM plat_usermenu u
INNER JOIN plat_menusub s ON u.menusub_id=s.id AND s.states=1
WHERE u.user_id=@user_id AND u.states=1";

        /// <summary>
        /// 用户角色授权的菜单组
        /// </summary>
        public DbArray GetMenuList(DbFactory db, string user_id, string masterDb)
        {
            // Returns enabled menu groups in which at least one sub-menu is granted to the user
            // through some role. EXISTS keeps each group once, however many roles grant it.
            return db.Query(@"SELECT c.* FROM plat_menu c
WHERE c.states=1 AND EXISTS(SELECT 1 FROM plat_userrole a
    INNER JOIN plat_rolemenu b ON a.role_id=b.role_id AND b.states=1
    INNER JOIN plat_menusub s ON b.menusub_id=s.id
    WHERE a.code=@user_id AND s.code=c.id)
ORDER BY c.showorder,c.menuid", new { user_id = user_id });
        }

        /// <summary>
        /// 角色授权的某菜单组下的菜单，多个角色的权限取并集
        /// </summary>
        public DbArray GetRoleMenu(DbFactory db, string user_id, string menu_id, CloudParamEntity p)
        {
            // s.showorder is in the GROUP BY so that ORDER BY can use it. menu_id restricts the
            // result to sub-menus whose code is that group's id.
            return db.Query(RoleMenuSql + " AND s.code=@menu_id GROUP BY s.id,s.itemid,s.itemname,s.grouplabel,s.showorder ORDER BY s.showorder,s.itemid", new { user_id = user_id, menu_id = menu_id });
        }

        public DbArray GetRoleMenuSearch(DbFactory db, string user_id, string filter_menu)
        {
            // Matches a sub-menu whose itemid, as text, equals the filter exactly, or whose name
            // contains it: filter '12' finds itemid 12 and any name containing '12'.
            return db.Query(RoleMenuSql + " AND (CAST(s.itemid AS VARCHAR(100))=@filter_menu OR s.itemname LIKE '%'+@filter_menu+'%') GROUP BY s.id,s.itemid,s.itemname,s.grouplabel,s.showorder ORDER BY s.showorder,s.itemid", new { user_id = user_id, filter_menu = filter_menu });
        }

        /// <summary>
        /// 用户是否有个性化菜单
        /// </summary>
        public bool ExistsIndexMenu(DbFactory db, string user_id)
        {
            // Any stored row counts, whatever its states value.
            return db.ExistsSql("SELECT 1 FROM plat_usermenu WHERE user_id=@user_id", new { user_id = user_id });
        }

        public DbArray GetIndexMenu(DbFactory db, string user_id, string menu_id, CloudParamEntity p)
        {
            return db.Query(IndexMenuSql + " AND s.code=@menu_id ORDER BY s.showorder,s.itemid", new { user_id = user_id, menu_id = menu_id });
        }

        public DbArray GetIndexMenuSearch(DbFactory db, string user_id, string filter_menu)
        {
            return db.Query(IndexMenuSql + " AND (CAST(s.itemid AS VARCHAR(100))=@filter_menu OR s.itemname LIKE '%'+@filter_menu+'%') ORDER BY s.showorder,s.itemid", new { user_id = user_id, filter_menu = filter_menu });
        }

        public DbPageTable PageQuery(DbFactory db, DbPageTable pt, CloudParamEntity p)
        {
            // Starts with WHERE 1=1 so that each optional filter below can be appended as ' AND
            // ...'.
            pt.Sql = @"SELECT a.*,b.name AS depart_name FROM plat_user a
LEFT JOIN plat_userdpt b ON a.depart_id=b.id
WHERE 1=1";
            if (p.CheckParameter("filter_states")) pt.Sql += " AND a.states=@filter_states";
            if (p.CheckParameter("filter_depart_id")) pt.Sql += " AND a.depart_id=@filter_depart_id";
            if (p.CheckParameter("filter_search")) pt.Sql += " AND (a.userid LIKE '%'+@filter_search+'%' OR a.username LIKE '%'+@filter_search+'%')";
            // Key column handed to the paging query.
            pt.PrimaryKey = "userid";
            // All three parameters are always supplied, even when their filter is not in the SQL;
            // filter_states is converted to an integer.
            return db.PageQuery(pt, new
            {
                filter_states = p.Get("filter_states").ToInt32(),
                filter_depart_id = p.Get("filter_depart_id").Value,
                filter_search = p.Get("filter_search").Value
            });
        }

        /// <summary>
        /// 按角色重建用户的个性化菜单
        /// </summary>
        public void setmenu(DbFactory db, string user_id)
        {
            string code;
            // When delrole recorded this id as a removed role link, the id is replaced by that
            // link's user id, so the menu is rebuilt for the user who lost the role.
            if (removedRoles.TryGetValue(user_id, out code))
            {
                user_id = code;
            }
            // Deletes and then reinserts in one batch: one enabled row per distinct sub-menu
            // across all the user's enabled role-menu rows, each with a new NEWID() id. GROUP BY
            // removes duplicates when two roles grant the same sub-menu. A user with no roles ends
            // with no personal menu.
            db.Execute(@"DELETE FROM plat_usermenu WHERE user_id=@user_id;
INSERT INTO plat_usermenu(id,user_id,menusub_id,states)
SELECT NEWID(),@user_id,b.menusub_id,1
FROM plat_userrole a
INNER JOIN plat_rolemenu b ON a.role_id=b.role_id AND b.states=1
WHERE a.code=@user_id
GROUP BY b.menusub_id;", new { user_id = user_id });
        }

        /// <summary>
        /// 帐号与名称不能重复
        /// </summary>
        public void CheckUser(DbFactory db, string id, string userid, string username)
        {
            // id<>@id excludes the record being saved, so an edited user may keep its own account
            // and name. The account is checked first, so when both clash only the account error is
            // raised.
            if (db.ExistsSql("SELECT 1 FROM plat_user WHERE id<>@id AND userid=@userid", new { id = id, userid = userid }))
            {
                throw new ResultException("用户帐号不能重复！");
            }
            if (db.ExistsSql("SELECT 1 FROM plat_user WHERE id<>@id AND username=@username", new { id = id, username = username }))
            {
                throw new ResultException("用户名称不能重复！");
            }
        }

        public void Add(DbFactory db, object data)
        {
            db.Insert("plat_user", data);
        }

        public void Del(DbFactory db, string id)
        {
            // Role links and personal menus are deleted before the user row, keyed on the user's
            // id.
            db.Delete("plat_userrole", new { code = id });
            db.Delete("plat_usermenu", new { user_id = id });
            db.Delete("plat_user", new { id = id });
        }

        public void Update(DbFactory db, object data, string id)
        {
            db.Update("plat_user", data, new { id = id });
        }

        public DbObject getUserItem(DbFactory db, string id)
        {
            return db.QueryItem("SELECT * FROM plat_user WHERE id=@id", new { id = id });
        }

        /// <summary>
        /// 用户授权的门店须存在
        /// </summary>
        public void checkmchdptUser(DbFactory db, DbObject user)
        {
            // Throws when no b_depot row has the user's depot_id.
            if (!db.ExistsSql("SELECT 1 FROM b_depot WHERE id=@depot_id", new { depot_id = user.GetString("depot_id") }))
            {
                throw new ResultException("用户授权门店不存在！");
            }
        }

        public DbArray getrole(DbFactory db, CloudParamEntity p)
        {
            return getRolebase(db, p.Get("user_id").Value);
        }

        public DbArray getRolebase(DbFactory db, string user_id)
        {
            // Lists the user's role links with role name and comment, sorted by role name; a.id is
            // the link id that delrole expects.
            return db.Query(@"SELECT a.id,a.role_id,b.name,b.comment FROM plat_userrole a
INNER JOIN plat_role b ON a.role_id=b.id
WHERE a.code=@user_id ORDER BY b.name", new { user_id = user_id });
        }

        public void addDataHtyItem(DbFactory db, object data)
        {
            // Inserts only when no row with the same user_id and data_id exists, so repeated
            // grants are skipped. data must supply user_id, data_id, editor and edt.
            db.Execute(@"IF NOT EXISTS(SELECT 1 FROM plat_userdata WHERE user_id=@user_id AND data_id=@data_id)
INSERT INTO plat_userdata(user_id,data_id,editor,edt) VALUES(@user_id,@data_id,@editor,@edt)", data);
        }

        public void delUserDataHtyItem(DbFactory db, object where)
        {
            db.Delete("plat_userdata", where);
        }

        /// <summary>
        /// 删除用户角色关联 id，并记下其用户：随后以同一 id 调用 setmenu 重建该用户的菜单
        /// </summary>
        public void delrole(DbFactory db, string id)
        {
            // The link's user id is read before the delete, because afterwards the row is gone. If
            // the id matches no link, nothing is recorded and setmenu later treats the id as a
            // user id.
            DbObject link = db.Single("SELECT code FROM plat_userrole WHERE id=@id", new { id = id });
            if (link != null)
            {
                removedRoles[id] = link.GetString("code");
            }
            db.Delete("plat_userrole", new { id = id });
        }

        /// <summary>
        /// 用户与角色未关联时关联（用户存入 code，添加人与时间存入 cr_name、cr_date）
        /// </summary>
        public void addrole(DbFactory db, object data, object where)
        {
            // where must carry user_id and role_id; when a link for that pair already exists, the
            // table is left unchanged.
            if (!db.ExistsSql("SELECT 1 FROM plat_userrole WHERE code=@user_id AND role_id=@role_id", where))
            {
                // data is turned into a DbObject so single keys can be picked out by name; its id
                // becomes the link id.
                DbObject item = new DbObject(db.ConvertToDictionary(data));
                db.Insert("plat_userrole", new
                {
                    id = item.GetValue("id"),
                    code = item.GetValue("user_id"),
                    role_id = item.GetValue("role_id"),
                    cr_name = item.GetValue("editor"),
                    cr_date = item.GetValue("edt")
                });
            }
        }

        public DbArray getmenu(DbFactory db, string user_id)
        {
            // Same query without the enabled filter on stored rows, so disabled personal entries
            // are listed too.
            return db.Query(IndexMenuSql.Replace(" AND u.states=1", "") + " ORDER BY s.showorder,s.itemid", new { user_id = user_id });
        }

        public void clearmenu(DbFactory db, string user_id)
        {
            // Removes every personal menu row for the user; afterwards ExistsIndexMenu returns
            // false for that user.
            db.Delete("plat_usermenu", new { user_id = user_id });
        }

        /// <summary>
        /// 添加用户数据权限刷新任务（s_datatask）
        /// </summary>
        public void AppleyPower(DbBase db, string user_id, string userid, string master_name, string power_name, int utype)
        {
            // Queues a refresh task through DAUserDataPower with states and flag both 0;
            // master_name and power_name are stored as master_db and power_db.
            new DAUserDataPower().AddTask(db, new
            {
                id = CloudHelper.NewId(),
                states = 0,
                user_id = user_id,
                userid = userid,
                flag = 0,
                utype = utype,
                master_db = master_name,
                power_db = power_name,
                create_date = System.DateTime.Now
            });
        }

        public string getUserPass(DbFactory db, string id)
        {
            // Reads the stored password column of the user with this record id.
            return db.QueryItem("SELECT password FROM plat_user WHERE id=@id", new { id = id }).GetString("password");
        }

        public void editUser(DbFactory db, object data, object where)
        {
            db.Update("plat_user", data, where);
        }
    }
}
