/*
 * Holds one tax-rate bucket of a ticket: rate code, percentage, surcharge, taxable base, tax
 * amount and position number. Every property setter stores the value and then raises
 * TicketImpuestoRecordChanged with the instance as sender, so subscribers hear of each
 * single-field write.
 */
namespace pellaVo.Persistence
{
    public class gsTicketImpuesto
    {
        //Campos de la tabla
        private int linea;
        private string codigo_Impuesto;
        private decimal porcentaje;
        private decimal recargo;
        private decimal base_Imponible;
        private decimal cuota;

        //Propiedades
        public int Linea { 
        	get { return linea; }
	        // The event fires once per field written and even when the value is unchanged, so
	        // setting both base and tax raises it twice.
	        set { linea = value; if(TicketImpuestoRecordChanged != null) TicketImpuestoRecordChanged(this); } 
        }

        public string Codigo_Impuesto {
        	get { return codigo_Impuesto; }
	        set { codigo_Impuesto = value; if(TicketImpuestoRecordChanged != null) TicketImpuestoRecordChanged(this); } 
        }

        public decimal Porcentaje {
        	get { return porcentaje; }
	        set { porcentaje = value; if(TicketImpuestoRecordChanged != null) TicketImpuestoRecordChanged(this); } 
        }

        public decimal Recargo {
        	get { return recargo; }
	        set { recargo = value; if(TicketImpuestoRecordChanged != null) TicketImpuestoRecordChanged(this); } 
        }

        public decimal Base_Imponible {
        	get { return base_Imponible; }
	        set { base_Imponible = value; if(TicketImpuestoRecordChanged != null) TicketImpuestoRecordChanged(this); } 
        }

        public decimal Cuota {
        	get { return cuota; }
	        set { cuota = value; if(TicketImpuestoRecordChanged != null) TicketImpuestoRecordChanged(this); } 
        }

        //Evento cambio de propiedades del registro
        public delegate void gsTicketImpuestoHandler(object sender);
        public event gsTicketImpuestoHandler TicketImpuestoRecordChanged;
    }
}
