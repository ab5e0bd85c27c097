/*
 * A list of DbObject rows, as built by DbFactory.Query. It adds helpers to test for emptiness,
 * serialise to JSON and pull one column out of every row.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cloud.Public
{
    /// <summary>
    /// 多行数据
    /// </summary>
    public class DbArray : List<DbObject>
    {
        public DbArray()
        {
        }

        public DbArray(IEnumerable<DbObject> items) : base(items)
        {
        }

        public bool IsEmpty()
        {
            return Count == 0;
        }

        public string AsJson()
        {
            return JsonHelper.AsJson(this);
        }

        /// <summary>
        /// 各行某一列的值
        /// </summary>
        public T[] AsArray<T>(string key)
        {
            // Each row's value goes through Convert.ChangeType. When GetValue returns null,
            // default(T) is converted instead, so for int that row gives 0. A value that cannot be
            // converted throws.
            return this.Select(item => (T)System.Convert.ChangeType(item.GetValue(key) ?? default(T), typeof(T))).ToArray();
        }
    }
}
