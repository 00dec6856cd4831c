/*
 * Base page for canvas layouts: it has a transparent background and is pinned to the top left.
 * After EndInit its content is a fresh Canvas built by InitializeLayout, which subclasses can
 * override.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo;
using pellaVo.WPF;

namespace pellaVo.Abstract
{
    public class gsAbstractPage : System.Windows.Controls.Page
    {
        protected Canvas _ContentCanvas; // o canvas inicial

        public gsAbstractPage() : base()
        {
            Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        }

        public override void EndInit()
        {
            base.EndInit();         
            InitializeLayout();             
        }

        protected virtual void InitializeLayout()
        {
            _ContentCanvas = new Canvas();
            Content = _ContentCanvas;
        }


        /// <summary>
        /// Sets Canvas attached properties, which only take effect when Elemento is a child of a
        /// Canvas such as _ContentCanvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// X is the distance from the canvas's right edge; if Left is also set on the element,
        /// Canvas uses Left.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
     

       
    }
}
