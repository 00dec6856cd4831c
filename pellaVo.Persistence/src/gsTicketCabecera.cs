/*
 * Keeps one ticket's header data in memory: identifiers, dates, users and their display names,
 * amounts, customer, till, tariff and related codes. Almost every property setter stores its value
 * and then raises TicketCabeceraRecordChanged with this instance as sender, but only when a
 * handler is attached and the object is not frozen. Freeze and UnFreeze bracket a batch of
 * assignments so that subscribers hear about them once, from UnFreeze, instead of once per setter.
 * The public fields and the FechaModificacion setter never raise the event. No setter validates,
 * converts or cross-checks its value.
 */
using System;
using pellaVo.Persistence;

namespace pellaVo.Persistence
{
    public class gsTicketCabecera
    {
        /// <summary>
        /// Subscribers receive the changed header as a plain object, so they must cast it back to
        /// gsTicketCabecera to read its values.
        /// </summary>
        public delegate void gsTicketCabeceraHandler(object sender);


        private string serie;
        private decimal numticket;
        /// <summary>
        /// The three nullable dates start null and stay null until assigned, so readers must check
        /// HasValue before using them.
        /// </summary>
        private DateTime? fechaCreacion=null;
        private DateTime? fechaCobro = null;
        private DateTime? fechaModificacion = null;
        /// <summary>
        /// Unlike the nullable dates, fechaTicket is a non-nullable DateTime, so a header that was
        /// never given one reports DateTime.MinValue rather than null.
        /// </summary>
        private DateTime fechaTicket;
        /// <summary>
        /// zona and puesto start as empty strings while most other string fields start null, so a
        /// fresh header returns "" for Zona and Puesto but null for Serie, Cliente and similar
        /// properties.
        /// </summary>
        private string zona = "";
        private string puesto="";

        private decimal numfiscal;
        private string usuarioCreacion;
        private string usuarioCobro;
        private decimal importe;
        private decimal baseImponible;
        private decimal impuestos;
        private string cliente;
        private string caja;
        private string tarifa;
        private string tipo;
        private string estado;
        private string usuarioCreacion_Nombre;
        private string usuarioCobro_Nombre;
        private string cliente_Nombre;
        private string puesto_Nombre;
        private string tarifa_Nombre;
        /// <summary>
        /// This is a public field rather than a property, so writing DividirEntre raises no change
        /// event even when the header is not frozen.
        /// </summary>
        public decimal? DividirEntre = null;

        private decimal importe_Bruto;
        private decimal importe_Descuentos;

        /// <summary>
        /// Like DividirEntre, TotalDividir is a bare nullable field that starts null, and no code
        /// in this class reads or writes it.
        /// </summary>
        public decimal? TotalDividir = null;


