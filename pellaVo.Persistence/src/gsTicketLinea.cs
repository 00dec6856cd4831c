/*
 * Represents one ticket line with its modifier list and supplement lines; each supplement is
 * itself a gsTicketLinea sharing the parent's TicketRef. Setters store a value and raise
 * TicketLineaRecordChanged unless the line is frozen, and supplements and modifiers created
 * through the Add methods forward their own change events up to the parent. Changing units,
 * discount, tariff, state, invitation, creation date or user copies all seven values down to every
 * supplement. Units, discount or unit price also recompute ImporteTotal. Renumbering a line
 * rewrites PerteneceA on the ticket's type "3" lines, and deletions renumber the remaining entries
 * from 0.
 */
using System;
using System.Collections.Generic;
using pellaVo.Persistence;

namespace pellaVo.Persistence
{
    public class gsTicketLineaComparer : IComparer<gsTicketLinea>
    {
        #region IComparer<gsTicketLinea> Members

        public int Compare(gsTicketLinea x, gsTicketLinea y)
        {
            return x.Linea.CompareTo(y.Linea);
        }

        #endregion
    }
    public class gsTicketLinea
    {
		public delegate void gsTicketLineaHandler(gsTicketLinea sender);

        /// <summary>
        /// Must be set before Linea is assigned, because the Linea setter reads
        /// TicketRef.GetLineasTicket(). AddSuplementoLinea copies it from the parent.
        /// </summary>
        public gsTicket TicketRef;
        List<gsTicketLineaModificador> modificadores;
        List<gsTicketLinea> suplementos;
        public decimal UnidadesCocina { get; set; }
        /// <summary>
        /// Starts at -1 until assigned. The Linea setter compares PerteneceA against this old value
        /// before overwriting it.
        /// </summary>
        private int linea = -1;
        private string tipoPack=null;
        private string grupoPack = null;
        private string grupoPackNombre = null;
        private bool isPackComplete;
        private string tipo=null;
        private decimal? perteneceA=null;
        private decimal unidades;
        private string codigoArticulo;
        private string nombreArticulo=null;
        private decimal importeArticulo;
        private string codigoImpuesto=null;
        private decimal porcentajeIva;
        private decimal porcentajeRecargo;
        private DateTime fechaCreacion;
        private string usuarioCreacion;
        private decimal importeTotal;
        private string tarifa;
        private string estado;
        private byte[] imagenArticulo=null;
        private decimal porcentajeDescuento=0;
        private string nombre = null;
        private string invitacion=null;
        private string textoCocina;

