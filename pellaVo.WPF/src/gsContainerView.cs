/*
 * Shows a list of items on a single floor item and lets the user select, move and resize them with
 * the mouse. The first item whose ItemCodigo is "FLOOR" goes on this control's own canvas, and
 * every other item goes on the floor's canvas at its ItemXPos and ItemYPos; without a floor
 * nothing is shown. The add, clear, replace and remove calls change the list and then rebuild the
 * visuals through Arrange, unless Freeze is active. Item click, hold and delete notifications are
 * forwarded as this control's events, and click and hold first make the sender the only selected
 * item. In Editing mode the preview mouse handlers pick the item under the pointer at mouse-down,
 * store its geometry, and once the system drag distance is passed they move or resize it from
 * those stored values.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace pellaVo.WPF
{
    /// <summary>
    /// State kept across calls: freezed, when true, makes AddItem, ClearItems, ReplaceItems,
    /// ReplaceItemsNoErase and RemoveItem skip Arrange, so only UnFreeze or a direct Arrange
    /// rebuilds the visuals; containerItems is the logical list, and its order decides which FLOOR
    /// item is used and which of several hovered items is picked.
    /// </summary>
    public class gsContainerView : gsBaseGrid
    {
        //Freeze Elements
        private bool freezed;

        //Elements
        private List<gsContainerViewItem> containerItems;

        //Moving Elements
        private gsContainerViewItem MovingElement;
        /// <summary>
        /// Set at each Editing mouse-down, together with MovingElement: the item picked there and
        /// which resize handle of it was under the pointer, where NONE means a plain move. Both
        /// stay set after mouse-up until the next press.
        /// </summary>
        private gsContainerViewItem.Extender MovingExtender;

        /// <summary>
        /// Changing the mode does not reach items already held; only items passed to AddItem,
        /// ReplaceItems or ReplaceItemsNoErase afterwards get it. The mouse handlers and the click
        /// and hold forwarding read it on every event.
        /// </summary>
        public gsEnum.gsContainerViewModeEnum ContainerViewMode
        {
            get
            {
                return containerViewMode;
            }
            set
            {
                containerViewMode = value;
            }
        }

        private gsEnum.gsContainerViewModeEnum containerViewMode;

        /// <summary>
        /// Geometry of the picked item at mouse-down. Each move and resize is computed from these
        /// values plus the pointer's offset from OriginalPoint, never from the item's current
        /// geometry, so repeated mouse moves do not add up their clamping.
        /// </summary>
        protected double OriginalX;
        protected double OriginalY;
        protected double OriginalW;
        protected double OriginalH;

        /// <summary>
        /// Holds only the floor item; every other item is placed on the floor's own canvas.
        /// </summary>
        protected Canvas _ContentCanvas;

        //Delegados
        public delegate void ContainerViewItemClick(object sender, string CodigoItem);

        public delegate void ContainerViewItemDeleteClick(object sender, string CodigoItem);

        public delegate void ContainerViewItemHoldClick(object sender, string CodigoItem);

        /// <summary>
        /// Backing delegates for the explicit event accessors below. They are null until a handler
        /// is added, and each raise site checks for that.
        /// </summary>
        private ContainerViewItemClick ContainerViewItemClickEvent;

        private ContainerViewItemHoldClick ContainerViewItemHoldClickEvent;

        private ContainerViewItemDeleteClick ContainerViewItemDeleteClickEvent;

        //Standard Cursors
        private Cursor draganddropCursorMove;
        private Cursor draganddropCursorNo;

        // Originating Point
        private Point OriginalPoint;

        /// <summary>
        /// Becomes true once the pointer has moved past the system drag distance with the left
        /// button down in Editing mode. It is cleared on mouse-up, or when a move arrives with the
        /// left button up.
        /// </summary>
        private bool GridDragging;

        /// <summary>
        /// The setter only swaps the list reference. Unlike ReplaceItems, it does not wire item
        /// events, set their mode, detach the old visuals or arrange.
        /// </summary>
        public List<gsContainerViewItem> ContainerItems
        {
            get
            {
                return containerItems;
            }
            set
            {
                containerItems = value;
            }
        }

        /// <summary>
        /// No-op that Refresh queues on the dispatcher; the same instance is reused on each call.
        /// </summary>
        private Action EmptyDelegate = delegate () { };

        /// <summary>
        /// Black background at 30% opacity and a border of 1. The canvas created here is attached
        /// to the grid later, in InitializeLayout.
        /// </summary>
        public gsContainerView()
        {
            this.elementBorderThickness = new Thickness(1);
            this.containerItems = new List<gsContainerViewItem>();
            this._ContentCanvas = new Canvas();
            this.elementBackground = new SolidColorBrush(Colors.Black);
            this.elementBackground.Opacity = 0.3;
        }

        protected override void InitializeLayout()
        {
            base.InitializeLayout();
            // The canvas goes into the inherited _ContentGrid only after the base layout has run.
            _ContentGrid.Children.Add(_ContentCanvas);
            // The handlers are attached to this control, not to _ContentGrid. Because they use
            // tunneling preview events, they run before any item inside sees the mouse.
            this.PreviewMouseDown += _ContentGrid_PreviewMouseDown;
            this.PreviewMouseMove += _ContentGrid_PreviewMouseMove;
            this.PreviewMouseUp += _ContentGrid_PreviewMouseUp;
            _ContentGrid.AllowDrop = false;
        }

        protected override void InitializeStyle()
        {
            base.InitializeStyle();
        }

        /// <summary>
        /// Freezes Element Arrangement so the grid won't be re-rendered every time.
        /// 
        ///  USE IT WHEN YOU ARE ADDING MANY ITEMS THROUGH AddItem method, not for random
        ///  use. Be Sure to call UnFreeze() after you have added all items.
        /// 
        ///  This is for performance purpose only, but don't use it unless you need to add
        ///  or remove or replace items in a row.
        /// </summary>
        public void Freeze()
        {
            freezed = true;
        }

        /// <summary>
        /// Arranges Container and Unfreezing it
        /// </summary>
        public void UnFreeze()
        {
            freezed = false;
            // A single rebuild covers all the changes made while frozen.
            this.Arrange();
        }

        /// <summary>
        /// Wires the item's click, hold and delete notifications to this control's forwarding
        /// handlers and gives it the current mode. Adding the same instance twice subscribes it
        /// twice, so its notifications are forwarded twice.
        /// </summary>
        public void AddItem(gsContainerViewItem gi)
        {
            gi.OnContainerViewItemClick +=
                new gsContainerViewItem.ContainerViewItemClick(gi_OnContainerViewItemClick);
            gi.OnContainerViewItemHoldClick += new gsContainerViewItem.ContainerViewItemHoldClick(gi_OnContainerViewItemHoldClick);
            gi.OnContainerViewItemDeleteClick += new gsContainerViewItem.ContainerViewItemDeleteClick(gi_OnContainerViewItemDeleteClick);
            gi.ContainerViewMode = this.ContainerViewMode;
            // In Editing mode a new item that is already selected takes the selection from every
            // item in the list. In other modes the earlier selections are kept.
            if (gi.ItemSelected && this.ContainerViewMode == gsEnum.gsContainerViewModeEnum.Editing)
            {
                foreach (gsContainerViewItem tmpItem in containerItems)
                {
                    if (tmpItem.ItemSelected)
                    {
                        tmpItem.ItemSelected = false;
                    }
                }
            }
            containerItems.Add(gi);
            if (!freezed)
            {
                Arrange();
            }
        }

        /// <summary>
        /// Detaches every item from the floor's canvas and the floor from this control's canvas. It
        /// then empties the list in place, so a caller that holds the same list object sees it
        /// emptied.
        /// </summary>
        public void ClearItems()
        {
            gsContainerViewItemFloor Placa = null;

            // Finds the first item coded FLOOR. If an item with that code is not a
            // gsContainerViewItemFloor, the cast throws and the catch skips it, so the search goes
            // on.
            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    if ((containerItems[i].ItemCodigo == "FLOOR"))
                    {
                        Placa = (gsContainerViewItemFloor)containerItems[i];
                        break;
                    }
                }
                catch
                { }
            }

            // With no floor, Placa is null and each Remove through it throws. The empty catch
            // blocks absorb this, so a list without a floor is simply emptied.
            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    Placa._ContentCanvas.Children.Remove(this.containerItems[i]);
                }
                catch
                {

                }
            }
            try
            {
                this._ContentCanvas.Children.Remove(Placa);
            }
            catch
            { }
            this.containerItems.Clear();
            if (!freezed)
            {
                Arrange();
            }
        }

        /// <summary>
        /// Detaches the current visuals and empties the current list object, then adopts Nuevo by
        /// reference. From then on, changes made by the caller to Nuevo and changes made by this
        /// control to its list affect the same object.
        /// </summary>
        public void ReplaceItems(List<gsContainerViewItem> Nuevo)
        {
            gsContainerViewItemFloor Placa = null;

            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    if ((containerItems[i].ItemCodigo == "FLOOR"))
                    {
                        Placa = (gsContainerViewItemFloor)containerItems[i];
                        break;
                    }
                }
                catch
                { }
            }

            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    Placa._ContentCanvas.Children.Remove(this.containerItems[i]);
                }
                catch
                {

                }
            }
            try
            {
                this._ContentCanvas.Children.Remove(Placa);
            }
            catch
            { }
            // Clear runs on the old list before the swap, so a caller still holding that list
            // finds it empty. ReplaceItemsNoErase leaves out this step.
            this.containerItems.Clear();
            this.containerItems = Nuevo;
            foreach (gsContainerViewItem gi in this.containerItems)
            {
                gi.ContainerViewMode = this.ContainerViewMode;
                // Removing each handler first means an item that was already wired once still ends
                // with one subscription per handler. Removing a handler that was never added does
                // nothing.
                gi.OnContainerViewItemClick -= this.gi_OnContainerViewItemClick;
                gi.OnContainerViewItemHoldClick -= new gsContainerViewItem.ContainerViewItemHoldClick(gi_OnContainerViewItemHoldClick);
                gi.OnContainerViewItemDeleteClick -= new gsContainerViewItem.ContainerViewItemDeleteClick(gi_OnContainerViewItemDeleteClick);

                gi.OnContainerViewItemClick +=
                    new gsContainerViewItem.ContainerViewItemClick(gi_OnContainerViewItemClick);
                gi.OnContainerViewItemHoldClick += new gsContainerViewItem.ContainerViewItemHoldClick(gi_OnContainerViewItemHoldClick);
                gi.OnContainerViewItemDeleteClick += new gsContainerViewItem.ContainerViewItemDeleteClick(gi_OnContainerViewItemDeleteClick);
            }

            if (!freezed)
            {
                Arrange();
            }
        }

        /// <summary>
        /// Same as ReplaceItems, except that the old list keeps its contents for any caller still
        /// holding it; only its visuals are detached.
        /// </summary>
        public void ReplaceItemsNoErase(List<gsContainerViewItem> Nuevo)
        {
            gsContainerViewItemFloor Placa = null;

            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    if ((containerItems[i].ItemCodigo == "FLOOR"))
                    {
                        Placa = (gsContainerViewItemFloor)containerItems[i];
                        break;
                    }
                }
                catch
                { }
            }

            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    Placa._ContentCanvas.Children.Remove(this.containerItems[i]);
                }
                catch
                {

                }
            }
            try
            {
                this._ContentCanvas.Children.Remove(Placa);

            }
            catch
            { }
            this.containerItems = Nuevo;
            foreach (gsContainerViewItem gi in this.containerItems)
            {
                gi.ContainerViewMode = this.ContainerViewMode;
                gi.OnContainerViewItemClick -= this.gi_OnContainerViewItemClick;
                gi.OnContainerViewItemHoldClick -= new gsContainerViewItem.ContainerViewItemHoldClick(gi_OnContainerViewItemHoldClick);
                gi.OnContainerViewItemDeleteClick -= new gsContainerViewItem.ContainerViewItemDeleteClick(gi_OnContainerViewItemDeleteClick);

                gi.OnContainerViewItemClick +=
                    new gsContainerViewItem.ContainerViewItemClick(gi_OnContainerViewItemClick);
                gi.OnContainerViewItemHoldClick += new gsContainerViewItem.ContainerViewItemHoldClick(gi_OnContainerViewItemHoldClick);
                gi.OnContainerViewItemDeleteClick += new gsContainerViewItem.ContainerViewItemDeleteClick(gi_OnContainerViewItemDeleteClick);
            }

            if (!freezed)
            {
                Arrange();
            }
        }

        /// <summary>
        /// Takes one item out of the list and out of the visuals. Removing the floor also detaches
        /// every item from it and takes it off this control's canvas, and the Arrange that follows
        /// then uses the next FLOOR item in the list, if there is one.
        /// </summary>
        public void RemoveItem(gsContainerViewItem gi)
        {
            gsContainerViewItemFloor Placa = null;

            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    if ((containerItems[i].ItemCodigo == "FLOOR"))
                    {
                        Placa = (gsContainerViewItemFloor)containerItems[i];
                        break;
                    }
                }
                catch
                { }

            }

            // IndexOf keeps the canvas untouched when gi was never placed on the floor, for
            // example the floor itself, or an item added while frozen.
            if (Placa != null && Placa._ContentCanvas.Children.IndexOf(gi) >= 0)
            {
                Placa._ContentCanvas.Children.Remove(gi);
            }
            // Compared by reference, so a different FLOOR-coded item does not count as the floor
            // currently shown.
            if (Placa != null && ReferenceEquals(Placa, gi))
            {
                foreach (gsContainerViewItem tmpItem in containerItems)
                {
                    Placa._ContentCanvas.Children.Remove(tmpItem);
                }
                this._ContentCanvas.Children.Remove(Placa);
            }
            // Remove does nothing if gi is not in the list; the visuals are still rebuilt unless
            // frozen.
            containerItems.Remove(gi);
            if (!freezed)
            {
                Arrange();
            }
        }

        public void SelectItem(gsContainerView gi)
        {
        }

        // Events
        public event ContainerViewItemClick OnContainerViewItemClick
        {
            add
            {
                ContainerViewItemClickEvent += value;
            }
            remove
            {
                ContainerViewItemClickEvent -= value;
            }
        }

        /// <summary>
        /// Raised with the item, not this control, as sender. The point reported by the item is not
        /// passed on.
        /// </summary>
        public event ContainerViewItemHoldClick OnContainerViewItemHoldClick
        {
            add
            {
                this.ContainerViewItemHoldClickEvent += value;
            }
            remove
            {
                this.ContainerViewItemHoldClickEvent -= value;
            }
        }

        /// <summary>
        /// Unlike the click and hold events, raised with this control as sender.
        /// </summary>
        public event ContainerViewItemDeleteClick OnContainerViewItemDeleteClick
        {
            add
            {
                ContainerViewItemDeleteClickEvent += value;
            }
            remove
            {
                ContainerViewItemDeleteClickEvent -= value;
            }
        }

        /// <summary>
        /// Forwards in every mode and leaves the selection unchanged.
        /// </summary>
        private void gi_OnContainerViewItemDeleteClick(object sender, string CodigoItem)
        {
            if (this.ContainerViewItemDeleteClickEvent != null)
            {
                this.ContainerViewItemDeleteClickEvent(this, CodigoItem);
            }
        }

        /// <summary>
        /// In Moving, Normal and Editing the handling is the same: the sender becomes the only
        /// selected item and the hold is forwarded. In any other mode nothing happens. The sender
        /// must be a gsContainerViewItem, or the cast throws.
        /// </summary>
        private void gi_OnContainerViewItemHoldClick(object sender, string CodigoItem, Point thePoint)
        {
            gsContainerViewItem Uheshi;
            switch (this.ContainerViewMode)
            {
                case gsEnum.gsContainerViewModeEnum.Moving:
                case gsEnum.gsContainerViewModeEnum.Normal:
                    Uheshi = (gsContainerViewItem)sender;
                    // Items are matched by ItemCodigo, so another item with the sender's code
                    // keeps whatever selection it had. If no item in the list has the sender's
                    // code, every listed item is deselected and the sender is not selected.
                    foreach (gsContainerViewItem gi in containerItems)
                    {
                        if (gi.ItemCodigo == Uheshi.ItemCodigo)
                        {
                            Uheshi.ItemSelected = true;
                        }
                        else
                        {
                            if (gi.ItemSelected)
                            {
                                gi.ItemSelected = false;
                            }
                        }
                    }
                    if (ContainerViewItemHoldClickEvent != null)
                        this.ContainerViewItemHoldClickEvent(sender, CodigoItem);
                    break;
                case gsEnum.gsContainerViewModeEnum.Editing:
                    Uheshi = (gsContainerViewItem)sender;
                    foreach (gsContainerViewItem gi in containerItems)
                    {
                        if (gi.ItemCodigo == Uheshi.ItemCodigo)
                        {
                            Uheshi.ItemSelected = true;
                        }
                        else
                        {
                            if (gi.ItemSelected)
                            {
                                gi.ItemSelected = false;
                            }
                        }
                    }
                    if (ContainerViewItemHoldClickEvent != null)
                        this.ContainerViewItemHoldClickEvent(sender, CodigoItem);
                    break;
            }
        }

        /// <summary>
        /// Same selection rule and the same modes as the hold handler. The click is forwarded with
        /// the item as sender.
        /// </summary>
        private void gi_OnContainerViewItemClick(object sender, string CodigoItem)
        {
            gsContainerViewItem Uheshi;
            switch (this.ContainerViewMode)
            {
                case gsEnum.gsContainerViewModeEnum.Moving:
                case gsEnum.gsContainerViewModeEnum.Normal:
                    Uheshi = (gsContainerViewItem)sender;
                    foreach (gsContainerViewItem gi in containerItems)
                    {
                        if (gi.ItemCodigo == Uheshi.ItemCodigo)
                        {
                            Uheshi.ItemSelected = true;
                        }
                        else
                        {
                            if (gi.ItemSelected)
                            {
                                gi.ItemSelected = false;
                            }
                        }
                    }
                    if (this.ContainerViewItemClickEvent != null)
                        this.ContainerViewItemClickEvent(sender, CodigoItem);
                    break;
                case gsEnum.gsContainerViewModeEnum.Editing:
                    Uheshi = (gsContainerViewItem)sender;
                    foreach (gsContainerViewItem gi in containerItems)
                    {
                        if (gi.ItemCodigo == Uheshi.ItemCodigo)
                        {
                            Uheshi.ItemSelected = true;
                        }
                        else
                        {
                            if (gi.ItemSelected)
                            {
                                gi.ItemSelected = false;
                            }
                        }
                    }
                    if (this.ContainerViewItemClickEvent != null)
                        this.ContainerViewItemClickEvent(sender, CodigoItem);
                    break;
            }
        }

        /// <summary>
        /// Manually arrange container elements
        /// </summary>
        public void Arrange()
        {
            ArrangeItems();
        }

        //Re-arranges items
        public void ArrangeItems()
        {
            // Rebuilds the visual tree from the list. It detaches every item from the floor and
            // the floor from this canvas, then re-adds the floor and each non-floor item in list
            // order, so later items are drawn over earlier ones. Without a FLOOR item nothing is
            // re-added.
            gsContainerViewItemFloor Placa = null;

            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    if ((containerItems[i].ItemCodigo == "FLOOR"))
                    {
                        Placa = (gsContainerViewItemFloor)containerItems[i];
                        break;
                    }
                }
                catch
                { }
            }
            // Everything is detached first so that the Add calls below can succeed, since WPF
            // refuses to add an element that already has a parent.
            for (int i = 0; i < containerItems.Count; i++)
            {
                try
                {
                    if (Placa != null)
                    { Placa._ContentCanvas.Children.Remove(this.containerItems[i]); }
                }
                catch
                {

                }
            }
            try
            {
                if (Placa != null)
                { this._ContentCanvas.Children.Remove(Placa); }
            }
            catch
            { }
            if (Placa != null)
            {
                this._ContentCanvas.Children.Add(Placa);

                for (int i = 0; i < containerItems.Count; i++)
                {
                    try
                    {
                        if ((containerItems[i].ItemCodigo != "FLOOR"))
                        {
                            Placa._ContentCanvas.Children.Add(containerItems[i]);
                            // Places the item on the floor's canvas at its stored ItemXPos and
                            // ItemYPos.
                            PosicionaLeftTop(containerItems[i], containerItems[i].ItemXPos, containerItems[i].ItemYPos);
                        }
                    }
                    catch
                    { }
                }
            }
        }

        // Event Handling
        private void _ContentGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Outside Editing the event is left unhandled. In Editing, a move with the left button
            // down first has to pass the system drag distance from OriginalPoint; the moves after
            // that move or resize MovingElement, depending on the handle recorded at mouse-down.
            if (ContainerViewMode == gsEnum.gsContainerViewModeEnum.Editing)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point p = e.GetPosition(_ContentGrid);
                    // Crossing the threshold only switches into dragging; this move itself does
                    // not reposition the item. For example, with a minimum drag distance of 4 and
                    // a press at X 100, a pointer at 103 changes nothing, and at 105 dragging
                    // starts.
                    if (!GridDragging)
                    {
                        if ((ContainerViewMode == gsEnum.gsContainerViewModeEnum.Editing) &&
                            (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) &&
                            ((Math.Abs(p.X - OriginalPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                            (Math.Abs(p.Y - OriginalPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                            ))
                        {
                            // A press on empty space leaves MovingElement null. Dragging is still
                            // entered, but nothing moves.
                            if (MovingElement != null)
                            {
                                MovingElement.IsMoving = true;
                            }
                            GridDragging = true;
                        }
                    }
                    else
                    {
                        if (MovingElement != null)
                        {
                            switch (MovingExtender)
                            {
                                case gsContainerViewItem.Extender.NONE:
                                    MoveElement(p);
                                    break;
                                case gsContainerViewItem.Extender.TL:
                                    MoveExpanderTL(p);
                                    break;
                                case gsContainerViewItem.Extender.TC:
                                    MoveExpanderTC(p);
                                    break;
                                case gsContainerViewItem.Extender.TR:
                                    MoveExpanderTR(p);
                                    break;
                                case gsContainerViewItem.Extender.CL:
                                    MoveExpanderCL(p);
                                    break;
                                case gsContainerViewItem.Extender.CR:
                                    MoveExpanderCR(p);
                                    break;
                                case gsContainerViewItem.Extender.BL:
                                    MoveExpanderBL(p);
                                    break;
                                case gsContainerViewItem.Extender.BC:
                                    MoveExpanderBC(p);
                                    break;
                                case gsContainerViewItem.Extender.BR:
                                    MoveExpanderBR(p);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // A move with the left button up also ends dragging, so the next press has to
                    // pass the drag threshold again.
                    if (GridDragging)
                    {
                        GridDragging = false;
                    }
                }
                // In Editing the event is marked handled, so the items' ordinary handlers for it
                // do not run.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        //Moves Element
        protected void MoveElement(Point position)
        {
            // The new position is the stored position plus the pointer offset, clamped to the
            // parent canvas: first to 0, then so the right and bottom edges stay inside. For
            // example, OriginalX 50, OriginalPoint.X 100 and pointer X 30 give 50 − 70 = −20,
            // which is clamped to 0. The right clamp runs last, so an item wider than the canvas
            // ends at a negative X. The parent must be a Canvas, or the cast throws.
            double X, Y;
            X = OriginalX + (position.X - OriginalPoint.X);
            Y = OriginalY + (position.Y - OriginalPoint.Y);
            if (X < 0)
            {
                X = 0;
            }
            if (Y < 0)
            {
                Y = 0;
            }
            if (X + MovingElement.ItemWidth > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                X = ((Canvas)(MovingElement.Parent)).ActualWidth - MovingElement.ItemWidth;
            }
            if (Y + MovingElement.ItemHeight > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                Y = ((Canvas)(MovingElement.Parent)).ActualHeight - MovingElement.ItemHeight;
            }
            // Unlike the resize methods, a move writes the result back to ItemXPos and ItemYPos
            // before repositioning.
            MovingElement.ItemXPos = X;
            MovingElement.ItemYPos = Y;
            MovingElement.Reposiciona(MovingElement.ItemXPos, MovingElement.ItemYPos);
        }

        //Moves Expander Top Left
        protected void MoveExpanderTL(Point position)
        {
            // The left and top edges follow the pointer while the right and bottom edges stay
            // fixed. When X falls below 0, the overshoot dX is added to W so the right edge does
            // not shift. For example, OriginalX 20, OriginalW 100 and a pointer 50 to the left
            // give X −30, so dX is −30, X is 0 and W = 100 + 50 − 30 = 120, which keeps the right
            // edge at 120. A size below 10 is raised to 10, and X or Y is recomputed from the
            // fixed far edge. This handle has no right or bottom clamp to the canvas.
            double dX = 0, dY = 0, X, Y, W, H;
            X = OriginalX + (position.X - OriginalPoint.X);
            Y = OriginalY + (position.Y - OriginalPoint.Y);
            if (X < 0)
            {
                dX = X;
                X = 0;
            }
            if (Y < 0)
            {
                dY = Y;
                Y = 0;
            }
            W = OriginalW + (OriginalPoint.X - position.X) + dX;
            H = OriginalH + (OriginalPoint.Y - position.Y) + dY;
            if (W < 10)
            {
                W = 10;
                X = OriginalX + OriginalW - W;
            }
            if (H < 10)
            {
                H = 10;
                Y = OriginalY + OriginalH - H;
            }
            // The resize methods only pass the geometry to Reposiciona; they do not set ItemXPos,
            // ItemYPos, ItemWidth or ItemHeight here.
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Top Center
        protected void MoveExpanderTC(Point position)
        {
            // Only the top edge follows the pointer; X and W come from the stored values. The top
            // clamp and the 10-unit minimum work as for the top-left handle, and there is no
            // canvas clamp at the bottom.
            double dY = 0, X, Y, W, H;
            X = OriginalX;
            Y = OriginalY + (position.Y - OriginalPoint.Y);
            if (X < 0)
            {
                X = 0;
            }
            if (Y < 0)
            {
                dY = Y;
                Y = 0;
            }
            W = OriginalW;
            H = OriginalH + (OriginalPoint.Y - position.Y) + dY;
            if (W < 10)
            {
                W = 10;
                X = OriginalX + OriginalW - W;
            }
            if (H < 10)
            {
                H = 10;
                Y = OriginalY + OriginalH - H;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Top Right
        protected void MoveExpanderTR(Point position)
        {
            // The top edge follows the pointer as for the top-center handle, and the width grows
            // with the pointer's horizontal offset while the left edge stays fixed. The 10 minimum
            // is applied before the canvas clamp, so the canvas clamp decides last. For example,
            // OriginalX 300, OriginalW 100 and a pointer 80 to the right on a 450-wide canvas give
            // W 180; since 480 > 450, W becomes 150.
            double dX = 0, dY = 0, X, Y, W, H;
            X = OriginalX;
            Y = OriginalY + (position.Y - OriginalPoint.Y);
            if (X < 0)
            {
                dX = X;
                X = 0;
            }
            if (Y < 0)
            {
                dY = Y;
                Y = 0;
            }
            W = OriginalW - (OriginalPoint.X - position.X) + dX;
            H = OriginalH + (OriginalPoint.Y - position.Y) + dY;
            if (W < 10)
            {
                W = 10;
            }
            if (H < 10)
            {
                H = 10;
                Y = OriginalY + OriginalH - H;
            }
            if (X + W > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                W = ((Canvas)(MovingElement.Parent)).ActualWidth - X;
            }
            if (Y + H > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                H = ((Canvas)(MovingElement.Parent)).ActualHeight - Y;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Center Left
        protected void MoveExpanderCL(Point position)
        {
            // The left edge follows the pointer while the right edge stays fixed, using the same
            // overshoot and 10-minimum rules as the top-left handle. The height is kept, and then
            // the width and height are clamped to the parent canvas.
            double dX = 0, X, Y, W, H;
            X = OriginalX + (position.X - OriginalPoint.X);
            Y = OriginalY;
            if (X < 0)
            {
                dX = X;
                X = 0;
            }
            if (Y < 0)
            {
                Y = 0;
            }
            W = OriginalW + (OriginalPoint.X - position.X) + dX;
            H = OriginalH;
            if (W < 10)
            {
                W = 10;
                X = OriginalX + OriginalW - W;
            }
            if (H < 10)
            {
                H = 10;
            }
            if (X + W > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                W = ((Canvas)(MovingElement.Parent)).ActualWidth - X;
            }
            if (Y + H > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                H = ((Canvas)(MovingElement.Parent)).ActualHeight - Y;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Center Right
        protected void MoveExpanderCR(Point position)
        {
            // The right edge follows the pointer: W = OriginalW plus the horizontal pointer
            // offset. For example, with OriginalW 100, a pointer 30 to the left gives 70, and 95
            // to the left gives 5, which is raised to 10. W is then cut so that X + W stays within
            // the canvas width.
            double dX = 0, X, Y, W, H;
            X = OriginalX;
            Y = OriginalY;
            if (X < 0)
            {
                dX = X;
                X = 0;
            }
            if (Y < 0)
            {
                Y = 0;
            }
            W = OriginalW - (OriginalPoint.X - position.X) + dX;
            H = OriginalH;
            if (W < 10)
            {
                W = 10;
            }
            if (H < 10)
            {
                H = 10;
            }
            if (X + W > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                W = ((Canvas)(MovingElement.Parent)).ActualWidth - X;
            }
            if (Y + H > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                H = ((Canvas)(MovingElement.Parent)).ActualHeight - Y;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Bottom Left
        protected void MoveExpanderBL(Point position)
        {
            // The left edge works as for the center-left handle, and the bottom edge follows the
            // pointer: H = OriginalH plus the vertical pointer offset. Both sizes are then held at
            // 10 or more and cut to fit the canvas.
            double dX = 0, dY = 0, X, Y, W, H;
            X = OriginalX + (position.X - OriginalPoint.X);
            Y = OriginalY;
            if (X < 0)
            {
                dX = X;
                X = 0;
            }
            if (Y < 0)
            {
                dY = Y;
                Y = 0;
            }
            W = OriginalW + (OriginalPoint.X - position.X) + dX;
            H = OriginalH - (OriginalPoint.Y - position.Y) + dY;
            if (W < 10)
            {
                W = 10;
                X = OriginalX + OriginalW - W;
            }
            if (H < 10)
            {
                H = 10;
            }
            if (X + W > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                W = ((Canvas)(MovingElement.Parent)).ActualWidth - X;
            }
            if (Y + H > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                H = ((Canvas)(MovingElement.Parent)).ActualHeight - Y;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Bottom Center
        protected void MoveExpanderBC(Point position)
        {
            // Only the bottom edge follows the pointer. H is raised to at least 10 and then cut so
            // that Y + H stays within the canvas height.
            double dY = 0, X, Y, W, H;
            X = OriginalX;
            Y = OriginalY;
            if (X < 0)
            {
                X = 0;
            }
            if (Y < 0)
            {
                dY = Y;
                Y = 0;
            }
            W = OriginalW;
            H = OriginalH - (OriginalPoint.Y - position.Y) + dY;
            if (W < 10)
            {
                W = 10;
            }
            if (H < 10)
            {
                H = 10;
            }
            if (X + W > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                W = ((Canvas)(MovingElement.Parent)).ActualWidth - X;
            }
            if (Y + H > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                H = ((Canvas)(MovingElement.Parent)).ActualHeight - Y;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        //Moves Expander Bottom Right
        protected void MoveExpanderBR(Point position)
        {
            // The right and bottom edges follow the pointer while the top-left corner stays at the
            // stored position. Each size is held at 10 or more and then cut to fit the canvas.
            double dX = 0, dY = 0, X, Y, W, H;
            X = OriginalX;
            Y = OriginalY;
            if (X < 0)
            {
                dX = X;
                X = 0;
            }
            if (Y < 0)
            {
                dY = Y;
                Y = 0;
            }
            W = OriginalW - (OriginalPoint.X - position.X) + dX;
            H = OriginalH - (OriginalPoint.Y - position.Y) + dY;
            if (W < 10)
            {
                W = 10;
            }
            if (H < 10)
            {
                H = 10;
            }
            if (X + W > ((Canvas)(MovingElement.Parent)).ActualWidth)
            {
                W = ((Canvas)(MovingElement.Parent)).ActualWidth - X;
            }
            if (Y + H > ((Canvas)(MovingElement.Parent)).ActualHeight)
            {
                H = ((Canvas)(MovingElement.Parent)).ActualHeight - Y;
            }
            MovingElement.Reposiciona(X, Y, W, H);
        }

        // Gets the container item currently under the mouse
        private void GetGridColumnAndRow(Grid grid, Point p, out gsContainerViewItem retorno)
        {
            // The first item reporting IsMouseOver is taken, and any later hovered item not coded
            // FLOOR replaces it. The result is the last hovered non-floor item in list order, or
            // the floor if nothing else is hovered. For example, with the list [FLOOR, A, B] and
            // FLOOR and B hovered, the result is first FLOOR, then B. The grid and p arguments are
            // not used.
            retorno = null;

            foreach (gsContainerViewItem tmpItem in containerItems)
            {
                if (tmpItem.IsMouseOver && (retorno == null || tmpItem.ItemCodigo != "FLOOR"))
                {
                    retorno = tmpItem;
                }
            }


        }

        /// <summary>
        /// In Editing, records the press point relative to _ContentGrid, picks the item under the
        /// pointer, stores its handle and geometry for the move handler, and makes it the only
        /// selected item, matched by ItemCodigo. Any mouse button starts this, not only the left
        /// one.
        /// </summary>
        private void _ContentGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ContainerViewMode == gsEnum.gsContainerViewModeEnum.Editing)
            {
                OriginalPoint = e.GetPosition(_ContentGrid);
                Point p = e.GetPosition(_ContentGrid);
                // Get the moving element from the grid
                GetGridColumnAndRow(_ContentGrid, p, out MovingElement);
                // Check if we got a valid element
                if (MovingElement != null)
                {
                    // Reports which resize handle, if any, is under the pointer; NONE leads to a
                    // plain move in the move handler.
                    MovingExtender = MovingElement.IsMouseOverExtenders();
                    OriginalX = MovingElement.ItemXPos;
                    OriginalY = MovingElement.ItemYPos;
                    OriginalW = MovingElement.ItemWidth;
                    OriginalH = MovingElement.ItemHeight;
                    foreach (gsContainerViewItem gi in containerItems)
                    {
                        if (gi.ItemCodigo == MovingElement.ItemCodigo)
                        {
                            MovingElement.ItemSelected = true;
                        }
                        else
                        {
                            if (gi.ItemSelected)
                            {
                                gi.ItemSelected = false;
                            }
                        }
                    }
                }
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Ends dragging and clears IsMoving, but MovingElement and the stored geometry remain
        /// until the next press. Outside Editing the event is passed on unhandled.
        /// </summary>
        private void _ContentGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ContainerViewMode == gsEnum.gsContainerViewModeEnum.Editing)
            {
                GridDragging = false;
                if (MovingElement != null)
                {
                    MovingElement.IsMoving = false;
                }
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Invoke blocks until the empty delegate runs at Render priority, so queued dispatcher
        /// work of higher priority is processed before it returns.
        /// </summary>
        public void Refresh()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
