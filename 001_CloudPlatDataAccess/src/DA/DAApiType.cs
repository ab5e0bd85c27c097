/*
 * Data access for API groups stored in plat_apitype, with guards that read plat_api because each
 * API points to its group through type_id. The Check methods throw a ResultException on a
 * duplicate group name, on switching off a group that is in use, or on deleting a group that still
 * has APIs. Add, Update and Del do no checks of their own, so the matching guard has to run first
 * on the same DbFactory. Query returns every group as a DataTable, and QuerySure returns only
 * groups with states = 1 as JSON; both are sorted by showorder and then name.
 */
using System.Text;
using System.Data;


using Cloud.Public;
using Cloud.Public.Entity;  

namespace Cloud.Plat.DataAccess.DA
{
    [ApiAttr("API分组数据处理")]
    public class DAApiType
    {

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void Add(DbFactory db, object data)
        {
            db.Insert("plat_apitype", data);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="db"></param>
        /// <param name="where"></param>
        public void Del(DbFactory db, object where)
        {
            // Deletes every row that matches the where object, which is not limited to a single
            // id; CheckApiTypeExists is the guard against removing a group that still has APIs.
            db.Delete("plat_apitype", where);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="id"></param>
        public void Update(DbFactory db, object data, string id)
        {
            db.Update("plat_apitype", data, new { id = id });
        }

        /// <summary>
        /// 数据项-新增-重复性校验
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckItemAdd(DbFactory db, DbObject obj)
        {
            // Any existing group with the same name blocks the add, whatever that group's state.
            if (db.ExistsSql("select 1 from plat_apitype where name=@name",
              new { name = obj.GetString("name") }))
            {
                throw new ResultException("【分组标题】重复！");
            }
        }

        /// <summary>
        /// 数据项-更新-重复性校验
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckItemUpdate(DbFactory db, DbObject obj)
        {
            // The id<>@id term lets a group keep its own name when it is edited.
            if (db.ExistsSql("select 1 from plat_apitype where name=@name and id <>@id",
            new { name = obj.GetString("name"), id = obj.GetString("id") }))
            {
                throw new ResultException("【分组标题】重复！");
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="states"></param>
        /// <param name="id"></param>
        public void UpdateStates(DbFactory db, int states, string id)
        {
            // Only states 0 is guarded: switching a group off fails while any plat_api row has
            // this type_id, and any other value is written without a check.
            if (states == 0)
            {
                if (db.ExistsSql("select top 1 1 from plat_api where type_id=@id",
                  new { id = id }))
                {
                    throw new ResultException("接口分组正在使用，不允许停用！");
                }
            }
            db.Update("plat_apitype", new { states = states }, new { id = id });
        }

        /// <summary>
        /// 查询API分组
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public DataTable Query(DbFactory db)
        {
            return db.QueryTable("select * from plat_apitype order by showorder,name");
        }

        /// <summary>
        /// 检查能否删除API分组
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void CheckApiTypeExists(DbFactory db, string id)
        {
            if (db.ExistsSql("select 1 from plat_api where type_id=@id", new { id = id }))
            {
                throw new ResultException("分组标题已有API接口使用，不允许删除！");
            }
        }

        /// <summary>
        /// 查询有效API分组
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public string QuerySure(DbFactory db)
        {
            // Serializes the filtered table to a JSON string instead of returning the DataTable.
            return JsonHelper.ModelToJson(db.QueryTable("select * from plat_apitype where states = 1 order by showorder,name"));
        }
    }
}
