/*
 * Wraps DAStyleBox for box records, with each method building one DAStyleBox and forwarding a
 * single call. AddSub stamps new rows with a fresh id, the current date and the user name.
 * DeleteSub and DeleteStyleBox first run self.VarIsEmpty on their key under the label 箱号.
 * UpdateStyleBox passes the caller's data unchanged, filtered by id.
 */
using Cloud.DataService.DataAccess;
using Cloud.Public.Entity;

namespace Cloud.DataService.BusinessLogic
{
    public class DSStyleBox : BaseBusiness
    {
        public DSStyleBox(Cloud.Public.CloudParamEntity p)
        {
            this.self.Params = p;
        }
        /// <summary>
        /// 增加订单单号中的SKU
        /// </summary>
        public void AddSub(Cloud.Public.DbFactory db, string code, string clothing_id, int nums)
        {
            DAStyleBox d = new DAStyleBox();
            // code, clothing_id and nums are stored as given. No existing row for the same code
            // and clothing_id is looked for here.
            d.addSubObject(db, new
            {
                id = self.NewId,
                code = code,
                clothing_id = clothing_id,
                nums = nums,
                make_date = self.GetDate,
                make_user_id = self.UserName
            });
        }
        /// <summary>
        /// 删除商品SKU
        /// </summary>
        public void DeleteSub(Cloud.Public.DbFactory db, string code)
        {
            self.VarIsEmpty("箱号", code);
            DAStyleBox d = new DAStyleBox();
            d.deleteSub(db, code);
        }
        /// <summary>
        /// 删除订单
        /// </summary>
        public void DeleteStyleBox(Cloud.Public.DbFactory db, string id)
        {
            self.VarIsEmpty("箱号", id);
            DAStyleBox d = new DAStyleBox();
            d.deleteStyleBox(db, id);
        }

        public void UpdateStyleBox(Cloud.Public.DbBase db, object data, string id)
        {
            DAStyleBox d = new DAStyleBox();
            d.UpdateStyleBox(db, data, new { id = id });
        }
    }
}
