/*
 * Reads and writes menus in plat_menu and menu modules in plat_menusub through a DbFactory
 * supplied by the caller. A module belongs to a menu through its code column, which holds the
 * menu's id; the list and delete methods pair the two tables on that key. The Check methods throw
 * ResultException with code 301 when a duplicate exists and return silently otherwise. The delete
 * methods issue several separate statements, in a fixed order.
 */
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data;

namespace Cloud.Plat.DataAccess.DA
{
    public class DAMenus
    {
        /// <summary>
        /// 获取菜单清单
        /// </summary>
        /// <param name="db"></param>
        public DataTable GetMenuList(DbFactory db)
        {
            // Returns only active menus (states = 1), ordered by showorder, with menuid breaking
            // ties.
            return db.QueryTable("select * from plat_menu WHERE states = 1 ORDER BY showorder,menuid;");
        }
        /// <summary>
        /// 获取菜单模块清单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetMenuItems(DbFactory db, string id)
        {
            // Selects the active modules of one menu. The id argument is matched against
            // plat_menusub.code, which stores the parent menu's id, not the module's own id.
            return db.QueryTable(@"SELECT id,code,itemid,itemname,itemguid,grouplabel,modulename,classname,comment,showorder,
    dtype,methodname
FROM dbo.plat_menusub WHERE code=@id and states=1
ORDER BY showorder,itemid;", new { id = id });
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void Add(DbFactory db, object obj)
        {
            db.Insert("plat_menu", obj);
        }
        /// <summary>
        /// 检查编号是否已经被使用
        /// </summary>
        /// <param name="p"></param>
        /// <param name="id"></param>
        public void CheckMenuId(Cloud.Public.DbFactory db,int p,string id)
        {
            // An empty or null id means a new record, so any existing row with menu number p is a
            // clash. A non-empty id means an edit: the row with that id is excluded, so a menu can
            // keep its own number.
            if(string.IsNullOrEmpty(id))
            {
                if(db.ExistsSql("select 1 from plat_menu where menuid=@menuid",new { menuid = p }))
                    throw new ResultException(301, "菜单编号已存在！");
            }
            else
            {
                if(db.ExistsSql("select 1 from plat_menu where menuid=@menuid and id <> @id",new { menuid = p, id = id }))
                    throw new ResultException(301, "菜单编号已存在！");
            }
        }
        /// <summary>
        /// 检查菜单名称是否重复
        /// </summary>
        /// <param name="db"></param>
        /// <param name="menuname"></param>
        /// <param name="id"></param>
        public void CheckMenuName(DbFactory db,string menuname,string id)
        {
            // Applies the same add-versus-edit rule as CheckMenuId to menuname. Names are compared
            // with SQL equality, so case sensitivity follows the column collation.
            if (string.IsNullOrEmpty(id))
            {
                if (db.ExistsSql("select 1 from plat_menu where menuname=@menuname", new { menuname = menuname }))
                    throw new ResultException(301, "菜单名称已存在！");
            }
            else
            {
                if (db.ExistsSql("select 1 from plat_menu where menuname=@menuname and id<>@id", new { menuname = menuname, id = id }))
                    throw new ResultException(301, "菜单名称已存在！");
            }
        }
        /// <summary>
        /// 获取菜单节点清单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbArray GetMenuNodeList(DbFactory db,CloudParamEntity p)
        {
            // The always-true 1=1 lets each optional filter be appended with a leading AND,
            // whichever filters are present.
            string sql = @"SELECT * FROM plat_menu where 1=1 ";
            // Branch users see only menus whose parent_id equals their own Parent_Id; other user
            // types see all menus.
            if (p.UserType == EnumUserType.BranchUser) sql += " and parent_id = @parent_id";
            if (p.CheckParameter("filter_states")) sql += " and states=@filter_states";
            // The search term is passed as a parameter and wrapped in % wildcards inside the SQL,
            // so the term 10 matches menuid 1001 or any menuname containing 10.
            if (p.CheckParameter("filter_search")) sql += " and (menuid like '%'+@filter_search+'%' or menuname like '%'+@filter_search+'%')";
            sql += " ORDER BY showorder,menuid;";
            // All three parameters are always supplied, even when their clause was not appended;
            // the SQL simply does not reference the unused ones.
            return db.Query(sql, new
            {
                filter_states = p.Get("filter_states").ToInt32(),
                filter_search = p.Get("filter_search").Value,
                parent_id = p.Parent_Id
            });
        }
        /// <summary>
        /// 新增菜单模块
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddMenuSub(Cloud.Public.DbFactory db, object data)
        {
            db.Insert("plat_menusub", data);
        }
        /// <summary>
        /// 新增菜单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddMenu(DbFactory db, object data)
        {
            db.Insert("plat_menu", data);
        }

        /// <summary>
        /// Removes one module, then the role and user grants that point at it through menusub_id,
        /// so no grant row is left referring to the deleted module.
        /// </summary>
        public void DelMenuSub(DbFactory db, string id)
        {
            db.Delete("plat_menusub", new { id = id });
            db.Delete("plat_rolemenu", new { menusub_id = id });
            db.Delete("plat_usermenu", new { menusub_id = id });
        }
        /// <summary>
        /// Removes a menu, then its modules and its plat_menulevel rows, both matched on code,
        /// which holds the menu id.
        /// </summary>
        public void DelMenu(DbFactory db,string id)
        {
            db.Delete("plat_menu", new { id = id });
            db.Delete("plat_menusub", new { code = id });
            db.Delete("plat_menulevel", new { code = id });
        }

        /// <summary>
        /// 删除菜单模块明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        public void DelMenuSubMX(DbFactory db, object p)
        {
            db.Delete("plat_menusub", p);
        }

        /// <summary>
        /// 获取菜单结点信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray GetMenuSubList(DbFactory db, string id)
        {
            // Unlike GetMenuItems, this returns every column and has no states filter, so disabled
            // modules are listed as well.
            return db.Query(@"SELECT *
FROM dbo.plat_menusub 
WHERE code=@id ORDER BY showorder,itemid;", new { id = id });
        }

        /// <summary>
        /// 修改菜单模块
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void UpdateMenuSub(DbFactory db, object data, string id)
        {
            db.Update("plat_menusub", data, new { id = id });
        }

        /// <summary>
        /// 修改菜单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void UpdateMenu(DbFactory db, object data, string id)
        {
            db.Update("plat_menu", data, new { id = id });
        }

        /// <summary>
        /// 检查当前代码是否存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckMenuSub(DbFactory db, DbObject obj)
        {
            // The id field of the submitted object decides the mode. An empty id means a new
            // module, so any row with the same itemid is a duplicate; otherwise the row being
            // edited is excluded. itemid must be unique across all menus, not only within one
            // menu.
            string id = obj.GetString("id");
            if (string.IsNullOrEmpty(id))
            {
                if (db.ExistsSql("select 1 from plat_menusub t1 where itemid=@itemid",
                    new { itemid = obj.GetString("itemid") }))
                    throw new ResultException(301, "模块编号重复！");
            }
            else
            {
                if (db.ExistsSql("select 1 from plat_menusub t1 where itemid=@itemid and id<>@id",
                    new { itemid = (object)obj.GetValue("itemid"), id = id }))
                    throw new ResultException(301, "模块编号重复！");
            }
        }

        /// <summary>
        /// 修改菜单状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="states"></param>
        /// <param name="id"></param>
        public void ChangeMenuStates(DbFactory db, int states, string id)
        {
            // Sets only the states column of one menu. Its modules keep their own states, and
            // GetMenuItems filters on the module's states alone.
            db.Update("plat_menu", new { states = states }, new { id = id });
        }

        /// <summary>
        /// 修改菜单模块状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="states"></param>
        /// <param name="id"></param>
        public void ChangeMenuSubStates(DbFactory db, int states, string id)
        {
            db.Update("plat_menusub", new { states = states }, new { id = id });
        }
    }
}
