/*
 * Reads, writes and deletes single configuration values stored as rows of t0_Configuracion, keyed
 * by a Clase and Codigo pair. Each method builds its own gsGenericDataTable, runs a SELECT for
 * that pair and then reads or edits the loaded DataTable. The connection name comes from Clase:
 * "CAJA" uses "local" and every other value uses "main". SetConfigSQL is the exception and always
 * uses "mainsqlserver". Every call sets Query, calls OpenDatabaseTable, works on the rows, then
 * closes and destroys the table, so nothing is cached between calls.
 */
using System;
using System.Data;
using pellaVo.Abstract;

namespace pellaVo.Data
{
    public static class gsConfigData
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. Null stays null, and it concatenates as an empty string in the queries
        /// below.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Clase"></param>
        /// <param name="Codigo"></param>
        /// <returns></returns>
        public static string GetConfig(string Clase, string Codigo)
        {

            // Filters on both keys; if several rows match, only the first row returned is read.
            string query = "SELECT * FROM t0_Configuracion " +
                "where Clase = '" + EscapeSql(Clase) + "' and Codigo = '" + EscapeSql(Codigo) + "'";

            string conn = "";
            // Only the exact, case-sensitive value "CAJA" selects the local connection; "caja" and
            // null both fall to "main".
            switch (Clase)
            { 
                case "CAJA":
                    conn = "local";
                    break;

                default:
                    conn = "main";
                    break;
            }

            pellaVo.Data.gsGenericDataTable t0_Configuracion =
                new pellaVo.Data.gsGenericDataTable(conn);


            // Query
            t0_Configuracion.Query = query;


            //
            // Verificar si existe
            //
            t0_Configuracion.OpenDatabaseTable();

            string res = "";
            // No matching row yields an empty string rather than null.
            if (t0_Configuracion.BindingSource.TheDataTable.Rows.Count <= 0)
            {
                res = "";
            }
            else
            {
                // Field<string> returns null when Valor holds DBNull, so a row with no value comes
                // back as null, unlike the no-row case.
                res = t0_Configuracion.BindingSource.TheDataTable.Rows[0].Field<string>("Valor");
            }


            t0_Configuracion.CloseDatabaseTable();
            t0_Configuracion.Destroy();
            t0_Configuracion = null;

            return res;

        }

        public static void DelConfig(string Clase, string Codigo)
        {

            string query = "SELECT * FROM t0_Configuracion " +
                "where Clase = '" + EscapeSql(Clase) + "' and Codigo = '" + EscapeSql(Codigo) + "'";

            string conn = "";
            switch (Clase)
            {
                case "CAJA":
                    conn = "local";
                    break;

                default:
                    conn = "main";
                    break;
            }


            pellaVo.Data.gsGenericDataTable t0_Configuracion =
                new pellaVo.Data.gsGenericDataTable(conn);


            // Query
            t0_Configuracion.Query = query;

            //
            // Verificar si existe
            //
            t0_Configuracion.OpenDatabaseTable();
           
            // Removes at most one row, the first one matching Clase and Codigo; any duplicates
            // stay.
            if (t0_Configuracion.BindingSource.TheDataTable.Rows.Count > 0)
            {
                // Delete marks a row loaded from the database as Deleted instead of removing it
                // from the collection at once.
                t0_Configuracion.BindingSource.TheDataTable.Rows[0].Delete();
                t0_Configuracion.BindingSource.EndEdit();
            }

            // Runs whether or not a row was found, so a missing key still goes through the same
            // refresh and close steps.
            t0_Configuracion.RefreshDatabaseTable();


            t0_Configuracion.CloseDatabaseTable();
            t0_Configuracion.Destroy();
            t0_Configuracion = null;

        }
        /// <summary>
        /// Inserts a row with Clase, Codigo and Valor when none matches, otherwise overwrites Valor
        /// on the first matching row. Returns true when the save steps finish, and false after
        /// showing an error message.
        /// </summary>
        public static bool SetConfig(string Clase, string Codigo, string Valor)
        {

            string query = "SELECT * FROM t0_Configuracion " +
                "where Clase = '" + EscapeSql(Clase) + "' and Codigo = '" + EscapeSql(Codigo) + "'";

            string conn = "";
            switch (Clase)
            {
                case "CAJA":
                    conn = "local";
                    break;

                default:
                    conn = "main";
                    break;
            }


            pellaVo.Data.gsGenericDataTable t0_Configuracion =
                new pellaVo.Data.gsGenericDataTable(conn);


            // Query
            t0_Configuracion.Query = query;


            //
            // Verificar si existe
            //
            t0_Configuracion.OpenDatabaseTable();

            if (t0_Configuracion.BindingSource.TheDataTable.Rows.Count <= 0)
            {
                //
                // Si no existe, crear el registro con el valor actual
                //

                System.Data.DataRow row = t0_Configuracion.BindingSource.TheDataTable.NewRow();
                // Both key columns are copied into the new row so that later reads with the same
                // filter find it.
                row.SetField("Clase", Clase);
                row.SetField("Codigo", Codigo);
                row.SetField("Valor", Valor);
                t0_Configuracion.BindingSource.TheDataTable.Rows.Add(row);
            }
            else
            {
                // The row edit is left open here; the EndEdit on the binding source inside the try
                // is the next step.
                t0_Configuracion.BindingSource.TheDataTable.Rows[0].BeginEdit();
                t0_Configuracion.BindingSource.TheDataTable.Rows[0].SetField("Valor", Valor);
            }


            // Only the commit and cleanup are guarded. Exceptions from OpenDatabaseTable or from
            // building the row happen before the try, so they reach the caller without the message
            // or cleanup.
            try
            {
                t0_Configuracion.BindingSource.EndEdit();


                // VERY IMPORTANTE
                t0_Configuracion.BindingSource.MustRefreshData();

                t0_Configuracion.CloseDatabaseTable();
                t0_Configuracion.Destroy();
                t0_Configuracion = null;

                return true;
            }
            catch (Exception ex)
            {
                pellaVo.Abstract.gsAbstractMessage msg = new pellaVo.Abstract.gsAbstractMessage();
                msg.Kind = pellaVo.gsMessage.MensajeKind.Error;
                // The localized prefix is followed directly by the exception text, so one message
                // shows both.
                msg.Message = pellaVo.gsLanguaje.GetLanguajeString("Error guardando cambios en la configuración. ") +
                    ex.Message;
                msg.StackTrace = ex.StackTrace;
                msg.Run();

                t0_Configuracion.CloseDatabaseTable();
                t0_Configuracion.Destroy();
                t0_Configuracion = null;

                return false;
            }
        }


