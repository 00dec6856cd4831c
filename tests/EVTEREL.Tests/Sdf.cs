using System;
using System.Diagnostics;
using System.IO;
using pellaVo;
using pellaVo.Data;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The .sdf files the tests work on, made and changed with sqlite3 (the SQL CE stand-in opens them as SQLite files),
    /// mostly from the schemas that ship with the program in EVTEREL; and the program's connections to them.
    /// </summary>
    static class Sdf
    {
        public static readonly string Program = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "EVTEREL"));

        // The file made from a schema, a path under EVTEREL or a full one, then the SQL run on it.
        public static void Make(string file, string schema, string sql = "")
        {
            Sqlite(file, ".read '" + Path.Combine(Program, schema) + "'\n" + sql);
        }

        public static void Sqlite(string file, string sql)
        {
            ProcessStartInfo psi = new ProcessStartInfo("sqlite3", "-bail \"" + file + "\"");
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

        public static string ConnectionString(string file)
        {
            return "Data Source='" + file + "'; Pwd=<password>; flush interval=10";
        }

        // The connection id on the file, opened as gsCommon.gsGDC opens it.
        public static void Connect(string id, string file)
        {
            gsCommon.gsGDC.DeleteConnection(id);
            gsCommon.gsGDC.CreateConnection(id, ConnectionString(file));
            Assert.Equal(0, gsCommon.gsGDC.OpenConnection(id));
        }

        // The languages database that the program opens first (gsLanguaje), made in the folder from its shipped schema.
        public static void Languages(string dir, string sql = "")
        {
            string file = Path.Combine(dir, "sg_languages.sdf");
            Make(file, Path.Combine("Languages", "sg_languages.sql"), sql);
            gsLanguaje.ConnectionString = ConnectionString(file);
            gsLanguaje.IsConnectionOpened = gsLanguaje.IsConnectionTraductionOpened = gsLanguaje.IsConnectionHelpOpened = false;
        }
    }
}
