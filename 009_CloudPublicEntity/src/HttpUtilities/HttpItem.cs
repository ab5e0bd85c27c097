/*
 * HttpItem describes an HTTP request, HttpHelper.GetHtml sends it, and HttpResult carries back the
 * status and body text. Transport failures reported as HttpRequestException become a result
 * instead of an exception.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace HttpUtilities
{
    /// <summary>
    /// 一次 HTTP 请求的参数
    /// </summary>
    public class HttpItem
    {
        public string URL { get; set; } = "";
        public string Method { get; set; } = "GET";
        public string Postdata { get; set; } = "";
        public string ContentType { get; set; } = "text/html";
        /// <summary>
        /// 毫秒
        /// </summary>
        public int Timeout { get; set; } = 100000;
        public int ReadWriteTimeout { get; set; } = 30000;
    }

    /// <summary>
    /// HTTP 应答
    /// </summary>
    public class HttpResult
    {
        public string Html { get; set; } = "";
        public HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; } = "";
    }

    /// <summary>
    /// 发送 HTTP 请求（System.Net.Http）
    /// </summary>
    public class HttpHelper
    {
        public HttpResult GetHtml(HttpItem item)
        {
            HttpResult result = new HttpResult();
            try
            {
                // A new HttpClient is created per call, with Timeout taken from the item: the
                // default of 100000 ms is 100 seconds.
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(item.Timeout) })
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(item.Method.ToUpperInvariant()), item.URL))
                {
                    // Any method other than GET, not only POST, sends Postdata as a UTF-8 body
                    // with the item's content type.
                    if (request.Method != HttpMethod.Get)
                    {
                        request.Content = new StringContent(item.Postdata ?? "", Encoding.UTF8, item.ContentType);
                    }
                    // Sends synchronously. A non-success status does not throw, so the caller must
                    // check StatusCode.
                    using (HttpResponseMessage response = client.Send(request))
                    {
                        result.StatusCode = response.StatusCode;
                        result.StatusDescription = response.ReasonPhrase;
                        result.Html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                // When the exception carries no status, the result reports NotFound, and Html
                // stays empty.
                result.StatusCode = ex.StatusCode ?? HttpStatusCode.NotFound;
                result.StatusDescription = ex.Message;
            }
            return result;
        }
    }
}
