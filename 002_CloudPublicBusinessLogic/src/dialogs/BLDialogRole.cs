/*
 * Role picker endpoints: each opens the base database, passes the request parameters to
 * DADialogRole, and returns its result as Data. Select covers role data permissions and GetRole
 * the role list.
 */
#region

using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;

#endregion

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("角色对话框选择业务")]
    public class BLDialogRole : BaseBusiness
    {
        [ApiAttr("public.dialog.role.select", "选择角色数据权限")]
        public CloudDataEntity Select()
        {
            var result = new CloudDataEntity();
            using (var db = self.GetDbBase())
            {
                var data = new DADialogRole();
                result.Data = data.Select(db, self.Params);
            }

            return result;
        }


        [ApiAttr("public.dialog.rolelist.get", "选择角色列表")]
        public CloudDataEntity GetRole()
        {
            var result = new CloudDataEntity();
            using (var db = self.GetDbBase())
            {
                var data = new DADialogRole();
                result.Data = data.getrole(db, self.Params);
            }

            return result;
        }
    }
}
