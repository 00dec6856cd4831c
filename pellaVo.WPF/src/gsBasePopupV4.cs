/*
 * Builds a rounded, bordered popup whose content sits in a scrollable canvas. Its sizes come from
 * a logical WindowWidth/WindowHeight scaled by the gsScreen factors. Nothing visual exists until
 * EndInit sets ComponentInitialized and calls InitializeLayout, which builds the element tree, and
 * then InitializeStyle, which sizes and styles it. Before that, the style and size setters only
 * store their values. InitializeStyle and ChangeSize run the same sizing arithmetic over the
 * shared fields, and subclasses override the virtual layout, style and modal hooks to add their
 * own content.
 */
namespace pellaVo.WPF {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    using Microsoft.Windows.Themes;

    using pellaVo;
    
    
    public class gsBasePopupV4 : System.Windows.Controls.Primitives.Popup {
        private System.Windows.Size innerSize;

        private System.Windows.Media.Brush elementBorderBrush;

        private System.Windows.Thickness elementBorderThickness;

        private System.Windows.Thickness elementBorderPadding;

        private System.Windows.Thickness elementPadding;

        private System.Windows.CornerRadius elementBorderCornerRadius;

        private System.Windows.Media.Brush elementBackground;

        private System.Windows.Thickness elementExternalPadding;

        /// <summary>
        /// Starts true whatever the constructor picks for PopupAnimation, so the getter and the
        /// actual animation agree only once the AnnimatePopup setter has run.
        /// </summary>
        private bool annimatePopup = true;

        protected double windowWidth;

        protected double windowHeight;

        protected System.Windows.Controls.Canvas _ContentDummy;

        protected System.Windows.Controls.Border _ContentBorder;

        protected System.Windows.Controls.Border _ContentScrollBorder;

        protected System.Windows.Controls.ScrollViewer _ContentScroll;

        protected System.Windows.Controls.StackPanel _ContentPanel;

        protected System.Windows.Controls.Canvas _ContentCanvas;

        protected Microsoft.Windows.Themes.SystemDropShadowChrome _ContentShadow;

        protected Microsoft.Windows.Themes.SystemDropShadowChrome _ContentShadow1;

        protected bool ComponentInitialized;
        
        public bool AnnimatePopup {
            get {
                return annimatePopup;
            }
            set {
                annimatePopup = value;
                if (annimatePopup) {
                    PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade;
                } else {
                    PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.None;
                }
            }
        }
        
        /// <summary>
        /// Holds the space left for content after border, border padding, element padding and
        /// external padding. InitializeStyle and ChangeSize recompute it, so a value set here is
        /// overwritten on the next of those calls.
        /// </summary>
        public System.Windows.Size InnerSize {
            get {
                return innerSize;
            }
            set {
                innerSize = value;
            }
        }
        
        /// <summary>
        /// Each style setter below re-applies the whole style through InitializeStyle, which does
        /// nothing before EndInit, so values set earlier are only stored and get applied at
        /// initialization.
        /// </summary>
        public System.Windows.Media.Brush ElementBorderBrush {
            get {
                return elementBorderBrush;
            }
            set {
                elementBorderBrush = value;
                this.InitializeStyle();
            }
        }
        
        public System.Windows.Thickness ElementBorderThickness {
            get {
                return elementBorderThickness;
            }
            set {
                elementBorderThickness = value;
                this.InitializeStyle();
            }
        }
        
        public System.Windows.Thickness ElementBorderPadding {
            get {
                return elementBorderPadding;
            }
            set {
                elementBorderPadding = value;
                this.InitializeStyle();
            }
        }
        
        public System.Windows.Thickness ElementPadding {
            get {
                return elementPadding;
            }
            set {
                elementPadding = value;
                this.InitializeStyle();
            }
        }
        
        public System.Windows.CornerRadius ElementBorderCornerRadius {
            get {
                return elementBorderCornerRadius;
            }
            set {
                elementBorderCornerRadius = value;
                this.InitializeStyle();
            }
        }
        
        public System.Windows.Media.Brush ElementBackground {
            get {
                return elementBackground;
            }
            set {
                elementBackground = value;
                this.InitializeStyle();
            }
        }
        
        /// <summary>
        /// Unlike the other element setters, this one does not call InitializeStyle, so a change
        /// takes effect only on the next InitializeStyle or ChangeSize call.
        /// </summary>
        public System.Windows.Thickness ElementExternalPadding {
            get {
                return elementExternalPadding;
            }
            set {
                elementExternalPadding = value;
            }
        }
        
