using System.Linq;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 字符串处理帮助类
    /// </summary>
    public static class sfStringHelper
    {
        /// <summary>
        /// 获取DbArry中指定字段名的字符串组合
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="key"></param>
        /// <param name="joinstr"></param>
        /// <returns></returns>
        public static string GetArrayJoinStr(DbArray arr, string key, string joinstr = ",")
        {
            // Joins the key's values in array order. With the default separator, the values a, b
            // and c give "a,b,c".
            var str = string.Join(joinstr, arr.AsArray<string>(key));
            return str;
        }
    }
}
