/*
 * Manages API registrations held in two places: a hard-coded list built in memory, and the sys_api
 * table joined to sys_apigrp. GetApiList builds each entry through the Add factory, and GetApi
 * searches that list by code to return the DLL, class and method to call, so only the hard-coded
 * list decides what GetApi can resolve. The database methods take a DbBase and cast it to
 * DbFactory, except ExistsApi, which uses the instance stored by the DbBase constructor. AddCheck
 * validates required fields without touching the database, and GetNoLogApiCode returns a fixed set
 * of API codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DB;

namespace Cloud.Plat.DataAccess
{
	/// <summary>
	/// sys_api 的摘要说明
	/// </summary>
	public class DASystemApi
	{
        /// <summary>
        /// Set only by the DbBase constructor and read only by ExistsApi; with the parameterless
        /// constructor it stays null.
        /// </summary>
        private DbBase _db = null;
		public DASystemApi()
		{
		}

        /// <summary>
        /// Stores db for ExistsApi; every other database method uses the db passed to it instead.
        /// </summary>
        public DASystemApi(DbBase db)
        {
            this._db = db;
        }

        /// <summary>
        /// 添加校验
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public CloudDataEntity AddCheck(DbObject obj)
        {
            // Starts as a success. Each rule below returns at once on failure, so only the first
            // missing field is reported, checked in the order code, DLL, class, method, group.
            CloudDataEntity re = new CloudDataEntity();
            re.Success = true;

            if (obj.IsNullOrEmpty("api_code"))
            {
                re.Success = false;
                re.MessageInfo = "接口名称不能为空！";
                return re;
            }

            if (obj.IsNullOrEmpty("api_dllname"))
            {
                re.Success = false;
                re.MessageInfo = "DLL文件名称不能为空！";
                return re;
            }

            if (obj.IsNullOrEmpty("api_classname"))
            {
                re.Success = false;
                re.MessageInfo = "引用类名称不为空！";
                return re;
            }

            if (obj.IsNullOrEmpty("api_methodname"))
            {
                re.Success = false;
                re.MessageInfo = "调用方法名称不能为空！";
                return re;
            }

            // A group id of 0 counts as no group chosen.
            if (obj.GetInt32("api_grpid") == 0)
            {
                re.Success = false;
                re.MessageInfo = "接口分组不能为空！";
                return re;
            }

            return re;
        }
        /// <summary>
        /// 检查接口是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <param name="apicode"></param>
        /// <returns></returns>
        public bool ExistsApi(string id, string apicode)
        {
            // Excludes the row with this id so that an edited record does not clash with itself;
            // for a new record, an id that matches no row makes this a plain code check. It
            // depends on the DbBase given to the constructor.
            return ((DbFactory)_db).ExistsSql(@"select top 1 1 from sys_api where id <>@id and api_code=@apicode", new { id = id, apicode = apicode });     
        }

        /// <summary>
        /// 检查接口编号是否存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="api_code"></param>
        /// <returns></returns>
        public bool Exists(DbBase db, string api_code)
        {
            // Any row with this api_code counts, with no id excluded, unlike ExistsApi.
            return ((DbFactory)db).Exists("sys_api", new { api_code = api_code});
        }

        /// <summary>
        /// 获取视图列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetList(DbBase db, string where)
        {          
            // The where text is spliced in as raw SQL after the join condition, so it must be
            // empty or begin with a connective such as 'and ...'. The comma join keeps only APIs
            // whose api_grpid matches a group, and ISNULL(api_type,0)=0 keeps rows whose type is 0
            // or null.
            string sql = @"select a.*,b.shutname AS apigrpname 
FROM sys_api a,dbo.sys_apigrp b 
WHERE ISNULL(api_type,0)=0 AND a.api_grpid=b.grpid " + where + " order by a.api_code;";             

            // No parameters are bound, so any values in the where text must already be written
            // into it.
            return ((DbFactory)db).QueryTable(sql, null);
        }

        /// <summary>
        /// 获取接口分组
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string GetApiGroup(DbBase db)
        {
            // Every group, ordered by grpid, returned as a JSON string.
            string sql = @"SELECT * FROM sys_apigrp a ORDER BY a.grpid;";

            return JsonHelper.ModelToJson(((DbFactory)db).QueryTable(sql, null));
        }

        /// <summary>
        /// 获取所有接口
        /// </summary>
        /// <returns></returns>
        public List<sys_api> GetApiList()
        {
            // The list is rebuilt on each call, so every entry gets a fresh cr_date.
            List<sys_api> list = new List<sys_api>();            

            // Every entry gets api_type 9: the first three pass 9 explicitly along with zero group
            // and power, and the rest take Add's defaults. Each entry maps a code to a DLL, class
            // and method; for example, plat.server.datetime.get resolves to GetDateTime on
            // Cloud.Plat.BusinessLogic.BLSystem in Cloud.Plat.BusinessLogic.dll.
            list.AddRange(new sys_api[] { 
                Add("plat.server.datetime.get", "获取服务器时间", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "GetDateTime", 9, 0, 0),
                Add("plat.server.datetime.set", "设置服务器时间", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "SetDateTime", 9, 0, 0),
                Add("plat.server.userstates.check", "用户在线状态检查", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "UserStatesCheck", 9, 0, 0),
                Add("plat.menus.list.get", "获取菜单组列表", "Cloud.Plat.BusinessLogic.dll","Cloud.Plat.BusinessLogic.BLMenus", "GetMenuList"),
                Add("plat.menus.items.get", "获取菜单组下的所有项", "Cloud.Plat.BusinessLogic.dll","Cloud.Plat.BusinessLogic.BLMenus", "GetMenuItems"),                
                Add("plat.menus.node.get", "获取菜单Node表", "Cloud.Plat.BusinessLogic.dll","Cloud.Plat.BusinessLogic.BLMenus", "GetMenuNodeList"),
                Add("plat.menusub.item.add", "添加菜单模块", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "AddMenuSub"),
                Add("plat.menusub.item.del", "删除菜单模块", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "DelMenuSub"),
                Add("plat.menusub.list.get", "获取指定菜单的模块列表", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "GetMenuSubList"),
                Add("plat.menusub.item.update", "更新指定菜单的模块", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "UpdateMenuSub"),
                Add("plat.menusub.states.update", "更新菜单模块状态", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "ChangeMenuSubStates"),
                Add("plat.menusub.list.add", "批量添加菜单模块", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "AddMenuList"),
                Add("plat.menu.item.add", "添加菜单", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "AddMenu"),
                Add("plat.menu.item.del", "删除菜单", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "DelMenu"),
                Add("plat.menu.item.update", "删除菜单", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "UpdateMenu"),
                Add("plat.menu.states.update", "更新菜单状态", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLMenus", "ChangeMenuStates"),
                Add("plat.apitype.item.add", "添加API分组", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApiType", "Add"),
                Add("plat.apitype.item.del", "删除API分组", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApiType", "Del"),
                Add("plat.apitype.item.update", "更新API分组", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApiType", "Update"),
                Add("plat.apitype.list.get", "查询API分组", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApiType", "Query"),
                Add("plat.apitype.states.update", "更新API分组状态", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApiType", "UpdateStates"),
                Add("plat.apitype.sure.get", "查询有效API分组", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApiType", "QuerySure"),
                Add("plat.api.page.get", "分页查询API列表", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApi", "PageQuery"),
                Add("plat.api.item.get", "查询API接口", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApi", "Query"),
                Add("plat.api.item.add", "添加API接口", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApi", "Add"),
                Add("plat.api.item.del", "删除API接口", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApi", "Del"),
                Add("plat.api.item.update", "更新API接口", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApi", "Update"),
                Add("plat.api.states.update", "更新API接口状态", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLApi", "UpdateStates"),
                Add("plat.api.files.get", "获取API文件列表", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystemApi", "GetFiles"),
                Add("plat.api.assembly.get", "获取API接口实体类", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystemApi", "GetAssembly"),
                Add("plat.api.method.get", "获取API方法列表", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystemApi", "GetMethodList"),
                Add("plat.config.item.get", "获取config配置文件指定项", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLConfig", "GetValue"),
                Add("plat.system.params.list.get", "获取系统参数", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "GetSystemParams"),
                Add("plat.system.user.login", "系统用户登陆", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "Login"),
                Add("plat.system.user.logout", "系统用户注销", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "Logout"),
                Add("plat.system.params.get", "获取系统参数", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "GetServerParams"),
                Add("plat.system.userbook.login", "用户帐套登陆", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "LoginUserBook"),
                Add("plat.system.book.init.set", "帐套初始化", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "InitBookInfo"),
                Add("plat.system.menus.get", "获取系统菜单列表", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "GetMenuList"),
                Add("plat.system.book.check.login", "帐套登陆校验", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "BookCheck"),
                Add("plat.system.register.account.verify", "系统有效性校验", "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic.BLSystem", "VerfiyRegister")
            }); 

            return list;            
        }

        /// <summary>
        /// 获取不记录日志的API
        /// </summary>
        /// <returns></returns>
        public DbObject GetNoLogApiCode()
        {
            // Each listed API code is stored as a key with the value false.
            DbObject no_log_api_codes = new DbObject();
            no_log_api_codes.Set("business.homepage.salesinfo.get", false);
            no_log_api_codes.Set("business.homepage.vipnumsinfo.get", false);
            no_log_api_codes.Set("business.homepage.item4.get", false);
            no_log_api_codes.Set("business.homepage.rankno.get", false);
            no_log_api_codes.Set("business.homepage.style.rankno.get", false);
            no_log_api_codes.Set("business.homepage.seriesnums.get", false);
            no_log_api_codes.Set("business.homepage.plan.get", false);
            no_log_api_codes.Set("business.homepage.smalltools.get", false);
            no_log_api_codes.Set("business.homepage.vipregister.get", false);
            no_log_api_codes.Set("plat.user.menulist.get", false);
            no_log_api_codes.Set("plat.server.datetime.get", false);
            no_log_api_codes.Set("plat.user.power.apply", false);
            no_log_api_codes.Set("plat.system.params.apply.set", false);
            no_log_api_codes.Set("plat.system.params.get", false);
            no_log_api_codes.Set("plat.system.register.account.verify", false);
            no_log_api_codes.Set("business.homepage.msgtips.get", false);//首页信息提示
            no_log_api_codes.Set("business.system.datakey.item.get", false);//跳转服务器许可
            no_log_api_codes.Set("plat.system.params.list.get", false);
            no_log_api_codes.Set("plat.server.datetime.get", false);
            no_log_api_codes.Set("business.system.clothtm.rule.get", false);

            //视图服务
            no_log_api_codes.Set("system.query.style.imageurl.get", false);                       
            no_log_api_codes.Set("plat.system.menu.formtype.get", false);
            no_log_api_codes.Set("public.archives.dpstylecolor.get", false); 
            no_log_api_codes.Set("plat.server.datetime.get", false);
            no_log_api_codes.Set("business.system.datakey.item.set", false);
            no_log_api_codes.Set("system.lookup.skfs.get", false);
            no_log_api_codes.Set("public.archives.lookfilter.get", false);
            no_log_api_codes.Set("business.system.datakey.item.get", false);
            no_log_api_codes.Set("business.system.formtool.menus.get", false);
            no_log_api_codes.Set("business.system.redis.user.key.get", false);//获取用户REDIS键

            return no_log_api_codes;
        }

        /// <summary>
        /// 分页检索视图列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ptable"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public DbPageTable PageQuery(DbBase db, DbPageTable ptable, string where)
        {
            // Same source and filter as GetList, but without the ordering. The where text is
            // appended as raw SQL and no parameters are bound, so any values must already be
            // written into it.
            ptable.Sql = @"select a.*,b.shutname AS apigrpname 
FROM sys_api a,dbo.sys_apigrp b 
WHERE ISNULL(api_type,0)=0 AND a.api_grpid=b.grpid " + where;
            ptable.PrimaryKey = "api_code";
            // A null parameter object is passed because the SQL contains no placeholders.
            return ((DbFactory)db).PageQuery(ptable, null);
        }

        /// <summary>
        /// 获取API
        /// </summary>
        /// <param name="apicode"></param>
        /// <returns></returns>
        public CloudAssemblyEntity GetApi(string apicode)
        {

            CloudAssemblyEntity re = new CloudAssemblyEntity();

            // A linear search over a freshly built list; the first entry whose api_code equals
            // apicode exactly, using case-sensitive string equality, is the one used.
            sys_api api = this.GetApiList().Find(j => j.api_code == apicode);

            if (api != null)
            {
                re.Success = true;
                re.DllName = api.api_dllname;
                re.ClassName = api.api_classname;
                re.MethodName = api.api_methodname;
                // Every API resolved from the hard-coded list is flagged No_Log.
                re.No_Log = true;
                return re;
            }
            else
            {
                re.Success = false;
                // For example, apicode 'a.b' produces the message '没有找到接口a.b！'.
                re.MessageInfo = "没有找到接口" + apicode + "！";
                return re;
            }

        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="apicode"></param>
        /// <param name="apiname"></param>
        /// <param name="dllname"></param>
        /// <param name="classname"></param>
        /// <param name="methodname"></param>
        /// <param name="type"></param>
        /// <param name="groupid"></param>
        /// <param name="power"></param>
        /// <param name="isuse"></param>
        /// <param name="cr_name"></param>
        /// <returns></returns>
        public sys_api Add(string apicode, string apiname, string dllname, string classname, string methodname, int type = 9, int groupid = 0, int power = 0, bool isuse = true, string cr_name="0000")
        {
            // Builds the entity in memory only and writes nothing; AddItem is the method that
            // inserts into sys_api.
            sys_api api = new sys_api();
            api.api_code = apicode;
            api.api_name = apiname;
            api.api_dllname = dllname;
            api.api_classname = classname;
            api.api_methodname = methodname;
            api.api_type = type;
            api.api_power = 0;
            // The timestamp is taken on each call, so entries from GetApiList carry the time of
            // that call.
            api.cr_date = DateTime.Now;
            api.cr_name = cr_name;
            return api;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="db"></param>
        /// <param name="where"></param>
        public void delete(DbBase db, object where)
        {
            ((DbFactory)db).Delete("sys_api", where);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddItem(DbBase db, object data)
        {
            ((DbFactory)db).Insert("sys_api", data);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void update(DbBase db, object data, string id)
        {
            ((DbFactory)db).Update("sys_api", data, new { id = id });
        }

	}
}
