/*
 * Sends requests to other service endpoints as HTTP POSTs with JSON bodies. The instance Invoke
 * overloads fill the shared _param entity (api code, user sign, user id and name, data), serialize
 * it under "data" next to "usersign", post to the configured ApiBaseUrl plus "/invoke.ashx", and
 * turn a 200 response into a CloudDataEntity. The static post and doPost methods send a prebuilt
 * string to the user book's api_url plus "/form.ashx", optionally on a separate thread;
 * GetJsonParamStr and AddItemsParamStr build such strings. Because _param lives as long as the
 * instance, values set by AddData, AddItem or one Invoke carry into the next Invoke.
 */
using HttpUtilities;
using Cloud.Public;
using Cloud.Public.Entity;
using DotNet.Utilities;
using System;
using System.Text;
using System.Net;

namespace Cloud.Public.BusinessLogic.tools
{
    /// <summary>
    /// 服务调用
    /// </summary>
    public class PostHelper
    {
        /// <summary>
        /// One parameter entity per helper. Each Invoke overwrites its api code and user fields,
        /// but Items only grows, so a helper reused across calls resends every item added so far.
        /// </summary>
        private CloudParamEntity _param = new CloudParamEntity();

        /// <summary>
        /// 参数实体
        /// </summary>
        public CloudParamEntity Params
        {
            get
            {
                return _param;
            }
            set
            {
                _param = value;
            }
        }

        /// <summary>
        /// 获取调用接口一开始
        /// </summary>
        /// <returns>返回调用接口一开始</returns>
        private string getBaseUrl()
        {
            // The returned base is joined directly with "/invoke.ashx" by each Invoke overload.
            string url = ConfigHelper.GetValue("ApiBaseUrl");
            return url;
        }

        /// <summary>
        /// 添加Data数据
        /// </summary>
        public void AddData(String data)
        {
            // Only Invoke(self, api_code) sends this value as is; the other two overloads
            // overwrite Data with their own serialized argument, and that replacement stays for
            // later calls.
            this.Params.Data = data;
        }
        /// <summary>
        /// 添加items数据
        /// </summary>
        public void AddItem(string key, string value)
        {
            // Each call appends a new entry, so a key added twice is sent twice; call this before
            // Invoke, since Invoke reads Items as it stands.
            Params.Items.Add(new CloudParameter(key, value, CloudDataType.String, ""));
        }


        /// <summary>
        /// VIP接口调用
        /// </summary>
        /// <param name="self"></param>
        /// <param name="api_code">调用接口代码</param>
        /// <param name="by_error">是否调用接口出现问题返回错误信息（给使据库平台获取相应信息的，m本身服务器不用）</param>
        public CloudDataEntity Invoke(BaseBusiness self, string api_code, bool by_error = false)
        {
            CloudDataEntity rest = new CloudDataEntity();

            // Calling the same api code as the current request (compared case-insensitively, e.g.
            // "vip.get" vs "VIP.GET") returns a fresh, unfilled entity without posting, which
            // stops an API from invoking itself.
            if (self.Params.ApiCode.ToUpper() == api_code.ToUpper())  //为了判断是否发生死循环
            {
                return rest;
            }
            try
            {
                HttpHelper http = new HttpHelper();
                DbObject obj_send = new DbObject();
                _param.ApiCode = api_code;
                // Missing caller values are replaced by "none" or the internal-interface label, so
                // the remote side always receives non-empty user fields.
                _param.UserSign = string.IsNullOrEmpty(self.Params.UserSign) ? "none" : self.Params.UserSign;
                _param.UserId = string.IsNullOrEmpty(self.UserId) ? "none" : self.UserId;
                _param.UserName = string.IsNullOrEmpty(self.UserName) ? "内部接口" : self.UserName;

                obj_send.Add("usersign", string.IsNullOrEmpty(self.Params.UserSign) ? "none" : self.Params.UserSign);
                // The payload is encoded twice: _param becomes a JSON string, and that string is
                // the value of "data" inside the outer JSON body.
                obj_send.Add("data", JsonHelper.ModelToJson(_param));

                HttpItem item = new HttpItem()
                {
                    URL = getBaseUrl() + "/invoke.ashx",
                    Method = "post",
                    Postdata = JsonHelper.ModelToJson(obj_send),
                    ContentType = "application/json",
                    Timeout = 10000000,
                    ReadWriteTimeout = 10000000
                };

                HttpResult hr = http.GetHtml(item);
                // Only status 200 is parsed. Any other status gives Success false with the
                // server's status description when by_error is true, otherwise a generic message;
                // exceptions, including a failed parse, put the full exception text in
                // MessageInfo.
                if (hr.StatusCode == HttpStatusCode.OK)
                {
                    // The parsed entity replaces rest entirely.
                    rest = JsonHelper.JsonToModel<CloudDataEntity>(hr.Html);
                }
                else
                {
                    rest.Success = false;
                    rest.MessageInfo = by_error ? hr.StatusDescription : "未知错误！";
                }
            }
            catch (Exception ex)
            {
                rest.Success = false;
                rest.MessageInfo = ex.ToString();
            }
            return rest;
        }

