using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace pellaVo.WPF
{
    /// <summary>
    /// Página de un gsTabMenu: su pestaña (ElementoUI, un gsTabMenuTab) y los elementos del menú
    /// que gsTabMenu.ConstructMenuPage convierte en separadores, grupos y botones.
    /// </summary>
    public class gsTabMenuPage
    {
        public string Codigo;
        public int Orden;
        public string Nombre;
        public object ElementoUI;
        public List<gsTabMenuItem> MenuItems = new List<gsTabMenuItem>();

        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; if (ElementoUI != null) ((UIElement)ElementoUI).IsEnabled = value; }
        }

        public gsTabMenuItem AddMenuItem(gsTabMenuItem.gsTabMenuItemKindEnum Kind, int Orden, string Codigo, string Nombre, BitmapSource Imagen, bool Enabled, int NumeroElementos)
        {
            gsTabMenuItem item = new gsTabMenuItem();
            item.Kind = Kind;
            item.Orden = Orden;
            item.Codigo = Codigo;
            item.Nombre = Nombre;
            item.Imagen = Imagen;
            item.Enabled = Enabled;
            item.NumeroElementos = NumeroElementos;
            MenuItems.Add(item);
            return item;
        }

        public gsTabMenuItem MenuItemFindByCodigo(string Codigo)
        {
            return MenuItems.Find(o => o.Codigo == Codigo);
        }
    }

    /// <summary>
    /// Elemento de una página de menú: un separador con título, un grupo (Menu) de
    /// NumeroElementos botones, o un botón del último grupo abierto.
    /// </summary>
    public class gsTabMenuItem
    {
        public enum gsTabMenuItemKindEnum
        {
            gsTBMITEMSEPARATOR,
            gsTBMITEMMENU,
            gsTBMITEMBUTTON
        }

        public gsTabMenuItemKindEnum Kind;
        public int Orden;
        public string Codigo;
        public string Nombre;
        public BitmapSource Imagen;
        public int NumeroElementos;
        public object ElementoUI;

        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; if (ElementoUI != null) ((UIElement)ElementoUI).IsEnabled = value; }
        }
    }

    public class MenuPagesComparerByOrder : IComparer<gsTabMenuPage>
    {
        public int Compare(gsTabMenuPage x, gsTabMenuPage y)
        {
            return x.Orden.CompareTo(y.Orden);
        }
    }
}
