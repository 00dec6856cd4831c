/*
 * Builds a WPF tabbed menu control: each page added gets a tab button in a left column of an inner
 * canvas, and clicking a tab rebuilds a grid view on the right with that page's separators,
 * submenus and buttons. Nothing visual exists until EndInit runs. EndInit creates a border,
 * canvas, caption label and the grid view, and adds the control to the Canvas held in Parent, so
 * Parent must be a Canvas set before EndInit. Geometry and style setters then rerun
 * InitializeStyle to resize the border and reposition the grid. Button clicks in the grid are
 * relayed through OnMenuItemClick with the button's code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Documents;

namespace pellaVo.WPF
{
    /// <summary>
    /// Derives from Grid but arranges its children itself from their Canvas.Left and Canvas.Top
    /// values.
    /// </summary>
    public class gsTabMenu : Grid 
    {
        public delegate void ControlValueChangedHandler(object sender, object newvalue);
        /// <summary>
        /// Receives the clicked button as sender and that button's ItemCodigo.
        /// </summary>
        public delegate void MenuItemClickHandler(object sender, string ButtonCodigo);
        /// <summary>
        /// Content area of the border: Width and Height minus twice the left and top border
        /// thickness, recomputed in InitializeStyle.
        /// </summary>
        protected Size innerSize = new Size(0, 0);
        protected double top, left, width, height;
        protected String caption;
        protected bool required, onlyRead;
        protected object parent, parentWindow;
        protected Size size;
        protected bool enabled, visible;
        protected Brush elementBackground;
        protected Brush elementBorderBrush;
        protected Thickness elementBorderThickness;
        protected CornerRadius elementBorderCornerRadius;
        protected Thickness elementBorderPadding;
        protected Brush elementFontColor;
        protected Canvas _ContentCanvas;
        protected Border _ContentBorder;
        protected Label _ContentLabel;
        protected gsEditGridViewVariable gvMenu;
        /// <summary>
        /// Set only in EndInit; until then InitializeLayout and InitializeStyle do nothing, so
        /// setters just store values.
        /// </summary>
        private bool ComponentInitialized;
        private ControlValueChangedHandler myControlValueChangedHandler;
        /// <summary>
        /// Re-sorted after each AddMenuPage; tab positions come from each page's Orden, not its
        /// list index.
        /// </summary>
        public List<gsTabMenuPage> MenuPages = new List<gsTabMenuPage>();
        /// <summary>
        /// Items of the page currently shown; null until the first ShowMenuPage.
        /// </summary>
        public List<gsGridViewItem> ElementosMenuActual;
        private MenuItemClickHandler myMenuItemClickHandler;

        private List<gsTabMenuTab> Tabs;

        #region Properties

        public Size InnerSize
        {
            get { return innerSize; }

            set { innerSize = value; }
        }

        /// <summary>
        /// Every geometry setter calls Resized, which reruns all of InitializeStyle, including the
        /// grid's EndInit and CreateComponent, once the component is initialized.
        /// </summary>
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

        public double Width
        {
            get { return width; }

            set 
            {
                width = value;
                // Keeps the Size property in step with Width; Height does the same below.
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

        public String Caption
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
        /// Must hold a Canvas: InitializeLayout adds this control to it and DestroyComponent
        /// removes it, both by casting. Declared without override, so it hides the inherited
        /// Parent.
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
        /// Writes the backing fields directly, so Resized runs once rather than once per dimension.
        /// </summary>
        public Size Size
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

        /// <summary>
        /// Only stores the flag and calls OtherPropertiesChanged, which is empty here; IsEnabled is
        /// not touched.
        /// </summary>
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
                // Setting the value the control already shows does nothing. Hidden rather than
                // Collapsed keeps the control's layout space.
                if (visible != value || (this.Visibility == Visibility.Visible) != value)
                {
                    visible = value;

                    if (visible)
                        this.Visibility = Visibility.Visible;
                    else
                        this.Visibility = Visibility.Hidden;

                    OtherPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Brushes are compared by reference, so assigning a new brush of the same colour still
        /// rebuilds the style.
        /// </summary>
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

        /// <summary>
        /// Unlike the other style setters, this one rebuilds even when the value is unchanged.
        /// </summary>
        public Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }

            set 
            { 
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

        #endregion ndProperties

        /// <summary>
        /// Width and Height start at 0, so the control has no size until they are set.
        /// </summary>
        public gsTabMenu()
        {
            innerSize = new Size(0, 0);
            elementBackground = new SolidColorBrush(Colors.Transparent);
            elementBorderBrush = new SolidColorBrush(Colors.White);
            elementBorderThickness = new Thickness(0);
            elementBorderCornerRadius = new CornerRadius(5);
            elementBorderPadding = new Thickness(0);
            elementFontColor = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// The flag must be set first or both init methods return at once; layout must precede
        /// style because style uses the border, label and grid that layout creates.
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
            if (ComponentInitialized)
            {
                this.RenderTransform = new ScaleTransform(1, 1);
                _ContentBorder = new Border();
                // The "Master" prefix is how ArrangeOverride recognises this border among
                // children; the random suffix varies the name per instance.
                _ContentBorder.Name = "Master" + Convert.ToString(new Random().Next(0, 999999));
                _ContentBorder.Width = Width;
                _ContentBorder.Height = Height;
                this.InternalChildren.Add(_ContentBorder);

                _ContentCanvas = new Canvas();
                _ContentCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _ContentCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                _ContentBorder.Child = _ContentCanvas;

                _ContentLabel = new Label();
                _ContentLabel.Padding = new Thickness(0);
                _ContentLabel.Foreground = elementFontColor;
                _ContentLabel.FontSize = 13;
                _ContentCanvas.Children.Add(_ContentLabel);

                ((Canvas)Parent).Children.Add(this);

                // Only BeginInit is called here; the grid's EndInit and CreateComponent come from
                // InitializeStyle.
                gvMenu = new gsEditGridViewVariable();
                gvMenu.BeginInit();
                gvMenu.AllowDeleting = false;
                gvMenu.ElementBackground = new SolidColorBrush(Colors.Black);
                gvMenu.ElementBackground.Opacity = 0.4;
                gvMenu.ElementBorderThickness= new Thickness(2);
                gvMenu.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
                gvMenu.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
                gvMenu.Parent = _ContentCanvas;
                gvMenu.ParentWindow = ParentWindow;
                gvMenu.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
            }
        }

        protected virtual void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // Any exception in the steps below is caught and ignored, so the remaining steps
                // are skipped without notice.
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

                    // Example: Width 800 and a border thickness of 2 give an inner width of 800 -
                    // 4 = 796, leaving 796 - 140 = 656 for the grid.
                    innerSize.Height = Height - (elementBorderThickness.Top * 2);
                    innerSize.Width = Width - (elementBorderThickness.Left * 2);

                    gvMenu.Top = 0;
                    // Tabs sit at Left 20 with Width 120, ending at 140, where the grid begins.
                    gvMenu.Left = 140;
                    gvMenu.Width = innerSize.Width - 140;
                    gvMenu.Height = innerSize.Height;
                    gvMenu.EndInit();
                    gvMenu.CreateComponent();
                }
                catch { }
            }
        }

        /// <summary>
        /// Measures each child with the full constraint and keeps the largest width and height, but
        /// on any finite axis reports the constraint itself. Example: constraint (500, infinity)
        /// with children 300x200 and 100x400 gives (500, 400).
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(constraint);

                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, child.DesiredSize.Height);
            }

            size.Width = double.IsPositiveInfinity(constraint.Width) ? size.Width : constraint.Width;
            size.Height = double.IsPositiveInfinity(constraint.Height) ? size.Height : constraint.Height;
            return size;
        }

        /// <summary>
        /// Places each child at its Canvas.Left and Canvas.Top (0 when unset) at its desired size,
        /// then claims the whole size offered.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                double left = 0;
                double top = 0;

                // Obtiene la posición de las propiedades adjuntas Canvas.LeftProperty y 
                // Canvas.TopProperty. Estas propiedades adjuntas las define Canvas únicamente 
                // para utilizarlas como elementos secundarios. 
                double x = Canvas.GetLeft(child);
                if (!IsNaN(x))
                {
                    left = x;
                }

                double y = Canvas.GetTop(child);
                if (!IsNaN(y))
                {
                    top = y;
                }

                // Type names are compared as full strings, so derived types do not match.
                // gsButtonsGridItem children are never arranged here.
                if (child.GetType().ToString() != "pellaVo.WPF.gsButtonsGridItem")
                {
                    if (child.GetType().ToString() == "System.Windows.Controls.Border")
                    {
                        try
                        {
                            // Only borders named with the "Master" prefix are arranged; a name
                            // shorter than six characters makes Substring throw, and the catch
                            // leaves that border unarranged.
                            if (((Border)child).Name.Substring(0, 6) == "Master")
                            {
                                child.Arrange(new Rect(new Point(left, top), child.DesiredSize));
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        child.Arrange(new Rect(new Point(left, top), child.DesiredSize));
                    }
                }

            }
            return arrangeSize;
        }

        /// <summary>
        /// Reads the raw bits of the double: NaN when all eleven exponent bits are set and the
        /// mantissa is nonzero. The mask also covers the sign bit, hence the two accepted values.
        /// Infinities have a zero mantissa and return false.
        /// </summary>
        public static Boolean IsNaN(double value)
        {
            NanUnion t = default(NanUnion);

            t.DoubleValue = value;

            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong man = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }

        /// <summary>
        /// Both fields share offset 0, so writing DoubleValue exposes its bit pattern through
        /// UintValue.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        struct NanUnion
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal double DoubleValue;
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal UInt64 UintValue;
        }

        /// <summary>
        /// Keeps the border matched to the size the control is actually rendered at.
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
        /// Default reaction to geometry changes is a full style rebuild.
        /// </summary>
        protected virtual void Resized()
        {
            InitializeStyle();
        }

        protected virtual void OtherPropertiesChanged()
        {
        }

        public event ControlValueChangedHandler OnControlValueChanged
        {
            add { myControlValueChangedHandler += value; }
            remove { myControlValueChangedHandler -= value; }
        }

        /// <summary>
        /// Subscribers always receive null as the new value.
        /// </summary>
        public virtual void ControlValueChanged()
        {
            if (myControlValueChangedHandler != null)
                myControlValueChangedHandler(this, null);
        }

        protected virtual void BindingInfoChanged()
        {
        }

        /// <summary>
        /// DestroyComponent, in this class, only removes the control from its parent Canvas.
        /// </summary>
        public void Dispose()
        {
            DestroyComponent();
        }

        protected virtual void DestroyComponent()
        {
            if (Parent != null)
                ((Canvas)Parent).Children.Remove(this);
        }

        /// <summary>
        /// ArrangeOverride here, and any Canvas parent, read these attached values.
        /// </summary>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// ArrangeOverride here reads only Left and Top, so a Right value has no effect on this
        /// control's own children.
        /// </summary>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }
        #region Manejo de MenuPages

        /// <summary>
        /// Appends the page, re-sorts MenuPages with MenuPagesComparerByOrder, and creates its tab
        /// at once, so EndInit must have run for the tab to receive a parent canvas. Duplicate
        /// codes are accepted; lookups return the first match.
        /// </summary>
        public gsTabMenuPage AddMenuPage(int Orden, string Codigo, string Nombre, bool Enabled)
        {
            gsTabMenuPage nuevoTMP = new gsTabMenuPage();
            nuevoTMP.Codigo = Codigo;
            nuevoTMP.Orden = Orden;
            nuevoTMP.Nombre = Nombre;
            nuevoTMP.Enabled = Enabled;
            MenuPages.Add(nuevoTMP);
            MenuPagesComparerByOrder mpco = new MenuPagesComparerByOrder();
            MenuPages.Sort(mpco);
            CreateTab(nuevoTMP);
            return nuevoTMP;
        }

        /// <summary>
        /// Returns the first page with this code in the current sorted order, or null.
        /// </summary>
        public gsTabMenuPage MenuPageFindByCodigo(string Codigo)
        {
            return MenuPages.Find(o => o.Codigo == Codigo);
        }

        /// <summary>
        /// Asks each page in order and returns the first item found, or null.
        /// </summary>
        public gsTabMenuItem MenuItemFindByCodigo(string Codigo)
        {
            gsTabMenuItem ItemBuscado;
            foreach (gsTabMenuPage o in MenuPages)
            {
                ItemBuscado = o.MenuItemFindByCodigo(Codigo);
                if (ItemBuscado != null)
                { return ItemBuscado; }
            }
            return null;
        }

        #endregion
        
        /// <summary>
        /// Clears the grid and the previous item list, marks selected only the tabs whose code
        /// matches, builds the page into a fresh list and hands that list to the grid. An unknown
        /// code deselects every tab and leaves the grid empty.
        /// </summary>
        public void ShowMenuPage(string Codigo)
        {
            
            if (ElementosMenuActual == null)
            { ElementosMenuActual = new List<gsGridViewItem>();}
            else
            {
                gvMenu.ClearItems();
                ElementosMenuActual.Clear();
                ElementosMenuActual = null;
                ElementosMenuActual = new List<gsGridViewItem>();
            }
            foreach (gsTabMenuPage o in MenuPages)
            {
                // Assumes every page's ElementoUI is a tab, as AddMenuPage arranges.
                if (((gsTabMenuTab)o.ElementoUI).Codigo == Codigo)
                { ((gsTabMenuTab)o.ElementoUI).IsSelected = true; }
                else
                { ((gsTabMenuTab)o.ElementoUI).IsSelected = false; }
            }
            ConstructMenuPage(Codigo, ElementosMenuActual);
            gvMenu.ReplaceItems(ElementosMenuActual);
        }

        /// <summary>
        /// Walks the page's items in stored order. A separator closes the current submenu; a menu
        /// item opens a new submenu that receives the buttons that follow; a button with no open
        /// submenu is dropped and gets no ElementoUI. Each call creates fresh UI objects and
        /// overwrites each item's ElementoUI.
        /// </summary>
        protected void ConstructMenuPage(string Codigo, List<gsGridViewItem> Elementos)
        {
            // Freeze and UnFreeze bracket all additions, and UnFreeze runs even when the code
            // matches no page.
            gvMenu.Freeze();

            gsTabMenuPage MPage= MenuPageFindByCodigo(Codigo);
            gsGridViewItemGridView MenuActual = null;
            if (MPage != null)
            {
                foreach (gsTabMenuItem o in MPage.MenuItems)
                {
                    switch (o.Kind)
                    {
                        case gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMSEPARATOR:
                            o.ElementoUI = NewSeparator( o.Nombre, o.Orden);
                            Elementos.Add((gsGridViewItemSeparator)o.ElementoUI);
                            MenuActual = null;
                            break;
                        case gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMMENU:
                            o.ElementoUI = NewSubmenu(o.Orden, o.NumeroElementos,o.Enabled);
                            MenuActual = (gsGridViewItemGridView)o.ElementoUI;
                            Elementos.Add((gsGridViewItemGridView)o.ElementoUI);
                            break;
                        case gsTabMenuItem.gsTabMenuItemKindEnum.gsTBMITEMBUTTON:
                            if (MenuActual != null)
                            {
                                o.ElementoUI = NewSubmenuElement(o.Codigo, o.Nombre, o.Imagen, o.Orden, o.Enabled);
                                MenuActual.AddItem((gsGridViewItemButtonMenu)o.ElementoUI);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            gvMenu.UnFreeze();
        }


        /// <summary>
        /// Text is looked up through gsLanguaje from nombre; width is the grid width minus 50.
        /// </summary>
        protected gsGridViewItemSeparator NewSeparator(string nombre, int orden)
        {
            gsGridViewItemSeparator oSep = new gsGridViewItemSeparator();
            oSep.BeginInit();
            oSep.Height = 30;
            oSep.Width = (gvMenu.Width -50);
            oSep.ItemOrder = orden;
            oSep.ItemCodigo = "SEPARATOR";
            oSep.ItemText = gsLanguaje.GetLanguajeString(nombre);
            oSep.EndInit();
            return oSep;
        }

        /// <summary>
        /// Rows are the ceiling of NumElementos / 5 via (n - 1) / 5 + 1: 7 gives 6 / 5 + 1 = 2, 10
        /// gives 2, 11 gives 3. Zero or negative counts give 0 rows and so zero height. Height is
        /// (145 + 10) per row, e.g. 2 rows give 310.
        /// </summary>
        protected gsGridViewItemGridView NewSubmenu(int Orden, int NumElementos, bool Enabled)
        {
            gsGridViewItemGridView oSubMenu = new gsGridViewItemGridView();
            oSubMenu.BeginInit();
            oSubMenu.ItemCodigo = "";
            oSubMenu.ItemOrder = Orden;
            oSubMenu.GridCols = 5;
            int aux = NumElementos - 1;
            if (aux >= 0)
            {
                aux = aux / 5;
                oSubMenu.GridRows = aux  +1 ;
            }
            else
            { oSubMenu.GridRows = 0; }
            oSubMenu.GridItemsWidth = 115;
            oSubMenu.GridItemsHeight = 145;
            oSubMenu.Width = gvMenu.Width -50;
            oSubMenu.Height = (oSubMenu.GridItemsHeight +10) * oSubMenu.GridRows ;
            oSubMenu.IsEnabled = Enabled;
            oSubMenu.EndInit();
            return oSubMenu;
        }

        /// <summary>
        /// The image is only assigned when one is given. Each button is wired to
        /// iElement_OnButtonsGridItemsClick, which relays clicks to OnMenuItemClick.
        /// </summary>
        protected gsGridViewItemButtonMenu NewSubmenuElement(String codigo, String texto,BitmapSource recurso, int orden, bool Enabled)
        {
            gsGridViewItemButtonMenu newi = new gsGridViewItemButtonMenu();
            newi.BeginInit();
            newi.Width = 140;
            newi.Height = 145;
            newi.ItemCodigo = codigo;
            newi.ItemText = gsLanguaje.GetLanguajeString(texto);
            if (recurso != null)
            {
                newi.ItemImage = recurso;
            }
            newi.ItemOrder = orden;
            newi.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(iElement_OnButtonsGridItemsClick);
            newi.IsEnabled =  Enabled;
            newi.EndInit();
            return newi;
        }

        /// <summary>
        /// Relays only when the sender's runtime type name is exactly gsGridViewItemButtonMenu and
        /// someone is subscribed. It passes the sender's ItemCodigo rather than the ButtonCodigo
        /// argument.
        /// </summary>
        private void iElement_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if ((sender.GetType().Name == "gsGridViewItemButtonMenu" )
                && (myMenuItemClickHandler != null))
            {               
                myMenuItemClickHandler(((gsGridViewItemButtonMenu)sender), ((gsGridViewItemButtonMenu)sender).ItemCodigo);
            }
        }

        public event MenuItemClickHandler OnMenuItemClick
        {
            add { myMenuItemClickHandler += value; }
            remove { myMenuItemClickHandler -= value; }
        }

        #region TabsFunciones

        /// <summary>
        /// Tab top is 15 + Orden * 70: Orden 0 gives 15, and Orden 2 gives 155. With height 60 this
        /// leaves 10 between consecutive tabs, and pages sharing an Orden overlap. The tab is
        /// linked back through TMPage.ElementoUI.
        /// </summary>
        protected void CreateTab(gsTabMenuPage TMPage)
        {
            double TabTop = 15;
            gsTabMenuTab TMT = new gsTabMenuTab();
            TMT.BeginInit();
            TMT.Left = 20;
            TMT.Width = 120;
            TMT.Height = 60;
            TMT.Top = 15 + ((TMPage.Orden) * 70);
            TMT.Caption = gsLanguaje.GetLanguajeString(TMPage.Nombre);
            TMT.Codigo = TMPage.Codigo;
            TMT.IsEnabled = TMPage.Enabled;
            TMT.Parent = _ContentCanvas;
            TMT.ParentWindow = ParentWindow;
            // Attached to the left-button press despite the handler's name.
            TMT.MouseLeftButtonDown += new MouseButtonEventHandler(TMT_MouseRightButtonDown);
            TMT.EndInit();
            TMPage.ElementoUI = TMT;
            TabTop = TabTop + 44;
        }

        /// <summary>
        /// Pressing a tab shows the page whose code the tab carries.
        /// </summary>
        void TMT_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            gsTabMenuTab tmPressed = (gsTabMenuTab)sender;
            String codigoPage = ((gsTabMenuTab)sender).Codigo;
            ShowMenuPage(codigoPage);
        }
        #endregion TabsFunciones
    }
}
