/*
 * Wraps a gsEditGridView button grid behind the abstract edit-control interface and holds its
 * whole configuration until the grid exists. Layout, data-field bindings, cell sizing, ordering
 * flags and scroller mode are kept in plain fields. CreateComponent copies them onto a new grid in
 * one BeginInit/EndInit batch, wires events both ways, and then lets the grid build itself. After
 * that, item operations, freezing, sizing and the Enabled, OnlyRead and Visible state go to the
 * live grid. Click, hold-click, action and size events from the grid are re-raised as this class's
 * own events. Row-change notifications go the other way, from this class into the grid.
 */
using System.Collections.Generic;
using pellaVo.WPF;
using System.Windows.Controls;
using pellaVo.Abstract;
using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using System.Windows;
using System.Data;

namespace pellaVo.Abstract
{
    public class gsAbstractEditGridView : gsAbstractEditBaseControl
    {
        public delegate void RowChangedHandler(object sender, DataRow rowchanged, DataRowState rowchangedstate);
        public event RowChangedHandler OnRowChanged;

        /// <summary>
        /// Field bindings that tell the grid which data columns give each item's code, image,
        /// order, selected flag and text. CreateComponent copies them onto the grid.
        /// </summary>
        private gsField fieldCodigo;
        private List<gsField> fieldCollection;
        private gsField fieldImage;
        private gsField fieldOrder;
        private gsField fieldSelected;
        private gsField fieldTexto;

        public delegate void ButtonsGridItemClick(object sender, string ButtonCodigo);
        public event ButtonsGridItemClick OnButtonsGridItemClick;
        public delegate void ButtonsGridItemHoldClick(object sender, string ButtonCodigo);
        public event ButtonsGridItemHoldClick OnButtonsGridItemHoldClick;
        public delegate void ButtonsGridSizeChanged(object sender, gsGridView.ButtonsGridSizeEnum sss);
        public event ButtonsGridSizeChanged OnButtonsGridsSizeChanged;
        public delegate bool ButtonsGridActionClick(object sender);
        public event ButtonsGridActionClick OnButtonsGridActionClick;
        /// <summary>
        /// These values are only read when CreateComponent copies them onto the grid, so later
        /// changes do not reach an existing grid. GridCols is the exception because its setter
        /// forwards the change.
        /// </summary>
        private gsEnum.ButtonsGridModeEnum buttonsGridMode;
        protected int gridCellsHeight;
        protected bool gridCellsCanDecreaseSize = true;
        protected bool gridCellsCanIncreaseSize = true;
        protected int gridCellsWidth;
        protected int gridCols;
        private double gridItemsHeight;
        private string gridItemsType;
        private double gridItemsWidth;
        protected int gridRows;

        private gsEditGridView gsG;
        private gsGridOrderModeEnum gridOrderMode;

        /// <summary>
        /// Defaults to None, so no scroller bar mode is passed to the grid unless one is set before
        /// CreateComponent.
        /// </summary>
        protected gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsGridViewScrollerBarModeEnum.None;

        /// <summary>
        /// Protected, so only subclasses can decide whether the grid may change values.
        /// </summary>
        private bool gridCanChangeValues;

        private bool gridOrderByOrder;

        private bool gridOrderByText;
        private bool gridOrderByCode;
        private bool gridOrderByCount;
        private string clase;

        public string Clase
        {
            get
            {
                return clase;
            }

            set
            {
                clase = value;
            }
        }

        public gsEnum.ButtonsGridModeEnum ButtonsGridMode
        {
            get
            {
                return buttonsGridMode;
            }

            set
            {
                buttonsGridMode = value;
            }
        }

        protected bool GridCanChangeValues
        {
            get
            {
                return gridCanChangeValues;
            }

            set
            {
                gridCanChangeValues = value;
            }
        }

        public Persistence.gsField FieldCodigo
        {
            get
            {
                return fieldCodigo;
            }

            set
            {
                fieldCodigo = value;
            }
        }

        public List<Persistence.gsField> FieldCollection
        {
            get
            {
                return fieldCollection;
            }

            set
            {
                fieldCollection = value;
            }
        }

        public Persistence.gsField FieldImage
        {
            get
            {
                return fieldImage;
            }

            set
            {
                fieldImage = value;
            }
        }

        public Persistence.gsField FieldOrder
        {
            get
            {
                return fieldOrder;
            }

            set
            {
                fieldOrder = value;
            }
        }

        public Persistence.gsField FieldSelected
        {
            get
            {
                return fieldSelected;
            }

            set
            {
                fieldSelected = value;
            }
        }

        public Persistence.gsField FieldTexto
        {
            get
            {
                return fieldTexto;
            }

            set
            {
                fieldTexto = value;
            }
        }

        public bool GridCellsCanDecreaseSize
        {
            get
            {
                return gridCellsCanDecreaseSize;
            }

            set
            {
                gridCellsCanDecreaseSize = value;
            }
        }

