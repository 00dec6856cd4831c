using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    /// <summary>
    /// Página de un gsTabComponent: su pestaña (ElementoUI, un gsTabMenuTab) y el Canvas donde se
    /// colocan sus controles (PageCanvas). Enabled pasa a la pestaña y Visible al Canvas.
    /// </summary>
    public class gsTabComponentPage
    {
        public string Codigo;
        public int Orden;
        public string Nombre;
        public object ElementoUI;
        public Canvas PageCanvas;

        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; if (ElementoUI != null) ((UIElement)ElementoUI).IsEnabled = value; }
        }

        private bool visible;
        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (PageCanvas != null) PageCanvas.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }
    }

    public class TabComponentPagesComparerByOrder : IComparer<gsTabComponentPage>
    {
        public int Compare(gsTabComponentPage x, gsTabComponentPage y)
        {
            return x.Orden.CompareTo(y.Orden);
        }
    }
}
