using System;
using System.IO;
using pellaVo;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// gsLanguaje as the program calls it (local SQL CE kind), on a languages database made with sqlite3 from the
    /// schema that ships with the program (EVTEREL/Languages/sg_languages.sql), plus a few rows of its own.
    /// </summary>
    public class LanguajeTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "lang" + Guid.NewGuid().ToString("N"));
        string shown;

        public LanguajeTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Languages(dir, "INSERT INTO Languages VALUES (4, 'Guardar', 'Save');\n"
                + "INSERT INTO Help VALUES (4, 'Guardar', 'Saves the ticket');\n");
            gsMessage.PlatformKind = gsMessage.PlatformKindEnum.Web;
            gsMessage.OnMessageDisplay += Shown;
            gsLanguaje.LanguajeID = 4;
        }

        void Shown(object sender, string message, string stacktrace) { shown = message; }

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
            gsLanguaje.ConnectionString = Sdf.ConnectionString(missing);
            Assert.Equal(-1, gsLanguaje.OpenDatabase());
            Assert.False(gsLanguaje.IsConnectionOpened);
            Assert.NotNull(shown);
            Assert.False(File.Exists(missing));
        }
    }
}
