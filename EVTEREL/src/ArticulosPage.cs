/*
 * Holds a list of gsGridViewItem entries with a family string. The constructor starts the list
 * empty, but the setter can replace it with any list, including null.
 */
using pellaVo.WPF;
using System.Collections.Generic;
namespace EVTEREL
{
    public class ArticulosPage
    {
        private List<gsGridViewItem> articulosCollection;

        public List<gsGridViewItem> ArticulosCollection
        {
            get { return articulosCollection; }
            set { articulosCollection = value; }
        }

        private string familia;

        public string Familia
        {
            get { return familia; }
            set { familia = value; }
        }

        public ArticulosPage()
        {
            articulosCollection = new List<gsGridViewItem>();
        }
    }
}
