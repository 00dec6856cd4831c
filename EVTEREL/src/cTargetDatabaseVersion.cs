/*
 * Brings the application's databases up to the schema version in DesiredDatabaseVersion by running
 * embedded SQL scripts in order. It also creates fresh server databases and copies data from an
 * extracted backup into them. ActVersion and ActStepsScripts are parallel arrays: a database
 * stamped with ActVersion[k] is treated as having run scripts 1 to k, so an upgrade runs
 * ActStepsScripts[k+1] up to the index of the desired version. Each script is split into lines,
 * grouped into commands at GO lines, and routed by [MAIN], [CATALOG] and [TRAINING] markers to
 * named connections through ExecuteScriptCommand. ConvertDatabase and ConvertDatabaseOnCreation
 * set the static indexes vAct, vActSQL and vNew that ExecuteScript later reads, so one of them
 * must run first; the transfer path uses its own origin connections and leaves those statics
 * alone.
 */
namespace EVTEREL
{
	#region USING_DIRECTIVES

	using System;
	using System.Linq;
    using System.Windows;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.IO.Ports;

	using pellaVo;
	using pellaVo.Nano;
	using pellaVo.Abstract;
	using pellaVo.Devices;
    using pellaVo.Data;
    using pellaVo.WPF;
	using CustomPrinterLib;
    using CustomViewLib;

    #endregion

    /// <summary>
    /// Implementa la clase para cTargetDatabaseVersion.
    /// </summary>
    public static class cTargetDatabaseVersion
    {
		#region ATRIBUTOS
		/// <summary>
		/// Version strings in upgrade order; entry k is the stamp a database carries once
		/// ActStepsScripts[1] through ActStepsScripts[k] have run. Entry 0 is empty, so a blank or
		/// unread stamp maps to index 0 and triggers a full replay from step 1. The array must stay
		/// the same length as ActStepsScripts; for example 2.4.245 sits at index 13 and 2.5.302 at
		/// index 15, the last entry.
		/// </summary>
		public static string[] ActVersion = { "",
										    "2.1.61",
										    "2.1.73",
										    "2.1.74",
                                            "2.2.100",
                                            "2.2.104",
                                            "2.2.114",
                                            "2.2.115",
                                            "2.3.160",
                                            "2.4.221",
                                            "2.4.224",
                                            "2.4.229",
                                            "2.4.238",
                                            "2.4.245",
                                            "2.5.300",
                                            "2.5.302"};

        /// <summary>
        /// Resource names of the step scripts, aligned index by index with ActVersion: running
        /// ActStepsScripts[k] moves a database from ActVersion[k-1] to ActVersion[k], so
        /// SCHEMA_0014 at index 15 is the step into 2.5.302. Index 0 is an empty slot kept only for
        /// the alignment. A new version means appending to both arrays and moving
        /// DesiredDatabaseVersion.
        /// </summary>
        public static string[] ActStepsScripts = { "",
                                                  "SCHEMA_0000",
                                                  "SCHEMA_0001",
                                                  "SCHEMA_0002",
                                                  "SCHEMA_0003",
                                                  "SCHEMA_0004",
                                                  "SCHEMA_0005",
                                                  "SCHEMA_0006",
                                                  "SCHEMA_0007",
                                                  "SCHEMA_0008",
                                                  "SCHEMA_0009",
                                                  "SCHEMA_0010",
                                                  "SCHEMA_0011",
                                                  "SCHEMA_0012",
                                                  "SCHEMA_0013",
                                                  "SCHEMA_0014"};

        /// <summary>
        /// Stamp written to _DBVERSION after every step script. Its position in ActVersion (15
        /// here) is the last step the upgrade loops run, so it must be an entry of ActVersion.
        /// </summary>
        public static string DesiredDatabaseVersion = "2.5.302"; // Esta es la verion que se desea en bbdd para esta aplicación

        /// <summary>
        /// Stamp written by ExecuteCreationScript into the freshly created main and training server
        /// databases. Because it sits at index 13, ConvertDatabaseOnCreation then runs only steps
        /// 14 and 15 (SCHEMA_0013 and SCHEMA_0014), so the MASTER creation scripts must produce
        /// exactly the schema of this version.
        /// </summary>
        public static string CreationDatabaseVersion = "2.4.245"; //esta es la versión con la que se arranca la migracion de access a sickgest

        #endregion
        #region Metodos

        #region USO GENERAL

        /// <summary>
        /// Index in ActVersion of the stamp read from the local store, or from main outside server
        /// mode; ExecuteScript sends a command to the local store only when its step number is
        /// above this.
        /// </summary>
        private static int vAct;
        /// <summary>
        /// Index of the stamp read from the server's main database. ExecuteScript sends main,
        /// training and catalog commands to the server only for steps above it, or for the repair
        /// script (step -1). Outside server mode it equals vAct.
        /// </summary>
        private static int vActSQL;
        /// <summary>
        /// Index of DesiredDatabaseVersion in ActVersion, the last step the upgrade loops run.
        /// </summary>
        private static int vNew;

        /// <summary>
        /// Asegura la versión de la base de datos
        /// </summary>
        /// <returns></returns>
        public static bool ConvertDatabase(bool SQLSERVER)
        {
            // In server mode the per-machine stamp is read from the local connection; otherwise it
            // is read from main, the single store.
            String ActualVersion = GetActDatabaseVersion(SQLSERVER);
            // Read even outside server mode, but the value is only used when SQLSERVER is true.
            String ActualVersionSQL = GetActDatabaseVersionSQL();

            // IndexOf returns -1 when the stored version is not in ActVersion, and an unreadable
            // or missing version comes back as the empty string, which matches index 0; a -1 is
            // raised to 0, so either way the upgrade starts at index 1 and replays every script.
            vAct = ActVersion.ToList<String>().IndexOf(ActualVersion);
            if (vAct < 0) vAct = 0;
            // Outside server mode there is only one store, so both indexes are the same and the
            // start step below is vAct + 1.
            if (SQLSERVER) vActSQL = ActVersion.ToList<String>().IndexOf(ActualVersionSQL); else vActSQL = vAct;
            // A server stamp that is not found in ActVersion is also treated as index 0.
            if (vActSQL < 0) vActSQL = 0;
            vNew = ActVersion.ToList<String>().IndexOf(DesiredDatabaseVersion);
            // Nothing runs when both stores already carry the desired stamp. Otherwise the upgrade
            // starts from whichever store is further behind, and ExecuteScript skips, per store,
            // the steps that store has already run.
            if (vAct != vNew || vActSQL != vNew)
            {
                // Example: a local stamp of 2.4.238 (index 12) and a server stamp of 2.5.300
                // (index 14) give a start of 13, so steps 13 to 15 run; server commands are only
                // sent for step 15, while local commands go out for all three.
                if (vAct < vActSQL)
                    return ActualizaVersion(SQLSERVER,vAct + 1, vNew);
                else
                    return ActualizaVersion(SQLSERVER,vActSQL + 1, vNew);
            }
            else
                return true;
        }

