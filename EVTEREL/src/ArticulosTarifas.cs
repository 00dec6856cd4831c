/*
 * Plain holder for a code and a name, both string properties over fields that start null. The
 * constructor sets nothing.
 */
using pellaVo.WPF;

namespace EVTEREL
{
    public class ArticulosTarifas
    {
        private string codigo;

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }
        private string nombre;

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }
        public ArticulosTarifas()
        {

        }

    }
}
