// Stand-in for Microsoft SQL Server: rewrites the T-SQL that the DAL and the schema use into SQLite's dialect,
// statement by statement: TOP n / TOP (expr) to LIMIT at the end of the same SELECT, GETDATE, DATEDIFF (counting
// boundaries), ISNULL, CONVERT(int, …), @@IDENTITY, OUTPUT Inserted.col, dbo., parameter names in one case, and in
// CREATE TABLE: IDENTITY keys, nvarchar(max), decimal kept from integer division, text compared without case,
// int and bit columns that refuse text.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Tokenizes a batch and cuts it at semicolons outside parentheses. Each statement is then
    /// rewritten by walking its tokens and recursing into every parenthesized group. A TOP
    /// therefore becomes a LIMIT appended at the end of the group or statement that holds its
    /// SELECT. CREATE TABLE statements get a further pass of text replacements on their column
    /// definitions.
    /// </summary>
    internal static class SqlTranslator
    {
        private enum Kind { Space, Comment, Word, Number, Text, Quoted, Param, Punct }

        private struct Token
        {
            public Kind Kind;
            public string Text;
        }

        private const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

        /// <summary>Splits a batch at its top-level semicolons and translates each statement.</summary>
        public static List<string> Split(string sql)
        {
            List<Token> tokens = Tokenize(sql);
            List<string> statements = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= tokens.Count; i++)
            {
                if (i < tokens.Count)
                {
                    if (tokens[i].Text == "(") depth++;
                    else if (tokens[i].Text == ")") depth--;
                    if (tokens[i].Text != ";" || depth != 0) continue;
                }
                string statement = Emit(tokens, start, i).Trim();
                if (statement.Length > 0)
                {
                    statements.Add(Regex.IsMatch(statement, @"^CREATE\s+TABLE\b", RegexOptions.IgnoreCase) ? TableDdl(statement) : statement);
                }
                start = i + 1;
            }
            return statements;
        }

        private static string TableDdl(string statement)
        {
            statement = Regex.Replace(statement, @"\bint IDENTITY\(1,1\) PRIMARY KEY", "INTEGER PRIMARY KEY AUTOINCREMENT");
            statement = Regex.Replace(statement, @"(\w+)\]? (int|bit)\b", "$0 CHECK (typeof([$1]) <> 'text')");
            statement = Regex.Replace(statement, @"\bdecimal\b", "decimal_real");
            return Regex.Replace(statement, @"\b(n?varchar)\((\d+|max)\)",
                m => (m.Groups[2].Value == "max" ? m.Groups[1].Value : m.Value) + " COLLATE NOCASE");
        }

        private static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int j = i + 1;
                Kind kind;
                if (char.IsWhiteSpace(c))
                {
                    while (j < sql.Length && char.IsWhiteSpace(sql[j])) j++;
                    kind = Kind.Space;
                }
                else if (c == '-' && j < sql.Length && sql[j] == '-')
                {
                    while (j < sql.Length && sql[j] != '\n') j++;
                    kind = Kind.Comment;
                }
                else if (c == '\'')
                {
                    while (j < sql.Length && (sql[j] != '\'' || (j + 1 < sql.Length && sql[j + 1] == '\'' && ++j > 0))) j++;
                    j = Math.Min(j + 1, sql.Length);
                    kind = Kind.Text;
                }
                else if (c == '[')
                {
                    int end = sql.IndexOf(']', j);
                    j = end < 0 ? sql.Length : end + 1;
                    kind = Kind.Quoted;
                }
                else if (c == '@')
                {
                    if (j < sql.Length && sql[j] == '@') j++;
                    while (j < sql.Length && IsWordChar(sql[j])) j++;
                    kind = Kind.Param;
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (j < sql.Length && IsWordChar(sql[j])) j++;
                    kind = Kind.Word;
                }
                else if (char.IsDigit(c))
                {
                    while (j < sql.Length && (char.IsDigit(sql[j]) || sql[j] == '.')) j++;
                    kind = Kind.Number;
                }
                else
                {
                    kind = Kind.Punct;
                }
                tokens.Add(new Token { Kind = kind, Text = sql.Substring(i, j - i) });
                i = j;
            }
            return tokens;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$';
        }

        private static int Next(List<Token> t, int i, int end)
        {
            while (i < end && (t[i].Kind == Kind.Space || t[i].Kind == Kind.Comment)) i++;
            return i;
        }

        private static int Match(List<Token> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")" && --depth == 0) return i;
            }
            return t.Count;
        }

        private static bool Is(List<Token> t, int i, int end, string word)
        {
            return i < end && string.Equals(t[i].Text, word, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Translates tokens [start, end): one statement or the inside of one pair of parentheses.</summary>
        private static string Emit(List<Token> t, int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            string limit = null, returning = null;
            int i = start;
            while (i < end)
            {
                Token k = t[i];
                int n = Next(t, i + 1, end);
                string word = k.Kind == Kind.Word ? k.Text.ToLowerInvariant() : null;
                if (k.Kind == Kind.Comment)
                {
                    sb.Append(' ');
                    i++;
                }
                else if (k.Text == "(")
                {
                    int close = Math.Min(Match(t, i), end);
                    sb.Append('(').Append(Emit(t, i + 1, close)).Append(')');
                    i = close + 1;
                }
                else if (k.Kind == Kind.Param)
                {
                    sb.Append(k.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? "last_insert_rowid()" : k.Text.ToLowerInvariant());
                    i++;
                }
                else if (word == "dbo" && Is(t, n, end, "."))
                {
                    i = n + 1;
                }
                else if (Is(t, n, end, "(") && (word == "getdate" || word == "isnull" || word == "convert" || word == "datediff"))
                {
                    int close = Match(t, n);
                    sb.Append(Function(word, Arguments(t, n + 1, close)));
                    i = close + 1;
                }
                else if (word == "select")
                {
                    sb.Append(k.Text);
                    i++;
                    int p = Next(t, i, end);
                    if (Is(t, p, end, "top"))
                    {
                        int q = Next(t, p + 1, end);
                        if (Is(t, q, end, "("))
                        {
                            int close = Match(t, q);
                            limit = "(" + Emit(t, q + 1, close) + ")";
                            i = close + 1;
                        }
                        else
                        {
                            limit = t[q].Text;
                            i = q + 1;
                        }
                        sb.Append(' ');
                    }
                }
                else if (word == "output" && Is(t, n, end, "inserted"))
                {
                    int dot = Next(t, n + 1, end);
                    int column = Next(t, dot + 1, end);
                    returning = t[column].Text;
                    i = column + 1;
                }
                else
                {
                    sb.Append(k.Text);
                    i++;
                }
            }
            if (limit != null) sb.Append(" LIMIT ").Append(limit);
            if (returning != null) sb.Append(" RETURNING ").Append(returning);
            return sb.ToString();
        }

        private static List<string> Arguments(List<Token> t, int start, int end)
        {
            List<string> args = new List<string>();
            int depth = 0, from = start;
            for (int i = start; i <= end; i++)
            {
                if (i < end && t[i].Text == "(") depth++;
                else if (i < end && t[i].Text == ")") depth--;
                else if (i == end || (t[i].Text == "," && depth == 0))
                {
                    string arg = Emit(t, from, i).Trim();
                    if (arg.Length > 0) args.Add(arg);
                    from = i + 1;
                }
            }
            return args;
        }

        private static string Function(string name, List<string> args)
        {
            switch (name)
            {
                case "getdate":
                    return Now;
                case "isnull":
                    return "IFNULL(" + string.Join(", ", args) + ")";
                case "convert":
                    // Only the expression in the second argument is kept, and every CONVERT
                    // becomes convert_int whatever type the first argument names. SQL Server
                    // converts to that type and honors a third style argument, which is dropped
                    // here.
                    return "convert_int(" + args[1] + ")";
                default:
                    // DATEDIFF(d or hour, a, b): the number of day or hour boundaries crossed from a to b, as SQL Server counts them
                    if (args[0].ToLowerInvariant() == "d")
                        return "CAST(ROUND(julianday(date(" + args[2] + ")) - julianday(date(" + args[1] + "))) AS INTEGER)";
                    // Any date part other than d lands here and is counted as hours. SQL Server
                    // counts minutes, months, years and its other parts each in its own unit.
                    return "CAST(ROUND((julianday(strftime('%Y-%m-%d %H:00:00', " + args[2] + ")) - julianday(strftime('%Y-%m-%d %H:00:00', " + args[1] + "))) * 24) AS INTEGER)";
            }
        }
    }
}
