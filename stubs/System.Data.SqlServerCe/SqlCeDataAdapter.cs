// Stands in for System.Data.SqlServerCe.SqlCeDataAdapter and SqlCeCommandBuilder (SQL Server Compact): they hand on to
// Mono.Data.Sqlite's adapter and command builder on the same SQLite connection.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataAdapter : IDisposable
    {
        internal SqliteDataAdapter Inner;

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            Inner = new SqliteDataAdapter(SqlCeDialect.ToSqlite(selectCommandText, selectConnection.Inner), selectConnection.Inner);
        }

        public LoadOption FillLoadOption
        {
            get { return Inner.FillLoadOption; }
            set { Inner.FillLoadOption = value; }
        }

        // As SQL CE's, asked for the schema of a statement that is no query it runs nothing (SQLite would run it); as
        // ADO.NET's, the result of an OUTER JOIN gets no primary key, and its columns take the join's nulls.
        public DataTable FillSchema(DataTable dataTable, SchemaType schemaType)
        {
            if (!SqlCeDialect.IsQuery(Inner.SelectCommand.CommandText)) return dataTable;
            Inner.FillSchema(dataTable, schemaType);
            if (Text.RegularExpressions.Regex.IsMatch(Inner.SelectCommand.CommandText, @"\bouter\s+join\b", Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                dataTable.PrimaryKey = null;
                foreach (DataColumn column in dataTable.Columns) column.AllowDBNull = true;
            }
            return dataTable;
        }
        public int Fill(DataTable dataTable) { return Inner.Fill(dataTable); }
        public int Update(DataTable dataTable) { return Inner.Update(dataTable); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class SqlCeCommandBuilder
    {
        // Generates the adapter's insert, update and delete commands, as SQL CE's builder does.
        public SqlCeCommandBuilder(SqlCeDataAdapter adapter)
        {
            new SqliteCommandBuilder(adapter.Inner);
        }
    }
}
