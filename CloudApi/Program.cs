/*
 * Hosts the HTTP API. One POST route reads the request body, unwraps the call parameters and hands
 * them to ApiContextHelper, which runs the API named by ApiCode; the result is returned as JSON.
 * Invoke is public and synchronous, so it can also be called without the web host.
 */
using System.IO;
using System.Threading.Tasks;
using Cloud.Public;
using Cloud.Public.Entity;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace CloudApi
{
    /// <summary>
    /// 接口服务：POST /invoke.ashx，信封 {"usersign": ..., "data": CloudParamEntity 的 JSON}，
    /// 按 ApiCode 调度并以 CloudDataEntity 的 JSON 应答。监听设置 ApiBaseUrl 的地址。
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            // The listen address comes from the ApiBaseUrl setting.
            builder.WebHost.UseUrls(ConfigHelper.GetValue("ApiBaseUrl"));
            WebApplication app = builder.Build();
            app.MapPost("/invoke.ashx", async (HttpRequest request) =>
            {
                string body;
                using (StreamReader reader = new StreamReader(request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                // Invoke runs synchronously inside the async handler, and every outcome, including
                // a format error, is sent back as JSON content.
                return Results.Content(Invoke(body), "application/json");
            });
            return app;
        }

        /// <summary>
        /// 处理一个请求信封，返回应答 JSON
        /// </summary>
        public static string Invoke(string body)
        {
            CloudDataEntity res;
            DbObject envelope = JsonHelper.JsonToDbObject(body);
            // data is read as a string and parsed a second time into CloudParamEntity. When the
            // body cannot be read as an envelope, param stays null and the format error is
            // returned.
            CloudParamEntity param = envelope == null ? null : JsonHelper.JsonToModel<CloudParamEntity>(envelope.GetString("data"));
            if (param == null)
            {
                res = new CloudDataEntity { Success = false, MessageInfo = "请求数据格式错误！" };
            }
            else
            {
                // A new ApiContextHelper is created per request and disposed after the call.
                using (ApiContextHelper api = new ApiContextHelper())
                {
                    res = api.Invoke(param.ApiCode, param);
                }
            }
            return JsonHelper.ModelToJson(res);
        }
    }
}
