/*
 * Holds one row as a case-insensitive map whose typed getters never throw on missing or malformed
 * data. Each getter reads through GetValue, which unwraps a JValue and turns DBNull into null. The
 * value then goes to the static To... converters, which render it as invariant text with ToText,
 * reparse it, and fall back to "", 0, false or DateTime.MinValue. GetArray reads the raw entry
 * instead, so an existing DbArray or JArray is used before any text parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Cloud.Public
{
    /// <summary>
    /// 一行数据：键（不分大小写）到值；取值时缺少的键与 DBNull 视为空值
    /// </summary>
    public class DbObject : Dictionary<string, object>
    {
        public DbObject() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public DbObject(string key, object value) : this()
        {
            this[key] = value;
        }

        /// <summary>
        /// Entries are copied through the indexer into the case-insensitive store, so keys
        /// differing only in case collapse and the later one wins; a null source gives an empty
        /// object.
        /// </summary>
        public DbObject(IDictionary<string, object> data) : this()
        {
            if (data != null)
            {
                foreach (var item in data)
                {
                    this[item.Key] = item.Value;
                }
            }
        }

        /// <summary>
        /// 取值，缺少的键为 null
        /// </summary>
        public new object this[string key]
        {
            // Hides the base indexer, which throws KeyNotFoundException for a missing key; the
            // hiding applies only through a DbObject-typed reference, not through Dictionary or
            // IDictionary.
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>
        /// 加入或覆盖一个键
        /// </summary>
        public new void Add(string key, object value)
        {
            base[key] = value;
        }

        public void Set(string key, object value)
        {
            base[key] = value;
        }

        public bool IsEmpty()
        {
            return Count == 0;
        }

        /// <summary>
        /// 缺少、null 或空文本
        /// </summary>
        public bool IsNullOrEmpty(string key)
        {
            // Whitespace-only text is not empty here, since GetString does not trim.
            return string.IsNullOrEmpty(GetString(key));
        }

        public object GetValue(string key)
        {
            object value = this[key];
            if (value is JValue)
            {
                value = ((JValue)value).Value;
            }
            return value == DBNull.Value ? null : value;
        }

        public string GetString(string key)
        {
            return ToText(GetValue(key));
        }

        public int GetInt32(string key)
        {
            return ToInt32(GetValue(key));
        }

        /// <summary>
        /// The decimal-to-long cast truncates toward zero (12.7 gives 12, where GetInt32 gives 13)
        /// and throws OverflowException beyond the Int64 range.
        /// </summary>
        public long GetInt64(string key)
        {
            return (long)ToDecimal(GetValue(key));
        }

        public decimal GetDecimal(string key)
        {
            return ToDecimal(GetValue(key));
        }

        /// <summary>
        /// Goes through decimal, so a double outside decimal's range, e.g. 1E+300, fails to parse
        /// and reads as 0.
        /// </summary>
        public double GetDouble(string key)
        {
            return (double)ToDecimal(GetValue(key));
        }

        public bool GetBoolean(string key)
        {
            return ToBoolean(GetValue(key));
        }

        public DateTime GetDateTime(string key)
        {
            return ToDateTime(GetValue(key));
        }

        /// <summary>
        /// 取子数组：DbArray、JSON 数组或 JSON 文本
        /// </summary>
        public DbArray GetArray(string key)
        {
            object value = this[key];
            if (value is DbArray)
            {
                return (DbArray)value;
            }
            if (value is JArray)
            {
                return ((JArray)value).ToObject<DbArray>(JsonHelper.Serializer);
            }
            string text = GetString(key);
            return string.IsNullOrWhiteSpace(text) ? new DbArray() : JsonHelper.JsonToDbArray(text);
        }

        public string AsJson()
        {
            return JsonHelper.AsJson(this);
        }

        internal static string ToText(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return "";
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static decimal ToDecimal(object value)
        {
            // Without this, ToText would give the member name, which fails to parse and yields 0.
            if (value is Enum)
            {
                return Convert.ToInt64(value);
            }
            string text = ToText(value).Trim();
            decimal result;
            // NumberStyles.Any also takes thousands separators, parentheses and exponents: "1,234"
            // gives 1234, "(5)" gives -5 and "1e3" gives 1000.
            return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0m;
        }

        /// <summary>
        /// 四舍五入取整；超出 Int32 范围时为 0
        /// </summary>
        internal static int ToInt32(object value)
        {
            // Halves round away from zero (2.5 gives 3, -2.5 gives -3), where Math.Round's default
            // rounds to even (2.5 gives 2); 3000000000 is out of range and gives 0.
            decimal result = Math.Round(ToDecimal(value), MidpointRounding.AwayFromZero);
            return result < int.MinValue || result > int.MaxValue ? 0 : (int)result;
        }

        internal static bool ToBoolean(object value)
        {
            if (value is bool)
            {
                return (bool)value;
            }
            string text = ToText(value).Trim();
            bool result;
            if (bool.TryParse(text, out result))
            {
                return result;
            }
            // Text that bool.TryParse rejects counts as true only when it is a nonzero number: "2"
            // gives true, while "0.0" and "yes" give false.
            return ToDecimal(text) != 0m;
        }

        internal static DateTime ToDateTime(object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            // Null, empty or unparsable text gives DateTime.MinValue.
            return DateTime.TryParse(ToText(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }
    }
}
