/*
 * Handles ticket copying and the in-memory list TicketsAparcados of parked tickets, those whose
 * header Estado is "P". DuplicarTicket makes a newly numbered copy or a credit note (abono) with
 * negated amounts, while DuplicarTicketCompleto keeps the source's box, number and date.
 * FillTicketsAparcados keeps the parked list in line with the database headers. The lookup methods
 * reload a cached ticket through GetTicketByCodigoOver before returning it, so TakeTicket and
 * UntakeTicket act on fresh data. CrearNuevoTicket numbers a ticket with NextTicket, saves it and
 * appends it to the parked list.
 */
using System;
using System.Windows;
using System.Data;
using System.Linq;
using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo;
using pellaVo.Nano;

namespace EVTEREL
{
    public partial class zTicket
    {
        /// <summary>
        /// Builds a new ticket from TicketOrigen with a fresh number from NextTicket on this box.
        /// When abono is true the copy is a credit note: it is marked as collected now and takes a
        /// fiscal number from NextAbono. Units, line totals, tax bases, quotas, surcharges,
        /// discount amounts and copied payments are negated, but discount percentages keep their
        /// sign. When lineaspago is false, no payment lines are copied. Returns null after showing
        /// any exception in an error message.
        /// </summary>
        public gsTicket DuplicarTicket(gsTicket TicketOrigen, bool abono, bool lineaspago)
        {
            gsTicket theNewTicket = new gsTicket();
            string ThisCaja;
            gsTicketLinea theLinea;
            gsTicketImpuesto theImpuesto;
            gsTicketDto theDto;
            gsTicketPago thePayment;

            try
            {
                ThisCaja = gsConfigData.GetConfig("CAJA", "CAJA");
                // A missing or empty CAJA setting falls back to box "01", the same default that
                // CrearNuevoTicket uses.
                if ((ThisCaja == null) || (ThisCaja == "")) ThisCaja = "01";
                // Freeze is paired with the UnFreeze call just before the ticket is returned, so
                // everything set in between happens while the ticket is frozen.
                theNewTicket.Freeze();
                theNewTicket.GetCabecera().Caja = ThisCaja;
                theNewTicket.GetCabecera().Numticket = NextTicket(ThisCaja);
                theNewTicket.GetCabecera().FechaCreacion = DateTime.Now;
                if (!abono)
                {
                    theNewTicket.GetCabecera().FechaCobro = null;
                    theNewTicket.GetCabecera().Numfiscal = 0;
                }
                else
                {
                    theNewTicket.GetCabecera().FechaCobro = DateTime.Now;
                    theNewTicket.GetCabecera().Numfiscal = NextAbono(ThisCaja);
                }
                // User codes, header totals, tarifa, client, zone, place, state and type are
                // copied from the source header as they are.
                theNewTicket.GetCabecera().UsuarioCreacion = TicketOrigen.GetCabecera().UsuarioCreacion;
                theNewTicket.GetCabecera().UsuarioCobro = TicketOrigen.GetCabecera().UsuarioCobro;
                theNewTicket.GetCabecera().Importe = TicketOrigen.GetCabecera().Importe;
                theNewTicket.GetCabecera().Importe_Bruto = TicketOrigen.GetCabecera().Importe_Bruto;
                theNewTicket.GetCabecera().Importe_Descuentos = TicketOrigen.GetCabecera().Importe_Descuentos;
                theNewTicket.GetCabecera().BaseImponible = TicketOrigen.GetCabecera().BaseImponible;
                theNewTicket.GetCabecera().Impuestos = TicketOrigen.GetCabecera().Impuestos;
                theNewTicket.GetCabecera().Tarifa = TicketOrigen.GetCabecera().Tarifa;
                theNewTicket.GetCabecera().Cliente = TicketOrigen.GetCabecera().Cliente;
                theNewTicket.GetCabecera().Zona = TicketOrigen.GetCabecera().Zona;
                theNewTicket.GetCabecera().Puesto = TicketOrigen.GetCabecera().Puesto;
                theNewTicket.GetCabecera().Estado = TicketOrigen.GetCabecera().Estado;
                theNewTicket.GetCabecera().Tipo = TicketOrigen.GetCabecera().Tipo;
                // The abono link fields and the print count start empty on the new ticket.
                theNewTicket.GetCabecera().CajaAbono = null;
                theNewTicket.GetCabecera().CodigoAbono = 0;
                theNewTicket.GetCabecera().NumImpresiones = 0;
                // The header is saved before any lines, taxes, discounts or payments are copied
                // into the new ticket.
                SaveTicket(theNewTicket);

                foreach (gsTicketLinea tl in TicketOrigen.GetLineasTicket())
                {
                    if (tl.Estado != "D")
                    {
                        theLinea = theNewTicket.AddLineaTicket();
                        // Linea is the zero-based position in the new ticket, taken from the count
                        // right after AddLineaTicket; the first copied line gets 0.
                        theLinea.Linea = theNewTicket.GetLineasTicket().Count - 1;
                        theLinea.Estado = tl.Estado;
                        theLinea.FechaCreacion = tl.FechaCreacion;
                        theLinea.CodigoArticulo = tl.CodigoArticulo;
                        theLinea.Nombre = tl.Nombre;
                        // Article name and image are fetched by article code through cTicket
                        // rather than copied from the source line. GetArticuloByCodigo is called
                        // once for each of the two fields.
                        theLinea.NombreArticulo = cTicket.GetArticuloByCodigo(theLinea.CodigoArticulo).Field<string>("Nombre");
                        theLinea.ImagenArticulo = cTicket.GetArticuloByCodigo(theLinea.CodigoArticulo).Field<byte[]>("Imagen");
                        theLinea.UsuarioCreacion = tl.UsuarioCreacion;
                        if (!abono)
                        {
                            theLinea.Unidades = tl.Unidades;
                        }
                        else
                        {
                            // For a credit note, a line of 3 units with a total of 7.50 becomes -3
                            // units with a total of -7.50, while ImporteArticulo keeps its sign.
                            theLinea.Unidades = -tl.Unidades;
                        }
                        theLinea.ImporteArticulo = tl.ImporteArticulo;
                        if (!abono)
                        {
                            theLinea.ImporteTotal = tl.ImporteTotal;
                        }
                        else
                        {
                            theLinea.ImporteTotal = -tl.ImporteTotal;
                        }
                        theLinea.PorcentajeDescuento = tl.PorcentajeDescuento;
                        theLinea.CodigoImpuesto = tl.CodigoImpuesto;
                        theLinea.PorcentajeIva = tl.PorcentajeIva;
                        theLinea.PorcentajeRecargo = tl.PorcentajeRecargo;
                        theLinea.Tarifa = tl.Tarifa;
                        theLinea.Estado = tl.Estado;
                        theLinea.Tipo = tl.Tipo;
                        theLinea.TipoPack = tl.TipoPack;
                        theLinea.GrupoPack = tl.GrupoPack;
                        theLinea.GrupoPackNombre = tl.GrupoPackNombre;
                        theLinea.Invitacion = tl.Invitacion;
                        theLinea.IsPackComplete = tl.IsPackComplete;
                        theLinea.Modificadores = tl.Modificadores;
                        theLinea.PerteneceA = tl.PerteneceA;
                        theLinea.Suplementos = tl.Suplementos;
                        theLinea.UnidadesCocina = tl.UnidadesCocina;
                        theLinea.TextoCocina = tl.TextoCocina;
                    }
                }
                foreach (gsTicketImpuesto ti in TicketOrigen.GetImpuestosTicket())
                {
                    theImpuesto = theNewTicket.AddImpuestoTicket();
                    // Tax rows are numbered from 0 by position, like the lines above.
                    theImpuesto.Linea = theNewTicket.GetImpuestosTicket().Count - 1;
                    theImpuesto.Codigo_Impuesto = ti.Codigo_Impuesto;
                    if (!abono)
                    {
                        theImpuesto.Base_Imponible = ti.Base_Imponible;
                        theImpuesto.Cuota = ti.Cuota;
                        theImpuesto.Recargo = ti.Recargo;
                    }
                    else
                    {
                        theImpuesto.Base_Imponible = -ti.Base_Imponible;
                        theImpuesto.Cuota = -ti.Cuota;
                        theImpuesto.Recargo = -ti.Recargo;
                    }
                }
                foreach (gsTicketDto td in TicketOrigen.GetDtosTicket())
                {
                    theDto = theNewTicket.AddDtoTicket();
                    theDto.Linea = theNewTicket.GetDtosTicket().Count - 1;
                    theDto.Descuento = td.Descuento;
                    theDto.Tipo = td.Tipo;
                    if (!abono)
                    {
                        theDto.Descuento_Percent = td.Descuento_Percent;
                        theDto.Descuento_Importe = td.Descuento_Importe;
                    }
                    else
                    {
                        // In a credit note the discount percentage keeps its sign and only the
                        // amount is negated, so 10 worth 1.20 becomes 10 worth -1.20.
                        theDto.Descuento_Percent = td.Descuento_Percent;
                        theDto.Descuento_Importe = -td.Descuento_Importe;
                    }
                }
                
                // En las líneas de pago miro a ver si estoy clonando con líneas de pago o las crepo desde cero
                if (lineaspago)
                {
                    foreach (gsTicketPago tp in TicketOrigen.GetPagosTicket())
                    {
                        // Payments with Estado "D" or a TotalRecibido of zero are not copied.
                        if ((tp.Estado != "D") && (tp.TotalRecibido != 0))
                        {
                            thePayment = theNewTicket.AddPagoTicket();
                            thePayment.Linea = theNewTicket.GetPagosTicket().Count - 1;
                            // Each copied payment is stamped with the current time and the current
                            // user code from cCore, not with the source payment's values.
                            thePayment.FechaCreacion = DateTime.Now;
                            thePayment.UsuarioCreacion = cCore._CodigoUsuario;
                            thePayment.MedioPago = tp.MedioPago;
                            if (!abono)
                            {
                                thePayment.Importe = tp.Importe;
                                thePayment.Divisa = tp.Divisa;
                                thePayment.ImporteDivisa = tp.ImporteDivisa;
                                thePayment.TotalRecibido = tp.TotalRecibido;
                                // A plain copy gets Estado "T" and no collecting box. A
                                // credit-note payment keeps the source state and is assigned to
                                // this box.
                                thePayment.Estado = "T";
                                thePayment.CajaCobro = null;
                                thePayment.CajaParte = null;
                                thePayment.CodigoParte = 0;
                            }
                            else
                            {
                                thePayment.Importe = -tp.Importe;
                                thePayment.Divisa = tp.Divisa;
                                thePayment.ImporteDivisa = tp.ImporteDivisa;
                                thePayment.TotalRecibido = -tp.TotalRecibido;
                                thePayment.Estado = tp.Estado;
                                thePayment.CajaCobro = ThisCaja;
                                thePayment.CajaParte = null;
                                thePayment.CodigoParte = 0;
                            }
                        }
                    }
                }

                // FillSpecialValues runs after every collection is filled and before the ticket is
                // unfrozen.
                FillSpecialValues(theNewTicket);
                theNewTicket.UnFreeze();
                return theNewTicket;
            }
            catch (Exception e)
            {
                // Errors are shown with their stack trace, focus returns to the main window, and
                // the caller receives null, so callers must check the result.
                new gsAbstractMessage(null)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = e.Message,
                    StackTrace = e.StackTrace
                }.Run(null);
                pellaVo.WPF.gsCore.FocusMain();
                return null;
            }
        }

