/*
 * Thin wrappers for shortage handling: they update u_selljh and u_sellpick rows matching the
 * caller's where object, and read one u_selljh row by id, all through the DbFactory passed in.
 */
using System.Linq;
using System.Data.SqlClient;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DASellJh
    {
        #region 欠货处理
        //修改欠货处理
        public void edit(DbFactory db, object data, object @where)
        {
            db.Update("u_selljh", data, @where);
        }
        public void editPick(DbFactory db, object data, object @where)
        {
            db.Update("u_sellpick", data, @where);
        }
        #endregion

        #region 欠货处理
        //查询欠货处理信息
        public DbObject getItem(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_selljh where id = @id", new object[] { new { id } });
        }
        #endregion
    }

}
