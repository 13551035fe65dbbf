// Stand-in for Microsoft SQL Server: one fresh in-memory SQLite database loaded from the T-SQL schema.
// Every answer is what SQLite computes, with SQL Server's case-insensitive text comparison, a non-integer number
// answered as decimal at the digits a double holds, and CONVERT(int, x) truncating that decimal; requests run one
// at a time, and a session in a transaction holds the database until it commits or rolls back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    internal enum ColumnKind { Int, BigInt, Bit, Decimal, DateTime, NVarChar }

    internal sealed class ResultColumn
    {
        public string Name;
        public ColumnKind Kind;
        public int Scale;
        public bool Max;
    }

    /// <summary>One statement's answer: a result set (Columns and Rows) or, for Columns null, a row count.</summary>
    internal sealed class StatementResult
    {
        public List<ResultColumn> Columns;
        public List<object[]> Rows;
        public long Count;
    }

    internal sealed class Database : IDisposable
    {
        /// <summary>How dates are stored (parameters and GETDATE alike): text in this form is a datetime value.</summary>
        private static readonly Regex StoredDate = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        private readonly SqliteConnection connection;
        private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
        private readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Database(string schema)
        {
            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            connection.CreateCollation("NOCASE", (a, b) => string.Compare(a, b, StringComparison.InvariantCultureIgnoreCase));
            // LIKE here knows only % and _, and a bracket is matched literally, while SQL Server
            // reads [...] as a character set.
            connection.CreateFunction("like", (string pattern, string text) => pattern == null || text == null ? (bool?)null
                : Regex.IsMatch(text, "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline));
            connection.CreateFunction("convert_int", (object v) => v is double ? (long)(decimal)(double)v : v);
            foreach (string batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                Match procedure = Regex.Match(batch, @"^\s*CREATE\s+PROCEDURE\s+(\w+)(.*?)\bAS\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (procedure.Success)
                {
                    // Only the body is kept and the declared parameter list is dropped, so default
                    // values declared there are never applied, unlike SQL Server.
                    procedures[procedure.Groups[1].Value] = procedure.Groups[3].Value;
                }
                else
                {
                    Execute(batch, new Dictionary<string, object>(), new List<StatementResult>());
                }
            }
        }

        public void Enter(bool held)
        {
            if (!held) gate.Wait();
        }

        public void Exit(bool held)
        {
            if (!held) gate.Release();
        }

        public void BeginTransaction()
        {
            Execute("BEGIN", new Dictionary<string, object>(), new List<StatementResult>());
        }

        public void EndTransaction(bool commit)
        {
            try
            {
                // A failing COMMIT or ROLLBACK is silently ignored here, while SQL Server reports
                // it as an error.
                Execute(commit ? "COMMIT" : "ROLLBACK", new Dictionary<string, object>(), new List<StatementResult>());
            }
            catch (SqliteException)
            {
            }
            finally
            {
                gate.Release();
            }
        }

        public void ExecuteProcedure(string name, Dictionary<string, object> parameters, List<StatementResult> results)
        {
            string body;
            if (!procedures.TryGetValue(name, out body))
            {
                throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
            }
            Execute(body, parameters, results);
        }

        /// <summary>Runs each statement of a T-SQL batch, adding one result per statement; stops at the first error.</summary>
        public void Execute(string sql, Dictionary<string, object> parameters, List<StatementResult> results)
        {
            foreach (string statement in SqlTranslator.Split(sql))
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = statement;
                    foreach (KeyValuePair<string, object> p in parameters)
                    {
                        command.Parameters.AddWithValue(p.Key, ToSqlite(p.Value));
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        results.Add(reader.FieldCount == 0 ? new StatementResult { Count = Math.Max(0, reader.RecordsAffected) } : Read(reader));
                    }
                }
            }
        }

        private static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is bool) return (bool)value ? 1L : 0L;
            // A decimal parameter is sent as a double, so digits beyond what a double holds are
            // lost; SQL Server keeps decimal values exact.
            if (value is decimal) return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            return value;
        }

        private static StatementResult Read(SqliteDataReader reader)
        {
            int count = reader.FieldCount;
            string[] declared = null;
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                if (declared == null) declared = TypeNames(reader);
                object[] row = new object[count];
                for (int i = 0; i < count; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(row);
            }
            if (declared == null) declared = TypeNames(reader);
            List<ResultColumn> columns = new List<ResultColumn>();
            for (int i = 0; i < count; i++)
            {
                columns.Add(Describe(reader.GetName(i), declared[i], rows, i));
            }
            return new StatementResult { Columns = columns, Rows = rows, Count = rows.Count };
        }

        private static string[] TypeNames(SqliteDataReader reader)
        {
            string[] names = new string[reader.FieldCount];
            for (int i = 0; i < names.Length; i++)
            {
                try { names[i] = reader.GetDataTypeName(i).ToLowerInvariant(); }
                catch (InvalidOperationException) { }
            }
            return names;
        }

        /// <summary>The column's type: its declared type where every value fits it, else the type its values have.</summary>
        private static ResultColumn Describe(string name, string declared, List<object[]> rows, int i)
        {
            ColumnKind? kind = FromDeclared(declared);
            bool anyText = false, anyReal = false, allInt = true;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v == null) continue;
                if (kind != null && !Fits(kind.Value, v)) kind = null;
                anyText |= v is string || v is byte[];
                anyReal |= v is double;
                allInt &= v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue;
            }
            if (kind == null)
            {
                kind = anyText ? ColumnKind.NVarChar : anyReal ? ColumnKind.Decimal : !allInt ? ColumnKind.BigInt : ColumnKind.Int;
                if (anyText && rows.TrueForAll(r => r[i] == null || (r[i] is string && StoredDate.IsMatch((string)r[i])))) kind = ColumnKind.DateTime;
                if (!anyText && !anyReal && allInt && rows.TrueForAll(r => r[i] == null)) kind = ColumnKind.NVarChar;
            }
            ResultColumn column = new ResultColumn { Name = name, Kind = kind.Value };
            foreach (object[] row in rows)
            {
                if (row[i] == null) continue;
                row[i] = Convert(column.Kind, row[i]);
                if (row[i] is decimal) column.Scale = Math.Min(10, Math.Max(column.Scale, (decimal.GetBits((decimal)row[i])[3] >> 16) & 0xFF));
                if (row[i] is string) column.Max |= ((string)row[i]).Length > 4000;
            }
            return column;
        }

        private static ColumnKind? FromDeclared(string t)
        {
            // no declared type, or only the storage class SQLite reports for an expression: the values tell
            if (string.IsNullOrEmpty(t) || t == "integer" || t == "real" || t == "text" || t == "blob") return null;
            if (t == "int") return ColumnKind.Int;
            if (t == "bit") return ColumnKind.Bit;
            if (t.StartsWith("decimal")) return ColumnKind.Decimal;
            if (t == "datetime") return ColumnKind.DateTime;
            // Every other declared type, such as bigint, float or money, comes back as text here,
            // while SQL Server returns a number for those.
            return ColumnKind.NVarChar;
        }

        private static bool Fits(ColumnKind kind, object v)
        {
            DateTime unused;
            switch (kind)
            {
                case ColumnKind.Int: return v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue;
                case ColumnKind.BigInt: return v is long;
                case ColumnKind.Bit: return v is long && ((long)v == 0 || (long)v == 1);
                case ColumnKind.Decimal: return v is long || v is double;
                case ColumnKind.DateTime: return v is string && DateTime.TryParse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.None, out unused);
                default: return true;
            }
        }

        private static object Convert(ColumnKind kind, object v)
        {
            switch (kind)
            {
                case ColumnKind.Int: return (int)(long)v;
                case ColumnKind.BigInt: return (long)v;
                case ColumnKind.Bit: return (long)v != 0;
                case ColumnKind.Decimal: return v is long ? (decimal)(long)v : (decimal)(double)v;
                case ColumnKind.DateTime: return DateTime.Parse((string)v, CultureInfo.InvariantCulture);
                default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
