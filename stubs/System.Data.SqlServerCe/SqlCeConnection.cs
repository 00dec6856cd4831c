// Stands in for System.Data.SqlServerCe.SqlCeConnection, SqlCeEngine and SqlCeException (SQL Server Compact,
// Windows only): the .sdf file named by "Data Source" is opened as an SQLite file through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        SqliteConnection inner;
        internal SqliteConnection Inner
        {
            get { return inner ?? (inner = new SqliteConnection()); }
        }

        public string ConnectionString { get; set; }

        // "Data Source='.\Languages\x.sdf'; Pwd=...": the path, backslashes as folder separators.
        // Pwd and flush interval have no SQLite counterpart and are left aside.
        public string DataSource
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = ConnectionString;
                return ((string)builder["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
            }
        }

        public void Open()
        {
            // As SQL CE: a missing database file is an error, never created here.
            if (!File.Exists(DataSource))
            {
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + DataSource + " ]");
            }
            Inner.ConnectionString = "Data Source=" + DataSource;
            Inner.Open();
        }

        public void Close()
        {
            if (inner != null) inner.Close();
        }

        public void Dispose()
        {
            Close();
            if (inner != null) inner.Dispose();
            inner = null;
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(this);
        }

        public List<KeyValuePair<string, string>> GetDatabaseInfo()
        {
            // SQLite compares text by its BINARY collation unless told otherwise: ask it.
            SqliteCommand cmd = Inner.CreateCommand();
            cmd.CommandText = "SELECT 'a' = 'A'";
            bool caseSensitive = Convert.ToInt64(cmd.ExecuteScalar()) == 0;
            cmd.Dispose();
            List<KeyValuePair<string, string>> info = new List<KeyValuePair<string, string>>();
            info.Add(new KeyValuePair<string, string>("case sensitive", caseSensitive.ToString()));
            return info;
        }
    }

    public enum RepairOption
    {
        RecoverCorruptedRows
    }

    public class SqlCeEngine
    {
        // SQLite rebuilds the file from the rows it can read with VACUUM.
        public void Repair(string connectionString, RepairOption options)
        {
            using (SqlCeConnection conn = new SqlCeConnection())
            {
                conn.ConnectionString = connectionString;
                conn.Open();
                SqlCeCommand cmd = conn.CreateCommand();
                cmd.CommandText = "VACUUM";
                cmd.ExecuteNonQuery();
            }
        }
    }

    public class SqlCeException : DbException
    {
        public SqlCeException(string message) : base(message)
        {
        }
    }
}