        /// <summary>
        /// Asegura la versión de la base de datos en la fase de creación
        /// </summary>
        /// <returns></returns>
        public static bool ConvertDatabaseOnCreation()
        {
            // The creation phase reads from mainsqlserver, the connection that CreateSQLDatabase
            // has just stamped with CreationDatabaseVersion.
            String ActualVersionSQL = GetActDatabaseVersionSQLOnCreation();

            // Only vActSQL is set here; vAct keeps whatever an earlier ConvertDatabase left, and
            // ExecuteScriptOnCreation reads neither.
            vActSQL = ActVersion.ToList<String>().IndexOf(ActualVersionSQL);
            vNew = ActVersion.ToList<String>().IndexOf(DesiredDatabaseVersion);
            // With the creation stamp at index 13 and the target at index 15, steps 14 and 15 run.
            if (vActSQL != vNew)
                return ActualizaVersionOnCreation(vActSQL + 1, vNew);
            else
                return true;
        }


        /// <summary>
        /// Verifica la versión de la base de dados (en aplicación local).
        /// </summary>
        /// <returns></returns>
        private static String GetActDatabaseVersion(bool SQLSERVER)
        {
            // Returns the Version cell of the first row of _DBVERSION. It returns an empty string
            // when the table cannot be opened, has no rows, or throws, and that empty result maps
            // to index 0 in ActVersion.
            String str_dev = "";
            gsGenericDataTable TableVersion;
            // Server mode keeps the per-machine stamp in the local connection; otherwise the
            // single store is main.
            if (SQLSERVER)
                TableVersion = new gsGenericDataTable("local");
            else
                TableVersion = new gsGenericDataTable("main");
            TableVersion.Query = "SELECT * FROM _DBVERSION";
            try
            {
                // OpenDatabaseTable returns -1 on failure, the same convention that
                // ExecuteScriptCommand checks.
                if (TableVersion.OpenDatabaseTable() != -1)
                {
                    // Only the first row counts. A null Version cell yields null, which IndexOf in
                    // the callers turns into -1 and then into 0.
                    if (TableVersion.BindingSource.TheDataTable.Rows.Count > 0)
                        str_dev = TableVersion.BindingSource.TheDataTable.Rows[0].Field<String>("Version");
                    else
                        str_dev = "";
                }
                else
                    str_dev = "";
            }
            catch
            {
                str_dev = "";
            }
            // Close errors are swallowed, so Destroy always runs and the version read above is
            // still returned.
            try
            {
                TableVersion.CloseDatabaseTable();
            }
            catch
            {
            }
            TableVersion.Destroy();
            TableVersion = null;
            return str_dev;
        }

        /// <summary>
        /// Verifica la versión de la base de dados (en aplicación central).
        /// </summary>
        /// <returns></returns>
        private static String GetActDatabaseVersionSQL()
        {
            // Same read as GetActDatabaseVersion, but always against the main connection.
            String str_dev = "";
            gsGenericDataTable TableVersion = new gsGenericDataTable("main");
            TableVersion.Query = "SELECT * FROM _DBVERSION";
            try
            {
                if (TableVersion.OpenDatabaseTable() != -1)
                {
                    if (TableVersion.BindingSource.TheDataTable.Rows.Count > 0)
                        str_dev = TableVersion.BindingSource.TheDataTable.Rows[0].Field<String>("Version");
                    else
                        str_dev = "";
                }
                else
                    str_dev = "";
            }
            catch
            {
                str_dev = "";
            }
            try
            {
                TableVersion.CloseDatabaseTable();
            }
            catch
            {
            }
            TableVersion.Destroy();
            TableVersion = null;
            return str_dev;
        }

        /// <summary>
        /// Verifica la versión de la base de dados (en aplicación central)en la fase de creación.
        /// </summary>
        /// <returns></returns>
        private static String GetActDatabaseVersionSQLOnCreation()
        {
            // Same read against mainsqlserver, the connection used by the creation scripts and by
            // ExecuteScriptOnCreation.
            String str_dev = "";
            gsGenericDataTable TableVersion = new gsGenericDataTable("mainsqlserver");
            TableVersion.Query = "SELECT * FROM _DBVERSION";
            try
            {
                if (TableVersion.OpenDatabaseTable() != -1)
                {
                    if (TableVersion.BindingSource.TheDataTable.Rows.Count > 0)
                        str_dev = TableVersion.BindingSource.TheDataTable.Rows[0].Field<String>("Version");
                    else
                        str_dev = "";
                }
                else
                    str_dev = "";
            }
            catch
            {
                str_dev = "";
            }
            try
            {
                TableVersion.CloseDatabaseTable();
            }
            catch
            {
            }
            TableVersion.Destroy();
            TableVersion = null;
            return str_dev;
        }

