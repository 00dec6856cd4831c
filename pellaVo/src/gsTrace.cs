/*
 * Appends text lines to a log file only while TraceEnabled is true, after InitializeLog has set
 * the path.
 */
using System;
using System.IO;

namespace pellaVo
{
    public static class gsTrace
    {
        private static String LogFile;

        public static Boolean TraceEnabled = false;

        public static void InitializeLog(String tLogFile)
        {
            LogFile = tLogFile;
        }

        public static void AppendLog(String tTexto)
        {
            if (TraceEnabled)
            {
                try
                {
                    // The file is opened, appended to and closed on each call; any failure,
                    // including an unset path, is silently ignored.
                    StreamWriter auxSW = File.AppendText(LogFile);
                    auxSW.WriteLine(tTexto);
                    auxSW.Close();
                }
                catch
                {
                }
            }
        }
    }
}
