/*
 * Reads environment settings through ConfigHelper and derives database names, unique identifiers,
 * a timestamp and the program directory from them. PowerDB and TempDB come straight from
 * appSettings keys. MasterDB, StockDB and DbHelper2's label database all reuse the Initial Catalog
 * of the DbBase connection string. A missing key reads as an empty string.
 */
using System;
using System.Data.SqlClient;
using System.IO;

namespace Cloud.Public
{
    /// <summary>
    /// 运行环境：设置、数据库名、编号与程序目录
    /// </summary>
    public static class CloudHelper
    {
        public static string GetAppConfig(string key)
        {
            return ConfigHelper.GetValue(key);
        }

        /// <summary>
        /// 设置 DbBase 连接字符串中的数据库名
        /// </summary>
        public static string BaseDB()
        {
            // An empty DbBase setting gives an empty InitialCatalog, while a malformed one makes
            // SqlConnectionStringBuilder throw.
            return new SqlConnectionStringBuilder(ConfigHelper.GetValue("DbBase")).InitialCatalog;
        }

        /// <summary>
        /// 主控数据库（plat_*）：DbBase 连接的数据库
        /// </summary>
        public static string MasterDB()
        {
            return BaseDB();
        }

        public static string PowerDB()
        {
            return ConfigHelper.GetValue("PowerDB");
        }

        public static string TempDB()
        {
            return ConfigHelper.GetValue("TempDB");
        }

        public static string StockDB()
        {
            return BaseDB();
        }

        /// <summary>
        /// 临时库中一个新表名
        /// </summary>
        public static string TempTable()
        {
            // With TempDB set to "tmpdb" this gives "tmpdb.dbo.tmp_" followed by 32 hex digits,
            // since format N drops the hyphens.
            return TempDB() + ".dbo.tmp_" + Guid.NewGuid().ToString("N");
        }

        public static string NewId()
        {
            // Default GUID format, 36 characters with hyphens, unlike TempTable's N format.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 当前时刻的毫秒时间戳
        /// </summary>
        public static long DateTimestamp2()
        {
            return DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// 各部分 DLL 所在目录（启动程序的输出目录）
        /// </summary>
        public static string LibraryDirectory()
        {
            // The trailing separator is stripped, so callers append their own separator before a
            // file name.
            return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }
    }

    /// <summary>
    /// 标签数据库
    /// </summary>
    public static class DbHelper2
    {
        /// <summary>
        /// 标签数据库名：没有单独的标签库时为基础数据库
        /// </summary>
        public static string GetDbLabelName()
        {
            return CloudHelper.BaseDB();
        }
    }
}