        /// <summary>
        /// Ejecuta los scripts necesarios para migración la versión de bbdd.
        /// </summary>
        /// <returns></returns>
        private static bool ActualizaVersion(bool SQLSERVER,int Origen, int Destino)
        {
            // Runs steps Origen to Destino inclusive against the live stores after taking a
            // backup. On any counted failure it shows an error, restarts the application with that
            // backup path and returns false; on success it shows an information dialog.
            cCore._WindowSplash.SetProgress(pellaVo.gsLanguaje.GetLanguajeString("Actualizando BB.DD."));

            //0.- Copia toda la informacion en una copia de seguridad.
            string str_exec_params = System.Environment.CurrentDirectory + "\\Backup\\BACKUP" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".SIOGESactualizacion";
            // The backup is taken before any script runs, so the restart below gets a copy from
            // just before this upgrade. Its name carries a timestamp to the minute, so two
            // upgrades in the same minute produce the same path.
            cUtilidades.DoBackupInternal(str_exec_params);

            //1.- Ejecutamos el script de forma directa a la base de datos local de forma temporal
            Boolean todoOK = true;
            // Each i is both the index into ActStepsScripts and the step number that ExecuteScript
            // compares with vAct and vActSQL.
            for (int i = Origen; i <= Destino; i++)
            {
                // Before step 7 (SCHEMA_0006, which leads to 2.2.115), the repair script runs once
                // in server mode with step -1. That forces its server commands but never its local
                // ones, because vAct is at least 0, and its result is not checked.
                if (i == 7)
                {
                    if (SQLSERVER)
                        ExecuteScript(SQLSERVER,"SCHEMA_REPAIR", -1);
                }

                if (!ExecuteScript(SQLSERVER,ActStepsScripts[i],i))
                    if (i!=3) todoOK= false;       
            }
            // RestartAPPAndExit receives the backup path built above, and false is returned after
            // it.
            if (!todoOK)
            {
                gsAbstractMessage MensajeDialogo1 = new gsAbstractMessage(null);
                MensajeDialogo1.Kind = pellaVo.gsMessage.MensajeKind.Error;
                MensajeDialogo1.Message = gsLanguaje.GetLanguajeString("Se ha producido un error en el proceso de actualización de versión de BBDD. El programa restaurará una copia de los datos. Consulte con su distribuidor.");
                MensajeDialogo1.StackTrace = "";
                MensajeDialogo1.Run(null);
                cUtilidades.RestartAPPAndExit(str_exec_params);
                return false;
            }
            else
            {
                gsAbstractMessage MensajeDialogo1 = new gsAbstractMessage(null);
                MensajeDialogo1.Kind = pellaVo.gsMessage.MensajeKind.Information;
                MensajeDialogo1.Message = gsLanguaje.GetLanguajeString("Proceso de actualización de versión de BBDD completato satisfactoriamente.");
                MensajeDialogo1.StackTrace = "";
                MensajeDialogo1.Run(null);
                return true;

            }



        }

        /// <summary>
        /// Ejecuta los scripts necesarios para instalar una nueva base de datos en el entorno mysql/sqlserver desde 0 (base de datos vacía).
        /// </summary>
        /// <returns></returns>
        private static bool ActualizaVersionOnCreation(int Origen, int Destino)
        {
            // Creation-phase loop with no backup, no dialog and no restart; only the accumulated
            // result is returned. It keeps the same rules as ActualizaVersion, except that the
            // repair script before step 7 always runs here, since there is no server-mode check.
            bool str_dev = true;

            for (int i = Origen; i <= Destino; i++)
            {
                if (i==7)
                    ExecuteScriptOnCreation("SCHEMA_REPAIR", -1);
                // As in ActualizaVersion, a failure in step 3 does not count against the result.
                if (!ExecuteScriptOnCreation(ActStepsScripts[i], i))
                    if (i != 3) str_dev = false;
            }

            return str_dev;
        }

