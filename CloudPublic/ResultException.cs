/*
 * Carries a business error's message and an optional numeric Code; the message-only constructor
 * leaves Code at 0.
 */
using System;

namespace Cloud.Public
{
    /// <summary>
    /// 业务异常：接口调用以 Success = false 和此消息应答
    /// </summary>
    public class ResultException : Exception
    {
        public int Code { get; set; }

        public ResultException(string message) : base(message)
        {
        }

        public ResultException(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}