        /// <summary>
        /// Logical width before screen scaling. Only a changed value triggers ChangeSize, so
        /// assigning the current value causes no relayout.
        /// </summary>
        public double WindowWidth {
            get {
                return windowWidth;
            }
            set {
                if ((windowWidth != value)) {
                    windowWidth = value;
                    ChangeSize();
                }
            }
        }
        
        public double WindowHeight {
            get {
                return windowHeight;
            }
            set {
                if ((windowHeight != value)) {
                    windowHeight = value;
                    ChangeSize();
                }
            }
        }
        
        /// <summary>
        /// The defaults give a white frame 4 pixels thick with a 10-pixel corner radius around a
        /// translucent blue gradient, and the popup is placed to the right of its target.
        /// </summary>
        public gsBasePopupV4() {
            this.innerSize = new System.Windows.Size(0, 0);
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(115, 136, 175), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(51, 70, 100), 1));
            linearGradientBrush.Opacity = 0.7;
            elementBackground = linearGradientBrush;
            elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            elementBorderThickness = new System.Windows.Thickness(4);
            elementBorderCornerRadius = new System.Windows.CornerRadius(10);
            elementBorderPadding = new System.Windows.Thickness(1);
            elementPadding = new System.Windows.Thickness(3);
            elementExternalPadding = new System.Windows.Thickness(10);
            if (gsCore.GraphicGoodies) {
                PopupAnimation = PopupAnimation.Fade;
            } else {
                PopupAnimation = PopupAnimation.None;
            }
            Placement = PlacementMode.Right;
        }
        
        /// <summary>
        /// ComponentInitialized is set before building so the guards in InitializeLayout and
        /// InitializeStyle let them run. Layout must come before style, because style sizes the
        /// elements that layout creates. Each call builds a new element tree. base.EndInit runs
        /// only after a matching BeginInit, so an EndInit without BeginInit still builds the popup
        /// and skips the base call, which would otherwise reject the unmatched EndInit.
        /// </summary>
        public override void EndInit() {
            this.ComponentInitialized = true;
            this.InitializeLayout();
            this.InitializeStyle();
            if (this.initPending) {
                this.initPending = false;
                base.EndInit();
            }
        }

        private bool initPending = false;

        public override void BeginInit() {
            base.BeginInit();
            this.initPending = true;
        }
        
        /// <summary>
        /// Builds the chain popup → _ContentDummy canvas → optional shadow → _ContentBorder →
        /// _ContentScroll → _ContentCanvas, and subclasses add their content to the last of these.
        /// AllowsTransparency lets the rounded corners and translucent background show through the
        /// popup window.
        /// </summary>
        protected virtual void InitializeLayout() {
            if (this.ComponentInitialized) {
                this.AllowsTransparency = true;
                this._ContentDummy = new System.Windows.Controls.Canvas();
                this._ContentBorder = new System.Windows.Controls.Border();
                this._ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                this._ContentScrollBorder = new System.Windows.Controls.Border();
                this._ContentScrollBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                this._ContentScrollBorder.CornerRadius = new System.Windows.CornerRadius(7);
                this._ContentScroll = new System.Windows.Controls.ScrollViewer();
                // _ContentScrollBorder is not added to the tree here. It serves as a white rounded
                // shape whose VisualBrush masks the scroll viewer, so the corners outside the
                // 7-pixel radius become transparent. InitializeStyle sizes it to match the scroll
                // viewer.
                this._ContentScroll.OpacityMask = new VisualBrush(this._ContentScrollBorder);
                this._ContentScroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                this._ContentScroll.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                this._ContentBorder.Child = this._ContentScroll;
                this._ContentCanvas = new System.Windows.Controls.Canvas();
                this._ContentScroll.Content = this._ContentCanvas;
                // With GraphicGoodies, the border is wrapped in a drop-shadow chrome with the same
                // 10-pixel corner radius as the default border. Otherwise the border goes straight
                // onto the dummy canvas.
                if (gsCore.GraphicGoodies) {
                    this._ContentShadow = new Microsoft.Windows.Themes.SystemDropShadowChrome();
                    this._ContentShadow1 = new SystemDropShadowChrome();
                    this._ContentShadow1.CornerRadius = new CornerRadius(10);
                    this._ContentDummy.Children.Add(this._ContentShadow1);
                    this._ContentShadow1.Child = this._ContentBorder;
                    this.Child = this._ContentDummy;
                } else {
                    this._ContentDummy.Children.Add(this._ContentBorder);
                    this.Child = this._ContentDummy;
                }
            }
        }
        
        /// <summary>
        /// The popup's own size is the logical size times the screen factors, while inner elements
        /// are sized in logical units and scaled up by the ScaleTransform on _ContentDummy. With
        /// the defaults and WindowWidth 1020, the border is 1020 − 2·10 = 1000, the scroll viewer
        /// 1020 − 2·4 − 2·1 − 2·10 = 990, and InnerSize width 990 − 2·3 = 984. Only Left and Top
        /// are used, each doubled, so uneven thicknesses are treated as symmetric.
        /// </summary>
        protected virtual void InitializeStyle() {
            if (this.ComponentInitialized) {
                this.Width = this.WindowWidth * gsScreen.xFactor;
                this.Height = this.WindowHeight * gsScreen.yFactor;
                this._ContentDummy.Width = this.Width;
                this._ContentDummy.Height = this.Height;
                // Any exception in the steps below is caught and ignored, so the assignments after
                // the failing one are left unapplied.
                try {
                    this._ContentBorder.Width = (this.WindowWidth - (this.elementExternalPadding.Left * 2));
                    this._ContentBorder.Height = (this.WindowHeight - (this.elementExternalPadding.Top * 2));
                    this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                    this._ContentBorder.BorderThickness = this.ElementBorderThickness;
                    this._ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
                    this._ContentBorder.Padding = this.ElementBorderPadding;
                    this._ContentScrollBorder.Width = (this.WindowWidth - (this.ElementBorderThickness.Left * 2)
                        - (this.ElementBorderPadding.Left * 2)
                        - (this.ElementExternalPadding.Left * 2));
                    this._ContentScrollBorder.Height = (this.WindowHeight - (this.ElementBorderThickness.Top * 2)
                        - (this.ElementBorderPadding.Top * 2)
                        - (this.ElementExternalPadding.Top * 2));
                    this._ContentScroll.Width = (this.WindowWidth - (this.ElementBorderThickness.Left * 2)
                        - (this.ElementBorderPadding.Left * 2)
                        - (this.ElementExternalPadding.Left * 2));
                    this._ContentScroll.Height = (this.WindowHeight - (this.ElementBorderThickness.Top * 2)
                        - (this.ElementBorderPadding.Top * 2)
                        - (this.ElementExternalPadding.Top * 2));
                    // A frozen brush cannot be modified, so it is cloned first; without the clone,
                    // setting Opacity below would throw.
                    this._ContentScroll.Background = this.ElementBackground.IsFrozen ? this.ElementBackground.Clone() : this.ElementBackground;
                    // For an unfrozen brush this changes the opacity of the brush object itself, so
                    // any other user of the same ElementBackground brush also sees 0.6.
                    this._ContentScroll.Background.Opacity = 0.6;
                    this._ContentScroll.Padding = this.ElementPadding;
                    this.innerSize.Width = (this.WindowWidth - (this.ElementBorderThickness.Left * 2)
                        - (this.ElementBorderPadding.Left * 2)
                        - (this.ElementPadding.Left * 2) - (this.ElementExternalPadding.Left * 2));
                    this.innerSize.Height = (this.WindowHeight - (this.ElementBorderThickness.Top * 2)
                        - (this.ElementBorderPadding.Top * 2)
                        - (this.ElementPadding.Top * 2) - (this.ElementExternalPadding.Top * 2));
                    // Assigned last so the whole logical-size tree is scaled; for example, an
                    // xFactor of 1.5 renders the 1000-wide border at 1500 screen pixels.
                    this._ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);
                } catch {
                }
            }
        }
        
        /// <summary>
        /// Repeats the InitializeStyle arithmetic for the WindowWidth and WindowHeight setters.
        /// Because it is not virtual, subclass InitializeStyle overrides do not run on a size
        /// change, so any extra styling they add is not reapplied.
        /// </summary>
        protected void ChangeSize() {
            if (this.ComponentInitialized) {
                this.Width = this.WindowWidth * gsScreen.xFactor;
                this.Height = this.WindowHeight * gsScreen.yFactor;
                this._ContentDummy.Width = this.Width;
                this._ContentDummy.Height = this.Height;
                try {
                    this._ContentBorder.Width = (this.WindowWidth - (this.elementExternalPadding.Left * 2));
                    this._ContentBorder.Height = (this.WindowHeight - (this.elementExternalPadding.Top * 2));
                    this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                    this._ContentBorder.BorderThickness = this.ElementBorderThickness;
                    this._ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
                    this._ContentBorder.Padding = this.ElementBorderPadding;
                    this._ContentScrollBorder.Width = (this.WindowWidth - (this.ElementBorderThickness.Left * 2)
                        - (this.ElementBorderPadding.Left * 2)
                        - (this.ElementExternalPadding.Left * 2));
                    this._ContentScrollBorder.Height = (this.WindowHeight - (this.ElementBorderThickness.Top * 2)
                        - (this.ElementBorderPadding.Top * 2)
                        - (this.ElementExternalPadding.Top * 2));
                    this._ContentScroll.Width = (this.WindowWidth - (this.ElementBorderThickness.Left * 2)
                        - (this.ElementBorderPadding.Left * 2)
                        - (this.ElementExternalPadding.Left * 2));
                    this._ContentScroll.Height = (this.WindowHeight - (this.ElementBorderThickness.Top * 2)
                        - (this.ElementBorderPadding.Top * 2)
                        - (this.ElementExternalPadding.Top * 2));
                    this._ContentScroll.Background = this.ElementBackground.IsFrozen ? this.ElementBackground.Clone() : this.ElementBackground;
                    this._ContentScroll.Background.Opacity = 0.6;
                    this._ContentScroll.Padding = this.ElementPadding;
                    this.innerSize.Width = (this.WindowWidth - (this.ElementBorderThickness.Left * 2)
                        - (this.ElementBorderPadding.Left * 2)
                        - (this.ElementPadding.Left * 2) - (this.ElementExternalPadding.Left * 2));
                    this.innerSize.Height = (this.WindowHeight - (this.ElementBorderThickness.Top * 2)
                        - (this.ElementBorderPadding.Top * 2)
                        - (this.ElementPadding.Top * 2) - (this.ElementExternalPadding.Top * 2));
                    this._ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);
                } catch {
                }
            }
        }
        
        /// <summary>
        /// The modal hooks are empty here; subclasses supply the behavior by overriding
        /// InternalEnableModal and InternalDisableModal.
        /// </summary>
        public void EnableModal() {
            InternalEnableModal();
        }
        
        public void DisableModal() {
            InternalDisableModal();
        }
        
        protected virtual void InternalEnableModal() {
        }
        
        protected virtual void InternalDisableModal() {
        }
        
        /// <summary>
        /// Sets Canvas attached properties, which affect position only when the element is a child
        /// of a Canvas such as _ContentCanvas.
        /// </summary>
        protected void PosicionaLeftTop(System.Windows.Media.Visual Elemento, double X, double Y) {
            Elemento.SetValue(System.Windows.Controls.Canvas.LeftProperty, X);
            Elemento.SetValue(System.Windows.Controls.Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Uses Canvas.Right, so X is measured from the canvas's right edge.
        /// </summary>
        protected void PosicionaRightTop(System.Windows.Media.Visual Elemento, double X, double Y) {
            Elemento.SetValue(System.Windows.Controls.Canvas.RightProperty, X);
            Elemento.SetValue(System.Windows.Controls.Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Blocks the calling thread for the given seconds while keeping the UI responsive. Each
        /// loop pass synchronously invokes an empty callback at Background priority, so the
        /// dispatcher first processes pending higher-priority work such as input and rendering. For
        /// example, 0.5 s becomes 5,000,000 ticks of 100 ns, measured against the wall clock
        /// DateTime.Now.
        /// </summary>
        protected void Yield(double seconds) {
            double ticksToWait = seconds * TimeSpan.TicksPerSecond;
            long longTicks = (long)ticksToWait;
            long endTicks = (DateTime.Now.AddTicks(longTicks)).Ticks;
            while (DateTime.Now.Ticks < endTicks) {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                            delegate {
                                return null;
                }
                ), null);
            }

        }

        /// <summary>
        /// Same dispatcher-pumping wait, with the duration given directly in 100-nanosecond ticks;
        /// 10,000,000 ticks is one second.
        /// </summary>
        protected void Yield(long ticks) {
            long ticks2 = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < ticks2) {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                            delegate {
                                return null;
                            }
                            ), null);
            }

        }

    }
}
