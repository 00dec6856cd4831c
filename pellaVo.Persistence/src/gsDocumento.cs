/*
 * Models a sales document made of a header, lines, discounts and a tax summary that is derived
 * from them. The document subscribes to change events from the header, from each line and from
 * each discount. Unless the document is frozen, any such change clears and rebuilds the tax groups
 * from the active lines and applies the discounts in order. It then recomputes the header totals
 * and raises DocumentoRecordChanged. While header totals are being written, the document detaches
 * its own header handler so those writes do not start another recalculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace pellaVo.Persistence
{
    public class gsDocumento
    {
        public delegate void gsDocumentoHandler(gsDocumento sender);
        private gsDocumentoCabecera documentoCabecera;
        private List<gsDocumentoLinea> documentoLineas;
        private List<gsDocumentoDto> documentoDtos;
        private List<gsDocumentoImpuesto> documentoImpuestos;

        private gsDocumentoHandler documentoRecordChanged = null;

        /// <summary>
        /// Starts false. While true, change notifications from header, lines and discounts skip
        /// recalculation and the outward event.
        /// </summary>
        private bool IsFreezed;

        // Constructor
        public gsDocumento()
        {
            documentoCabecera = new gsDocumentoCabecera();
            documentoCabecera.DocumentoCabeceraRecordChanged += new gsDocumentoCabecera.gsDocumentoCabeceraHandler(documentoCabecera_DocumentoCabeceraRecordChanged);
            documentoLineas = new List<gsDocumentoLinea>();
            documentoDtos = new List<gsDocumentoDto>();
            documentoImpuestos = new List<gsDocumentoImpuesto>();
        }
        //-------------------------------------------------------------------------
        // Eventos
        public event gsDocumentoHandler DocumentoRecordChanged
        {
            add { documentoRecordChanged += value; }
            remove { documentoRecordChanged -= value; }
        }
        //-------------------------------------------------------------------------
        // Cabecera
        public gsDocumentoCabecera GetCabecera()
        {
            return documentoCabecera;
        }
        public void ModifyCabeceraDocumento()
        {

        }
        //-------------------------------------------------------------------------
        // Evento de cambio de la cabecera
        private void documentoCabecera_DocumentoCabeceraRecordChanged(object sender)
        {
            if (!this.IsFreezed)
            {
                RecalculaImpuestos();
                RecalculaTotales();

                if (documentoRecordChanged != null)
                {
                    documentoRecordChanged(this);
                }
            }
        }
        //-------------------------------------------------------------------------
        // Lineas del documento
        public gsDocumentoLinea AddLineaDocumento()
        {
            gsDocumentoLinea newDL = new gsDocumentoLinea();
            // Only lines in state "A" count toward taxes and are found by
            // GetLineaDocumentoByArticulo. Adding a line does not recalculate by itself; the
            // line's later change events do.
            newDL.Estado = "A";
            newDL.DocumentoLineaRecordChanged += new gsDocumentoLinea.gsDocumentoLineaHandler(gsTL_DocumentoLineaRecordChanged);
            this.documentoLineas.Add(newDL);
            return newDL;
        }

        private void gsTL_DocumentoLineaRecordChanged(object sender)
        {
            if (!this.IsFreezed)
            {
                RecalculaImpuestos();
                RecalculaTotales();

                if (documentoRecordChanged != null)
                {
                    documentoRecordChanged(this);
                }
            }
        }
        public gsDocumentoLinea GetLineaDocumento(int linea)
        {
            // Returns the first line with that number, or null.
            return this.documentoLineas.Find(delegate(gsDocumentoLinea o) { return o.Linea == linea; });
        }
        public gsDocumentoLinea GetLineaDocumentoByArticulo(string articulo)
        {
            foreach (gsDocumentoLinea o in this.documentoLineas)
            {
                // Returns the first active line for the article, so lines in any other state are
                // ignored.
                if (o.CodigoArticulo == articulo & o.Estado == "A")
                    return o;
            }
            return null;
        }
        /// <summary>
        /// This is the live list, so edits made through it bypass the recalculation that the Add
        /// and Delete methods trigger.
        /// </summary>
        public List<gsDocumentoLinea> GetLineasDocumento()
        {
            return this.documentoLineas;
        }
        /// <summary>
        /// A missing number does nothing. Removing a line recalculates the totals unless the document is frozen.
        /// </summary>
        public void DeleteLineaDocumento(int linea)
        {
            gsDocumentoLinea remigsDocumentoLinea = this.documentoLineas.Find(delegate(gsDocumentoLinea o) { return o.Linea == linea; });
            if (remigsDocumentoLinea != null)
            {
                this.documentoLineas.Remove(remigsDocumentoLinea);
                SortLineasDocumento();
                gsTL_DocumentoLineaRecordChanged(this);
            }
        }
        public void ModifyLineaDocumento()
        {

        }
        // ordena las lineas y las renumera
        private void SortLineasDocumento()
        {
            gsDocumentoLineaComparer dlc = new gsDocumentoLineaComparer();
            this.documentoLineas.Sort(dlc);
            foreach (gsDocumentoLinea dl in this.documentoLineas)
            {
                // Each element's number becomes its index in the sorted list.
                dl.Linea = this.documentoLineas.IndexOf(dl);
            }
        }
        //-------------------------------------------------------------------------
        // Dtos del documento
        public gsDocumentoDto AddDtoDocumento()
        {
            gsDocumentoDto newDto = new gsDocumentoDto();
            newDto.DocumentoDtoRecordChanged += new gsDocumentoDto.gsDocumentoDtoHandler(gsTL_DocumentoDtoRecordChanged);
            this.documentoDtos.Add(newDto);
            return newDto;
        }
        private void gsTL_DocumentoDtoRecordChanged(object sender)
        {
            if (!this.IsFreezed)
            {
                RecalculaImpuestos();
                RecalculaTotales();

                if (documentoRecordChanged != null)
                {
                    documentoRecordChanged(this);
                }
            }
        }
        public gsDocumentoDto GetDtoDocumento(int linea)
        {
            return this.documentoDtos.Find(delegate(gsDocumentoDto o) { return o.Linea == linea; });
        }
        public List<gsDocumentoDto> GetDtosDocumento()
        {
            return this.documentoDtos;
        }
        public void DeleteDtoDocumento(int linea)
        {
            gsDocumentoDto ree = this.documentoDtos.Find(delegate(gsDocumentoDto o) { return o.Linea == linea; });
            if (ree != null)
            {
                this.documentoDtos.Remove(ree);
                SortDtosDocumento();
                // Deleting a discount recalculates like a line change does, so the remaining
                // discounts are reapplied straight away.
                gsTL_DocumentoDtoRecordChanged(this);
            }
        }
        public void ModifyDtoDocumento()
        {

        }
        // ordena las lineas y las renumera
        private void SortDtosDocumento()
        {
            gsDocumentoDtoComparer dlc = new gsDocumentoDtoComparer();
            this.documentoDtos.Sort(dlc);
            foreach (gsDocumentoDto dl in this.documentoDtos)
            {
                dl.Linea = this.documentoDtos.IndexOf(dl);
            }
        }
        //-------------------------------------------------------------------------
        // Impuestos del documento
        public gsDocumentoImpuesto AddImpuestoDocumento()
        {
            gsDocumentoImpuesto newDImp = new gsDocumentoImpuesto();
            newDImp.DocumentoImpuestoRecordChanged += new gsDocumentoImpuesto.gsDocumentoImpuestoHandler(gsTL_DocumentoImpuestoRecordChanged);
            this.documentoImpuestos.Add(newDImp);
            return newDImp;
        }
        /// <summary>
        /// Left empty on purpose: RecalculaImpuestos creates tax rows through AddImpuestoDocumento
        /// and writes their fields, and reacting here would restart the calculation during its own
        /// loop.
        /// </summary>
        private void gsTL_DocumentoImpuestoRecordChanged(object sender)
        {
        }
        public gsDocumentoImpuesto GetImpuestoDocumento(int linea)
        {
            return this.documentoImpuestos.Find(delegate(gsDocumentoImpuesto o) { return o.Linea == linea; });
        }
        public List<gsDocumentoImpuesto> GetImpuestosDocumento()
        {
            return this.documentoImpuestos;
        }
        public void DeleteImpuestoDocumento(int linea)
        {
            gsDocumentoImpuesto remigsDocumentoImpuesto = this.documentoImpuestos.Find(delegate(gsDocumentoImpuesto o) { return o.Linea == linea; });
            if (remigsDocumentoImpuesto != null)
            {
                this.documentoImpuestos.Remove(remigsDocumentoImpuesto);
                // No recalculation here, and the next recalculation clears and rebuilds every tax
                // row from the lines anyway.
                SortImpuestosDocumento();
            }
        }
        public void ModifyImpuestoDocumento()
        {

        }
        // ordena las lineas y las renumera
        private void SortImpuestosDocumento()
        {
            gsDocumentoImpuestoComparer dlc = new gsDocumentoImpuestoComparer();
            this.documentoImpuestos.Sort(dlc);
            foreach (gsDocumentoImpuesto dl in this.documentoImpuestos)
            {
                dl.Linea = this.documentoImpuestos.IndexOf(dl);
            }
        }
        //-------------------------------------------------------------------------
        // Calcula el documento
        private void RecalculaImpuestos()
        {
            // The tax summary is rebuilt from scratch each time, so rows added or edited by hand
            // are lost at the next change.
            this.documentoImpuestos.Clear();
            // agrupa los impuestos de los productos
            foreach (gsDocumentoLinea TL in this.documentoLineas)
            {
                if (TL.Estado == "A")
                    AcumulaLinea(TL);
            }
            // Actualiza el bruto de la cabecera
            CalculaBrutoCabecera();
            // Distribuye los descuentos de la cabecera
            DistribuyeDescuentoCabecera();
        }
        private void AcumulaLinea(gsDocumentoLinea TL)
        {
            // busca el que tenga el mismo iva que el producto
            gsDocumentoImpuesto impuesto = null;
            foreach (gsDocumentoImpuesto di in this.documentoImpuestos)
            {
                if (di.Codigo_Impuesto == TL.CodigoImpuesto)
                    impuesto = di;
            }
            if (impuesto == null)
            {
                impuesto = AddImpuestoDocumento();
                impuesto.Codigo_Impuesto = TL.CodigoImpuesto;
                // A group takes its rate and surcharge from the first active line with that tax
                // code; later lines with the same code add into it at that rate.
                impuesto.Porcentaje = TL.PorcentajeIva;
                impuesto.Recargo = TL.PorcentajeRecargo;
                impuesto.Base_Imponible = 0;
                impuesto.Cuota = 0;
            }
            // obtiene la cuota del producto
            decimal cuota = TL.ImporteTotal - Math.Round(TL.ImporteTotal / ((impuesto.Porcentaje + 100) / 100), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
            // obtiene la base imponible
            decimal baseImponible = TL.ImporteTotal - cuota;
            impuesto.Base_Imponible = impuesto.Base_Imponible + baseImponible;
            impuesto.Cuota = impuesto.Cuota + cuota;
        }
        // calcula el total bruto de la cabecera
        private void CalculaBrutoCabecera()
        {
            // Detached while the header is written so these writes do not start a recursive
            // recalculation; it is attached again at the end.
            this.documentoCabecera.DocumentoCabeceraRecordChanged -= new gsDocumentoCabecera.gsDocumentoCabeceraHandler(documentoCabecera_DocumentoCabeceraRecordChanged);
            this.documentoCabecera.Importe_Bruto = 0;
            this.documentoCabecera.Importe_Descuentos = 0;
            foreach (gsDocumentoImpuesto di in this.documentoImpuestos)
            {
                // The gross amount is taken before any discount, so it equals the sum of the
                // active line totals.
                this.documentoCabecera.Importe_Bruto = this.documentoCabecera.Importe_Bruto + di.Base_Imponible + di.Cuota;
            }
            this.documentoCabecera.DocumentoCabeceraRecordChanged += new gsDocumentoCabecera.gsDocumentoCabeceraHandler(documentoCabecera_DocumentoCabeceraRecordChanged);
        }
        // Genera los totales del documento y su descuento en la cabecera
        private void DistribuyeDescuentoCabecera()
        {
            // Discounts apply in list order, each to the bases left by the one before. Tipo values
            // other than "1" and "2" are ignored, and with no tax groups nothing changes.
            foreach (gsDocumentoDto d in documentoDtos)
            {
                decimal importe, importe_interno;
                switch (d.Tipo)
                {
                    // difusion / otros
                    case "1": // MUCHO OJO con el orden de lectura, porque el porcentaje se aplica a la base imponible nueva!!!
                        foreach (gsDocumentoImpuesto impu in documentoImpuestos)
                        {
                            // Percentages compound: two 10% discounts take a base of 100.00 to
                            // 90.00 and then 81.00, not 80.00. Tax is then recomputed from the new
                            // base at the group's rate, so 90.00 at 21 gives 18.90.
                            impu.Base_Imponible = impu.Base_Imponible - Math.Round(impu.Base_Imponible * d.Descuento_Percent / 100, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                            impu.Cuota = Math.Round(impu.Base_Imponible * impu.Porcentaje / 100, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                        }
                        break;
                    // descuento fijo
                    case "2":
                        importe = d.Descuento_Importe;
                        foreach (gsDocumentoImpuesto impu in this.documentoImpuestos)
                        {
                            // The last group absorbs what is left, so the shares add up to the
                            // exact amount: 10.00 over three groups gives 3.33, 3.33 and 3.34.
                            // With a single group it takes all of it.
                            if (documentoImpuestos.IndexOf(impu) == documentoImpuestos.Count - 1)
                                impu.Base_Imponible = impu.Base_Imponible - importe;
                            else
                            {
                                importe_interno = Math.Round((d.Descuento_Importe / Convert.ToDecimal(documentoImpuestos.Count)), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                impu.Base_Imponible = impu.Base_Imponible - importe_interno;
                                importe = importe - importe_interno;
                            }
                            impu.Cuota = Math.Round(impu.Base_Imponible * impu.Porcentaje / 100, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Must run after RecalculaImpuestos, because the discount total is measured against the
        /// Importe_Bruto set there. For example, a gross of 121.00 after a 10% discount gives
        /// Importe 108.90 and Importe_Descuentos 12.10.
        /// </summary>
        private void RecalculaTotales()
        {
            this.documentoCabecera.DocumentoCabeceraRecordChanged -= new gsDocumentoCabecera.gsDocumentoCabeceraHandler(documentoCabecera_DocumentoCabeceraRecordChanged);
            decimal Total = 0;
            this.documentoCabecera.BaseImponible = 0;
            this.documentoCabecera.Impuestos = 0;
            foreach (gsDocumentoImpuesto impu in this.documentoImpuestos)
            {
                Total = Total + impu.Base_Imponible + impu.Cuota;
                // The surcharge field holds a rate, so it is added into neither Impuestos nor
                // Total.
                this.documentoCabecera.Impuestos = this.documentoCabecera.Impuestos + impu.Cuota;
                this.documentoCabecera.BaseImponible = this.documentoCabecera.BaseImponible + impu.Base_Imponible;
            }
            this.GetCabecera().Importe = Total;
            this.documentoCabecera.Importe_Descuentos = this.documentoCabecera.Importe_Bruto - this.documentoCabecera.Importe;
            this.documentoCabecera.DocumentoCabeceraRecordChanged += new gsDocumentoCabecera.gsDocumentoCabeceraHandler(documentoCabecera_DocumentoCabeceraRecordChanged);
        }
        /// <summary>
        /// A single flag with no nesting count: one UnFreeze ends the freeze however many times
        /// Freeze was called. Deletions still change the lists while frozen.
        /// </summary>
        public void Freeze()
        {
            this.IsFreezed = true;
        }
        public void UnFreeze()
        {
            // Recalculates before clearing the flag, then raises the change event once, even when
            // nothing changed while frozen.
            this.RecalculaImpuestos();
            this.RecalculaTotales();
            this.IsFreezed = false;
            if (documentoRecordChanged != null)
            {
                documentoRecordChanged(this);
            }
        }
    }
}
