/*
 * Runs a full-screen document area that shows one page at a time inside a 1024×640 frame and keeps
 * a shared set of toolbar buttons in step with that page. After EndInit builds the layout,
 * Run(int) tears down the page named by PageActual, builds the requested page, calls
 * SetButtonsNavigation to show, hide and enable buttons for it, and only then stores the new page
 * in PageActual. List pages raise insert and edit events that set DocumentoActual and run the
 * matching editor page; the editor raises a close event that runs back to the matching list. Most
 * toolbar clicks go to cDOC only when it is not null, and the print button chooses its target page
 * object from PageActual. The exit button runs Fichas.None, detaches from the shared keyboard,
 * drops control references, raises OnAsistenteClose and closes the database connections opened
 * when the layout was built.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Win32;

using System.Xml.Serialization;

using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Abstract;
using pellaVo.Devices;
using pellaVo.WPF;
using pellaVo.Persistence;

using EVTEREL.Properties;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    /// <summary>
    /// Builds on pMaster. EndInit is overridden so this screen lays itself out once base
    /// initialisation is done, and every control is then placed on _ContentCanvas at fixed
    /// coordinates through PosicionaLeftTop.
    /// </summary>
    class pDocumentos : pMaster
    {
        /// <summary>
        /// Help texts for whichever page Run built last: every load branch of Run copies both
        /// values from its page object. The help handler translates the caption with
        /// GetLanguajeString and resolves the message with GetHelpString, so these hold keys, not
        /// final text.
        /// </summary>
        protected string HelpCaption;
        protected string HelpMessage;
              
        /// <summary>
        /// User data that Run copies into each new cDocumentos when it opens the PedidosCompra,
        /// AlbaranesCompra, Inventarios or PropuestaPedido page. This class only stores and
        /// forwards these values and never reads them itself.
        /// </summary>
        private string codigo_Usuario;
        private string nombre_Usuario;
        /// <summary>
        /// InitializeLayout picks the training background from cCore._TrainingUsuario, not from
        /// this field. This value is only passed on to cDOC.
        /// </summary>
        private bool training_Usuario;
        /// <summary>
        /// Passed to cDOC by plain assignment, so the editor receives a reference to this same byte
        /// array, not a copy.
        /// </summary>
        private Byte[] foto_Usuario;

        /// <summary>
        /// Plain get/set wrappers with no checks: null values are stored and later forwarded to
        /// cDOC as they are.
        /// </summary>
        public string Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }

        public Byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }

        public string Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        } 

        public bool Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }

        /// <summary>
        /// Built in InitializeLayout. AsistenteClose sets it to null together with most of the
        /// other control fields below.
        /// </summary>
        public System.Windows.Controls.Image _ContentImageLogotipo;

        /// <summary>
        /// Host for the active page. Every page object is constructed with this canvas, and the
        /// Seleccion branch of Run clears its children before it re-adds the menu's pAP. On the
        /// main canvas it spans y 60 to 700.
        /// </summary>
        public System.Windows.Controls.Canvas _ContentFrame;
        /// <summary>
        /// Bottom-row buttons are 64×80 and sit at top 680: Exit at left 20, Help at 120, Keyboard
        /// at 220 and Menu at 940.
        /// </summary>
        public gsGridViewItemCommand _ContentButtonHelp;
        public gsGridViewItemCommand _ContentButtonExit;
        public gsGridViewItemCommand _ContentButtonKeyboard;
        /// <summary>
        /// Notifier components, built by CreateComponent after their position, size, Parent and
        /// ParentWindow have been set.
        /// </summary>
        public gsAbstractNotifierDateTime _ContentDateTime;
        public gsAbstractNotifierVersion _ContentVersion;
        /// <summary>
        /// Top-row buttons are 80×60 at top 0. SetButtonsNavigation shows, hides and enables them
        /// per page, and most of their clicks are forwarded to cDOC.
        /// </summary>
        public gsGridViewItemCommandV2 _ContentButtonDescuento;
        public gsGridViewItemCommandV2 _ContentButtonAnalitica;
        public gsGridViewItemCommandV2 _ContentButtonPlantilla;
        public gsGridViewItemCommandV2 _ContentButtonGenerar;
        public gsGridViewItemCommandV2 _ContentButtonPedido;
        public gsGridViewItemCommandV2 _ContentButtonImprimir;
        public gsGridViewItemCommand _ContentButtonMenu;
        public gsGridViewItemCommandV2 _ContentButtonRange;
        public gsGridViewItemCommandV2 _ContentButtonBuscar;
        /// <summary>
        /// Editor page object. It is set when Run enters one of the four editor pages and set back
        /// to null when Run leaves them, so the null checks in the toolbar handlers make those
        /// buttons do nothing on every other page.
        /// </summary>
        public cDocumentos cDOC;
        /// <summary>
        /// Menu page. Unlike the other pages it is built once and afterwards only hidden and
        /// reshown, never closed, so its OnMenuItemClick subscription is made a single time.
        /// </summary>
        public cDocumentos_Menu cMEN;
        /// <summary>
        /// List page for the PC, AC, IN and PP document codes. A new one is created on each visit,
        /// and it is closed and set to null when Run leaves any of those four list pages.
        /// </summary>
        public cDocumentos_Seleccion cDSE;
        /// <summary>
        /// The stock pages follow the same pattern: created on entry, and closed and set to null
        /// when Run leaves them.
        /// </summary>
        public cDocumentos_ListadoStock cSTK;
        public cDocumentos_MovimientosStock cMST;
        public cDocumentos_ListadoMinimos cMIN;
       
        /// <summary>
        /// Page identifiers. Run receives them as integers, and menu items send them as numeric
        /// strings, so renumbering a member changes which page a menu code opens. None (-1) has no
        /// load branch, so Run(None) only tears down the current page.
        /// </summary>
        public enum Fichas
        {
            None = -1,
            Seleccion = 0,
            ListaDocumentosPC = 1,
            ListaDocumentosAC = 2,
            ListaDocumentosAV = 3,
            ListaDocumentosIN = 4,
            PedidosCompra = 5,
            AlbaranesCompra = 6,
            AlbaranesVenta = 7,
            Inventarios = 8,
            ListadoStock = 9,
            ListaDocumentosPP = 10,
            PropuestaPedido = 11,
            MovimientosStock = 12,
            StockMinimo = 13
        }

        /// <summary>
        /// Run reads this first to know which page to tear down and writes it last. The print
        /// handler, EnableUI and the close logic all depend on it naming the page that is actually
        /// shown.
        /// </summary>
        public Fichas PageActual = Fichas.None;

        /// <summary>
        /// Document that the editor pages load through cDOC.CreateLayout: null after the list's
        /// insert button, the chosen document after its edit button. SetButtonsNavigation also
        /// reads its header Estado on the PedidosCompra and PropuestaPedido pages.
        /// </summary>
        private gsDocumento DocumentoActual;

        /**********************************************************************************/
        /*                                  Constructor                                   */
        /**********************************************************************************/
        public pDocumentos()
            : base()
        {
        }

        /// <summary>
        /// Calls base initialisation first, so the base part of the window is initialised before
        /// InitializeLayout starts adding controls to _ContentCanvas.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            InitializeLayout();
        }

        /**********************************************************************************/
        /*                                Eventos Propios                                 */
        /**********************************************************************************/


        protected void InitializeLayout()
        {
            /* Fondo de Pantalla */
            if (cCore._TrainingUsuario)
                _ContentCanvas.Background = new System.Windows.Media.ImageBrush( cCore.BackgroundTraining );

            /* Asigna Logotipo de la Empresa o Producto */
            _ContentImageLogotipo = new System.Windows.Controls.Image();
            // High-quality bitmap scaling keeps the logo smooth when WPF scales the resource
            // bitmap.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(_ContentImageLogotipo, System.Windows.Media.BitmapScalingMode.HighQuality);
            // The logo depends on two global values. With server 0, version 0 gives
            // LogotipoPrincipal and version 1 gives LogotipoPrincipal_P; server 1 gives
            // LogotipoPrincipal_S. Any other combination leaves Source unset, so the image stays
            // empty.
            switch( cCore._Server )
            {
                case 0:
                    switch (cCore._Version)
                    {
                        case 0: _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal); break;
                        case 1: _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal_P); break;
                    }		
                break;
                case 1: _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal_S); break;
            }
            // Header position at left 814, top 10, above the content frame, which starts at top
            // 60.
            PosicionaLeftTop( _ContentImageLogotipo, 814, 10 );
            _ContentCanvas.Children.Add( _ContentImageLogotipo );

            /* Creamos el portador de los componentes que se mostraran */
            _ContentFrame = new System.Windows.Controls.Canvas();
            // The frame covers 1024×640 from top 60, so it runs down to y 700. The top row of
            // buttons sits at y 0 above it.
            _ContentFrame.Width = 1024;
            _ContentFrame.Height = 640;
            PosicionaLeftTop( _ContentFrame, 0, 60 );
            _ContentCanvas.Children.Add( _ContentFrame );


			/* _ContentButtonAyuda */
            _ContentButtonHelp = new gsGridViewItemCommand();
            // The click handler is attached before BeginInit. The block between BeginInit and
            // EndInit is repeated on every button in this method: transparent background, border
            // and text background, zero corner radius, padding and border thickness, and
            // ItemCodigo "0". No handler here reads ButtonCodigo, so each button gets its own
            // handler instead of relying on the code.
            _ContentButtonHelp.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonHelp_OnButtonsGridItemsClick);
            _ContentButtonHelp.BeginInit();
            _ContentButtonHelp.Width = 64;
            _ContentButtonHelp.Height = 80;
            _ContentButtonHelp.ItemSelected = true;
            _ContentButtonHelp.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonHelp.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonHelp.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonHelp.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonHelp.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonHelp.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonHelp.ItemCodigo = "0";
            _ContentButtonHelp.ItemImage = gsCore.Command_Help;
            _ContentButtonHelp.ItemText = gsLanguaje.GetLanguajeString("Ayuda");
            _ContentButtonHelp.EndInit();
            // Help stays enabled on every page until DisableUI turns it off, and EnableUI turns it
            // back on.
            PosicionaLeftTop( _ContentButtonHelp, 120, 680 );
            _ContentCanvas.Children.Add( _ContentButtonHelp );

			/* _ContentButtonExit */
            _ContentButtonExit = new gsGridViewItemCommand();
            _ContentButtonExit.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonExit_OnButtonsGridItemsClick);
            _ContentButtonExit.BeginInit();
            _ContentButtonExit.Width = 64;
            _ContentButtonExit.Height = 80;
            _ContentButtonExit.ItemSelected = true;
            _ContentButtonExit.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonExit.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonExit.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonExit.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonExit.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonExit.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonExit.ItemCodigo = "0";
            _ContentButtonExit.ItemImage = gsCore.Command_Exit;
            _ContentButtonExit.ItemText = gsLanguaje.GetLanguajeString("Volver");
            _ContentButtonExit.EndInit();
            PosicionaLeftTop( _ContentButtonExit, 20, 680 );
            _ContentCanvas.Children.Add( _ContentButtonExit );
            // Exit starts disabled. SetButtonsNavigation enables it only for the Seleccion page,
            // so the whole screen can be left only from the menu page.
            _ContentButtonExit.IsEnabled = false;

			/* _ContentButtonTeclado */
            _ContentButtonKeyboard = new gsGridViewItemCommand();
            _ContentButtonKeyboard.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonTeclado_OnButtonsGridItemsClick);
            _ContentButtonKeyboard.BeginInit();
            _ContentButtonKeyboard.Width = 64;
            _ContentButtonKeyboard.Height = 80;
            _ContentButtonKeyboard.ItemSelected = true;
            _ContentButtonKeyboard.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonKeyboard.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonKeyboard.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonKeyboard.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonKeyboard.ItemCodigo = "0";
            _ContentButtonKeyboard.ItemImage = gsCore.Command_Keyboard;
            _ContentButtonKeyboard.ItemText = gsLanguaje.GetLanguajeString("Teclado");
            // This is the only button set to Selection mode. Its ItemActive flag is kept equal to
            // cCore.GsaVK.Activated by the keyboard click handler and by
            // GsaVK_OnKeyboardActivatedChanged.
            _ContentButtonKeyboard.GridViewMode = ButtonsGridModeEnum.Selection;
            _ContentButtonKeyboard.EndInit();
            PosicionaLeftTop( _ContentButtonKeyboard, 220, 680 );
            _ContentCanvas.Children.Add( _ContentButtonKeyboard );
            // Starts from the shared keyboard's current state, so the button matches it when this
            // screen opens even if another screen changed it earlier.
            _ContentButtonKeyboard.ItemActive = cCore.GsaVK.Activated;

			/* _ContentDateTime */
            _ContentDateTime = new gsAbstractNotifierDateTime();
            // Date and time box at 720,4, beside the logo in the header band.
            _ContentDateTime.Left = 720;
            _ContentDateTime.Top = 4;
            _ContentDateTime.Width = 80;
            _ContentDateTime.Height = 40;
            _ContentDateTime.Parent = _ContentCanvas;
            _ContentDateTime.ParentWindow = this;
            _ContentDateTime.CreateComponent();

			/* _ContentVersion */
            _ContentVersion = new gsAbstractNotifierVersion();
            _ContentVersion.Left = 875;
            _ContentVersion.Top = 37;
            _ContentVersion.Width = 140;
            _ContentVersion.Height = 20;
            _ContentVersion.Parent = _ContentCanvas;
            _ContentVersion.ParentWindow = this;
            _ContentVersion.CreateComponent();
            // The version text is set once, when the layout is built, from ConstructVersion. It is
            // not refreshed later.
            _ContentVersion.SetValue(ConstructVersion());

            /* Asociamos los eventos */
            cCore.GsaVK.OnKeyboardActivatedChanged += new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

			/* _ContentButtonPlantilla */
            _ContentButtonPlantilla = new gsGridViewItemCommandV2();
            // Top-row buttons start unselected. Range is the only top-row button that starts
            // selected, because its selection tracks the Propios state.
            _ContentButtonPlantilla.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonPlantilla_OnButtonsGridItemsClick);
            _ContentButtonPlantilla.BeginInit();
            _ContentButtonPlantilla.Width = 80;
            _ContentButtonPlantilla.Height = 60;
            _ContentButtonPlantilla.ItemSelected = false;
            _ContentButtonPlantilla.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonPlantilla.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonPlantilla.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonPlantilla.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonPlantilla.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonPlantilla.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonPlantilla.ItemCodigo = "0";
            _ContentButtonPlantilla.ItemImage = gsCore.Command_Plantilla;
            _ContentButtonPlantilla.ItemText = gsLanguaje.GetLanguajeString("Plantilla");
            _ContentButtonPlantilla.EndInit();
            // Top row positions: Plantilla 10, Generar 98, Pedido 186, Descuento 274, Analitica
            // 362, Imprimir 450, Range 538 and Buscar 626. Each button is 80 wide with an 8-pixel
            // gap, for example 10 + 80 + 8 = 98.
            PosicionaLeftTop( _ContentButtonPlantilla, 10, 0 );
            _ContentCanvas.Children.Add( _ContentButtonPlantilla );
            
			/* _ContentButtonGenerar */
            _ContentButtonGenerar = new gsGridViewItemCommandV2();
            _ContentButtonGenerar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonGenerar_OnButtonsGridItemsClick);
            _ContentButtonGenerar.BeginInit();
            _ContentButtonGenerar.Width = 80;
            _ContentButtonGenerar.Height = 60;
            _ContentButtonGenerar.ItemSelected = false;
            _ContentButtonGenerar.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonGenerar.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonGenerar.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonGenerar.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonGenerar.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonGenerar.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonGenerar.ItemCodigo = "0";
            _ContentButtonGenerar.ItemImage = gsCore.Command_Genera;
            _ContentButtonGenerar.ItemText = gsLanguaje.GetLanguajeString("Generar");
            _ContentButtonGenerar.EndInit();
            PosicionaLeftTop( _ContentButtonGenerar, 98, 0 );
            _ContentCanvas.Children.Add( _ContentButtonGenerar );

			/* _ContentButtonPedido */
            _ContentButtonPedido = new gsGridViewItemCommandV2();
            _ContentButtonPedido.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonPedido_OnButtonsGridItemsClick);
            _ContentButtonPedido.BeginInit();
            _ContentButtonPedido.Width = 80;
            _ContentButtonPedido.Height = 60;
            _ContentButtonPedido.ItemSelected = false;
            _ContentButtonPedido.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonPedido.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonPedido.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonPedido.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonPedido.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonPedido.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonPedido.ItemCodigo = "0";
            _ContentButtonPedido.ItemImage = gsCore.Command_Pedido;
            _ContentButtonPedido.ItemText = gsLanguaje.GetLanguajeString("Pedido");
            _ContentButtonPedido.EndInit();
            PosicionaLeftTop( _ContentButtonPedido, 186, 0 );
            _ContentCanvas.Children.Add( _ContentButtonPedido );

			/* _ContentButtonDescuento */
            _ContentButtonDescuento = new gsGridViewItemCommandV2();
            _ContentButtonDescuento.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonDescuento_OnButtonsGridItemsClick);
            _ContentButtonDescuento.BeginInit();
            _ContentButtonDescuento.Width = 80;
            _ContentButtonDescuento.Height = 60;
            _ContentButtonDescuento.ItemSelected = false;
            _ContentButtonDescuento.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonDescuento.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonDescuento.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonDescuento.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonDescuento.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonDescuento.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonDescuento.ItemCodigo = "0";
            _ContentButtonDescuento.ItemImage = gsCore.Command_Descuentos;
            _ContentButtonDescuento.ItemText = gsLanguaje.GetLanguajeString("Descuento");
            _ContentButtonDescuento.EndInit();
            PosicionaLeftTop( _ContentButtonDescuento, 274, 0 );
            _ContentCanvas.Children.Add( _ContentButtonDescuento );

			/* _ContentButtonAnalitica */
            _ContentButtonAnalitica = new gsGridViewItemCommandV2();
            _ContentButtonAnalitica.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonAnalitica_OnButtonsGridItemsClick);
            _ContentButtonAnalitica.BeginInit();
            _ContentButtonAnalitica.Width = 80;
            _ContentButtonAnalitica.Height = 60;
            _ContentButtonAnalitica.ItemSelected = false;
            _ContentButtonAnalitica.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonAnalitica.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonAnalitica.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonAnalitica.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonAnalitica.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonAnalitica.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonAnalitica.ItemCodigo = "0";
            // Starts as a client button. SetButtonsNavigation relabels it Proveedor with the
            // supplier image on AlbaranesCompra, PedidosCompra and PropuestaPedido, and blanks its
            // text on Inventarios.
            _ContentButtonAnalitica.ItemImage = gsCore.Command_Clientes;
            _ContentButtonAnalitica.ItemText = gsLanguaje.GetLanguajeString("Cliente");
            _ContentButtonAnalitica.EndInit();
            PosicionaLeftTop( _ContentButtonAnalitica, 362, 0 );
            _ContentCanvas.Children.Add( _ContentButtonAnalitica );

			/* _ContentButtonImprimir */
            _ContentButtonImprimir = new gsGridViewItemCommandV2();
            _ContentButtonImprimir.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonImprimir_OnButtonsGridItemsClick);
            _ContentButtonImprimir.BeginInit();
            _ContentButtonImprimir.Width = 80;
            _ContentButtonImprimir.Height = 60;
            _ContentButtonImprimir.ItemSelected = false;
            _ContentButtonImprimir.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonImprimir.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonImprimir.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonImprimir.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonImprimir.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonImprimir.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonImprimir.ItemCodigo = "0";
            _ContentButtonImprimir.ItemImage = gsCore.Command_Imprimir;
            _ContentButtonImprimir.ItemText = gsLanguaje.GetLanguajeString("Imprimir");
            _ContentButtonImprimir.EndInit();
            PosicionaLeftTop( _ContentButtonImprimir, 450, 0 );
            _ContentCanvas.Children.Add( _ContentButtonImprimir );

			/* _ContentButtonRange */
            _ContentButtonRange = new gsGridViewItemCommandV2();
            _ContentButtonRange.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonRange_OnButtonsGridItemsClick);
            _ContentButtonRange.BeginInit();
            _ContentButtonRange.Width = 80;
            _ContentButtonRange.Height = 60;
            // Range starts selected with the text Propios. Its handler flips the text,
            // ItemSelected and cDOC.ArticulosFullViewMode together, and SetButtonsNavigation
            // resets it to Propios and selected on AlbaranesCompra and PedidosCompra.
            _ContentButtonRange.ItemSelected = true;
            _ContentButtonRange.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonRange.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonRange.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonRange.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonRange.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonRange.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonRange.ItemCodigo = "0";
            _ContentButtonRange.ItemImage = gsCore.Menu_Articulos;
            _ContentButtonRange.ItemText = gsLanguaje.GetLanguajeString("Propios");
            _ContentButtonRange.EndInit();
            PosicionaLeftTop( _ContentButtonRange, 538, 0 );
            _ContentCanvas.Children.Add( _ContentButtonRange );

			/* _ContentButtonBuscar */
            _ContentButtonBuscar = new gsGridViewItemCommandV2();
            _ContentButtonBuscar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonBuscar_OnButtonsGridItemsClick);
            _ContentButtonBuscar.BeginInit();
            _ContentButtonBuscar.Width = 80;
            _ContentButtonBuscar.Height = 60;
            _ContentButtonBuscar.ItemSelected = false;
            _ContentButtonBuscar.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonBuscar.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonBuscar.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonBuscar.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonBuscar.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonBuscar.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonBuscar.ItemCodigo = "0";
            _ContentButtonBuscar.ItemImage = gsCore.Command_Buscar;
            _ContentButtonBuscar.ItemText = gsLanguaje.GetLanguajeString("Buscar");
            _ContentButtonBuscar.EndInit();
            PosicionaLeftTop( _ContentButtonBuscar, 626, 0 );
            _ContentCanvas.Children.Add( _ContentButtonBuscar );

			/* _ContentButtonMenu */
            _ContentButtonMenu = new gsGridViewItemCommand();
            // Returns to the Seleccion page. SetButtonsNavigation hides it on Seleccion itself and
            // on AlbaranesCompra and PedidosCompra.
            _ContentButtonMenu.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonMenu_OnButtonsGridItemsClick);
            _ContentButtonMenu.BeginInit();
            _ContentButtonMenu.Width = 64;
            _ContentButtonMenu.Height = 80;
            _ContentButtonMenu.ItemSelected = true;
            _ContentButtonMenu.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonMenu.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonMenu.ElementBorderCornerRadius = new System.Windows.CornerRadius( 0.0 );
            _ContentButtonMenu.ElementBorderPadding = new System.Windows.Thickness( 0.0 );
            _ContentButtonMenu.ElementBorderThickness = new System.Windows.Thickness( 0.0 );
            _ContentButtonMenu.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonMenu.ItemCodigo = "0";
            _ContentButtonMenu.ItemImage = gsCore.Command_Login;
            _ContentButtonMenu.ItemText = gsLanguaje.GetLanguajeString("Menú");
            _ContentButtonMenu.EndInit();
            PosicionaLeftTop( _ContentButtonMenu, 940, 680 );
            _ContentCanvas.Children.Add( _ContentButtonMenu );

            // Eventos de capturas
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(pCobro_PreviewKeyDown);
            // Together with the PreviewKeyDown subscription above, these handlers pull keyboard
            // focus back into the open editor whenever a key is pressed or the window is
            // re-enabled.
            this.KeyDown += new System.Windows.Input.KeyEventHandler(pCobro_KeyDown);
            this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(pCobro_IsEnabledChanged);

            // Called on the cDocumento type, not on an instance. The exit handler closes these
            // connections as its last step, after AsistenteClose.
            cDocumento.CreateDatabaseConnections();
        }

        /// <summary>
        /// Runs Seleccion, which first tears down whatever page is open, so any unsaved state in
        /// that page object is dropped.
        /// </summary>
        void _ContentButtonMenu_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            this.Run((int)Fichas.Seleccion);
        }

        /// <summary>
        /// Shows a pTipoImpresion dialog and passes its OpcionEscogida to Command_Generic on the
        /// page object that matches PageActual. WindowOwner is disabled while the modal dialog is
        /// open and re-enabled afterwards. Nothing is sent when ShowDialog returns false or null,
        /// and pages not listed here, such as Seleccion or None, do nothing.
        /// </summary>
        void _ContentButtonImprimir_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (PageActual)
            {
                    /* Ventanas que muestran los documentos COMPRA en edición */
                case Fichas.PedidosCompra:
                case Fichas.AlbaranesCompra:
                case Fichas.Inventarios:
                case Fichas.PropuestaPedido:
                    /* Mostramos el cuadro de dialogo del tipo de impresión */
                    pTipoImpresion WinTip = new pTipoImpresion(WindowOwner);
                    WinTip.BeginInit();
                    WinTip.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                    WinTip.Message = "";
                    WinTip.EndInit();
                    // SetMode takes four flags. Editor pages pass true as the first flag, and
                    // version 0 passes false for the last two. With version 0 an editor page gets
                    // (true, true, false, false); with any other version it gets all four true.
                    if (cCore._Version == 0) WinTip.SetMode(true, true, false, false);
                    else WinTip.SetMode(true, true, true, true);      
                    WindowOwner.IsEnabled = false;
                    bool? res3 = WinTip.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    // Forwards only when the dialog was accepted and an editor is still open.
                    if ((res3 == true) && (cDOC != null))
                    {
                        cDOC.Command_Generic(WinTip.OpcionEscogida);
                    }
                    break;
                    /* Ventanas que muestran la selección de documentos */
                case Fichas.ListaDocumentosPC:
                case Fichas.ListaDocumentosAC:
                case Fichas.ListaDocumentosAV:
                case Fichas.ListaDocumentosIN:
                case Fichas.ListaDocumentosPP:
                    // Same dialog with the first flag false; the result goes to the list page
                    // object cDSE.
                    WinTip = new pTipoImpresion(WindowOwner);
                    WinTip.BeginInit();
                    WinTip.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                    WinTip.Message = "";
                    WinTip.EndInit();
                    if (cCore._Version == 0) WinTip.SetMode(false, true, false, false);
                    else WinTip.SetMode(false, true, true, true);      
                    WindowOwner.IsEnabled = false;
                    res3 = WinTip.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    if ((res3 == true) && (cDSE != null))
                    {
                        cDSE.Command_Generic(WinTip.OpcionEscogida);
                    }
                    break;
                    /* Ventanas que muestran e imprimen los listados de STOCK */
                case Fichas.ListadoStock:
                    // Stock listing: same dialog and flags as the list pages, with the result sent
                    // to cSTK.
                    WinTip = new pTipoImpresion(WindowOwner);
                    WinTip.BeginInit();
                    WinTip.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                    WinTip.Message = "";
                    WinTip.EndInit();
                    if (cCore._Version == 0) WinTip.SetMode(false, true, false, false);
                    else WinTip.SetMode(false, true, true, true);      
                    WindowOwner.IsEnabled = false;
                    res3 = WinTip.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    if ((res3 == true) && (cSTK != null))
                    {
                        cSTK.Command_Generic(WinTip.OpcionEscogida);
                    }
                    break;
                    /* Ventanas que muestran e imprimen los Movimientos de STOCK */
                case Fichas.MovimientosStock:
                    // Stock movements: same dialog, with the result sent to cMST.
                    WinTip = new pTipoImpresion(WindowOwner);
                    WinTip.BeginInit();
                    WinTip.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                    WinTip.Message = "";
                    WinTip.EndInit();
                    if (cCore._Version == 0) WinTip.SetMode(false, true, false, false);
                    else WinTip.SetMode(false, true, true, true);      
                    WindowOwner.IsEnabled = false;
                    res3 = WinTip.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    if ((res3 == true) && (cMST != null))
                    {
                        cMST.Command_Generic(WinTip.OpcionEscogida);
                    }
                    break;
                    /* Ventanas que muestran e imprimen los STOCK mínimos */
                case Fichas.StockMinimo:
                    /* Mostramos el cuadro de dialogo del tipo de impresión */
                    WinTip = new pTipoImpresion(WindowOwner);
                    WinTip.BeginInit();
                    WinTip.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                    WinTip.Message = "";
                    WinTip.EndInit();
                    if (cCore._Version == 0) WinTip.SetMode(false, true, false, false);
                    else WinTip.SetMode(false, true, true, true);      
                    WindowOwner.IsEnabled = false;
                    res3 = WinTip.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    if (res3 == true)
                    {
                        cMIN.Command_Generic(WinTip.OpcionEscogida);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the translated word for Versión, a space, then Major.Minor.Build and " R" with
        /// Revision. For example, Major 1, Minor 2, Build 3 and Revision 4 give the translated word
        /// followed by "1.2.3 R4".
        /// </summary>
        private string ConstructVersion()
        {
            string result = "";

            result = gsLanguaje.GetLanguajeString( "Versión") + " ";
            Version ver = gsVersion.GetVersion();
            result += ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString() + " R" + ver.Revision.ToString();

            return result;
        }

        /// <summary>
        /// Acts only when the window becomes enabled. If an editor is open, focus goes back to it,
        /// for example after a dialog handler sets WindowOwner.IsEnabled to true again. Disabling
        /// does nothing.
        /// </summary>
        private void pCobro_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
                if (cDOC != null) cDOC.GainFocus();
            return;
        }

        /// <summary>
        /// Moves focus into cDOC but leaves Handled false, so the key keeps routing normally. With
        /// no editor open the event passes through untouched.
        /// </summary>
        private void pCobro_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (cDOC != null)
            {
                cDOC.GainFocus();
                e.Handled = false;
                return;
            }

            e.Handled = false;
            return;
        }

        /// <summary>
        /// Same focus move on the tunneling preview pass. Because preview events run before
        /// children see the key, this still runs when a child element marks KeyDown as handled.
        /// </summary>
        private void pCobro_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (cDOC != null)
            {
                cDOC.GainFocus();
                e.Handled = false;
                return;
            }

            e.Handled = false;
            return;
        }

        /**********************************************************************************/
        /*                                 Eventos de Usuario                             */
        /**********************************************************************************/
        private void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Order of teardown: Run(None) tears down the current page and loads nothing, leaving
            // PageActual as None. AsistenteClose then detaches the keyboard event, clears the
            // control fields and raises OnAsistenteClose. Only after that are the database
            // connections closed. Since Exit is enabled only on Seleccion, Run here normally just
            // hides cMEN.
            Run((int)Fichas.None);
            AsistenteClose();
            cDocumento.CloseDatabaseConnections();
        }

        /// <summary>
        /// The caption and message come from the HelpCaption and HelpMessage keys that Run copied
        /// from the current page. WindowOwner is disabled around HelpScreen.Run and re-enabled
        /// afterwards.
        /// </summary>
        private void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsAbstractHelpOnScreen HelpScreen = new gsAbstractHelpOnScreen(WindowOwner);
            HelpScreen.Caption = gsLanguaje.GetLanguajeString( HelpCaption );
            HelpScreen.Message = gsLanguaje.GetHelpString(HelpMessage);
            WindowOwner.IsEnabled = false;
            HelpScreen.Run();
            WindowOwner.IsEnabled = true;
        }

        /// <summary>
        /// Activa o Desactiva el teclado virtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ButtonCodigo"></param>
        private void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Flips the button and the shared keyboard together. If setting Activated raises
            // OnKeyboardActivatedChanged, the handler below finds the button already in step and
            // changes nothing.
            if (_ContentButtonKeyboard.ItemActive == true)
            {
                _ContentButtonKeyboard.ItemActive = false;
                cCore.GsaVK.Activated = false;
            }
            else
            {
                _ContentButtonKeyboard.ItemActive = true;
                cCore.GsaVK.Activated = true;
            }
        }

        /// <summary>
        /// Keeps the button in step when the shared keyboard is switched from elsewhere. The
        /// inequality test avoids assigning a value that has not changed.
        /// </summary>
        private void GsaVK_OnKeyboardActivatedChanged(bool activated)
        {
            if (_ContentButtonKeyboard.ItemActive != activated)
            {
                _ContentButtonKeyboard.ItemActive = activated;
            }
        }

        /// <summary>
        /// Like the other top-row handlers below, it passes the sender button to the matching cDOC
        /// method. With no editor open, cDOC is null and the click does nothing. Pedido is visible
        /// on AlbaranesCompra, Inventarios and PropuestaPedido.
        /// </summary>
        private void _ContentButtonPedido_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                cDOC.PedidoButtonClick(sender);
            }
        }

        /// <summary>
        /// Generar is hidden on PropuestaPedido unless the loaded document's header Estado is "C".
        /// </summary>
        private void _ContentButtonGenerar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                cDOC.GenerarButtonClick(sender);
            }
        }

        /// <summary>
        /// Plantilla is visible only on AlbaranesCompra, on PedidosCompra when Estado is not "C",
        /// and on PropuestaPedido when Estado is "C".
        /// </summary>
        private void _ContentButtonPlantilla_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                cDOC.PlantillaButtonClick(sender);
            }

        }

        /// <summary>
        /// The click always goes to AnaliticaButtonClick, whatever label SetButtonsNavigation has
        /// put on the button, whether Cliente, Proveedor or blank.
        /// </summary>
        private void _ContentButtonAnalitica_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                cDOC.AnaliticaButtonClick(sender);
            }
        }

        private void _ContentButtonRange_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                if (cDOC.ArticulosFullViewMode == true)
                {
                    _ContentButtonRange.ItemText = gsLanguaje.GetLanguajeString("Propios");
                    _ContentButtonRange.ItemSelected = true;
                    cDOC.ArticulosFullViewMode = false;
                }
                else
                {
                    _ContentButtonRange.ItemText = gsLanguaje.GetLanguajeString("Todos");
                    _ContentButtonRange.ItemSelected = false;
                    cDOC.ArticulosFullViewMode = true;
                }
            }
        }

        /// <summary>
        /// Buscar is visible only on AlbaranesCompra and PedidosCompra.
        /// </summary>
        private void _ContentButtonBuscar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                cDOC.BuscarButtonClick(sender);
            }
        }

        /// <summary>
        /// Descuento is visible on all four editor pages, but SetButtonsNavigation disables it on
        /// Inventarios and PropuestaPedido.
        /// </summary>
        private void _ContentButtonDescuento_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cDOC != null)
            {
                cDOC.DescuentoButtonClick(sender);
            }
        }

        /**********************************************************************************/
        /*                                        Métodos                                 */
        /**********************************************************************************/
        public void Run()
        {
            // The default entry point opens the menu page.
            Run((int)Fichas.Seleccion);
        }

        /// <summary>
        /// Two steps: tear down the page named by PageActual, then build the page for NumAsistente
        /// and record it. The integer is cast to Fichas without a range check. A value with no load
        /// branch, such as -1, builds nothing but still becomes PageActual, after the old page has
        /// already been torn down.
        /// </summary>
        public void Run(int NumAsistente)
        {
            /* Limpiamos la ventana anterir */
            Fichas ficha;
            switch (PageActual)
            {
                // The menu is only hidden, so it keeps its state for the next visit. Every other
                // page is closed and its field set to null, so the null checks in the toolbar
                // handlers see no page.
                case Fichas.Seleccion: cMEN.Visibility = System.Windows.Visibility.Hidden; break;
                case Fichas.ListaDocumentosPC:
                case Fichas.ListaDocumentosAC:
                case Fichas.ListaDocumentosIN:
                case Fichas.ListaDocumentosPP: cDSE.Close(); cDSE=null; break;
                case Fichas.PedidosCompra:
                case Fichas.AlbaranesCompra:
                case Fichas.Inventarios:
                // When cDOC raises OnCloseAsistente, its handler calls Run, so cDOC is closed and
                // set to null inside its own event call, before the list page is built.
                case Fichas.PropuestaPedido: cDOC.Close(); cDOC = null; break;
                case Fichas.ListadoStock: cSTK.Close(); cSTK = null; break;
                case Fichas.MovimientosStock: cMST.Close(); cMST = null; break;
                case Fichas.StockMinimo: cMIN.Close(); cMIN = null; break;
            }

            /* Cargamos donde nos han indicado */
            ficha = (Fichas)NumAsistente;
            switch (ficha)
            {
                case Fichas.Seleccion:
                    // Buttons are set before the page is built. For the editor pages this relies
                    // on DocumentoActual, which the insert and edit handlers set before they call
                    // Run.
                    SetButtonsNavigation(ficha);
                    // On the first visit the menu is constructed inside _ContentFrame and
                    // subscribed to once. On later visits the frame is cleared, the menu's pAP is
                    // added back, and ReconfigureActions runs before the menu is shown again.
                    if (cMEN == null)
                    {
                        cMEN = new cDocumentos_Menu(_ContentFrame);
                        cMEN.OnMenuItemClick += new cDocumentos_Menu.MenuItemClickHandler(cMEN_OnMenuItemClick);
                        cMEN.WindowParent = WindowOwner;
                        HelpCaption = cMEN.HelpCaption;
                        HelpMessage = cMEN.HelpMessage;
                        cMEN.CreateLayout("main");
                        cMEN.UpdateLayout();
                    }
                    else
                    {
                        _ContentFrame.Children.Clear();
                        _ContentFrame.Children.Add(cMEN.pAP);
                        cMEN.ReconfigureActions();
                        HelpCaption = cMEN.HelpCaption;
                        HelpMessage = cMEN.HelpMessage;
                        cMEN.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                case Fichas.ListaDocumentosPC:
                    SetButtonsNavigation(ficha);
                    // Each list page gets a new cDocumentos_Seleccion whose Clase code (PC, AC, IN
                    // or PP) is passed back by its insert and edit events. The handlers map that
                    // code to the matching editor page.
                    cDSE = new cDocumentos_Seleccion(_ContentFrame);
                    cDSE.pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Pedidos de Compra"); ;
                    cDSE.Clase = "PC";
                    cDSE.WindowParent = WindowOwner;
                    HelpCaption = cDSE.HelpCaption;
                    HelpMessage = cDSE.HelpMessage;
                    cDSE.OnInsertarButtonClick += new cDocumentos_Seleccion.InsertarButtonClickHandler(cDSE_OnInsertarButtonClick);
                    cDSE.OnEditarButtonClick += new cDocumentos_Seleccion.EditarButtonClickHandler(cDSE_OnEditarButtonClick);
                    cDSE.CreateLayout("main");
                    break;
                case Fichas.ListaDocumentosAC:
                    SetButtonsNavigation(ficha);
                    cDSE = new cDocumentos_Seleccion(_ContentFrame);
                    cDSE.pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Albaranes de Compra"); ;
                    cDSE.Clase = "AC";
                    cDSE.WindowParent = WindowOwner;
                    HelpCaption = cDSE.HelpCaption;
                    HelpMessage = cDSE.HelpMessage;
                    cDSE.OnInsertarButtonClick += new cDocumentos_Seleccion.InsertarButtonClickHandler(cDSE_OnInsertarButtonClick);
                    cDSE.OnEditarButtonClick += new cDocumentos_Seleccion.EditarButtonClickHandler(cDSE_OnEditarButtonClick);
                    cDSE.CreateLayout("main");
                    break;
                case Fichas.ListaDocumentosIN:
                    SetButtonsNavigation(ficha);
                    cDSE = new cDocumentos_Seleccion(_ContentFrame);
                    cDSE.pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Inventarios"); ;
                    cDSE.Clase = "IN";
                    cDSE.WindowParent = WindowOwner;
                    HelpCaption = cDSE.HelpCaption;
                    HelpMessage = cDSE.HelpMessage;
                    cDSE.OnInsertarButtonClick += new cDocumentos_Seleccion.InsertarButtonClickHandler(cDSE_OnInsertarButtonClick);
                    cDSE.OnEditarButtonClick += new cDocumentos_Seleccion.EditarButtonClickHandler(cDSE_OnEditarButtonClick);
                    cDSE.CreateLayout("main");
                    break;
                case Fichas.ListaDocumentosPP:
                    SetButtonsNavigation(ficha);
                    cDSE = new cDocumentos_Seleccion(_ContentFrame);
                    cDSE.pAP.Caption = gsLanguaje.GetLanguajeString("Lista de Propuestas de Pedido de Compra"); ;
                    cDSE.Clase = "PP";
                    cDSE.WindowParent = WindowOwner;
                    HelpCaption = cDSE.HelpCaption;
                    HelpMessage = cDSE.HelpMessage;
                    cDSE.OnInsertarButtonClick += new cDocumentos_Seleccion.InsertarButtonClickHandler(cDSE_OnInsertarButtonClick);
                    cDSE.OnEditarButtonClick += new cDocumentos_Seleccion.EditarButtonClickHandler(cDSE_OnEditarButtonClick);
                    cDSE.CreateLayout("main");
                    break;
                case Fichas.PedidosCompra:
                    SetButtonsNavigation(ficha);
                    // Each editor page builds a new cDocumentos, copies the four user values and
                    // the same Clase code as its list page, and loads DocumentoActual, which is
                    // null for a new document.
                    cDOC = new cDocumentos(_ContentFrame);
                    cDOC.Codigo_Usuario = this.Codigo_Usuario;
                    cDOC.Nombre_Usuario = this.Nombre_Usuario;
                    cDOC.Foto_Usuario = this.Foto_Usuario;
                    cDOC.Training_Usuario = this.Training_Usuario;
                    cDOC.Clase = "PC";
                    cDOC.WindowParent = WindowOwner;
                    HelpCaption = cDOC.HelpCaption;
                    HelpMessage = cDOC.HelpMessage;
                    // These subscriptions let the editor lock this window's toolbar and later
                    // restore it to the states SetButtonsNavigation sets for the current page.
                    cDOC.OnDisableUI += new cDocumentos.DisableUIHandler(DisableUI);
                    cDOC.OnEnableUI += new cDocumentos.EnableUIHandler(EnableUI);
                    // Closing the editor returns to the list page with the same Clase code,
                    // through cDOC_OnCloseAsistente.
                    cDOC.OnCloseAsistente += new cDocumentos.CloseAsistentHandler(cDOC_OnCloseAsistente);
                    cDOC.CreateLayout("main", DocumentoActual);
                    break;
                case Fichas.AlbaranesCompra:
                    SetButtonsNavigation(ficha);
                    cDOC = new cDocumentos(_ContentFrame);
                    cDOC.Codigo_Usuario = this.Codigo_Usuario;
                    cDOC.Nombre_Usuario = this.Nombre_Usuario;
                    cDOC.Foto_Usuario = this.Foto_Usuario;
                    cDOC.Training_Usuario = this.Training_Usuario;
                    cDOC.Clase = "AC";
                    cDOC.WindowParent = WindowOwner;
                    HelpCaption = cDOC.HelpCaption;
                    HelpMessage = cDOC.HelpMessage;
                    cDOC.OnDisableUI += new cDocumentos.DisableUIHandler(DisableUI);
                    cDOC.OnEnableUI += new cDocumentos.EnableUIHandler(EnableUI);
                    cDOC.OnCloseAsistente += new cDocumentos.CloseAsistentHandler(cDOC_OnCloseAsistente);
                    cDOC.CreateLayout("main", DocumentoActual);
                    break;
                case Fichas.Inventarios:
                    SetButtonsNavigation(ficha);
                    cDOC = new cDocumentos(_ContentFrame);
                    cDOC.Codigo_Usuario = this.Codigo_Usuario;
                    cDOC.Nombre_Usuario = this.Nombre_Usuario;
                    cDOC.Foto_Usuario = this.Foto_Usuario;
                    cDOC.Training_Usuario = this.Training_Usuario;
                    cDOC.Clase = "IN";
                    cDOC.WindowParent = WindowOwner;
                    HelpCaption = cDOC.HelpCaption;
                    HelpMessage = cDOC.HelpMessage;
                    cDOC.OnDisableUI += new cDocumentos.DisableUIHandler(DisableUI);
                    cDOC.OnEnableUI += new cDocumentos.EnableUIHandler(EnableUI);
                    cDOC.OnCloseAsistente += new cDocumentos.CloseAsistentHandler(cDOC_OnCloseAsistente);
                    cDOC.CreateLayout("main", DocumentoActual);
                    break;
                case Fichas.PropuestaPedido:
                    SetButtonsNavigation(ficha);
                    cDOC = new cDocumentos(_ContentFrame);
                    cDOC.Codigo_Usuario = this.Codigo_Usuario;
                    cDOC.Nombre_Usuario = this.Nombre_Usuario;
                    cDOC.Foto_Usuario = this.Foto_Usuario;
                    cDOC.Training_Usuario = this.Training_Usuario;
                    cDOC.Clase = "PP";
                    cDOC.WindowParent = WindowOwner;
                    HelpCaption = cDOC.HelpCaption;
                    HelpMessage = cDOC.HelpMessage;
                    cDOC.OnDisableUI += new cDocumentos.DisableUIHandler(DisableUI);
                    cDOC.OnEnableUI += new cDocumentos.EnableUIHandler(EnableUI);
                    cDOC.OnCloseAsistente += new cDocumentos.CloseAsistentHandler(cDOC_OnCloseAsistente);
                    cDOC.CreateLayout("main", DocumentoActual);
                    break;
                case Fichas.ListadoStock:
                    SetButtonsNavigation(ficha);
                    // The stock pages receive only WindowParent and their help text. They
                    // subscribe to no insert, edit, close or UI events, so they are left only
                    // through the Menu button.
                    cSTK = new cDocumentos_ListadoStock(_ContentFrame);
                    cSTK.WindowParent = WindowOwner;
                    HelpCaption = cSTK.HelpCaption;
                    HelpMessage = cSTK.HelpMessage;
                    cSTK.CreateLayout("main");
                    break;
                case Fichas.MovimientosStock:
                    SetButtonsNavigation(ficha);
                    cMST = new cDocumentos_MovimientosStock(_ContentFrame);
                    cMST.WindowParent = WindowOwner;
                    HelpCaption = cMST.HelpCaption;
                    HelpMessage = cMST.HelpMessage;
                    cMST.CreateLayout("main");
                    break;
                case Fichas.StockMinimo:
                    SetButtonsNavigation(ficha);
                    cMIN = new cDocumentos_ListadoMinimos(_ContentFrame);
                    cMIN.WindowParent = WindowOwner;
                    HelpCaption = cMIN.HelpCaption;
                    HelpMessage = cMIN.HelpMessage;
                    cMIN.CreateLayout("main");
                    break;
            }
            // Set after the switch whether or not a branch matched, so the next Run tears down
            // based on this value.
            PageActual = ficha;
        }

        /// <summary>
        /// Clears DocumentoActual so the editor opens without a document, then runs the editor page
        /// for the code. An unknown code changes nothing, and the method returns true in every
        /// case.
        /// </summary>
        private bool cDSE_OnInsertarButtonClick(string clase)
        {
            switch (clase)
            {
                case "PC": DocumentoActual = null; Run((int)Fichas.PedidosCompra); break;
                case "AC": DocumentoActual = null; Run((int)Fichas.AlbaranesCompra); break;
                case "IN": DocumentoActual = null; Run((int)Fichas.Inventarios); break;
                case "PP": DocumentoActual = null; Run((int)Fichas.PropuestaPedido); break;
            }

            return true;
        }

        /// <summary>
        /// Stores the chosen document before Run, because Run passes DocumentoActual to
        /// CreateLayout and SetButtonsNavigation reads its header Estado.
        /// </summary>
        private bool cDSE_OnEditarButtonClick(string clase, gsDocumento documento)
        {
            switch (clase)
            {
                case "PC": DocumentoActual = documento; Run((int)Fichas.PedidosCompra); break;
                case "AC": DocumentoActual = documento; Run((int)Fichas.AlbaranesCompra); break;
                case "IN": DocumentoActual = documento; Run((int)Fichas.Inventarios); break;
                case "PP": DocumentoActual = documento; Run((int)Fichas.PropuestaPedido); break;
            }

            return true;
        }

        /// <summary>
        /// Maps the editor's code back to its list page; for example "AC" runs ListaDocumentosAC
        /// (2). Any other code leaves the editor open.
        /// </summary>
        private void cDOC_OnCloseAsistente(string clase)
        {
            switch (clase)
            {
                case "PC": Run((int)Fichas.ListaDocumentosPC); break;
                case "AC": Run((int)Fichas.ListaDocumentosAC); break;
                case "IN": Run((int)Fichas.ListaDocumentosIN); break;
                case "PP": Run((int)Fichas.ListaDocumentosPP); break;
            }

        }

        /// <summary>
        /// Menu items carry the page number as their code. For example "9" becomes 9 through
        /// Convert.ToInt16 and opens ListadoStock. A non-numeric code makes Convert throw
        /// FormatException before Run is called, and a null code converts to 0, which is Seleccion.
        /// </summary>
        private void cMEN_OnMenuItemClick(object sender, string ButtonCodigo)
        {
            Run(Convert.ToInt16(ButtonCodigo));
        }

        /// <summary>
        /// Sets Exit's enabled state and the visibility and initial enabled state of the shared
        /// buttons for one page. Each case changes only the properties it names; everything else
        /// keeps what the previous page or DisableUI left. EnableUI relies on this method to
        /// restore a page's button states.
        /// </summary>
        private void SetButtonsNavigation(Fichas Ficha)
        {
            switch (Ficha)
            {
                // The menu page hides the whole top row and the Menu button, and this is the only
                // case that enables Exit.
                case Fichas.Seleccion:
                    _ContentButtonExit.IsEnabled = true;
                    _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonDescuento.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonGenerar.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonImprimir.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonMenu.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonPedido.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonRange.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonBuscar.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // The list and stock pages show only Imprimir and Menu on top of the fixed bottom
                // buttons.
                case Fichas.ListaDocumentosPC:
                case Fichas.ListaDocumentosAC:
                case Fichas.ListaDocumentosIN:
                case Fichas.ListadoStock:
                case Fichas.ListaDocumentosPP:
                case Fichas.MovimientosStock:
                case Fichas.StockMinimo:
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonDescuento.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonGenerar.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonImprimir.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonMenu.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonPedido.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonRange.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonBuscar.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // Shows the full top row including Pedido and Buscar, enables the editing buttons,
                // relabels Analitica as Proveedor and resets Range to Propios and selected.
                case Fichas.AlbaranesCompra:
                    /* Oculta y Esconde todos los controles */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonDescuento.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonGenerar.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonImprimir.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonMenu.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonBuscar.Visibility = System.Windows.Visibility.Visible;
                    /* Muestra estado inicial */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.IsEnabled = true;
                    _ContentButtonDescuento.IsEnabled = true;
                    _ContentButtonPlantilla.IsEnabled = true;
                    _ContentButtonGenerar.IsEnabled = true;
                    _ContentButtonImprimir.IsEnabled = true;
                    _ContentButtonAnalitica.ItemText = gsLanguaje.GetLanguajeString("Proveedor");
                    _ContentButtonAnalitica.ItemImage = gsCore.Command_Proveedores;
                    _ContentButtonPedido.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonPedido.IsEnabled = true;
                    _ContentButtonRange.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonRange.ItemText = gsLanguaje.GetLanguajeString("Propios");
                    _ContentButtonRange.ItemSelected = true;
                    break;
                // Same as AlbaranesCompra except that Pedido is hidden. For a loaded document
                // whose header Estado is "C", the editing buttons and Range are hidden again,
                // leaving Imprimir and Buscar in the top row.
                case Fichas.PedidosCompra:
                    /* Esconde todos los controles */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonDescuento.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonGenerar.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonImprimir.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonBuscar.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonMenu.Visibility = System.Windows.Visibility.Hidden;
                    /* Muestra estado inicial */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.IsEnabled = true;
                    _ContentButtonDescuento.IsEnabled = true;
                    _ContentButtonPlantilla.IsEnabled = true;
                    _ContentButtonGenerar.IsEnabled = true;
                    _ContentButtonImprimir.IsEnabled = true;
                    _ContentButtonAnalitica.ItemText = gsLanguaje.GetLanguajeString("Proveedor");
                    _ContentButtonAnalitica.ItemImage = gsCore.Command_Proveedores;
                    _ContentButtonPedido.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonRange.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonRange.ItemText = gsLanguaje.GetLanguajeString("Propios");
                    _ContentButtonRange.ItemSelected = true;
                    // The && test calls GetCabecera only when a document is loaded. A new
                    // document, null here, keeps the editing buttons.
                    if ((DocumentoActual != null) && (DocumentoActual.GetCabecera().Estado == "C"))
                    {
                        _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Hidden;
                        _ContentButtonDescuento.Visibility = System.Windows.Visibility.Hidden;
                        _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Hidden;
                        _ContentButtonGenerar.Visibility = System.Windows.Visibility.Hidden;
                        _ContentButtonRange.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
                // Analitica, Descuento and Generar are visible but disabled, and Analitica's text
                // is blanked. Plantilla and Buscar are hidden, while Menu, Pedido and Range are
                // shown. Range's text and selection are left as they were.
                case Fichas.Inventarios:
                    /* Esconde todos los controles */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonDescuento.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonGenerar.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonImprimir.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonMenu.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonBuscar.Visibility = System.Windows.Visibility.Hidden;
                    /* Muestra estado inicial */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.IsEnabled = false;
                    _ContentButtonDescuento.IsEnabled = false;
                    _ContentButtonPlantilla.IsEnabled = true;
                    _ContentButtonGenerar.IsEnabled = false;
                    _ContentButtonImprimir.IsEnabled = true;
                    _ContentButtonAnalitica.ItemText = "";
                    _ContentButtonPedido.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonRange.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Plantilla, Generar and Imprimir start hidden, and Analitica and Descuento are
                // visible but disabled. A loaded document with header Estado "C" brings back
                // Plantilla and Generar, the reverse of PedidosCompra, where "C" hides them.
                case Fichas.PropuestaPedido:
                    /* Oculta y Esconde todos los controles */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonDescuento.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonGenerar.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonImprimir.Visibility = System.Windows.Visibility.Hidden;
                    _ContentButtonMenu.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonBuscar.Visibility = System.Windows.Visibility.Hidden;
                    /* Muestra estado inicial */
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonAnalitica.IsEnabled = false;
                    _ContentButtonDescuento.IsEnabled = false;
                    _ContentButtonPlantilla.IsEnabled = true;
                    _ContentButtonGenerar.IsEnabled = true;
                    _ContentButtonImprimir.IsEnabled = true;
                    _ContentButtonAnalitica.ItemText = gsLanguaje.GetLanguajeString("Proveedor");
                    _ContentButtonAnalitica.ItemImage = gsCore.Command_Proveedores;
                    _ContentButtonPedido.Visibility = System.Windows.Visibility.Visible;
                    _ContentButtonRange.Visibility = System.Windows.Visibility.Visible;
                    if ((DocumentoActual != null) && (DocumentoActual.GetCabecera().Estado == "C"))
                    {
                        _ContentButtonPlantilla.Visibility = System.Windows.Visibility.Visible;
                        _ContentButtonGenerar.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Raised at the end of AsistenteClose, after the control fields are cleared and before the
        /// exit handler closes the database connections. With no subscriber, nothing is raised.
        /// </summary>
        public delegate void AsistenteCloseHandler();
        public event AsistenteCloseHandler OnAsistenteClose;

        /// <summary>
        /// Método para liberar todo lo ligado a este asistente.
        /// </summary>
        private void AsistenteClose()
        {
            // Eliminamos las capturas de eventos
            cCore.GsaVK.OnKeyboardActivatedChanged -= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);
            // liberamos los controles que hemos utilizado
            _ContentButtonRange = null;
            // Only the field references are dropped; the controls stay as children of
            // _ContentCanvas. The keyboard event is detached first so the shared keyboard no
            // longer calls back into this screen.
            _ContentButtonAnalitica = null;
            _ContentButtonDescuento = null;
            _ContentButtonExit = null;
            _ContentButtonPlantilla = null;
            _ContentButtonGenerar = null;
            _ContentButtonHelp = null;
            _ContentButtonKeyboard = null;
            _ContentButtonImprimir = null;
            _ContentButtonBuscar = null;
            _ContentDateTime = null;
            _ContentImageLogotipo = null;
            _ContentVersion = null;
            //Generamos el asistente OnAsistenteClose
            if (OnAsistenteClose != null)
            {
                // Subscribers run synchronously here, so the database connections are still open
                // while they run.
                OnAsistenteClose();
            }
        }

        private void EnableUI()
        {
            // Restores the per-page visibility and enabled state rather than enabling every
            // button, so hidden or disabled buttons stay that way. Range, Search and Pedido are
            // disabled only by DisableUI, so they are enabled here.
            SetButtonsNavigation(this.PageActual);
            // SetButtonsNavigation never sets IsEnabled on Help, Keyboard or Menu, so after
            // DisableUI they are turned back on here.
            _ContentButtonHelp.IsEnabled = true;
            _ContentButtonKeyboard.IsEnabled = true;
            _ContentButtonMenu.IsEnabled = true;
            _ContentButtonPedido.IsEnabled = true;
            _ContentButtonRange.IsEnabled = true;
            _ContentButtonBuscar.IsEnabled = true;
        }

        /// <summary>
        /// Disables every toolbar button field, Exit included, while the editor holds the UI. It
        /// changes only IsEnabled, never Visibility, so EnableUI can restore the page's layout
        /// through SetButtonsNavigation.
        /// </summary>
        private void DisableUI()
        {
            _ContentButtonExit.IsEnabled = false;
            _ContentButtonHelp.IsEnabled = false;
            _ContentButtonKeyboard.IsEnabled = false;
            _ContentButtonAnalitica.IsEnabled = false;
            _ContentButtonDescuento.IsEnabled = false;
            _ContentButtonExit.IsEnabled = false;
            _ContentButtonGenerar.IsEnabled = false;
            _ContentButtonImprimir.IsEnabled = false;
            _ContentButtonMenu.IsEnabled = false;
            _ContentButtonPedido.IsEnabled = false;
            _ContentButtonPlantilla.IsEnabled = false;
            _ContentButtonRange.IsEnabled = false;
            _ContentButtonBuscar.IsEnabled = false;
        }
    }
}
