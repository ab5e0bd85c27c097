/*
 * Backs the style dialog's colour and size pickers. Each method reads style_id, opens one
 * connection, asks DADialogStyle for that style's colours or sizes and returns them serialised as
 * JSON. The two methods differ only in the data-layer call.
 */
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;
namespace Cloud.Public.BusinessLogic.dialogs
{
    public partial  class BLDialogStyle
    {
       /// <summary>
       /// 取得款式对话框SUB栏目下颜色列表
       /// </summary>
        /// <returns>RecordSet格式</returns>
        [ApiAttr("public.dialog.stylesubcn.get", "选择款式未选择的颜色")]
        public CloudDataEntity QueryColorNot()
        {
            CloudDataEntity clouddata = new CloudDataEntity();
            using (DbBase db = self.GetDbBase()){
                DADialogStyle da = new DADialogStyle();
                string style_id = self.Get("style_id").Value;
                // No CheckStringParams call precedes this, so style_id goes straight to
                // QueryColorNot, and the same holds for QuerySizeN.
                clouddata.Data = JsonHelper.ModelToJson(da.QueryColorNot(db, style_id));
            }
            return clouddata;
        }
        /// <summary>
       /// 取得款式尺码对话框
       /// </summary>
        /// <returns>RecordSet格式</returns>
        [ApiAttr("public.dialog.stylesubsn.get", "选择款式未选择的尺码")]
        public CloudDataEntity QuerySizeN()
        {
            CloudDataEntity clouddata = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DADialogStyle da = new DADialogStyle();
                string style_id = self.Get("style_id").Value;
                clouddata.Data = JsonHelper.ModelToJson(da.QuerySizeN(db, style_id));
            }
            return clouddata;
        }
    }
}
