/*
 * Returns one supplier row for single selection. All request parameters go to
 * DADialogSupplier.GetSingle on one connection, and the returned row is serialised to JSON into
 * the response Data.
 */
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    public partial class BLDialogSupplier
    {
        /// <summary>
        /// 供应商单行选择
        /// </summary>
        /// <returns>返回供应商信息行记录,id字段为0表示清除控件</returns>
        [ApiAttr("public.dialog.supplier.single", "单行选择供应商")]
        public CloudDataEntity GetSingle()
        {
            CloudDataEntity result = new CloudDataEntity();
            //
            using (DbBase db = self.GetDbBase())
            {
                DADialogSupplier da = new DADialogSupplier();
                result.Data = JsonHelper.ModelToJson( da.GetSingle(db, self.Params));
            }
            //
            return result;
        }
    }
}
