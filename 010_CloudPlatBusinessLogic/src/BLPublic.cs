/*
 * Holds helpers that take the SqlConnection and CloudParamEntity directly, unlike the BaseBusiness
 * classes. One runs a paged query whose SQL text and primary key come from the parameters.
 * GetBillNumber returns an empty response, and ExecuteSql runs the SQL text with one SqlParameter
 * per parameter item.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// 公共函数库
    /// </summary>
    public class BLPublic
    {
        /// <summary>
        /// 公共分页查询函数
        /// 用于替代原有的 QueryPublic、QueryPageList方法查询
        /// </summary>
        [ApiAttr("system.page.query.get", "分页查询SQL语句")]
        public CloudDataEntity PageQuery(SqlConnection con, CloudParamEntity p)
        {
            CloudDataEntity response = new CloudDataEntity();

            DbObject dbobj = JsonHelper.JsonToDbObject(p.Data); //多个主键时候，用逗号间隔 
            DbPageTable tb = new DbPageTable();

            // The paging key, page number and base SQL come from named parameters, while p.Data
            // carries the JSON filter values.
            tb.PrimaryKey = p["primarykey"].Value;
            tb.PageIndex = p["pageindex"].ToInt32();
            tb.Sql = p["sql"].Value;
            using (DbBase db = new DbBase(con))
            {
                // PageQuery returns the filled table, which replaces tb; its RecordCount is copied
                // to the response next to the page's JSON.
                tb = db.PageQuery(tb, dbobj);
                response.Data = tb.ToJson();
                response.RecordCount = tb.RecordCount;
            }

            return response;
        }



        /// <summary>
        /// 获取单据编号
        /// </summary>
        public CloudDataEntity GetBillNumber(SqlConnection con, CloudParamEntity p)
        {
            CloudDataEntity response = new CloudDataEntity();

            return response;
        }




        /// <summary>
        /// 执行SQL语句
        /// </summary>
        public CloudDataEntity ExecuteSql(SqlConnection con, CloudParamEntity p)
        {
            CloudDataEntity response = new CloudDataEntity();

            string sql = p.Data;
            List<SqlParameter> parms = new List<SqlParameter>();
            // Each item's key and value become one SqlParameter, so the SQL must use matching
            // parameter names. With no items, the overload without parameters runs.
            foreach (CloudParameter item in p.Items)
            {
                parms.Add(new SqlParameter(item.Key, item.Value));
            }

            if (p.Items.Count > 0)
            {
                SqlHelper.ExecuteSql(con, sql, parms.ToArray());//带参数
            }
            else
            {
                SqlHelper.ExecuteSql(con, sql);
            }

            return response;
        }
    }
}
