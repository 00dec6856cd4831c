/*
 * Lays out a tab container: a bordered canvas with a caption label, a column of tab buttons on the
 * left, and a dark inner panel holding one canvas per page. EndInit builds the children in
 * InitializeLayout, which also adds this grid to the Canvas given as Parent, and then sizes them
 * in InitializeStyle. AddPage creates a gsTabMenuTab and a page canvas, and clicking a tab calls
 * ShowComponentPage. The position and size setters rerun InitializeStyle through Resized, and the
 * layout overrides place children by Canvas.Left and Canvas.Top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace pellaVo.WPF
{
    public class gsTabComponent : Grid
    {
        #region variables

        /// <summary>
        /// Filled in by InitializeStyle as the outer size minus twice the border thickness, so a
        /// value set through InnerSize is overwritten on the next style pass.
        /// </summary>
        protected Size innerSize;

        protected double top = 0;

        protected double left = 0;

        protected double width = 0;

        protected double height = 0;

        protected string caption;

        protected bool required = false;

        protected bool onlyRead = false;

        protected object parent = null;

        protected object parentWindow = null;

        /// <summary>
        /// Mirrors width and height; the Width, Height and Size setters keep the three in step.
        /// </summary>
        protected Size size = new System.Windows.Size(0, 0);

        protected bool enabled = false;

        protected bool visible = false;

        public delegate void ControlValueChangedHandler(object sender, object newvalue);

        protected Brush elementBackground = new SolidColorBrush(Colors.Transparent);

        protected Brush elementBorderBrush = new SolidColorBrush(Colors.White);

        protected Thickness elementBorderThickness = new Thickness(0);

        protected CornerRadius elementBorderCornerRadius = new CornerRadius(5);

        protected Thickness elementBorderPadding = new Thickness(0);

        protected Brush elementFontColor = new SolidColorBrush(Colors.White);

        /// <summary>
        /// Holds the caption label, the tab buttons and the inner border.
        /// </summary>
        protected Canvas _ContentCanvas;

        /// <summary>
        /// Holds one canvas per page, created in CreateTabCanvas.
        /// </summary>
        protected Canvas _ContentCanvasInside;

        protected Border _ContentBorder;

        protected Border _ContentBorderInside;

        protected Label _ContentLabel;

        private bool ComponentInitialized = false;

        public Size InnerSize
        {
            get { return innerSize; }
            set { innerSize = value; }
        }

        /// <summary>
        /// Every AddPage appends here and then re-sorts the list with
        /// TabComponentPagesComparerByOrder.
        /// </summary>
        public List<gsTabComponentPage> ComponentPages = new List<gsTabComponentPage>();

        public List<gsGridViewItem> ElementosMenuActual;
        private List<gsTabMenuTab> Tabs;

        #endregion
        #region Propiedades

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
        /// Hides the element's own Width: the value goes to the width field and size, and Resized
        /// applies it to _ContentBorder once the component is initialized.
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
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }
        public bool OnlyRead
        {
            get { return onlyRead; }
            set { onlyRead = value; }

        }
        /// <summary>
        /// Must hold a Canvas before EndInit, because InitializeLayout casts it and adds this grid
        /// to its children.
        /// </summary>
        public object Parent
        {
            get { return parent; }
            set
            {
                parent = value;

                ParentChanged();
            }
        }
        public object ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }
        /// <summary>
        /// Sets width and height together with one Resized call instead of two.
        /// </summary>
        public System.Windows.Size Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;

                width = size.Width;
                height = size.Height;

                Resized();
            }
        }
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
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                // The setter only acts when the value or the shown state differs. False maps to
                // Hidden, not Collapsed, so the component still takes up layout space.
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
        /// <summary>
        /// Each style setter except ElementBorderPadding skips unchanged values. All of them rerun
        /// InitializeStyle, which does nothing before EndInit.
        /// </summary>
        public Brush ElementBackground
        {
            get { return elementBackground; }
            set { if (elementBackground != value) { elementBackground = value; InitializeStyle(); } }
        }
        public Brush ElementBorderBrush
        {
            get { return elementBorderBrush; }
            set { if (elementBorderBrush != value) { elementBorderBrush = value; InitializeStyle(); } }
        }
        public Thickness ElementBorderThickness
        {
            get { return elementBorderThickness; }
            set { if (elementBorderThickness != value) { elementBorderThickness = value; InitializeStyle(); } }
        }
        public CornerRadius ElementBorderCornerRadius
        {
            get
            {
                return elementBorderCornerRadius;
            }
            set { if (elementBorderCornerRadius != value) { elementBorderCornerRadius = value; InitializeStyle(); } }
        }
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
        #endregion
        public gsTabComponent()
            : base()
        {
            
        }
        /// <summary>
        /// Sets the flag first, because both InitializeLayout and InitializeStyle return without
        /// doing anything until it is true. The base EndInit runs after layout and style are built.
        /// </summary>
        public override void EndInit()
        {
            ComponentInitialized = true;

            InitializeLayout();

            InitializeStyle();
            base.EndInit();
        }
        protected virtual void InitializeLayout()
        {
            // Creates new borders and adds this grid to the parent on each call, so it must run
            // only once, from EndInit.
            if (ComponentInitialized == true)
            {
                this.RenderTransform = new ScaleTransform(1, 1);

                _ContentBorder = new System.Windows.Controls.Border();
                // ArrangeOverride checks for the "Master" prefix to decide which Border children
                // it arranges; the random suffix is between 0 and 999998.
                _ContentBorder.Name = "Master" + Convert.ToString(new Random().Next(0, 999999));
                _ContentBorder.Width = Width;
                _ContentBorder.Height = Height;
                this.InternalChildren.Add(_ContentBorder);

                _ContentCanvas = new Canvas();
                _ContentCanvas.HorizontalAlignment = HorizontalAlignment.Stretch;
                _ContentCanvas.VerticalAlignment = VerticalAlignment.Stretch;            
                _ContentBorder.Child = _ContentCanvas;

                _ContentLabel = new Label();
                _ContentLabel.Padding = new Thickness(0);
                _ContentLabel.Foreground = elementFontColor;
                _ContentLabel.FontSize = 13;
                _ContentCanvas.Children.Add(_ContentLabel);

                ((Canvas)Parent).Children.Add(this);

                _ContentBorderInside = new System.Windows.Controls.Border();
                _ContentBorderInside.Background = new SolidColorBrush(Colors.Black);
                _ContentBorderInside.Background.Opacity = 0.4;
                _ContentBorderInside.BorderThickness = new Thickness(2);
                // Only the Blue and Gray themes set a border brush; any other theme leaves the
                // inner border's default brush.
                switch (pellaVo.WPF.gsCore.ApplicationTheme)
                {
                    case gsCore.ApplicationThemeEnum.Blue:
                        _ContentBorderInside.BorderBrush = new SolidColorBrush(Colors.White);
                        break;
                    case gsCore.ApplicationThemeEnum.Gray:
                        _ContentBorderInside.BorderBrush = new SolidColorBrush(Colors.DarkGray);
                        break;
                }                
                _ContentCanvas.Children.Add(_ContentBorderInside);

                _ContentCanvasInside = new Canvas();
                _ContentCanvasInside.HorizontalAlignment = HorizontalAlignment.Stretch;
                _ContentCanvasInside.VerticalAlignment = VerticalAlignment.Stretch;
                _ContentBorderInside.Child = _ContentCanvasInside;                
            }
        }
        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                // An exception at any step is caught, and the remaining steps of this pass are
                // skipped.
                try
                {
                    _ContentBorder.Width = Width;
                    _ContentBorder.Height = Height;
                    PosicionaLeftTop(this, Left, Top);

                    //Fondo
                    _ContentBorder.Background = ElementBackground;
                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    _ContentBorder.Padding = ElementBorderPadding;

                    _ContentLabel.Content = Caption;
                    PosicionaLeftTop(_ContentLabel, 5, 0);

                    // Example: Width 800, Height 400 and thickness 2 give an inner size of 796 x
                    // 396. The inner border is then 656 wide at left 140, leaving the first 140
                    // units for the tab buttons, which CreateTab places from 20 to 140.
                    innerSize.Height = Height - elementBorderThickness.Top*2;
                    innerSize.Width = Width - elementBorderThickness.Left*2;

                    _ContentBorderInside.Width = innerSize.Width - 140;
                    _ContentBorderInside.Height = innerSize.Height;
                    PosicionaLeftTop(_ContentBorderInside, 140, 0);

                }
                catch
                {
                }
            }
        }
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            // Every other child is measured with the full constraint, and the result takes the
            // largest desired width and height. On an infinite axis that size is kept; a finite
            // axis returns the constraint unchanged. For example, constraint 800 x infinity with
            // children wanting 300 x 200 and 500 x 100 gives 800 x 200.
            Size result = new Size(0, 0);

            foreach (UIElement arrangeelement in this.InternalChildren)
            {
                // A child whose type name matches this grid control is arranged at its current
                // desired size instead of being measured.
                if (arrangeelement.GetType().ToString() == "DevExpress.Wpf.Grid.GridControl")
                {
                    arrangeelement.Arrange(new Rect(0, 0, arrangeelement.DesiredSize.Width, arrangeelement.DesiredSize.Height));
                }
                else
                {
                    arrangeelement.Measure(constraint);
                }
                result.Width = Math.Max(result.Width, arrangeelement.DesiredSize.Width);
                result.Height = Math.Max(result.Height, arrangeelement.DesiredSize.Height);

            }

            result.Width = double.IsPositiveInfinity(constraint.Width) ? result.Width : constraint.Width;
            result.Height = double.IsPositiveInfinity(constraint.Height) ? result.Height : constraint.Height;

            return result;
        }
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            foreach (UIElement arrangeelement in this.InternalChildren)
            {
                double posx1 = 0.0;
                double posy1 = 0.0;


                // Canvas.Left and Canvas.Top are NaN when unset, so such children are placed at 0,
                // 0.
                double lft = System.Windows.Controls.Canvas.GetLeft(arrangeelement);
                if (!IsNaN(lft))
                {
                    posx1 = lft;
                }

                double top = System.Windows.Controls.Canvas.GetTop(arrangeelement);
                if (!IsNaN(top))
                {
                    posy1 = top;
                }


                // Children of the gsButtonsGridItem type are never arranged here.
                if ((arrangeelement.GetType().ToString() != "pellaVo.WPF.gsButtonsGridItem"))
                {
                    if ((arrangeelement.GetType().ToString() == "System.Windows.Controls.Border"))
                    {
                        try
                        {                            
                            // Only Borders whose names start with "Master" are arranged. A shorter
                            // name makes Substring throw, and the catch leaves that border
                            // unarranged.
                            if ((((Border)arrangeelement).Name.Substring(0, 6) == "Master"))
                            {
                                arrangeelement.Arrange(new Rect(new Point(posx1, posy1), arrangeelement.DesiredSize));
                            }

                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        arrangeelement.Arrange(new Rect(new Point(posx1, posy1), arrangeelement.DesiredSize));
                    }
                }
            }
            // Reports the full offered size regardless of where the children sit.
            return arrangeSize;
        }
        /// <summary>
        /// Overlays a double and a ulong on the same 8 bytes so IsNaN can read the raw IEEE 754
        /// bits.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct NanUnion
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal double DoubleValue;
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal ulong UintValue;
        }


        public static bool IsNaN(double value)
        {
            NanUnion t = default(NanUnion);

            t.DoubleValue = value;

            // A NaN has all eleven exponent bits set and a nonzero mantissa. The mask also keeps
            // the sign bit, so both 0x7ff0… and 0xfff0… count. Infinity has the same exponent but
            // a zero mantissa and returns false, as do finite values.
            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong man = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Keeps the outer border the size of the rendered grid; _ContentBorder only exists
            // after InitializeLayout.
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
        /// The Top, Left, Width, Height and Size setters all end here.
        /// </summary>
        protected virtual void Resized()
        {
            InitializeStyle();
        }
        protected virtual void OtherPropertiesChanged()
        {
        }
        public event ControlValueChangedHandler OnControlValueChanged;
        public virtual void ControlValueChanged()
        {
            // Raises OnControlValueChanged with this component as sender and null as the new
            // value.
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
            // Only forwards to DestroyComponent, which is empty here.
            DestroyComponent();
        }

        protected virtual void DestroyComponent()
        {
        }
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, (double)X);
            Elemento.SetValue(Canvas.TopProperty, (double)Y);
        }
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, (double)X);
            Elemento.SetValue(Canvas.TopProperty, (double)Y);
        }


        public gsTabComponentPage AddPage(int Orden, string Codigo, string Nombre, bool Enabled)
        {
            // Requires EndInit to have run, because CreateTab and CreateTabCanvas add to canvases
            // built there. The tab's position comes from Orden, not from the page's place in the
            // sorted list, so two pages with equal Orden get tabs at the same spot.
            gsTabComponentPage CProt = new gsTabComponentPage();

            CProt.Codigo = Codigo;
            CProt.Orden = Orden;
            CProt.Nombre = Nombre;
            CProt.Enabled = Enabled;
            ComponentPages.Add(CProt);
            TabComponentPagesComparerByOrder compare = new TabComponentPagesComparerByOrder();
            ComponentPages.Sort(compare);
            CreateTab(CProt);
            CreateTabCanvas(CProt);
            return CProt;
        }

        public gsTabComponentPage PageFindByCodigo(string Codigo)
        {
            gsTabComponentPage result = ComponentPages.Find(o => o.Codigo == Codigo);

            return result;
        }

        public int GetNextPageOrder()
        {
            // Returns the page count, whatever orders are in use; with orders 0 to n-1 this is the
            // next free one, e.g. three pages give 3.
            return ComponentPages.Count;
        }

        public void ShowComponentPage(string Codigo)
        {
            // A page whose tab code matches is shown and its tab selected; every other page is
            // hidden and deselected. An unknown code hides all pages, and duplicate codes show
            // every match. The cast relies on ElementoUI being the gsTabMenuTab set by CreateTab.
            foreach (gsTabComponentPage T in ComponentPages)
            {
                if (((gsTabMenuTab)T.ElementoUI).Codigo == Codigo)
                {
                    T.Visible = true;
                    ((gsTabMenuTab)T.ElementoUI).IsSelected = true;
                }
                else
                {
                    T.Visible = false;
                    ((gsTabMenuTab)T.ElementoUI).IsSelected = false; 
                }
            }
        }


        protected void CreateTab(gsTabComponentPage TMPage)
        {

            gsTabMenuTab TMT = new gsTabMenuTab();
            TMT.BeginInit();
            TMT.Left = 20;
            TMT.Width = 120;
            TMT.Height = 60;
            // Tabs are 60 high and 70 apart, starting at 15; for example, Orden 2 gives Top 155.
            TMT.Top = 15+(TMPage.Orden*70);
            // The page name is passed through gsLanguaje.GetLanguajeString to get the tab caption.
            TMT.Caption = gsLanguaje.GetLanguajeString(TMPage.Nombre);
            TMT.Codigo = TMPage.Codigo;
            TMT.IsEnabled = TMPage.Enabled;
            // Parent and the other values are set between BeginInit and EndInit, so they are in
            // place when the tab's EndInit runs.
            TMT.Parent = this._ContentCanvas;
            TMT.ParentWindow = ParentWindow;
            // Left-button presses on a tab go to TMT_MouseRightButtonDown, which shows that tab's
            // page.
            TMT.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(TMT_MouseRightButtonDown);
            TMT.EndInit();
            TMPage.ElementoUI = TMT;
            
        }

        private void TMT_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string codigo = ((gsTabMenuTab)sender).Codigo;
            ShowComponentPage(codigo);
        }

        protected void CreateTabCanvas(gsTabComponentPage TMPage)
        {
            // Each page gets its own canvas in the inner panel, stored on the page as PageCanvas.
            Canvas C = new Canvas();
            C.HorizontalAlignment = HorizontalAlignment.Stretch;
            C.VerticalAlignment = VerticalAlignment.Stretch;       
            _ContentCanvasInside.Children.Add(C);
            TMPage.PageCanvas = C;
        }
    }
}
