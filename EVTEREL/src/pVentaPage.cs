/*
 * Provides a transparent, non-scrolling, non-focusable page whose content is a Canvas, with public
 * fields matching those of a window card so callers can set owners and reach the canvas. EndInit
 * first calls InitializeLayout, which sizes the page and builds the canvas plus a white 3-pixel
 * line that fades out at both ends. InitializeStyle then places that line at the canvas origin.
 * Both steps are virtual, so derived pages can replace them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using pellaVo;
using pellaVo.WPF;

namespace EVTEREL
{
    public class pVentaPage : ScrollViewer
	{
        #region Otras variables según WindowCard
        public Window WindowOwner;
        public Canvas FrameOwner;
        public Canvas _ContentCanvas;
        public Rectangle _ContentLabelLine;
        public Label _ContentLabelLineMask;
        #endregion
        #region Ciclo de vida
		/// <summary>
		/// Constructor
		/// </summary>
		public pVentaPage()
		{
            // The page takes no tab stop and shows no focus rectangle. Both scroll bars are
            // disabled, so it never scrolls.
            this.IsTabStop = false;
            this.TabIndex = -1;
            this.FocusVisualStyle = null;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;

            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(pVentaPage_PreviewKeyDown);
		}
        void pVentaPage_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        public override void EndInit()
		{
			base.EndInit();
			// Layout must run before style, because InitializeStyle positions _ContentLabelLine,
			// which InitializeLayout creates.
			InitializeLayout();
			InitializeStyle();
		}
		#endregion

		#region Inicializacion
		/// <summary>
		/// Esta función inicializa los componenetes gráficos
		/// </summary>
		protected virtual void InitializeLayout()
		{
            Width = 1024; //Maximo teorico sin salirse del area de trabajo
            // 588 + 70 + 50 gives a height of 708.
            Height = (588 + 70 + 50); //Maximo teorico de imagen sin salirse del area de trabajo...
            this._ContentCanvas = new Canvas();
            this.Content = this._ContentCanvas;
            _ContentLabelLineMask = new Label();
            _ContentLabelLineMask.Width = 1024;
            _ContentLabelLineMask.Height = 3;
            // The gradient runs left to right: transparent at the start, opaque black at the
            // midpoint, and transparent again at the end.
            LinearGradientBrush l = new LinearGradientBrush();
            l.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
            l.GradientStops.Add(new GradientStop(Color.FromArgb(255, 0, 0, 0), 0.5));
            l.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
            l.StartPoint = new Point(0, 0);
            l.EndPoint = new Point(1, 0);
            _ContentLabelLineMask.Background = l;
            _ContentLabelLine = new Rectangle();
            _ContentLabelLine.Width = 1024;
            _ContentLabelLine.Height = 3;
            _ContentLabelLine.Fill = new SolidColorBrush(Colors.White);
            // Used as an opacity mask through a VisualBrush, the label's gradient makes the white
            // line fully visible at the centre and fade to nothing at both ends.
            _ContentLabelLine.OpacityMask = new VisualBrush(_ContentLabelLineMask);
        }
        /// <summary>
        /// Esta función inicializa los componenetes de estílo
        /// </summary>
        protected virtual void InitializeStyle()
        {
            try
            {
                // If _ContentLabelLine is null, for example when a derived InitializeLayout does
                // not create it, the exception is caught and ignored.
                PosicionaLeftTop(_ContentLabelLine, 0, 0);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Sets the Canvas.Left and Canvas.Top attached properties, which take effect only when the
        /// element is a child of a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// X here is a distance from the canvas's right edge. If Canvas.Left is also set on the
        /// element, WPF uses Left and ignores Right.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        #endregion
    }
}