        public bool IsPackComplete
		{ get { return this.isPackComplete; } 
			set { 
                this.isPackComplete = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string TipoPack
		{ 
			get { return this.tipoPack; } 
			set { 
                this.tipoPack = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string TextoCocina
		{ 
			get { return this.textoCocina; } 
			set { 
                this.textoCocina = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string GrupoPack
		{ 
			get { return this.grupoPack; } 
			set { 
                this.grupoPack = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string GrupoPackNombre
		{ 
			get { return this.grupoPackNombre; } 
			set { 
                this.grupoPackNombre = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string Tipo
		{ 
			get { return this.tipo; } 
			set { 
                this.tipo = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public decimal? PerteneceA
		{ 
			get { return this.perteneceA; } 
			set { 
                this.perteneceA = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public List<gsTicketLinea> Suplementos
		{ 
			get { return this.suplementos; } 
			set { 
                this.suplementos = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public List<gsTicketLineaModificador> Modificadores 
		{ 
			get { return this.modificadores; } 
			set { 
                this.modificadores = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string Invitacion 
		{ 
			get { return this.invitacion; } 
			set 
            {
				this.invitacion = value;
				ReplicateSuplementos();
				OnTicketLineaRecordChanged(this); 
            } 
		}
        public string Nombre 
		{ 
			get { return this.nombre; } 
			set { 
                this.nombre = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public byte[] ImagenArticulo 
		{ 
			get { return this.imagenArticulo; } 
			set { 
                this.imagenArticulo = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string CodigoImpuesto
		{ 
			get { return this.codigoImpuesto; } 
			set { 
                this.codigoImpuesto = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public decimal PorcentajeIva 
		{ 
			get { return this.porcentajeIva; } 
			set { 
                this.porcentajeIva = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public decimal PorcentajeRecargo 
		{ 
			get { return this.porcentajeRecargo; } 
			set { 
                this.porcentajeRecargo = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public DateTime FechaCreacion
		{ 
			get { return this.fechaCreacion; } 
			set 
            {
                this.fechaCreacion = value;
				ReplicateSuplementos();
				OnTicketLineaRecordChanged(this); 
            } 
		}
        public string UsuarioCreacion 
		{ 
			get { return this.usuarioCreacion; } 
			set 
            {
                this.usuarioCreacion = value;
				ReplicateSuplementos();
				OnTicketLineaRecordChanged(this); 
            } 
		}
        /// <summary>
        /// RecalculaTotal also writes through this setter, so every recalculation raises the change
        /// event. Assigning a value directly replaces the computed total until the next
        /// recalculation.
        /// </summary>
        public decimal ImporteTotal
		{ 
			get { 
				return this.importeTotal; 
			} 
			set { 
						this.importeTotal = value;
						OnTicketLineaRecordChanged(this); 
				} 
		}
        public string Tarifa 
		{ 
			get { return this.tarifa; } 
			set 
            {
                this.tarifa = value;
				ReplicateSuplementos();
				OnTicketLineaRecordChanged(this); 
            } 
		}
        public string Estado 
		{ 
			get { return this.estado; } 
			set 
            {
				this.estado = value;
				ReplicateSuplementos();
				OnTicketLineaRecordChanged(this); 
            } 
		}
        /// <summary>
        /// Supplements are updated before this line's own total is recomputed. Each supplement's
        /// copied discount and units then recompute that supplement's total as well.
        /// </summary>
        public decimal PorcentajeDescuento 
		{ 
			get { return this.porcentajeDescuento; } 
			set 
            {
                this.porcentajeDescuento = value;
				ReplicateSuplementos();
				RecalculaTotal();
				OnTicketLineaRecordChanged(this); 
            } 
		}
        public decimal ImporteArticulo
		{ 
			get { return this.importeArticulo; } 
			set { 
				this.importeArticulo = value;
				RecalculaTotal();
				OnTicketLineaRecordChanged(this); 
				} 
		}
        /// <summary>
        /// This setter raises no change event. It walks the ticket's full line list before storing
        /// the new value.
        /// </summary>
        public int Linea
		{ 
			get { return this.linea; } 
			set 
			{
				foreach (var x in this.TicketRef.GetLineasTicket())
				{
					if (x.PerteneceA != null && x.PerteneceA == (decimal)this.linea && x.Tipo == "3")
						x.PerteneceA = (decimal)value;
				}
				this.linea = value;
			}
		}
        public string CodigoArticulo
		{ 
			get { return this.codigoArticulo; } 
			set { 
				this.codigoArticulo = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        public string NombreArticulo
        { 
			get { return this.nombreArticulo; } 
			set { 
				this.nombreArticulo = value;
				OnTicketLineaRecordChanged(this); 
			} 
		}
        /// <summary>
        /// Notifies through the same guard as OnTicketLineaRecordChanged, after copying to
        /// supplements and recomputing the total.
        /// </summary>
        public decimal Unidades 
		{ 
			get { return this.unidades; } 
			set 
			{
				this.unidades = value;
				ReplicateSuplementos();
				RecalculaTotal();
				if (TicketLineaRecordChanged != null)
					if (IsFreezed == false)
						TicketLineaRecordChanged(this);
			}
		}


		/// <summary>
		/// Multiplies units by unit price, subtracts the percentage discount, and rounds to the
		/// current culture's currency decimals only when a discount applies. Example: 3 × 1.15 =
		/// 3.45; with 15% that is 3.45 − 0.5175 = 2.9325, which rounds to 2.93 under a two-decimal
		/// culture. With no discount, 3 × 1.333 stays 3.999, unrounded.
		/// </summary>
		private void RecalculaTotal()
		{
			decimal total=0;
			total=unidades * importeArticulo;
			if (porcentajeDescuento!=0)
			{
				total=total-(total*porcentajeDescuento/100);
				// Math.Round on a decimal uses banker's rounding by default, so 2.925 becomes
				// 2.92.
				total=Math.Round(total,System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
			}
			ImporteTotal=total;
		}
		/// <summary>
		/// A frozen line stops notifying from its setters, from Refresh and from forwarded
		/// supplement and modifier changes.
		/// </summary>
		public void Freeze()
		{
            this.IsFreezed=true;
		}
		/// <summary>
		/// Fires one notification, if a handler is attached, before the flag is cleared. Handlers
		/// therefore run while the line still counts as frozen.
		/// </summary>
		public void UnFreeze()
		{
            if (TicketLineaRecordChanged != null)
                TicketLineaRecordChanged(this);
            this.IsFreezed = false;
        }
        bool IsFreezed=false;
		public event gsTicketLineaHandler TicketLineaRecordChanged;

		/// <summary>
		/// Both lists start empty, so HasModificadores and HasSuplementos return false until
		/// something is added. Their null checks matter only if a caller assigns null to
		/// Modificadores or Suplementos.
		/// </summary>
		public gsTicketLinea()
		{
			this.modificadores=new List<gsTicketLineaModificador>();
			this.suplementos=new List<gsTicketLinea>();
		}
		public bool HasModificadores()
		{
			if (this.modificadores!=null)
			{
				if (this.modificadores.Count==0)
					return false;
				else
					return true;
			}
			else
				return false;
		}
		public bool HasSuplementos()
		{
			if (this.suplementos!=null)
			{
				if (this.suplementos.Count==0)
					return false;
				else
					return true;
			}
			else
				return false;
		}

		protected void OnTicketLineaRecordChanged(gsTicketLinea sender)
		{
			if (TicketLineaRecordChanged != null)
				if (IsFreezed==false)
					TicketLineaRecordChanged(this);
		}

		/// <summary>
		/// Copies the seven shared values to each supplement through its setters. Each copy
		/// recurses into that supplement's own supplements, recomputes its total where relevant and
		/// raises its event, which the parent re-raises through
		/// gsTL_TicketLineaSuplementoRecordChanged. One parent assignment can therefore produce
		/// several notifications unless the line is frozen.
		/// </summary>
		protected void ReplicateSuplementos()
		{
			if (this.Suplementos!=null)
			{
				foreach (gsTicketLinea x in this.Suplementos)
				{
					x.Unidades=this.Unidades;
					x.PorcentajeDescuento=this.PorcentajeDescuento;
					x.Tarifa=this.Tarifa;
					x.Estado=this.Estado;
					x.Invitacion =this.Invitacion ;
					x.FechaCreacion =this.FechaCreacion ;
					x.UsuarioCreacion =this.UsuarioCreacion ;
				}
			}
		}

		/// <summary>
		/// Lets callers request a notification without changing any value. It stays silent while
		/// the line is frozen.
		/// </summary>
		public void Refresh()
		{
			OnTicketLineaRecordChanged(this);
		}

    ////modificadores
		public gsTicketLineaModificador AddModificadorLinea()
		{
			// The new modifier starts with Linea 0 and no values. Its change event is wired to
			// this line's handler, so edits surface as a line change; modifiers added straight to
			// the list are not wired.
			gsTicketLineaModificador m=new gsTicketLineaModificador();
			m.TicketLineaModificadorRecordChanged+=new gsTicketLineaModificador.gsTicketLineaModificadorHandler(gsTI_TicketLineaModificadorRecordChanged);
			this.Modificadores.Add(m);
			return m;
		}
		void gsTI_TicketLineaModificadorRecordChanged(gsTicketLineaModificador sender)
		{
			if (TicketLineaRecordChanged != null)
				if (IsFreezed==false)
					TicketLineaRecordChanged(this);
		}

		public gsTicketLineaModificador GetModificadorLinea(int linea)
		{
			return this.Modificadores.Find(delegate( gsTicketLineaModificador o) {return o.Linea==linea;});
		}

		public List<gsTicketLineaModificador> GetModificadores()
		{
			return this.Modificadores;
		}

		/// <summary>
		/// After removal, the remaining modifiers are sorted by Linea and renumbered from 0. For
		/// example, numbers 0,1,2 minus 1 leave 0,2, which become 0,1. A number that is not found
		/// changes nothing.
		/// </summary>
		public void DeleteModificador(int linea)
		{
			gsTicketLineaModificador m=this.Modificadores.Find(delegate( gsTicketLineaModificador o) {return o.Linea==linea;});
			if (m!=null)
			{
				this.Modificadores.Remove(m);
				SortModificadores();	
			}
		}

		public void ModifyModificador()
		{
		}

		#region "MetodosPrivados"
		private void SortModificadores()
		{
			IComparer<gsTicketLineaModificador> lc = new gsTicketLineaModificadorComparer();
			this.Modificadores.Sort(lc);
			foreach (gsTicketLineaModificador m in this.modificadores)
			{
				m.Linea=this.modificadores.IndexOf(m);
			}
		}
		#endregion

		////suplementos

		public gsTicketLinea AddSuplementoLinea()
		{
			// The supplement starts in state "A" and inherits TicketRef so that its Linea setter
			// can run. It keeps Linea -1 until a caller numbers it. Setting Estado here raises
			// nothing because no handler is attached yet.
			gsTicketLinea s=new gsTicketLinea();
			s.TicketRef=this.TicketRef;
			s.Estado = "A";
			s.TicketLineaRecordChanged+=new gsTicketLinea.gsTicketLineaHandler(gsTL_TicketLineaSuplementoRecordChanged);
			this.Suplementos.Add(s);
			return s;
		}
		void gsTL_TicketLineaSuplementoRecordChanged(object sender)
		{
			if (TicketLineaRecordChanged != null)
				if (IsFreezed==false)
					TicketLineaRecordChanged(this);
		}

		public gsTicketLinea GetSuplementoLinea(int linea)
		{
			return this.suplementos.Find(delegate( gsTicketLinea o) {return o.Linea==linea;});
		}
		/// <summary>
		/// Returns the first supplement with that article code whose Estado is "A", or null if
		/// none. Supplements in any other state are ignored.
		/// </summary>
		public gsTicketLinea GetSuplementoLineaByArticulo(string articulo)
		{
			foreach(gsTicketLinea s in this.suplementos)
			{
				if (s.CodigoArticulo==articulo && s.Estado=="A")
					return s;
			}
			return null;
		}

		public List<gsTicketLinea> GetSuplementos()
		{
			return this.suplementos;
		}

		/// <summary>
		/// Renumbers the same way as DeleteModificador, but each new Linea goes through the
		/// supplement's Linea setter. That setter also repoints type "3" lines in the ticket that
		/// referenced the old number.
		/// </summary>
		public void DeleteSuplemento(int linea)
		{
			gsTicketLinea s=this.Suplementos.Find(delegate( gsTicketLinea o) {return o.Linea==linea;});
			if (s!=null)
			{
				this.Suplementos.Remove(s);
				SortSuplementos();	
			}
		}

		public void ModifySuplemento()
		{
		}

		#region "MetodosPrivados"
		private void SortSuplementos()
		{
			IComparer<gsTicketLinea> lc = new gsTicketLineaComparer();
			this.Suplementos.Sort(lc);
			foreach (gsTicketLinea l in this.Suplementos)
			{
				l.Linea = this.Suplementos.IndexOf(l);
			}
		}
		#endregion

    }
}
