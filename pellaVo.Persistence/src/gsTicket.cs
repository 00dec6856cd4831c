/*
 * Keeps a sales ticket in memory as a header plus lists of lines, discounts, payments and per-rate
 * tax totals, and keeps the header amounts in step with them. Lines, discounts and the header are
 * subscribed to when created. When any of them reports a change, the tax list is rebuilt from the
 * active lines and their supplements, header discounts are spread over the tax rates, and totals
 * are written back before TicketRecordChanged is raised. Payment and tax-item changes trigger no
 * recalculation. Freeze suspends this cascade for batches of edits, and UnFreeze runs one
 * recalculation and raises the event once.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace pellaVo.Persistence
{
    public class gsTicket
    {
        //Variables
        private gsTicketCabecera ticketCabecera;
        /// <summary>
        /// Each list is handed out live by its Get method. Only items created through the Add
        /// methods get their change handlers attached.
        /// </summary>
        private List<gsTicketLinea> ticketLineas;
        private List<gsTicketDto> ticketDtos;
        private List<gsTicketPago> ticketPagos;
        /// <summary>
        /// Holds one entry per distinct CodigoImpuesto among active lines and their supplements,
        /// built by AcumulaLinea and AcumulaLineaSuplemento.
        /// </summary>
        private List<gsTicketImpuesto> ticketImpuestos;

        //Constructor
        public gsTicket()
        {
            ticketCabecera = new gsTicketCabecera();
            // Header changes drive a full recalculation. The calculation methods detach this
            // handler while writing header amounts and reattach it afterwards.
            ticketCabecera.TicketCabeceraRecordChanged += new gsTicketCabecera.gsTicketCabeceraHandler(ticketCabecera_TicketCabeceraRecordChanged);

            ticketLineas = new List<gsTicketLinea>();
            ticketDtos = new List<gsTicketDto>();
            ticketPagos = new List<gsTicketPago>();
            ticketImpuestos = new List<gsTicketImpuesto>();
        }

        //Evento cambio en Ticket
        public delegate void gsTicketHandler(gsTicket sender);
        /// <summary>
        /// Raised after each recalculation caused by a line, discount or header change while not
        /// frozen, and once by UnFreeze. Payment and tax-item changes never raise it.
        /// </summary>
        public event gsTicketHandler TicketRecordChanged;

        #region Cabecera del Ticket

        public gsTicketCabecera GetCabecera()
        {
            return this.ticketCabecera;
        }

        public void ModifyCabeceraticket()
        {
        }

        //Evento de cambio de Cabecera
        void ticketCabecera_TicketCabeceraRecordChanged(object sender)
        {
            // While frozen, header changes are neither recalculated nor reported; UnFreeze catches
            // up.
            if (!this.IsFreezed)
            {
                this.RecalculaImpuestos();
                this.RecalculaTotales();

                if (TicketRecordChanged != null) TicketRecordChanged(this);
            }
        }

        #endregion Cabecera del Ticket

        #region Lineas del Ticket

        public gsTicketLinea AddLineaTicket()
        {
            // The new line gets a back-reference to this ticket and the active state "A", which
            // RecalculaImpuestos and GetLineaTicketByArticulo rely on. Its Linea is left as
            // gsTicketLinea sets it.
            gsTicketLinea TL = new gsTicketLinea();
            TL.TicketRef = this;
            TL.Estado = "A";
            TL.TicketLineaRecordChanged += new gsTicketLinea.gsTicketLineaHandler(gsTL_TicketLineaRecordChanged);
            ticketLineas.Add(TL);

            return TL;
        }

        //Evento de cambio de Linea
        void gsTL_TicketLineaRecordChanged(object sender)
        {
            // Also called directly by DeleteLineaTicket with the ticket as sender; the sender is
            // not used.
            if (!this.IsFreezed)
            {
                this.RecalculaImpuestos();
                this.RecalculaTotales();

                if (TicketRecordChanged != null) TicketRecordChanged(this);
            }
        }

        public gsTicketLinea GetLineaTicket(int linea)
        {
            // Returns the first line with that number, or null when none matches.
            return ticketLineas.Find(new Predicate<gsTicketLinea>(o => o.Linea == linea));
        }

        //Obtiene la linea para el artículo indicado (con estado activo)
        public gsTicketLinea GetLineaTicketByArticulo(string articulo)
        {
            foreach (gsTicketLinea item in ticketLineas)
            {
                // Inactive lines with the same article are skipped; the first active match wins.
                if (item.CodigoArticulo == articulo && item.Estado == "A")
                {
                    return item;
                }
            }
            return null;
        }

        public List<gsTicketLinea> GetLineasTicket()
        {
            // Returns the live list. Adding to it directly skips the change subscription and the
            // Estado default set by AddLineaTicket.
            return this.ticketLineas;
        }

        public void DeleteLineaTicket(int linea)
        {
            // Only the first line with that number is removed. An unknown number does nothing and
            // causes no recalculation.
            gsTicketLinea TL = ticketLineas.Find(new Predicate<gsTicketLinea>(o => o.Linea == linea));

            if (TL != null)
            {
                ticketLineas.Remove(TL);
                // Removing a line recalculates taxes and totals unless the ticket is frozen.
                SortLineasTicket();
                this.gsTL_TicketLineaRecordChanged(this);
            }
        }

        public void ModifyLineaTicket()
        {
        }

        public void SortLineasTicket()
        {
            gsTicketLineaComparer TLC = new gsTicketLineaComparer();
            // Ordering comes from gsTicketLineaComparer, and the renumbering below depends on this
            // sort finishing first.
            ticketLineas.Sort(TLC);

            foreach (gsTicketLinea item in ticketLineas)
            {
                // Renumbers from zero in sorted order, so line numbers always equal list positions
                // after a delete. The assignment raises no change event of its own; only pack
                // children whose PerteneceA follows the new number raise theirs.
                item.Linea = ticketLineas.IndexOf(item);
            }
        }

        #endregion Lineas del Ticket

        #region Descuentos del Ticket

        //Añadimos un descuento y devolvemos
        public gsTicketDto AddDtoTicket()
        {
            gsTicketDto TD = new gsTicketDto();
            // Discount changes recalculate just like line changes, since discounts are spread into
            // the tax totals.
            TD.TicketDtoRecordChanged += new gsTicketDto.gsTicketDtoHandler(gsTL_TicketDtoRecordChanged);
            ticketDtos.Add(TD);

            return TD;
        }

        //Evento de cambio de Descuento
        void gsTL_TicketDtoRecordChanged(object sender)
        {
            if (!this.IsFreezed)
            {
                this.RecalculaImpuestos();
                this.RecalculaTotales();

                if (this.TicketRecordChanged != null) this.TicketRecordChanged(this);
            }
        }

        public gsTicketDto GetDtoTicket(int linea)
        {
            return ticketDtos.Find(new Predicate<gsTicketDto>(o => o.Linea == linea));
        }

        public List<gsTicketDto> GetDtosTicket()
        {
            return this.ticketDtos;
        }

        public void DeleteDtoTicket(int linea)
        {
            gsTicketDto TD = ticketDtos.Find(new Predicate<gsTicketDto>(o => o.Linea == linea));

            if (TD != null)
            {
                ticketDtos.Remove(TD);
                this.SortDtosTicket();
                // The direct call recalculates so the removed discount stops affecting taxes and
                // totals, unless the ticket is frozen.
                this.gsTL_TicketDtoRecordChanged(this);
            }
        }

        public void ModifyDtoTicket()
        {
        }

        //Ordenamos las lineas descuento
        private void SortDtosTicket()
        {
            gsTicketDtoComparer TCDC = new gsTicketDtoComparer();
            ticketDtos.Sort(TCDC);

            foreach (gsTicketDto item in ticketDtos)
            {
                // Renumbers from zero by position after sorting, so three remaining discounts
                // become 0, 1 and 2.
                item.Linea = ticketDtos.IndexOf(item);
            }
        }
        #endregion Descuentos del Ticket
        #region Pagos del Ticket

        //Añadimos un pago y devolvemos
        public gsTicketPago AddPagoTicket()
        {
            gsTicketPago TP = new gsTicketPago();
            // This handler is empty, so payment edits change no totals and raise no ticket event.
            TP.TicketPagoRecordChanged += new gsTicketPago.gsTicketPagoHandler(gsTL_TicketPagoRecordChanged);
            ticketPagos.Add(TP);

            return TP;
        }

        //Evento de cambio de Pago
        void gsTL_TicketPagoRecordChanged(object sender)
        {
        }


        public gsTicketPago GetPagoTicket(int linea)
        {
            return ticketPagos.Find(new Predicate<gsTicketPago>(o => o.Linea == linea));
        }

        public List<gsTicketPago> GetPagosTicket()
        {
            return this.ticketPagos;
        }

        public void DeletePagoTicket(int linea)
        {
            gsTicketPago TP = ticketPagos.Find(new Predicate<gsTicketPago>(o => o.Linea == linea));

            if (TP != null)
            {
                ticketPagos.Remove(TP);
                // Deleting a payment renumbers the rest but triggers no recalculation and no
                // TicketRecordChanged.
                this.SortPagosTicket();
            }
        }

        public void ModifyPagoTicket()
        {
        }

        //Ordenamos las lineas pago
        private void SortPagosTicket()
        {
            gsTicketPagoComparer TCPC = new gsTicketPagoComparer();
            ticketPagos.Sort(TCPC);

            foreach (gsTicketPago item in ticketPagos)
            {
                item.Linea = ticketPagos.IndexOf(item);
            }
        }

        #endregion Pagos del Ticket
        #region Impuestos del Ticket

        //Añadimos un impuesto y devolvemos
        public gsTicketImpuesto AddImpuestoTicket()
        {
            gsTicketImpuesto TI = new gsTicketImpuesto();
            // The handler is empty, so the many writes RecalculaImpuestos makes to tax items cause
            // no cascade.
            TI.TicketImpuestoRecordChanged += new gsTicketImpuesto.gsTicketImpuestoHandler(gsTL_TicketImpuestoRecordChanged);
            ticketImpuestos.Add(TI);

            return TI;
        }

        //Evento de cambio de Impuesto
        void gsTL_TicketImpuestoRecordChanged(object sender)
        {
        }


        public gsTicketImpuesto GetImpuestoTicket(int linea)
        {
            return ticketImpuestos.Find(new Predicate<gsTicketImpuesto>(o => o.Linea == linea));
        }

        public List<gsTicketImpuesto> GetImpuestosTicket()
        {
            return this.ticketImpuestos;
        }

        public void DeleteImpuestoTicket(int linea)
        {
            gsTicketImpuesto TI = ticketImpuestos.Find(new Predicate<gsTicketImpuesto>(o => o.Linea == linea));

            if (TI != null)
            {
                // The removal lasts only until the next recalculation, which rebuilds the tax list
                // from the lines.
                ticketImpuestos.Remove(TI);
                this.SortImpuestosTicket();
            }
        }

        public void ModifyImpuestoTicket()
        {
        }

        //Ordenamos las lineas impuesto
        private void SortImpuestosTicket()
        {
            gsTicketImpuestoComparer TICC = new gsTicketImpuestoComparer();
            ticketImpuestos.Sort(TICC);

            foreach (gsTicketImpuesto item in ticketImpuestos)
            {
                // Renumbers by position after sorting. RecalculaImpuestos never sorts, so rebuilt
                // items keep whatever Linea gsTicketImpuesto starts with.
                item.Linea = ticketImpuestos.IndexOf(item);
            }
        }

        #endregion Impuestos del Ticket

        #region Proposiones internas

        //Re-Calcula los impuestos
        private void RecalculaImpuestos()
        {
            //Limpiamos la lista de impuestos (si es que tiene algo)
            this.ticketImpuestos.Clear();

            //Recorremos las líneas y vamos acumulando los impuestos
            foreach (gsTicketLinea item in this.ticketLineas)
            {
                // Only the parent's Estado is checked. Every supplement of an active line is
                // accumulated, and supplements of inactive lines are skipped along with their
                // parent.
                if (item.Estado == "A")
                {
                    this.AcumulaLinea(item);

                    //Acumula los suplementos...
                    foreach (gsTicketLinea itemSuplemento in item.GetSuplementos())
                    {
                        this.AcumulaLineaSuplemento(itemSuplemento);
                    }
                }
            }

            //Calcula el bruto de la cabecera y distribuye los descuentos
            this.CalculaBrutoCabecera();
            // Runs after CalculaBrutoCabecera, so Importe_Bruto keeps the pre-discount gross and
            // the discounts lower only the tax items and the header base and tax.
            this.DistribuyeDescuentoCabecera();
        }

        //Acumula las líneas del ticket en los impuestos
        private void AcumulaLinea(gsTicketLinea TL)
        {
            //Vemos si está ya en la lista, y si no la creamos
            gsTicketImpuesto TI = null;

            // At most one item matches, since an item is created only when the code is not found.
            // The loop has no break, so it scans the whole list each time.
            foreach (gsTicketImpuesto item in this.ticketImpuestos)
            {
                if (item.Codigo_Impuesto == TL.CodigoImpuesto)
                {
                    TI = item;
                }
            }

            // The bucket takes its rates from the first line seen with this tax code; later lines
            // with the same code reuse them.
            if (TI == null)
            {
                TI = this.AddImpuestoTicket();
                TI.Codigo_Impuesto = TL.CodigoImpuesto;
                TI.Porcentaje = TL.PorcentajeIva;
                TI.Recargo = TL.PorcentajeRecargo;
                TI.Base_Imponible = 0; TI.Cuota = 0;
            }

            
            // Line amounts are treated as tax-inclusive. The base is the total divided by (1 +
            // rate/100), rounded to the culture's currency digits, and the tax is the remainder,
            // so base plus tax equals the line total exactly. With 2 digits, 10.00 at 21 % gives
            // base 8.26 and tax 1.74.
            decimal LineaImporteCU = TL.ImporteTotal - Math.Round(TL.ImporteTotal / ((TI.Porcentaje + 100) / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
            decimal LineaImporteBI = (TL.ImporteTotal - LineaImporteCU);

            TI.Base_Imponible = TI.Base_Imponible + LineaImporteBI;
            TI.Cuota = TI.Cuota + LineaImporteCU;
                        
        }

        //Acumula los Suplementos de las líneas del ticket
        private void AcumulaLineaSuplemento(gsTicketLinea TL)
        {
            //Vemos si está ya en la lista, y si no la creamos
            gsTicketImpuesto TI = null;

            // Uses the same bucketing and split as AcumulaLinea, so a supplement shares the bucket
            // of any line with its tax code.
            foreach (gsTicketImpuesto item in this.ticketImpuestos)
            {
                if (item.Codigo_Impuesto == TL.CodigoImpuesto)
                {
                    TI = item;
                }
            }

            if (TI == null)
            {
                TI = this.AddImpuestoTicket();
                TI.Codigo_Impuesto = TL.CodigoImpuesto;
                TI.Porcentaje = TL.PorcentajeIva;
                TI.Recargo = TL.PorcentajeRecargo;
                TI.Base_Imponible = 0; TI.Cuota = 0;
            }


            decimal LineaImporteCU = TL.ImporteTotal - Math.Round(TL.ImporteTotal / ((TI.Porcentaje + 100) / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
            decimal LineaImporteBI = (TL.ImporteTotal - LineaImporteCU);

            TI.Base_Imponible = TI.Base_Imponible + LineaImporteBI;
            TI.Cuota = TI.Cuota + LineaImporteCU;

        }

        //Calcula el bruto en función del iva y el tipo de importe
        private void CalculaBrutoCabecera()
        {
            // Detached so the header writes below cannot start another recalculation through
            // ticketCabecera_TicketCabeceraRecordChanged; it is reattached at the end.
            this.ticketCabecera.TicketCabeceraRecordChanged -= this.ticketCabecera_TicketCabeceraRecordChanged;

            //Limpiamos valores del ticket para luego asignar
            this.ticketCabecera.Importe_Bruto = 0;
            // Importe_Descuentos is zeroed here and set again by RecalculaTotales.
            this.ticketCabecera.Importe_Descuentos = 0;
            this.ticketCabecera.BaseImponible = 0;
            this.ticketCabecera.Impuestos = 0;

            //Importe_Bruto = BI + CUOTA 
            //Impuestos = CUOTA
            foreach (gsTicketImpuesto item in this.ticketImpuestos)
            {
                this.ticketCabecera.Importe_Bruto = this.ticketCabecera.Importe_Bruto + item.Base_Imponible + item.Cuota;
                // The gross header amount holds bases plus tax before discounts; the surcharge
                // field holds a rate, so it is added into neither Impuestos nor the gross.
                this.ticketCabecera.Impuestos = this.ticketCabecera.Impuestos + item.Cuota;
                this.ticketCabecera.BaseImponible = this.ticketCabecera.BaseImponible + item.Base_Imponible;
            }

            this.ticketCabecera.TicketCabeceraRecordChanged += new gsTicketCabecera.gsTicketCabeceraHandler(ticketCabecera_TicketCabeceraRecordChanged);
        }

        //Distribuye los descuentos de cabecera entre los impuestos
        private void DistribuyeDescuentoCabecera()
        {
            
            // Discounts apply in list order, each on the amounts left by the previous one, so two
            // 10 % discounts take 19 % off, not 20 %. A Tipo other than "1" or "2" is ignored.
            foreach (gsTicketDto TD in this.ticketDtos)
            {
                switch (TD.Tipo)
                {
                    //Descuento Porcentual
                    case "1":

                        foreach (gsTicketImpuesto item in this.ticketImpuestos)
                        {
                            // Without tax included, the tax is recomputed from the discounted
                            // base: base 100.00 at 21 % with 10 % off gives base 90.00 and tax
                            // 18.90.
                            if (!Persistence.gsCore.IVAINCLUIDO)
                            {
                                item.Base_Imponible = Math.Round(item.Base_Imponible - Math.Round(item.Base_Imponible * TD.Descuento_Percent / 100, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                item.Cuota = Math.Round(Math.Round(item.Base_Imponible * (item.Porcentaje / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                            }
                            else
                            {
                                // With tax included, the rate's gross is discounted first and the
                                // tax is whatever remains above the discounted base, so base plus
                                // tax equals the discounted gross. For example, base 10.00 plus
                                // tax 2.10 with 10 % off gives 10.89, with base 9.00 and tax 1.89.
                                decimal BI_Cuota = item.Base_Imponible + item.Cuota; BI_Cuota = BI_Cuota - Math.Round(Math.Round(BI_Cuota * TD.Descuento_Percent / 100, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                item.Base_Imponible = Math.Round(item.Base_Imponible - Math.Round(item.Base_Imponible * TD.Descuento_Percent / 100, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                item.Cuota = Math.Round(BI_Cuota - item.Base_Imponible, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                            }
                        }

                        break;
                    //Descuento de Importe
                    case "2":

                        // importeTemp holds the discount still to place, importeDistribuido the
                        // amounts already fixed, and brutoActual the gross of all rates before
                        // this discount.
                        decimal importeTemp = TD.Descuento_Importe;
                        decimal importeDistribuido = 0;
                        decimal brutoActual = 0;

                        foreach (gsTicketImpuesto item in this.ticketImpuestos)
                        {
                            brutoActual += item.Base_Imponible + item.Cuota;
                        }

                        foreach (gsTicketImpuesto item in this.ticketImpuestos)
                        {
                            //Si es el último deja el resto dentro
                            if (ticketImpuestos.IndexOf(item) == ticketImpuestos.Count - 1)
                            {
                                // The last rate takes whatever remains of the discount, absorbing
                                // the rounding of the earlier shares.
                                item.Base_Imponible = Math.Round(item.Base_Imponible - Math.Round(importeTemp / (1 + (item.Porcentaje / 100)), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                importeDistribuido += item.Base_Imponible;

                                // The last rate's tax is derived from the current gross minus the
                                // discount minus what was already placed, so the rate totals add
                                // up to the discounted gross.
                                item.Cuota = Math.Round(brutoActual - importeTemp - importeDistribuido, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                            }
                            else
                            {
                                // Each rate except the last takes an equal share of the discount,
                                // so 2.00 over two rates gives 1.00. The share is tax-inclusive,
                                // so only share / (1 + rate/100) comes off the base, and the tax
                                // is then recomputed from the new base.
                                decimal importeItem = Math.Round(TD.Descuento_Importe / Convert.ToDecimal(ticketImpuestos.Count), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);

                                importeDistribuido += importeItem;
                                item.Base_Imponible = Math.Round(item.Base_Imponible - Math.Round(importeItem / (1 + (item.Porcentaje / 100)), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);

                                importeTemp -= importeItem;

                                importeDistribuido += item.Base_Imponible;

                                item.Cuota = Math.Round(Math.Round(item.Base_Imponible * (item.Porcentaje / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);

                                // importeDistribuido now holds each earlier share plus that rate's
                                // new base and tax. Trace with A at 21 % (10.00 + 2.10), B at 10 %
                                // (10.00 + 1.00) and a discount of 2.00: A becomes 9.17 + 1.93.
                                // B's base falls to 9.09, and its tax is 23.10 − 1.00 − 21.19 =
                                // 0.91, leaving 21.10 in all.
                                importeDistribuido += item.Cuota;
                            }
                        }

                        break;
                }
            }


            // The header base and tax are summed again from the discounted items; Importe_Bruto
            // keeps its pre-discount value.
            this.ticketCabecera.TicketCabeceraRecordChanged -= this.ticketCabecera_TicketCabeceraRecordChanged;

            //Limpiamos valores del ticket para luego asignar
            this.ticketCabecera.BaseImponible = 0;
            this.ticketCabecera.Impuestos = 0;
            
            foreach (gsTicketImpuesto item in this.ticketImpuestos)
            {
                this.ticketCabecera.Impuestos = this.ticketCabecera.Impuestos + item.Cuota;
                this.ticketCabecera.BaseImponible = this.ticketCabecera.BaseImponible + item.Base_Imponible;
            }

            this.ticketCabecera.TicketCabeceraRecordChanged += new gsTicketCabecera.gsTicketCabeceraHandler(ticketCabecera_TicketCabeceraRecordChanged);
        }

        //Re-Calcula los totales
        private void RecalculaTotales()
        {
            // Must run after RecalculaImpuestos, since it reads the Importe_Bruto and tax items
            // that method leaves. The header handler is again detached while writing.
            this.ticketCabecera.TicketCabeceraRecordChanged -= this.ticketCabecera_TicketCabeceraRecordChanged;

            decimal Total=0;

            //Limpiamos valores del ticket para luego asignar
            foreach (gsTicketImpuesto item in this.ticketImpuestos)
            {
                Total = Total + item.Base_Imponible + item.Cuota;
            }

            this.GetCabecera().Importe= Total;
            // The discount total is the difference: a gross of 23.10 and a discounted total of
            // 21.10 give 2.00.
            this.ticketCabecera.Importe_Descuentos = this.ticketCabecera.Importe_Bruto - this.ticketCabecera.Importe;

            this.ticketCabecera.TicketCabeceraRecordChanged += new gsTicketCabecera.gsTicketCabeceraHandler(ticketCabecera_TicketCabeceraRecordChanged);
        }

        #endregion Proposiones internas

        #region Proposiones de Congelación
        
        /// <summary>
        /// Checked by the line, discount and header handlers, and reset only by UnFreeze.
        /// </summary>
        private bool IsFreezed;
        
        //Congelamos la clase
        public void Freeze()
        {
            // Sets only the flag, with no counting, so Freeze called twice needs a single
            // UnFreeze.
            this.IsFreezed = true;
        }
        
        //Descongelamos la clase e incorporamos el RecalculaImpuestos
        public void UnFreeze()
        {
            // Recalculates while still frozen and clears the flag only afterwards, so no change
            // handler starts a nested recalculation in between. TicketRecordChanged is raised even
            // if nothing changed.
            this.RecalculaImpuestos();
            this.RecalculaTotales();

            this.IsFreezed = false;

            //Informamos de que hemos acumulado
            if (TicketRecordChanged != null) TicketRecordChanged(this);
        }

        #endregion Proposiones de Congelación
    }
}
