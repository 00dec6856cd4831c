/*
 * Builds a main and a training database in a temporary folder from the shipped schemas. It seeds a
 * document header in main with Analitica '8' and a ticket in training for customer '7', then asks
 * cQuestions.CanDeleteCliente about three codes. Customer '9' appears in neither database, so it
 * is the only code the test expects to be deletable.
 */
using System;
using System.IO;
using pellaVo;
using pellaVo.Data;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The customers maintenance (cClientes) refuses to delete a customer that cQuestions.CanDeleteCliente finds on a
    /// ticket or a sales document, in the main or the training database, made with sqlite3 from the shipped schemas.
    /// </summary>
    public class MaintenanceTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "mnt" + Guid.NewGuid().ToString("N"));

        public MaintenanceTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Languages(dir);
            Sdf.Make(Path.Combine(dir, "sg_v2.sdf"), Path.Combine("Databases", "sg_v2.sql"),
                "INSERT INTO td_CabecerasDocumento (Clase, Codigo, Analitica) VALUES ('AV', 1, '8');\n");
            Sdf.Make(Path.Combine(dir, "sg_tra.sdf"), Path.Combine("Databases", "sg_tra.sql"),
                "INSERT INTO td_CabecerasTicket (Caja, Codigo, Cliente) VALUES ('01', 1, '7');\n");
            Sdf.Connect("main", Path.Combine(dir, "sg_v2.sdf"));
            Sdf.Connect("training", Path.Combine(dir, "sg_tra.sdf"));
        }

        public void Dispose()
        {
            gsCommon.gsGDC.DeleteConnection("main");
            gsCommon.gsGDC.DeleteConnection("training");
            // CloseConnection is called only if gsLanguaje left a connection open.
            if (gsLanguaje.TheSqlCEConnection != null) gsLanguaje.CloseConnection();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CustomerOnATrainingTicketOrASalesDocumentIsNotDeleted()
        {
            string mensaje;
            Assert.False(cQuestions.CanDeleteCliente("7", null, out mensaje));
            // Each refusal must come with a non-empty message, while an allowed delete leaves the
            // message "".
            Assert.NotEqual("", mensaje);
            Assert.False(cQuestions.CanDeleteCliente("8", null, out mensaje));
            Assert.NotEqual("", mensaje);
            Assert.True(cQuestions.CanDeleteCliente("9", null, out mensaje));
            Assert.Equal("", mensaje);
        }
    }
}
