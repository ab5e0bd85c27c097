/*
 * Reads a key from appSettings, returning an empty string instead of null when the key is absent.
 */
using System.Configuration;

namespace Cloud.Public
{
    /// <summary>
    /// appSettings 配置读取
    /// </summary>
    public static class ConfigHelper
    {
        public static string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}
