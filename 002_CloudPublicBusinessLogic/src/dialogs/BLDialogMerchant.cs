/*
 * Serves the single-row settlement-party selection dialog. GetSingleList opens a database
 * connection and passes it with the request parameters to DADialogMerchant.getSingle. The result
 * is returned serialized to JSON.
 */
using System.Data.Common;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    /// <summary>
    /// 选择结算方对话框业务
    /// </summary>
    [ApiAttr("选择结算方对话框业务")]
    public class BLDialogMerchant : BaseBusiness
    {
        /// <summary>
        /// 单行选择结算方
        /// </summary>
        [ApiAttr("public.dialog.merchant.single", "单行选择结算方")]
        public CloudDataEntity GetSingleList()
        {
            CloudDataEntity result = new CloudDataEntity();

            using (var db = this.self.GetDbBase())
            {
                DADialogMerchant da = new DADialogMerchant();
                // Serialization runs inside the using block, before the connection is disposed.
                result.Data = JsonHelper.ModelToJson(da.getSingle(db, this.self.Params));
                
            }
            return result;
        }

    }
}
