// Stands in for System.Data.SqlServerCe.SqlCeCommand and its parameters (SQL Server Compact): Text commands run on
// SQLite; TableDirect opens the table in the order of the index named by IndexName, for SqlCeDataReader.Seek.
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand : IDisposable
    {
        /// <summary>
        /// Internal field here; the real SqlCeCommand exposes a public, settable Connection
        /// property.
        /// </summary>
        internal SqlCeConnection Connection;
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public string IndexName { get; set; }
        public SqlCeParameterCollection Parameters { get; private set; }

        /// <summary>
        /// Internal here; the real SqlCeCommand has public constructors.
        /// </summary>
        internal SqlCeCommand(SqlCeConnection connection)
        {
            Connection = connection;
            CommandType = CommandType.Text;
            Parameters = new SqlCeParameterCollection();
        }

        internal SqliteCommand ToSqliteCommand(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            SqliteCommand cmd = Connection.Inner.CreateCommand();
            cmd.CommandText = sql;
            foreach (KeyValuePair<string, object> p in parameters)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = ToSqliteCommand(SqlCeDialect.ToSqlite(CommandText, Connection.Inner), Parameters.Items))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public SqlCeDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            if (CommandType == CommandType.TableDirect)
            {
                return new SqlCeDataReader(this, IndexColumns());
            }
            return new SqlCeDataReader(ToSqliteCommand(SqlCeDialect.ToSqlite(CommandText, Connection.Inner), Parameters.Items).ExecuteReader(behavior));
        }

        // The columns of IndexName, in index order (none without IndexName).
        string[] IndexColumns()
        {
            List<string> columns = new List<string>();
            if (IndexName == null) return columns.ToArray();
            using (SqliteCommand cmd = ToSqliteCommand("PRAGMA index_info([" + IndexName + "])", new KeyValuePair<string, object>[0]))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read()) columns.Add(reader.GetString(2));
            }
            if (columns.Count == 0)
            {
                throw new SqlCeException("The specified index does not exist. [ " + IndexName + " ]");
            }
            return columns.ToArray();
        }

        /// <summary>
        /// Empty in this stub, while the real SqlCeCommand frees its resources on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SqlCeParameterCollection
    {
        internal List<KeyValuePair<string, object>> Items = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Returns nothing here, while the real AddWithValue returns the SqlCeParameter it adds.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            Items.Add(new KeyValuePair<string, object>(parameterName, value));
        }
    }
}
