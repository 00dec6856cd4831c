/*
 * Builds and runs a touch point-of-sale sales screen. The constructor puts a pVentaPage into the
 * caller's canvas. CreateLayout then builds every grid, the keyboard, the popups and the devices
 * on the page's content canvas, fills the families, selects favourites and applies the first
 * tariff. Family and article grid sizes are read from, and written back to, the CAJA/SIZEFAM and
 * CAJA/SIZEART config keys. The parked-ticket action swaps the current ticket with one the user
 * chooses, using the shared cTicket.zTicket store. The hold popup on an article adds or removes
 * favourites or changes its price.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.Devices;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    // TPV
    public partial class cVenta : gsGenericData
    {
        #region Miembros, Propiedades y Constructores
        /// <summary>
        /// User code stamped onto a recovered ticket's UsuarioCreacion; when CLNT/BLOQUEO is "S" it
        /// is also compared with a ticket's creator before that ticket can be recovered.
        /// </summary>
        private string codigo_Usuario;
        public string Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }
        /// <summary>
        /// Photo bytes assigned to UsuarioCreacion_Foto on a recovered ticket's header.
        /// </summary>
        private byte[] foto_Usuario;
        public byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }
        /// <summary>
        /// Name assigned to UsuarioCreacion_Nombre on a recovered ticket's header.
        /// </summary>
        private string nombre_Usuario;
        public string Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        }
        private bool training_Usuario;
        public bool Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }
        /// <summary>
        /// Tariffs filled by FillTarifasCollection at the start of CreateComponents; TarifaActual
        /// is an index into this list.
        /// </summary>
        protected List<ArticulosTarifas> TarifasCollection;
        /// <summary>
        /// Page layout that owns the content canvas; every component is placed on that canvas
        /// through this.Parent.
        /// </summary>
        protected pVentaPage pAP;
        private gsAbstractEditGridView gvFamilias;
        private gsAbstractEditGridView gvArticulos;
        private gsAbstractEditGridView gvAparcados;
        /// <summary>
        /// Public grid that shows the current ticket's lines; RecoverLineas and the parked-ticket
        /// swap both work on it.
        /// </summary>
        public gsAbstractEditGridViewVariable gvTicket;
        private gsCabeceraTicket gvCabecera;
        private ArticulosPage PageFamiliaActual;
        private gsTicket ticketActual;
        /// <summary>
        /// -1 means no tariff is selected. It stays -1 when TarifasCollection is empty; otherwise
        /// CreateLayout or a recovered ticket sets it.
        /// </summary>
        private int TarifaActual = -1;
        private Action EmptyDelegate = delegate { };
        // Backing fields of the custom events below and in the other parts.
        private TarifaChangedHandler _onTarifaChanged;
        private ClienteChangedHandler _onClienteChanged;
        private CrearArticuloHandler _onCrearArticulo;
        private DisableUIHandler _onDisableUI;
        private EnableUIHandler _onEnableUI;
        private CobroButtonHandler _onCobroButton;
        private CobroFastButtonHandler _onCobroFastButton;
        private ChangeUserForceHandler _onChangeUserForce;
        /// <summary>
        /// theParent must be a Canvas, otherwise the casts throw InvalidCastException. FrameOwner
        /// is set inside BeginInit/EndInit, and this.Parent is pointed at the page's content canvas
        /// so the components built later land there. The parent's children are cleared, so this
        /// page replaces whatever the canvas showed.
        /// </summary>
        public cVenta(Object theParent)
      : base(null)
        {
            // Cargamos nuestro layout para la página, lo añadimos al panel en el que estamos
            pAP = new pVentaPage();
            pAP.BeginInit();
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            // Creamos nuestro contenido
            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Venta";
            this.HelpMessage = "HELPVENTA";
            // The shared cTicket.ArticulosCollection is replaced with an empty list each time a
            // cVenta is built, which drops the article pages of any earlier instance.
            cTicket.ArticulosCollection = new List<ArticulosPage>();
            TarifasCollection = new List<ArticulosTarifas>();
            PreviewKeyDown += new KeyEventHandler(cVenta_PreviewKeyDown);
        }
        /// <summary>
        /// Any key pressed in the view sends focus back to the ticket keyboard. The null check is
        /// needed because the keyboard exists only once CreateComponents has run, which happens
        /// after the constructor.
        /// </summary>
        void cVenta_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_ContentKeyboardTicket != null)
                _ContentKeyboardTicket.GainFocus();
        }
        #endregion

        #region Creación componentes
        /// <summary>
        /// The id argument is not read and the method always returns true. Components must exist
        /// before CreateFamilias, the favourites selection and Cambiar_Tarifa run, because those
        /// steps fill the grids and the tariff state built there.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            #region "Construimos componentes"
            CreateComponents();
            #endregion
            #region "Llenamos los distintos componentes"
            CreateFamilias();
            this.Force_Seleccion_Familia("***FAVORITOS...");
            if (TarifasCollection.Count > 0)
            {
                // The first loaded tariff becomes active; TarifaActual takes whatever index
                // Cambiar_Tarifa returns for that tariff's Codigo.
                TarifaActual = Cambiar_Tarifa(TarifasCollection[0].Codigo);
            }

            #endregion
            return true;
        }
        /// <summary>
        /// Everything is laid out at fixed pixel positions. The left column at x=4, width 700,
        /// holds families (top 10) and articles (top 120). The right column at x=710, width 310,
        /// holds the header (top 10) and the ticket (top 120). Parked tickets sit at x=323, top
        /// 600.
        /// </summary>
        protected void CreateComponents()
        {
            #region "Tarifas"
            // Tariffs load first, so TarifasCollection is ready before CreateLayout reads it.
            FillTarifasCollection();
            #endregion
            #region "Familias"
            gvFamilias = new gsAbstractEditGridView(this.Parent);
            gvFamilias.Clase = "Orange";
            gvFamilias.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
            gvFamilias.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            gvFamilias.Top = 10;
            gvFamilias.Left = 4;
            gvFamilias.Width = 700;
            gvFamilias.Height = 100;
            gvFamilias.GridCellsCanIncreaseSize = false;
            gvFamilias.GridCellsCanDecreaseSize = true;
            gvFamilias.GridCols = 5;
            gvFamilias.GridRows = 2;
            gvFamilias.GridCellsWidth = 130;
            gvFamilias.GridCellsHeight = 48;
            gvFamilias.GridItemsWidth = 125;
            gvFamilias.GridItemsHeight = 45;
            gvFamilias.Parent = this.Parent; gvFamilias.ParentWindow = this.WindowParent;
            gvFamilias.ID = "VENTA_FAMILIAS";
            gvFamilias.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(gvFamilias_OnButtonsGridItemClick);
            gvFamilias.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(gvFamilias_OnButtonsGridItemHoldClick);
            gvFamilias.OnButtonsGridsSizeChanged += new gsAbstractEditGridView.ButtonsGridSizeChanged(gvFamilias_OnButtonsGridsSizeChanged);
            gvFamilias.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.LitleH;
            gvFamilias.CreateComponent();
            // Stored values "1", "2" and "3" select High, Normal and Low. An empty or any other
            // value keeps the size given by the GridCells properties above.
            // gvFamilias_OnButtonsGridsSizeChanged writes this key back.
            string szSizeFam = gsConfigData.GetConfig("CAJA", "SIZEFAM");
            if (szSizeFam != "")
            {
                if (szSizeFam == "1") gvFamilias.SetGridSize(gsGridView.ButtonsGridSizeEnum.High);
                if (szSizeFam == "2") gvFamilias.SetGridSize(gsGridView.ButtonsGridSizeEnum.Normal);
                if (szSizeFam == "3") gvFamilias.SetGridSize(gsGridView.ButtonsGridSizeEnum.Low);
            }
            #endregion

            #region "Artículos"
            gvArticulos = new gsAbstractEditGridView(this.Parent);
            gvArticulos.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
            gvArticulos.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            gvArticulos.Top = 120;
            gvArticulos.Left = 4;
            gvArticulos.Width = 700;
            gvArticulos.Height = 470;
            gvArticulos.GridCellsCanIncreaseSize = true;
            gvArticulos.GridCellsCanDecreaseSize = true;
            gvArticulos.GridCols = 6;
            gvArticulos.GridRows = 4;
            gvArticulos.GridCellsWidth = 105;
            gvArticulos.GridCellsHeight = 105;
            gvArticulos.GridItemsWidth = 105;
            gvArticulos.GridItemsHeight = 105;
            gvArticulos.Parent = this.Parent;
            gvArticulos.ParentWindow = this.WindowParent;
            gvArticulos.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(gvArticulos_OnButtonsGridItemClick);
            gvArticulos.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(gvArticulos_OnButtonsGridItemHoldClick);
            gvArticulos.OnButtonsGridsSizeChanged += new gsAbstractEditGridView.ButtonsGridSizeChanged(gvArticulos_OnButtonsGridsSizeChanged);
            gvArticulos.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
            gvArticulos.GridOrderByCode = false;
            gvArticulos.GridOrderByCount = true;
            gvArticulos.GridOrderByOrder = true;
            gvArticulos.GridOrderByText = true;
            gvArticulos.CreateComponent();
            // Same mapping as the family grid; gvArticulos_OnButtonsGridsSizeChanged writes this
            // key back whenever the user resizes the grid.
            string szSizeArt = gsConfigData.GetConfig("CAJA", "SIZEART");
            if (szSizeArt != "")
            {
                if (szSizeArt == "1") gvArticulos.SetGridSize(gsGridView.ButtonsGridSizeEnum.High);
                if (szSizeArt == "2") gvArticulos.SetGridSize(gsGridView.ButtonsGridSizeEnum.Normal);
                if (szSizeArt == "3") gvArticulos.SetGridSize(gsGridView.ButtonsGridSizeEnum.Low);
            }
            #endregion

            #region "Cabecera Ticket"
            gvCabecera = new gsCabeceraTicket();
            gvCabecera.BeginInit();
            gvCabecera.Width = 310;
            gvCabecera.Height = 100;
            gvCabecera.Parent = this.Parent;
            gvCabecera.Left = 710; gvCabecera.Top = 10;
            // Ahora presentamos el Grid sobre el contenido
            gvCabecera.EndInit();
            // Clicking the header either forwards a change-user request or, through the mouse
            // handler, edits the diners count.
            gvCabecera.OnChangeUserItemClick += new gsCabeceraTicket.ChangeUserItemClickHandler(gvCabecera_OnChangeUserItemClick);
            gvCabecera.MouseLeftButtonDown += new MouseButtonEventHandler(gvCabecera_MouseLeftButtonDown);
            #endregion

            #region "Grid Ticket e ImageBox de comanda"
            gvTicket = new gsAbstractEditGridViewVariable(this.Parent);
            // Line deletion depends on the UP_BORRARLINEAS permission as it stands when the grid
            // is built; a later change takes effect only when the components are rebuilt.
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS) == true)
                gvTicket.AllowDeleting = true; else
                gvTicket.AllowDeleting = false;
            gvTicket.AllowSorting = true;
            gvTicket.ElementClass = "LightBlue";
            gvTicket.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
            gvTicket.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            gvTicket.Top = 120;
            gvTicket.Left = 710;
            gvTicket.Width = 310;
            gvTicket.Height = 328;
            gvTicket.Parent = this.Parent; gvTicket.ParentWindow = this.WindowParent;
            gvTicket.OnButtonsGridItemClick += new gsAbstractEditGridViewVariable.ButtonsGridItemClick(gvTicket_OnButtonsGridItemClick);
            gvTicket.OnButtonsGridItemHoldClick += new gsAbstractEditGridViewVariable.ButtonsGridItemHoldClick(gvTicket_OnButtonsGridItemHoldClick);
            gvTicket.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
            // Creamos asignando posiciones, etc. etc.
            gvTicket.CreateComponent();
            #endregion

            #region "Teclados"
            // The keyboard layout comes from the region setting. Enter and special-key handlers
            // are attached inside BeginInit/EndInit, before the keyboard is added to the canvas.
            _ContentKeyboardTicket = new gsPanelKeyboardTicket();
            _ContentKeyboardTicket.KeyboardLayout = cCore.GetRegionLayout();
            _ContentKeyboardTicket.BeginInit();
            _ContentKeyboardTicket.OnEnterKey += new gsPanelKeyboardTicket.EnterKeyHandler(_ContentKeyboardTicket_OnEnterKey);
            _ContentKeyboardTicket.OnSpecialCharacterPress += new gsPanelKeyboardTicket.SpecialCharacterPressHandler(_ContentKeyboardTicket_OnSpecialCharacterPress);
            _ContentKeyboardTicket.EndInit();
            ((Canvas)this.Parent).Children.Add(_ContentKeyboardTicket);
            // Placed at 715,455, just below the ticket grid, which ends at 120+328=448.
            this.PosicionaLeftTop(_ContentKeyboardTicket, 715, 455);
            #endregion
            #region "Ticket Aparcados"
            gvAparcados = new gsAbstractEditGridView(this.Parent);
            gvAparcados.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
            gvAparcados.GridOrderMode = gsEnum.gsGridOrderModeEnum.Order;
            gvAparcados.Top = 600;
            gvAparcados.Left = 323;
            gvAparcados.Width = 380;
            gvAparcados.Height = 100;
            gvAparcados.GridCellsCanIncreaseSize = false;
            gvAparcados.GridCellsCanDecreaseSize = false;
            gvAparcados.GridCols = 5;
            gvAparcados.GridRows = 2;
            gvAparcados.GridItemsWidth = 65;
            gvAparcados.GridItemsHeight = 40;
            gvAparcados.Parent = this.Parent; gvAparcados.ParentWindow = this.WindowParent;
            gvAparcados.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(gvAparcados_OnButtonsGridItemClick);
            gvAparcados.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(gvAparcados_OnButtonsGridItemHoldClick);
            gvAparcados.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.LitleH;
            // The grid's action button opens the ticket-selection popup handled by
            // gvAparcados_OnButtonsGridActionClick.
            gvAparcados.OnButtonsGridActionClick +=new gsAbstractEditGridView.ButtonsGridActionClick(gvAparcados_OnButtonsGridActionClick);
            gvAparcados.CreateComponent();
            #endregion
            #region "Popup Articulos Hold"
            // Creamos un nuevo popup
            CreatePopupArticuloHold();
            #endregion
            #region "Popup Tarifas"
            CreatePopupTarifas();
            #endregion
            #region "Popup Lineas"
            CreatePopupLineas();
            #endregion

            #region Construimos el tipo de los botones que vamos a usar
            // BotonesAparcados is created before FillTicketsAparcados is called on the next line.
            BotonesAparcados = new List<gsGridViewItem>();
            #endregion

            FillTicketsAparcados();
            #region "Cargamos los dispositivos"
            // Devices are loaded and then initialized, in that order, as the last step of building
            // the components.
            LoadDevices();
            #endregion
            #region "Inicializamos los dispositivos"
            InitializeDevices();
            #endregion
        }

        /// <summary>
        /// Saves the article grid size so the next CreateComponents restores it: High→"1",
        /// Normal→"2", Low→"3". Any other enum value writes nothing.
        /// </summary>
        void gvArticulos_OnButtonsGridsSizeChanged(object sender, gsGridView.ButtonsGridSizeEnum sss)
        {
            gsGridView.ButtonsGridSizeEnum SIZEART = sss;
            switch (SIZEART)
            {
                case gsGridView.ButtonsGridSizeEnum.High:
                    gsConfigData.SetConfig("CAJA", "SIZEART", "1");
                    break;
                case gsGridView.ButtonsGridSizeEnum.Normal:
                    gsConfigData.SetConfig("CAJA", "SIZEART", "2");
                    break;
                case gsGridView.ButtonsGridSizeEnum.Low:
                    gsConfigData.SetConfig("CAJA", "SIZEART", "3");
                    break;
            }
        }

        /// <summary>
        /// Saves the family grid size with the same mapping as the article grid: High→"1",
        /// Normal→"2", Low→"3".
        /// </summary>
        void gvFamilias_OnButtonsGridsSizeChanged(object sender, gsGridView.ButtonsGridSizeEnum sss)
        {
            gsGridView.ButtonsGridSizeEnum SIZEFAM = sss;
            switch (SIZEFAM)
            {
                case gsGridView.ButtonsGridSizeEnum.High:
                    gsConfigData.SetConfig("CAJA", "SIZEFAM", "1");
                    break;
                case gsGridView.ButtonsGridSizeEnum.Normal:
                    gsConfigData.SetConfig("CAJA", "SIZEFAM", "2");
                    break;
                case gsGridView.ButtonsGridSizeEnum.Low:
                    gsConfigData.SetConfig("CAJA", "SIZEFAM", "3");
                    break;
            }
        }

        /// <summary>
        /// Lets the user recover a ticket and parks the current one in its place. The user first
        /// picks a row, then two gates apply: creator lock and user confirmation. The current
        /// ticket is saved and parked, and the chosen one is found in the parked list by Caja and
        /// Numticket. That ticket is taken unless it already has an Owner. Its lines and tariff are
        /// restored and it is stamped with the current user. The method returns true on every path.
        /// </summary>
        bool gvAparcados_OnButtonsGridActionClick(object sender)
        {
            // Selección de un ticket para recuperarlo
            cPopup_Tickets newPop = new cPopup_Tickets(this.WindowParent);
            newPop.CardCaption = gsLanguaje.GetLanguajeString("Seleccionar Ticket");
            newPop.CardKind = gsEnum.CardKind.Custom;
            newPop.CardParent = this.WindowParent;
            if (newPop.CreateLayout("main") == true)
            {
                // The selected row must hold a non-null decimal Codigo; Field<decimal> throws
                // InvalidCastException on DBNull.
                DataRow row = newPop.GetCurrent();
                string caja = row.Field<string>("Caja");
                decimal codigo = row.Field<decimal>("Codigo");
                gsTicket ticket = cTicket.zTicket.GetTicketByCodigo(caja, codigo);
                // With CLNT/BLOQUEO set to "S", a ticket created by another user is refused. The
                // window is disabled while the alert runs and re-enabled afterwards, and focus
                // goes back to the keyboard.
                if (gsConfigData.GetConfig("CLNT", "BLOQUEO") == "S" && ticket.GetCabecera().UsuarioCreacion != codigo_Usuario)
                {
                    ((Window)this.WindowParent).IsEnabled = false;
                    new gsAbstractMessage((Window)this.WindowParent)
                    {
                        Kind = gsMessage.MensajeKind.Alert,
                        Message = gsLanguaje.GetLanguajeString("Ticket asociado a otro usuario."),
                        StackTrace = ""
                    }.Run((Window)this.WindowParent);
                    ((Window)this.WindowParent).IsEnabled = true;
                    _ContentKeyboardTicket.GainFocus();
                    newPop.Close(); newPop = null;
                    return true;
                }
                // With CLNT/USUARIOSINO set to "S", the user must be confirmed first; if that
                // fails the method returns and nothing is parked or recovered.
                if (gsConfigData.GetConfig("CLNT", "USUARIOSINO") == "S" && gvCabecera_OnChangeUserItemOnRecover(this) == false)
                    return true;
                // Aparcamos el ticket actual
                if (TicketActual != null)
                {
                    // The current ticket is saved, and any parked entry with the same Caja and
                    // Numticket is replaced. For example, if ticket 15 of caja A is already
                    // parked, its old entry is removed before the current copy is added, so the
                    // list holds one entry for it.
                    cTicket.zTicket.SaveTicket(TicketActual);
                    gsTicket ticketExistente = null;
                    foreach (gsTicket aparcado in cTicket.zTicket.TicketsAparcados)
                    {
                        if (aparcado.GetCabecera().Caja == TicketActual.GetCabecera().Caja && aparcado.GetCabecera().Numticket == TicketActual.GetCabecera().Numticket)
                            ticketExistente = aparcado;
                    }
                    if (ticketExistente != null)
                        cTicket.zTicket.TicketsAparcados.Remove(ticketExistente);
                    cTicket.zTicket.TicketsAparcados.Add(TicketActual);
                    FillButtonsWithTicketsAparcados();
                }
                // The parked list is reloaded before searching, so the search sees the store's
                // current state.
                FillTicketsAparcados();
                gsTicket ticketRecuperar = null;
                foreach (gsTicket aparcado in cTicket.zTicket.TicketsAparcados)
                {
                    // The row's Codigo is matched against Numticket; the first parked ticket with
                    // the same Caja and number is chosen.
                    if (aparcado.GetCabecera().Caja == caja && aparcado.GetCabecera().Numticket == codigo)
                    {
                        ticketRecuperar = aparcado;
                        break;
                    }
                }
                // If no parked ticket matches, nothing changes and the popup is closed at the end.
                if (ticketRecuperar != null)
                {
                    // A non-empty Owner means the ticket is already taken, so it is not recovered;
                    // the keyboard text is cleared instead.
                    if (ticketRecuperar.GetCabecera().Owner != "" && ticketRecuperar.GetCabecera().Owner != null)
                    {
                        new gsAbstractMessage(this.WindowParent)
                        {
                            Kind = gsMessage.MensajeKind.Alert,
                            Message = gsLanguaje.GetLanguajeString("Ticket bloqueado por otro usuario."),
                            StackTrace = ""
                        }.Run(this.WindowParent);
                        _ContentKeyboardTicket.ClearText();
                        newPop.Close(); newPop = null;
                        return true;
                    }
                    // Liberamos el ticket actual y vaciamos sus líneas
                    if (TicketActual != null)
                    {
                        // The current ticket is released before the new one is taken. Lines are
                        // removed one by one from index 0 until the grid is empty, between Freeze
                        // and UnFreeze.
                        cTicket.zTicket.UntakeTicket(TicketActual.GetCabecera().Caja, TicketActual.GetCabecera().Numticket);
                        gvTicket.Freeze();
                        while (gvTicket.Items.Count > 0)
                            gvTicket.RemoveItem(gvTicket.Items[0]);
                        gvTicket.UnFreeze();
                        TicketActual = null;
                        FillTicketsAparcados();
                    }
                    TicketActual = cTicket.zTicket.GetParkedTicket(ticketRecuperar.GetCabecera().Caja, ticketRecuperar.GetCabecera().Numticket);
                    // The recovered ticket is marked as taken with "TPV", so its Owner is no
                    // longer empty for the check above.
                    cTicket.zTicket.TakeTicket(TicketActual.GetCabecera().Caja, TicketActual.GetCabecera().Numticket, "TPV");
                    RecoverLineas(TicketActual);
                    // Every tariff whose Codigo equals the ticket's tariff sets TarifaActual and
                    // raises TarifaChanged, so with duplicate codes the last one wins. With no
                    // match the previous tariff stays active.
                    foreach (ArticulosTarifas tarifa in TarifasCollection)
                    {
                        if (tarifa.Codigo == TicketActual.GetCabecera().Tarifa)
                        {
                            TarifaActual = TarifasCollection.IndexOf(tarifa);
                            TarifaChanged(TarifasCollection[TarifaActual].Nombre);
                        }
                    }
                    // The ticket is reassigned to the current user, so a later BLOQUEO check
                    // compares against this user.
                    TicketActual.GetCabecera().UsuarioCreacion = codigo_Usuario;
                    TicketActual.GetCabecera().UsuarioCreacion_Foto = foto_Usuario;
                    TicketActual.GetCabecera().UsuarioCreacion_Nombre = nombre_Usuario;
                    newPop.Close(); newPop = null;
                    return true;
                }
            }
            newPop.Close(); newPop = null;
            return true;
        }

        /// <summary>
        /// With a ticket open, a click on the header asks for the diners count, stores it in the
        /// header, runs PrecreateArticuloComensales and redraws the lines. Without a ticket the
        /// click does nothing.
        /// </summary>
        void gvCabecera_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (TicketActual != null)
            {
                PreTicketCreationActionComensales();
                TicketActual.GetCabecera().Comensales = _Comensales;
                PrecreateArticuloComensales(TicketActual);
                RecoverLineas(TicketActual);
            }
        }

        public event ChangeUserItemClickHandler OnChangeUserItemClick;
        /// <summary>
        /// The header's change-user click is re-raised with this cVenta as sender, only when a
        /// handler is attached.
        /// </summary>
        void gvCabecera_OnChangeUserItemClick(object sender)
        {
            if (OnChangeUserItemClick != null) OnChangeUserItemClick(this);
        }
        #endregion

        #region Implementación de Interfaz UI
        /// <summary>
        /// Keyboard focus is a no-op until CreateComponents has created the keyboard.
        /// </summary>
        public void GainFocus()
        {
            if (this._ContentKeyboardTicket != null)
            {
                _ContentKeyboardTicket.GainFocus();
            }
        }
        #endregion

        public gsPanelKeyboardTicket _ContentKeyboardTicket;

        #region "PopupArticulos"
        gsPopupMenu PopupArticuloHold;
        gsPopupMenu PopupTarifas;
        gsPopupMenu PopupLineas;

        #region Creación Menú Popup Hold
        /// <summary>
        /// Builds a one-column, ten-row popup whose items are added between Freeze and UnFreeze.
        /// MenuItemClick has no case for the three "6" items, the stock items or "Salir" (order
        /// 999), so clicking any of them only closes the popup and restores focus.
        /// </summary>
        private void CreatePopupArticuloHold()
        {
            // Construimos el Popup
            PopupArticuloHold = new gsPopupMenu();
            PopupArticuloHold.Closed += new EventHandler(PopupArticuloHold_Closed);
            PopupArticuloHold.WindowWidth = 220;
            PopupArticuloHold.WindowHeight = 310;
            PopupArticuloHold.MenuCols = 1;
            PopupArticuloHold.MenuRows = 10;
            PopupArticuloHold.EndInit();
            PopupArticuloHold.Freeze();
            // Construimos los componentes
            CreatePopupMenuPopupArticuloHold(214, 28,
                "ADD FAVORITO",
                0,
                gsLanguaje.GetLanguajeString("Añadir a Favoritos"));
            CreatePopupMenuPopupArticuloHold(214, 28,
                "DEL FAVORITO",
                1,
                gsLanguaje.GetLanguajeString("Eliminar de Favoritos"));
            CreatePopupMenuPopupArticuloHold(214, 28,
                "6",
                2,
                "_");
            CreatePopupMenuPopupArticuloHold(214, 28,
                "MOD PRECIO",
                3,
                gsLanguaje.GetLanguajeString("Modificar Precio"));
            CreatePopupMenuPopupArticuloHold(214, 28,
                "MOD PRECIO SIEMPRE",
                4,
                gsLanguaje.GetLanguajeString("Modificar Precio Siempre"));
            CreatePopupMenuPopupArticuloHold(214, 28,
                "6",
                5,
                "_");
            CreatePopupMenuPopupArticuloHold(214, 28,
                "STOCK ACTUAL",
                6,
                gsLanguaje.GetLanguajeString("Stock actual:"));
            CreatePopupMenuPopupArticuloHold(214, 28,
                "STOCK MINIMO",
                7,
                gsLanguaje.GetLanguajeString("Stock mínimo:"));
            CreatePopupMenuPopupArticuloHold(214, 28,
                "6",
                8,
                "_");
            CreatePopupMenuPopupArticuloHold(214, 28,
                "Salir",
                999,
                gsLanguaje.GetLanguajeString("Salir"));
            PopupArticuloHold.UnFreeze();
            // StaysOpen keeps the popup up until MenuItemClick sets IsOpen to false.
            PopupArticuloHold.StaysOpen = true;
            PopupArticuloHold.Placement = PlacementMode.Absolute;
            PopupArticuloHold.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(PopupArticuloHold_MenuItemClick);
        }

        /// <summary>
        /// Adds one item to PopupArticuloHold, so it must run after the popup is constructed.
        /// ItemCodigo is the code later passed to MenuItemClick.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuPopupArticuloHold(
            Int32 Width, Int32 Height,
            string ItemCodigo, int ItemOrder,
            string ItemText)
        {
            gsGridViewItemMenu outTag = new gsGridViewItemMenu();
            outTag.BeginInit();
            outTag.Width = Width;
            outTag.Height = Height;
            outTag.ItemCodigo = ItemCodigo;
            outTag.ItemOrder = ItemOrder;
            outTag.ItemText = ItemText;
            outTag.EndInit();
            // Creamos los botones
            PopupArticuloHold.AddItem(outTag);
            return outTag;
        }
        #endregion

        #region Eventos Popup Menu
        /// <summary>
        /// The popup is hidden, the window re-enabled and focus restored before any action runs.
        /// PopupCodigo and PopupObject carry the article that was held.
        /// </summary>
        void PopupArticuloHold_MenuItemClick(object sender, string codigo)
        {
            // Ocultamos el popup de productos
            PopupArticuloHold.IsOpen = false;
            // Reactivamos la ventana
            ((Window)WindowParent).IsEnabled = true;
            gsCore.FocusMain();
            _ContentKeyboardTicket.GainFocus();
            switch (codigo)
            {
                case "ADD FAVORITO":
                    // PopupObject is cast to gsGridViewItemArticulo; anything else stored there
                    // throws InvalidCastException.
                    ActivarFavorito(PopupArticuloHold.PopupCodigo, ((gsGridViewItemArticulo)PopupArticuloHold.PopupObject));
                    break;
                case "DEL FAVORITO":
                    DesactivarFavorito(PopupArticuloHold.PopupCodigo, ((gsGridViewItemArticulo)PopupArticuloHold.PopupObject));
                    break;
                case "MOD PRECIO":
                    // An article without children opens a price dialog whose result goes to
                    // cIF_Ti_CambioPrecioButtonClick. A parent article goes to
                    // ProcesaArticuloPadre with false.
                    if (ArticuloHasChildren(((gsGridViewItemArticulo)PopupArticuloHold.PopupObject).Row) == false)
                    {
                        // Llamada a Popup Cambio Precio
                        cVenta_CambioPrecio newPop = new cVenta_CambioPrecio(this.WindowParent);
                        newPop.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en ticket");
                        newPop.CardKind = gsEnum.CardKind.Custom;
                        newPop.CardParent = this.WindowParent;
                        newPop.CambioPrecioButtonClick += new cVenta_CambioPrecio.CambioPrecioButtonClickHandler(cIF_Ti_CambioPrecioButtonClick);
                        // The dialog is closed and its reference cleared as soon as CreateLayout
                        // returns.
                        newPop.CreateLayout("main");
                        newPop.Close(); newPop = null;
                    }
                    else
                    {
                        ProcesaArticuloPadre(((gsGridViewItemArticulo)PopupArticuloHold.PopupObject).Row, 1, false);
                    }
                    break;
                case "MOD PRECIO SIEMPRE":
                    // Same flow as MOD PRECIO, but the dialog's result goes to
                    // cIF_Ta_CambioPrecioButtonClick and a parent article passes true to
                    // ProcesaArticuloPadre.
                    if (ArticuloHasChildren(((gsGridViewItemArticulo)PopupArticuloHold.PopupObject).Row) == false)
                    {
                        // Llamada a Popup Cambio Precio
                        cVenta_CambioPrecio newPop = new cVenta_CambioPrecio(this.WindowParent);
                        newPop.CardCaption = gsLanguaje.GetLanguajeString("Modificar precio en tarifa y en ticket");
                        newPop.CardKind = gsEnum.CardKind.Custom;
                        newPop.CardParent = this.WindowParent;
                        newPop.CambioPrecioButtonClick += new cVenta_CambioPrecio.CambioPrecioButtonClickHandler(cIF_Ta_CambioPrecioButtonClick);
                        newPop.CreateLayout("main");
                        newPop.Close(); newPop = null;
                    }
                    else
                    {
                        ProcesaArticuloPadre(((gsGridViewItemArticulo)PopupArticuloHold.PopupObject).Row, 1, true);
                    }
                    break; 
            }
        }
        void PopupArticuloHold_Closed(object sender, EventArgs e)
        { }
        #endregion

        #endregion

        #region Buttons
        decimal NUEVOPRECIO;
        DataRow __NEWROW;
        #region Buttons Festivales
        #region Buttons Aparcados
        private List<gsGridViewItem> BotonesAparcados;
        #endregion
        #endregion
        #endregion

        #region Dispositivos
        private gsDeviceDRA DeviceDRA;
        private gsDeviceSCA DeviceSCA;
        private gsDeviceVFD DeviceVFD;
        private gsDeviceSCN DeviceSCN;
        private gsDeviceWAN DeviceWAN;
        #endregion

        /// <summary>
        /// Nullable diners count that gvCabecera_MouseLeftButtonDown copies into the current
        /// ticket's header after PreTicketCreationActionComensales.
        /// </summary>
        private int? _Comensales;
    }
}
