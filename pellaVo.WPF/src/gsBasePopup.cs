/*
 * Two WPF Popup subclasses build their own visual tree in code: a border holding a ScrollViewer
 * whose content is a Canvas, with the scroll area cut to rounded corners by an opacity mask.
 * Nothing is built until EndInit sets ComponentInitialized. After that, InitializeLayout creates
 * the elements, and InitializeStyle (plus ChangeSize in the borderless class) pushes the stored
 * brushes, thicknesses and sizes onto them and recomputes InnerSize. Most setters store a value
 * and restyle, which does nothing before EndInit, so earlier values are applied in one pass there.
 * The borderless class scales a wrapping canvas by gsScreen.xFactor and yFactor, while gsBasePopup
 * scales its scroll viewer against a 1024 by 768 base and fits its canvas to InnerSize.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace pellaVo.WPF
{
    /// <summary>
    /// Borderless variant: the border, scroll viewer and canvas sit inside an extra Canvas
    /// (_ContentDummy) that is scaled as a whole, and every inner size is derived from WindowWidth
    /// and WindowHeight minus thicknesses and paddings.
    /// </summary>
    public class gsBasePopupBorderless : Popup
    {

        /// <summary>
        /// Starts true whichever animation the constructor picks, so the getter reports only what
        /// was last passed to the setter, not necessarily the current PopupAnimation.
        /// </summary>
        bool annimatePopup = true;
        public bool AnnimatePopup
        {
            get
            {
                return annimatePopup;
            }
            set
            {
                // Maps the flag onto PopupAnimation; WPF only plays the fade when
                // AllowsTransparency is true, which InitializeLayout sets.
                annimatePopup = value;
                if (annimatePopup)
                {
                    PopupAnimation = PopupAnimation.Fade;
                }
                else
                {
                    PopupAnimation = PopupAnimation.None;
                }
            }
        }

        /// <summary>
        /// Assigns the backing fields directly; the setters would call InitializeStyle, which does
        /// nothing before EndInit anyway. The defaults are an opaque white background and border, a
        /// 4-unit border with radius 6, 1-unit border padding and no content or external padding,
        /// while WindowWidth and WindowHeight stay 0 until a caller sets them.
        /// </summary>
        public gsBasePopupBorderless()
        {
            innerSize = new Size(0, 0);
            elementBackground = new SolidColorBrush(Colors.White);
            elementBackground.Opacity = 1;
            elementBorderBrush = new SolidColorBrush(Colors.White);
            elementBorderBrush.Opacity = 1;
            elementBorderThickness = new Thickness(4, 4, 4, 4);
            elementBorderCornerRadius = new CornerRadius(6);
            elementBorderPadding = new Thickness(1);
            elementPadding = new Thickness(0);
            elementExternalPadding = new Thickness(0);
            
            // The fade is chosen only when gsCore.GraphicGoodies is true at construction; a later
            // AnnimatePopup assignment replaces this choice.
            if (gsCore.GraphicGoodies)
                PopupAnimation = PopupAnimation.Fade;
            else
                PopupAnimation = PopupAnimation.None;
            // Opens to the right of the PlacementTarget unless a caller changes Placement.
            Placement = PlacementMode.Right;
        }

        /// <summary>
        /// Usable content area, recomputed on every InitializeStyle or ChangeSize; a value written
        /// through the setter lasts only until the next recompute.
        /// </summary>
        Size innerSize;
        public Size InnerSize
        {
            get
            {
                return innerSize;
            }
            set
            {
                innerSize = value;
            }
        }

        Brush elementBorderBrush;
        public Brush ElementBorderBrush
        {
            get
            {
                return elementBorderBrush;
            }
            set
            {
                // Each styling setter stores the value and restyles at once when initialized;
                // before EndInit the value is only stored and gets applied there.
                elementBorderBrush = value;
                InitializeStyle();
            }
        }
        Thickness elementBorderThickness;
        public Thickness ElementBorderThickness
        {
            get
            {
                return elementBorderThickness;
            }
            set
            {
                elementBorderThickness = value;
                InitializeStyle();
            }
        }
        Thickness elementBorderPadding;
        public Thickness ElementBorderPadding
        {
            get
            {
                return elementBorderPadding;
            }
            set
            {
                elementBorderPadding = value;
                InitializeStyle();
            }
        }
        Thickness elementPadding;
        public Thickness ElementPadding
        {
            get
            {
                return elementPadding;
            }
            set
            {
                elementPadding = value;
                InitializeStyle();
            }
        }
        CornerRadius elementBorderCornerRadius;
        public CornerRadius ElementBorderCornerRadius
        {
            get
            {
                return elementBorderCornerRadius;
            }
            set
            {
                elementBorderCornerRadius = value;
                InitializeStyle();
            }
        }
        Brush elementBackground;
        public Brush ElementBackground
        {
            get
            {
                return elementBackground;
            }
            set
            {
                elementBackground = value;
                InitializeStyle();
            }
        }

        /// <summary>
        /// Unlike the other styling properties, setting this does not restyle; the new padding
        /// takes effect at the next InitializeStyle or ChangeSize.
        /// </summary>
        Thickness elementExternalPadding;
        public Thickness ElementExternalPadding
        {
            get
            {
                return elementExternalPadding;
            }
            set
            {
                elementExternalPadding = value;
            }
        }

        /// <summary>
        /// Protected so subclasses can write it without triggering ChangeSize; this is the unscaled
        /// design width, multiplied by gsScreen.xFactor for the popup's actual Width.
        /// </summary>
        protected double windowWidth;
        public double WindowWidth
        {
            get
            {
                return windowWidth;
            }
            set
            {
                // Assigning the current value is ignored, so ChangeSize runs only on a real
                // change.
                if (windowWidth != value)
                {
                    windowWidth = value;
                    ChangeSize();
                }
            }
        }
        protected double windowHeight;
        public double WindowHeight
        {
            get
            {
                return windowHeight;
            }
            set
            {
                if (windowHeight != value)
                {
                    windowHeight = value;
                    ChangeSize();
                }
            }
        }

        /// <summary>
        /// These stay null until InitializeLayout runs after EndInit, so code that reaches them
        /// earlier gets null.
        /// </summary>
        protected Canvas _ContentDummy = null;
        protected Border _ContentBorder = null;
        protected Border _ContentScrollBorder = null;
        protected ScrollViewer _ContentScroll = null;
        protected StackPanel _ContentPanel = null;
        protected Canvas _ContentCanvas = null;
        protected Microsoft.Windows.Themes.SystemDropShadowChrome _ContentShadow = null;
        protected Microsoft.Windows.Themes.SystemDropShadowChrome _ContentShadow1 = null;

        /// <summary>
        /// Gates all layout and style work; only EndInit sets it.
        /// </summary>
        protected bool ComponentInitialized = false;
        
        /// <summary>
        /// The flag must be set first, or InitializeLayout and InitializeStyle return at once, and
        /// layout must precede style because style writes into the elements layout creates.
        /// base.EndInit runs only if BeginInit ran, so a popup built in code without BeginInit
        /// still gets its tree. Each call builds the tree anew from fresh elements.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitialized = true;
            InitializeLayout();
            InitializeStyle();
            if (initPending)
            {
                initPending = false;
                base.EndInit();
            }
        }

        /// <summary>
        /// Records that base.BeginInit was called, so that the matching base.EndInit runs exactly
        /// once.
        /// </summary>
        private bool initPending = false;

        public override void BeginInit()
        {
            base.BeginInit();
            initPending = true;
        }
      
        /// <summary>
        /// The popup's Child is the wrapping canvas, which holds the border, whose child is the
        /// scroll viewer showing _ContentCanvas. _ContentScrollBorder is never placed in the tree;
        /// it only feeds the VisualBrush used as the mask.
        /// </summary>
        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                // Needed for the transparent outer border, the rounded corners and the fade
                // animation to show.
                AllowsTransparency = true;

                _ContentShadow = new Microsoft.Windows.Themes.SystemDropShadowChrome();
                _ContentShadow1 = new Microsoft.Windows.Themes.SystemDropShadowChrome();

                _ContentShadow1.CornerRadius = new CornerRadius(10);
                
                _ContentDummy = new Canvas();
                _ContentBorder = new Border();
                _ContentBorder.Background = new SolidColorBrush(Colors.Transparent);
                _ContentScrollBorder = new Border();
                // An opacity mask uses only alpha, so an opaque white brush here means the masked
                // area is fully visible.
                _ContentScrollBorder.Background = new SolidColorBrush(Colors.White);

                _ContentScrollBorder.CornerRadius = new CornerRadius(7);

                _ContentScroll = new ScrollViewer();
                // The scroll viewer's background and content are cut to the mask's corner radius
                // of 7; InitializeStyle later sizes the mask to match the scroll area.
                _ContentScroll.OpacityMask = new VisualBrush(_ContentScrollBorder);
                // A Canvas reports only its own Width and Height as its desired size, so scroll
                // bars appear only when _ContentCanvas is given a size larger than the viewport.
                _ContentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentBorder.Child = _ContentScroll;

                _ContentCanvas = new Canvas();
                _ContentScroll.Content = _ContentCanvas;
                _ContentDummy.Children.Add(_ContentBorder);
                
                // Replacing Child drops any tree built by an earlier call.
                Child = _ContentDummy;
            }
        }

        /// <summary>
        /// All inner sizes are in unscaled units; only the popup's own Width and Height are
        /// multiplied by the screen factors, and the final ScaleTransform enlarges the drawn
        /// content to match.
        /// </summary>
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // With WindowWidth 400 and gsScreen.xFactor 1.5, the popup is 600 wide, while the
                // border inside is laid out at 400 and drawn 1.5 times larger.
                this.Width = WindowWidth * gsScreen.xFactor;
                this.Height = WindowHeight * gsScreen.yFactor;

                // The wrapping canvas takes the popup's scaled size.
                _ContentDummy.Width = this.Width;
                _ContentDummy.Height = this.Height;

                // Any exception in this block, such as a null ElementBackground at the Clone call,
                // is discarded, and the steps after it, including innerSize and the scale
                // transform, are skipped.
                try
                {
                    // Only Left and Top of each Thickness are read and doubled, so these formulas
                    // treat every thickness as equal on both sides and ignore Right and Bottom.
                    _ContentBorder.Width = WindowWidth - elementExternalPadding.Left * 2;
                    _ContentBorder.Height = WindowHeight - elementExternalPadding.Top * 2;

                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;

                    _ContentBorder.Padding = ElementBorderPadding;

                    // The mask and the scroll viewer get the same size, the border's outer size
                    // minus its thickness and padding on both sides, so the rounded mask covers
                    // exactly the scroll area.
                    _ContentScrollBorder.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - elementExternalPadding.Left * 2;
                    _ContentScrollBorder.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - elementExternalPadding.Top * 2;

                    _ContentScroll.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - elementExternalPadding.Left * 2;
                    _ContentScroll.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - elementExternalPadding.Top * 2;

                    _ContentScroll.Background = ElementBackground.Clone();
                    // This sets opacity on a copy of the ElementBackground brush, so the scroll
                    // area is opaque while the caller's brush is left as given.
                    _ContentScroll.Background.Opacity = 1;
                    // ElementPadding insets the content inside the scroll viewer and is also
                    // subtracted in innerSize below.
                    _ContentScroll.Padding = ElementPadding;

                    // With the defaults and WindowWidth 300, this gives 300 minus 4 times 2, minus
                    // 1 times 2, minus 0 and 0, which is 290.
                    innerSize.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - ElementPadding.Left * 2 - elementExternalPadding.Left * 2;
                    innerSize.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - ElementPadding.Top * 2 - elementExternalPadding.Top * 2;

                    // The transform is rebuilt from the current screen factors on each call, so a
                    // change in those factors shows at the next restyle.
                    _ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs from the WindowWidth and WindowHeight setters and repeats InitializeStyle's
        /// geometry; because it is not virtual, subclass overrides of InitializeStyle do not run on
        /// a size change.
        /// </summary>
        protected void ChangeSize()
        {
            if (ComponentInitialized)
            {
                this.Width = WindowWidth * gsScreen.xFactor;
                this.Height = WindowHeight * gsScreen.yFactor;

                _ContentDummy.Width = this.Width;
                _ContentDummy.Height = this.Height;

                try
                {
                    _ContentBorder.Width = WindowWidth - elementExternalPadding.Left * 2;
                    _ContentBorder.Height = WindowHeight - elementExternalPadding.Top * 2;

                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;

                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;

                    _ContentBorder.Padding = ElementBorderPadding;
                    
                    DropShadowEffect myDropShadowEffect = new DropShadowEffect();
                    myDropShadowEffect.Color = Colors.Black;
                    // Set the direction of where the shadow is cast to 320 degrees.
                    myDropShadowEffect.Direction = 320;
                    // Set the depth of the shadow being cast.
                    myDropShadowEffect.ShadowDepth = 7;
                    myDropShadowEffect.Opacity = 0.9;
                    myDropShadowEffect.BlurRadius = 10;
                    myDropShadowEffect.RenderingBias = RenderingBias.Performance;

                    _ContentScrollBorder.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - elementExternalPadding.Left * 2;
                    _ContentScrollBorder.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - elementExternalPadding.Top * 2;

                    _ContentScroll.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - elementExternalPadding.Left * 2;
                    _ContentScroll.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - elementExternalPadding.Top * 2;

                    _ContentScroll.Background = ElementBackground.Clone();
                    _ContentScroll.Background.Opacity = 1;
                    _ContentScroll.Padding = ElementPadding;

                    innerSize.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - ElementPadding.Left * 2 - elementExternalPadding.Left * 2;
                    innerSize.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - ElementPadding.Top * 2 - elementExternalPadding.Top * 2;

                    _ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Public entry points that only forward to the virtual hooks below. Those hooks are empty
        /// here, so these calls do nothing unless a subclass overrides them.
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

        #region Métodos de Canvas
        /// <summary>
        /// Sets Canvas attached properties, which place the element only when its parent is a
        /// Canvas such as _ContentCanvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// When an element has both Left and Right set, Canvas uses Left, so this moves only
        /// elements whose Left is unset.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        #endregion

        #region Yield
        // http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatcher.aspx
        // http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatcher.invoke.aspx

        // Yielding the execution also allows UI
        // events to be processed.
        protected void Yield(double seconds)
        {
            // This holds 100-ns ticks: 1 second gives 10,000,000 ticks, and 0.5
            // seconds gives 5,000,000.
            double ticksToWait = seconds * TimeSpan.TicksPerSecond;
            // The cast drops fractions of a tick; zero or negative seconds give a deadline already
            // passed, so the method returns at once.
            long ticks = (long)ticksToWait;

            // The deadline comes from the local wall clock, so a clock change during the wait
            // lengthens or shortens it.
            long finish = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < finish)
            {
                // Invoke blocks until the empty delegate runs at Background priority, and queued
                // work of higher priority, such as input and rendering, runs before it. The caller
                // stays in this loop until the deadline.
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused)
                    { return null; }), null);
            }
        }

        /// <summary>
        /// Same wait, with the duration given directly in 100-ns ticks, where 10,000,000 ticks is
        /// one second.
        /// </summary>
        protected void Yield(long ticks)
        {
            long finish = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < finish)
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused)
                    { return null; }), null);
            }
        }
        #endregion
    }

    //----------------------------------------------

    public class gsBasePopup : Popup
    {
        /// <summary>
        /// Here the constructor always picks Fade, so the flag's initial true matches
        /// PopupAnimation until the setter is used.
        /// </summary>
        bool annimatePopup = true;
        public bool AnnimatePopup
        {
            get
            {
                return annimatePopup;
            }
            set
            {
                annimatePopup = value;
                if (annimatePopup)
                {
                    PopupAnimation = PopupAnimation.Fade;
                }
                else
                {
                    PopupAnimation = PopupAnimation.None;
                }
            }
        }
      
        /// <summary>
        /// Default look: a two-stop blue gradient at 70% opacity inside a white 4-unit border with
        /// radius 10, 1-unit border padding and 3-unit content padding. The semi-transparent brush
        /// relies on AllowsTransparency, which InitializeLayout sets.
        /// </summary>
        public gsBasePopup()
        {
            innerSize = new Size(0, 0);
            LinearGradientBrush bkg = new LinearGradientBrush();
            bkg.GradientStops.Add(new GradientStop(Color.FromRgb(115, 136, 175), 0.0));
            bkg.GradientStops.Add(new GradientStop(Color.FromRgb(51, 70, 100), 1.0));
            bkg.Opacity = 0.7;
            elementBackground = bkg; 
            elementBorderBrush = new SolidColorBrush(Colors.White);
            elementBorderThickness = new Thickness(4); 
            elementBorderCornerRadius = new CornerRadius(10);
            elementBorderPadding = new Thickness(1);
            elementPadding = new Thickness(3);
            PopupAnimation = PopupAnimation.Fade;
            Placement = PlacementMode.Right;
        }

        Size innerSize;
        public Size InnerSize
        {
            get
            {
                return innerSize;
            }
            set
            {
                innerSize = value;
            }
        }

        Brush elementBorderBrush;
        public Brush ElementBorderBrush
        {
            get
            {
                return elementBorderBrush;
            }
            set
            {
                elementBorderBrush = value;
                InitializeStyle();
            }
        }
        Thickness elementBorderThickness;
        public Thickness ElementBorderThickness
        {
            get
            {
                return elementBorderThickness;
            }
            set
            {
                elementBorderThickness = value;
                InitializeStyle();
            }
        }
        Thickness elementBorderPadding;
        public Thickness ElementBorderPadding
        {
            get
            {
                return elementBorderPadding;
            }
            set
            {
                elementBorderPadding = value;
                InitializeStyle();
            }
        }
        Thickness elementPadding;
        public Thickness ElementPadding
        {
            get
            {
                return elementPadding;
            }
            set
            {
                elementPadding = value;
                InitializeStyle();
            }
        }
        CornerRadius elementBorderCornerRadius;
        public CornerRadius ElementBorderCornerRadius
        {
            get
            {
                return elementBorderCornerRadius;
            }
            set
            {
                elementBorderCornerRadius = value;
                InitializeStyle();
            }
        }
        Brush elementBackground;
        public Brush ElementBackground
        {
            get
            {
                return elementBackground;
            }
            set
            {
                elementBackground = value;
                InitializeStyle();
            }
        }

        /// <summary>
        /// Unlike the borderless class, these setters restyle through the virtual InitializeStyle,
        /// so subclass overrides also run on a size change.
        /// </summary>
        double windowWidth;
        public double WindowWidth
        {
            get
            {
                return windowWidth;
            }
            set
            {
                if (windowWidth != value)
                {
                    windowWidth = value;
                    InitializeStyle();
                }
            }
        }
        double windowHeight;
        public double WindowHeight
        {
            get
            {
                return windowHeight;
            }
            set
            {
                if (windowHeight != value)
                {
                    windowHeight = value;
                    InitializeStyle();
                }
            }
        }

        /// <summary>
        /// There is no wrapping canvas here; the border is the popup's direct Child.
        /// </summary>
        protected Border _ContentBorder = null;
        protected Border _ContentScrollBorder = null;
        protected ScrollViewer _ContentScroll = null;
        protected StackPanel _ContentPanel = null;
        protected Canvas _ContentCanvas = null;

        protected bool ComponentInitialized = false;
        
        /// <summary>
        /// Same initialization order and BeginInit pairing as in gsBasePopupBorderless.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitialized = true;
            InitializeLayout();
            InitializeStyle();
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
      
        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                AllowsTransparency = true;

                _ContentBorder = new Border();
                _ContentBorder.Background = new SolidColorBrush(Colors.Transparent);
                _ContentScrollBorder = new Border();
                _ContentScrollBorder.Background = new SolidColorBrush(Colors.White);

                _ContentScrollBorder.CornerRadius = new CornerRadius(7);
                // The popup's Width and Height may still be unset (NaN) at this point;
                // InitializeStyle sizes the mask again after assigning them.
                _ContentScrollBorder.Width = Width;
                _ContentScrollBorder.Height = Height;

                _ContentScroll = new ScrollViewer();               
                _ContentScroll.OpacityMask = new VisualBrush(_ContentScrollBorder);
                _ContentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentBorder.Child = _ContentScroll;

                _ContentCanvas = new Canvas();
                _ContentScroll.Content = _ContentCanvas;
                
                Child = _ContentBorder;
            }
        }

        /// <summary>
        /// Unlike the borderless class, inner elements are not sized from WindowWidth: the mask
        /// takes the popup's scaled size, and the scroll viewer is scaled against a 1024 by 768
        /// base.
        /// </summary>
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                this.Width = WindowWidth * gsScreen.xFactor;
                this.Height = WindowHeight * gsScreen.yFactor;
                
                try
                {
                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    _ContentBorder.Padding = ElementBorderPadding;

                    _ContentScrollBorder.Width = Width;
                    _ContentScrollBorder.Height = Height;             

                    // The brush is shared, not cloned, so its opacity (0.7 by default) shows
                    // through, and later changes to the same brush object appear in the popup.
                    _ContentScroll.Background = ElementBackground;
                    _ContentScroll.Padding = ElementPadding;

                    // With TheAppSize 1280 by 960, the scale is 1.25 in both directions; an app
                    // size not in a 4:3 ratio stretches unevenly.
                    _ContentScroll.RenderTransform = new ScaleTransform(gsScreen.TheAppSize.Width / 1024, gsScreen.TheAppSize.Height / 768);

                    innerSize.Width = WindowWidth - (ElementBorderThickness.Left * 2) - ElementBorderPadding.Left * 2 - ElementPadding.Left * 2;
                    // With the defaults and WindowWidth 300, innerSize.Width is 300 minus 8, 2 and
                    // 6, which is 284; this class has no external padding term. With a 300 by 200
                    // scroll viewer and a 284 by 184 innerSize, the ratios are about 1.056 and
                    // 1.087, so the canvas below scales by 1.056 both ways.
                    innerSize.Height = WindowHeight - (ElementBorderThickness.Top * 2) - ElementBorderPadding.Top * 2 - ElementPadding.Top * 2;

                    // Fits the canvas uniformly by the smaller of the width and height ratios so
                    // content keeps its aspect. While _ContentScroll.Width or Height is unset (NaN),
                    // the canvas is left unscaled; a zero innerSize goes unchecked.
                    if (double.IsNaN(_ContentScroll.Width) || double.IsNaN(_ContentScroll.Height))
                        _ContentCanvas.RenderTransform = Transform.Identity;
                    else if (_ContentScroll.Width / innerSize.Width <= _ContentScroll.Height / innerSize.Height)
                        _ContentCanvas.RenderTransform = new ScaleTransform(_ContentScroll.Width / innerSize.Width, _ContentScroll.Width / innerSize.Width);
                    else
                        _ContentCanvas.RenderTransform = new ScaleTransform(_ContentScroll.Height / innerSize.Height, _ContentScroll.Height / innerSize.Height);
                    
                }
                catch { }
               
            }
        }
        
        /// <summary>
        /// Forwards to an empty virtual hook, so it has no effect unless a subclass overrides
        /// InternalEnableModal.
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

        #region Métodos de Canvas
        /// <summary>
        /// Only affects elements whose parent is a Canvas, such as _ContentCanvas.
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
        #endregion

        #region Yield
        // http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatcher.aspx
        // http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatcher.invoke.aspx

        // Yielding the execution also allows UI
        // events to be processed.
        protected void Yield(double seconds)
        {
            // Converts seconds to 100-ns ticks, so 0.25 seconds gives 2,500,000 ticks; the cast
            // below drops any fraction.
            double ticksToWait = seconds * TimeSpan.TicksPerSecond;
            long ticks = (long)ticksToWait;

            long finish = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < finish)
            {
                // Each Invoke waits until queued work of higher priority has run, so the UI keeps
                // processing events while the caller stays in the loop.
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused)
                    { return null; }), null);
            }
        }

        /// <summary>
        /// Takes the duration directly in 100-ns ticks; a value of zero or less returns at once.
        /// </summary>
        protected void Yield(long ticks)
        {
            long finish = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < finish)
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused)
                    { return null; }), null);
            }
        }
        #endregion
    }
}
