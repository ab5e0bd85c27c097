/*
 * Data-access operations for the plat_api table. Each method runs on the DbFactory the caller
 * passes in. Writes come in pairs: CheckApiAdd and CheckApiUpdate throw a ResultException when the
 * api_code is already taken, while Add and Update do no such check, so a duplicate code is
 * rejected only when the check runs first on the same DbFactory. PageQuery joins each API to its
 * plat_apitype group to return a filtered page. Query, Del, Update and UpdateStates each address a
 * single row by id.
 */
using System.Text;
using System.Data;


using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Plat.DataAccess.DA
{
    [ApiAttr("API数据业务处理")]
    public class DAApi
    {
        /// <summary>
        /// 新增-重复校验
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckApiAdd(DbFactory db, DbObject obj)
        {
            // Matches on api_code alone, so any existing row with that code blocks the insert,
            // whatever that row's state.
            if (db.ExistsSql("select 1 from plat_api where api_code = @api_code", new { api_code = obj.GetString("api_code") }))
            {
                throw new ResultException("接口名称已经存在！");
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void Add(DbFactory db, object data)
        {
            // Inserts the data as given, with no duplicate check here; a repeated api_code is
            // stopped only if CheckApiAdd ran first.
            db.Insert("plat_api", data);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dt"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbPageTable PageQuery(DbFactory db, DbPageTable dt, CloudParamEntity p)
        {
            // Key column handed to db.PageQuery together with the SQL built below.
            dt.PrimaryKey = "api_code";
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // The left join keeps APIs that have no group and labels them '未分组' through isnull. An
            // empty filter value switches its clause off; for example, filter_search_text 'user'
            // keeps rows whose api_code or api_name contains 'user'. A non-empty filter_id is
            // matched against b.id, so ungrouped APIs (where b.id is null) drop out in that case.
            sql.AppendLine(@"select a.*,isnull(b.name,'未分组') as type_name from plat_api a
left join plat_apitype b on a.type_id = b.id
where (@filter_id='' or b.id like '%'+@filter_id+'%')
    and (@filter_search_text='' 
        or (a.api_code like '%'+@filter_search_text+'%' or a.api_name like '%'+@filter_search_text+'%')
        )
");

            // The state clause is appended only when the parameter is supplied, yet filter_states
            // is always bound below, so the parameter object has the same shape either way.
            if (p.CheckParameter("filter_states"))
            {
                sql.AppendLine(" and a.states=@filter_states");
            }

            dt.Sql = sql.ToString();

            return db.PageQuery(dt, new { filter_id = p.Get("filter_id").Value, filter_search_text = p.Get("filter_search_text").Value,
                filter_states = p.Get("filter_states").Value
            });
        }

        /// <summary>
        /// 查询API接口
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Query(DbFactory db, string id)
        {
            return db.QueryItem("select * from plat_api where id=@id", new { id = id });
        }

        /// <summary>
        /// 更新-重复校验
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public void CheckApiUpdate(DbFactory db, DbObject obj)
        {
            // Excluding the row's own id lets an update keep its current api_code; the check fails
            // only when another row already holds that code.
            if (db.ExistsSql(@"select 1 from plat_api where api_code=@code and id<>@id",
                new { code = obj.GetString("api_code"), id = obj.GetString("id") }))
            {
                throw new ResultException("接口名称已经存在！");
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
            db.Update("plat_api", data, new { id = id });
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Del(DbFactory db, string id)
        {
            db.Delete("plat_api", new { id = id });
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="states"></param>
        /// <param name="id"></param>
        public void UpdateStates(DbFactory db, int states, string id)
        {
            // Changes only the states column of the row with this id.
            db.Update(@"plat_api", new { states = states }, new { id = id });
        }
    }
}
