/*
 * Builds the two queries behind the selection dialogs for plat_datahty rows and roles. Both return
 * their rows as JSON, with an unchecked selection column.
 */
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using System.Text;

namespace Cloud.Public.DataAccess.dialogs
{
    [ApiAttr("选择对话框/选择角色数据处理")]
    public class DADialogRole
    {
        /// <summary>
        /// 根据角色下的数据权限找未授权的数据权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="p">系统平台对象(pack_plat.dll)</param>
        public string Select(DbFactory db, CloudParamEntity p)
        {
            #region 变量赋值
            // Every plat_datahty row with states 1 gets selection cast to bit 0, so the dialog
            // starts with nothing checked.
            string returnStr = @"SELECT CAST(0 AS BIT) AS selection,* FROM dbo.plat_datahty a 
WHERE states = 1 ";

            //查询参数
            if (p.CheckParameter("filter_roleid"))
            {
                // When filter_roleid is set, rows already linked to that role code in
                // plat_roledata are left out.
                returnStr += " AND NOT EXISTS(SELECT 1 FROM plat_roledata T1 WHERE T1.code=@filter_roleid AND T1.data_id=a.id)";
            }
            // Rows with showorder NULL or 0 get key 1 and sort after all others. For example,
            // showorders 0, 2, 1 come out as 1, 2, 0, with ties then ordered by name.
            returnStr += " ORDER BY case isnull(a.showorder,0) when 0 then 1 else 0 end,a.showorder,a.name;";
            #endregion

            #region 返回调用方
            return JsonHelper.ModelToJson(db.QueryTable(returnStr, new { filter_roleid = p.Get("filter_roleid").Value }));
            #endregion
        }


        public string getrole(DbFactory db,CloudParamEntity cloudParamEntity)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"SELECT CAST(0 AS BIT) AS selection,id,name,comment,a.code
FROM dbo.plat_role a
WHERE states = 1");

            if (cloudParamEntity.CheckParameter("filter_user_id"))
            {
                // Roles that the user already holds in plat_userrole are excluded.
                sql.AppendLine(" AND NOT EXISTS(SELECT 1 FROM dbo.plat_userrole t1 WHERE t1.code=@filter_user_id AND t1.role_id=a.id)");
            }

            if (cloudParamEntity.CheckParameter("filter_search_text"))
            {
                // Blank or whitespace search text adds no condition; otherwise name or code must
                // contain it.
                if (!string.IsNullOrWhiteSpace(cloudParamEntity.Get("filter_search_text").Value))
                {
                    sql.AppendLine(" AND (a.name like '%'+@filter_search_text+'%' or a.code like '%'+@filter_search_text+'%')");
                }
            }
            sql.AppendLine("ORDER BY a.code,a.name");

            return JsonHelper.ModelToJson(db.Query(sql.ToString(), new { filter_user_id = cloudParamEntity.Get("filter_user_id").Value,
                filter_search_text=cloudParamEntity.Get("filter_search_text").Value }));
        }
    }
}
