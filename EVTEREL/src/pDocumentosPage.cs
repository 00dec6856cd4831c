/*
 * Provides a fixed 1024 by 708 page with scrolling disabled and a transparent background, whose
 * Content is a canvas that callers fill. EndInit builds the layout and then applies the style.
 * Both steps are virtual, so a derived page can replace them while keeping that order. The style
 * step sets the position of a 3-pixel white line to (0, 0).
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace EVTEREL
{
    public class pDocumentosPage:ScrollViewer
    {
        public Window WindowOwner;
        public Canvas FrameOwner;

        public Canvas _ContentCanvas;
        public Rectangle _ContentLabelLine;
        public Label _ContentLabelLineMask;

        public pDocumentosPage()
        {
            FocusVisualStyle = null;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            Background = new SolidColorBrush(Colors.Transparent);
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;

            PreviewKeyDown += new KeyEventHandler(pVentaPage_PreviewKeyDown);
        }

        void pVentaPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
 
        }

        /// <summary>
        /// InitializeStyle relies on the objects created in InitializeLayout, so the two calls must
        /// keep this order.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            InitializeLayout();
            InitializeStyle();
        }
        protected virtual void InitializeLayout()
        {
            Width = 1024;
            Height = 708;

            _ContentCanvas = new Canvas();
            Content = _ContentCanvas;

            // The mask's gradient runs left to right, from fully transparent at both ends to
            // opaque at offset 0.5. Used as an OpacityMask, it makes the white line strongest at x
            // 512 and fades it out toward both edges.
            _ContentLabelLineMask = new Label();
            _ContentLabelLineMask.Width = 1024;
            _ContentLabelLineMask.Height = 3;
            LinearGradientBrush theBrush = new LinearGradientBrush();
            theBrush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
            theBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0.5));
            theBrush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
            theBrush.StartPoint = new Point(0, 0);
            theBrush.EndPoint = new Point(1, 0);
            _ContentLabelLineMask.Background = theBrush;

            _ContentLabelLine = new Rectangle();
            _ContentLabelLine.Width = 1024;
            _ContentLabelLine.Height = 3;
            _ContentLabelLine.Fill = new SolidColorBrush(Colors.White);
            _ContentLabelLine.OpacityMask = new VisualBrush(_ContentLabelLineMask);

        }
        protected virtual void InitializeStyle()
        {
            try
            {
                // Any exception here is caught and ignored, so a failed placement leaves the page
                // usable.
                PosicionaLeftTop(_ContentLabelLine, 0, 0);
            }
            catch
            {
            }

        }
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Canvas.Right measures X from the canvas's right edge instead of its left.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

    }


}
