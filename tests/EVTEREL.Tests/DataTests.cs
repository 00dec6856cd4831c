/*
 * Each test gets a fresh temp folder holding a languages database and two SQL CE files built from
 * one schema, registered as "local" and "main" in the static gsGDC. The tests then write config
 * values, edit table rows, export to xls and import back, and open connections that cannot
 * succeed. Familias re-reads tm_Familias through a separate "check" connection, so a test's
 * assertions see what reached the file. Every registered id is kept in ids for Dispose to delete,
 * and the static message hook is removed there, because the next test class finds the same static
 * members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using pellaVo;
using pellaVo.Data;
using Xunit;

// The program keeps its connections, its languages database and its message hooks in static members
// (gsCommon.gsGDC, gsLanguaje, gsMessage), so the test classes that use them run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVTEREL.Tests
{
    /// <summary>
    /// The data layer as the program calls it (gsCommon.gsGDC connections "local" and "main", gsConfigData,
    /// gsGenericDataTable, the xls export and import), on SQL CE files made with sqlite3 from Data/data/schema.sql.
    /// The languages database that the program opens first is made from its shipped schema.
    /// </summary>
    public class DataTests : IDisposable
    {
        /// <summary>
        /// Resolves two folders above the test binary's base directory, so GetFullPath removes the
        /// ".." parts before Sdf.Make reads the schema.
        /// </summary>
        static readonly string Schema = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "Data", "data", "schema.sql"));
        readonly string dir = Path.Combine(Path.GetTempPath(), "data" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Connection ids to delete in Dispose; "check" is added once per Familias call, so an id
        /// can appear more than once.
        /// </summary>
        readonly List<string> ids = new List<string>();
        /// <summary>
        /// Last message raised through gsMessage.OnMessageDisplay; it stays null while nothing
        /// reports an error.
        /// </summary>
        string shown;

        public DataTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Languages(dir);
            // The event is static, so the handler must be removed in Dispose or it would keep
            // receiving later classes' messages.
            gsMessage.OnMessageDisplay += Shown;
            Register("local", "sg_local.sdf");
            Register("main", "sg_v2.sdf");
        }

        void Shown(object sender, string message, string stacktrace) { shown = message; }

        void Register(string id, string file)
        {
            // The file is built only when absent, so a second Register on the same file connects
            // to the data already written rather than a fresh schema.
            if (!File.Exists(Path.Combine(dir, file)))
                Sdf.Make(Path.Combine(dir, file), Schema);
            ids.Add(id);
            Sdf.Connect(id, Path.Combine(dir, file));
        }

        // The rows of tm_Familias read through a fresh connection to the main file, one "a|b|c|d" line each.
        List<string> Familias()
        {
            // "check" points at the existing sg_v2.sdf, so no schema is rerun and the rows come
            // from the file, not from "main"'s DataTable.
            Register("check", "sg_v2.sdf");
            gsGenericDataTable table = new gsGenericDataTable("check");
            table.Query = "SELECT * FROM tm_Familias ORDER BY Codigo";
            // 0 is the success result these tests expect from OpenDatabaseTable.
            Assert.Equal(0, table.OpenDatabaseTable());
            // Invariant culture keeps a decimal as "10.5", and Convert.ToString turns DBNull into
            // "", so the row ('02', 'Postres', 2, NULL) reads "02|Postres|2|".
            List<string> rows = table.BindingSource.TheDataTable.Rows.Cast<DataRow>()
                .Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).ToList();
            table.CloseDatabaseTable();
            table.Destroy();
            // Deleting the id here lets each Familias call register "check" anew.
            gsCommon.gsGDC.DeleteConnection("check");
            return rows;
        }

        public void Dispose()
        {
            foreach (string id in ids)
                gsCommon.gsGDC.DeleteConnection(id);
            // The languages connection is closed only if Sdf.Languages left one open.
            if (gsLanguaje.TheSqlCEConnection != null) gsLanguaje.CloseConnection();
            gsMessage.OnMessageDisplay -= Shown;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ConfigValuesAreSetAndReadBackAndAMissingKeyIsEmpty()
        {
            Assert.True(gsConfigData.SetConfig("CAJA", "IDIOMA", "4"));
            Assert.True(gsConfigData.SetConfig("CLNT", "FORMATO", "1"));
            // The second write to the same class and key replaces the first, so "2" is read back
            // below.
            Assert.True(gsConfigData.SetConfig("CLNT", "FORMATO", "2"));

            Assert.Equal("4", gsConfigData.GetConfig("CAJA", "IDIOMA"));
            Assert.Equal("2", gsConfigData.GetConfig("CLNT", "FORMATO"));
            // CAJA is kept in the local database and every other class in the main one.
            Assert.Equal("", gsConfigData.GetConfig("CLNT", "IDIOMA"));
            Assert.Equal("", gsConfigData.GetConfig("CAJA", "FORMATO"));
            // None of the config calls raised a message through the hook.
            Assert.Null(shown);
        }

        [Fact]
        public void RowsInsertedAndChangedAreSavedAndReadBackThroughANewConnection()
        {
            gsGenericDataTable table = new gsGenericDataTable("main");
            table.Query = "SELECT * FROM tm_Familias";
            Assert.Equal(0, table.OpenDatabaseTable());
            DataTable rows = table.BindingSource.TheDataTable;

            DataRow row = rows.NewRow();
            row["Codigo"] = "03";
            row["Nombre"] = "Cafes";
            row["Orden"] = 3;
            rows.Rows.Add(row);
            // Row 0 is the schema's "01" row; its rename and the added "03" row are committed by
            // EndEdit and stored by MustRefreshData.
            rows.Rows[0].BeginEdit();
            rows.Rows[0]["Nombre"] = "Refrescos";
            table.BindingSource.EndEdit();
            table.BindingSource.MustRefreshData();
            table.CloseDatabaseTable();
            table.Destroy();

            // ORDER BY Codigo puts the new row last; its unset fourth column reads "".
            Assert.Equal(new[] { "01|Refrescos|1|10.5", "02|Postres|2|", "03|Cafes|3|" }, Familias());
        }

        [Fact]
        public void TableExportedToXlsIsImportedBackIntoTheEmptiedTable()
        {
            string xls = Path.Combine(dir, "familias.xls");
            gsGenericDataExport export = new gsGenericDataExport();
            export.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
            export.TableName = "tm_Familias";
            export.Filename = xls;
            // The whole table goes to the xls file before it is emptied, so the import has the two
            // schema rows to restore.
            Assert.Equal(0, export.DoAction());

            // Emptied the way cAPI.SaveDevice empties a slot: each Delete is written as it happens.
            gsGenericDataTable table = new gsGenericDataTable("main");
            table.Query = "SELECT * FROM tm_Familias";
            Assert.Equal(0, table.OpenDatabaseTable());
            // A plain DataRow.Delete on an unchanged row only marks it and leaves Count as it was,
            // so this loop ends only because each delete is written and the row leaves the
            // collection.
            while (table.BindingSource.TheDataTable.Rows.Count > 0)
                table.BindingSource.TheDataTable.Rows[0].Delete();
            table.CloseDatabaseTable();
            table.Destroy();
            Assert.Empty(Familias());

            gsGenericDataImport import = new gsGenericDataImport();
            import.GenericDataConnection = gsCommon.gsGDC.GetDataConnectionFindById("main");
            import.TableName = "tm_Familias";
            import.Filename = xls;
            import.DataImportAction = gsEnum.gsGenericDataImportActionEnum.ValidateEmptyFields;
            Assert.Equal(0, import.DoAction());

            // The rows come back as exported, including the decimal 10.5 and the empty fourth
            // column.
            Assert.Equal(new[] { "01|Bebidas|1|10.5", "02|Postres|2|" }, Familias());
        }

        [Fact]
        public void ConnectionListsItsTablesAndAMissingFileOrIdFailsToOpen()
        {
            // Sorted, so the check does not depend on the order GetTableNames returns.
            Assert.Equal(new[] { "t0_Configuracion", "tm_Familias" }, gsCommon.gsGDC.GetDataConnectionFindById("main").GetTableNames().OrderBy(n => n));
            Assert.Equal(0, gsCommon.gsGDC.CloseConnection("main"));
            // After CloseConnection the id gives no live connection.
            Assert.Null(gsCommon.gsGDC.GetConnection("main"));

            gsCommon.gsGDC.CreateConnection("missing", Sdf.ConnectionString(Path.Combine(dir, "none.sdf")));
            // Created directly rather than through Register, which would have built the file;
            // adding the id still lets Dispose delete it.
            ids.Add("missing");
            Assert.Equal(-1, gsCommon.gsGDC.OpenConnection("missing"));
            Assert.NotNull(shown);
            // The failed open reports through the hook and leaves no file behind.
            Assert.False(File.Exists(Path.Combine(dir, "none.sdf")));
            // An unregistered id gives -2, which sets it apart from the -1 of a registered
            // connection that fails to open.
            Assert.Equal(-2, gsCommon.gsGDC.OpenConnection("nosuchid"));
        }
    }
}
