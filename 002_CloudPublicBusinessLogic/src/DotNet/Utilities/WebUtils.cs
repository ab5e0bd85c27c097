using System;

namespace DotNet.Utilities
{
    /// <summary>
    /// No values are assigned, so String is 0 and is the default for this enum and for PostDataType
    /// and ResultType below. Inserting a member ahead of an existing one renumbers every member
    /// after it.
    /// </summary>
    public enum ResultCookieType
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        String,
        /// <summary>
        /// Cookie Collection
        /// </summary>
        CookieCollection
    }
    /// <summary>
    /// 提交数据时用到的HTTP传输方式
    /// </summary>
    public enum PostDataType
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        String,
        /// <summary>
        /// 字节类型
        /// </summary>
        Byte,
        /// <summary>
        /// 文件路径
        /// </summary>
        FilePath
    }
    /// <summary>
    /// 返回类型
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        String,
        /// <summary>
        /// 字节类型
        /// </summary>
        Byte
    }
}