        /// <summary>
        /// Copies TicketOrigen keeping its box, number and creation date, with FechaCobro cleared
        /// and fiscal number 0, so the result has the same identity as the source. Unlike
        /// DuplicarTicket, it copies every line including those with Estado "D" and never negates
        /// amounts. It calls no save, and it copies every payment that is not "D" and has a
        /// non-zero TotalRecibido. Returns null after showing any exception.
        /// </summary>
        public gsTicket DuplicarTicketCompleto(gsTicket TicketOrigen)
        {
            gsTicket theNewTicket = new gsTicket();
            gsTicketLinea theLinea;
            gsTicketImpuesto theImpuesto;
            gsTicketDto theDto;
            gsTicketPago thePayment;

            try
            {
                theNewTicket.Freeze();
                theNewTicket.GetCabecera().Caja = TicketOrigen.GetCabecera().Caja;
                theNewTicket.GetCabecera().Numticket = TicketOrigen.GetCabecera().Numticket;
                theNewTicket.GetCabecera().FechaCreacion = TicketOrigen.GetCabecera().FechaCreacion;
                theNewTicket.GetCabecera().FechaCobro = null;
                theNewTicket.GetCabecera().Numfiscal = 0;
                theNewTicket.GetCabecera().UsuarioCreacion = TicketOrigen.GetCabecera().UsuarioCreacion;
                theNewTicket.GetCabecera().UsuarioCobro = TicketOrigen.GetCabecera().UsuarioCobro;
                theNewTicket.GetCabecera().Importe = TicketOrigen.GetCabecera().Importe;
                theNewTicket.GetCabecera().Importe_Bruto = TicketOrigen.GetCabecera().Importe_Bruto;
                theNewTicket.GetCabecera().Importe_Descuentos = TicketOrigen.GetCabecera().Importe_Descuentos;
                theNewTicket.GetCabecera().BaseImponible = TicketOrigen.GetCabecera().BaseImponible;
                theNewTicket.GetCabecera().Impuestos = TicketOrigen.GetCabecera().Impuestos;
                theNewTicket.GetCabecera().Tarifa = TicketOrigen.GetCabecera().Tarifa;
                theNewTicket.GetCabecera().Cliente = TicketOrigen.GetCabecera().Cliente;
                theNewTicket.GetCabecera().Zona = TicketOrigen.GetCabecera().Zona;
                theNewTicket.GetCabecera().Puesto = TicketOrigen.GetCabecera().Puesto;
                theNewTicket.GetCabecera().Estado = TicketOrigen.GetCabecera().Estado;
                theNewTicket.GetCabecera().Tipo = TicketOrigen.GetCabecera().Tipo;
                theNewTicket.GetCabecera().CajaAbono = null;
                theNewTicket.GetCabecera().CodigoAbono = 0;
                theNewTicket.GetCabecera().NumImpresiones = 0;

                // There is no Estado filter here, so each copied line keeps the same position
                // number it had in the source.
                foreach (gsTicketLinea tl in TicketOrigen.GetLineasTicket())
                {
                    theLinea = theNewTicket.AddLineaTicket();
                    theLinea.Linea = theNewTicket.GetLineasTicket().Count - 1;
                    theLinea.Estado = tl.Estado;
                    theLinea.FechaCreacion = tl.FechaCreacion;
                    theLinea.CodigoArticulo = tl.CodigoArticulo;
                    theLinea.Nombre = tl.Nombre;
                    theLinea.NombreArticulo = cTicket.GetArticuloByCodigo(theLinea.CodigoArticulo).Field<string>("Nombre");
                    theLinea.ImagenArticulo = cTicket.GetArticuloByCodigo(theLinea.CodigoArticulo).Field<byte[]>("Imagen");
                    theLinea.UsuarioCreacion = tl.UsuarioCreacion;
                    theLinea.Unidades = tl.Unidades;
                    theLinea.ImporteArticulo = tl.ImporteArticulo;
                    theLinea.ImporteTotal = tl.ImporteTotal;
                    theLinea.PorcentajeDescuento = tl.PorcentajeDescuento;
                    theLinea.CodigoImpuesto = tl.CodigoImpuesto;
                    theLinea.PorcentajeIva = tl.PorcentajeIva;
                    theLinea.PorcentajeRecargo = tl.PorcentajeRecargo;
                    theLinea.Tarifa = tl.Tarifa;
                    theLinea.Estado = tl.Estado;
                    theLinea.Tipo = tl.Tipo;
                    theLinea.TipoPack = tl.TipoPack;
                    theLinea.GrupoPack = tl.GrupoPack;
                    theLinea.GrupoPackNombre = tl.GrupoPackNombre;
                    theLinea.Invitacion = tl.Invitacion;
                    theLinea.IsPackComplete = tl.IsPackComplete;
                    theLinea.Modificadores = tl.Modificadores;
                    theLinea.PerteneceA = tl.PerteneceA;
                    theLinea.Suplementos = tl.Suplementos;
                    theLinea.UnidadesCocina = tl.UnidadesCocina;
                    theLinea.TextoCocina = tl.TextoCocina;
                }
                foreach (gsTicketImpuesto ti in TicketOrigen.GetImpuestosTicket())
                {
                    theImpuesto = theNewTicket.AddImpuestoTicket();
                    theImpuesto.Linea = theNewTicket.GetImpuestosTicket().Count - 1;
                    theImpuesto.Codigo_Impuesto = ti.Codigo_Impuesto;
                    theImpuesto.Base_Imponible = ti.Base_Imponible;
                    theImpuesto.Cuota = ti.Cuota;
                    theImpuesto.Recargo = ti.Recargo;
                }
                foreach (gsTicketDto td in TicketOrigen.GetDtosTicket())
                {
                    theDto = theNewTicket.AddDtoTicket();
                    theDto.Linea = theNewTicket.GetDtosTicket().Count - 1;
                    theDto.Descuento = td.Descuento;
                    theDto.Tipo = td.Tipo;
                    theDto.Descuento_Percent = td.Descuento_Percent;
                    theDto.Descuento_Importe = td.Descuento_Importe;
                }
                foreach (gsTicketPago tp in TicketOrigen.GetPagosTicket())
                {
                    if ((tp.Estado != "D") && (tp.TotalRecibido != 0))
                    {
                        thePayment = theNewTicket.AddPagoTicket();
                        thePayment.Linea = theNewTicket.GetPagosTicket().Count - 1;
                        thePayment.FechaCreacion = DateTime.Now;
                        thePayment.UsuarioCreacion = cCore._CodigoUsuario;
                        thePayment.MedioPago = tp.MedioPago;
                        thePayment.Importe = tp.Importe;
                        thePayment.Divisa = tp.Divisa;
                        thePayment.ImporteDivisa = tp.ImporteDivisa;
                        thePayment.TotalRecibido = tp.TotalRecibido;
                        thePayment.Estado = "T";
                        thePayment.CajaCobro = null;
                        thePayment.CajaParte = null;
                        thePayment.CodigoParte = 0;
                    }
                }
                FillSpecialValues(theNewTicket);
                theNewTicket.UnFreeze();
                return theNewTicket;
            }
            catch (Exception e)
            {
                new gsAbstractMessage(null)
                {
                    Kind = gsMessage.MensajeKind.Error,
                    Message = e.Message,
                    StackTrace = e.StackTrace
                }.Run(null);
                pellaVo.WPF.gsCore.FocusMain();
                return null;
            }
        }

