/*
 * Exposes role management as API operations, each tagged with an ApiAttr code. Every operation
 * opens its own DbBase from self and disposes it when done. It reads input from self.Params,
 * self.Get, or the request body (GetDbObject or GetDbArray), builds anonymous objects whose
 * property names match columns, and passes them to DARoles. Role copy, role delete and bulk
 * data-permission insert run inside an explicit transaction. The other writes go straight through
 * DARoles, and one operation runs inline SQL.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Cloud.Public;
using Cloud.Public.Entity;

using Cloud.Plat.DataAccess.DA;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// 角色管理-业务
    /// </summary>
    [ApiAttr("平台管理-角色管理-业务")]
    public class BLRoles : BaseBusiness
    {
        /// <summary>
        /// Makes a new role from an existing one. The request body's "id" is the source role, and
        /// "code" and "name" are the new role's values.
        /// </summary>
        [ApiAttr("plat.role.item.copy", "复制角色")]
        public void CopyRole()
        {
            using (DbBase db = self.GetDbBase())
            {
                DbObject data = self.GetDbObject;
                // All three required values are checked before any database call, so a missing
                // field stops the copy before anything is written.
                self.VarIsEmpty("原角色编号", data.GetString("id"));
                self.VarIsEmpty("新角色编号", data.GetString("code"));
                self.VarIsEmpty("新角色名称", data.GetString("name"));

                DARoles da = new DARoles();

                // CheckAdd and CheckCode2 run before the transaction begins, so a rejected copy
                // writes nothing.
                da.CheckAdd(db, data);

                // Unlike Add, which takes states from the request, a copied role always starts
                // with states 0.
                var entity = new
                {
                    id = self.NewId,
                    states = 0,
                    code = data.GetString("code"),
                    name = data.GetString("name"),
                    comment = data.GetString("comment"),
                    cr_name = self.UserName,
                    cr_date = self.GetDate
                };

                da.CheckCode2(db, data);

                // The new role row and the copied data are written in one transaction. Commit is
                // reached only if both Add and copyToData return without throwing.
                db.BeginTransaction();

                da.Add(db, entity);

                // entity.id is the freshly generated id, so copyToData links the copied data to
                // the new role and not to the source.
                da.copyToData(db, data.GetString("id"), entity.id, self.Params);

                db.Commit();
            }
        }

        /// <summary>
        /// Creates a role from the request body and returns the stored values as JSON, including
        /// the generated id, so the caller can learn the new key.
        /// </summary>
        [ApiAttr("plat.role.item.add", "增加角色")]
        public CloudDataEntity Add()
        {
            CloudDataEntity rev = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();
                DbObject data = self.GetDbObject;

                // Validation order is CheckAdd, then CheckCode, and both come before the insert.
                da.CheckAdd(db, data);
                da.CheckCode(db, data);

                // Fields are read with GetValue, not GetString, so their values pass through to
                // DARoles without string conversion.
                var entity = new
                {
                    id = self.NewId,
                    code = data.GetValue("code"),
                    states = data.GetValue("states"),
                    name = data.GetValue("name"),
                    comment = data.GetValue("comment"),
                    cr_name = self.UserName,
                    cr_date = self.GetDate
                };

                da.Add(db, entity);

                rev.Data = JsonHelper.ModelToJson(entity);
            }

            return rev;
        }

        /// <summary>
        /// Deletes the role given by Params["id"]. The single Del call is still wrapped in
        /// BeginTransaction/Commit.
        /// </summary>
        [ApiAttr("plat.role.item.del", "删除角色")]
        public void Del()
        {
            using (DbBase db = self.GetDbBase())
            {
                string id = self.Params["id"].Value;

                DARoles da = new DARoles();
                db.BeginTransaction();
                da.Del(db, id);
                db.Commit();

            }
        }

        /// <summary>
        /// Updates the role named by the body's "id" and returns the changed fields as JSON. The
        /// returned JSON does not include the id.
        /// </summary>
        [ApiAttr("plat.role.item.update", "更新角色")]
        public CloudDataEntity Update()
        {
            CloudDataEntity rev = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();
                DbObject data = self.GetDbObject;

                // CheckEdit takes the place of CheckAdd here, while CheckCode is shared with Add.
                da.CheckEdit(db, data);
                da.CheckCode(db, data);

                // The id is kept out of the entity and passed separately, so it selects the row
                // instead of being written.
                string id = data.GetString("id");
                // Stamps up_name/up_date instead of the cr_ fields, so the creation stamp is left
                // alone.
                var entity = new
                {
                    code = data.GetValue("code"),
                    states = data.GetValue("states"),
                    name = data.GetValue("name"),
                    comment = data.GetValue("comment"),
                    up_name = self.UserName,
                    up_date = self.GetDate
                };
                //更新
                da.Update(db, entity, id);

                rev.Data = JsonHelper.ModelToJson(entity);
            }

            return rev;
        }

        /// <summary>
        /// Sets the states value of one role. Both values come from Params, and states is converted
        /// with ToInt32.
        /// </summary>
        [ApiAttr("plat.role.states.update", "更新角色状态")]
        public void UpdateStates()
        {
            using (DbBase db = self.GetDbBase())
            {
                int states = self.Params["states"].ToInt32();
                string id = self.Params["id"].Value;

                DARoles da = new DARoles();
                // The first anonymous object holds the values to set and the second holds the
                // match condition.
                da.UpdateStates(db, new { states = states }, new { id = id });
            }
        }

        /// <summary>
        /// Returns one page of roles. The page JSON goes in Data and the total count goes in
        /// RecordCount.
        /// </summary>
        [ApiAttr("plat.role.page.get", "分页查询角色列表")]
        public CloudDataEntity PageQuery()
        {
            CloudDataEntity rev = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();

                // Only PageIndex is set here. All of Params is also passed, so DARoles can read
                // any other query values from it.
                DbPageTable dt = new DbPageTable();
                dt.PageIndex = self.Params["pageindex"].ToInt32();

                // The returned page table replaces the local one, and the JSON and count are read
                // from the returned object.
                dt = da.PageQuery(db, dt, self.Params);

                rev.Data = dt.ToJson();
                rev.RecordCount = dt.RecordCount;
            }

            return rev;
        }

        /// <summary>
        /// Adds one data-permission row per body array item for the role in Params["id"]. The
        /// returned entity carries no Data.
        /// </summary>
        [ApiAttr("plat.role.datahty.add", "添加角色数据权限")]
        public CloudDataEntity AddDataHty()
        {
            CloudDataEntity rev = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DbArray arr = self.GetDbArray;

                DARoles da = new DARoles();
                // One transaction covers the whole loop. Commit is reached only if every item's
                // insert returns without throwing.
                db.BeginTransaction();

                foreach (DbObject item in arr)
                {
                    // The role id is stored in code, and the item's "id" becomes data_id. New rows
                    // start with states 1 and all three flags true.
                    var entity = new
                    {
                        id = self.NewId,
                        states = 1,
                        code = self.Params["id"].Value,
                        data_id = item.GetString("id"),
                        byquery = true,
                        byedit = true,
                        byreport = true,
                        comment = item.GetString("comment"),
                        cr_name = self.UserName,
                        cr_date = self.GetDate
                    };

                    // code and data_id are passed again apart from the entity, next to the full
                    // row values.
                    da.AddDataHty(db, entity, entity.code, entity.data_id);
                }

                db.Commit();
            }

            return rev;
        }

        /// <summary>
        /// Returns the data permissions for the role in Params["id"], as produced by DARoles.
        /// </summary>
        [ApiAttr("plat.role.datahty.get", "查询角色数据权限")]
        public CloudDataEntity GetDataHty()
        {
            var result = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                string role_id = self.Params["id"].Value;
                DARoles da = new DARoles();

                result.Data = da.GetDataHty(db, role_id);
            }

            return result;
        }

        /// <summary>
        /// Updates the three permission flags of the row whose id is in the body.
        /// </summary>
        [ApiAttr("plat.role.datahty.update", "更新角色数据权限")]
        public void UpdateDataHty()
        {
            using (DbBase db = self.GetDbBase())
            {
                DbObject data = self.GetDbObject;

                // The update writes cr_name/cr_date, not up_ fields.
                var entity = new
                {
                    byquery = data.GetValue("byquery"),
                    byedit = data.GetValue("byedit"),
                    byreport = data.GetValue("byreport"),
                    cr_name = self.UserName,
                    cr_date = self.GetDate
                };

                DARoles da = new DARoles();

                da.UpdateDataHty(db, entity, new { id = data.GetString("id") });
            }
        }

        /// <summary>
        /// Params["id"] is passed to DeleteDataHty under the name code.
        /// </summary>
        [ApiAttr("plat.role.datahty.del", "删除角色数据权限")]
        public void DeleteDataHty()
        {
            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();
                string code = self.Params["id"].Value;

                da.DeleteDataHty(db, code);

            }
        }

        /// <summary>
        /// Sets states for data permissions using Params["id"] and Params["states"].
        /// </summary>
        [ApiAttr("plat.role.datastates.update", "更新角色数据权限状态")]
        public void UpdataDataStates()
        {
            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();
                string code = self.Params["id"].Value;
                int states = self.Params["states"].ToInt32();

                da.UpdataDataStates(db, states, code);
            }
        }

        /// <summary>
        /// Reads the role id through self.Get rather than Params. The id is checked with
        /// CheckStringParams before a connection is opened.
        /// </summary>
        [ApiAttr("plat.role.user.list.get", "按角色获取用户基本信息")]
        public CloudDataEntity GetUserbase()
        {
            CloudDataEntity rev = new CloudDataEntity();

            string role_id = self.Get("id").Value;

            self.CheckStringParams("角色编号", role_id, true, 301);

            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();

                // The result is serialized with ModelTofastJSON, unlike GetUser, which puts the
                // DARoles result into Data directly.
                rev.Data = JsonHelper.ModelTofastJSON(da.getUserbase(db, role_id));
            }

            return rev;
        }

        /// <summary>
        /// Returns the user list for the role in Params["id"].
        /// </summary>
        [ApiAttr("plat.role.user.get", "按角色获取用户列表")]
        public CloudDataEntity GetUser()
        {
            CloudDataEntity rev = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                string role_id = self.Params["id"].Value;

                DARoles da = new DARoles();

                rev.Data = da.GetUser(db, role_id);
            }

            return rev;
        }

        /// <summary>
        /// Links each body array item's "id", as code, to the role in Params["id"]. Each insert is
        /// a separate call and there is no surrounding transaction.
        /// </summary>
        [ApiAttr("plat.role.user.add", "按角色添加用户")]
        public void AddUser()
        {
            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();

                DbArray arr = self.GetDbArray;

                string role_id = self.Params["id"].Value;

                foreach (DbObject item in arr)
                {
                    var entity = new
                    {
                        id = self.NewId,
                        code = item.GetString("id"),
                        role_id = role_id,
                        cr_name = self.UserName,
                        cr_date = self.GetDate
                    };

                    da.AddUser(db, entity, entity.role_id, entity.code);
                }

            }
        }

        /// <summary>
        /// Adds to the role every user marked selection = 1 in the global temporary table
        /// ##power@user.
        /// </summary>
        [ApiAttr("plat.role.user.power.add", "按角色添加选择用户")]
        public void AddPowerUser()
        {
            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();
                DbArray arr = self.GetDbArray;
                SqlBuilderEntity sql = new SqlBuilderEntity(db, self.Params);

                // The selected rows are copied into local temp #user. Each one is inserted into
                // plat_userrole with a dbo.func_id() id and a GETDATE() stamp. NOT EXISTS skips
                // users already linked to @role_id, so repeating the call adds no duplicates for
                // those users.
                sql.AppendLine(@"select * into #user from ##power@user where selection = 1;
INSERT INTO plat_userrole(id,code,role_id,cr_name,cr_date)
SELECT dbo.func_id(),id,@role_id,@username,GETDATE()
FROM #user a
WHERE NOT EXISTS(SELECT 1 FROM plat_userrole t1 
	WHERE t1.code = a.id AND t1.role_id = @role_id);
");

                // The anonymous object binds the @role_id and @username parameters used in the
                // SQL.
                sql.Execute(new { role_id = self.Get("id").Value, username = self.UserName });
            }
        }

        /// <summary>
        /// Passes Params["id"] to DeleteUser.
        /// </summary>
        [ApiAttr("plat.role.user.del", "按角色删除用户")]
        public void DeleteUser()
        {
            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();

                string id = self.Params["id"].Value;

                da.DeleteUser(db, id);
            }
        }

        /// <summary>
        /// Attaches home-page tools from the body array to the role in self.Get("id").
        /// </summary>
        [ApiAttr("plat.role.menutools.list.add", "按角色添加首页小工具")]
        public void AddRoleTools()
        {
            string role_id = self.Get("id").Value;

            using (DbBase db = self.GetDbBase())
            {
                DARoles da = new DARoles();

                var role = da.getItem(db, role_id);

                // When getItem returns an empty role, ShowRaiseMessage is called before any tool
                // rows are written.
                if (role.IsEmpty())
                {
                    self.ShowRaiseMessage("角色不存在，不允许此操作！");
                }

                DbArray arr = self.GetDbArray;
                foreach (DbObject item in arr)
                {
                    //添加角色工具关系
                    da.addMenutoolsItem(db, new { 
                        id = self.NewId,
                        code = role_id,
                        itemid = item.GetInt32("itemid"),
                        cr_date = self.GetDate,
                        cr_name = self.UserName
                    });

                    int itemid = item.GetInt32("itemid");

                    // The tool definition is inserted only when no row with this itemid exists. A
                    // tool shared by several roles therefore keeps a single definition, and later
                    // fields for the same itemid are not written.
                    if (!da.existsMenuTools(db, new { itemid }))
                    {
                        //添加角色工具
                        da.addMenutools(db, new {
                            id = self.NewId,
                            itemid = item.GetValue("itemid"),
                            itemname = item.GetValue("itemname"),
                            itemguid = item.GetValue("itemguid"),
                            dtype = item.GetValue("dtype"),
                            groupindex = item.GetValue("groupindex"),
                            grouplabel = item.GetValue("grouplabel"),
                            modulename = item.GetValue("modulename"),
                            classname = item.GetValue("classname"),
                            methodname = item.GetValue("methodname"),
                            api_code = item.GetValue("api_code"),
                            version = item.GetValue("version"),
                            versiontype = item.GetValue("versiontype"),
                            showorder = item.GetValue("showorder"),
                            comment = item.GetValue("comment"),
                            cr_name = self.UserName,
                            cr_date = self.GetDate
                        });
                    }

                }

            }
        }

        /// <summary>
        /// Passes the id from self.Get("id") to DelRoleToolsItem.
        /// </summary>
        [ApiAttr("plat.role.menutools.item.del", "删除角色首页小工具")]
        public void DelRoleToolsItem()
        {
            using (DbBase db = self.GetDbBase())
            {
                string id = self.Get("id").Value;
                DARoles da = new DARoles();
                da.DelRoleToolsItem(db, id);
            }

        }

    }
}
