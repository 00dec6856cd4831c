/*
 * Lays out button items in a paged grid: item i of the list goes to row i / columns and column i %
 * columns, and only the VisibleRows rows starting at firstRow are shown. Every change to the list
 * goes through Attach or Detach, which move the item onto the canvas and wire its click events,
 * and then through Arrange. An attached gsScroller moves firstRow through ScrollRows, which clamps
 * it and re-arranges. Clicks are forwarded to listeners, except in Editing mode, where two
 * successive clicks move an item. Freeze suspends layout until UnFreeze, and subclasses can
 * override VisibleRows, TotalRows and ArrangeItems to change the geometry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Rejilla de botones: coloca los gsGridViewItem en celdas de GridCols por GridRows, en el
    /// orden de la lista, y muestra una página de filas cada vez; el gsScroller enlazado mueve las
    /// filas. Reenvía el click y la pulsación larga de cada botón con el botón como sender.
    /// </summary>
    public class gsGridView : gsBaseGrid
    {
        public enum ButtonsGridSizeEnum
        {
            Normal,
            High,
            Low
        }

        public delegate void ButtonsGridItemClick(object sender, string ButtonCodigo);
        public delegate void ButtonsGridItemHoldClick(object sender, string ButtonCodigo);
        public delegate void OrderChangedHandle();

        public event ButtonsGridItemClick OnButtonsGridItemClick;
        public event ButtonsGridItemHoldClick OnButtonsGridItemHoldClick;
        public event OrderChangedHandle OnOrderChanged;

        /// <summary>
        /// List order is display order, so MoveItem and OrderElements change the layout by
        /// rearranging this list in place.
        /// </summary>
        protected List<gsGridViewItem> gridItems = new List<gsGridViewItem>();
        protected Canvas _ContentCanvas;
        protected bool freezed;
        /// <summary>
        /// Index of the first row shown. ScrollRows keeps it between 0 and TotalRows() -
        /// VisibleRows(), and clearing or replacing the list resets it to 0.
        /// </summary>
        protected int firstRow;
        /// <summary>
        /// Item picked by the first click in Editing mode while it waits for the second click; null
        /// when no move is pending.
        /// </summary>
        protected gsGridViewItem movingItem;

        protected int gridCols = 1;
        /// <summary>
        /// Each set re-runs Arrange. Values below 1 are treated as 1 by EffectiveCols and
        /// VisibleRows.
        /// </summary>
        public int GridCols { get { return gridCols; } set { gridCols = value; Arrange(); } }

        protected int gridRows = 1;
        public int GridRows { get { return gridRows; } set { gridRows = value; Arrange(); } }

        /// <summary>
        /// Tamaño fijo de celda; con 0 la celda se calcula del tamaño de la rejilla.
        /// </summary>
        public double GridCellsWidth { get; set; }
        public double GridCellsHeight { get; set; }

        public string ID { get; set; }

        public gsEnum.ButtonsGridModeEnum ButtonsGridMode { get; set; }
        public gsEnum.gsGridOrderModeEnum GridOrderMode { get; set; }

        protected ButtonsGridSizeEnum buttonsGridSize = ButtonsGridSizeEnum.Normal;
        /// <summary>
        /// High muestra una fila y una columna menos (botones mayores) y Low una más.
        /// </summary>
        public ButtonsGridSizeEnum ButtonsGridSize { get { return buttonsGridSize; } set { buttonsGridSize = value; Arrange(); } }

        /// <summary>
        /// Modo ordenar: una pulsación toma un botón y la siguiente lo deja en el lugar del botón
        /// pulsado; el nuevo orden se avisa con OnOrderChanged.
        /// </summary>
        protected bool editing;
        public bool Editing
        {
            get { return editing; }
            // Switching mode in either direction drops any half-finished move and returns the
            // picked item to the Normal drag state.
            set { editing = value; if (movingItem != null) { movingItem.DragState = gsGridViewItem.DragStateEnum.Normal; movingItem = null; } }
        }

        public List<gsGridViewItem> GridItems
        {
            get { return gridItems; }
            set { ReplaceItems(value); }
        }

        protected gsScroller scroller;
        public gsScroller Scroller
        {
            get { return scroller; }
            set
            {
                scroller = value;
                if (scroller != null)
                {
                    // Line buttons move one row and page buttons move VisibleRows() rows;
                    // ScrollRows clamps the result, so scrolling past either end stops at the end.
                    scroller.ButtonLineUp += delegate(object s) { ScrollRows(-1); };
                    scroller.ButtonLineDown += delegate(object s) { ScrollRows(1); };
                    scroller.ButtonPageUp += delegate(object s) { ScrollRows(-VisibleRows()); };
                    scroller.ButtonPageDown += delegate(object s) { ScrollRows(VisibleRows()); };
                    UpdateScroller();
                }
            }
        }

        public gsGridView()
        {
            _ContentCanvas = new Canvas();
            _ContentCanvas.ClipToBounds = true;
        }

        protected override void InitializeLayout()
        {
            base.InitializeLayout();
            // The Contains check stops the canvas from being added twice if InitializeLayout runs
            // again.
            if (ComponentInitialized && !_ContentGrid.Children.Contains(_ContentCanvas))
                _ContentGrid.Children.Add(_ContentCanvas);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Cell sizes come from the control's size when GridCellsWidth or GridCellsHeight is 0,
            // so a resize must recompute positions.
            Arrange();
        }

        public void Freeze()
        {
            // While frozen, ArrangeItems returns at once, so a batch of AddItem calls costs a
            // single layout when UnFreeze runs.
            freezed = true;
        }

        public void UnFreeze()
        {
            freezed = false;
            Arrange();
        }

        public virtual void AddItem(gsGridViewItem gi)
        {
            Attach(gi);
            gridItems.Add(gi);
            Arrange();
        }

        public virtual void RemoveItem(gsGridViewItem gi)
        {
            Detach(gi);
            gridItems.Remove(gi);
            Arrange();
        }

        public virtual void ClearItems()
        {
            foreach (gsGridViewItem gi in gridItems.ToArray())
                Detach(gi);
            gridItems.Clear();
            // Without this reset, an emptied grid could keep a firstRow beyond the new row count.
            firstRow = 0;
            Arrange();
        }

        /// <summary>
        /// Adopta la lista recibida (no una copia), como gsContainerView.ReplaceItems.
        /// </summary>
        public virtual void ReplaceItems(List<gsGridViewItem> Nuevo)
        {
            foreach (gsGridViewItem gi in gridItems.ToArray())
                Detach(gi);
            // A null list becomes an empty one, so later code can index and count it without
            // checks.
            gridItems = Nuevo ?? new List<gsGridViewItem>();
            foreach (gsGridViewItem gi in gridItems)
                Attach(gi);
            firstRow = 0;
            Arrange();
        }

        protected void Attach(gsGridViewItem gi)
        {
            // A WPF element can have only one parent panel, so an item still held by another panel
            // is taken out of it first.
            if (gi.Parent is Panel && gi.Parent != _ContentCanvas)
                ((Panel)gi.Parent).Children.Remove(gi);
            if (!_ContentCanvas.Children.Contains(gi))
                _ContentCanvas.Children.Add(gi);
            // Los botones animan su pulsación sobre un ScaleTransform.
            if (!(gi.RenderTransform is ScaleTransform))
                gi.RenderTransform = new ScaleTransform(1, 1);
            // Mode and Deleting are copied only here, so a later change to ButtonsGridMode reaches
            // items only when they are attached again.
            gi.GridViewMode = ButtonsGridMode;
            gi.Deleting = Deleting;
            // Removing before adding keeps exactly one subscription per item when Attach runs more
            // than once for it. Removing a handler that was never added has no effect.
            gi.OnButtonsGridItemsClick -= gi_OnButtonsGridItemsClick;
            gi.OnButtonsGridItemsHoldClick -= gi_OnButtonsGridItemsHoldClick;
            gi.OnButtonsGridItemsClick += gi_OnButtonsGridItemsClick;
            gi.OnButtonsGridItemsHoldClick += gi_OnButtonsGridItemsHoldClick;
        }

        protected void Detach(gsGridViewItem gi)
        {
            gi.OnButtonsGridItemsClick -= gi_OnButtonsGridItemsClick;
            gi.OnButtonsGridItemsHoldClick -= gi_OnButtonsGridItemsHoldClick;
            _ContentCanvas.Children.Remove(gi);
            // A pending move is forgotten when its item leaves the grid.
            if (gi == movingItem) movingItem = null;
        }

        protected bool deleting;
        /// <summary>
        /// Marca todos los botones para borrar; el borrado lo hace quien atiende el click.
        /// </summary>
        public bool Deleting
        {
            get { return deleting; }
            set { deleting = value; foreach (gsGridViewItem gi in gridItems) gi.Deleting = value; }
        }

        private void gi_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // In Editing mode a click only moves items: selection does not change and no click
            // event is raised.
            if (Editing)
            {
                MoveItem((gsGridViewItem)sender);
                return;
            }
            // SelectionONE keeps exactly the pressed button selected.
            if (ButtonsGridMode == gsEnum.ButtonsGridModeEnum.SelectionONE)
                foreach (gsGridViewItem gi in gridItems)
                    gi.ItemSelected = (gi == sender);
            if (OnButtonsGridItemClick != null)
                OnButtonsGridItemClick(sender, ButtonCodigo);
        }

        private void gi_OnButtonsGridItemsHoldClick(object sender, string ButtonCodigo, Point thePoint)
        {
            if (Editing)
            {
                MoveItem((gsGridViewItem)sender);
                return;
            }
            if (OnButtonsGridItemHoldClick != null)
                OnButtonsGridItemHoldClick(sender, ButtonCodigo);
        }

        /// <summary>
        /// La primera pulsación toma el botón; la segunda lo pone en el sitio del pulsado y
        /// renumera ItemOrder según la nueva posición.
        /// </summary>
        protected void MoveItem(gsGridViewItem gi)
        {
            // Trace: with items A B C D, picking D and then clicking B gives destino 1, then A B
            // C, then A D B C, and ItemOrder becomes 0 to 3. Picking A and clicking C gives
            // destino 2, then B C D, then B C A D, so an item moved forward lands after the
            // clicked one.
            if (movingItem == null)
            {
                movingItem = gi;
                gi.DragState = gsGridViewItem.DragStateEnum.Drag;
                return;
            }
            gsGridViewItem moved = movingItem;
            movingItem = null;
            moved.DragState = gsGridViewItem.DragStateEnum.Normal;
            // Clicking the picked item a second time cancels the move.
            if (moved == gi)
                return;
            // The destination is read before the Remove, which is why a forward move shifts by
            // one, as in the trace above.
            int destino = gridItems.IndexOf(gi);
            gridItems.Remove(moved);
            gridItems.Insert(destino, moved);
            // ItemOrder is rewritten to match the list positions 0..Count-1.
            for (int i = 0; i < gridItems.Count; i++)
                gridItems[i].ItemOrder = i;
            Arrange();
            if (OnOrderChanged != null)
                OnOrderChanged();
        }

        /// <summary>
        /// Ordena la lista según GridOrderMode con los comparadores de los botones.
        /// </summary>
        public void OrderElements()
        {
            // Sorting does not call Arrange, so the new order appears at the next Arrange.
            switch (GridOrderMode)
            {
                case gsEnum.gsGridOrderModeEnum.Code:
                    gridItems.Sort(new gsButtonsGridComparerByCode());
                    break;
                case gsEnum.gsGridOrderModeEnum.Text:
                    gridItems.Sort(new gsButtonsGridComparerByText());
                    break;
                case gsEnum.gsGridOrderModeEnum.Count:
                    gridItems.Sort(new gsButtonsGridComparerByCount());
                    break;
                default:
                    gridItems.Sort(new gsButtonsGridComparerByOrder());
                    break;
            }
        }

        public void Arrange()
        {
            ArrangeItems();
        }

        protected int EffectiveCols()
        {
            int c = gridCols < 1 ? 1 : gridCols;
            // Example: GridCols 4 gives 3 columns with High and 5 with Low. With a single column,
            // High keeps it at 1.
            if (buttonsGridSize == ButtonsGridSizeEnum.High && c > 1) c--;
            if (buttonsGridSize == ButtonsGridSizeEnum.Low) c++;
            return c;
        }

        protected virtual int VisibleRows()
        {
            int r = gridRows < 1 ? 1 : gridRows;
            if (buttonsGridSize == ButtonsGridSizeEnum.High && r > 1) r--;
            if (buttonsGridSize == ButtonsGridSizeEnum.Low) r++;
            return r;
        }

        protected virtual int TotalRows()
        {
            int cols = EffectiveCols();
            // Ceiling division: 10 items in 3 columns gives (10 + 2) / 3 = 4 rows, and 0 items
            // gives 0 rows.
            return (gridItems.Count + cols - 1) / cols;
        }

        /// <summary>
        /// Coloca cada botón centrado en su celda; las filas fuera de la página se ocultan. Con un
        /// tamaño distinto de Normal los botones se escalan en la proporción de la celda.
        /// </summary>
        public virtual void ArrangeItems()
        {
            if (freezed || !ComponentInitialized)
                return;
            // An explicit Width or Height wins; NaN means automatic size, so the rendered size is
            // used instead.
            double w = double.IsNaN(Width) ? ActualWidth : Width;
            double h = double.IsNaN(Height) ? ActualHeight : Height;
            int cols = EffectiveCols();
            int rows = VisibleRows();
            double cellW = GridCellsWidth > 0 ? GridCellsWidth : w / cols;
            double cellH = GridCellsHeight > 0 ? GridCellsHeight : h / rows;
            double scale = 1;
            // Example: GridCols 4 and GridRows 3 with Low give 5 by 4 cells and scale min(4/5,
            // 3/4) = 0.75. With High they give 3 by 2 cells and scale min(4/3, 3/2) ≈ 1.33. Fixed
            // cell sizes skip scaling.
            if (buttonsGridSize != ButtonsGridSizeEnum.Normal && GridCellsWidth <= 0)
            {
                int c = gridCols < 1 ? 1 : gridCols;
                int r = gridRows < 1 ? 1 : gridRows;
                scale = Math.Min((double)c / cols, (double)r / rows);
            }
            _ContentCanvas.Width = w;
            _ContentCanvas.Height = h;
            for (int i = 0; i < gridItems.Count; i++)
            {
                gsGridViewItem gi = gridItems[i];
                // The row is relative to the page. With 3 columns and firstRow 2, item 7 gets 7 /
                // 3 - 2 = 0, the top row.
                int row = i / cols - firstRow;
                if (row < 0 || row >= rows)
                {
                    gi.Visibility = Visibility.Collapsed;
                    continue;
                }
                gi.Visibility = Visibility.Visible;
                // The scale is set as a LayoutTransform, which leaves the RenderTransform set in
                // Attach free for the press animation.
                gi.LayoutTransform = scale == 1 ? Transform.Identity : new ScaleTransform(scale, scale);
                double iw = (double.IsNaN(gi.Width) ? cellW : gi.Width) * scale;
                double ih = (double.IsNaN(gi.Height) ? cellH : gi.Height) * scale;
                // Half of the leftover space goes on each side; an item larger than its cell gets
                // a negative offset and the clipping canvas cuts it.
                PosicionaLeftTop(gi, (i % cols) * cellW + (cellW - iw) / 2, row * cellH + (cellH - ih) / 2);
            }
            UpdateScroller();
        }

        protected void UpdateScroller()
        {
            if (scroller != null)
            {
                scroller.ItemCount = TotalRows();
                scroller.ItemActual = firstRow;
            }
        }

        protected void ScrollRows(int rows)
        {
            // The last page is kept full. With 10 items, 3 columns and 2 visible rows, max is 4 -
            // 2 = 2, so scrolling +5 from row 1 stops at 2.
            int max = Math.Max(0, TotalRows() - VisibleRows());
            int nuevo = Math.Max(0, Math.Min(max, firstRow + rows));
            // Arrange runs only when the first row actually changes.
            if (nuevo != firstRow)
            {
                firstRow = nuevo;
                Arrange();
            }
        }

        public void ScrollFirstRow()
        {
            // Scrolling by the total row count is always enough to reach the clamp at either end.
            ScrollRows(-TotalRows());
        }

        public void ScrollLastRow()
        {
            ScrollRows(TotalRows());
        }

        /// <summary>
        /// Desplaza la página hasta que se ve el botón de la posición dada.
        /// </summary>
        public virtual void GotoItem(int position)
        {
            if (position < 0 || position >= gridItems.Count)
                return;
            // Example: with 3 columns, 2 visible rows and firstRow 0, position 8 is row 2, so
            // ScrollRows(2 - 0 - 2 + 1) moves one row and row 2 becomes the bottom row.
            int row = position / EffectiveCols();
            if (row < firstRow)
                ScrollRows(row - firstRow);
            else if (row >= firstRow + VisibleRows())
                ScrollRows(row - firstRow - VisibleRows() + 1);
        }

        public void GotoItem(gsGridViewItem linea)
        {
            // IndexOf gives -1 for an item not in the list, and the range check ignores it.
            GotoItem(gridItems.IndexOf(linea));
        }

        public override void DestroyComponent()
        {
            // Items are unwired and removed from the canvas before the base teardown runs.
            ClearItems();
            base.DestroyComponent();
        }
    }
}
