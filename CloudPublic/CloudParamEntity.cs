/*
 * Carries one interface call's context: the caller, the account-set database names, free-form
 * parameters and data-permission flags. Parameters live in Items. Get, the indexer and
 * CheckParameter look them up by key case-insensitively, and Set updates an entry in place or
 * appends one. The Get* permission methods build SQL subqueries over a per-user permission table
 * in the power database. That database is taken from PowerDb_name, or from configuration when
 * PowerDb_name is empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Cloud.Public
{
    /// <summary>
    /// 接口调用参数：调用者、帐套数据库、参数列表与数据权限
    /// </summary>
    public class CloudParamEntity
    {
        public string ApiCode { get; set; } = "";
        public string UserSign { get; set; } = "";
        public string UserId { get; set; } = "";
        public string UserName { get; set; } = "";
        public string User_Id { get; set; } = "";
        public EnumUserType UserType { get; set; }
        public string Depot_Id { get; set; } = "";
        public string Parent_Id { get; set; } = "";
        public int MenuId { get; set; }
        public int PageIndex { get; set; }
        public string Data { get; set; } = "";
        public List<CloudParameter> Items { get; set; } = new List<CloudParameter>();
        public DbObject SystemParams { get; set; } = new DbObject();
        public DbObject UserInfo { get; set; } = new DbObject();
        public DbObject UserParams { get; set; } = new DbObject();
        public DbObject UserBook { get; set; } = new DbObject();
        public string OrderId { get; set; } = "";
        public string auth_key { get; set; } = "";

        /// <summary>
        /// Per-call database names read by the DbFactory subclasses. DbMaster, DbPower and DbTemp
        /// fall back to configuration when their name is empty.
        /// </summary>
        public string BaseDb_name { get; set; } = "";
        public string MasterDb_name { get; set; } = "";
        public string PowerDb_name { get; set; } = "";
        public string TempDb_name { get; set; } = "";
        public string LogDb_name { get; set; } = "";
        public string StockDb_name { get; set; } = "";
        public string ReportDb_name { get; set; } = "";
        public string LabelDb_name { get; set; } = "";

        public bool byCheckDepot { get; set; }
        public bool byCheckGetdpt { get; set; }
        public bool byCheckSetdpt { get; set; }
        public bool byCheckMerchant { get; set; }
        public bool byCheckSupplier { get; set; }
        public bool byCheckStyle { get; set; }

        /// <summary>
        /// Indexer form of Get, so a missing key also yields an empty-valued parameter here.
        /// </summary>
        [JsonIgnore]
        public CloudParameter this[string key]
        {
            get { return Get(key); }
        }

        /// <summary>
        /// 取参数，不存在时为空值参数
        /// </summary>
        public CloudParameter Get(string key)
        {
            // Linear scan; with duplicate keys the first match wins. The parameter returned on a
            // miss is never added to Items, so changing it does not affect this entity.
            foreach (CloudParameter item in Items)
            {
                if (string.Equals(item.Key, key, System.StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return new CloudParameter(key, "");
        }

        public void Set(string key, object value)
        {
            Set(key, value, CloudDataType.String);
        }

        /// <summary>
        /// 设置参数，已存在时覆盖其值
        /// </summary>
        public void Set(string key, object value, CloudDataType dataType)
        {
            // The value is stored as text in invariant culture, so 1.5m becomes "1.5" under any
            // locale, and null becomes an empty string.
            string text = value == null ? "" : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            // Matching is case-insensitive, as in Get. Set("userid", ...) therefore overwrites an
            // existing "UserId" entry, keeping its key spelling and Comment.
            foreach (CloudParameter item in Items)
            {
                if (string.Equals(item.Key, key, System.StringComparison.OrdinalIgnoreCase))
                {
                    item.Value = text;
                    item.DataType = dataType;
                    return;
                }
            }
            Items.Add(new CloudParameter(key, text, dataType, ""));
        }

        /// <summary>
        /// 参数存在且有值
        /// </summary>
        public bool CheckParameter(string key)
        {
            // A missing key and a key with an empty value both give false.
            return !string.IsNullOrEmpty(Get(key).Value);
        }

        /// <summary>
        /// Each wrapper passes a fixed permission-table prefix to PowerSql.
        /// </summary>
        public string GetDepot(int selection, string where) { return PowerSql("power_dpt", selection, where); }
        public string GetSetdpt(int selection, string where) { return PowerSql("power_setdpt", selection, where); }
        public string GetGetdpt(int selection, string where) { return PowerSql("power_getdpt", selection, where); }
        public string GetOutdpt(int selection, string where) { return PowerSql("power_outdpt", selection, where); }
        public string GetMerchant(int selection, string where) { return PowerSql("power_jms", selection, where); }
        public string GetSupplier(int selection, string where) { return PowerSql("power_supp", selection, where); }
        public string GetStyle(int selection, string where) { return PowerSql("power_sty", selection, where); }

        /// <summary>
        /// 数据权限子查询：用户的权限表中可访问（且选中）的编号
        /// </summary>
        private string PowerSql(string table, int selection, string where)
        {
            // Example: with PowerDb_name "pw", UserId "u1", table power_dpt, selection 1 and where
            // "d.id" the result is "select power.id from pw.dbo.power_dptu1 as power where access
            // = 1 and selection=1 and power.id=d.id". The table name is the prefix followed by
            // UserId.
            string powerDb = string.IsNullOrEmpty(PowerDb_name) ? CloudHelper.PowerDB() : PowerDb_name;
            string sql = "select power.id from " + powerDb + ".dbo." + table + UserId + " as power where access = 1";
            // Any non-zero selection adds the filter, not only 1.
            if (selection != 0)
            {
                sql += " and selection=1";
            }
            if (!string.IsNullOrEmpty(where))
            {
                // where is appended as SQL text after power.id=, so it may be a column reference
                // or a literal.
                sql = sql + " and power.id=" + where;
            }
            return sql;
        }
    }
}
