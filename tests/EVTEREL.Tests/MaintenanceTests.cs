using System;
using System.Diagnostics;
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
        static readonly string Program = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "011_EVTEREL"));
        readonly string dir = Path.Combine(Path.GetTempPath(), "mnt" + Guid.NewGuid().ToString("N"));

        public MaintenanceTests()
        {
            Directory.CreateDirectory(dir);
            Sqlite("sg_languages.sdf", ".read '" + Path.Combine(Program, "Languages", "sg_languages.sql") + "'\n");
            gsLanguaje.ConnectionString = "Data Source='" + Path.Combine(dir, "sg_languages.sdf") + "'";
            gsLanguaje.IsConnectionOpened = gsLanguaje.IsConnectionTraductionOpened = gsLanguaje.IsConnectionHelpOpened = false;
            Sqlite("sg_v2.sdf", ".read '" + Path.Combine(Program, "Databases", "sg_v2.sql") + "'\n" +
                "INSERT INTO td_CabecerasDocumento (Clase, Codigo, Analitica) VALUES ('AV', 1, '8');\n");
            Sqlite("sg_tra.sdf", ".read '" + Path.Combine(Program, "Databases", "sg_tra.sql") + "'\n" +
                "INSERT INTO td_CabecerasTicket (Caja, Codigo, Cliente) VALUES ('01', 1, '7');\n");
            foreach (string[] c in new[] { new[] { "main", "sg_v2.sdf" }, new[] { "training", "sg_tra.sdf" } })
            {
                gsCommon.gsGDC.CreateConnection(c[0], "Data Source='" + Path.Combine(dir, c[1]) + "'; Pwd=DB_PASSWORD_PLACEHOLDER; flush interval=10");
                Assert.Equal(0, gsCommon.gsGDC.OpenConnection(c[0]));
            }
        }

        void Sqlite(string file, string sql)
        {
            ProcessStartInfo psi = new ProcessStartInfo("sqlite3", "-bail \"" + Path.Combine(dir, file) + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(sql);
                p.StandardInput.Close();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        public void Dispose()
        {
            gsCommon.gsGDC.DeleteConnection("main");
            gsCommon.gsGDC.DeleteConnection("training");
            if (gsLanguaje.TheSqlCEConnection != null) gsLanguaje.CloseConnection();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CustomerOnATrainingTicketOrASalesDocumentIsNotDeleted()
        {
            string mensaje;
            Assert.False(cQuestions.CanDeleteCliente("7", null, out mensaje));
            Assert.NotEqual("", mensaje);
            Assert.False(cQuestions.CanDeleteCliente("8", null, out mensaje));
            Assert.NotEqual("", mensaje);
            Assert.True(cQuestions.CanDeleteCliente("9", null, out mensaje));
            Assert.Equal("", mensaje);
        }
    }
}
