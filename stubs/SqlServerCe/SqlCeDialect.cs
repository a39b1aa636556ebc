// Stand-in for SQL Server Compact (System.Data.SqlServerCe): the SQL CE dialect that the code sends, handed on to
// SQLite. Translate() rewrites one command text; Alter() carries out ALTER TABLE ... ADD / ALTER COLUMN, which SQLite
// cannot do in place, by rebuilding the table; the functions below are the T-SQL functions that SQLite lacks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqlCeDialect
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static readonly Regex Literal = new Regex("'(?:[^']|'')*'", I);
        static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*(\d+)\s*\)|(\d+))", I);
        static readonly Regex InsertSelect = new Regex(@"^\s*INSERT\s+INTO\s+[^(]+\([^)]*\)\s*\(\s*SELECT\b", I);
        static readonly Regex TextType = new Regex(@"(\[?\b(?:n?varchar|n?char|n?text|uniqueidentifier)\b\]?(?:\s*\(\s*(?:\d+|max)\s*\))?)", I);
        static readonly Regex AlterStmt = new Regex(@"^\s*ALTER\s+TABLE\s+(\S+)\s+(ADD|ALTER\s+COLUMN)\s+(?!CONSTRAINT\b)(.*?)[\s;]*$", I);

        const string Tables = "(SELECT NULL AS TABLE_CATALOG, NULL AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%')";
        const string Columns = "(SELECT NULL AS TABLE_CATALOG, NULL AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT, CASE p.\"notnull\" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE, SQLCE_TYPENAME(p.type) AS DATA_TYPE, SQLCE_TYPELENGTH(p.type) AS CHARACTER_MAXIMUM_LENGTH FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table')";

        /// <summary>Rewrites one SQL CE command text into SQLite's dialect (string literals are left alone but for dates).</summary>
        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var literals = new List<string>();
            string s = Literal.Replace(sql, m => { literals.Add(m.Value); return "\u0001" + (literals.Count - 1) + "\u0001"; });

            s = Regex.Replace(s, @"\bWITH\s*\(\s*NOLOCK\s*\)", "", I);
            s = Regex.Replace(s, @"^(\s*)DELETE(?!\s+FROM\b)\s+", "$1DELETE FROM ", I);
            s = Regex.Replace(s, @"\bDROP\s+INDEX\s+[\w""\[\]]+\.([\w""\[\]]+)", "DROP INDEX $1", I);
            s = Regex.Replace(s, @"\bRIGHT\s*\(", "SQLCE_RIGHT(", I);
            s = Regex.Replace(s, @"\b(DATEADD|DATEDIFF)\s*\(\s*(\w+)\s*,", "$1('$2',", I);
            s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\.TABLES\b", Tables, I);
            s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\.COLUMNS\b", Columns, I);
            if (Regex.IsMatch(s, @"^\s*(CREATE\s+TABLE|ALTER\s+TABLE)\b", I)) s = Definition(s);

            // TOP (n) -> LIMIT n at the end of the same SELECT (its closing parenthesis, a ';' or the end).
            for (Match m = Top.Match(s); m.Success; m = Top.Match(s))
            {
                string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                int end = m.Index + m.Length, depth = 0;
                for (; end < s.Length; end++)
                {
                    if (s[end] == '(') depth++;
                    else if (s[end] == ')' && depth-- == 0) break;
                    else if (s[end] == ';' && depth == 0) break;
                }
                s = s.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + s.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd() + " LIMIT " + n + s.Substring(end);
            }

            // INSERT INTO T (cols) (SELECT ...) -> INSERT INTO T (cols) SELECT ...
            Match ins = InsertSelect.Match(s);
            if (ins.Success)
            {
                int open = s.LastIndexOf('(', ins.Index + ins.Length - 1), depth = 0, close = open;
                for (; close < s.Length; close++)
                    if (s[close] == '(') depth++;
                    else if (s[close] == ')' && --depth == 0) break;
                if (close < s.Length) s = s.Substring(0, open) + s.Substring(open + 1, close - open - 1) + s.Substring(close + 1);
            }

            s = Compound(s);
            return Regex.Replace(s, "\u0001(\\d+)\u0001", m => DateLiteral(literals[int.Parse(m.Groups[1].Value)]));
        }

        /// <summary>(SELECT ...) UNION (SELECT ...) -> SELECT ... UNION SELECT ...: SQLite takes no parentheses round the parts of a compound select.</summary>
        static string Compound(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '(' || !Regex.IsMatch(s.Substring(i + 1), @"^\s*SELECT\b", I)) continue;
                string before = s.Substring(0, i).TrimEnd();
                if (before.Length > 0 && !Regex.IsMatch(before, @"\b(UNION|ALL|EXCEPT|INTERSECT)$", I)) continue;
                int depth = 0, close = i;
                for (; close < s.Length; close++)
                    if (s[close] == '(') depth++;
                    else if (s[close] == ')' && --depth == 0) break;
                if (close >= s.Length) break;
                string after = s.Substring(close + 1).TrimStart();
                if (after.Length > 0 && after != ";" && !Regex.IsMatch(after, @"^(UNION|EXCEPT|INTERSECT)\b", I)) continue;
                s = s.Substring(0, i) + " " + s.Substring(i + 1, close - i - 1) + " " + s.Substring(close + 1);
            }
            return s;
        }

        /// <summary>Column definitions: IDENTITY -> INTEGER PRIMARY KEY AUTOINCREMENT, DEFAULT GETDATE(), case-insensitive text as in SQL CE.</summary>
        static string Definition(string s)
        {
            s = Regex.Replace(s, @"\[?\b\w+\b\]?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", I);
            s = Regex.Replace(s, @"\bDEFAULT\s+GETDATE\s*\(\s*\)", "DEFAULT (datetime('now','localtime'))", I);
            return TextType.Replace(s, "$1 COLLATE NOCASE");
        }

        /// <summary>Date literals in the forms the code sends (MM/dd/yyyy, yyyy/MM/dd, yyyyMMdd HH:mm) -> ISO, as SQLite compares text.</summary>
        static string DateLiteral(string literal)
        {
            string v = literal.Substring(1, literal.Length - 2);
            string[] formats = { "MM/dd/yyyy", "MM/dd/yyyy HH:mm", "MM/dd/yyyy HH:mm:ss", "yyyy/MM/dd", "yyyy/MM/dd HH:mm", "yyyy/MM/dd HH:mm:ss", "yyyyMMdd HH:mm", "yyyyMMdd HH:mm:ss" };
            DateTime d;
            if (v.Length >= 10 && v.Length <= 19 && DateTime.TryParseExact(v, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return "'" + Iso(d) + "'";
            return literal;
        }

        internal static string Iso(DateTime d)
        {
            return d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        internal static string Unquote(string name)
        {
            return name.Trim().Trim('[', ']', '"', '`');
        }

        /// <summary>ALTER TABLE T ADD c ... / ALTER TABLE T ALTER COLUMN c ...: the table is rebuilt with the new definition. False if the text is no such statement.</summary>
        public static bool Alter(SqliteConnection con, string sql)
        {
            Match m = AlterStmt.Match(Literal.Replace(sql, x => x.Value.Replace(";", "\u0002")));
            if (!m.Success) return false;
            string table = Unquote(m.Groups[1].Value.Replace("[dbo].", ""));
            string def = Definition(m.Groups[3].Value.Replace("\u0002", ";"));
            bool add = m.Groups[2].Value.ToUpperInvariant() == "ADD";

            string create = Scalar(con, "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE", table) as string;
            if (create == null) throw new SqliteException("no such table: " + table);
            int open = create.IndexOf('('), close = create.LastIndexOf(')');
            List<string> defs = Split(create.Substring(open + 1, close - open - 1));
            string column = Unquote(Regex.Match(def, @"^\s*(\[[^\]]+\]|""[^""]+""|\S+)").Value);
            int at = defs.FindIndex(d => string.Equals(Unquote(Regex.Match(d, @"^\s*(\[[^\]]+\]|""[^""]+""|\S+)").Value), column, StringComparison.OrdinalIgnoreCase));
            if (add && at >= 0) throw new SqliteException("duplicate column name: " + column);
            if (!add && at < 0) throw new SqliteException("no such column: " + column);
            List<string> kept = Names(con, table);
            if (add) defs.Add(def); else defs[at] = def;

            var indexes = new List<string>();
            using (var cmd = new SqliteCommand("SELECT sql FROM sqlite_master WHERE type = 'index' AND tbl_name = @t COLLATE NOCASE AND sql IS NOT NULL", con))
            {
                cmd.Parameters.AddWithValue("@t", table);
                using (var r = cmd.ExecuteReader()) while (r.Read()) indexes.Add(r.GetString(0));
            }
            string cols = string.Join(", ", kept.Select(c => "\"" + c + "\""));
            using (var tr = con.BeginTransaction())
            {
                Exec(con, "ALTER TABLE \"" + table + "\" RENAME TO \"" + table + "__sqlce\"");
                Exec(con, "CREATE TABLE \"" + table + "\" (" + string.Join(",", defs) + ")");
                Exec(con, "INSERT INTO \"" + table + "\" (" + cols + ") SELECT " + cols + " FROM \"" + table + "__sqlce\"");
                Exec(con, "DROP TABLE \"" + table + "__sqlce\"");
                foreach (string index in indexes) Exec(con, index);
                tr.Commit();
            }
            return true;
        }

        static List<string> Split(string list)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == '(') depth++;
                else if (list[i] == ')') depth--;
                else if (list[i] == ',' && depth == 0) { parts.Add(list.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(list.Substring(start));
            return parts;
        }

        static List<string> Names(SqliteConnection con, string table)
        {
            var names = new List<string>();
            using (var cmd = new SqliteCommand("SELECT name FROM pragma_table_info(@t)", con))
            {
                cmd.Parameters.AddWithValue("@t", table);
                using (var r = cmd.ExecuteReader()) while (r.Read()) names.Add(r.GetString(0));
            }
            return names;
        }

        static object Scalar(SqliteConnection con, string sql, string table)
        {
            using (var cmd = new SqliteCommand(sql, con))
            {
                cmd.Parameters.AddWithValue("@t", table);
                return cmd.ExecuteScalar();
            }
        }

        static void Exec(SqliteConnection con, string sql)
        {
            using (var cmd = new SqliteCommand(sql, con)) cmd.ExecuteNonQuery();
        }

        static readonly Lazy<bool> registered = new Lazy<bool>(() =>
        {
            foreach (Type t in new[] { typeof(GetDate), typeof(CharIndex2), typeof(CharIndex3), typeof(Right), typeof(DateAdd), typeof(DateDiff), typeof(TypeName), typeof(TypeLength) })
                SqliteFunction.RegisterFunction(t);
            return true;
        });

        /// <summary>Makes the T-SQL functions known to every SQLite connection opened afterwards.</summary>
        public static void Register()
        {
            bool done = registered.Value;
        }

        static DateTime ToDate(object v)
        {
            if (v is DateTime) return (DateTime)v;
            return DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        class GetDate : SqliteFunction
        {
            /// <summary>
            /// Gives the local time as ISO text, not a datetime value as SQL CE's GETDATE does, so
            /// SQLite stores and compares it as a string.
            /// </summary>
            public override object Invoke(object[] args) { return Iso(DateTime.Now); }
        }

        static object CharIndex(object[] a)
        {
            if (a[0] is DBNull || a[1] is DBNull) return DBNull.Value;
            string find = Convert.ToString(a[0]), text = Convert.ToString(a[1]);
            int start = a.Length > 2 && !(a[2] is DBNull) ? Math.Max(1, Convert.ToInt32(a[2])) : 1;
            // An empty search string gives the start position here, e.g. CHARINDEX('', 'abc')
            // returns 1, whereas T-SQL returns 0 for an empty search string.
            return start > text.Length ? 0 : text.IndexOf(find, start - 1, StringComparison.OrdinalIgnoreCase) + 1;
        }

        [SqliteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        class CharIndex2 : SqliteFunction
        {
            public override object Invoke(object[] args) { return CharIndex(args); }
        }

        [SqliteFunction(Name = "CHARINDEX", Arguments = 3, FuncType = FunctionType.Scalar)]
        class CharIndex3 : SqliteFunction
        {
            public override object Invoke(object[] args) { return CharIndex(args); }
        }

        [SqliteFunction(Name = "SQLCE_RIGHT", Arguments = 2, FuncType = FunctionType.Scalar)]
        class Right : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull) return DBNull.Value;
                string s = Convert.ToString(args[0]);
                // A negative length gives an empty string here, where T-SQL's RIGHT raises an
                // error; a length past the end returns the whole string, e.g. RIGHT('abc', 5)
                // gives 'abc'.
                int n = Math.Max(0, Math.Min(s.Length, Convert.ToInt32(args[1])));
                return s.Substring(s.Length - n);
            }
        }

        [SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
        class DateAdd : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[2] is DBNull) return DBNull.Value;
                DateTime d = ToDate(args[2]);
                int n = Convert.ToInt32(args[1]);
                switch (Convert.ToString(args[0]).ToLowerInvariant())
                {
                    case "year": case "yy": case "yyyy": return Iso(d.AddYears(n));
                    case "month": case "mm": case "m": return Iso(d.AddMonths(n));
                    case "week": case "wk": case "ww": return Iso(d.AddDays(7 * n));
                    case "hour": case "hh": return Iso(d.AddHours(n));
                    case "minute": case "mi": case "n": return Iso(d.AddMinutes(n));
                    case "second": case "ss": case "s": return Iso(d.AddSeconds(n));
                    // Any datepart not listed above, such as day, dd or quarter, adds days; T-SQL
                    // adds three months per quarter and rejects unknown dateparts.
                    default: return Iso(d.AddDays(n));
                }
            }
        }

        [SqliteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
        class DateDiff : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull || args[2] is DBNull) return DBNull.Value;
                DateTime a = ToDate(args[1]), b = ToDate(args[2]);
                switch (Convert.ToString(args[0]).ToLowerInvariant())
                {
                    case "year": case "yy": case "yyyy": return (long)(b.Year - a.Year);
                    case "month": case "mm": case "m": return (long)((b.Year - a.Year) * 12 + b.Month - a.Month);
                    case "hour": case "hh": return (long)(b.Date.AddHours(b.Hour) - a.Date.AddHours(a.Hour)).TotalHours;
                    // Minutes and seconds are floored elapsed time, while T-SQL counts boundaries
                    // crossed: from 10:00:59 to 10:01:00 this gives 0 minutes and T-SQL gives 1.
                    case "minute": case "mi": case "n": return (long)Math.Floor((b - a).TotalMinutes);
                    case "second": case "ss": case "s": return (long)Math.Floor((b - a).TotalSeconds);
                    // Week and any other unlisted datepart land here and count calendar days, so
                    // DATEDIFF(week, ...) returns days where T-SQL returns weeks.
                    default: return (long)(b.Date - a.Date).TotalDays;
                }
            }
        }

        // INFORMATION_SCHEMA.COLUMNS: DATA_TYPE and CHARACTER_MAXIMUM_LENGTH from the declared type, e.g. "[nvarchar](255)".
        [SqliteFunction(Name = "SQLCE_TYPENAME", Arguments = 1, FuncType = FunctionType.Scalar)]
        class TypeName : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Regex.Match(Convert.ToString(args[0]), @"^\s*\[?(\w+)").Groups[1].Value.ToLowerInvariant();
            }
        }

        [SqliteFunction(Name = "SQLCE_TYPELENGTH", Arguments = 1, FuncType = FunctionType.Scalar)]
        class TypeLength : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                Match m = Regex.Match(Convert.ToString(args[0]), @"\(\s*(\d+)\s*\)");
                return m.Success ? (object)long.Parse(m.Groups[1].Value) : DBNull.Value;
            }
        }
    }
}
