using System;
using System.Diagnostics;
using System.IO;
using pellaVo;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// gsLanguaje as the program calls it (local SQL CE kind), on a languages database made with sqlite3 from the
    /// schema that ships with the program (011_EVTEREL/Languages/sg_languages.sql), plus a few rows of its own.
    /// </summary>
    public class LanguajeTests : IDisposable
    {
        static readonly string Schema = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "011_EVTEREL", "Languages", "sg_languages.sql"));
        readonly string dir = Path.Combine(Path.GetTempPath(), "lang" + Guid.NewGuid().ToString("N"));
        string shown;

        public LanguajeTests()
        {
            Directory.CreateDirectory(dir);
            Sqlite(".read '" + Schema + "'\n"
                + "INSERT INTO Languages VALUES (4, 'Guardar', 'Save');\n"
                + "INSERT INTO Help VALUES (4, 'Guardar', 'Saves the ticket');\n");
            gsMessage.PlatformKind = gsMessage.PlatformKindEnum.Web;
            gsMessage.OnMessageDisplay += Shown;
            gsLanguaje.ConnectionString = "Data Source='" + Path.Combine(dir, "sg_languages.sdf") + "'; Pwd=<password>";
            gsLanguaje.IsConnectionOpened = gsLanguaje.IsConnectionTraductionOpened = gsLanguaje.IsConnectionHelpOpened = false;
            gsLanguaje.LanguajeID = 4;
        }

        void Shown(object sender, string message, string stacktrace) { shown = message; }

        void Sqlite(string sql)
        {
            ProcessStartInfo psi = new ProcessStartInfo("sqlite3", "-bail \"" + Path.Combine(dir, "sg_languages.sdf") + "\"");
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
            if (gsLanguaje.TheSqlCEConnection != null) gsLanguaje.CloseConnection();
            gsMessage.OnMessageDisplay -= Shown;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TranslatedStringIsFound()
        {
            Assert.Equal("Save", gsLanguaje.GetLanguajeString("Guardar"));
            Assert.Null(shown);
        }

        [Fact]
        public void MissingStringIsMarkedAndSeededUnderLanguageZero()
        {
            Assert.Equal("<NM>Cancelar", gsLanguaje.GetLanguajeString("Cancelar"));
            // Seeded with its own text under language 0, so it is found there from now on.
            Assert.Equal("Cancelar", gsLanguaje.GetLanguajeString("Cancelar", 0));
            gsLanguaje.LanguajeID = 0;
            Assert.Equal("Cobrar", gsLanguaje.GetLanguajeString("Cobrar"));
            Assert.Null(shown);
        }

        [Fact]
        public void HelpTextIsFoundAndMissingOneMarked()
        {
            Assert.Equal("Saves the ticket", gsLanguaje.GetHelpString("Guardar"));
            Assert.Equal("<NM>Borrar", gsLanguaje.GetHelpString("Borrar"));
            Assert.Null(shown);
        }

        [Fact]
        public void MissingDatabaseIsNotCreatedAndFailsToOpen()
        {
            string missing = Path.Combine(dir, "none.sdf");
            gsLanguaje.ConnectionString = "Data Source='" + missing + "'; Pwd=<password>";
            Assert.Equal(-1, gsLanguaje.OpenDatabase());
            Assert.False(gsLanguaje.IsConnectionOpened);
            Assert.NotNull(shown);
            Assert.False(File.Exists(missing));
        }
    }
}
