/*
 * Defines a ticket discount line and a comparer that orders such lines by Linea. Each setter of
 * gsTicketDto stores its value and then raises TicketDtoRecordChanged whenever a handler is
 * attached. There is no freeze flag, so every assignment notifies.
 */
using System;
using System.Collections.Generic;
using pellaVo.Persistence;

namespace pellaVo.Persistence
{
    public class gsTicketDtoComparer : IComparer<gsTicketDto>
    {
        #region IComparer<gsTicketDto> Members

        /// <summary>
        /// Sorts in ascending Linea order. A null entry throws NullReferenceException when its
        /// Linea is read.
        /// </summary>
        public int Compare(gsTicketDto x, gsTicketDto y)
        {
            return x.Linea.CompareTo(y.Linea);
        }

        #endregion
    }
    public class gsTicketDto
    {
		public delegate void gsTicketDtoHandler(object sender);
        private int linea;
        private string descuento;
        private string descuento_Nombre;
        private string tipo;
        private decimal descuento_Percent;
        private decimal descuento_Importe;
        public string Tipo 
        { 
			get { return this.tipo; } 
			set { 
                this.tipo = value;
				if (TicketDtoRecordChanged != null)
					TicketDtoRecordChanged(this);
			} 
		}
        /// <summary>
        /// Percent and amount are stored side by side, and neither setter derives one from the
        /// other.
        /// </summary>
        public decimal Descuento_Percent
        { 
			get { return this.descuento_Percent; } 
			set { 
                this.descuento_Percent = value;
				if (TicketDtoRecordChanged != null)
					TicketDtoRecordChanged(this);
			} 
		}
        public decimal Descuento_Importe 
		{ 
			get { return this.descuento_Importe; } 
			set { 
                this.descuento_Importe = value;
				if (TicketDtoRecordChanged != null)
					TicketDtoRecordChanged(this);
			} 
		}
        public string Descuento
		{ 
			get { return this.descuento; } 
			set { 
                this.descuento = value;
				if (TicketDtoRecordChanged != null)
					TicketDtoRecordChanged(this);
			} 
		}
        public string Descuento_Nombre 
		{ 
			get { return this.descuento_Nombre; } 
			set { 
                this.descuento_Nombre = value;
				if (TicketDtoRecordChanged != null)
					TicketDtoRecordChanged(this);
			} 
		}
        public int Linea
		{ 
			get { return this.linea; } 
			set { 
                this.linea = value;
				if (TicketDtoRecordChanged != null)
					TicketDtoRecordChanged(this);
			} 
		}

		/// <summary>
		/// Handlers receive the line as an object. Setting a property to its current value still
		/// fires the event.
		/// </summary>
		public event gsTicketDtoHandler TicketDtoRecordChanged;
    }
}
