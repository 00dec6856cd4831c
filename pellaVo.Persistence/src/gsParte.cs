/*
 * Models a report as one header, a list of lines and a list of payments, and keeps the header's
 * two totals in step with them. Each child object raises its own change event from its property
 * setters. gsParte subscribes to the header and to every line and payment it creates. On any such
 * event it recomputes ImporteTickets and ImporteParte from scratch and raises ParteRecordChanged.
 * The header, the lines and gsParte itself can be frozen to mute or ignore these events, and each
 * UnFreeze forces one catch-up notification. After a deletion, lines and payments are renumbered
 * from 0 by position.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    /// <summary>
    /// Header record. Each setter stores its value and then raises ParteCabeceraRecordChanged
    /// unless frozen, even when the new value equals the old one.
    /// </summary>
    public class gsParteCabecera
    {
        public delegate void gsParteCabeceraHandler(object sender);

        public event gsParteCabeceraHandler ParteCabeceraRecordChanged;

        private string caja;
        public string Caja
        {
            get { return caja; }
            set 
            { 
                caja = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private decimal numParte;
        public decimal NumParte
        {
            get { return numParte; }
            set 
            { 
                numParte = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private DateTime fechaApertura;
        public DateTime FechaApertura
        {
            get { return fechaApertura; }
            set 
            { 
                fechaApertura = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private DateTime? fechaCierre = null;
        public DateTime? FechaCierre
        {
            get { return fechaCierre; }
            set 
            { 
                fechaCierre = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private string usuarioCierre;
        public string UsuarioCierre
        {
            get { return usuarioCierre; }
            set 
            { 
                usuarioCierre = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private string estado;
        public string Estado
        {
            get { return estado; }
            set 
            { 
                estado = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private string usuarioCierre_Nombre;
        public string UsuarioCierre_Nombre
        {
            get { return usuarioCierre_Nombre; }
            set 
            { 
                usuarioCierre_Nombre = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private byte[] usuarioCierre_Foto;
        public byte[] UsuarioCierre_Foto
        {
            get { return usuarioCierre_Foto; }
            set 
            { 
                usuarioCierre_Foto = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }
        
        /// <summary>
        /// Both totals are written by gsParte's recalculation. A value set here from outside raises
        /// the event, and an unfrozen gsParte then recomputes and overwrites it at once.
        /// </summary>
        private decimal importeTickets;
        public decimal ImporteTickets
        {
            get { return importeTickets; }
            set 
            { 
                importeTickets = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        private decimal importeParte;
        public decimal ImporteParte
        {
            get { return importeParte; }
            set 
            { 
                importeParte = value;
                if (ParteCabeceraRecordChanged != null && !IsFreezed)
                {
                    ParteCabeceraRecordChanged(this);
                }
            }
        }

        /// <summary>
        /// Freezing only mutes this header's own event; setters still store their values.
        /// </summary>
        private bool IsFreezed;
        public void Freeze()
        {
            IsFreezed = true;
        }

        /// <summary>
        /// Raises the event once, whether or not anything changed, before clearing the flag. This
        /// lets the owner catch up on everything set while frozen.
        /// </summary>
        public void UnFreeze()
        {
            if (ParteCabeceraRecordChanged != null)
            {
                ParteCabeceraRecordChanged(this);
            }
            IsFreezed = false;
        }
    }

    /// <summary>
    /// Orders lines ascending by Linea, for the renumbering after a deletion.
    /// </summary>
    public class gsParteLineaComparer : IComparer<gsParteLinea>
    {
        public int Compare(gsParteLinea x, gsParteLinea y)
        {
            return x.Linea.CompareTo(y.Linea);
        }
    }

    /// <summary>
    /// Report line; like the header, each setter except Linea raises ParteLineaRecordChanged unless
    /// frozen.
    /// </summary>
    public class gsParteLinea
    {
        public delegate void gsParteLineaHandler(gsParteLinea sender);

        public event gsParteLineaHandler ParteLineaRecordChanged;

        private int linea;
        /// <summary>
        /// Linea is the one setter that raises no event, so renumbering lines does not trigger
        /// recalculation; the totals do not read Linea anyway.
        /// </summary>
        public int Linea
        {
            get { return linea; }
            set { linea = value; }
        }

        private string nombre;
        public string Nombre
        {
            get { return nombre; }
            set 
            { 
                nombre = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private DateTime fechaCreacion;
        public DateTime FechaCreacion
        {
            get { return fechaCreacion; }
            set 
            { 
                fechaCreacion = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private string usuarioCreacion;
        public string UsuarioCreacion
        {
            get { return usuarioCreacion; }
            set 
            { 
                usuarioCreacion = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private decimal importeTotal;
        public decimal ImporteTotal
        {
            get { return importeTotal; }
            set 
            { 
                importeTotal = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private string tipo;
        public string Tipo
        {
            get { return tipo; }
            set 
            { 
                tipo = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private string estado;
        public string Estado
        {
            get { return estado; }
            set 
            { 
                estado = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private string analitica;
        public string Analitica
        {
            get { return analitica; }
            set 
            { 
                analitica = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private string medioPago;
        public string MedioPago
        {
            get { return medioPago; }
            set 
            { 
                medioPago = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private string medioPagoNombre;
        public string MedioPagoNombre
        {
            get { return medioPagoNombre; }
            set 
            { 
                medioPagoNombre = value;
                if (ParteLineaRecordChanged != null && !IsFreezed)
                {
                    ParteLineaRecordChanged(this);
                }
            }
        }

        private bool IsFreezed;
        public void Freeze()
        {
            IsFreezed = true;
        }

        /// <summary>
        /// Same catch-up as the header: one event fires before the flag is cleared.
        /// </summary>
        public void UnFreeze()
        {
            if (ParteLineaRecordChanged != null)
            {
                ParteLineaRecordChanged(this);
            }
            IsFreezed = false;
        }
    }

    /// <summary>
    /// Orders payments ascending by Linea, for the renumbering after a deletion.
    /// </summary>
    public class gsPartePagoComparer : IComparer<gsPartePago>
    {
        public int Compare(gsPartePago x, gsPartePago y)
        {
            return x.Linea.CompareTo(y.Linea);
        }
    }

    /// <summary>
    /// Payment record. It has no freeze, so every setter, Linea included, raises
    /// PartePagoRecordChanged whenever a handler is attached.
    /// </summary>
    public class gsPartePago
    {
        public delegate void gsPartePagoHandler(gsPartePago sender);

        public event gsPartePagoHandler PartePagoRecordChanged;

        private int linea;
        public int Linea
        {
            get { return linea; }
            set 
            { 
                linea = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private string medioPago;
        public string MedioPago
        {
            get { return medioPago; }
            set 
            { 
                medioPago = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private string divisa;
        public string Divisa
        {
            get { return divisa; }
            set 
            { 
                divisa = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private decimal importe;
        public decimal Importe
        {
            get { return importe; }
            set 
            { 
                importe = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private decimal importeDivisa;
        public decimal ImporteDivisa
        {
            get { return importeDivisa; }
            set 
            { 
                importeDivisa = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private string estado;
        public string Estado
        {
            get { return estado; }
            set 
            { 
                estado = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }
        
        private string medioPago_Nombre;
        public string MedioPago_Nombre
        {
            get { return medioPago_Nombre; }
            set
            {
                medioPago_Nombre = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private string divisa_Nombre;
        public string Divisa_Nombre
        {
            get { return divisa_Nombre; }
            set
            {
                divisa_Nombre = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }

        private byte[] medioPago_Imagen;
        public byte[] MedioPago_Imagen
        {
            get { return medioPago_Imagen; }
            set
            {
                medioPago_Imagen = value;
                if (PartePagoRecordChanged != null)
                {
                    PartePagoRecordChanged(this);
                }
            }
        }
    }
    
    public class gsParte
    {
        public delegate void gsParteHandler(gsParte sender);

        public event gsParteHandler ParteRecordChanged;

        /// <summary>
        /// Created once in the constructor and never replaced; GetCabecera returns this same
        /// instance.
        /// </summary>
        gsParteCabecera parteCabecera;

        List<gsParteLinea> parteLineas;

        List<gsPartePago> partePagos;

        /// <summary>
        /// Subscribes to the header at once so header edits recompute totals. Lines and payments
        /// are subscribed one by one as AddLineaParte and AddPagoParte create them.
        /// </summary>
        public gsParte()
        {
            parteCabecera = new gsParteCabecera();
            parteCabecera.ParteCabeceraRecordChanged += new gsParteCabecera.gsParteCabeceraHandler(parteCabecera_ParteCabeceraRecordChanged);
            parteLineas = new List<gsParteLinea>();
            partePagos = new List<gsPartePago>();
        }

        public gsParteCabecera GetCabecera()
        {
            return parteCabecera;
        }

        public void ModifyCabeceraParte()
        {
        }

        /// <summary>
        /// While this report is frozen the event is ignored, not queued. Otherwise the totals are
        /// rebuilt and ParteRecordChanged is raised once per child event.
        /// </summary>
        void parteCabecera_ParteCabeceraRecordChanged(object sender)
        {
            if (!IsFreezed)
            {
                RecalculaTotales();
                if (ParteRecordChanged != null)
                    ParteRecordChanged(this);
            }
        }

        /// <summary>
        /// Estado is set to "A" before the handler is attached, so that first write triggers no
        /// recalculation. Linea stays 0 for the caller to set. Every later non-Linea assignment on
        /// the line recomputes the totals.
        /// </summary>
        public gsParteLinea AddLineaParte()
        {
            gsParteLinea o = new gsParteLinea();
            o.Estado = "A";
            o.ParteLineaRecordChanged += new gsParteLinea.gsParteLineaHandler(gsTL_ParteLineaRecordChanged);
            parteLineas.Add(o);
            return o;
        }
        /// <summary>
        /// Same logic as the header handler. DeleteLineaParte also calls it directly, passing the
        /// removed line as sender, which the handler does not use.
        /// </summary>
        void gsTL_ParteLineaRecordChanged(object sender)
        {
            if (!IsFreezed)
            {
                RecalculaTotales();
                if (ParteRecordChanged != null)
                    ParteRecordChanged(this);
            }
        }

        /// <summary>
        /// Returns the first line whose Linea matches, or null; lines of any Estado are included,
        /// unlike GetLineaParteByNombre.
        /// </summary>
        public gsParteLinea GetLineaParte(int linea)
        {
            return parteLineas.Find(delegate(gsParteLinea o) { return o.Linea == linea; });
        }

        /// <summary>
        /// Only lines with Estado "A" match; the first in list order wins, and null comes back when
        /// none does.
        /// </summary>
        public gsParteLinea GetLineaParteByNombre(string nombre)
        {
            foreach (gsParteLinea o in parteLineas)
                if (o.Nombre == nombre && o.Estado == "A")
                    return o;
            return null;
        }

        /// <summary>
        /// Returns the live list. Lines added through it get no event subscription, and lines
        /// removed through it get no renumbering or recalculation.
        /// </summary>
        public List<gsParteLinea> GetLineasParte()
        {
            return parteLineas;
        }
        /// <summary>
        /// Removes the first line with that Linea; an unknown number does nothing. Linea writes
        /// raise no line event, so the handler is called by hand after renumbering to update the
        /// totals.
        /// </summary>
        public void DeleteLineaParte(int linea)
        {
            gsParteLinea x = parteLineas.Find(delegate(gsParteLinea o) { return o.Linea == linea; });
            if (x != null)
            {
                // Removal recalculates totals unless the report is frozen, in which case they stay
                // stale until another change fires or UnFreeze runs.
                parteLineas.Remove(x);
                SortLineasParte();
                gsTL_ParteLineaRecordChanged(x);
            }
        }

        public void ModifyLineaParte()
        {
        }

        private void SortLineasParte()
        {
            gsParteLineaComparer comparer = new gsParteLineaComparer();
            parteLineas.Sort(comparer);

            foreach (gsParteLinea o in parteLineas)
            {
                o.Linea = parteLineas.IndexOf(o);
            }
        }

        /// <summary>
        /// A new payment has Estado null, so it counts toward neither total until Estado becomes
        /// "T" or "A"; Linea starts at 0 as with lines.
        /// </summary>
        public gsPartePago AddPagoParte()
        {
            gsPartePago o = new gsPartePago();
            o.PartePagoRecordChanged += new gsPartePago.gsPartePagoHandler(gsTL_PartePagoRecordChanged);
            partePagos.Add(o);
            return o;
        }
        /// <summary>
        /// Same reaction as for lines and the header: ignored while frozen, otherwise recompute and
        /// notify.
        /// </summary>
        void gsTL_PartePagoRecordChanged(object sender)
        {
            if (!IsFreezed)
            {
                RecalculaTotales();
                if (ParteRecordChanged != null)
                    ParteRecordChanged(this);
            }
        }

        /// <summary>
        /// First payment with that Linea, or null; no Estado filter applies.
        /// </summary>
        public gsPartePago GetPagoParte(int linea)
        {
            return partePagos.Find(delegate(gsPartePago o) { return o.Linea == linea; });
        }

        /// <summary>
        /// Returns the live list; payments added through it are not subscribed and do not affect
        /// the totals until some other event fires.
        /// </summary>
        public List<gsPartePago> GetPagosParte()
        {
            return partePagos;
        }
        /// <summary>
        /// Removes the first payment with that Linea; no match does nothing.
        /// </summary>
        public void DeletePagoParte(int linea)
        {
            gsPartePago x = partePagos.Find(delegate(gsPartePago o) { return o.Linea == linea; });
            if (x != null)
            {
                partePagos.Remove(x);
                // Each Linea write in the renumbering raises the payment event, so the totals are
                // recalculated once per remaining payment, and once more after, unless the report is frozen.
                SortPagosParte();
                gsTL_PartePagoRecordChanged(x);
            }
        }

        public void ModifyPagoParte()
        {
        }

        /// <summary>
        /// Same sort and zero-based renumbering as for lines, except that each Linea write here
        /// raises the payment event.
        /// </summary>
        private void SortPagosParte()
        {
            gsPartePagoComparer comparer = new gsPartePagoComparer();
            partePagos.Sort(comparer);

            foreach (gsPartePago o in partePagos)
            {
                o.Linea = partePagos.IndexOf(o);
            }
        }

        /// <summary>
        /// Rebuilds both header totals from zero. The header handler is detached first because each
        /// total assignment raises the header event, which would call back into this method without
        /// end. It is reattached at the end. Any other subscribers of the header still see every
        /// assignment.
        /// </summary>
        private void RecalculaTotales()
        {
            parteCabecera.ParteCabeceraRecordChanged -= new gsParteCabecera.gsParteCabeceraHandler(parteCabecera_ParteCabeceraRecordChanged);
            parteCabecera.ImporteTickets = 0;
            parteCabecera.ImporteParte = 0;

            // Only lines with Estado "A" count. Tipo "P" subtracts ImporteTotal, "I" adds it, and
            // any other Tipo is skipped. Example: active lines I 50 and P 20 plus payments T 10
            // and A 30 give ImporteTickets 50 - 20 + 10 = 40 and ImporteParte 30.
            foreach (gsParteLinea o in GetLineasParte())
            {
                if (o.Estado == "A")
                {
                    switch (o.Tipo)
                    {
                        case "P":
                            parteCabecera.ImporteTickets -= o.ImporteTotal;
                            break;
                        case "I":
                            parteCabecera.ImporteTickets += o.ImporteTotal;
                            break;
                    }
                }
            }

            // A payment with Estado "T" adds to ImporteTickets and one with "A" adds to
            // ImporteParte; any other Estado counts toward neither.
            foreach (gsPartePago o in GetPagosParte())
            {
                if (o.Estado == "T")
                    parteCabecera.ImporteTickets += o.Importe;
                if (o.Estado == "A")
                    parteCabecera.ImporteParte += o.Importe;
            }

            parteCabecera.ParteCabeceraRecordChanged += new gsParteCabecera.gsParteCabeceraHandler(parteCabecera_ParteCabeceraRecordChanged);
        }

        /// <summary>
        /// While set, the handlers ignore child events. The children still raise them, and the
        /// children's own freeze flags are separate.
        /// </summary>
        bool IsFreezed;
        public void Freeze()
        {
            IsFreezed = true;
        }

        /// <summary>
        /// Recomputes totals before clearing the flag, then raises ParteRecordChanged once to cover
        /// every change ignored while frozen, even if there were none.
        /// </summary>
        public void UnFreeze()
        {
            RecalculaTotales();
            IsFreezed = false;
            if (ParteRecordChanged != null)
                ParteRecordChanged(this);
        }
    }
}
