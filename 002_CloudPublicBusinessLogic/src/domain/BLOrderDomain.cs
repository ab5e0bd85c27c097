/*
 * Maps order data onto DAOrderDomain calls, using request values held on the BaseBusiness base.
 * The constructor stores a CloudParamEntity in self.Params before any other member is called. Edit
 * and DelSub check the id string before delegating. Add checks depot_id and then builds a flat
 * record from the incoming object plus values taken from the base. AddSub passes its data through
 * untouched, and every call creates a fresh DAOrderDomain, so no data-access state carries over
 * between calls.
 */
using System;
using System.Text;
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.domain;

namespace Cloud.Public.BusinessLogic.domain
{
    public class BLOrderDomain : BaseBusiness
    {
        /// <summary>
        /// Stores the caller's parameters on the base object; later members read them through self,
        /// not through a method argument.
        /// </summary>
        public BLOrderDomain(CloudParamEntity item)
        {
            self.Params = item;
        }
        #region 编辑
        public void Edit(DbBase db, Object data, string id)
        {
            // The id goes through CheckStringParams with flag true and code 301 before any
            // DAOrderDomain is made, so the check always runs ahead of data access.
            self.CheckStringParams("单据编号", id, true, 301);
            DAOrderDomain dam = new DAOrderDomain();
            dam.edit(db, data, id);
        }
        #endregion

        #region 保存
        public void Add(DbBase db, DbObject data)
        {
            // Only depot_id is checked here; every other field is read through GetValue as-is,
            // with no check of its own.
            self.CheckStringParams("店铺编号", data.GetString("depot_id"),
                true, 301);
            DAOrderDomain dam = new DAOrderDomain();
            // Field names are remapped: the record's id becomes order_id and its order_id becomes
            // order_no, while order_rel_id comes from self.OrderId. order_state and order_type are
            // fixed at 0, and input_date and input_user come from the base object, not from data.
            dam.add(db,
              new
              {
                  order_id = data.GetString("id"),
                  order_state = 0,
                  order_type = 0,
                  order_rel_id = self.OrderId,
                  order_no = data.GetValue("order_id"),
                  order_date = data.GetValue("order_date"),
                  pay_date = data.GetValue("pay_date"),
                  vip_id = data.GetValue("vip_id"),
                  depot_id = data.GetValue("depot_id"),
                  setdepot_id = data.GetValue("setdepot_id"),
                  order_nums = data.GetValue("order_nums"),
                  order_sums = data.GetValue("order_sums"),
                  order_pay_sums = data.GetValue("order_pay_sums"),
                  order_pre_sums = data.GetValue("order_pre_sums"),
                  order_user_name = data.GetValue("order_user_name"),
                  order_user_email = data.GetValue("order_user_email"),
                  order_user_mobile = data.GetValue("order_user_mobile"),
                  order_user_state = data.GetValue("order_user_state"),
                  order_user_city = data.GetValue("order_user_city"),
                  order_user_district = data.GetValue("order_user_district"),
                  order_user_address = data.GetValue("order_user_address"),
                  order_user_zipcode = data.GetValue("order_user_zipcode"),
                  order_user_telphone = data.GetValue("order_user_telphone"),
                  order_ship_no = data.GetValue("order_ship_no"),
                  order_remark = data.GetValue("order_remark"),
                  order_comment = data.GetValue("order_comment"),
                  input_date = self.GetDate,
                  input_user = self.UserName,
                  order_class = data.GetValue("order_class"),
                  selltype = data.GetValue("selltype"),
                  order_weather = data.GetValue("order_weather"),
                  order_temperature = data.GetValue("order_temperature"),
                  order_receipt = data.GetValue("order_receipt"),
                  order_card = data.GetValue("order_card"),
                   merchant_id=data.GetValue("merchant_id")
              });
        }
        #endregion


        #region 物理删除
        public void DelSub(DbBase db, String id)
        {
            // Removes rows by order id through DAOrderDomain.DelSub, after the same kind of check
            // Edit uses, under a different label.
            self.CheckStringParams("订单编号", id, true, 301);
            DAOrderDomain dam = new DAOrderDomain();
            dam.DelSub(db, id);
        }
        #endregion

        #region 保存
        /// <summary>
        /// No validation happens here; data reaches addSub unchanged.
        /// </summary>
        public void AddSub(DbBase db, Object data)
        {
            DAOrderDomain dam = new DAOrderDomain();
            dam.addSub(db,data);
        }
        #endregion
    }
}
