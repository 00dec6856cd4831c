/*
 * Builds a framed settings panel that places itself on a parent Canvas: a rounded border holding
 * an inner canvas, with a caption label at the top left and a test button at the bottom right.
 * Nothing is built until EndInit sets the initialized flag; then InitializeLayout creates the
 * children and InitializeStyle sizes and places them. After that, setting Top, Left, Width,
 * Height, Size or a style property re-runs InitializeStyle. MeasureOverride and ArrangeOverride
 * place the Grid's direct children the way a Canvas would, and a click on the test button is
 * re-raised as OnButtonTestClick.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace pellaVo.WPF
{
    public class gsPanelDeviceConfigGeneric : Grid
    {
        /// <summary>
        /// The space inside the border, recomputed by InitializeStyle from Width, Height and the
        /// border thickness.
        /// </summary>
        protected Size innerSize;
        protected double top;
        protected double left;
        protected double width;
        protected double height;
        protected string caption;
        protected object parent;
        protected object parentWindow;
        /// <summary>
        /// Kept in step with width and height by the Width, Height and Size setters.
        /// </summary>
        protected Size size;
        protected bool enabled;
        protected bool visible;
        protected Brush elementBackground;
        protected Brush elementBorderBrush;
        protected Thickness elementBorderThickness;
        protected CornerRadius elementBorderCornerRadius;
        protected Thickness elementBorderPadding;
        protected Brush elementFontColor;

        protected Canvas _ContentCanvas = null;
        protected Border _ContentBorder = null;
        protected Label _ContentLabel = null;
        protected gsEditButton _ContentButtonTest = null;

        /// <summary>
        /// Set by EndInit. Until then the layout and style methods return at once, so properties
        /// can be set in any order beforehand.
        /// </summary>
        public bool ComponentInitilized = false;

        public Size InnerSize
        {
            get { return innerSize; }
            set { innerSize = value; }
        }
        public double Top
        {
            get { return top; }
            set
            {
                top = value;
                Resized();
            }
        }
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                Resized();
            }
        }
        /// <summary>
        /// Hides the inherited FrameworkElement.Width: this value reaches only the border and the
        /// positions computed in InitializeStyle, never the Grid's own Width.
        /// </summary>
        public double Width
        {
            get { return width; }
            set
            {
                width = value;
                size.Width = Width;
                Resized();
            }
        }
        public double Height
        {
            get { return height; }
            set
            {
                height = value;
                size.Height = Height;
                Resized();
            }
        }
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
            }
        }
        /// <summary>
        /// Also hides FrameworkElement.Parent. InitializeLayout casts this value to Canvas and adds
        /// the panel to it without any guard, so it must be a Canvas set before EndInit, or EndInit
        /// throws.
        /// </summary>
        public Object Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                ParentChanged();
            }
        }
        public Object ParentWindow
        {
            get { return parentWindow; }
            set
            {
                parentWindow = value;
            }
        }
        public Size Size
        {
            get { return size; }
            set
            {
                size = value;
                // Writes the fields directly rather than going through Width and Height, so
                // Resized runs once instead of three times.
                width = size.Width;
                height = size.Height;
                Resized();
            }
        }
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                OtherPropertiesChanged();
            }
        }
        public bool Visible
        {
            get { return visible; }
            set
            {
                // Also checks the actual Visibility, so the setter re-syncs after Visibility was
                // changed elsewhere. For example, the flag starts false while Visibility starts
                // Visible, so a first Visible=false still hides the panel.
                if (visible != value || (this.Visibility == Visibility.Visible) != value)
                {
                    visible = value;
                    if (visible)
                    {
                        this.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Visibility = Visibility.Hidden;

                    }
                    OtherPropertiesChanged();
                }
            }
        }
        public Brush ElementBackground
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
        public Brush ElementBorderBrush
        {
            get { return elementBorderBrush; }
            set
            {
                if (elementBorderBrush != value)
                {
                    elementBorderBrush = value;
                    InitializeStyle();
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
                    InitializeStyle();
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
                    InitializeStyle();
                }
            }
        }
        public Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }
            set
            {
                // Unlike the other style setters, this one restyles even when the value is
                // unchanged.
                elementBorderPadding = value;
                InitializeStyle();
            }
        }
        public Brush ElementFontColor
        {
            get { return elementFontColor; }
            set
            {
                if (elementFontColor != value)
                {
                    elementFontColor = value;
                    InitializeStyle();
                }
            }
        }

        public gsPanelDeviceConfigGeneric()
        {
            innerSize = new Size { Height = 0, Width = 0 };
            //Default Properties

            LinearGradientBrush lgb = new LinearGradientBrush();
            // With the default points (0,0) to (1,1), the gradient runs diagonally from white to
            // light gray.
            lgb.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgb.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));

            this.elementBackground = lgb;
            
            // The opacity is set on the brush itself, so the default background shows at 30
            // percent. A brush supplied later does not get this value.
            this.elementBackground.Opacity = 0.3;
            this.elementFontColor = new SolidColorBrush(Colors.White);
            this.elementBorderBrush = new SolidColorBrush(Colors.White);
            this.elementBorderThickness = new Thickness(2);
            this.elementBorderCornerRadius = new CornerRadius(5);
            this.elementBorderPadding = new Thickness(0);
        }
        /// <summary>
        /// Order matters here. The flag must be set first, or both methods return early, and layout
        /// must come before style because style uses the border, label and button that layout
        /// creates.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitilized = true;
            InitializeLayout();
            InitializeStyle();
            base.EndInit();
        }
        protected virtual void InitializeLayout()
        {
            if (ComponentInitilized)
            {
                this.RenderTransform = new ScaleTransform(1, 1);

                _ContentBorder = new Border();
                // ArrangeOverride arranges a Border child only if its name starts with "Master".
                // The suffix is a random number from 0 to 999998, for example "Master48213".
                _ContentBorder.Name = "Master" + Convert.ToString(new Random().Next(0, 999999));
                _ContentBorder.Width = Width;
                _ContentBorder.Height = Height;
                // The border is the Grid's own child, and the caption label goes into the canvas
                // the border hosts.
                this.InternalChildren.Add(_ContentBorder);

                _ContentCanvas = new Canvas();
                _ContentCanvas.HorizontalAlignment = HorizontalAlignment.Stretch;
                _ContentCanvas.VerticalAlignment = VerticalAlignment.Stretch;
                _ContentBorder.Child = _ContentCanvas;

                _ContentLabel = new Label();
                _ContentLabel.Padding = new Thickness { Left = 0, Right = 0, Top = 0, Bottom = 0 };
                // The font brush is read only here. A later ElementFontColor change restyles the
                // panel but does not reassign the label's Foreground.
                _ContentLabel.Foreground = this.elementFontColor;
                _ContentLabel.FontSize = 13;
                _ContentCanvas.Children.Add(_ContentLabel);

                // The button is set up between BeginInit and EndInit, the same protocol this panel
                // follows.
                _ContentButtonTest = new gsEditButton();
                _ContentButtonTest.BeginInit();
                _ContentButtonTest.Parent = this._ContentCanvas;
                _ContentButtonTest.ButtonText = gsLanguaje.GetLanguajeString("Comprobar");
                _ContentButtonTest.EndInit();
                // The button's clicks reach _ContentButtonTest_OnButtonClick, which re-raises them
                // from this panel.
                _ContentButtonTest.OnButtonClick += _ContentButtonTest_OnButtonClick;

                ((Canvas)this.Parent).Children.Add(this);
            }
            
        }

        protected virtual void InitializeStyle()
        {
            if (ComponentInitilized)
            {
                // Any exception here, such as from a child that does not exist yet, is swallowed:
                // the pass stops at that step and keeps the assignments already made.
                try
                {
                    _ContentBorder.Width = Width;
                    _ContentBorder.Height = Height;

                    PosicionaLeftTop(this, Left, Top);

                    _ContentBorder.Background = ElementBackground;
                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    _ContentBorder.Padding = ElementBorderPadding;

                    _ContentLabel.Content = Caption;

                    PosicionaLeftTop(_ContentLabel, 5, 0);

                    // The border is taken off both sides, using the top and left thickness for
                    // both. Width 400, Height 120 and thickness 2 give 396 by 116.
                    innerSize.Height = this.Height - elementBorderThickness.Top * 2;
                    innerSize.Width = this.Width - elementBorderThickness.Left * 2;

                    // Places the button at the bottom right with a 5-unit margin. With an inner
                    // size of 396 by 116 and an 80 by 24 button, it lands at (311, 87).
                    PosicionaLeftTop(this._ContentButtonTest,innerSize.Width - this._ContentButtonTest.Width - 5,
                        innerSize.Height - this._ContentButtonTest.Height - 5);
                }
                catch
                {

                }
            }
           
        }
        /// <summary>
        /// Measures each child with the full constraint and keeps the largest desired width and
        /// height, then uses the constraint itself on any finite axis. A constraint of 300 by
        /// infinity with children wanting 120x40 and 200x30 gives 300 by 40.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size measureSize = new Size(0, 0);


            foreach (UIElement ch in InternalChildren)
            {
                ch.Measure(constraint);
                measureSize.Width = Math.Max(measureSize.Width, ch.DesiredSize.Width);
                measureSize.Height = Math.Max(measureSize.Height, ch.DesiredSize.Height);
            }

            measureSize.Width = double.IsPositiveInfinity(constraint.Width) ?
                measureSize.Width : constraint.Width;
            measureSize.Height = double.IsPositiveInfinity(constraint.Height) ?
                measureSize.Height : constraint.Height;

            return measureSize;
        }

        /// <summary>
        /// Places each child at its Canvas.Left/Top, or at 0 when unset, at its desired size, and
        /// claims the whole arrangeSize.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement uie in InternalChildren)
            {
                double left = 0;
                double top = 0;

                double attLeft = Canvas.GetLeft(uie);
                // Canvas.GetLeft returns NaN when no value was set, and NaN keeps the default of
                // 0.
                if (!IsNaN(attLeft))
                {
                    left = attLeft;
                }

                double attTop = Canvas.GetTop(uie);
                if (!IsNaN(attTop))
                {
                    top = attTop;
                }

                //Este codigo no deberia de realizarse si el child button esta en ella
                //Lo controlamos por medio de un nombre para no dar de alta dependencias
                if (uie.GetType().ToString() != "pellaVo.WPF.gsButtonsGridItem")
                {
                    //Corregimos el codigo incorrecto de arrange del borde padre
                    if (uie.GetType().ToString() == "System.Windows.Controls.Border")
                    {
                        // A Border child is arranged only when its Name starts with "Master". Any
                        // other Border is skipped, and a name shorter than six characters makes
                        // Substring throw, which is caught and also skips it.
                        try
                        {
                            if (((Border)uie).Name.Substring(0, 6) == "Master")
                            {
                                uie.Arrange(new Rect(new Point(left, top), uie.DesiredSize));
                            }

                            continue;
                        }
                        catch
                        {
                            continue;
                        }

                    }

                    // Only children that are neither a Border nor a gsButtonsGridItem reach this
                    // line. The latter is matched by its full type name and is never arranged
                    // here.
                    uie.Arrange(new Rect(new Point(left, top), uie.DesiredSize));
                }

            }
            // Returns the offered size unchanged, so the panel takes all the space it is given.
            return arrangeSize;
        }

        /// <summary>
        /// Overlays a double and a 64-bit integer at the same offset, so IsNaN can read the raw
        /// IEEE 754 bits without unsafe code.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct NanUnion
        {
            [FieldOffset(0)]
            internal double DoubleValue;
            [FieldOffset(0)]
            internal UInt64 UintValue;
        }
        /// <summary>
        /// A double is NaN when all eleven exponent bits are set and the 52-bit fraction is
        /// nonzero; a zero fraction means infinity. The first mask includes the sign bit, so both
        /// signs are tested: double.NaN passes, while double.PositiveInfinity fails because sig is
        /// 0.
        /// </summary>
        public static bool IsNaN(double value)
        {
            NanUnion t = new NanUnion() { DoubleValue = value };

            UInt64 exp = t.UintValue & 0xfff0000000000000;
            UInt64 sig = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 ||
                    exp == 0xfff0000000000000) &&
                    sig != 0;
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The border is created before the panel joins its parent Canvas, so it exists by the
            // first render and then follows the rendered size.
            base.OnRenderSizeChanged(sizeInfo);
            //Al cambiar de tamaño hay que redimensionar el borde contenedor
            _ContentBorder.Width = sizeInfo.NewSize.Width;
            _ContentBorder.Height = sizeInfo.NewSize.Height;
        }

        #region VIRTUAL & PRIVATE METHODS

        protected virtual void InternalCreateComponent()
        {
        }

        protected virtual void ParentChanged()
        {

        }
        protected virtual void Resized()
        {
            // Changes to Top, Left, Width, Height and Size come here, and the initialized flag
            // makes a restyle before EndInit do nothing.
            InitializeStyle();
        }
        protected virtual void OtherPropertiesChanged()
        {

        }

        public delegate void ControlValueChangedHandler(object sender, object newvalue);
        public event ControlValueChangedHandler OnControlValueChanged;
        /// <summary>
        /// This is public, so it can be called from outside as well as by subclasses. Handlers get
        /// this panel as sender and null as the new value.
        /// </summary>
        public virtual void ControlValueChanged()
        {
            if (OnControlValueChanged != null)
            {
                OnControlValueChanged(this, null);
            }
        }

        protected virtual void BindingInfoChanged()
        {

        }

        public void Dispose()
        {
            DestroyComponent();
        }
        protected virtual void DestroyComponent()
        {
        }

        //Metodos de Posicionamiento
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        /// <summary>
        /// Canvas uses Right only when Left is unset and Bottom only when Top is unset, so these
        /// anchors lose to any Left or Top already set on the element.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        protected void PosicionaLeftBottom(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.BottomProperty, Y);
        }
        protected void PosicionaRightBottom(Visual Elemento, double X, double Y)
        {

            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.BottomProperty, Y);
        }

        public delegate void TestButtonHandler(object sender);
        public event TestButtonHandler OnButtonTestClick;
        /// <summary>
        /// Re-raises the test button's click with this panel as sender, so listeners need no
        /// reference to the inner button.
        /// </summary>
        private void _ContentButtonTest_OnButtonClick(object sender)
        {
            if (OnButtonTestClick != null)
            {
                OnButtonTestClick(this);
            }
        }

         #endregion
    }
}
