/*
 * Checks and seeds user permissions kept in the ts_Permisos, ts_Usuarios and ts_PermisosUsuario
 * tables of the main connection. IsUserAllowed reports whether the current user's row for one
 * permission code is active (Estado 'A'). CheckPermissionTable first makes sure each of nineteen
 * permission codes exists in ts_Permisos. It then gives every user a row for every permission that
 * user lacks, so after seeding a row exists for each user and permission pair. Each query uses its
 * own data source, which is closed and destroyed when the work is done.
 */
namespace EVTEREL
{
    using System;
    using System.Data;
    using System.Windows;
    using pellaVo.Data;

    static class cUserPermissions
    {
        /// <summary>
        /// The enum value is cast to int and used as the permission code. The user code comes from
        /// cCore._CodigoUsuario, with null treated as empty and single quotes doubled so the code
        /// stays one SQL string literal. Only the first matching row is read: no row, or any Estado
        /// other than 'A', gives false.
        /// </summary>
        public static bool IsUserAllowed(UserPermissionsEnum permission)
        {
            gsGenericDataSource gs = new gsGenericDataSource(Application.Current.MainWindow);
            gs.ConnectionId = "main";
            gs.Query = "SELECT * FROM ts_PermisosUsuario where Codigo_Usuario = '" + (cCore._CodigoUsuario ?? "").Replace("'", "''") + "' and Codigo_Permiso = " + ((int)permission);
            try
            {
                gs.ActivateDataConnection(false);

                if (gs.DatabaseTable.BindingSource.TheDataTable.Rows.Count >= 1)
                {
                    if (gs.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Estado") == "A")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // This runs on every path, including the early returns and exceptions, so the
                // connection is closed once per call.
                gs.CloseDataConnection();
                gs.Destroy();
                gs = null;
            }
        }

        /// <summary>
        /// The user-permission pass runs last so that permissions inserted just above also receive
        /// rows for every user.
        /// </summary>
        public static void CheckPermissionTable()
        {
            InternalCheckPermissionTable("1", "Cierre de Caja ( Informe Z )");
            InternalCheckPermissionTable("2", "Estadísticas");
            InternalCheckPermissionTable("3", "Descuentos");
            InternalCheckPermissionTable("4", "Cambiar Precios");
            InternalCheckPermissionTable("5", "Borrar Líneas de Venta");
            InternalCheckPermissionTable("6", "Modificar Clientes");
            InternalCheckPermissionTable("7", "Modificar Usuarios");
            InternalCheckPermissionTable("8", "Abrir Cajón");
            InternalCheckPermissionTable("9", "Documentos");
            InternalCheckPermissionTable("10", "Utilidades");
            InternalCheckPermissionTable("11", "Cambiar Nombre en Ticket");
            InternalCheckPermissionTable("12", "Ver Arqueo");
            InternalCheckPermissionTable("13", "Cobro Rápido");
            InternalCheckPermissionTable("14", "Invitaciones");
            InternalCheckPermissionTable("15", "Modificar Cobros");
            InternalCheckPermissionTable("16", "Borrar Ticket");
            InternalCheckPermissionTable("17", "Configurar el programa");
            InternalCheckPermissionTable("18", "Crear movimientos caja");
            InternalCheckPermissionTable("19", "Modificar movimientos caja");

            InternalCheckUserPermissionTable();
        }

        static void InternalCheckPermissionTable(string codigo, string nombre)
        {
            gsGenericDataSource gs = new gsGenericDataSource(Application.Current.MainWindow);
            gs.ConnectionId = "main";
            gs.Query = "SELECT * FROM ts_Permisos";
            gs.ActivateDataConnection(false);

            // Find looks up by the table's primary key, so an existing code is left as it is
            // whatever its Nombre; changing a name here does not update the stored row.
            if (gs.DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigo) == null)
            {
                DataRow rowNew = gs.DatabaseTable.BindingSource.TheDataTable.NewRow();
                rowNew.SetField<string>("Codigo", codigo);
                rowNew.SetField<string>("Nombre", nombre);
                gs.DatabaseTable.BindingSource.TheDataTable.Rows.Add(rowNew);
                gs.DatabaseTable.BindingSource.MustRefreshData();
            }

            gs.CloseDataConnection();
            gs.Destroy();
            gs = null;
        }

        static void InternalCheckUserPermissionTable()
        {
            gsGenericDataSource gsUsers = new gsGenericDataSource(Application.Current.MainWindow);
            gsUsers.ConnectionId = "main";
            gsUsers.Query = "SELECT * FROM ts_Usuarios";
            gsUsers.ActivateDataConnection(false);

            gsGenericDataSource gsPerm = new gsGenericDataSource(Application.Current.MainWindow);
            gsPerm.ConnectionId = "main";
            gsPerm.Query = "SELECT * FROM ts_Permisos";
            gsPerm.ActivateDataConnection(false);

            gsGenericDataSource gsPermUser = new gsGenericDataSource(Application.Current.MainWindow);
            gsPermUser.ConnectionId = "main";
            gsPermUser.Query = "SELECT * FROM ts_PermisosUsuario";
            gsPermUser.ActivateDataConnection(false);

            foreach (DataRow rowUser in gsUsers.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                foreach (DataRow rowPerm in gsPerm.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // The key is given as user code then permission code, and this order must
                    // match the order of the table's primary key columns.
                    if (gsPermUser.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { rowUser.Field<string>("Codigo"), rowPerm.Field<string>("Codigo") }) == null)
                    {
                        DataRow rowNew = gsPermUser.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        rowNew.SetField<string>("Codigo_Usuario", rowUser.Field<string>("Codigo"));
                        rowNew.SetField<string>("Codigo_Permiso", rowPerm.Field<string>("Codigo"));

                        // ADMIN gets every permission active. Other users get only codes 16 to 19
                        // active and the rest inactive; for example, a user seeded against code 17
                        // gets 'A' and against code 3 gets 'I'. Rows that already exist are left
                        // untouched.
                        if (rowUser.Field<string>("Codigo") == "ADMIN")
                        {
                            rowNew.SetField<string>("Estado", "A");
                        }
                        else
                        {
                            switch (rowPerm.Field<string>("Codigo"))
                            {
                                case "16":
                                case "17":
                                case "18":
                                case "19":
                                    rowNew.SetField<string>("Estado", "A");
                                    break;
                                default:
                                    rowNew.SetField<string>("Estado", "I");
                                    break;
                            }

                        }

                        gsPermUser.DatabaseTable.BindingSource.TheDataTable.Rows.Add(rowNew);
                        gsPermUser.DatabaseTable.BindingSource.MustRefreshData();
                    }
                }
            }

            gsPermUser.CloseDataConnection();
            gsPermUser.Destroy();
            gsPermUser = null;

            gsPerm.CloseDataConnection();
            gsPerm.Destroy();
            gsPerm = null;
            gsUsers.CloseDataConnection();
            gsUsers.Destroy();
            gsUsers = null;

        }
    }
}
