/*
 * Closes a return-shipment request record once it is audited, posted and not yet closed and no
 * linked approval record is still unfinished. The close is then handed to
 * BLFormSureDomain.OvSureOutIndentSq, dated with Self.GetDate.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Domain.BusinessLogic;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 发货退货申请
    /// </summary>
    public class DSOutindentSq : BaseBusiness
    {
        public DSOutindentSq(CloudParamEntity p)
        {
            this.Params = p;
        }

        #region 结案登帐

        /// <summary>
        /// 发货退货申请发货单 【下委】结案登帐  POSFORM_OUTINDENTsq
        /// </summary>
        /// <param name="id">整订单id</param>
        /// <returns></returns>
        public void OvSure(DbFactory db,string id)
        {
            DAOutindentSq data = new DAOutindentSq();
            DbObject item = data.getItem(db,id);
            if (item.IsEmpty()) throw new ResultException("单据不存在，不允许此操作！");
            if (item.GetInt32("chk_sure") == 0) throw new ResultException("单据没有审核，不允许此操作！");
            if (item.GetInt32("sure") == 0) throw new ResultException("单据没有登帐，不允许此操作！");
            if (item.GetBoolean("ov_sure")) throw new ResultException("单据已结案，不允许此操作！");
            // An unfinished approval record reported by checkOutIndentChkSure throws a
            // ResultException and stops the close.
            if (data.checkOutIndentChkSure(db, id)) throw new ResultException("还有退货审批单未完成，不允许结案申请单！");
            // Pending posting of return shipments is reported through Self.ShowRaiseMessage;
            // unlike the checks above, this line does not throw a ResultException itself.
            if (data.checkOutindentSetSure(db, id)) base.Self.ShowRaiseMessage("退货发货未登帐，不允许此操作！");
            BLFormSureDomain mod = new BLFormSureDomain(this.Self.Params, db);
            mod.OvSureOutIndentSq(id, this.Self.GetDate);
        }
        #endregion
    }
}
