// Stand-in for SQL Server, not a database: an ADO.NET provider that records every command with
// its text and parameter values, answers a query with the rows registered for a fragment of its
// SQL text (else no rows), and an execute with 0 rows unless registered. The setting DbProvider =
// SqlServerStandIn picks it; the shipped settings keep SQL Server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace SqlServerStandIn
{
    /// <summary>
    /// A command as it was sent: database, SQL text and parameter values by name (with @).
    /// </summary>
    public class SentCommand
    {
        public string Database { get; set; }
        public string Text { get; set; }
        public Dictionary<string, object> Values { get; set; }
    }

    /// <summary>
    /// What the stand-in answers and what it was sent.
    /// </summary>
    public static class StandIn
    {
        private static readonly List<KeyValuePair<string, DataTable>> Answers = new List<KeyValuePair<string, DataTable>>();
        private static readonly List<KeyValuePair<string, int>> Counts = new List<KeyValuePair<string, int>>();
        private static readonly List<SentCommand> sent = new List<SentCommand>();

        /// <summary>
        /// The commands sent so far (a copy, as background work may still be sending).
        /// </summary>
        public static List<SentCommand> Sent
        {
            get
            {
                lock (sent)
                {
                    return new List<SentCommand>(sent);
                }
            }
        }

        public static void Reset()
        {
            lock (Answers)
            {
                Answers.Clear();
                Counts.Clear();
            }
            lock (sent)
            {
                sent.Clear();
            }
        }

        internal static void Record(SentCommand command)
        {
            lock (sent)
            {
                sent.Add(command);
            }
        }

        /// <summary>
        /// A query whose text holds the fragment answers these rows (anonymous objects or
        /// dictionaries, one column a property); the latest registration wins.
        /// </summary>
        public static void Rows(string fragment, params object[] rows)
        {
            DataTable table = new DataTable();
            foreach (object row in rows)
            {
                IDictionary<string, object> values = ToDictionary(row);
                foreach (var item in values)
                {
                    if (!table.Columns.Contains(item.Key))
                    {
                        table.Columns.Add(item.Key, item.Value == null ? typeof(object) : item.Value.GetType());
                    }
                }
                DataRow dataRow = table.NewRow();
                foreach (var item in values)
                {
                    dataRow[item.Key] = item.Value ?? DBNull.Value;
                }
                table.Rows.Add(dataRow);
            }
            lock (Answers)
            {
                Answers.Insert(0, new KeyValuePair<string, DataTable>(fragment, table));
            }
        }

        /// <summary>
        /// An execute whose text holds the fragment reports this many rows affected.
        /// </summary>
        public static void Affected(string fragment, int count)
        {
            lock (Answers)
            {
                Counts.Insert(0, new KeyValuePair<string, int>(fragment, count));
            }
        }

        /// <summary>
        /// The commands whose text holds the fragment, in the order sent.
        /// </summary>
        public static List<SentCommand> SentWith(string fragment)
        {
            return Sent.Where(c => c.Text.IndexOf(fragment, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        internal static DataTable Answer(string text)
        {
            lock (Answers)
            {
                return Find(Answers, text, new DataTable()).Copy();
            }
        }

        internal static int Count(string text)
        {
            lock (Answers)
            {
                return Find(Counts, text, 0);
            }
        }

        private static T Find<T>(List<KeyValuePair<string, T>> list, string text, T none)
        {
            foreach (var item in list)
            {
                if (text.IndexOf(item.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return item.Value;
                }
            }
            return none;
        }

        private static IDictionary<string, object> ToDictionary(object row)
        {
            IDictionary<string, object> dict = row as IDictionary<string, object>;
            if (dict != null)
            {
                return dict;
            }
            return row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name, p => p.GetValue(row));
        }
    }

    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new StandInParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
    }

    public class StandInDataAdapter : DbDataAdapter
    {
    }

    public class StandInConnection : DbConnection
    {
        private ConnectionState _state = ConnectionState.Closed;

        public override string ConnectionString { get; set; } = "";

        public override string Database
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
                object name;
                return builder.TryGetValue("Database", out name) || builder.TryGetValue("Initial Catalog", out name) ? Convert.ToString(name) : "";
            }
        }

        public override string DataSource { get { return "standin"; } }
        public override string ServerVersion { get { return "0"; } }
        public override ConnectionState State { get { return _state; } }
        /// <summary>
        /// The body is empty, and Database is read from the connection string each time, so it
        /// never changes here, unlike SqlConnection.ChangeDatabase, which switches the open
        /// connection to the named database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { }
        /// <summary>
        /// Only the state flips; nothing is contacted and the connection string is not checked,
        /// whereas SqlConnection.Open connects to the server and throws when it cannot.
        /// </summary>
        public override void Open() { _state = ConnectionState.Open; }
        public override void Close() { _state = ConnectionState.Closed; }

        /// <summary>
        /// Begins a transaction whatever the connection state, where SqlConnection.BeginTransaction
        /// throws on a closed connection; commands sent inside it are neither held back nor undone.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new StandInTransaction(this, isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }
    }

    public class StandInTransaction : DbTransaction
    {
        private readonly DbConnection _connection;
        private readonly IsolationLevel _level;

        public StandInTransaction(DbConnection connection, IsolationLevel level)
        {
            _connection = connection;
            _level = level;
            Record("BEGIN TRANSACTION");
        }

        public override IsolationLevel IsolationLevel { get { return _level; } }
        protected override DbConnection DbConnection { get { return _connection; } }
        /// <summary>
        /// Commit and Rollback only record their text and may be called again, while a
        /// SqlTransaction throws once it has completed.
        /// </summary>
        public override void Commit() { Record("COMMIT TRANSACTION"); }
        public override void Rollback() { Record("ROLLBACK TRANSACTION"); }

        private void Record(string text)
        {
            StandIn.Record(new SentCommand { Database = _connection.Database, Text = text, Values = new Dictionary<string, object>() });
        }
    }

    public class StandInCommand : DbCommand
    {
        private readonly StandInParameterCollection _parameters = new StandInParameterCollection();

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new StandInParameter(); }

        private void Record()
        {
            StandIn.Record(new SentCommand
            {
                Database = DbConnection == null ? "" : DbConnection.Database,
                Text = CommandText,
                Values = _parameters.Cast<DbParameter>().ToDictionary(p => p.ParameterName, p => p.Value == DBNull.Value ? null : p.Value),
            });
        }

        /// <summary>
        /// Runs on a closed or missing connection too, where SqlCommand throws. The count comes
        /// from Affected, not from rows changed, and output parameters are never set.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            Record();
            return StandIn.Count(CommandText);
        }

        public override object ExecuteScalar()
        {
            Record();
            DataTable table = StandIn.Answer(CommandText);
            return table.Rows.Count == 0 || table.Columns.Count == 0 ? null : table.Rows[0][0];
        }

        /// <summary>
        /// The behavior argument is ignored, so CommandBehavior.CloseConnection does not close the
        /// connection when the reader closes, as it does with SqlCommand.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Record();
            return StandIn.Answer(CommandText).CreateDataReader();
        }
    }

    public class StandInParameter : DbParameter
    {
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public class StandInParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> _items = new List<DbParameter>();

        public override int Count { get { return _items.Count; } }
        public override object SyncRoot { get { return _items; } }
        public override int Add(object value) { _items.Add((DbParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) { Add(value); } }
        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return _items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        public override int IndexOf(object value) { return _items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName) { return _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { _items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { _items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return _items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { _items[IndexOf(parameterName)] = value; }
    }
}
