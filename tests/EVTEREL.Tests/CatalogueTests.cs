using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using pellaVo;
using pellaVo.Data;
using gsCore = pellaVo.Persistence.gsCore;
using gsPuesto = pellaVo.Persistence.gsPuesto;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The catalogues the program ships in sg_global.sql and Repository/sg_region_*.sql, read through its own code in a
    /// working folder laid out as the program's: the floor-plan designer's shapes (cCore.InitializePuestos, which runs
    /// gsPuestosData.LoadPuestos on "glo"), and the region choice (the region database cRegiones.SaveSelection opens and
    /// reads, then cCore.InitializeRegion).
    /// </summary>
    public class CatalogueTests : IDisposable
    {
        static readonly string[] Connections = { "glo", "main", "region" };
        readonly string dir = Path.Combine(Path.GetTempPath(), "cat" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;
        readonly int printer = gsLanguaje.LanguajeID_Printer;

        public CatalogueTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Databases"));
            Directory.CreateDirectory(Path.Combine(dir, "Repository"));
            foreach (string db in new[] { "sg_global", "sg_v2" })
                Sdf.Make(Path.Combine(dir, "Databases", db + ".sdf"), Path.Combine("Databases", db + ".sql"));
            Sdf.Connect("glo", Path.Combine(dir, "Databases", "sg_global.sdf"));
            Sdf.Connect("main", Path.Combine(dir, "Databases", "sg_v2.sdf"));
            Environment.CurrentDirectory = dir;
            gsMessage.PlatformKind = gsMessage.PlatformKindEnum.Web;
        }

        public void Dispose()
        {
            foreach (string connection in Connections) gsCommon.gsGDC.DeleteConnection(connection);
            gsCore.Puestos = null;
            gsLanguaje.LanguajeID_Printer = printer;
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }

        // cCore is internal to EVTEREL.exe.
        static object Core(string method)
        {
            return typeof(cTargetDatabaseVersion).Assembly.GetType("EVTEREL.cCore").GetMethod(method).Invoke(null, null);
        }

        static DataRow[] Read(string connection, string query)
        {
            gsGenericDataSource source = new gsGenericDataSource(null);
            source.ConnectionId = connection;
            source.Query = query;
            source.ActivateDataConnection(false);
            DataRow[] rows = source.DatabaseTable.BindingSource.TheDataTable.Rows.Cast<DataRow>().ToArray();
            source.CloseDataConnection();
            source.Destroy();
            return rows;
        }

        [Fact]
        public void DesignerCatalogueHoldsTheShippedTablesAndDecoratorAsViewboxDrawings()
        {
            // The start's step (cCore.Secuence): a new gsCore.Puestos, then gsPuestosData.LoadPuestos on "glo".
            Core("InitializePuestos");

            gsPuesto[] puestos = gsCore.Puestos.Puestos.ToArray();
            // gsWindowCardPuestos lays a zone's tables out at the size of MESA.01; the designer tells decorators apart.
            Assert.Contains(puestos, p => p.Codigo == "MESA.01" && !p.IsDecorator && p.Comensales > 0 && p.Width > 0 && p.Height > 0);
            Assert.Contains(puestos, p => p.IsDecorator);
            // gsWindowCardDesigner casts XamlReader.Load(RetrieveImage()) to a Viewbox.
            foreach (gsPuesto p in puestos)
                Assert.StartsWith("<Viewbox", Encoding.ASCII.GetString(p.RetrieveImage().ToArray()));
        }

        [Fact]
        public void EachActiveRegionsDatabaseOpensAndFranceSetsTheFrenchTicketLanguage()
        {
            // The active regions as cRegiones.CreateRegiones lists them; each one's database beside the program.
            gsGenericDataTable regiones = new gsGenericDataTable("glo");
            regiones.Query = "SELECT * FROM CatalogoRegiones where Estado = 'A' order by Orden asc";
            regiones.OpenDatabaseTable();
            string[] codigos = regiones.BindingSource.TheDataTable.Rows.Cast<DataRow>().Select(r => (string)r["Codigo"]).ToArray();
            regiones.CloseDatabaseTable();
            regiones.Destroy();
            Assert.Equal(new[] { "1", "4" }, codigos);
            foreach (string codigo in codigos)
                Sdf.Make(Path.Combine(dir, "Repository", "sg_region_" + codigo + ".sdf"), Path.Combine("Repository", "sg_region_" + codigo + ".sql"));

            // SaveSelection's open of the chosen region and its reads, with the field types of its copy loops (the loops
            // themselves need the WPF grid of the wizard page).
            foreach (string codigo in codigos)
            {
                gsCommon.gsGDC.CreateConnection("region", "Data Source='.\\Repository\\sg_region_" + codigo + ".sdf'; Pwd=<password>; flush interval=1");
                Assert.NotEqual(-1, gsCommon.gsGDC.OpenConnection("region"));
                // The copy's Field<decimal?> / Field<decimal> unbox to decimal: the columns must come back as decimal.
                DataRow[] impuestos = Read("region", "SELECT * from tm_Impuestos");
                Assert.NotEmpty(impuestos);
                foreach (string column in new[] { "PorImpuesto", "PorRecargo", "PorFicheRepas" })
                    Assert.Equal(typeof(decimal), impuestos[0].Table.Columns[column].DataType);
                Assert.All(impuestos, r => Assert.True((decimal)r["PorImpuesto"] > 0));
                DataRow[] medios = Read("region", "SELECT * from tm_MediosPago");
                Assert.Equal(new[] { "C", "T" }, medios.Select(r => (string)r["Tipo"]).OrderBy(t => t));
                DataRow divisa = Assert.Single(Read("region", "SELECT * from tm_Divisas"));
                Assert.Equal(1m, (decimal)divisa["Conversion"]);
                gsCommon.gsGDC.DeleteConnection("region");
            }

            // What SaveSelection does last for France, with no ticket language chosen yet.
            gsConfigData.SetConfig("CLNT", "REGION", "4");
            Core("InitializeRegion");
            Assert.True((bool)Core("IsRegionFrancia"));
            Assert.Equal(5, gsLanguaje.LanguajeID_Printer);
            Assert.Equal("5", gsConfigData.GetConfig("CLNT", "TICKETLANG"));
        }

        [Fact]
        public void ParentArticleStockIsTheSumOfItsVariantsStock()
        {
            // A parent with two variants, as cArticulosGenera makes them (HasChildren 'S' on the parent, PerteneceA on
            // each variant), and a plain article; stock is kept per variant.
            Sdf.Sqlite(Path.Combine(dir, "Databases", "sg_v2.sdf"), "INSERT INTO tm_Articulos (Codigo, Nombre, HasChildren, PerteneceA) VALUES " +
                "('CAM', 'Camisa', 'S', NULL), ('CAM.S', 'Camisa S', NULL, 'CAM'), ('CAM.M', 'Camisa M', NULL, 'CAM'), ('AGUA', 'Agua', NULL, NULL);\n" +
                "INSERT INTO td_Stocks (Articulo, Unidades) VALUES ('CAM.S', 2), ('CAM.M', 3), ('AGUA', 4);\n");
            // The stock buttons of the documents screen (cDocumentos) read it through cDocumento's stock query.
            cDocumento.RefrestConsultasSTOCK();

            Assert.Equal(5m, cDocumento.GetArticuloStock("CAM"));
            Assert.Equal(4m, cDocumento.GetArticuloStock("AGUA"));
        }

        [Fact]
        public void DocumentPriceOfACodeNotInTheArticleTableIsZero()
        {
            // Changing a document's rate (cDocumento.Cambiar_Tarifa_Documento) reprices each line by its code, and a
            // line's article may have left tm_Articulos since; purchase orders (PC) price from the rate, proposals (PP)
            // from the Tipo '2' rates.
            Sdf.Sqlite(Path.Combine(dir, "Databases", "sg_v2.sdf"), "INSERT INTO tm_Tarifas (Codigo, Nombre, Estado, Tipo) VALUES ('P', 'Proveedor', 'A', '2');\n");
            cDocumento.CreateDatabaseConnections();

            Assert.Equal(0m, cDocumento.GetImporteArticulo("P", "NOPE", "PC"));
            Assert.Equal(0m, cDocumento.GetImporteArticulo("P", "NOPE", "PP"));
        }
    }
}
