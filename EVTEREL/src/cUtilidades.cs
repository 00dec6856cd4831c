/*
 * Backs up, restores, resets and clears the application's data. The user-facing methods DoBackup,
 * DoRestore, DoReset and DoClear take a Window, disable it while dialogs run, report through
 * gsAbstractMessage and return 0 or -1. The Internal variants pick between two routes: one handles
 * only the .sdf files under .\Databases, and the other also dumps or restores the sg_v2, sg_tra
 * and sg_catalog databases on a configured SQL Server. Restore, reset and clear do not finish in
 * this process; they start the same executable again with extra arguments and shut the current one
 * down. The shared state is the global connection list gsGDC.gsDataConnections, whose CE
 * connections are closed while .sdf files are zipped and reopened afterwards, plus the result
 * flags cCore.IsRestore and cCore.IsReset.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows;

using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.Data.SqlClient;
using System.Data.SqlTypes;

using System.Windows.Documents;

using pellaVo.WPF;
using pellaVo;
using pellaVo.Data;
using pellaVo.Abstract;


namespace EVTEREL
{
    /// <summary>
    /// Holds no state of its own; everything shared goes through cCore, gsConfigData and the global
    /// connection list.
    /// </summary>
    public static class cUtilidades
    {
        /// <summary>
        /// Asks for a target file in a save dialog, confirms any overwrite, runs DoBackupInternal
        /// and records the time of a successful backup. Returns 0 on success, on a cancelled dialog
        /// and on a declined overwrite; returns -1 only after an exception. The window is
        /// re-enabled on every return path.
        /// </summary>
        public static int DoBackup(Window Ventana)
        {
            gsWindowCardSelectorSaveAs swBkp;
            FileInfo f;

            try
            {
                Ventana.IsEnabled = false;

                swBkp = new pellaVo.WPF.gsWindowCardSelectorSaveAs(Ventana);
                swBkp.BeginInit();
                swBkp.Caption = "";
                swBkp.Extensions.Clear();
                swBkp.Extensions.Add(".SIOGESbackup");
                swBkp.EndInit();

                // The dialog opens in the Backup folder under the working directory and proposes
                // "BACKUP" followed by twelve digits of year, month, day, hour and minute.
                swBkp.SetCurrentDirectory(Environment.CurrentDirectory + "\\Backup");
                swBkp.SetDocument("BACKUP" + DateTime.Now.ToString("yyyyMMddHHmm"));
                
                if (swBkp.ShowDialog() == true)
                {
                    Ventana.IsEnabled = false;
                    
                    f = new FileInfo(swBkp.GetDocument());
                    
                    // An existing file is deleted only after the user agrees. Declining shows a
                    // cancel notice and returns 0, so callers cannot tell a cancel from a success
                    // by the return value.
                    if (f.Exists)
                    {
                        if (new gsAbstractMessage(Ventana)
                        {
                            Kind = gsMessage.MensajeKind.Custom,
                            Message = gsLanguaje.GetLanguajeString("El archivo ya existe. Si continúa se sobreescribirá.\n¿Desea continuar?"),
                            StackTrace = ""
                        }.Run(Ventana) == true)
                        {
                            f.Delete();
                        }
                        else
                        {
                            new gsAbstractMessage(Ventana)
                            {
                                Kind = gsMessage.MensajeKind.Custom,
                                Message = gsLanguaje.GetLanguajeString("Proceso de copia de seguridad cancelado."),
                                StackTrace = ""
                            }.Run(Ventana);

                            swBkp = null;
                            Ventana.IsEnabled = true;

                            return 0;
                        }
                    }
                    
                    // A non-zero result is turned into an exception so the catch below shows the
                    // generic error and returns -1. LASTBACKUP is written as DateTime.Now.Ticks
                    // only when the backup succeeded.
                    if (DoBackupInternal(swBkp.GetDocument()) == 0)
                    {
                        gsConfigData.SetConfig("CLNT", "LASTBACKUP", Convert.ToString(DateTime.Now.Ticks));

                        new gsAbstractMessage(Ventana)
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("Copia de seguridad realizada con éxito."),
                            StackTrace = ""
                        }.Run(Ventana);
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
                
                swBkp = null;
                Ventana.IsEnabled = true;
                return 0;
            }
            catch (Exception e)
            {
                new gsAbstractMessage(Ventana)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = gsLanguaje.GetLanguajeString("No se ha podido realizar la copia de seguridad. Reinicie el programa e inténtelo de nuevo. Si el problema persiste, contacte con su distribuidor."),
                    StackTrace = e.StackTrace
                }.Run(Ventana);

                Ventana.IsEnabled = true;
                return -1;
            }
        }
        /// <summary>
        /// Returns whatever the chosen routine returns, either 0 or -1. Every licence kind other
        /// than the two ProServer products, including any unknown kind, gets the .sdf-only backup.
        /// </summary>
        public static int DoBackupInternal(String filename)
        {
            // The backup method follows the running license. The ProServer products keep their data
            // in SQL Server.
            switch (cCore.GetLicenseKind())
            {
                case gsUniqueID.Product.ProServerDemo:
                case gsUniqueID.Product.ProServerRetail:
                    return DoBackupSQL(filename);
                default:
                    return DoBackupCE(filename);
            }
        }
        /// <summary>
        /// Zips eight fixed .sdf paths, which are relative to the working directory. They include
        /// the two sgreset files that DoResetInternal later copies over the live databases. CE
        /// connections are closed before zipping and reopened on both success and failure.
        /// </summary>
        public static int DoBackupCE(String filename)
        {
            List<String> zipList;

            try
            {
                //// Close the creator to avoid locking
                CloseCEConnections();

                zipList = new List<string>();
                zipList.Add(".\\Databases\\sg_v2.sdf");
                zipList.Add(".\\Databases\\sg_tra.sdf");
                zipList.Add(".\\Databases\\sg_ref.sdf");
                zipList.Add(".\\Databases\\sg_devices.sdf");
                zipList.Add(".\\Databases\\sg_global.sdf");
                zipList.Add(".\\Databases\\sg_catalog.sdf");
                zipList.Add(".\\Databases\\sgreset_v2.sdf");
                zipList.Add(".\\Databases\\sgreset_tra.sdf");

                gsCompress.AddFilesToZip(filename, zipList);

                //// Open the creator
                OpenCEConnections();

                return 0;
            }
            catch
            {
                try
                {
                    OpenCEConnections();
                }
                catch
                {
                }
                return -1;
            }
        }
        /// <summary>
        /// Zips the .sdf files first, then has the server write BACKUP DATABASE dumps of sg_v2,
        /// sg_tra and sg_catalog into &lt;working dir&gt;\Backup. It zips again with the three .bak
        /// files added and then deletes the .bak files. Returns 0, or -1 on any exception.
        /// </summary>
        public static int DoBackupSQL(String filename)
        {
            List<String> zipList;
            String currentPath;
            gsGenericDataSource gds;
            // Tracks whether the CE connections are currently closed, so the catch reopens them
            // only when needed. It starts true because the first step closes them.
            Boolean ceClosed = true;

            try
            {
                //// Close the creator to avoid locking
                CloseCEConnections();

                zipList = new List<string>();
                zipList.Add(".\\Databases\\sg_v2.sdf");
                zipList.Add(".\\Databases\\sg_tra.sdf");
                zipList.Add(".\\Databases\\sg_ref.sdf");
                zipList.Add(".\\Databases\\sg_devices.sdf");
                zipList.Add(".\\Databases\\sg_global.sdf");
                zipList.Add(".\\Databases\\sg_catalog.sdf");
                zipList.Add(".\\Databases\\sgreset_v2.sdf");
                zipList.Add(".\\Databases\\sgreset_tra.sdf");

                gsCompress.AddFilesToZip(filename, zipList);
                
                //// Open the creator
                // CE connections are reopened before the server backups run. Those backups go
                // through the connection pool and may need them open.
                OpenCEConnections();
                
                ceClosed = false;

                // Directorios
                currentPath = Environment.CurrentDirectory;

                // Crear BK de BBDD
                try
                {
                    // The server writes the .bak files into this folder, so the folder is created
                    // before any BACKUP statement runs.
                    Directory.CreateDirectory(currentPath + "\\Backup");
                }
                catch
                {
                    // Exists!
                }

                // Conectamos
                gds = new gsGenericDataSource(null); 
                gds.ConnectionId = "main";
                gds.IsReadOnly = true;
                // Single quotes in the path are doubled so it stays a valid T-SQL string literal;
                // for example, C:\Shop's becomes C:\Shop''s. WITH INIT overwrites any backup sets
                // already in the .bak file, and STATS = 10 reports progress in steps of 10
                // percent.
                gds.Query = "BACKUP DATABASE [sg_v2] TO  DISK = '" + currentPath.Replace("'", "''") + "\\Backup\\sg_v2.bak' WITH  INIT ,  NOUNLOAD ,  NAME = N'sg_v2 backup',  NOSKIP ,  STATS = 10,  NOFORMAT";
                // Each dump uses its own named connection id ("main", "training", "catalog"). Each
                // data source is run, closed and destroyed before the next one is built, so the
                // three backups run strictly one after another.
                gds.ActivateDataConnection(false);
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;

                // Conectamos TRAINING
                gds = new gsGenericDataSource(null); 
                gds.ConnectionId = "training";
                gds.IsReadOnly = true;
                gds.Query = "BACKUP DATABASE [sg_tra] TO  DISK = '" + currentPath.Replace("'", "''") + "\\Backup\\sg_tra.bak' WITH  INIT ,  NOUNLOAD ,  NAME = N'sg_tra backup',  NOSKIP ,  STATS = 10,  NOFORMAT";
                gds.ActivateDataConnection(false);
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;

                // Conectamos
                gds = new gsGenericDataSource(null); 
                gds.ConnectionId = "catalog";
                gds.IsReadOnly = true;
                gds.Query = "BACKUP DATABASE [sg_catalog] TO  DISK = '" + currentPath.Replace("'", "''") + "\\Backup\\sg_catalog.bak' WITH  INIT ,  NOUNLOAD ,  NAME = N'sg_catalog backup',  NOSKIP ,  STATS = 10,  NOFORMAT";
                gds.ActivateDataConnection(false);
                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;

                // These relative paths name the same files the server wrote through currentPath +
                // "\Backup", but only while the working directory is unchanged between the two
                // steps.
                zipList.Add(".\\Backup\\sg_v2.bak");
                zipList.Add(".\\Backup\\sg_tra.bak");
                zipList.Add(".\\Backup\\sg_catalog.bak");

                // Rebuilds the archive with the database files plus the three .bak dumps. The list
                // still holds the eight .sdf paths, so the archive carries both sets; the CE
                // connections are closed again while the files are zipped.
                ceClosed = true;
                CloseCEConnections();
                gsCompress.AddFilesToZip(filename, zipList);
                OpenCEConnections();
                ceClosed = false;

                // Each delete has its own try, so a leftover .bak file does not change the 0
                // result or stop the other deletes.
                try
                {
                    File.Delete(".\\Backup\\sg_v2.bak");
                }
                catch
                {
                }
                try
                {
                    File.Delete(".\\Backup\\sg_tra.bak");
                }
                catch
                {
                }
                try
                {
                    File.Delete(".\\Backup\\sg_catalog.bak");
                }
                catch
                {
                }

                return 0;
            }
            catch (Exception)
            {
                // ceClosed is true here only if the exception struck during one of the two zip
                // steps. Otherwise the connections are already open and are left alone.
                if (ceClosed)
                {
                    try
                    {
                        OpenCEConnections();
                    }
                    catch
                    {
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// Closes only connections of kind CE; other kinds, such as SQL Server connections, stay
        /// open. Callers pair it with OpenCEConnections around every operation that reads or
        /// replaces .sdf files.
        /// </summary>
        private static void CloseCEConnections()
        {
            foreach (gsGenericDataConnection gdc in pellaVo.Data.gsCommon.gsGDC.gsDataConnections)
            {
                if (gdc.DataConnectionKind == gsEnum.GenericDataConnectionKind.CE)
                {
                    gdc.CloseConnection();
                }
            }
        }
        /// <summary>
        /// Opens every CE connection in the global list, not only the ones that CloseCEConnections
        /// closed.
        /// </summary>
        private static void OpenCEConnections()
        {
            foreach (gsGenericDataConnection gdc in pellaVo.Data.gsCommon.gsGDC.gsDataConnections)
            {
                if (gdc.DataConnectionKind == gsEnum.GenericDataConnectionKind.CE)
                {
                    gdc.OpenConnection();
                }
            }
        }
        /// <summary>
        /// Lets the user pick a .SIOGESbackup file and confirm. The extraction itself happens in a
        /// restarted process that receives the path through /REC. Returns 0 on a cancelled dialog,
        /// a declined confirmation or a started restart; returns -1 after an exception.
        /// </summary>
        public static int DoRestore(Window Ventana)
        {
            gsWindowCardSelectorDocument swBkp;

            try
            {
                Ventana.IsEnabled = false;

                swBkp = new pellaVo.WPF.gsWindowCardSelectorDocument(Ventana);
                swBkp.BeginInit();
                swBkp.Caption = "";
                swBkp.Extensions.Clear();
                swBkp.Extensions.Add(".SIOGESbackup");
                swBkp.EndInit();

                swBkp.SetCurrentDirectory(Environment.CurrentDirectory + "\\Backup");

                if (swBkp.ShowDialog() == true)
                {
                    if (new gsAbstractMessage(Ventana)
                    {
                        Kind = gsMessage.MensajeKind.Custom,
                        Message = gsLanguaje.GetLanguajeString("¿Desea realmente recuperar la copia de seguridad seleccionada?. Este paso no puede deshacerse."),
                        StackTrace = ""
                    }.Run(Ventana) == true)
                    {
                        Ventana.IsEnabled = false;

                        // RestartAPP requests shutdown of the current application and returns.
                        // Execution then continues to the re-enable and return 0 below.
                        RestartAPP(swBkp.GetDocument());
                    }
                    else
                    {
                        Ventana.IsEnabled = true;
                        return 0;
                    }
                }

                swBkp = null;
                Ventana.IsEnabled = true;
                return 0;
            }
            catch (Exception e)
            {
                new gsAbstractMessage(Ventana)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = gsLanguaje.GetLanguajeString("No se ha podido restaurar la copia de seguridad. Reinicie el programa e inténtelo de nuevo. Si el problema persiste, contacte con su distribuidor."),
                    StackTrace = e.StackTrace
                }.Run(Ventana);

                Ventana.IsEnabled = true;
                return -1;
            }
        }
        /// <summary>
        /// Chooses the restore route from the four characters at index 5 to 8 of the licence
        /// string. For example, "ABCDE3601XYZ" gives "3601", which routes to DoRestoreSQL. A
        /// licence shorter than 9 characters falls back to "3400" and routes to DoRestoreCE. A null
        /// licence throws at Length. Unlike DoBackupInternal, this method does not ask cCore for
        /// the licence kind.
        /// </summary>
        public static int DoRestoreInternal(String filename, String licencia)
        {
            String p;

            if (licencia.Length >= 9)
            {
                p = licencia.Substring(5, 4);
            }
            else
            {
                p = "3400";
            }

            switch (p)
            {
                case "3600":
                case "3601":
                    return DoRestoreSQL(filename);
                default:
                    return DoRestoreCE(filename);
            }
        }
        /// <summary>
        /// Extracts the archive into the working directory. The outcome is reported both through
        /// the return value and through cCore.IsRestore: 1 on success, -1 on failure.
        /// </summary>
        public static int DoRestoreCE(String filename)
        {
            try
            {
                gsCompress.ExtractFilesFromZip(filename, ".\\");

                cCore.IsRestore = 1;
                return 0;
            }
            catch
            {
                cCore.IsRestore = -1;
                return -1;
            }
        }
        /// <summary>
        /// Extracts the archive, which yields the .sdf files and the three .bak dumps. It then
        /// opens a "local" connection to the extracted sg_v2.sdf before reading the server
        /// settings. If sg_v2 exists on that server, it restores the three databases from the .bak
        /// files. The .bak files are deleted in every outcome, and cCore.IsRestore receives 1 or -1
        /// to match the return value.
        /// </summary>
        public static int DoRestoreSQL(String filename)
        {
            String server, user, password;
            String currentPath;
            Boolean exists;
            RestoreSQLStruct[] restoreSQLStruct;
            gsGenericDataConnection gdc;

            try
            {
                gsCompress.ExtractFilesFromZip(filename, ".\\");

                ///// Creamos la conexion local
                pellaVo.Data.gsCommon.gsGDC.CreateConnection("local", "Data Source='.\\Databases\\sg_v2.sdf'; Pwd=YOUR_DB_PASSWORD; flush interval=10");

                // A failed open only shows an internal message; execution continues to the config
                // reads and the server check.
                if (pellaVo.Data.gsCommon.gsGDC.OpenConnection("local") == -1)
                {
                    pellaVo.gsMessage.ShowInternal("No se ha podido abrir la base de datos [local].");
                }

                server = "";
                user = "";
                password = "";
                exists = false;

                // The server name, user and password all come from the CAJA section of the
                // configuration.
                server = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLSERVER");
                user = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                password = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                gdc = new gsGenericDataConnection();
                gdc.DataConnectionKind = gsEnum.GenericDataConnectionKind.SQLServer;

                // Comprobamos existencia de BBDD
                exists = gdc.GetDatabaseExists(server, "sg_v2", user, password);

                // The restore goes ahead only when sg_v2 already exists on the server. Otherwise
                // the .bak files are removed, a message is shown and -1 is returned.
                if (exists)
                {
                    // Directorios
                    currentPath = Environment.CurrentDirectory;

                    // Restaurar BK de BBDD
                    restoreSQLStruct = new RestoreSQLStruct[3];

                    // The order sg_v2, sg_tra, sg_catalog and the .bak file names match what
                    // DoBackupSQL writes. The paths are absolute because they are passed to the
                    // server.
                    restoreSQLStruct[0] = new RestoreSQLStruct();
                    restoreSQLStruct[0].filename = currentPath + "\\Backup\\sg_v2.bak";
                    restoreSQLStruct[0].database = "sg_v2";

                    restoreSQLStruct[1] = new RestoreSQLStruct();
                    restoreSQLStruct[1].filename = currentPath + "\\Backup\\sg_tra.bak";
                    restoreSQLStruct[1].database = "sg_tra";

                    restoreSQLStruct[2] = new RestoreSQLStruct();
                    restoreSQLStruct[2].filename = currentPath + "\\Backup\\sg_catalog.bak";
                    restoreSQLStruct[2].database = "sg_catalog";

                    gdc.RestoreDatabases(server, user, password, restoreSQLStruct);

                    ///// Eliminamos la conexion local
                    pellaVo.Data.gsCommon.gsGDC.DeleteConnection("local");

                    try
                    {
                        File.Delete(".\\Backup\\sg_v2.bak");
                    }
                    catch
                    {
                    }
                    try
                    {
                        File.Delete(".\\Backup\\sg_tra.bak");
                    }
                    catch
                    {
                    }
                    try
                    {
                        File.Delete(".\\Backup\\sg_catalog.bak");
                    }
                    catch
                    {
                    }

                    cCore.IsRestore = 1;
                    return 0;

                }
                else
                {
                    try
                    {
                        File.Delete(".\\Backup\\sg_v2.bak");
                    }
                    catch
                    {
                    }
                    try
                    {
                        File.Delete(".\\Backup\\sg_tra.bak");
                    }
                    catch
                    {
                    }
                    try
                    {
                        File.Delete(".\\Backup\\sg_catalog.bak");
                    }
                    catch
                    {
                    }

                    pellaVo.gsMessage.ShowInternal("No se ha podido acceder al servidor SQL.");
                    cCore.IsRestore = -1;
                    return -1;
                }
            }
            catch
            {
                // Any exception, including a failed extraction, lands here. The .bak files are
                // cleaned up and the failure is recorded in cCore.IsRestore.
                try
                {
                    File.Delete(".\\Backup\\sg_v2.bak");
                }
                catch
                {
                }
                try
                {
                    File.Delete(".\\Backup\\sg_tra.bak");
                }
                catch
                {
                }
                try
                {
                    File.Delete(".\\Backup\\sg_catalog.bak");
                }
                catch
                {
                }
                cCore.IsRestore = -1;
                return -1;
            }
        }
        /// <summary>
        /// Opens a "local" connection to sg_v2.sdf. For the two ProServer licences it first drops
        /// sg_v2, sg_tra and sg_catalog on the configured server. Every branch then closes and
        /// removes "local" and copies sgreset_v2.sdf and sgreset_tra.sdf over the live sg_v2.sdf
        /// and sg_tra.sdf. The other .sdf files are left untouched. Sets cCore.IsReset to 1 or -1
        /// to match the return value.
        /// </summary>
        public static int DoResetInternal()
        {
            string server, user, password;
            string s;
            SqlCommand sqlCommand;
            SqlConnection conn;

            ///// Creamos la conexion local
            pellaVo.Data.gsCommon.gsGDC.CreateConnection("local", "Data Source='.\\Databases\\sg_v2.sdf'; Pwd=YOUR_DB_PASSWORD; flush interval=10");

            if (pellaVo.Data.gsCommon.gsGDC.OpenConnection("local") == -1)
            {
                pellaVo.gsMessage.ShowInternal("No se ha podido abrir la base de datos [local].");
            }

            gsUniqueID.Product p = cCore.GetLicenseKind();

            switch (p) 
            {
                case gsUniqueID.Product.ProServerDemo:
                case gsUniqueID.Product.ProServerRetail:
                    server = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLSERVER");
                    user = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                    password = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                    // The connection string is assembled from the CAJA config values, each wrapped
                    // in single quotes.
                    s = "Data Source='" + server + "'; User='" + user + "'; Pwd='" + password + "'; User Instance=False";
                    
                    try
                    {
                        conn = new SqlConnection(s);
                        conn.Open();
                    }
                    catch
                    {
                        // If the server cannot be reached, the "local" connection is released and
                        // -1 is returned before any database is dropped or any file is copied.
                        pellaVo.Data.gsCommon.gsGDC.CloseConnection("local");
                        pellaVo.Data.gsCommon.gsGDC.gsDataConnections.Remove(pellaVo.Data.gsCommon.gsGDC.GetDataConnectionFindById("local"));
                        cCore.IsReset = -1;
                        return -1;
                    }

                    // Each DROP runs in its own try, so a missing or busy database does not stop
                    // the others; errors are ignored.
                    try
                    {
                        sqlCommand = new SqlCommand("DROP DATABASE sg_v2", conn);
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Dispose();
                        sqlCommand = null;
                    }
                    catch
                    {
                    }

                    try
                    {
                        sqlCommand = new SqlCommand("DROP DATABASE sg_tra", conn);
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Dispose();
                        sqlCommand = null;
                    }
                    catch
                    {
                    }
                    
                    try
                    {
                        sqlCommand = new SqlCommand("DROP DATABASE sg_catalog", conn);
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Dispose();
                        sqlCommand = null;
                    }
                    catch
                    {
                    }

                    conn.Close();
                    conn.Dispose();
                    conn = null;


                    //// Close the creator to avoid locking
                    pellaVo.Data.gsCommon.gsGDC.CloseConnection("local");
                    pellaVo.Data.gsCommon.gsGDC.gsDataConnections.Remove(pellaVo.Data.gsCommon.gsGDC.GetDataConnectionFindById("local"));

                    try
                    {
                        // Passing true to File.Copy replaces the existing target files. If the
                        // first copy succeeds and the second fails, sg_v2.sdf is already reset
                        // while -1 is returned.
                        File.Copy(".\\Databases\\sgreset_v2.sdf", ".\\Databases\\sg_v2.sdf", true);
                        File.Copy(".\\Databases\\sgreset_tra.sdf", ".\\Databases\\sg_tra.sdf", true);

                        cCore.IsReset = 1;
                        
                        return 0;
                    }
                    catch
                    {
                        cCore.IsReset = -1;
                        
                        return -1;
                    }
                default:
                    //// Close the creator to avoid locking
                    pellaVo.Data.gsCommon.gsGDC.CloseConnection("local");
                    pellaVo.Data.gsCommon.gsGDC.gsDataConnections.Remove(pellaVo.Data.gsCommon.gsGDC.GetDataConnectionFindById("local"));

                    try
                    {
                        File.Copy(".\\Databases\\sgreset_v2.sdf", ".\\Databases\\sg_v2.sdf", true);
                        File.Copy(".\\Databases\\sgreset_tra.sdf", ".\\Databases\\sg_tra.sdf", true);

                        cCore.IsReset = 1;
                        
                        return 0;
                    }
                    catch
                    {
                        cCore.IsReset = -1;
                        
                        return -1;
                    }
            }
        }
        /// <summary>
        /// Asks for confirmation and then restarts the application with /RESET. The reset itself is
        /// carried out by the new process. Returns 0 whether or not the user confirmed.
        /// </summary>
        public static int DoReset(Window Ventana)
        {
            if (new gsAbstractMessage(Ventana)
            {
                Kind = gsMessage.MensajeKind.Custom,
                Message = gsLanguaje.GetLanguajeString("¿Desea realmente borrar toda la información del programa?. Este paso no puede deshacerse."),
                StackTrace = ""
            }.Run(Ventana) == true)
            {
                Ventana.IsEnabled = true;

                RestartAPPRESET();

                return 0;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Delegates the choice and the deletions to DeleteComprasVentasInfo. When that returns
        /// true, the application is restarted without a restore file. An exception from any DELETE
        /// statement is caught here, shown as an error, and gives -1.
        /// </summary>
        public static int DoClear(Window Ventana)
        {
            try
            {
                Ventana.IsEnabled = false;

                if (DeleteComprasVentasInfo(Ventana) == true)
                {
                    gsAbstractMessage am;
                    am = new gsAbstractMessage(Ventana);
                    am.Kind = gsMessage.MensajeKind.Information;
                    am.Message = gsLanguaje.GetLanguajeString("La información ha sido eliminada.");
                    am.StackTrace = "";

                    Ventana.IsEnabled = true;

                    RestartAPP(null);
                    
                    return 0;
                }
                else
                {
                    Ventana.IsEnabled = true;
                    return 0;
                }
            }
            catch (Exception)
            {
                new gsAbstractMessage(Ventana)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = gsLanguaje.GetLanguajeString("No se ha podido eliminar la información. Reinicie el programa e inténtelo de nuevo. Si el problema persiste, contacte con su distribuidor."),
                    StackTrace = ""
                }.Run(Ventana);

                Ventana.IsEnabled = true;
                return -1;
            }
        }

        /// <summary>
        /// Starts a new instance of the same executable with cCore._PARAMS, then asks the current
        /// application to shut down. With a file, it appends /REC="path" plus the licence arguments
        /// from LoadConfiguration. The quotes keep a path that contains spaces as a single
        /// argument.
        /// </summary>
        public static void RestartAPP(String RestoreFile)
        {
            if (RestoreFile != null)
            {
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, cCore._PARAMS + " /REC=\"" + RestoreFile + "\" " + LoadConfiguration());
            }
            else
            {
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, cCore._PARAMS);
            }

            Application.Current.Shutdown();
        }
        /// <summary>
        /// Works like RestartAPP but also adds /EXIT, both with and without a restore file.
        /// </summary>
        public static void RestartAPPAndExit(String RestoreFile)
        {
            if (RestoreFile != null)
            {
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, cCore._PARAMS + " /EXIT /REC=\"" + RestoreFile + "\" " + LoadConfiguration());
            }
            else
            {
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, cCore._PARAMS + " /EXIT");
            }

            Application.Current.Shutdown();
        }
        /// <summary>
        /// Passes /RESET together with the licence arguments to the new instance.
        /// </summary>
        private static void RestartAPPRESET()
        {
            System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, cCore._PARAMS + " /RESET " + LoadConfiguration());

            Application.Current.Shutdown();
        }

        /// <summary>
        /// Training keys carry a trailing "T"; for example, NTICKET becomes NTICKETT, while the
        /// non-training key stays NTICKET.
        /// </summary>
        private static string getKey(bool training, string input)
        {
            if (training == false) return input;
            return input + "T";
        }

        /// <summary>
        /// Removes the NCOCINA entry from the CLNT section and the NFISCAL and NTICKET counters
        /// from the CAJA section. The first loop covers two-digit suffixes 00 to 99 and the second
        /// covers one-digit suffixes 0 to 9. For example, with training set and i = 7, the keys
        /// NFISCALT07 and then NFISCALT7 are deleted.
        /// </summary>
        private static void DeleteIncInfo(bool training)
        {
            gsConfigData.DelConfig("CLNT", getKey(training, "NCOCINA"));

            for (int i = 0; i < 100; i++)
            {
                gsConfigData.DelConfig("CAJA", getKey(training, "NFISCAL") + i.ToString("00"));
                gsConfigData.DelConfig("CAJA", getKey(training, "NTICKET") + i.ToString("00"));
            }
            for (int i = 0; i < 10; i++)
            {
                gsConfigData.DelConfig("CAJA", getKey(training, "NFISCAL") + i.ToString("0"));
                gsConfigData.DelConfig("CAJA", getKey(training, "NTICKET") + i.ToString("0"));
            }
        }

        /// <summary>
        /// Shows the pTipoBorradoVentas choice dialog and then a confirmation. OpcionEscogida "0"
        /// clears the main data, "1" clears the training data and "2" clears both, including the
        /// matching config counters. Any other option deletes nothing but still returns true.
        /// Returns false if either dialog is cancelled.
        /// </summary>
        private static bool DeleteComprasVentasInfo(Window Ventana)
        {
            pTipoBorradoVentas p = new pTipoBorradoVentas(Ventana);
            p.BeginInit();
            p.Caption = gsLanguaje.GetLanguajeString("Seleccionar la información a eliminar.");
            p.Message = "";
            p.EndInit();
            Ventana.IsEnabled = false;

            if (p.ShowDialog() == true)
            {
                // Preguntamos
                if (new gsAbstractMessage(Ventana)
                {
                    Kind = gsMessage.MensajeKind.Custom,
                    Message = gsLanguaje.GetLanguajeString("¿Desea realmente borrar los datos de compras y ventas?. Este paso no puede deshacerse."),
                    StackTrace = ""
                }.Run(Ventana) == true)
                {
                    switch (p.OpcionEscogida)
                    {
                        case "0":
                            DeleteIncInfo(false);
                            DeleteComprasVentasInfoByConnection("main");
                            break;
                        case "1":
                            DeleteIncInfo(true);
                            DeleteComprasVentasInfoByConnection("training");
                            break;
                        case "2":
                            DeleteIncInfo(false);
                            DeleteIncInfo(true);
                            DeleteComprasVentasInfoByConnection("main");
                            DeleteComprasVentasInfoByConnection("training");
                            break;
                    }

                    Ventana.IsEnabled = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                Ventana.IsEnabled = true;
                return false;
            }
        }
        /// <summary>
        /// Runs 15 DELETE statements, one at a time, on one data source bound to the given
        /// connection id. Each query is executed and closed before the next is set. No transaction
        /// spans them here, so if one throws, the earlier deletions remain and Destroy is skipped.
        /// </summary>
        private static void DeleteComprasVentasInfoByConnection(String connection)
        {
            gsGenericDataSource gds;

            // Conectamos
            gds = new gsGenericDataSource(null); 
            gds.ConnectionId = connection;
            gds.Query = "DELETE FROM td_CabecerasTicket";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_LineasTicket";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_LineasTicketModificadores";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_ImpuestosTicket";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();
            
            gds.Query = "DELETE FROM td_CobrosTicket";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_DescuentosTicket";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_CabecerasDocumento";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_LineasDocumento";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_ImpuestosDocumento";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_DescuentosDocumento";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_CabecerasParte";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_LineasParte";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_MediosParte";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Query = "DELETE FROM td_Stocks";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();
            
            gds.Query = "DELETE FROM td_StocksMovimientos";
            gds.ActivateDataConnection(false);
            gds.CloseDataConnection();

            gds.Destroy();
            gds = null;
        }
        
        /// <summary>
        /// Builds the licence arguments for a restart from the CAJA settings LICENCIA, CLAVE and
        /// CONTRACLAVE. For example, values ABC, 1 and 2 give /LIC="ABC" /CLA="1" /CON="2".
        /// </summary>
        private static String LoadConfiguration()
        {
            String l;
            String c;
            String s;

            l = pellaVo.Data.gsConfigData.GetConfig("CAJA", "LICENCIA");
            c = pellaVo.Data.gsConfigData.GetConfig("CAJA", "CLAVE");
            s = pellaVo.Data.gsConfigData.GetConfig("CAJA", "CONTRACLAVE");

            String p = "/LIC=\"" + l + "\" /CLA=\"" + c + "\" /CON=\"" + s + "\"";

            return p;
        }
    }
}
