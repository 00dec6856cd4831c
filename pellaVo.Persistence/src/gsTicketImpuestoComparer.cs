/*
 * Orders gsTicketImpuesto items by ascending Linea, for List.Sort or any other IComparer-based
 * sort.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    public class gsTicketImpuestoComparer : IComparer<gsTicketImpuesto>
    {
        #region IComparer<gsTicketImpuesto> Members

        public int Compare(gsTicketImpuesto x, gsTicketImpuesto y)
        {
            return x.Linea.CompareTo(y.Linea);
        }

        #endregion
    }

}
