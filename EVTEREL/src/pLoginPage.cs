/*
 * Draws a fixed 1024 by 600 page with a centered caption label and a 3-pixel line beneath it whose
 * ends fade out. EndInit builds the canvas and its elements, then applies InitializeStyle, and
 * setting Caption applies the style again. Styling waits until both the label and FrameOwner
 * exist, since the label width is taken from FrameOwner.
 */
using pellaVo.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace EVTEREL
{
    public class pLoginPage : ScrollViewer
    {
        public Window WindowOwner;
        public Canvas FrameOwner;
        protected String caption;
        /// <summary>
        /// Each set re-runs InitializeStyle so the label text updates. Before EndInit it has no
        /// visible effect, because the label does not exist yet.
        /// </summary>
        public String Caption
        {
            get { return this.caption; }
            set
            {
                this.caption = value;
                this.InitializeStyle();
            }
        }
        public Canvas _ContentCanvas;
        public Label _ContentLabel;
        public Rectangle _ContentLabelLine;
        public Label _ContentLabelLineMask;
        public pLoginPage() : base()
        {
            this.FocusVisualStyle = null;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.Background = new System.Windows.Media.SolidColorBrush(Colors.Transparent);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
        }
        /// <summary>
        /// Layout must run before style, because InitializeStyle needs _ContentLabel.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            this.InitializeLayout();
            this.InitializeStyle();
        }
        protected virtual void InitializeLayout()
        {
            this.Width = 1024;
            this.Height = 600;
            this._ContentCanvas = new Canvas();
            this._ContentLabel = new Label();
            this._ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            this._ContentCanvas.Children.Add(this._ContentLabel);
            this.Content = this._ContentCanvas;

            //FONDO
            this._ContentLabelLineMask = new Label();
            this._ContentLabelLineMask.Width = 1024;
            this._ContentLabelLineMask.Height = 3;

            // Horizontal gradient from transparent at both ends to black in the middle. As an
            // opacity mask it makes the line fully visible at its center and invisible at its
            // edges.
            LinearGradientBrush gradient_brush = new LinearGradientBrush();
            gradient_brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
            gradient_brush.GradientStops.Add(new GradientStop(Colors.Black, 0.5));
            gradient_brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
            gradient_brush.StartPoint = new Point(0, 0);
            gradient_brush.EndPoint = new Point(1, 0);
            this._ContentLabelLineMask.Background = gradient_brush;

            this._ContentLabelLine = new Rectangle();
            this._ContentLabelLine.Width = 1024;
            this._ContentLabelLine.Height = 3;
            // Only the Blue and Gray themes give the line a fill; any other theme leaves it
            // unfilled.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    this._ContentLabelLine.Fill = new SolidColorBrush(Colors.White);
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    this._ContentLabelLine.Fill = new SolidColorBrush(Colors.Black);
                    break;
            }

            this._ContentLabelLine.OpacityMask = new VisualBrush(this._ContentLabelLineMask);
            this._ContentCanvas.Children.Add(this._ContentLabelLine);
        }
        protected virtual void InitializeStyle()
        {
            try
            {
                // Without FrameOwner the label stays unsized and unpositioned, and any exception
                // during styling is swallowed.
                if (this._ContentLabel != null && this.FrameOwner != null)
                {
                    this._ContentLabel.Width = this.FrameOwner.Width;
                    this._ContentLabel.Height = 50;
                    switch (gsCore.ApplicationTheme)
                    {
                        case gsCore.ApplicationThemeEnum.Blue:
                            this._ContentLabel.Foreground = new SolidColorBrush(Colors.White);
                            break;
                        case gsCore.ApplicationThemeEnum.Gray:
                            this._ContentLabel.Foreground = new SolidColorBrush(Colors.Black);
                            break;
                    }
                    this._ContentLabel.FontSize = 30;
                    this._ContentLabel.Content = this.Caption;
                    this.PosicionaLeftTop(this._ContentLabel, 0, 3);
                    // The line sits at 53, just under the 50-pixel label that starts at 3.
                    this.PosicionaLeftTop(this._ContentLabelLine, 0, 50 + 3);
                }
            }
            catch { }
        }
        /// <summary>
        /// Positions are attached Canvas properties, so they take effect only while the element is
        /// a child of a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Anchors the element to the canvas's right edge instead of its left.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
    }
}