        /// <summary>
        /// Ejecuta el script de paso y actualiza la versión de la base de datos en bbdd en todas las bases de datos de sikcgest.
        /// </summary>
        /// <returns></returns>
        private static bool ExecuteScript(bool SQLSERVER,String SCRIPT,int Paso)
        {
            // Commands that come before the first section marker go to main.
            String actsection = "main";

            // Loads the script text from the embedded resources by name; the name comes from
            // ActStepsScripts or is SCHEMA_REPAIR.
            String cmdtext = (string)EVTEREL.Properties.Resources.ResourceManager.GetObject(SCRIPT);
            List<String> l = new List<String>();
            String cmdtextr = "";
            // Splits the text on CRLF one character at a time: as soon as the buffer ends in CRLF,
            // the text before it becomes a line. A bare LF does not split, so scripts need CRLF
            // line endings; any text after the last CRLF is kept as a final line.
            for (int i = 0; i < cmdtext.Length; i++)
            {
                cmdtextr = cmdtextr + cmdtext[i];
                if (cmdtextr.IndexOf("\r\n") >= 0)
                {
                    l.Add(cmdtextr.Substring(0, cmdtextr.IndexOf("\r\n")));
                    cmdtextr = "";
                }
            }
            if (cmdtextr != "") l.Add(cmdtextr);

            // The buffer is reused to build one command at a time. Ordinary lines are joined, each
            // followed by a space, until a GO line sends them, so only text followed by a GO is
            // ever executed.
            cmdtextr = "";
            Boolean todoOK = true;
            foreach (String cmd in l)
            {
                // Lines are matched trimmed and upper-cased, so section markers and GO are
                // case-insensitive. A GO that shares its line with other text is treated as SQL.
                switch (cmd.Trim().ToUpper())
                {
                    case "[MAIN]":
                        actsection = "main";
                        break;
                    case "[CATALOG]":
                        actsection = "catalog";
                        break;
                    case "[TRAINING]":
                        actsection = "training";
                        break;
                    // The buffered command goes to the current section's targets, and the buffer
                    // is cleared in every case, so a command skipped for a store is dropped rather
                    // than carried over.
                    case "GO":
                        switch (actsection)
                        {
                            case "main":

                                if (SQLSERVER)
                                {
                                    switch (cCore.GetLicenseKind())
                                    {
                                        case pellaVo.gsUniqueID.Product.ProServerDemo:
                                        case pellaVo.gsUniqueID.Product.ProServerRetail:
                                        {
                                            // The server main database takes the command only if
                                            // it has not reached this step yet, or if this is the
                                            // repair script. The local store then takes the same
                                            // command through the non-server path if its own index
                                            // is below the step. Example: with vActSQL 14 and vAct
                                            // 12, step 13 goes only to local and step 15 goes to
                                            // both.
                                            if (Paso>vActSQL||Paso==-1)
                                                if (!ExecuteScriptCommand(SQLSERVER, "main", cmdtextr)) todoOK = false;
                                            if (Paso>vAct)
                                            {
                                                if (!ExecuteScriptCommand(false,"local",cmdtextr)) todoOK = false;
                                            }

                                        } break;
                                    }
                                }
                                else
                                {
                                    // Outside server mode, a _MultiTPV of 0 sends main commands to
                                    // the main connection for every step in range, with no vAct
                                    // check. Any other value sends them to local, and only for
                                    // steps above vAct.
                                    if (cCore._MultiTPV == 0) //Multipuesto
                                    {
                                        if (!ExecuteScriptCommand(SQLSERVER, "main", cmdtextr)) todoOK = false;
                                    
                                    }
                                    else
                                    {
                                        if (Paso > vAct)
                                        {
                                            if (!ExecuteScriptCommand(false, "local", cmdtextr)) todoOK = false;
                                        }
                                    }
                                }

                            break;
                            // Training commands are never sent to the local store. In server mode
                            // they go to the server under the same step check as main; outside it
                            // they run only when _MultiTPV is 0.
                            case "training":
                                if (SQLSERVER)
                                {
                                    switch (cCore.GetLicenseKind())
                                    {
                                        case pellaVo.gsUniqueID.Product.ProServerDemo:
                                        case pellaVo.gsUniqueID.Product.ProServerRetail:
                                            if ((Paso>vActSQL||Paso==-1))
                                            {
                                                if (!ExecuteScriptCommand(SQLSERVER, "training", cmdtextr)) todoOK = false;
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    if (cCore._MultiTPV==0) //Multipuesto
                                        if (!ExecuteScriptCommand(SQLSERVER, "training", cmdtextr)) todoOK = false;
                                }
                                break;

                            // Catalog commands follow the same routing as training.
                            case "catalog":
                                if (SQLSERVER)
                                {
                                    switch (cCore.GetLicenseKind())
                                    {
                                        case pellaVo.gsUniqueID.Product.ProServerDemo:
                                        case pellaVo.gsUniqueID.Product.ProServerRetail:
                                            if ((Paso>vActSQL||Paso==-1))
                                            {
                                                if (!ExecuteScriptCommand(SQLSERVER, "catalog", cmdtextr)) todoOK = false;
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    if (cCore._MultiTPV == 0) //Multipuesto
                                        if (!ExecuteScriptCommand(SQLSERVER, "catalog", cmdtextr)) todoOK = false;
                                }
                                break;
                        }

                        cmdtextr = "";
                        break;
                    default:
                        cmdtextr = cmdtextr + cmd + " ";
                        break;
                }
            }

            // After the script, _DBVERSION is overwritten with DesiredDatabaseVersion rather than
            // ActVersion[Paso], so the stamp reads as the final version from the first step on.
            // The results of these stamping calls do not affect the return value, and the catalog
            // database is never stamped.
            if (SQLSERVER)
            {
                switch (cCore.GetLicenseKind())
                {
                    case pellaVo.gsUniqueID.Product.ProServerDemo:
                    case pellaVo.gsUniqueID.Product.ProServerRetail:
                        ExecuteScriptCommand(SQLSERVER, "main", "DELETE FROM _DBVERSION");
                        ExecuteScriptCommand(SQLSERVER, "main", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");
                        ExecuteScriptCommand(false, "local", "DELETE FROM _DBVERSION");
                        ExecuteScriptCommand(false, "local", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");
                        ExecuteScriptCommand(SQLSERVER, "training", "DELETE FROM _DBVERSION");
                        ExecuteScriptCommand(SQLSERVER, "training", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");


                        break;
                }
            }
            else
            {
                // Outside server mode, the stores that get stamped match where commands were sent:
                // main and training when _MultiTPV is 0, and local otherwise.
                if (cCore._MultiTPV == 0) //Multipuesto
                {

                    ExecuteScriptCommand(SQLSERVER, "main", "DELETE FROM _DBVERSION");
                    ExecuteScriptCommand(SQLSERVER, "main", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");
                    
                    ExecuteScriptCommand(SQLSERVER, "training", "DELETE FROM _DBVERSION");
                    ExecuteScriptCommand(SQLSERVER, "training", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");
                }
                else
                {
                    ExecuteScriptCommand(SQLSERVER, "local", "DELETE FROM _DBVERSION");
                    ExecuteScriptCommand(SQLSERVER, "local", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");

                }
            }
            return todoOK;
        }

        /// <summary>
        /// Ejecuta el script de paso y actualiza la versión de la base de datos en bbdd en todas las bases de datos de sikcgest en el momento de la creación.
        /// </summary>
        /// <returns></returns>
        private static bool ExecuteScriptOnCreation(String SCRIPT, int Paso)
        {
            // Unlike ExecuteScript, the section markers map straight to the server connections and
            // every command runs with no step or license check, so Paso is not used. Commands
            // before any marker go to the plain main connection, because only the markers switch
            // to the server names.
            String actsection = "main";

            String cmdtext = (string)EVTEREL.Properties.Resources.ResourceManager.GetObject(SCRIPT);
            List<String> l = new List<String>();
            String cmdtextr = "";
            for (int i = 0; i < cmdtext.Length; i++)
            {
                cmdtextr = cmdtextr + cmdtext[i];
                if (cmdtextr.IndexOf("\r\n") >= 0)
                {
                    l.Add(cmdtextr.Substring(0, cmdtextr.IndexOf("\r\n")));
                    cmdtextr = "";
                }
            }
            if (cmdtextr != "") l.Add(cmdtextr);

            cmdtextr = "";
            Boolean todoOK = true;
            foreach (String cmd in l)
            {
                switch (cmd.Trim().ToUpper())
                {
                    case "[MAIN]":
                        actsection = "mainsqlserver";
                        break;
                    case "[CATALOG]":
                        actsection = "catalogsqlserver";
                        break;
                    case "[TRAINING]":
                        actsection = "trainingsqlserver";
                        break;
                    case "GO":
                        if (!ExecuteScriptCommand(true, actsection, cmdtextr)) todoOK = false;
                        cmdtextr = "";
                        break;
                    default:
                        cmdtextr = cmdtextr + cmd + " ";
                        break;
                }
            }

            // Stamps main and training on the server with the desired version. Catalog is left
            // unstamped, and these results are ignored.
            ExecuteScriptCommand(true, "mainsqlserver", "DELETE FROM _DBVERSION");
            ExecuteScriptCommand(true, "mainsqlserver", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");
            ExecuteScriptCommand(true, "trainingsqlserver", "DELETE FROM _DBVERSION");
            ExecuteScriptCommand(true, "trainingsqlserver", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");
            return todoOK;
        }

        /// <summary>
        /// Ejecuta un comando generico
        /// </summary>
        /// <returns></returns>
        private static bool ExecuteScriptCommand(bool SQLSERVER,String connection,String command)
        {
           
            // An empty command, as produced by consecutive GO lines, counts as success and opens
            // no connection.
            if (command=="") return true;
            int code;
            gsGenericDataTable Actualizacion = new gsGenericDataTable(connection);
            Actualizacion.Query = command;
            // Non-server stores run the statement by opening it as a query and closing the result
            // at once; server stores use ExecuteFastCommand. In both cases a code of -1 means
            // failure.
            if (!SQLSERVER)
            {
                code = Actualizacion.OpenDatabaseTable();
                try
                {
                    Actualizacion.CloseDatabaseTable();
                }
                catch
                {
                }
            }
            else
            {
                code = Actualizacion.ExecuteFastCommand();
            }
            
            
            
            // The table wrapper is destroyed before the code is checked, so only the code is used
            // from here on.
            Actualizacion.Destroy();            
            Actualizacion = null;
            // Every command is logged with its connection name and full text, as an error or as
            // information.
            if (code == -1)
            {
                pellaVo.gsLog.AppendLog(gsMessage.MensajeKind.Error, "(ERROR) [" + connection + "] " + command, "");
                return false;
            }
            else
            {
                pellaVo.gsLog.AppendLog(gsMessage.MensajeKind.Information, "(OK) [" + connection + "] " + command, "");
                return true;
            }

        }
     

        /// <summary>
        /// Instala una nueva copia de base de datos SQLSERVER existente .
        /// </summary>
        /// <returns></returns>
        public static bool CreateSQLDatabase()
        {
            // Builds the three server databases in order from the MASTERV2, MASTERTRA and
            // MASTERCATALOG resources. The && operator stops at the first failure, so a failed
            // main script leaves training and catalog untouched.
            if (ExecuteCreationScript("MASTERV2", "mainsqlserver") &&
                ExecuteCreationScript("MASTERTRA", "trainingsqlserver") &&
                ExecuteCreationScript("MASTERCATALOG", "catalogsqlserver"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Realiza La tranferencia del catálogo desde sqlite a sqlserver.
        /// </summary>
        /// <returns></returns>
        public static bool TransferCatalog()
        {
            // Copies categories and then images from the catalog connection into catalogsqlserver.
            // Any exception returns false.
            try
            {
                //Transfiere el catalogo de sqlite a sqlserver
                gsGenericDataSource CategoriasSource = new gsGenericDataSource(null);
                CategoriasSource.ConnectionId = "catalog";
                CategoriasSource.Query = "select * from categorias";
                CategoriasSource.ActivateDataConnection(false);

                gsGenericDataSource CategoriasNuevo = new gsGenericDataSource(null);
                CategoriasNuevo.ConnectionId = "catalogsqlserver";
                CategoriasNuevo.Query = "select * from categorias";
                CategoriasNuevo.ActivateDataConnection(false);


                // Only the categoria column is copied; other destination columns keep the values
                // NewRow gives them. Rows are added to the destination's in-memory table, and
                // RefreshDatabaseTable is called before the connection closes.
                foreach (DataRow src in CategoriasSource.DatabaseTable.BindingSource.TheDataTable.Rows)
                {

                    DataRow dest = CategoriasNuevo.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dest.SetField<String>("categoria", src.Field<String>("categoria"));
                    CategoriasNuevo.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dest);

                }

                CategoriasNuevo.DatabaseTable.RefreshDatabaseTable();
                CategoriasNuevo.CloseDataConnection();
                CategoriasNuevo.Destroy();
                CategoriasNuevo = null;

                CategoriasSource.CloseDataConnection();
                CategoriasSource.Destroy();
                CategoriasSource = null;

                //Imagenes

                gsGenericDataSource ImagenesSource = new gsGenericDataSource(null);
                ImagenesSource.ConnectionId = "catalog";
                ImagenesSource.Query = "select * from imagenes";
                ImagenesSource.ActivateDataConnection(false);

                gsGenericDataSource ImagenesNuevo = new gsGenericDataSource(null);
                ImagenesNuevo.ConnectionId = "catalogsqlserver";
                ImagenesNuevo.Query = "select * from imagenes";
                ImagenesNuevo.ActivateDataConnection(false);


                // Images carry categoria, nombre and the imagen byte array. Rows are appended with
                // no prior delete, so rows already in the destination stay.
                foreach (DataRow src in ImagenesSource.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    DataRow dest = ImagenesNuevo.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    dest.SetField<String>("categoria", src.Field<String>("categoria"));
                    dest.SetField<String>("nombre", src.Field<String>("nombre"));
                    dest.SetField<Byte[]>("imagen", src.Field<Byte[]>("imagen"));
                    ImagenesNuevo.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dest);
                }


                ImagenesNuevo.DatabaseTable.RefreshDatabaseTable();
                ImagenesNuevo.CloseDataConnection();
                ImagenesNuevo.Destroy();
                ImagenesNuevo = null;

                ImagenesSource.CloseDataConnection();
                ImagenesSource.Destroy();
                ImagenesSource = null;
                return true;
            }
            catch
            {
                return false;
            }

        }



        /// <summary>
        /// Ejecuta los scripts de creación una nueva base de datos.
        /// </summary>
        /// <returns></returns>
        private static bool ExecuteCreationScript(String SCRIPT, String connection)
        {
            // No section markers are recognised here: every command goes to the single connection
            // given, and a marker line would simply be joined into the SQL text.
            String connectionid = connection;

            String cmdtext = (string)EVTEREL.Properties.Resources.ResourceManager.GetObject(SCRIPT);
            List<String> l = new List<String>();
            String cmdtextr = "";
            for (int i = 0; i < cmdtext.Length; i++)
            {
                cmdtextr = cmdtextr + cmdtext[i];
                if (cmdtextr.IndexOf("\r\n") >= 0)
                {
                    l.Add(cmdtextr.Substring(0, cmdtextr.IndexOf("\r\n")));
                    cmdtextr = "";
                }
            }
            if (cmdtextr != "") l.Add(cmdtextr);

            cmdtextr = "";
            Boolean todoOK = true;
            // The license is read once for the command loop. Under any license other than
            // ProServerDemo or ProServerRetail, nothing runs and the method still returns true.
            gsUniqueID.Product licenciaactual = cCore.GetLicenseKind();
            foreach (String cmd in l)
            {
                switch (cmd.Trim().ToUpper())
                {

                    case "GO":
                        switch (licenciaactual)
                        {
                            case gsUniqueID.Product.ProServerDemo:
                            case gsUniqueID.Product.ProServerRetail:
                                if (!ExecuteScriptCommand(true, connectionid, cmdtextr)) todoOK = false;
                                break;
                        }
                        cmdtextr = "";
                        break;
                    default:
                        cmdtextr = cmdtextr + cmd + " ";
                        break;
                }
            }
            // Main and training are stamped with CreationDatabaseVersion, so
            // ConvertDatabaseOnCreation later starts right after it. The catalog connection is not
            // stamped, and the stamping results are ignored.
            switch (cCore.GetLicenseKind())
            {
                case pellaVo.gsUniqueID.Product.ProServerDemo:
                case pellaVo.gsUniqueID.Product.ProServerRetail:
                    if (connectionid != "catalogsqlserver")
                    {
                        ExecuteScriptCommand(true, connectionid, "DELETE FROM _DBVERSION");
                        ExecuteScriptCommand(true, connectionid, "INSERT INTO _DBVERSION (Version) values ('" + CreationDatabaseVersion + "')");
                    }
                    break;
            }
            return todoOK;
        }


        /// <summary>
        /// Transfiere las bases de datos de sqlite a sqlserver.
        /// </summary>
        /// <returns></returns>
        public static bool TransferDatabases()
        {
            // Runs in this order: pick and extract a backup into .\Temporal, open its two database
            // files as mainorigen and trainingorigen, upgrade them there, copy every table except
            // _DBVERSION into the server main and training databases, then close the connections
            // and delete the folder.
            try
            {

                if (RestoreBBDD())
                {
                    // Any earlier registration of the two names is removed before they are created
                    // again.
                    pellaVo.Data.gsCommon.gsGDC.DeleteConnection("mainorigen");
                    pellaVo.Data.gsCommon.gsGDC.DeleteConnection("trainingorigen");

                    pellaVo.Data.gsCommon.gsGDC.CreateConnection("mainorigen", "Data Source='.\\Temporal\\Databases\\sg_v2.sdf'; Pwd=DATABASE_PASSWORD_PLACEHOLDER; flush interval=10");
                    // If either file cannot be opened, the method shows an error dialog and
                    // returns false, leaving .\Temporal in place.
                    if (pellaVo.Data.gsCommon.gsGDC.OpenConnection("mainorigen") == -1)
                    {
                        ShowError("No se ha podido abrir la base de datos [mainorigen].");
                        return false;
                    }

                    pellaVo.Data.gsCommon.gsGDC.CreateConnection("trainingorigen", "Data Source='.\\Temporal\\Databases\\sg_tra.sdf'; Pwd=DATABASE_PASSWORD_PLACEHOLDER; flush interval=10");
                    if (pellaVo.Data.gsCommon.gsGDC.OpenConnection("trainingorigen") == -1)
                    {
                        ShowError("No se ha podido abrir la base de datos [trainingorigen].");
                        return false;
                    }

                    //Se adaptan las bases de datos más antiguas a la última versión
                    bool todoOK = ConvertDatabaseTransfer();

                    //Se pasa la Base de Datos Principal
                    gsGenericDataSource Tables = new gsGenericDataSource(null);
                    Tables.ConnectionId = "mainorigen";
                    // Table names come from the source file's INFORMATION_SCHEMA.Tables; column 0
                    // of each row holds the name.
                    Tables.Query = "select table_name as Name from INFORMATION_SCHEMA.Tables";
                    Tables.ActivateDataConnection(false);
                    // _DBVERSION is skipped so the server keeps its own stamp. Every other table
                    // is emptied on the server and refilled from the source.
                    foreach (DataRow dest in Tables.DatabaseTable.BindingSource.TheDataTable.Rows)
                    {
                        if (dest.Field<String>(0)!="_DBVERSION")
                            if (!TransferTable("mainorigen", "mainsqlserver", dest.Field<String>(0), true)) todoOK = false;
                    }
                    Tables.CloseDataConnection();
                    Tables.Destroy();
                    Tables = null;

                    //Se pasa la Base de Datos de formación
                    Tables = new gsGenericDataSource(null);
                    Tables.ConnectionId = "trainingorigen";
                    Tables.Query = "select table_name as Name from INFORMATION_SCHEMA.Tables";
                    Tables.ActivateDataConnection(false);
                    foreach (DataRow dest in Tables.DatabaseTable.BindingSource.TheDataTable.Rows)
                    {
                        if (dest.Field<String>(0) != "_DBVERSION")
                            if (!TransferTable("trainingorigen", "trainingsqlserver", dest.Field<String>(0), true)) todoOK = false;
                    }
                    Tables.CloseDataConnection();
                    Tables.Destroy();
                    Tables = null;

                    //Se cierran las bases de datos de origen
                    pellaVo.Data.gsCommon.gsGDC.CloseConnection("mainorigen");
                    pellaVo.Data.gsCommon.gsGDC.CloseConnection("trainingorigen");
                    // Deleting the extracted folder is best effort; if it fails, RestoreBBDD
                    // clears the folder on the next run.
                    try
                    {
                        Directory.Delete(".\\Temporal", true);
                    }
                    catch
                    {
                    }


                    return todoOK;
                }
                else
                {
                    return false;
                }
                
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Restaura la copia de seguridad seleccionada a una carpeta temporal para su transferencia al sqlserver.
        /// </summary>
        /// <returns></returns>
        private static bool RestoreBBDD()
        {
            try
            {
                // Asks the user for a .SIOGESbackup file from the Backup folder, confirms the
                // irreversible step, then replaces .\Temporal with the archive's contents.
                // Cancelling at either dialog returns false without touching the folder.
                gsWindowCardSelectorDocument MensajeDialogo0 = new gsWindowCardSelectorDocument(null);
                MensajeDialogo0.BeginInit();
                MensajeDialogo0.Caption = "";
                MensajeDialogo0.Extensions.Clear();
                MensajeDialogo0.Extensions.Add(".SIOGESbackup");
                MensajeDialogo0.EndInit();
                MensajeDialogo0.SetCurrentDirectory(System.Environment.CurrentDirectory + "\\Backup");
                // ShowDialog returns a nullable bool and only true proceeds, so closing the picker
                // counts as a cancel.
                Nullable<bool> result = MensajeDialogo0.ShowDialog();
                if (result == true)
                {
                    gsAbstractMessage MensajeDialogo1 = new gsAbstractMessage(null);
                    MensajeDialogo1.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                    MensajeDialogo1.Message = gsLanguaje.GetLanguajeString("¿Desea realmente transferir la copia de seguridad seleccionada?. Este paso no puede deshacerse.");
                    MensajeDialogo1.StackTrace = "";
                    Nullable<bool> result1 = MensajeDialogo1.Run(null);
                    if (result1 == true)
                    {
                        // The first delete swallows errors. The second runs only if the folder
                        // survived, and its exception reaches the catch below, which reports the
                        // restore as failed.
                        if (Directory.Exists(".\\Temporal"))
                        {
                            try
                            {
                                Directory.Delete(".\\Temporal", true);
                            }
                            catch
                            {

                            }

                            if (Directory.Exists(".\\Temporal"))
                                Directory.Delete(".\\Temporal", true);
                        }
                        Directory.CreateDirectory(".\\Temporal");

                        // The archive is extracted as a zip; TransferDatabases then expects
                        // Databases\sg_v2.sdf and Databases\sg_tra.sdf inside the folder.
                        gsCompress.ExtractFilesFromZip(MensajeDialogo0.GetDocument(),".\\Temporal");
                        return true;
                    }
                    else
                        return false;
                    
                }
                else
                {
                    MensajeDialogo0 = null;
                    return false;
                }
            }
            catch (Exception e1)
            {
                // Any exception from the dialogs, the folder handling or the extraction shows an
                // error dialog with its stack trace and returns false.
                gsAbstractMessage MensajeDialogo = new gsAbstractMessage(null);
                MensajeDialogo.Kind = gsMessage.MensajeKind.Error;
                MensajeDialogo.Message = gsLanguaje.GetLanguajeString("No se ha podido restaurar la copia de seguridad. Reinicie el programa e inténtelo de nuevo. Si el problema persiste, contacte con su distribuidor.");
                MensajeDialogo.StackTrace = e1.StackTrace;
                Nullable<bool> result = MensajeDialogo.Run(null);
                return false;
            }
            
        }

        /// <summary>
        /// Transfiere una tabla de una conexión a otra (solo mismas columnas), ambas bases de datos tienen que estar configuradas en EVTEREL.
        /// </summary>
        /// <returns></returns>
        private static bool TransferTable(String IdOrigen, String IdDestino, String Tabla, bool BorradoPrevio )
        {
            // Copies every row of Tabla from one named connection to another, matching columns by
            // name. Any exception returns false.
            try
            {
                gsGenericDataSource Source = new gsGenericDataSource(null);
                Source.ConnectionId = IdOrigen;
                Source.Query = "select * from " + Tabla;
                Source.ActivateDataConnection(false);

                // With BorradoPrevio, the destination is first emptied by opening a delete
                // statement as a data source, before any row is read into it.
                if (BorradoPrevio)
                {
                    gsGenericDataSource Borrado = new gsGenericDataSource(null);
                    Borrado.ConnectionId = IdDestino;
                    Borrado.Query = "delete from " + Tabla;
                    Borrado.ActivateDataConnection(false);
                    Borrado.CloseDataConnection();
                    Borrado.Destroy();
                    Borrado = null;

                }


                gsGenericDataSource Destino = new gsGenericDataSource(null);
                Destino.ConnectionId = IdDestino;
                Destino.Query = "select * from " + Tabla;
                Destino.ActivateDataConnection(false);

                // Rows are built in the destination's in-memory table between BeginUpdate and
                // EndUpdate, and RefreshDatabaseTable is called before EndUpdate.
                Destino.DatabaseTable.BeginUpdate();
                foreach (DataRow src in Source.DatabaseTable.BindingSource.TheDataTable.Rows)
                {

                    DataRow dest = Destino.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    // Only source columns are set; destination columns that the source lacks keep
                    // their NewRow defaults. A source column missing from the destination makes
                    // SetField throw, which ends the transfer with false.
                    foreach (DataColumn cl in Source.DatabaseTable.BindingSource.TheDataTable.Columns)
                    {
                        dest.SetField<Object>(cl.ColumnName, src.Field<Object>(cl.ColumnName));
                    }

                    Destino.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dest);

                }

                Destino.DatabaseTable.RefreshDatabaseTable();
                Destino.DatabaseTable.EndUpdate();
                Destino.CloseDataConnection();
                Destino.Destroy();
                Destino = null;

                Source.CloseDataConnection();
                Source.Destroy();
                Source = null;
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Shows a custom-kind dialog and returns the user's answer.
        /// </summary>
        private static bool ShowAlert(String alert)
        {
            gsAbstractMessage MensajeDialogo = new gsAbstractMessage(null);
            MensajeDialogo.Kind = gsMessage.MensajeKind.Custom;
            MensajeDialogo.Message = alert;
            MensajeDialogo.StackTrace = "";
            Nullable<bool> result = MensajeDialogo.Run(null);

            return result.Value;
        }

        /// <summary>
        /// Error-kind dialog; TransferDatabases ignores its answer.
        /// </summary>
        private static bool ShowError(String error)
        {
            gsAbstractMessage MensajeDialogo = new gsAbstractMessage(null);
            MensajeDialogo.Kind = gsMessage.MensajeKind.Error;
            MensajeDialogo.Message = error;
            MensajeDialogo.StackTrace = "";
            Nullable<bool> result = MensajeDialogo.Run(null);

            return result.Value;
        }

        /// <summary>
        /// Information-kind dialog whose answer is discarded.
        /// </summary>
        private static void ShowInfo(String info)
        {
            gsAbstractMessage MensajeDialogo = new gsAbstractMessage(null);
            MensajeDialogo.Kind = gsMessage.MensajeKind.Information;
            MensajeDialogo.Message = info;
            MensajeDialogo.StackTrace = "";
            MensajeDialogo.Run(null);
        }


        /// <summary>
        /// Asegura la versión de la base de datos
        /// </summary>
        /// <returns></returns>
        public static bool ConvertDatabaseTransfer()
        {
            // Upgrades the extracted source files through the transfer path. vAct and vNew here
            // are locals that hide the static fields, so the indexes ExecuteScript relies on are
            // not changed.
            String ActualVersion = GetActDatabaseVersionTransfer();

            int vAct;
            int vNew;
            // Example: a source stamped 2.4.229 (index 11) runs steps 12 to 15, while a missing or
            // unknown stamp runs all fifteen steps.
            vAct = ActVersion.ToList<String>().IndexOf(ActualVersion);
            if (vAct < 0) vAct = 0;
            vNew = ActVersion.ToList<String>().IndexOf(DesiredDatabaseVersion);
            if (vAct != vNew)
                return ActualizaVersionTransfer(vAct + 1, vNew);
            else
                return true;
        }


        /// <summary>
        /// Verifica la versión de la base de dados (sqlite).
        /// </summary>
        /// <returns></returns>
        private static String GetActDatabaseVersionTransfer()
        {
            // Same read as GetActDatabaseVersion against mainorigen; only this stamp decides which
            // steps run, for both origin files.
            String str_dev = "";
            gsGenericDataTable TableVersion = new gsGenericDataTable("mainorigen");
            TableVersion.Query = "SELECT * FROM _DBVERSION";
            try
            {
                if (TableVersion.OpenDatabaseTable() != -1)
                {
                    if (TableVersion.BindingSource.TheDataTable.Rows.Count > 0)
                        str_dev = TableVersion.BindingSource.TheDataTable.Rows[0].Field<String>("Version");
                    else
                        str_dev = "";
                }
                else
                    str_dev = "";
            }
            catch
            {
                str_dev = "";
            }
            try
            {
                TableVersion.CloseDatabaseTable();
            }
            catch
            {
            }
            TableVersion.Destroy();
            TableVersion = null;
            return str_dev;
        }

        /// <summary>
        /// Ejecuta los scripts necesarios para migración la versión de bbdd.
        /// </summary>
        /// <returns></returns>
        private static bool ActualizaVersionTransfer(int Origen, int Destino)
        {
            // Runs steps Origen to Destino on the origin files with no backup, no repair script
            // before step 7 and no dialogs. As in ActualizaVersion, a failure in step 3 is
            // tolerated.
            bool str_dev = true;

            for (int i = Origen; i <= Destino; i++)
            {
                if (!ExecuteScriptTransfer(ActStepsScripts[i]))
                    if (i != 3) str_dev = false;
            }

            return str_dev;
        }



        /// <summary>
        /// Ejecuta el script de paso y actualiza la versión de la base de datos (origen).
        /// </summary>
        /// <returns></returns>
        private static bool ExecuteScriptTransfer(String SCRIPT)
        {
            // Same parsing as ExecuteScript, but commands are sent without step checks: main
            // commands go to mainorigen and training commands to trainingorigen.
            String actsection = "main";

            String cmdtext = (string)EVTEREL.Properties.Resources.ResourceManager.GetObject(SCRIPT);
            List<String> l = new List<String>();
            String cmdtextr = "";
            for (int i = 0; i < cmdtext.Length; i++)
            {
                cmdtextr = cmdtextr + cmdtext[i];
                if (cmdtextr.IndexOf("\r\n") >= 0)
                {
                    l.Add(cmdtextr.Substring(0, cmdtextr.IndexOf("\r\n")));
                    cmdtextr = "";
                }
            }
            if (cmdtextr != "") l.Add(cmdtextr);

            cmdtextr = "";
            Boolean todoOK = true;
            foreach (String cmd in l)
            {
                switch (cmd.Trim().ToUpper())
                {
                    case "[MAIN]":
                        actsection = "main";
                        break;
                    case "[CATALOG]":
                        actsection = "catalog";
                        break;
                    case "[TRAINING]":
                        actsection = "training";
                        break;
                    case "GO":
                        // There is no catalog case, so commands in a [CATALOG] section are dropped
                        // when GO clears the buffer.
                        switch (actsection)
                        {
                            case "main":
                                if (!ExecuteScriptCommandTransfer("mainorigen", cmdtextr)) todoOK = false;
                                break;
                            case "training":
                                if (!ExecuteScriptCommandTransfer("trainingorigen", cmdtextr)) todoOK = false;
                                break;
                        }

                        cmdtextr = "";
                        break;
                    default:
                        cmdtextr = cmdtextr + cmd + " ";
                        break;
                }
            }

            // Both origin files are stamped with the desired version after each script, and the
            // results are ignored.
            ExecuteScriptCommandTransfer("mainorigen", "DELETE FROM _DBVERSION");
            ExecuteScriptCommandTransfer("mainorigen", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");

            ExecuteScriptCommandTransfer("trainingorigen", "DELETE FROM _DBVERSION");
            ExecuteScriptCommandTransfer("trainingorigen", "INSERT INTO _DBVERSION (Version) values ('" + DesiredDatabaseVersion + "')");

            return todoOK;
        }

        /// <summary>
        /// Ejecuta un comando generico
        /// </summary>
        /// <returns></returns>
        private static bool ExecuteScriptCommandTransfer(String connection, String command)
        {

            // Mirrors the non-server path of ExecuteScriptCommand: an empty command succeeds;
            // otherwise the statement is opened as a query and closed, and a -1 from
            // OpenDatabaseTable is logged and reported as failure.
            if (command == "") return true;
            int code;
            gsGenericDataTable Actualizacion = new gsGenericDataTable(connection);
            Actualizacion.Query = command;
            code = Actualizacion.OpenDatabaseTable();
            try
            {
                Actualizacion.CloseDatabaseTable();
            }
            catch
            {
            }

            Actualizacion.Destroy();
            Actualizacion = null;
            if (code == -1)
            {
                pellaVo.gsLog.AppendLog(gsMessage.MensajeKind.Error, "(ERROR) [" + connection + "] " + command, "");
                return false;
            }
            else
            {
                pellaVo.gsLog.AppendLog(gsMessage.MensajeKind.Information, "(OK) [" + connection + "] " + command, "");
                return true;
            }

        }

        #endregion

        #endregion
    }
}
