/*
 * Holds one sales ticket in memory as a header plus separate lists of lines, discounts, payments
 * and taxes. Each list has matching Add, Get-by-Linea, Get-all and Delete methods; Add creates an
 * empty item, appends it and returns it for the caller to fill in, including its Linea. Lookups by
 * Linea use List.Find, which returns the first match or null, so the ticket relies on callers to
 * keep Linea values unique within each list.
 */
namespace pellaVo.Persistence
{
	/// <summary>
	/// Summary description for jsTicket.
	/// </summary>
	public class jsTicket
	{
		public jsTicketCabecera        TicketCabecera;
		public System.Collections.Generic.List<jsTicketLinea>     TicketLineas;
		public System.Collections.Generic.List<jsTicketDto> TicketDtos;
		public System.Collections.Generic.List<jsTicketPago>    TicketPagos;
		public System.Collections.Generic.List<jsTicketImpuesto> TicketImpuestos;

		public jsTicket()
		{
			this.TicketCabecera = new jsTicketCabecera();
			this.TicketLineas   = new System.Collections.Generic.List<jsTicketLinea>();
			this.TicketDtos     = new System.Collections.Generic.List<jsTicketDto>();
			this.TicketPagos    = new System.Collections.Generic.List<jsTicketPago>();
			this.TicketImpuestos = new System.Collections.Generic.List<jsTicketImpuesto>();
		}

		public jsTicketCabecera GetCabecera()
		{
			return this.TicketCabecera;
		}    

		public jsTicketLinea AddLineaTicket()
		{
			jsTicketLinea oTL = new jsTicketLinea();
			oTL.Estado = "A"; // ACTIVO
			this.TicketLineas.Add(oTL);

			return oTL;
		}
		
		public jsTicketLinea GetLineaTicket(int linea)
		{
			// Searches by Linea regardless of Estado, unlike GetLineaTicketByArticulo.
			return this.TicketLineas.Find(delegate(jsTicketLinea o) { return o.Linea == linea; });
		}

		public jsTicketLinea GetLineaTicketByArticulo(string articulo)
		{
			foreach (jsTicketLinea o in TicketLineas)
			{
				// Only lines with Estado "A" match, and the first in list order wins, so an
				// article with several active lines always returns the earliest.
				if (o.CodigoArticulo == articulo && o.Estado == "A")
				{
					return o;
				}
			}
			return null;
		}

		public System.Collections.Generic.List<jsTicketLinea> GetLineasTicket()
		{
			return this.TicketLineas;
		}    

		public void DeleteLineaTicket(int linea) 
		{
			// Only the first line with this Linea is removed; an unknown number leaves the list
			// unchanged.
			jsTicketLinea oTL = this.TicketLineas.Find(delegate(jsTicketLinea o) { return o.Linea == linea; });
			if (oTL != null)
			{
				this.TicketLineas.Remove(oTL);
			}
		}
		
		public void ModifyLineaTicket() 
		{
		}    

		/// <summary>
		/// The new discount starts with default field values and no Estado, unlike ticket lines.
		/// </summary>
		public jsTicketDto AddDtoTicket()
		{
			jsTicketDto oTL = new jsTicketDto();
			this.TicketDtos.Add(oTL);

			return oTL;
		}

		public jsTicketDto GetDtoTicket(int linea)
		{
			return this.TicketDtos.Find(delegate(jsTicketDto o) { return o.Linea == linea; });
		}

		public System.Collections.Generic.List<jsTicketDto> GetDtosTicket()
		{
			return this.TicketDtos;
		}    

		public void DeleteDtoTicket(int linea) 
		{
			jsTicketDto oTL = this.TicketDtos.Find(delegate(jsTicketDto o) { return o.Linea == linea; });
			if (oTL != null)
			{
				this.TicketDtos.Remove(oTL);
			}
		}
		
		public void ModifyDtoTicket() 
		{
		}    

		public jsTicketPago AddPagoTicket()
		{
			jsTicketPago oP = new jsTicketPago();
			this.TicketPagos.Add(oP);

			return oP;
		}

		public jsTicketPago GetPagoTicket(int linea)
		{
			return this.TicketPagos.Find(delegate(jsTicketPago o) { return o.Linea == linea; });
		}

		public System.Collections.Generic.List<jsTicketPago> GetPagosTicket()
		{
			return this.TicketPagos;
		}    

		public void DeletePagoTicket(int linea) 
		{
			// Only the first payment with this Linea is removed; an unknown number leaves the list
			// unchanged.
			jsTicketPago oP = this.TicketPagos.Find(delegate(jsTicketPago o) { return o.Linea == linea;  });
			if (oP != null)
			{
				this.TicketPagos.Remove(oP);
			}
		}
		
		public jsTicketImpuesto AddImpuestoTicket()
		{
			jsTicketImpuesto oI = new jsTicketImpuesto();
			this.TicketImpuestos.Add(oI);
			return oI;
		}

		public jsTicketImpuesto GetImpuestoTicket(int linea)
		{
			return this.TicketImpuestos.Find(delegate(jsTicketImpuesto o) { return o.Linea == linea;  });
		}

		public System.Collections.Generic.List<jsTicketImpuesto> GetImpuestosTicket()
		{
			return this.TicketImpuestos;
		}    

		public void DeleteImpuestoTicket(int linea) 
		{
			// Only the first tax entry with this Linea is removed; an unknown number leaves the
			// list unchanged.
			jsTicketImpuesto oI = this.TicketImpuestos.Find(delegate(jsTicketImpuesto o) { return o.Linea == linea;  });
			if (oI != null)
			{
				this.TicketImpuestos.Remove(oI);
			}
		}
	}
}
