/*
 * Data access for plat_datahty records, plus the list of data-authority types. QueryType turns
 * each EnumDataAuthType entry into a DbObject that holds s_type and s_name. CheckAdd and CheckEdit
 * bind the caller's parameter object directly as SQL parameters and throw a ResultException on a
 * duplicate name; Add and Update do no such check. PageQuery limits rows according to the caller's
 * user type and Parent_Id, and the remaining methods write to a single row by id.
 */
using System.Collections.Generic;
using System.Text;

using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.enums;

namespace Cloud.Plat.DataAccess.DA
{
    [ApiAttr("数据权限数据处理")]
    public class DADataHty
    {
        public List<DbObject> QueryType()
        {
            List<DbObject> list = new List<DbObject>();
            DbObject obj = new DbObject();
            foreach (EnumBaseEntity item in EnumHelper.QueryEnumItemList<EnumDataAuthType>())
            {
                // A new DbObject is created for each enum item, so each list entry carries its own
                // s_type and s_name.
                obj = new DbObject();
                obj.Add("s_type", item.value);
                obj.Add("s_name", item.text);
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// 数据检查-新增
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        public void CheckAdd(DbFactory db, object p)
        {
            // p is bound as the parameter object, so it must expose a name member.
            if (db.ExistsSql("select 1 from plat_datahty where name = @name",
                p))
            {
                throw new ResultException("名称重复！");
            }
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void Add(DbFactory db, object data)
        {
            db.Insert("plat_datahty", data);
        }

        /// <summary>
        /// 数据检查-编辑
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p1"></param>
        public void CheckEdit(DbFactory db, object p1)
        {
            // p1 must carry both name and id; excluding id lets a record keep its own name.
            if (db.ExistsSql("select 1 from plat_datahty where name = @name and id<>@id",
                p1))
            {
                throw new ResultException("名称重复！");
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void Update(DbFactory db, object data, string id)
        {
            db.Update("plat_datahty", data, new { id = id });
        }

        /// <summary>
        /// 分页检索
        /// </summary>
        /// <param name="db"></param>
        /// <param name="pt"></param>
        /// <param name="p"></param>
        /// <param name="p1"></param>
        /// <returns></returns>
        public DbPageTable PageQuery(DbFactory db, DbPageTable pt, string p, CloudParamEntity p1)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // WHERE 1=1 lets each optional condition appended below begin with AND.
            sql.AppendLine("SELECT * FROM dbo.plat_datahty WHERE 1=1"); 

            // Enterprise users see only rows whose parent_id equals their own Parent_Id; every
            // other user type sees only rows whose parent_id is null or 0.
            if (p1.UserType == EnumUserType.企业用户)
            {
                sql.AppendLine(" and parent_id = @parent_id");
            }
            else
            {
                sql.AppendLine(" and isnull(parent_id,0) = 0");
            }

            if (p1.CheckParameter("filter_states"))
            {
                sql.AppendLine(" AND states=@filter_states");
            }

            if (p1.CheckParameter("filter_search"))
            {
                // For example, filter_search 'sale' keeps rows whose name or comment contains
                // 'sale'.
                sql.AppendLine(" AND (name like '%'+@filter_search+'%' or comment like '%'+@filter_search+'%')");
            }

            // Here the caller chooses the key column, unlike the fixed api_code key used by the
            // other page queries.
            pt.PrimaryKey = p;
            pt.Sql = sql.ToString();

            // All three values are always bound, even when their clause was not appended.
            return db.PageQuery(pt, new
            {
                filter_states = p1.Get("filter_states").Value,
                filter_search = p1.Get("filter_search").Value,
                parent_id = p1.Parent_Id
            });
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Del(DbFactory db, string id)
        {
            db.Delete("plat_datahty", new { id = id });
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="states"></param>
        /// <param name="id"></param>
        public void UpdateStates(DbFactory db, int states, string id)
        {
            db.Update("plat_datahty", new { states = states }, new { id = id });
        }

    }
}
