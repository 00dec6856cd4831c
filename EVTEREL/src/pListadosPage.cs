/*
 * Builds a 1024x600 page with a centred white title and, under it, a 3-pixel line whose white fill
 * fades to transparent at both ends. The constructor only sets scrolling, background and
 * alignment. EndInit creates the canvas, title and line and then styles them. Setting Caption
 * restyles the page, but styling takes effect only once EndInit has created the label and
 * FrameOwner is set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using pellaVo.WPF;

namespace EVTEREL
{
    public class pListadosPage : ScrollViewer
    {
        public Window WindowOwner;
        public Canvas FrameOwner;
        protected String caption;

        public Canvas _ContentCanvas;
        public Label _ContentLabel;
        public Rectangle _ContentLabelLine;
        public Label _ContentLabelLineMask;

        public String Caption { get { return caption; } set { caption = value; InitializeStyle(); } }

        public pListadosPage() : base()
        {
            FocusVisualStyle = null;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            Background = new SolidColorBrush(Colors.Transparent);
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
        }

        public override void EndInit()
        {
            base.EndInit();
            InitializeLayout();
            InitializeStyle();
        }

        protected virtual void InitializeLayout()
        {
            Width = 1024;
            Height = 600;
            
            _ContentCanvas = new Canvas();

            _ContentLabel = new Label();
            _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            _ContentCanvas.Children.Add(_ContentLabel);

            Content = _ContentCanvas;

            // This label is never added to the canvas; it only serves as the source of the line's
            // opacity mask. Its gradient runs from alpha 0 at the edges to 255 at the middle, so
            // the line is solid at x 512 and invisible at both ends.
            _ContentLabelLineMask = new Label();
            _ContentLabelLineMask.Width = 1024;
            _ContentLabelLineMask.Height = 3;
            System.Windows.Media.LinearGradientBrush zBrush = new System.Windows.Media.LinearGradientBrush();
            zBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(0, 0, 0, 0), 0.0));
            zBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(255, 0, 0, 0), 0.5));
            zBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(0, 0, 0, 0), 1.0));
            zBrush.StartPoint = new Point(0, 0);
            zBrush.EndPoint = new Point(1, 0);
            _ContentLabelLineMask.Background = zBrush;

            _ContentLabelLine = new Rectangle();
            _ContentLabelLine.Width = 1024;
            _ContentLabelLine.Height = 3;
            _ContentLabelLine.Fill = new SolidColorBrush(Colors.White);
            _ContentLabelLine.OpacityMask = new VisualBrush(_ContentLabelLineMask);
            _ContentCanvas.Children.Add(_ContentLabelLine);
        }

        protected virtual void InitializeStyle()
        {
            try
            {
                // Without a FrameOwner nothing is styled, because the title takes the frame's
                // width so that centring follows the frame. The title sits at y 3 with a height of
                // 50, and the line at y 53, just below it.
                if (_ContentLabel != null && FrameOwner != null)
                {
                    _ContentLabel.Width = FrameOwner.Width;
                    _ContentLabel.Height = 50;
                    _ContentLabel.Foreground = new SolidColorBrush(Colors.White);
                    _ContentLabel.FontSize = 30;
                    _ContentLabel.Content = Caption;

                    PosicionaLeftTop(_ContentLabel, 0, 3);
                    PosicionaLeftTop(_ContentLabelLine, 0, 53);
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets the Canvas attached properties, which take effect only when the element's parent is
        /// a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Here X is measured from the canvas's right edge.
        /// </summary>
        protected void PosicionaRightTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
    }
}
