/*
 * Adds second-level menu entries. check_add runs on the request object first, and then the record
 * is inserted into the plat_menulevel table through the connection's own Insert rather than a DA
 * method.
 */
using Cloud.Public;
using Cloud.Plat.DataAccess;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;
using System.Data;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("平台管理-二级菜单管理-业务处理")]
    public class BLMenuLevel : BaseBusiness
    {
        #region 添加二级菜单
        [ApiAttr("plat.menu.level.item.add", "添加二级菜单")]
        public void Add()
        {
            using (var d = self.GetDbBase())
            {
                var dc = self.GetDbObject;

                DAMenuLevel dao = new DAMenuLevel();
                dao.check_add(d, dc);

                var row = new
                {
                    id = dc.GetValue("id"),
                    code = dc.GetValue("code"),
                    level_menuid = dc.GetValue("level_menuid"),
                    level_menuname = dc.GetValue("level_menuname"),
                    last_userid = self.UserName,
                    last_time = self.GetDate
                };

                // The insert names the table directly, so the member names in row must match the
                // columns of plat_menulevel.
                d.Insert("plat_menulevel", row);
            }
        }
        #endregion
    }
}
