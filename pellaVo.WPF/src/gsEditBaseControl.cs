/*
 * Provides the base for editor controls placed on a canvas, storing geometry, caption, styling and
 * binding settings. After EndInit it builds a Border named with a Master prefix, holding a Canvas
 * that contains a caption Label. Most property setters call Resized, InitializeStyle,
 * OtherPropertiesChanged, BindingInfoChanged or ParentChanged, which are virtual hooks subclasses
 * override. Nothing is built or styled until EndInit sets ComponentInitialized, so style-related
 * setters called earlier only store their values. Its own measure and arrange pass positions
 * children by Canvas.Left and Canvas.Top, and value, binding and refresh changes reach listeners
 * through events raised by its public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using pellaVo.Persistence;
using pellaVo.Devices;



namespace pellaVo.WPF
{
    public class gsEditBaseControl : Canvas
    {
        #region Properties

        /// <summary>
        /// Holds the space left inside the border; InitializeStyle recomputes it.
        /// </summary>
        protected Size innerSize;
        public Size InnerSize
        {
            get { return innerSize; }
            set { innerSize = value; }
        }

        protected double top;
        public double Top
        {
            get { return top; }
            set { top = value; Resized(); }
        }

        protected double left;
        public double Left
        {
            get { return left; }
            set { left = value; Resized(); }
        }

        /// <summary>
        /// Width and Height hide the FrameworkElement properties of the same names. Through this
        /// type they set only the stored value, keep the size field in step and restyle, which
        /// resizes the inner border rather than this element's own layout size.
        /// </summary>
        protected double width;
        public double Width
        {
            get { return width; }
            set { width = value; size.Width = Width; Resized(); }
        }

        protected double height;
        public double Height
        {
            get { return height; }
            set { height = value; size.Height = Height; Resized(); }
        }

        protected string caption;
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        protected bool required;
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }

        protected bool onlyRead;
        public bool OnlyRead
        {
            get { return onlyRead; }
            set { onlyRead = value; }
        }

        /// <summary>
        /// Hides the FrameworkElement property. InitializeLayout and DestroyComponent cast it to
        /// Canvas to add or remove this control, so it must hold a Canvas or null.
        /// </summary>
        protected object parent;
        public object Parent
        {
            get { return parent; }
            set { parent = value; ParentChanged(); }
        }

        protected object parentWindow;
        public object ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }



        /// <summary>
        /// Writes the width and height fields directly, so Resized runs once instead of twice.
        /// </summary>
        protected System.Windows.Size size;
        public System.Windows.Size Size
        {
            get { return size; }
            set
            {
                size = value;
                width = size.Width;
                height = size.Height;
                Resized();
            }
        }

        protected bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OtherPropertiesChanged(); }
        }

        /// <summary>
        /// Also compares against the actual Visibility, so setting an unchanged flag still resyncs
        /// after Visibility was changed elsewhere. False maps to Hidden, which keeps the control's
        /// layout space.
        /// </summary>
        protected bool visible;
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value || (this.Visibility == System.Windows.Visibility.Visible) != value)
                {
                    visible = value;
                    if (visible)
                        this.Visibility = System.Windows.Visibility.Visible;
                    else
                        this.Visibility = System.Windows.Visibility.Hidden;

                    OtherPropertiesChanged();
                }
            }
        }

        protected object dataSource;
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; BindingInfoChanged(); }
        }

        protected gsEditor editor;
        public gsEditor Editor
        {
            get { return editor; }
            set { editor = value; BindingInfoChanged(); }
        }

        protected System.Windows.Media.Brush elementBackground;
        public System.Windows.Media.Brush ElementBackground
        {
            get { return elementBackground; }
            set { if (elementBackground != value) { elementBackground = value; InitializeStyle(); } }
        }

        protected System.Windows.Media.Brush elementBorderBrush;
        public System.Windows.Media.Brush ElementBorderBrush
        {
            get { return elementBorderBrush; }
            set { if (elementBorderBrush != value) { elementBorderBrush = value; InitializeStyle(); } }
        }

        protected System.Windows.Thickness elementBorderThickness;
        public System.Windows.Thickness ElementBorderThickness
        {
            get { return elementBorderThickness; }
            set { if (elementBorderThickness != value) { elementBorderThickness = value; InitializeStyle(); } }
        }

        protected System.Windows.CornerRadius elementBorderCornerRadius;
        public System.Windows.CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set { if (elementBorderCornerRadius != value) { elementBorderCornerRadius = value; InitializeStyle(); } }
        }

        /// <summary>
        /// Unlike the other style setters, this one restyles even when the value is unchanged.
        /// </summary>
        protected System.Windows.Thickness elementBorderPadding;
        public System.Windows.Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }
            set
            {
                elementBorderPadding = value; InitializeStyle();
            }
        }

        protected System.Windows.Media.Brush elementFontColor;
        public System.Windows.Media.Brush ElementFontColor
        {
            get { return elementFontColor; }
            set { if (elementFontColor != value) { elementFontColor = value; InitializeStyle(); } }
        }

        /// <summary>
        /// Before InitializeLayout runs the caption does not exist, so the size is only stored and
        /// applied when the caption is created.
        /// </summary>
        protected double elementFontSize=14;
        public double ElementFontSize
        {
            get {return elementFontSize; }
            set { if (elementFontSize!= value) {elementFontSize = value;
                    if(_ContentCaption != null)
                    _ContentCaption.FontSize = elementFontSize; 
                } }
        }

        protected string iD="";
        public string ID
        {
            get { return iD; }
            set { iD = value; }
        }

        #region BaseControl
        
        protected System.Windows.Controls.Canvas _ContentCanvas;
        protected System.Windows.Controls.Border _ContentBorder;

        #endregion
        #endregion

        protected System.Windows.Controls.Label _ContentCaption;

        /// <summary>
        /// Set by EndInit; until it is true, InitializeLayout and InitializeStyle do nothing.
        /// </summary>
        protected bool ComponentInitialized = false;

        public gsEditBaseControl()
        {
            innerSize = new Size(0, 0);
            System.Windows.Media.LinearGradientBrush myBrush = new LinearGradientBrush();
            myBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            myBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 1));
            this.elementBackground = myBrush;
            this.elementBackground.Opacity = 0.3;

            // Chooses the border colour from the application theme: white for Blue and gray for
            // Gray. Any other theme value leaves the border brush null.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    {
                        this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                        break;
                    }
                case gsCore.ApplicationThemeEnum.Gray:
                    {
                        this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                        break;
                    }
            }

            this.elementBorderThickness = new System.Windows.Thickness(2, 2, 2, 2);
            this.elementBorderCornerRadius = new System.Windows.CornerRadius(5, 5, 5, 5);
            this.elementBorderPadding = new System.Windows.Thickness(0, 0, 0, 0);
            this.elementFontColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            ValuesCollection = new List<gsSubscriptorFieldMap>();

            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsEditBaseControl_IsEnabledChanged);
        }

        /// <summary>
        /// Dims the whole control to half opacity while disabled and restores full opacity when
        /// enabled.
        /// </summary>
        protected virtual void gsEditBaseControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Builds the visual tree and applies style after property values have been set. It
        /// forwards to base.EndInit only when BeginInit ran first, so the base calls stay paired.
        /// Each call adds another border to the children.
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

        Action EmptyDelegate = delegate() { };

        /// <summary>
        /// Invoking an empty delegate synchronously at Render priority returns only after queued
        /// work of Render or higher priority has run, which flushes pending layout and rendering.
        /// </summary>
        public void Refresh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }


        /// <summary>
        /// Builds the Border, then the Canvas, then the caption Label. The border name must start
        /// with Master, because ArrangeOverride arranges only Border children named that way; the
        /// random suffix ranges from 0 to 999998.
        /// </summary>
        protected virtual void InitializeLayout()
        {
            if (ComponentInitialized)
            {

                _ContentBorder = new System.Windows.Controls.Border();
                _ContentBorder.Name = "Master" + Convert.ToString(new Random().Next(0, 999999));
                _ContentBorder.Width = Width;
                _ContentBorder.Height = Height;
                this.InternalChildren.Add(_ContentBorder);

                _ContentCanvas = new System.Windows.Controls.Canvas();
                _ContentCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _ContentCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                _ContentBorder.Child = _ContentCanvas;

                _ContentCaption = new Label();
                _ContentCaption.Padding = new System.Windows.Thickness(0);
                _ContentCaption.Foreground = elementFontColor;
                _ContentCaption.FontSize = elementFontSize;
                _ContentCaption.Visibility = System.Windows.Visibility.Visible;
                _ContentCanvas.Children.Add(_ContentCaption);

                // A Parent set before EndInit receives this control here, once the visuals exist.
                if (Parent != null)
                    ((System.Windows.Controls.Canvas)Parent).Children.Add(this);
            }
        }

        /// <summary>
        /// Copies the stored geometry and brushes onto the border and caption. The inner size
        /// subtracts twice the top and left border thickness, so a 200 x 30 control with the
        /// default thickness of 2 gets a 196 x 26 inner canvas. Any exception here is caught and
        /// ignored.
        /// </summary>
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                try
                {
                    this._ContentBorder.Width = Width;
                    this._ContentBorder.Height = Height;
                    PosicionaLeftTop(this, Left, Top);
                    _ContentBorder.Background = ElementBackground;
                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    _ContentBorder.Padding = ElementBorderPadding;
                    _ContentCaption.Content = Caption;
                    innerSize.Height = Height - elementBorderThickness.Top * 2;
                    innerSize.Width = Width - elementBorderThickness.Left * 2;

                    // Shows the captions of required editor fields in orange bold.
                    if (Editor != null)
                    {
                        if (Editor.EditorField != null)
                        {
                            if (Editor.EditorField.FieldRequired)
                            {
                                _ContentCaption.Foreground = new SolidColorBrush(Colors.Orange);
                                _ContentCaption.FontWeight = FontWeights.Bold;
                            }
                        }
                    }

                    _ContentCanvas.Width = innerSize.Width;
                    _ContentCanvas.Height = innerSize.Height;
                    PosicionaLeftTop(_ContentCaption, 5, 0);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Measures each child against the constraint and keeps the largest width and height. A
        /// finite constraint dimension replaces the measured one: a constraint of 300 x infinity
        /// with children at most 120 x 40 gives 300 x 40.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desiredSize = new Size(0, 0);

            foreach (UIElement element in this.InternalChildren)
            {
                // DataGRIDVIEW SPECIAL FOR CARE DISPOSE
                if (element.GetType().ToString() == "DevExpress.Wpf.Grid.GridControl")
                {
                    // Arranges this grid type at its current desired size instead of measuring it.
                    element.Arrange(new Rect(0, 0, element.DesiredSize.Width, element.DesiredSize.Height));
                }
                else
                {
                    element.Measure(constraint);
                }
                desiredSize.Width = Math.Max(desiredSize.Width, element.DesiredSize.Width);
                desiredSize.Height = Math.Max(desiredSize.Height, element.DesiredSize.Height);
            }

            desiredSize.Width = double.IsPositiveInfinity(constraint.Width) ? desiredSize.Width : constraint.Width;
            desiredSize.Height = double.IsPositiveInfinity(constraint.Height) ? desiredSize.Height : constraint.Height;
            return desiredSize;
        }

        /// <summary>
        /// Places each child at its Canvas.Left and Canvas.Top with its desired size, treating
        /// unset (NaN) coordinates as 0. gsButtonsGridItem children are not arranged here.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in this.InternalChildren)
            {
                double left = 0;
                double top = 0;
                double x = Canvas.GetLeft(child);
                if (!IsNaN(x))
                {
                    left = x;
                }

                double yy = Canvas.GetTop(child);
                if (!IsNaN(yy))
                {
                    top = yy;
                }
                if (child.GetType().ToString() != "pellaVo.WPF.gsButtonsGridItem")
                {

                    if (child.GetType().ToString() == "System.Windows.Controls.Border")
                    {
                        try
                        {
                            // A border name shorter than six characters makes Substring throw. The
                            // catch then leaves that border unarranged, just like any border whose
                            // name does not start with Master.
                            if (((System.Windows.Controls.Border)(child)).Name.Substring(0, 6) == "Master")
                            {
                                child.Arrange(new Rect(
                                           new Point(left, top), child.DesiredSize));
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        child.Arrange(new Rect(
                                                 new Point(left, top), child.DesiredSize));
                    }
                }
            }
            return arrangeSize;
        }
#pragma warning disable 1591
        /// <summary>
        /// Places the double and the ulong at one offset, so IsNaN can read the raw bits.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        struct NanUnion
        {
            [FieldOffset(0)]
            internal double DoubleValue;
            [FieldOffset(0)]
            internal ulong UintValue;
        };
#pragma warning restore 1591

        /// <summary>
        /// Under IEEE 754, NaN means all exponent bits are set and the mantissa is nonzero. The
        /// mask includes the sign bit, which is why two exponent patterns are accepted; infinities
        /// have a zero mantissa and return false.
        /// </summary>
        public static bool IsNaN(double value)
        {
            NanUnion t = default(NanUnion);
            t.DoubleValue = value;
            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong man = t.UintValue & 0x000fffffffffffff;
            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }

        /// <summary>
        /// Keeps the inner border the same size as the rendered control; it relies on
        /// InitializeLayout having created _ContentBorder.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            _ContentBorder.Width = sizeInfo.NewSize.Width;
            _ContentBorder.Height = sizeInfo.NewSize.Height;
        }

        protected virtual void InternalCreateComponent() 
        {
        }

        protected virtual void ParentChanged()
        {
        }

        /// <summary>
        /// Geometry setters call this, so by default any move or resize restyles the control.
        /// </summary>
        protected virtual void Resized()
        {
            InitializeStyle();
        }

        protected virtual void OtherPropertiesChanged()
        {
        }

        #region ValueChanged
        public delegate void ControlValueChangedHandler(object sender, object newvalue);
        public event ControlValueChangedHandler OnControlValueChanged;
        /// <summary>
        /// Forwards whatever sender it receives, which is not necessarily this control.
        /// </summary>
        public virtual void ControlValueChanged(object sender, object newvalue)
        {
            if (OnControlValueChanged != null)
            {
                OnControlValueChanged((object)sender, newvalue);
            }
        }

        /// <summary>
        /// Returns null by default; subclasses that hold a value override this and SetCurrentValue.
        /// </summary>
        public virtual object GetCurrentValue() 
        {
            return null;
        }

        public virtual void SetCurrentValue(object value) 
        {
        }
        #endregion


        protected virtual void BindingInfoChanged()
        {
        }

        /// <summary>
        /// Tears down through the virtual DestroyComponent, so subclasses can release their own
        /// parts.
        /// </summary>
        public void Dispose()
        {

            DestroyComponent();

        }

        /// <summary>
        /// Removes this control from its parent canvas, ignoring any failure, and drops the visual
        /// references that InitializeLayout created.
        /// </summary>
        protected virtual void DestroyComponent()
        {
            if (Parent != null)
                try
                {
                    ((System.Windows.Controls.Canvas)Parent).Children.Remove(this);
                }
                catch 
                { 
                }

            _ContentBorder = null;
            _ContentCanvas = null;
            _ContentCaption = null;
        }

        protected void PosicionaLeftTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// ArrangeOverride in this class reads only Canvas.Left and Canvas.Top, so a Right value
        /// affects placement only under a panel that reads it.
        /// </summary>
        protected void PosicionaRightTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        #region BindingValueChanged
        public delegate void BindingValueChangedHandler(object sender, System.Collections.Generic.List<gsSubscriptorFieldMap> valuesCollection);
        public event BindingValueChangedHandler OnBindingValueChanged;
        /// <summary>
        /// Raises OnBindingValueChanged with this control as the sender.
        /// </summary>
        public void BindingValueChanged(System.Collections.Generic.List<gsSubscriptorFieldMap> valuesCollection)
        {
            if (OnBindingValueChanged != null)
            {
                OnBindingValueChanged((object)this, valuesCollection);
            }
        }

        #endregion

        /// <summary>
        /// Starts as an empty list created in the constructor.
        /// </summary>
        protected List<gsSubscriptorFieldMap> ValuesCollection;

        /// <summary>
        /// Looks up the data domain for the editor's EditorDomain through gsCommonDomains. It
        /// returns null when there is no editor or no matching domain.
        /// </summary>
        protected gsDataDomain GetDomain()
        {
            if (Editor != null)
            {
                gsDataDomain domain = gsCommonDomains.GetDataDomainFindById(Editor.EditorDomain);

                if (domain != null)
                {
                    return domain;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Performs the same lookup for a given editor; inside this method, the parameter hides the
        /// Editor property.
        /// </summary>
        protected gsDataDomain GetDomain(gsEditor Editor)
        {
            if (Editor != null)
            {
                gsDataDomain domain = gsCommonDomains.GetDataDomainFindById(Editor.EditorDomain);

                if (domain != null)
                {
                    return domain;
                }
                return null;
            }
            return null;
        }

        #region RefreshDatabase
        public delegate void RefreshDatabaseHandler(object sender);
        public event RefreshDatabaseHandler OnRefreshDatabase;
        /// <summary>
        /// Ignores the sender argument; listeners receive this control.
        /// </summary>
        public void RefreshDatabase(object sender)
        {
            if (OnRefreshDatabase != null)
            {
                OnRefreshDatabase((object)this);
            }
        }
        #endregion

        public virtual void InitializeSubscriptorValue()
        {
        }
    }
}
