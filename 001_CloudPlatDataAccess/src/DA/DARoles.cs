/*
 * Maintains roles in plat_role and the grants attached to them: menu grants in plat_rolemenu, data
 * grants in plat_roledata and tool grants in plat_roletools, plus user links in plat_userrole. The
 * Check methods throw ResultException when a name or code is already taken. The add methods for
 * data, users and tool grants skip silently when the pair already exists. Methods that take DbBase
 * cast it to DbFactory, so they need a DbFactory instance and throw InvalidCastException
 * otherwise.
 */
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Cloud.Plat.DataAccess.DA
{
    [ApiAttr("角色数据业务")]
    public class DARoles
    {
        /// <summary>
        /// 新增角色
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void Add(DbFactory db, object data)
        {
            db.Insert("plat_role", data);
        }

        /// <summary>
        /// 检查新增的角色名称是否重复
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckAdd(DbFactory db, DbObject obj)
        {
            // Checks names for new roles: any existing row with the same name is a clash, with no
            // id exclusion.
            if (db.ExistsSql("select 1 from plat_role where name=@name", new { name = obj.GetString("name") }))
                throw new ResultException("角色名称重复，不允许此操作！");
        }


        /// <summary>
        /// 检查角色编号重复
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckCode2(DbFactory db, DbObject obj)
        {
            // Checks codes for new roles; CheckCode is the edit variant that ignores the role's
            // own row.
            if (db.ExistsSql("select 1 from plat_role where code=@code;", new { code = obj.GetString("code") }))
                throw new ResultException("角色编号重复，不允许此操作！");
        }


        /// <summary>
        /// 检查修改角色的角色编号是否重复
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckCode(DbFactory db,DbObject obj)
        {
            // Excludes the row being edited by id, so a role can be saved with its unchanged code.
            if (db.ExistsSql("select 1 from plat_role where code=@code and @id <> id", new { code = obj.GetString("code"), id = obj.GetString("id") }))
                throw new ResultException("角色编号重复，不允许此操作！");
        }

        /// <summary>
        /// 复制权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="old_id"></param>
        /// <param name="new_id"></param>
        public void copyToData(DbBase db, string old_id, string new_id, CloudParamEntity p)
        {
            // Copies both the data grants and the menu grants from old_id to new_id in one batch.
            // Each copied row gets a new id from dbo.func_newid, the current user as creator and
            // the current time; flags and states are kept.
            string sql = @"--数据权限
INSERT INTO plat_roledata(id,states,code,data_id,byquery,byedit,byreport,comment,cr_name,cr_date)
SELECT dbo.func_newid(),states,@new_id AS code,data_id,byquery,byedit,byreport,comment,@cr_name,GETDATE()
FROM plat_roledata
WHERE code = @old_id;

--菜单权限
INSERT INTO plat_rolemenu(id,role_id,menusub_id,states,byquery,byadd,byedit,bydel,bychksure,bysure,byunchk,byunsure,byprint,byexport,bySet,byviewcost,byviewprice,byeditprice,cr_name,cr_date)
SELECT dbo.func_newid(),@new_id AS role_id,menusub_id,states,byquery,byadd,byedit,bydel,bychksure,bysure,byunchk,byunsure,byprint,byexport,bySet,byviewcost,byviewprice,byeditprice,@cr_name,GETDATE()
FROM dbo.plat_rolemenu
WHERE role_id = @old_id;";
            ((DbFactory)db).Execute(sql, new { old_id = old_id, new_id = new_id, cr_name = p.UserName });
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Del(DbFactory db, string id)
        {
            // Deletes the role row first, then its menu, data and tool grants. plat_rolemenu is
            // keyed by role_id, while plat_roledata and plat_roletools hold the role id in code.
            db.Delete("plat_role", new { id = id });
            db.Delete("plat_rolemenu", new { role_id = id });
            db.Delete("plat_roledata", new { code = id });
            db.Delete("plat_roletools", new { code = id });
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dt"></param>
        /// <param name="p"></param>
        public DbPageTable PageQuery(DbFactory db, DbPageTable dt,CloudParamEntity p)
        {
            // PrimaryKey gives the paging key columns; the filters are appended to the base query
            // after the always-true 1=1.
            dt.PrimaryKey = "code,name,cr_date";
            dt.Sql = @"SELECT * FROM dbo.plat_role where 1=1";
            // Branch users see only roles whose parent_id matches their own Parent_Id.
            if (p.UserType == EnumUserType.BranchUser) dt.Sql += " and parent_id = @parent_id";
            if (p.CheckParameter("filter_states")) dt.Sql += " and states=@filter_states";
            // filter_text is wrapped in % wildcards in the SQL, so it matches any role whose code
            // or name contains it.
            if (p.CheckParameter("filter_text")) dt.Sql += " and (code like '%'+@filter_text+'%' or name like '%'+@filter_text+'%')";

            // filter_states is converted with ToInt32, and all parameters are passed whether or
            // not their clause was added.
            return db.PageQuery(dt, new
            {
                filter_states = p.Get("filter_states").ToInt32(),
                filter_text = p.Get("filter_text").Value,
                parent_id = p.Parent_Id
            });
        }

        /// <summary>
        /// 角色状态修改
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public void UpdateStates(DbFactory db, object p1, object p2)
        {
            // p1 carries the columns to set and p2 the match condition, both as plain objects.
            db.Update("plat_role", p1, p2);
        }
        /// <summary>
        /// 角色修改
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void Update(DbFactory db, object data, string id)
        {
            db.Update("plat_role", data, new { id = id });
        }

        /// <summary>
        /// 检查修改角色名称是否重复
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckEdit(DbFactory db, DbObject obj)
        {
            if (db.ExistsSql("select 1 from plat_role where name=@name and id<>@id", new { name = obj.GetString("name"), id = obj.GetString("id") }))
                throw new ResultException("角色名称重复，不允许此操作！");
        }

        /// <summary>
        /// 新增商品数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="code"></param>
        /// <param name="data_id"></param>
        public void AddDataHty(DbFactory db, object data,string code,string data_id)
        {
            // Inserts data only when the role has no row for this data_id yet. The check uses the
            // separate code and data_id arguments, so they must match the values inside data.
            if (!db.ExistsSql("select 1 from plat_roledata where code=@code and data_id=@data_id", new { code = code, data_id = data_id }))
                db.Insert("plat_roledata", data);
        }

        /// <summary>
        /// 根据角色ID获取数据权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDataHty(DbFactory db,string id)
        {
            // The CASE puts rows with showorder 0 or null after all others: showorder values 5,
            // null and 2 sort as 2, 5, null, with ties broken by name.
            string sql = @"SELECT a.*,b.name,b.s_type--,b.s_name
FROM plat_roledata a,dbo.plat_datahty b
WHERE a.data_id=b.id AND a.code=@id
ORDER BY case isnull(b.showorder,0) when 0 then 1 else 0 end,b.showorder,b.name;";
            // Returns the rows serialized to a JSON string rather than as a table.
            return JsonHelper.ModelToJson<DataTable>(db.QueryTable(sql, new { id = id }));
        }

        /// <summary>
        /// 角色数据权限修改
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="p"></param>
        public void UpdateDataHty(DbFactory db,object data,object p)
        {
            db.Update("plat_roledata", data, p);
        }

        /// <summary>
        /// 角色数据权限删除
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteDataHty(DbFactory db,string id)
        {
            db.Delete("plat_roledata", new { id = id });
        }

        /// <summary>
        /// 角色数据权限状态修改
        /// </summary>
        /// <param name="db"></param>
        /// <param name="states"></param>
        /// <param name="id"></param>
        public void UpdataDataStates(DbFactory db,int states,string id)
        {
            db.Update("plat_roledata", new { states = states }, new { id = id });
        }

        /// <summary>
        /// 获取角色关联的人员
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetUser(DbFactory db,string id)
        {
            // Returns c.id, the plat_userrole link id that DeleteUser expects, together with user
            // details and the department name. Users without a matching department row are dropped
            // by the join.
            string sql = @"SELECT c.id,a.userid,a.username,a.st_phone,a.st_email,a.st_add,a.comment,b.name as depot_name
FROM dbo.plat_user  a,dbo.plat_userdpt b,plat_userrole c
WHERE a.depart_id=b.id and a.id=c.code and c.role_id=@role_id
ORDER BY b.showorder,a.userid;";
            return JsonHelper.ModelToJson<DataTable>(db.QueryTable(sql, new { role_id = id }));
        }

        /// <summary>
        /// 关联人员到角色
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public void AddUser(DbFactory db, object data,string p1,string p2)
        {
            // p1 is the role id and p2 the user id. data is inserted only when that pair is not
            // linked yet, so repeating the call adds no duplicate link.
            if(!db.ExistsSql("select 1 from plat_userrole where role_id=@role_id and code=@user_id",new { role_id = p1, user_id = p2 }))
            {
                db.Insert("plat_userrole", data);
            }
        }

        /// <summary>
        /// 从角色中移除用户
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DeleteUser(DbFactory db,string id)
        {
            // id is the plat_userrole link id, not the user id.
            db.Delete("plat_userrole", new { id = id });
        }

        /// <summary>
        /// 获取角色中的用户
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray getUserbase(DbFactory db,string id)
        {
            // A lighter variant of GetUser that returns user number, name and department as a
            // DbArray instead of JSON, ordered by user number.
            string sql = @"SELECT b.userid,b.username,c.name AS depart_name
FROM dbo.plat_userrole a,dbo.plat_user b,dbo.plat_userdpt c
WHERE a.code=b.id AND b.depart_id=c.id
	AND a.role_id=@id
ORDER BY b.userid";
            return db.Query(sql, new { id = id });
        }

        /// <summary>
        /// 获取角色
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getItem(DbBase db, string id)
        {
            return ((DbFactory)db).QueryItem(@"select * from plat_role where id = @id", new { id = id });
        }

        /// <summary>
        /// 增加指定权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void addMenutoolsItem(DbBase db,object data)
        {
            // data must supply id, code, itemid, cr_date and cr_name. The MERGE inserts only when
            // no row has the same code and itemid, so an existing grant is left unchanged,
            // including its creator and date.
            string sql = @"MERGE INTO plat_roletools AS a
USING
(
	SELECT @id AS id,@code AS code,@itemid AS itemid,@cr_date AS cr_date,
		@cr_name AS cr_name
		) b ON a.code = b.code AND a.itemid = b.itemid
WHEN NOT MATCHED THEN INSERT(id,code,itemid,cr_date,cr_name)
VALUES(b.id,b.code,b.itemid,b.cr_date,b.cr_name);";
            ((DbFactory)db).Execute(sql, data);
        }
        public bool existsMenuTools(DbBase db, object @where)
        {
            // where must carry an itemid property; returns true when plat_menutools already has
            // that item.
            return ((DbFactory)db).ExistsSql("select id from plat_menutools where itemid=@itemid",@where);
        }
        /// <summary>
        /// Inserts without checking; calling existsMenuTools first avoids a second row for the same
        /// itemid.
        /// </summary>
        public void addMenutools(DbBase db, object data)
        {
            ((DbFactory)db).Insert("plat_menutools",data);
        }
        /// <summary>
        /// 删除指定权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void DelRoleToolsItem(DbBase db,string id)
        {
            ((DbFactory)db).Delete("plat_roletools",new { id = id });
        }
    }
}