        /// <summary>
        /// Holds the array reference assigned through UsuarioCreacion_Foto. Only reassigning the
        /// property raises the change event; changing bytes inside the array does not.
        /// </summary>
        private byte[] usuarioCreacion_Foto;
        private string cajaAbono;
        private decimal? codigoAbono;
        private decimal? codigoCocina;
        private string nombreParking;
        private decimal numImpresiones;
        /// <summary>
        /// Comensales starts at 1 rather than null, and comensales_originales below also starts at
        /// 1. Only Comensales notifies subscribers when written.
        /// </summary>
        private int? comensales = 1;
        public int? comensales_originales = 1;
        /// <summary>
        /// owner and cajaFiscal start as empty strings, so their getters return "" rather than null
        /// before they are first assigned.
        /// </summary>
        private string owner = "";
        private string cajaFiscal = "";
        public string CajaFiscal
        {
            get
            {
                return cajaFiscal;
            }
            set
            {
                cajaFiscal = value;
                // These two nested checks are the notification guard that each notifying setter
                // repeats. With no subscriber, or with a frozen header, the value is stored
                // silently.
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Owner 
        { 
            get
            {
                return owner;
            }
            set
            {
                owner = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed==false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Accepts null as well as any integer, and nothing rejects zero or negative counts.
        /// </summary>
        public int? Comensales 
        {
            get
            {
                return comensales;
            }
            set
            {
                comensales = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Held as a decimal, not an int, and only set directly; nothing in this class increments
        /// it.
        /// </summary>
        public decimal NumImpresiones
        {
            get
            {
                return numImpresiones;
            }
            set
            {
                numImpresiones = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string CajaAbono
        {
            get
            {
                return cajaAbono;
            }
            set
            {
                cajaAbono = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Nullable, so null is distinct from zero. Assigning null still raises the change event.
        /// </summary>
        public decimal? CodigoAbono
        {
            get
            {
                return codigoAbono;
            }
            set
            {
                codigoAbono = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public decimal? CodigoCocina
        {
            get
            {
                return codigoCocina;
            }
            set
            {
                codigoCocina = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string NombreParking
        {
            get
            {
                return nombreParking;
            }
            set
            {
                nombreParking = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Tipo 
        { 
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        public string Zona
        {
            get
            {
                return zona;
            }
            set
            {
                zona = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Importe_Bruto and Importe_Descuentos are independent stored values. Setting either one
        /// does not recompute Importe or the other one.
        /// </summary>
        public decimal Importe_Bruto
        {
            get
            {
                return importe_Bruto;
            }
            set
            {
                importe_Bruto = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        public decimal Importe_Descuentos
        {
            get
            {
                return importe_Descuentos;
            }
            set
            {
                importe_Descuentos = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        public byte[] UsuarioCreacion_Foto
        {
            get
            {
                return usuarioCreacion_Foto;
            }
            set
            {
                usuarioCreacion_Foto = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }

        /// <summary>
        /// Each *_Nombre property is a separate stored string beside its code property. Changing
        /// Tarifa does not update Tarifa_Nombre, so callers must set both.
        /// </summary>
        public string Tarifa_Nombre
        {
            get
            {
                return tarifa_Nombre;
            }
            set
            {
                tarifa_Nombre = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        public string Tarifa
        {
            get
            {
                return tarifa;
            }
            set
            {
                tarifa = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        public string UsuarioCreacion_Nombre
        {
            get
            {
                return usuarioCreacion_Nombre;
            }
            set
            {
                usuarioCreacion_Nombre = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                    TicketCabeceraRecordChanged(this);
            }
        }
        public string UsuarioCobro_Nombre
        {
            get
            {
                return usuarioCobro_Nombre;
            }
            set
            {
                usuarioCobro_Nombre = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Cliente_Nombre
        {
            get
            {
                return cliente_Nombre;
            }
            set
            {
                cliente_Nombre = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Puesto_Nombre
        {
            get
            {
                return puesto_Nombre;
            }
            set
            {
                puesto_Nombre = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Caja
        {
            get
            {
                return caja;
            }
            set
            {
                caja = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Puesto 
        { 
            get
            {
                return puesto;
            }
            set
            {
                puesto = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Any string is accepted. The header does not interpret Estado or change other values when
        /// Estado changes.
        /// </summary>
        public string Estado 
        { 
            get
            {
                return estado;
            }
            set
            {
                estado = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string Cliente 
        { 
            get
            {
                return cliente;
            }
            set
            {
                cliente = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// This is the one property here whose setter raises no change event, so updating
        /// FechaModificacion never notifies subscribers, frozen or not.
        /// </summary>
        public DateTime? FechaModificacion 
        { 
            get
            {
                return fechaModificacion;
            }
            set
            {
                fechaModificacion = value;
            }
        }
        public DateTime? FechaCreacion 
        { 
            get
            {
                return fechaCreacion;
            }
            set
            {
                fechaCreacion = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public DateTime? FechaCobro 
        { 
            get
            {
                return fechaCobro;
            }
            set
            {
                fechaCobro = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Importe, BaseImponible and Impuestos are set independently. Nothing here requires the
        /// base plus taxes to equal the amount.
        /// </summary>
        public decimal Importe 
        { 
            get
            {
                return importe;
            }
            set
            {
                importe = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public decimal BaseImponible 
        { 
            get
            {
                return baseImponible;
            }
            set
            {
                baseImponible = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public decimal Impuestos 
        { 
            get
            {
                return impuestos;
            }
            set
            {
                impuestos = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string UsuarioCreacion 
        { 
            get
            {
                return usuarioCreacion;
            }
            set
            {
                usuarioCreacion = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public string UsuarioCobro 
        { 
            get
            {
                return usuarioCobro;
            }
            set
            {
                usuarioCobro = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public decimal Numfiscal 
        { 
            get
            {
                return numfiscal;
            }
            set
            {
                numfiscal = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Serie and Numticket are stored separately, and nothing here combines them or checks them
        /// as a key.
        /// </summary>
        public string Serie 
        { 
            get
            {
                return serie;
            }
            set
            {
                serie = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        /// <summary>
        /// Numticket and Numfiscal are decimals that default to 0. A header whose number was never
        /// set cannot be told apart from one explicitly set to 0.
        /// </summary>
        public decimal Numticket 
        { 
            get
            {
                return numticket;
            }
            set
            {
                numticket = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
        public DateTime FechaTicket 
        { 
            get
            {
                return fechaTicket;
            }
            set
            {
                fechaTicket = value;
                if (TicketCabeceraRecordChanged != null)
                    if (IsFreezed == false)
                        TicketCabeceraRecordChanged(this);
            }
        }
		/// <summary>
		/// Only sets a flag: setters keep storing values but stop raising events. The flag is a
		/// bool, not a counter, so one UnFreeze undoes two Freeze calls.
		/// </summary>
		public void Freeze()
		{
            this.IsFreezed=true;
		}
		/// <summary>
		/// Raises one change event for everything set while frozen, then clears the flag. The event
		/// fires whenever a handler is attached, even if the header was never frozen. The handler
		/// runs while IsFreezed is still true, so any setter it calls on this header stays silent.
		/// </summary>
		public void UnFreeze()
		{
            if (TicketCabeceraRecordChanged != null)
                TicketCabeceraRecordChanged(this);
            this.IsFreezed = false;
        }

        /// <summary>
        /// This private flag is read by each notifying setter. It starts false, so a new header
        /// notifies at once.
        /// </summary>
        bool IsFreezed=false;

		/// <summary>
		/// Handlers attached before Freeze still receive the single notification that UnFreeze
		/// raises.
		/// </summary>
		public event gsTicketCabeceraHandler TicketCabeceraRecordChanged;
    }
}
