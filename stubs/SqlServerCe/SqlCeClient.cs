// Stand-in for SQL Server Compact (System.Data.SqlServerCe): the connection, command, reader, adapter and TableDirect
// result set that ElsaNor.ClassSQL uses, handed on to SQLite (Mono.Data.Sqlite) over the same database file.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Only Updatable is defined here, whereas SQL Server Compact's ResultSetOptions also has None,
    /// Scrollable, Sensitive and Insensitive.
    /// </summary>
    public enum ResultSetOptions { Updatable = 2 }

    public sealed class SqlCeConnection : IDisposable
    {
        readonly string path;
        readonly int lockTimeout;
        internal SqliteConnection Sqlite;

        public SqlCeConnection(string connectionString)
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
            path = DataSource(connectionString);
            lockTimeout = b.ContainsKey("default lock timeout") ? Convert.ToInt32(b["default lock timeout"]) / 1000 : 2;
        }

        internal static string DataSource(string connectionString)
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
            return b.ContainsKey("Data Source") ? Convert.ToString(b["Data Source"]) : null;
        }

        public void Open()
        {
            SqlCeDialect.Register();
            Sqlite = new SqliteConnection("Data Source=" + path + ";Version=3;FailIfMissing=True;Default Timeout=" + Math.Max(1, lockTimeout));
            SqlCeException.Run(() => { Sqlite.Open(); return 0; });
        }

        public void Close()
        {
            if (Sqlite != null) Sqlite.Close();
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        public void Dispose()
        {
            if (Sqlite != null) Sqlite.Dispose();
            Sqlite = null;
        }
    }

    public sealed class SqlCeParameterCollection
    {
        internal readonly List<SqliteParameter> Items = new List<SqliteParameter>();

        public DbParameter AddWithValue(string parameterName, object value)
        {
            // DateTime values are converted by SqlCeDialect.Iso before binding, whereas SQL Server
            // Compact binds them as datetime parameters.
            var p = new SqliteParameter(parameterName, value is DateTime ? SqlCeDialect.Iso((DateTime)value) : value);
            Items.Add(p);
            return p;
        }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
            CommandType = CommandType.Text;
        }

        public SqlCeConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public SqlCeParameterCollection Parameters { get { return parameters; } }

        internal SqliteCommand Sqlite()
        {
            var cmd = new SqliteCommand(SqlCeDialect.Translate(CommandText), Connection.Sqlite);
            foreach (SqliteParameter p in parameters.Items) cmd.Parameters.Add(p);
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            return SqlCeException.Run(() =>
            {
                if (SqlCeDialect.Alter(Connection.Sqlite, CommandText)) return 0;
                using (var cmd = Sqlite()) return cmd.ExecuteNonQuery();
            });
        }

        public object ExecuteScalar()
        {
            return SqlCeException.Run(() => { using (var cmd = Sqlite()) return cmd.ExecuteScalar(); });
        }

        public SqlCeDataReader ExecuteReader()
        {
            return SqlCeException.Run(() => new SqlCeDataReader(Sqlite().ExecuteReader()));
        }

        /// <summary>CommandType.TableDirect: CommandText names the table whose rows are added through the result set.</summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            // The options argument and CommandType are ignored, so CommandText is always taken as
            // a table name; SQL Server Compact instead runs a query for CommandType.Text and
            // honours options such as Scrollable.
            return SqlCeException.Run(() => new SqlCeResultSet(Connection.Sqlite, SqlCeDialect.Unquote(CommandText)));
        }

        /// <summary>
        /// Dispose does nothing here, whereas SQL Server Compact's SqlCeCommand.Dispose releases
        /// the command's resources.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class SqlCeDataReader : IDisposable
    {
        readonly SqliteDataReader reader;

        internal SqlCeDataReader(SqliteDataReader reader) { this.reader = reader; }

        public int FieldCount { get { return reader.FieldCount; } }
        public bool Read() { return SqlCeException.Run(() => reader.Read()); }
        public int GetValues(object[] values) { return reader.GetValues(values); }
        public void Close() { reader.Close(); }
        public void Dispose() { reader.Dispose(); }
    }

    public sealed class SqlCeDataAdapter : IDisposable
    {
        readonly SqlCeCommand command;

        public SqlCeDataAdapter(SqlCeCommand selectCommand) { command = selectCommand; }

        public int Fill(DataTable dataTable)
        {
            return SqlCeException.Run(() => { using (var cmd = command.Sqlite()) using (var a = new SqliteDataAdapter(cmd)) return a.Fill(dataTable); });
        }

        public int Fill(DataSet dataSet)
        {
            return SqlCeException.Run(() => { using (var cmd = command.Sqlite()) using (var a = new SqliteDataAdapter(cmd)) return a.Fill(dataSet); });
        }

        public void Dispose() { }
    }

    /// <summary>A TableDirect result set: records set by column ordinal are inserted into the table.</summary>
    public sealed class SqlCeResultSet : IDisposable
    {
        readonly SqliteConnection connection;
        readonly string table;
        readonly List<string> columns = new List<string>();

        internal SqlCeResultSet(SqliteConnection connection, string table)
        {
            this.connection = connection;
            this.table = table;
            using (var cmd = new SqliteCommand("SELECT name FROM pragma_table_info(@t)", connection))
            {
                cmd.Parameters.AddWithValue("@t", table);
                using (var r = cmd.ExecuteReader()) while (r.Read()) columns.Add(r.GetString(0));
            }
            if (columns.Count == 0) throw new SqliteException("no such table: " + table);
        }

        public SqlCeUpdatableRecord CreateRecord()
        {
            return new SqlCeUpdatableRecord(columns.Count);
        }

        public void Insert(SqlCeUpdatableRecord record)
        {
            var set = Enumerable.Range(0, columns.Count).Where(i => record.IsSet[i]).ToList();
            string sql = "INSERT INTO \"" + table + "\" (" + string.Join(", ", set.Select(i => "\"" + columns[i] + "\"")) + ") VALUES (" + string.Join(", ", set.Select(i => "@p" + i)) + ")";
            SqlCeException.Run(() =>
            {
                using (var cmd = new SqliteCommand(sql, connection))
                {
                    foreach (int i in set) cmd.Parameters.AddWithValue("@p" + i, record.Values[i]);
                    return cmd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Close and Dispose do nothing here, while in SQL Server Compact they release the result
        /// set.
        /// </summary>
        public void Close() { }
        public void Dispose() { }
    }

    public sealed class SqlCeUpdatableRecord
    {
        internal readonly object[] Values;
        internal readonly bool[] IsSet;

        internal SqlCeUpdatableRecord(int count)
        {
            Values = new object[count];
            IsSet = new bool[count];
        }

        void Set(int ordinal, object value)
        {
            Values[ordinal] = value ?? DBNull.Value;
            IsSet[ordinal] = true;
        }

        public void SetString(int ordinal, string value) { Set(ordinal, value); }
        public void SetDateTime(int ordinal, DateTime value) { Set(ordinal, SqlCeDialect.Iso(value)); }
        public void SetInt64(int ordinal, long value) { Set(ordinal, value); }
    }
}
