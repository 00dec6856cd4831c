/*
 * Provides a Grid-based base for custom controls that draws a styled Border holding a Canvas,
 * where derived controls place their children. Style values live in protected fields: the
 * constructor gives them defaults, and they reach the border either one at a time through the
 * property setters or all at once in InitializeStyle. Nothing is built until EndInit sets
 * ComponentInitialized and runs the virtual InitializeLayout and then InitializeStyle. Children
 * are measured to the largest child but arranged at their Canvas.Left/Top, with filters by type
 * and by name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo.Persistence;
using System.Runtime.InteropServices;
using System.Windows.Threading;


namespace pellaVo.WPF
{
    #region gsBaseComponents

    public class gsBaseComponents : Grid
    {

    #region Variables
        /// <summary>
        /// Overlays a double and a ulong at the same offset so IsNaN can read the raw IEEE 754 bits
        /// of a double.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        struct NanUnion
        {
            // Field layout for float is the same

            [FieldOffset(0)]
            internal double DoubleValue;

            [FieldOffset(0)]
            internal ulong UintValue;
        }
        /// <summary>
        /// InitializeStyle copies all of these onto _ContentBorder, and each setter below also
        /// copies its own value.
        /// </summary>
        protected Brush elementBackground;
        protected Brush elementBorderBrush;
        protected Thickness elementBorderThickness;
        protected CornerRadius elementBorderCornerRadius;
        protected Thickness elementBorderPadding;

        /// <summary>
        /// Both are created in the constructor, so setters can write to the border before EndInit;
        /// InitializeLayout later puts the border in Children with the canvas inside it.
        /// </summary>
        protected Canvas _ContentCanvas;
        protected Border _ContentBorder;

        /// <summary>
        /// Set only by EndInit; until then InitializeLayout and InitializeStyle do nothing.
        /// </summary>
        protected bool ComponentInitialized = false;

#endregion

    #region Interfaz Pública
    public Brush ElementBackground
    {
        get { return elementBackground; }
        set 
        {
            // Only a changed value is stored and copied; the border already exists after
            // construction.
            if(elementBackground != value)
            {
                elementBackground = value;
                if (_ContentBorder != null)
                {
                    _ContentBorder.Background = elementBackground;
                }
            }
        }
    }
    public Brush ElementBorderBrush
    {
        get { return elementBorderBrush; }
        set 
        {
            if(elementBorderBrush != value)
            {
                elementBorderBrush = value;
                if (_ContentBorder != null)
                {
                    _ContentBorder.BorderBrush = elementBorderBrush;
                }
            }
        }
    }
    public Thickness ElementBorderThickness
    {
        get { return elementBorderThickness; }
        set
        {
            if (elementBorderThickness != value)
            {
                elementBorderThickness = value;
                if (_ContentBorder != null)
                {
                    _ContentBorder.BorderThickness = elementBorderThickness;
                }
            }
        }
    }
        public CornerRadius ElementBorderCornerRadius
    {
        get { return elementBorderCornerRadius; }
        set
        {
            if (elementBorderCornerRadius != value)
            {
                elementBorderCornerRadius = value;
                if (_ContentBorder != null)
                {
                    _ContentBorder.CornerRadius = elementBorderCornerRadius;
                }
            }
        }
    }
    public Thickness ElementBorderPadding
    {
        get { return elementBorderPadding; }
            // Unlike the other setters, this one stores and applies the value even when it is
            // unchanged.
            set
            {
                    elementBorderPadding = value;
                    if (_ContentBorder != null)
                    {
                        _ContentBorder.Padding = elementBorderPadding;
                    }
            }
    }
#endregion

    #region Eventos

        /// <summary>
        /// Defaults are a white to light gray gradient at 0.3 opacity, a 2-unit white border,
        /// 5-unit corners and no padding; the opacity is set on the brush instance itself.
        /// </summary>
        public gsBaseComponents()
        {
            LinearGradientBrush backgroundBrush = new LinearGradientBrush();
            backgroundBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            backgroundBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
            this.elementBackground            = backgroundBrush;
            this.elementBackground.Opacity    = 0.3;
            this.elementBorderBrush           = new SolidColorBrush(Colors.White);
            this.elementBorderThickness       = new Thickness(2);
            this.elementBorderCornerRadius.TopLeft = 5;
            this.elementBorderCornerRadius.TopRight = 5;
            this.elementBorderCornerRadius.BottomLeft = 5;
            this.elementBorderCornerRadius.BottomRight = 5;
            this.elementBorderPadding         = new Thickness(0);

            IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsBaseGrid_IsEnabledChanged);

            _ContentCanvas = new Canvas();
            _ContentBorder = new Border();
            //Scroll requirement:Begin
            int val;
            // The name is Master followed by a number from 0 to 999998, because Next excludes its
            // upper bound; ArrangeOverride arranges a Border child only when its name starts with
            // Master.
            Random rnd = new Random();
            val = rnd.Next(0, 999999);
            string strname = System.Convert.ToString(val);
            _ContentBorder.Name = "Master" + strname;
            //Scroll requirement:End
        }
        private void gsBaseGrid_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

#endregion

    #region Métodos Públicos

    /// <summary>
    /// The flag must be set first or the guarded methods skip their work; base.EndInit runs only
    /// when BeginInit came first, so the begin/end calls stay paired.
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
#endregion

    #region Métodos Protegidos
    /// <summary>
    /// The border takes this control's Width and Height, which are NaN if never set.
    /// </summary>
    protected virtual void InitializeLayout()
    {
        if (ComponentInitialized)
        {
            _ContentBorder.Width = this.Width;
            _ContentBorder.Height = this.Height;
            this.Children.Add(_ContentBorder);     
    
            _ContentBorder.Child = _ContentCanvas;

        }
    }
    /// <summary>
    /// The canvas gets the border size minus twice the left border thickness and twice the left
    /// padding: width 100, thickness 2, padding 0 gives 96. Only Left and Top are read, so equal
    /// opposite edges are assumed. Any exception, such as a negative size, is swallowed and the
    /// remaining assignments are skipped.
    /// </summary>
    protected virtual void InitializeStyle()
    {
        if (ComponentInitialized)
        {
            try
            {
                this.Background = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.Background = ElementBackground;
                _ContentBorder.BorderBrush = ElementBorderBrush;
                _ContentBorder.BorderThickness = ElementBorderThickness;
                _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                _ContentBorder.Padding = ElementBorderPadding;
                _ContentCanvas.Width = _ContentBorder.Width - (this.ElementBorderThickness.Left * 2) - (ElementBorderPadding.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (this.ElementBorderThickness.Top * 2) - (ElementBorderPadding.Top * 2);
            }
            catch { }
        }
    }
#endregion

    #region Métodos Trabajo - para Grids
    /// <summary>
    /// Each child is measured against the full constraint and the largest width and height are
    /// kept; a finite constraint then replaces them. Example: constraint 200 by infinity with
    /// children 50×30 and 80×10 gives 200 by 30.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
        {
            Size layoutSize = new Size(0,0);

            foreach (UIElement child in InternalChildren)
            {
                //call the child's measurement method
                child.Measure(constraint);

                //our measurement is the size of the largest child
                //that is, the child that takes up the most vertical space,
                //and the child that takes up the most horizontal space.
                //We combine those measurements into their own size (layoutSlotSize)
                //and allow the largest size found to be our current
                //measurement (layoutSize)
                layoutSize.Width = Math.Max(layoutSize.Width, child.DesiredSize.Width);
                layoutSize.Height = Math.Max(layoutSize.Height, child.DesiredSize.Height);
            }

            layoutSize.Width = double.IsPositiveInfinity(constraint.Width) ? layoutSize.Width : constraint.Width;
            layoutSize.Height = double.IsPositiveInfinity(constraint.Height) ? layoutSize.Height : constraint.Height;

            return layoutSize;
        }
    /// <summary>
    /// Each child goes to its Canvas.Left/Top, or 0 where NaN, at its desired size. Children whose
    /// runtime type name is exactly pellaVo.WPF.gsButtonsGridItem are not arranged here. A Border
    /// is arranged only when its name starts with Master; a name shorter than six characters makes
    /// Substring throw, the empty catch absorbs it, and that border stays unarranged.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                double x = 0.0, y = 0.0;
       
                double? left = Canvas.GetLeft(child);
                if (IsNaN((double)left) == false) x = (double)left;

                double? top = Canvas.GetTop(child);
                if (IsNaN((double)top) == false) y = (double)top;

                if (child.GetType().ToString() != "pellaVo.WPF.gsButtonsGridItem")
                {
                    if (child.GetType().ToString() == "System.Windows.Controls.Border")
                    {
                        try
                        {
                            //Controlamos que el border sea el creado para el Scroll
                            if (((System.Windows.Controls.Border)(child)).Name.Substring(0, 6) == "Master")
                            {
                                child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                    }
                }
            }

            return arrangeSize;
        }

        //This method is just like System.Double.IsNaN, which doesn't exist in the silverlight CLR at the moment.
        public static bool IsNaN(double value)
        {
            // The exponent mask also keeps the sign bit, so both signs are accepted; a nonzero
            // mantissa then means NaN and a zero one means infinity. Example: positive infinity is
            // 0x7FF0000000000000, so exp matches, man is 0, and the result is false.
            NanUnion t = default(NanUnion);

            t.DoubleValue = value;

            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong man = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }

        /// <summary>
        /// Keeps the border at the rendered size and reapplies the style so the canvas follows it;
        /// before EndInit InitializeStyle does nothing.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            _ContentBorder.Width = sizeInfo.NewSize.Width;
            _ContentBorder.Height = sizeInfo.NewSize.Height;
            InitializeStyle();
        }
        /// <summary>
        /// These attached properties are read by ArrangeOverride and by a Canvas parent such as
        /// _ContentCanvas.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// A Canvas parent honours Canvas.Right, but this grid's ArrangeOverride reads only Left
        /// and Top.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Blocks the caller until the clock passes the end time. Each pass synchronously runs an
        /// empty callback at Background priority, so queued work of higher priority, such as input
        /// and rendering, runs first. Example: 0.3 seconds is 3,000,000 ticks.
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
    #endregion

    }

    #endregion
}
