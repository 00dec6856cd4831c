/*
 * Shows a zone's consumption spots ("puestos") and the open tickets placed on them, and lets the
 * user create, recover, preview, move, merge, unassign, discard, unlock or print a proforma of a
 * ticket. A zone menu on the left sets ZonaActual, whose setter calls SetZonaActual and then
 * LoadPuestosPlano. That rebuilds the right-hand container as a floor plan from stored coordinates
 * or as a five-wide grid. Clicks on container items either preview the ticket's header and lines
 * below the menu or, in Moving mode, move or merge the ticket held in TicketMoving. Saving and
 * ticket changes are not done here: each action raises an event for the host to handle. When
 * MultiEnvironment is set, a BackgroundWorker queues a refresh pass on the UI dispatcher about
 * every three seconds, coordinated through the HACIENDO flag and the ResourceLock semaphore.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using System.Runtime.CompilerServices;

using gsC = pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// RowsZonas must be assigned before InitializeLayout runs, because CrearBotonesMenu enumerates
    /// it with no null check. RowsPuestos must be assigned before any zone is selected.
    /// </summary>
    public class gsWindowCardPuestos : gsWindowCard
    {
        #region "Propiedades e Instancias"
        /// <summary>
        /// Backing field for ZonaActual. Holds the zone code of the selected menu entry. The "Sin
        /// puestos" entry has code "", which makes the container list the tickets whose header Zona
        /// is empty.
        /// </summary>
        private string zonaActual;

        /// <summary>
        /// The setter never compares old and new values, so assigning the same zone again still
        /// re-syncs the menu highlight and rebuilds the container.
        /// </summary>
        public string ZonaActual
        {
            get { return zonaActual; }
            set
            {
                zonaActual = value;
                SetZonaActual();
            }
        }
        /// <summary>
        /// When true, the "Sin puestos" menu entry is not created and the unassign button stays
        /// hidden in Moving mode. Set it before InitializeLayout, because the menu is built there.
        /// </summary>
        public bool ForzarMesa;

        protected gsEditGridView _ContentMenu;
        protected gsContainerView _ContentContainer;

        protected gsEditButton _ContentButtonRejilla;
        protected gsEditButton _ContentButtonPlano;

        protected Button _ContentButtonDesasociar;
        protected Button _ContentButtonCancelar;

        /// <summary>
        /// Rows are read by column name: Zona_Codigo, Codigo, Tipo ("PTO" or "DEC"),
        /// Codigo_Grafico, Nombre, XPOS, YPOS, WIDTH and HEIGHT. A row whose Codigo is "FLOOR"
        /// gives the floor size for its zone.
        /// </summary>
        public DataRowCollection RowsPuestos;
        public DataRowCollection RowsZonas;
        /// <summary>
        /// Looked up by header Zona and Puesto to find a spot's ticket. The discard and merge paths
        /// remove tickets from it, and the refresh pass compares container items against it.
        /// </summary>
        public List<gsC.gsTicket> RowsTickets;

        /// <summary>
        /// Set by the create and recover handlers just before the card closes with DialogResult
        /// true, so the caller reads it after the dialog returns. It may be null when no subscriber
        /// returns a ticket.
        /// </summary>
        public gsC.gsTicket TicketActual;
        /// <summary>
        /// Ticket chosen with the move action. It stays set while the container is in Moving mode
        /// and goes back to null when the move or merge is confirmed, or cancelled with the cancel
        /// button.
        /// </summary>
        public gsC.gsTicket TicketMoving;

        /// <summary>
        /// Last view chosen: true for floor plan, false for grid. It is reused when a handler
        /// reloads the container, and IsPlanoDefinido overwrites it.
        /// </summary>
        private bool _VistaPlano;
        /// <summary>
        /// Zone last passed to LoadPuestosPlano. The move, merge, discard and unassign handlers
        /// reload and assign with this value rather than with ZonaActual.
        /// </summary>
        private string _ZonaActual;
        /// <summary>
        /// When false, the discard action only shows a no-permission message and the ticket is left
        /// unchanged.
        /// </summary>
        public bool _CanUserDescartar;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Ticket line list below the header. InitializeLayout replaces the instance created in the
        /// constructor, and the Closing handler disposes it.
        /// </summary>
        private gsEditGridViewVariable gvTicket;
        private gsCabeceraTicket gvCabecera;

        /// <summary>
        /// Backing field for TicketPreview.
        /// </summary>
        private gsC.gsTicket ticketPreview;

        /// <summary>
        /// Only creates the controls. Their size, position and parent canvas are set later in
        /// InitializeLayout and InitializeStyle.
        /// </summary>
        public gsWindowCardPuestos()
		{
            Kind = gsEnum.CardKind.Puestos;
            Caption = gsLanguaje.GetLanguajeString("Tickets en puestos de consumo.");

            windowWidth = 1010;
            windowHeight = 760;

            // The Closing handler stops the refresh worker before it disposes the controls.
            this.Closing += new System.ComponentModel.CancelEventHandler(gsWindowCardPuestos_Closing);

            _ContentMenu = new gsEditGridView();
            _ContentContainer = new gsContainerView();
            // Hooked once here, so every click on a plan or grid item, including the floor and
            // decorations, reaches _ContentContainer_OnContainerViewItemClick.
            _ContentContainer.OnContainerViewItemClick += new gsContainerView.ContainerViewItemClick(_ContentContainer_OnContainerViewItemClick);

            gvTicket = new gsEditGridViewVariable();
            gvCabecera = new gsCabeceraTicket();

		}

        /// <summary>
        /// The setter rebuilds the header and line list only when the reference changes, so
        /// assigning the ticket already shown does nothing. Assigning null clears both.
        /// </summary>
        public gsC.gsTicket TicketPreview
        {
            get { return ticketPreview; }
            set
            {
                if (ticketPreview != value)
                {
                    ticketPreview = value;
                    RecoverLineas(ticketPreview);
                }
            }
        }

        /// <summary>
        /// The caller must be a Window; any other object makes the cast throw InvalidCastException.
        /// </summary>
        public gsWindowCardPuestos(Object _TheCallerForm)
            : this()
		{
            TheCallerWindow = (Window)_TheCallerForm;
        }

        /// <summary>
        /// When true, InitializeLayout starts the periodic refresh worker through RunThread.
        /// </summary>
        public bool MultiEnvironment;

        /// <summary>
        /// Static, so every instance of this card shares one semaphore, and each new worker created
        /// by RunThread replaces it. It has a maximum count of one, so only one refresh pass holds
        /// it at a time.
        /// </summary>
        private static Semaphore ResourceLock;

        /// <summary>
        /// CanCloseCard runs first so the worker is cancelled and given time to finish before the
        /// controls a refresh pass uses are disposed and set to null.
        /// </summary>
        private void gsWindowCardPuestos_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CanCloseCard();

            gvTicket.Dispose();
            gvTicket = null;
            gvCabecera.Dispose();
            gvCabecera = null;
            _ContentMenu.Dispose();
            _ContentMenu = null;
            _ContentContainer.ClearItems();
            _ContentContainer = null;
            // The close is never vetoed.
            e.Cancel = false;
        }

        #endregion

        #region "Layout"
        /// <summary>
        /// Does nothing until ComponentInitialized is true. All Top and Left values are canvas
        /// coordinates inside _ContentCanvas. The container gets BeginInit here, and
        /// InitializeStyle completes it once InnerSize is known.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentMenu.BeginInit();
                _ContentMenu.Editor = null;
                _ContentMenu.Caption = "";
                _ContentMenu.Top = 60;
                _ContentMenu.Left = 10;
                _ContentMenu.Width = 310;
                _ContentMenu.Height = 230;
                _ContentMenu.GridItemsType = "Imageless";

                _ContentMenu.GridCellsCanDecreaseSize = false;
                _ContentMenu.GridCellsCanIncreaseSize = false;
                // Two columns by five rows of 120 by 40 cells fit the 310 by 230 menu. Scrolling
                // is set to None and cell sizes are fixed.
                _ContentMenu.GridCols = 2;
                _ContentMenu.GridRows = 5;
                _ContentMenu.GridItemsWidth = 120;
                _ContentMenu.GridItemsHeight = 40;
                _ContentMenu.ElementBackground = new SolidColorBrush(Colors.Black);
                _ContentMenu.ElementBackground.Opacity = 0.3;
                // SelectionONE lets the menu highlight one zone at a time, matching what
                // SetZonaActual does by hand.
                _ContentMenu.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
                _ContentMenu.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;

                _ContentMenu.Parent = this._ContentCanvas;
                _ContentMenu.ParentWindow = this;
                _ContentMenu.OnButtonsGridItemClick += new gsEditGridView.ButtonsGridItemClick(_ContentMenu_OnButtonsGridItemClick);

                _ContentMenu.EndInit();

                // Called after the menu's EndInit so items are added to a menu that is already
                // configured.
                CrearBotonesMenu();

                _ContentContainer.BeginInit();
                _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                _ContentCanvas.Children.Add(_ContentContainer);

                _ContentButtonPlano = new gsEditButton();
                _ContentButtonPlano.BeginInit();
                _ContentButtonPlano.Top = 60;
                _ContentButtonPlano.Left = 330;
                _ContentButtonPlano.Height = 30;
                _ContentButtonPlano.Width = 120;
                _ContentButtonPlano.Parent = this._ContentCanvas;
                _ContentButtonPlano.ButtonText = gsLanguaje.GetLanguajeString("Vista Plano");
                _ContentButtonPlano.OnButtonClick += new gsEditButton.ButtonClickHandler(_ContentButtonPlano_OnButtonClick);
                _ContentButtonPlano.EndInit();
                // In the BASIC version the plan button is disabled, and SetZonaActual reloads with
                // _VistaPlano instead of calling IsPlanoDefinido.
                if (gsCore._Version == (int)gsEnum.VersionEnum.BASIC)
                {
                    _ContentButtonPlano.IsEnabled = false;
                }

                _ContentButtonRejilla = new gsEditButton();
                _ContentButtonRejilla.BeginInit();
                _ContentButtonRejilla.Top = 60;
                _ContentButtonRejilla.Left = 460;
                _ContentButtonRejilla.Height = 30;
                _ContentButtonRejilla.Width = 120;
                _ContentButtonRejilla.Parent = this._ContentCanvas;
                _ContentButtonRejilla.ButtonText = gsLanguaje.GetLanguajeString("Vista Cuadrícula");
                _ContentButtonRejilla.OnButtonClick += new gsEditButton.ButtonClickHandler(_ContentButtonRejilla_OnButtonClick);
                _ContentButtonRejilla.EndInit();
                
                // Both buttons start hidden. They appear only when the move action puts the
                // container in Moving mode.
                _ContentButtonDesasociar = new Button();
                _ContentButtonDesasociar.Visibility = Visibility.Hidden;
                _ContentButtonDesasociar.Click += new RoutedEventHandler(_ContentButtonDesasociar_Click);

                _ContentButtonCancelar = new Button();
                _ContentButtonCancelar.Visibility = Visibility.Hidden;
                _ContentButtonCancelar.Click += new RoutedEventHandler(_ContentButtonCancelar_Click);
                    
                _ContentCanvas.Children.Add(_ContentButtonDesasociar);
                _ContentCanvas.Children.Add(_ContentButtonCancelar);

                _ContentButtonDesasociar.IsTabStop = false;
                _ContentButtonDesasociar.Width = 120;
                _ContentButtonDesasociar.Height = 30;
                _ContentButtonDesasociar.Content = gsLanguaje.GetLanguajeString("Quitar de Puesto");
                _ContentButtonDesasociar.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                _ContentButtonCancelar.IsTabStop = false;
                _ContentButtonCancelar.Width = 120;
                _ContentButtonCancelar.Height = 30;
                _ContentButtonCancelar.Content = gsLanguaje.GetLanguajeString("Cancelar");
                _ContentButtonCancelar.Style = (Style)gsDictionaryManager.Resource("gsRedSolidButton");

                // Places both buttons on the same row as the plan button (left 330) and grid
                // button (left 460), continuing the 130-pixel spacing.
                this.PosicionaLeftTop(_ContentButtonDesasociar, 590, 60);
                this.PosicionaLeftTop(_ContentButtonCancelar, 720, 60);

                // Replaces the header created in the constructor with one parented to the canvas
                // at left 10, top 300, under the zone menu.
                gvCabecera = new gsCabeceraTicket();
                gvCabecera.BeginInit();
                gvCabecera.Width = 310;
                gvCabecera.Height = 100;
                gvCabecera.Parent = _ContentCanvas;
                gvCabecera.Left = 10;
                gvCabecera.Top = 300;
                gvCabecera.EndInit();

                gvTicket = new gsEditGridViewVariable();
                gvTicket.BeginInit();

                gvTicket.AllowDeleting = false;

                gvTicket.AllowSorting = false;

                gvTicket.ElementClass = "LightBlue";
                gvTicket.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
                gvTicket.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;

                gvTicket.Top = 410;
                gvTicket.Left = 10;
                gvTicket.Width = 310;
                gvTicket.Height = 285;

                gvTicket.Parent = _ContentCanvas;
                gvTicket.ParentWindow = this;

                gvTicket.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;

                gvTicket.EndInit();

                // RunThread does nothing when a worker already exists, so the worker starts at
                // most once per card until CanCloseCard clears it.
                if (MultiEnvironment)
                {
                    RunThread();
                }
            }
        }

        /// <summary>
        /// Rebuilds the current zone as a grid and remembers the choice so later reloads by the
        /// action handlers keep the grid.
        /// </summary>
        private void _ContentButtonRejilla_OnButtonClick(object sender)
        {
            LoadPuestosPlano(ZonaActual, false);
            _VistaPlano = false;
        }

        /// <summary>
        /// A plan is drawn only for a non-empty zone. For the "Sin puestos" entry LoadPuestosPlano
        /// still builds the grid, yet _VistaPlano is recorded as true.
        /// </summary>
        private void _ContentButtonPlano_OnButtonClick(object sender)
        {
            LoadPuestosPlano(ZonaActual, true);
            _VistaPlano = true;
        }

        /// <summary>
        /// Sizes the container from InnerSize: 340 pixels narrower (330 left offset plus a 10
        /// margin) and 155 pixels shorter. For example, an inner area of 1000 by 700 gives 660 by
        /// 545, placed at 330,100.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();

                _ContentContainer.Width = InnerSize.Width - 340;
                _ContentContainer.Height = InnerSize.Height - 155;
                _ContentContainer.EndInit();
                this.PosicionaLeftTop(_ContentContainer, 330, 100);

                // Disables and hides the first of the base card's buttons.
                this.TheButtons[0].IsEnabled = false;
                this.TheButtons[0].Visibility = Visibility.Hidden;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the preview: sets the header's ticket, then makes one 260 by 40 item per line
        /// whose Estado is not "D", the mark the discard handler sets. ItemOrder counts only kept
        /// lines, so lines A, B (Estado "D") and C get orders 0 and 1. A null ticket yields an
        /// empty list, so the grid is cleared.
        /// </summary>
        private void RecoverLineas(gsC.gsTicket Ticket)
        {
            List<gsGridViewItem> l = new List<gsGridViewItem>();

            gvCabecera.Ticket = Ticket;

            if (Ticket != null)
            {
                gsGridViewItemLineaTicket Linea;
                foreach (gsC.gsTicketLinea ln in Ticket.GetLineasTicket())
                {
                    if (ln.Estado != "D")
                    {
                        Linea = new gsGridViewItemLineaTicket();
                        Linea.BeginInit();
                        Linea.Width = 260;
                        Linea.Height = 40;
                        Linea.ItemOrder = l.Count;
                        Linea.ItemText = ln.CodigoArticulo;
                        Linea.ItemTicketLinea = ln;
                        Linea.EndInit();
                        l.Add(Linea);
                    }                
                }
            }
            // Clears the grid first, then replaces its items with the new list.
            gvTicket.ClearItems();
            gvTicket.ReplaceItems(l);            
        }

        #region "Zonas de Ticket"

        /// <summary>
        /// Rebuilds the zone menu from scratch. Unless ForzarMesa is set, the first item is "Sin
        /// puestos" with code "" and order 0. Each RowsZonas row then adds one item whose order is
        /// the current item count, so orders stay contiguous: three zones give 0 to 3 with the
        /// extra entry, or 0 to 2 without it.
        /// </summary>
        private void CrearBotonesMenu()
        {
            // Freeze and UnFreeze bracket the whole rebuild.
            _ContentMenu.Freeze();

            // Removes the first item until none are left.
            while (_ContentMenu.Items.Count > 0)
            {
                _ContentMenu.RemoveItem(_ContentMenu.Items[0]);
            }

            if (!ForzarMesa)
            {
                gsGridViewItemImageless it = new gsGridViewItemImageless();
                it.BeginInit();
                it.Width = 120;
                it.Height = 40;
                it.ItemCodigo = "";
                it.ItemOrder = 0;
                it.ItemText = gsLanguaje.GetLanguajeString("Sin puestos");
                it.ItemSelected = false;
                it.EndInit();
                _ContentMenu.AddItem(it);
            }

            gsGridViewItemImageless item;
            foreach (DataRow rw in RowsZonas)
            {
                item = new gsGridViewItemImageless();
                item.BeginInit();
                item.Width = 120;
                item.Height = 40;
                item.ItemCodigo = rw.Field<string>("Codigo");
                item.ItemOrder = _ContentMenu.Items.Count;
                item.ItemText = rw.Field<string>("Nombre");
                item.ItemSelected = false;
                item.EndInit();
                _ContentMenu.AddItem(item);
            }

            _ContentMenu.UnFreeze();
        }

        /// <summary>
        /// Rebuilds the container for one zone. It draws a floor plan only when vistaplano is true
        /// and zona is non-empty; otherwise it draws a grid. Both paths clear the container, add a
        /// floor item sized to the container minus 30 at 15,15, then add spot items wired to the
        /// same six action handlers. At the end the zone is recorded in _ZonaActual.
        /// </summary>
        private void LoadPuestosPlano(string zona, bool vistaplano)
        {
            if ((vistaplano) && (zona != ""))
            {
                _ContentContainer.Freeze();
                _ContentContainer.ClearItems();

                gsContainerViewItemFloor Floor = new gsContainerViewItemFloor();
                Floor.BeginInit();
                Floor.ItemCodigo = "FLOOR";
                Floor.ItemWidth = _ContentContainer.Width - 30;
                Floor.ItemHeight = _ContentContainer.Height - 30;
                Floor.ItemXPos = 15;
                Floor.ItemYPos = 15;
                Floor.ItemSelected = false;
                Floor.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                // Positions the floor at its default place before any stored FLOOR row resizes it.
                Floor.Reposiciona(Floor.ItemXPos, Floor.ItemYPos);

                foreach (DataRow Pto in RowsPuestos)
                {
                    // A FLOOR row for the zone overrides the floor's width and height from the
                    // database but keeps it at 15,15. If there are several such rows, the last one
                    // wins.
                    if ((Pto.Field<string>("Zona_Codigo") == zona) && (Pto.Field<string>("Codigo") == "FLOOR"))
                    {
                        decimal xx = Pto.Field<decimal>("XPOS");
                        xx = 15 - xx;

                        decimal yy = Pto.Field<decimal>("YPOS");
                        yy = 15 - yy;

                        Floor.Reposiciona(Convert.ToDouble(15), Convert.ToDouble(15), Convert.ToDouble(Pto.Field<decimal>("WIDTH")), Convert.ToDouble(Pto.Field<decimal>("HEIGHT")));
                    }
                }

                // The floor is added before any spot, so it is the first entry in ContainerItems.
                Floor.EndInit();
                _ContentContainer.AddItem(Floor);

                foreach (DataRow Pto in RowsPuestos)
                {
                    // Plan view draws only rows of this zone that have a non-null, non-empty
                    // Codigo_Grafico. A spot without one appears in grid view but not on the plan.
                    if ((Pto.Field<string>("Zona_Codigo") == zona) && (Pto.Field<string>("Codigo") != "FLOOR") && (!Pto.IsNull("Codigo_Grafico")) && (Pto.Field<string>("Codigo_Grafico") != ""))
                    {
                        // "PTO" rows become clickable spots carrying their ticket. "DEC" rows
                        // become decorations with no ticket and no handlers. Rows with any other
                        // Tipo are skipped.
                        if (Pto.Field<string>("Tipo") == "PTO")
                        {
                            gsContainerViewItemPuesto d0 = new gsContainerViewItemPuesto();
                            d0.BeginInit();
                            d0.ItemCodigo = Pto.Field<string>("Codigo");
                            d0.DecoratorName = Pto.Field<string>("Codigo_Grafico");
                            d0.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                            d0.ItemSelected = false;
                            // Gets the first ticket whose header Zona and Puesto match. It is null
                            // when the spot is free or RowsTickets is null.
                            d0.ItemTicket = GetTicketByPuesto(zona, Pto.Field<string>("Codigo"));
                            d0.ItemPuestoName = Pto.Field<string>("Nombre");
                            d0.OnContainerViewItemCreateClick += new gsContainerViewItem.ContainerViewItemCreateClick(d0_OnContainerViewItemCreateClick);
                            d0.OnContainerViewItemRecoverClick += new gsContainerViewItem.ContainerViewItemRecoverClick(d0_OnContainerViewItemRecoverClick);
                            d0.OnContainerViewItemDescartarClick += new gsContainerViewItem.ContainerViewItemDescartarClick(d0_OnContainerViewItemDescartarClick);
                            d0.OnContainerViewItemMoveClick += new gsContainerViewItem.ContainerViewItemMoveClick(d0_OnContainerViewItemMoveClick);
                            d0.OnContainerViewItemProformaClick += new gsContainerViewItem.ContainerViewItemProformaClick(d0_OnContainerViewItemProformaClick);
                            d0.OnContainerViewItemDesbloquearClick += new gsContainerViewItem.ContainerViewItemDesbloquearClick(d0_OnContainerViewItemDesbloquearClick);
                            d0.IsEnabled = true;
                            d0.EndInit();

                            _ContentContainer.AddItem(d0);

                            // Places the spot at its stored XPOS, YPOS, WIDTH and HEIGHT,
                            // converted from decimal to double, after it is added to the
                            // container.
                            d0.Reposiciona(Convert.ToDouble(Pto.Field<decimal>("XPOS")), Convert.ToDouble(Pto.Field<decimal>("YPOS")), Convert.ToDouble(Pto.Field<decimal>("WIDTH")), Convert.ToDouble(Pto.Field<decimal>("HEIGHT")));
                        }
                        else if (Pto.Field<string>("Tipo") == "DEC")
                        {
                            gsContainerViewItemDecoration d0 = new gsContainerViewItemDecoration();
                            d0.BeginInit();
                            d0.ItemCodigo = Pto.Field<string>("Codigo");
                            d0.DecoratorName = Pto.Field<string>("Codigo_Grafico");
                            d0.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                            d0.ItemSelected = false;
                            d0.IsEnabled = true;
                            d0.EndInit();

                            _ContentContainer.AddItem(d0);

                            d0.Reposiciona(Convert.ToDouble(Pto.Field<decimal>("XPOS")), Convert.ToDouble(Pto.Field<decimal>("YPOS")), Convert.ToDouble(Pto.Field<decimal>("WIDTH")), Convert.ToDouble(Pto.Field<decimal>("HEIGHT")));
                        }
                    }
                }

                _ContentContainer.UnFreeze();
            }

            else
            {
                _ContentContainer.Freeze();
                _ContentContainer.ClearItems();

                gsContainerViewItemFloor Floor = new gsContainerViewItemFloor();
                Floor.BeginInit();
                Floor.ItemCodigo = "FLOOR";
                Floor.ItemWidth = _ContentContainer.Width - 30;
                Floor.ItemHeight = _ContentContainer.Height - 30;
                Floor.ItemXPos = 15;
                Floor.ItemYPos = 15;
                Floor.ItemSelected = false;
                Floor.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                Floor.Reposiciona(Floor.ItemXPos, Floor.ItemYPos);
                Floor.EndInit();
                _ContentContainer.AddItem(Floor);

                // X is the grid column and Y the row. After each cell X advances, wrapping to the
                // next row after five cells. A cell at column X and row Y sits at (X*115+30,
                // Y*110+30), so the sixth cell (X=0, Y=1) lands at 30,140.
                int X = 0;
                int Y = 0;                

                
                    // For a named zone, one cell is made per "PTO" row of that zone, whatever its
                    // Codigo_Grafico, and every cell uses the "MESA.01" graphic. "DEC" rows are
                    // not shown in the grid.
                    if (zona != "")
                    {
                        foreach (DataRow Pto in RowsPuestos)
                        {
                            if ((Pto.Field<string>("Zona_Codigo") == zona) && (Pto.Field<string>("Codigo") != "FLOOR"))
                            {
                                if (Pto.Field<string>("Tipo") == "PTO")
                                {
                                    gsContainerViewItemPuesto d0 = new gsContainerViewItemPuesto();
                                    d0.BeginInit();
                                    d0.ItemCodigo = Pto.Field<string>("Codigo");
                                    d0.ItemSelected = true;
                                    d0.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                                    d0.DecoratorName = "MESA.01";
                                    d0.ItemSelected = false;
                                    d0.ItemTicket = GetTicketByPuesto(zona, Pto.Field<string>("Codigo"));
                                    d0.ItemPuestoName = Pto.Field<string>("Nombre");
                                    d0.OnContainerViewItemCreateClick += new gsContainerViewItem.ContainerViewItemCreateClick(d0_OnContainerViewItemCreateClick);
                                    d0.OnContainerViewItemRecoverClick += new gsContainerViewItem.ContainerViewItemRecoverClick(d0_OnContainerViewItemRecoverClick);
                                    d0.OnContainerViewItemDescartarClick += new gsContainerViewItem.ContainerViewItemDescartarClick(d0_OnContainerViewItemDescartarClick);
                                    d0.OnContainerViewItemMoveClick += new gsContainerViewItem.ContainerViewItemMoveClick(d0_OnContainerViewItemMoveClick);
                                    d0.OnContainerViewItemProformaClick += new gsContainerViewItem.ContainerViewItemProformaClick(d0_OnContainerViewItemProformaClick);
                                    d0.OnContainerViewItemDesbloquearClick += new gsContainerViewItem.ContainerViewItemDesbloquearClick(d0_OnContainerViewItemDesbloquearClick);
                                    d0.IsEnabled = true;
                                    d0.EndInit();


                                    _ContentContainer.AddItem(d0);

                                    // Every cell takes the size stored for the spot whose Codigo
                                    // is "MESA.01" in gsCore.Puestos.
                                    d0.Reposiciona(X * 115 + 30, Y * 110 + 30, Convert.ToDouble(GetPuestoByName("MESA.01").Width), Convert.ToDouble(GetPuestoByName("MESA.01").Height));

                                    X++;
                                    if (X >= 5)
                                    {
                                        X = 0;
                                        Y++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With the empty zone the cells are tickets, not spots: one cell per
                        // ticket whose header Zona is "", in RowsTickets order.
                        foreach (gsC.gsTicket Ptic in RowsTickets)
                        {
                            if (Ptic.GetCabecera().Zona == zona)
                            {
                                    gsContainerViewItemPuesto d0 = new gsContainerViewItemPuesto();
                                    d0.BeginInit();
                                    string CajaNum;
                                    try
                                    {
                                        // The cell code is the till number padded to two digits
                                        // plus "/" plus the ticket number padded to six. For
                                        // example, Caja "3" and Numticket 42 give "03/000042". A
                                        // Caja that cannot be converted gives the prefix "00/".
                                        CajaNum = (Convert.ToInt32(Ptic.GetCabecera().Caja)).ToString("00") + "/";
                                    }
                                    catch
                                    {
                                        CajaNum = "00/";
                                    }
                                    d0.ItemCodigo = CajaNum + Convert.ToInt32(Ptic.GetCabecera().Numticket).ToString("000000");
                                    d0.ItemSelected = true;
                                    d0.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                                    d0.DecoratorName = "MESA.01";
                                    d0.ItemSelected = false;
                                    d0.ItemTicket = Ptic;
                                    // The label equals the code, so the cell shows the till and
                                    // ticket number.
                                    d0.ItemPuestoName = d0.ItemCodigo;
                                    d0.OnContainerViewItemCreateClick += new gsContainerViewItem.ContainerViewItemCreateClick(d0_OnContainerViewItemCreateClick);
                                    d0.OnContainerViewItemRecoverClick += new gsContainerViewItem.ContainerViewItemRecoverClick(d0_OnContainerViewItemRecoverClick);
                                    d0.OnContainerViewItemDescartarClick += new gsContainerViewItem.ContainerViewItemDescartarClick(d0_OnContainerViewItemDescartarClick);
                                    d0.OnContainerViewItemMoveClick += new gsContainerViewItem.ContainerViewItemMoveClick(d0_OnContainerViewItemMoveClick);
                                    d0.OnContainerViewItemProformaClick += new gsContainerViewItem.ContainerViewItemProformaClick(d0_OnContainerViewItemProformaClick);
                                    d0.OnContainerViewItemDesbloquearClick += new gsContainerViewItem.ContainerViewItemDesbloquearClick(d0_OnContainerViewItemDesbloquearClick);
                                    d0.IsEnabled = true;
                                    d0.EndInit();

                                    _ContentContainer.AddItem(d0);

                                    d0.Reposiciona(X * 115 + 30, Y * 110 + 30, Convert.ToDouble(GetPuestoByName("MESA.01").Width), Convert.ToDouble(GetPuestoByName("MESA.01").Height));

                                    X++;
                                    if (X >= 5)
                                    {
                                        X = 0;
                                        Y++;
                                    }
                            }
                        }
                    }
                              

                _ContentContainer.UnFreeze();
            }

            _ZonaActual = zona;
        }

        /// <summary>
        /// Acts only on a spot that holds a ticket. ItemDesbloquearClick asks for confirmation
        /// before raising the event.
        /// </summary>
        void d0_OnContainerViewItemDesbloquearClick(object sender, string CodigoItem)
        {
            if (((gsContainerViewItemPuesto)sender).ItemTicket != null)
            {
                ItemDesbloquearClick(((gsContainerViewItemPuesto)sender).ItemTicket);
            }
        }

        /// <summary>
        /// Acts only on a spot that holds a ticket, and raises the proforma event without any
        /// confirmation.
        /// </summary>
        void d0_OnContainerViewItemProformaClick(object sender, string CodigoItem)
        {
            if (((gsContainerViewItemPuesto)sender).ItemTicket != null)
            {
                ItemProformaClick(((gsContainerViewItemPuesto)sender).ItemTicket);
            }
        }

        /// <summary>
        /// Starts a move: remembers the spot's ticket, switches the container to Moving mode and
        /// hands the container its own item list again, as the cancel handler does after switching
        /// back. The next item click then becomes the move target.
        /// </summary>
        void d0_OnContainerViewItemMoveClick(object sender, string CodigoItem)
        {
            TicketMoving = ((gsContainerViewItemPuesto)sender).ItemTicket;
            _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Moving;

            _ContentContainer.ReplaceItemsNoErase(_ContentContainer.ContainerItems);
            // Unassigning is offered only when ForzarMesa is false; cancelling is always offered.
            if (!ForzarMesa)
            {
                _ContentButtonDesasociar.Visibility = Visibility.Visible;
            }
            else
            {
                _ContentButtonDesasociar.Visibility = Visibility.Hidden;
            }
            _ContentButtonCancelar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Linear search of gsCore.Puestos.Puestos by Codigo. Returns the first match, or null when
        /// none matches.
        /// </summary>
        public static gsC.gsPuesto GetPuestoByName(string codigo)
        {
            for (int i = 0; i < gsC.gsCore.Puestos.Puestos.Count; i++)
            {
                if (gsC.gsCore.Puestos.Puestos[i].Codigo == codigo)
                {
                    return gsC.gsCore.Puestos.Puestos[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first ticket in RowsTickets with the given header Zona and Puesto, or null
        /// when RowsTickets is null or nothing matches.
        /// </summary>
        public gsC.gsTicket GetTicketByPuesto(string zona, string puesto)
        {
            if (RowsTickets == null)
            {
                return null;
            }
            foreach (gsC.gsTicket tick in RowsTickets)
            {
                if ((tick.GetCabecera().Zona == zona) && (tick.GetCabecera().Puesto == puesto))
                {
                    return tick;
                }
            }

            return null;
        }

        /// <summary>
        /// Highlights the menu item whose code equals ZonaActual and clears all others. The
        /// container is reloaded only for the matching item, so a code absent from the menu leaves
        /// the container as it was. Outside BASIC the view is chosen by IsPlanoDefinido, which also
        /// stores its result in _VistaPlano.
        /// </summary>
        public void SetZonaActual()
        {
            foreach (gsGridViewItemImageless d in _ContentMenu.Items)
            {
                if (d.ItemCodigo == this.ZonaActual)
                {
                    d.ItemSelected = true;
                    if (gsCore._Version == (int)gsEnum.VersionEnum.BASIC)
                    {
                        LoadPuestosPlano(this.ZonaActual, _VistaPlano);
                    }
                    else
                    {
                        LoadPuestosPlano(this.ZonaActual, IsPlanoDefinido());
                    }
                }
                else
                {
                    d.ItemSelected = false;
                }
            }
        }

        /// <summary>
        /// The button code is the zone code; assigning it through the property triggers
        /// SetZonaActual.
        /// </summary>
        private void _ContentMenu_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            ZonaActual = ButtonCodigo;
        }
        #endregion


        /// <summary>
        /// Dispatches on the button's Name. CanCloseCard always returns true, so "Aceptar" always
        /// closes with DialogResult true. The Closing handler calls CanCloseCard again and finds no
        /// worker left.
        /// </summary>
        protected override void gsMessageDialog_Click(object sender)
        {
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    if (CanCloseCard())
                    {
                        this.OnWindowCardClick(ButtonKindEnum.Aceptar);
                        this.RunDownAnnimation();
                        this.DialogResult = true;
                        this.Close();

                    }
                    break;
                case "Cancelar":
                    this.OnWindowCardClick(ButtonKindEnum.Cancelar);
                    this.RunDownAnnimation();
                    this.DialogResult = false;
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cancels the worker, then polls HACIENDO every 100 ms for at most about 4 seconds, then
        /// disposes and forgets the worker. Exceptions from Dispose are swallowed, and the method
        /// always returns true.
        /// </summary>
        protected bool CanCloseCard()
        {
            if (theThread != null)
            {
                theThread.CancelAsync();
            }

            DateTime F = DateTime.Now;

            while (HACIENDO)
            {
                if (DateTime.Now.Subtract(F).TotalMilliseconds> 4000)
                {
                    break;
                }
                Thread.Sleep(100);         
            }

            try
            {
                if (theThread != null)
                {
                    theThread.Dispose();
                }
            }
            catch
            {

            }
            theThread = null;

            return true;
        }

        
        /// <summary>
        /// Signature of the merge event: ticket is merged into TicketDestino.
        /// </summary>
        public delegate void ContainerViewItemAddTicket(object sender, gsC.gsTicket ticket, gsC.gsTicket TicketDestino);

        /// <summary>
        /// The create event's handler returns the new ticket that becomes TicketActual.
        /// </summary>
        public delegate gsC.gsTicket ContainerViewItemCreateClick(object sender, string Zona, string Puesto);

        public delegate void ContainerViewItemDesbloquearClick(object sender, gsC.gsTicket ticket);

        public delegate void ContainerViewItemProformaClick(object sender, gsC.gsTicket ticket);

        /// <summary>
        /// The recover event's handler returns the ticket that becomes TicketActual.
        /// </summary>
        public delegate gsC.gsTicket ContainerViewItemRecoverClick(object sender, gsC.gsTicket ticket);

        public delegate void ContainerViewItemRefreshTickets(object sender);

        public delegate void ContainerViewItemSaveTicket(object sender, gsC.gsTicket ticket);

        /// <summary>
        /// Backing delegate for the create event. The add and remove accessors are synchronized, so
        /// changes to the subscriber list are serialized per instance.
        /// </summary>
        private event ContainerViewItemCreateClick createClickHandler;
        public event ContainerViewItemCreateClick OnContainerViewItemCreateClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                createClickHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                createClickHandler -= value;
            }
        }
        /// <summary>
        /// Returns null when nobody subscribes. With several subscribers the multicast call returns
        /// the last subscriber's result.
        /// </summary>
        protected gsC.gsTicket ItemCreateClick(string Zona, string Puesto)
        {
            if (createClickHandler != null)
            {
                return createClickHandler(this, Zona, Puesto);
            }
            return null;
        }

        private event ContainerViewItemRecoverClick recoverClickHandler;
        public event ContainerViewItemRecoverClick OnContainerViewItemRecoverClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                recoverClickHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                recoverClickHandler -= value;
            }
        }
        /// <summary>
        /// Returns the subscriber's ticket, or null when nobody subscribes.
        /// </summary>
        protected gsC.gsTicket ItemRecoverClick(gsC.gsTicket ticket)
        {
            if (recoverClickHandler != null)
            {
                return recoverClickHandler(this, ticket);
            }
            return null;
        }

        private event ContainerViewItemProformaClick proformaClickHandler;
        public event ContainerViewItemProformaClick OnContainerViewItemProformaClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                proformaClickHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                proformaClickHandler -= value;
            }
        }
        protected void ItemProformaClick(gsC.gsTicket ticket)
        {
            if (proformaClickHandler != null)
            {
                proformaClickHandler(this, ticket);
            }
        }

        private event ContainerViewItemDesbloquearClick desbloquearClickHandler;
        public event ContainerViewItemDesbloquearClick OnContainerViewItemDesbloquearClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                desbloquearClickHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                desbloquearClickHandler -= value;
            }
        }
        /// <summary>
        /// Asks for confirmation in a modal alert. The event is raised only when ShowDialog returns
        /// true; a false or null result does nothing.
        /// </summary>
        protected void ItemDesbloquearClick(gsC.gsTicket ticket)
        {
            gsWindowMessage d = new gsWindowMessage(this);
            d.BeginInit();
            d.Kind = gsMessage.MensajeKind.Alert;
            d.Message = gsLanguaje.GetLanguajeString("¿Desea desbloquear este ticket?");
            d.StackTrace = "";
            d.EndInit();
            bool? res = d.ShowDialog();
            if ((res.GetValueOrDefault()) && (res.HasValue))
            {
                if (desbloquearClickHandler != null)
                {
                    desbloquearClickHandler(this, ticket);
                }
            }
        }

        #region "Manejo de Items"
        /// <summary>
        /// A click on a spot that already holds a ticket is ignored. Otherwise the host is asked to
        /// create a ticket for ZonaActual and the clicked spot code, and the card closes with
        /// DialogResult true.
        /// </summary>
        private void d0_OnContainerViewItemCreateClick(object sender, string CodigoItem)
        {
            if (((gsContainerViewItemPuesto)sender).ItemTicket != null)
            {
                return;
            }

            TicketActual = ItemCreateClick(this.ZonaActual, CodigoItem);

            this.RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Passes the spot's ticket to the recover event and closes with DialogResult true,
        /// whatever the handler returns.
        /// </summary>
        private void d0_OnContainerViewItemRecoverClick(object sender, string CodigoItem)
        {
            TicketActual = ItemRecoverClick(((gsContainerViewItemPuesto)sender).ItemTicket);
            this.RunDownAnnimation();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// After permission and confirmation, marks the ticket's header Estado "D" and saves it
        /// while it is still in RowsTickets. It then drops it from the list, clears the preview and
        /// redraws the same zone and view, so the spot shows as free.
        /// </summary>
        private void d0_OnContainerViewItemDescartarClick(object sender, string CodigoItem)
        {
            if (this._CanUserDescartar)
            {
                gsWindowMessage d = new gsWindowMessage(this);
                d.BeginInit();
                d.Kind = gsMessage.MensajeKind.Alert;
                d.Message = gsLanguaje.GetLanguajeString("¿Desea descartar este ticket?");
                d.StackTrace = "";
                d.EndInit();
                bool? res = d.ShowDialog();
                if ((res.GetValueOrDefault()) && (res.HasValue))
                {
                    ((gsContainerViewItemPuesto)sender).ItemTicket.GetCabecera().Estado = "D";
                    this.SaveTicket(((gsContainerViewItemPuesto)sender).ItemTicket);
                    this.RowsTickets.Remove(((gsContainerViewItemPuesto)sender).ItemTicket);
                    this.TicketPreview = null;
                    this.LoadPuestosPlano(this._ZonaActual, this._VistaPlano);
                }
            }
            else
            {
                gsWindowMessage d = new gsWindowMessage(this);
                d.BeginInit();
                d.Kind = gsMessage.MensajeKind.Alert;
                d.Message = gsLanguaje.GetLanguajeString("No tiene permisos para descartar tickets.");
                d.StackTrace = "";
                d.EndInit();
                d.ShowDialog();
            }
                                
        }

        /// <summary>
        /// Leaves Moving mode without changing any ticket: restores Normal mode, hands the
        /// container its items again, hides both buttons and forgets TicketMoving.
        /// </summary>
        private void _ContentButtonCancelar_Click(object sender, RoutedEventArgs e)
        {
            _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
            _ContentContainer.ReplaceItemsNoErase(_ContentContainer.ContainerItems);
            _ContentButtonDesasociar.Visibility = Visibility.Hidden;
            _ContentButtonCancelar.Visibility = Visibility.Hidden;
            this.TicketMoving = null;
        }

        /// <summary>
        /// After confirmation, empties the moving ticket's Zona and Puesto and saves it. Once its
        /// Zona is empty it shows up under "Sin puestos", whose grid lists tickets with an empty
        /// Zona. The handler then leaves Moving mode and redraws the current zone.
        /// </summary>
        private void _ContentButtonDesasociar_Click(object sender, RoutedEventArgs e)
        {
            gsWindowMessage d = new gsWindowMessage(this);
                d.BeginInit();
                d.Kind = gsMessage.MensajeKind.Alert;
                d.Message = gsLanguaje.GetLanguajeString("¿Desea quitar el ticket de la mesa.?");
                d.StackTrace = "";
                d.EndInit();
                bool? res = d.ShowDialog();
                if ((res.GetValueOrDefault()) && (res.HasValue))
                {
                    TicketMoving.GetCabecera().Zona = "";
                    TicketMoving.GetCabecera().Puesto = "";
                    this.SaveTicket(TicketMoving);
                    _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                    _ContentButtonDesasociar.Visibility = Visibility.Hidden;
                    _ContentButtonCancelar.Visibility = Visibility.Hidden;
                    this.LoadPuestosPlano(this._ZonaActual, this._VistaPlano);
                    TicketMoving = null;
                }
        }

        /// <summary>
        /// Backing delegate for the save event. SaveTicket raises it whenever a ticket's header is
        /// changed here.
        /// </summary>
        private event ContainerViewItemSaveTicket saveTicketHandler;
        public event ContainerViewItemSaveTicket OnContainerViewItemSaveTicket
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                saveTicketHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                saveTicketHandler -= value;
            }
        }
        protected void SaveTicket(gsC.gsTicket ticket)
        {
            if (saveTicketHandler != null)
            {
                saveTicketHandler(this, ticket);
            }
        }

        /// <summary>
        /// In Moving mode a click on a spot completes the action. On a free spot the ticket is
        /// moved there. On an occupied spot holding a different ticket the two are merged. On the
        /// spot the ticket already occupies an alert is shown. Clicks on non-spot items do nothing
        /// in this mode. In Normal mode a spot click previews its ticket and any other item clears
        /// the preview.
        /// </summary>
        private void _ContentContainer_OnContainerViewItemClick(object sender, string CodigoItem)
        {
            if (_ContentContainer.ContainerViewMode == gsEnum.gsContainerViewModeEnum.Moving)
            {
                // Matches the exact runtime type name, so only gsContainerViewItemPuesto items
                // count as spots.
                if (sender.GetType().Name == "gsContainerViewItemPuesto")
                {
                    if (((gsContainerViewItemPuesto)sender).ItemTicket == null)
                    {
                        gsWindowMessage d = new gsWindowMessage(this);
                        d.BeginInit();
                        d.Kind = gsMessage.MensajeKind.Alert;
                        d.Message = gsLanguaje.GetLanguajeString("¿Desea mover ticket al puesto seleccionado.?");
                        d.StackTrace = "";
                        d.EndInit();
                        bool? res = d.ShowDialog();
                        if ((res.GetValueOrDefault()) && (res.HasValue))
                        {
                            // The move event is raised before the header changes, so subscribers
                            // see the old Zona and Puesto on the ticket along with the new ones as
                            // arguments.
                            MoveTicket(TicketMoving, this._ZonaActual, CodigoItem);

                            TicketMoving.GetCabecera().Zona = this._ZonaActual;
                            TicketMoving.GetCabecera().Puesto = CodigoItem;

                            this.SaveTicket(TicketMoving);
                            _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                            _ContentButtonDesasociar.Visibility = Visibility.Hidden;
                            _ContentButtonCancelar.Visibility = Visibility.Hidden;
                            // Runs a refresh pass immediately on this thread, waiting on
                            // ResourceLock, before the container is rebuilt from the updated
                            // RowsTickets.
                            this.RefreshDateTimeProcedure();
                            this.LoadPuestosPlano(this._ZonaActual, this._VistaPlano);
                            // Finds the target spot in the rebuilt container and previews it.
                            foreach (gsContainerViewItem pt in _ContentContainer.ContainerItems)
                            {
                                if (pt.ItemCodigo == CodigoItem)
                                {
                                    // Forces the flag through false before true, so the item ends
                                    // up selected whatever its prior state.
                                    pt.ItemSelected = false;
                                    pt.ItemSelected = true;
                                    // The container is back in Normal mode, so this call takes the
                                    // preview branch and shows the moved ticket.
                                    this._ContentContainer_OnContainerViewItemClick(pt, pt.ItemCodigo);
                                    break;
                                }
                            }

                            TicketMoving = null;
                        }
                    }
                    else
                    {
                        // Two tickets count as the same placement when their header Zona and
                        // Puesto both match.
                        if ((((gsContainerViewItemPuesto)sender).ItemTicket.GetCabecera().Zona == TicketMoving.GetCabecera().Zona) && (((gsContainerViewItemPuesto)sender).ItemTicket.GetCabecera().Puesto == TicketMoving.GetCabecera().Puesto))
                        {
                            gsWindowMessage d = new gsWindowMessage(this);
                            d.BeginInit();
                            d.Kind = gsMessage.MensajeKind.Alert;
                            d.Message = gsLanguaje.GetLanguajeString("Es ticket ya está asociado a este puesto.");
                            d.StackTrace = "";
                            d.EndInit();
                            d.ShowDialog();
                            return;
                        }

                            gsWindowMessage d2 = new gsWindowMessage(this);
                            d2.BeginInit();
                            d2.Kind = gsMessage.MensajeKind.Alert;
                            d2.Message = gsLanguaje.GetLanguajeString("¿Desea unir el ticket con el ticket del puesto seleccionado.?");
                            d2.StackTrace = "";
                            d2.EndInit();
                            bool? res = d2.ShowDialog();
                            if ((res.GetValueOrDefault()) && (res.HasValue))
                            {
                                // The merge event is raised first. Then the moving ticket is
                                // unassigned, marked Estado "D", saved and removed from
                                // RowsTickets, so only the target spot's ticket remains.
                                AddTicket(TicketMoving, ((gsContainerViewItemPuesto)sender).ItemTicket);
                                

                                TicketMoving.GetCabecera().Zona = "";
                                TicketMoving.GetCabecera().Puesto = "";
                                TicketMoving.GetCabecera().Estado = "D";

                                this.SaveTicket(TicketMoving);
                                this.RowsTickets.Remove(TicketMoving);
                                _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Normal;
                                _ContentButtonDesasociar.Visibility = Visibility.Hidden;
                                _ContentButtonCancelar.Visibility = Visibility.Hidden;
                                this.LoadPuestosPlano(this._ZonaActual, this._VistaPlano);
                                // Selects the target spot in the redrawn container and previews
                                // its merged ticket.
                                foreach (gsContainerViewItem pt in _ContentContainer.ContainerItems)
                                {
                                    if (pt.ItemCodigo == CodigoItem)
                                    {
                                        pt.ItemSelected = false;
                                        pt.ItemSelected = true;
                                        this._ContentContainer_OnContainerViewItemClick(pt, pt.ItemCodigo);
                                        break;
                                    }
                                }

                                TicketMoving = null;
                            }
                        
                    }
                }
            }
            else
            {
                // PREVISUALIZA
                if (sender.GetType().Name == "gsContainerViewItemPuesto")
                {
                    // The spot's ticket may be null, which clears the preview.
                    TicketPreview = ((gsContainerViewItemPuesto)sender).ItemTicket;
                }
                else
                {
                    TicketPreview = null;
                }
            }                
        }

        /// <summary>
        /// Returns true when any RowsPuestos row of the current zone, the FLOOR row included, has a
        /// non-null XPOS other than 0. For example, a zone whose rows all have XPOS 0 is drawn as a
        /// grid. Rows that fail conversion are skipped. The result is also stored in _VistaPlano.
        /// </summary>
        public bool IsPlanoDefinido()
        {
            bool flag = false;

            foreach (DataRow Pto in RowsPuestos)
            {
                if (Pto.Field<string>("Zona_Codigo") == this.ZonaActual)
                {
                    try
                    {
                        if (!Pto.IsNull("XPOS") && (Convert.ToDouble(Pto.Field<decimal>("XPOS")) != 0))
                        {
                            flag = true;
                            break;
                        }
                    }
                    catch
                    {

                    }
                }
            }

            this._VistaPlano = flag;
            return flag;

        }

        #endregion



        /// <summary>
        /// Public face of moveTicketHandler, with synchronized add and remove accessors.
        /// </summary>
        public event ContainerViewItemMoveTicket OnContainerViewItemMoveTicket
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                moveTicketHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                moveTicketHandler -= value;
            }
        }
        /// <summary>
        /// Does nothing when nobody subscribes.
        /// </summary>
        protected void MoveTicket(gsC.gsTicket ticket, string nuevazona, string nuevopuesto)
        {
            if (moveTicketHandler != null)
            {
                moveTicketHandler(this, ticket, nuevazona, nuevopuesto);
            }
        }

        /// <summary>
        /// Public face of addTicketHandler, with synchronized add and remove accessors.
        /// </summary>
        public event ContainerViewItemAddTicket OnContainerViewItemAddTicket
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                addTicketHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                addTicketHandler -= value;
            }
        }
        /// <summary>
        /// Does nothing when nobody subscribes.
        /// </summary>
        protected void AddTicket(gsC.gsTicket ticket, gsC.gsTicket TicketDestino)
        {
            if (addTicketHandler != null)
            {
                addTicketHandler(this, ticket, TicketDestino);
            }
        }

        /// <summary>
        /// Set by RunThread and cleared by CanCloseCard; RunThread creates a new worker only while
        /// this is null.
        /// </summary>
        System.ComponentModel.BackgroundWorker theThread;
        /// <summary>
        /// True from the moment the worker queues a refresh until the refresh pass ends. The worker
        /// and CanCloseCard both poll it to wait for the pass.
        /// </summary>
        private bool HACIENDO;

        /// <summary>
        /// Creates the semaphore with count 0 and releases it once, leaving one slot free for the
        /// first refresh pass. It then starts a cancellable worker, only when none exists.
        /// </summary>
        public void RunThread()
        {
            if (theThread == null)
            {
                ResourceLock = new Semaphore(0, 1);
                ResourceLock.Release();
                theThread = new System.ComponentModel.BackgroundWorker();
                theThread.WorkerSupportsCancellation = true;
                theThread.DoWork += new System.ComponentModel.DoWorkEventHandler(theThread_DoWork);
                theThread.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Each cycle sets HACIENDO, queues RefreshDateTimeProcedure on the UI dispatcher at
        /// Background priority, then waits in 100 ms steps until the pass clears HACIENDO, and
        /// sleeps 3 seconds. A cycle therefore lasts about the pass time plus 3 seconds.
        /// Cancellation is checked while waiting and at the top of each cycle.
        /// </summary>
        private void theThread_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            
            try
            {
                System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
                while (!worker.CancellationPending)
                {
                    
                    try{
                        HACIENDO = true;
                        this.Dispatcher.BeginInvoke((RefreshDateTime)(this.RefreshDateTimeProcedure), System.Windows.Threading.DispatcherPriority.Background);
                    }
                    catch(Exception woe)
                    {
                        // Errors are logged on the UI thread, prefixed "(1)" for a failure to
                        // queue and "(0)" for any other failure. HACIENDO is cleared so the wait
                        // below does not spin.
                        this.Dispatcher.BeginInvoke(new NotifyError(this.NotifyErrorProcedure), System.Windows.Threading.DispatcherPriority.Background, new object[] { "(1) " + woe.Message  });
                        HACIENDO = false;
                    }

                    while (HACIENDO)
                    {
                        // Stops at once when cancelled during the wait, even though a queued
                        // refresh may still run later on the dispatcher.
                        if (worker.CancellationPending)
                            {
                                e.Cancel = true;
                                return ;
                            }

                            Thread.Sleep(100);
                    }
                    Thread.Sleep(3000);
                }

                e.Cancel = true;

            }
            catch (Exception oe)
            {
                e.Cancel = true;
                HACIENDO = false;
                this.Dispatcher.BeginInvoke(new NotifyError(this.NotifyErrorProcedure), System.Windows.Threading.DispatcherPriority.Background, new object[] { "(0) " + oe.Message  });
            }
            
        }

        /// <summary>
        /// Lets the worker hand an error message to the UI thread through the dispatcher.
        /// </summary>
        delegate void NotifyError(String Cadena);

        /// <summary>
        /// Runs on the UI thread and writes the message to the application log with a
        /// "THREAD_ERROR" prefix.
        /// </summary>
        private void NotifyErrorProcedure(String Cadena)
        {
            gsLog.AppendLog(gsMessage.MensajeKind.Error, "THREAD_ERROR -> " + Cadena, "");
        }

        delegate void RefreshDateTime();

        /// <summary>
        /// Runs on the UI thread, from the dispatcher or directly after a move. It takes
        /// ResourceLock for up to 10 seconds; on timeout it logs and carries on. It raises the
        /// refresh event, then reconciles the container with RowsTickets. It always ends by
        /// clearing HACIENDO and releasing the semaphore.
        /// </summary>
        private void RefreshDateTimeProcedure()
        {
            try
            {
                if (!ResourceLock.WaitOne(10000))
                {
                    gsLog.AppendLog(gsMessage.MensajeKind.Error, "aWO Refresh time limit", "");
                }
            }
            catch
            {
                // If waiting throws, it releases the semaphore, swallowing any error from that,
                // clears HACIENDO and skips the pass.
                try
                { 
                    ResourceLock.Release();
                }
                catch
                {
                }
                HACIENDO = false;
                return;
            }

            try
            {
                HACIENDO = true;
                // Subscribers handle the refresh event, and the reconciliation below then reads
                // RowsTickets as it stands after that.
                this.RefreshTickets();
                bool flag = false;

                // First pass: each ticket in the current zone is matched to a spot item. For a
                // named zone the match is by spot code equal to the header's Puesto; for the empty
                // zone it is by the cell's ticket Numticket and Caja. A matched item takes the new
                // ticket object. Any ticket left unmatched sets flag.
                foreach (gsC.gsTicket Tck in RowsTickets)
                {
                    if (Tck.GetCabecera().Zona == ZonaActual)
                    {
                        bool encontrado = false;
                        foreach (gsContainerViewItem Pt in _ContentContainer.ContainerItems)
                        {
                            // Copies the container's current mode onto each item visited, so items
                            // keep Normal or Moving mode in step with the container.
                            Pt.ContainerViewMode = _ContentContainer.ContainerViewMode;

                            if (Pt.GetType().Name == "gsContainerViewItemPuesto")
                            {
                                if (this.ZonaActual != "")
                                {
                                    if (Pt.ItemCodigo == Tck.GetCabecera().Puesto)
                                    {
                                        if (Pt.ItemTicket != Tck)
                                        {
                                            Pt.ItemTicket = Tck;
                                        }
                                        encontrado = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (Pt.ItemTicket != null && Pt.ItemTicket.GetCabecera().Numticket == Tck.GetCabecera().Numticket && Pt.ItemTicket.GetCabecera().Caja == Tck.GetCabecera().Caja)
                                    {
                                        if (Pt.ItemTicket != Tck)
                                        {
                                            Pt.ItemTicket = Tck;
                                        }
                                        encontrado = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (!encontrado)
                        {
                            flag = true;
                        }
                    }
                }

                // Second pass: any spot whose ticket is no longer found in RowsTickets by IndexOf
                // is shown as free.
                foreach (gsContainerViewItem Pt in _ContentContainer.ContainerItems)
                {
                    if (Pt.GetType().Name == "gsContainerViewItemPuesto")
                    {
                        if (Pt.ItemTicket != null)
                        {
                            if (this.RowsTickets.IndexOf(Pt.ItemTicket) < 0)
                            {
                                Pt.ItemTicket = null;
                            }                        
                        }
                    }
                }

                // Only the empty-zone grid is rebuilt. Its cells are tickets, so an empty cell
                // (flag2) or an unplaced ticket (flag) means the grid no longer matches
                // RowsTickets. Named zones keep their items and only change the tickets they hold.
                if ((this.ZonaActual == ""))
                {
                    bool flag2 = false;
                    for (int i = 0;i<_ContentContainer.ContainerItems.Count; i++)
                    {
                        if ((_ContentContainer.ContainerItems[i].GetType().Name == "gsContainerViewItemPuesto") && (_ContentContainer.ContainerItems[i].ItemTicket == null))
                        {
                            flag2 = true;
                            break;
                        }
                    }

                    if ((flag2) || (flag))
                    {                        
                        this.LoadPuestosPlano("", false);
                        // After the rebuild, the cell whose ticket number matches the previewed
                        // ticket is selected again.
                        if (this.TicketPreview != null)
                        {
                            foreach (gsContainerViewItem Pt in _ContentContainer.ContainerItems)
                            {
                                if (Pt.GetType().Name == "gsContainerViewItemPuesto")
                                {
                                    if (Pt.ItemTicket.GetCabecera().Numticket == this.TicketPreview.GetCabecera().Numticket)
                                    {
                                        Pt.ItemSelected = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oeok)
            {
                gsLog.AppendLog(gsMessage.MensajeKind.Error, "RefreshDateTimeProcedure -> " + oeok.Message, oeok.StackTrace);
                HACIENDO = false;
            }
            // Clears HACIENDO so the worker's wait ends, then frees the semaphore for the next
            // pass. This runs on both success and caught failure.
            HACIENDO = false;
            ResourceLock.Release();

        }



        /// <summary>
        /// Signature of the move event: the ticket and its new zone and spot codes.
        /// </summary>
        public delegate void ContainerViewItemMoveTicket(object sender, gsC.gsTicket ticket, string nuevazona, string nuevopuesto);

        private event ContainerViewItemMoveTicket moveTicketHandler;
        

        
        private event ContainerViewItemAddTicket addTicketHandler;
        

        /// <summary>
        /// Backing delegate for the refresh event raised at the start of each refresh pass.
        /// </summary>
        private event ContainerViewItemRefreshTickets refreshTicketsHandler;
        public event ContainerViewItemRefreshTickets OnContainerViewItemRefreshTickets
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                refreshTicketsHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                refreshTicketsHandler -= value;
            }
        }
        /// <summary>
        /// Exceptions thrown by refresh subscribers are swallowed, so the reconciliation that
        /// follows still runs on the current RowsTickets.
        /// </summary>
        protected void RefreshTickets()
        {
            try
            {
                if (refreshTicketsHandler != null)
                {
                    refreshTicketsHandler(this);
                }
            }
            catch
            {

            }
        }
    }
}
