/*
 * Builds a wizard-style page: a ScrollViewer that sizes itself to 1024×600 with scrolling off,
 * holding a Canvas with a centred caption label and a 3-pixel line under it. InitializeLayout
 * creates the controls and is called by EndInit. InitializeStyle sizes, colours and places them,
 * and runs both from EndInit and whenever Caption is set. It does nothing until the controls exist
 * and FrameOwner is assigned, so a caption set earlier is only stored until a later call applies
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Data;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    ///  Contiene un canvas con un caption mas una linea
    /// </summary>
    public class pAsistentePage : ScrollViewer
    {
        public Window WindowOwner;
        /// <summary>
        /// Its Width becomes the caption label's width in InitializeStyle; while it is null, no
        /// styling is applied.
        /// </summary>
        public Canvas FrameOwner;
        protected string caption;
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                // Restyles at once so a new caption shows immediately once the page is laid out;
                // before that, the call has no effect.
                this.InitializeStyle();
            }
        }

        public Canvas _ContentCanvas = null;
        public Label _ContentLabel = null;

        public Rectangle _ContentLabelLine = null;
        public Label _ContentLabelLineMask = null;
        /// <summary>
        /// Constructor
        /// </summary>
        public pAsistentePage()
        {
            this.FocusVisualStyle = null;



            // With both scroll bars disabled, the page never shows scroll bars.
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// The controls are created here, so they exist only after initialization finishes, for
        /// example after XAML loading or an explicit BeginInit/EndInit pair. Until then the
        /// _Content fields are null.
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

            _ContentCanvas = new Canvas();

            _ContentLabel = new Label();
            _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            _ContentCanvas.Children.Add(_ContentLabel);

            // The canvas becomes the scroll viewer's content, and both the label and the line are
            // positioned on it through Canvas attached properties.
            this.Content = _ContentCanvas;


            //Mascara para la linea inferior
            _ContentLabelLineMask = new Label();
            _ContentLabelLineMask.Width = 1024 ;
            _ContentLabelLineMask.Height = 3;
            // The mask's alpha is 0 at both ends and 255 at the midpoint. Through the OpacityMask,
            // the line is solid in the centre and fades out towards both edges, since only the
            // mask's alpha matters.
            LinearGradientBrush gb = new LinearGradientBrush();
            gb.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
            gb.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0.50));
            gb.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
            gb.StartPoint = new Point(0, 0);
            gb.EndPoint = new Point(1, 0);
            _ContentLabelLineMask.Background = gb;

            _ContentLabelLine = new Rectangle();
            _ContentLabelLine.Width = 1024 ;
            _ContentLabelLine.Height = 3;


            // Any theme other than Blue or Gray leaves the line with no fill, so it is not drawn.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    _ContentLabelLine.Fill = new SolidColorBrush(Colors.White);
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    _ContentLabelLine.Fill = new SolidColorBrush(Colors.Black);
                    break;
            }

            // The mask label is used only as the visual of a VisualBrush and is never added to the
            // canvas.
            VisualBrush vb = new VisualBrush(_ContentLabelLineMask);
            _ContentLabelLine.OpacityMask = vb;
            _ContentCanvas.Children.Add(_ContentLabelLine);
        }

        protected virtual void InitializeStyle()
        {
            try
            {
                // Both values are needed: _ContentLabel exists only after InitializeLayout, and
                // FrameOwner supplies the label width. If either is missing, nothing is changed.
                if ((_ContentLabel != null) && (FrameOwner != null))
                {
                    _ContentLabel.Width = FrameOwner.Width;
                    _ContentLabel.Height = 50;
                    // As with the line, themes other than Blue or Gray keep the label's existing
                    // foreground.
                    switch (gsCore.ApplicationTheme)
                    {
                        case gsCore.ApplicationThemeEnum.Blue:
                            _ContentLabel.Foreground = new SolidColorBrush(Colors.White);
                            break;
                        case gsCore.ApplicationThemeEnum.Gray:
                            _ContentLabel.Foreground = new SolidColorBrush(Colors.Black);
                            break;
                    }
                    _ContentLabel.FontSize = 30;
                    _ContentLabel.Content = Caption;
                    // The label sits at top 3 and is 50 high, so the line at top 53 starts just
                    // below it (3 + 50 = 53).
                    this.PosicionaLeftTop(_ContentLabel, 0, 3);

                    this.PosicionaLeftTop(_ContentLabelLine, 0, 53);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Sets the Canvas attached properties, which take effect only when the element's parent is
        /// a Canvas such as _ContentCanvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Works like PosicionaLeftTop, except that X is measured from the canvas's right edge.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
       
    }
}
