/*
 * Each test builds the languages database and every schema in the program's Databases folder into
 * a fresh temp folder, then makes that folder the current directory. From there the program's own
 * code runs: the start's database step, an upgrade step, the transfer upgrade, a ticket stored and
 * read back through gsGenericDataSource, and aggregate queries whose result types are checked.
 * Connections live in the static gsGDC, so Dispose deletes every id in Connections, removes the
 * static message hook and restores the working directory before deleting the folder. The helpers
 * Source, Rows and Add form the write path: open a source on "main", add a row from name/value
 * pairs, store it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using pellaVo;
using pellaVo.Data;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The program's databases, made with sqlite3 from the schemas it ships (EVTEREL/Databases/*.sql and
    /// Languages/sg_languages.sql) in a working folder laid out as the program's. The start's database step is the
    /// program's own cCore.InitializeDatabase on a single till, and an upgrade step its own
    /// cTargetDatabaseVersion.ExecuteScript (both private, called by reflection); saving a ticket (zTicket.SaveTicket,
    /// whose data sources belong to the WPF main window) is driven through the same gsGenericDataSource calls with no
    /// owner.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Connection ids these tests may leave in the static gsGDC; each is deleted in Dispose so
        /// the next test starts without them.
        /// </summary>
        static readonly string[] Connections = { "languages", "local", "main", "ref", "dev", "glo", "catalog", "training", "internal", "mainorigen", "trainingorigen" };
        /// <summary>
        /// Read once from the program, so assertions compare against whatever version it targets.
        /// </summary>
        static readonly string Desired = cTargetDatabaseVersion.DesiredDatabaseVersion;
        readonly string dir = Path.Combine(Path.GetTempPath(), "db" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;
        string shown;

        public DatabaseTests()
        {
            Make("Languages", Path.Combine(Sdf.Program, "Languages", "sg_languages.sql"));
            // One .sdf per shipped schema, named after it: Databases/sg_v2.sql becomes
            // dir/Databases/sg_v2.sdf.
            foreach (string schema in Directory.GetFiles(Path.Combine(Sdf.Program, "Databases"), "*.sql"))
                Make("Databases", schema);
            // Set after the files exist; the program's own calls then find Languages and Databases
            // under this folder.
            Environment.CurrentDirectory = dir;
            gsMessage.PlatformKind = gsMessage.PlatformKindEnum.Web;
            // shown stays null unless the program raises a message during the test.
            gsMessage.OnMessageDisplay += Shown;
        }

        void Shown(object sender, string message, string stacktrace) { shown = message; }

        void Make(string folder, string schema)
        {
            Directory.CreateDirectory(Path.Combine(dir, folder));
            Sdf.Make(Path.Combine(dir, folder, Path.GetFileNameWithoutExtension(schema) + ".sdf"), schema);
        }

        public void Dispose()
        {
            foreach (string connection in Connections) gsCommon.gsGDC.DeleteConnection(connection);
            gsMessage.OnMessageDisplay -= Shown;
            // The working directory is restored before the folder is deleted, so the folder is not
            // current when removed.
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }

        // cCore.InitializeDatabase as cCore.Secuence calls it (actualizar = !IsExit), on a single till: _MultiTPV stays 0,
        // as GetMultiTPV leaves it with no registry value. A database it can't open reaches gsMessage.ShowInternal.
        static bool InitializeDatabase(bool actualizar)
        {
            // NonPublic | Static reaches the private static method; Invoke takes the argument as
            // an object array and returns the boxed bool.
            return (bool)typeof(cTargetDatabaseVersion).Assembly.GetType("EVTEREL.cCore").GetMethod("InitializeDatabase", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { actualizar });
        }

        static gsGenericDataSource Source(string query, bool readOnly)
        {
            // No owner is passed; IsReadOnly is set before ActivateDataConnection so the flag
            // applies when the source opens. Callers close and destroy it.
            gsGenericDataSource source = new gsGenericDataSource(null);
            source.IsReadOnly = readOnly;
            source.ConnectionId = "main";
            source.Query = query;
            source.ActivateDataConnection(false);
            return source;
        }

        static DataTable Rows(gsGenericDataSource source)
        {
            // The DataTable behind the source's binding, where rows are added and read.
            return source.DatabaseTable.BindingSource.TheDataTable;
        }

        // A new row as zTicket.SaveTicket adds one (NewRow, its fields, Rows.Add) and stores it (MustRefreshData).
        static void Add(gsGenericDataSource source, params object[] fields)
        {
            DataRow row = Rows(source).NewRow();
            // Fields come as name/value pairs: ("Caja", "01", "Codigo", 7m) sets row["Caja"] =
            // "01" and row["Codigo"] = 7m; an odd count would fail on fields[i + 1].
            for (int i = 0; i < fields.Length; i += 2) row[(string)fields[i]] = fields[i + 1];
            Rows(source).Rows.Add(row);
            // The row is stored right after Rows.Add, one row per call.
            source.DatabaseTable.BindingSource.MustRefreshData();
        }

        // The version rows of a database, read as cTargetDatabaseVersion reads them.
        static string[] Versions(string id)
        {
            gsGenericDataTable table = new gsGenericDataTable(id);
            table.Query = "SELECT * FROM _DBVERSION";
            // 0 is the success result expected from OpenDatabaseTable.
            Assert.Equal(0, table.OpenDatabaseTable());
            string[] versions = table.BindingSource.TheDataTable.Rows.Cast<DataRow>().Select(r => (string)r["Version"]).ToArray();
            table.CloseDatabaseTable();
            table.Destroy();
            return versions;
        }

        [Fact]
        public void StartOpensEveryDatabaseAtTheDesiredVersion()
        {
            // The start with actualizar true must succeed, raise no message and leave main with
            // exactly one version row, the desired one.
            Assert.True(InitializeDatabase(true));
            Assert.Null(shown);
            Assert.Equal(new[] { Desired }, Versions("main"));
        }

        [Fact]
        public void DatabaseOneStepOlderGetsTheStepAfterIt()
        {
            // step is the last index of ActVersion; with five entries it would be 4, and the files
            // are stamped with ActVersion[3].
            int step = cTargetDatabaseVersion.ActVersion.Length - 1;
            foreach (string file in new[] { "sg_v2.sdf", "sg_tra.sdf" })
                Sdf.Sqlite(Path.Combine(dir, "Databases", file), "UPDATE _DBVERSION SET Version = '" + cTargetDatabaseVersion.ActVersion[step - 1] + "';\n");
            // With actualizar false the start opens the stamped databases; the upgrade is then run
            // directly through ExecuteScript.
            Assert.True(InitializeDatabase(false));
            // The last entry must be the desired version, so the stamp is exactly one step before
            // it.
            Assert.Equal(Desired, cTargetDatabaseVersion.ActVersion[step]);

            // ConvertDatabase would run ActualizaVersion, which starts on the splash window (cCore._WindowSplash) and ends
            // on a gsAbstractMessage window, both WPF; the step it runs between them is ExecuteScript.
            Assert.True((bool)typeof(cTargetDatabaseVersion).GetMethod("ExecuteScript", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { false, cTargetDatabaseVersion.ActStepsScripts[step], step }));

            // One row per database afterwards, so the step replaced the old stamp instead of
            // adding a second row.
            Assert.Equal(new[] { Desired }, Versions("main"));
            Assert.Equal(new[] { Desired }, Versions("training"));
            // A further ConvertDatabase on databases already at the desired version succeeds
            // without raising a message.
            Assert.True(cTargetDatabaseVersion.ConvertDatabase(false));
            Assert.Null(shown);
        }

        [Fact]
        public void ImportedDatabasesOfAVersionNotListedAreUpgradedFromTheFirstStep()
        {
            // The backup's databases as cTargetDatabaseVersion.TransferDatabases opens them, stamped by a later release.
            foreach (string file in new[] { "sg_v2.sdf", "sg_tra.sdf" })
                Sdf.Sqlite(Path.Combine(dir, "Databases", file), "UPDATE _DBVERSION SET Version = '2.6.0';\n");
            // The "origen" ids point at the same stamped files, as the transfer reads a backup's
            // databases under those names.
            Sdf.Connect("mainorigen", Path.Combine(dir, "Databases", "sg_v2.sdf"));
            Sdf.Connect("trainingorigen", Path.Combine(dir, "Databases", "sg_tra.sdf"));

            // Both stamps end as the single desired version row.
            cTargetDatabaseVersion.ConvertDatabaseTransfer();
            Assert.Equal(new[] { Desired }, Versions("mainorigen"));
            Assert.Equal(new[] { Desired }, Versions("trainingorigen"));
        }

        [Fact]
        public void TicketSavedAsTheSaleSavesItIsReadBackFromTheTicketHistory()
        {
            // Two values of the same modifier, so the later lookup must match on modifier and
            // value together.
            Sdf.Sqlite(Path.Combine(dir, "Databases", "sg_v2.sdf"), "INSERT INTO t0_ModificadoresValores (Codigo_Modificador, Codigo, Nombre) VALUES ('PUNTO', 'POCO', 'Poco hecho'), ('PUNTO', 'HECHO', 'Muy hecho');\n");
            Assert.True(InitializeDatabase(true));
            // A fixed payment time, 10:05:30 on the day the history query covers.
            DateTime cobro = new DateTime(2024, 5, 1, 10, 5, 30);

            // Each query is filtered to till '01' and ticket 7, so every source opens with no rows
            // of this ticket.
            gsGenericDataSource cabeceras = Source("SELECT * FROM td_CabecerasTicket where Caja = '01' and Codigo = 7", false);
            gsGenericDataSource lineas = Source("SELECT * FROM td_LineasTicket where CodigoCaja = '01' and CodigoTicket = 7", true);
            gsGenericDataSource impuestos = Source("SELECT * FROM td_ImpuestosTicket where CodigoCaja = '01' and CodigoTicket = 7", true);
            gsGenericDataSource cobros = Source("SELECT * FROM td_CobrosTicket where CodigoCaja = '01' and CodigoTicket = 7", true);
            gsGenericDataSource modificadores = Source("SELECT * FROM td_LineasTicketModificadores where CodigoCaja = '01' and CodigoTicket = 7 order by CodigoLinea", true);

            // Rows.Find works on the table's primary key; 7m is a decimal to match the Codigo
            // column, and null here means the ticket is new.
            Assert.Null(Rows(cabeceras).Rows.Find(new object[] { "01", 7m }));
            // Base 10 plus tax 2.10 gives Importe 12.10; the ticket was created five minutes
            // before it was paid.
            Add(cabeceras, "Caja", "01", "Codigo", 7m, "CodigoFiscal", 7m, "FechaCreacion", cobro.AddMinutes(-5), "FechaCobro", cobro,
                "UsuarioCobro", "ADMIN", "Importe", 12.10m, "BaseImponible", 10m, "Impuestos", 2.10m, "Estado", "A", "Tipo", "N",
                "Impresiones", 0m, "Comensales", 2, "Owner", "");
            // Linea is the row count before the add, so the first line gets 0; 2 units at 6.05
            // make 12.10.
            Add(lineas, "CodigoCaja", "01", "CodigoTicket", 7m, "Linea", Convert.ToDecimal(Rows(lineas).Rows.Count), "Articulo", "CAFE",
                "Nombre", "Cafe", "Unidades", 2m, "ImporteUnitario", 6.05m, "ImporteTotal", 12.10m, "Impuesto", "IVA21",
                "PorcentajeIVA", 21m, "Estado", "A", "PerteneceA", DBNull.Value);
            // 21% of the base 10 is the 2.10 tax amount.
            Add(impuestos, "CodigoCaja", "01", "CodigoTicket", 7m, "LineaImpuesto", 0m, "Impuesto", "IVA21", "BaseCalculo", 10m,
                "ImporteCuota", 2.10m, "ImporteRecargo", 0m);
            // 12.10 paid in cash-type "EF" with 20 received.
            Add(cobros, "CodigoCaja", "01", "CodigoTicket", 7m, "LineaCobro", 0m, "FechaCreacion", cobro, "MedioPago", "EF",
                "Importe", 12.10m, "TotalRecibido", 20m, "Estado", "A", "CajaCobro", "01", "CajaParte", DBNull.Value, "CodigoParte", DBNull.Value);
            Add(modificadores, "CodigoCaja", "01", "CodigoTicket", 7m, "CodigoLinea", 0m, "Modificador", "PUNTO", "ModificadorValor", "HECHO");
            foreach (gsGenericDataSource source in new[] { cabeceras, lineas, impuestos, cobros, modificadores })
            {
                // Each source is closed and destroyed before the reads, which open their own
                // sources.
                source.CloseDataConnection();
                source.Destroy();
            }

            // The ticket history (cPopup_Busquedas, cListados_Tickets): paid tickets of a day, newest first; then the
            // ticket itself as zTicket.GetTicketByCodigoInternal reads it on "main".
            DataTable historia = Rows(Source("SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '2024-05-01 00:00:00' and FechaCobro <= '2024-05-01 23:59:59' order by FechaCobro desc", true));
            // The day's range 00:00:00 to 23:59:59 takes in 10:05:30, so exactly one paid ticket
            // comes back.
            DataRow leida = Assert.Single(historia.Rows.Cast<DataRow>());
            Assert.Equal(7m, (decimal)leida["Codigo"]);
            // The payment time reads back equal to the second.
            Assert.Equal(cobro, (DateTime)leida["FechaCobro"]);
            Assert.Equal(12.10m, (decimal)leida["Importe"]);
            Assert.Equal(2, (int)leida["Comensales"]);

            // The LEFT OUTER JOIN keeps the line whether or not tm_Articulos holds a CAFE row.
            DataRow lineaLeida = Assert.Single(Rows(Source("SELECT LD.*, AR.Imagen, AR.Nombre THENAME FROM td_LineasTicket LD LEFT OUTER JOIN tm_Articulos AR on Codigo=Articulo where CodigoCaja = '01' and CodigoTicket = 7 order by Linea", true)).Rows.Cast<DataRow>());
            Assert.Equal("CAFE", (string)lineaLeida["Articulo"]);
            Assert.Equal(2m, (decimal)lineaLeida["Unidades"]);
            Assert.Equal(6.05m, (decimal)lineaLeida["ImporteUnitario"]);
            // The DBNull written for PerteneceA reads back as null.
            Assert.True(lineaLeida.IsNull("PerteneceA"));
            DataRow impuestoLeido = Assert.Single(Rows(Source("SELECT * FROM td_ImpuestosTicket where CodigoCaja = '01' and CodigoTicket = 7 order by LineaImpuesto", true)).Rows.Cast<DataRow>());
            Assert.Equal(2.10m, (decimal)impuestoLeido["ImporteCuota"]);
            DataRow cobroLeido = Assert.Single(Rows(Source("SELECT * FROM td_CobrosTicket where CodigoCaja = '01' and CodigoTicket = 7 order by LineaCobro", true)).Rows.Cast<DataRow>());
            Assert.Equal("EF", (string)cobroLeido["MedioPago"]);
            Assert.Equal(20m, (decimal)cobroLeido["TotalRecibido"]);

            // The line's modifiers, named as zTicket.FillSpecialValues names them: found by (modifier, value) in the
            // lookup table that cTicket.CreateDatabaseConnections loads at login.
            DataRow modificadorLeido = Assert.Single(Rows(Source("SELECT * FROM td_LineasTicketModificadores where CodigoCaja = '01' and CodigoTicket = 7 order by CodigoLinea", true)).Select("CodigoLinea = 0"));
            // The lookup loads gds_Modificadores; Find with the pair ('PUNTO', 'HECHO') picks "Muy
            // hecho" rather than "Poco hecho". The connections are closed before the assertion, so
            // a failed check still releases them.
            cTicket.CreateDatabaseConnections();
            DataRow valor = Rows(cTicket.gds_Modificadores).Rows.Find(new object[2] { modificadorLeido["Modificador"], modificadorLeido["ModificadorValor"] });
            cTicket.CloseDatabaseConnections();
            Assert.Equal("Muy hecho", (string)valor["Nombre"]);
            // No step of the save and read raised a message.
            Assert.Null(shown);
        }

        [Fact]
        public void ComputedColumnsOfTheProgramsSqlKeepSqlCeTypes()
        {
            // Written straight into the file: a 21% tax, a paid ticket of 12.1 at 10:05:30, and
            // its tax line with base 10, tax 2.1 and surcharge 0 in column order.
            Sdf.Sqlite(Path.Combine(dir, "Databases", "sg_v2.sdf"),
                "INSERT INTO tm_Impuestos (Codigo, PorImpuesto) VALUES ('IVA21', 21);\n" +
                "INSERT INTO td_CabecerasTicket (Caja, Codigo, FechaCobro, Importe, Estado) VALUES ('01', 7, '2024-05-01 10:05:30', 12.1, 'A');\n" +
                "INSERT INTO td_ImpuestosTicket VALUES ('01', 7, 0, 'IVA21', 10, 2.1, 0);\n");
            // The start runs after the inserts so its connections read the file that already holds
            // them; max(Codigo) then comes back as decimal 7.
            Assert.True(InitializeDatabase(true));

            // Next ticket number (zTicket), takings by hour (cListados_VentasTramos), tax-inclusive split (cListados_VentasFiscal).
            Assert.Equal(7m, (decimal)Rows(Source("SELECT max(Codigo) FROM td_CabecerasTicket where Caja = '01'", true)).Rows[0][0]);
            // datepart gives hour 10 as int, count(*) gives int, and convert to numeric(18,2)
            // turns the sum 12.1 into the decimal 12.10.
            DataRow hora = Rows(Source("SELECT datepart (hour, FechaCobro) \"HORA\", convert (numeric(18,2), sum (Importe)) \"BRUTO\", count(*) \"TICKETS\" FROM td_CabecerasTicket where Estado = 'A' group by datepart (hour, FechaCobro) order by datepart (hour, FechaCobro) asc", true)).Rows[0];
            Assert.Equal(10, (int)hora["HORA"]);
            Assert.Equal(12.10m, (decimal)hora["BRUTO"]);
            Assert.Equal(1, (int)hora["TICKETS"]);
            // BASE is (10 + 2.1 + 0) / (1 + 21/100) = 12.1 / 1.21 = 10.00, returned as decimal
            // through numeric(18,2).
            DataRow fiscal = Rows(Source("select IMPT.Impuesto \"IMPUESTO\", convert(numeric(18,2), sum((IMPT.BaseCalculo + IMPT.ImporteCuota + IMPT.ImporteRecargo) / (1+(TIMP.PorImpuesto/100)))) as \"BASE\" from td_ImpuestosTicket IMPT, td_CabecerasTicket CABT, tm_Impuestos TIMP  where CABT.Codigo = IMPT.CodigoTicket and CABT.Caja = IMPT.CodigoCaja and CABT.Estado = 'A' and TIMP.Codigo = IMPT.Impuesto group by IMPT.Impuesto order by IMPT.Impuesto asc", true)).Rows[0];
            Assert.Equal(10.00m, (decimal)fiscal["BASE"]);
        }
    }
}
