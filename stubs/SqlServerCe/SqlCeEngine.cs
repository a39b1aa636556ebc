// Stand-in for SQL Server Compact (System.Data.SqlServerCe): the engine's file operations (create, compact, shrink,
// repair, verify) and its errors, done on the SQLite database file that stands for the .sdf file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Only the recovering option exists here, while SQL CE's RepairOption also offers
    /// DeleteCorruptedRows; Repair ignores the value either way.
    /// </summary>
    public enum RepairOption { RecoverCorruptedRows = 1 }

    public sealed class SqlCeEngine : IDisposable
    {
        readonly string connectionString;
        readonly string path;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
            path = SqlCeConnection.DataSource(connectionString);
        }

        public void CreateDatabase()
        {
            if (File.Exists(path))
                throw new SqlCeException("The database file already exists. [ Database name = " + path + " ]", 25114, -2147467259);
            SqlCeException.Run(() => { SqliteConnection.CreateFile(path); return 0; });
        }

        /// <summary>Rewrites the database without its free space, in place or into the file that the connection string names.</summary>
        public void Compact(string destConnectionString)
        {
            string dest = SqlCeConnection.DataSource(destConnectionString);
            if (string.IsNullOrEmpty(dest) || Path.GetFullPath(dest) == Path.GetFullPath(path)) Vacuum(null);
            else Vacuum(dest);
        }

        public void Shrink()
        {
            Vacuum(null);
        }

        /// <summary>Copies every readable row into a new file, its indexes rebuilt, that then takes the place of the database (or goes where the connection string says).</summary>
        public void Repair(string connectionString, RepairOption options)
        {
            string dest = SqlCeConnection.DataSource(connectionString);
            if (string.IsNullOrEmpty(dest)) dest = path;
            string tmp = path + ".repair";
            if (File.Exists(tmp)) File.Delete(tmp);
            Vacuum(tmp);
            using (var con = new SqlCeConnection("Data Source=" + tmp)) { con.Open(); using (var cmd = new SqliteCommand("REINDEX", con.Sqlite)) cmd.ExecuteNonQuery(); }
            if (File.Exists(dest)) File.Delete(dest);
            File.Move(tmp, dest);
        }

        public bool Verify()
        {
            try
            {
                using (var con = new SqlCeConnection(connectionString))
                {
                    con.Open();
                    // Runs SQLite's integrity check in place of SQL CE's page checksum pass, and
                    // any exception, such as a file that will not open, gives false.
                    using (var cmd = new SqliteCommand("PRAGMA integrity_check", con.Sqlite))
                        return Convert.ToString(cmd.ExecuteScalar()) == "ok";
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        void Vacuum(string into)
        {
            using (var con = new SqlCeConnection(connectionString))
            {
                con.Open();
                SqlCeException.Run(() =>
                {
                    using (var cmd = new SqliteCommand(into == null ? "VACUUM" : "VACUUM INTO @f", con.Sqlite))
                    {
                        if (into != null) cmd.Parameters.AddWithValue("@f", into);
                        return cmd.ExecuteNonQuery();
                    }
                });
            }
        }

        /// <summary>
        /// Empty: the engine keeps no connection or file open between calls.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class SqlCeError
    {
        internal SqlCeError(string message, int nativeError, int hresult)
        {
            Message = message;
            NativeError = nativeError;
            HResult = hresult;
        }

        public int HResult { get; private set; }
        public string Message { get; private set; }
        public int NativeError { get; private set; }
        public string Source { get { return "SQL Server Compact ADO.NET Data Provider"; } }
        /// <summary>
        /// Always zeros here, as the string parameters are always empty strings; SQL CE fills both
        /// with the values the error quotes.
        /// </summary>
        public int[] NumericErrorParameters { get { return new int[3]; } }
        public string[] ErrorParameters { get { return new[] { "", "", "" }; } }
    }

    public sealed class SqlCeErrorCollection : IEnumerable
    {
        readonly List<SqlCeError> errors = new List<SqlCeError>();

        internal SqlCeErrorCollection(SqlCeError error) { errors.Add(error); }

        public IEnumerator GetEnumerator() { return errors.GetEnumerator(); }
    }

    public sealed class SqlCeException : DbException
    {
        internal SqlCeException(string message, int nativeError, int hresult, Exception inner = null) : base(message, inner)
        {
            HResult = hresult;
            Errors = new SqlCeErrorCollection(new SqlCeError(message, nativeError, hresult));
        }

        public SqlCeErrorCollection Errors { get; private set; }

        /// <summary>Runs an SQLite call and reports its failure as SQL CE does: lock time-out, corrupt file, full disk, missing table, command error.</summary>
        internal static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (SqliteException e)
            {
                switch (e.ErrorCode)
                {
                    case SQLiteErrorCode.Busy:
                    case SQLiteErrorCode.Locked:
                        throw new SqlCeException("Le délai d'attente pour l'obtention d'un verrou dans SQL Server Compact a été dépassé.", 25090, -2147467259, e);
                    case SQLiteErrorCode.Corrupt:
                    case SQLiteErrorCode.NotADatabase:
                        throw new SqlCeException(e.Message, 25017, -2147467259, e);
                    case SQLiteErrorCode.Full:
                        throw new SqlCeException(e.Message, 28574, -2147467259, e);
                    case SQLiteErrorCode.CantOpen:
                        throw new SqlCeException(e.Message, 25046, -2147467259, e);
                    default:
                        if (e.Message.Contains("no such table"))
                            throw new SqlCeException("La table spécifiée n'existe pas. [ " + e.Message.Substring(e.Message.IndexOf("no such table") + 14).Trim() + " ]", 25501, -2147217865, e);
                        throw new SqlCeException(e.Message, 25501, -2147217900, e);
                }
            }
        }
    }
}
