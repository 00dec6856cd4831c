/*
 * Bundles a list of grid view items with a family string as one page's data, starting with an
 * empty list.
 */
using pellaVo.WPF;
using System;
using System.Collections.Generic;

namespace EVTEREL
{
    public class ArticulosPagePack
    {
        private List<gsGridViewItem> articulosCollection;
        private String familia;

        public List<gsGridViewItem> ArticulosCollection { get => articulosCollection; set => articulosCollection = value; }
        public String Familia { get => familia; set => familia = value; }

        public ArticulosPagePack()
        {
            // The list is created here so callers can add items right away, though the setter can
            // still replace it with null.
            articulosCollection = new List<gsGridViewItem>();
        }
    }
}