        /// <summary>
        /// Same insert-or-update steps as SetConfig, but against "mainsqlserver" for every Clase,
        /// including "CAJA".
        /// </summary>
        public static bool SetConfigSQL(string Clase, string Codigo, string Valor)
        {

            string query = "SELECT * FROM t0_Configuracion " +
                "where Clase = '" + EscapeSql(Clase) + "' and Codigo = '" + EscapeSql(Codigo) + "'";


            string conn = "mainsqlserver";

            pellaVo.Data.gsGenericDataTable t0_Configuracion =
                new pellaVo.Data.gsGenericDataTable(conn);


            // Query
            t0_Configuracion.Query = query;


            //
            // Verificar si existe
            //
            t0_Configuracion.OpenDatabaseTable();

            if (t0_Configuracion.BindingSource.TheDataTable.Rows.Count <= 0)
            {
                //
                // Si no existe, crear el registro con el valor actual
                //

                System.Data.DataRow row = t0_Configuracion.BindingSource.TheDataTable.NewRow();
                row.SetField("Clase", Clase);
                row.SetField("Codigo", Codigo);
                row.SetField("Valor", Valor);
                t0_Configuracion.BindingSource.TheDataTable.Rows.Add(row);
            }
            else
            {
                t0_Configuracion.BindingSource.TheDataTable.Rows[0].BeginEdit();
                t0_Configuracion.BindingSource.TheDataTable.Rows[0].SetField("Valor", Valor);
            }


            try
            {
                t0_Configuracion.BindingSource.EndEdit();


                // VERY IMPORTANTE
                t0_Configuracion.BindingSource.MustRefreshData();

                t0_Configuracion.CloseDatabaseTable();
                t0_Configuracion.Destroy();
                t0_Configuracion = null;

                return true;
            }
            catch (Exception ex)
            {
                pellaVo.Abstract.gsAbstractMessage msg = new pellaVo.Abstract.gsAbstractMessage();
                msg.Kind = pellaVo.gsMessage.MensajeKind.Error;
                msg.Message = pellaVo.gsLanguaje.GetLanguajeString("Error guardando cambios en la configuración. ") +
                    ex.Message;
                msg.StackTrace = ex.StackTrace;
                msg.Run();

                t0_Configuracion.CloseDatabaseTable();
                t0_Configuracion.Destroy();
                t0_Configuracion = null;

                return false;
            }
        }


    }
}
