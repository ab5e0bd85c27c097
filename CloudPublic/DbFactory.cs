/*
 * Wraps one ADO.NET connection for running T-SQL. It builds commands with bound parameters and
 * reads results as a DataSet, a DataTable or DbArray rows. It also generates insert, update,
 * delete and merge statements from objects, runs paged queries and manages one optional
 * transaction. Every query method goes through CreateCommand, which opens the connection if
 * needed, sets the timeout and current transaction, copies the stored table-valued parameters and
 * then binds the caller's param. The provider is resolved once per process from the DbProvider
 * setting and shared by all instances. Dispose releases the connection only when this instance
 * created it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Cloud.Public
{
    /// <summary>
    /// 数据库访问：一个连接上的查询、执行与事务。T-SQL，值一律以参数传入。
    /// 连接由设置 DbProvider 指定的 ADO.NET 提供程序打开，默认 System.Data.SqlClient。
    /// </summary>
    public class DbFactory : IDisposable
    {
        /// <summary>
        /// Cached for the whole process: it is set on the first use of Provider and never reset, so
        /// a later change to DbProvider has no effect.
        /// </summary>
        private static DbProviderFactory _provider;
        /// <summary>
        /// True when this instance created the connection and must dispose it; false when a
        /// caller's SqlConnection is reused.
        /// </summary>
        private readonly bool _ownsConnection;
        private DbConnection _connection;
        /// <summary>
        /// Set by BeginTransaction and cleared by Commit, Rollback or Dispose; CreateCommand
        /// attaches it to every command built meanwhile.
        /// </summary>
        private DbTransaction _transaction;
        /// <summary>
        /// Table-valued parameters added by AddParameterTable; each is copied onto every command
        /// built until ClearParameters.
        /// </summary>
        private readonly List<DbParameter> _parameters = new List<DbParameter>();

        /// <summary>
        /// 设置 DbProvider 指定的提供程序：已注册的名称，或同名程序集中的 DbProviderFactory
        /// </summary>
        public static DbProviderFactory Provider
        {
            get
            {
                if (_provider == null)
                {
                    string name = ConfigHelper.GetValue("DbProvider");
                    // An empty setting or the SqlClient name uses SqlClientFactory directly, with
                    // no registry lookup.
                    if (string.IsNullOrEmpty(name) || name == "System.Data.SqlClient")
                    {
                        _provider = SqlClientFactory.Instance;
                    }
                    else if (!DbProviderFactories.TryGetFactory(name, out _provider))
                    {
                        // When the name is not registered, an assembly of that name is loaded and
                        // the public static Instance field of its first concrete DbProviderFactory
                        // type is read. First throws when no such type exists, and a type without
                        // Instance fails on GetValue.
                        Type type = Assembly.Load(new AssemblyName(name)).GetTypes().First(t => typeof(DbProviderFactory).IsAssignableFrom(t) && !t.IsAbstract);
                        _provider = (DbProviderFactory)type.GetField("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
                    }
                }
                return _provider;
            }
        }

        /// <summary>
        /// 由连接字符串打开，database 非空时连接到该数据库
        /// </summary>
        public DbFactory(string connectionString, string database)
        {
            // The provider's own builder understands its keywords; a provider without one gets the
            // generic builder.
            DbConnectionStringBuilder builder = Provider.CreateConnectionStringBuilder() ?? new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            if (!string.IsNullOrEmpty(database))
            {
                // Overrides the database in the connection string; SqlConnectionStringBuilder
                // treats "Database" as a synonym for Initial Catalog.
                builder["Database"] = database;
            }
            // The connection is only created here; the Connection property opens it on first use.
            _connection = Provider.CreateConnection();
            _connection.ConnectionString = builder.ConnectionString;
            _ownsConnection = true;
        }

        /// <summary>
        /// 使用已有连接；提供程序不是 SqlClient 时以其连接字符串另开连接
        /// </summary>
        public DbFactory(SqlConnection con)
        {
            // The caller's connection object, including its open state, is shared only under
            // SqlClient. Another provider gets a new connection built from the same string, which
            // this instance owns.
            if (Provider is SqlClientFactory)
            {
                _connection = con;
            }
            else
            {
                _connection = Provider.CreateConnection();
                _connection.ConnectionString = con.ConnectionString;
                _ownsConnection = true;
            }
        }

        /// <summary>
        /// 连接的数据库名
        /// </summary>
        public string Database
        {
            // Read from the connection without opening it.
            get { return _connection.Database; }
        }

        public DbConnection Connection
        {
            get
            {
                // Any state other than Open triggers Open, so the first command opens the
                // connection and later ones reuse it.
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }
                return _connection;
            }
        }

        #region 参数

        public DbParameter NewDbParam(string name, object value)
        {
            DbParameter parameter = Provider.CreateParameter();
            // A missing @ is added, so "id" and "@id" name the same parameter.
            parameter.ParameterName = name.StartsWith("@") ? name : "@" + name;
            SetValue(parameter, value);
            return parameter;
        }

        /// <summary>
        /// 表值参数，随后的命令都带上，直到 ClearParameters
        /// </summary>
        public void AddParameterTable(string name, string typeName, DataTable table)
        {
            // Under SqlClient the parameter is marked Structured with the given SQL table type;
            // other providers get a plain parameter holding the DataTable.
            DbParameter parameter = NewDbParam(name, table);
            SqlParameter sqlParameter = parameter as SqlParameter;
            if (sqlParameter != null)
            {
                sqlParameter.SqlDbType = SqlDbType.Structured;
                sqlParameter.TypeName = typeName;
            }
            // Replaces an earlier table parameter of the same name instead of adding a second one.
            _parameters.RemoveAll(p => p.ParameterName == parameter.ParameterName);
            _parameters.Add(parameter);
        }

        /// <summary>
        /// 键值列表表值参数（type_keylist）
        /// </summary>
        public void AddParameterKeyList(string name, DataTable table)
        {
            AddParameterTable(name, "type_keylist", table);
        }

        public void ClearParameters()
        {
            _parameters.Clear();
        }

        /// <summary>
        /// 对象的属性（或字典的键）到值
        /// </summary>
        public Dictionary<string, dynamic> ConvertToDictionary(object data)
        {
            // Keys are case-insensitive, so keys or properties that differ only in case collapse
            // into one, and the last one read wins.
            Dictionary<string, dynamic> result = new Dictionary<string, dynamic>(StringComparer.OrdinalIgnoreCase);
            if (data == null)
            {
                return result;
            }
            // A string-keyed dictionary is copied entry by entry. Any other object contributes its
            // public instance properties, skipping indexers.
            IDictionary<string, object> dict = data as IDictionary<string, object>;
            if (dict != null)
            {
                foreach (var item in dict)
                {
                    result[item.Key] = item.Value;
                }
                return result;
            }
            foreach (PropertyInfo property in data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0)
                {
                    result[property.Name] = property.GetValue(data);
                }
            }
            return result;
        }

        private static void SetValue(DbParameter parameter, object value)
        {
            // Json.NET values are unwrapped to their underlying CLR value first.
            if (value is Newtonsoft.Json.Linq.JValue)
            {
                value = ((Newtonsoft.Json.Linq.JValue)value).Value;
            }
            if (value == null)
            {
                value = DBNull.Value;
            }
            else if (value is Enum)
            {
                // Enums are sent as their int value.
                value = Convert.ToInt32(value);
            }
            else if (!(value is string || value is DateTime || value is Guid || value is byte[] || value is DataTable || value is DBNull || value.GetType().IsPrimitive || value is decimal))
            {
                // Any other non-primitive value becomes text: DbObject and DbArray as JSON,
                // everything else through ToString.
                value = value is DbObject || value is DbArray ? JsonHelper.AsJson(value) : value.ToString();
            }
            parameter.Value = value;
            // Strings of up to 4000 characters, empty ones included, get Size 4000. Longer ones
            // get -1, which SqlClient treats as max, so a 5000-character string is sent with Size
            // -1.
            if (value is string)
            {
                parameter.DbType = DbType.String;
                parameter.Size = Math.Max(((string)value).Length, 1) > 4000 ? -1 : 4000;
            }
        }

        private void Bind(DbCommand command, object param, List<string> positional)
        {
            if (param == null)
            {
                return;
            }
            DbParameter dbParameter = param as DbParameter;
            if (dbParameter != null)
            {
                Put(command, dbParameter.ParameterName, dbParameter.Value, dbParameter);
                return;
            }
            IPositionalParam positionalParam = param as IPositionalParam;
            if (positionalParam != null || param is string || param is decimal || param is DateTime || param.GetType().IsPrimitive)
            {
                // Names already on the command are skipped, so stored table parameters and earlier
                // bindings stay in place; once no free name remains, further scalars are ignored.
                string name = positional.FirstOrDefault(n => !command.Parameters.Contains(n));
                if (name != null)
                {
                    Put(command, name, positionalParam != null ? positionalParam.Value : param, null);
                }
                return;
            }
            IDictionary<string, object> dict = param as IDictionary<string, object>;
            if (dict != null)
            {
                foreach (var item in dict)
                {
                    Put(command, item.Key, item.Value, null);
                }
                return;
            }
            // Tested after the dictionary and string cases so that those are not split into items.
            if (param is IEnumerable && !(param is string))
            {
                foreach (object item in (IEnumerable)param)
                {
                    Bind(command, item, positional);
                }
                return;
            }
            foreach (var item in ConvertToDictionary(param))
            {
                Put(command, item.Key, item.Value, null);
            }
        }

        /// <summary>
        /// A parameter already bound under the same name is removed first, so the later binding
        /// wins.
        /// </summary>
        private void Put(DbCommand command, string name, object value, DbParameter given)
        {
            name = name.StartsWith("@") ? name : "@" + name;
            if (command.Parameters.Contains(name))
            {
                command.Parameters.RemoveAt(name);
            }
            // A given parameter object is reused only when it comes from the current provider.
            // Otherwise a new one is built from its value, without its type or size settings.
            DbParameter parameter = given != null && given.GetType() == Provider.CreateParameter().GetType() ? given : NewDbParam(name, value);
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// 建命令：SQL 文本、当前事务、表值参数与 param 中的参数
        /// </summary>
        protected DbCommand CreateCommand(string sql, object param)
        {
            DbCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            command.CommandTimeout = 600;
            command.Transaction = _transaction;
            // Each stored table parameter is cloned, with Structured type and TypeName copied
            // under SqlClient, because one parameter object cannot belong to two commands'
            // collections.
            foreach (DbParameter parameter in _parameters)
            {
                command.Parameters.Add(NewDbParam(parameter.ParameterName, parameter.Value));
                SqlParameter sqlParameter = command.Parameters[command.Parameters.Count - 1] as SqlParameter;
                if (sqlParameter != null && parameter is SqlParameter)
                {
                    sqlParameter.SqlDbType = SqlDbType.Structured;
                    sqlParameter.TypeName = ((SqlParameter)parameter).TypeName;
                }
            }
            // Collects distinct @names case-insensitively in order of first appearance. The
            // lookbehind skips @@ system names and names preceded by a word character, so "select
            // @x, @@rowcount, @y, @X" gives @x and @y.
            List<string> positional = Regex.Matches(sql ?? "", @"(?<![@\w])@\w+").Cast<Match>().Select(m => m.Value).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            Bind(command, param, positional);
            return command;
        }

        #endregion

        #region 查询与执行

        public DataSet QueryDataSet(string sql, object param = null)
        {
            DataSet ds = new DataSet();
            // The adapter fills one DataTable per result set.
            using (DbCommand command = CreateCommand(sql, param))
            {
                DbDataAdapter adapter = Provider.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(ds);
            }
            return ds;
        }

        public DataTable QueryTable(string sql, object param = null)
        {
            DataTable table = new DataTable();
            using (DbCommand command = CreateCommand(sql, param))
            using (DbDataReader reader = command.ExecuteReader())
            {
                // DataTable.Load takes the first result set.
                table.Load(reader);
            }
            return table;
        }

        public DbArray Query(string sql, object param = null)
        {
            DbArray result = new DbArray();
            using (DbCommand command = CreateCommand(sql, param))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    DbObject row = new DbObject();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Column names become keys, and a database NULL becomes null.
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// 第一行；没有行时为空对象
        /// </summary>
        public DbObject QueryItem(string sql, object param = null)
        {
            // Query reads every row before the first is taken.
            return Query(sql, param).FirstOrDefault() ?? new DbObject();
        }

        /// <summary>
        /// 第一行；没有行时为 null
        /// </summary>
        public DbObject Single(string sql, object param = null)
        {
            return Query(sql, param).FirstOrDefault();
        }

        public int Execute(string sql, object param = null)
        {
            using (DbCommand command = CreateCommand(sql, param))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行，参数为现成的参数列表
        /// </summary>
        public int Execute2(string sql, IEnumerable<DbParameter> parameters)
        {
            // The list goes through Bind's sequence branch, and each DbParameter binds under its
            // own name.
            return Execute(sql, parameters);
        }

        public bool ExistsSql(string sql, object param = null)
        {
            // Reads all rows just to count them.
            return Query(sql, param).Count > 0;
        }

        #endregion

        #region 表操作

        private static string Where(Dictionary<string, dynamic> where, DbObject values)
        {
            List<string> items = new List<string>();
            foreach (var item in where)
            {
                values["w_" + item.Key] = item.Value;
                items.Add(item.Key + " = @w_" + item.Key);
            }
            return items.Count == 0 ? "" : " WHERE " + string.Join(" AND ", items);
        }

        private Dictionary<string, dynamic> WhereOf(object where)
        {
            // A string means a single id value: "abc" becomes id = @w_id.
            return where is string ? new Dictionary<string, dynamic> { { "id", where } } : ConvertToDictionary(where);
        }

        public int Insert(string table, object data)
        {
            Dictionary<string, dynamic> values = ConvertToDictionary(data);
            // Columns and @names come from the same keys, so they line up. Execute then binds the
            // dictionary by key: new { code = "A", qty = 2 } gives INSERT INTO t (code,qty) VALUES
            // (@code,@qty).
            string sql = "INSERT INTO " + table + " (" + string.Join(",", values.Keys) + ") VALUES (" + string.Join(",", values.Keys.Select(k => "@" + k)) + ")";
            return Execute(sql, values);
        }

        public int Update(string table, object data, object where)
        {
            // SET includes every data property, key columns too, and Where adds its w_ values to
            // the same object.
            DbObject values = new DbObject(ConvertToDictionary(data));
            string set = string.Join(",", values.Keys.Select(k => k + " = @" + k));
            string sql = "UPDATE " + table + " SET " + set + Where(WhereOf(where), values);
            return Execute(sql, values);
        }

        public int Delete(string table, object where)
        {
            DbObject values = new DbObject();
            return Execute("DELETE FROM " + table + Where(WhereOf(where), values), values);
        }

        public bool Exists(string table, object where)
        {
            DbObject values = new DbObject();
            return ExistsSql("SELECT TOP 1 1 FROM " + table + Where(WhereOf(where), values), values);
        }

        /// <summary>
        /// 按 key 存在则更新其余列，否则插入
        /// </summary>
        public int InsertMerge(string table, object data, object key)
        {
            Dictionary<string, dynamic> keys = WhereOf(key);
            DbObject values = new DbObject(ConvertToDictionary(data));
            string where = Where(keys, values);
            // The w_ entries just added by Where are excluded, so a data column whose name starts
            // with w_ is excluded as well.
            string[] columns = values.Keys.Where(k => !k.StartsWith("w_")).ToArray();
            // Key columns and id are never updated. Example: data {id, code, qty} with key {code}
            // updates only qty and inserts all three.
            string[] updates = columns.Where(k => !keys.ContainsKey(k) && !string.Equals(k, "id", StringComparison.OrdinalIgnoreCase)).ToArray();
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("IF EXISTS(SELECT 1 FROM " + table + where + ")");
            // With no column left to update, the IF branch runs SELECT 0 and leaves the existing
            // row unchanged.
            sql.AppendLine(updates.Length == 0 ? "SELECT 0" : "UPDATE " + table + " SET " + string.Join(",", updates.Select(k => k + " = @" + k)) + where);
            sql.AppendLine("ELSE");
            sql.AppendLine("INSERT INTO " + table + " (" + string.Join(",", columns) + ") VALUES (" + string.Join(",", columns.Select(k => "@" + k)) + ")");
            return Execute(sql.ToString(), values);
        }

        /// <summary>
        /// 把表中各行插入 table
        /// </summary>
        public int UpdateBatch(string table, DataTable data)
        {
            int count = 0;
            foreach (DataRow row in data.Rows)
            {
                // Reading a Deleted row's values throws, so those rows are skipped. Every other
                // row, whatever its state, is inserted with its own INSERT.
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                DbObject values = new DbObject();
                foreach (DataColumn column in data.Columns)
                {
                    values[column.ColumnName] = row[column];
                }
                count += Insert(table, values);
            }
            return count;
        }

        #endregion

        #region 分页

        private string PageSql(DbPageTable table, string select)
        {
            // Without a PrimaryKey the row order is arbitrary, so a row may fall on different
            // pages between calls.
            string order = string.IsNullOrWhiteSpace(table.PrimaryKey) ? "(SELECT 0)" : table.PrimaryKey;
            // select goes between SELECT * and FROM, which is where PageExecTempTable adds its
            // INTO clause; the output keeps the row_num column.
            return "SELECT * " + select + " FROM (SELECT ROW_NUMBER() OVER(ORDER BY " + order + ") AS row_num, t.* FROM (" + table.Sql + ") AS t) AS t WHERE row_num > @page_start AND row_num <= @page_end ORDER BY row_num";
        }

        private DbObject PageParam(DbPageTable table, object param)
        {
            // The caller's param is copied into a new DbObject so the page bounds can be added as
            // named parameters.
            DbObject values = new DbObject(param is IDictionary<string, object> ? (IDictionary<string, object>)param : ConvertToDictionary(param));
            // Pages start at 1, and 0 or a negative index counts as 1. PageIndex 3 with PageSize
            // 20 gives page_start 40 and page_end 60, that is rows 41 to 60.
            int index = Math.Max(table.PageIndex, 1);
            values["page_start"] = (index - 1) * table.PageSize;
            values["page_end"] = index * table.PageSize;
            return values;
        }

        /// <summary>
        /// 总行数与 PageIndex 页的数据（按 PrimaryKey 排序）
        /// </summary>
        public DbPageTable PageQuery(DbPageTable table, object param = null)
        {
            DbObject values = PageParam(table, param);
            // The count runs over the unpaged SQL with the same values; the page bounds are passed
            // too, even though the count does not use them.
            table.RecordCount = QueryItem("SELECT COUNT(1) AS cnt FROM (" + table.Sql + ") AS t", values).GetInt32("cnt");
            table.Data = Query(PageSql(table, ""), values);
            return table;
        }

        /// <summary>
        /// 同 PageQuery，并把当前页存入临时表 MainTempTable，供同一连接上的后续语句使用
        /// </summary>
        public DbPageTable PageExecTempTable(DbPageTable table, object param = null)
        {
            DbObject values = PageParam(table, param);
            // A # local temporary table is visible only on this connection, so later statements
            // must use this same DbFactory while it stays open.
            table.MainTempTable = "#page_" + Guid.NewGuid().ToString("N");
            table.RecordCount = QueryItem("SELECT COUNT(1) AS cnt FROM (" + table.Sql + ") AS t", values).GetInt32("cnt");
            Execute(PageSql(table, "INTO " + table.MainTempTable), values);
            // No parameters are needed, since the page is already stored.
            table.Data = Query("SELECT * FROM " + table.MainTempTable + " ORDER BY row_num");
            return table;
        }

        #endregion

        #region 事务

        public void BeginTransaction()
        {
            // Commands built after this call pick up the transaction in CreateCommand.
            _transaction = Connection.BeginTransaction();
        }

        public void Commit()
        {
            // Without an active transaction, Commit and Rollback do nothing.
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction = null;
            }
        }

        public void Rollback()
        {
            if (_transaction != null)
            {
                _transaction.Rollback();
                _transaction = null;
            }
        }

        #endregion

        public void Dispose()
        {
            // Under SqlClient, disposing an uncommitted transaction rolls it back.
            if (_transaction != null)
            {
                _transaction.Dispose();
                _transaction = null;
            }
            // A borrowed SqlConnection is left as it is for its owner.
            if (_ownsConnection && _connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }
    }
}
