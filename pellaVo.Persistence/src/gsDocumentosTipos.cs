/*
 * Holds a document in memory as four kinds of record: a header, item lines, discount rows and tax
 * rows, plus comparers that sort the last three by their Linea number. Nearly every property
 * setter stores its value and then calls the record's own change handlers, passing the record as
 * sender. Header and item lines can be frozen so that a batch of assignments raises no events;
 * unfreezing then raises one event for the whole batch. Item lines also recompute ImporteTotal
 * whenever units, unit price or discount percent change. Discount and tax rows have no freeze and
 * notify on every assignment.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    #region gsDocumentoCabecera
    /// <summary>
    /// Document header. Every one of its setters stores the new value and then notifies only when a
    /// handler is attached and the header is not frozen. No setter compares old and new values, so
    /// assigning the value a property already holds still raises the event.
    /// </summary>
    public class gsDocumentoCabecera
    {

        #region Constructors
        public gsDocumentoCabecera()
        {
        }
        #endregion
        #region Variables Privadas
        private string serie;
        private decimal numDocumento;
        private DateTime fechaDocumento;
        private decimal numfiscal;
        /// <summary>
        /// Nullable and initialised to null, so a header whose creation date was never set can be
        /// told apart from a real date. FechaDocumento, by contrast, is a plain DateTime and starts
        /// at DateTime.MinValue.
        /// </summary>
        private DateTime? fechaCreacion = null;
        private string usuarioCreacion;
        private decimal importe;
        private decimal baseImponible;
        private decimal impuestos;
        private string analitica;
        private string clase;
        private string tarifa;
        private string estado;
        private string usuarioCreacion_Nombre;
        private string analitica_Nombre;
        private string tarifa_Nombre;
        private decimal importe_Bruto;
        private decimal importe_Descuentos;
        /// <summary>
        /// Only the array reference is stored and returned. Changing the bytes inside the array
        /// through a reference obtained from the getter raises no notification; only assigning the
        /// property does.
        /// </summary>
        private byte[] usuarioCreacion_Foto;
        #endregion
        #region Properties
        /// <summary>
        /// IMPORTE_BRUTO
        /// </summary>
        public decimal Importe_Bruto
        {
            get { return importe_Bruto; }
            set
            {
                importe_Bruto = value;
                // The same two-part guard appears in every header setter. A null delegate means no
                // subscribers, and IsFreezed holds back notifications while a batch of fields is
                // being loaded.
                if ((recordChanged != null) && (!IsFreezed))
                    recordChanged(this);
            }
        }
        /// <summary>
        /// IMPORTE_DESCUENTOS
        /// </summary>
        public decimal Importe_Descuentos
        {
            get { return importe_Descuentos; }
            set { importe_Descuentos = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// USUARIO_CREACION_FOTO
        /// </summary>
        public byte[] UsuarioCreacion_Foto
        {
            get { return usuarioCreacion_Foto; }
            set
            {
                usuarioCreacion_Foto = value;
                if ((recordChanged != null) && (!IsFreezed))
                    recordChanged(this);
            }
        }
        
        /// <summary>
        /// TARIFA_NOMBRE
        /// </summary>
        public string Tarifa_Nombre
        {
            get { return tarifa_Nombre; }
            set { tarifa_Nombre = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// TARIFA
        /// </summary>
        public string Tarifa
        {
            get { return tarifa; }
            set { tarifa = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }

        /// <summary>
        /// USUARIO_CREACION_NOMBRE
        /// </summary>
        public string UsuarioCreacion_Nombre
        {
            get { return usuarioCreacion_Nombre; }
            set
            {
                usuarioCreacion_Nombre = value;
                if ((recordChanged != null) && (!IsFreezed))
                    recordChanged(this);
            }
        }

        /// <summary>
        /// ANALITICA_NOMBRE
        /// </summary>
        public string Analitica_Nombre
        {
            get { return analitica_Nombre; }
            set { analitica_Nombre = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// CLASE
        /// </summary>
        public string Clase
        {
            get { return clase; }
            set { clase = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// ESTADO
        /// </summary>
        public string Estado
        {
            get { return estado; }
            set { estado = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// ANALITICA
        /// </summary>
        public string Analitica
        {
            get { return analitica; }
            set { analitica = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// FECHA_CREACION
        /// </summary>
        public DateTime? FechaCreacion
        {
            // Accepts null, which clears the creation date and still notifies subscribers.
            get { return fechaCreacion; }
            set { fechaCreacion = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// IMPORTE
        /// </summary>
        public decimal Importe
        {
            get { return importe; }
            set { importe = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// BASE_IMPONIBLE
        /// </summary>
        public decimal BaseImponible
        {
            get { return baseImponible; }
            set { baseImponible = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// IMPUESTOS
        /// </summary>
        public decimal Impuestos
        {
            get { return impuestos; }
            set { impuestos = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// USUARIO_CREACION
        /// </summary>
        public string UsuarioCreacion
        {
            get { return usuarioCreacion; }
            set { usuarioCreacion = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// NUMFISCAL
        /// </summary>
        public decimal Numfiscal
        {
            get { return numfiscal; }
            set { numfiscal = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// SERIE
        /// </summary>
        public string Serie
        {
            get { return serie; }
            set { serie = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// NUM_DOCUMENTO
        /// </summary>
        public decimal NumDocumento
        {
            get { return numDocumento; }
            set { numDocumento = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// FECHA_DOCUMENTO
        /// </summary>
        public DateTime FechaDocumento
        {
            get { return fechaDocumento; }
            set { fechaDocumento = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        #endregion
        #region Events
        #region delegate
        /// <summary>
        /// Handlers receive the header typed as object and must cast it back to gsDocumentoCabecera
        /// to read its fields.
        /// </summary>
        public delegate void gsDocumentoCabeceraHandler(object sender);
        #endregion
        /// <summary>
        /// RecordChanged
        /// </summary>
        private gsDocumentoCabeceraHandler recordChanged;
        /// <summary>
        /// Explicit accessors over the private multicast delegate that the setters and UnFreeze
        /// invoke. Adding the same handler twice makes it run twice per change. Removing a handler
        /// that was never added has no effect.
        /// </summary>
        public event gsDocumentoCabeceraHandler DocumentoCabeceraRecordChanged
        {
            add { recordChanged += value; }
            remove { recordChanged -= value; }
        }
        #endregion
        #region Freeze and UnFreeze

        /// <summary>
        /// Starts false, so a new header notifies on every assignment until Freeze is called.
        /// </summary>
        private bool IsFreezed;
        /// <summary>
        /// Calls do not nest. Freezing twice and then unfreezing once re-enables notifications.
        /// </summary>
        public void Freeze()
        {
            IsFreezed = true;
        }
        /// <summary>
        /// Raises exactly one notification whenever a handler is attached, even if nothing was
        /// assigned while frozen or the header was never frozen.
        /// </summary>
        public void UnFreeze()
        {
            // Handlers run before the flag is cleared. Any property a handler assigns during this
            // call is therefore stored without raising a nested notification.
            if (recordChanged != null)
                recordChanged(this);
            IsFreezed = false;
        }
        #endregion
    }
    #endregion
    #region gsDocumentoLinea
    /// <summary>
    /// Orders item lines by ascending Linea, for use with List.Sort and similar APIs. Both
    /// arguments must be non-null because Linea is read from each directly.
    /// </summary>
    public class gsDocumentoLineaComparer : IComparer<gsDocumentoLinea>
    {
        #region IComparer Members
        public int Compare(gsDocumentoLinea x, gsDocumentoLinea y)
        {
            return x.Linea.CompareTo(y.Linea);
        }
        #endregion
    }

    /// <summary>
    /// One item line of a document. Setters notify under the same handler-and-not-frozen guard as
    /// the header, except Linea. Units, unit price and discount percent also keep ImporteTotal in
    /// step.
    /// </summary>
    public class gsDocumentoLinea
    {
        #region Constructors
        public gsDocumentoLinea()
        {
        }
        #endregion
        #region Variables Privadas
        private int linea;
        private decimal unidades;
        private string codigoArticulo;
        private string nombreArticulo;
        private decimal importeArticulo;
        private string codigoImpuesto;
        private decimal porcentajeIva;
        private decimal porcentajeRecargo;
        /// <summary>
        /// Non-nullable, so an unset creation date reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime fechaCreacion;
        private string usuarioCreacion;
        private decimal importeTotal;
        private string tarifa;
        private string estado;
        /// <summary>
        /// As with the header photo, only the array reference is held, so edits to its contents go
        /// unnoticed.
        /// </summary>
        private byte[] imagenArticulo;
        private decimal porcentajeDescuento;
        #endregion
        #region Properties
        /// <summary>
        /// IMAGEN_ARTICULO
        /// </summary>
        public byte[] ImagenArticulo
        {
            get { return imagenArticulo; }
            set
            {
                imagenArticulo = value;
                if ((recordChanged != null) && (!IsFreezed))
                    recordChanged(this);
            }
        }
        /// <summary>
        /// CODIGO_IMPUESTO
        /// </summary>
        public string CodigoImpuesto
        {
            get { return codigoImpuesto; }
            set { codigoImpuesto = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// PORCENTAJE_IVA
        /// </summary>
        public decimal PorcentajeIva
        {
            get { return porcentajeIva; }
            set { porcentajeIva = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// PORCENTAJE_RECARGO
        /// </summary>
        public decimal PorcentajeRecargo
        {
            get { return porcentajeRecargo; }
            set { porcentajeRecargo = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// FECHA_CREACION
        /// </summary>
        public DateTime FechaCreacion
        {
            get { return fechaCreacion; }
            set { fechaCreacion = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// USUARIO_CREACION
        /// </summary>
        public string UsuarioCreacion
        {
            get { return usuarioCreacion; }
            set { usuarioCreacion = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// IMPORTE_TOTAL
        /// </summary>
        public decimal ImporteTotal
        {
            get { return importeTotal; }
            set { importeTotal = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// TARIFA
        /// </summary>
        public string Tarifa
        {
            get { return tarifa; }
            set { tarifa = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// ESTADO
        /// </summary>
        public string Estado
        {
            get { return estado; }
            set { estado = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// PORCENTAJE_DESCUENTO
        /// </summary>
        public decimal PorcentajeDescuento
        {
            get { return porcentajeDescuento; }
            // The new percentage is stored before RecalculaTotal runs, so the total is computed
            // with it. Subscribers then see an ImporteTotal that already reflects the discount.
            set { porcentajeDescuento = value;
            // RecalculaTotal assigns ImporteTotal through its property, which raises its own
            // notification. Followed by the one below, a single unfrozen discount change therefore
            // notifies twice.
            RecalculaTotal();
                if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// IMPORTE_ARTICULO
        /// </summary>
        public decimal ImporteArticulo
        {
            get { return importeArticulo; }
            // Same order as the other recalculating setters: store, recompute the total, then
            // notify. When unfrozen this also gives two notifications.
            set { importeArticulo = value;
            RecalculaTotal();
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// LINEA
        /// </summary>
        public int Linea
        {
            // Unlike every other setter here, Linea raises no notification, so renumbering lines,
            // for example before sorting with gsDocumentoLineaComparer, is silent even when
            // unfrozen.
            get { return linea; }
            set { linea = value; }
        }
        /// <summary>
        /// CODIGO_ARTICULO
        /// </summary>
        public string CodigoArticulo
        {
            get { return codigoArticulo; }
            set { codigoArticulo = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// NOMBRE_ARTICULO
        /// </summary>
        public string NombreArticulo
        {
            get { return nombreArticulo; }
            set { nombreArticulo = value;
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        /// <summary>
        /// UNIDADES
        /// </summary>
        public decimal Unidades
        {
            get { return unidades; }
            // Recalculates the total with the new quantity. Negative quantities are not rejected
            // and simply give a negative ImporteTotal.
            set { unidades = value;
            RecalculaTotal();
            if ((recordChanged != null) && (!IsFreezed))
                recordChanged(this);
            }
        }
        #endregion
        #region métodos privados
        /// <summary>
        /// Computes units times unit price, then applies the percentage discount. Example: 3 units
        /// at 10 with 15 percent off gives 30, minus 4.5, which is 25.5. It reads the backing
        /// fields, so all three inputs must be current before it runs.
        /// </summary>
        private void RecalculaTotal()
        {
            decimal valor = 0;
            valor = this.unidades * this.importeArticulo;
            // A zero discount skips both the subtraction and the rounding, so 3 units at 10.005
            // stays 30.015. Only discounted totals are rounded.
            if (this.porcentajeDescuento != 0)
            {
                valor -= ((valor * this.porcentajeDescuento) / 100);
                // The number of decimals comes from the current thread culture's currency format,
                // so the same inputs can round differently under another culture. Math.Round with
                // no mode argument rounds midpoints to the nearest even digit.
                valor = Math.Round(valor, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.
                    CurrencyDecimalDigits);
            }
            // Assigning through the property rather than the field makes the total change notify
            // subscribers, subject to the freeze flag.
            this.ImporteTotal = valor;
        }
        #endregion
        #region Events
        #region delegate
        /// <summary>
        /// Unlike the header's handler, this delegate receives the line strongly typed, so no cast
        /// is needed.
        /// </summary>
        public delegate void gsDocumentoLineaHandler(gsDocumentoLinea sender);
        #endregion
        /// <summary>
        /// RecordChanged
        /// </summary>
        private gsDocumentoLineaHandler recordChanged;
        public event gsDocumentoLineaHandler DocumentoLineaRecordChanged
        {
            add { recordChanged += value; }
            remove { recordChanged -= value; }
        }
        #endregion
        /// <summary>
        /// Public field, not a property: assigning it never raises DocumentoLineaRecordChanged, and
        /// freezing has no bearing on it.
        /// </summary>
        public string ArticuloPertenece;
        #region Freeze and UnFreeze

        private bool IsFreezed;
        /// <summary>
        /// Like the header's Freeze: a flag only, with no counting of nested calls.
        /// </summary>
        public void Freeze()
        {
            IsFreezed = true;
        }
        /// <summary>
        /// Fires one notification first, while still frozen, so properties a handler sets are
        /// stored without recursion; then re-enables notifications.
        /// </summary>
        public void UnFreeze()
        {
            if (recordChanged != null)
                recordChanged(this);
            IsFreezed = false;
        }
        #endregion
    }
    #endregion
    #region gsDocumentoDto
    /// <summary>
    /// Sorts discount rows by ascending Linea; neither argument may be null.
    /// </summary>
    public class gsDocumentoDtoComparer : IComparer<gsDocumentoDto>
    {
        #region IComparer Members
        public int Compare(gsDocumentoDto x, gsDocumentoDto y)
        {
            return x.Linea.CompareTo(y.Linea);
        }
        #endregion
    }
    /// <summary>
    /// One discount row of a document. It has no freeze, so every setter, including Linea, notifies
    /// as soon as a handler is attached. Percent and amount are stored independently, and neither
    /// is derived from the other here.
    /// </summary>
    public class gsDocumentoDto
    {
        #region Constructors
        public gsDocumentoDto()
        {
        }
        #endregion
        #region Variables Privadas
        private int linea;
        private string descuento;
        private string descuento_Nombre;
        private string tipo;
        private decimal descuento_Percent;
        private decimal descuento_Importe;
        #endregion
        #region Properties
        /// <summary>
        /// TIPO
        /// </summary>
        public string Tipo
        {
            get { return tipo; }
            set { tipo = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// DESCUENTO_PERCENT
        /// </summary>
        public decimal Descuento_Percent
        {
            get { return descuento_Percent; }
            set { descuento_Percent = value;
                if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// DESCUENTO_IMPORTE
        /// </summary>
        public decimal Descuento_Importe
        {
            get { return descuento_Importe; }
            set { descuento_Importe = value;
                if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// DESCUENTO
        /// </summary>
        public string Descuento
        {
            get { return descuento; }
            set { descuento = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// DESCUENTO_NOMBRE
        /// </summary>
        public string Descuento_Nombre
        {
            get { return descuento_Nombre; }
            set { descuento_Nombre = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// LINEA
        /// </summary>
        public int Linea
        {
            get { return linea; }
            set { linea = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        #endregion
        #region Events
        #region delegate
        /// <summary>
        /// Handlers receive the row as object and must cast it to read its fields.
        /// </summary>
        public delegate void gsDocumentoDtoHandler(object sender);
        #endregion
        /// <summary>
        /// RecordChanged
        /// </summary>
        private gsDocumentoDtoHandler recordChanged;
        public event gsDocumentoDtoHandler DocumentoDtoRecordChanged
        {
            add { recordChanged += value; }
            remove { recordChanged -= value; }
        }
        #endregion
    }
    #endregion
    #region gsDocumentoImpuesto
    /// <summary>
    /// Sorts tax rows by ascending Linea; neither argument may be null.
    /// </summary>
    public class gsDocumentoImpuestoComparer : IComparer<gsDocumentoImpuesto>
    {
        #region IComparer Members
        public int Compare(gsDocumentoImpuesto x, gsDocumentoImpuesto y)
        {
            return x.Linea.CompareTo(y.Linea);
        }
        #endregion
    }
    /// <summary>
    /// One tax row of a document. As with discount rows, there is no freeze and every setter
    /// notifies. Cuota is stored as given, not computed here from Base_Imponible, Porcentaje or
    /// Recargo.
    /// </summary>
    public class gsDocumentoImpuesto
    {
        #region Constructors
        public gsDocumentoImpuesto()
        {
        }
        #endregion
        #region Variables Privadas
        private int linea;
        private string codigo_Impuesto;
        private decimal porcentaje;
        private decimal recargo;
        private decimal base_Imponible;
        private decimal cuota;
        #endregion
        #region Properties
        /// <summary>
        /// LINEA
        /// </summary>
        public int Linea
        {
            get { return linea; }
            // Renumbering a tax row notifies subscribers, unlike renumbering an item line.
            set { linea = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// CODIGO_IMPUESTO
        /// </summary>
        public string Codigo_Impuesto
        {
            get { return codigo_Impuesto; }
            set { codigo_Impuesto = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// PORCENTAJE
        /// </summary>
        public decimal Porcentaje
        {
            get { return porcentaje; }
            set { porcentaje = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// RECARGO
        /// </summary>
        public decimal Recargo
        {
            get { return recargo; }
            set { recargo = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// BASE_IMPONIBLE
        /// </summary>
        public decimal Base_Imponible
        {
            get { return base_Imponible; }
            set { base_Imponible = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        /// <summary>
        /// CUOTA
        /// </summary>
        public decimal Cuota
        {
            get { return cuota; }
            set { 
                cuota = value;
            if (recordChanged != null)
                recordChanged(this);
            }
        }
        #endregion
        #region Events
        #region delegate
        /// <summary>
        /// Sender is typed as object, so handlers cast it back to gsDocumentoImpuesto.
        /// </summary>
        public delegate void gsDocumentoImpuestoHandler(object sender);
        #endregion
        /// <summary>
        /// RecordChanged
        /// </summary>
        private gsDocumentoImpuestoHandler recordChanged;
        public event gsDocumentoImpuestoHandler DocumentoImpuestoRecordChanged
        {
            add { recordChanged += value; }
            remove { recordChanged -= value; }
        }
        #endregion
    }
    #endregion
}
