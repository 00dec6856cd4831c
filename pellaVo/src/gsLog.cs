/*
 * Appends timestamped entries to a file whose path InitializeLog sets. Each AppendLog call opens
 * the file, writes four lines, closes it and swallows any error.
 */
using System.IO;

namespace pellaVo
{
    public static class gsLog
    {
        static string LogFile;

        public static void InitializeLog(string tLogFile)
        {
            LogFile = tLogFile;
        }

        public static void AppendLog(gsMessage.MensajeKind tKind, string tTexto, string tStack)
        {
            try
            {
                // File.AppendText creates the file if it is missing; if no path was set the call
                // throws, the empty catch hides it, and nothing is logged.
                StreamWriter sw = File.AppendText(LogFile);
                sw.WriteLine(System.DateTime.Now.ToString());
                sw.WriteLine(tTexto);
                sw.WriteLine(tStack);
                sw.WriteLine("==========");
                sw.Close();
            }
            catch
            {
            }
        }
    }
}
