/*
 * A Canvas-based container that draws one styled Border, holding a Grid, as its visible frame.
 * Background, border brush, thickness, corner radius and padding are kept in fields and copied
 * onto the border by InitializeStyle. Like InitializeLayout, InitializeStyle does nothing until
 * EndInit sets ComponentInitialized; EndInit then adds the border as the canvas's child. Children
 * are measured and placed by Canvas Left and Top, but among Border children only those named with
 * the "Master" prefix that InitializeLayout gives its own border are arranged. Size changes keep
 * the border matching the render size, and Yield and Refresh pump the dispatcher so callers can
 * let pending UI work run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.WPF
{
    public class gsBaseGrid : Canvas
    {
        /// <summary>
        /// Style values for _ContentBorder; they are held here so they can be set before the border
        /// is styled and reapplied whenever InitializeStyle runs.
        /// </summary>
        protected Brush elementBackground;
        protected Brush elementBorderBrush;
        protected Thickness elementBorderThickness;
        protected CornerRadius elementBorderCornerRadius;
        protected Thickness elementBorderPadding;

        protected Grid _ContentGrid;
        protected Border _ContentBorder;

        /// <summary>
        /// False until EndInit; while false, InitializeLayout and InitializeStyle return without
        /// touching the border, so the style setters only store their values.
        /// </summary>
        protected bool ComponentInitialized = false;

        /// <summary>
        /// Transparent brush that InitializeStyle gives the canvas itself, so only the border's own
        /// background shows; comparing against this one instance avoids reassigning it on every
        /// call.
        /// </summary>
        SolidColorBrush SC;

        public Brush ElementBackground {
            get {
                return elementBackground;
            }
            set {
                // Unlike the other style setters, this one writes straight to the border, which
                // exists from the constructor on, so it takes effect even before EndInit.
                if (elementBackground != value) {
                    elementBackground = value;

                    if (_ContentBorder != null) {
                        _ContentBorder.Background = elementBackground;
                    }

                }
            }
        }

        public Brush ElementBorderBrush {
            get {
                return elementBorderBrush;
            }
            set {
                if (elementBorderBrush != value) {
                    elementBorderBrush = value;
                    // InitializeStyle reapplies every style value, but only once the component is
                    // initialized; before that the new value is just stored for EndInit to apply.
                    InitializeStyle();
                }
            }
        }

        public Thickness ElementBorderThickness {
            get {
                return elementBorderThickness;
            }
            set {
                if (elementBorderThickness != value) {
                    elementBorderThickness = value;
                    InitializeStyle();
                }
            }
        }

        public CornerRadius ElementBorderCornerRadius {
            get {
                return elementBorderCornerRadius;
            }
            set {
                if (elementBorderCornerRadius != value) {
                    elementBorderCornerRadius = value;
                    InitializeStyle();
                }
            }
        }

        public Thickness ElementBorderPadding {
            get {
                return elementBorderPadding;
            }
            set {
                // There is no equality check here, so each assignment reruns InitializeStyle even
                // when the padding is unchanged.
                elementBorderPadding = value;
                InitializeStyle();
            }
        }

        /// <summary>
        /// Empty action that Refresh queues on the dispatcher.
        /// </summary>
        private Action EmptyDelegate = delegate() { };

        public gsBaseGrid() : base() {
            SC = new SolidColorBrush(Colors.Transparent);

            // The default background is a white to light gray gradient at 30% opacity.
            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgb.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));

            elementBackground = lgb;
            elementBackground.Opacity = 0.3;
            // The border brush depends on the application theme; for a theme other than Blue or
            // Gray, elementBorderBrush stays null and the border gets no brush.
            switch (gsCore.ApplicationTheme) {
                case gsCore.ApplicationThemeEnum.Blue:
                    elementBorderBrush = new SolidColorBrush(Colors.White);
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    elementBorderBrush = new SolidColorBrush(Colors.DarkGray);
                    break;
            }
            elementBorderThickness = new Thickness(2);
            elementBorderCornerRadius = new CornerRadius(5);
            elementBorderPadding = new Thickness(0);

            // The grid and border are created here, but they are only joined in InitializeLayout
            // and added to the canvas in EndInit.
            _ContentGrid = new Grid();

            _ContentBorder = new Border();
        }

        private void gsBaseGrid_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }

        /// <summary>
        /// Order matters: the flag must be set first because InitializeLayout and InitializeStyle
        /// do nothing while it is false, and the border is added once it is fully configured.
        /// </summary>
        public override void EndInit() {
            ComponentInitialized = true;
            InitializeLayout();
            InitializeStyle();
            InternalChildren.Add(_ContentBorder);
            // base.EndInit is forwarded only when BeginInit came first, keeping the base class's
            // begin and end calls paired; a control built in code without BeginInit still gets its
            // layout and style above.
            if (initPending) {
                initPending = false;
                base.EndInit();
            }
        }

        private bool initPending = false;

        public override void BeginInit() {
            base.BeginInit();
            initPending = true;
        }

        public void Refresh() {
            // Invokes an empty action synchronously at Render priority, so the call returns only
            // after the dispatcher has processed queued work of Render or higher priority, letting
            // pending layout and rendering happen before the caller continues.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }

        protected virtual void InitializeLayout() {
            if (ComponentInitialized) {
                Random rnd = new Random();
                // The "Master" prefix is what ArrangeOverride looks for before it arranges a
                // Border child; the random suffix, from 0 to 999998, only varies the name.
                _ContentBorder.Name = "Master" + Convert.ToString(rnd.Next(0, 999999));
                // These are the control's declared Width and Height; if they were not set they are
                // NaN, which leaves the border's size automatic until OnRenderSizeChanged sets it.
                _ContentBorder.Width = Width;
                _ContentBorder.Height = Height;
                _ContentGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _ContentGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                _ContentBorder.Child = _ContentGrid;
            }
        }

        protected virtual void InitializeStyle() {
            if (ComponentInitialized) {
                try {
                    // Each value is copied only when it differs from what is already there, so the
                    // frequent calls from setters and size changes avoid needless property
                    // changes; any exception is swallowed and leaves the remaining values
                    // unapplied.
                    if (Background != SC) {
                        Background = SC;
                    }
                    if (_ContentBorder.Background != ElementBackground) {
                        _ContentBorder.Background = ElementBackground;
                    }
                    if (_ContentBorder.BorderBrush != ElementBorderBrush) {
                        _ContentBorder.BorderBrush = ElementBorderBrush;
                    }
                    if (_ContentBorder.BorderThickness != ElementBorderThickness) {
                        _ContentBorder.BorderThickness = ElementBorderThickness;
                    }
                    if (_ContentBorder.CornerRadius != ElementBorderCornerRadius) {
                        _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    }
                    if (_ContentBorder.Padding != ElementBorderPadding) {
                        _ContentBorder.Padding = ElementBorderPadding;
                    }
                }
                catch {
                }
            }
        }

        // Override the Canvas.MeasureOverride method. 
        protected override Size MeasureOverride(Size constraint) {
            Size size = new Size(0, 0);

            // Measure each of the children of the Canvas.
            foreach (UIElement child in InternalChildren) {
                // Each child is measured against the same constraint this panel received, and its
                // desired size feeds the running maximum.
                child.Measure(constraint);

                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, child.DesiredSize.Height);
            }

            // Along an axis with a finite constraint the full constraint is returned; otherwise
            // the largest child size is. For example, children of 80x40 and 50x60 under a
            // constraint of 200 by infinity give 200x60.
            size.Width = double.IsPositiveInfinity(constraint.Width) ? size.Width : constraint.Width;
            size.Height = double.IsPositiveInfinity(constraint.Height) ? size.Height : constraint.Height;

            return size;
        }

        // Override the Canvas.ArrangeOverride method
        protected override Size ArrangeOverride(Size arrangeSize) {
            double x, y;

            foreach (UIElement child in InternalChildren) {
                // A child without Canvas.Left or Canvas.Top, which are NaN when unset, is placed
                // at 0 on that axis.
                x = 0;
                y = 0;

                // Obtain the coordinate values using the get methods for the 
                // Canvas attached properties.
                double attachedL = Canvas.GetLeft(child);
                double attachedT = Canvas.GetTop(child);

                if (!IsNaN(attachedL)) {
                    x = attachedL;
                }

                if (!IsNaN(attachedT)) {
                    y = attachedT;
                }

                // Children of type gsButtonsGridItem get no Arrange call here, and neither do
                // Border children unless their name starts with "Master"; every other child is
                // placed at (x, y) at its desired size.
                if (child.GetType().ToString() != "pellaVo.WPF.gsButtonsGridItem") {
                    string tipo = child.GetType().ToString();
                    if (tipo != "System.Windows.Controls.Border") {
                        child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                    }
                    else {
                        try {
                            // A non-empty name shorter than six characters makes Substring throw;
                            // the catch swallows it and that border is not arranged.
                            if (((Border)child).Name != "") {
                                if (((Border)child).Name.Substring(0, 6) == "Master") {
                                    child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                                }
                            }
                        }
                        catch {
                        }
                    }
                }
            }

            // The full offered size is returned wherever the children were placed.
            return arrangeSize;
        }

        /// <summary>
        /// Explicit layout puts both fields at offset 0, so writing DoubleValue lets UintValue read
        /// the same eight bytes as an integer.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct NanUnion {
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal double DoubleValue;
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal UInt64 UintValue;
        }

        public static bool IsNaN(double value) {
            NanUnion t = new NanUnion();
            // Don't do the obvious "return value != value"
            //  - this doesn't work when compiling with aggressive optimizations!

            t.DoubleValue = value;

            // The first mask keeps the sign bit and the 11 exponent bits, the second keeps the 52
            // mantissa bits. A value is NaN when every exponent bit is set, with either sign, and
            // the mantissa is not zero; infinities have every exponent bit set but a zero
            // mantissa, so they return false.
            UInt64 exp = t.UintValue & 0xfff0000000000000;
            UInt64 man = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
            base.OnRenderSizeChanged(sizeInfo);

            Boolean changed = false;

            // The border always takes the new render size, but style is reapplied only when that
            // changed its width or height.
            if (_ContentBorder.Width != sizeInfo.NewSize.Width || _ContentBorder.Height != sizeInfo.NewSize.Height) {
                changed = true;
            }

            _ContentBorder.Width = sizeInfo.NewSize.Width;
            _ContentBorder.Height = sizeInfo.NewSize.Height;

            if (changed) {
                InitializeStyle();
            }
        }

        /// <summary>
        /// Sets the Canvas Left and Top attached values that ArrangeOverride reads to position a
        /// child.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y) {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Sets Canvas Right and Top; ArrangeOverride in this class reads only Left and Top when
        /// placing children.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y) {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Waits on the UI thread without freezing it: until the deadline passes it keeps invoking
        /// an empty callback at Background priority, and each call lets the dispatcher first run
        /// queued work of higher priority. With 10,000,000 ticks per second, Yield(0.25) waits
        /// about 2,500,000 ticks, and the loop keeps the CPU busy the whole time.
        /// </summary>
        protected void Yield(double seconds) {
            double ticks = (seconds * TimeSpan.TicksPerSecond);
            Int64 longTicks = (Int64)ticks;
            Int64 Special;
            Special = DateTime.Now.AddTicks(longTicks).Ticks;
            while (DateTime.Now.Ticks < Special) {
                this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new System.Windows.Threading.DispatcherOperationCallback((Object unused) => {
                            return null;
                        }),
                        null
                        );
            }
        }

        /// <summary>
        /// Same waiting loop as the seconds overload, but the wait is given directly in
        /// 100-nanosecond ticks.
        /// </summary>
        protected void Yield(long ticks) {
            Int64 Special;
            Special = DateTime.Now.AddTicks(ticks).Ticks;
            while (DateTime.Now.Ticks < Special) {
                this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new System.Windows.Threading.DispatcherOperationCallback((Object unused) => {
                            return null;
                        }),
                        null
                        );
            }
        }

        /// <summary>
        /// Clears the grid's children and drops both references; code that reads _ContentBorder,
        /// such as OnRenderSizeChanged, expects it to be set and should not run after this.
        /// </summary>
        public virtual void DestroyComponent() {
            if (_ContentGrid != null) {
                _ContentGrid.Children.Clear();
            }
            _ContentGrid = null;
            _ContentBorder = null;
        }
    }
}
