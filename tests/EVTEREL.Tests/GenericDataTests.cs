using System;
using System.Data;
using System.IO;
using System.Linq;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The master and detail of the maintenance screens (cModificadores: a modifier and its values) as
    /// gsGenericData.Run opens them: the values source follows the current modifier through its subscriptor,
    /// which adds the WHERE before the ORDER BY of the values query. The database is made with sqlite3 from the
    /// shipped schema.
    /// </summary>
    public class GenericDataTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "gd" + Guid.NewGuid().ToString("N"));

        public GenericDataTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Make(Path.Combine(dir, "sg_v2.sdf"), Path.Combine("Databases", "sg_v2.sql"),
                "INSERT INTO t0_Modificadores VALUES ('1', 'Punto'), ('2', 'Salsa');\n" +
                "INSERT INTO t0_ModificadoresValores (Codigo, Codigo_Modificador, Nombre) VALUES ('1', '1', 'Poco hecho'), ('2', '1', 'Hecho'), ('1', '2', 'Alioli');\n");
            Sdf.Connect("main", Path.Combine(dir, "sg_v2.sdf"));
        }

        public void Dispose()
        {
            gsCommon.gsGDC.DeleteConnection("main");
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ValuesFollowTheCurrentModifier()
        {
            gsGenericDataSubscriptorBinder.Initialize();
            gsGenericDataSource main = new gsGenericDataSource(null) { Id = "main", ConnectionId = "main", Query = "SELECT * FROM t0_Modificadores order by Nombre" };
            main.FieldAdd("Codigo", "DM_CODIGO_20", true, false, true);
            gsGenericDataSource valores = new gsGenericDataSource(null) { Id = "valores", ConnectionId = "main", Query = "SELECT * FROM t0_ModificadoresValores order by Nombre", IsSubscripted = true };

            gsSubscriptor subscriptor = new gsSubscriptor();
            subscriptor.SubscriptorDestination = valores;
            gsSubscriptorSource source = subscriptor.AddSource("propiedad", main);
            source.AddFieldMap("Codigo", "Codigo_Modificador");
            source.AttachBinding();

            main.ActivateDataConnection(false);
            valores.ActivateDataConnection(false);
            Assert.Equal(new[] { "Hecho", "Poco hecho" }, Nombres(valores));

            main.Action_Next();
            Assert.Equal(new[] { "Alioli" }, Nombres(valores));
        }

        static string[] Nombres(gsGenericDataSource source)
        {
            return source.DatabaseTable.BindingSource.TheDataTable.Rows.Cast<DataRow>().Select(r => (string)r["Nombre"]).ToArray();
        }
    }
}
