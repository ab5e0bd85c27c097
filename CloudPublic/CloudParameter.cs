/*
 * Holds one named parameter as a string and converts it only when read. The As* properties and To*
 * methods parse Value through DbObject's static converters or JsonHelper. The As* properties are
 * marked JsonIgnore, so serialisation writes Key, Value, DataType and Comment.
 */
using System;
using Newtonsoft.Json;

namespace Cloud.Public
{
    /// <summary>
    /// 接口参数：键、值（字符串）及其类型转换
    /// </summary>
    public class CloudParameter
    {
        public string Key { get; set; } = "";
        public string Value { get; set; } = "";
        public CloudDataType DataType { get; set; } = CloudDataType.String;
        public string Comment { get; set; } = "";

        public CloudParameter()
        {
        }

        public CloudParameter(string key, string value)
        {
            Key = key;
            // A null value becomes an empty string, so a constructed parameter starts with a
            // non-null Value, though the setter itself accepts null.
            Value = value ?? "";
        }

        public CloudParameter(string key, string value, CloudDataType dataType, string comment)
            : this(key, value)
        {
            DataType = dataType;
            Comment = comment;
        }

        [JsonIgnore]
        public string AsString { get { return Value; } }
        [JsonIgnore]
        public int AsInt32 { get { return ToInt32(); } }
        [JsonIgnore]
        public bool AsBoolean { get { return ToBool(); } }
        [JsonIgnore]
        public DateTime AsDateTime { get { return ToDateTime(); } }
        /// <summary>
        /// Calls JsonHelper.JsonToDbObject on every read; the result is not cached.
        /// </summary>
        [JsonIgnore]
        public DbObject AsDbObject { get { return JsonHelper.JsonToDbObject(Value); } }

        public int ToInt32()
        {
            return DbObject.ToInt32(Value);
        }

        public decimal ToDecimal()
        {
            return DbObject.ToDecimal(Value);
        }

        public bool ToBool()
        {
            return DbObject.ToBoolean(Value);
        }

        public DateTime ToDateTime()
        {
            return DbObject.ToDateTime(Value);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
