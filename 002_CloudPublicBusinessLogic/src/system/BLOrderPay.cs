/*
 * Two payment endpoints, a barcode payment and a unified order, share one flow. Each reads
 * depot_id and amount from the request, builds a WeiXinHelper with a fixed body text, and calls
 * PayCard with an open DbBase and the request parameters. They differ only in which of auth_code
 * or openid is passed, with the other left empty. A result that is not WeiXinPayEnum.Cuccess
 * yields Success false and the result message; otherwise PayData is serialized to JSON into Data.
 */
using System.Dynamic;

using Cloud.Public.Entity;

using Cloud.Public.BusinessLogic.tools;
using Cloud.WeiXin.Entity;

namespace Cloud.Public.BusinessLogic.system
{
    [ApiAttr("订单支付公共接口")]
    public class BLOrderPay: BaseBusiness
    {
        /// <summary>
        /// 微信条码支付
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.system.weixin.pay", "调用微信支付付款")]
        public CloudDataEntity WeiXinPay()
        {
            CloudDataEntity data = new CloudDataEntity();
            //1、获取主体编号
            string depot_id = self.Get("depot_id").Value;
            string body = "F100订单支付";
            int total_fee = self.Get("amount").AsInt32;
            string auth_code = self.Get("auth_code").Value;
            //调用接口
            using (Cloud.Public.DbBase dataBase = self.GetDbBase())
            {
                // The barcode flow passes auth_code and an empty openid; WeiXinUnifiedOrder does
                // the reverse.
                WeiXinHelper weiXinHelper = new WeiXinHelper(depot_id, body, total_fee, auth_code, "");

                WeiXinPayResult wxQueryDatas = weiXinHelper.PayCard(dataBase,self.Params);

                // Returning inside the using block still disposes dataBase, and Data is left unset
                // on failure.
                if (wxQueryDatas.PayStates != WeiXinPayEnum.Cuccess) 
                {
                    data.Success = false;
                    data.MessageInfo = wxQueryDatas.ResultMessage;
                    return data;
                }
                data.Data = JsonHelper.ModelToJson<WxPayData>(wxQueryDatas.PayData);
            }
            return data;
        }
        /// <summary>
        /// 微信统一支付
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.system.unifiedorder.pay", "调用微信统一订单")]
        public CloudDataEntity WeiXinUnifiedOrder()
        {
            CloudDataEntity data = new CloudDataEntity();
            //1、获取主体编号
            string depot_id = self.Get("depot_id").Value;
            string body = "F100统一订单";
            int total_fee = self.Get("amount").AsInt32;
            string openid = self.Get("openid").Value;

            //调用接口
            using (Cloud.Public.DbBase dataBase = self.GetDbBase())
            {
                // The auth_code is empty here and the openid is filled, which is the mirror of the
                // barcode call above.
                WeiXinHelper weiXinHelper = new WeiXinHelper(depot_id, body, total_fee, "", openid);
                WeiXinPayResult wxQueryDatas = weiXinHelper.PayCard(dataBase,self.Params);
                if (wxQueryDatas.PayStates != WeiXinPayEnum.Cuccess)
                {
                    data.Success = false;
                    data.MessageInfo = wxQueryDatas.ResultMessage;
                    return data;
                }
                data.Data = JsonHelper.ModelToJson<WxPayData>(wxQueryDatas.PayData);
            }

            return data;
        }
    }
}
