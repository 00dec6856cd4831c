/*
 * Defines one modifier entry attached to a ticket line: a modifier code and name, plus a value
 * code and name. It also defines a comparer that orders entries by Linea. The four text setters
 * raise TicketLineaModificadorRecordChanged whenever a handler is attached, with no freeze option.
 * gsTicketLinea subscribes to this event when it creates the modifier.
 */
using System;
using System.Collections.Generic;
using pellaVo.Persistence;

namespace pellaVo.Persistence
{
    public class gsTicketLineaModificadorComparer : IComparer<gsTicketLineaModificador>
    {
        #region IComparer<gsTicketLineaModificador> Members

        /// <summary>
        /// Ascending by Linea; used before entries are renumbered to their list positions.
        /// </summary>
        public int Compare(gsTicketLineaModificador x, gsTicketLineaModificador y)
        {
            return x.Linea.CompareTo(y.Linea);
        }
        #endregion
    }
    public class gsTicketLineaModificador
    {
		public delegate void gsTicketLineaModificadorHandler(gsTicketLineaModificador sender);
        private int linea;
        private string codigoModificador;
        private string nombreModificador;
        private string codigoModificadorValor;
        private string nombreModificadorValor;
        /// <summary>
        /// Setting Linea raises no event, so renumbering after a deletion does not notify the
        /// owning line.
        /// </summary>
        public int Linea
		{ 
			get { return this.linea; } 
			set { 
                this.linea = value;
			} 
		}
        public string CodigoModificador
        { 
			get { return this.codigoModificador; } 
			set { 
                this.codigoModificador = value;
				if (TicketLineaModificadorRecordChanged != null)
					TicketLineaModificadorRecordChanged(this);
			} 
		}
        public string NombreModificador
        { 
			get { return this.nombreModificador; } 
			set { 
                this.nombreModificador = value;
				if (TicketLineaModificadorRecordChanged != null)
					TicketLineaModificadorRecordChanged(this);
			} 
		}
        public string CodigoModificadorValor 
		{ 
			get { return this.codigoModificadorValor; } 
			set { 
                this.codigoModificadorValor = value;
				if (TicketLineaModificadorRecordChanged != null)
					TicketLineaModificadorRecordChanged(this);
			} 
		}
        public string NombreModificadorValor
		{ 
			get { return this.nombreModificadorValor; } 
			set { 
                this.nombreModificadorValor = value;
				if (TicketLineaModificadorRecordChanged != null)
					TicketLineaModificadorRecordChanged(this);
			} 
		}

		/// <summary>
		/// The sender is typed as gsTicketLineaModificador, so handlers need no cast.
		/// </summary>
		public event gsTicketLineaModificadorHandler TicketLineaModificadorRecordChanged;
    }
}
