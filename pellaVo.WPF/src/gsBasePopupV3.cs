/*
 * Builds a popup whose content sits in a fixed element tree: a canvas holds a rounded border with
 * a shadow, the border holds a scroll viewer clipped to rounded corners, and the scroll viewer
 * hosts a canvas for subclass content. Nothing is built until EndInit sets ComponentInitialized.
 * EndInit then creates the tree in InitializeLayout and sizes and colours it in InitializeStyle,
 * and after that most style setters rerun InitializeStyle. Sizes are worked out in 1024×768 design
 * units, and the whole tree is then scaled by the gsScreen factors. Subclasses extend the two
 * Initialize methods and the modal hooks, and use the positioning and Yield helpers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Clase base para abstraer la implementación concreta de Popup 
    /// </summary>
    public class gsBasePopupV3 : System.Windows.Controls.Primitives.Popup
    {        
        /// <summary>
        /// Popup size in design units before screen scaling; InitializeStyle multiplies these by
        /// gsScreen.xFactor and yFactor for the popup's own Width and Height, and derives every
        /// inner size from them.
        /// </summary>
        protected double windowWidth;
        protected double windowHeight;        
        /// <summary>
        /// Root child of the popup; its ScaleTransform applies the screen factors to everything
        /// below it, so the inner elements keep design-unit sizes.
        /// </summary>
        protected Canvas _ContentDummy;
        protected Border _ContentBorder;
        protected Border _ContentScrollBorder;
        protected ScrollViewer _ContentScroll;
        protected StackPanel _ContentPanel;
        /// <summary>
        /// Canvas inside the scroll viewer where subclasses place their elements, for example with
        /// PosicionaLeftTop.
        /// </summary>
        protected Canvas _ContentCanvas;
        
        /// <summary>
        /// Set only by EndInit; until then InitializeLayout and InitializeStyle do nothing, so
        /// property setters just store their values.
        /// </summary>
        protected bool ComponentInitialized;
        /// <summary>
        /// Space left for content after the border thickness, border padding, element padding and
        /// external padding are subtracted; InitializeStyle recomputes it, so a value set through
        /// InnerSize lasts only until the next restyle.
        /// </summary>
        private Size innerSize;
        private Brush elementBorderBrush;
        private Thickness elementBorderThickness;
        private Thickness elementBorderPadding;
        private Thickness elementPadding;
        private CornerRadius elementBorderCornerRadius;
        private Brush elementBackground;
        private Thickness elementExternalPadding;
        private bool annimatePopup = true;
        //--------------------------------------------------------
        public bool AnnimatePopup
        {
            get { return annimatePopup; }
            set 
            { 
                annimatePopup = value; 
                // Keeps PopupAnimation in step with the flag: true fades the popup in and out,
                // false shows it with no animation.
                if (annimatePopup)
                {
                    this.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade;
                }
                else
                {
                    this.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.None;
                }
            }
        }
        public Size InnerSize
        {
            get { return innerSize; }
            set { innerSize = value; }
        }
        public Brush ElementBorderBrush
        {
            get { return elementBorderBrush; }
            // Each style setter like this one reapplies the style at once; before EndInit the call
            // has no effect, so values set early are used when EndInit first styles the popup.
            set { elementBorderBrush = value; this.InitializeStyle(); }
        }
        public Thickness ElementBorderThickness
        {
            get { return elementBorderThickness; }
            set { elementBorderThickness = value; this.InitializeStyle(); }
        }
        public Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }
            set { elementBorderPadding = value; this.InitializeStyle(); }
        }
        public Thickness ElementPadding
        {
            get { return elementPadding; }
            set { elementPadding = value; this.InitializeStyle(); }
        }
        public CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set { elementBorderCornerRadius = value; this.InitializeStyle(); }
        }
        public Brush ElementBackground
        {
            get { return elementBackground; }
            set { elementBackground = value; this.InitializeStyle(); }
        }
        public Thickness ElementExternalPadding
        {
            get { return elementExternalPadding; }
            // Unlike the other style setters this one does not restyle; the new padding takes
            // effect at the next InitializeStyle, for example after a WindowWidth change.
            set { elementExternalPadding = value;  }
        }
        public double WindowWidth
        {
            get { return windowWidth; }
            set 
            {
                // Restyles only on a real change, so assigning the same width again does no work.
                if (windowWidth != value)
                {
                    windowWidth = value;
                    this.InitializeStyle();
                }
            }
        }
        public double WindowHeight
        {
            get { return windowHeight; }
            set 
            {
                if (windowHeight != value)
                {
                    windowHeight = value;
                    this.InitializeStyle();
                }
            }
        }      
        //--------------------------------------------------------
        public gsBasePopupV3()
        {
            this.innerSize = new Size(0.0, 0.0);
            // Default background is a two-stop gradient at 70% opacity; it stays unfrozen, so
            // InitializeStyle uses this same brush for the scroll background instead of a clone.
            LinearGradientBrush colorWindow = new LinearGradientBrush();
            colorWindow.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
            colorWindow.GradientStops.Add(new GradientStop(Color.FromRgb(051, 070, 100), 1.0));
            colorWindow.Opacity = 0.7;
            this.elementBackground = colorWindow;
            this.elementBorderBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
            this.elementBorderThickness = new Thickness(4.0);
            this.elementBorderCornerRadius = new CornerRadius(10.0);
            this.elementBorderPadding = new Thickness(1.0);
            this.elementPadding = new Thickness(3.0);
            this.elementExternalPadding = new Thickness(10.0);
            // Fade matches the default true of annimatePopup; the placement puts the popup to the
            // right of its target.
            this.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade;
            this.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }
        //--------------------------------------------------------
        public override void EndInit()
        {
            // Must be set before the two calls below, because both return immediately while it is
            // false.
            this.ComponentInitialized = true;
            // Each call creates a new element tree and replaces Child, so references to the
            // previous elements no longer point at what is shown.
            this.InitializeLayout();
            this.InitializeStyle();
            // base.EndInit runs only if BeginInit was called first, which keeps the base class's
            // init calls paired; calling EndInit alone still builds and styles the popup.
            if (this.initPending)
            {
                this.initPending = false;
                base.EndInit();
            }
        }
        //--------------------------------------------------------
        private bool initPending = false;
        //--------------------------------------------------------
        public override void BeginInit()
        {
            base.BeginInit();
            this.initPending = true;
        }
        //--------------------------------------------------------
        protected virtual void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                // Needed so the areas around the rounded border and its shadow show what lies
                // behind the popup.
                this.AllowsTransparency = true;

                this._ContentDummy = new Canvas();

                this._ContentBorder = new Border();
                this._ContentBorder.Background = new SolidColorBrush(Colors.Transparent);

                // This border is never added to the visual tree; it only gives the shape of the
                // opacity mask below, white inside and transparent outside its rounded corners of
                // 7 units.
                this._ContentScrollBorder = new Border();
                this._ContentScrollBorder.Background = new SolidColorBrush(Colors.White);
                this._ContentScrollBorder.CornerRadius = new CornerRadius(7.0);

                this._ContentScroll = new ScrollViewer();
                // The mask clips the scroll content and scroll bars to the rounded shape, so they
                // do not stick out past the outer border's corners.
                this._ContentScroll.OpacityMask = new VisualBrush(this._ContentScrollBorder);
                this._ContentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                this._ContentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;

                this._ContentBorder.Child = this._ContentScroll;

                this._ContentCanvas = new Canvas();
                this._ContentScroll.Content = this._ContentCanvas;

                // Resulting tree: _ContentDummy → _ContentBorder → _ContentScroll →
                // _ContentCanvas.
                this._ContentDummy.Children.Add(this._ContentBorder);
                this.Child = this._ContentDummy;
            }
        }
        //--------------------------------------------------------
        protected virtual void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                // Only the popup and the root canvas get scaled sizes; for example, WindowWidth
                // 300 with an xFactor of 1.5 gives a popup 450 wide.
                this.Width = this.WindowWidth * gsScreen.xFactor;
                this.Height = this.WindowHeight * gsScreen.yFactor;
                this._ContentDummy.Width = this.Width;
                this._ContentDummy.Height = this.Height;

                // An exception stops the remaining steps without being reported, and the elements
                // keep the values set so far.
                try
                {

                    // Each side uses Left (or Top) twice, so the Right and Bottom parts of these
                    // thicknesses are not used; with the defaults and WindowWidth 300 this gives
                    // 300 − 2×10 = 280.
                    this._ContentBorder.Width = this.WindowWidth - this.elementExternalPadding.Left * 2;
                    this._ContentBorder.Height = this.WindowHeight - this.elementExternalPadding.Top * 2;

                    this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                    this._ContentBorder.BorderThickness = this.ElementBorderThickness;
                    this._ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
                    this._ContentBorder.Padding = this.ElementBorderPadding;

                    // A new shadow is created on every restyle; direction 320 and depth 7 cast it
                    // below and to the right of the border.
                    System.Windows.Media.Effects.DropShadowEffect shadow = new System.Windows.Media.Effects.DropShadowEffect();
                    shadow.Color = System.Windows.Media.Colors.Black;
                    shadow.Direction = 320;
                    shadow.ShadowDepth = 7;
                    shadow.Opacity = 0.9;
                    shadow.BlurRadius = 10.0;
                    shadow.RenderingBias = System.Windows.Media.Effects.RenderingBias.Performance;
                    this._ContentBorder.Effect = shadow;
                                        
                    // The mask source and the scroll viewer get the same size so that the mask
                    // covers the viewer exactly; with the defaults this is 300 − 2×4 − 2×1 − 2×10
                    // = 270.
                    this._ContentScrollBorder.Width = this.WindowWidth - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementExternalPadding.Left * 2; ;
                    this._ContentScrollBorder.Height = this.WindowHeight - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementExternalPadding.Top * 2; ;
                    
                    this._ContentScroll.Width = this.WindowWidth - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementExternalPadding.Left * 2; ;
                    this._ContentScroll.Height = this.WindowHeight - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementExternalPadding.Top * 2; ;
                    // A frozen brush cannot be changed, so it is cloned before the opacity below
                    // is set on it.
                    this._ContentScroll.Background = this.ElementBackground.IsFrozen ? this.ElementBackground.Clone() : this.ElementBackground;
                    // For an unfrozen brush this changes the opacity of the ElementBackground brush
                    // itself, so every other user of that brush also becomes 0.6.
                    this._ContentScroll.Background.Opacity = 0.6;
                    this._ContentScroll.Padding = this.ElementPadding;

                    // Also subtracts the element padding, so the same example gives 270 − 2×3 =
                    // 264; subclasses size their content from this.
                    this.innerSize.Width = this.WindowWidth - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementPadding.Left * 2 - this.ElementExternalPadding.Left * 2;
                    this.innerSize.Height = this.WindowHeight - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementPadding.Top * 2 - this.ElementExternalPadding.Top * 2;

                    // A new ScaleTransform is created each time, so a change in the gsScreen
                    // factors takes effect at the next restyle.
                    this._ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);
                }
                catch
                {
                }
            }
        }
        //--------------------------------------------------------
        public void EnableModal()
        {
            // The public entry points forward to virtual hooks that do nothing in this class;
            // subclasses override InternalEnableModal and InternalDisableModal.
            this.InternalEnableModal();
        }
        //--------------------------------------------------------
        public void DisableModal()
        {
            this.InternalDisableModal();
        }
        //--------------------------------------------------------
        protected virtual void InternalEnableModal()
        {

        }
        //--------------------------------------------------------
        protected virtual void InternalDisableModal()
        {

        }
        //--------------------------------------------------------
        protected void PosicionaLeftTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            // Canvas attached properties take effect only when Elemento's parent is a Canvas, such
            // as _ContentCanvas.
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        //--------------------------------------------------------
        protected void PosicionaRightTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            // If Canvas.Left is also set on the element, Canvas layout uses Left and ignores
            // Right.
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        //--------------------------------------------------------
        /// <summary>
        /// Método para salir de la cola de espera el tiempo indicado
        /// </summary>
        /// <param name="seconds"></param>
        protected void Yield(double seconds)
        {
            // TicksPerMillisecond × 1000 is the number of ticks per second (10,000,000), so 0.5
            // seconds becomes 5,000,000 ticks; the cast below drops any fraction of a tick.
            double ticksToWait = seconds * TimeSpan.TicksPerMillisecond * 1000; //convert to n seconds
            long ticks = (long)ticksToWait;
            //hemos calculado los ticks homolgos para el timpo pasado por parámetro
            // Pero la siguiente sentencia el tiempo será la del sistema mas los ticks calculados

            for (long Stop = DateTime.Now.AddTicks(ticks).Ticks; DateTime.Now.Ticks < Stop; )
            {
                // en cada pasada se incrementa el tiempo del sistema
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        // The callback does no work; invoking it synchronously at Background
                        // priority lets the dispatcher first run pending work of higher priority,
                        // such as input and rendering, so the UI keeps responding while the loop
                        // waits on the wall clock.
                        return null;
                    }), null);
            }            
        }
        //--------------------------------------------------------
        /// <summary>
        /// Método para salir de la cola de espera el tiempo indicado
        /// </summary>
        /// <param name="ticks"></param>
        protected void Yield(long ticks)
        {
            // The same waiting loop, with the length given directly in 100-nanosecond ticks; zero
            // or negative ticks return at once.
            for (long Stop = DateTime.Now.AddTicks(ticks).Ticks; DateTime.Now.Ticks < Stop; )
            {
                // en cada pasada se incrementa el tiempo del sistema
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        return null;
                    }), null);
            }
        }
        //--------------------------------------------------------
    }
}
