/*
 * Exposes menu-group and menu-module (menusub) maintenance as API methods, each tagged with an
 * ApiAttr code. Each method reads request values from the inherited self context, opens a DbBase
 * inside a using block, and passes models to a new DAMenus that runs the SQL. Menu groups carry
 * menuid and menuname, while modules are tied to a group through the code field and name the
 * module, class and method they launch. Reads return a CloudDataEntity whose Data is a JSON
 * string, and several writes return nothing. GetMenuSubList also filters and labels modules
 * against the registered-menu list from DAMenuRegister, and the favorite methods write
 * plat_menu_favorite directly for the calling user.
 */
using Cloud.Plat.DataAccess.DA;
using Cloud.Public;
using Cloud.Public.Entity;
using System;
using System.Linq;
using System.Text;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// 系统菜单
    /// </summary>
    [ApiAttr("平台菜单业务管理")]
    public class BLMenus : BaseBusiness
    {
        /// <summary>
        /// 获取菜单组列表
        /// </summary>
        [ApiAttr("plat.menus.list.get", "获取菜单组列表")]
        public CloudDataEntity GetMenuList()
        {
            CloudDataEntity response = new CloudDataEntity();

            DAMenus da = new DAMenus();

            using (DbBase db = this.self.GetDbBase())
            {
                // Serialization runs inside the using block, while db is still open.
                response.Data = JsonHelper.ModelToJson(da.GetMenuList(db));
            }
             
            return response;
        }

        /// <summary>
        /// 获取菜单组下的有效项
        /// </summary>
        [ApiAttr("plat.menus.items.get", "获取菜单组下的有效项")]
        public CloudDataEntity GetMenuItems()
        {
            CloudDataEntity response = new CloudDataEntity();

            DAMenus da = new DAMenus();
            // The group id comes straight from the request parameters and is handed to the DA with
            // no check at this layer.
            string id = this.self.Params["id"].Value;

            using (DbBase db = this.self.GetDbBase())
            {
                response.Data = JsonHelper.ModelToJson(da.GetMenuItems(db, id));
            }

            return response;
        }

        /// <summary>
        /// 获取菜单Node列表
        /// </summary>
        [ApiAttr("plat.menus.node.get", "获取菜单Node列表")]
        public CloudDataEntity GetMenuNodeList()
        {
            CloudDataEntity response = new CloudDataEntity();

            DAMenus da = new DAMenus();

            using (DbBase db = this.self.GetDbBase())
            {
                // Unlike the other reads, the whole Params collection goes to the DA, which picks
                // the filters. The result is serialized through ModelTofastJSON instead of
                // ModelToJson.
                response.Data = JsonHelper.ModelTofastJSON(da.GetMenuNodeList(db, this.self.Params));
            }

            return response;
        }
         

        /// <summary>
        /// 添加模块
        /// </summary>
        [ApiAttr("plat.menusub.item.add", "添加模块")]
        public CloudDataEntity AddMenuSub()
        {
            CloudDataEntity response = new CloudDataEntity();

            DAMenus da = new DAMenus();

            using (DbBase db = this.self.GetDbBase())
            {
                // Every module field comes from the posted object. CheckMenuSub gives the DA the
                // whole object before the model is built, so the insert is built only after that
                // check returns.
                DbObject dbobj = this.self.GetDbObject;
                 
                //检查菜单信息
                CheckMenuSub(db, dbobj);

                // The id comes from self.NewId, not from the request, and groupindex is forced to
                // 0. created_time uses DateTime.Now on this machine, whereas AddMenu and the
                // update methods use self.GetDate.
                var model = new
                {
                    id = this.self.NewId,
                    states = dbobj.GetValue("states"),
                    code = dbobj.GetValue("code"),//菜单编码
                    itemid = dbobj.GetValue("itemid"),//菜单项编码
                    itemname = dbobj.GetValue("itemname"),//菜单项名称
                    itemguid = dbobj.GetValue("itemguid"),
                    dtype = dbobj.GetValue("dtype"),
                    groupindex = 0,//固定0，用于区分菜单组
                    grouplabel = dbobj.GetValue("grouplabel"),
                    modulename = dbobj.GetValue("modulename"),//菜单功能库
                    classname = dbobj.GetValue("classname"),//菜单功能类
                    methodname = dbobj.GetValue("methodname"),//菜单功能方法
                    api_code = dbobj.GetValue("api_code"),
                    version = dbobj.GetValue("version"),
                    versiontype = dbobj.GetValue("versiontype"),
                    showorder = dbobj.GetValue("showorder"),
                    comment = dbobj.GetValue("comment"),
                    created_user = this.self.UserName,
                    created_time = DateTime.Now
                };
                da.AddMenuSub(db, model);
            }

            return response;
        }

        /// <summary>
        /// 删除菜单
        /// </summary>
        [ApiAttr("plat.menusub.item.del", "删除模块")]
        public CloudDataEntity DelMenuSub()
        {
            CloudDataEntity response = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                // The module is deleted by id alone; no existence or reference check runs in this
                // method.
                string id = this.self.Params["id"].Value;
                DAMenus da = new DAMenus();
                //执行删除
                da.DelMenuSub(db, id);
            }

            return response;
        }



        /// <summary>
        /// 添加菜单
        /// </summary>
        [ApiAttr("plat.menu.item.add", "添加菜单")]
        public CloudDataEntity AddMenu()
        {
            CloudDataEntity response = new CloudDataEntity();
            
            using (DbBase db = this.self.GetDbBase())
            {
                // CheckMenu runs the DA's item-id and item-name checks on the raw request fields,
                // ahead of the required-field checks below.
                DbObject dbobj = this.self.GetDbObject;

                //检查菜单信息
                CheckMenu(db, dbobj);

                // The request's itemid and itemname fields map onto the group columns menuid and
                // menuname. The row id is generated here, not read from the request.
                var model = new
                {
                    id = this.self.NewId,
                    states = dbobj.GetValue("states"),
                    menuid = dbobj.GetValue("itemid"),
                    menuname = dbobj.GetValue("itemname"),
                    showorder = dbobj.GetValue("showorder"),
                    comment = dbobj.GetValue("comment"),
                    created_user = this.self.UserName,
                    created_time = this.self.GetDate
                };

                //服务端参数检查
                this.self.CheckObjectParams("菜单编号", model.menuid, true, 301);
                // Menu name is checked as required with code 301, like the menu number above; both
                // checks read the model values built from the request.
                this.self.CheckObjectParams("菜单名称", model.menuname, true, 301);

                DAMenus da = new DAMenus();
                da.AddMenu(db, model);
            }

            return response;
        }

        /// <summary>
        /// 删除菜单
        /// </summary>
        [ApiAttr("plat.menu.item.del", "删除菜单")]
        public CloudDataEntity DelMenu()
        {
            CloudDataEntity response = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                //获取参数
                DbObject dbobj = this.self.GetDbObject;

                // The id is read from the posted object, unlike DelMenuSub, which reads Params. It
                // passes through CheckStringParams before DelMenu is called.
                string id = dbobj.GetString("id");
                this.self.CheckStringParams("菜单", id, 100, true, 301);

                //执行删除
                DAMenus da = new DAMenus();
                da.DelMenu(db, id);
            }

            return response;
        }

        /// <summary>
        /// 更新菜单
        /// </summary>
        [ApiAttr("plat.menu.item.update", "更新菜单")]
        public void UpdateMenu()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                //获取参数
                DbObject dbobj = this.self.GetDbObject;
                //检查菜单信息
                CheckMenu(db, dbobj);

                // Only the descriptive fields and the modifier stamp go into the update, and the
                // row is located by the posted id. Unlike AddMenu, no required-field check runs on
                // menuid or menuname.
                var model = new
                {
                    states = dbobj.GetValue("states"),
                    menuid = dbobj.GetValue("itemid"),
                    menuname = dbobj.GetValue("itemname"),
                    showorder = dbobj.GetValue("showorder"),
                    comment = dbobj.GetValue("comment"),
                    modify_user = this.self.UserName,
                    modify_time = this.self.GetDate
                };
                string id = dbobj.GetString("id");

                //执行更新
                DAMenus da = new DAMenus();
                da.UpdateMenu(db, model, id);
            }
        }

        /// <summary>
        /// 更新菜单状态
        /// </summary>
        [ApiAttr("plat.menu.states.update", "更新菜单状态")]
        public void ChangeMenuStates()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                DAMenus da = new DAMenus();

                // Both values come from request parameters. states is converted to an integer
                // before the DA writes it to the group named by id.
                string id = this.self.Params["id"].Value;
                int states = this.self.Params["states"].ToInt32();
                 
                da.ChangeMenuStates(db, states, id);
            }
        }

        /// <summary>
        /// 获取菜单模块列表
        /// </summary>
        [ApiAttr("plat.menusub.list.get", "获取指定菜单的模块列表")]
        public CloudDataEntity GetMenuSubList()
        {
            CloudDataEntity response = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                DbObject query = this.self.GetDbObject;
                // The menu group whose modules are listed is named by the posted id field.
                string menuid = query.GetString("id");
                
                DAMenus da = new DAMenus();
                // list holds the group's module rows in the DA's order, and the join below keeps
                // that order.
                DbArray list = da.GetMenuSubList(db, menuid);

                //补充版本信息
                //1.根据appConfig配置的appCode从admin sql 筛选出(itemid,versionType)
                DAMenuRegister da_cf = new DAMenuRegister();
                string appVer = CloudHelper.GetAppConfig("AppVersion");
                // The AppVersion app setting and the app_ver request value select the registered
                // menu items; only itemid and versiontype are kept from each.
                var xList = da_cf.GetMenuList(this.Self.Get("app_ver").AsInt32, appVer)
                    .Select(t1 => new { itemid = t1.itemid, versiontype = t1.versiontype }).ToList();
                //已排序（以sql中的顺序为准）
                var joinlist = list.Join(xList, t1 => t1.GetInt32("itemid"), t2 => t2.itemid, (t1, t2) => t1);
                // Join keeps list's order and drops every module whose itemid is not registered.
                // For example, modules 5, 7 and 9 against registered 9 and 5 yield 5 and then 9. A
                // registered itemid listed twice yields its module twice. The join is deferred, so
                // it is enumerated here and again by ModelToJson below.
                foreach (var model in joinlist)
                {
                    if (xList.Exists(j => j.itemid == model.GetInt32("itemid")))
                    {
                        // The module's versiontype is replaced by the registered value.
                        // SingleOrDefault throws if xList holds that itemid more than once.
                        model.Set("versiontype", xList.SingleOrDefault(j => j.itemid == model.GetInt32("itemid")).versiontype);
                        // The registered versiontype picks the display label: 0 general, 1
                        // headquarters, 2 branch, 3 store, 4 headquarters-branch, 5
                        // headquarters-store, 6 branch-store. Any other value leaves version_name
                        // unset; for example, versiontype 4 gives 总部-分支.
                        switch (model.GetInt32("versiontype"))
                        {
                            case 0:
                                model.Add("version_name", "通用");
                                break;
                            case 1:
                                model.Add("version_name", "总部");
                                break;
                            case 2:
                                model.Add("version_name", "分支");
                                break;
                            case 3:
                                model.Add("version_name", "店铺");
                                break;
                            case 4:
                                model.Add("version_name", "总部-分支");
                                break;
                            case 5:
                                model.Add("version_name", "总部-店铺");
                                break;
                            case 6:
                                model.Add("version_name", "分支-店铺");
                                break;
                        }

                    }
                }
                 
                response.Data = JsonHelper.ModelToJson(joinlist);
            }

            return response;
        }

    
         

        /// <summary>
        /// 更新菜单模块
        /// </summary>
        [ApiAttr("plat.menusub.item.update", "更新菜单模块")]
        public CloudDataEntity UpdateMenuSub()
        {
            CloudDataEntity response = new CloudDataEntity();
            
            using (DbBase db = this.self.GetDbBase())
            {
                //获取参数
                DbObject dbobj = this.self.GetDbObject;

                // The model holds the display, grouping and launch fields plus api_code and
                // version. code, itemid, dtype, states and versiontype are absent, and groupindex
                // is taken from the request, whereas AddMenuSub forces it to 0. No CheckMenuSub
                // call precedes this update.
                var model = new
                {
                    itemname = dbobj.GetValue("itemname"),
                    itemguid = dbobj.GetValue("itemguid"),
                    groupindex = dbobj.GetValue("groupindex"),
                    grouplabel = dbobj.GetValue("grouplabel"),//组别分类名称
                    modulename = dbobj.GetValue("modulename"),
                    classname = dbobj.GetValue("classname"),
                    methodname = dbobj.GetValue("methodname"),
                    api_code = dbobj.GetValue("api_code"),
                    version = dbobj.GetValue("version"),
                    showorder = dbobj.GetValue("showorder"),
                    comment = dbobj.GetValue("comment"),
                    modify_user = this.self.UserName,
                    modify_time = this.self.GetDate
                };
                string id = dbobj.GetString("id");

                //执行更新
                DAMenus da = new DAMenus();
                da.UpdateMenuSub(db, model, id);
            }

            return response;
        }

        /// <summary>
        /// 更新菜单模块状态
        /// </summary>
        [ApiAttr("plat.menusub.states.update", "更新菜单模块状态")]
        public void ChangeMenuSubStates()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                DAMenus da = new DAMenus();

                string id = this.self.Params["id"].Value;
                // Same flow as ChangeMenuStates, but the state is written to a module row.
                int states = this.self.Params["states"].ToInt32();

                da.ChangeMenuSubStates(db, states, id);
            }
        }

        /// <summary>
        /// 批量添加菜单模块
        /// </summary>
        [ApiAttr("plat.menusub.list.add", "批量添加菜单模块")]
        public void AddMenuList()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                // Every posted module is attached to the group given by the code parameter, which
                // must pass CheckStringParams before the transaction opens.
                string menucode = this.self.Get("code").Value;
                self.CheckStringParams("菜单id", menucode, true, 301);

                //获取参数
                DbArray list = this.self.GetDbArray;
                // Commit is reached only if every AddMenuSub call returns; an empty array opens
                // and commits a transaction with no inserts.
                db.BeginTransaction();
                DAMenus da = new DAMenus();
                foreach (DbObject model in list)
                {
                    // Each row gets a fresh id, states 1 and groupindex 0, and showorder copies
                    // itemid, so modules 12 and 3 sort as 3 and then 12. No CheckMenuSub runs
                    // here, unlike the single add.
                    var xmodel = new
                    {
                        id = self.NewId,
                        states = 1,
                        code = menucode,//菜单编码 
                        itemid = model.GetInt32("itemid"),//菜单项编码
                        itemname = model.GetString("itemname"),//菜单项名称
                        itemguid = model.GetString("itemguid"),
                        dtype = model.GetInt32("dtype"),
                        grouplabel = model.GetString("grouplabel"),
                        modulename = model.GetString("modulename"),//菜单功能库
                        classname = model.GetString("classname"),//菜单功能类
                        version = model.GetString("version"),
                        groupindex = 0,//固定0，用于区分菜单组
                        showorder = model.GetInt32("itemid"),
                        comment = model.GetValue("comment"),
                        created_user = this.self.UserName,
                        created_time = this.self.GetDate
                    };
                    da.AddMenuSub(db, xmodel);
                }

                db.Commit();
            }
        }

        /// <summary>
        /// 添加到我的收藏
        /// </summary>
        [ApiAttr("plat.menusub.favorite.item.add", "添加到我的收藏")]
        public void AddFac()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                // The user id comes from the logged-in user's info rather than the request, so
                // callers only add to their own favorites.
                var model = new
                {
                    id = this.self.NewId,
                    user_id = this.self.UserInfo.GetString("id"),
                    menuid = this.self.Get("menuid").Value,
                    created_time = this.self.GetDate,
                    created_user = this.self.UserName
                };
                // The insert runs only when that user has no row for this menuid, so adding the
                // same favorite twice leaves one row.
                if (!db.ExistsSql(@"select id from plat_menu_favorite where user_id = @user_id and menuid = @menuid",
                    new { model.user_id, model.menuid }))
                {
                    this.self.TableInsert(db, "plat_menu_favorite", model); 
                }
            }
        }

        /// <summary>
        /// 从我的收藏移除
        /// </summary>
        [ApiAttr("plat.menusub.favorite.item.del", "从我的收藏移除")]
        public void DelFac()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                var model = new
                {
                    user_id = this.self.UserInfo.GetString("id"),
                    menuid = this.self.Get("menuid").Value
                };
                // Deletes by the same user and menu pair; removing a menu that was never favorited
                // affects no rows.
                db.Execute(@"delete from plat_menu_favorite where user_id = @user_id and menuid = @menuid",
                    new { model.user_id, model.menuid });
            }
        }

        //菜单检查公共函数
        private void CheckMenu(DbFactory db, DbObject obj)
        {
            DAMenus da = new DAMenus();
            // Both checks get the posted id along with the value being checked. On update this is
            // the menu being edited; on add it is whatever id the request carries.
            da.CheckMenuId(db, obj.GetInt32("itemid"), obj.GetString("id"));
            da.CheckMenuName(db, obj.GetString("itemname"), obj.GetString("id"));
        }

        //菜单模块检查公共函数
        private void CheckMenuSub(DbFactory db, DbObject obj)
        {
            DAMenus da = new DAMenus();
            // Module validation is left to the DA, which receives the full posted object.
            da.CheckMenuSub(db, obj);
        }

    }
}