        public bool GridCellsCanIncreaseSize
        {
            get
            {
                return gridCellsCanIncreaseSize;
            }

            set
            {
                gridCellsCanIncreaseSize = value;
            }
        }

        public int GridCellsHeight
        {
            get
            {
                return gridCellsHeight;
            }

            set
            {
                gridCellsHeight = value;
            }
        }

        public int GridCellsWidth
        {
            get
            {
                return gridCellsWidth;
            }

            set
            {
                gridCellsWidth = value;
            }
        }

        /// <summary>
        /// The value is only stored and forwarded when it differs. If the grid already exists, the
        /// new column count is pushed to it at once. Before CreateComponent it is only stored and
        /// copied over later.
        /// </summary>
        public int GridCols
        {
            get
            {
                return gridCols;
            }

            set
            {
                if (gridCols != value)
                {
                    gridCols = value;
                    if (gsG != null)
                    {
                        gsG.GridCols = gridCols;
                    }
                }
            }
        }

        public double GridItemsHeight
        {
            get
            {
                return gridItemsHeight;
            }

            set
            {
                gridItemsHeight = value;
            }
        }

        public string GridItemsType
        {
            get
            {
                return gridItemsType;
            }

            set
            {
                gridItemsType = value;
            }
        }

        public double GridItemsWidth
        {
            get
            {
                return gridItemsWidth;
            }

            set
            {
                gridItemsWidth = value;
            }
        }

        public bool GridOrderByCode
        {
            get
            {
                return gridOrderByCode;
            }

            set
            {
                gridOrderByCode = value;
            }
        }

        public bool GridOrderByCount
        {
            get
            {
                return gridOrderByCount;
            }

            set
            {
                gridOrderByCount = value;
            }
        }

        public bool GridOrderByOrder
        {
            get
            {
                return gridOrderByOrder;
            }

            set
            {
                gridOrderByOrder = value;
            }
        }

        public bool GridOrderByText
        {
            get
            {
                return gridOrderByText;
            }

            set
            {
                gridOrderByText = value;
            }
        }

        public gsGridOrderModeEnum GridOrderMode
        {
            get
            {
                return gridOrderMode;
            }

            set
            {
                gridOrderMode = value;
            }
        }

        public int GridRows
        {
            get
            {
                return gridRows;
            }

            set
            {
                gridRows = value;
            }
        }

