using System;
using StackExchange.Redis;

namespace Cloud.Public
{
    /// <summary>
    /// Redis 缓存（设置 RedisServerUrl，默认 127.0.0.1:6379）
    /// </summary>
    public class RedisHelper : IDisposable
    {
        private static readonly object Sync = new object();
        private static ConnectionMultiplexer _redis;

        private static IDatabase Db
        {
            get
            {
                lock (Sync)
                {
                    if (_redis == null || !_redis.IsConnected)
                    {
                        string url = ConfigHelper.GetValue("RedisServerUrl");
                        _redis = ConnectionMultiplexer.Connect(string.IsNullOrEmpty(url) ? "127.0.0.1:6379" : url);
                    }
                    return _redis.GetDatabase();
                }
            }
        }

        public bool ExistsKey(string key)
        {
            return Db.KeyExists(key);
        }

        public string GetString(string key)
        {
            return Db.StringGet(key);
        }

        /// <summary>
        /// 存值，expiry 为秒
        /// </summary>
        public bool Set<T>(string key, T value, int expiry)
        {
            // Strings are stored as they are and anything else as JSON: Set of the text 5 and of
            // the number 5 both store 5, while SetObject of the text 5 stores it wrapped in
            // quotes.
            string text = value is string ? value as string : JsonHelper.ModelToJson(value);
            return Db.StringSet(key, text, TimeSpan.FromSeconds(expiry));
        }

        public bool SetObject<T>(string key, T value, int expiry)
        {
            return Db.StringSet(key, JsonHelper.ModelToJson(value), TimeSpan.FromSeconds(expiry));
        }

        public T GetObject<T>(string key)
        {
            // A missing key reads as null text, which JsonToModel turns into default(T).
            return JsonHelper.JsonToModel<T>(GetString(key));
        }

        public bool Remove(string key)
        {
            return Db.KeyDelete(key);
        }

        public void Dispose()
        {
        }
    }
}
