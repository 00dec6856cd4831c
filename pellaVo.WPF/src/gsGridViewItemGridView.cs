/*
 * Defines a grid cell that hosts a nested gsEditGridView and passes item management on to it. The
 * GridCols, GridRows and item-size properties only store values; InitializeLayout copies them into
 * the nested grid once, and ArrangeChildElements keeps its size equal to the content canvas. The
 * cell's own look comes only from its border brush and background, chosen by RenderImage from the
 * disabled, drag and selection states. The base left-button handlers are removed in the
 * constructor, so presses on this cell do not run them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsGridViewItemGridView : gsGridViewItem
    {
        #region Propiedades

        #region Propietarios privados
        /// <summary>
        /// Gradient backgrounds used for each state. lgb_Normal is also used for the unselected and
        /// disabled looks.
        /// </summary>
        private LinearGradientBrush lgb_Normal;
        private LinearGradientBrush lgb_Selected;
        private LinearGradientBrush lgb_Dragging;
        #endregion
        #region Occultos
        /// <summary>
        /// These values reach the nested grid only in InitializeLayout; changing them later does
        /// not resize or rebuild it.
        /// </summary>
        protected int gridCellsHeight;
        protected int gridCellsWidth;
        protected int gridCols;
        private double gridItemsHeight;
        private double gridItemsWidth;
        protected int gridRows;
        /// <summary>
        /// Stored and returned only: InitializeLayout always gives the nested grid None, whatever
        /// this value is.
        /// </summary>
        protected gsEnum.gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
        #endregion
        #region Visibles publicos
        public int GridCellsHeight 
        {
            get { return gridCellsHeight; }
            set { gridCellsHeight = value; } 
        }
        public int GridCellsWidth
        {
            get { return gridCellsWidth; }
            set { gridCellsWidth = value; }
        }
        public int GridCols
        {
            get { return gridCols; }
            set { gridCols = value; }
        }
        public double GridItemsHeight
        {
            get { return gridItemsHeight; }
            set { gridItemsHeight = value; }
        }
        public double GridItemsWidth
        {
            get { return gridItemsWidth; }
            set { gridItemsWidth = value; }
        }
        public int GridRows
        {
            get { return gridRows; }
            set { gridRows = value; }
        }
        public gsEnum.gsGridViewScrollerBarModeEnum GridScrollerBarMode
        {
            get { return this.gridScrollerBarMode; }
            set { this.gridScrollerBarMode = value; }
        }
        /// <summary>
        /// Reads and replaces the nested grid's item list directly; the setter goes through
        /// ReplaceItems rather than assigning the list.
        /// </summary>
        public List<gsGridViewItem> Items
        {
            get { return _ContentGrid.Items; }
            set { _ContentGrid.ReplaceItems(value); }
        }
        private gsEditGridView _ContentGrid;
        #endregion
        #endregion

        #region Metodos de gestion basica
        public gsGridViewItemGridView()
            : base()
        {
            // New items start selected, so with no further change the first render uses the
            // selected look in the Selection, SelectionONEPLUS and Normal modes.
            this.Height = 50;
            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderCornerRadius = new CornerRadius(5);
            elementBorderThickness = new Thickness(1);
            elementBackground = new SolidColorBrush(Colors.Transparent);
            itemSelected = true;
            _ContentGrid = new gsEditGridView();
            // Removes the base left-button handlers from this element, so pressing on the cell
            // does not run them.
            this.MouseLeftButtonDown -= gsGridViewItem_MouseLeftButtonDown;
            this.MouseLeftButtonUp -= gsGridViewItem_MouseLeftButtonUp;
        }

        /// <summary>
        /// Copies only the base item fields. The grid sizes and the items are not copied, so the
        /// copy starts with an empty nested grid from this(), and prepared is reset to false.
        /// </summary>
        public gsGridViewItemGridView(gsGridViewItemGridView org) : this()
        {
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            prepared = false;
        }
        #endregion

        #region Metodos GS de visualizacion y gestion

        #region Set de controles
        /// <summary>
        /// Left empty, so itemText is never displayed by this cell.
        /// </summary>
        protected override void SetText()
        {
        }

        private void SetImage()
        {
            RenderImage();
        }
        #endregion

        #region InitializeLayout
        protected override void InitializeLayout()
        {
            // Returns until the base canvas exists, because the nested grid is parented to
            // _ContentCanvas below.
            if (ComponentInitialized == false) return;

            base.InitializeLayout();

            // Setting the properties between BeginInit and EndInit applies them to the nested grid
            // as one batch.
            _ContentGrid.BeginInit();
            _ContentGrid.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentGrid.ElementBorderThickness = new Thickness(0);
            // Assigns the base canvas as the grid's Parent and clears ParentWindow.
            _ContentGrid.Parent = _ContentCanvas;
            _ContentGrid.ParentWindow = null;
            _ContentGrid.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            _ContentGrid.GridItemsType = "Articulo";
            _ContentGrid.GridCellsCanDecreaseSize = false;
            _ContentGrid.GridCellsCanIncreaseSize = false;
            // Copies the grid sizes stored on this cell into the nested grid; this is the only
            // place they are passed on.
            _ContentGrid.GridCols = GridCols;
            _ContentGrid.GridRows = GridRows;
            _ContentGrid.GridItemsWidth = GridItemsWidth;
            _ContentGrid.GridItemsHeight = GridItemsHeight;
            _ContentGrid.GridCanChangeValues = false;
            _ContentGrid.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
            _ContentGrid.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;

            _ContentGrid.Left = 0;
            _ContentGrid.Top = 0;
            // The size is the outer border less twice the left border thickness. For example, a
            // 200×50 border with thickness 1 gives 198×48.
            _ContentGrid.Width = _ContentBorder.Width - this.ElementBorderThickness.Left * 2;
            _ContentGrid.Height = _ContentBorder.Height - this.ElementBorderThickness.Left * 2;
            _ContentGrid.EndInit();

            RenderImage();
        }
        #endregion

        #region InitializeStyle
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == false) return;

            // The base style runs first, then the nested grid is resized, then the state brushes
            // are applied.
            base.InitializeStyle();
            ArrangeChildElements();
            RenderImage();
        }
        #endregion

        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                _ContentCanvas.Width = _ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - this.ElementBorderThickness.Left * 2;

                // The nested grid is resized only when a size has really changed, so unchanged
                // calls do not resize it again.
                if (_ContentGrid.Width != _ContentCanvas.Width)
                { _ContentGrid.Width = _ContentCanvas.Width; }
                if (_ContentGrid.Height != _ContentCanvas.Height)
                { _ContentGrid.Height = _ContentCanvas.Height; }
            }
            catch
            { }
        }

        #region Render
        protected override void RenderImage() 
        {
            // Painting waits until the base reports that the style is initialized. A disabled cell
            // always gets the disabled look, whatever its drag or selection state.
            if (StyleInitialized == false) return;

            if (this.IsEnabled == false)
            {
                RenderImageDisabled();
                return;
            }

            switch (dragState)
            {
                case DragStateEnum.Normal:
                    // A selected cell is drawn as Selected in the Selection, SelectionONEPLUS and
                    // Normal modes, and as Normal in any other mode. An unselected cell is always
                    // drawn as Unselected.
                    if (itemSelected)
                    {
                        if ((GridViewMode == gsEnum.ButtonsGridModeEnum.Selection) ||
                            (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS) ||
                            (GridViewMode == gsEnum.ButtonsGridModeEnum.Normal))
                        { RenderImageSelected(); }
                        else
                        {
                            RenderImageNormal();
                        }
                    }
                    else
                    { RenderImageUnselected(); }
                    break;
                case DragStateEnum.Drag:
                    RenderImageDragging(); 
                    break;
            }
        }

        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = lgb_Normal;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            { }
        }

        protected override void RenderImageSelected()
        {
            try
            {
                // The selected look is an orange border (245,130,32) over the selected gradient.
                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Color.FromRgb(245,130,32));
                this._ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = lgb_Selected;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            { }
        }

        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = lgb_Normal;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            { }
        }

        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = lgb_Dragging;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            { }
        }

        protected override void RenderImageDisabled()
        {
            try
            {
                // The disabled look is opacity 0.5 with the normal gradient and a transparent
                // border.
                this.Opacity = 0.5;

                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = ElementBorderBrush;

                elementBackground = lgb_Normal;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }
        #endregion
        #endregion

        #region Tratamiento de Mouse
        /// <summary>
        /// Pressing gives the same orange border and selected gradient as RenderImageSelected, and
        /// it stays until the next RenderImage.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();

            elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            this._ContentBorder.BorderBrush = ElementBorderBrush;

            elementBackground = lgb_Selected;
            this._ContentBorder.Background = ElementBackground;
        }

        /// <summary>
        /// Holding a press gives the same green border and dragging gradient as
        /// RenderImageDragging.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();

            elementBorderBrush = new SolidColorBrush(Colors.Green);
            this._ContentBorder.BorderBrush = ElementBorderBrush;

            elementBackground = lgb_Dragging;
            this._ContentBorder.Background = ElementBackground;
        }
        #endregion

        #region Metodos de gestion
        /// <summary>
        /// Each of these forwards straight to the nested grid, so the cell keeps no item list of
        /// its own.
        /// </summary>
        public void AddItem(gsGridViewItem item)
        {
            _ContentGrid.AddItem(item);
        }

        public void ClearItems()
        {
            _ContentGrid.ClearItems();
        }

        public void ReplaceItems(List<gsGridViewItem> Nuevo)
        {
            _ContentGrid.ReplaceItems(Nuevo);
        }

        public void RemoveItem(gsGridViewItem gi)
        {
            _ContentGrid.RemoveItem(gi);
        }
        
        public void Freeze()
        {
            _ContentGrid.Freeze();
        }

        public void UnFreeze()
        {
            _ContentGrid.UnFreeze();
        }
        #endregion
    }
}
