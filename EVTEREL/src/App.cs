/*
 * Starts the WPF application. The constructor and OnStartup set display and mode flags in the
 * pellaVo statics, then each command-line argument is matched against the switches and recorded in
 * cCore._PARAMS. The restore and reset switches do their database work right away, inside the
 * argument loop, with cCore.WorkingBBDD showing which one is running. After all arguments are
 * read, RunSecuence hands control to cCore.Secuence; an exception there is shown to the user and
 * ends the program. On exit, every OleDB, ODBC or SQL Server connection in gsCommon.gsGDC is
 * closed.
 */
using pellaVo.Abstract;
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.WPF;
using gsCore = pellaVo.WPF.gsCore;



namespace EVTEREL
{
    /// <summary>
    /// The class is not partial, so no XAML part is merged in. Main constructs it directly, and all
    /// startup work happens in the overrides below.
    /// </summary>
    public class App : System.Windows.Application
    {
        public App()
        {
            // Once the base constructor has run, Application.Current refers to this instance.
            // Closing the main window then ends the process even if other windows are still open.
            Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
            // Both flags start true here, but OnStartup sets GraphicGoodies back to false, so only
            // /HI turns it on. GraphicFullFrameRate stays true unless /MID is given.
            gsCore.GraphicGoodies = true;
            gsCore.GraphicFullFrameRate = true;
        }

