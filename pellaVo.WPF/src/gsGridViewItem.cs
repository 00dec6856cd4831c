/*
 * A selectable grid item that shows a bordered canvas and reacts to clicks, long presses and state
 * changes. Changing selection, drag state, count, deleting or enabled state calls RenderImage,
 * which picks one virtual RenderImage method to recolor the border, but only after InitializeStyle
 * has set StyleInitialized. A left press arms a click and, when TrackHoldClick is on, a 500 ms
 * timer. Releasing before the timer fires raises OnButtonsGridItemsClick with ItemCodigo; if the
 * timer fires first, the click is cancelled and a chain of scale animations ends by raising
 * OnButtonsGridItemsHoldClick with the pointer position. Subclasses hook in through the empty
 * virtual Set methods and the RenderImage overrides.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Data;

namespace pellaVo.WPF
{
    public class gsGridViewItem : gsBaseGrid
    {
        public enum DragStateEnum
        {
            Normal = 0,
            Drag = 1
        }

        public enum VisualMouseStateEnum
        {
            Normal = 0,
            Hover
        }


        #region " Propiedades "
        /// <summary>
        /// Hover while the pressed look is showing; mouse-up and mouse-leave play the release
        /// animation only when it is not Normal.
        /// </summary>
        protected VisualMouseStateEnum visualMouseState = VisualMouseStateEnum.Normal;
        protected gsEnum.ButtonsGridModeEnum gridViewMode;

        public gsEnum.ButtonsGridModeEnum GridViewMode {
            get {
                return gridViewMode;
            }
            set {
                // SetGridViewMode is a hook for subclasses; the mode also decides in RenderImage
                // whether a selected item gets the selected look.
                gridViewMode = value;
                SetGridViewMode();
            }
        }

        protected virtual void SetGridViewMode() {
            
        }

        protected DragStateEnum dragState = DragStateEnum.Normal;

        public DragStateEnum DragState {
            get {
                return dragState;
            }
            set {
                if (dragState != value) {
                    // Only a real change re-renders, and RenderImage does nothing until
                    // StyleInitialized is set.
                    dragState = value;
                    RenderImage();
                }
            }
        }

        protected string itemText;

        public string ItemText {
            get {
                return itemText;
            }
            set {
                itemText = value;
                SetText();
            }
        }

        protected virtual void SetText() {
            
        }

        protected int itemOrder = 0;

        public int ItemOrder {
            get {
                return itemOrder;
            }
            set {
                itemOrder = value;
                // ZIndex follows the order, so among siblings in the same panel a higher ItemOrder
                // draws on top; an item with order 3 covers one with order 2 where they overlap.
                SetValue(Canvas.ZIndexProperty, value);
                SetLineaOrder();
            }
        }

        protected virtual void SetLineaOrder() {
            
        }

        protected bool itemSelected = false;
        public bool ItemSelected {
            get {
                return itemSelected;
            }
            set {
                if (itemSelected != value) {
                    itemSelected = value;
                    RenderImage();
                }
            }
        }

        protected decimal itemCount = 0;
        public decimal ItemCount {
            get {
                return itemCount;
            }
            set {
                if (itemCount != value) {
                    itemCount = value;
                    RenderImage();
                }
            }
        }

        protected double internalWidth;
        public double InternalWidth {
            get {
                return internalWidth;
            }
        }

        protected double internalHeight;
        public double InternalHeight {
            get {
                return internalHeight;
            }
        }

        public DataRow Row = null;

        protected gsEnum.gsButtonGridState itemState;
        protected gsEnum.gsButtonGridRender itemRender;

        protected bool itemSelectable;

        protected bool prepared = false;

        protected string itemCodigo;

        public string ItemCodigo {
            get { return itemCodigo; }
            set { itemCodigo = value; }
        }

        private System.Drawing.Bitmap dragDropImage;

        /// <summary>
        /// When false, a press starts no hold timer, so only plain clicks are raised.
        /// </summary>
        public bool TrackHoldClick {
            get { return trackHoldClick; }
            set { trackHoldClick = value; }
        }
        protected bool trackHoldClick = true;

        public System.Drawing.Bitmap DragDropImage {
            get {
                // Measures with unlimited space so the border's DesiredSize is current, then
                // renders the border at 70% opacity; the old opacity is restored right after
                // rendering.
                Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                double oldOpacity = _ContentBorder.Opacity;
                _ContentBorder.Opacity = 0.7;
                // Pixel size and DPI are both scaled by the gsScreen factors: a 100x40 border with
                // both factors at 1.25 becomes a 125x50 bitmap at 120 DPI.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)(_ContentBorder.DesiredSize.Width * gsScreen.xFactor), (int)(_ContentBorder.DesiredSize.Height * gsScreen.yFactor), 96 * gsScreen.xFactor, 96 * gsScreen.yFactor, PixelFormats.Pbgra32);
                bmp.Render(_ContentBorder);
                _ContentBorder.Opacity = oldOpacity;

                // The WPF bitmap becomes a System.Drawing.Bitmap by a PNG round trip in memory;
                // copying the decoded image into a new Bitmap lets the stream be closed, since a
                // Bitmap built from a stream needs that stream to stay open.
                PngBitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bmp));
                MemoryStream memStream = new MemoryStream();
                enc.Save(memStream);
                memStream.Position = 0;

                using (System.Drawing.Bitmap streamBitmap = new System.Drawing.Bitmap(memStream)) {
                    dragDropImage = new System.Drawing.Bitmap(streamBitmap);
                }
                memStream.Close();
                memStream.Dispose();

                // Each read builds a new Bitmap and stores it in the backing field, replacing what
                // the setter or an earlier read left there.
                return dragDropImage;
            }
            set {
                dragDropImage = value;
            }
        }

        private Storyboard storyboard_in;
        private Storyboard storyboard_out;

        /// <summary>
        /// Takes the place of the base class's grid as the border's child (see InitializeLayout);
        /// ArrangeChildElements sizes it to fit inside the border.
        /// </summary>
        protected Canvas _ContentCanvas;

        #endregion

        #region " Estilos "
        /// <summary>
        /// Set by InitializeStyle; RenderImage does nothing until then, so state setters used
        /// earlier only store their values.
        /// </summary>
        protected bool StyleInitialized = false;
        #endregion

        #region " DragSource "

        
        private bool deleting = false;
        public bool Deleting {
            get {
                return deleting;
            }
            set {
                if (deleting != value) {
                    deleting = value;
                    RenderImage();
                }
            }
        }
        #endregion

        #region " Eventos Item Properties Changed "
        private ButtonsGridItemsPropertiesChanged ButtonsGridItemsPropertiesChangedEvent;
        public delegate void ButtonsGridItemsPropertiesChanged(object sender, int ButtonID);
        #endregion

        #region " Eventos Item Click "
        /// <summary>
        /// Each of these flags guards one animation completion handler: it is reset when its
        /// animation starts and set by the handler's first run. The same animation drives both
        /// ScaleX and ScaleY, so its Completed handler can be raised more than once.
        /// </summary>
        private bool _Completed = false;
        private bool _Completed1 = false;
        private bool _Completed2 = false;
        private bool _Completed3 = false;
        public delegate void ButtonsGridItemsClick(object sender, string ButtonCodigo);
        private ButtonsGridItemsClick ButtonsGridItemsClickEvent;
        #endregion

        #region " Eventos Item HoldClick "
        public delegate void ButtonsGridItemsHoldClick(object sender, string ButtonCodigo, Point thePoint);
        public event ButtonsGridItemsHoldClick OnButtonsGridItemsHoldClick;
        #endregion

        #region " Constructor "
        /// <summary>
        /// A System.Threading.Timer, so Tick runs on a thread-pool thread rather than the UI
        /// thread; a new one is created on each press and disposed on release, on leave or when it
        /// fires.
        /// </summary>
        private System.Threading.Timer holdTimer;

        public gsGridViewItem() : base() {
            // Items start with a transparent background instead of the base class's gradient.
            elementBackground = new SolidColorBrush(Colors.Transparent);

            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsGridViewItem_IsEnabledChanged);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(gsGridViewItem_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(gsGridViewItem_MouseLeftButtonUp);

            // GetType().Name is the runtime type's name, so only those two exact subclasses get
            // RemoveDoubleClickBehaviour attached, and a further subclass of either does not.
            switch (this.GetType().Name) {
                case "gsGridViewItemCommand":
                    RemoveDoubleClickBehaviour.Attach(this);
                    break;
                case "gsGridViewItemCommandV2":
                    RemoveDoubleClickBehaviour.Attach(this);
                    break;
            }

            // Created here, but it becomes the border's child only in InitializeLayout.
            _ContentCanvas = new Canvas();
        }

        void gsGridViewItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            RenderImage();
        }

        public gsGridViewItem(gsGridViewItem org) : this() {
            // Copies state fields directly, bypassing the setters, so there is no RenderImage call
            // or ZIndex update; ItemCodigo, GridViewMode and DragState are not copied, and Row is
            // shared with the source item.
            itemOrder = org.itemOrder;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            itemText = org.itemText;
            Row = org.Row;
            prepared = false;
        }

        protected override void InitializeLayout() {
            base.InitializeLayout();
            // Replaces the child set by the base, so the border holds _ContentCanvas and the
            // base's _ContentGrid stays out of the tree.
            _ContentBorder.Child = _ContentCanvas;
        }

        public override void EndInit() {
            base.EndInit();
            // Captures the declared Width and Height once initialization has finished; they are
            // NaN if none were set.
            internalWidth = this.Width;
            internalHeight = this.Height;
        }

        protected override void InitializeStyle() {
            base.InitializeStyle();
            // Set even when the base did nothing because EndInit had not run yet, so an early
            // style setter call also enables RenderImage.
            StyleInitialized = true;
        }

        #endregion
        
        #region " Services "
        protected virtual void ArrangeChildElements() {
            try {
                // Both sizes subtract the left border thickness twice, so a 100x60 border of
                // thickness 2 gives a 96x56 canvas; a negative result throws, the exception is
                // swallowed and the canvas keeps its old size.
                _ContentCanvas.Width = _ContentBorder.Width - (ElementBorderThickness.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (ElementBorderThickness.Left * 2);
            }
            catch {

            }
        }

        public event ButtonsGridItemsPropertiesChanged OnButtonGridPropertiesChanged {
            add {
                ButtonsGridItemsPropertiesChangedEvent += value;
            }
            remove {
                ButtonsGridItemsPropertiesChangedEvent -= value;
            }
        }

        protected virtual void RenderImage() {
            // Disabled wins over every other state. A Drag state draws the dragging look, and in
            // the Normal drag state an unselected item draws unselected. A selected item gets the
            // selected look only in Selection or SelectionONEPLUS mode and the normal look
            // otherwise.
            if (StyleInitialized) {
                if (this.IsEnabled == true) {
                    switch (dragState) {
                        case DragStateEnum.Normal:
                            if (itemSelected) {
                                switch (GridViewMode) {
                                    case gsEnum.ButtonsGridModeEnum.Selection:
                                        RenderImageSelected();
                                        break;
                                    case gsEnum.ButtonsGridModeEnum.SelectionONEPLUS:
                                        RenderImageSelected();
                                        break;
                                    default:
                                        RenderImageNormal();
                                        break;
                                }

                            }
                            else {
                                RenderImageUnselected();
                            }
                            break;
                        case DragStateEnum.Drag:
                            RenderImageDragging();
                            break;
                    }
                }
                else {
                    RenderImageDisabled();
                }
            }
        }

        protected virtual void RenderImageUnselected() {
            // The default looks only recolor the border (gray, white, orange, green, gray);
            // subclasses override them to draw more.
            _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
        }

        protected virtual void RenderImageNormal() {
            _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
        }

        protected virtual void RenderImageSelected() {
            _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Orange);
        }

        protected virtual void RenderImageDragging() {
            _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);
        }

        protected virtual void RenderImageDisabled() {
            _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
        }

        protected virtual void RenderImageTrimmed() {

        }
        #endregion

        #region " Eventos "
        private Action EmptyDelegate = delegate() { };

        public void Refresh() {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }
        #endregion

        #region " Mouse "
        private bool Completed = true;

        public void gsGridViewItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Arms the click that mouse-up will raise; a fired hold timer or a mouse-leave sets
            // this back to true first.
            Completed = false;
            if (trackHoldClick) {
                // Fires once after 500 ms and never repeats, because the period is Infinite.
                holdTimer = new System.Threading.Timer(Tick, "Tick....", 500, System.Threading.Timeout.Infinite);
            }
            SetStyleSelected();
            base.OnMouseLeftButtonDown(e);
            // Marking the event handled stops it from bubbling on to parent elements.
            e.Handled = true;
        }

        public void gsGridViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (trackHoldClick) {
                try {
                    if (holdTimer != null) {
                        holdTimer.Dispose();
                        holdTimer = null;
                    }
                }
                catch {

                }
            }
            // The release animation plays only while the pressed look is showing; after a hold,
            // SetStyleHoldSelectedNormal has already set the state back to Normal.
            if (visualMouseState != VisualMouseStateEnum.Normal) {
                SetStyleNormal();
            }

            // A click is raised only for a press that was neither turned into a hold nor cancelled
            // by leaving the item.
            if (!Completed) {
                ItemClick();
                Completed = true;
            }
            base.OnMouseLeftButtonUp(e);
            e.Handled = true;
        }
        #endregion

        #region " Mouse Leave "
        protected override void OnMouseLeave(MouseEventArgs e) {
            if (trackHoldClick) {
                try {
                    if (holdTimer != null) {
                        holdTimer.Dispose();
                        holdTimer = null;
                    }
                }
                catch {

                }
            }
            // Leaving cancels the pending click as well as the hold timer, so releasing outside
            // the item raises nothing.
            Completed = true;
            if (visualMouseState != VisualMouseStateEnum.Normal) {
                SetStyleNormal();
            }
            base.OnMouseLeave(e);
            e.Handled = true;

        }
        #endregion

        #region " Click Hold "
        private void Tick(object data) {
            // Runs on the timer thread. It cancels the pending click and disposes the timer there,
            // then queues the hold animation on the dispatcher, because the visuals may only be
            // changed on the UI thread.
            Completed = true;
            try {
                if (holdTimer != null) {
                    holdTimer.Dispose();
                }
                holdTimer = null;
            }
            catch {

            }
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                                   new Action(() => {
                                       SetStyleHoldSelectedNormal();
                                   })
                                  );
        }
        #endregion

        #region " Styles "

        #region " Selected "
        protected virtual void SetStyleSelected() {
            // Pressed look: orange border, the SetStyleClick hook, then a 100 ms shrink of the
            // whole item from scale 1 to 0.95. With GraphicGoodies off, the completion handler
            // runs at once instead.
            visualMouseState = VisualMouseStateEnum.Hover;

            _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            SetStyleClick();
            _Completed3 = false;

            // 1.- Creas una instancia de DoubleAnimation con parámetros de transición.
            if (gsCore.GraphicGoodies == false) {
                annSize_Completed3(null, null);
                return;
            }
            DoubleAnimation annSize = new DoubleAnimation();
            annSize.Completed += new EventHandler(annSize_Completed3);
            annSize.From = 1;

            if (gsCore.GraphicGoodies) {
                annSize.To = 0.95;
            }
            else {
                annSize.To = 1;
            }
            annSize.AccelerationRatio = 0.4;
            annSize.DecelerationRatio = 0.6;
            annSize.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            annSize.AutoReverse = false;
            annSize.RepeatBehavior = new RepeatBehavior(1);

            // 2.- Creas un ScaleTransform con punto de fulcro en el centro del objeto a escalar.
            ScaleTransform s_it = (ScaleTransform)this.RenderTransform;
            // The cast requires RenderTransform to already be a ScaleTransform; centering it on
            // half the actual size makes the item shrink toward its middle.
            s_it.CenterX = this.ActualWidth / 2;
            s_it.CenterY = this.ActualHeight / 2;
            // 3.- Inicias las instancias de las animaciones de escalado para cada ejes X e Y, del Transform.
            s_it.BeginAnimation(ScaleTransform.ScaleXProperty, annSize, HandoffBehavior.SnapshotAndReplace);
            // SnapshotAndReplace stops any animation already running on that axis and continues
            // from its current value, so a new press or release takes over smoothly.
            s_it.BeginAnimation(ScaleTransform.ScaleYProperty, annSize, HandoffBehavior.SnapshotAndReplace);
        }

        void annSize_Completed3(object sender, EventArgs e) {
            // Reapplies the orange border once the shrink ends; the flag turns repeated Completed
            // raises into no-ops.
            if (_Completed3 == false) {
                _Completed3 = true;
                _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            }
        }

        #endregion

        #region " HoldSelectedNormal "
        protected virtual void SetStyleHoldSelectedNormal() {
            // First stage of the long-press feedback, run on the UI thread from Tick: green
            // border, the SetStyleClickHold hook, and a 200 ms accelerating shrink from 0.95 to
            // 0.9. annSize_Completed1 then grows the item back to 1 in 100 ms, and
            // annSize_Completed2 restores the state look and raises the hold event; without
            // GraphicGoodies the stages run back to back with no animation.
            visualMouseState = VisualMouseStateEnum.Normal;

            _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);
            SetStyleClickHold();
            _Completed1 = false;

            // 1.- Creas una instancia de DoubleAnimation con parámetros de transición.
            if (gsCore.GraphicGoodies == false) {
                annSize_Completed1(null, null);
                return;
            }
            DoubleAnimation annSize = new DoubleAnimation();
            annSize.Completed += new EventHandler(annSize_Completed1);
            if (gsCore.GraphicGoodies) {
                annSize.From = 0.95;
            }
            else {
                annSize.From = 1;
            }
            annSize.To = 0.9;
            annSize.AccelerationRatio = 1;
            annSize.DecelerationRatio = 0;
            annSize.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
            annSize.AutoReverse = false;
            annSize.RepeatBehavior = new RepeatBehavior(1);

            // 2.- Creas un ScaleTransform con punto de fulcro en el centro del objeto a escalar.
            ScaleTransform s_it = (ScaleTransform)this.RenderTransform;
            s_it.CenterX = this.ActualWidth / 2;
            s_it.CenterY = this.ActualHeight / 2;
            // 3.- Inicias las instancias de las animaciones de escalado para cada ejes X e Y, del Transform.
            s_it.BeginAnimation(ScaleTransform.ScaleXProperty, annSize, HandoffBehavior.SnapshotAndReplace);
            s_it.BeginAnimation(ScaleTransform.ScaleYProperty, annSize, HandoffBehavior.SnapshotAndReplace);
        }

        void annSize_Completed1(object sender, EventArgs e) {
            // Second stage: it repeats the green border and the hook before the decelerating
            // grow-back from 0.9 to 1.
            if (_Completed1 == false) {
                _Completed1 = true;
                visualMouseState = VisualMouseStateEnum.Normal;

                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);
                SetStyleClickHold();
                _Completed2 = false;

                // 1.- Creas una instancia de DoubleAnimation con parámetros de transición.
                if (gsCore.GraphicGoodies == false) {
                    annSize_Completed2(null, null);
                    return;
                }
                DoubleAnimation annSize = new DoubleAnimation();
                annSize.Completed += new EventHandler(annSize_Completed2);
                if (gsCore.GraphicGoodies) {
                    annSize.From = 0.9;
                } else {
                    annSize.From = 1;
                }
                annSize.To = 1;
                annSize.AccelerationRatio = 0;
                annSize.DecelerationRatio = 1;
                annSize.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
                annSize.AutoReverse = false;
                annSize.RepeatBehavior = new RepeatBehavior(1);

                // 2.- Creas un ScaleTransform con punto de fulcro en el centro del objeto a escalar.
                ScaleTransform s_it = (ScaleTransform)this.RenderTransform;
                s_it.CenterX = this.ActualWidth / 2;
                s_it.CenterY = this.ActualHeight / 2;
                // 3.- Inicias las instancias de las animaciones de escalado para cada ejes X e Y, del Transform.
                s_it.BeginAnimation(ScaleTransform.ScaleXProperty, annSize, HandoffBehavior.SnapshotAndReplace);
                s_it.BeginAnimation(ScaleTransform.ScaleYProperty, annSize, HandoffBehavior.SnapshotAndReplace);

            }
        }

        protected virtual void SetStyleClick() {

        }

        protected virtual void SetStyleClickHold() {
            
        }

        void annSize_Completed2(object sender, EventArgs e) {
            if (_Completed2 == false) {
                _Completed2 = true;
                // RenderImage replaces the green hold border with the look for the current state
                // before listeners get the hold event; the point is the pointer position relative
                // to the border at that moment, not where the press began.
                RenderImage();
                ItemHoldClick(Mouse.GetPosition(_ContentBorder));
            }
        }
        #endregion

        #region " Normal "

        protected virtual void SetStyleNormal() {
            // Release animation: scale goes from 0.95 back to 1 in 100 ms, then annSize_Completed
            // redraws the state look through RenderImage.
            visualMouseState = VisualMouseStateEnum.Normal;
            _Completed = false;

            // 1.- Creas una instancia de DoubleAnimation con parámetros de transición.
            if (gsCore.GraphicGoodies == false) {
                annSize_Completed(null, null);
                return;
            }
            DoubleAnimation annSize = new DoubleAnimation();
            annSize.Completed += new EventHandler(annSize_Completed);
            if (gsCore.GraphicGoodies) {
                annSize.From = 0.95;
            } else {
                annSize.From = 1;
            }
            annSize.To = 1;
            annSize.AccelerationRatio = 0.4;
            annSize.DecelerationRatio = 0.6;
            annSize.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            annSize.AutoReverse = false;
            annSize.RepeatBehavior = new RepeatBehavior(1);

            // 2.- Creas un ScaleTransform con punto de fulcro en el centro del objeto a escalar.
            ScaleTransform s_it = (ScaleTransform)this.RenderTransform;
            s_it.CenterX = this.ActualWidth / 2;
            s_it.CenterY = this.ActualHeight / 2;
            // 3.- Inicias las instancias de las animaciones de escalado para cada ejes X e Y, del Transform.
            s_it.BeginAnimation(ScaleTransform.ScaleXProperty, annSize, HandoffBehavior.SnapshotAndReplace);
            s_it.BeginAnimation(ScaleTransform.ScaleYProperty, annSize, HandoffBehavior.SnapshotAndReplace);
        }

        void annSize_Completed(object sender, EventArgs e) {
            if (_Completed == false) {
                _Completed = true;
            }
            // Unlike the other completion handlers, this one calls RenderImage on every raise, not
            // only the first.
            RenderImage();
        }
        #endregion

        #endregion

        #region " Eventos 
        public event ButtonsGridItemsClick OnButtonsGridItemsClick {
            add {
                ButtonsGridItemsClickEvent += value;
            }
            remove {
                ButtonsGridItemsClickEvent -= value;
            }
        }

        protected virtual void ItemClick() {
            // ItemCodigo is passed as it is, so listeners receive null if it was never set.
            if (ButtonsGridItemsClickEvent != null) {
                ButtonsGridItemsClickEvent(this, ItemCodigo);
            }
        }

        protected virtual void ItemHoldClick(Point thePoint) {
            // Hold listeners also get the pointer position in the border's coordinates.
            if (OnButtonsGridItemsHoldClick != null) {
                OnButtonsGridItemsHoldClick(this, ItemCodigo, thePoint);
            }
        }
        #endregion

        #region " Funciones "
        bool IsUserVisible(FrameworkElement element, FrameworkElement container) {
            // Counts the element as visible when it is shown and either the top-left or the
            // bottom-right corner of its bounds, mapped into the container's coordinates, lies
            // inside the container. An element larger than the container, with both corners
            // outside it, returns false, and TransformToAncestor throws if the container is not an
            // ancestor.
            if (!element.IsVisible)
                return false;

            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
            Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);
            if (rect.Contains(bounds.TopLeft) || rect.Contains(bounds.BottomRight))
                return true;
            return false;
        }

        public T FindVisualParent<T>() where T : UIElement {
            // The search starts at this item, so it returns the item itself when it is already a
            // T; otherwise it climbs the visual parents and returns null at the root or at a
            // parent that is not a UIElement.
            UIElement parent = this;
            while (parent != null) {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null) {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }

        #endregion
    }
}
