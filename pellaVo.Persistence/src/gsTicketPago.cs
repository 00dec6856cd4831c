/*
 * Defines one payment entry of a ticket and a comparer that orders payments by Linea. Every
 * setter, Linea included, stores its value and raises TicketPagoRecordChanged whenever a handler
 * is attached. There is no freeze flag, so a caller filling in ten fields produces ten
 * notifications. The amount, the amount in the payment currency and the amount received are kept
 * as separate values, with no conversion or change calculation.
 */
using System;
using System.Collections.Generic;
using pellaVo.Persistence;

namespace pellaVo.Persistence
{
    public class gsTicketPagoComparer : IComparer<gsTicketPago>
    {
        #region IComparer<gsTicketPago> Members

        /// <summary>
        /// Ascending by Linea. Equal numbers compare as 0, and List.Sort is not stable, so such
        /// payments may end up in any order.
        /// </summary>
        public int Compare(gsTicketPago x, gsTicketPago y)
        {
            return x.Linea.CompareTo(y.Linea);
        }

        #endregion
    }
    public class gsTicketPago
    {
		public delegate void gsTicketPagoHandler(gsTicketPago sender);
        private int linea;
        private DateTime fechaCreacion;
        private string usuarioCreacion;
        private string medioPago;
        private string divisa;
        private decimal importe;
        private decimal importeDivisa;
        private decimal totalRecibido;
        private string estado;
        private string medioPago_Nombre;
        private string divisa_Nombre;
        private byte[] medioPago_Imagen;
        private string cajaCobro;
        private string cajaParte;
        /// <summary>
        /// vale starts as an empty string and codigoParte as null, while the other strings start
        /// null and the decimals 0.
        /// </summary>
        private string vale="";
        private decimal? codigoParte = null;
        public string Vale 
        { 
			get { return this.vale; } 
			set { 
                this.vale = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string CajaParte
        { 
			get { return this.cajaParte; } 
			set { 
                this.cajaParte = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public decimal? CodigoParte
		{ 
			get { return this.codigoParte; } 
			set { 
                this.codigoParte = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string CajaCobro
		{ 
			get { return this.cajaCobro; } 
			set { 
                this.cajaCobro = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        /// <summary>
        /// Stores the array reference. Only reassigning the property raises the event; changes to
        /// the array's contents do not.
        /// </summary>
        public byte[] MedioPago_Imagen
		{ 
			get { return this.medioPago_Imagen; } 
			set { 
                this.medioPago_Imagen = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string MedioPago_Nombre
		{ 
			get { return this.medioPago_Nombre; } 
			set { 
                this.medioPago_Nombre = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string Divisa_Nombre 
		{ 
			get { return this.divisa_Nombre; } 
			set { 
                this.divisa_Nombre = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public DateTime FechaCreacion
		{ 
			get { return this.fechaCreacion; } 
			set { 
                this.fechaCreacion = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string UsuarioCreacion
		{ 
			get { return this.usuarioCreacion; } 
			set { 
            this.usuarioCreacion = value;
			if (TicketPagoRecordChanged != null)
				TicketPagoRecordChanged(this);
			} 
		}
        public string MedioPago
		{ 
			get { return this.medioPago; } 
			set { 
                this.medioPago = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        /// <summary>
        /// Importe, ImporteDivisa and TotalRecibido are independent. Setting one leaves the others
        /// unchanged, so any difference between the amount received and the amount due is left to
        /// callers.
        /// </summary>
        public decimal Importe
		{ 
			get { return this.importe; } 
			set { 
                this.importe = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string Divisa 
		{ 
			get { return this.divisa; } 
			set { 
                this.divisa = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public decimal ImporteDivisa
		{ 
			get { return this.importeDivisa; } 
			set { 
                this.importeDivisa = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public decimal TotalRecibido
		{ 
			get { return this.totalRecibido; } 
			set { 
                this.totalRecibido = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        public string Estado
		{ 
			get { return this.estado; } 
			set { 
                this.estado = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}
        /// <summary>
        /// Unlike gsTicketLineaModificador.Linea, this setter notifies, so renumbering payments
        /// raises one event for each payment whose number is assigned.
        /// </summary>
        public int Linea
		{ 
			get { return this.linea; } 
			set { 
                this.linea = value;
				if (TicketPagoRecordChanged != null)
					TicketPagoRecordChanged(this);
			} 
		}

		/// <summary>
		/// Handlers get the payment itself as sender. Setting a property to its current value still
		/// raises the event.
		/// </summary>
		public event gsTicketPagoHandler TicketPagoRecordChanged;
    }
}
