/*
 * Validates a new plat_menulevel row within its code: both level_menuid and level_menuname must be
 * unused under that code, and the first clash found throws a ResultException.
 */
using System.Text;
using System.Data;

using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic;

namespace Cloud.Plat.DataAccess.DA
{
    public class DAMenuLevel
    {
        /// <summary>
        /// 菜单级别验证
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void check_add(DbFactory db, DbObject data)
        {
            string sql = "select 1 from plat_menulevel where code=@code and level_menuid=@level_menuid";
            if (db.ExistsSql(sql, new { code = data.GetString("code"), level_menuid = data.GetInt32("level_menuid") }))
            {
                throw new ResultException("二级菜单序号已经存在！");
            }

            // This runs only after the id check passes, so a row that clashes on both reports the
            // id error.
            sql = "select 1 from plat_menulevel where code=@code and level_menuname=@level_menuname";
            if (db.ExistsSql(sql, new { code = data.GetString("code"), level_menuname = data.GetString("level_menuname") }))
            {
                throw new ResultException("二级菜单名称已经存在！");
            }
        }
        
    }
}
