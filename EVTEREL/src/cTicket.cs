/*
 * Holds the shared data and the ticket rules of a point-of-sale screen: ten lookup tables are
 * opened once and kept in static fields, and the methods use them to price lines, apply footer
 * discounts, work out change and check pack contents. Lookups that are not cached open a
 * short-lived data source, read the first matching row and close and destroy it before returning.
 * CreateDatabaseConnections must run before any method that uses a gds_ field, and
 * CloseDatabaseConnections nulls those fields again. The IVA-included flag is read from
 * configuration and decides whether stored prices are returned as they are or with tax added.
 */
using CustomViewLib;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EVTEREL
{
    public static class cTicket
    {
        /// <summary>
        /// Pages of the article grid, searched by ButtonArticuloStockProcedure; it must be assigned
        /// before that method runs.
        /// </summary>
        public static List<ArticulosPage> ArticulosCollection;

        /// <summary>
        /// Cached lookup sources, opened in CreateDatabaseConnections, refreshed by the Reload
        /// methods and nulled by CloseDatabaseConnections; the methods that call Rows.Find on them
        /// need a primary key on the loaded table, since DataTable.Find throws without one.
        /// </summary>
        public static gsGenericDataSource gds_Empresa;
        public static gsGenericDataSource gds_Tarifas;
        public static gsGenericDataSource gds_Descuentos;
        public static gsGenericDataSource gds_Impuestos;
        public static gsGenericDataSource gds_Zonas;
        public static gsGenericDataSource gds_Puestos;
        public static gsGenericDataSource gds_FormasDePago;
        public static gsGenericDataSource gds_Usuarios;
        public static gsGenericDataSource gds_TipoPackValues;
        public static gsGenericDataSource gds_Modificadores;

        /// <summary>
        /// Raw configuration value compared with "S" throughout; it starts as "S" until
        /// CreateDatabaseConnections or ReloadDatabaseConnections reads the setting.
        /// </summary>
        public static String IVAINCLUIDO = "S";
        public static bool PRINTERINITIALIZED = false;

        public static void CreateDatabaseConnections()
        {
            // Any value other than exactly "S", including null for a missing setting, turns the
            // library-wide IVA flag off.
            IVAINCLUIDO = gsConfigData.GetConfig("CLNT", "IVASINO");
            if (IVAINCLUIDO == "S")
            {
                pellaVo.Persistence.gsCore.IVAINCLUIDO = true;
            }
            else
            {
                pellaVo.Persistence.gsCore.IVAINCLUIDO = false;
            }

            gds_Tarifas = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Tarifas.ConnectionId = "main";
            // Only tariffs with Estado 'A' and Tipo '1' are loaded, so Cambiar_Tarifa_Ticket
            // ignores any code outside that set.
            gds_Tarifas.Query = "SELECT * FROM tm_Tarifas where Estado = 'A' and Tipo = '1' order by Nombre";
            gds_Tarifas.ActivateDataConnection(false);

            gds_Descuentos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Descuentos.ConnectionId = "main";
            gds_Descuentos.Query = "SELECT * FROM tm_Descuentos order by Codigo";
            gds_Descuentos.ActivateDataConnection(false);

            gds_Impuestos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Impuestos.ConnectionId = "main";
            gds_Impuestos.Query = "SELECT * FROM tm_Impuestos order by Codigo";
            gds_Impuestos.ActivateDataConnection(false);

            gds_Zonas = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Zonas.ConnectionId = "main";
            gds_Zonas.Query = "SELECT * FROM tm_Zonas order by Nombre";
            gds_Zonas.ActivateDataConnection(false);

            gds_Puestos = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Puestos.ConnectionId = "main";
            gds_Puestos.Query = "SELECT * FROM tm_PuestosConsumo order by Nombre";
            gds_Puestos.ActivateDataConnection(false);

            gds_FormasDePago = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_FormasDePago.ConnectionId = "main";
            // Only payment methods with Estado 'A' are cached, so CalcularCambio counts a payment
            // of an inactive method as received but never as cash.
            gds_FormasDePago.Query = "SELECT * FROM tm_MediosPago where Estado = 'A' order by Nombre";
            gds_FormasDePago.ActivateDataConnection(false);

            gds_Usuarios = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Usuarios.ConnectionId = "main";
            gds_Usuarios.Query = "SELECT * FROM ts_Usuarios order by Nombre";
            gds_Usuarios.ActivateDataConnection(false);

            gds_Empresa = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Empresa.ConnectionId = "main";
            gds_Empresa.Query = "SELECT * from t0_Empresa";
            gds_Empresa.ActivateDataConnection(false);

            gds_TipoPackValues = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_TipoPackValues.ConnectionId = "main";
            gds_TipoPackValues.Query = "SELECT * FROM t0_PacksValores";
            gds_TipoPackValues.ActivateDataConnection(false);

            gds_Modificadores = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_Modificadores.ConnectionId = "main";
            gds_Modificadores.Query = "SELECT * FROM t0_ModificadoresValores";
            gds_Modificadores.ActivateDataConnection(false);

            // An open parte is made sure of for both the main and the training connection, so each
            // database ends this call with one open parte for this till.
            Create_Parte_Caja(false);
            Create_Parte_Caja(true);
        }
        /// <summary>
        /// Opens a new parte for the configured till only when no row with a null FechaCierre
        /// exists for it; the new row gets the next number from NextParte, the current time as
        /// FechaApertura and Estado "P".
        /// </summary>
        public static void Create_Parte_Caja(bool Training)
        {
            string Caja = gsConfigData.GetConfig("CAJA", "CAJA");
            // A missing or empty till setting falls back to "01"; Get_Parte_Caja_Open and Get_Caja
            // use the same default, so all three agree on the till.
            if (Caja == null || Caja == "")
            {
                Caja = "01";
            }
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            // The Training flag only picks the connection id, so main and training keep separate
            // parte sequences.
            if (!Training)
            {
                TheDataSource.ConnectionId = "main";
            }
            else
            {
                TheDataSource.ConnectionId = "training";
            }

            TheDataSource.Query = "SELECT * FROM td_CabecerasParte where Caja = '" + pellaVo.gsCore.Normalize(Caja) + "' and FechaCierre is null";
            TheDataSource.ActivateDataConnection(false);

            // An open parte already exists (FechaCierre is null), so nothing is added; calling
            // this method again does not create duplicates.
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                return;
            }

            System.Data.DataRow row = TheDataSource.DatabaseTable.BindingSource.TheDataTable.NewRow();
            row.SetField("Caja", Caja);
            // NextParte runs its own query on the same connection, so the number is taken before
            // this row is added to the table.
            row.SetField("Codigo", NextParte(Caja, Training));
            row.SetField("FechaApertura", DateTime.Now);
            row.SetField("Estado", "P");
            TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Add(row);
            // The new row is handed to MustRefreshData before the source is closed; the row goes
            // through this call before CloseDataConnection and Destroy.
            TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
        }
        /// <summary>
        /// Returns the Codigo of the open parte for the configured till; if none is found it calls
        /// Create_Parte_Caja and reads again, and returns 0 only when the second read still finds
        /// no row.
        /// </summary>
        public static decimal Get_Parte_Caja_Open(bool Training)
        {
            string Caja = gsConfigData.GetConfig("CAJA", "CAJA");
            if (Caja == null || Caja == "")
            {
                Caja = "01";
            }
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            if (!Training)
            {
                TheDataSource.ConnectionId = "main";
            }
            else
            {
                TheDataSource.ConnectionId = "training";
            }

            TheDataSource.Query = "SELECT * FROM td_CabecerasParte where Caja = '" + pellaVo.gsCore.Normalize(Caja) + "' and FechaCierre is null";
            TheDataSource.ActivateDataConnection(false);

            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                // Codigo is read as decimal, so the column must hold a decimal value;
                // Field<decimal> throws on a null or different type.
                decimal parte = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Codigo");
                TheDataSource.CloseDataConnection();
                TheDataSource.Destroy();
                TheDataSource = null;

                return parte;
            }

            Create_Parte_Caja(Training);
            // The same source is activated again after Create_Parte_Caja, so the query is run a
            // second time to pick up the parte just opened.
            TheDataSource.ActivateDataConnection(false);

            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                decimal parte = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Codigo");
                TheDataSource.CloseDataConnection();
                TheDataSource.Destroy();
                TheDataSource = null;

                return parte;
            }

            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;

            return 0;
        }
        /// <summary>
        /// Returns the configured till code, or "01" when the setting is missing or empty.
        /// </summary>
        public static string Get_Caja()
        {
            string Caja = gsConfigData.GetConfig("CAJA", "CAJA");
            if (Caja == null || Caja == "")
            {
                Caja = "01";
            }
            return Caja;
        }
        /// <summary>
        /// Gives the highest parte number stored for the till plus one, across open and closed
        /// partes. Example: stored codes 40 and 41 give 42; a till with no partes gives a null max,
        /// which is treated as 0, so the result is 1.
        /// </summary>
        public static decimal NextParte(string caja, bool Training)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            if (!Training)
            {
                TheDataSource.ConnectionId = "main";
            }
            else
            {
                TheDataSource.ConnectionId = "training";
            }

            // An aggregate query always returns one row, so the null check below, not the row
            // count, handles a till with no partes.
            TheDataSource.Query = "SELECT max(Codigo) FROM td_CabecerasParte where Caja = '" + pellaVo.gsCore.Normalize(caja) + "'";
            TheDataSource.ActivateDataConnection(false);

            decimal NextNumero = 0;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    NextNumero = 0;
                }
                else
                {
                    // The direct cast needs the max value to arrive as decimal; another numeric
                    // column type would throw here.
                    NextNumero = (decimal)TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0][0];
                }
            }

            NextNumero = NextNumero + 1;
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return NextNumero;
        }
        /// <summary>
        /// Every cached source is closed, destroyed and nulled; after this, any method reading a
        /// gds_ field throws until CreateDatabaseConnections runs again.
        /// </summary>
        public static void CloseDatabaseConnections()
        {
            gds_Zonas.CloseDataConnection(); gds_Zonas.Destroy();gds_Zonas = null;
            gds_Puestos.CloseDataConnection(); gds_Puestos.Destroy(); gds_Puestos = null;
            gds_Impuestos.CloseDataConnection(); gds_Impuestos.Destroy(); gds_Impuestos = null;
            gds_Descuentos.CloseDataConnection(); gds_Descuentos.Destroy(); gds_Descuentos = null;
            gds_Tarifas.CloseDataConnection(); gds_Tarifas.Destroy(); gds_Tarifas = null;
            gds_FormasDePago.CloseDataConnection(); gds_FormasDePago.Destroy(); gds_FormasDePago = null;
            gds_Usuarios.CloseDataConnection(); gds_Usuarios.Destroy(); gds_Usuarios = null;
            gds_Empresa.CloseDataConnection(); gds_Empresa.Destroy(); gds_Empresa = null;
            gds_TipoPackValues.CloseDataConnection(); gds_TipoPackValues.Destroy(); gds_TipoPackValues = null;
            gds_Modificadores.CloseDataConnection(); gds_Modificadores.Destroy(); gds_Modificadores = null;
        }
        /// <summary>
        /// Reads the IVA setting again in the same way as CreateDatabaseConnections, then reloads
        /// each cached table in place; the fields must already be set, so this only works between
        /// Create and Close.
        /// </summary>
        public static void ReloadDatabaseConnections()
        {
            IVAINCLUIDO = gsConfigData.GetConfig("CLNT", "IVASINO");
            if (IVAINCLUIDO == "S")
            {
                pellaVo.Persistence.gsCore.IVAINCLUIDO = true;
            }
            else
            {
                pellaVo.Persistence.gsCore.IVAINCLUIDO = false;
            }

            gds_Tarifas.DatabaseTable.BindingSource.ReloadData();
            gds_Descuentos.DatabaseTable.BindingSource.ReloadData();
            gds_Impuestos.DatabaseTable.BindingSource.ReloadData();
            gds_Zonas.DatabaseTable.BindingSource.ReloadData();
            gds_Puestos.DatabaseTable.BindingSource.ReloadData();
            gds_FormasDePago.DatabaseTable.BindingSource.ReloadData();
            gds_Usuarios.DatabaseTable.BindingSource.ReloadData();
            gds_Empresa.DatabaseTable.BindingSource.ReloadData();
            gds_TipoPackValues.DatabaseTable.BindingSource.ReloadData();
            gds_Modificadores.DatabaseTable.BindingSource.ReloadData();
        }
        /// <summary>
        /// Reloads only the discount table, for when discount definitions change but the other
        /// cached tables need no refresh.
        /// </summary>
        public static void ReloadDatabaseConnectionsMini()
        {
            gds_Descuentos.DatabaseTable.BindingSource.ReloadData();
        }
        /// <summary>
        /// Returns the first client row whose Codigo matches, or null when there is none; the
        /// source is opened read-only because the row is only read.
        /// </summary>
        public static System.Data.DataRow GetClienteByCodigo(string codigo)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.IsReadOnly = true;
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Clientes where Codigo = '" + pellaVo.gsCore.Normalize(codigo) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        public static System.Data.DataRow GetArticuloByCodigo(string codigo)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.IsReadOnly = true;
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Articulos where Codigo = '" + pellaVo.gsCore.Normalize(codigo) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        /// <summary>
        /// Same as GetArticuloByCodigo but matches on CodBarras; if several articles share a
        /// barcode, only the first row returned is used.
        /// </summary>
        public static System.Data.DataRow GetArticuloByCodigoBarras(string codigo)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.IsReadOnly = true;
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Articulos where CodBarras = '" + pellaVo.gsCore.Normalize(codigo) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        /// <summary>
        /// Sets Favorito to "S" on the first matching article and passes the change to
        /// MustRefreshData; returns the edited row, or null when no article matches.
        /// </summary>
        public static System.Data.DataRow SetArticuloActivarFavorito(string codigo)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Articulos where Codigo = '" + pellaVo.gsCore.Normalize(codigo) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                foundRow.BeginEdit();
                foundRow.SetField("Favorito", "S");
                foundRow.EndEdit();
                TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        /// <summary>
        /// Opposite of SetArticuloActivarFavorito: sets Favorito to "N" the same way and returns
        /// the row or null.
        /// </summary>
        public static System.Data.DataRow SetArticuloDesactivarFavorito(string codigo)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Articulos where Codigo = '" + pellaVo.gsCore.Normalize(codigo) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                foundRow.BeginEdit();
                foundRow.SetField("Favorito", "N");
                foundRow.EndEdit();
                TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        /// <summary>
        /// Adds unidades to the article's UVendidas counter, treating a null counter as 0. Example:
        /// UVendidas 5 with unidades 2 stores 7; a negative unidades lowers the count. Returns null
        /// and changes nothing when the article is not found.
        /// </summary>
        public static System.Data.DataRow SetArticuloUVendidas(string codigo, decimal unidades)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Articulos where Codigo = '" + pellaVo.gsCore.Normalize(codigo) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];

                decimal newUVendidas;
                if (foundRow.IsNull("UVendidas"))
                {
                    newUVendidas = 0;
                }
                else
                {
                    newUVendidas = foundRow.Field<decimal>("UVendidas");
                }
                newUVendidas = newUVendidas + unidades;

                foundRow.BeginEdit();
                foundRow.SetField("UVendidas", newUVendidas);
                foundRow.EndEdit();
                TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        public static System.Data.DataRow GetClienteByTarjeta(string tarjeta)
        {
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.IsReadOnly = true;
            TheDataSource.ConnectionId = "main";
            TheDataSource.Query = "SELECT * FROM tm_Clientes where CodigoTarjeta = '" + pellaVo.gsCore.Normalize(tarjeta) + "'";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = null;
            if (TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;
            return foundRow;
        }
        /// <summary>
        /// Applies a client to the ticket header: code and name first, then the client's tariff and
        /// footer discount when those fields are neither null nor empty. Nothing changes when the
        /// client code is not found.
        /// </summary>
        public static void Cambiar_Cliente(gsTicket TicketActual, string cliente)
        {
            System.Data.DataRow foundRow = null;
            foundRow = GetClienteByCodigo(cliente);
            if (foundRow != null)
            {
                // The header stays frozen across the tariff and discount changes and is unfrozen
                // only after both; Cambiar_Tarifa_Ticket freezes and unfreezes the header again
                // inside this span.
                TicketActual.GetCabecera().Freeze();
                TicketActual.GetCabecera().Cliente = foundRow.Field<string>("Codigo");
                TicketActual.GetCabecera().Cliente_Nombre = foundRow.Field<string>("Nombre");
                if (!foundRow.IsNull("Tarifa"))
                {
                    if (foundRow.Field<string>("Tarifa") != "")
                    {
                        Cambiar_Tarifa_Ticket(TicketActual, foundRow.Field<string>("Tarifa"));
                    }
                }
                if (!foundRow.IsNull("Descuento"))
                {
                    if (foundRow.Field<string>("Descuento") != "")
                    {
                        Cambiar_Descuento_Pie(TicketActual, foundRow.Field<string>("Descuento"));
                    }
                }
                TicketActual.GetCabecera().UnFreeze();
            }
        }
        /// <summary>
        /// Switches the ticket tariff to a code found in the cached active tariffs; unknown codes
        /// change nothing. An empty ticket just gets the new header values. A ticket with lines is
        /// only changed when the tariff differs, and then the user is asked whether to reprice the
        /// existing lines.
        /// </summary>
        public static void Cambiar_Tarifa_Ticket(gsTicket TicketActual, string codigo)
        {
            if (TicketActual != null)
            {
                System.Data.DataRow foundRow = null;
                foundRow = gds_Tarifas.DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigo);
                if (foundRow != null)
                {
                    // With no lines there is nothing to reprice, so the header is updated without
                    // asking, even when the tariff is the same.
                    if (TicketActual.GetLineasTicket().Count == 0)
                    {
                        TicketActual.GetCabecera().Freeze();
                        TicketActual.GetCabecera().Tarifa = foundRow.Field<string>("Codigo");
                        TicketActual.GetCabecera().Tarifa_Nombre = foundRow.Field<string>("Nombre");
                        TicketActual.GetCabecera().UnFreeze();
                    }
                    else
                    {
                        if (TicketActual.GetCabecera().Tarifa != foundRow.Field<string>("Codigo"))
                        {
                            TicketActual.GetCabecera().Freeze();
                            TicketActual.GetCabecera().Tarifa = foundRow.Field<string>("Codigo");
                            TicketActual.GetCabecera().Tarifa_Nombre = foundRow.Field<string>("Nombre");
                            TicketActual.GetCabecera().UnFreeze();
                            if (TicketActual.GetLineasTicket().Count > 0)
                            {
                                // The main window is disabled while the question is shown and
                                // enabled again after the answer, whatever it is.
                                System.Windows.Application.Current.MainWindow.IsEnabled = false;
                                System.Nullable<bool> answerCont = new gsAbstractMessage(System.Windows.Application.Current.MainWindow)
                                {
                                    Message = gsLanguaje.GetLanguajeString("¿Desea actualizar el precio de las líneas con la nueva tarifa?"),
                                    Kind = gsMessage.MensajeKind.Custom,
                                    StackTrace = ""
                                }.Run(System.Windows.Application.Current.MainWindow);
                                // Only an explicit yes reprices; a false or null result from the
                                // message leaves the lines at their old prices while the header
                                // already shows the new tariff.
                                if (answerCont == true && answerCont.HasValue)
                                {
                                    foreach (gsTicketLinea LineaTicket in TicketActual.GetLineasTicket())
                                    {
                                        // Lines with no tariff and lines of Tipo "3" keep their
                                        // price and tax; their supplements below are still
                                        // repriced.
                                        if (LineaTicket.Tarifa != "" && LineaTicket.Tarifa != null && LineaTicket.Tipo != "3")
                                        {
                                            TicketActual.Freeze();
                                            LineaTicket.Freeze();
                                            LineaTicket.Tarifa = foundRow.Field<string>("Codigo");
                                            // The price comes from GetImporteArticulo, so it
                                            // already includes tax when IVAINCLUIDO is not "S".
                                            LineaTicket.ImporteArticulo = GetImporteArticulo(foundRow.Field<string>("Codigo"), LineaTicket.CodigoArticulo);
                                            // The tax is looked up after Tarifa has been set, so
                                            // GetImpuestoArticulo chooses IVA or IVA2 by the new
                                            // tariff.
                                            System.Data.DataRow impuestoRow = gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(GetImpuestoArticulo(LineaTicket.CodigoArticulo, LineaTicket.Tarifa));
                                            LineaTicket.CodigoImpuesto = impuestoRow.Field<string>("Codigo");
                                            LineaTicket.PorcentajeIva = impuestoRow.Field<decimal>("PorImpuesto");
                                            LineaTicket.PorcentajeRecargo = impuestoRow.Field<decimal>("PorRecargo");
                                            LineaTicket.UnFreeze();
                                            TicketActual.UnFreeze();
                                        }
                                        // Every supplement of a line is repriced with the new
                                        // tariff, whether or not its parent line matched the
                                        // condition above.
                                        foreach (gsTicketLinea SuplementoLinea in LineaTicket.Suplementos)
                                        {
                                            TicketActual.Freeze();
                                            SuplementoLinea.Freeze();
                                            SuplementoLinea.Tarifa = foundRow.Field<string>("Codigo");
                                            SuplementoLinea.ImporteArticulo = GetImporteArticulo(foundRow.Field<string>("Codigo"), SuplementoLinea.CodigoArticulo);
                                            System.Data.DataRow impuestoRow = gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(GetImpuestoArticulo(SuplementoLinea.CodigoArticulo, SuplementoLinea.Tarifa));
                                            SuplementoLinea.CodigoImpuesto = impuestoRow.Field<string>("Codigo");
                                            SuplementoLinea.PorcentajeIva = impuestoRow.Field<decimal>("PorImpuesto");
                                            SuplementoLinea.PorcentajeRecargo = impuestoRow.Field<decimal>("PorRecargo");
                                            SuplementoLinea.UnFreeze();
                                            TicketActual.UnFreeze();
                                        }
                                    }
                                }
                                System.Windows.Application.Current.MainWindow.IsEnabled = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces all footer discounts with the one named by codigo. Existing discounts are
        /// always removed first, so an unknown code leaves the ticket with no footer discount at
        /// all.
        /// </summary>
        public static void Cambiar_Descuento_Pie(gsTicket TicketActual, string codigo)
        {
            if (TicketActual != null)
            {
                if (TicketActual.GetDtosTicket().Count > 0)
                {
                    // The loop runs from the last index down and reads the list again each time,
                    // so z stays within range if each deletion shortens the list.
                    for (int z = TicketActual.GetDtosTicket().Count - 1; z >= 0; z--)
                    {
                        TicketActual.DeleteDtoTicket(TicketActual.GetDtosTicket()[z].Linea);
                    }
                }
                System.Data.DataRow foundRow = null;
                foundRow = gds_Descuentos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(codigo);
                if (foundRow != null)
                {
                    gsTicketDto TicketDto = TicketActual.AddDtoTicket();
                    TicketDto.Descuento = codigo;
                    TicketDto.Descuento_Nombre = foundRow.Field<string>("Nombre");
                    TicketDto.Tipo = foundRow.Field<string>("Tipo");
                    // A null Porcentaje or Importe in the discount row is stored as 0, so a
                    // discount row may define only a percent or only an amount.
                    if (foundRow.IsNull("Porcentaje"))
                    {
                        TicketDto.Descuento_Percent = 0;
                    }
                    else
                    {
                        TicketDto.Descuento_Percent = foundRow.Field<decimal>("Porcentaje");
                    }
                    if (foundRow.IsNull("Importe"))
                    {
                        TicketDto.Descuento_Importe = 0;
                    }
                    else
                    {
                        TicketDto.Descuento_Importe = foundRow.Field<decimal>("Importe");
                    }
                }
            }
        }
        /// <summary>
        /// Removes every footer discount with the same loop as Cambiar_Descuento_Pie, then
        /// unfreezes the ticket.
        /// </summary>
        public static void Eliminar_Descuento_Pie(gsTicket TicketActual)
        {
            if (TicketActual != null)
            {
                if (TicketActual.GetDtosTicket().Count > 0)
                {
                    for (int z = TicketActual.GetDtosTicket().Count - 1; z >= 0; z--)
                    {
                        TicketActual.DeleteDtoTicket(TicketActual.GetDtosTicket()[z].Linea);
                    }
                }
                TicketActual.UnFreeze();
            }
        }
        /// <summary>
        /// Returns newvalue as a price that includes tax: unchanged when IVAINCLUIDO is "S",
        /// otherwise with the tax of the article under this tariff added. Example: newvalue 10,
        /// PorImpuesto 21, two currency digits: 10 + Math.Round(2.10, 2) = 12.10.
        /// </summary>
        public static decimal GetNormalizedImporte(string codigotarifa, string codigoarticulo, decimal newvalue)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);
            System.Data.DataRow foundRow3;

            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(null);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM tm_TarifasArticulos WHERE Codigo_Tarifa = '" + SqlLiteral(codigotarifa) + "' and Codigo_Articulo = '" + SqlLiteral(codigoarticulo) + "'";
            TheDataSource2.ActivateDataConnection(false);

            System.Data.DataRow foundRow2 = null;
            if (TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow2 = TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            // The tax row comes from the cached tax table by the code GetImpuestoArticulo gives,
            // which depends on both the article and the tariff.
            foundRow3 = gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(GetImpuestoArticulo(codigoarticulo, codigotarifa));

            decimal retvalue;
            if (foundRow2 != null)
            {
                retvalue = 0;
                if (IVAINCLUIDO == "S")
                {
                    retvalue = newvalue;
                }
                else
                {
                    retvalue = newvalue;
                    // Tax is rounded to the current culture's currency decimals before it is
                    // added, so the result carries the same number of decimals as money amounts.
                    retvalue = retvalue + Math.Round((retvalue * foundRow3.Field<decimal>("PorImpuesto") / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                }
                TheDataSource2.CloseDataConnection();
                TheDataSource2.Destroy();
                TheDataSource2 = null;
                return retvalue;
            }

            decimal retvalue2 = 0;
            if (IVAINCLUIDO == "S")
            {
                retvalue2 = newvalue;
            }
            else
            {
                retvalue2 = newvalue;
                retvalue2 = retvalue2 + Math.Round((retvalue2 * foundRow3.Field<decimal>("PorImpuesto") / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
            }

            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            return retvalue2;
        }
        /// <summary>
        /// Returns the stored tariff price of an article, with tax added when IVAINCLUIDO is not
        /// "S", or 0 when the tariff has no price row. An article with a PerteneceA value is priced
        /// by that other article's code.
        /// </summary>
        public static decimal GetImporteArticulo(string codigotarifa, string codigoarticulo)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);
            string codigoarticulo2 = codigoarticulo;
            if (foundRow != null)
            {
                if (foundRow.IsNull("PerteneceA"))
                {
                    codigoarticulo2 = codigoarticulo;
                }
                else
                {
                    // Only the price lookup uses PerteneceA; the tax below is still found with the
                    // original article code.
                    codigoarticulo2 = foundRow.Field<string>("PerteneceA");
                }
            }

            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(null);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM tm_TarifasArticulos WHERE Codigo_Tarifa = '" + SqlLiteral(codigotarifa) + "' and Codigo_Articulo = '" + SqlLiteral(codigoarticulo2) + "'";
            TheDataSource2.ActivateDataConnection(false);

            System.Data.DataRow foundRow2 = null;
            if (TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow2 = TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            // Example without IVA included: Importe 8.00 and PorImpuesto 10 give 8 +
            // Math.Round(0.80, 2) = 8.80; with IVA included the result is 8.00 as stored.
            System.Data.DataRow foundRow3 = gds_Impuestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(GetImpuestoArticulo(codigoarticulo, codigotarifa));

            if (foundRow2 != null)
            {
                decimal retvalue = 0;
                if (IVAINCLUIDO == "S")
                {
                    retvalue = foundRow2.Field<decimal>("Importe");
                }
                else
                {
                    retvalue = foundRow2.Field<decimal>("Importe");
                    retvalue = retvalue + Math.Round((retvalue * foundRow3.Field<decimal>("PorImpuesto") / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                }
                TheDataSource2.CloseDataConnection();
                TheDataSource2.Destroy();
                TheDataSource2 = null;
                return retvalue;
            }

            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            return 0;
        }
        /// <summary>
        /// Returns the article's tax code: IVA when the tariff's Impuesto field is "1", IVA2 for
        /// any other value. A tariff that is not found counts as "1"; an unknown article gives an
        /// empty string.
        /// </summary>
        public static string GetImpuestoArticulo(string codigoarticulo, string tarifa)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);
            gsGenericDataSource TheDataSource3 = new gsGenericDataSource(null);
            TheDataSource3.ConnectionId = "main";
            TheDataSource3.Query = "SELECT * FROM tm_Tarifas WHERE Codigo = '" + SqlLiteral(tarifa) + "'";
            TheDataSource3.ActivateDataConnection(false);

            // Default used when the tariff query returns no row, so missing tariffs fall back to
            // the article's IVA column.
            string impuesto = "1";
            if (TheDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                impuesto = TheDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Impuesto");
            }
            TheDataSource3.CloseDataConnection();
            TheDataSource3.Destroy();
            TheDataSource3 = null;

            if (foundRow != null)
            {
                if (impuesto == "1")
                {
                    return foundRow.Field<string>("IVA");
                }
                else
                {
                    return foundRow.Field<string>("IVA2");
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the article's Tipo, or an empty string when the article is not found.
        /// </summary>
        public static string GetTipoArticulo(string codigoarticulo)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);
            if (foundRow != null)
            {
                return foundRow.Field<string>("Tipo");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Returns the article's TipoPack, or an empty string when the article is not found.
        /// </summary>
        public static string GetTipoPackArticulo(string codigoarticulo)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);
            if (foundRow != null)
            {
                return foundRow.Field<string>("TipoPack");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Returns the Grupo of the pack row linking article codigoarticulo to pack
        /// codigoarticulo2, or an empty string when the article is not part of that pack.
        /// </summary>
        public static string GetGrupoPackArticulo(string codigoarticulo, string codigoarticulo2)
        {
            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(null);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM tm_ArticulosPacks where Codigo_Articulo = '" + SqlLiteral(codigoarticulo) + "' and Codigo_Pack = '" + SqlLiteral(codigoarticulo2) + "'";
            TheDataSource2.ActivateDataConnection(false);

            string retvalue = "";
            if (TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                System.Data.DataRow foundRow = TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                retvalue = foundRow.Field<string>("Grupo");
            }
            else
            {
                retvalue = "";
            }
            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;

            return retvalue;
        }
        /// <summary>
        /// Returns the article's name, or an empty string when the article is not found.
        /// </summary>
        public static string GetNombreArticulo(string codigoarticulo)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);
            if (foundRow != null)
            {
                return foundRow.Field<string>("Nombre");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Writes newprecio as the Importe of the article under this tariff, without any tax
        /// conversion, and passes the change to MustRefreshData. Returns newprecio whether or not a
        /// price row was found; a missing row is not created.
        /// </summary>
        public static decimal SetImporteArticulo(string codigotarifa, string codigoarticulo, decimal newprecio)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(codigoarticulo);

            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(null);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM tm_TarifasArticulos WHERE Codigo_Tarifa = '" + SqlLiteral(codigotarifa) + "' and Codigo_Articulo = '" + SqlLiteral(codigoarticulo) + "'";
            TheDataSource2.ActivateDataConnection(false);

            System.Data.DataRow foundRow2 = null;
            if (TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                foundRow2 = TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0];
            }

            if (foundRow2 != null)
            {
                foundRow2.BeginEdit();
                foundRow2.SetField("Importe", newprecio);
                foundRow2.EndEdit();
                TheDataSource2.DatabaseTable.BindingSource.MustRefreshData();
            }
            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            return newprecio;
        }
        /// <summary>
        /// Returns the amount to hand back or still to pay, as a positive number. Payments with
        /// Estado "G" raise the total due; those with Estado "A" or "T" count as received, and
        /// their cash or voucher part (method Tipo "C" or "V") is summed apart. Returns 0 for a
        /// null ticket.
        /// </summary>
        public static decimal CalcularCambio(gsTicket TicketActual)
        {
            if (TicketActual != null)
            {
                decimal TotalRecibidoPagos = 0;
                decimal TotalRecibidoEfectivo = 0;
                decimal TotalCabecera = TicketActual.GetCabecera().Importe;
                foreach (gsTicketPago aPago in TicketActual.GetPagosTicket())
                {
                    if (aPago.Estado == "G")
                    {
                        // Example: ticket Importe 20 and one "G" payment of 5 give a total due of
                        // 25 before the received payments are compared.
                        TotalCabecera = TotalCabecera + aPago.TotalRecibido;
                    }
                }
                System.Data.DataRow foundRow;
                {
                    bool hasVales = false;
                    foreach (gsTicketPago aPago in TicketActual.GetPagosTicket())
                    {
                        if (aPago.Estado == "A" || aPago.Estado == "T")
                        {
                            TotalRecibidoPagos = TotalRecibidoPagos + aPago.TotalRecibido;
                            foundRow = gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(aPago.MedioPago);
                            if (foundRow != null)
                            {
                                // A payment whose method is not in the cached active methods is
                                // counted as received but not as cash.
                                if (foundRow.Field<string>("Tipo") == "C" || foundRow.Field<string>("Tipo") == "V")
                                {
                                    TotalRecibidoEfectivo = TotalRecibidoEfectivo + aPago.TotalRecibido;
                                    if (foundRow.Field<string>("Tipo") == "V")
                                    {
                                        hasVales = true;
                                    }
                                }
                            }
                        }
                    }
                    // Still owed: due 30 and received 20 return 10, the same sign as change, so
                    // the caller cannot tell owed from change by the sign.
                    if (TotalCabecera - TotalRecibidoPagos > 0)
                    {
                        return Math.Abs(TotalCabecera - TotalRecibidoPagos);
                    }
                    else
                    {
                        // Overpaid by more than the cash and voucher part: with a voucher among
                        // the payments, only that part is returned. Example: due 10, voucher 3,
                        // card 20 gives received 23 and cash 3; |10 - 23| = 13 > 3, so 3 is
                        // returned.
                        if ((Math.Abs(TotalCabecera - TotalRecibidoPagos) > TotalRecibidoEfectivo))
                        {
                            if (hasVales)
                            {
                                return TotalRecibidoEfectivo;
                            }
                        }
                        // Otherwise the full overpayment is returned. Example: due 20, card 10,
                        // cash 15 gives |20 - 25| = 5, not more than 15, so 5.
                        return Math.Abs(TotalCabecera - TotalRecibidoPagos);
                    }
                }
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// A pack group counts as complete when the active (Estado "A") sub-lines of this line in
        /// that group add up to at least the line's units. Example: a pack line of 2 units with
        /// group sub-lines of 1 and 1 gives 2 &gt;= 2, true. Null ticket or line gives false.
        /// </summary>
        public static bool IsPackGroupComplete(gsTicket Ticket, gsTicketLinea Linea, string Group)
        {
            if (Ticket != null && Linea != null)
            {
                decimal ArticuloUnidades = Linea.Unidades;
                decimal RealUnidades = 0;
                foreach (gsTicketLinea SubLinea in Ticket.GetLineasTicket())
                {
                    if (SubLinea.PerteneceA == Linea.Linea && SubLinea.Estado == "A" && SubLinea.GrupoPack == Group)
                    {
                        RealUnidades = RealUnidades + SubLinea.Unidades;
                    }
                }
                if (RealUnidades >= ArticuloUnidades)
                {
                    return true;
                }
                return false;

            }
            return false;
        }
        /// <summary>
        /// The pack's groups are the Codigo values in t0_PacksValores for the line's TipoPack; the
        /// pack is complete only when each group is complete. A pack with no group rows counts as
        /// complete.
        /// </summary>
        public static bool IsPackComplete(gsTicket Ticket, gsTicketLinea Linea)
        {
            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(null);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM t0_PacksValores where Codigo_Pack = '" + SqlLiteral(Linea.TipoPack) + "'";
            TheDataSource2.ActivateDataConnection(false);

            bool retvalue = true;
            foreach (System.Data.DataRow aRow in TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                if (IsPackGroupComplete(Ticket, Linea, aRow.Field<string>("Codigo")) == false)
                {
                    retvalue = false;
                }
            }

            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            return retvalue;
        }
        /// <summary>
        /// Same sum as IsPackGroupComplete without the comparison: units of active sub-lines in the
        /// group, or 0 for a null ticket or line.
        /// </summary>
        public static decimal PackGroupCount(gsTicket Ticket, gsTicketLinea Linea, string Group)
        {
            if (Ticket != null && Linea != null)
            {
                decimal RealUnidades = 0;
                foreach (gsTicketLinea SubLinea in Ticket.GetLineasTicket())
                {
                    if (SubLinea.PerteneceA == Linea.Linea && SubLinea.Estado == "A" && SubLinea.GrupoPack == Group)
                    {
                        RealUnidades = RealUnidades + SubLinea.Unidades;
                    }
                }
                return RealUnidades;
            }
            return 0;
        }
        /// <summary>
        /// Allows lowering the pack line by one unit only while no group holds more sub-units than
        /// would remain. Example: Unidades 3 with groups counting 2 and 3 gives max 3; 3 - 1 = 2
        /// &lt; 3, so false; with max 2 it is true.
        /// </summary>
        public static bool CanDecreasePack(gsTicket Ticket, gsTicketLinea Linea)
        {
            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(null);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM t0_PacksValores where Codigo_Pack = '" + SqlLiteral(Linea.TipoPack) + "'";
            TheDataSource2.ActivateDataConnection(false);

            decimal retvalue = 0;
            foreach (System.Data.DataRow aRow in TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                decimal group = PackGroupCount(Ticket, Linea, aRow.Field<string>("Codigo"));
                if (group > retvalue)
                {
                    retvalue = group;
                }
            }

            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            if ((Linea.Unidades - 1) < retvalue)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Returns the article's GrupoProd, or an empty string when the article is not found; the
        /// result is the input GetImpresoraCocina expects.
        /// </summary>
        public static string GetGrupoProduccion(string articulo)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(articulo);
            if (foundRow != null)
            {
                return foundRow.Field<string>("GrupoProd");
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// A cached user whose TipoAcceso is "N" is not a training user; any other value counts as
        /// training. Unknown users give false.
        /// </summary>
        public static bool IsUsuarioTraining(string usuario)
        {
            System.Data.DataRow foundRow = gds_Usuarios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(usuario);
            if (foundRow != null)
            {
                if (foundRow.Field<string>("TipoAcceso") == "N")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the cached user row, or null when the user is not in gds_Usuarios.
        /// </summary>
        public static System.Data.DataRow GetUsuario(string usuario)
        {
            System.Data.DataRow foundRow = gds_Usuarios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(usuario);
            return foundRow;
        }
        /// <summary>
        /// Builds a bit mask of kitchen printers for a production group: bit 0 for Impresora1 set
        /// to "A" up to bit 5 for Impresora6. Example: printers 1 and 3 active give 1 | 4 = 5. An
        /// empty group, an unknown group or a group with no active printer gives -1.
        /// </summary>
        public static int GetImpresoraCocina(string grupoproduccion)
        {
            if (grupoproduccion == "")
            {
                return -1;
            }
            int retvalue;
            gsGenericDataSource TheDataSource = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource.ConnectionId = "main";
            // The whole group table is loaded and searched with Rows.Find, so the table's primary
            // key must be the group code.
            TheDataSource.Query = "SELECT * FROM tm_GruposProduccion";
            TheDataSource.ActivateDataConnection(false);

            System.Data.DataRow foundRow = TheDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Find(grupoproduccion);
            if (foundRow != null)
            {
                int predevice = 0;
                if (foundRow.Field<string>("Impresora1") == "A") { predevice |= 1; }
                if (foundRow.Field<string>("Impresora2") == "A") { predevice |= 2; }
                if (foundRow.Field<string>("Impresora3") == "A") { predevice |= 4; }
                if (foundRow.Field<string>("Impresora4") == "A") { predevice |= 8; }
                if (foundRow.Field<string>("Impresora5") == "A") { predevice |= 16; }
                if (foundRow.Field<string>("Impresora6") == "A") { predevice |= 32; }
                if (predevice == 0) { predevice = -1; }
                retvalue = predevice;
            }
            else
            {
                retvalue = -1;
            }
            TheDataSource.CloseDataConnection();
            TheDataSource.Destroy();
            TheDataSource = null;

            return retvalue;
        }
        /// <summary>
        /// Checks the cached places by code alone across all zones; single quotes are doubled by
        /// SqlLiteral because DataTable.Select takes a filter expression.
        /// </summary>
        public static bool IsPuestoExists(string Mesa)
        {
            System.Data.DataRow[] rows = gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Select("Codigo='" + SqlLiteral(Mesa) + "'"); ;
            if (rows != null)
            {
                if (rows.Count() > 0)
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
        /// <summary>
        /// Like the one-argument overload, but the place must also belong to the given zone, so
        /// equal codes in different zones are told apart.
        /// </summary>
        public static bool IsPuestoExists(string Zona, string Mesa)
        {
            System.Data.DataRow[] rows = gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Select("Zona_Codigo='" + SqlLiteral(Zona) + "' and Codigo='" + SqlLiteral(Mesa) + "'"); ;
            if (rows != null)
            {
                if (rows.Count() > 0)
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
        /// <summary>
        /// Returns the Codigo_Modificador of the first modifier value whose Codigo matches, or an
        /// empty string when none does; if several groups share a value code, the first row
        /// returned wins.
        /// </summary>
        public static string GetGrupoModificador(string modificador)
        {
            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM t0_ModificadoresValores where Codigo = '" + SqlLiteral(modificador) + "'";
            TheDataSource2.ActivateDataConnection(false);

            if (TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                string retvalue = TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Codigo_Modificador");
                TheDataSource2.CloseDataConnection();
                TheDataSource2.Destroy();
                TheDataSource2 = null;
                return retvalue;
            }

            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            return "";
        }
        /// <summary>
        /// Returns the Nombre of one value within a given modifier group, or an empty string when
        /// that pair does not exist.
        /// </summary>
        public static string GetNombreModificadorValor(string modificador, string valor)
        {
            gsGenericDataSource TheDataSource2 = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            TheDataSource2.ConnectionId = "main";
            TheDataSource2.Query = "SELECT * FROM t0_ModificadoresValores where Codigo_Modificador = '" + SqlLiteral(modificador) + "' and Codigo = '" + SqlLiteral(valor) + "'";
            TheDataSource2.ActivateDataConnection(false);


            if (TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                string retvalue = TheDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Nombre");
                TheDataSource2.CloseDataConnection();
                TheDataSource2.Destroy();
                TheDataSource2 = null;
                return retvalue;
            }

            TheDataSource2.CloseDataConnection();
            TheDataSource2.Destroy();
            TheDataSource2 = null;
            return "";
        }
        /// <summary>
        /// Asks for a parking name for the ticket unless the ZONASSINO setting is "S"; the dialog
        /// starts with the current name and only an explicit true result writes the edited name
        /// back.
        /// </summary>
        public static void NombreMesa(gsTicket ticket)
        {
            if (gsConfigData.GetConfig("CLNT", "ZONASSINO") != "S")
            {
                cVenta_NombrePark TheCard = new cVenta_NombrePark(System.Windows.Application.Current.MainWindow);
                TheCard.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar nombre");
                TheCard.CardKind = gsEnum.CardKind.Custom;
                TheCard.CardParent = System.Windows.Application.Current.MainWindow;
                TheCard.VALOR = ticket.GetCabecera().NombreParking;
                System.Nullable<bool> CreateLayoutResult = TheCard.CreateLayout("main");
                if (CreateLayoutResult == true && CreateLayoutResult.HasValue)
                {
                    ticket.GetCabecera().NombreParking = TheCard.VALOR;
                }
                TheCard.Close();
                TheCard = null;
            }
        }
        /// <summary>
        /// Picks the ticket slot by user mode: index 0 of cCore.aTicket when cCore._TrainingUsuario
        /// is false, index 1 otherwise.
        /// </summary>
        public static zTicket zTicket    // property
        {
            get
            {
                if (cCore._TrainingUsuario == false)
                {
                    return cCore.aTicket[0];
                }
                else
                {
                    return cCore.aTicket[1];
                }
            }
        }

        /// <summary>
        /// Shows a new stock figure on the grid buttons of an article whose ControlaStock is "S":
        /// on each page of its family and, for favourites, on the favourites page too. Articles
        /// that are not found or not stock-controlled change nothing.
        /// </summary>
        public static void ButtonArticuloStockProcedure(string articulo, decimal NUEVOSTOCK)
        {
            System.Data.DataRow foundRow = GetArticuloByCodigo(articulo);
            if (foundRow != null)
            {
                if (foundRow.Field<string>("ControlaStock") != "S")
                {
                    return;
                }
                // Every item on a matching page is cast to gsGridViewItemArticulo, so those pages
                // must hold only article items or the cast throws.
                foreach (ArticulosPage aPage in ArticulosCollection)
                {
                    if (aPage.Familia == foundRow.Field<string>("Familia"))
                    {
                        foreach (gsGridViewItem anItem in aPage.ArticulosCollection)
                        {
                            if (((gsGridViewItemArticulo)anItem).ItemCodigo == articulo)
                            {
                                ((gsGridViewItemArticulo)anItem).ItemStock = NUEVOSTOCK;
                            }
                        }
                    }
                }
                // A favourite appears on both its family page and the favourites page, so both
                // copies are updated to show the same stock.
                if (foundRow.Field<string>("Favorito") == "S")
                {
                    foreach (ArticulosPage aPage in ArticulosCollection)
                    {
                        if (aPage.Familia == "***FAVORITOS...")
                        {
                            foreach (gsGridViewItem anItem in aPage.ArticulosCollection)
                            {
                                if (((gsGridViewItemArticulo)anItem).ItemCodigo == articulo)
                                {
                                    ((gsGridViewItemArticulo)anItem).ItemStock = NUEVOSTOCK;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted literal in a query or a
        /// Select filter. Example: O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("'", "''");
        }
    }
}
