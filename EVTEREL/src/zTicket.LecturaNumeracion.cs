/*
 * Loads one stored sale (header, lines with their supplements and modifiers, taxes, discounts and
 * payments) from the td_ tables into a gsTicket, and hands out the next ticket, kitchen, fiscal
 * and refund numbers. GetTicketByCodigoInternal runs six read-only queries, freezes the ticket,
 * copies every row into it, then calls FillSpecialValues to add display names from the lookup
 * tables held by cTicket before unfreezing. The counters read a value from gsConfigData, seed it
 * from the maximum already saved in td_CabecerasTicket when none is stored, then add one and write
 * it back. Behaviour depends on ConnectionId: on "main" article names come from a SQL join and
 * config keys are used as given; on any other connection articles are looked up through cTicket
 * and keys get a "T" suffix.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public partial class zTicket
    {
        /// <summary>
        /// Fills the caller's ticket from the rows stored for box caja and ticket number codigo,
        /// and returns that same instance. It returns null when no header row matches or when
        /// anything throws. All six result sets are loaded before building, so that lines,
        /// modifiers and supplements can be matched in memory with DataTable.Select instead of
        /// running more queries per line.
        /// </summary>
        private gsTicket GetTicketByCodigoInternal(gsTicket ticket, string caja, decimal codigo)
        {

            // Any exception shows an error message carrying the exception text and stack trace,
            // puts focus back on the main window and returns null, so callers see every failure
            // only as a null result.
            try
            {

                //cabecera
                gsGenericDataSource gdsCabecera = new gsGenericDataSource(Application.Current.MainWindow);
                gdsCabecera.IsReadOnly = true;
                gdsCabecera.ConnectionId = ConnectionId;
                // caja goes through gsCore.Normalize and is quoted, while codigo is appended
                // unquoted through decimal.ToString. The same filter pair (box plus ticket number)
                // is repeated in every detail query below, under the column names CodigoCaja and
                // CodigoTicket.
                gdsCabecera.Query = "SELECT * FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(caja) + "' and Codigo = " + codigo.ToString();
                gdsCabecera.ActivateDataConnection(false);

                //lineas
                gsGenericDataSource gdsLineas = null;
                // On "main" the lines query left-joins tm_Articulos, so each row also carries the
                // article image and its name under the alias THENAME. Other connections read
                // td_LineasTicket alone and look each article up later through cTicket. Both
                // queries sort by Linea, which fixes the order in which lines are added.
                if (ConnectionId == "main")
                {
                    gdsLineas = new gsGenericDataSource(Application.Current.MainWindow);
                    gdsLineas.IsReadOnly = true;
                    gdsLineas.ConnectionId = ConnectionId;
                    gdsLineas.Query = "SELECT LD.*, AR.Imagen, AR.Nombre THENAME FROM td_LineasTicket LD LEFT OUTER JOIN tm_Articulos AR on Codigo=Articulo where CodigoCaja = '" + gsCore.Normalize(caja) + "' and CodigoTicket = " + codigo.ToString() + " order by Linea";
                    gdsLineas.ActivateDataConnection(false);
                }
                else
                {
                    gdsLineas = new gsGenericDataSource(Application.Current.MainWindow);
                    gdsLineas.IsReadOnly = true;
                    gdsLineas.ConnectionId = ConnectionId;
                    gdsLineas.Query = "SELECT LD.* FROM td_LineasTicket LD where CodigoCaja = '" + gsCore.Normalize(caja) + "' and CodigoTicket = " + codigo.ToString() + " order by Linea";
                    gdsLineas.ActivateDataConnection(false);
                }

                //Impuestos
                gsGenericDataSource gdsTaxes = new gsGenericDataSource(Application.Current.MainWindow);
                gdsTaxes.IsReadOnly = true;
                gdsTaxes.ConnectionId = ConnectionId;
                // Sorting by LineaImpuesto, and by LineaCobro and LineaDescuento in the next two
                // queries, makes taxes, payments and discounts enter the ticket in their stored
                // order.
                gdsTaxes.Query = "SELECT * FROM td_ImpuestosTicket where CodigoCaja = '" + gsCore.Normalize(caja) + "' and CodigoTicket = " + codigo.ToString() + " order by LineaImpuesto";
                gdsTaxes.ActivateDataConnection(false);

                //cobros
                gsGenericDataSource gdsCharges = new gsGenericDataSource(Application.Current.MainWindow);
                gdsCharges.IsReadOnly = true;
                gdsCharges.ConnectionId = ConnectionId;
                gdsCharges.Query = "SELECT * FROM td_CobrosTicket where CodigoCaja = '" + gsCore.Normalize(caja) + "' and CodigoTicket = " + codigo.ToString() + " order by LineaCobro";
                gdsCharges.ActivateDataConnection(false);

                //descuentos
                gsGenericDataSource gdsDisc = new gsGenericDataSource(Application.Current.MainWindow);
                gdsDisc.IsReadOnly = true;
                gdsDisc.ConnectionId = ConnectionId;
                gdsDisc.Query = "SELECT * FROM td_DescuentosTicket where CodigoCaja = '" + gsCore.Normalize(caja) + "' and CodigoTicket = " + codigo.ToString() + " order by LineaDescuento";
                gdsDisc.ActivateDataConnection(false);

                //modificadores
                gsGenericDataSource gdsModif = new gsGenericDataSource(Application.Current.MainWindow);
                gdsModif.IsReadOnly = true;
                gdsModif.ConnectionId = ConnectionId;
                // Modifiers of every line of the ticket are fetched in one query, then filtered
                // per line by CodigoLinea while the lines are built.
                gdsModif.Query = "SELECT * FROM td_LineasTicketModificadores where CodigoCaja = '" + gsCore.Normalize(caja) + "' and CodigoTicket = " + codigo.ToString() + " order by CodigoLinea";
                gdsModif.ActivateDataConnection(false);

                //CONSTRUIR TICKET
                DataRow CABECERA = null;
                // Only the first header row is used. When there is none, null is returned before
                // Freeze, so the passed ticket is left untouched.
                if (gdsCabecera.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    CABECERA = gdsCabecera.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                }
                if (CABECERA == null)
                {
                    return null;
                }
                ticket.Freeze();
                // Field<T> with a non-nullable value type such as decimal throws on DBNull, so
                // columns like Codigo, CodigoFiscal, Importe or Bruto must hold values. Columns
                // that may be empty are read as decimal?, DateTime? or int?.
                ticket.GetCabecera().Caja = CABECERA.Field<string>("Caja");
                ticket.GetCabecera().Numticket = CABECERA.Field<decimal>("Codigo");
                ticket.GetCabecera().Numfiscal = CABECERA.Field<decimal>("CodigoFiscal");
                ticket.GetCabecera().FechaCreacion = CABECERA.Field<DateTime?>("FechaCreacion");
                ticket.GetCabecera().FechaModificacion = CABECERA.Field<DateTime?>("FechaModificacion");
                ticket.GetCabecera().FechaCobro = CABECERA.Field<DateTime?>("FechaCobro");
                ticket.GetCabecera().UsuarioCreacion = CABECERA.Field<string>("UsuarioCreacion");
                ticket.GetCabecera().UsuarioCobro = CABECERA.Field<string>("UsuarioCobro");
                ticket.GetCabecera().Importe = CABECERA.Field<decimal>("Importe");
                ticket.GetCabecera().Importe_Bruto = CABECERA.Field<decimal>("Bruto");
                ticket.GetCabecera().Importe_Descuentos = CABECERA.Field<decimal>("Descuento");
                ticket.GetCabecera().BaseImponible = CABECERA.Field<decimal>("BaseImponible");
                ticket.GetCabecera().Impuestos = CABECERA.Field<decimal>("Impuestos");
                ticket.GetCabecera().Tarifa = CABECERA.Field<string>("Tarifa");
                ticket.GetCabecera().Cliente = CABECERA.Field<string>("Cliente");
                ticket.GetCabecera().Zona = CABECERA.Field<string>("Zona");
                ticket.GetCabecera().Puesto = CABECERA.Field<string>("Puesto");
                ticket.GetCabecera().Estado = CABECERA.Field<string>("Estado");
                ticket.GetCabecera().Tipo = CABECERA.Field<string>("Tipo");
                ticket.GetCabecera().CajaAbono = CABECERA.Field<string>("CajaAbono");
                ticket.GetCabecera().CodigoAbono = CABECERA.Field<decimal?>("CodigoAbono");
                ticket.GetCabecera().Comensales = CABECERA.Field<int?>("Comensales");
                ticket.GetCabecera().Owner = CABECERA.Field<string>("Owner");
                ticket.GetCabecera().CajaFiscal = CABECERA.Field<string>("CajaFiscal");
                ticket.GetCabecera().NombreParking = CABECERA.Field<string>("NombreParking");
                ticket.GetCabecera().CodigoCocina = CABECERA.Field<decimal?>("CodigoCocina");

                // A null Impresiones column becomes 0, so NumImpresiones is always set; otherwise
                // the stored count is copied.
                if (CABECERA.IsNull("Impresiones"))
                {
                    ticket.GetCabecera().NumImpresiones = 0;
                }
                else
                {
                    ticket.GetCabecera().NumImpresiones = CABECERA.Field<decimal>("Impresiones");
                }

                // Only rows with Tipo "1", "2" or "3" become top-level lines. Tipo "4" rows are
                // attached below as supplements of the line whose Linea equals their PerteneceA,
                // and rows of any other Tipo are not loaded. Example: Linea 1 Tipo "1", and Linea
                // 2 Tipo "4" with PerteneceA 1, give one ticket line that holds one supplement.
                foreach (DataRow LINEA in gdsLineas.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    if (LINEA.Field<string>("Tipo") == "1" || LINEA.Field<string>("Tipo") == "2" || LINEA.Field<string>("Tipo") == "3")
                    {
                        gsTicketLinea newlinea = ticket.AddLineaTicket();
                        // The stored decimal Linea is converted to int. That int is the key used
                        // below to find this line's modifiers and supplements.
                        newlinea.Linea = Convert.ToInt32(LINEA.Field<decimal>("Linea"));
                        newlinea.FechaCreacion = LINEA.Field<DateTime>("FechaCreacion");
                        newlinea.CodigoArticulo = LINEA.Field<string>("Articulo");
                        newlinea.Nombre = LINEA.Field<string>("Nombre");
                        newlinea.UsuarioCreacion = LINEA.Field<string>("UsuarioCreacion");
                        newlinea.Unidades = LINEA.Field<decimal>("Unidades");
                        newlinea.ImporteArticulo = LINEA.Field<decimal>("ImporteUnitario");
                        newlinea.ImporteTotal = LINEA.Field<decimal>("ImporteTotal");
                        newlinea.PorcentajeDescuento = LINEA.Field<decimal>("PorcentajeDescuento");
                        newlinea.CodigoImpuesto = LINEA.Field<string>("Impuesto");
                        newlinea.PorcentajeIva = LINEA.Field<decimal>("PorcentajeIVA");
                        newlinea.PorcentajeRecargo = LINEA.Field<decimal>("PorcentajeRECARGO");
                        newlinea.Tarifa = LINEA.Field<string>("Tarifa");
                        newlinea.Estado = LINEA.Field<string>("Estado");
                        newlinea.Invitacion = LINEA.Field<string>("Invitacion");
                        newlinea.Tipo = LINEA.Field<string>("Tipo");
                        newlinea.PerteneceA = LINEA.Field<decimal?>("PerteneceA");
                        newlinea.TipoPack = LINEA.Field<string>("TipoPack");
                        newlinea.GrupoPack = LINEA.Field<string>("GrupoPack");
                        newlinea.UnidadesCocina = LINEA.Field<decimal>("UnidadesCocina");
                        newlinea.TextoCocina = LINEA.Field<string>("TextoCocina");

                        //ESTAMOS EN MAIN
                        if (ConnectionId == "main")
                        {
                            newlinea.NombreArticulo = LINEA.Field<string>("THENAME");
                            newlinea.ImagenArticulo = LINEA.Field<byte[]>("Imagen");
                        }
                        else
                        {
                            //ESTAMOS EN CONTIGO
                            DataRow ARTICULO = cTicket.GetArticuloByCodigo(newlinea.CodigoArticulo);
                            if (ARTICULO != null)
                            {
                                newlinea.NombreArticulo = ARTICULO.Field<string>("Nombre");
                                newlinea.ImagenArticulo = ARTICULO.Field<byte[]>("Imagen");
                            }
                        }

                        //Modificadores
                        DataRow[] rowsMod = gdsModif.DatabaseTable.BindingSource.TheDataTable.Select("CodigoLinea = " + newlinea.Linea);
                        if (rowsMod != null)
                        {
                            foreach (DataRow rowMod in rowsMod)
                            {
                                gsTicketLineaModificador newmod = newlinea.AddModificadorLinea();
                                // The modifier's Linea is not read from the row. It is whatever
                                // IndexOf reports for the new modifier in the line's modifier
                                // collection right after it is added.
                                newmod.Linea = newlinea.GetModificadores().IndexOf(newmod);
                                newmod.CodigoModificador = rowMod.Field<string>("Modificador");
                                newmod.CodigoModificadorValor = rowMod.Field<string>("ModificadorValor");
                            }

                        }

                        //Añadir suplementos
                        DataRow[] rowsSuplementos = gdsLineas.DatabaseTable.BindingSource.TheDataTable.Select("Tipo = '4' and PerteneceA = " + newlinea.Linea);
                        if (rowsSuplementos != null)
                        {
                            foreach (DataRow rowSuplemento in rowsSuplementos)
                            {
                                gsTicketLinea newlinea2 = newlinea.AddSuplementoLinea();
                                newlinea2.Linea = Convert.ToInt32(rowSuplemento.Field<decimal>("Linea"));
                                newlinea2.FechaCreacion = rowSuplemento.Field<DateTime>("FechaCreacion");
                                newlinea2.CodigoArticulo = rowSuplemento.Field<string>("Articulo");
                                newlinea2.Nombre = rowSuplemento.Field<string>("Nombre");
                                newlinea2.UsuarioCreacion = rowSuplemento.Field<string>("UsuarioCreacion");
                                newlinea2.Unidades = rowSuplemento.Field<decimal>("Unidades");
                                newlinea2.ImporteArticulo = rowSuplemento.Field<decimal>("ImporteUnitario");
                                newlinea2.ImporteTotal = rowSuplemento.Field<decimal>("ImporteTotal");
                                newlinea2.PorcentajeDescuento = rowSuplemento.Field<decimal>("PorcentajeDescuento");
                                newlinea2.CodigoImpuesto = rowSuplemento.Field<string>("Impuesto");
                                newlinea2.PorcentajeIva = rowSuplemento.Field<decimal>("PorcentajeIVA");
                                newlinea2.PorcentajeRecargo = rowSuplemento.Field<decimal>("PorcentajeRECARGO");
                                newlinea2.Tarifa = rowSuplemento.Field<string>("Tarifa");
                                newlinea2.Estado = rowSuplemento.Field<string>("Estado");
                                newlinea2.Invitacion = rowSuplemento.Field<string>("Invitacion");
                                newlinea2.Tipo = rowSuplemento.Field<string>("Tipo");
                                newlinea2.TextoCocina = LINEA.Field<string>("TextoCocina");
                                // Here PerteneceA is turned into an int, or null when the column
                                // is empty. Top-level lines keep the decimal? value exactly as
                                // read.
                                if (rowSuplemento.IsNull("PerteneceA"))
                                {
                                    newlinea2.PerteneceA = null;
                                }
                                else
                                {
                                    newlinea2.PerteneceA = Convert.ToInt32(rowSuplemento.Field<decimal?>("PerteneceA"));
                                }
                                //ESTAMOS EN MAIN
                                if (ConnectionId == "main")
                                {
                                    newlinea2.NombreArticulo = rowSuplemento.Field<string>("THENAME");
                                    newlinea2.ImagenArticulo = rowSuplemento.Field<byte[]>("Imagen");
                                }
                                else
                                {
                                    //ESTAMOS EN CONTIGO
                                    DataRow ARTICULO = cTicket.GetArticuloByCodigo(newlinea2.CodigoArticulo);
                                    if (ARTICULO != null)
                                    {
                                        newlinea2.NombreArticulo = ARTICULO.Field<string>("Nombre");
                                        newlinea2.ImagenArticulo = ARTICULO.Field<byte[]>("Imagen");
                                    }
                                }
                            }
                        }
                    }

                }

                //impuestos
                foreach (DataRow TAX in gdsTaxes.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    gsTicketImpuesto newtax = ticket.AddImpuestoTicket();
                    newtax.Codigo_Impuesto = TAX.Field<string>("Impuesto");
                    newtax.Base_Imponible = TAX.Field<decimal>("BaseCalculo");
                    newtax.Cuota = TAX.Field<decimal>("ImporteCuota");
                    newtax.Recargo = TAX.Field<decimal>("ImporteRecargo");
                }

                //descuentos
                foreach (DataRow DTO in gdsDisc.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Discount rows keep only their code, type, percent and amount here. Their
                    // display name is filled later by FillSpecialValues from the discount lookup
                    // table.
                    gsTicketDto newdto = ticket.AddDtoTicket();
                    newdto.Descuento = DTO.Field<string>("Descuento");
                    newdto.Tipo = DTO.Field<string>("Tipo");
                    newdto.Descuento_Percent = DTO.Field<decimal>("Percent");
                    newdto.Descuento_Importe = DTO.Field<decimal>("Importe");
                }

                //pagos
                foreach (DataRow PAGO in gdsCharges.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Each payment row becomes one gsTicketPago with its box fields and optional
                    // CodigoParte. The method's display name and image are added in
                    // FillSpecialValues.
                    gsTicketPago newpago = ticket.AddPagoTicket();
                    newpago.FechaCreacion = PAGO.Field<DateTime>("FechaCreacion");
                    newpago.UsuarioCreacion = PAGO.Field<string>("UsuarioCreacion");
                    newpago.MedioPago = PAGO.Field<string>("MedioPago");
                    newpago.Importe = PAGO.Field<decimal>("Importe");
                    newpago.Divisa = PAGO.Field<string>("Divisa");
                    newpago.Importe = PAGO.Field<decimal>("Importe");
                    newpago.ImporteDivisa = PAGO.Field<decimal>("ImporteDivisa");
                    newpago.TotalRecibido = PAGO.Field<decimal>("TotalRecibido");
                    newpago.Estado = PAGO.Field<string>("Estado");
                    newpago.CajaCobro = PAGO.Field<string>("CajaCobro");
                    newpago.CajaParte = PAGO.Field<string>("CajaParte");
                    newpago.CodigoParte = PAGO.Field<decimal?>("CodigoParte");
                    newpago.Vale = PAGO.Field<string>("Vale");

                }

                //liberar recursos
                gdsCabecera.CloseDataConnection();
                gdsCabecera.Destroy();
                gdsCabecera = null;
                gdsLineas.CloseDataConnection();
                gdsLineas.Destroy();
                gdsLineas = null;
                gdsTaxes.CloseDataConnection();
                gdsTaxes.Destroy();
                gdsTaxes = null;
                gdsCharges.CloseDataConnection();
                gdsCharges.Destroy();
                gdsCharges = null;
                gdsDisc.CloseDataConnection();
                gdsDisc.Destroy();
                gdsDisc = null;
                gdsModif.CloseDataConnection();
                gdsModif.Destroy();
                gdsModif = null;
                // FillSpecialValues runs while the ticket is still frozen and after all lines,
                // discounts and payments exist, because it walks those collections to add names
                // and pack status.
                FillSpecialValues(ticket);
                ticket.UnFreeze();
                return ticket;

            }
            catch (Exception ex)
            {
                gsAbstractMessage msg = new gsAbstractMessage(null);
                msg.Kind = gsMessage.MensajeKind.Error;
                msg.Message = ex.Message;
                msg.StackTrace = ex.StackTrace;
                msg.Run(null);
                pellaVo.WPF.gsCore.FocusMain();
                return null;
            }
        }

        /// <summary>
        /// Finds a header by fiscal box and fiscal number, then loads the full ticket through
        /// GetTicketByCodigo using that header's own Caja and Codigo. If several headers match,
        /// only the first is used; if none match, it returns null.
        /// </summary>
        public gsTicket GetTicketByFiscal(string caja, decimal codigo)
        {
            gsGenericDataSource gdsCabecera = new gsGenericDataSource(Application.Current.MainWindow);
            gdsCabecera.ConnectionId = ConnectionId;
            gdsCabecera.Query = "SELECT * FROM td_CabecerasTicket where CajaFiscal = '" + gsCore.Normalize(caja) + "' and CodigoFiscal = '" + codigo.ToString() + "'";
            gdsCabecera.ActivateDataConnection(false);
            if (gdsCabecera.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                decimal TICKET = gdsCabecera.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>("Codigo");
                string CAJA = gdsCabecera.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Caja");
                // The header source is released before the nested load, so it is not held open
                // while the full ticket is read.
                gdsCabecera.CloseDataConnection();
                gdsCabecera.Destroy();
                gdsCabecera = null;
                return GetTicketByCodigo(CAJA, TICKET);
            }
            gdsCabecera.CloseDataConnection();
            gdsCabecera.Destroy();
            gdsCabecera = null;
            return null;

        }

        /// <summary>
        /// Adds values used only for display to a ticket that is already filled, using the lookup
        /// tables cached in cTicket. These are user names and photo, client name, discount names,
        /// post name, pack group names, modifier value names, pack completeness, and payment method
        /// names and images. Rows.Find needs each of those tables to have a primary key; composite
        /// keys are passed as two-element arrays in key column order.
        /// </summary>
        private void FillSpecialValues(gsTicket Ticket)
        {
            //Nombre y foto usuario
            DataRow userRow = cTicket.gds_Usuarios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(gsCore.Normalize(Ticket.GetCabecera().UsuarioCreacion));
            if (userRow != null)
            {
                Ticket.GetCabecera().UsuarioCreacion_Nombre = userRow.Field<string>("Nombre");
                Ticket.GetCabecera().UsuarioCreacion_Foto = userRow.Field<byte[]>("Imagen");
            }
            // The collecting user is looked up only when UsuarioCobro is neither null nor empty,
            // and only its name is copied.
            if (Ticket.GetCabecera().UsuarioCobro != null && Ticket.GetCabecera().UsuarioCobro != "")
            {
                userRow = cTicket.gds_Usuarios.DatabaseTable.BindingSource.TheDataTable.Rows.Find(gsCore.Normalize(Ticket.GetCabecera().UsuarioCobro));
                if (userRow != null)
                {
                    Ticket.GetCabecera().UsuarioCobro_Nombre = userRow.Field<string>("Nombre");
                }
            }
            //Nombre cliente
            DataRow cliRow = cTicket.GetClienteByCodigo(Ticket.GetCabecera().Cliente);
            if (cliRow != null)
            {
                Ticket.GetCabecera().Cliente_Nombre = cliRow.Field<string>("Nombre");
            }
            //Nombre descuentos
            foreach (gsTicketDto DTO in Ticket.GetDtosTicket())
            {
                DataRow dtoRow = cTicket.gds_Descuentos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(DTO.Descuento);
                if (dtoRow != null)
                {
                    DTO.Descuento_Nombre = dtoRow.Field<string>("Nombre");
                }
            }
            //Nombre puesto
            DataRow zonaRow = cTicket.gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[2] { gsCore.Normalize(Ticket.GetCabecera().Zona), gsCore.Normalize(Ticket.GetCabecera().Puesto) });
            if (zonaRow != null)
            {
                Ticket.GetCabecera().Puesto_Nombre = zonaRow.Field<string>("Nombre");
            }
            foreach (gsTicketLinea Linea in Ticket.GetLineasTicket())
            {
                // Only Tipo "3" lines get a pack group name, looked up by the pair (TipoPack,
                // GrupoPack).
                if (Linea.Tipo == "3")
                {
                    DataRow row = cTicket.gds_TipoPackValues.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[2] { Linea.TipoPack, Linea.GrupoPack });
                    if (row != null)
                    {
                        Linea.GrupoPackNombre = row.Field<string>("Nombre");
                    }
                }
                // Each modifier value name is found by (CodigoModificador,
                // CodigoModificadorValor). An unmatched pair sets an empty string rather than
                // leaving the name null.
                if (Linea.Modificadores.Count > 0)
                {
                    foreach (gsTicketLineaModificador modif in Linea.Modificadores)
                    {
                        DataRow modifRow = cTicket.gds_Modificadores.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[2] { modif.CodigoModificador, modif.CodigoModificadorValor });
                        if (modifRow != null)
                        {
                            modif.NombreModificadorValor = modifRow.Field<string>("Nombre");
                        }
                        else
                        {
                            modif.NombreModificadorValor = "";
                        }
                    }

                }
                //otros especiales
                if (Linea.Tipo == "2")
                {
                    if (cTicket.IsPackComplete(Ticket, Linea))
                    {
                        Linea.IsPackComplete = true;
                    }
                    else
                    {
                        Linea.IsPackComplete = false;
                    }
                }

            }
            //nombre del medio de pago y foto de medio de pago
            foreach (gsTicketPago pago in Ticket.GetPagosTicket())
            {
                // Payment methods are matched by their normalized code; a match supplies both the
                // name and the image.
                DataRow medioPagoRow = cTicket.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(gsCore.Normalize(pago.MedioPago));
                if (medioPagoRow != null)
                {
                    pago.MedioPago_Nombre = medioPagoRow.Field<string>("Nombre");
                    pago.MedioPago_Imagen = medioPagoRow.Field<byte[]>("Imagen");
                }

            }
        }

        /// <summary>
        /// Returns the next ticket number for box caja and records it as used, so the following
        /// call returns one more.
        /// </summary>
        public decimal NextTicket(string caja)
        {
            return NextTicketInterno(caja);
        }

        /// <summary>
        /// The counter lives in configuration under section "CAJA" with key getKey("NTICKET") plus
        /// caja. When that value is empty or null, it is seeded from the highest Codigo already
        /// saved for the box, or 0 if there is none. The number is then incremented and written
        /// back before it is returned. Example: a stored "41" returns 42 and stores "42"; with no
        /// stored value and a highest Codigo of 17, it returns 18.
        /// </summary>
        private decimal NextTicketInterno(string caja)
        {
            //obtener de configuración
            string codeData = gsConfigData.GetConfig("CAJA", getKey("NTICKET") + caja);
            if (codeData == "" || codeData == null)
            {
                gsGenericDataSource gdsMaxCode = new gsGenericDataSource(Application.Current.MainWindow);
                gdsMaxCode.ConnectionId = ConnectionId;
                gdsMaxCode.Query = "SELECT max(Codigo) FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(caja) + "'";
                gdsMaxCode.ActivateDataConnection(false);
                decimal maxCode = 0;
                if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    // SQL max over no rows gives one row holding NULL, which is mapped to 0 so the
                    // first number handed out becomes 1.
                    if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                    {
                        maxCode = 0;
                    }
                    else
                    {
                        maxCode = gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                    }
                }
                gdsMaxCode.CloseDataConnection();
                gdsMaxCode.Destroy();
                gdsMaxCode = null;
                codeData = maxCode.ToString();
            }

            // Convert.ToDecimal parses the stored text with the current culture, and throws
            // FormatException if the stored value is not numeric.
            decimal NextNum = Convert.ToDecimal(codeData);
            NextNum = NextNum + 1;
            //guardar en configuración
            gsConfigData.SetConfig("CAJA", getKey("NTICKET") + caja, NextNum.ToString());
            return NextNum;
        }

        /// <summary>
        /// Returns the next kitchen number and records it as used.
        /// </summary>
        public decimal NextCocina()
        {
            return NextCocinaInterno();
        }

        /// <summary>
        /// Keeps counters of different connections apart. "main" uses the key as given, and any
        /// other ConnectionId appends "T", so NTICKET becomes NTICKETT.
        /// </summary>
        private string getKey(string input)
        {
            if (ConnectionId == "main")
            {
                return input;
            }
            return input + "T";
        }

        /// <summary>
        /// The kitchen counter has a single key with no box in it, under section "CLNT". When
        /// empty, it is seeded from the highest CodigoCocina over all saved headers.
        /// </summary>
        private decimal NextCocinaInterno()
        {
            //obtener de configuración
            string codeData = gsConfigData.GetConfig("CLNT", getKey("NCOCINA"));
            if (codeData == "" || codeData == null)
            {
                gsGenericDataSource gdsMaxCode = new gsGenericDataSource(Application.Current.MainWindow);
                gdsMaxCode.ConnectionId = ConnectionId;
                gdsMaxCode.Query = "SELECT max(CodigoCocina) FROM td_CabecerasTicket";
                gdsMaxCode.ActivateDataConnection(false);
                decimal maxCode = 0;
                if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                    {
                        maxCode = 0;
                    }
                    else
                    {
                        maxCode = gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                    }
                }
                gdsMaxCode.CloseDataConnection();
                gdsMaxCode.Destroy();
                gdsMaxCode = null;
                codeData = maxCode.ToString();
            }

            decimal NextNum = Convert.ToDecimal(codeData);
            NextNum = NextNum + 1;
            //guardar en configuración
            gsConfigData.SetConfig("CLNT", getKey("NCOCINA"), NextNum.ToString());
            return NextNum;
        }

        /// <summary>
        /// Returns the next fiscal number for box caja and records it as used.
        /// </summary>
        public decimal NextFiscal(string caja)
        {
            return NextFiscalInterno(caja);
        }

        /// <summary>
        /// The fiscal counter is kept per box. When empty, it is seeded from the box's highest
        /// CodigoFiscal excluding Tipo 'A' headers, so refund numbers never raise it.
        /// </summary>
        private decimal NextFiscalInterno(string caja)
        {
            //obtener de configuración
            string codeData = gsConfigData.GetConfig("CAJA", getKey("NFISCAL") + caja);
            if (codeData == "" || codeData == null)
            {
                gsGenericDataSource gdsMaxCode = new gsGenericDataSource(Application.Current.MainWindow);
                gdsMaxCode.ConnectionId = ConnectionId;
                gdsMaxCode.Query = "SELECT max(CodigoFiscal) FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(caja) + "' and Tipo <> 'A'";
                gdsMaxCode.ActivateDataConnection(false);
                decimal maxCode = 0;
                if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                    {
                        maxCode = 0;
                    }
                    else
                    {
                        maxCode = gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                    }
                }
                gdsMaxCode.CloseDataConnection();
                gdsMaxCode.Destroy();
                gdsMaxCode = null;
                codeData = maxCode.ToString();
            }
            decimal NextNum = Convert.ToDecimal(codeData);
            NextNum = NextNum + 1;
            //guardar en configuración
            gsConfigData.SetConfig("CAJA", getKey("NFISCAL") + caja, NextNum.ToString());
            return NextNum;
        }

        /// <summary>
        /// The refund number is not stored in configuration. On each call it is the box's highest
        /// CodigoFiscal among Tipo 'A' headers plus one, so repeated calls return the same value
        /// until a refund header is saved. Example: existing refund codes up to 5 give 6; no
        /// refunds give 1.
        /// </summary>
        public decimal NextAbono(string caja)
        {
            gsGenericDataSource gdsMaxCode = new gsGenericDataSource(Application.Current.MainWindow);
            gdsMaxCode.ConnectionId = ConnectionId;
            gdsMaxCode.Query = "SELECT max(CodigoFiscal) FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(caja) + "' and Tipo = 'A'";
            gdsMaxCode.ActivateDataConnection(false);
            decimal maxCode = 0;
            if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    maxCode = 0;
                }
                else
                {
                    maxCode = gdsMaxCode.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
                }

            }
            // The increment also applies when no row or a NULL maximum came back, so with no
            // earlier refunds the result is 1.
            maxCode++;
            gdsMaxCode.CloseDataConnection();
            gdsMaxCode.Destroy();
            gdsMaxCode = null;
            return maxCode;
        }
    }
}
