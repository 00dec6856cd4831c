/*
 * Shows the rows of a DataTable as a grid of buttons and writes the user's choices back into those
 * rows. InitializeLayout copies settings from Editor and builds the inner gsGridView, a gsScroller
 * and up to two popup menus. InitializeStyle sizes these children, hooks the CollectionViewSource
 * and fills the grid through BindDatabase and the AddButton_* builders. A click or hold on a
 * button moves the view's current row to that button's row, then toggles its "A"/"I" selected
 * value or opens the activate menu. Row edits flow back through RowChanged, which adds or rebuilds
 * the matching button, while the view's current row decides which button is highlighted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


using pellaVo.Persistence;
using System.Data;
using System.Windows.Media.Imaging;
using System.IO;
using pellaVo.WPF;
using pellaVo;

namespace pellaVo.WPF
{
    /// <summary>
    /// Clase que implementa un control de rejilla de botones enlazado a datos y editable.
    /// </summary>
    public class gsEditGridView : gsEditBaseControl
    {
        #region public enum-strucs-colct-class

        /// <summary>
        /// Delegado que gestiona la acción del botón del scroller.
        /// </summary>
        public delegate bool ButtonsGridActionClick(object sender);
        /// <summary>
        /// Delegado que gestiona los eventos del componente.
        /// </summary>
        public delegate void ButtonsGridItemClick(object sender, string ButtonCodigo);
        /// <summary>
        /// Delegado que gestiona los eventos del componente.
        /// </summary>
        public delegate void ButtonsGridItemHoldClick(object sender, string ButtonCodigo);
        /// <summary>
        /// Delegado que gestiona los eventos del componente.
        /// </summary>
        public delegate void ButtonsGridSizeChanged(object sender, gsGridView.ButtonsGridSizeEnum sss);
        #endregion public enum-strucs-colct-class

        #region private-protected-attributes

        /// <summary>
        /// Mode handed to the inner grid in InitializeLayout. When an Editor exists,
        /// InitializeLayout overwrites it with the Editor's mode, and the click handlers read
        /// Editor.ButtonsGridMode before this value in any case.
        /// </summary>
        private gsEnum.ButtonsGridModeEnum buttonsGridMode;
        private gsField fieldCodigo;
        private gsField fieldImage;
        private gsField fieldOrder;
        private gsField fieldSelected;
        private gsField fieldTexto;
        /// <summary>
        /// Cell sizes and counts are plain stored values; when an Editor exists, InitializeLayout
        /// replaces them with the Editor's values before the grid is built.
        /// </summary>
        protected int gridCellsHeight;
        /// <summary>
        /// Both flags start true and are replaced by the Editor's values in InitializeLayout.
        /// CreatePopup reads them to grey out the larger-view or smaller-view menu entry.
        /// </summary>
        protected bool gridCellsCanDecreaseSize = true;
        protected bool gridCellsCanIncreaseSize = true;
        protected int gridCellsWidth;
        /// <summary>
        /// Columns and rows reach _ContentGridView in InitializeLayout and again on every
        /// InitializeStyle pass. The GridCols setter also forwards a changed value at once when the
        /// grid exists.
        /// </summary>
        protected int gridCols;
        private double gridItemsHeight;
        protected string gridItemsType;
        private bool gridCanChangeValues;
        private double gridItemsWidth;
        private gsEnum.gsGridOrderModeEnum gridOrderMode;
        protected int gridRows;
        /// <summary>
        /// FullNormal is the default strip. None leaves the scroller unattached and hidden and
        /// skips building the scroller menu.
        /// </summary>
        protected gsEnum.gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
        /// <summary>
        /// Last size set through the GridSize property. The scroller menu changes the grid's size
        /// directly without touching this field, so GridSize reads back only values set through the
        /// property.
        /// </summary>
        private gsGridView.ButtonsGridSizeEnum gridSize = gsGridView.ButtonsGridSizeEnum.Normal;
        protected List<gsGridViewItem> items;
        private bool gridOrderByOrder;
        private bool gridOrderByText;
        private bool gridOrderByCode;
        private bool gridOrderByCount;
        private string clase;
        /// <summary>
        /// Inner grid that owns the buttons; most public members here forward to it. It is created
        /// in the constructor and set to null in DestroyComponent, and Items and GridSize use it
        /// without a null check, so they work only between those two points.
        /// </summary>
        protected gsGridView _ContentGridView;
        /// <summary>
        /// Scroller strip created with the grid. It is configured, attached to the grid and added
        /// to the canvas only for a scroller mode other than None.
        /// </summary>
        protected gsScroller _ContentGridViewScroller;

        #endregion private-protected-attributes

        #region public-attributes-property

        /// <summary>
        /// Obtiene o estable la clase del componente
        /// </summary>
        public string Clase { get { return clase; } set { clase = value; } }

        /// <summary>
        /// Obtiene o establece los modos de funcionamiento de los botones del control.
        /// </summary>
        public gsEnum.ButtonsGridModeEnum ButtonsGridMode { get { return buttonsGridMode; } set { buttonsGridMode = value; } }

        /// <summary>
        /// Obtiene o establece si se pueden cambiar los valores
        /// </summary>
        public bool GridCanChangeValues { get { return gridCanChangeValues; } set { gridCanChangeValues = value; } }

        /// <summary>
        /// Obtiene o establece el field que contiene el código
        /// </summary>
        public gsField FieldCodigo { get { return fieldCodigo; } set { fieldCodigo = value; } }

        /// <summary>
        /// Obtiene o establece el field que contiene la imagen
        /// </summary>
        public gsField FieldImage { get { return fieldImage; } set { fieldImage = value; } }

        /// <summary>
        /// Obtiene o establece el field que contiene el orden
        /// </summary>
        public gsField FieldOrder { get { return fieldOrder; } set { fieldOrder = value; } }

        /// <summary>
        /// Obtiene o establece el field que contiene la propiedad de seleccionado
        /// </summary>
        public gsField FieldSelected { get { return fieldSelected; } set { fieldSelected = value; } }

        /// <summary>
        /// Obtiene o establece el field que contiene el texto
        /// </summary>
        public gsField FieldTexto { get { return fieldTexto; } set { fieldTexto = value; } }

        /// <summary>
        /// Obtiene o establece si el control puede decrementar o decrementará el tamaño de los botones.
        /// </summary>
        public bool GridCellsCanDecreaseSize { get { return gridCellsCanDecreaseSize; } set { gridCellsCanDecreaseSize = value; } }

        /// <summary>
        /// Obtiene o establece si el control puede incrementar o incrementará el tamaño de los botones.
        /// </summary>
        public bool GridCellsCanIncreaseSize { get { return gridCellsCanIncreaseSize; } set { gridCellsCanIncreaseSize = value; } }

        /// <summary>
        /// Obtiene o establece la altura máxima de los botones.
        /// </summary>
        public int GridCellsHeight { get { return gridCellsHeight; } set { gridCellsHeight = value; } }

        /// <summary>
        /// Obtiene o establece la anchura máxima de los botones.
        /// </summary>
        public int GridCellsWidth { get { return gridCellsWidth; } set { gridCellsWidth = value; } }

        /// <summary>
        /// Obtiene o establece el número de columnas del panel que contiene los botones.
        /// </summary>
        public int GridCols { get { return gridCols; } set { if (gridCols != value) { gridCols = value; if (_ContentGridView != null) _ContentGridView.GridCols = gridCols; } } }

        /// <summary>
        /// Obtiene o establece el alto máximo de los infraBotones.
        /// </summary>
        public double GridItemsHeight { get { return gridItemsHeight; } set { gridItemsHeight = value; } }

        /// <summary>
        /// Obtiene o establece el tipo de infraBotones
        /// </summary>
        public string GridItemsType { get { return gridItemsType; } set { gridItemsType = value; } }

        /// <summary>
        /// Obtiene o establece el ancho máximo de los infraBotones.
        /// </summary>
        public double GridItemsWidth { get { return gridItemsWidth; } set { gridItemsWidth = value; } }

        /// <summary>
        /// Obtiene o establece si el campo para ordenar por código está activado.
        /// </summary>
        public bool GridOrderByCode { get { return gridOrderByCode; } set { gridOrderByCode = value; } }

        /// <summary>
        /// Obtiene o establece si el campo para ordenar por cantidad (mas...) de uso está activado.
        /// </summary>
        public bool GridOrderByCount { get { return gridOrderByCount; } set { gridOrderByCount = value; } }

        /// <summary>
        /// Obtiene o establece si el campo para ordenar por orden está activado.
        /// </summary>
        public bool GridOrderByOrder { get { return gridOrderByOrder; } set { gridOrderByOrder = value; } }

        /// <summary>
        /// Obtiene o establece si el campo para ordenar por texto está activado.
        /// </summary>
        public bool GridOrderByText { get { return gridOrderByText; } set { gridOrderByText = value; } }

        /// <summary>
        /// Obtiene o establece el número de filas del panel que contiene los botones.
        /// </summary>
        public int GridRows { get { return gridRows; } set { gridRows = value; } }

        /// <summary>
        /// Obtiene o establece el modo de la barra de desplazamiento del panel.
        /// </summary>
        public gsEnum.gsGridViewScrollerBarModeEnum GridScrollerBarMode { get { return gridScrollerBarMode; } set { gridScrollerBarMode = value; } }

        /// <summary>
        /// Obtiene o establece los botones que contiene el control.
        /// </summary>
        public List<gsGridViewItem> Items { get { return _ContentGridView.GridItems; } set { _ContentGridView.GridItems = value; } }

        /// <summary>
        /// Obtiene o establece el campo por el cual se ordenaran los elemenos.
        /// </summary>
        public gsEnum.gsGridOrderModeEnum GridOrderMode { get { return gridOrderMode; } set { gridOrderMode = value; } }

        /// <summary>
        /// Obtiene o establece el tamaño actual de los botones.
        /// </summary>
        public gsGridView.ButtonsGridSizeEnum GridSize { get { return gridSize; } set { gridSize = value; _ContentGridView.ButtonsGridSize = gridSize; NotifySizeChanged(value); } }

        #endregion public-attributes-property

        #region private-members

        /// <summary>
        /// Scroller menu with jump, size and sort entries. CreatePopup builds it only when the
        /// scroller mode is not None, so it stays null otherwise.
        /// </summary>
        public gsPopupMenu gsPM = null;
        // The data source is always a CollectionViewSource over a DataTable.
        private new System.Windows.Data.CollectionViewSource DataSource { get { return (System.Windows.Data.CollectionViewSource)base.DataSource; } }
        /// <summary>
        /// Activate and deactivate menu opened by a hold on a button. It stays null unless
        /// InitializeLayout finds the mode and editor condition that the hold handler also tests.
        /// </summary>
        public gsPopupMenu gsPMONEPLUS = null;
        /// <summary>
        /// When true, every builder and rebuild passes the row's text through
        /// gsLanguaje.GetLanguajeString before showing it. InitializeLayout copies it from the
        /// Editor.
        /// </summary>
        public bool MustBeTranslated = false;
        #endregion private-members

        /// <summary>
        /// Sets the default look and creates both child controls, so property setters that forward
        /// to _ContentGridView can be used before InitializeLayout runs.
        /// </summary>
        public gsEditGridView()
        {
            (this as UIElement).SetValue(System.Windows.Controls.Control.IsTabStopProperty, false);
            this.ElementBorderThickness = new Thickness(0);
            // Default background is black at 15% opacity; the "Orange" class in InitializeLayout
            // replaces it with a gradient.
            this.ElementBackground = new SolidColorBrush(Colors.Black);
            this.ElementBackground.Opacity = 0.15;
            this.elementBorderThickness = new Thickness(1);

            // Children exist from construction but are added to _ContentCanvas only in
            // InitializeLayout.
            _ContentGridView = new gsGridView();
            _ContentGridViewScroller = new gsScroller();
        }


        /// <summary>
        /// Método que inicializa el diseño/bocetado del control (dimensiones, márgenes, etc.).
        /// </summary>
        protected override void InitializeLayout()
        {
            // Layout is skipped until the component reports itself initialized, so calls made
            // earlier do nothing.
            if (this.ComponentInitialized)
            {
                // The base layout runs before any child is added to _ContentCanvas or any Editor
                // setting is copied.
                base.InitializeLayout();

                // Editor settings override anything set on the control beforehand. They are copied
                // through the properties, so GridCols forwards the new column count to the grid
                // when it differs.
                if (this.Editor != null)
                {
                    this.buttonsGridMode = this.Editor.ButtonsGridMode;
                    this.GridCellsCanIncreaseSize = this.Editor.GridCellsCanIncreaseSize;
                    this.GridCellsCanDecreaseSize = this.Editor.GridCellsCanDecreaseSize;
                    this.GridCellsHeight = this.Editor.GridCellsHeight;
                    this.GridCellsWidth = this.Editor.GridCellsWidth;
                    this.GridCols = this.Editor.GridCols;
                    this.GridRows = this.Editor.GridRows;
                    this.GridItemsHeight = this.Editor.GridItemsHeight;
                    this.GridItemsWidth = this.Editor.GridItemsWidth;
                    this.GridItemsType = this.Editor.GridItemsType;
                    this.GridOrderMode = this.Editor.GridOrderMode;
                    this.GridCanChangeValues = this.Editor.GridCanChangeValues;
                    this.GridOrderByCode = this.Editor.GridOrderByCode;
                    this.GridOrderByCount = this.Editor.GridOrderByCount;
                    this.GridOrderByOrder = this.Editor.GridOrderByOrder;
                    this.GridOrderByText = this.Editor.GridOrderByText;
                    this.MustBeTranslated = this.Editor.MustBeTranslated;
                }

                // The grid is configured inside BeginInit and EndInit. The 70 by 400 size is only
                // an initial value that InitializeStyle replaces with the real size on each pass.
                this._ContentGridView.BeginInit();
                this._ContentGridView.ButtonsGridMode = this.ButtonsGridMode;
                this._ContentGridView.GridOrderMode = this.GridOrderMode;
                this._ContentGridView.Width = 70;
                this._ContentGridView.Height = 400;
                this._ContentGridView.GridCols = this.GridCols;
                this._ContentGridView.GridRows = this.GridRows;
                this._ContentGridView.ElementBackground = new SolidColorBrush(Colors.Transparent);
                this._ContentGridView.ElementBorderThickness = new Thickness(0);
                // The grid shares this control's ID.
                this._ContentGridView.ID = this.ID;
                this._ContentGridView.EndInit();

                // Añadimos
                this._ContentCanvas.Children.Add(this._ContentGridView);

                // Every case attaches the scroller to the grid before ArrangeGridColsAndRows and
                // then adds it to the canvas. The cases differ only in the ScrollWidth and
                // ScrollHeight enums, and LitleH sets no height. None has no case, so in that mode
                // the scroller is neither attached nor added.
                switch (this.GridScrollerBarMode)
                {
                    // Wider scroll width; InitializeStyle gives it 40 px inside a 45 px strip at
                    // the right edge.
                    case gsEnum.gsGridViewScrollerBarModeEnum.FullWide:
                        {
                            this._ContentGridViewScroller.BeginInit();
                            this._ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Wider;
                            this._ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Full;
                            this._ContentGridViewScroller.Height = 400;
                            this._ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                            this._ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                            this._ContentGridViewScroller.EndInit();
                            this._ContentGridView.Scroller = this._ContentGridViewScroller;
                            this._ContentGridViewScroller.ArrangeGridColsAndRows();
                            this._ContentCanvas.Children.Add(this._ContentGridViewScroller);
                        }
                        break;
                    // Normal width and full height; InitializeStyle gives it 30 px inside a 35 px
                    // strip.
                    case gsEnum.gsGridViewScrollerBarModeEnum.FullNormal:
                        {
                            this._ContentGridViewScroller.BeginInit();
                            this._ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
                            this._ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Full;
                            this._ContentGridViewScroller.Height = 400;
                            this._ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                            this._ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                            this._ContentGridViewScroller.EndInit();
                            this._ContentGridView.Scroller = this._ContentGridViewScroller;
                            this._ContentGridViewScroller.ArrangeGridColsAndRows();
                            this._ContentCanvas.Children.Add(this._ContentGridViewScroller);
                        }
                        break;
                    // Normal width with the basic height setting; placed like FullNormal.
                    case gsEnum.gsGridViewScrollerBarModeEnum.LitleV:
                        {
                            this._ContentGridViewScroller.BeginInit();
                            this._ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
                            this._ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Basic;
                            this._ContentGridViewScroller.Height = 400;
                            this._ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                            this._ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                            this._ContentGridViewScroller.EndInit();
                            this._ContentGridView.Scroller = this._ContentGridViewScroller;
                            this._ContentGridViewScroller.ArrangeGridColsAndRows();
                            this._ContentCanvas.Children.Add(this._ContentGridViewScroller);
                        }
                        break;
                    // Horizontal style; InitializeStyle makes it a 90 by 30 box near the top-right
                    // corner.
                    case gsEnum.gsGridViewScrollerBarModeEnum.LitleH:
                        {
                            this._ContentGridViewScroller.BeginInit();
                            this._ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
                            this._ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Horizontal;
                            this._ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                            this._ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                            this._ContentGridViewScroller.EndInit();
                            this._ContentGridView.Scroller = this._ContentGridViewScroller;
                            this._ContentGridViewScroller.ArrangeGridColsAndRows();
                            this._ContentCanvas.Children.Add(this._ContentGridViewScroller);
                        }
                        break;
                }

                // The scroller menu is built for every mode but None, so gsPM exists whenever the
                // scroller is on screen.
                if (this.GridScrollerBarMode != gsEnum.gsGridViewScrollerBarModeEnum.None)
                {
                    CreatePopup();
                }

                // The Editor's mode takes precedence over the control's own, matching the hold
                // handler.
                gsEnum.ButtonsGridModeEnum vvm;
                if (this.Editor != null)
                    vvm = this.Editor.ButtonsGridMode;
                else
                    vvm = this.ButtonsGridMode;

                // The activate and deactivate menu is only built for OnePlus, or for Retail with a
                // selected field, and only with an editor, whose fields its entries act on. The
                // hold-click handler tests the same condition before it uses gsPMONEPLUS.
                if (this.Editor != null && (vvm == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS || (vvm == gsEnum.ButtonsGridModeEnum.Selection && this.Editor.FieldSelected != null)))
                {
                    CreatePopupONEPLUS();
                }

                // All four handlers are attached here, after the children exist. The grid's order
                // change is what triggers SaveOrderToDatabase.
                this._ContentGridView.OnButtonsGridItemClick += new gsGridView.ButtonsGridItemClick(this._ContentGridView_OnButtonsGridItemClick);
                this._ContentGridView.OnButtonsGridItemHoldClick += new gsGridView.ButtonsGridItemHoldClick(this._ContentGridView_OnButtonsGridItemHoldClick);
                this._ContentGridView.OnOrderChanged += new gsGridView.OrderChangedHandle(_ContentGridView_OnOrderChanged);
                this._ContentGridViewScroller.ButtonAction += new gsScroller.gsScrollerEvent(this._ContentUnitsScroller_ButtonAction);

                // Only "Orange" changes the look; any other value, including null, keeps the
                // default background from the constructor.
                switch (this.Clase)
                {
                    case "Orange":
                        {
                            // Vertical gradient from top (0,0) to bottom (0,1). Orange runs to 29%
                            // of the height and dark orange starts at 31%, so the two colours meet
                            // in a near-hard edge about a third of the way down. The whole brush
                            // is drawn at 30% opacity.
                            LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush();
                            myLinearGradientBrush.StartPoint = new Point(0, 0);
                            myLinearGradientBrush.EndPoint = new Point(0, 1);

                            myLinearGradientBrush.GradientStops.Add(
                                new GradientStop(Colors.Orange, (double)0));
                            myLinearGradientBrush.GradientStops.Add(
                                new GradientStop(Colors.Orange, (double)0.29));
                            myLinearGradientBrush.GradientStops.Add(
                                new GradientStop(Colors.DarkOrange, (double)0.31));
                            myLinearGradientBrush.GradientStops.Add(
                                new GradientStop(Colors.DarkOrange, (double)1));
                            myLinearGradientBrush.Opacity = 0.30;
                            // The brush is stored in the field and also set on _ContentBorder
                            // directly, so it shows without another style pass.
                            this.elementBackground = myLinearGradientBrush;
                            this._ContentBorder.Background = (Brush)this.elementBackground;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when the inner grid reports a new button order and writes that order to the rows.
        /// </summary>
        private void _ContentGridView_OnOrderChanged()
        {
            this.SaveOrderToDatabase();
        }

        /// <summary>
        /// Evento que se lanza al pulsar el botón de acción del scroller
        /// </summary>
        public event ButtonsGridActionClick OnButtonsGridActionClick;
        /// <summary>
        /// A listener of OnButtonsGridActionClick returning true handles the scroller button
        /// itself. False, or no listener, opens the scroller menu instead.
        /// </summary>
        private void _ContentUnitsScroller_ButtonAction(object sender)
        {
            if (this.OnButtonsGridActionClick != null)
            {
                // With several subscribers, only the return value of the last one reaches this
                // test.
                if (!this.OnButtonsGridActionClick(sender))
                {
                    (this.ParentWindow as Window).IsEnabled = false;
                    // The parent window is disabled while the menu is open and re-enabled in
                    // gsPM_Closed. The menu is placed to the left of the scroller.
                    gsCore.RepositionPopup(this.gsPM, this._ContentGridViewScroller, gsCore.PopupAlignEnum.Left);
                    this.gsPM.IsOpen = true;
                }
            }
            else
            {
                (this.ParentWindow as Window).IsEnabled = false;
                // Same path as a false return: disable the window, place the menu by the scroller
                // and open it.
                gsCore.RepositionPopup(this.gsPM, this._ContentGridViewScroller, gsCore.PopupAlignEnum.Left);
                this.gsPM.IsOpen = true;
            }
        }



        /// <summary>
        /// Método que inicializa el estilo del control mediante el reposicionamiento y reorganización de controles tipo hijos (imagenes, popup, etc.).
        /// </summary>
        protected override void InitializeStyle()
        {
            // Style is skipped until the component is initialized, like InitializeLayout.
            if (this.ComponentInitialized)
            {
                // Any exception during sizing or binding is swallowed, so a failure can leave the
                // control partly laid out with nothing reported.
                try
                {
                    base.InitializeStyle();
                    // Width reserved at the right for the scroller strip, including a 5 px gap
                    // before the grid.
                    int widerOfScroller = 0;
                    int heightPlus;
                    // Top offset of the grid and scroller: 16 px leaves room for a caption, and 3
                    // px is used when the caption is null or empty.
                    if (Caption == "" || Caption == null)
                        heightPlus = 3;
                    else
                        heightPlus = 16;
                    // Worked case: innerSize 300 by 200 with a caption in FullNormal gives a
                    // scroller 30 wide and 184 high at left 265, top 16.
                    switch (this.GridScrollerBarMode)
                    {
                        // None hides the scroller and reserves no width, so the grid spans the
                        // inner width minus 10.
                        case gsEnum.gsGridViewScrollerBarModeEnum.None:
                            widerOfScroller = 0;
                            _ContentGridViewScroller.Visibility = Visibility.Hidden;
                            break;
                        case gsEnum.gsGridViewScrollerBarModeEnum.FullWide:
                            widerOfScroller = 45;
                            _ContentGridViewScroller.Width = 40;
                            _ContentGridViewScroller.Height = innerSize.Height - heightPlus;
                            this.PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 45, heightPlus);
                            _ContentGridViewScroller.Visibility = Visibility.Visible;
                            break;
                        case gsEnum.gsGridViewScrollerBarModeEnum.FullNormal:
                            widerOfScroller = 35;
                            _ContentGridViewScroller.Width = 30;
                            _ContentGridViewScroller.Height = innerSize.Height -  heightPlus;
                            this.PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width -35, heightPlus);
                            _ContentGridViewScroller.Visibility = Visibility.Visible;
                            break;
                        case gsEnum.gsGridViewScrollerBarModeEnum.LitleV:
                            widerOfScroller = 35;
                            _ContentGridViewScroller.Width = 30;
                            _ContentGridViewScroller.Height = innerSize.Height - heightPlus;
                            this.PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 35, heightPlus);
                            _ContentGridViewScroller.Visibility = Visibility.Visible;
                            break;
                        case gsEnum.gsGridViewScrollerBarModeEnum.LitleH:
                            // The LitleH box is 90 by 30, yet the grid is still narrowed by 90 for
                            // its full height.
                            widerOfScroller = 90;
                            _ContentGridViewScroller.Width = 90;
                            _ContentGridViewScroller.Height = 30;
                            this.PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 95, heightPlus);
                            _ContentGridViewScroller.Visibility = Visibility.Visible;
                            break;
                    }
                    // The grid takes the remaining space, 5 px from the left. In the worked
                    // FullNormal case that is 300 - 10 - 35 = 255 wide and 200 - 16 = 184 high.
                    _ContentGridView.GridCols = this.GridCols;
                    _ContentGridView.GridRows = this.GridRows;
                    _ContentGridView.Width = this.innerSize.Width - 10 - widerOfScroller;
                    _ContentGridView.Height = this.innerSize.Height - heightPlus;
                    this.PosicionaLeftTop(this._ContentGridView, 5, heightPlus);

                    // Only an attached scroller is rearranged to the grid's new size.
                    if (this.GridScrollerBarMode != gsEnum.gsGridViewScrollerBarModeEnum.None)
                    {
                        this._ContentGridViewScroller.ArrangeGridColsAndRows();
                    }

                    // Binding needs both an Editor, for the field names, and a data source.
                    if (this.Editor != null && this.DataSource != null)
                    {
                        // Handlers are removed before they are added, so repeated style passes
                        // leave one subscription of each. Removing a handler that is not attached
                        // has no effect, and the catch absorbs a failing cast or a null view.
                        try
                        {
                            ((DataTable)this.DataSource.Source).RowDeleting -= new DataRowChangeEventHandler(gsEditGridView_RowDeleting);
                            this.DataSource.View.CurrentChanged -= new EventHandler(this.View_CurrentChanged);
                            this.DataSource.View.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.View_CollectionChanged);
                        }
                        catch { }

                        // Every style pass rebuilds all buttons from the table.
                        this.BindDatabase();

                        ((DataTable)this.DataSource.Source).RowDeleting += new DataRowChangeEventHandler(gsEditGridView_RowDeleting);
                        this.DataSource.View.CurrentChanged += new EventHandler(this.View_CurrentChanged);
                        this.DataSource.View.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.View_CollectionChanged);
                        // Starts on the first row after each rebuild.
                        this.DataSource.View.MoveCurrentToFirst();
                        // Called directly so the highlight is applied even when the view was
                        // already on the first row and raised no change.
                        this.View_CurrentChanged(null, null);
                    }
                } catch { }
            }
        }

        /// <summary>
        /// Método que crea el componente: inicializa eventos, etc.
        /// </summary>
        public void CreateComponent()
        {
        }

        /// <summary>
        /// Añade un botón al control
        /// </summary>
        /// <param name="VI"></param>
        public void AddItem(gsGridViewItem VI)
        {
            // Adds the item to the inner grid directly; no row is created or edited.
            _ContentGridView.AddItem(VI);
        }

        /// <summary>
        /// Limpia los botones del control
        /// </summary>
        public void ClearItems()
        {
            // Clears the inner grid's buttons only; the table is not touched.
            _ContentGridView.ClearItems();
        }
        /// <summary>
        /// Reemplaza los botones del control
        /// </summary>
        /// <param name="nuevo">Lista de botones nueva</param>
        public void ReplaceItems(List<gsGridViewItem> nuevo)
        {
            // Swaps the inner grid's whole button list.
            _ContentGridView.ReplaceItems(nuevo);
        }
        /// <summary>
        /// Remueve el botón especificado.
        /// </summary>
        /// <param name="gi">Botón a eliminar</param>
        public void RemoveItem(gsGridViewItem gi)
        {
            // Removes the button from the grid only; its row stays in the table.
            _ContentGridView.RemoveItem(gi);
        }

        /// <summary>
        /// Has no body; calling it does nothing.
        /// </summary>
        public void CloseEditor()
        {
        }

        /// <summary>
        /// Forwards to the grid. BindDatabase and View_CollectionChanged bracket bulk changes with
        /// the same Freeze and UnFreeze pair.
        /// </summary>
        public void Freeze()
        {
            _ContentGridView.Freeze();
        }

        public void UnFreeze()
        {
            _ContentGridView.UnFreeze();
        }

        /// <summary>
        /// Builds gsPM as a one-column menu with one row per entry, so the window height follows
        /// the number of entries added below.
        /// </summary>
        private void CreatePopup()
        {
            // Closing from any path runs gsPM_Closed, which re-enables the parent window.
            gsPM = new gsPopupMenu();
            this.gsPM.ContextMenuClosing += new ContextMenuEventHandler(this.gsPM_ContextMenuClosing);
            this.gsPM.Closed += new EventHandler(this.gsPM_Closed);
            // The menu is 220 wide and each entry 214 wide.
            this.gsPM.WindowWidth = 220;

            // Eight fixed entries: two jumps, a separator, three sizes, a separator and Salir. Any
            // sort flag adds one separator and each set flag adds its own entry. With sort by code
            // and by text: 8 + 1 + 2 = 11 rows.
            int rowsss = 8;
            if (this.GridOrderByCode || this.GridOrderByCount || this.GridOrderByOrder || this.GridOrderByText)
            {
                rowsss++;
            }

            if (this.GridOrderByCode)
            {
                rowsss = rowsss + 1;
            }
            if (this.GridOrderByCount)
            {
                rowsss = rowsss + 1;
            }
            if (this.GridOrderByOrder)
            {
                rowsss = rowsss + 1;
            }
            if (this.GridOrderByText)
            {
                rowsss = rowsss + 1;
            }

            // Each row is 30 px plus 10 px in total, so 11 rows give 10 + 30 * 11 = 340.
            this.gsPM.WindowHeight = 10 + 30 * rowsss;
            this.gsPM.MenuCols = 1;
            this.gsPM.MenuRows = rowsss;
            this.gsPM.EndInit();

            // Entries are added between Freeze and UnFreeze of the menu.
            this.gsPM.Freeze();
            this.CreatePopupMenuItem(214, 28, "Principio", 0, gsLanguaje.GetLanguajeString("Ir al principio"));
            this.CreatePopupMenuItem(214, 28, "Final", 1, gsLanguaje.GetLanguajeString("Ir al Final"));
            // Entries with text "_" are separators; the click handler's default case ignores their
            // codes "2", "6" and "11".
            this.CreatePopupMenuItem(214, 28, "2", 2, "_");
            // When the grid may not grow, the larger-view entry is still created but disabled,
            // keeping the row count equal to the entries counted above.
            if (!this.GridCellsCanIncreaseSize)
                this.CreatePopupMenuItem(214, 28, "Mayor", 3, gsLanguaje.GetLanguajeString("Vista Mayor")).IsEnabled = false;
            else 
                this.CreatePopupMenuItem(214, 28, "Mayor", 3, gsLanguaje.GetLanguajeString("Vista Mayor"));
            this.CreatePopupMenuItem(214, 28, "Mediana", 4, gsLanguaje.GetLanguajeString("Vista Normal"));
            // Same rule for shrinking: the smaller-view entry exists but is disabled.
            if (!this.GridCellsCanDecreaseSize)
                this.CreatePopupMenuItem(214, 28, "Menor", 5, gsLanguaje.GetLanguajeString("Vista Menor")).IsEnabled = false;
            else
                this.CreatePopupMenuItem(214, 28, "Menor", 5, gsLanguaje.GetLanguajeString("Vista Menor"));
            this.CreatePopupMenuItem(214, 28, "6", 6, "_");
            // Sort entries appear only for the flags set, in the order code, count, order, text.
            if (this.GridOrderByCode)
            {
                this.CreatePopupMenuItem(214, 28, "SORT CODE", 7, gsLanguaje.GetLanguajeString("Ordenar por Código"));
            }
            if (this.GridOrderByCount)
            {
                this.CreatePopupMenuItem(214, 28, "SORT COUNT", 8, gsLanguaje.GetLanguajeString("Ordenar por Éxito"));
            }
            if (this.GridOrderByOrder)
            {
                this.CreatePopupMenuItem(214, 28, "SORT ORDER", 9, gsLanguaje.GetLanguajeString("Ordenar por Orden"));
            }
            if (this.GridOrderByText)
            {
                this.CreatePopupMenuItem(214, 28, "SORT TEXT", 9, gsLanguaje.GetLanguajeString("Ordenar por Texto"));
            }
            if (this.GridOrderByCode || this.GridOrderByCount || this.GridOrderByOrder || this.GridOrderByText)
            {
                this.CreatePopupMenuItem(214, 28, "11", 11, "_");
            }
            // Salir has no case in the click handler, so choosing it only closes the menu.
            this.CreatePopupMenuItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
            this.gsPM.UnFreeze();
            // The menu stays open until code closes it. Absolute placement lets
            // gsCore.RepositionPopup set its position before each opening.
            this.gsPM.StaysOpen = true;
            this.gsPM.PlacementTarget = this._ContentGridViewScroller;
            this.gsPM.Placement = PlacementMode.Absolute;
            // Item clicks are routed to gsPM_MenuItemClick.
            this.gsPM.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(this.gsPM_MenuItemClick);
        }

        /// <summary>
        /// Método para crear los items del control gsPopupMenu.
        /// </summary>
        ///
        /// <remarks> Se puede definir un submenú, creando un popupMenu e insertándolo en el DataContext de este item de popupMenu. </remarks>
        ///
        /// <param name="Width">      Anchura a asignar</param>
        /// <param name="Height">     Altura a asignar</param>
        /// <param name="ItemCodigo"> Código del nuevo item que se asigna </param>
        /// <param name="ItemOrder">  Order del item</param>
        /// <param name="ItemText">   Texto del item</param>
        public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
                // Builds one entry inside BeginInit and EndInit and adds it to gsPM, so gsPM must
                // already exist; CreatePopup creates it first.
                gsGridViewItemMenu GVI = new gsGridViewItemMenu();
                GVI.BeginInit();
                GVI.Width = Width;
                GVI.Height = Height;
                GVI.ItemCodigo = ItemCodigo;
                GVI.ItemOrder = ItemOrder;
                GVI.ItemText = ItemText; 
                GVI.EndInit();
                this.gsPM.AddItem(GVI);
                // The entry is returned so CreatePopup can disable it.
                return GVI;
        }

        /// <summary>
        /// Evento que se lanza al hacer clic en un botón del PopupMenu.
        /// </summary>
        ///
        /// <param name="sender">     Botón emisor del evento.</param>
        /// <param name="codigo">    Datos del evento.</param>
        private void gsPM_MenuItemClick(object sender, string codigo)
        {
            // The menu closes before any action, so every code, separators and Salir included,
            // closes it; closing then re-enables the window through gsPM_Closed.
            gsPM.IsOpen = false;
            switch (codigo)
            {
                // Unknown codes, separators and Salir do nothing beyond closing.
                default:
                    {
                        return;
                    }
                // Scrolls the grid to its first row.
                case "Principio":
                    {
                        this._ContentGridView.ScrollFirstRow();
                        return;
                    }
                // Scrolls the grid to its last row.
                case "Final":
                    {
                        this._ContentGridView.ScrollLastRow();
                        return;
                    }
                // Sets the grid's size and tells OnButtonsGridsSizeChanged listeners. The gridSize
                // field is left as it was.
                case "Mayor":
                    {
                        this._ContentGridView.ButtonsGridSize = gsGridView.ButtonsGridSizeEnum.High;
                        this.NotifySizeChanged(gsGridView.ButtonsGridSizeEnum.High);
                        return;
                    }
                // Returns the grid to the normal size and notifies listeners.
                case "Mediana":
                    {
                        this._ContentGridView.ButtonsGridSize = gsGridView.ButtonsGridSizeEnum.Normal;
                        this.NotifySizeChanged(gsGridView.ButtonsGridSizeEnum.Normal);
                        return;
                    }
                // Sets the small size and notifies listeners.
                case "Menor":
                    {
                        this._ContentGridView.ButtonsGridSize = gsGridView.ButtonsGridSizeEnum.Low;
                        this.NotifySizeChanged(gsGridView.ButtonsGridSizeEnum.Low);
                        return;
                    }
                // Each sort entry sets the grid's order mode, then OrderElements sorts the buttons
                // and Arrange places them. No order is written to the rows here.
                case "SORT CODE":
                    {
                        this._ContentGridView.GridOrderMode = gsEnum.gsGridOrderModeEnum.Code;
                        this._ContentGridView.OrderElements();
                        this._ContentGridView.Arrange();
                        return;
                    }
                case "SORT COUNT":
                    {
                        this._ContentGridView.GridOrderMode = gsEnum.gsGridOrderModeEnum.Count; 
                        this._ContentGridView.OrderElements();
                        this._ContentGridView.Arrange();
                        return;
                    }
                case "SORT ORDER":
                    {
                        this._ContentGridView.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
                        this._ContentGridView.OrderElements();
                        this._ContentGridView.Arrange();
                        return;
                    }
                case "SORT TEXT":
                    {
                        this._ContentGridView.GridOrderMode = gsEnum.gsGridOrderModeEnum.Text;
                        this._ContentGridView.OrderElements();
                        this._ContentGridView.Arrange();
                        return;
                    }
            }
        }

        /// <summary>
        /// Evento que se lanza al cerrarse el PopupMenu
        /// </summary>
        ///
        /// <param name="sender"> Botón emisor del evento.</param>
        /// <param name="e">      Datos del evento.</param>
        private void gsPM_Closed(object sender, EventArgs e)
        {
            (this.ParentWindow as Window).IsEnabled = true;
            // Pairs with the window being disabled before the menu opens. It runs however the menu
            // closes, including IsOpen set to false by the click handler, and then focus returns
            // to the main element.
            gsCore.FocusMain();
        }

        /// <summary>
        /// Evento que se lanza al cerrarse el menú contextual del PopupMenu.
        /// </summary>
        ///
        /// <param name="sender"> Emisor del evento.</param>
        /// <param name="e">      Datos del evento.</param>
        private void gsPM_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Builds the fixed activate menu: activate one, deactivate one, a separator, activate all,
        /// deactivate all, a separator and Salir.
        /// </summary>
        private void CreatePopupONEPLUS()
        {
            gsPMONEPLUS = new gsPopupMenu();
            this.gsPMONEPLUS.Closed += new EventHandler(this.gsPMONEPLUS_Closed);
            this.gsPMONEPLUS.WindowWidth = 220;
            // Seven rows at the same spacing as CreatePopup: 10 + 30 * 7 = 220.
            this.gsPMONEPLUS.WindowHeight = 220;
            this.gsPMONEPLUS.MenuCols = 1;
            this.gsPMONEPLUS.MenuRows = 7;
            this.gsPMONEPLUS.EndInit();

            // Entries are added between Freeze and UnFreeze, as in CreatePopup.
            this.gsPMONEPLUS.Freeze();
            this.CreatePopupMenuONEPLUSItem(214, 28, "ACT UNO", 0, gsLanguaje.GetLanguajeString("Activar"));
            this.CreatePopupMenuONEPLUSItem(214, 28, "DES UNO", 1, gsLanguaje.GetLanguajeString("Desactivar"));
            // Separator, shown as "_" and ignored by the click handler.
            this.CreatePopupMenuONEPLUSItem(214, 28, "6", 2, "_");
            this.CreatePopupMenuONEPLUSItem(214, 28, "ACT TODOS", 3, gsLanguaje.GetLanguajeString("Activar todos"));
            this.CreatePopupMenuONEPLUSItem(214, 28, "DES TODOS", 4, gsLanguaje.GetLanguajeString("Desactivar todos"));
            // Second separator; it reuses code "6", which no case handles.
            this.CreatePopupMenuONEPLUSItem(214, 28, "6", 6, "_");
            this.CreatePopupMenuONEPLUSItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
            this.gsPMONEPLUS.UnFreeze();
            this.gsPMONEPLUS.StaysOpen = true;
            // No PlacementTarget is set; the hold handler positions the menu next to the held
            // button before each opening.
            this.gsPMONEPLUS.Placement = PlacementMode.Absolute;
            this.gsPMONEPLUS.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(this.gsPMONEPLUS_MenuItemClick);
        }

        /// <summary>
        /// Método para crear los items del control gsPopupMenu.
        /// </summary>
        ///
        /// <remarks> Se puede definir un submenú, creando un popupMenu e insertándolo en el DataContext de este item de popupMenu. </remarks>
        ///
        /// <param name="Width">      Anchura a asignar</param>
        /// <param name="Height">     Altura a asignar</param>
        /// <param name="ItemCodigo"> Código del nuevo item que se asigna </param>
        /// <param name="ItemOrder">  Order del item</param>
        /// <param name="ItemText">   Texto del item</param>
        public gsGridViewItemMenu CreatePopupMenuONEPLUSItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            // Same as CreatePopupMenuItem but adds to gsPMONEPLUS, which must already exist.
            gsGridViewItemMenu GVI = new gsGridViewItemMenu();
            GVI.BeginInit();
            GVI.Width = Width;
            GVI.Height = Height;
            GVI.ItemCodigo = ItemCodigo;
            GVI.ItemOrder = ItemOrder;
            GVI.ItemText = ItemText;
            GVI.EndInit();
            this.gsPMONEPLUS.AddItem(GVI);
            return GVI;
        }

        /// <summary>
        /// Evento que se lanza al hacer clic en un botón del PopupMenu.
        /// </summary>
        ///
        /// <param name="sender">     Botón emisor del evento.</param>
        /// <param name="codigo">    Datos del evento.</param>
        private void gsPMONEPLUS_MenuItemClick(object sender, string codigo)
        {
            // Closes first, then runs the action on the button whose code the hold handler stored
            // in Tag. Separators and Salir match no case and only close.
            gsPMONEPLUS.IsOpen = false;
            switch (codigo)
            {
                // Activates the held button and, in single-select mode, deactivates all others
                // first.
                case "ACT UNO":
                    {
                        this.ActivateUno(sender, codigo);
                    }
                    break;
                // Deactivates the held button and, in single-select mode, every other as well.
                case "DES UNO":
                    {
                        this.DesactivateUno(sender, codigo);
                    }
                    break;
                // Marks every row or button active; the hold handler enables this entry only in
                // multiselect mode.
                case "ACT TODOS":
                    {
                        this.ActivateAll();
                    }
                    break;
                // Marks every row or button inactive; enabled only in multiselect mode.
                case "DES TODOS":
                    {
                        this.DesactivateAll();
                    }
                    break;
            }
        }

        /// <summary>
        /// Evento que se lanza al cerrarse el PopupMenu
        /// </summary>
        ///
        /// <param name="sender"> Botón emisor del evento.</param>
        /// <param name="e">      Datos del evento.</param>
        private void gsPMONEPLUS_Closed(object sender, EventArgs e)
        {
            (this.ParentWindow as Window).IsEnabled = true;
            // Re-enables the window that the hold handler disabled, then returns focus to the main
            // element.
            gsCore.FocusMain();
        }


        /// <summary>
        /// Evento que se lanza al hacer click en el infra-botón del control.
        /// </summary>
        public event ButtonsGridItemClick OnButtonsGridItemClick;
        /// <summary>
        /// Evento que se lanza al mantener pulsado el infra-botón del control.
        /// </summary>
        public event ButtonsGridItemHoldClick OnButtonsGridItemHoldClick;
        /// <summary>
        /// Evento que se lanza al cambiar el tamaño de los botones del control.
        /// </summary>
        public event ButtonsGridSizeChanged OnButtonsGridsSizeChanged;

        #region gsGridViewClickOrSizeRelatedEvents

        /// <summary>
        /// Raises OnButtonsGridsSizeChanged only when a listener is attached; GridSize and the
        /// scroller menu both call it.
        /// </summary>
        private void NotifySizeChanged(gsGridView.ButtonsGridSizeEnum sss)
        {
            if (this.OnButtonsGridsSizeChanged != null)
            {
                this.OnButtonsGridsSizeChanged(this, sss);
            }
        }

        /// <summary>
        /// Evento que se lanza al mantener pulsado el btn del control.
        /// </summary>
        ///
        /// <param name="sender">       Botón emisor del evento.</param>
        /// <param name="ButtonCodigo"> Código del botón pulsado.</param>
        private void _ContentGridView_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            // The current row moves to the held button first, so the menu actions and
            // ModifySelectedValue act on that button's row.
            this.MoveCurrentRecord((gsGridViewItem)sender, ButtonCodigo);
            gsEnum.ButtonsGridModeEnum vvm;
            if (this.Editor != null)
                vvm = this.Editor.ButtonsGridMode;
            else
                vvm = this.ButtonsGridMode;

            if (this.Editor != null && (vvm == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS || (vvm == gsEnum.ButtonsGridModeEnum.Selection && this.Editor.FieldSelected != null)))
            {
                // Activate all and Deactivate all are usable only when the Editor allows multiple
                // selections; otherwise they stay visible but disabled.
                if (Editor.GridMultiselect)
                {
                    gsPMONEPLUS.GetPopupMenuItemByCodigo("ACT TODOS").IsEnabled = true;
                    gsPMONEPLUS.GetPopupMenuItemByCodigo("DES TODOS").IsEnabled = true;
                }
                else
                {
                    gsPMONEPLUS.GetPopupMenuItemByCodigo("ACT TODOS").IsEnabled = false;
                    gsPMONEPLUS.GetPopupMenuItemByCodigo("DES TODOS").IsEnabled = false;

                }
                // Tag carries the held button's code to ActivateUno and DesactivateUno.
                this.gsPMONEPLUS.Tag = ButtonCodigo;
                (this.ParentWindow as Window).IsEnabled = false;
                // The window is disabled while the menu is open and the menu is placed to the left
                // of the held button.
                gsCore.RepositionPopup(this.gsPMONEPLUS, (UIElement)sender, gsCore.PopupAlignEnum.Left);
                this.gsPMONEPLUS.IsOpen = true;
            }
            else
            {
                // Outside the activate menu's modes, a hold acts like a click and toggles the
                // value.
                this.ModifySelectedValue(sender, ButtonCodigo);
            }

            // Outside listeners hear of the hold only after the menu opened or the value changed.
            if (this.OnButtonsGridItemHoldClick != null)
            {
                this.OnButtonsGridItemHoldClick(sender, ButtonCodigo);
            }
        }

        /// <summary>
        /// Evento que se lanza al hacer click en el infra-botón del control.
        /// </summary>
        private void _ContentGridView_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // A click makes the button's row current before toggling, since ModifySelectedValue
            // edits the current row.
            this.MoveCurrentRecord((gsGridViewItem)sender, ButtonCodigo);
            this.ModifySelectedValue(sender, ButtonCodigo);

            // Outside listeners run after the row has been updated.
            if (this.OnButtonsGridItemClick != null)
            {
                this.OnButtonsGridItemClick(sender, ButtonCodigo);
            }
        }
        #endregion gsGridViewClickOrSizeRelatedEvents

        #region DataBindingRelatedStuff

        /// <summary>
        /// Rebuilds the grid from scratch: clear, then one button per table row. Without FieldOrder
        /// the buttons number 0, 1, 2 in table order, because each builder counts the buttons
        /// already present.
        /// </summary>
        protected void BindDatabase()
        {
            if (this.Editor != null && this.DataSource != null)
            {
                // All additions happen between Freeze and UnFreeze of the grid.
                this._ContentGridView.Freeze();
                this._ContentGridView.ClearItems();

                if (this.DataSource.Source != null)
                {
                    // Rows are read from the table in table order, not through the view's sort or
                    // filter.
                    for (int i = 0; i < ((DataTable)this.DataSource.Source).Rows.Count; i++)
                    {
                        AddButton(((DataTable)this.DataSource.Source).Rows[i]);
                    }
                }
                this._ContentGridView.UnFreeze();
            }
        }

        /// <summary>
        /// Only Reset rebuilds the grid here. Single additions come through RowChanged with Added
        /// and deletions through gsEditGridView_RowDeleting.
        /// </summary>
        private void View_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (this.Editor != null && this.DataSource != null)
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    if (this.DataSource.Source != null)
                    {
                        // An empty table just clears the grid, and only when it holds buttons.
                        if (((DataTable)this.DataSource.Source).Rows.Count == 0)
                        {
                            if (this._ContentGridView.GridItems.Count > 0)
                            {
                                this._ContentGridView.ClearItems();
                            }
                        }
                        else
                        {
                            // A non-empty table rebuilds every button, as BindDatabase does.
                            this._ContentGridView.Freeze();
                            this._ContentGridView.ClearItems();
                            if (this.DataSource.Source != null)
                            {
                                int m = ((DataTable)this.DataSource.Source).Rows.Count;
                                for (int i = 0; i < m; i++)
                                {
                                    AddButton(((DataTable)this.DataSource.Source).Rows[i]);
                                }
                            }
                            this._ContentGridView.UnFreeze();
                        }
                    }
                    else
                    {
                        // A view without a source clears any buttons left.
                        if (this._ContentGridView.GridItems.Count > 0)
                        {
                            this._ContentGridView.ClearItems();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Añade un registro al control, convirtiéndolo en un infra-botón.
        /// </summary>
        ///
        /// <param name="row">   Fila de la tabla de datos.</param>
        private gsGridViewItem AddButton(System.Data.DataRow row)
        {
            // GridItemsType picks the button class. ModifyButton uses the same switch, so a button
            // is always rebuilt by the overload matching its builder.
            switch (Editor.GridItemsType)
            {
                case "Button":
                    return AddButton_Button(row);
                case "ButtonTextLess":
                    return AddButton_ButtonTextLess(row);
                case "Permission":
                    return AddButton_Permission(row);
                case "PermissionSimple":
                    return AddButton_PermissionSimple(row);
                case "Familia":
                    return AddButton_Familia(row);
                case "Articulo":
                    return AddButton_Articulo(row);
                case "Imageless":
                    return AddButton_Imageless(row);
            }
            // An unknown type adds nothing and returns null.
            return null;
        }

        /// <summary>
        /// Builds one button from a row. A row value of "A" in the selected column makes it active,
        /// and any other value, including null, makes it inactive. Without FieldSelected, this type
        /// starts active. Without FieldOrder, ItemOrder is the count of buttons already present, so
        /// a full load numbers them 0, 1, 2 in table order. A row whose order column holds DBNull
        /// is numbered the same way.
        /// </summary>
        private gsGridViewItem AddButton_Button(System.Data.DataRow row)
        {
            gsGridViewItemButtonV2 GVI = new gsGridViewItemButtonV2();
            GVI.BeginInit();
            GVI.Row = row;
            // Size comes from GridItemsHeight and GridItemsWidth, which InitializeLayout copied
            // from the Editor.
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            // FieldCodigo and FieldTexto are read without a null check, so both must be set on the
            // Editor. The code is what links the button to its row in every later lookup.
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            GVI.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = true;
            // The image bytes are decoded from a MemoryStream; a null column leaves the button
            // without an image.
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    // A clone of the decoded image is stored and the local reference dropped.
                    GVI.ItemImage = image.Clone();
                    image = null;
                }
            }
            // Each button gets the grid's current mode.
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            // The button is added after EndInit, so the next row's fallback order sees a count one
            // higher.
            this._ContentGridView.AddItem(GVI);

            return GVI;
        }

        /// <summary>
        /// Same rules as AddButton_Button for a textless button: active from "A", active by default
        /// without FieldSelected, order falling back to the button count.
        /// </summary>
        private gsGridViewItem AddButton_ButtonTextLess(System.Data.DataRow row)
        {
            gsGridViewItemButtonV2TextLess GVI = new gsGridViewItemButtonV2TextLess();
            GVI.BeginInit();
            GVI.Row = row;
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            GVI.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    GVI.ItemImage = image.Clone();
                    image = null;
                }
            }            
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            this._ContentGridView.AddItem(GVI);
            return GVI;
        }

        /// <summary>
        /// Same reading as AddButton_Button with two differences: without FieldSelected the button
        /// starts inactive, and the image goes into the Source of ItemImage rather than into
        /// ItemImage itself.
        /// </summary>
        private gsGridViewItem AddButton_Permission(System.Data.DataRow row)
        {
            gsGridViewItemPermission GVI = new gsGridViewItemPermission();
            GVI.BeginInit();
            GVI.Row = row;
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            GVI.ItemSelected = false;
            // Only "A" makes it active; without FieldSelected it starts inactive, and ActivateUno
            // or a click in OnePlus mode turns it on.
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = false;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    // Here ItemImage is an element whose Source receives the decoded image.
                    GVI.ItemImage.Source = image.Clone();
                    image = null;
                }
            }            
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            this._ContentGridView.AddItem(GVI);
            return GVI;
        }

        /// <summary>
        /// Built the same way as AddButton_Permission, starting inactive without FieldSelected and
        /// setting the image through ItemImage.Source.
        /// </summary>
        private gsGridViewItem AddButton_PermissionSimple(System.Data.DataRow row)
        {
            gsGridViewItemPermissionSimple GVI = new gsGridViewItemPermissionSimple();
            GVI.BeginInit();
            GVI.Row = row;
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            GVI.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = false;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    GVI.ItemImage.Source = image.Clone();
                    image = null;
                }
            }            
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            this._ContentGridView.AddItem(GVI);
            return GVI;
        }

        /// <summary>
        /// Adds a colour taken from FieldColor to the AddButton_Button rules and keeps the image
        /// stream on the button.
        /// </summary>
        private gsGridViewItem AddButton_Familia(System.Data.DataRow row)
        {
            gsGridViewItemFamilia GVI = new gsGridViewItemFamilia();
            GVI.BeginInit();
            if (this.Editor.FieldColor != null)
            {
                // An int? column, so a DBNull colour becomes null, the same as having no
                // FieldColor.
                GVI.ItemColor = row.Field<Int32?>(this.Editor.FieldColor.FieldName);
            }
            else
            {
                GVI.ItemColor = null;
            }
            GVI.Row = row;
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            GVI.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    GVI.ItemImage = image.Clone();
                    // The stream the image was decoded from is kept on the button as ItemImageMS.
                    GVI.ItemImageMS = ms;
                    image = null;
                }
            }            
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            this._ContentGridView.AddItem(GVI);
            return GVI;
        }

        /// <summary>
        /// Like AddButton_Familia, with colour and kept image stream, plus a has-children flag.
        /// </summary>
        private gsGridViewItem AddButton_Articulo(System.Data.DataRow row)
        {
            gsGridViewItemArticulo GVI = new gsGridViewItemArticulo();
            GVI.BeginInit();
            if (this.Editor.FieldColor != null)
            {
                GVI.ItemColor = row.Field<Int32?>(this.Editor.FieldColor.FieldName);
            }
            else
            {
                GVI.ItemColor = null;
            }
            GVI.Row = row;
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            // Has-children is true only for "S"; DBNull, any other value or no FieldHasChildren
            // gives false.
            if (this.Editor.FieldHasChildren != null)
            {
                if (row.IsNull(this.Editor.FieldHasChildren.FieldName))
                    GVI.ItemHasChildren = false;
                else if (row.Field<string>(this.Editor.FieldHasChildren.FieldName) == "S")
                    GVI.ItemHasChildren = true;
                else
                    GVI.ItemHasChildren = false;
            }
            else
                GVI.ItemHasChildren = false;
            GVI.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    GVI.ItemImage = image.Clone();
                    GVI.ItemImageMS = ms;
                    image = null;
                }
            }            
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            this._ContentGridView.AddItem(GVI);

            return GVI;
        }

        /// <summary>
        /// Same rules as AddButton_Button; the image column is still loaded when FieldImage is set.
        /// </summary>
        private gsGridViewItem AddButton_Imageless(System.Data.DataRow row)
        {
            gsGridViewItemImageless GVI = new gsGridViewItemImageless();
            GVI.BeginInit();
            GVI.Row = row;
            GVI.Height = this.GridItemsHeight;
            GVI.Width = this.GridItemsWidth;
            GVI.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                GVI.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                GVI.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                GVI.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? this._ContentGridView.GridItems.Count;
            else
                GVI.ItemOrder = this._ContentGridView.GridItems.Count;
            GVI.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    GVI.ItemActive = true;
                else
                    GVI.ItemActive = false;
            }
            else
                GVI.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    GVI.ItemImage = image.Clone();
                    image = null;
                }
            }            
            GVI.GridViewMode = this._ContentGridView.ButtonsGridMode;
            GVI.EndInit();
            this._ContentGridView.AddItem(GVI);
            return GVI;
        }

        /// <summary>
        /// Casts the existing button to the class its builder created, chosen by the same
        /// GridItemsType, and rebuilds it from the row.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItem V1, System.Data.DataRow row)
        {
            switch (Editor.GridItemsType)
            {
                case "Button":
                    return ModifyButton((gsGridViewItemButtonV2)V1, row);
                case "ButtonTextLess":
                    return ModifyButton((gsGridViewItemButtonV2TextLess)V1, row);
                case "Permission":
                    return ModifyButton((gsGridViewItemPermission)V1, row);
                case "PermissionSimple":
                    return ModifyButton((gsGridViewItemPermissionSimple)V1, row);
                case "Familia":
                    return ModifyButton((gsGridViewItemFamilia)V1, row);
                case "Articulo":
                    return ModifyButton((gsGridViewItemArticulo)V1, row);
                case "Imageless":
                    return ModifyButton((gsGridViewItemImageless)V1, row);
            }
            // An unknown type leaves the button unchanged and returns null.
            return null;
        }

        /// <summary>
        /// Updates the button in place, without BeginInit or re-adding it to the grid.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemButtonV2 V1, System.Data.DataRow row)
        {
            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            // With FieldOrder, a DBNull keeps the button's current order. Without it, the order
            // becomes the grid's button count: with 5 buttons shown, it becomes 5.
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            // Selection is cleared here; RowChanged sets it again on the returned button.
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            else
                V1.ItemActive = true;
            // A null image column keeps whatever image the button already shows.
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    V1.ItemImage = image.Clone();
                    image = null;
                }
            }
            return V1;
        }

        /// <summary>
        /// Same in-place rules as the Button overload.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemButtonV2TextLess V1, System.Data.DataRow row)
        {
            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            else
                V1.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    V1.ItemImage = image.Clone();
                    image = null;
                }
            }     
            return V1;
        }

        /// <summary>
        /// Without FieldSelected, the state lives only on the button, so a rebuilt permission
        /// button keeps its active flag.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemPermission V1, System.Data.DataRow row)
        {
            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    // As in the builder, the image goes into the Source of ItemImage.
                    V1.ItemImage.Source = image.Clone();
                    image = null;
                }
            }            
           return V1;
       }

        /// <summary>
        /// Unlike the Permission overload, a missing FieldSelected sets the button active here.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemPermissionSimple V1, System.Data.DataRow row)
        {
            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            else
                V1.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    V1.ItemImage.Source = image.Clone();
                    image = null;
                }
            }
            return V1;
        }

        /// <summary>
        /// Updates the colour first, then the same fields as the Button overload, keeping the new
        /// image stream on the button.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemFamilia V1, System.Data.DataRow row)
        {
            if (this.Editor.FieldColor != null)
            {
                V1.ItemColor = row.Field<Int32?>(this.Editor.FieldColor.FieldName);
            }
            else
            {
                V1.ItemColor = null;
            }            
            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            else
                V1.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    V1.ItemImage = image.Clone();
                    V1.ItemImageMS = ms;
                    image = null;
                }
            }            
            return V1;
        }

        /// <summary>
        /// Refreshes colour, the fields of the Button overload and the "S" has-children flag, and
        /// keeps the image stream.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemArticulo V1, System.Data.DataRow row)
        {
            if (this.Editor.FieldColor != null)
            {
                V1.ItemColor = row.Field<Int32?>(this.Editor.FieldColor.FieldName);
            }
            else
            {
                V1.ItemColor = null;
            }

            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            else
                V1.ItemActive = true;
            if (this.Editor.FieldHasChildren != null)
            {
                if (row.IsNull(this.Editor.FieldHasChildren.FieldName))
                    V1.ItemHasChildren = false;
                else if (row.Field<string>(this.Editor.FieldHasChildren.FieldName) == "S")
                    V1.ItemHasChildren = true;
                else
                    V1.ItemHasChildren = false;
            }
            else
                V1.ItemHasChildren = false;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    V1.ItemImage = image.Clone();
                    V1.ItemImageMS = ms;
                    image = null;
                }
            }            
           return V1;
        }

        /// <summary>
        /// Same in-place rules as the Button overload.
        /// </summary>
        private gsGridViewItem ModifyButton(gsGridViewItemImageless V1, System.Data.DataRow row)
        {
            V1.Row = row;
            V1.Height = this.GridItemsHeight;
            V1.Width = this.GridItemsWidth;
            V1.ItemCodigo = row.Field<string>(this.Editor.FieldCodigo.FieldName);
            if (!MustBeTranslated)
                V1.ItemText = row.Field<string>(this.Editor.FieldTexto.FieldName);
            else
                V1.ItemText = gsLanguaje.GetLanguajeString(row.Field<string>(this.Editor.FieldTexto.FieldName));
            if (this.Editor.FieldOrder != null)
                V1.ItemOrder = row.Field<Int32?>(this.Editor.FieldOrder.FieldName) ?? V1.ItemOrder;
            else
                V1.ItemOrder = this._ContentGridView.GridItems.Count;
            V1.ItemSelected = false;
            if (this.Editor.FieldSelected != null)
            {
                if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                    V1.ItemActive = true;
                else
                    V1.ItemActive = false;
            }
            else
                V1.ItemActive = true;
            if (this.Editor.FieldImage != null)
            {
                if (row.Field<byte[]>(this.Editor.FieldImage.FieldName) != null)
                {
                    MemoryStream ms = new MemoryStream(row.Field<byte[]>(this.Editor.FieldImage.FieldName));
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    image.EndInit();
                    V1.ItemImage = image.Clone();
                    image = null;
                }
            }            
            return V1;
        }

        /// <summary>
        /// Runs while a table row is being deleted. It removes the first button whose code equals
        /// the row's code, rearranges the grid and stops.
        /// </summary>
        void gsEditGridView_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            foreach (gsGridViewItem GVI in this._ContentGridView.GridItems)
            {
                // Buttons are matched by code, not by row reference, so two rows with the same
                // code map to the first such button.
                if (e.Row.Field<string>(this.Editor.FieldCodigo.FieldName) == GVI.ItemCodigo)
                {
                    this._ContentGridView.RemoveItem(GVI);
                    this._ContentGridView.Arrange();
                    this._ContentGridView.ArrangeItems();
                    // Returning at once means the grid is never walked again after its list
                    // changed.
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps the buttons in step with an edited row. Added builds a new button; Unchanged and
        /// Modified rebuild every button with the row's code.
        /// </summary>
        public void RowChanged(object sender, System.Data.DataRow rowchanged, System.Data.DataRowState rowchangedstate)
        {
            switch (rowchangedstate)
            {
                // The new row's button becomes the only selected one and its row becomes current.
                case System.Data.DataRowState.Added:
                    {
                        foreach (gsGridViewItem GVI in this._ContentGridView.GridItems)
                        {
                            GVI.ItemSelected = false;
                        }
                        // AddButton returns null for an unknown GridItemsType, and the next line
                        // uses the result directly.
                        gsGridViewItem GVII = AddButton(rowchanged);
                        GVII.ItemSelected = true;
                        this._ContentGridView.Arrange();
                        this._ContentGridView.ArrangeItems();
                        MoveCurrentRecord(GVII, GVII.ItemCodigo);
                    }
                    break;
                // Each button whose code equals the row's code is rebuilt and selected; other
                // buttons keep their selection state here.
                case DataRowState.Unchanged:
                case DataRowState.Modified:
                    {
                        foreach (gsGridViewItem GVI in this._ContentGridView.GridItems)
                        {
                            if (GVI.ItemCodigo == rowchanged.Field<string>(this.Editor.FieldCodigo.FieldName))
                            {
                                gsGridViewItem GVII = ModifyButton(GVI, rowchanged);
                                GVII.ItemSelected = true;
                                // The current row moves only when it is not already this code,
                                // which avoids a CurrentChanged for a button already current. With
                                // no current row, position -1, it always moves.
                                if (this.DataSource.View.CurrentPosition != -1)
                                {
                                    DataRow currrow = ((DataTable)this.DataSource.Source).Rows[this.DataSource.View.CurrentPosition];
                                    if (GVII.ItemCodigo != currrow.Field<string>(this.Editor.FieldCodigo.FieldName))
                                    {
                                        MoveCurrentRecord(GVII, GVII.ItemCodigo);
                                    }
                                }
                                else
                                {
                                    MoveCurrentRecord(GVII, GVII.ItemCodigo);
                                }
                            }
                        }
                        // After edits the grid re-sorts and rearranges, so a changed order value
                        // moves the button.
                        this._ContentGridView.OrderElements();
                        this._ContentGridView.Arrange();
                        break;
                    }
            }
        }

        /// <summary>
        /// Makes the button's row current by its index in the table's Rows, so table index and view
        /// position are treated as the same. Any exception is swallowed and the current row stays
        /// where it was.
        /// </summary>
        public void MoveCurrentRecord(gsGridViewItem sender, string ButtonCodigo)
        {
            if (this.Editor != null && this.DataSource != null)
            {
                try
                {
                    this.DataSource.View.MoveCurrentToPosition(((DataTable)this.DataSource.Source).Rows.IndexOf(sender.Row));
                }
                catch { }
            }
        }

        /// <summary>
        /// With GridCanChangeValues set, flips the current row's selected value. Otherwise, for
        /// permission buttons in OnePlus mode, it flips only the button's active flag and no row
        /// changes.
        /// </summary>
        private void ModifySelectedValue(object sender, string ButtonCodigo)
        {
            if (GridCanChangeValues)
            {
                try
                {
                    // Uses the current row, which the click handlers have just moved to the
                    // clicked button's row.
                    DataRow row = ((DataTable)this.DataSource.Source).Rows[this.DataSource.View.CurrentPosition];
                    row.BeginEdit();
                    if (this.Editor.FieldSelected != null)
                    {
                        // "A" becomes "I" and anything else, null included, becomes "A". Without
                        // FieldSelected the row is opened and closed with no change.
                        if (row.Field<string>(this.Editor.FieldSelected.FieldName) == "A")
                        {
                            row.SetField<string>(this.Editor.FieldSelected.FieldName, "I");
                        }
                        else
                        {
                            row.SetField<string>(this.Editor.FieldSelected.FieldName, "A");
                        }
                    }
                    row.EndEdit();
                   
                    // The button is rebuilt from the edited row, then the base control's
                    // RefreshDatabase is called. Any exception along the way is swallowed.
                    this.RowChanged(this, row, System.Data.DataRowState.Modified);
                    this.RefreshDatabase(this);
                }
                catch { }
            }
            else if (this.Editor !=  null && this.Editor.GridItemsType == "Permission")
            {

                // Without GridCanChangeValues, only permission buttons toggle, and only their
                // on-screen flag.
                gsEnum.ButtonsGridModeEnum vvm;
                if (this.Editor != null)
                    vvm = this.Editor.ButtonsGridMode;
                else
                    vvm = this.ButtonsGridMode;
                
                // The toggle happens only in OnePlus mode; in any other mode a click on a
                // permission button changes nothing.
                if (vvm == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                {
                    (sender as gsGridViewItemPermission).ItemActive = !(sender as gsGridViewItemPermission).ItemActive;
                }
            }
        }

        /// <summary>
        /// Highlights the button whose code matches the current row and clears the rest.
        /// </summary>
        private void View_CurrentChanged(object sender, EventArgs e)
        {
            string codigo = "";

            // Nothing changes when there is no source or no current row (position -1), so the old
            // highlight stays.
            if (this.DataSource.Source != null && this.DataSource.View.CurrentPosition >= 0)
            {
                try
                {
                    // If reading the code fails, codigo keeps its initial value.
                    codigo = ((DataTable)this.DataSource.Source).Rows[this.DataSource.View.CurrentPosition].Field<string>(this.Editor.FieldCodigo.FieldName);
                }
                catch { }

                // A failure while testing one button just clears that button's selection.
                foreach (gsGridViewItem GVI in this._ContentGridView.GridItems)
                {
                    try
                    {
                        if (GVI.ItemCodigo == codigo)
                        {
                            GVI.ItemSelected = true;
                        }
                        else
                        {
                            if (GVI.ItemSelected)
                                GVI.ItemSelected = false;
                        }
                    }
                    catch
                    {
                        if (GVI.ItemSelected)
                            GVI.ItemSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Activates the button whose code is in the menu's Tag. In single-select mode every button
        /// is first set inactive, so only the held one stays on. Example with buttons A, B and C
        /// and a hold on B: all three become "I", then B becomes "A".
        /// </summary>
        private void ActivateUno(object sender, string codigo)
        {
            gsGridViewItem actual = null;
            // The code stored by the hold handler just before the menu opened.
            string codigoturno = (string)this.gsPMONEPLUS.Tag;
            // The loop walks a copy of the list, so nothing the RowChanged calls inside it do to
            // the grid's list can disturb it.
            foreach (gsGridViewItem GVI in this._ContentGridView.GridItems.ToArray())
            {
                // Without multiselect every button is cleared, held one included; with multiselect
                // only the held button is touched.
                if (!this.Editor.GridMultiselect)
                {
                    DataRow orow = GVI.Row;

                    if (this.Editor.FieldSelected != null)
                    {
                        // Only rows not already "I" are edited, though RefreshDatabase still runs
                        // for every button in this mode.
                        if (orow.Field<string>(this.Editor.FieldSelected.FieldName) != "I")
                        {
                            orow.BeginEdit();
                            orow.SetField<string>(this.Editor.FieldSelected.FieldName, "I");
                            orow.EndEdit();
                            this.RowChanged(this, orow, System.Data.DataRowState.Modified);
                        }
                        this.RefreshDatabase(this);
                    }
                    else
                    {
                        (GVI as gsGridViewItemPermission).ItemActive = false;
                    }
                }
                // The held button is remembered during the same pass.
                if (GVI.ItemCodigo == codigoturno)
                {
                    actual = GVI;
                }
            }
            // No button with the stored code means nothing is activated.
            if (actual != null)
            {
                DataRow row = actual.Row;

                if (this.Editor.FieldSelected != null)
                {
                    // The held row is set to "A" only when it is not "A" already.
                    if (row.Field<string>(this.Editor.FieldSelected.FieldName) != "A")
                    {
                        row.BeginEdit();
                        row.SetField<string>(this.Editor.FieldSelected.FieldName, "A");
                        row.EndEdit();
                        this.RowChanged(this, row, System.Data.DataRowState.Modified);
                    }
                    this.RefreshDatabase(this);
                }
                else
                {
                    (actual as gsGridViewItemPermission).ItemActive = true;
                }
            }
        }

        /// <summary>
        /// Sets the held button inactive. In single-select mode every button is cleared first, so
        /// all end inactive; in multiselect mode only the held one changes.
        /// </summary>
        private void DesactivateUno(object sender, string codigo)
        {
            gsGridViewItem actual = null;
            string codigoturno = (string)this.gsPMONEPLUS.Tag;
            foreach (gsGridViewItem GVI in this._ContentGridView.GridItems.ToArray())
            {
                if (!this.Editor.GridMultiselect)
                {
                    DataRow orow = GVI.Row;
                    // Same clearing pass as ActivateUno, with RefreshDatabase run for every
                    // button.
                    if (this.Editor.FieldSelected != null)
                    {
                        if (orow.Field<string>(this.Editor.FieldSelected.FieldName) != "I")
                        {
                            orow.BeginEdit();
                            orow.SetField<string>(this.Editor.FieldSelected.FieldName, "I");
                            orow.EndEdit();
                            this.RowChanged(this, orow, System.Data.DataRowState.Modified);
                        }
                        this.RefreshDatabase(this);
                    }
                    else
                    {
                        (GVI as gsGridViewItemPermission).ItemActive = false;
                    }
                }
                if (GVI.ItemCodigo == codigoturno)
                {
                    actual = GVI;
                }
            }
            if (actual != null)
            {
                DataRow row = actual.Row;
                if (this.Editor.FieldSelected != null)
                {
                    // In single-select mode the pass above has already set this row to "I", so
                    // only multiselect reaches the edit.
                    if (row.Field<string>(this.Editor.FieldSelected.FieldName) != "I")
                    {
                        row.BeginEdit();
                        row.SetField<string>(this.Editor.FieldSelected.FieldName, "I");
                        row.EndEdit();
                        this.RowChanged(this, row, System.Data.DataRowState.Modified);
                    }
                    this.RefreshDatabase(this);
                }
                else
                {
                    (actual as gsGridViewItemPermission).ItemActive = false;
                }

            }
        }

        /// <summary>
        /// With FieldSelected, sets every table row to "A" in table order, editing only rows that
        /// differ, then calls RefreshDatabase once. Without it, every button is treated as a
        /// permission button and switched on.
        /// </summary>
        private void ActivateAll()
        {
            if (this.Editor.FieldSelected != null)
            {
                for (int i = 0; i < ((DataTable)this.DataSource.Source).Rows.Count; i++)
                {
                    DataRow actual = ((DataTable)this.DataSource.Source).Rows[i];
                    if (this.Editor.FieldSelected != null)
                    {
                        if (actual.Field<string>(this.Editor.FieldSelected.FieldName) != "A")
                        {
                            actual.BeginEdit();
                            actual.SetField<string>(this.Editor.FieldSelected.FieldName, "A");
                            actual.EndEdit();
                            this.RowChanged(this, actual, System.Data.DataRowState.Modified);
                        }
                    }
                }
                this.RefreshDatabase(this);
            }
            else
            {
                // The foreach casts each button to gsGridViewItemPermission, so this path expects
                // permission buttons only.
                foreach (gsGridViewItemPermission GVI in this._ContentGridView.GridItems)
                {
                    GVI.ItemActive = true;
                }
            }
        }

        /// <summary>
        /// Mirror of ActivateAll: rows not already "I" become "I", with one RefreshDatabase call at
        /// the end.
        /// </summary>
        private void DesactivateAll()
        {
            if (this.Editor.FieldSelected != null)
            {
                for (int i = 0; i < ((DataTable)this.DataSource.Source).Rows.Count; i++)
                {
                    DataRow actual = ((DataTable)this.DataSource.Source).Rows[i];
                    if (this.Editor.FieldSelected != null)
                    {
                        if (actual.Field<string>(this.Editor.FieldSelected.FieldName) != "I")
                        {
                            actual.BeginEdit();
                            actual.SetField<string>(this.Editor.FieldSelected.FieldName, "I");
                            actual.EndEdit();
                            this.RowChanged(this, actual, System.Data.DataRowState.Modified);
                        }
                    }
                }
                this.RefreshDatabase(this);
            }
            else
            {
                // Without FieldSelected, only the buttons' own flags are cleared.
                foreach (gsGridViewItemPermission GVI in this._ContentGridView.GridItems)
                {
                    GVI.ItemActive = false;
                }
            }
        }

        /// <summary>
        /// Writes the on-screen position of each button back to the order column after the grid
        /// reports a reordering. Only rows whose stored value differs are edited. For example, if
        /// two buttons swap from 3 and 4 to 4 and 3, only those two rows change. A DBNull order
        /// differs from every position, so it is written. Nothing is written when FieldOrder is null.
        /// </summary>
        private void SaveOrderToDatabase()
        {
            // Order is saved only when the Editor names an order column.
            if (Editor.FieldOrder != null)
            {
                for (int gsc = 0; gsc < this._ContentGridView.GridItems.Count; gsc++)
                {
                    // The int is lifted to int? for the comparison, so a stored null never equals
                    // a position and is always written.
                    if (this._ContentGridView.GridItems[gsc].ItemOrder != this._ContentGridView.GridItems[gsc].Row.Field<Int32?>(this.Editor.FieldOrder.FieldName))
                    {
                        this._ContentGridView.GridItems[gsc].Row.BeginEdit();
                        // The position is written as a plain Int32 into the order column.
                        this._ContentGridView.GridItems[gsc].Row.SetField<Int32>(this.Editor.FieldOrder.FieldName, this._ContentGridView.GridItems[gsc].ItemOrder);
                        this._ContentGridView.GridItems[gsc].Row.EndEdit();
                        // Each written row also rebuilds its button, and that rebuild re-sorts the
                        // grid.
                        this.RowChanged(this, this._ContentGridView.GridItems[gsc].Row, System.Data.DataRowState.Modified);
                    }
                }
                // RefreshDatabase runs once after the loop, even when no row changed.
                this.RefreshDatabase(this);
            }
        }

        #endregion DataBindingRelatedStuff

        /// <summary>
        /// Detaches from the table and the view, drops both menus and the children, then runs the
        /// base teardown last.
        /// </summary>
        protected override void DestroyComponent()
        {
            // Handlers are removed only under the same condition InitializeStyle used to attach
            // them.
            if (this.Editor != null && this.DataSource != null)
            {
                ((DataTable)this.DataSource.Source).RowDeleting -= new DataRowChangeEventHandler(gsEditGridView_RowDeleting);
                this.DataSource.View.CurrentChanged -= new EventHandler(this.View_CurrentChanged);
                this.DataSource.View.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.View_CollectionChanged);
            }

            // The menus are only dereferenced; their event subscriptions remain on those objects.
            this.gsPM = null;
            this.gsPMONEPLUS = null;

            // Buttons are cleared before the grid reference is dropped, so Items and GridSize
            // cannot be used after this.
            this._ContentGridView.ClearItems();
            this._ContentGridView = null;
            this._ContentGridViewScroller = null;
            base.DestroyComponent();
        }
    }
}
