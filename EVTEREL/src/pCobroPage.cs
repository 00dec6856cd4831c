/*
 * Provides a fixed 1024×708 page, built as a ScrollViewer with both scroll bars disabled and a
 * transparent background, whose content is a Canvas. When initialization ends, it first builds the
 * layout and then applies the style. Both steps are virtual, so derived pages can extend them. The
 * layout builds a 3-pixel white line whose opacity fades from the edges to the centre. Two helpers
 * place elements on the canvas through its attached Left, Right and Top properties.
 */
using System.Data.Common;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using pellaVo;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Abstract;

using System.Windows.Threading;
using pellaVo.Devices;

using System.Windows.Shapes;
using CustomViewLib;

namespace EVTEREL
{
    public class pCobroPage : ScrollViewer
    {
        public Window WindowOwner;
        public System.Windows.Controls.Canvas FrameOwner;
        public Canvas _ContentCanvas;
        public Rectangle _ContentLabelLine;
        public Label _ContentLabelLineMask;


        public pCobroPage()
        {
            this.FocusVisualStyle = null;

            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.Background = new SolidColorBrush(Colors.Transparent);

            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            
        }

        private void pVentaPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// Layout must run before style, because InitializeStyle positions _ContentLabelLine, which
        /// exists only after InitializeLayout has created it.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            InitializeLayout();
            InitializeStyle();

        }

        protected virtual void InitializeLayout()
        {
            this.Width = 1024;
            this.Height = 708;

            _ContentCanvas = new Canvas();
            this.Content = _ContentCanvas;

            // The label exists only as the source of the opacity mask, and its gradient background
            // decides how much of the line shows at each point.
            _ContentLabelLineMask = new Label();
            _ContentLabelLineMask.Width = 1024;
            _ContentLabelLineMask.Height = 3;
            // Alpha goes from 0 at offset 0, to 255 at 0.5, and back to 0 at offset 1 along a
            // horizontal axis from (0,0) to (1,0), so the 1024-wide line is fully opaque at x=512
            // and fades to invisible at both ends.
            LinearGradientBrush mask = new LinearGradientBrush();
            mask.GradientStops.Add(new GradientStop(Color.FromArgb(0x00, 0x00, 0x00, 0x00), 0));
            mask.GradientStops.Add(new GradientStop(Color.FromArgb(0xFF, 0x00, 0x00, 0x00), 0.5));
            mask.GradientStops.Add(new GradientStop(Color.FromArgb(0x00, 0x00, 0x00, 0x00), 1));
            mask.StartPoint = new Point(0,0);
            mask.EndPoint = new Point(1,0);
            _ContentLabelLineMask.Background = mask;

            _ContentLabelLine = new Rectangle();
            _ContentLabelLine.Width = 1024;
            _ContentLabelLine.Height = 3;
            _ContentLabelLine.Fill = new SolidColorBrush(Colors.White);
            // A VisualBrush built from the label turns its gradient into the line's opacity mask,
            // so the white fill fades at the ends.
            _ContentLabelLine.OpacityMask = new VisualBrush(_ContentLabelLineMask);
        }

        protected virtual void InitializeStyle()
        {
            // Any exception while positioning is swallowed, so a derived style step cannot stop
            // page initialization.
            try
            {
                PosicionaLeftTop(_ContentLabelLine, 0, 0);
            }
            catch
            {}
       }

        /// <summary>
        /// Setting Canvas attached properties only affects layout when the element is a child of a
        /// Canvas, such as _ContentCanvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);

        }
        /// <summary>
        /// The X value here is measured from the canvas's right edge inward, not from its left.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

  

    }
}