        /// <summary>
        /// Finds the first parked ticket whose Puesto equals Mesa, reloads it from the database,
        /// and returns it only if its state is still "P". A ticket whose reloaded state has changed
        /// yields null, and later tickets with the same Puesto are not examined.
        /// </summary>
        public gsTicket GetParkedTicket(string Mesa)
        {
            foreach (gsTicket ticket in TicketsAparcados)
            {
                if (ticket.GetCabecera().Puesto == Mesa)
                {
                    GetTicketByCodigoOver(ticket, ticket.GetCabecera().Caja, ticket.GetCabecera().Numticket);
                    if (ticket.GetCabecera().Estado != "P") return null;
                    return ticket;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches on box and number together, since NextTicket numbers tickets per box. The match
        /// is reloaded before it is returned, with no state check.
        /// </summary>
        public gsTicket GetParkedTicket(string Caja, decimal Codigo)
        {
            for (int p = 0; p < TicketsAparcados.Count; p++)
            {
                if ((TicketsAparcados[p].GetCabecera().Caja == Caja) && (TicketsAparcados[p].GetCabecera().Numticket == Codigo))
                {
                    GetTicketByCodigoOver(TicketsAparcados[p], Caja, Codigo);
                    return TicketsAparcados[p];
                }
            }
            return null;
        }
        /// <summary>
        /// Loads every header with Estado "P" in Codigo order through GetTicketByCodigo into the
        /// parked list, skipping any that come back null, and logs the elapsed milliseconds.
        /// </summary>
        public void FillTicketsAparcados_OLD()
        {
            DateTime theTime = DateTime.Now;
            ResetTicketsAparcados();

            gsGenericDataSource aDataSource = new gsGenericDataSource(Application.Current.MainWindow);
            aDataSource.ConnectionId = ConnectionId;
            aDataSource.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'P' order by Codigo";
            aDataSource.ActivateDataConnection(false);
            gsTicket theTicket;
            foreach (DataRow r in aDataSource.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                theTicket = GetTicketByCodigo(r.Field<string>("Caja"), r.Field<decimal>("Codigo"));
                if (theTicket != null)
                {
                    TicketsAparcados.Add(theTicket);
                }
            }
            aDataSource.CloseDataConnection();
            aDataSource.Destroy();
            aDataSource = null;

            gsLog.AppendLog(gsMessage.MensajeKind.Information, "Tiempo: " + (DateTime.Now - theTime).TotalMilliseconds.ToString(), "");
        }
        public void ResetTicketsAparcados_OLD()
        {
            // RemoveRange from index 0 over Count entries empties the list.
            TicketsAparcados.RemoveRange(0, TicketsAparcados.Count);
        }
        /// <summary>
        /// Reconciles TicketsAparcados with the database headers whose Estado is "P". Unknown
        /// tickets are loaded and added, known ones are reloaded only when their FechaModificacion
        /// has moved, and tickets missing from the result are removed. The list keeps its earlier
        /// entries between calls, which is what lets known tickets be matched.
        /// </summary>
        public void FillTicketsAparcados()
        {
            ResetTicketsAparcados();

            gsGenericDataSource aDataSource = new gsGenericDataSource(Application.Current.MainWindow);
            // The result is only read here: first for matching rows, then by the Select in the
            // second loop.
            aDataSource.IsReadOnly = true;
            aDataSource.ConnectionId = ConnectionId;
            aDataSource.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'P' order by Codigo";
            aDataSource.ActivateDataConnection(false);
            foreach (DataRow r in aDataSource.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                bool bExiste = false;
                gsTicket theTicketAux = null;
                foreach (gsTicket ticket in TicketsAparcados)
                {
                    // Database rows are matched to cached tickets by the pair Caja and Codigo,
                    // against the header's Caja and Numticket.
                    if ((ticket.GetCabecera().Caja == r.Field<string>("Caja")) && (ticket.GetCabecera().Numticket == r.Field<decimal>("Codigo")))
                    {
                        bExiste = true;
                        theTicketAux = ticket;
                        break;
                    }
                }
                if (!bExiste)
                {
                    gsTicket theTicket = GetTicketByCodigo(r.Field<string>("Caja"), r.Field<decimal>("Codigo"));
                    if (theTicket != null)
                    {
                        TicketsAparcados.Add(theTicket);
                    }
                }
                else
                {
                    try
                    {
                        // Modification times within one second of each other in either direction
                        // count as equal. A cached 10:00:00.4 against a stored 10:00:01.2 differs
                        // by 0.8 seconds and is kept, while a 1.5-second gap causes a reload.
                        if ((theTicketAux.GetCabecera().FechaModificacion.Value - r.Field<DateTime?>("FechaModificacion").Value).TotalSeconds > 1 ||
                            (theTicketAux.GetCabecera().FechaModificacion.Value - r.Field<DateTime?>("FechaModificacion").Value).TotalSeconds < -1)
                        {
                            GetTicketByCodigoOver(theTicketAux, r.Field<string>("Caja"), r.Field<decimal>("Codigo"));
                        }
                    }
                    catch
                    {
                        // If either FechaModificacion is null, .Value throws and this catch
                        // reloads the ticket, so a missing date always forces a refresh.
                        GetTicketByCodigoOver(theTicketAux, r.Field<string>("Caja"), r.Field<decimal>("Codigo"));
                    }
                }
            }

            foreach (gsTicket theTicketAparcado in TicketsAparcados)
            {
                // Counts rows in the loaded result with this ticket's box and number. Zero means
                // the ticket is no longer parked in the database.
                if (aDataSource.DatabaseTable.BindingSource.TheDataTable.Select("Caja = '" + pellaVo.gsCore.Normalize(theTicketAparcado.GetCabecera().Caja) + "' and Codigo = " + theTicketAparcado.GetCabecera().Numticket).Count() == 0)
                {
                    // "Z" marks the ticket for removal by the loop below.
                    theTicketAparcado.GetCabecera().Estado = "Z"; //flag interno
                }
            }

            // RemoveAt shifts later items down, so each removal breaks out and the scan starts
            // again until a full pass finds no "Z". Three marked tickets take four passes.
            bool bClean = false;
            while (!bClean)
            {
                bClean = true;
                for (int x = 0; x < TicketsAparcados.Count; x++)
                {
                    if (TicketsAparcados[x].GetCabecera().Estado == "Z")
                    {
                        TicketsAparcados.RemoveAt(x);
                        bClean = false;
                        break;
                    }
                }
            }

            // The data source is released only after both loops, because the Select above still
            // reads its table.
            aDataSource.CloseDataConnection();
            aDataSource.Destroy();
            aDataSource = null;
        }
        public void ResetTicketsAparcados()
        {
        }
        /// <summary>
        /// Marks a parked ticket as taken by who and persists the owner through SaveTicketOwner.
        /// Nothing happens if the box and number are not in the parked list.
        /// </summary>
        public void TakeTicket(string Caja, decimal Codigo, string who)
        {
            gsTicket theTicket = GetParkedTicket(Caja, Codigo);
            if (theTicket != null)
            {
                theTicket.GetCabecera().Owner = who;
                SaveTicketOwner(theTicket);
            }
        }
        public void UntakeTicket(string Caja, decimal Codigo)
        {
            gsTicket theTicket = GetParkedTicket(Caja, Codigo);
            if (theTicket != null)
            {
                // The owner is cleared to an empty string, and NombreMesa is called on the ticket
                // before the owner is saved.
                theTicket.GetCabecera().Owner = "";
                cTicket.NombreMesa(theTicket);
                SaveTicketOwner(theTicket);
            }
        }
        /// <summary>
        /// Creates and saves a parked ticket for Mesa. The matching row in gds_Puestos supplies
        /// zone, place code and name. The tarifa defaults to "1" unless the zone row in gds_Zonas
        /// supplies one. If Mesa matches no place, zone, place and tarifa all stay empty strings.
        /// </summary>
        public gsTicket CrearNuevoTicket(string Usuario, string Mesa)
        {
            string Zona = "";
            string Puesto = "";
            string PuestoNombre = "";
            string TarifaCodigo = "";

            DataRow[] dr = cTicket.gds_Puestos.DatabaseTable.BindingSource.TheDataTable.Select("Codigo='" + Mesa + "'");
            if ((dr != null) && (dr.Count() > 0))
            {
                Zona = dr[0].Field<string>("Zona_Codigo");
                Puesto = dr[0].Field<string>("Codigo");
                PuestoNombre = dr[0].Field<string>("Nombre");
                TarifaCodigo = "1";

                DataRow[] dr2 = cTicket.gds_Zonas.DatabaseTable.BindingSource.TheDataTable.Select("Codigo='" + Zona + "'");
                if ((dr2 != null) && (dr2.Count() > 0))
                {
                    TarifaCodigo = dr2[0].Field<string>("Tarifa");
                }
            }

            gsTicket aTicket = new gsTicket();
            // Only the header is frozen here, whereas the duplication methods freeze the whole
            // ticket.
            aTicket.GetCabecera().Freeze();

            string ThisCaja = gsConfigData.GetConfig("CAJA", "CAJA");
            if ((ThisCaja == null) || (ThisCaja == "")) ThisCaja = "01";
            aTicket.GetCabecera().Caja = ThisCaja;
            aTicket.GetCabecera().Numticket = NextTicket(ThisCaja);
            // A new ticket starts parked ("P"), of type "N", with one diner.
            aTicket.GetCabecera().Estado = "P";
            aTicket.GetCabecera().Tipo = "N";
            aTicket.GetCabecera().FechaCreacion = DateTime.Now;
            aTicket.GetCabecera().UsuarioCreacion = Usuario;
            aTicket.GetCabecera().UsuarioCreacion_Nombre = "";
            aTicket.GetCabecera().UsuarioCreacion_Foto = null;
            aTicket.GetCabecera().Tarifa = TarifaCodigo;
            aTicket.GetCabecera().Tarifa_Nombre = "";
            aTicket.GetCabecera().Comensales = 1;
            aTicket.GetCabecera().Puesto = Puesto;
            aTicket.GetCabecera().Puesto_Nombre = PuestoNombre;
            aTicket.GetCabecera().Zona = Zona;
            aTicket.GetCabecera().UnFreeze();

            SaveTicket(aTicket);
            // The ticket is appended to the parked list right after saving, so GetParkedTicket
            // finds it before the next FillTicketsAparcados.
            TicketsAparcados.Add(aTicket);
            return aTicket;
        }
    }
}
