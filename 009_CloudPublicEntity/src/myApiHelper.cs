/*
 * Builds a call to the remote API. Add and the JSON overload of Post accumulate parameters in one
 * CloudParamEntity, and Post wraps them with a fixed user identity, posts them as JSON to
 * ApiBaseUrl/invoke.ashx and turns the reply into a CloudDataEntity. Failures after the URL check
 * come back as Success = false rather than as exceptions.
 */
using System;
using System.Text;
using Cloud.Public;
using HttpUtilities;
using System.Net;

namespace Cloud.Public.Entity
{
    public class myApiHelper : IDisposable
    {
        CloudParamEntity param = new CloudParamEntity();
        string api_url = "";
        public myApiHelper()
        {
            api_url = ConfigHelper.GetValue("ApiBaseUrl");
        }
        public void Add(string key, object value)
        {
            // Parameters accumulate for the helper's lifetime, so a second Post resends those
            // added earlier; a null value throws here.
            param.Items.Add(new CloudParameter(key, value.ToString()));
        }
        public CloudDataEntity Post(string api_code)
        {
            CloudDataEntity cde = new CloudDataEntity();
            if (string.IsNullOrWhiteSpace(api_url))
            {
                throw new Exception("未指定 ApiBaseUrl 接口请求地址！");
            }
            try
            {
                HttpHelper http = new HttpHelper();
                DbObject json = new DbObject();
                param.ApiCode = api_code;
                param.UserSign = "F100_INVOKE_APICODE_HTTP_POST";
                param.UserId = "0000";
                param.UserName = "管理员";
                json.Add("usersign", param.UserSign);
                // The body is {usersign, data}, where data is the whole parameter entity
                // serialized to a JSON string, so the parameters travel as JSON nested inside a
                // string.
                json.Add("data", JsonHelper.AsJson(param));
                HttpItem item = new HttpItem()
                {
                    URL = api_url + "/invoke.ashx",
                    Method = "post",
                    Postdata = JsonHelper.AsJson(json),
                    ContentType = "application/json",
                    Timeout = 10000000,
                    ReadWriteTimeout = 10000000
                };
                //请求数据    

                HttpResult result = http.GetHtml(item);
                // Only 200 OK is parsed; any other status keeps the default entity and uses the
                // status description as its message.
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    cde = JsonHelper.JsonToModel<CloudDataEntity>(result.Html);
                    return cde;
                }
                else
                {
                    cde.Success = false;
                    cde.MessageInfo = result.StatusDescription;
                    return cde;
                }
            }
            catch (Exception ex)
            {
                cde.Success = false;
                cde.MessageInfo = ex.ToString();
                return cde;
            }
        }


        public CloudDataEntity Post(string api_code, string objectJson)
        {
            DbObject json = JsonHelper.JsonToDbObject(objectJson);
            foreach (var item in json.Keys)
            {
                // Only top-level keys are copied, each as a string through param.Set, before the
                // call goes to Post.
                param.Set(item, json.GetString(item));
            }
            return Post(api_code);
        }


        public void Dispose()
        {
        }
    }
}
