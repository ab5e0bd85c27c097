/*
 * Handles the platform's user-management API calls. Each method reads request values through self,
 * checks required ids with CheckStringParams, opens a DbBase in a using block and hands the SQL
 * work to DAUser, or to BLUserDataPower for data permissions. Results are put into a
 * CloudDataEntity as JSON. The menu calls combine the registered menu catalogue with the user's
 * role menus. Where a user has an index menu, the lookups use it instead of the role menus.
 * Multi-step writes run between BeginTransaction and Commit on one connection, with Commit as the
 * last step, so an exception earlier skips the commit. AppleyPower does its work on a
 * BLThreadExecute and then rewrites a Redis cache of the user's menu rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;
using Cloud.Public.BusinessLogic.system;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("平台管理-用户管理-业务")]
    public class BLUser : BaseBusiness
    {
        /// <summary>
        /// Builds the menu groups a user may see. The catalogue for the requested app_ver is
        /// narrowed to the menu types allowed for the caller's user type. Each of the user's groups
        /// then keeps only the role-menu items whose itemid appears in that narrowed list, and a
        /// group left with no items is dropped from the result.
        /// </summary>
        [ApiAttr("plat.user.menulist.get", "获取用户授权菜单组")]
        public CloudDataEntity GetMenuList()
        {
            CloudDataEntity mde = new CloudDataEntity();
            String user_id = self.Get("user_id").Value;
            // user_id is checked as required, with code 301, before the database is opened.
            self.CheckStringParams("用户编号", user_id, true, 301);
            using (DbBase db = self.GetDbBase())
            {
                #region "接口版本"
                // The configured AppVersion and the client's app_ver both go to DAMenuRegister.
                // The list it returns is the full catalogue that the user-type filters below
                // narrow down.
                string appver = CloudHelper.GetAppConfig("AppVersion");
                List<PlatMenuEntity> menu1 = new List<PlatMenuEntity>();
                menu1 = new DAMenuRegister().GetMenuList(Self.Get("app_ver").AsInt32, appver);

                // dt holds the user's menu groups from the master database named in Params. Each
                // row's "id" is used below as the menu id passed to GetRoleMenu.
                DbArray dt = new DAUser().GetMenuList(db, user_id, self.Params.MasterDb_name);
                List<PlatMenuEntity> menu_2 = new List<PlatMenuEntity>();

                // The three checks are independent and only one can match a given UserType. For
                // any other user type, menu_2 stays empty, every Join yields nothing and the
                // result is an empty array. Sys menus are included for all three types; for
                // example, a Merchant gets MchpdaDpt, MchpdaMch, Merchant and Sys menus.
                if (self.Params.UserType == EnumUserType.Merchant)
                {
                    menu_2 = menu1.Where(t1 => t1.versiontype == EnumMenuType.MchpdaDpt
                                                            || t1.versiontype == EnumMenuType.MchpdaMch
                                                            || t1.versiontype == EnumMenuType.Merchant
                                                            || t1.versiontype == EnumMenuType.Sys).ToList();
                }
                if (self.Params.UserType == EnumUserType.Agent)
                {
                    menu_2 = menu1.Where(t1 => t1.versiontype == EnumMenuType.Agent
                                                            || t1.versiontype == EnumMenuType.MchpdaMch
                                                            || t1.versiontype == EnumMenuType.DptpdaMch
                                                            || t1.versiontype == EnumMenuType.Sys).ToList();
                }
                if (self.Params.UserType == EnumUserType.Public)
                {
                    menu_2 = menu1.Where(t1 => t1.versiontype == EnumMenuType.Public
                                                            || t1.versiontype == EnumMenuType.DptpdaMch
                                                            || t1.versiontype == EnumMenuType.MchpdaDpt
                                                            || t1.versiontype == EnumMenuType.Sys).ToList();
                }

                // dbo collects only the groups that keep at least one item after the join.
                DbArray dbo = new DbArray();
                foreach (var i in dt)
                {
                    List<DbObject> dom = new List<DbObject>();
                    // This is an inner join on itemid that keeps only the role-menu row (t1). A
                    // role item whose itemid is not in menu_2 is dropped, and a row is repeated
                    // once for each menu_2 entry with the same itemid.
                    dom = new DAUser().GetRoleMenu(db, user_id, i.GetString("id"),self.Params).Join(menu_2, t1 => t1.GetInt32("itemid"), t2 => t2.itemid, (t1, t2) => t1).ToList();
                    
                    if (dom != null && dom.Count > 0)
                    {
                        // This loop walks the whole catalogue menu1, but only items already in dom
                        // match, so the filtering is unchanged. Find returns the first row with a
                        // matching itemid, so that row receives the catalogue fields itemguid,
                        // modulename, classname, version and dtype.
                        foreach (var item in menu1)
                        {
                            if (dom.Exists(j => j.GetInt32("itemid") == item.itemid))
                            {
                                dom.Find(j => j.GetInt32("itemid") == item.itemid).Set("itemguid", item.itemguid);
                                dom.Find(j => j.GetInt32("itemid") == item.itemid).Set("modulename", item.modulename);
                                dom.Find(j => j.GetInt32("itemid") == item.itemid).Set("classname", item.classname);
                                dom.Find(j => j.GetInt32("itemid") == item.itemid).Set("version", item.version);
                                dom.Find(j => j.GetInt32("itemid") == item.itemid).Set("dtype", item.dtype);
                            }
                        }
                        // The group's items are stored under "menudata" as the output of
                        // ModelToJson, and the group row is then added to the result.
                        i.Add("menudata", JsonHelper.ModelToJson(dom));
                        dbo.Add(i);
                    }
                }
                mde.Data = JsonHelper.ModelTofastJSON(dbo);
                #endregion
            }

            return mde;
        }

        

        /// <summary>
        /// Searches the user's menu items. filter_menu is optional and passed through unchecked. If
        /// ExistsIndexMenu is true for the user, the index-menu search runs; otherwise the
        /// role-menu search runs. GetMenuItem uses the same switch.
        /// </summary>
        [ApiAttr("plat.user.menuitem.search.get", "用户菜单搜索")]
        public CloudDataEntity SearchMenuList()
        {
            CloudDataEntity mde = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            self.CheckStringParams("用户id", user_id, true, 301);
            string filter_menu = self.Get("filter_menu").Value;
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                DbArray dba;
                if (dau.ExistsIndexMenu(db, user_id))
                {
                    dba = dau.GetIndexMenuSearch(db, user_id, filter_menu);
                }
                else
                {
                    dba = dau.GetRoleMenuSearch(db, user_id, filter_menu);
                }
                mde.Data = JsonHelper.ModelTofastJSON(dba);
            }
            return mde;
        }

        /// <summary>
        /// Returns the items of one menu group. Both user_id and menu_id are required. The index
        /// menu takes precedence over role menus. Unlike GetMenuList, the items are neither
        /// filtered by user type nor given catalogue fields.
        /// </summary>
        [ApiAttr("plat.user.menuitem.get", "获取菜单组授权菜单")]
        public CloudDataEntity GetMenuItem()
        {
            CloudDataEntity mde = new CloudDataEntity();
            string user_id = self.Get("user_id").Value;
            string menu_id = self.Get("menu_id").Value;
            self.CheckStringParams("用户id", user_id, true, 301);
            self.CheckStringParams("菜单id", menu_id, true, 301);
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                DbArray dba;
                if (dau.ExistsIndexMenu(db, user_id))
                {
                    dba = dau.GetIndexMenu(db, user_id, menu_id,self.Params);
                }
                else
                {
                    dba = dau.GetRoleMenu(db, user_id, menu_id,self.Params);
                }
                mde.Data = JsonHelper.ModelToJson(dba);
            }
            return mde;
        }

        /// <summary>
        /// Lists the EnumUserType2 items through EnumHelper without touching the database.
        /// </summary>
        [ApiAttr("plat.user.type.get", "获取用户类别")]
        public CloudDataEntity GetUsertype()
        {
            CloudDataEntity mde = new CloudDataEntity();
            mde.Data = JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumUserType2>());
            return mde;
        }

        /// <summary>
        /// Only PageIndex is set here, from "pageindex". Every other filter reaches
        /// DAUser.PageQuery through self.Params. RecordCount carries the total so the client can
        /// page.
        /// </summary>
        [ApiAttr("plat.user.page.query", "分页查询用户")]
        public CloudDataEntity PageQuery()
        {
            CloudDataEntity mde = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DbPageTable dpt = new DbPageTable();
                dpt.PageIndex = self.Params["pageindex"].ToInt32();
                DAUser dau = new DAUser();
                dpt = dau.PageQuery(db, dpt, self.Params);
                mde.RecordCount = dpt.RecordCount;
                mde.Data = dpt.ToJson();
            }
            return mde;
        }

        /// <summary>
        /// Rebuilds the user's interface permissions through setmenu. The user id is required, and
        /// no transaction is opened at this level.
        /// </summary>
        [ApiAttr("plat.user.menu.set", "应用用户界面权限")]
        public void SetMenu()
        {
            using (DbBase db = self.GetDbBase())
            {
                string user_id = self.Get("user_id").Value;
                self.CheckStringParams("用户id", user_id, true, 301);
                DAUser dau = new DAUser();
                dau.setmenu(db, user_id);
            }
        }

        /// <summary>
        /// Inserts a user from a fixed list of fields in the posted object. editor and edt come
        /// from the session and the server, not from the request. CheckUser runs on id, userid and
        /// username before the insert, the same object is returned as the response, and the commit
        /// happens only after both steps succeed.
        /// </summary>
        [ApiAttr("plat.user.item.add", "增加用户")]
        public CloudDataEntity Add()//增加
        {
            CloudDataEntity mde = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                // The transaction starts before the input is read, so CheckUser and Add share it.
                db.BeginTransaction();
                DbObject dom = self.GetDbObject;

                var item = new
                {
                    id = dom.GetString("id"),
                    states = dom.GetValue("states"),
                    utype = dom.GetValue("utype"),
                    userid = dom.GetString("userid"),
                    username = dom.GetString("username"),
                    password = dom.GetValue("password"),
                    depart_id = dom.GetValue("depart_id"),
                    merchant_id = dom.GetValue("merchant_id"),
                    merchantid = dom.GetValue("merchantid"),
                    depot_id = dom.GetValue("depot_id"),
                    depotid = dom.GetValue("depotid"),
                    st_phone = dom.GetValue("st_phone"),
                    st_email = dom.GetValue("st_email"),
                    st_add = dom.GetValue("st_add"),
                    st_fax = dom.GetValue("st_fax"),
                    ismain = dom.GetValue("ismain"),
                    bybindpc = dom.GetValue("bybindpc"),
                    bysendmsg = dom.GetValue("bysendmsg"),
                    byviewpic = dom.GetValue("byviewpic"),
                    tmtable = dom.GetValue("tmtable"),
                    comment = dom.GetValue("comment"),
                    by_weixin = dom.GetValue("by_weixin"),
                    editor = self.UserName,
                    edt = self.GetDate
                };
                DAUser dau = new DAUser();
                dau.CheckUser(db, item.id, item.userid, item.username);

                dau.Add(db, item);
                mde.Data = JsonHelper.ModelToJson(item);
                db.Commit();
            }
            return mde;
        }

        /// <summary>
        /// Deletes by the "id" taken straight from Params, inside a transaction committed after
        /// DAUser.Del.
        /// </summary>
        [ApiAttr("plat.user.item.del", "删除用户")]
        public void Del()
        {
            using (DbBase db = self.GetDbBase())
            {
                db.BeginTransaction();
                string id = self.Params["id"].Value;
                DAUser dau = new DAUser();
                dau.Del(db, id);
                db.Commit();
            }
        }
       
        /// <summary>
        /// Updates a user. The posted "id" is kept out of the field set and used as the key for
        /// CheckUser and Update. The fields are those of Add without id, and editor and edt are
        /// again taken from the session and the server.
        /// </summary>
        [ApiAttr("plat.user.item.update", "修改用户")]
        public CloudDataEntity Update()//修改
        {
            CloudDataEntity mde = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                db.BeginTransaction();
                DbObject dom = self.GetDbObject;
                String id = dom.GetString("id");

                var item = new
                {
                    states = dom.GetValue("states"),
                    userid = dom.GetString("userid"),
                    username = dom.GetString("username"),
                    password = dom.GetValue("password"),
                    depart_id = dom.GetValue("depart_id"),
                    merchant_id = dom.GetValue("merchant_id"),
                    merchantid = dom.GetValue("merchantid"),
                    depot_id = dom.GetValue("depot_id"),
                    depotid = dom.GetValue("depotid"),
                    utype = dom.GetValue("utype"),
                    st_phone = dom.GetValue("st_phone"),
                    st_email = dom.GetValue("st_email"),
                    st_add = dom.GetValue("st_add"),
                    st_fax = dom.GetValue("st_fax"),
                    ismain = dom.GetValue("ismain"),
                    bybindpc = dom.GetValue("bybindpc"),
                    bysendmsg = dom.GetValue("bysendmsg"),
                    byviewpic = dom.GetValue("byviewpic"),
                    tmtable = dom.GetValue("tmtable"),
                    comment = dom.GetValue("comment"),
                    by_weixin = dom.GetValue("by_weixin"),
                    editor = self.UserName,
                    edt = self.GetDate
                };
                DAUser dau = new DAUser();
                dau.CheckUser(db, id, item.userid, item.username);

                dau.Update(db, item, id);
                mde.Data = JsonHelper.ModelToJson(item);
                db.Commit();
            }
            return mde;
        }

        /// <summary>
        /// Changes only the states column of one user. The row is loaded first, and when its utype
        /// equals 5, checkmchdptUser runs on it before the write. The check and the write share one
        /// transaction.
        /// </summary>
        [ApiAttr("plat.user.states.update", "更新用户状态")]
        public void UpdateStates()
        {
            using (DbBase db = self.GetDbBase())
            {
                db.BeginTransaction();
                DAUser dau = new DAUser();

                string id = self.Params["id"].Value;
                int states= self.Params["states"].ToInt32();
                DbObject dom = dau.getUserItem(db, id);
                if (dom.GetInt32("utype") == 5)
                {
                    dau.checkmchdptUser(db, dom); //检查用户授权门店业务数据
                }
                dau.Update(db, new { states = states }, id);
                db.Commit();
            }
        }

        
        [ApiAttr("plat.user.setting.clear", "清除用户个性化设置")]
        public void ClearSetting()
        {
        }

        #region 用户角色关联
        /// <summary>
        /// Passes all request Params to getrole and returns the roles linked to the user.
        /// </summary>
        [ApiAttr("plat.user.role.get", "获取用户关联的角色")]
        public CloudDataEntity GetRole()
        {
            CloudDataEntity mde = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                mde.Data = JsonHelper.ModelToJson(dau.getrole(db, self.Params));
            }

            return mde;
        }

        /// <summary>
        /// The user id is required here, and the roles come back unpaged.
        /// </summary>
        [ApiAttr("plat.user.role.base.get", "获取用户关联的角色信息")]
        public CloudDataEntity GetRolebase()
        {
            CloudDataEntity mde = new CloudDataEntity();
            string id = self.Get("id").Value;
            self.CheckStringParams("用户编号", id, true, 301);
            using (DbBase db = self.GetDbBase())
            {

                DAUser dau = new DAUser();
                mde.Data = JsonHelper.ModelTofastJSON(dau.getRolebase(db, id));//角色数据量少 不分页
            }

            return mde;
        }
        #endregion

        #region "用户业务权限管理"

        /// <summary>
        /// Grants data permissions. A blank user_id makes the method return silently. Each posted
        /// row's "id" becomes data_id. edt uses DateTime.Now rather than self.GetDate. Rows are
        /// inserted one at a time with no transaction here, so a failure partway keeps the earlier
        /// inserts.
        /// </summary>
        [ApiAttr("plat.user.datahty.list.add", "添加用户业务数据权限")]
        public void AddDataHtyList()
        {
            String user_id = self.Get("user_id").Value;
            if (string.IsNullOrWhiteSpace(user_id))
            {
                return;
            }
            DbArray dba = self.GetDbArray;
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                foreach (DbObject dbo in dba)
                {
                    var item = new
                    {
                        user_id = user_id,
                        data_id = dbo.GetString("id"),
                        editor = self.UserName,
                        edt = DateTime.Now
                    };
                    dau.addDataHtyItem(db, item);
                }
            }
        }

        
        /// <summary>
        /// Removes one user_id/data_id pair. user_id comes from the request parameters and data_id
        /// from the posted object. If either is blank, the method returns without error and the
        /// using block still disposes the connection.
        /// </summary>
        [ApiAttr("plat.user.datahty.item.del", "删除用户业务数据权限")]
        public void DelDataHtyItem()
        {
            DbObject dbo = self.GetDbObject;
            String user_id = self.Get("user_id").Value;
            string data_id = dbo.GetString("data_id");
            using (DbBase db = self.GetDbBase())
            {
                if (string.IsNullOrWhiteSpace(user_id))
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(data_id))
                {
                    return;
                }
                DAUser dau = new DAUser();
                dau.delUserDataHtyItem(db, new { user_id = user_id, data_id = data_id });
            }
        }
        #endregion

        /// <summary>
        /// Runs delrole and then setmenu in one transaction, so both commit together. The same id
        /// goes to both calls, and SetMenu calls setmenu with a user id.
        /// </summary>
        [ApiAttr("plat.user.role.del", "删除用户角色")]
        public void DelRole()
        {
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                string id = self.Get("id").Value;
                self.CheckStringParams("id", id, true, 301);
                db.BeginTransaction();
                dau.delrole(db, id);
                dau.setmenu(db, id);
                db.Commit();
            }
        }

        /// <summary>
        /// Links each posted role to user_id. Each row gets a new id, the role id comes from the
        /// row's "id", and the editor and time are taken from the session. addrole also receives a
        /// separate object holding just the user_id/role_id pair. No transaction is opened here, so
        /// each role is written on its own.
        /// </summary>
        [ApiAttr("plat.user.role.add", "添加用户角色")]
        public void AddRole()
        {
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                DbArray data = self.GetDbArray;
                string user_id = self.Get("user_id").Value;

                foreach (DbObject item in data)
                {
                    dau.addrole(db, new
                    {
                        id = self.NewId,
                        user_id = user_id,
                        role_id = item.GetValue("id"),
                        editor = self.UserName,
                        edt = self.GetDate
                    }, new { user_id = user_id, role_id = item.GetString("id") });
                }
            }
        }
        
        /// <summary>
        /// Returns the user's personalised interface as read by getmenu; user_id is required.
        /// </summary>
        [ApiAttr("plat.user.menu.get", "获取用户个性化界面")]
        public CloudDataEntity GetMenu()
        {
            CloudDataEntity mde = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                string user_id = self.Get("user_id").Value;
                self.CheckStringParams("用户id", user_id, true, 301);
                mde.Data = JsonHelper.ModelToJson(dau.getmenu(db, user_id));
            }
            return mde;
        }

        /// <summary>
        /// Clears the user's personalised interface permissions through clearmenu, with user_id
        /// required.
        /// </summary>
        [ApiAttr("plat.user.menu.cls", "清除用户个性化界面权限")]
        public void ClearMenu()
        {
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                string user_id = self.Get("user_id").Value;
                self.CheckStringParams("用户id", user_id, true, 301);
                dau.clearmenu(db, user_id);
            }
        }

        /// <summary>
        /// Hands the current Params to BLUserDataPower and applies data permissions for one user.
        /// Both ids are passed on, but only user_id is checked here.
        /// </summary>
        [ApiAttr("plat.user.dataauth.set", "应用当前用户的数据权限")]
        public void SetDataAuth()
        {
            using (DbBase db = self.GetDbBase())
            {
                string user_id = self.Get("user_id").Value;
                string userid = self.Get("userid").Value;
                self.CheckStringParams("用户编号", user_id, true, 301);
                var blup = new BLUserDataPower(self.Params);
                blup.ApplyUser(db, user_id, userid);
            }
        }

        /// <summary>
        /// Applies data permissions to every user of one role, inside a transaction opened and
        /// committed here.
        /// </summary>
        [ApiAttr("plat.user.role.set", "按角色应用用户的数据权限")]
        public void SetRoleUserData()
        {
            using (DbBase db = self.GetDbBase())
            {
                db.BeginTransaction();

                string role_id = self.Get("role_id").Value;
                self.CheckStringParams("角色id", role_id, true, 301);

                var blup = new BLUserDataPower(self.Params);
                blup.AppleyRoleUser(db, role_id);

                db.Commit();
            }
        }

        /// <summary>
        /// Applies data permissions to all users with no transaction at this level, so any
        /// transaction handling is left to ApplyAllUser.
        /// </summary>
        [ApiAttr("plat.user.datalist.set", "应用所有用户的数据权限")]
        public void SetALlUserData()
        {
            using (DbBase db = self.GetDbBase())
            {
                var blup = new BLUserDataPower(self.Params);
                blup.ApplyAllUser(db);
            }
        }

        /// <summary>
        /// Returns as soon as the background job starts. The database work and the cache refresh
        /// run inside the delegate, whose label includes userid. The userid check also runs there,
        /// so a missing userid fails on the background thread and not in the request.
        /// </summary>
        [ApiAttr("plat.user.power.apply", "应用用户权限")]
        public void AppleyPower()
        {
            BLThreadExecute exe = new BLThreadExecute("刷新用户权限 [" + self.Get("userid").Value + "]", () => {

                using (DbBase db = self.GetDbBase())
                {
                    var dau = new DAUser();
                    string user_id = self.Get("user_id").Value;
                    string userid = self.Get("userid").Value;
                    int utype = self.Get("utype").ToInt32();
                    self.CheckStringParams("用户编号", userid, true, 301);

                    // The master and permission database names come from CloudHelper and are
                    // passed to DAUser.AppleyPower along with the ids and utype.
                    string master_name = CloudHelper.MasterDB();  //主控数据库
                    string power_name = CloudHelper.PowerDB();    //权限库

                    dau.AppleyPower(db, user_id, userid, master_name, power_name, utype);//业务触发

                    #region "刷新UserMenu缓存"
                    // The user's menu rows are read again after the permissions have been applied,
                    // so the cache gets the new state.
                    var userMenuList = db.Query(@"select * from view_user_menusub where user_id = @user_id", new { user_id = user_id });
                    using (RedisHelper redis = new RedisHelper())
                    {
                        foreach (var k in userMenuList)
                        {
                            // The key is prefix, then base DB, then ".user.", the user id, ":" and
                            // the itemid. For example, base DB "b", user "u" and itemid 7 give
                            // "cloudstore.system.menus:b.user.u:7". Only the current rows are
                            // written, and keys for other itemids are left as they are.
                            string kv = "cloudstore.system.menus:" + CloudHelper.BaseDB() + ".user." + user_id + ":" + k.GetString("itemid");
                            redis.SetObject(kv, k, 57600);
                        }
                    }
                    #endregion
                }
                
            });
            exe.Start();
        }

        /// <summary>
        /// Changes the password of the signed-in user. The user id comes from the session UserInfo,
        /// not the request, so a caller can only change their own password.
        /// </summary>
        [ApiAttr("plat.user.password.edit", "修改用户密码")]
        public void EditPassword()
        {
            //旧密码
            string oldpass = self.Get("oldpass").Value;
            //新密码
            string newpass = self.Get("newpass").Value;
            using (DbBase db = self.GetDbBase())
            {
                var dau = new DAUser();
                //检查旧密码输入是否正确
                string userpass = dau.getUserPass(db, self.Params.UserInfo.GetString("id"));
                // The comparison uses string.Equals, so it is exact and case-sensitive. A mismatch
                // throws ResultException with the user-facing message and nothing is written.
                if (!(oldpass.Equals(userpass)))
                {
                    throw new ResultException("您录入的旧密码不正确！");
                }
                //修改密码
                self.TableUpdate(db, "plat_user", new
                {
                    password = newpass
                },
                new
                {
                    id = self.UserInfo.GetString("id")
                });
            }
        }

        /// <summary>
        /// Saves a user's permission flags keyed by the posted id, and a blank id returns silently.
        /// Most flags are stored as booleans, byretailday and q_days as integers, and bydptdis as
        /// the raw value.
        /// </summary>
        [ApiAttr("plat.user.item.auth.save", "保存用户权限设置")]
        public void SaveUserAuth()
        {
            DbObject dbo = self.GetDbObject;
            string id = dbo.GetString("id");
            if (string.IsNullOrWhiteSpace(id))
            {
                return;
            }
            using (DbBase db = self.GetDbBase())
            {
                DAUser dau = new DAUser();
                // bylogin is stored as 1 or -1, never 0; for example, a posted false becomes -1.
                int bylogin = dbo.GetBoolean("bylogin") ? 1 : -1;
                
                var v_auth = new
                {
                    bylogin = bylogin,
                    depot_id = dbo.GetString("depot_id"),
                    depotid = dbo.GetString("depotid"),
                    merchant_id = dbo.GetString("merchant_id"),
                    merchantid = dbo.GetString("merchantid"),
                    byquery = dbo.GetBoolean("byquery"),
                    byadd = dbo.GetBoolean("byadd"),
                    byedit = dbo.GetBoolean("byedit"),
                    bydel = dbo.GetBoolean("bydel"),
                    bychksure = dbo.GetBoolean("bychksure"),
                    bysure = dbo.GetBoolean("bysure"),
                    byunchk = dbo.GetBoolean("byunchk"),
                    byunsure = dbo.GetBoolean("byunsure"),
                    byprint = dbo.GetBoolean("byprint"),
                    byexport = dbo.GetBoolean("byexport"),
                    bySet = dbo.GetBoolean("bySet"),
                    byviewcost = dbo.GetBoolean("byviewcost"),
                    byviewprice = dbo.GetBoolean("byviewprice"),
                    byeditprice = dbo.GetBoolean("byeditprice"),
                    bynotoa = dbo.GetBoolean("bynotoa"),
                    bymchsetdpt = dbo.GetBoolean("bymchsetdpt"),
                    bymchgetdpt = dbo.GetBoolean("bymchgetdpt"),
                    byretailday = dbo.GetInt32("byretailday"),
                    bydptdis = dbo.GetValue("bydptdis"),
                    q_days = dbo.GetInt32("q_days")
                };
                dau.editUser(db, v_auth, new { id = id });
            }
        }
    }
}
