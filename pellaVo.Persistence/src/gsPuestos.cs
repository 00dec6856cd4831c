/*
 * Holds a public list of gsPuesto records, created empty by the constructor.
 */
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    public class gsPuestos
    {
        public List<gsPuesto> Puestos;

        public gsPuestos()
        {
            this.Puestos = new List<gsPuesto>();
        }
    }
}
