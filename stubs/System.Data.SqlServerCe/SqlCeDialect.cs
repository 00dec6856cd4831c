// Stands in for SQL Server Compact's SQL dialect (System.Data.SqlServerCe): what SQL CE's SQL has and SQLite's lacks,
// said in SQLite's terms, so that the program's own SQL runs unchanged.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    static class SqlCeDialect
    {
        internal static string ToSqlite(string sql, SqliteConnection connection)
        {
            // SQL CE's catalogue view INFORMATION_SCHEMA.TABLES read from SQLite's own.
            sql = Regex.Replace(sql, @"INFORMATION_SCHEMA\.TABLES", "(SELECT name AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%')", RegexOptions.IgnoreCase);
            // DATEPART(hour|month, x) as a whole number.
            sql = Regex.Replace(sql, @"\bdatepart\s*\(\s*(hour|month)\s*,\s*([\w.]+)\s*\)", m => "CAST(strftime('" + (m.Groups[1].Value.ToLower() == "hour" ? "%H" : "%m") + "', " + m.Groups[2].Value + ") AS int)", RegexOptions.IgnoreCase);
            // CONVERT(numeric(p, s), x) rounds x to s decimals.
            Match c;
            while ((c = Regex.Match(sql, @"\bconvert\s*\(\s*numeric\s*\(\s*\d+\s*,\s*(\d+)\s*\)\s*,", RegexOptions.IgnoreCase)).Success)
            {
                int end = Close(sql, c.Index + c.Length);
                sql = sql.Substring(0, c.Index) + "round(" + sql.Substring(c.Index + c.Length, end - c.Index - c.Length) + ", " + c.Groups[1].Value + sql.Substring(end);
            }
            // Numeric divided by a whole number keeps its decimals, as in SQL CE (quoted text left as it is).
            sql = Regex.Replace(sql, @"'[^']*'|/\s*(\d+)(?![\d.])", m => m.Groups[1].Success ? "/ " + m.Groups[1].Value + ".0" : m.Value);
            return Types(sql, connection) + sql;
        }

        internal static bool IsQuery(string sql)
        {
            return Regex.IsMatch(sql, @"^\s*(select|TYPES)\b", RegexOptions.IgnoreCase);
        }

        // SQLite gives computed columns no type; SQL CE gives COUNT and DATEPART int, CONVERT its type and SUM, MAX, MIN
        // the type of their column. Mono.Data.Sqlite takes these from a "TYPES ...;" statement before the query.
        static string Types(string sql, SqliteConnection connection)
        {
            Match select = Regex.Match(sql, @"^\s*select\s+(distinct\s+)?", RegexOptions.IgnoreCase);
            int from = select.Success ? TopLevel(sql, select.Length, @"(?<!\w)from\b") : -1;
            if (from < 0) return "";
            List<string> types = new List<string>();
            bool any = false;
            foreach (string column in Split(sql.Substring(select.Length, from - select.Length)))
            {
                string item = column.Trim();
                Match m;
                string type = "";
                if (item.EndsWith("*")) return "";
                if (Regex.IsMatch(item, @"^(count\s*\(|CAST\(strftime)", RegexOptions.IgnoreCase)) type = "int";
                else if (item.StartsWith("round(")) type = "numeric";
                else if ((m = Regex.Match(item, @"^(sum|max|min)\s*\(\s*([\w.]+)\s*\)", RegexOptions.IgnoreCase)).Success)
                {
                    // The column's declared type, from the same FROM; a query SQLite can't prepare gets its own error.
                    try
                    {
                        using (SqliteCommand probe = connection.CreateCommand())
                        {
                            probe.CommandText = "SELECT " + m.Groups[2].Value + " " + sql.Substring(from);
                            using (SqliteDataReader reader = probe.ExecuteReader(CommandBehavior.SchemaOnly))
                            {
                                type = Regex.Replace(reader.GetDataTypeName(0), @"\(.*", "");
                            }
                        }
                    }
                    catch (SqliteException)
                    {
                    }
                }
                any |= type != "";
                types.Add(type);
            }
            return any ? "TYPES " + string.Join(", ", types.ToArray()) + "; " : "";
        }

        // Index of the parenthesis closing the one open before start.
        static int Close(string sql, int start)
        {
            int depth = 1;
            for (int i = start; i < sql.Length; i++)
            {
                if (sql[i] == '(') depth++;
                if (sql[i] == ')' && --depth == 0) return i;
            }
            return sql.Length;
        }

        // Index of the first match of pattern outside parentheses and quotes, or -1.
        static int TopLevel(string sql, int start, string pattern)
        {
            Regex at = new Regex(@"\G" + pattern, RegexOptions.IgnoreCase);
            int depth = 0;
            char quote = '\0';
            for (int i = start; i < sql.Length; i++)
            {
                char ch = sql[i];
                if (quote != '\0') { if (ch == quote) quote = '\0'; continue; }
                if (ch == '\'' || ch == '"') quote = ch;
                else if (ch == '(') depth++;
                else if (ch == ')') depth--;
                else if (depth == 0 && at.IsMatch(sql, i)) return i;
            }
            return -1;
        }

        static IEnumerable<string> Split(string list)
        {
            int comma;
            while ((comma = TopLevel(list, 0, ",")) >= 0)
            {
                yield return list.Substring(0, comma);
                list = list.Substring(comma + 1);
            }
            yield return list;
        }
    }
}