        // Run from OnStartup after the switches: /REC and /RESET replace the databases before they
        // are opened, and Secuence reads the flags they set (/EXIT, /CAJA=, the licence values).
        private void RunSecuence()
        {
            try
            {
                cCore.Secuence();
            }
            catch (Exception ex)
            {
                // The message shows the exception's message and stack trace, and the application
                // shuts down instead of continuing half-initialized.
                if(Application.Current != null)
                {
                    gsAbstractMessage m = new gsAbstractMessage(Application.Current.MainWindow);
                    m.Kind = pellaVo.gsMessage.MensajeKind.Information;
                    m.Message = ex.Message;
                    m.StackTrace = ex.StackTrace;
                    m.Run(Application.Current.MainWindow);
                    Application.Current.Shutdown();
                }
                else
                {
                    gsAbstractMessage m = new gsAbstractMessage(null);
                    m.Kind = pellaVo.gsMessage.MensajeKind.Information;
                    m.Message = ex.Message;
                    m.StackTrace = ex.StackTrace;
                    m.Run(null);
                    Application.Current.Shutdown();
                }


            }
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            // These defaults are applied before the arguments are read. NoGray and CACHE are true
            // whatever is passed; their switches below still add their text to _PARAMS.
            gsCore.GraphicGoodies = false;
            gsCore.CACHE = true;
            gsCommon.NoGray = true;
            gsAbstractCommon.NoGrayMode = true;
            // Arguments are handled in the order given, and later switches overwrite earlier ones:
            // "/HI /LOW" leaves GraphicGoodies false, while "/LOW /HI" leaves it true. Each
            // matched switch appends its text and a space to _PARAMS, giving for example "/TRACE
            // /LOW ".
            foreach (string a in e.Args)
            {
                // ToUpper makes the match case-insensitive, so "/nogray" also matches, but the
                // whole argument must equal the switch.
                if (a.ToUpper() == "/NOGRAY")
                {
                    gsCommon.NoGray = true;
                    gsAbstractCommon.NoGrayMode = true;
                    cCore._PARAMS += "/NOGRAY ";
                }
                if (a.ToUpper() == "/TRACE")
                {
                    pellaVo.gsTrace.TraceEnabled = true;
                    cCore._PARAMS += "/TRACE ";
                }

                if (a.ToUpper() == "/NOIMAGES")
                {
                    gsCore.NoProductsImages = true;
                    cCore._PARAMS += "/NOIMAGES ";
                }
                if (a.ToUpper() == "/CACHE")
                {
                    gsCore.CACHE = true;
                    cCore._PARAMS += "/CACHE ";
                }
                if (a.ToUpper() == "/LIGHT")
                {
                    gsCore.ApplicationTheme = gsCore.ApplicationThemeEnum.Gray;
                    cCore._PARAMS += "/LIGHT ";
                }
                if (a.ToUpper() == "/HC")
                {
                    gsCore.HighContrast = true;
                    cCore._PARAMS += "/HC ";
                }
                if (a.ToUpper() == "/LOW")
                {
                    gsCore.GraphicGoodies = false;
                    cCore._PARAMS += "/LOW ";
                }
                if (a.ToUpper() == "/HI")
                {
                    gsCore.GraphicGoodies = true;
                    cCore._PARAMS += "/HI ";
                }
                if (a.ToUpper() == "/MID")
                {
                    gsCore.GraphicFullFrameRate = false;
                    cCore._PARAMS += "/MID ";
                }
                if (a.ToUpper() == "/43")
                {
                    gsCore.Graphic43 = true;
                    // SetResolution runs immediately with the Graphic43 and Graphic1024 values set
                    // so far. If both switches are given, it runs twice.
                    gsScreen.SetResolution();
                    cCore._PARAMS += "/43 ";
                }
                if (a.ToUpper() == "/1024")
                {
                    gsCore.Graphic1024 = true;
                    gsScreen.SetResolution();
                    cCore._PARAMS += "/1024 ";
                }

                // This switch is matched with IndexOf rather than equality. Substring(6) drops the
                // six characters of "/CAJA=" and keeps the rest in its original case, so "/caja=3"
                // sets cCore._ForceCaja to "3".
                if (a.ToUpper().IndexOf("/CAJA=") >= 0)
                {
                    try
                    {
                        string cCaja;
                        cCaja = a.Substring(6);
                        cCore._ForceCaja = cCaja;
                    }
                    catch
                    { }

                }

                if (a.ToUpper().IndexOf("/REC=") >= 0)
                {
                    string c;
                    c = a.Substring(5);
                    // Quotes are removed, so a value written in quotes arrives without them.
                    c = c.Replace("\"", "");
                    // The licence values are read from the whole argument list, so /LIC=, /CLA=
                    // and /CON= work whether they come before or after /REC=. Each one strips its
                    // five-character prefix and any quotes.
                    foreach (string cLic in e.Args)
                    {
                        if (cLic.ToUpper().IndexOf("/LIC=") >= 0)
                        {
                            cCore.FORCE_LIC = cLic.Substring(5);
                            cCore.FORCE_LIC = cCore.FORCE_LIC.Replace("\"", "");
                        }
                        if (cLic.ToUpper().IndexOf("/CLA=") >= 0)
                        {
                            cCore.FORCE_CLA = cLic.Substring(5);
                            cCore.FORCE_CLA = cCore.FORCE_CLA.Replace("\"", "");
                        }
                        if (cLic.ToUpper().IndexOf("/CON=") >= 0)
                        {
                            cCore.FORCE_CON = cLic.Substring(5);
                            cCore.FORCE_CON = cCore.FORCE_CON.Replace("\"", "");
                        }
                    }
                    // WorkingBBDD is 1 while the restore runs and returns to 0 afterwards; /RESET
                    // uses 2 in the same way.
                    cCore.WorkingBBDD = 1;
                    // If the splash window does not exist yet, the null-conditional call skips the
                    // progress text.
                    cCore._WindowSplash?.SetProgress("Restaurando / Restoring");
                    // The restore runs synchronously inside the argument loop and receives the
                    // /LIC= value read above.
                    cUtilidades.DoRestoreInternal(c, cCore.FORCE_LIC);
                    cCore.WorkingBBDD = 0;
                }

                if (a.ToUpper().IndexOf("/RESET") >= 0)
                {
                    foreach (string cLic in e.Args)
                    {
                        if (cLic.ToUpper().IndexOf("/LIC=") >= 0)
                        {
                            cCore.FORCE_LIC = cLic.Substring(5);
                            cCore.FORCE_LIC = cCore.FORCE_LIC.Replace("\"", "");
                        }
                        if (cLic.ToUpper().IndexOf("/CLA=") >= 0)
                        {
                            cCore.FORCE_CLA = cLic.Substring(5);
                            cCore.FORCE_CLA = cCore.FORCE_CLA.Replace("\"", "");
                        }
                        if (cLic.ToUpper().IndexOf("/CON=") >= 0)
                        {
                            cCore.FORCE_CON = cLic.Substring(5);
                            cCore.FORCE_CON = cCore.FORCE_CON.Replace("\"", "");
                        }
                    }
                    cCore.WorkingBBDD = 2;
                    cCore._WindowSplash?.SetProgress("Reset");
                    cUtilidades.DoResetInternal();
                    cCore.WorkingBBDD = 0;
                }

                if (a.ToUpper().IndexOf("/EXIT") >= 0)
                {
                    cCore.IsExit = true;
                }

            }
            // This runs after every argument has been handled and before base.OnStartup raises the
            // Startup event, so Startup handlers see the state the sequence leaves behind.
            RunSecuence();
            base.OnStartup(e);
        }
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            // Only OleDB, ODBC and SQLServer connections are closed; any other kind passes through
            // the switch untouched.
            foreach (pellaVo.Data.gsGenericDataConnection theDB in gsCommon.gsGDC.gsDataConnections)
            {
                switch (theDB.DataConnectionKind)
                {
                    case pellaVo.gsEnum.GenericDataConnectionKind.OleDB:
                        theDB.CloseConnection();
                        break;
                    case pellaVo.gsEnum.GenericDataConnectionKind.ODBC:
                    case pellaVo.gsEnum.GenericDataConnectionKind.SQLServer:
                        theDB.CloseConnection();
                        break;
                }
            }
            base.OnExit(e);
            System.Windows.Application.Current.Shutdown();
        }
        /// <summary>
        /// WPF windows must run on a single-threaded apartment thread, which STAThread provides.
        /// DebuggerNonUserCode makes the debugger step over this method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.STAThread]
        public static void Main()
        {
            
            App app = new EVTEREL.App();
            // Run blocks while the dispatcher loop runs. OnStartup is called from inside it, and
            // Run returns after shutdown.
            app.Run();
        }
    }
}
