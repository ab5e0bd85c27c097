/*
 * Data access for departments in plat_userdpt. The Check methods throw ResultException to block a
 * duplicate name, or a delete while plat_user.depot_id still points at the department. The write
 * methods only run their SQL. Del does no check of its own, so CheckAdd, CheckEdit or CheckDel
 * must run before Add, Update or Del for the rules to hold.
 */
using System.Text;
using Cloud.Public;

namespace Cloud.Plat.DataAccess.DA
{
    [ApiAttr("用户部门数据处理")]
    public class DAUserdpt
    {


        /// <summary>
        /// 检查部门名称是否重复
        /// </summary>
        public void CheckAdd(DbFactory db, DbObject obj)
        {
            if (db.ExistsSql("select 1 from plat_userdpt where name=@name", new { name = obj.GetString("name") }))
            {
                throw new ResultException("部门名称重复！");
            }
        }


        /// <summary>
        /// 添加部门
        /// </summary>
        public void Add(DbFactory db, object data)
        {
            db.Insert("plat_userdpt", data);
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        public void Del(DbFactory db, string p)
        {
            db.Delete("plat_userdpt", new { id = p });
        }


        /// <summary>
        /// 检查部门名称是否重复
        /// </summary>
        public void CheckEdit(DbFactory db, DbObject obj)
        {
            // id <> @id stops the department being edited from counting as a duplicate of its own
            // name.
            if (db.ExistsSql("select 1 from plat_userdpt where name=@name and id <> @id", new { name = obj.GetString("name"), id = obj.GetString("id") }))
            {
                throw new ResultException("部门名称重复！");
            }
        }


        /// <summary>
        /// 检查部门是否用户关联
        /// </summary>
        public void CheckDel(DbFactory db, string id)
        {
            if (db.ExistsSql("select 1 from plat_user where depot_id=@id", new { id = id }))
            {
                throw new ResultException("已有用户关联部门，不允许删除！");
            }
        }


        /// <summary>
        /// 修改部门
        /// </summary>
        public void Update(DbFactory db, object data, string id)
        {
            db.Update("plat_userdpt", data, new { id = id });
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        public void UpdateStates(DbFactory db, int states, string id)
        {
            //如果是停用，则要检查是否已有用户关联用户
            if (states == -1)
            {
                //检查下面是否有用户
                if (db.ExistsSql("select top 1 1 from plat_user where depot_id = @id", new { id = id }))
                {
                    throw new ResultException("部门正在使用中，不允许停用！");
                }
            }
            // Any states value other than -1 is written without a check. The value -1 is refused
            // while any user has depot_id equal to this id.
            db.Update("plat_userdpt", new { states = states }, new { id = id });
        }



        /// <summary>
        /// 部门分页查询
        /// </summary>
        public DbArray PageQuery(DbFactory db, Cloud.Public.CloudParamEntity p)
        {
            var sb = new StringBuilder();
            sb.AppendLine("SELECT * FROM dbo.plat_userdpt where 1=1");
            // filter_states is bound on every call, but the SQL refers to it only when
            // CheckParameter finds it.
            if (p.CheckParameter("filter_states"))
            {
                sb.AppendLine(" and states = @filter_states");
            }
            // The d_type filter is always applied. isnull maps a null d_type to 0, so asking for
            // d_type 0 also returns rows whose d_type was never set.
            sb.AppendLine(" and isnull(d_type,0) = @d_type");
            sb.AppendLine("order by showorder,code,name");
            return db.Query(sb.ToString(), new { filter_states = p.Get("filter_states").Value , d_type = p.Get("d_type").Value });
        }

        /// <summary>
        ///  根据启用的部门数据加载到app的下拉中
        /// </summary>
        public string GetdepotStart(DbFactory db)
        {
            // Returns only departments with states=1, ordered by showorder then name, serialized
            // to a JSON string.
            return JsonHelper.ModelToJson(db.QueryTable("select * from plat_userdpt where states=1 order by showorder,name;"));
        }


    }
}
