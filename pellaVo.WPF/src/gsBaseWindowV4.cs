/*
 * Provides a borderless, transparent, non-resizable base window. EndInit builds its content tree:
 * a root Canvas holding a Border, wrapped in a drop shadow when gsCore.GraphicGoodies is true,
 * which holds a ScrollViewer masked to rounded corners, which holds the content Canvas. Sizes are
 * in logical units: WindowWidth and WindowHeight times the gsScreen factors give the real window
 * size, and a ScaleTransform on the root canvas scales the content to match. Setters rerun
 * InitializeStyle or ChangeSize, and both do nothing until EndInit. When GraphicGoodies is true
 * the window fades in on Loaded, and RunDownAnnimation fades it out and waits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;

using pellaVo.WPF;
using pellaVo.Persistence;
using System.Media;


namespace pellaVo.WPF
{
    /// <summary>
    /// Window V4
    /// </summary>
    public class gsBaseWindowV4 : Window
    {

    #region Public Properties
        /// <summary>
        /// Especifica la Ventana llamadora
        /// Si se utiliza, es obligatorio especificarla
        /// </summary>
        protected System.Windows.Window TheCallerWindow
        {
            get { return this.theCallerWindow; }
            // A non-null value becomes the Owner. For null, the application's windows are searched
            // for one named FMAIN, which becomes both owner and caller; the last match wins, and
            // with no match Owner stays null.
            set 
            { 
                this.theCallerWindow = value;
                this.Owner = this.theCallerWindow;
                if(value == null && Application.Current != null)
                {
                    foreach(Window w in Application.Current.Windows)
                    {
                        if (w.Name == "FMAIN")
                        {
                            this.Owner = w;
                            this.theCallerWindow = w;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Tamaño del área de la Ventana para Contenidos
        /// </summary>
        public System.Windows.Size InnerSize
        {
            // InitializeStyle and ChangeSize overwrite this with the space left for content, so a
            // value set here lasts only until the next restyle.
            get { return this.innerSize; }
            set { this.innerSize = value; }
        }
        /// <summary>
        /// Definición del borde del control
        /// </summary>
        public System.Windows.Media.Brush ElementBorderBrush
        {
            get { return elementBorderBrush; }
            set 
            {
                // Each style setter reapplies the whole style, which is skipped before EndInit; a
                // value set earlier still takes effect because InitializeStyle reads these fields
                // at EndInit.
                if (elementBorderBrush != value)
                {
                    elementBorderBrush = value;
                    InitializeStyle();
                }
            }
        }
        /// <summary>
        /// Tamaño del borde del control
        /// </summary>
        public System.Windows.Thickness ElementBorderThickness
        {
            get { return elementBorderThickness; }
            set
            {
                if (elementBorderThickness != value)
                {
                    elementBorderThickness = value;
                    InitializeStyle();
                }
            }
        }
        /// <summary>
        /// Espacio disponible para Contenedor superior
        /// </summary>
        public System.Windows.Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }
            set
            {
                if (elementBorderPadding != value)
                {
                    elementBorderPadding = value;
                    InitializeStyle();
                }
            }
        }
        /// <summary>
        /// Espacio disponible para Contenedor de contenidos
        /// </summary>
        public System.Windows.Thickness ElementPadding
        {
            get { return elementPadding; }
            set
            {
                if (elementPadding != value)
                {
                    elementPadding = value;
                    InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Espacio desde el Control a la Ventana 
        /// </summary>
        public System.Windows.Thickness ElementExternalPadding
        {
            get { return elementExternalPadding; }
            // This setter does not restyle, and InitializeLayout overwrites the field with 10 on
            // every side when the shadow is used and 0 otherwise, so a value set before EndInit is
            // replaced.
            set { elementExternalPadding = value; }
        }
        /// <summary>
        /// Radio de Curvatura para las 4 esquinas
        /// </summary>
        public System.Windows.CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set
            {
                if (elementBorderCornerRadius != value)
                {
                    elementBorderCornerRadius = value;
                    InitializeStyle();
                }
            }
        }
        /// <summary>
        /// Brocha para el fondo de Ventana
        /// </summary>
        public System.Windows.Media.Brush ElementBackground
        {
            get { return elementBackground; }
            set
            {
                if (elementBackground != value)
                {
                    elementBackground = value;
                    InitializeStyle();
                }
            }
        }
        /// <summary>
        /// Ancho Lógico solicitado para la Ventana
        /// </summary>
        public double WindowWidth
        {
            get { return windowWidth; }
            set
            {
                // A change goes through ChangeSize, which recomputes the window size and every
                // inner size.
                if (windowWidth != value)
                {
                    windowWidth = value;
                    ChangeSize();
                }
            }
        }
        /// <summary>
        /// Alto Lógico solicitado para la Ventana
        /// </summary>
        public double WindowHeight
        {
            get { return windowHeight; }
            set
            {
                if (windowHeight != value)
                {
                    windowHeight = value;
                    ChangeSize();
                }
            }
        }
    #endregion

    #region Constructor
        /// <summary>
        /// Constructor de la Clase
        /// </summary>
        public gsBaseWindowV4()
        {
            // With GraphicGoodies the window starts fully transparent so the fade-in started on
            // Loaded can bring it up; otherwise it is opaque at once and no animation runs.
            if (gsCore.GraphicGoodies == true)
            {
                this.Opacity = 0;
            }
            else
            {
                this.Opacity = 1;
            }
            // The storyboards must exist before Loaded fires. Because LoadAnnimation is virtual
            // and called from this constructor, an override runs before any derived constructor
            // body.
            LoadAnnimation();

            // Default logical size 250 by 300, before scaling by the gsScreen factors.
            windowWidth = 250;
            windowHeight = 300;

            this.Loaded += new RoutedEventHandler(gsBaseWindow_Loaded);

            innerSize = new Size(0, 0);
            LinearGradientBrush backgroundBrush = new LinearGradientBrush();
            backgroundBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            backgroundBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
            backgroundBrush.RelativeTransform = new RotateTransform(0, 0.5, 0.5);
            this.elementBackground = backgroundBrush;
            this.elementBorderBrush = new SolidColorBrush(Colors.White);
            this.elementBorderThickness = new Thickness(4);
            this.elementBorderCornerRadius.TopLeft = 10;
            this.elementBorderCornerRadius.TopRight = 10;
            this.elementBorderCornerRadius.BottomLeft = 10;
            this.elementBorderCornerRadius.BottomRight = 10;
            this.elementBorderPadding = new Thickness(1);
            this.elementPadding = new Thickness(0, 0, 0, 0);
            // With the defaults set above, the border is 4 units thick with 1 unit of padding;
            // InitializeStyle subtracts these twice per axis.
            elementExternalPadding = new Thickness(10, 10, 10, 10); //Estos valores son debido al Shadow en DropShadowEffect

            this.ShowInTaskbar = false;
            // WPF requires WindowStyle None when AllowsTransparency is true; together with the
            // transparent background, only the rounded border and shadow show.
            this.AllowsTransparency = true;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            this.WindowStyle = System.Windows.WindowStyle.None;
            this.Background = new SolidColorBrush(Colors.Transparent);
        }
    #endregion

    #region Métodos Protegidos
        /// <summary>
        /// Runs once the window has a window handle: it switches this window's rendering to
        /// software only and then starts the fade-in.
        /// </summary>
        void gsBaseWindow_Loaded(object sender, RoutedEventArgs e)
        {

            System.Windows.Interop.HwndSource source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            System.Windows.Interop.HwndTarget target = source.CompositionTarget as System.Windows.Interop.HwndTarget; 
            target.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            this.RunUpAnnimation();
        }
        /// <summary>
        /// Unlike gsBaseComponents, this calls base.EndInit every time and first, then builds the
        /// tree and applies the style.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitialized = true;
            base.EndInit();
            InitializeLayout();
            InitializeStyle();
        }
        /// <summary>
        /// Builds two 300 ms opacity animations, 0 to 1 and 1 to 0. They name only the property;
        /// Begin(this) supplies the window as the target.
        /// </summary>
        protected virtual void LoadAnnimation()
        {
            storyboard_in = new Storyboard();
            duration_in = new TimeSpan(0, 0, 0, 0, 300);
            DoubleAnimation animation_in = new DoubleAnimation();
            animation_in.From = 0.00;
            animation_in.To = 1.00;
            animation_in.Duration = new Duration(TimeSpan.FromSeconds(duration_in.TotalSeconds));
            Storyboard.SetTargetProperty(animation_in, new PropertyPath(Window.OpacityProperty));
            storyboard_in.Children.Add(animation_in);


            storyboard_out = new Storyboard();
            duration_out = new TimeSpan(0, 0, 0, 0, 300);
            DoubleAnimation animation_out = new DoubleAnimation();
            animation_out.From = 1.00;
            animation_out.To = 0.00;

            animation_out.Duration = new Duration(TimeSpan.FromSeconds(duration_out.TotalSeconds));
            Storyboard.SetTargetProperty(animation_out, new PropertyPath(Window.OpacityProperty));
            storyboard_out.Children.Add(animation_out);
        }
        /// <summary>
        /// A new tree is built on each call. _ContentScrollBorder is never placed in the tree: it
        /// serves only as the VisualBrush for the scroll viewer's OpacityMask, so content shows
        /// only inside its white rounded rectangle with 7-unit corners.
        /// </summary>
        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                this._ContentDummy = new Canvas();

                this._ContentBorder = new Border();
                this._ContentBorder.Background = new SolidColorBrush(Colors.Transparent);

                this._ContentScrollBorder = new Border();
                this._ContentScrollBorder.Background = new SolidColorBrush(Colors.White);
                this._ContentScrollBorder.CornerRadius = new CornerRadius(7.0);

                this._ContentScroll = new ScrollViewer();
                this._ContentScroll.OpacityMask = new VisualBrush(this._ContentScrollBorder);
                this._ContentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                this._ContentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;

                this._ContentBorder.Child = _ContentScroll;

                this._ContentCanvas = new Canvas();
                _ContentScroll.Content = _ContentCanvas;

                // The shadow chrome wraps the border, and the 10-unit external padding shrinks the
                // border so the shadow fits inside the window; without the shadow the border fills
                // the window.
                if (gsCore.GraphicGoodies == true)
                {
                    this._ContentShadow1 = new Microsoft.Windows.Themes.SystemDropShadowChrome();
                    this._ContentShadow1.CornerRadius = new CornerRadius(10.0);


                    this._ContentDummy.Children.Add(this._ContentShadow1);
                    this._ContentShadow1.Child = _ContentBorder;

                    this.elementExternalPadding = new Thickness(10, 10, 10, 10);
                    this.Content = _ContentDummy;

                }
                else
                {
                    /*No Shadow*/
                    this._ContentDummy.Children.Add(this._ContentBorder);
                    this.elementExternalPadding = new Thickness(0, 0, 0, 0);
                    this.Content = _ContentDummy;
                }
            }
        }
        /// <summary>
        /// Window size is logical size times screen factor, so WindowWidth 250 with xFactor 1.5
        /// gives 375. Inner elements stay in logical units and are scaled by the ScaleTransform on
        /// the root canvas. Only Left and Top of each thickness are read and doubled, which assumes
        /// equal opposite edges.
        /// </summary>
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                this.Width = WindowWidth * gsScreen.xFactor;
                this.Height = WindowHeight * gsScreen.yFactor;

                this._ContentDummy.Width = this.Width;
                this._ContentDummy.Height = this.Height;
                // Any exception, such as a negative size when borders and padding exceed the
                // logical size, is swallowed and the remaining assignments are skipped.
                try
                {
                    // With the defaults and the shadow, the border is 250 − 2×10 = 230 wide, and
                    // the scroll viewer and its mask are 250 − 2×4 − 2×1 − 2×10 = 220 wide and 300
                    // − 8 − 2 − 20 = 270 high.
                    this._ContentBorder.Width = WindowWidth - (this.elementExternalPadding.Left * 2);
                    this._ContentBorder.Height = WindowHeight - (this.elementExternalPadding.Top * 2);

                    this._ContentBorder.BorderBrush = ElementBorderBrush;
                    this._ContentBorder.BorderThickness = ElementBorderThickness;
                    this._ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    this._ContentBorder.Padding = ElementBorderPadding;

                    this._ContentScrollBorder.Width = WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.elementExternalPadding.Left * 2);
                    this._ContentScrollBorder.Height = WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.elementExternalPadding.Top * 2);

                    this._ContentScroll.Width = WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.elementExternalPadding.Left * 2);
                    this._ContentScroll.Height = WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.elementExternalPadding.Top * 2);
                    this._ContentScroll.Background = ElementBackground;
                    this._ContentScroll.Padding = ElementPadding;

                    // InnerSize also subtracts ElementPadding; with the default zero padding it
                    // equals the scroll viewer size, 220 by 270.
                    innerSize.Width = WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.ElementPadding.Left * 2) - (this.elementExternalPadding.Left * 2);
                    innerSize.Height = WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.ElementPadding.Top * 2) - (this.elementExternalPadding.Top * 2);

                    _ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);

                    // Centres on the owner when there is one and on the screen otherwise; a
                    // startup location matters only before the window is shown.
                    if (Owner == null)
                    {
                        this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        this.Topmost = false;
                    }
                    else
                    {
                        this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        this.Topmost = false;
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Performs the same steps as InitializeStyle but is reached through the WindowWidth and
        /// WindowHeight setters, so both must be changed together to keep sizes consistent.
        /// </summary>
        protected void ChangeSize()
        {
            if (ComponentInitialized)
            {
                // The gsScreen factors are read on every call, so a changed factor takes effect at
                // the next resize or restyle.
                this.Width = WindowWidth * gsScreen.xFactor;
                this.Height = WindowHeight * gsScreen.yFactor;
                this._ContentDummy.Width = this.Width;
                this._ContentDummy.Height = this.Height;
                try
                {
                    this._ContentBorder.Width = WindowWidth - (this.elementExternalPadding.Left * 2);
                    this._ContentBorder.Height = WindowHeight - (this.elementExternalPadding.Top * 2);

                    this._ContentBorder.BorderBrush = ElementBorderBrush;
                    this._ContentBorder.BorderThickness = ElementBorderThickness;
                    this._ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    this._ContentBorder.Padding = ElementBorderPadding;

                    this._ContentScrollBorder.Width = WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.elementExternalPadding.Left * 2);
                    this._ContentScrollBorder.Height = WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.elementExternalPadding.Top * 2);

                    this._ContentScroll.Width = WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.elementExternalPadding.Left * 2);
                    this._ContentScroll.Height = WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.elementExternalPadding.Top * 2);
                    this._ContentScroll.Background = ElementBackground;
                    this._ContentScroll.Padding = ElementPadding;

                    innerSize.Width = WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.ElementPadding.Left * 2) - (this.elementExternalPadding.Left * 2);
                    innerSize.Height = WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.ElementPadding.Top * 2) - (this.elementExternalPadding.Top * 2);

                    _ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);

                    if (Owner == null)
                    {
                        this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        this.Topmost = false;
                    }
                    else
                    {
                        this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        this.Topmost = false;
                    }
                }
                catch { }
            }
        }
    #endregion
    
    #region Métodos Privados
        /// <summary>
        /// _ContentCanvas is a Canvas, so elements placed in it honour these attached Left, Top and
        /// Right values.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Blocks the caller until the clock passes the end time. Each pass synchronously runs an
        /// empty Background-priority callback so that queued input, rendering and animation work
        /// runs meanwhile. Example: 0.3 seconds is 3,000,000 ticks.
        /// </summary>
        protected void Yield(double seconds)
        {
            double ticks = seconds * TimeSpan.TicksPerSecond;
            long ticksLong = (long)ticks;
            long endTicks = (System.DateTime.Now).AddTicks(ticksLong).Ticks;
            while (System.DateTime.Now.Ticks < endTicks)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate { return null; }), null);
            }
        }
        /// <summary>
        /// Same loop, with the wait given directly in ticks, 10,000,000 per second.
        /// </summary>
        protected void Yield(long ticks)
        {
            long endTicks = (System.DateTime.Now).AddTicks(ticks).Ticks;
            while (System.DateTime.Now.Ticks < endTicks)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate { return null; }), null);
            }
        }
        /// <summary>
        /// Starts the fade-in and returns true at once; it returns false when GraphicGoodies is
        /// off, where the constructor has already made the window opaque.
        /// </summary>
        protected bool RunUpAnnimation()
        {
            if (gsCore.GraphicGoodies == true)
            {
                storyboard_in.Begin(this);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Starts the fade-out and then waits its 300 ms, 3,000,000 ticks, while pumping the
        /// dispatcher so the animation renders before the caller continues; it returns false
        /// without fading when GraphicGoodies is off.
        /// </summary>
        protected bool RunDownAnnimation()
        {
            if (gsCore.GraphicGoodies == true)
            {
                storyboard_out.Begin(this);
                this.Yield(this.duration_out.Ticks);
                return true;
            }
            else
            {
                return false;
            }
        }
    #endregion

    #region Variables Privadas
        /// <summary>
        /// Kept equal to Owner by the TheCallerWindow setter.
        /// </summary>
        private System.Windows.Window theCallerWindow;

        private System.Windows.Size innerSize;

        protected System.Windows.Media.Brush elementBorderBrush;
        private System.Windows.Thickness elementBorderThickness;
        private System.Windows.Thickness elementBorderPadding;
        private System.Windows.Thickness elementPadding;
        private System.Windows.Thickness elementExternalPadding;
        private System.Windows.CornerRadius elementBorderCornerRadius;
        protected System.Windows.Media.Brush elementBackground;

        /// <summary>
        /// Logical size that InitializeStyle and ChangeSize multiply by the screen factors.
        /// </summary>
        protected double windowWidth;
        protected double windowHeight;

        protected System.Windows.Media.Animation.Storyboard storyboard_in;
        protected System.Windows.Media.Animation.Storyboard storyboard_out;
        protected System.TimeSpan duration_in;
        protected System.TimeSpan duration_out;

        /// <summary>
        /// Root canvas set as the window's Content; it carries the scaling transform.
        /// </summary>
        protected System.Windows.Controls.Canvas _ContentDummy;
        protected System.Windows.Controls.Border _ContentBorder;
        protected System.Windows.Controls.Border _ContentScrollBorder;
        protected System.Windows.Controls.ScrollViewer _ContentScroll;
        protected System.Windows.Controls.Canvas _ContentCanvas;
        /// <summary>
        /// Created only when GraphicGoodies is true during InitializeLayout and stays null
        /// otherwise.
        /// </summary>
        protected Microsoft.Windows.Themes.SystemDropShadowChrome _ContentShadow1;
        /// <summary>
        /// Set by EndInit; InitializeLayout, InitializeStyle and ChangeSize do nothing while it is
        /// false.
        /// </summary>
        protected bool ComponentInitialized = false;

    #endregion
    }

}
