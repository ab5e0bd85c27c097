/*
 * Lists an enum's members as value, name and text entries by reflection, and maps a value back to
 * a member name. The same file holds DbAny, which opens a DbFactory on a connection string named
 * in settings, and RdsCheckHelper, which marks a key in Redis for 10 seconds as a short-lived
 * lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Cloud.Public
{
    /// <summary>
    /// 枚举项：值、成员名、说明
    /// </summary>
    public class EnumBaseEntity
    {
        public int value { get; set; }
        public string name { get; set; } = "";
        public string text { get; set; } = "";
    }

    /// <summary>
    /// 枚举的项列表与成员名
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 各成员的值、名称与 Description（没有时为名称）；有 Description 的枚举只列出带 Description 的成员，
        /// 别名不另列
        /// </summary>
        public static List<EnumBaseEntity> QueryEnumItemList<T>() where T : struct, Enum
        {
            List<EnumBaseEntity> list = new List<EnumBaseEntity>();
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static);
            // When any Description is present, undescribed members drop out: for EnumUserType only
            // sa, Plat, Client, Objects, 营业员, Customer and Public are listed, one per value from 0
            // to 6, while Lord, 供应商, Agent and the other aliases are skipped.
            bool described = Array.Exists(fields, f => f.IsDefined(typeof(DescriptionAttribute)));
            foreach (FieldInfo field in fields)
            {
                DescriptionAttribute description = field.GetCustomAttribute<DescriptionAttribute>();
                if (described && description == null)
                {
                    continue;
                }
                list.Add(new EnumBaseEntity
                {
                    value = Convert.ToInt32(field.GetValue(null)),
                    name = field.Name,
                    text = description == null ? field.Name : description.Description,
                });
            }
            return list;
        }

        /// <summary>
        /// 值的成员名，未定义的值为空
        /// </summary>
        public static string GetField(Enum value)
        {
            // When several members share a value, as in EnumUserType, which of the names
            // Enum.GetName returns is not fixed, so the result should not be compared with one
            // particular alias.
            return Enum.GetName(value.GetType(), value) ?? "";
        }
    }

    /// <summary>
    /// 由设置中指定名称的连接字符串打开的数据库
    /// </summary>
    public class DbAny : DbFactory
    {
        public DbAny(string configKey) : base(ConfigHelper.GetValue(configKey), "")
        {
        }
    }

    /// <summary>
    /// 以 Redis 键做 10 秒的处理锁
    /// </summary>
    public static class RdsCheckHelper
    {
        public static bool ExistsLockValue(string key)
        {
            using (RedisHelper redis = new RedisHelper())
            {
                return redis.ExistsKey(key);
            }
        }

        public static void LockValue(string key, string value)
        {
            using (RedisHelper redis = new RedisHelper())
            {
                // The expiry is in seconds, and setting the key again overwrites the value and
                // restarts the 10 seconds.
                redis.Set(key, value, 10);
            }
        }
    }
}
