/*
 * Plain data carriers for interface calls. CloudDataEntity holds a call's outcome, message,
 * payload, counts and memory-table fields. CloudAssemblyEntity names the DLL, class and method
 * behind an interface, with a flag for logging. Neither type holds logic, and their string members
 * start empty rather than null.
 */
using System.Collections.Generic;

namespace Cloud.Public
{
    /// <summary>
    /// 接口应答实体
    /// </summary>
    public class CloudDataEntity
    {
        /// <summary>
        /// Defaults to true, so a reply counts as successful unless code sets it to false.
        /// </summary>
        public bool Success { get; set; } = true;
        public string MessageInfo { get; set; } = "";
        public string Data { get; set; } = "";
        public int Tag { get; set; }
        public int RecordCount { get; set; }
        public string Value { get; set; } = "";
        /// <summary>
        /// Unlike the string members, this list has no initializer and starts as null.
        /// </summary>
        public List<MemTableFieldEntity> Fields { get; set; }
    }

    /// <summary>
    /// 接口程序集描述：DLL、类、方法
    /// </summary>
    public class CloudAssemblyEntity
    {
        public bool Success { get; set; }
        public string MessageInfo { get; set; } = "";
        public string DllName { get; set; } = "";
        public string ClassName { get; set; } = "";
        public string MethodName { get; set; } = "";
        public bool No_Log { get; set; }
    }
}
