/*
 * Attribute that marks a class with an API group name, or a method with an API code and name.
 */
using System;

namespace Cloud.Public
{
    /// <summary>
    /// 接口标记：类上为接口分组名，方法上为接口编号与名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class ApiAttr : Attribute
    {
        public string ApiCode { get; set; } = "";
        public string ApiName { get; set; } = "";

        /// <summary>
        /// Leaves ApiCode empty; this form serves the class-level group name.
        /// </summary>
        public ApiAttr(string apiName)
        {
            ApiName = apiName;
        }

        public ApiAttr(string apiCode, string apiName)
        {
            ApiCode = apiCode;
            ApiName = apiName;
        }
    }
}
