/*
 * Reads, writes and deletes point-of-sale tickets, each identified by a till code (Caja) and a
 * ticket number, across a header table and child tables for lines, line modifiers, taxes, payments
 * and discounts. Initialize stores the connection id that every data source in this class is
 * given, then loads the parked-ticket list; InitializeMini only stores the connection id.
 * SaveTicket rewrites a whole ticket: it loads the existing rows, marks every child row deleted,
 * updates or adds the header, and re-adds all child rows from the in-memory ticket. DeleteTicket
 * and SaveTicketOwner instead run direct SQL statements. Both GetTicketByCodigo methods fill a
 * ticket through GetTicketByCodigoInternal, one into a new object and one into an existing object
 * that is emptied first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows;

using pellaVo;
using pellaVo.Abstract;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Persistence;

using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    // ************************************************
    // Logica de controlador para operaciones con ticket
    // ************************************************
    public partial class zTicket
    {
        /// <summary>
        /// Parked tickets. Initialize replaces this with a new list and fills it through
        /// FillTicketsAparcados, while InitializeMini never touches it, so code that reads it
        /// depends on Initialize having run.
        /// </summary>
        public List<gsTicket> TicketsAparcados;

        // Inicializacion
        public void InitializeMini(string conexion)
        {
            // Guardamos la cadena de conexion
            this.ConnectionId = conexion;
        }

        // Inicializacion
        public void Initialize(string conexion)
        {
            // Guardamos la cadena de conexion
            this.ConnectionId = conexion;

            // Capturamos los tickets aparcados en la base de datos
            this.TicketsAparcados = new List<gsTicket>();

            // Loads the parked tickets from the database into the empty list created just above,
            // so a second Initialize call starts again from an empty list.
            this.FillTicketsAparcados();

            // Obtenemos codigo de caja
            string Caja = gsConfigData.GetConfig("CAJA", "CAJA");

            // A null or empty CAJA setting is treated as unset.
            if ((Caja == null) || (Caja == ""))
            {
                // The default till code used when the configuration gives none.
                Caja = "01";
            }
        }

        // Borramos un ticket de la base de datos
        public void DeleteTicket(gsTicket ticket)
        {
            // Creamos la fuente de datos generica
            gsGenericDataSource MyGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow);
            // Every source built in this class is pointed at the connection id stored by
            // Initialize or InitializeMini, so one of them must have run first.
            MyGenericDataSource.ConnectionId = this.ConnectionId;
            // All five DELETE statements use the same key: the till code, passed through
            // gsCore.Normalize and quoted, and the ticket number written as an unquoted numeric
            // literal. The header table names these columns Caja and Codigo, while the child
            // tables name them CodigoCaja and CodigoTicket.
            MyGenericDataSource.Query = "DELETE FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and Codigo = " + ticket.GetCabecera().Numticket.ToString();
            MyGenericDataSource.ActivateDataConnection(false);

            // Creamos la fuente de datos generica
            gsGenericDataSource MyGenericDataSource1 = new gsGenericDataSource(Application.Current.MainWindow);
            MyGenericDataSource1.ConnectionId = this.ConnectionId;
            MyGenericDataSource1.Query = "DELETE FROM td_LineasTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
            // Statements are issued in a fixed order: header first, then lines, taxes, payments
            // and discounts. There is no try block, so an exception at any step reaches the caller
            // after the earlier statements have already been issued.
            MyGenericDataSource1.ActivateDataConnection(false);

            // Creamos la fuente de datos generica
            gsGenericDataSource MyGenericDataSource2 = new gsGenericDataSource(Application.Current.MainWindow);
            MyGenericDataSource2.ConnectionId = this.ConnectionId;
            MyGenericDataSource2.Query = "DELETE FROM td_ImpuestosTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
            MyGenericDataSource2.ActivateDataConnection(false);

            // Creamos la fuente de datos generica
            gsGenericDataSource MyGenericDataSource3 = new gsGenericDataSource(Application.Current.MainWindow);
            MyGenericDataSource3.ConnectionId = this.ConnectionId;
            MyGenericDataSource3.Query = "DELETE FROM td_CobrosTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
            MyGenericDataSource3.ActivateDataConnection(false);

            // Creamos la fuente de datos generica
            gsGenericDataSource MyGenericDataSource4 = new gsGenericDataSource(Application.Current.MainWindow);
            MyGenericDataSource4.ConnectionId = this.ConnectionId;
            MyGenericDataSource4.Query = "DELETE FROM td_DescuentosTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
            MyGenericDataSource4.ActivateDataConnection(false);

            // Cerramos origen de datos
            MyGenericDataSource.CloseDataConnection();
            // For each source, Close comes before Destroy, then the local reference is cleared.
            // All five are closed together only after the last statement has run.
            MyGenericDataSource.Destroy();
            MyGenericDataSource = null;
            MyGenericDataSource1.CloseDataConnection();
            MyGenericDataSource1.Destroy();
            MyGenericDataSource1 = null;
            MyGenericDataSource2.CloseDataConnection();
            MyGenericDataSource2.Destroy();
            MyGenericDataSource2 = null;
            MyGenericDataSource3.CloseDataConnection();
            MyGenericDataSource3.Destroy();
            MyGenericDataSource3 = null;
            MyGenericDataSource4.CloseDataConnection();
            MyGenericDataSource4.Destroy();
            MyGenericDataSource4 = null;
        }

        // Guardamos un ticket en la base de datos
        public bool SaveTicketOwner(gsTicket ticket)
        {
            // Owner is written only for tickets in state "P". Any other state stores an empty
            // string, which is the same rule SaveTicket applies to the Owner column.
            string Sentido = "";

            if (ticket.GetCabecera().Estado == "P")
            {
                // For a "P" ticket, a null Owner is turned into an empty string by the null check
                // in the query below.
                Sentido = ticket.GetCabecera().Owner;
            }

            // One timestamp is used for both the in-memory header and the SQL literal. The literal
            // uses the yyyy-MM-dd HH:mm:ss format, so fractions of a second remain only in memory.
            DateTime Fecha = DateTime.Now;

            // Update de la fecha de ultima modificacion
            ticket.GetCabecera().FechaModificacion = Fecha;

            // Creamos la fuente de datos generica
            gsGenericDataSource MyGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow);
            MyGenericDataSource.IsReadOnly = true;
            MyGenericDataSource.ConnectionId = this.ConnectionId;
            // Only Owner, NombreParking and FechaModificacion change. Text values treat null as
            // empty and have each single quote doubled, so a name containing one apostrophe is
            // written with two inside the literal. If no row matches the till and ticket number,
            // nothing changes.
            MyGenericDataSource.Query = "UPDATE td_CabecerasTicket set Owner = '" + (Sentido ?? "").Replace("'", "''") + "', NombreParking ='" + (ticket.GetCabecera().NombreParking ?? "").Replace("'", "''") + "', FechaModificacion = '" + Fecha.ToString("yyyy-MM-dd HH:mm:ss") + "' where Caja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and Codigo = " + ticket.GetCabecera().Numticket.ToString();
            MyGenericDataSource.ActivateDataConnection(false);

            // Cerramos origen de datos
            MyGenericDataSource.CloseDataConnection();
            MyGenericDataSource.Destroy();
            MyGenericDataSource = null;

            // The method only ever returns true; a failure surfaces as an exception rather than as
            // false.
            return true;
        }

        // Guardamos un ticket en la base de datos
        public bool SaveTicket(gsTicket ticket)
        {
            // Asignamos codigo de cocina si el ticket no lo tiene
            if (!ticket.GetCabecera().CodigoCocina.HasValue)
            {
                // A missing kitchen code and a code of 0 both count as unassigned and get the next
                // number from NextCocina. Any other code is kept, so saving the same ticket again
                // keeps its kitchen code.
                ticket.GetCabecera().CodigoCocina = NextCocina();
            }
            else
            {
                if (ticket.GetCabecera().CodigoCocina.Value == 0)
                {
                    ticket.GetCabecera().CodigoCocina = NextCocina();
                }
            }

            // Trata de imprimir ticket cocina de este ticket recien creado
            if (cCore._Version == 1)
            {
                // Kitchen printing happens only when cCore._Version is 1. With COCINASINMESA set
                // to "S", every saved ticket is printed; otherwise only tickets with a non-null,
                // non-empty Puesto are printed. The print runs before the database write and
                // outside the try block, so exceptions it throws are not handled by the catch
                // below.
                if (gsConfigData.GetConfig("CLNT", "COCINASINMESA") == "S")
                {
                    cCocina.PrintTicketCocina(ticket, true);
                }
                else
                {
                    if ((ticket.GetCabecera().Puesto != "") && (ticket.GetCabecera().Puesto != null))
                    {
                        cCocina.PrintTicketCocina(ticket, true);
                    }
                }
            }

            // Any exception raised while saving is shown to the user with its message and stack
            // trace and turned into a false result.
            try
            {
                // Creamos la fuente de datos generica
                gsGenericDataSource ST_CabecerasTicket = new gsGenericDataSource(Application.Current.MainWindow);
                ST_CabecerasTicket.ConnectionId = this.ConnectionId;
                // The header source is the only one not marked read-only. It loads the existing
                // header row, if there is one, so the row can be updated in place instead of being
                // added a second time.
                ST_CabecerasTicket.Query = "SELECT * FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and Codigo = " + ticket.GetCabecera().Numticket.ToString();
                ST_CabecerasTicket.ActivateDataConnection(false);

                gsGenericDataSource ST_LineasTicket = new gsGenericDataSource(Application.Current.MainWindow);
                // Each child source loads every stored row for this till and ticket. Those rows
                // are marked deleted below and replaced by rows rebuilt from the in-memory ticket.
                ST_LineasTicket.IsReadOnly = true;
                ST_LineasTicket.ConnectionId = this.ConnectionId;
                ST_LineasTicket.Query = "SELECT * FROM td_LineasTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
                ST_LineasTicket.ActivateDataConnection(false);

                gsGenericDataSource ST_ImpuestosTicket = new gsGenericDataSource(Application.Current.MainWindow);
                ST_ImpuestosTicket.IsReadOnly = true;
                ST_ImpuestosTicket.ConnectionId = this.ConnectionId;
                ST_ImpuestosTicket.Query = "SELECT * FROM td_ImpuestosTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
                ST_ImpuestosTicket.ActivateDataConnection(false);

                gsGenericDataSource ST_PagosTicket = new gsGenericDataSource(Application.Current.MainWindow);
                ST_PagosTicket.IsReadOnly = true;
                ST_PagosTicket.ConnectionId = this.ConnectionId;
                ST_PagosTicket.Query = "SELECT * FROM td_CobrosTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
                ST_PagosTicket.ActivateDataConnection(false);

                gsGenericDataSource ST_DescuentosTicket = new gsGenericDataSource(Application.Current.MainWindow);
                ST_DescuentosTicket.IsReadOnly = true;
                ST_DescuentosTicket.ConnectionId = this.ConnectionId;
                ST_DescuentosTicket.Query = "SELECT * FROM td_DescuentosTicket where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString();
                ST_DescuentosTicket.ActivateDataConnection(false);

                gsGenericDataSource ST_ModificadoresTicket = new gsGenericDataSource(Application.Current.MainWindow);
                ST_ModificadoresTicket.IsReadOnly = true;
                ST_ModificadoresTicket.ConnectionId = this.ConnectionId;
                // Modifier rows are the only ones loaded in a stated order, by their line number.
                ST_ModificadoresTicket.Query = "SELECT * FROM td_LineasTicketModificadores where CodigoCaja = '" + gsCore.Normalize(ticket.GetCabecera().Caja) + "' and CodigoTicket = " + ticket.GetCabecera().Numticket.ToString() + " order by CodigoLinea";
                ST_ModificadoresTicket.ActivateDataConnection(false);

                int MyIndexRow = 0;
                // Rows are deleted from the last index down to 0. Deleting a row that was never
                // saved removes it from the collection, and walking backwards keeps the remaining
                // indexes valid in either case. An empty table starts at -1, so the loop body
                // never runs.
                MyIndexRow = ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count - 1;
                // Borramos ahora lineas
                while (MyIndexRow >= 0)
                {
                    ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.Rows[MyIndexRow].Delete();
                    MyIndexRow--;
                }

                // Taxes, then payments, discounts and modifiers go through the same backward
                // delete. Together these loops clear every stored child row before the ticket's
                // current contents are added.
                MyIndexRow = ST_ImpuestosTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count - 1;
                // Borramos ahora lineas de impuestos
                while (MyIndexRow >= 0)
                {
                    ST_ImpuestosTicket.DatabaseTable.BindingSource.TheDataTable.Rows[MyIndexRow].Delete();
                    MyIndexRow--;
                }

                MyIndexRow = ST_PagosTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count - 1;
                // Borramos ahora lineas
                while (MyIndexRow >= 0)
                {
                    ST_PagosTicket.DatabaseTable.BindingSource.TheDataTable.Rows[MyIndexRow].Delete();
                    MyIndexRow--;
                }

                MyIndexRow = ST_DescuentosTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count - 1;
                // Borramos ahora lineas
                while (MyIndexRow >= 0)
                {
                    ST_DescuentosTicket.DatabaseTable.BindingSource.TheDataTable.Rows[MyIndexRow].Delete();
                    MyIndexRow--;
                }

                MyIndexRow = ST_ModificadoresTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count - 1;
                while (MyIndexRow >= 0)
                {
                    ST_ModificadoresTicket.DatabaseTable.BindingSource.TheDataTable.Rows[MyIndexRow].Delete();
                    MyIndexRow--;
                }

                // **********
                // Ticket *
                // **********

                bool StateAdded = false;

                // Buscamos ticket en la base de datos
                System.Data.DataRow SelectedRow = ST_CabecerasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { ticket.GetCabecera().Caja, ticket.GetCabecera().Numticket });

                // Rows.Find looks the header up by the table's primary key values in till,
                // ticket-number order, and DataTable throws if no primary key is defined. No match
                // means a first save: a new row is built now and added only after its fields are
                // set. An existing row is changed between BeginEdit and EndEdit.
                if (SelectedRow == null)
                {
                    // Nueva fila en modo Nuevo
                    StateAdded = true;
                    SelectedRow = ST_CabecerasTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();
                }
                else
                {
                    // Nueva fila en modo Modificado
                    StateAdded = false;
                    SelectedRow.BeginEdit();
                }

                SelectedRow.SetField<string>("Caja", ticket.GetCabecera().Caja);
                // The ticket number is written to Codigo, the same column the lookup above and the
                // DELETE and UPDATE statements match on.
                SelectedRow.SetField<decimal>("Codigo", ticket.GetCabecera().Numticket);
                SelectedRow.SetField<decimal>("CodigoFiscal", ticket.GetCabecera().Numfiscal);
                SelectedRow.SetField<DateTime?>("FechaCreacion", ticket.GetCabecera().FechaCreacion);
                SelectedRow.SetField<DateTime?>("FechaCobro", ticket.GetCabecera().FechaCobro);

                // FechaModificacion is also refreshed on the in-memory header, so the caller holds
                // the same timestamp that is stored.
                ticket.GetCabecera().FechaModificacion = DateTime.Now;
                SelectedRow.SetField<DateTime?>("FechaModificacion", ticket.GetCabecera().FechaModificacion);
                SelectedRow.SetField<string>("UsuarioCreacion", ticket.GetCabecera().UsuarioCreacion);
                SelectedRow.SetField<string>("UsuarioCobro", ticket.GetCabecera().UsuarioCobro);
                SelectedRow.SetField<decimal>("Importe", ticket.GetCabecera().Importe);
                SelectedRow.SetField<decimal>("Bruto", ticket.GetCabecera().Importe_Bruto);
                SelectedRow.SetField<decimal>("Descuento", ticket.GetCabecera().Importe_Descuentos);
                SelectedRow.SetField<decimal>("BaseImponible", ticket.GetCabecera().BaseImponible);
                SelectedRow.SetField<decimal>("Impuestos", ticket.GetCabecera().Impuestos);
                SelectedRow.SetField<string>("Tarifa", ticket.GetCabecera().Tarifa);
                SelectedRow.SetField<string>("Cliente", ticket.GetCabecera().Cliente);
                SelectedRow.SetField<string>("Zona", ticket.GetCabecera().Zona);
                SelectedRow.SetField<string>("Puesto", ticket.GetCabecera().Puesto);
                SelectedRow.SetField<string>("Estado", ticket.GetCabecera().Estado);
                SelectedRow.SetField<string>("Tipo", ticket.GetCabecera().Tipo);
                SelectedRow.SetField<string>("CajaAbono", ticket.GetCabecera().CajaAbono);
                SelectedRow.SetField<decimal?>("CodigoAbono", ticket.GetCabecera().CodigoAbono);
                SelectedRow.SetField<decimal>("Impresiones", ticket.GetCabecera().NumImpresiones);
                SelectedRow.SetField<int?>("Comensales", ticket.GetCabecera().Comensales);
                SelectedRow.SetField<string>("CajaFiscal", ticket.GetCabecera().CajaFiscal);
                SelectedRow.SetField<string>("NombreParking", ticket.GetCabecera().NombreParking);
                SelectedRow.SetField<decimal?>("CodigoCocina", ticket.GetCabecera().CodigoCocina);
                
                // Owner is kept only while Estado is "P". Any other state clears it to an empty
                // string, which is the rule SaveTicketOwner also follows.
                if (ticket.GetCabecera().Estado != "P")
                {
                    SelectedRow.SetField<string>("Owner", "");
                }
                else
                {
                    SelectedRow.SetField<string>("Owner", ticket.GetCabecera().Owner);
                }

                if (StateAdded)
                {
                    // A new header row joins the table only here, after every field is set.
                    ST_CabecerasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(SelectedRow);
                }
                else
                {
                    // EndEdit closes the edit that BeginEdit opened above for an existing row.
                    SelectedRow.EndEdit();
                }

                // Guardamos datos
                ST_CabecerasTicket.DatabaseTable.BindingSource.MustRefreshData();

                // **********
                // Lina(s) *
                // **********

                foreach (gsTicketLinea I in ticket.GetLineasTicket())
                {
                    // Each ticket line becomes one row, followed by its modifier rows and then one
                    // row for each of its supplements.
                    System.Data.DataRow NewRow = ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();

                    NewRow.SetField<string>("CodigoCaja", ticket.GetCabecera().Caja);
                    NewRow.SetField<decimal>("CodigoTicket", ticket.GetCabecera().Numticket);

                    // Linea is the table's row count, read before this row is added. Starting from
                    // an empty table, a line with two supplements followed by a plain line gets
                    // numbers 0, 1, 2 and 3. Rows marked deleted above still count, so if three
                    // lines were stored before, numbering starts at 3.
                    NewRow.SetField<decimal>("Linea", Convert.ToDecimal(ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count));

                    NewRow.SetField<DateTime>("FechaCreacion", I.FechaCreacion);
                    NewRow.SetField<string>("UsuarioCreacion", I.UsuarioCreacion);

                    NewRow.SetField<string>("Articulo", I.CodigoArticulo);
                    NewRow.SetField<decimal>("Unidades", I.Unidades);
                    NewRow.SetField<decimal>("ImporteUnitario", I.ImporteArticulo);
                    NewRow.SetField<decimal>("ImporteTotal", I.ImporteTotal);
                    NewRow.SetField<decimal>("PorcentajeDescuento", I.PorcentajeDescuento);

                    NewRow.SetField<string>("Impuesto", I.CodigoImpuesto);
                    NewRow.SetField<decimal>("PorcentajeIVA", I.PorcentajeIva);
                    NewRow.SetField<decimal>("PorcentajeRECARGO", I.PorcentajeRecargo);

                    NewRow.SetField<string>("Tarifa", I.Tarifa);
                    NewRow.SetField<string>("Invitacion", I.Invitacion);
                    
                    // A ticket in state "D" forces every line row, supplements included, to "D";
                    // otherwise each row keeps the parent line's Estado.
                    if (ticket.GetCabecera().Estado != "D")
                    {
                        NewRow.SetField<string>("Estado", I.Estado);
                    }
                    else
                    {
                        NewRow.SetField<string>("Estado", "D");
                    }
                    
                    // A null name is stored as an empty string, as is an empty one.
                    if ((I.Nombre == null) || (I.Nombre == ""))
                    {
                        NewRow.SetField<string>("Nombre", "");
                    }
                    else
                    {
                        NewRow.SetField<string>("Nombre", I.Nombre);
                    }

                    NewRow.SetField<string>("Tipo", I.Tipo);
                    NewRow.SetField<decimal?>("PerteneceA", I.PerteneceA);

                    NewRow.SetField<string>("TipoPack", I.TipoPack);
                    NewRow.SetField<string>("GrupoPack", I.GrupoPack);

                    NewRow.SetField<decimal>("UnidadesCocina", I.UnidadesCocina);
                    NewRow.SetField<string>("TextoCocina", I.TextoCocina);

                    // The row must be added before the next line or supplement is numbered,
                    // because numbering reads the row count.
                    ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);

                    // Stock is imputed only when the ticket and the line are both in state "A" and
                    // the ticket Tipo is not "B". In that case FechaCobro must have a value, or
                    // .Value throws and the save ends in the catch block.
                    if ((ticket.GetCabecera().Estado == "A") && (I.Estado == "A") && (ticket.GetCabecera().Tipo != "B"))
                    {
                        ImputarStock(ticket.GetCabecera().Caja, ticket.GetCabecera().Numticket, ticket.GetCabecera().FechaCobro.Value, I.CodigoArticulo, I.Unidades);
                    }

                    foreach (gsTicketLineaModificador II in I.GetModificadores())
                    {
                        System.Data.DataRow NewModificadorRow = ST_ModificadoresTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();

                        NewModificadorRow.SetField<string>("CodigoCaja", ticket.GetCabecera().Caja);
                        NewModificadorRow.SetField<decimal>("CodigoTicket", ticket.GetCabecera().Numticket);

                        // A modifier refers to its line through CodigoLinea, which holds the Linea
                        // just assigned to the parent row.
                        NewModificadorRow.SetField<decimal>("CodigoLinea", NewRow.Field<decimal>("Linea"));
                        NewModificadorRow.SetField<string>("Modificador", II.CodigoModificador);

                        NewModificadorRow.SetField<string>("ModificadorValor", II.CodigoModificadorValor);

                        ST_ModificadoresTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewModificadorRow);
                    }

                    // Supplement rows take the article, units, amounts and tax data from the
                    // supplement. They take the creation date and user, tariff, invitation, state
                    // and kitchen fields from the parent line.
                    foreach (gsTicketLinea II in I.GetSuplementos())
                    {
                        System.Data.DataRow NewRow1 = ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();

                        NewRow1.SetField<string>("CodigoCaja", ticket.GetCabecera().Caja);
                        NewRow1.SetField<decimal>("CodigoTicket", ticket.GetCabecera().Numticket);

                        NewRow1.SetField<decimal>("Linea", Convert.ToDecimal(ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Count));

                        NewRow1.SetField<DateTime>("FechaCreacion", I.FechaCreacion);
                        NewRow1.SetField<string>("UsuarioCreacion", I.UsuarioCreacion);

                        NewRow1.SetField<string>("Articulo", II.CodigoArticulo);
                        NewRow1.SetField<decimal>("Unidades", II.Unidades);
                        NewRow1.SetField<decimal>("ImporteUnitario", II.ImporteArticulo);
                        NewRow1.SetField<decimal>("ImporteTotal", II.ImporteTotal);
                        NewRow1.SetField<decimal>("PorcentajeDescuento", II.PorcentajeDescuento);

                        NewRow1.SetField<string>("Impuesto", II.CodigoImpuesto);
                        NewRow1.SetField<decimal>("PorcentajeIVA", II.PorcentajeIva);
                        NewRow1.SetField<decimal>("PorcentajeRECARGO", II.PorcentajeRecargo);

                        NewRow1.SetField<string>("Tarifa", I.Tarifa);
                        NewRow1.SetField<string>("Invitacion", I.Invitacion);
                        
                        if (ticket.GetCabecera().Estado != "D")
                        {
                            NewRow1.SetField<string>("Estado", I.Estado);
                        }
                        else
                        {
                            NewRow1.SetField<string>("Estado", "D");
                        }
                        
                        if ((II.Nombre == null) || (II.Nombre == ""))
                        {
                            NewRow1.SetField<string>("Nombre", "");
                        }
                        else
                        {
                            NewRow1.SetField<string>("Nombre", II.Nombre);
                        }

                        NewRow1.SetField<string>("Tipo", "4");
                        // Supplements are stored with Tipo "4" and PerteneceA set to the parent
                        // row's Linea, which links them back to their line.
                        NewRow1.SetField<decimal?>("PerteneceA", NewRow.Field<decimal?>("Linea"));

                        NewRow1.SetField<decimal>("UnidadesCocina", I.UnidadesCocina);
                        NewRow1.SetField<string>("TextoCocina", I.TextoCocina);

                        ST_LineasTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow1);

                        // This stock check uses the supplement's own Estado, while the Estado
                        // stored for the row comes from the parent line.
                        if ((ticket.GetCabecera().Estado == "A") && (II.Estado == "A") && (ticket.GetCabecera().Tipo != "B"))
                        {
                            ImputarStock(ticket.GetCabecera().Caja, ticket.GetCabecera().Numticket, ticket.GetCabecera().FechaCobro.Value, II.CodigoArticulo, II.Unidades);
                        }
                    }
                }

                // Modifier rows are flushed before the line rows they refer to through
                // CodigoLinea.
                ST_ModificadoresTicket.DatabaseTable.BindingSource.MustRefreshData();

                // Guardamos datos
                ST_LineasTicket.DatabaseTable.BindingSource.MustRefreshData();

                // **********
                // Iva(s) *
                // **********

                foreach (gsTicketImpuesto I in ticket.GetImpuestosTicket())
                {
                    System.Data.DataRow NewRow = ST_ImpuestosTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();

                    NewRow.SetField<string>("CodigoCaja", ticket.GetCabecera().Caja);
                    NewRow.SetField<decimal>("CodigoTicket", ticket.GetCabecera().Numticket);

                    // LineaImpuesto is the zero-based position that IndexOf finds in the ticket's
                    // tax list. For example, the third entry gets 2.
                    NewRow.SetField<decimal>("LineaImpuesto", Convert.ToDecimal(ticket.GetImpuestosTicket().IndexOf(I)));

                    NewRow.SetField<string>("Impuesto", I.Codigo_Impuesto);
                    NewRow.SetField<decimal>("BaseCalculo", I.Base_Imponible);
                    NewRow.SetField<decimal>("ImporteCuota", I.Cuota);
                    NewRow.SetField<decimal>("ImporteRecargo", I.Recargo);

                    // Tax rows hold only the per-tax totals: base, quota and surcharge.
                    ST_ImpuestosTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);
                }

                // Guardamos datos
                ST_ImpuestosTicket.DatabaseTable.BindingSource.MustRefreshData();

                // **********
                // Descuentos *
                // **********

                foreach (gsTicketDto I in ticket.GetDtosTicket())
                {
                    System.Data.DataRow NewRow = ST_DescuentosTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();

                    NewRow.SetField<string>("CodigoCaja", ticket.GetCabecera().Caja);
                    NewRow.SetField<decimal>("CodigoTicket", ticket.GetCabecera().Numticket);

                    // Discount rows are numbered the same way, by their position in the ticket's
                    // discount list, starting at 0.
                    NewRow.SetField<decimal>("LineaDescuento", Convert.ToDecimal(ticket.GetDtosTicket().IndexOf(I)));

                    NewRow.SetField<string>("Descuento", I.Descuento);
                    NewRow.SetField<string>("Tipo", I.Tipo);
                    NewRow.SetField<decimal>("Percent", I.Descuento_Percent);
                    NewRow.SetField<decimal>("Importe", I.Descuento_Importe);

                    ST_DescuentosTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);
                }

                // Guardamos datos
                ST_DescuentosTicket.DatabaseTable.BindingSource.MustRefreshData();

                // **********
                // Cobro(s) *
                // **********

                foreach (gsTicketPago I in ticket.GetPagosTicket())
                {
                    System.Data.DataRow NewRow = ST_PagosTicket.DatabaseTable.BindingSource.TheDataTable.NewRow();

                    NewRow.SetField<string>("CodigoCaja", ticket.GetCabecera().Caja);
                    NewRow.SetField<decimal>("CodigoTicket", ticket.GetCabecera().Numticket);
                    // Payments also use their zero-based position in the list, here as LineaCobro.
                    NewRow.SetField<decimal>("LineaCobro", Convert.ToDecimal(ticket.GetPagosTicket().IndexOf(I)));

                    NewRow.SetField<DateTime>("FechaCreacion", I.FechaCreacion);
                    NewRow.SetField<string>("UsuarioCreacion", I.UsuarioCreacion);

                    NewRow.SetField<string>("MedioPago", I.MedioPago);
                    NewRow.SetField<string>("Divisa", I.Divisa);
                    NewRow.SetField<decimal>("Importe", I.Importe);
                    NewRow.SetField<decimal>("ImporteDivisa", I.ImporteDivisa);
                    NewRow.SetField<decimal>("TotalRecibido", I.TotalRecibido);

                    NewRow.SetField<string>("Estado", I.Estado);

                    NewRow.SetField<string>("CajaCobro", I.CajaCobro);

                    // When CajaParte is null or empty, both CajaParte and CodigoParte are stored
                    // as null, so a CodigoParte on the payment is not saved without its till.
                    if ((I.CajaParte == null) || (I.CajaParte == ""))
                    {
                        NewRow.SetField<string>("CajaParte", null);
                        NewRow.SetField<decimal?>("CodigoParte", null);
                    }
                    else
                    {
                        NewRow.SetField<string>("CajaParte", I.CajaParte);
                        NewRow.SetField<decimal?>("CodigoParte", I.CodigoParte);
                    }

                    NewRow.SetField<string>("Vale", I.Vale);

                    ST_PagosTicket.DatabaseTable.BindingSource.TheDataTable.Rows.Add(NewRow);
                }

                // Guardamos datos
                ST_PagosTicket.DatabaseTable.BindingSource.MustRefreshData();

                // Cerramos origen de datos
                ST_CabecerasTicket.CloseDataConnection();
                // Sources are closed and destroyed in the order they were opened.
                ST_CabecerasTicket.Destroy();
                ST_CabecerasTicket = null;
                ST_LineasTicket.CloseDataConnection();
                ST_LineasTicket.Destroy();
                ST_LineasTicket = null;
                ST_ImpuestosTicket.CloseDataConnection();
                ST_ImpuestosTicket.Destroy();
                ST_ImpuestosTicket = null;
                ST_PagosTicket.CloseDataConnection();
                ST_PagosTicket.Destroy();
                ST_PagosTicket = null;
                ST_DescuentosTicket.CloseDataConnection();
                ST_DescuentosTicket.Destroy();
                ST_DescuentosTicket = null;
                ST_ModificadoresTicket.CloseDataConnection();
                ST_ModificadoresTicket.Destroy();
                ST_ModificadoresTicket = null;

                // True is returned only after every table has been flushed and every source
                // closed.
                return true;
            }
            catch (Exception ex)
            {
                // The error is shown through gsAbstractMessage with the exception's message and
                // stack trace. Focus then returns to the main window, and the method reports false
                // instead of rethrowing.
                gsAbstractMessage MyAbstractMessage = new gsAbstractMessage(null);
                MyAbstractMessage.Kind = gsMessage.MensajeKind.Error;
                MyAbstractMessage.Message = ex.Message;
                MyAbstractMessage.StackTrace = ex.StackTrace;
                MyAbstractMessage.Run(null);

                pellaVo.WPF.gsCore.FocusMain();

                return false;
            }
        }

        gsGridViewItemLineaTicketViewLogotipo LogotipoCache = null;

        // Recarga un ticket existente desde la base de datos
        public void GetTicketByCodigoOver(gsTicket ticket, string caja, decimal codigo)
        {
            // A null ticket is ignored. Otherwise the same object is emptied and refilled, so
            // anything already holding this ticket sees the reloaded data.
            if (ticket != null)
            {
                // The clearing runs between Freeze and UnFreeze. Each line's supplements and
                // modifiers are emptied before the lines list itself, and then the tax, payment
                // and discount lists are cleared.
                ticket.Freeze();

                foreach (gsTicketLinea I in ticket.GetLineasTicket())
                {
                    I.Suplementos.Clear();
                    I.Modificadores.Clear();
                }

                ticket.GetLineasTicket().Clear();
                ticket.GetImpuestosTicket().Clear();
                ticket.GetPagosTicket().Clear();
                ticket.GetDtosTicket().Clear();
                // UnFreeze runs before the reload, so the reload itself is not inside the frozen
                // section.
                ticket.UnFreeze();

                // Obtenemos ticket por codigo
                GetTicketByCodigoInternal(ticket, caja, codigo);
            }
        }

        // Obtiene un ticket de la base de datos
        public gsTicket GetTicketByCodigo(string caja, decimal codigo)
        {
            // A fresh ticket is filled through the same internal loader that the in-place reload
            // uses.
            gsTicket MyTicket = new gsTicket();

            // Obtenemos ticket por codigo
            GetTicketByCodigoInternal(MyTicket, caja, codigo);

            // The caller always gets a non-null ticket object back.
            return MyTicket;
        }
    }
}
