/*
 * Stores recheck log entries for price-adjustment details. Each detail's id, sku_id and old and
 * new price and discount become a text fragment from DAReCheckedLog.AddStr. The fragments are
 * concatenated and saved with the caller's db.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.rechecked;

namespace Cloud.Public.BusinessLogic.rechecked
{
    public class BLReCheckedLog : BaseBusiness
    {

        public BLReCheckedLog(CloudParamEntity param)
        {
            this.Params = param;
        }
        /// <summary>
        ///  添加复核日志
        /// </summary>
        /// <param name="form_name">单据名称</param>
        /// <param name="from_id">单据ID</param>
        /// <param name="dbarr">调价明细</param>
        public int AddRecheckedLog(DbBase db, string form_name, int from_id, DbArray dbarr)
        {
            DAReCheckedLog da = new DAReCheckedLog();
            StringBuilder builder = new StringBuilder();
            foreach (DbObject item in dbarr)
            {
                builder.Append(da.AddStr(null, form_name, from_id, item.GetString("id"), item.GetInt64("sku_id"), item.GetDecimal("old_s_price"),
                    item.GetDecimal("old_discount"), item.GetDecimal("s_price"), item.GetDecimal("discount"), "", form_name));
            }
            // The trimmed text loses its first character before saving. With an empty dbarr the
            // text is empty, and Substring(1, -1) throws ArgumentOutOfRangeException.
            return da.AddRecheckedLog(db, builder.ToString().Trim().Substring(1, builder.ToString().Trim().Length - 1));
        }
    }
}
