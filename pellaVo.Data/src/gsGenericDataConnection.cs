/*
 * Wraps one database connection whose provider is picked by DataConnectionKind. LOCAL uses a SQL
 * Server Compact connection, MAINSQLSERVER and MAINSQLEXPRESS use a SqlClient connection, and
 * MAINODBC opens nothing. Callers set ConnectionString and DataConnectionKind, call
 * OpenConnection, use the public connection field for that kind, and then call CloseConnection,
 * which disposes that field and clears it. Separate helpers connect to the master database of a
 * SQL Server instance, built from server, user and password arguments, to test that a server or
 * database exists, to create a database, or to restore databases from backup files; they ignore
 * the instance's fields. Most methods report errors in message dialogs and return a failure value
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Diagnostics;

namespace pellaVo.Data
{
    public class gsGenericDataConnection
    {
        /// <summary>
        /// The default is a relative path to a Compact database file in the Databases folder.
        /// OpenConnection uses whatever ConnectionString holds at the moment it is called.
        /// </summary>
        private string connectionString = "Data Source='.\\Databases\\gsposonedb.sdf'; Pwd=<password>";

        /// <summary>
        /// Set by OpenConnection and CloseConnection; OpenConnection leaves it untouched for
        /// MAINODBC.
        /// </summary>
        public bool IsConnectionOpened = false;

        /// <summary>
        /// Only the field matching DataConnectionKind is used. OpenConnection assigns it even when
        /// Open then fails, and CloseConnection sets it back to null.
        /// </summary>
        public SqlCeConnection TheSqlCEConnection;
        public System.Data.SqlClient.SqlConnection TheSqlExpressConnection;

        public gsGenericDataConnection()
        {
        }

        #region Structs & Global vars
        #endregion

        #region Properties
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// LOCAL by default, so an instance whose kind is never set opens the Compact file.
        /// </summary>
        private gsEnum.GenericDataConnectionKind dataConnectionKind = gsEnum.GenericDataConnectionKind.LOCAL;

        public gsEnum.GenericDataConnectionKind DataConnectionKind
        {
            get { return dataConnectionKind; }
            set { dataConnectionKind = value; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket, so a]b becomes [a]]b];
        /// null becomes [].
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted literal, so a'b becomes a''b. Unlike
        /// QuoteName it adds no quotes of its own, and it turns null into an empty string.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// OpenConnection
        /// </summary>
        /// <returns></returns>
        public int OpenConnection()
        {
            // Returns 0 on success and -1 on failure or for a kind not handled below. Each call
            // creates a new connection object and replaces the field.
            switch (this.DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.LOCAL:                    
                    this.TheSqlCEConnection = new SqlCeConnection();
                    this.TheSqlCEConnection.ConnectionString = this.ConnectionString;

                    try
                    {
                        this.TheSqlCEConnection.Open();
                        this.IsConnectionOpened = true;
                        return 0;
                    }
                    catch (Exception e)
                    {
                        this.IsConnectionOpened = false;

                        gsMessage.Show(e.Message,e.StackTrace);

                        return -1;
                    }

                // Reports success without creating or opening any connection.
                case gsEnum.GenericDataConnectionKind.MAINODBC:
                    return 0;

                case gsEnum.GenericDataConnectionKind.MAINSQLSERVER:
                case gsEnum.GenericDataConnectionKind.MAINSQLEXPRESS:
                    this.TheSqlExpressConnection = new System.Data.SqlClient.SqlConnection();
                    this.TheSqlExpressConnection.ConnectionString = this.ConnectionString;

                    try
                    {
                        this.TheSqlExpressConnection.Open();
                        this.IsConnectionOpened = true;
                        return 0;
                    }
                    catch (Exception e)
                    {
                        this.IsConnectionOpened = false;

                        gsMessage.Show(e.Message, e.StackTrace);

                        return -1;
                    }
            }
            
            // Reached only for a kind not listed in the switch.
            return -1;
        }


        /// <summary>
        /// Always returns 0, and it skips Close and Dispose when no connection object exists.
        /// </summary>
        public int CloseConnection()
        {
            switch (this.DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.LOCAL:
                    if (this.TheSqlCEConnection != null)
                    {
                        this.TheSqlCEConnection.Close();
                        this.TheSqlCEConnection.Dispose();
                        this.TheSqlCEConnection = null;
                    }

                    this.IsConnectionOpened = false;

                    return 0;

                case gsEnum.GenericDataConnectionKind.MAINODBC:
                    this.IsConnectionOpened = false;
                    return 0;

                case gsEnum.GenericDataConnectionKind.MAINSQLSERVER:
                case gsEnum.GenericDataConnectionKind.MAINSQLEXPRESS:

                    if (this.TheSqlExpressConnection != null)
                    {
                        this.TheSqlExpressConnection.Close();
                        this.TheSqlExpressConnection.Dispose();
                        this.TheSqlExpressConnection = null;
                    }

                    this.IsConnectionOpened = false;

                    return 0;

                default:
                    this.IsConnectionOpened = false;
                    return 0;
            }

        }


        /// <summary>
        /// Lists user tables only for LOCAL, by reading INFORMATION_SCHEMA.TABLES through the
        /// Compact connection. That connection must already exist and be open, because
        /// TheSqlCEConnection is used directly. Every other kind returns an empty list.
        /// </summary>
        public List<string> GetTableNames()
        {
            List<string> tableNames = new List<string>();
            SqlCeCommand cmd;
            IDataReader reader;

            switch (this.DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.LOCAL:
                    cmd = this.TheSqlCEConnection.CreateCommand();
                    cmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'TABLE'";
                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        tableNames.Add(reader.GetString(0));
                    }
                    reader.Close();
                    reader.Dispose();
                    break;

                default:
                    break;
            }

            return tableNames;
        }


        /// <summary>
        /// Only the SQL Server kinds create anything; LOCAL and MAINODBC return false. The database
        /// is created through a separate connection to master, so this instance's own connection is
        /// not needed.
        /// </summary>
        public bool CreateDatabase(string SERVIDOR, string DATABASE, string USUARIO, string PASSWORD, string PATH)
        {

            switch (this.DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.LOCAL:
                    break;

                case gsEnum.GenericDataConnectionKind.MAINSQLSERVER:
                case gsEnum.GenericDataConnectionKind.MAINSQLEXPRESS:

                    bool res = true;

                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
                    // PATH is joined directly to the file names, so it must end with a directory
                    // separator. For example, PATH D:\db\ and DATABASE pos give D:\db\pos_data.mdf
                    // and D:\db\pos_log.ldf.
                    conn.ConnectionString = "SERVER = " + SERVIDOR + "; DATABASE = master; User ID = " + USUARIO + "; Pwd = " + PASSWORD;
                    string query = " CREATE DATABASE " + QuoteName(DATABASE) + " ON PRIMARY " + 
                            " (NAME = " + QuoteName(DATABASE + "_data") + ", "


                         + " FILENAME = '" + QuoteLiteral(PATH + DATABASE + "_data.mdf") + "', " + 
                            " SIZE = 8MB, FILEGROWTH = 10%) " 
                            + 
                            " LOG ON (NAME =" + QuoteName(DATABASE + "_log") + ", " + 
                            " FILENAME = '" + QuoteLiteral(PATH + DATABASE + "_log.ldf") + "', " + 
                            " SIZE = 3MB, " + 
                            " FILEGROWTH = 10%) ";
                            System.Data.SqlClient.SqlCommand createDB = new System.Data.SqlClient.SqlCommand(query, conn);

                    // Close in finally runs even when Open failed; res turns false only in the
                    // catch, after the error is shown.
                    try
                    {

                        conn.Open();
                        createDB.ExecuteNonQuery();
                    }
                    catch (Exception E)
                    {
                        pellaVo.Abstract.gsAbstractMessage msg = new pellaVo.Abstract.gsAbstractMessage();
                        msg.Kind = pellaVo.gsMessage.MensajeKind.Error;
                        msg.Caption = pellaVo.gsLanguaje.GetLanguajeString("Fallo al crear la BASE de DATOS");
                        msg.Message = E.Message;
                        msg.StackTrace = E.StackTrace;
                        msg.Run();

                        res = false;
                    }
                    finally
                    {
                        conn.Close();
                    }

                    return res;

                default:
                    return false;
            }

            return false;

        }


        /// <summary>
        /// Returns false without querying when the server, database or user is an empty string;
        /// null values pass these checks.
        /// </summary>
        public bool GetDatabaseExists(string SERVIDOR, string DATABASE, string USUARIO, string PASSWORD)
        {

            if (SERVIDOR == "") return false;
            if (DATABASE == "") return false;
            if (USUARIO == "") return false;

            
            bool res = false;


            string connStr = "SERVER = " + SERVIDOR + "; DATABASE = master; User ID = " + USUARIO + "; Pwd = " + PASSWORD;

            // The name goes in as a parameter, so DATABASE needs no quoting here, unlike in
            // CreateDatabase.
            string query = "select * from sys.databases where name=@name";


            SqlConnection conn = new SqlConnection(connStr);
            try
            {
                conn.Open();

                DataTable dt = new DataTable();

                SqlDataAdapter da = new SqlDataAdapter(query, conn);
                da.SelectCommand.Parameters.AddWithValue("@name", (object)DATABASE ?? "");
                SqlCommandBuilder cmdb = new SqlCommandBuilder(da);

                da.Fill(dt);
                da.FillSchema(dt, System.Data.SchemaType.Mapped);

                int cnt = dt.Rows.Count;

                // One or more matching rows in sys.databases means the database exists.
                if (cnt <= 0)
                {
                    res = false;
                }
                else
                {
                    res = true;
                }

                da = null;
                dt = null;

            }
            catch (Exception e)
            {
                // A connection or query failure is shown and leaves res false, so an unreachable
                // server returns the same as a missing database.
                pellaVo.Abstract.gsAbstractMessage msg = new pellaVo.Abstract.gsAbstractMessage();
                msg.Kind = pellaVo.gsMessage.MensajeKind.Error;
                msg.Caption = pellaVo.gsLanguaje.GetLanguajeString("Base de datos no localizada");
                msg.Message = e.Message;
                msg.StackTrace = e.StackTrace;
                msg.Run();
            }

            // Reached after both outcomes, because the catch does not return.
            conn.Close();
            conn.Dispose();

            return res;

        }

        /// <summary>
        /// Checks only that a connection to master opens with these credentials; unlike
        /// GetDatabaseExists, an empty user is not rejected. Dispose in finally also closes the
        /// connection when Open succeeded.
        /// </summary>
        public bool GetServerExists(string SERVIDOR, string USUARIO, string PASSWORD)
        {
            if (SERVIDOR == "") return false;

            string connStr = "SERVER = " + SERVIDOR + "; DATABASE = master; User ID = " + USUARIO + "; Pwd = " + PASSWORD;


            SqlConnection conn = new SqlConnection(connStr);

            try
            {
                conn.Open();

                return true;
            }
            catch (Exception e)
            {
                pellaVo.Abstract.gsAbstractMessage msg = new pellaVo.Abstract.gsAbstractMessage();
                msg.Kind = pellaVo.gsMessage.MensajeKind.Error;
                msg.Caption = pellaVo.gsLanguaje.GetLanguajeString("Error al acceder al servidor SQL");
                msg.Message = e.Message;
                msg.StackTrace = e.StackTrace;
                msg.Run();

                return false;
            }
            finally
            {
                conn.Dispose();
            }

        }

        /// <summary>
        /// Restores each entry of structura in order over one master connection and returns true
        /// only if all of them succeed. An empty array returns true without running any command.
        /// The first failure stops the loop, leaves earlier restores in place and is reported
        /// through gsMessage.ShowInternal.
        /// </summary>
        public bool RestoreDatabases(string SERVIDOR, string USUARIO, string PASSWORD,
            RestoreSQLStruct[] structura)
        {
            if (SERVIDOR == "") return false;

            string connStr = "SERVER = " + SERVIDOR + "; DATABASE = master; User ID = " + USUARIO + "; Pwd = " + PASSWORD;


            SqlConnection conn = new SqlConnection(connStr);

            try
            {
                conn.Open();

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = conn;




                for (int i = 0; i < structura.Count(); i++)
                {

                    // Switching to master keeps this session off the database being restored,
                    // because RESTORE needs exclusive use of it.
                    myCommand.CommandText = "Use Master";
                    myCommand.ExecuteNonQuery();

                    // ROLLBACK IMMEDIATE disconnects other sessions and rolls back their open
                    // transactions so that the restore can take the database.
                    myCommand.CommandText = "ALTER DATABASE " + QuoteName(structura[i].database) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                    myCommand.ExecuteNonQuery();

                    // WITH REPLACE overwrites an existing database of that name with the backup's
                    // contents.
                    myCommand.CommandText = "RESTORE DATABASE " + QuoteName(structura[i].database) + " FROM DISK = '" + QuoteLiteral(structura[i].filename) + "' WITH REPLACE;";
                    myCommand.ExecuteNonQuery();

                    myCommand.CommandText = "Use Master";
                    myCommand.ExecuteNonQuery();

                    // Returns the database to multi-user access. If an earlier step throws, this
                    // step is skipped and the database stays in single-user mode.
                    myCommand.CommandText = "ALTER DATABASE " + QuoteName(structura[i].database) + " SET MULTI_USER;";
                    myCommand.ExecuteNonQuery();
                }

                myCommand.Dispose();
                myCommand = null;

                conn.Close();


                return true;
            }
            catch (Exception e)
            {
                gsMessage.ShowInternal("ERROR: " + e.Message + "\nSTACK: " + e.StackTrace);
                return false;
            }
            finally
            {
                conn.Dispose();
            }
        }
        #endregion

    }
}
