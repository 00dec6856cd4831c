/*
 * Draws one selectable tab of a tab menu: a bordered box with a bold caption that the tab places
 * on a parent Canvas at its own Left and Top. Geometry, caption and colours are kept in plain
 * fields whose setters call InitializeStyle. Nothing is built until EndInit sets
 * ComponentInitialized, creates the Border, Canvas, Label and AccessText, and adds the tab to the
 * Canvas held in Parent. Changing IsSelected swaps the background gradient and a scale transform
 * that enlarges the tab around its right edge. Custom measure and arrange code positions children
 * from their Canvas.Left and Top values.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace pellaVo.WPF
{
    public class gsTabMenuTab : Grid
    {

        #region · Public Events ·

        /// <summary>
        /// Raised by ControlValueChanged with a null new value.
        /// </summary>
        public delegate void ControlValueChangedHandler(object sender, object newvalue);
        public event ControlValueChangedHandler OnControlValueChanged;

        #endregion

        #region · Protected Members ·

        /// <summary>
        /// Border interior size, recomputed in InitializeStyle from Width, Height and the border
        /// thickness.
        /// </summary>
        protected Size innerSize;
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

        #endregion

        #region · Public Members ·

        /// <summary>
        /// Top and Left are canvas coordinates for the tab; setting either re-runs InitializeStyle
        /// through Resized, which moves the tab once it is initialized.
        /// </summary>
        protected double top;
        public double Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
                Resized();
            }
        }

        protected double left;
        public double Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
                Resized();
            }
        }

        protected double width;
        /// <summary>
        /// This Width hides FrameworkElement.Width: it stores the number, keeps Size in step and
        /// resizes the inner Border, while the Grid's own layout Width is left unset. Height works
        /// the same way.
        /// </summary>
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
                size.Width = Width;
                Resized();
            }
        }

        protected double height;
        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
                size.Height = Height;
                Resized();
            }
        }

        protected string caption;
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
                if (_ContentText != null) _ContentText.Text = caption;
            }
        }

        protected bool required;
        public bool Required
        {
            get
            {
                return required;
            }
            set
            {
                required = value;
            }
        }

        protected bool onlyRead;
        public bool OnlyRead
        {
            get
            {
                return onlyRead;
            }
            set
            {
                onlyRead = value;
            }
        }

        protected object parent;
        /// <summary>
        /// Hides FrameworkElement.Parent and is set by the caller, not by WPF; InitializeLayout and
        /// DestroyComponent cast it to Canvas, so it must hold the tab's Canvas before EndInit.
        /// </summary>
        public object Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
                ParentChanged();
            }
        }

        protected object parentWindow;
        public object ParentWindow
        {
            get
            {
                return parentWindow;
            }
            set
            {
                parentWindow = value;
            }
        }

        protected Size size;
        public Size Size
        {
            get
            {
                return size;
            }
            set
            {
                // Writes the fields directly so Width and Height stay in step without calling
                // Resized three times.
                size = value;
                width = size.Width;
                height = size.Height;
                Resized();
            }
        }

        protected bool enabled;
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                OtherPropertiesChanged();
            }
        }

        protected bool visible = true;
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    // Hidden, not Collapsed, so the tab keeps its layout space.
                    if (visible) Visibility = Visibility.Visible;
                    else Visibility = Visibility.Hidden;

                    OtherPropertiesChanged();
                }
            }
        }

        protected Brush elementBackground;
        public Brush ElementBackground
        {
            get
            {
                return elementBackground;
            }
            set
            {
                // Brushes are compared by reference, so assigning an equal but distinct brush
                // still restyles.
                if (elementBackground != value)
                {
                    elementBackground = value;
                    InitializeStyle();
                }
            }
        }

        protected Brush elementBorderBrush;
        public Brush ElementBorderBrush
        {
            get
            {
                return elementBorderBrush;
            }
            set
            {
                if (elementBorderBrush != value)
                {
                    elementBorderBrush = value;
                    InitializeStyle();
                }
            }
        }

        protected Thickness elementBorderThickness;
        public Thickness ElementBorderThickness
        {
            get
            {
                return elementBorderThickness;
            }
            set
            {
                // Thickness and CornerRadius are structs compared by value, so setting the same
                // numbers again skips the restyle.
                if (elementBorderThickness != value)
                {
                    elementBorderThickness = value;
                    InitializeStyle();
                }
            }
        }


        protected CornerRadius elementBorderCornerRadius;
        public CornerRadius ElementBorderCornerRadius
        {
            get
            {
                return elementBorderCornerRadius;
            }
            set
            {
                if (elementBorderCornerRadius != value)
                {
                    elementBorderCornerRadius = value;
                    InitializeStyle();
                }
            }
        }

        protected Thickness elementBorderPadding;
        public Thickness ElementBorderPadding
        {
            get
            {
                return elementBorderPadding;
            }
            set
            {
                // Unlike the other style setters, this one restyles even when the value is
                // unchanged.
                elementBorderPadding = value;
                InitializeStyle();
            }
        }

        protected Brush elementFontColor;
        public Brush ElementFontColor
        {
            get
            {
                return elementFontColor;
            }
            set
            {
                if (elementFontColor != value)
                {
                    elementFontColor = value;
                    InitializeStyle();
                }
            }
        }

        protected bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    // Only a real change swaps the colour and scale in ChangeSelectedValue.
                    isSelected = value;
                    ChangeSelectedValue();
                }
            }
        }

        protected string codigo;
        public string Codigo
        {
            get
            {
                return codigo;
            }
            set
            {
                if (codigo != value)
                {
                    codigo = value;
                }
            }
        }

        #endregion
        #region · Protected BO members ·

        //Componentes Internos (Subcomponentes)
        protected Canvas _ContentCanvas;
        /// <summary>
        /// The Border, Label and AccessText are created in InitializeLayout and are null until
        /// EndInit.
        /// </summary>
        protected Border _ContentBorder;
        protected Label _ContentLabel;

        AccessText _ContentText;

        //Cores
        System.Windows.Media.LinearGradientBrush color_Selected;
        /// <summary>
        /// Built once in the constructor and reused by every selection swap, so toggling never
        /// allocates new brushes or transforms.
        /// </summary>
        System.Windows.Media.LinearGradientBrush color_Normal;

        System.Windows.Media.ScaleTransform scale_Selected;
        System.Windows.Media.ScaleTransform scale_Normal;
        #endregion

        #region  · Public Functions ·

        public gsTabMenuTab()
        {
            innerSize = new Size(0, 0);

            color_Normal = new LinearGradientBrush();
            color_Normal.StartPoint = new System.Windows.Point(0, 0);
            color_Normal.EndPoint = new System.Windows.Point(0, 1);
            // Each gradient holds its lighter colour over the top 29 percent, then switches
            // between 0.29 and 0.31 to the darker colour, giving a two-tone band rather than a
            // smooth fade.
            color_Normal.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGray, 0.0));
            color_Normal.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGray, 0.29));
            color_Normal.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.31));
            color_Normal.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 1.0));
            // Normal tabs are drawn at 0.3 opacity, selected ones at 0.7.
            color_Normal.Opacity = 0.3;

            color_Selected = new LinearGradientBrush();
            color_Selected.StartPoint = new System.Windows.Point(0, 0);
            color_Selected.EndPoint = new System.Windows.Point(0, 1);
            color_Selected.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Orange, 0.0));
            color_Selected.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Orange, 0.29));
            color_Selected.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkOrange, 0.31));
            color_Selected.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkOrange, 1.0));
            color_Selected.Opacity = 0.7;

            scale_Normal = new ScaleTransform(1.0, 1.0);
            // InitializeStyle overwrites these centres with the tab's right edge and vertical
            // middle.
            scale_Normal.CenterX = 1.0;
            scale_Normal.CenterY = 0.5;

            scale_Selected = new ScaleTransform(1.2, 1.2);
            scale_Selected.CenterX = 1.0;
            scale_Selected.CenterY = 0.5;

            elementBackground = color_Normal;
            // Only the Blue and Gray themes assign a border brush and a font colour; any other
            // theme leaves both null.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    elementBorderBrush = new System.Windows.Media.SolidColorBrush(Colors.White);

                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    elementBorderBrush = new System.Windows.Media.SolidColorBrush(Colors.DarkGray);
                    break;
            }

            // There is no right border, and CornerRadius(5,0,0,5) rounds only the top-left and
            // bottom-left corners, so the tab reads as open on its right side.
            elementBorderThickness = new Thickness(2.0, 2.0, 0.0, 2.0);
            elementBorderCornerRadius = new CornerRadius(5.0, 0.0, 0.0, 5.0);
            elementBorderPadding = new Thickness(0.0);
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    elementFontColor = new System.Windows.Media.SolidColorBrush(Colors.White);

                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    elementFontColor = new System.Windows.Media.SolidColorBrush(Colors.Black);
                    break;
            }

            // Dims the tab to 0.3 opacity whenever WPF's IsEnabled turns false; the Enabled
            // property is separate and does not feed this.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsTabMenuTab_IsEnabledChanged);

        }

        #endregion

        #region · Private Fields ·

        private Boolean
            ComponentInitialized;

        #endregion
        /// <summary>
        /// Layout and style are deferred until EndInit, so properties set before that only store
        /// values. The base EndInit runs after layout and style are built.
        /// </summary>
        public override void EndInit()
        {
            // The flag must be set first because both builders return without doing anything while
            // it is false.
            this.ComponentInitialized = true;
            InitializeLayout();
            InitializeStyle();
            base.EndInit();
        }

        #region · Layout Subfunctions ·

        protected virtual void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                // Starts with an identity scale; ChangeSelectedValue later replaces it.
                this.RenderTransform = new ScaleTransform(1.0, 1.0);

                _ContentBorder = new Border();
                // The random suffix ranges from 0 to 999998, and only the fixed Master prefix
                // matters: ArrangeOverride arranges Border children only when their name starts
                // with it.
                Int32 Newnumber = new Random().Next(0, 999999);
                String NewNumberS = Convert.ToString(Newnumber);
                _ContentBorder.Name = "Master" + NewNumberS;
                _ContentBorder.Width = this.Width;
                _ContentBorder.Height = this.Height;
                InternalChildren.Add(_ContentBorder);

                _ContentCanvas = new Canvas();
                _ContentCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _ContentCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                _ContentBorder.Child = _ContentCanvas;

                _ContentLabel = new Label();
                _ContentLabel.Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
                _ContentLabel.Foreground = this.elementFontColor;
                _ContentLabel.FontSize = 13.0;
                _ContentLabel.FontWeight = FontWeights.Bold;
                _ContentLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Left;

                _ContentText = new AccessText();
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentText.TextAlignment = TextAlignment.Right;
                _ContentText.VerticalAlignment = VerticalAlignment.Center;
                
                _ContentCanvas.Children.Add(_ContentLabel);

                // Uses this class's Parent property, not the visual parent, and the tab adds
                // itself to that Canvas; a value that is not a Canvas makes the cast throw.
                Canvas ParentPanel = (Canvas)this.Parent;
                ParentPanel.Children.Add(this);
            }
        }

        protected virtual void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                // Any exception while styling is caught and dropped, leaving whatever steps ran
                // before it in place.
                try
                {
                    _ContentBorder.Width = this.Width;
                    _ContentBorder.Height = this.Height;

                    // Moves the tab itself within the parent Canvas.
                    PosicionaLeftTop(this, this.Left, this.Top);
                    _ContentBorder.Background = this.ElementBackground;
                    _ContentBorder.BorderBrush = this.ElementBorderBrush;
                    _ContentBorder.BorderThickness = this.ElementBorderThickness;
                    _ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
                    _ContentBorder.Padding = this.ElementBorderPadding;

                    PosicionaLeftTop(_ContentLabel, 5.0, 0.0);
                    // Example: a 120x40 tab with the default 2-unit border gives an inner 116x36
                    // and a label 110 wide; only the Top and Left thickness are used, each
                    // doubled.
                    innerSize.Height = this.Height - elementBorderThickness.Top * 2.0;
                    innerSize.Width = this.Width - elementBorderThickness.Left * 2.0;
                    _ContentLabel.Width = innerSize.Width - 6.0;
                    _ContentLabel.Height = innerSize.Height;
                    _ContentLabel.MaxHeight = innerSize.Height;

                    _ContentText.Width = _ContentLabel.Width;
                    // Negative margins pull the text 5 units outward on every side inside the
                    // label.
                    _ContentText.Margin = new Thickness(-5.0, -5.0, -5.0, -5.0);
                    _ContentLabel.Content = _ContentText;
                    _ContentText.Text = this.Caption;

                    // Centres both scales on the midpoint of the right edge. Example: for a 100x40
                    // tab, selection scales by 1.2 around (100, 20), so the left edge moves to -20
                    // and the tab spans -4 to 44 vertically, growing away from its right edge.
                    scale_Normal.CenterX = this.Width;
                    scale_Normal.CenterY = this.Height / 2.0;
                    scale_Selected.CenterX = this.Width;
                    scale_Selected.CenterY = this.Height / 2.0;

                }
                catch { }
            }
        }

        /// <summary>
        /// Measures every child with the full constraint, then returns the constraint itself in any
        /// finite direction and the largest child only where it is infinite. Example: a constraint
        /// of 200x∞ with children up to 120x40 gives 200x40.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size resultSize = new Size(0.0d, 0.0d);

            foreach (UIElement child in this.InternalChildren)
            {
                child.Measure(constraint);
                resultSize.Width = Math.Max(resultSize.Width, child.DesiredSize.Width);
                resultSize.Height = Math.Max(resultSize.Height, child.DesiredSize.Height);
            }

            resultSize.Width = double.IsPositiveInfinity(constraint.Width) ? resultSize.Width : constraint.Width;
            resultSize.Height = double.IsPositiveInfinity(constraint.Height) ? resultSize.Height : constraint.Height;

            return resultSize;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Each child is placed at its Canvas.Left and Top, with unset values (NaN) treated as
            // 0, and arranged at its desired size.
            foreach (UIElement child in this.InternalChildren)
            {
                double x = 0.0d;
                double y = 0.0d;

                double left = Canvas.GetLeft(child);
                if (!IsNaN(left))
                {
                    x = left;
                }

                double top = Canvas.GetTop(child);
                if (!IsNaN(top))
                {
                    y = top;
                }


                // Type names are compared as strings: gsButtonsGridItem children are left
                // unarranged, and a Border is arranged only if its name begins with Master; a name
                // shorter than six characters makes Substring throw, which is caught and skips
                // that Border.
                if (child.GetType().ToString() == "pellaVo.WPF.gsButtonsGridItem")
                {
                }
                else if (child.GetType().ToString() == "System.Windows.Controls.Border")
                {
                    try
                    {
                        Border gsMyborder = (Border)child;

                        System.String ControlName = gsMyborder.Name.Substring(0, 6);
                        if (ControlName == "Master")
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

            // Takes all the space offered, whatever the child sizes.
            return arrangeSize;
        }

        /// <summary>
        /// Determines if a double is not a number (NaN).
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>[true] if it is not a number, otherwise [false].</returns>
        public static bool IsNaN(double value)
        {
            // An IEEE 754 NaN has every exponent bit set and a nonzero mantissa; the masks include
            // the sign bit so both signs count. Example: positive infinity is 0x7ff0000000000000,
            // whose mantissa is zero, so it returns false.
            NanUnion t = default(NanUnion);
            t.DoubleValue = value;

            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong man = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }

        /// <summary>
        /// Both fields share offset 0, so writing the double and reading the ulong yields its raw
        /// bits without a numeric conversion.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct NanUnion
        {
            [FieldOffset(0)]
            internal double DoubleValue;
            [FieldOffset(0)]
            internal ulong UintValue;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Keeps the inner border matching the rendered size, which can differ from the hiding
            // Width and Height values.
            base.OnRenderSizeChanged(sizeInfo);
            _ContentBorder.Width = sizeInfo.NewSize.Width;
            _ContentBorder.Height = sizeInfo.NewSize.Height;
        }

        #endregion

        #region · Protected Functions ·

        protected virtual void InternalCreateComponent()
        {
        }

        #endregion
        #region · Event Functions ·

        /// <summary>
        /// ParentChanged, OtherPropertiesChanged, InternalCreateComponent and BindingInfoChanged
        /// are empty hooks for derived tabs; Resized is the only hook here with a body, and it
        /// restyles.
        /// </summary>
        protected virtual void ParentChanged()
        {
        }

        protected virtual void Resized()
        {
            InitializeStyle();
        }

        protected virtual void OtherPropertiesChanged()
        {
        }

        #endregion

        #region · Control Event Functions ·

        public virtual void ControlValueChanged()
        {

            // Passes null as the new value.
            if (OnControlValueChanged != null) OnControlValueChanged(this, null);
        }

        protected virtual void BindingInfoChanged()
        {
        }

        #endregion

        #region· Implémentation IDisposable ·

        public void Dispose()
        {
            DestroyComponent();
        }

        #endregion

        #region· Privates Functions ·

        /// <summary>
        /// Detaches the tab from the Canvas held in Parent, which must be a Canvas or null.
        /// </summary>
        protected virtual void DestroyComponent()
        {
            if (Parent != null)
            {
                Canvas ParentPanel = (Canvas)Parent;
                ParentPanel.Children.Remove(this);
            }
        }

        //Posiciona Relativamente a Esquerda e ao Topo  
        protected void PosicionaLeftTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        //Posiciona Relativamente a Direita e ao Topo  
        protected void PosicionaRightTop(Visual Elemento, Double X, Double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Going through the ElementBackground setter restyles the border when the brush differs;
        /// RenderTransform is switched directly to the shared scale object.
        /// </summary>
        protected void ChangeSelectedValue()
        {
            Boolean Selected = true;
            Boolean NotSelected = false;
            Boolean ProcVariable = isSelected;
            if (ProcVariable == NotSelected)
            {
                this.ElementBackground = color_Normal;
                this.RenderTransform = scale_Normal;
            }
            else if (ProcVariable == Selected)
            {
                this.ElementBackground = color_Selected;
                this.RenderTransform = scale_Selected;
            }
        }

        protected void ChangeText()
        {
        }



        #endregion

        void gsTabMenuTab_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = .3;
            }
        }

    }

}
