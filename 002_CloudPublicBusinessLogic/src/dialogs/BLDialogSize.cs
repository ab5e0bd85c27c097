/*
 * Size picker endpoint: it opens the base database and returns DADialogSize.Query's result as
 * Data, reading no request parameters.
 */
#region

using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;

#endregion

namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("尺码选择对话框业务处理")]
    public class BLDialogSize : BaseBusiness
    {
        [ApiAttr("public.dialog.size.get", "查询有效尺码")]
        public CloudDataEntity Query()
        {
            var result = new CloudDataEntity();
            using (var db = self.GetDbBase())
            {
                var data = new DADialogSize();
                result.Data = data.Query(db);
            }

            return result;
        }
    }
}
