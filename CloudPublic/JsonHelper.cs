/*
 * Wraps Json.NET with one shared settings object that every method here uses, so dates are written
 * as yyyy-MM-dd HH:mm:ss and the three writers give identical text. The readers turn blank input
 * into default(T), or into an empty DbObject or DbArray.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Cloud.Public
{
    /// <summary>
    /// JSON 转换（Newtonsoft.Json）
    /// </summary>
    public static class JsonHelper
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd HH:mm:ss",
            DateParseHandling = DateParseHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        public static string ModelToJson<T>(this T model)
        {
            return JsonConvert.SerializeObject(model, Settings);
        }

        public static string AsJson<T>(T model)
        {
            return ModelToJson(model);
        }

        public static string ModelTofastJSON<T>(T model)
        {
            return ModelToJson(model);
        }

        public static T JsonToModel<T>(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        /// <summary>
        /// JSON 对象转 DbObject，空文本为空对象，无法解析时为 null
        /// </summary>
        public static DbObject JsonToDbObject(string json)
        {
            // The JSON literal null also deserializes to null and becomes an empty object; only
            // malformed text, through JsonException, gives null, an exception that JsonToDbArray
            // does not catch.
            try
            {
                return JsonToModel<DbObject>(json) ?? new DbObject();
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// JSON 数组转 DbArray，空文本为空数组
        /// </summary>
        public static DbArray JsonToDbArray(this string json)
        {
            return JsonToModel<DbArray>(json) ?? new DbArray();
        }
    }
}
