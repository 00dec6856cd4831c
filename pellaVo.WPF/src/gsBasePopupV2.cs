/*
 * Provides a Popup that builds its own visual tree: an outer Border holds a ScrollViewer, and the
 * ScrollViewer holds a Canvas that subclasses fill. Most appearance setters store a value and call
 * InitializeStyle. Both InitializeLayout and InitializeStyle do nothing until EndInit sets
 * ComponentInitialized, so values set during XAML loading are only stored at first. EndInit then
 * builds the tree and applies sizes, including a uniform scale on the Canvas that fits
 * InnerSize-based content into the scroll area. Protected helpers place children on the Canvas and
 * pump the dispatcher for a time while waiting on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using pellaVo;
using System.Windows.Threading;


namespace pellaVo.WPF
{
    public class gsBasePopupV2 : Popup
    {
        #region Members
        /// <summary>
        /// Recomputed by InitializeStyle from WindowWidth and WindowHeight, so a value given
        /// through InnerSize is replaced the next time the style runs.
        /// </summary>
        private Size innerSize;
        private Brush elementBorderBrush;
        private Thickness elementBorderThickness;
        private Thickness elementBorderPadding;
        private Thickness elementPadding;
        private CornerRadius elementBorderCornerRadius;
        private Brush elementBackground;
        private Thickness elementExternalPadding;
        /// <summary>
        /// Backing field for AnnimatePopup. It starts true to match the Fade animation set in the
        /// constructor.
        /// </summary>
        private bool annimatePopup = true;
        /// <summary>
        /// Unscaled window size; InitializeStyle multiplies it by gsScreen.xFactor or yFactor to
        /// get the real Width and Height.
        /// </summary>
        protected double windowWidth;
        protected double windowHeight;
        protected Border _ContentBorder;
        /// <summary>
        /// Used only as the OpacityMask source for _ContentScroll; it is never added to the visual
        /// tree.
        /// </summary>
        protected Border _ContentScrollBorder;
        protected ScrollViewer _ContentScroll;
        protected StackPanel _ContentPanel;
        /// <summary>
        /// Drawing surface for subclass content; InitializeStyle replaces its RenderTransform with
        /// a uniform scale.
        /// </summary>
        protected Canvas _ContentCanvas;

        //NO ES VISUAL
        protected bool ComponentInitialized = false;
        #endregion

        #region Properties
        /// <summary>
        /// permite annimar el popUp.
        /// </summary>
        public bool AnnimatePopup
        {
            // Maps true to PopupAnimation.Fade and false to PopupAnimation.None.
            set
            {
                annimatePopup = value;
                if (annimatePopup)
                {
                    this.PopupAnimation = PopupAnimation.Fade;
                }
                else
                {
                    this.PopupAnimation = PopupAnimation.None;
                }
            }
            get
            {
                return annimatePopup;
            }
        }


        /// <summary>
        /// tamanio especificado por el usuario para el contenido interno.
        /// </summary>
        public Size InnerSize
        {
            // Does not restyle. InitializeStyle overwrites this value from WindowWidth,
            // WindowHeight and the paddings.
            set
            {
                this.innerSize = value;
            }
            get
            {
                return innerSize;
            }
        }

        public Brush ElementBorderBrush
        {
            // Like the other Element* setters, this restyles immediately; before EndInit the
            // restyle does nothing, so the value is only stored.
            set
            {
                this.elementBorderBrush = value;
                InitializeStyle();
            }
            get
            {
                return elementBorderBrush;
            }
        }
        public Thickness ElementBorderThickness
        {
            set
            {
                this.elementBorderThickness = value;
                InitializeStyle();
            }
            get
            {
                return elementBorderThickness;
            }
        }
        public Thickness ElementBorderPadding
        {
            set
            {
                this.elementBorderPadding = value;
                InitializeStyle();
            }
            get
            {
                return elementBorderPadding;
            }
        }
        public Thickness ElementPadding
        {
            set
            {
                this.elementPadding = value;
                InitializeStyle();
            }
            get
            {
                return elementPadding;
            }
        }
        public CornerRadius ElementBorderCornerRadius
        {
            set
            {
                elementBorderCornerRadius = value;
                InitializeStyle();
            }
            get
            {
                return elementBorderCornerRadius;
            }
        }
        public Brush ElementBackground
        {
            set
            {
                elementBackground = value;
                InitializeStyle();
            }
            get
            {
                return elementBackground;
            }
        }

        public Thickness ElementExternalPadding
        {
            // Does not call InitializeStyle, so a new value takes effect at the next restyle.
            set
            {
                elementExternalPadding = value;
            }
            get
            {
                return elementExternalPadding;
            }
        }

        public double WindowWidth
        {
            set
            {
                // The equality check avoids a restyle when the value does not change.
                if (windowWidth != value)
                {
                    windowWidth = value;
                    InitializeStyle();
                }
            }
            get
            {
                return windowWidth;
            }
        }
        public double WindowHeight
        {
            set
            {
                if (windowHeight != value)
                {
                    windowHeight = value;
                    InitializeStyle();
                }
            }
            get
            {
                return windowHeight;
            }
        }
        #endregion

        #region Constructor/Ini

        /// <summary>
        /// Sets the default appearance: a two-stop gradient background at 0.7 opacity, a white
        /// 4-unit border with radius 10, and paddings of 1, 3 and 10. The popup opens to the right
        /// of its placement target.
        /// </summary>
        public gsBasePopupV2()
            : base()
        {
            innerSize = new Size(0, 0);
            LinearGradientBrush bb = new LinearGradientBrush();
            bb.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
            bb.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
            bb.Opacity = 0.7;
            elementBackground = bb;
            elementBorderBrush = new SolidColorBrush(Colors.White);
            elementBorderThickness = new Thickness(4);
            elementBorderCornerRadius = new CornerRadius(10);
            elementBorderPadding = new Thickness(1);
            elementPadding = new Thickness(3);
            elementExternalPadding = new Thickness(10);
            PopupAnimation = PopupAnimation.Fade;
            Placement = PlacementMode.Right;
        }


        /// <summary>
        /// Indica que ya se cargaron las propiedades y las valida inicializando 
        /// la vista del componente.
        /// </summary>
        public override void EndInit()
        {
            // The flag has to be set before InitializeLayout and InitializeStyle run, because both
            // return at once while it is false. The layout is built first so InitializeStyle has
            // controls to size.
            ComponentInitialized = true;
            InitializeLayout();
            InitializeStyle();
            // base.EndInit runs only when BeginInit was called first, so the base init calls stay
            // paired; calling EndInit directly only builds and styles.
            if (initPending)
            {
                initPending = false;
                base.EndInit();
            }
        }

        private bool initPending = false;

        public override void BeginInit()
        {
            base.BeginInit();
            initPending = true;
        }

        #endregion

        #region Initialize Components

        /// <summary>
        /// Genera los controls especificos del componente.
        /// </summary>
        protected virtual void InitializeLayout()
        {
            // Each run creates a new tree and replaces Child, so anything a subclass put on the
            // old Canvas is dropped.
            if (ComponentInitialized == true)
            {
                // Lets the transparent outer Border and the rounded corners render without an
                // opaque popup background.
                this.AllowsTransparency = true;

                //Cargo Borde general SIN fondo.
                _ContentBorder = new Border();
                _ContentBorder.Background = new SolidColorBrush(Colors.Transparent);

                //Borde de Scroll
                _ContentScrollBorder = new Border();
                _ContentScrollBorder.Background = new SolidColorBrush(Colors.White);
                _ContentScrollBorder.CornerRadius = new CornerRadius(7);

                //Cargo el scrol viewer
                _ContentScroll = new ScrollViewer();
                // Masks the scroll viewer with the rounded white border, so its content is clipped
                // to the 7-unit rounded corners.
                _ContentScroll.OpacityMask = new VisualBrush(_ContentScrollBorder);
                this._ContentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                this._ContentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentBorder.Child = _ContentScroll;

                //Cargo el contenedor canvas que sera escalado para ajustar al 
                //desplazamiento del scroll
                _ContentCanvas = new Canvas();
                _ContentScroll.Content = _ContentCanvas;

                this.Child = _ContentBorder;
            }
        }

        /// <summary>
        /// Sets the window size and the nested sizes, then a uniform zoom, all from the current
        /// property values. Exceptions inside the try are swallowed, so the sizing simply stops
        /// partway.
        /// </summary>
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                //Tamanio de la ventana del componente.
                Width = WindowWidth * gsScreen.xFactor;
                Height = WindowHeight * gsScreen.yFactor;
                try
                {
                    // Only the Left and Top insets are doubled, so the code assumes they match the
                    // Right and Bottom ones.
                    _ContentBorder.Width = Width - elementExternalPadding.Left * 2;
                    _ContentBorder.Height = Height - elementExternalPadding.Top * 2;
                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    _ContentBorder.Padding = ElementBorderPadding;
                    DropShadowEffect bb = new DropShadowEffect();
                    bb.Color = Colors.Black;
                    bb.Direction = 320;
                    bb.ShadowDepth = 7;
                    bb.Opacity = 0.9;
                    bb.BlurRadius = 10;
                    bb.RenderingBias = RenderingBias.Quality;
                    _ContentBorder.Effect = bb;

                    // The scroll area is the window minus twice the border thickness, border
                    // padding and external padding. With the defaults and WindowWidth 400 at
                    // factor 1, that is 400 - 8 - 2 - 20 = 370.
                    _ContentScrollBorder.Width = Width - ElementBorderThickness.Left * 2 - ElementBorderPadding.Left * 2 - ElementExternalPadding.Left * 2;
                    _ContentScrollBorder.Height = Height - ElementBorderThickness.Top * 2 - ElementBorderPadding.Top * 2 - ElementExternalPadding.Top * 2;

                    _ContentScroll.Width = Width - ElementBorderThickness.Left * 2 - ElementBorderPadding.Left * 2 - ElementExternalPadding.Left * 2;
                    _ContentScroll.Height = Height - ElementBorderThickness.Top * 2 - ElementBorderPadding.Top * 2 - ElementExternalPadding.Top * 2;

                    //Fondo del Scroll
                    _ContentScroll.Background = ElementBackground.Clone();
                    //Transparencia del fondo
                    _ContentScroll.Background.Opacity = 0.6;
                    //Margentes internos del fondo
                    _ContentScroll.Padding = this.ElementPadding;

                    //Determino el tamanio interno del scroll viewer sobre el cual 
                    //se cargaran los items.
                    innerSize.Width = WindowWidth - ElementBorderThickness.Left * 2 - ElementBorderPadding.Left * 2 - ElementPadding.Left * 2 - ElementExternalPadding.Left * 2;
                    innerSize.Height = WindowHeight - ElementBorderThickness.Top * 2 - ElementBorderPadding.Top * 2 - ElementPadding.Top * 2 - ElementExternalPadding.Top * 2;

                    //El zoom del scroll debe ser parejo en el eje x e y
                    //para no distorcionar, usamos el eje mas chico.
                    //Tamanio total de la pantalla en relacion al tamñano interno
                    //seleccionado por el usuario
                    if (_ContentScroll.Width / (innerSize.Width) <= _ContentScroll.Height / (innerSize.Height))
                    {
                        //Zoom horizontal
                        _ContentCanvas.RenderTransform = new ScaleTransform(_ContentScroll.Width / (innerSize.Width),
                                                                              _ContentScroll.Width / (innerSize.Width));

                    }
                    else
                    {
                        //Zoom Vertical
                        _ContentCanvas.RenderTransform = new ScaleTransform(_ContentScroll.Height / (innerSize.Height),
                                                                              _ContentScroll.Height / (innerSize.Height));

                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Public entry point; the real behaviour is in the virtual hook, which is empty here and
        /// left for subclasses to override.
        /// </summary>
        public void EnableModal()
        {
            InternalEnableModal();
        }

        public void DisableModal()
        {
            InternalDisableModal();
        }

        protected virtual void InternalEnableModal()
        {
        }

        protected virtual void InternalDisableModal()
        {
        }

        /// <summary>
        /// Sets the Canvas.Left and Canvas.Top attached properties, which only take effect while
        /// the element is a child of a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Canvas.Right measures X from the Canvas's right edge, not its left.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Spins until the wake time. Each pass synchronously invokes an empty callback at
        /// Background priority, so queued work of higher priority, such as input and rendering,
        /// runs before the call returns. For example, 0.5 seconds gives 5,000,000 ticks.
        /// </summary>
        protected void Yield(double seconds)
        {
            double ticks = seconds * TimeSpan.TicksPerSecond;
            long lngTicks = (long)ticks;
            long WakeTime;
            WakeTime = (DateTime.Now.AddTicks(lngTicks)).Ticks;
            while (DateTime.Now.Ticks < WakeTime)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background,
                        new DispatcherOperationCallback(delegate(object unused) { return null; }), null);
            }
        }

        /// <summary>
        /// Same loop, but the wait is given directly in 100-nanosecond ticks, so 10,000 ticks is
        /// one millisecond.
        /// </summary>
        protected void Yield(long ticks)
        {
            long WakeTime;
            WakeTime = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < WakeTime)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background,
                        new DispatcherOperationCallback(delegate(object unused) { return null; }), null);
            }
        }
        #endregion
    }

}
