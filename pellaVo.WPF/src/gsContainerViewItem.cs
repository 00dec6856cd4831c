/*
 * Draws one item of a container layout as a WPF grid element: a border around a canvas, with
 * overlays for eight resize handles, a delete button, a panel of action buttons, a state badge and
 * a caption label. The constructor creates all of these children, and InitializeLayout attaches
 * them. InitializeStyle sizes and labels them, and ArrangeChildElements places them relative to
 * the inner canvas. RenderImage then shows or hides them according to IsEnabled, ContainerViewMode
 * and ItemSelected, but only after InitializeStyle has set StyleInitialized. A left-button press
 * becomes either a click, if released within one second, or a hold, if a one-shot timer fires
 * first. Every button and gesture is reported outward through events that carry ItemCodigo, and
 * several branches depend on the runtime type's short name, on ItemCodigo and on whether the
 * ticket header has an Owner.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using pellaVo;
using pellaVo.Persistence;
using System.Threading;
using pellaVo.Nano;
using pellaVo.Devices;

namespace pellaVo.WPF
{
    public class gsContainerViewItem : gsBaseGrid
    {
        #region Variables Protected
        #region gsGridViewItem
        /// <summary>
        /// Tick reads this flag; while it is true, an expired hold timer neither re-renders nor
        /// raises the hold event.
        /// </summary>
        protected bool isMoving = false;
        /// <summary>
        /// Left and top offsets passed to PosicionaLeftTop by both Reposiciona overloads; setting
        /// ItemXPos or ItemYPos alone does not move the element.
        /// </summary>
        protected double itemXPos = 0;
        protected double itemYPos = 0;
        protected double itemWidth;
        protected double itemHeight;
        /// <summary>
        /// When true, the ItemWidth and ItemHeight setters skip InitializeStyle. Reposiciona raises
        /// it through the field rather than the property, so the Froozen setter's InitializeStyle
        /// is never triggered there.
        /// </summary>
        protected bool froozen = false;
        /// <summary>
        /// The ticket whose header Owner decides which action buttons and which badge colour are
        /// shown; null means the item has no ticket.
        /// </summary>
        private gsTicket itemTicket = null;
        private string itemPuestoName;

        protected double itemXAxisCorrection = 0;
        protected double itemYAxisCorrection = 0;
        /// <summary>
        /// The mouse-up and mouse-leave handlers call SetStyleNormal only when this value differs
        /// from Normal.
        /// </summary>
        protected VisualMouseStateEnum visualMouseState = VisualMouseStateEnum.Normal;
        /// <summary>
        /// Selects the RenderImage branch: Normal, Editing or Moving. Only Editing, when it is
        /// already set at InitializeLayout time, creates the resize handles.
        /// </summary>
        protected gsEnum.gsContainerViewModeEnum containerViewMode = gsEnum.gsContainerViewModeEnum.Normal;

        protected int itemOrder = 0;
        protected bool itemSelected = false;
        protected bool itemSelectable = false;
        protected bool prepared = false;

        /// <summary>
        /// Identifier passed as the payload of every event this item raises;
        /// RenderImageSelectedEditing also compares it with "FLOOR".
        /// </summary>
        protected string itemCodigo;
        #endregion gsGridViewItem

        /// <summary>
        /// Root canvas placed inside _ContentBorder. The inner canvas and all overlays are its
        /// children, and ArrangeChildElements derives every overlay position from its Width and
        /// Height.
        /// </summary>
        public Canvas _ContentCanvas = null;
        protected Canvas _ContentCanvasInside = null;
        /// <summary>
        /// Eight resize handles, indexed 0..7 in the order TL, TC, TR, CL, CR, BL, BC, BR.
        /// IsMouseOverExtenders, ArrangeChildElements and the rotation switch in InitializeLayout
        /// all rely on this order.
        /// </summary>
        protected Viewbox[] _ContentExpanders = null;
        /// <summary>
        /// Resized by Reposiciona and InitializeStyle to the element size minus twice the border
        /// thickness, whenever it is non-null.
        /// </summary>
        protected Viewbox _ContentViewBox = null;
        protected Canvas _ContentCanvasAddon = null;
        protected Button _ContentButtonDelete;
        protected Canvas _ContentCanvasOptions = null;
        protected Button _ContentButtonCreate = null;
        protected Button _ContentButtonRecover = null;
        protected Button _ContentButtonDescartar = null;
        protected Button _ContentButtonMove = null;
        protected Button _ContentButtonProforma = null;
        protected Button _ContentButtonDesbloquear = null;
        protected Canvas _ContentCanvasInfo = null;
        protected Border _ContentBorderEstado = null;
        protected Label _ContentPuesto = null;

        /// <summary>
        /// One-shot timer started on left-button down. It is disposed and nulled on button up, on
        /// mouse leave, in Tick and in Dispose, so a non-null value means a press is still being
        /// timed.
        /// </summary>
        protected System.Threading.Timer holdTimer = null;
        private Storyboard storyboard_in;
        private Storyboard storyboard_out;
        private bool disposed = false;
        protected Point OriginalPoint;
        protected System.Windows.Shapes.Rectangle MovingElement;
        protected double OriginalX;
        protected double OriginalY;
        protected double OriginalW;
        protected double OriginalH;
        protected bool Dragging;
        /// <summary>
        /// Set by InitializeStyle. Until it is true, RenderImage does nothing, so property setters
        /// that re-render are harmless before the style exists.
        /// </summary>
        protected bool StyleInitialized = false;
        #endregion

        public bool IsMoving
        {
            get { return isMoving; }
            set { isMoving = value; }
        }

        public double ItemXPos
        {
            get { return itemXPos; }
            set 
            {
                itemXPos = value;
            }
        }

        public double ItemYPos
        {
            get { return itemYPos; }
            set { itemYPos = value; }
        }

        /// <summary>
        /// Also sets the element's Width. Unless frozen, it re-runs InitializeStyle, which
        /// re-arranges the children and re-renders; any exception from that call is swallowed.
        /// </summary>
        public double ItemWidth
        {
            get { return itemWidth; }
            set 
            { 
                itemWidth = value;
                this.Width = itemWidth;
                try
                {
                    if (!froozen)
                        InitializeStyle();
                }
                catch { }
            }
        }

        /// <summary>
        /// Same pattern as ItemWidth, for the element's Height.
        /// </summary>
        public double ItemHeight
        {
            get { return itemHeight; }
            set 
            { 
                itemHeight = value;
                this.Height = itemHeight;
                try
                {
                    if (!froozen)
                        InitializeStyle();
                }
                catch { }
            }
        }

        /// <summary>
        /// Acts only when the value actually changes; leaving the frozen state re-runs
        /// InitializeStyle once, so the size changes made while frozen are applied together.
        /// </summary>
        public bool Froozen
        {
            get { return froozen; }
            set 
            {
                if (froozen != value)
                {
                    froozen = value;
                    if (!froozen)
                        InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Subscribes to the header's record-changed event, so later header changes (for example
        /// Owner) re-render the item; setting null only re-renders.
        /// </summary>
        public gsTicket ItemTicket
        {
            get { return itemTicket; }
            set 
            { 
                itemTicket = value;
                if (itemTicket != null)
                    itemTicket.GetCabecera().TicketCabeceraRecordChanged += new gsTicketCabecera.gsTicketCabeceraHandler(gsContainerViewItem_TicketCabeceraRecordChanged);
                RenderImage();
            }
        }

        /// <summary>
        /// Also pushes the text into the caption label, which exists from the constructor until
        /// Dispose clears it.
        /// </summary>
        public string ItemPuestoName
        {
            get { return itemPuestoName; }
            set
            {
                itemPuestoName = value;
                if (_ContentPuesto != null)
                    _ContentPuesto.Content = itemPuestoName;
            }
        }

        /// <summary>
        /// Checks the handles in index order and maps the first one under the mouse to its enum
        /// value; for example, a hover over _ContentExpanders[4] returns CR. If no handle is
        /// hovered but the delete button is, this query also raises the delete event before
        /// returning NONE. It requires _ContentExpanders to hold eight non-null Viewboxes.
        /// </summary>
        public gsContainerViewItem.Extender IsMouseOverExtenders()
        {
            foreach (Viewbox v in _ContentExpanders)
            {
                if (v.IsMouseOver)
                {
                    if (v == _ContentExpanders[0])
                        return Extender.TL;
                    else if (v == _ContentExpanders[1])
                        return Extender.TC;
                    else if (v == _ContentExpanders[2])
                        return Extender.TR;
                    else if (v == _ContentExpanders[3])
                        return Extender.CL;
                    else if (v == _ContentExpanders[4])
                        return Extender.CR;
                    else if (v == _ContentExpanders[5])
                        return Extender.BL;
                    else if (v == _ContentExpanders[6])
                        return Extender.BC;
                    else if (v == _ContentExpanders[7])
                        return Extender.BR;
                }
            }
            if (_ContentButtonDelete.IsMouseOver)
            {
                ItemDeleteClick();
            }
            return Extender.NONE;
        }

        private void gsContainerViewItem_TicketCabeceraRecordChanged(object sender)
        {
            RenderImage();
        }

        /// <summary>
        /// Re-renders on every assignment, even when the value is unchanged.
        /// </summary>
        public gsEnum.gsContainerViewModeEnum ContainerViewMode
        {
            get { return containerViewMode; }
            set
            {
                containerViewMode = value;
                RenderImage();
            }
        }

        public int ItemOrder
        {
            get { return itemOrder; }
            set { itemOrder = value; }
        }

        /// <summary>
        /// Re-renders only when the value changes, so setting the same selection twice does not
        /// redraw.
        /// </summary>
        public bool ItemSelected
        {
            get { return itemSelected; }
            set 
            {
                if (itemSelected != value)
                {
                    itemSelected = value;
                    RenderImage();
                }
            }
        }

        public string ItemCodigo
        {
            get { return itemCodigo; }
            set 
            { 
                itemCodigo = value;
            }
        }

        /// <summary>
        /// Each named value equals the handle's index in _ContentExpanders plus one, with NONE as 0
        /// for no handle.
        /// </summary>
        public enum Extender
        {
            NONE = 0,
            TL = 1,
            TC = 2,
            TR = 3,
            CL = 4,
            CR = 5,
            BL = 6,
            BC = 7,
            BR = 8
        }

        public enum VisualMouseStateEnum
        {
            Normal,
            Hover
        }
        
        /// <summary>
        /// Creates every child control up front, including eight placeholder Viewboxes, so the
        /// layout, arrange and render code can use all fields and every handle slot without null
        /// checks. This holds even when InitializeLayout later replaces the handles only in Editing
        /// mode.
        /// </summary>
        public gsContainerViewItem()
            : base()
        {
            elementBackground = new SolidColorBrush(Colors.Transparent);

            // A change of IsEnabled re-renders, switching between RenderImageDisabled and the
            // mode-specific rendering.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(gsGridViewItem_IsEnabledChanged);

            _ContentCanvas = new Canvas();
            _ContentCanvasInside = new Canvas();
            _ContentExpanders = new Viewbox[8];
            _ContentCanvasAddon = new Canvas();
            _ContentButtonDelete = new Button();
            _ContentPuesto = new Label();
            _ContentCanvasOptions = new Canvas();
            _ContentButtonCreate = new Button();
            // Each action button forwards its Click to the matching Item...Click method, which
            // raises the public event with ItemCodigo.
            _ContentButtonCreate.Click += new RoutedEventHandler(_ContentButtonCreate_Click);
            _ContentButtonDescartar = new Button();
            _ContentButtonDescartar.Click += new RoutedEventHandler(_ContentButtonDescartar_Click);
            _ContentButtonRecover = new Button();
            _ContentButtonRecover.Click += new RoutedEventHandler(_ContentButtonRecover_Click);
            _ContentButtonMove = new Button();
            _ContentButtonMove.Click += new RoutedEventHandler(_ContentButtonMove_Click);
            _ContentButtonProforma = new Button();
            _ContentButtonProforma.Click += new RoutedEventHandler(_ContentButtonProforma_Click);
            _ContentButtonDesbloquear = new Button();
            _ContentButtonDesbloquear.Click += new RoutedEventHandler(_ContentButtonDesbloquear_Click);
            _ContentCanvasInfo = new Canvas();
            _ContentBorderEstado = new Border();

            for (int i = 0; i < 8; i++)
            {
                _ContentExpanders[i] = new Viewbox();
            }

            // These two handlers implement the click-versus-hold detection, together with
            // OnMouseLeave and Tick.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(gsContainerViewItem_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(gsContainerViewItem_MouseLeftButtonUp);
        }

        #region IDisposable implementation

        /// <summary>
        /// The finalizer runs the same cleanup with disposing set to false; SuppressFinalize in
        /// Dispose() prevents it from running twice.
        /// </summary>
        ~gsContainerViewItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops a pending hold timer and drops the references to the child controls; the disposed
        /// flag makes any later call do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (holdTimer != null)
                    {
                        holdTimer.Dispose();
                        holdTimer = null;
                    }
                }
                catch { }
                _ContentCanvas = null;
                _ContentCanvasInside = null;
                // A fresh eight-slot array replaces the old one, and the loop below then clears
                // its slots.
                _ContentExpanders = new Viewbox[8];
                _ContentCanvasAddon = null;
                _ContentButtonDelete = null;
                _ContentPuesto = null;
                _ContentCanvasOptions = null;
                _ContentButtonCreate = null;
                _ContentButtonDescartar = null;
                _ContentButtonRecover = null;
                _ContentButtonMove = null;
                _ContentButtonProforma = null;
                _ContentButtonDesbloquear = null;
                _ContentCanvasInfo = null;
                _ContentBorderEstado = null;

                for (int i = 0; i < 8; i++)
                {
                    _ContentExpanders[i] = null;
                }

                if (_ContentViewBox != null)
                    try
                    {
                        _ContentViewBox = null;
                    }
                    catch { }
                disposed = true;
            }
        }
        #endregion

        void _ContentButtonProforma_Click(object sender, RoutedEventArgs e)
        {
            ItemProformaClick();
        }

        void _ContentButtonMove_Click(object sender, RoutedEventArgs e)
        {
            ItemMoveClick();
        }

        void _ContentButtonRecover_Click(object sender, RoutedEventArgs e)
        {
            ItemRecoverClick();
        }

        void _ContentButtonDescartar_Click(object sender, RoutedEventArgs e)
        {
            ItemDescartarClick();
        }

        void _ContentButtonCreate_Click(object sender, RoutedEventArgs e)
        {
            ItemCreateClick();
        }

        void _ContentButtonDesbloquear_Click(object sender, RoutedEventArgs e)
        {
            ItemDesbloquearClick();
        }

        /// <summary>
        /// Moves the element without changing its size. The view box is resized to the inner size
        /// only when it differs, for example Width 120 with a left border of 2 gives 116.
        /// </summary>
        public void Reposiciona(double xPos, double yPos)
        {
            // Set through the field while the move runs, so any ItemWidth or ItemHeight setter
            // reached in the meantime skips InitializeStyle.
            this.froozen = true;
            this.itemXPos = xPos;
            this.itemYPos = yPos;
            PosicionaLeftTop(this, this.ItemXPos, this.ItemYPos);
            try
            {
                if (this._ContentViewBox != null)
                {
                    if (this._ContentViewBox.Width != (this.Width - this.ElementBorderThickness.Left * 2))
                        this._ContentViewBox.Width = this.Width - this.ElementBorderThickness.Left * 2;
                    if (_ContentViewBox.Height != (this.Height - this.ElementBorderThickness.Top * 2))
                        this._ContentViewBox.Height = this.Height - this.ElementBorderThickness.Top * 2;
                }
            }
            catch { }
            this.froozen = false;
        }

        /// <summary>
        /// Moves and resizes in one step. It writes the backing fields directly and sets Width and
        /// Height itself, bypassing the ItemWidth and ItemHeight setters and their InitializeStyle
        /// calls.
        /// </summary>
        public void Reposiciona(double xPos, double yPos, double wSize, double hSize)
        {
            this.froozen = true;
            this.itemXPos = xPos;
            this.itemYPos = yPos;
            this.itemWidth = wSize;
            this.itemHeight = hSize;
            this.Width = this.ItemWidth;
            this.Height = this.ItemHeight;
            try
            {
                if (this._ContentViewBox != null)
                {
                    this._ContentViewBox.Width = this.Width - this.ElementBorderThickness.Left * 2;
                    this._ContentViewBox.Height = this.Height - this.ElementBorderThickness.Top * 2;
                }
            }
            catch { }
            PosicionaLeftTop(this, this.ItemXPos, this.ItemYPos);
            this.froozen = false;
            
            // The border takes the full outer size, and ArrangeChildElements then derives the
            // canvas and every overlay position from it.
            this._ContentBorder.Width = this.Width;
            this._ContentBorder.Height = this.Height;
            this.ArrangeChildElements();
        }

        #region gsContainerViewItem

        /// <summary>
        /// Copies only order, selectability and selection. Position, size, ticket and code keep the
        /// defaults from the parameterless constructor, and selection is copied through the field,
        /// so no render happens here.
        /// </summary>
        public gsContainerViewItem(gsContainerViewItem org)
            : this()
        {
            itemOrder = org.itemOrder;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            prepared = false;
        }

        void gsGridViewItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RenderImage();
        }

        public override void EndInit()
        {
            base.EndInit();
        }

        /// <summary>
        /// Builds the visual tree only once ComponentInitialized is true. The inner canvas is added
        /// first, so the handles (z-index 99) and the overlays (z-index 100) draw above it.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                this._ContentBorder.Child = _ContentCanvas;

                this._ContentCanvas.Children.Add(this._ContentCanvasInside);

                // Handles are cloned from a shared resource only when the item is already in
                // Editing mode at this point; otherwise the unattached placeholders from the
                // constructor stay in the array.
                if (ContainerViewMode == gsEnum.gsContainerViewModeEnum.Editing)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        _ContentExpanders[i] = (Viewbox)gsDictionaryManager.ResourceExpanderClone();
                        _ContentExpanders[i].Opacity = 0.7d;
                        // Rotation per index: 0, 1 and 2 use 45*(i-1), giving -45, 0 and 45; 3 is
                        // -90 and 4 is 90; 5, 6 and 7 use -45*(i-2), giving -135, -180 and -225.
                        // The pivot x of 10.422 is half of the 20.844 handle width.
                        switch (i)
                        {
                            case 3:
                                _ContentExpanders[i].RenderTransform = new RotateTransform(-90d, 10.422, 23.055);
                                break;
                            case 4:
                                _ContentExpanders[i].RenderTransform = new RotateTransform(90d, 10.422, 23.055);
                                break;
                            case 5:
                            case 6:
                            case 7:
                                _ContentExpanders[i].RenderTransform = new RotateTransform(-45d * (i - 2), 10.422, 23.055);
                                break;
                            default:
                                _ContentExpanders[i].RenderTransform = new RotateTransform(45d * (i - 1), 10.422, 23.055);
                                break;
                        }
                        _ContentExpanders[i].Stretch = Stretch.Fill;
                        // The handles start hidden; RenderImageSelectedEditing shows them and the
                        // other render paths hide them again.
                        _ContentExpanders[i].Visibility = Visibility.Hidden;
                    }

                    for (int i = 0; i < 8; i++)
                    {
                        _ContentExpanders[i].Width = 20.844d;
                        _ContentExpanders[i].Height = 33.417d;
                        _ContentCanvas.Children.Add(_ContentExpanders[i]);
                        _ContentExpanders[i].SetValue(Canvas.ZIndexProperty, 99);
                    }
                }

                this._ContentBorder.BorderThickness = new Thickness(1.0d);

                _ContentCanvas.Children.Add(_ContentCanvasAddon);
                _ContentCanvasAddon.Visibility = Visibility.Hidden;
                _ContentCanvasAddon.SetValue(Canvas.ZIndexProperty, 100);
                // The delete overlay holds only the delete button and starts hidden; it is shown
                // only while selected in Editing mode.
                _ContentCanvasAddon.Children.Add(_ContentButtonDelete);

                // All six action buttons share one overlay, which RenderImageSelected shows for
                // the type named gsContainerViewItemPuesto. Which buttons are visible inside it
                // depends on the ticket.
                _ContentCanvas.Children.Add(_ContentCanvasOptions);
                _ContentCanvasOptions.Visibility = Visibility.Hidden;
                _ContentCanvasOptions.SetValue(Canvas.ZIndexProperty, 100);
                _ContentCanvasOptions.Children.Add(_ContentButtonCreate);
                _ContentCanvasOptions.Children.Add(_ContentButtonRecover);
                _ContentCanvasOptions.Children.Add(_ContentButtonDescartar);
                _ContentCanvasOptions.Children.Add(_ContentButtonMove);
                _ContentCanvasOptions.Children.Add(_ContentButtonProforma);
                _ContentCanvasOptions.Children.Add(_ContentButtonDesbloquear);

                // The info overlay carries the 14x14 state badge drawn by ShowPuestoEstado.
                _ContentCanvas.Children.Add(_ContentCanvasInfo);
                _ContentCanvasInfo.Visibility = Visibility.Hidden;
                _ContentCanvasInfo.SetValue(Canvas.ZIndexProperty, 100);
                _ContentCanvasInfo.Children.Add(_ContentBorderEstado);

                // The caption label is added last and without a z-index, so it keeps the default
                // of 0.
                _ContentCanvas.Children.Add(_ContentPuesto);
                
            }
        }

        /// <summary>
        /// Styles and sizes all buttons and the caption, arranges the children and sizes the view
        /// box. StyleInitialized is set before the closing RenderImage, so that call is the first
        /// one that actually renders.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                StyleInitialized = true;

                _ContentButtonDelete.IsTabStop = false;
                // The delete button is 60 wide while the others are 80, but ArrangeChildElements
                // places it at the same right-hand x as the action buttons.
                _ContentButtonDelete.Width = 60;
                _ContentButtonDelete.Height = 30;
                _ContentButtonDelete.Content = gsLanguaje.GetLanguajeString("Borrar");
                _ContentButtonDelete.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonCreate.IsTabStop = false;
                _ContentButtonCreate.Width = 80;
                _ContentButtonCreate.Height = 30;
                _ContentButtonCreate.Content = gsLanguaje.GetLanguajeString("Nuevo");
                _ContentButtonCreate.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonRecover.IsTabStop = false;
                _ContentButtonRecover.Width = 80;
                _ContentButtonRecover.Height = 30;
                _ContentButtonRecover.Content = gsLanguaje.GetLanguajeString("Cargar");
                _ContentButtonRecover.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonDescartar.IsTabStop = false;
                _ContentButtonDescartar.Width = 80;
                _ContentButtonDescartar.Height = 30;
                _ContentButtonDescartar.Content = gsLanguaje.GetLanguajeString("Eliminar");
                _ContentButtonDescartar.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonMove.IsTabStop = false;
                _ContentButtonMove.Width = 80;
                _ContentButtonMove.Height = 30;
                _ContentButtonMove.Content = gsLanguaje.GetLanguajeString("Mover");
                _ContentButtonMove.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonProforma.IsTabStop = false;
                _ContentButtonProforma.Width = 80;
                _ContentButtonProforma.Height = 30;
                _ContentButtonProforma.Content = gsLanguaje.GetLanguajeString("Proforma");
                _ContentButtonProforma.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonDesbloquear.IsTabStop = false;
                _ContentButtonDesbloquear.Width = 80;
                _ContentButtonDesbloquear.Height = 30;
                _ContentButtonDesbloquear.Content = gsLanguaje.GetLanguajeString("Desbloquear");
                _ContentButtonDesbloquear.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentPuesto.Width = 80;
                _ContentPuesto.Height = 20;
                _ContentPuesto.FontSize = 12;
                _ContentPuesto.Foreground = new SolidColorBrush(Colors.Black);
                _ContentPuesto.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentPuesto.VerticalContentAlignment = VerticalAlignment.Center;
                _ContentPuesto.Padding = new Thickness(0);

                // Arranging happens here, after the style is set, because the positions depend on
                // the sizes set above, for example the caption's 80-pixel width.
                ArrangeChildElements();

                try
                {
                    if (this._ContentViewBox != null)
                    {
                        this._ContentViewBox.Width = this.Width - this.ElementBorderThickness.Left * 2;
                        this._ContentViewBox.Height = this.Height - this.ElementBorderThickness.Top * 2;
                    }
                }
                catch { }

                RenderImage();
            }
        }

        protected virtual void InitializeResource()
        {

        }

        /// <summary>
        /// Lays out every child relative to _ContentCanvas, which is the border size minus twice
        /// the left border thickness in both directions. Any exception is swallowed, so a partly
        /// arranged layout can remain.
        /// </summary>
        protected virtual void ArrangeChildElements()
        {
            try
            {
                this._ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                this._ContentCanvas.Height = this._ContentBorder.Height - this.ElementBorderThickness.Left * 2;

                this._ContentCanvasInside.Width = this._ContentCanvas.Width;
                this._ContentCanvasInside.Height = this._ContentCanvas.Height;
                this.PosicionaLeftTop(this._ContentCanvasInside, 0, 0);

                // Each handle is offset by the rotation pivot (10.422, 23.055), so the pivot lands
                // on the corner or edge midpoint. For a canvas 200 wide, TC's left is 100 - 10.422
                // = 89.578, which puts its pivot at x = 100.
                this.PosicionaLeftTop(this._ContentExpanders[0], -10.422, -23.055);
                this.PosicionaLeftTop(this._ContentExpanders[1], (this._ContentCanvas.Width / 2) - 10.422, -23.055);
                this.PosicionaLeftTop(this._ContentExpanders[2], (this._ContentCanvas.Width) - 10.422, -23.055);

                this.PosicionaLeftTop(this._ContentExpanders[3], -10.422, (this._ContentCanvas.Height / 2) - 23.055);
                this.PosicionaLeftTop(this._ContentExpanders[4], (this._ContentCanvas.Width) - 10.422, (this._ContentCanvas.Height / 2) - 23.055);

                this.PosicionaLeftTop(this._ContentExpanders[5], -10.422, this._ContentCanvas.Height - 23.055);
                this.PosicionaLeftTop(this._ContentExpanders[6], (this._ContentCanvas.Width / 2) - 10.422, this._ContentCanvas.Height - 23.055);
                this.PosicionaLeftTop(this._ContentExpanders[7], (this._ContentCanvas.Width) - 10.422, this._ContentCanvas.Height - 23.055);

                // Both overlays are 84 wider than the canvas, and their buttons sit at width - 80.
                // For a canvas 118 wide the overlay is 202 and the buttons start at x = 122, 4
                // pixels past the item's right edge.
                this._ContentCanvasAddon.Width = this._ContentCanvas.Width + 84;
                this._ContentCanvasAddon.Height = this._ContentCanvas.Height;

                this._ContentCanvasOptions.Width = this._ContentCanvas.Width + 84;
                this._ContentCanvasOptions.Height = this._ContentCanvas.Height;

                this._ContentCanvasInfo.Width = this._ContentCanvas.Width + 20;
                this._ContentCanvasInfo.Height = this._ContentCanvas.Height;

                this.PosicionaLeftTop(this._ContentCanvasAddon, 0, 0);
                this.PosicionaLeftTop(this._ContentButtonDelete, this._ContentCanvasAddon.Width - 80, 0);

                this.PosicionaLeftTop(this._ContentCanvasOptions, 0, 0);
                this.PosicionaLeftTop(this._ContentButtonCreate, this._ContentCanvasOptions.Width - 80, 0);
                // The action buttons form a column at the same x with tops -34, -1, 32 and 65.
                // Create and Desbloquear both sit at y 0, and RenderImageSelected never shows both
                // at once.
                this.PosicionaLeftTop(this._ContentButtonRecover, this._ContentCanvasOptions.Width - 80, -34);
                this.PosicionaLeftTop(this._ContentButtonMove, this._ContentCanvasOptions.Width - 80, -1);
                this.PosicionaLeftTop(this._ContentButtonProforma, this._ContentCanvasOptions.Width - 80, 32);

                this.PosicionaLeftTop(this._ContentButtonDescartar, this._ContentCanvasOptions.Width - 80, 65);
                this.PosicionaLeftTop(this._ContentButtonDesbloquear, this._ContentCanvasOptions.Width - 80, 0);

                // The info overlay starts 20 pixels left of the canvas and is 20 wider, so the
                // badge at its (0,0) sits just outside the item's left edge.
                this.PosicionaLeftTop(this._ContentCanvasInfo, -20, 0);
                this.PosicionaLeftTop(this._ContentBorderEstado, 0, 0);

                // Centres the 80-wide caption 5 pixels below the canvas; for a canvas 118 wide its
                // left is 59 - 40 = 19.
                this.PosicionaLeftTop(this._ContentPuesto, (this._ContentCanvas.Width / 2) - (_ContentPuesto.Width / 2), this._ContentCanvas.Height + 5);
            }
            catch { }
        }

        #region Eventos
        public delegate void ButtonsGridItemsPropertiesChanged(object sender, int ButtonID);
        public event ButtonsGridItemsPropertiesChanged OnButtonGridPropertiesChanged;

        /// <summary>
        /// Central redraw entry, called from most setters and event handlers. A disabled item only
        /// dims. Otherwise, Normal mode picks selected or normal drawing, Editing picks the
        /// editing-selected or normal drawing, and Moving always uses the moving look.
        /// </summary>
        public virtual void RenderImage()
        {
            if (StyleInitialized)
            {
                if (!this.IsEnabled)
                    RenderImageDisabled();
                else
                {
                    switch (containerViewMode)
                    {
                        case gsEnum.gsContainerViewModeEnum.Normal:
                            if (itemSelected)
                                this.RenderImageSelected();
                            else
                                this.RenderImageNormal();
                            break;
                        case gsEnum.gsContainerViewModeEnum.Editing:
                            if (itemSelected)
                                this.RenderImageSelectedEditing();
                            else
                                this.RenderImageNormal();
                            break;
                        case gsEnum.gsContainerViewModeEnum.Moving:
                            RenderImageModeMoving();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Unselected look: transparent border, hidden handles and overlays, and z-index 0 so that
        /// a selected sibling on the same canvas draws on top.
        /// </summary>
        protected virtual void RenderImageNormal()
        {
            this.Opacity = 1;
            this._ContentBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);

            for (int i = 0; i < 8; i++)
            {
                if (_ContentExpanders[i].Visibility == Visibility.Visible)
                {
                    _ContentExpanders[i].Visibility = Visibility.Hidden;
                }
            }

            _ContentCanvasAddon.Visibility = Visibility.Hidden;
            _ContentCanvasOptions.Visibility = Visibility.Hidden;
            // Compares the runtime type's short name, so only a class named exactly
            // gsContainerViewItemPuesto shows the caption, not classes derived from it.
            if (this.GetType().Name == "gsContainerViewItemPuesto")
            {
                _ContentPuesto.Visibility = Visibility.Visible;
            }
            else
            {
                _ContentPuesto.Visibility = Visibility.Hidden;                
            }
            // This method also serves unselected items in Editing mode, so the state badge is
            // shown only in Normal mode.
            if (containerViewMode == gsEnum.gsContainerViewModeEnum.Normal)
                ShowPuestoEstado(true);
            else
                ShowPuestoEstado(false);
            this.SetValue(Canvas.ZIndexProperty, 0);
        }

        /// <summary>
        /// The look for Moving mode. It dims everything except a Puesto item without a ticket and
        /// the type named gsContainerViewItemFloor, and it hides all editing and option overlays.
        /// </summary>
        protected virtual void RenderImageModeMoving()
        {
            if (this.GetType().Name == "gsContainerViewItemPuesto")
            {
                _ContentPuesto.Visibility = Visibility.Visible;
            }
            else
            {
                _ContentPuesto.Visibility = Visibility.Hidden;
            }

            ShowPuestoEstado(true);

            if (this.GetType().Name == "gsContainerViewItemPuesto" && this.ItemTicket == null)
            {
                this.Opacity = 1;
            }
            else if (this.GetType().Name == "gsContainerViewItemFloor")
            {
                this.Opacity = 1;
            }
            else
                this.Opacity = 0.5;
            this._ContentBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);

            for (int i = 0; i < 8; i++)
            {
                if (_ContentExpanders[i].Visibility == Visibility.Visible)
                {
                    _ContentExpanders[i].Visibility = Visibility.Hidden;
                }
            }

            _ContentCanvasAddon.Visibility = Visibility.Hidden;
            _ContentCanvasOptions.Visibility = Visibility.Hidden;

            // Written through the field so that the ItemSelected setter, which would call
            // RenderImage again, is bypassed.
            this.itemSelected = false;
            this.SetValue(Canvas.ZIndexProperty, 0);
        }

        /// <summary>
        /// The selected look in Normal mode: orange border, handles and delete overlay hidden, and
        /// z-index 99 to draw above unselected siblings.
        /// </summary>
        protected virtual void RenderImageSelected()
        {
            this.Opacity = 1;
            this._ContentBorder.BorderBrush = new SolidColorBrush(Colors.Orange);

            for (int i = 0; i < 8; i++)
            {
                if (_ContentExpanders[i].Visibility == Visibility.Visible)
                {
                    _ContentExpanders[i].Visibility = Visibility.Hidden;
                }
            }

            _ContentCanvasAddon.Visibility = Visibility.Hidden;
            
            if (this.GetType().Name == "gsContainerViewItemPuesto")
            {
                if (ItemTicket != null)
                {
                    // A non-empty Owner shows only Desbloquear. A ticket with no Owner shows
                    // Descartar, Cargar, Mover and Proforma. No ticket shows only Nuevo.
                    if (ItemTicket.GetCabecera().Owner != null && ItemTicket.GetCabecera().Owner != "")
                    {
                        _ContentButtonCreate.Visibility = Visibility.Hidden;
                        _ContentButtonDescartar.Visibility = Visibility.Hidden;
                        _ContentButtonRecover.Visibility = Visibility.Hidden;
                        _ContentButtonMove.Visibility = Visibility.Hidden;
                        _ContentButtonProforma.Visibility = Visibility.Hidden;
                        _ContentButtonDesbloquear.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _ContentButtonCreate.Visibility = Visibility.Hidden;
                        _ContentButtonDescartar.Visibility = Visibility.Visible;
                        _ContentButtonRecover.Visibility = Visibility.Visible;
                        _ContentButtonMove.Visibility = Visibility.Visible;
                        _ContentButtonProforma.Visibility = Visibility.Visible;
                        _ContentButtonDesbloquear.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    _ContentButtonCreate.Visibility = Visibility.Visible;
                    _ContentButtonDescartar.Visibility = Visibility.Hidden;
                    _ContentButtonRecover.Visibility = Visibility.Hidden;
                    _ContentButtonMove.Visibility = Visibility.Hidden;
                    _ContentButtonProforma.Visibility = Visibility.Hidden;
                    _ContentButtonDesbloquear.Visibility = Visibility.Hidden;
                }
                _ContentCanvasOptions.Visibility = Visibility.Visible;
            }

            if (this.GetType().Name == "gsContainerViewItemPuesto")
            {
                _ContentPuesto.Visibility = Visibility.Visible;
            }
            else
            {
                _ContentPuesto.Visibility = Visibility.Hidden;
            }

            ShowPuestoEstado(true);
            this.SetValue(Canvas.ZIndexProperty, 99);
        }

        /// <summary>
        /// The selected look in Editing mode: orange border and visible resize handles. The delete
        /// overlay is shown unless ItemCodigo is "FLOOR", and the action panel and state badge are
        /// hidden.
        /// </summary>
        protected virtual void RenderImageSelectedEditing()
        {
            this.Opacity = 1;
            this._ContentBorder.BorderBrush = new SolidColorBrush(Colors.Orange);

            for (int i = 0; i < 8; i++)
            {
                if (_ContentExpanders[i].Visibility == Visibility.Hidden)
                {
                    _ContentExpanders[i].Visibility = Visibility.Visible;
                }
            }

            if (this.ItemCodigo != "FLOOR")
            {
                _ContentCanvasAddon.Visibility = Visibility.Visible;
            }
            _ContentCanvasOptions.Visibility = Visibility.Hidden;

            if (this.GetType().Name == "gsContainerViewItemPuesto")
            {
                _ContentPuesto.Visibility = Visibility.Visible;
            }
            else
            {
                _ContentPuesto.Visibility = Visibility.Hidden;
            }

            ShowPuestoEstado(false);
            this.SetValue(Canvas.ZIndexProperty, 99);
        }

        /// <summary>
        /// Only lowers the opacity; the overlays keep the visibility left by the previous render.
        /// </summary>
        protected virtual void RenderImageDisabled()
        {
            this.Opacity = 0.5f;
        }
        /// <summary>
        /// Synchronously invokes an empty action at Render priority, so the call returns only after
        /// the dispatcher has run operations queued ahead of it at that priority or higher.
        /// </summary>
        public void Refresh()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        /// <summary>
        /// True when no click is pending. A press sets it to false; a release while it is still
        /// false raises the click, while Tick and OnMouseLeave set it to true first, which turns
        /// the release into no click.
        /// </summary>
        private bool Completed = true;

        private Action EmptyDelegate = delegate() { };

        /// <summary>
        /// Ends a press by cancelling the hold timer. If Tick or OnMouseLeave has not already
        /// consumed the press, it raises a plain click. Marking the event handled stops it from
        /// bubbling to parent elements.
        /// </summary>
        void gsContainerViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (holdTimer != null)
                {
                    holdTimer.Dispose();
                    holdTimer = null;
                }
            }
            catch { }
            if (visualMouseState != VisualMouseStateEnum.Normal)
                SetStyleNormal();

            if (!Completed)
            {
                ItemClick();
                Completed = true;
            }

            base.OnMouseLeftButtonUp(e);

            e.Handled = true;
        }

        /// <summary>
        /// Starts a press: marks a click as pending, re-renders, and arms the hold timer.
        /// </summary>
        void gsContainerViewItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Completed = false;
            SetStyleSelected();

            // Due in 1000 ms with a period of -1, so the timer fires at most once; the state
            // string passed here is not read by Tick.
            holdTimer = new System.Threading.Timer(new System.Threading.TimerCallback(Tick), "Tick....", 1000, -1);

            base.OnMouseLeftButtonDown(e);

            e.Handled = true;
        }
        /// <summary>
        /// Leaving the element cancels the press: the timer is dropped and Completed is set, so a
        /// later release outside raises neither click nor hold.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                if (holdTimer != null)
                {
                    holdTimer.Dispose();
                    holdTimer = null;
                }
            }
            catch { }
            Completed = true;
            if (visualMouseState != VisualMouseStateEnum.Normal)
                SetStyleNormal();
            base.OnMouseLeave(e);
            e.Handled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread once the button has been held for one second. It consumes
        /// the press so that the release raises no click. Unless the item is moving, it queues the
        /// UI work on the dispatcher.
        /// </summary>
        private void Tick(object data)
        {
            Completed = true;
            try
            {
                holdTimer.Dispose();
                holdTimer = null;
            }
            catch { }
            if (!this.IsMoving)
            {
                // Both actions are queued at the same priority and run in order: a re-render
                // first, then the hold event. Mouse.GetPosition inside the second must run on the
                // UI thread.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        SetStyleHoldSelectedNormal();
                    }
                ));
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        SetStyleClickHold();
                    }
                ));
            }
        }

        private void SetStyleNormal()
        {
            RenderImage();
        }

        private void SetStyleSelected()
        {
            RenderImage();
        }

        private void SetStyleHoldSelectedNormal()
        {
            RenderImage();
        }

        protected virtual void SetStyleClick()
        {
            ItemClick();
        }

        /// <summary>
        /// Reports the hold with the pointer position relative to _ContentBorder, so a handler
        /// receives item-local coordinates.
        /// </summary>
        protected virtual void SetStyleClickHold()
        {
            ItemHoldClick(Mouse.GetPosition(_ContentBorder));
        }
        #endregion Eventos

        #region Eventos

        /// <summary>
        /// Each raise method below checks for subscribers before invoking, so with no handler
        /// attached a click is silently ignored; every event passes this item and its ItemCodigo.
        /// </summary>
        public delegate void ContainerViewItemClick(object sender, string CodigoItem);
        public event ContainerViewItemClick OnContainerViewItemClick;
        protected void ItemClick()
        {
            if (OnContainerViewItemClick != null)
                OnContainerViewItemClick(this, ItemCodigo);
        }

        /// <summary>
        /// Unlike the other events, the hold event also carries the point where the button was
        /// held.
        /// </summary>
        public delegate void ContainerViewItemHoldClick(object sender, string CodigoItem, Point thePoint);
        public event ContainerViewItemHoldClick OnContainerViewItemHoldClick;
        protected void ItemHoldClick(Point thePoint)
        {
            if (OnContainerViewItemHoldClick != null)
                OnContainerViewItemHoldClick(this, ItemCodigo, thePoint);
        }

        public delegate void ContainerViewItemDeleteClick(object sender, string CodigoItem);
        public event ContainerViewItemDeleteClick OnContainerViewItemDeleteClick;
        /// <summary>
        /// Raised by the delete button's handler and also by IsMouseOverExtenders when the pointer
        /// is over the delete button.
        /// </summary>
        protected void ItemDeleteClick()
        {
            if (OnContainerViewItemDeleteClick != null)
                OnContainerViewItemDeleteClick(this, ItemCodigo);
        }

        public delegate void ContainerViewItemCreateClick(object sender, string CodigoItem);
        public event ContainerViewItemCreateClick OnContainerViewItemCreateClick;
        protected void ItemCreateClick()
        {
            if (OnContainerViewItemCreateClick != null)
                OnContainerViewItemCreateClick(this, ItemCodigo);
        }

        public delegate void ContainerViewItemRecoverClick(object sender, string CodigoItem);
        public event ContainerViewItemRecoverClick OnContainerViewItemRecoverClick;
        protected void ItemRecoverClick()
        {
            if (OnContainerViewItemRecoverClick != null)
                OnContainerViewItemRecoverClick(this, ItemCodigo);
        }

        public delegate void ContainerViewItemDescartarClick(object sender, string CodigoItem);
        public event ContainerViewItemDescartarClick OnContainerViewItemDescartarClick;
        protected void ItemDescartarClick()
        {
            if (OnContainerViewItemDescartarClick != null)
                OnContainerViewItemDescartarClick(this, ItemCodigo);
        }

        public delegate void ContainerViewItemMoveClick(object sender, string CodigoItem);
        public event ContainerViewItemMoveClick OnContainerViewItemMoveClick;
        protected void ItemMoveClick()
        {
            if (OnContainerViewItemMoveClick != null)
                OnContainerViewItemMoveClick(this, ItemCodigo);
        }

        public delegate void ContainerViewItemProformaClick(object sender, string CodigoItem);
        public event ContainerViewItemProformaClick OnContainerViewItemProformaClick;
        protected void ItemProformaClick()
        {
            if (OnContainerViewItemProformaClick != null)
                OnContainerViewItemProformaClick(this, ItemCodigo);
        }

        public delegate void ContainerViewItemDesbloquearClick(object sender, string CodigoItem);
        public event ContainerViewItemDesbloquearClick OnContainerViewItemDesbloquearClick;
        protected void ItemDesbloquearClick()
        {
            if (OnContainerViewItemDesbloquearClick != null)
                OnContainerViewItemDesbloquearClick(this, ItemCodigo);
        }
        #endregion
        #region Métodos Privados
        /// <summary>
        /// Linear search of the global post list, comparing the argument with each entry's Codigo;
        /// returns the first match, or null when none matches.
        /// </summary>
        public static pellaVo.Persistence.gsPuesto GetPuestoByName(string codigo)
        {
            for (int i = 0; i < Persistence.gsCore.Puestos.Puestos.Count; i++)
            {
                if (pellaVo.Persistence.gsCore.Puestos.Puestos[i].Codigo == codigo)
                {
                    return pellaVo.Persistence.gsCore.Puestos.Puestos[i];
                }
            }
            return null;
        }


        #endregion
        #endregion

        /// <summary>
        /// Left empty without calling the base, so nothing the base classes do in this override
        /// runs here; sizing is driven through Reposiciona and ArrangeChildElements instead.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
        }

        /// <summary>
        /// Draws the 14x14 state badge, but only for the type named gsContainerViewItemPuesto;
        /// other types always have it hidden. With estado true the colour is green for no ticket,
        /// orange for a ticket with an empty Owner and red for a ticket with an Owner. With estado
        /// false the badge is hidden.
        /// </summary>
        protected void ShowPuestoEstado(bool estado)
        {
            // flag is always true, so the else-if branch below is reached exactly when estado is
            // false.
            bool flag = true;
            if (this.GetType().Name != "gsContainerViewItemPuesto")
                this._ContentCanvasInfo.Visibility = Visibility.Hidden;
            else
            {
                if (estado == flag)
                {
                    if (this.ItemTicket != null)
                    {
                        if (this.ItemTicket.GetCabecera().Owner == null || this.ItemTicket.GetCabecera().Owner == "")
                        {
                            this._ContentBorderEstado.Width = 14;
                            this._ContentBorderEstado.Height = 14;
                            this._ContentBorderEstado.BorderBrush = new SolidColorBrush(Colors.DarkOrange);
                            this._ContentBorderEstado.BorderThickness = new Thickness(1.5d);
                            this._ContentBorderEstado.CornerRadius = new CornerRadius(3);
                            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.Orange, 0));
                            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
                            this._ContentBorderEstado.Background = linearGradientBrush;

                            this._ContentCanvasInfo.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this._ContentBorderEstado.Width = 14;
                            this._ContentBorderEstado.Height = 14;
                            this._ContentBorderEstado.BorderBrush = new SolidColorBrush(Colors.DarkRed);
                            this._ContentBorderEstado.BorderThickness = new Thickness(1.5d);
                            this._ContentBorderEstado.CornerRadius = new CornerRadius(3);
                            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.Red, 0));
                            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.DarkRed, 1));
                            this._ContentBorderEstado.Background = linearGradientBrush;

                            this._ContentCanvasInfo.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this._ContentBorderEstado.Width = 14;
                        this._ContentBorderEstado.Height = 14;
                        this._ContentBorderEstado.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
                        this._ContentBorderEstado.BorderThickness = new Thickness(1.5d);
                        this._ContentBorderEstado.CornerRadius = new CornerRadius(3);
                        LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                        linearGradientBrush.GradientStops.Add(new GradientStop(Colors.Green, 0));
                        linearGradientBrush.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
                        this._ContentBorderEstado.Background = linearGradientBrush;

                        this._ContentCanvasInfo.Visibility = Visibility.Visible;
                    }
                }
                else if (estado == !flag)
                {
                    _ContentCanvasInfo.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