        /// <summary>
        /// VIP接口调用（（数据根据dbarray传参的，主要是更新订单详情时的判断，批量）
        /// </summary>
        /// <param name="self"></param>
        /// <param name="api_code">调用接口代码</param>
        /// <param name="arr">根据数据arr参数进行调用</param>
        /// <param name="by_error">是否调用接口出现问题返回错误信息（给使据库平台获取相应信息的，m本身服务器不用）</param>
        public CloudDataEntity Invoke(BaseBusiness self, string api_code, DbArray arr, DbObject obj_user, bool by_error = false)
        {
            CloudDataEntity rest = new CloudDataEntity();

            if (self.Params.ApiCode.ToUpper() == api_code.ToUpper())  //为了判断是否发生死循环
            {
                return rest;
            }
            try
            {
                HttpHelper http = new HttpHelper();
                DbObject obj_send = new DbObject();
                _param.ApiCode = api_code;
                // Unlike the first overload there is no "none" fallback, and the user id and name
                // come from obj_user's "UserId" and "UserName" fields rather than from self.
                _param.UserSign = self.Params.UserSign;
                _param.UserId = obj_user.GetString("UserId");
                _param.UserName = obj_user.GetString("UserName");
                // The array is serialized into Data, replacing any value set by AddData on this
                // instance.
                _param.Data = JsonHelper.ModelToJson(arr);

                obj_send.Add("usersign", self.Params.UserSign);
                obj_send.Add("data", JsonHelper.ModelToJson(_param));

                HttpItem item = new HttpItem()
                {
                    URL = getBaseUrl() + "/invoke.ashx",
                    Method = "post",
                    Postdata = JsonHelper.ModelToJson(obj_send),
                    ContentType = "application/json",
                    Timeout = 10000000,
                    ReadWriteTimeout = 10000000
                };

                HttpResult hr = http.GetHtml(item);
                if (hr.StatusCode == HttpStatusCode.OK)
                {
                    rest = JsonHelper.JsonToModel<CloudDataEntity>(hr.Html);
                }
                else
                {
                    rest.Success = false;
                    rest.MessageInfo = by_error ? hr.StatusDescription : "未知错误！";
                }
            }
            catch (Exception ex)
            {
                rest.Success = false;
                rest.MessageInfo = ex.ToString();
            }
            return rest;
        }

        /// <summary>
        /// VIP接口调用（数据根据dbarray传参的，主要是更新订单详情时的判断）
        /// </summary>
        /// <param name="self"></param>
        /// <param name="api_code">调用接口代码</param>
        /// <param name="obj">根据数据obj参数进行调用</param>
        /// <param name="by_error">是否调用接口出现问题返回错误信息（给使据库平台获取相应信息的，m本身服务器不用）</param>
        public CloudDataEntity Invoke(BaseBusiness self, string api_code, DbObject obj, DbObject obj_user, bool by_error = false)
        {
            CloudDataEntity rest = new CloudDataEntity();

            if (self.Params.ApiCode.ToUpper() == api_code.ToUpper())  //为了判断是否发生死循环
            {
                return rest;
            }
            try
            {
                HttpHelper http = new HttpHelper();
                DbObject obj_send = new DbObject();
                _param.ApiCode = api_code;
                _param.UserSign = self.Params.UserSign;
                _param.UserId = obj_user.GetString("UserId");
                _param.UserName = obj_user.GetString("UserName");
                // Same flow as the array overload, with a single object serialized into Data.
                _param.Data = JsonHelper.ModelToJson(obj);

                obj_send.Add("usersign", self.Params.UserSign);
                obj_send.Add("data", JsonHelper.ModelToJson(_param));

                HttpItem item = new HttpItem()
                {
                    URL = getBaseUrl() + "/invoke.ashx",
                    Method = "post",
                    Postdata = JsonHelper.ModelToJson(obj_send),
                    ContentType = "application/json",
                    Timeout = 10000000,
                    ReadWriteTimeout = 10000000
                };

                HttpResult hr = http.GetHtml(item);

                if (hr.StatusCode == HttpStatusCode.OK)
                {
                    rest = JsonHelper.JsonToModel<CloudDataEntity>(hr.Html);
                }
                else
                {
                    rest.Success = false;
                    rest.MessageInfo = by_error ? hr.StatusDescription : "未知错误！";
                }
            }
            catch (Exception ex)
            {
                rest.Success = false;
                rest.MessageInfo = ex.ToString();
            }
            return rest;
        }

