/*
 * Hosts a full-screen listings (reports) window with a navigation menu, one report page shown at a
 * time in a shared frame, and a fixed row of Help, Back, Keyboard, Print and Menu buttons. EndInit
 * builds that chrome and then Run(Fichas.Menu) must be called to show the menu. From then on, menu
 * clicks and the Menu button go back through Run, which closes the current page before it builds
 * the next one. PageActual is the shared state: Run updates it, the Print handler uses it to pick
 * which page prints, and SetButtonsNavigation uses it to decide which buttons are shown. Back
 * tears down the chrome and raises OnAsistenteClose so the owner can react.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo;
using pellaVo.Abstract;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    /// <summary>
    /// Window that switches between the listings menu and the report pages. It keeps at most one
    /// live report page at a time, plus the menu, which is created once and reused.
    /// </summary>
    class pListados : pMaster
    {
        /// <summary>
        /// Signature of OnAsistenteClose; it carries no arguments, so subscribers learn only that
        /// the window was left.
        /// </summary>
        public delegate void AsistenteCloseHandler();
        /// <summary>
        /// Page identifiers. Their integer values are what Run(int) receives, and
        /// cMEN_OnMenuItemClick turns a menu button code straight into one of these by casting the
        /// parsed number.
        /// </summary>
        public enum Fichas
        {
            /// <summary>
            /// Run returns at once for -1, so None is both the initial value of PageActual and the
            /// "leave" request sent by the Back button.
            /// </summary>
            None = -1,
            /// <summary>
            /// The only page that is hidden rather than closed when you leave it; Run keeps cMEN
            /// and reuses it.
            /// </summary>
            Menu = 0,
            Familias = 1,
            Articulos = 2,
            Proveedores = 3,
            Clientes = 4,
            Tarifas = 5,
            Tickets = 6,
            VentasMensuales = 7,
            VentasPorArticulo = 8,
            VentasPorMedioPago = 9,
            VentasPorUsuario = 10,
            VentasPorImpuesto = 11,
            Listado_Z = 12,
            RolloFiscal = 13,
            EvolucionAnual = 14,
            EvolucionMensual = 15,
            DeudasClientes = 16,
            ComparativaTarifas = 17,
            Beneficios = 18,
            VentasPorFamilia = 19,
            VentasPorCliente = 20,
            TicketsPorCliente = 21,
            TicketMedio = 22,
            VentasInvitaciones = 23,
            VentasTramo = 24,
            VentasFiscales = 25,
            VentasClasificaciones = 26,
            Vales = 27,
            ImpuestosDia = 28,
        }

        #region Declarations
        #region Variables
        /// <summary>
        /// Title and text for the help popup. Run copies them from the page it opens, so they
        /// always describe the current page; they stay null until the first Run call.
        /// </summary>
        protected string HelpCaption;
        protected string HelpMessage;
        /// <summary>
        /// Backing fields for the user properties below; nothing in this class reads them, they are
        /// only stored for callers.
        /// </summary>
        private string codigo_Usuario;
        private string nombre_Usuario;
        private bool training_Usuario;
        private byte[] foto_Usuario;
        #endregion

        #region Controles
        /// <summary>
        /// Logo shown at the top right; InitializeLayout picks its bitmap from the server and
        /// version flags in cCore.
        /// </summary>
        public Image _ContentImageLogotipo;
        /// <summary>
        /// Host canvas, 1024 by 640, placed under the top bar. Every page is constructed with it,
        /// and the menu branch of Run clears it and re-adds the menu panel.
        /// </summary>
        public Canvas _ContentFrame;
        public gsGridViewItemCommand _ContentButtonHelp;
        /// <summary>
        /// Back button. It is disabled at creation and is enabled only while the menu page is
        /// shown, so leaving the window is possible only from the menu.
        /// </summary>
        public gsGridViewItemCommand _ContentButtonExit;
        /// <summary>
        /// Toggle button that mirrors cCore.GsaVK.Activated in both directions, through its own
        /// click handler and through GsaVK_OnKeyboardActivatedChanged.
        /// </summary>
        public gsGridViewItemCommand _ContentButtonKeyboard;
        public gsAbstractNotifierDateTime _ContentDateTime;
        public gsAbstractNotifierVersion _ContentVersion;
        /// <summary>
        /// Print button. It is hidden on the menu and visible on every report page, and its click
        /// prints whichever page PageActual names.
        /// </summary>
        public gsGridViewItemCommandV2 _ContentButtonImprimir;
        public gsGridViewItemCommand _ContentButtonMenu;
        #endregion

        #region Fichas
        /// <summary>
        /// Menu page. It is created on the first Run(Menu) and then kept, and Run only hides it
        /// when another page opens.
        /// </summary>
        public cListados_Menu cMEN;
        /// <summary>
        /// One field per report page. Run creates the matching instance when its page opens, then
        /// calls Close and sets the field back to null when leaving, so each visit starts from a
        /// fresh instance.
        /// </summary>
        public cListados_Familias cLFAM;
        public cListados_Articulos cLART;
        public cListados_Clientes cLCLI;
        public cListados_Proveedores cLPRO;
        public cListados_Tarifas cLTAR;

        /// <summary>
        /// While its page is not current, each of these fields is null, so any use outside the
        /// matching PageActual value would fail.
        /// </summary>
        public cListados_Tickets cLTIC;
        public cListados_VentasMensuales cLVME;
        public cListados_VentasArticulos cLVAR;
        public cListados_VentasMediosPago cLVMP;
        public cListados_VentasUsuario cLVUS;
        public cListados_VentasImpuestos cLVIM;
        /// <summary>
        /// The Z listing has its own print-type dialog in the Print handler instead of the generic
        /// one.
        /// </summary>
        public cListados_Z cLZZZ;
        /// <summary>
        /// The fiscal roll also uses its own print-type dialog in the Print handler.
        /// </summary>
        public cListados_RolloFiscal cLRLL;
        public cListados_EvolucionAnual cLEVO;
        public cListados_EvolucionMensual cLEVM;
        public cListados_Deudas_Clientes cLDCL;
        public cListados_Tarifas_Comparativa cLCTA;
        public cListados_VentasBeneficios cLBEN;
        public cListados_VentasFamilias cLVFA;
        public cListados_VentasClientes cLVCL;
        public cListados_TicketsPorCliente cLTCL;
        public cListados_TicketMedio cLTME;
        public cListados_VentasInvitaciones cLVIN;
        public cListados_VentasTramos cLVTR;
        public cListados_VentasFiscal cLVFI;
        public cListados_VentasClasificaciones cLVCLAS;
        public cListados_Vales cLVALES;
        /// <summary>
        /// Backs the ImpuestosDia page, even though its field name does not follow the cL prefix
        /// used by the others.
        /// </summary>
        public cListados_ImpuestosDesglosados cIDES;
        #endregion

        /// <summary>
        /// Page currently shown. It starts as None, so the first Run closes nothing, and it changes
        /// only at the end of Run after the new page is built.
        /// </summary>
        public Fichas PageActual = Fichas.None;
        /// <summary>
        /// Backing delegate for OnAsistenteClose; it is null while nobody is subscribed, which
        /// AsistenteClose checks before invoking.
        /// </summary>
        private event AsistenteCloseHandler h = null;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// Builds nothing; controls and layout come from EndInit, so BeginInit/EndInit must run
        /// before Run is called.
        /// </summary>
        public pListados()
        {
        } 
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Plain stored values with no validation; setting them has no effect on the layout in this
        /// class.
        /// </summary>
        public string Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }
        public byte[] Foto_Usuario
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
        #endregion

        #region Overrided Methods
        /// <summary>
        /// Completes initialization. The base class runs first so that _ContentCanvas and the other
        /// inherited members InitializeLayout relies on are ready before the controls are added.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            // Builds all buttons, the frame and the notifiers, but no page; the caller still has
            // to call Run to show the menu.
            InitializeLayout();
        } 
        #endregion

        #region Events
        /// <summary>
        /// Raised once from AsistenteClose after the Back button is pressed, after the keyboard
        /// subscription is removed and the control references are dropped.
        /// </summary>
        public event AsistenteCloseHandler OnAsistenteClose
        {
            add
            {
                // Adding and removing handlers under the same lock keeps concurrent subscriptions
                // from losing each other's change to h.
                lock (this)
                {
                    h += value;
                }
            }
            remove
            {
                lock (this)
                {
                    h -= value;
                }
            }
        }
        #endregion

        #region Eventos de los controles
        /// <summary>
        /// Returns to the menu from any report page; Run closes the current page first. The button
        /// code is ignored.
        /// </summary>
        private void _ContentButtonMenu_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            Run((int)Fichas.Menu);
        }
        /// <summary>
        /// Prints the current page. Listado_Z and RolloFiscal each get their own print-type dialog,
        /// and every other page gets the generic one. The chosen option is passed to the page's
        /// Command_Generic only when the dialog returns true.
        /// </summary>
        private void _ContentButtonImprimir_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // The Z listing is handled before the generic path, so it never sees the generic
            // dialog or its mode settings.
            if (PageActual == Fichas.Listado_Z)
            {
                pTipoImpresionZ pTIZ = new pTipoImpresionZ(WindowOwner);
                pTIZ.BeginInit();
                pTIZ.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                pTIZ.Message = "";
                pTIZ.EndInit();
                // The owner window is disabled while the modal dialog is open and re-enabled as
                // soon as ShowDialog returns, whatever the result.
                WindowOwner.IsEnabled = false;
                bool? Result = pTIZ.ShowDialog();
                WindowOwner.IsEnabled = true;
                // ShowDialog returns null or false when the dialog is dismissed without
                // confirming; only true leads to printing.
                if (Result != null)
                    if ((bool)Result)
                        cLZZZ.Command_Generic(pTIZ.OpcionEscogida);
            }
            else if (PageActual == Fichas.RolloFiscal)
            {
                // Same flow as the Z branch, but with the fiscal-roll dialog and cLRLL as the
                // target.
                pTipoImpresionRolloFiscal pTIRLL = new pTipoImpresionRolloFiscal(WindowOwner);
                pTIRLL.BeginInit();
                pTIRLL.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                pTIRLL.Message = "";
                pTIRLL.EndInit();
                WindowOwner.IsEnabled = false;
                bool? Result = pTIRLL.ShowDialog();
                WindowOwner.IsEnabled = true;
                if (Result != null)
                    if ((bool)Result)
                        cLRLL.Command_Generic(pTIRLL.OpcionEscogida);
            }
            else
            {
                // Generic print-type dialog for every other report page.
                pTipoImpresion pTI = new pTipoImpresion(WindowOwner);
                pTI.BeginInit();
                pTI.Caption = gsLanguaje.GetLanguajeString("Seleccione el tipo de impresión");
                pTI.Message = "";
                pTI.EndInit();

                // The second argument is true in both branches. When cCore._Version is 0, the
                // third and fourth options are turned off; for example, version 1 passes (false,
                // true, true, true).
                if (cCore._Version == 0)
                    pTI.SetMode(false, true, false, false);
                else
                    pTI.SetMode(false, true, true, true);

                // Same modal pattern as above: the owner is disabled only for the life of the
                // dialog.
                WindowOwner.IsEnabled = false;
                bool? Result = pTI.ShowDialog();
                WindowOwner.IsEnabled = true;

                // Printing happens only when the dialog is confirmed.
                if (Result != null)
                    if ((bool)Result)
                    {
                        // Sends the chosen option to the live page field that matches PageActual.
                        // None and Menu have no case here, so nothing prints for them; the Print
                        // button is hidden on the menu anyway.
                        switch (PageActual)
                        {
                            case Fichas.Listado_Z:
                                break;
                            case Fichas.RolloFiscal:
                                break;
                            // Each case relies on Run having created the matching field, which
                            // holds as long as PageActual was set by Run.
                            case Fichas.Familias:
                                cLFAM.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Articulos:
                                cLART.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Clientes:
                                cLCLI.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Proveedores:
                                cLPRO.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Tarifas:
                                cLTAR.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Tickets:
                                cLTIC.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasMensuales:
                                cLVME.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasPorArticulo:
                                cLVAR.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasPorMedioPago:
                                cLVMP.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasPorUsuario:
                                cLVUS.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasPorImpuesto:
                                cLVIM.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasFiscales:
                                cLVFI.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.EvolucionAnual:
                                cLEVO.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.EvolucionMensual:
                                cLEVM.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.DeudasClientes:
                                cLDCL.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.ComparativaTarifas:
                                cLCTA.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Beneficios:
                                cLBEN.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasPorFamilia:
                                cLVFA.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasPorCliente:
                                cLVCL.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.TicketsPorCliente:
                                cLTCL.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.TicketMedio:
                                cLTME.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasInvitaciones:
                                cLVIN.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasTramo:
                                cLVTR.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.VentasClasificaciones:
                                cLVCLAS.Command_Generic(pTI.OpcionEscogida);
                                break;
                            case Fichas.Vales:
                                cLVALES.Command_Generic(pTI.OpcionEscogida);
                                break;
                            // ImpuestosDia is served by cIDES, the breakdown-of-taxes page.
                            case Fichas.ImpuestosDia:
                                cIDES.Command_Generic(pTI.OpcionEscogida);
                                break;
                        }
                    }
            }

        }
        private string ConstructVersion()
        {
            string VersionText = gsLanguaje.GetLanguajeString("Versión") + " ";
            System.Version Version = gsVersion.GetVersion();
            // Major, minor and build are joined with dots, and the revision is appended after "
            // R".
            VersionText += Version.Major.ToString() + "." + Version.Minor.ToString() + "." + Version.Build.ToString() + " R" + Version.Revision.ToString();
            return VersionText;
        }
        /// <summary>
        /// Back button, which is enabled only on the menu page. It calls Run(None), which returns
        /// at once, and then AsistenteClose, which raises OnAsistenteClose.
        /// </summary>
        private void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // -1 is Run's early-return value, so this call changes neither PageActual nor any
            // page.
            Run((int)Fichas.None);
            AsistenteClose();
        }
        /// <summary>
        /// Shows help for the current page, using the caption and message that Run copied from it.
        /// </summary>
        private void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsAbstractHelpOnScreen fHelp = new gsAbstractHelpOnScreen(WindowOwner);
            fHelp.Caption = gsLanguaje.GetLanguajeString(HelpCaption);
            // The message key is resolved through GetHelpString, while the caption uses the
            // ordinary language lookup.
            fHelp.Message = gsLanguaje.GetHelpString(HelpMessage);
            // The owner window is disabled while the help popup runs, so the screen behind it
            // cannot be used meanwhile.
            WindowOwner.IsEnabled = false;
            fHelp.Run();
            WindowOwner.IsEnabled = true;
        }
        /// <summary>
        /// Flips the keyboard button and the shared virtual keyboard together, so that both always
        /// hold the same value after a click.
        /// </summary>
        private void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // The button state decides the new value, so the keyboard follows the button even if
            // the two had drifted apart.
            if (_ContentButtonKeyboard.ItemActive)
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
        #endregion

        #region Delegados globales
        /// <summary>
        /// Keeps the keyboard button in step when the virtual keyboard is switched on or off from
        /// somewhere other than this button.
        /// </summary>
        private void GsaVK_OnKeyboardActivatedChanged(bool activated)
        {
            // Writing only on a real change avoids reassigning ItemActive to the value it already
            // holds.
            if (_ContentButtonKeyboard.ItemActive != activated)
                _ContentButtonKeyboard.ItemActive = activated;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the fixed chrome: training background, logo, page frame, the Help, Back,
        /// Keyboard, Print and Menu buttons, and the date and version notifiers. It also subscribes
        /// to the virtual keyboard's change event and finally opens the database connections
        /// through cDocumento. AsistenteClose removes the keyboard subscription again.
        /// </summary>
        protected void InitializeLayout()
        {
            // In training mode the canvas background is replaced with the training image from
            // cCore.
            if (cCore._TrainingUsuario)
            {
                _ContentCanvas.Background = new ImageBrush(cCore.BackgroundTraining);
            }

            // Bitmap scaling mode is set to high quality for the logo image.
            _ContentImageLogotipo = new Image();
            RenderOptions.SetBitmapScalingMode(_ContentImageLogotipo, BitmapScalingMode.HighQuality);
            // Picks the logo from cCore._Server, and for server 0 also from cCore._Version. For
            // example, server 0 with version 1 uses LogotipoPrincipal_P, and server 1 uses
            // LogotipoPrincipal_S for any version. Any other combination leaves Source unset, so
            // no logo is drawn.
            switch (cCore._Server)
            {
                case 0:
                    switch (cCore._Version)
                    {
                        case 0:
                            _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal);
                            break;
                        case 1:
                            _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_P);
                            break;
                    }
                    break;
                case 1:
                    _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_S);
                    break;
            }
            // The logo sits at the top right, at x 814 and y 10.
            PosicionaLeftTop(_ContentImageLogotipo, 814, 10);
            _ContentCanvas.Children.Add(_ContentImageLogotipo);

            // Pages draw into this frame, not into the whole canvas, so the top bar and bottom
            // buttons stay visible.
            _ContentFrame = new Canvas();
            _ContentFrame.Width = 1024;
            _ContentFrame.Height = 640;
            // It is offset 60 down, leaving the top strip for the Print button, the clock, the
            // version label and the logo.
            PosicionaLeftTop(_ContentFrame, 0, 60);
            _ContentCanvas.Children.Add(_ContentFrame);

            // *************************************************************************************
            // Creando el Buttons (Ayuda)
            _ContentButtonHelp = new gsGridViewItemCommand();
            // The click handler is attached before BeginInit, so it is in place for the life of
            // the button.
            _ContentButtonHelp.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonHelp_OnButtonsGridItemsClick);
            _ContentButtonHelp.BeginInit();
            _ContentButtonHelp.Width = 64;
            _ContentButtonHelp.Height = 80;
            _ContentButtonHelp.ItemSelected = true;
            _ContentButtonHelp.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonHelp.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonHelp.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonHelp.ElementBorderPadding = new Thickness(0);
            _ContentButtonHelp.ElementBorderThickness = new Thickness(0);
            _ContentButtonHelp.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // ItemCodigo "0" is passed to the click handler as ButtonCodigo, but the handlers in
            // this class ignore it.
            _ContentButtonHelp.ItemCodigo = "0";
            _ContentButtonHelp.ItemImage = gsCore.Command_Help;
            _ContentButtonHelp.ItemText = gsLanguaje.GetLanguajeString("Ayuda");
            _ContentButtonHelp.EndInit();
            // Bottom row at y 680: Back at x 20, Help at x 120, Keyboard at x 220, Menu at x 940.
            PosicionaLeftTop(_ContentButtonHelp, 120, 680);
            _ContentCanvas.Children.Add(_ContentButtonHelp);

            // *************************************************************************************
            // Creando el Buttons (Exit)
            _ContentButtonExit = new gsGridViewItemCommand();
            _ContentButtonExit.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonExit_OnButtonsGridItemsClick);
            _ContentButtonExit.BeginInit();
            _ContentButtonExit.Width = 64;
            _ContentButtonExit.Height = 80;
            _ContentButtonExit.ItemSelected = true;
            _ContentButtonExit.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonExit.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonExit.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonExit.ElementBorderPadding = new Thickness(0);
            _ContentButtonExit.ElementBorderThickness = new Thickness(0);
            _ContentButtonExit.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonExit.ItemCodigo = "0";
            _ContentButtonExit.ItemImage = gsCore.Command_Exit;
            _ContentButtonExit.ItemText = gsLanguaje.GetLanguajeString("Volver");
            _ContentButtonExit.EndInit();
            PosicionaLeftTop(_ContentButtonExit, 20, 680);
            _ContentCanvas.Children.Add(_ContentButtonExit);
            // Disabled until Run(Menu) calls SetButtonsNavigation, so the window cannot be left
            // before the menu is shown.
            _ContentButtonExit.IsEnabled = false;

            // *************************************************************************************
            // Creando el Buttons (Teclado)
            _ContentButtonKeyboard = new gsGridViewItemCommand();
            _ContentButtonKeyboard.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonTeclado_OnButtonsGridItemsClick);
            _ContentButtonKeyboard.BeginInit();
            _ContentButtonKeyboard.Width = 64;
            _ContentButtonKeyboard.Height = 80;
            _ContentButtonKeyboard.ItemSelected = true;
            _ContentButtonKeyboard.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonKeyboard.ElementBorderPadding = new Thickness(0);
            _ContentButtonKeyboard.ElementBorderThickness = new Thickness(0);
            _ContentButtonKeyboard.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonKeyboard.ItemCodigo = "0";
            _ContentButtonKeyboard.ItemImage = gsCore.Command_Keyboard;
            _ContentButtonKeyboard.ItemText = gsLanguaje.GetLanguajeString("Teclado");
            // Selection mode lets the button show an on or off state through ItemActive, which the
            // keyboard toggle relies on.
            _ContentButtonKeyboard.GridViewMode = ButtonsGridModeEnum.Selection;
            _ContentButtonKeyboard.EndInit();
            PosicionaLeftTop(_ContentButtonKeyboard, 220, 680);
            _ContentCanvas.Children.Add(_ContentButtonKeyboard);
            // The initial state is copied from the shared keyboard, so the button is correct even
            // if the keyboard was already on.
            _ContentButtonKeyboard.ItemActive = cCore.GsaVK.Activated;
            // *************************************************************************************

            // *************************************************************************************
            // Creando el DateTime
            _ContentDateTime = new gsAbstractNotifierDateTime();
            // Clock notifier near the top right. Its position and parent are set before
            // CreateComponent so that the control is built in place.
            _ContentDateTime.Left = 720;
            _ContentDateTime.Top = 4;
            _ContentDateTime.Width = 80;
            _ContentDateTime.Height = 40;
            // The clock attaches to the main canvas, not to _ContentFrame, so page changes that
            // clear the frame do not remove it.
            _ContentDateTime.Parent = _ContentCanvas;
            _ContentDateTime.ParentWindow = this;
            _ContentDateTime.CreateComponent();
            // *************************************************************************************

            // *************************************************************************************
            // Version control
            _ContentVersion = new gsAbstractNotifierVersion();
            // Version label under the logo. CreateComponent has to run before SetValue so that
            // there is a control to receive the text.
            _ContentVersion.Left = 875;
            _ContentVersion.Top = 37;
            _ContentVersion.Width = 140;
            _ContentVersion.Height = 20;
            _ContentVersion.Parent = _ContentCanvas;
            _ContentVersion.ParentWindow = this;
            _ContentVersion.CreateComponent();
            // The text comes from ConstructVersion. After this, the method subscribes
            // GsaVK_OnKeyboardActivatedChanged to the shared keyboard.
            _ContentVersion.SetValue(ConstructVersion());
            // *************************************************************************************

            // *************************************************************************************
            // Asociando un delegado para controlar la ventana teclado
            cCore.GsaVK.OnKeyboardActivatedChanged += new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

            // *************************************************************************************
            // Creando el Button (Imprimir)
            _ContentButtonImprimir = new gsGridViewItemCommandV2();
            // Print button. It is a V2 command item, sized 90 by 60, and unlike the bottom buttons
            // it starts with ItemSelected false.
            _ContentButtonImprimir.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonImprimir_OnButtonsGridItemsClick);
            _ContentButtonImprimir.BeginInit();
            _ContentButtonImprimir.Width = 90;
            _ContentButtonImprimir.Height = 60;
            _ContentButtonImprimir.ItemSelected = false;
            _ContentButtonImprimir.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonImprimir.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonImprimir.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonImprimir.ElementBorderPadding = new Thickness(0);
            _ContentButtonImprimir.ElementBorderThickness = new Thickness(0);
            _ContentButtonImprimir.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonImprimir.ItemCodigo = "0";
            _ContentButtonImprimir.ItemImage = gsCore.Command_Imprimir;
            _ContentButtonImprimir.ItemText = gsLanguaje.GetLanguajeString("Imprimir");
            _ContentButtonImprimir.EndInit();
            // It sits at the top left, at x 10 and y 0, above the frame. SetButtonsNavigation
            // hides or shows it per page.
            PosicionaLeftTop(_ContentButtonImprimir, 10, 0);
            _ContentCanvas.Children.Add(_ContentButtonImprimir);
            // *************************************************************************************

            // *************************************************************************************
            // Creando el Buttons (Menú)
            _ContentButtonMenu = new gsGridViewItemCommand();
            // Menu button at the bottom right. It is hidden on the menu page itself and returns to
            // the menu from any report. The database connections are opened after it is added.
            _ContentButtonMenu.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonMenu_OnButtonsGridItemsClick);
            _ContentButtonMenu.BeginInit();
            _ContentButtonMenu.Width = 64;
            _ContentButtonMenu.Height = 80;
            _ContentButtonMenu.ItemSelected = true;
            _ContentButtonMenu.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonMenu.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonMenu.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonMenu.ElementBorderPadding = new Thickness(0);
            _ContentButtonMenu.ElementBorderThickness = new Thickness(0);
            _ContentButtonMenu.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonMenu.ItemCodigo = "0";
            _ContentButtonMenu.ItemImage = gsCore.Command_Login;
            _ContentButtonMenu.ItemText = gsLanguaje.GetLanguajeString("Menú");
            _ContentButtonMenu.EndInit();
            // After this, cDocumento.CreateDatabaseConnections is the last step of the layout, so
            // it runs once per window, before any page exists.
            PosicionaLeftTop(_ContentButtonMenu, 940, 680);
            _ContentCanvas.Children.Add(_ContentButtonMenu);
            // *************************************************************************************

            cDocumento.CreateDatabaseConnections();
        }
        /// <summary>
        /// Starts the window on the menu page; call it after EndInit.
        /// </summary>
        public void Run()
        {
            Run((int)Fichas.Menu);
        }
        /// <summary>
        /// Switches pages. It closes or hides the page named by PageActual, then builds the
        /// requested one in _ContentFrame, sets the button row for it and copies its help texts.
        /// PageActual is updated last.
        /// </summary>
        public void Run(int NumAsistente)
        {
            // -1 (None) returns here without closing the current page or changing PageActual.
            if (NumAsistente == -1)   //Asistente CLOSE
                return;

            // A number with no matching case still closes the current page, builds nothing, and is
            // then stored in PageActual as it is.
            Fichas NewPage;
            // Teardown of the outgoing page. When PageActual is None, as on the first call, no
            // case matches and nothing is closed.
            switch (PageActual)
            {
                // The menu is only hidden, so cMEN and its panel survive for the next visit.
                case Fichas.Menu:
                    cMEN.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // Report pages are closed and their field is cleared, so the next visit builds a
                // new instance and the Print handler cannot reach a closed page.
                case Fichas.Familias:
                    cLFAM.Close();
                    cLFAM = null;
                    break;
                case Fichas.Articulos:
                    cLART.Close();
                    cLART = null;
                    break;
                case Fichas.Clientes:
                    cLCLI.Close();
                    cLCLI = null;
                    break;
                case Fichas.Proveedores:
                    cLPRO.Close();
                    cLPRO = null;
                    break;
                case Fichas.Tarifas:
                    cLTAR.Close();
                    cLTAR = null;
                    break;
                case Fichas.Tickets:
                    cLTIC.Close();
                    cLTIC = null;
                    break;
                case Fichas.VentasMensuales:
                    cLVME.Close();
                    cLVME = null;
                    break;
                case Fichas.VentasPorArticulo:
                    cLVAR.Close();
                    cLVAR = null;
                    break;
                case Fichas.VentasPorMedioPago:
                    cLVMP.Close();
                    cLVMP = null;
                    break;
                case Fichas.VentasPorUsuario:
                    cLVUS.Close();
                    cLVUS = null;
                    break;
                case Fichas.VentasPorImpuesto:
                    cLVIM.Close();
                    cLVIM = null;
                    break;
                case Fichas.VentasFiscales:
                    cLVFI.Close();
                    cLVFI = null;
                    break;
                // The Z page is torn down like any other report page; only its printing differs.
                case Fichas.Listado_Z:
                    cLZZZ.Close();
                    cLZZZ = null;
                    break;
                case Fichas.RolloFiscal:
                    cLRLL.Close();
                    cLRLL = null;
                    break;
                case Fichas.EvolucionAnual:
                    cLEVO.Close();
                    cLEVO = null;
                    break;
                case Fichas.EvolucionMensual:
                    cLEVM.Close();
                    cLEVM = null;
                    break;
                case Fichas.DeudasClientes:
                    cLDCL.Close();
                    cLDCL = null;
                    break;
                case Fichas.ComparativaTarifas:
                    cLCTA.Close();
                    cLCTA = null;
                    break;
                case Fichas.Beneficios:
                    cLBEN.Close();
                    cLBEN = null;
                    break;
                case Fichas.VentasPorFamilia:
                    cLVFA.Close();
                    cLVFA = null;
                    break;
                case Fichas.VentasPorCliente:
                    cLVCL.Close();
                    cLVCL = null;
                    break;
                case Fichas.TicketsPorCliente:
                    cLTCL.Close();
                    cLTCL = null;
                    break;
                case Fichas.TicketMedio:
                    cLTME.Close();
                    cLTME = null;
                    break;
                case Fichas.VentasInvitaciones:
                    cLVIN.Close();
                    cLVIN = null;
                    break;
                case Fichas.VentasTramo:
                    cLVTR.Close();
                    cLVTR = null;
                    break;
                case Fichas.VentasClasificaciones:
                    cLVCLAS.Close();
                    cLVCLAS = null;
                    break;
                case Fichas.Vales:
                    cLVALES.Close();
                    cLVALES = null;
                    break;
                case Fichas.ImpuestosDia:
                    cIDES.Close();
                    cIDES = null;
                    break;
            }

            // A direct cast with no range check; for example, 8 becomes VentasPorArticulo.
            NewPage = (Fichas)NumAsistente;
            // Setup of the incoming page. Each case first sets the button row, then creates or
            // reuses the page and takes its HelpCaption and HelpMessage.
            switch (NewPage)
            {
                // The menu is the only page built lazily and then reused.
                case Fichas.Menu:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    // This is null only on the first visit, because teardown hides cMEN and never
                    // clears it.
                    if (cMEN == null)
                    {
                        // First visit: the menu is built into the frame and its item clicks are
                        // routed back into Run through cMEN_OnMenuItemClick.
                        cMEN = new cListados_Menu(_ContentFrame);
                        cMEN.OnMenuItemClick += new cListados_Menu.MenuItemClickHandler(cMEN_OnMenuItemClick);
                        cMEN.WindowParent = WindowOwner;
                        HelpCaption = cMEN.HelpCaption;
                        HelpMessage = cMEN.HelpMessage;
                        // Layout is created and then refreshed only on this first creation; later
                        // visits reuse it.
                        cMEN.CreateLayout("main");
                        cMEN.UpdateLayout();
                    }
                    else
                    {
                        // Later visits: the frame is cleared of whatever the last report page put
                        // there, and the kept menu panel is added back.
                        _ContentFrame.Children.Clear();
                        _ContentFrame.Children.Add(cMEN.pAP);
                        // Lets the menu refresh its actions when it is shown again; it is called
                        // before the menu is made visible.
                        cMEN.ReconfigureActions();
                        HelpCaption = cMEN.HelpCaption;
                        HelpMessage = cMEN.HelpMessage;
                        // This undoes the Hidden state set during teardown when the menu was left.
                        cMEN.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                // Report pages all follow one pattern: construct on the frame, set the owner
                // window, copy the help texts, then CreateLayout("main").
                case Fichas.Familias:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    // A new instance every time, which is why teardown has to call Close and clear
                    // the field.
                    cLFAM = new cListados_Familias(_ContentFrame);
                    cLFAM.WindowParent = WindowOwner;
                    HelpCaption = cLFAM.HelpCaption;
                    HelpMessage = cLFAM.HelpMessage;
                    // Layout is built after WindowParent is set, so the page already knows its
                    // owner window during layout.
                    cLFAM.CreateLayout("main");
                    break;
                case Fichas.Articulos:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLART = new cListados_Articulos(_ContentFrame);
                    cLART.WindowParent = WindowOwner;
                    HelpCaption = cLART.HelpCaption;
                    HelpMessage = cLART.HelpMessage;
                    cLART.CreateLayout("main");
                    break;
                case Fichas.Clientes:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLCLI = new cListados_Clientes(_ContentFrame);
                    cLCLI.WindowParent = WindowOwner;
                    HelpCaption = cLCLI.HelpCaption;
                    HelpMessage = cLCLI.HelpMessage;
                    cLCLI.CreateLayout("main");
                    break;
                case Fichas.Proveedores:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLPRO = new cListados_Proveedores(_ContentFrame);
                    cLPRO.WindowParent = WindowOwner;
                    HelpCaption = cLPRO.HelpCaption;
                    HelpMessage = cLPRO.HelpMessage;
                    cLPRO.CreateLayout("main");
                    break;
                case Fichas.Tarifas:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLTAR = new cListados_Tarifas(_ContentFrame);
                    cLTAR.WindowParent = WindowOwner;
                    HelpCaption = cLTAR.HelpCaption;
                    HelpMessage = cLTAR.HelpMessage;
                    cLTAR.CreateLayout("main");
                    break;
                case Fichas.Tickets:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLTIC = new cListados_Tickets(_ContentFrame);
                    cLTIC.WindowParent = WindowOwner;
                    HelpCaption = cLTIC.HelpCaption;
                    HelpMessage = cLTIC.HelpMessage;
                    cLTIC.CreateLayout("main");
                    break;
                case Fichas.VentasMensuales:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVME = new cListados_VentasMensuales(_ContentFrame);
                    cLVME.WindowParent = WindowOwner;
                    HelpCaption = cLVME.HelpCaption;
                    HelpMessage = cLVME.HelpMessage;
                    cLVME.CreateLayout("main");
                    break;
                case Fichas.VentasPorArticulo:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVAR = new cListados_VentasArticulos(_ContentFrame);
                    cLVAR.WindowParent = WindowOwner;
                    HelpCaption = cLVAR.HelpCaption;
                    HelpMessage = cLVAR.HelpMessage;
                    cLVAR.CreateLayout("main");
                    break;
                case Fichas.VentasPorMedioPago:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVMP = new cListados_VentasMediosPago(_ContentFrame);
                    cLVMP.WindowParent = WindowOwner;
                    HelpCaption = cLVMP.HelpCaption;
                    HelpMessage = cLVMP.HelpMessage;
                    cLVMP.CreateLayout("main");
                    break;
                case Fichas.VentasPorUsuario:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVUS = new cListados_VentasUsuario(_ContentFrame);
                    cLVUS.WindowParent = WindowOwner;
                    HelpCaption = cLVUS.HelpCaption;
                    HelpMessage = cLVUS.HelpMessage;
                    cLVUS.CreateLayout("main");
                    break;
                case Fichas.VentasPorImpuesto:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVIM = new cListados_VentasImpuestos(_ContentFrame);
                    cLVIM.WindowParent = WindowOwner;
                    HelpCaption = cLVIM.HelpCaption;
                    HelpMessage = cLVIM.HelpMessage;
                    cLVIM.CreateLayout("main");
                    break;
                case Fichas.VentasFiscales:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVFI = new cListados_VentasFiscal(_ContentFrame);
                    cLVFI.WindowParent = WindowOwner;
                    HelpCaption = cLVFI.HelpCaption;
                    HelpMessage = cLVFI.HelpMessage;
                    cLVFI.CreateLayout("main");
                    break;
                // Same construction as the other pages; only printing treats the Z listing
                // specially.
                case Fichas.Listado_Z:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLZZZ = new cListados_Z(_ContentFrame);
                    cLZZZ.WindowParent = WindowOwner;
                    HelpCaption = cLZZZ.HelpCaption;
                    HelpMessage = cLZZZ.HelpMessage;
                    cLZZZ.CreateLayout("main");
                    break;
                // Same construction; the fiscal roll differs only in its print dialog.
                case Fichas.RolloFiscal:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLRLL = new cListados_RolloFiscal(_ContentFrame);
                    cLRLL.WindowParent = WindowOwner;
                    HelpCaption = cLRLL.HelpCaption;
                    HelpMessage = cLRLL.HelpMessage;
                    cLRLL.CreateLayout("main");
                    break;
                case Fichas.EvolucionAnual:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLEVO = new cListados_EvolucionAnual(_ContentFrame);
                    cLEVO.WindowParent = WindowOwner;
                    HelpCaption = cLEVO.HelpCaption;
                    HelpMessage = cLEVO.HelpMessage;
                    cLEVO.CreateLayout("main");
                    break;
                case Fichas.EvolucionMensual:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLEVM = new cListados_EvolucionMensual(_ContentFrame);
                    cLEVM.WindowParent = WindowOwner;
                    HelpCaption = cLEVM.HelpCaption;
                    HelpMessage = cLEVM.HelpMessage;
                    cLEVM.CreateLayout("main");
                    break;
                case Fichas.DeudasClientes:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLDCL = new cListados_Deudas_Clientes(_ContentFrame);
                    cLDCL.WindowParent = WindowOwner;
                    HelpCaption = cLDCL.HelpCaption;
                    HelpMessage = cLDCL.HelpMessage;
                    cLDCL.CreateLayout("main");
                    break;
                case Fichas.ComparativaTarifas:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLCTA = new cListados_Tarifas_Comparativa(_ContentFrame);
                    cLCTA.WindowParent = WindowOwner;
                    HelpCaption = cLCTA.HelpCaption;
                    HelpMessage = cLCTA.HelpMessage;
                    cLCTA.CreateLayout("main");
                    break;
                case Fichas.Beneficios:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLBEN = new cListados_VentasBeneficios(_ContentFrame);
                    cLBEN.WindowParent = WindowOwner;
                    HelpCaption = cLBEN.HelpCaption;
                    HelpMessage = cLBEN.HelpMessage;
                    cLBEN.CreateLayout("main");
                    break;
                case Fichas.VentasPorFamilia:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVFA = new cListados_VentasFamilias(_ContentFrame);
                    cLVFA.WindowParent = WindowOwner;
                    HelpCaption = cLVFA.HelpCaption;
                    HelpMessage = cLVFA.HelpMessage;
                    cLVFA.CreateLayout("main");
                    break;
                case Fichas.VentasPorCliente:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVCL = new cListados_VentasClientes(_ContentFrame);
                    cLVCL.WindowParent = WindowOwner;
                    HelpCaption = cLVCL.HelpCaption;
                    HelpMessage = cLVCL.HelpMessage;
                    cLVCL.CreateLayout("main");
                    break;
                case Fichas.TicketsPorCliente:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLTCL = new cListados_TicketsPorCliente(_ContentFrame);
                    cLTCL.WindowParent = WindowOwner;
                    HelpCaption = cLTCL.HelpCaption;
                    HelpMessage = cLTCL.HelpMessage;
                    cLTCL.CreateLayout("main");
                    break;
                case Fichas.TicketMedio:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLTME = new cListados_TicketMedio(_ContentFrame);
                    cLTME.WindowParent = WindowOwner;
                    HelpCaption = cLTME.HelpCaption;
                    HelpMessage = cLTME.HelpMessage;
                    cLTME.CreateLayout("main");
                    break;
                case Fichas.VentasInvitaciones:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVIN = new cListados_VentasInvitaciones(_ContentFrame);
                    cLVIN.WindowParent = WindowOwner;
                    HelpCaption = cLVIN.HelpCaption;
                    HelpMessage = cLVIN.HelpMessage;
                    cLVIN.CreateLayout("main");
                    break;
                case Fichas.VentasTramo:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVTR = new cListados_VentasTramos(_ContentFrame);
                    cLVTR.WindowParent = WindowOwner;
                    HelpCaption = cLVTR.HelpCaption;
                    HelpMessage = cLVTR.HelpMessage;
                    cLVTR.CreateLayout("main");
                    break;
                case Fichas.VentasClasificaciones:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVCLAS = new cListados_VentasClasificaciones(_ContentFrame);
                    cLVCLAS.WindowParent = WindowOwner;
                    HelpCaption = cLVCLAS.HelpCaption;
                    HelpMessage = cLVCLAS.HelpMessage;
                    cLVCLAS.CreateLayout("main");
                    break;
                case Fichas.Vales:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cLVALES = new cListados_Vales(_ContentFrame);
                    cLVALES.WindowParent = WindowOwner;
                    HelpCaption = cLVALES.HelpCaption;
                    HelpMessage = cLVALES.HelpMessage;
                    cLVALES.CreateLayout("main");
                    break;
                // ImpuestosDia is built into cIDES, the field that teardown and printing also use
                // for it.
                case Fichas.ImpuestosDia:
                    // Botonera superior
                    SetButtonsNavigation(NewPage);

                    cIDES = new cListados_ImpuestosDesglosados(_ContentFrame);
                    cIDES.WindowParent = WindowOwner;
                    HelpCaption = cIDES.HelpCaption;
                    HelpMessage = cIDES.HelpMessage;
                    cIDES.CreateLayout("main");
                    break;
            }

            // This is set only after the new page exists, so teardown on the next call sees the
            // page that is really live.
            PageActual = NewPage;
        }
        /// <summary>
        /// Menu items carry their page number as a string; it is parsed and passed to Run. For
        /// example, "12" opens Listado_Z. A null code parses to 0, the menu, and non-numeric text
        /// throws.
        /// </summary>
        private void cMEN_OnMenuItemClick(object sender, string ButtonCodigo)
        {
            // Convert.ToInt16 also throws for numbers outside the short range. The result widens
            // to int for Run.
            Run(Convert.ToInt16(ButtonCodigo));
        }
        /// <summary>
        /// Sets the button row for a page. The menu allows Back and hides Print and Menu; every
        /// other value blocks Back and shows Print and Menu.
        /// </summary>
        private void SetButtonsNavigation(Fichas Ficha)
        {
            switch (Ficha)
            {
                // From the menu the user can leave the window, but there is nothing to print and
                // no menu to go back to.
                case Fichas.Menu:
                    _ContentButtonExit.IsEnabled = true;
                    _ContentButtonImprimir.Visibility = Visibility.Hidden;
                    _ContentButtonMenu.Visibility = Visibility.Hidden;
                    break;
                // EvolucionAnual sets exactly the same state as the default case.
                case Fichas.EvolucionAnual:
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonImprimir.Visibility = Visibility.Visible;
                    _ContentButtonMenu.Visibility = Visibility.Visible;
                    break;
                // Report pages, and also None or an unknown value, get the report layout.
                default:
                    _ContentButtonExit.IsEnabled = false;
                    _ContentButtonImprimir.Visibility = Visibility.Visible;
                    _ContentButtonMenu.Visibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Leaves the window. It unsubscribes from the shared keyboard so the keyboard no longer
        /// calls into this instance, drops the references to the chrome controls, and then notifies
        /// OnAsistenteClose subscribers.
        /// </summary>
        private void AsistenteClose()
        {
            // Eliminando delegado para controlar la ventana teclado
            cCore.GsaVK.OnKeyboardActivatedChanged -= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

            // Liberamos controles
            _ContentButtonExit = null;
            // Only these fields are cleared. The controls stay children of _ContentCanvas, and
            // _ContentButtonMenu and _ContentFrame are kept.
            _ContentButtonHelp = null;
            _ContentButtonKeyboard = null;
            _ContentButtonImprimir = null;
            _ContentDateTime = null;
            _ContentImageLogotipo = null;
            _ContentVersion = null;

            // Raised last, after cleanup, so subscribers see a window that has already let go of
            // its controls and its keyboard hook.
            if (h != null)
                h();
        }
        /// <summary>
        /// Turns the row back on. Back and Print follow SetButtonsNavigation for the current page,
        /// so Back returns only on the menu. It needs the button fields to be non-null, so it must
        /// not run after AsistenteClose.
        /// </summary>
        private void EnableUI()
        {
            // This goes through SetButtonsNavigation instead of enabling Back directly, so a
            // report page still cannot be left through Back.
            SetButtonsNavigation(PageActual);
            _ContentButtonHelp.IsEnabled = true;
            _ContentButtonKeyboard.IsEnabled = true;
        }
        /// <summary>
        /// Disables Back, Help and Keyboard. Print and Menu are not touched and keep whatever state
        /// SetButtonsNavigation gave them.
        /// </summary>
        private void DisableUI()
        {
            // Like EnableUI, this needs the button fields, which AsistenteClose sets to null.
            _ContentButtonExit.IsEnabled = false;
            _ContentButtonHelp.IsEnabled = false;
            _ContentButtonKeyboard.IsEnabled = false;
        } 
        #endregion
    }
}
