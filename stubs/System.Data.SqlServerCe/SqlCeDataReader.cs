// Stands in for System.Data.SqlServerCe.SqlCeDataReader (SQL Server Compact): reads an SQLite result; on a TableDirect
// command, Seek(FirstEqual, keys) places it before the first row whose index columns equal the keys.
using System.Collections;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The real DbSeekOptions also has LastEqual, AfterEqual, After, BeforeEqual and Before, but
    /// this stub has FirstEqual only.
    /// </summary>
    public enum DbSeekOptions
    {
        FirstEqual
    }

    public class SqlCeDataReader : DbDataReader
    {
        DbDataReader inner;
        SqlCeCommand table;
        string[] indexColumns;

        internal SqlCeDataReader(DbDataReader inner)
        {
            this.inner = inner;
        }

        internal SqlCeDataReader(SqlCeCommand table, string[] indexColumns)
        {
            this.table = table;
            this.indexColumns = indexColumns;
            inner = Select("", new object[0]);
        }

        // The table's rows in index order, from those matching the condition on the keys.
        DbDataReader Select(string condition, object[] keys)
        {
            string sql = "SELECT * FROM [" + table.CommandText + "]" + condition;
            if (indexColumns.Length > 0) sql += " ORDER BY [" + string.Join("], [", indexColumns) + "]";
            return Command(sql, keys).ExecuteReader();
        }

        SqliteCommand Command(string sql, object[] keys)
        {
            SqliteCommand cmd = table.Connection.Inner.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < keys.Length; i++) cmd.Parameters.AddWithValue("@k" + i, keys[i]);
            return cmd;
        }

        /// <summary>
        /// dbSeekOptions is never read here, so every call seeks as FirstEqual, while the real Seek
        /// follows the option it is given.
        /// </summary>
        public bool Seek(DbSeekOptions dbSeekOptions, params object[] index)
        {
            string columns = "([" + string.Join("], [", indexColumns, 0, index.Length) + "])";
            string keys = "(" + string.Join(", ", Enumerable.Range(0, index.Length).Select(i => "@k" + i)) + ")";
            using (SqliteCommand cmd = Command("SELECT count(*) FROM [" + table.CommandText + "] WHERE " + columns + " = " + keys, index))
            {
                if (Convert.ToInt64(cmd.ExecuteScalar()) == 0) return false;
            }
            inner.Dispose();
            inner = Select(" WHERE " + columns + " >= " + keys, index);
            return true;
        }

        public override bool Read() { return inner.Read(); }
        public override object this[string name] { get { return inner[name]; } }
        public override object this[int ordinal] { get { return inner[ordinal]; } }
        public override void Close() { inner.Close(); }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        public override IEnumerator GetEnumerator() { return inner.GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
    }
}