        /// <summary>
        /// When async is false, the result of doPost is returned. When it is true, doPost runs on a
        /// new thread, its result is dropped, any exception is only logged, and the caller gets an
        /// empty entity at once. A new Thread is foreground by default, so it can keep the process
        /// alive until the post finishes.
        /// </summary>
        public static CloudDataEntity post(BaseBusiness self, String args, bool async)
        {
            var rest = new CloudDataEntity();
            if (!async)
            {
                rest = doPost(self, args);
            }
            else
            {
                var th = new System.Threading.Thread(() =>
                {
                    try
                    {
                        var r = doPost(self, args);
                    }
                    catch (Exception ex)
                    {
                        LogHelper2.AddSysLog("异步调用错误", ex.ToString(), "", 1);
                    }
                });
                th.Start();
            }
            return rest;
        }

        /// <summary>
        /// Unlike Invoke, this sends args unchanged and catches no exceptions, so failures reach
        /// the synchronous caller or the thread's catch in post.
        /// </summary>
        private static CloudDataEntity doPost(BaseBusiness self, String args)
        {
            var rest = new CloudDataEntity();
            HttpHelper http = new HttpHelper();

            HttpItem item = new HttpItem()
            {
                URL = self.UserBook.GetString("api_url") + "/form.ashx",
                Method = "post",
                Postdata = args,
                ContentType = "application/json",
                Timeout = 10000000,
                ReadWriteTimeout = 10000000
            };
            // The target URL is written to the system log on every call, before the request is
            // sent.
            LogHelper2.AddSysLog("URI错误", self.UserBook.GetString("api_url") + "/form.ashx", "", 1);

            HttpResult hr = http.GetHtml(item);
            if (hr.StatusCode == HttpStatusCode.OK)
            {
                rest = JsonHelper.JsonToModel<CloudDataEntity>(hr.Html);
            }
            else
            {
                // Any non-200 status reports the server's status description.
                rest.Success = false;
                rest.MessageInfo = hr.StatusDescription;
            }

            return rest;
        }

        /// <summary>
        /// Appends a raw {Key, Value, DataType 0, Tag ""} object, the same four fields AddItem
        /// fills, for building the items of a GetJsonParamStr string.
        /// </summary>
        public static void AddItemsParamStr(DbArray items, string key, object value)
        {
            DbObject obj = new DbObject();
            obj.Set("Key", key);
            obj.Set("Value", value);
            obj.Set("DataType", 0);
            obj.Set("Tag", "");
            items.Add(obj);
        }

        /// <summary>
        /// Builds the parameter envelope by hand: user fields from self.Params, data serialized
        /// into a nested JSON string, status None, paging set to 0, and items inserted unchanged.
        /// The result is the kind of string post expects.
        /// </summary>
        public static string GetJsonParamStr(BaseBusiness self, string apicode, DbObject data, DbArray items)
        {
            DbObject param = new DbObject();

            param.Set("usersign", self.Params.UserSign);
            param.Set("UserId", self.Params.UserId);
            param.Set("UserName", self.Params.UserName);
            param.Set("Status", (int)CloudDataStatus.None);
            param.Set("Data", JsonHelper.ModelToJson(data));
            param.Set("ApiCode", apicode);
            param.Set("PageIndex", 0);
            param.Set("PageSize", 0);
            param.Set("Items", items);

            return JsonHelper.ModelToJson(param);
        }

        /// <summary>
        /// Same envelope as the DbObject overload, with an array as the data.
        /// </summary>
        public static string GetJsonParamStr(BaseBusiness self, string apicode, DbArray data, DbArray items)
        {
            DbObject param = new DbObject();

            param.Set("usersign", self.Params.UserSign);
            param.Set("UserId", self.Params.UserId);
            param.Set("UserName", self.Params.UserName);
            param.Set("Status", (int)CloudDataStatus.None);
            param.Set("Data", JsonHelper.ModelToJson(data));
            param.Set("ApiCode", apicode);
            param.Set("PageIndex", 0);
            param.Set("PageSize", 0);
            param.Set("Items", items);

            return JsonHelper.ModelToJson(param);
        }

    }
}