        public gsGridViewScrollerBarModeEnum GridScrollerBarMode
        {
            get
            {
                return gridScrollerBarMode;
            }

            set
            {
                gridScrollerBarMode = value;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the grid, so this needs CreateComponent first. Assigning
        /// a list replaces the grid's whole item set through ReplaceItems.
        /// </summary>
        public List<gsGridViewItem> Items
        {
            get
            {
                return gsG.Items;
            }

            set
            {
                gsG.ReplaceItems(value);
            }
        }

        public gsAbstractEditGridView() : base()
        {
        }

        public gsAbstractEditGridView(object theParent): base(theParent)
        {
        }

        /// <summary>
        /// The configuration copies must come before EndInit so the grid sees a complete setup. The
        /// click, size and action handlers are attached after EndInit but before the grid's own
        /// CreateComponent, so events raised while it builds are relayed. Calling this twice
        /// creates a second grid and leaves the first one in place.
        /// </summary>
        public void CreateComponent()
        {
            gsG = new gsEditGridView();
            gsG.BeginInit();
            gsG.Caption = Caption;
            gsG.Left = Left;
            gsG.Top = Top;
            gsG.Width = Width;
            gsG.Height = Height;
            gsG.OnlyRead = OnlyRead;
            gsG.Required = Required;

            gsG.DataSource = DataSource;

             gsG.Editor = Editor;

            gsG.Parent = Parent;
            gsG.ParentWindow = ParentWindow;

            gsG.ButtonsGridMode = ButtonsGridMode;

            gsG.GridCols = GridCols;
            gsG.GridRows = GridRows;

            gsG.GridCellsWidth = GridCellsWidth;
            gsG.GridCellsHeight = GridCellsHeight;

            gsG.GridCellsCanIncreaseSize = GridCellsCanIncreaseSize;
            gsG.GridCellsCanDecreaseSize = GridCellsCanDecreaseSize;

            gsG.GridOrderMode = GridOrderMode;

            gsG.FieldCodigo = fieldCodigo;
            gsG.FieldImage = fieldImage;
            gsG.FieldOrder = fieldOrder;
            gsG.FieldSelected = fieldSelected;
            gsG.FieldTexto = fieldTexto;
            gsG.GridItemsType = gridItemsType;
            gsG.GridItemsWidth = gridItemsWidth;
            gsG.GridItemsHeight = gridItemsHeight;

            gsG.GridScrollerBarMode = gridScrollerBarMode;
            gsG.GridCanChangeValues = GridCanChangeValues;

            gsG.GridOrderByCode = GridOrderByCode;
            gsG.GridOrderByCount = GridOrderByCount;
            gsG.GridOrderByOrder = GridOrderByOrder;
            gsG.GridOrderByText = GridOrderByText;
            gsG.Clase = Clase;

            // Subscribing the grid to this class's OnRowChanged lets outside code call RowChanged
            // here and have the grid apply the row change.
            OnRowChanged += gsG.RowChanged;

            // Refresh requests raised by the grid are routed to the inherited RefreshDatabase
            // handler.
            gsG.OnRefreshDatabase += RefreshDatabase;
            gsG.ID = this.ID;
            gsG.EndInit();

            gsG.OnButtonsGridItemClick += gsG_OnButtonsGridItemClick;
            gsG.OnButtonsGridItemHoldClick += gsG_OnButtonsGridItemHoldClick;
            gsG.OnButtonsGridActionClick += gsG_OnButtonsGridActionClick;
            gsG.OnButtonsGridsSizeChanged += gsG_OnButtonsGridsSizeChanged;
            gsG.CreateComponent();
            SetInitialValue();
        }

        /// <summary>
        /// Relays a size change from the grid, but reports this wrapper as the sender instead of
        /// the grid.
        /// </summary>
        private void gsG_OnButtonsGridsSizeChanged(object sender, gsGridView.ButtonsGridSizeEnum sss)
        {
            NotifySizeChanged(sss);
        }

        /// <summary>
        /// Sets the grid size directly, so the grid must already exist.
        /// </summary>
        public void SetGridSize(gsGridView.ButtonsGridSizeEnum value)
        {
            gsG.GridSize = value;
        }

        private void SetInitialValue()
        {
        }

        /// <summary>
        /// Base teardown runs first. The grid is disposed only if CreateComponent actually created
        /// it.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            if (gsG != null)
            {
                gsG.Dispose();
            }
        }

        /// <summary>
        /// Does nothing before CreateComponent. ClearItems, ReplaceItems and RemoveItem have no
        /// such check and need the grid to exist.
        /// </summary>
        public void AddItem(gsGridViewItem item)
        {
            if (gsG != null)
                gsG.AddItem(item);
        }
        public void ClearItems()
        {
            gsG.ClearItems();
        }

        public void ReplaceItems(List<gsGridViewItem> Nuevo)
        {
            gsG.ReplaceItems(Nuevo);
        }

        public void RemoveItem(gsGridViewItem gi)
        {
            gsG.RemoveItem(gi);
        }

        /// <summary>
        /// Freeze and UnFreeze go to the grid and are skipped when the grid does not exist yet.
        /// </summary>
        public void Freeze()
        {
            if (gsG != null)
                gsG.Freeze();
        }

        public void UnFreeze()
        {
            if (gsG != null)
                gsG.UnFreeze();
        }

        /// <summary>
        /// The event is copied to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation. The other relays
        /// use the same pattern.
        /// </summary>
        private void NotifySizeChanged(gsGridView.ButtonsGridSizeEnum sss)
        {
            ButtonsGridSizeChanged k = OnButtonsGridsSizeChanged;
            if (k != null)
                k(this, sss);
        }

        /// <summary>
        /// Hold and normal clicks keep the grid's original sender and pass along the pressed
        /// button's code unchanged.
        /// </summary>
        private void gsG_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            ButtonsGridItemHoldClick k = OnButtonsGridItemHoldClick;
            if (k != null)
                k(sender, ButtonCodigo);
        }

        private void gsG_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            ButtonsGridItemClick k = OnButtonsGridItemClick;
            if (k != null)
                k(sender, ButtonCodigo);
        }

        /// <summary>
        /// Raises OnRowChanged with this wrapper as sender. Because CreateComponent subscribed the
        /// grid's RowChanged, the grid receives every row change passed in here.
        /// </summary>
        public void RowChanged(object sender, DataRow rowchanged, DataRowState rowchangedstate)
        {
            RowChangedHandler k = OnRowChanged;
            if (k != null)
                k(this, rowchanged, rowchangedstate);
        }
        /// <summary>
        /// Enabled, OnlyRead and Visible are propagated to the inner grid after creation.
        /// </summary>
        protected override void OtherPropertiesChanged()
        {
            // Before CreateComponent there is no grid, so these values only take effect once they
            // are copied at creation.
            if (gsG != null)
            {
                gsG.IsEnabled = Enabled;
                gsG.OnlyRead = OnlyRead;
                gsG.Visible = Visible;
            }
        }
        /// <summary>
        /// Returns null until CreateComponent has built the grid.
        /// </summary>
        public override object GetVisualObject()
        {
            return gsG;
        }

        /// <summary>
        /// Returns false when nobody handles the action. With several subscribers, the multicast
        /// delegate returns only the last handler's result.
        /// </summary>
        private bool gsG_OnButtonsGridActionClick(object sender)
        {
            ButtonsGridActionClick k = OnButtonsGridActionClick;
            if (k != null)
                return k(sender);
            return false;
        }
    }
}
