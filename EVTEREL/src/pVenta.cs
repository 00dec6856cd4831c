/*
 * Builds and drives the point-of-sale screen: a pMaster page whose toolbar, logo and status
 * notifiers are created in code at fixed pixel positions, and which hosts a cVenta sale controller
 * in a framed area below the top row. EndInit lays out the toolbar, and Run then creates cVEN and
 * wires events in both directions. cVEN can request payment, UI locking and user changes, while
 * this page passes configuration, payment-finished, documents and can-close notifications back to
 * it. Maintenance, listings and documents replace this page in cCore._WindowMain.fMainFrame until
 * they close; the payment page is instead layered over a hidden sale page. The user identity is
 * copied into cVEN, cCore and each child page, and the till and number of the last paid ticket
 * drive the reprint, gift and Fiche Repas actions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo.WPF;
using EVTEREL.Properties;
using System.Resources;
using System.Windows.Interop;
using System.Windows.Input;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;
using pellaVo;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    /// <summary>
    /// The sale itself lives in the cVenta held in cVEN, which exists only between Run and
    /// VentaClose. Many handlers below call cVEN without a null check, so they rely on Run having
    /// executed first.
    /// </summary>
    class pVenta : pMaster
    {
        /// <summary>
        /// Help keys copied from cVEN in Run and translated by the Help button through gsLanguaje;
        /// they stay null until Run has executed.
        /// </summary>
        protected string HelpCaption;
        protected string HelpMessage;

        /// <summary>
        /// Code of the logged-in user. The setter is a plain field write: assigning it does not
        /// refresh the user notifier, cCore or cVEN, which the change-user handlers update
        /// explicitly.
        /// </summary>
        private string codigo_Usuario;
        public string Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value; }
        }

        /// <summary>
        /// Picture bytes passed unchanged to child pages, popups, cVEN and cCore; nothing in this
        /// class reads their content.
        /// </summary>
        private byte[] foto_Usuario;
        public byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }

        /// <summary>
        /// Name shown in the user notifier; it is read once when the layout is built and written
        /// again only by the change-user handlers.
        /// </summary>
        private string nombre_Usuario;

        public string Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        }

        /// <summary>
        /// Read in InitializeLayout to choose the background, so it has to be set before EndInit.
        /// It is also handed to every child page, the payers, the login popup and the cash-part
        /// lookup, so training mode follows the user through every screen opened from here.
        /// </summary>
        private bool training_Usuario = false;
        public bool Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }

        #region declare components

        /// <summary>
        /// Toolbar widgets created by InitializeLayout. ResetUI sets most of them back to null, and
        /// EnableUI, DisableUI and the keyboard handlers use them unchecked, so those handlers
        /// depend on the layout having been built and not yet reset.
        /// </summary>
        public gsAbstractNotifierDateTime _ContentDateTime;
        public gsAbstractNotifierVersion _ContentVersion;
        public gsAbstractNotifierUsuario _ContentUsuario;
        public gsGridViewItemCommand _ContentButtonHelp;
        public gsGridViewItemCommand _ContentButtonExit;
        public gsGridViewItemCommand _ContentButtonKeyboard;
        public gsGridViewItemCommand _ContentButtonAccion;
        public gsGridViewItemCommandV2 _ContentButtonConfiguracion;
        public gsGridViewItemCommandV2 _ContentButtonEstadisticas;
        public gsGridViewItemCommandV2 _ContentButtonTarifas;
        public gsGridViewItemCommandV2 _ContentButtonClientes;
        public gsGridViewItemCommandV2 _ContentButtonCompras;
        public gsGridViewItemCommandV2 _ContentButtonCaja;
        public gsGridViewItemCommandV2 _ContentButtonBuscar;

        /// <summary>
        /// The logo is the only image on the toolbar; _ContentFrame is the 1024 by 708 canvas
        /// placed 60 pixels down, just under the top button row, and Run hands it to cVenta as the
        /// area in which the sale is drawn.
        /// </summary>
        public Image _ContentImageLogotipo;
        public Canvas _ContentFrame;

        #endregion

        /// <summary>
        /// Focus is requested once here and again when Initialized fires; no child controls exist
        /// yet at this point, because the layout is built later in EndInit.
        /// </summary>
        public pVenta()
        {
            this.Focus();
            this.Initialized += new EventHandler(pVenta_Initialized);
        }

        void pVenta_Initialized(object sender, EventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// base.EndInit runs first so anything pMaster prepares there is in place before
        /// InitializeLayout adds children to _ContentCanvas. The expected order for a caller is
        /// BeginInit, EndInit and then Run.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();

            InitializeLayout();
        }

        /// <summary>
        /// Places every toolbar element at fixed pixels on a 1024-wide canvas. The bottom row at
        /// Top 680 holds Exit at Left 10, Help at 90, Keyboard at 170 and Actions at 250, 80 apart
        /// for 64-wide buttons. The top row at Top 0 holds Configuration at 10, Reports at 110,
        /// Documents at 210, Cash at 310, Search at 410, Customers at 510 and Tariff at 610, 100
        /// apart for 90-wide buttons. Each call adds new children and another virtual-keyboard
        /// subscription.
        /// </summary>
        protected void InitializeLayout()
        {
            //Training Mode
            if (Training_Usuario == true)
            {
                // In training mode the canvas background becomes the training image; otherwise the
                // background left by pMaster stays.
                _ContentCanvas.Background = new ImageBrush((ImageSource)cCore.BackgroundTraining);
            }

            #region Logotipo
            // High-quality bitmap scaling is set on the logo because the resource bitmap is
            // resampled to fit the canvas layout.
            _ContentImageLogotipo = new Image();

            RenderOptions.SetBitmapScalingMode(_ContentImageLogotipo, BitmapScalingMode.HighQuality);

            // A CLIENT installation picks the logo by cCore._Version, BASIC or FULL, and a SERVER
            // installation uses its own image. Any other server or version value leaves Source
            // unset, giving an empty image that still takes clicks.
            switch (cCore._Server)
            {
                case (int)gsEnum.ServerEnum.CLIENT:
                    switch (cCore._Version)
                    {
                        case (int)gsEnum.VersionEnum.BASIC:
                            _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal);
                            break;
                        case (int)gsEnum.VersionEnum.FULL:
                            _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_P);
                            break;
                    }
                    break;
                case (int)gsEnum.ServerEnum.SERVER:
                    _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_S);
                    break;
            }



            // Clicking the logo minimizes the whole main application window, not just this page.
            _ContentImageLogotipo.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(_ContentImageLogotipo_MouseLeftButtonDown);
            _ContentImageLogotipo.Opacity = 1;
            // Left 814 puts the logo to the right of the top button row, which ends at 700 (Tariff
            // at 610 plus its width 90).
            this.PosicionaLeftTop(_ContentImageLogotipo, 814, 10);

            _ContentCanvas.Children.Add(_ContentImageLogotipo);
            #endregion

            #region load components
            // Any key press, in its preview or bubbling phase, and any re-enabling of this page
            // sends focus back to cVEN; the key handlers leave Handled false so the key still
            // travels on to its target.
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(pVenta_PreviewKeyDown);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(pVenta_KeyDown);
            this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(pVenta_IsEnabledChanged);

            #region frame
            _ContentFrame = new Canvas();
            _ContentFrame.Width = 1024;
            _ContentFrame.Height = 708;
            // Top 60 matches the 60-pixel height of the top-row buttons, so the frame starts right
            // below them.
            PosicionaLeftTop(_ContentFrame, 0, 60);
            _ContentCanvas.Children.Add(_ContentFrame);
            #endregion

            #region Help
            // Every command button follows the same order: subscribe the click, BeginInit, set
            // size and transparent chrome, ItemCodigo, image and translated text, EndInit, then
            // position and add to the canvas. ItemCodigo is "0" on all of them, so handlers tell
            // buttons apart by which delegate fired, never by the code they receive.
            _ContentButtonHelp = new pellaVo.WPF.gsGridViewItemCommand();
            _ContentButtonHelp.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(_ContentButtonHelp_OnButtonsGridItemsClick);
            _ContentButtonHelp.BeginInit();
            _ContentButtonHelp.Width = 64;
            _ContentButtonHelp.Height = 80;

            // ItemSelected is true on all four bottom-row buttons and false on all seven top-row
            // buttons.
            _ContentButtonHelp.ItemSelected = true;

            _ContentButtonHelp.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonHelp.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonHelp.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonHelp.ElementBorderPadding = new Thickness(0);
            _ContentButtonHelp.ElementBorderThickness = new Thickness(0);
            _ContentButtonHelp.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonHelp.ItemCodigo = "0";

            _ContentButtonHelp.ItemImage = (ImageSource)gsCore.Command_Help;
            _ContentButtonHelp.ItemText = gsLanguaje.GetLanguajeString("Ayuda");
            _ContentButtonHelp.EndInit();
            // Help sits at Left 90, one 80-pixel step right of Exit at Left 10.
            this.PosicionaLeftTop(_ContentButtonHelp, 90, 680);
            _ContentCanvas.Children.Add(_ContentButtonHelp);
            #endregion

            #region Exit
            _ContentButtonExit = new pellaVo.WPF.gsGridViewItemCommand();
            _ContentButtonExit.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(_ContentButtonExit_OnButtonsGridItemsClick);
            _ContentButtonExit.BeginInit();
            _ContentButtonExit.Width = 64;
            _ContentButtonExit.Height = 80;

            _ContentButtonExit.ItemSelected = true;

            _ContentButtonExit.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonExit.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonExit.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonExit.ElementBorderPadding = new Thickness(0);
            _ContentButtonExit.ElementBorderThickness = new Thickness(0);
            _ContentButtonExit.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonExit.ItemCodigo = "0";

            _ContentButtonExit.ItemImage = (ImageSource)gsCore.Command_Exit;
            _ContentButtonExit.ItemText = gsLanguaje.GetLanguajeString("Salir");
            _ContentButtonExit.EndInit();
            this.PosicionaLeftTop(_ContentButtonExit, 10, 680);
            _ContentCanvas.Children.Add(_ContentButtonExit);
            #endregion

            #region Keyboard
            _ContentButtonKeyboard = new pellaVo.WPF.gsGridViewItemCommand();
            // The keyboard button is wired to _ContentButtonTeclado_OnButtonsGridItemsClick, which
            // switches the shared virtual keyboard on or off.
            _ContentButtonKeyboard.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(_ContentButtonTeclado_OnButtonsGridItemsClick);
            _ContentButtonKeyboard.BeginInit();
            _ContentButtonKeyboard.Width = 64;
            _ContentButtonKeyboard.Height = 80;

            _ContentButtonKeyboard.ItemSelected = true;

            _ContentButtonKeyboard.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonKeyboard.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonKeyboard.ElementBorderPadding = new Thickness(0);
            _ContentButtonKeyboard.ElementBorderThickness = new Thickness(0);
            _ContentButtonKeyboard.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonKeyboard.ItemCodigo = "0";

            _ContentButtonKeyboard.ItemImage = (ImageSource)gsCore.Command_Keyboard;
            _ContentButtonKeyboard.ItemText = gsLanguaje.GetLanguajeString("Teclado");
            // Only the keyboard button uses Selection mode; its ItemActive is kept equal to
            // cCore.GsaVK.Activated by the toggle handler and by GsaVK_OnKeyboardActivatedChanged.
            _ContentButtonKeyboard.GridViewMode = pellaVo.gsEnum.ButtonsGridModeEnum.Selection;
            _ContentButtonKeyboard.EndInit();
            this.PosicionaLeftTop(_ContentButtonKeyboard, 170, 680);
            _ContentCanvas.Children.Add(_ContentButtonKeyboard);
            // Set after EndInit and after the button is on the canvas, from the shared keyboard,
            // so the button matches whatever keyboard state exists when the page is built.
            _ContentButtonKeyboard.ItemActive = cCore.GsaVK.Activated;
            #endregion

            #region Buttonacción
            _ContentButtonAccion = new gsGridViewItemCommand();
            // The Actions button opens a popup whose choices come back as numeric ids to
            // cIF_Sc_ButtonClick.
            _ContentButtonAccion.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonAccion_OnButtonsGridItemsClick);
            _ContentButtonAccion.BeginInit();
            _ContentButtonAccion.Width = 64;
            _ContentButtonAccion.Height = 80;

            _ContentButtonAccion.ItemSelected = true;

            _ContentButtonAccion.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonAccion.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonAccion.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonAccion.ElementBorderPadding = new Thickness(0);
            _ContentButtonAccion.ElementBorderThickness = new Thickness(0);
            _ContentButtonAccion.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonAccion.ItemCodigo = "0";

            _ContentButtonAccion.ItemImage = (ImageSource)gsCore.Command_Acciones;
            _ContentButtonAccion.ItemText = gsLanguaje.GetLanguajeString("Acciones");
            _ContentButtonAccion.EndInit();
            this.PosicionaLeftTop(_ContentButtonAccion, 250, 680);
            _ContentCanvas.Children.Add(_ContentButtonAccion);
            #endregion

            #region DateTime
            // Notifiers are not added to the canvas here: each receives its position, Parent and
            // ParentWindow, and CreateComponent then builds it, so those values must be assigned
            // before CreateComponent. Date and time sit at 720,4, the user at 720,40 and the
            // version at 875,37.
            _ContentDateTime = new gsAbstractNotifierDateTime();
            _ContentDateTime.Left = 720;
            _ContentDateTime.Top = 4;
            _ContentDateTime.Width = 80;
            _ContentDateTime.Height = 40;
            _ContentDateTime.Parent = _ContentCanvas;
            _ContentDateTime.ParentWindow = this;
            _ContentDateTime.CreateComponent();
            #endregion

            #region Version
            _ContentVersion = new gsAbstractNotifierVersion();
            _ContentVersion.Left = 875;
            _ContentVersion.Top = 37;
            _ContentVersion.Width = 140;
            _ContentVersion.Height = 20;
            _ContentVersion.Parent = _ContentCanvas;
            _ContentVersion.ParentWindow = this;
            _ContentVersion.CreateComponent();
            // The version text is built once by ConstructVersion; for example Major 2, Minor 1,
            // Build 5, Revision 3 gives the translated "Versión" followed by " 2.1.5 R3".
            _ContentVersion.SetValue(ConstructVersion());
            #endregion

            #region Usuario
            _ContentUsuario = new gsAbstractNotifierUsuario();
            _ContentUsuario.Left = 720;
            _ContentUsuario.Top = 40;
            _ContentUsuario.Width = 140;
            _ContentUsuario.Height = 20;
            _ContentUsuario.Parent = _ContentCanvas;
            _ContentUsuario.ParentWindow = this;
            _ContentUsuario.CreateComponent();
            // Shows the user name known at build time; only the three change-user handlers call
            // SetValue again later.
            _ContentUsuario.SetValue(Nombre_Usuario);
            #endregion

            //Events And buttons
            cCore.GsaVK.OnKeyboardActivatedChanged += new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

            #region Tarifa
            // The Tariff button starts with the translated word but its text is replaced by the
            // tariff name each time cVEN raises OnTarifaChanged.
            _ContentButtonTarifas = new gsGridViewItemCommandV2();
            _ContentButtonTarifas.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonTarifas_OnButtonsGridItemsClick);
            _ContentButtonTarifas.BeginInit();

            _ContentButtonTarifas.Width = 90;
            _ContentButtonTarifas.Height = 60;

            _ContentButtonTarifas.ItemSelected = false;

            _ContentButtonTarifas.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonTarifas.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonTarifas.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonTarifas.ElementBorderPadding = new Thickness(0);
            _ContentButtonTarifas.ElementBorderThickness = new Thickness(0);
            _ContentButtonTarifas.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonTarifas.ItemCodigo = "0";

            _ContentButtonTarifas.ItemImage = (ImageSource)gsCore.Command_Tarifa;
            _ContentButtonTarifas.ItemText = gsLanguaje.GetLanguajeString("Tarifa");
            _ContentButtonTarifas.EndInit();

            PosicionaLeftTop(_ContentButtonTarifas, 610, 0);
            _ContentCanvas.Children.Add(_ContentButtonTarifas);
            #endregion

            #region Clientes
            // Customers and Tariff clicks are forwarded straight to cVEN with the button as
            // sender; the other top-row buttons are handled in this class.
            _ContentButtonClientes = new gsGridViewItemCommandV2();
            _ContentButtonClientes.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonClientes_OnButtonsGridItemsClick);
            _ContentButtonClientes.BeginInit();

            _ContentButtonClientes.Width = 90;
            _ContentButtonClientes.Height = 60;

            _ContentButtonClientes.ItemSelected = false;

            _ContentButtonClientes.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonClientes.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonClientes.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonClientes.ElementBorderPadding = new Thickness(0);
            _ContentButtonClientes.ElementBorderThickness = new Thickness(0);
            _ContentButtonClientes.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonClientes.ItemCodigo = "0";

            _ContentButtonClientes.ItemImage = (ImageSource)gsCore.Command_Clientes;
            _ContentButtonClientes.ItemText = gsLanguaje.GetLanguajeString("Clientes");
            _ContentButtonClientes.EndInit();

            PosicionaLeftTop(_ContentButtonClientes, 510, 0);

            _ContentCanvas.Children.Add(_ContentButtonClientes);
            #endregion

            #region Configuracion
            _ContentButtonConfiguracion = new gsGridViewItemCommandV2();
            // Configuration opens the maintenance page, but only for users with UP_CONFIGURACION.
            _ContentButtonConfiguracion.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonConfiguracion_OnButtonsGridItemsClick);
            _ContentButtonConfiguracion.BeginInit();

            _ContentButtonConfiguracion.Width = 90;
            _ContentButtonConfiguracion.Height = 60;

            _ContentButtonConfiguracion.ItemSelected = false;

            _ContentButtonConfiguracion.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonConfiguracion.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonConfiguracion.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonConfiguracion.ElementBorderPadding = new Thickness(0);
            _ContentButtonConfiguracion.ElementBorderThickness = new Thickness(0);
            _ContentButtonConfiguracion.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonConfiguracion.ItemCodigo = "0";

            _ContentButtonConfiguracion.ItemImage = (ImageSource)gsCore.Command_Configuracion;
            _ContentButtonConfiguracion.ItemText = gsLanguaje.GetLanguajeString("Configuración");
            _ContentButtonConfiguracion.EndInit();

            PosicionaLeftTop(_ContentButtonConfiguracion, 10, 0);

            _ContentCanvas.Children.Add(_ContentButtonConfiguracion);
            #endregion

            #region Estadisticas
            _ContentButtonEstadisticas = new gsGridViewItemCommandV2();
            // Labelled with the translated "Informes"; its click opens the pListados page under
            // UP_ESTADISTICAS.
            _ContentButtonEstadisticas.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonEstadisticas_OnButtonsGridItemsClick);
            _ContentButtonEstadisticas.BeginInit();

            _ContentButtonEstadisticas.Width = 90;
            _ContentButtonEstadisticas.Height = 60;

            _ContentButtonEstadisticas.ItemSelected = false;

            _ContentButtonEstadisticas.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonEstadisticas.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonEstadisticas.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonEstadisticas.ElementBorderPadding = new Thickness(0);
            _ContentButtonEstadisticas.ElementBorderThickness = new Thickness(0);
            _ContentButtonEstadisticas.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonEstadisticas.ItemCodigo = "0";

            _ContentButtonEstadisticas.ItemImage = (ImageSource)gsCore.Command_Estadisticas;
            _ContentButtonEstadisticas.ItemText = gsLanguaje.GetLanguajeString("Informes");
            _ContentButtonEstadisticas.EndInit();

            PosicionaLeftTop(_ContentButtonEstadisticas, 110, 0);

            _ContentCanvas.Children.Add(_ContentButtonEstadisticas);
            #endregion

            #region Documentos
            // Stored as the Compras button but labelled "Documentos"; its click opens the
            // pDocumentos page under the UP_COMPRAS permission.
            _ContentButtonCompras = new gsGridViewItemCommandV2();
            _ContentButtonCompras.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonCompras_OnButtonsGridItemsClick);
            _ContentButtonCompras.BeginInit();

            _ContentButtonCompras.Width = 90;
            _ContentButtonCompras.Height = 60;

            _ContentButtonCompras.ItemSelected = false;

            _ContentButtonCompras.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonCompras.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonCompras.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonCompras.ElementBorderPadding = new Thickness(0);
            _ContentButtonCompras.ElementBorderThickness = new Thickness(0);
            _ContentButtonCompras.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonCompras.ItemCodigo = "0";

            _ContentButtonCompras.ItemImage = (ImageSource)gsCore.Command_Documentos;
            _ContentButtonCompras.ItemText = gsLanguaje.GetLanguajeString("Documentos");
            _ContentButtonCompras.EndInit();

            PosicionaLeftTop(_ContentButtonCompras, 210, 0);

            _ContentCanvas.Children.Add(_ContentButtonCompras);
            #endregion

            #region Caja
            _ContentButtonCaja = new gsGridViewItemCommandV2();
            // The Cash button opens the cash-report popup under UP_CIERRE_CAJA, keeping this page
            // in place.
            _ContentButtonCaja.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonCaja_OnButtonsGridItemsClick);
            _ContentButtonCaja.BeginInit();

            _ContentButtonCaja.Width = 90;
            _ContentButtonCaja.Height = 60;

            _ContentButtonCaja.ItemSelected = false;

            _ContentButtonCaja.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonCaja.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonCaja.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonCaja.ElementBorderPadding = new Thickness(0);
            _ContentButtonCaja.ElementBorderThickness = new Thickness(0);
            _ContentButtonCaja.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonCaja.ItemCodigo = "0";

            _ContentButtonCaja.ItemImage = (ImageSource)gsCore.Command_Caja;
            _ContentButtonCaja.ItemText = gsLanguaje.GetLanguajeString("Caja");
            _ContentButtonCaja.EndInit();

            PosicionaLeftTop(_ContentButtonCaja, 310, 0);

            _ContentCanvas.Children.Add(_ContentButtonCaja);
            #endregion

            #region Buscar
            _ContentButtonBuscar = new gsGridViewItemCommandV2();
            // The Search popup reports article and ticket picks through
            // cIF_Sc_OnArticuloButtonClick and cIF_Sc_OnTicketButtonClick.
            _ContentButtonBuscar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonBuscar_OnButtonsGridItemsClick);
            _ContentButtonBuscar.BeginInit();

            _ContentButtonBuscar.Width = 90;
            _ContentButtonBuscar.Height = 60;

            _ContentButtonBuscar.ItemSelected = false;

            _ContentButtonBuscar.ElementBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonBuscar.ElementBorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonBuscar.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonBuscar.ElementBorderPadding = new Thickness(0);
            _ContentButtonBuscar.ElementBorderThickness = new Thickness(0);
            _ContentButtonBuscar.ElementButtonTextBackground = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ContentButtonBuscar.ItemCodigo = "0";

            _ContentButtonBuscar.ItemImage = (ImageSource)gsCore.Command_Buscar;
            _ContentButtonBuscar.ItemText = gsLanguaje.GetLanguajeString("Buscar");
            _ContentButtonBuscar.EndInit();

            PosicionaLeftTop(_ContentButtonBuscar, 410, 0);

            _ContentCanvas.Children.Add(_ContentButtonBuscar);
            #endregion

            #endregion
        }

        void _ContentImageLogotipo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// The actions popup is created, shown through CreateLayout, then closed and released. The
        /// chosen action runs inside cIF_Sc_ButtonClick, called back through ButtonClick.
        /// </summary>
        void _ContentButtonAccion_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            cPopup_Acciones cAccion = new cPopup_Acciones(cCore._WindowMain);
            cAccion.CardCaption = gsLanguaje.GetLanguajeString("Acciones ...");
            cAccion.CardKind = gsEnum.CardKind.Custom;
            cAccion.CardParent = cCore._WindowMain;
            cAccion.ButtonClick += new cPopup_Acciones.ButtonClickHandler(cIF_Sc_ButtonClick);
            cAccion.CreateLayout("main");
            cAccion.Close();
            cAccion = null;
        }

        /// <summary>
        /// Maps the actions popup's button ids: 10 opens the cash drawer, 11 reprints the last paid
        /// ticket, 12 adds a cash movement, 13 prints the Fiche Repas, 14 prints a proforma of the
        /// ticket being edited and 15 reprints the last ticket as a gift ticket. Any other id does
        /// nothing, the cliente argument is not used and the result is true in every case.
        /// </summary>
        private bool cIF_Sc_ButtonClick(object sender, int ButtonId, string cliente)
        {
            switch (ButtonId)
            {
                case 10:
                    Accion_AbrirCajon();
                    break;
                case 11:
                    Accion_Reimprimir();
                    break;
                case 12:
                    Accion_AddMovimientoCaja();
                    break;
                case 13:
                    Accion_FicheRepas();
                    break;
                case 14:
                    Accion_Proforma();
                    break;
                case 15:
                    Accion_Regalo();
                    break;
            }

            return true;
        }

        void pVenta_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The new value is compared by its text, so only a change to enabled re-focuses cVEN;
            // disabling, as the configuration handler does, leaves focus where it is.
            if (e.NewValue.ToString() == "True")
            {
                cVEN.GainFocus();
            }
        }

        void pVenta_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Focus is pulled back to cVEN on every key that reaches this page, so typing while
            // another toolbar element holds focus returns input to the sale.
            cVEN.GainFocus();

            e.Handled = false;
        }

        void pVenta_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The preview phase runs before the key reaches any child, so focus moves to cVEN
            // before the focused element sees the key.
            cVEN.GainFocus();
            e.Handled = false;
        }

        void pVenta_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        // ----------- Configuración Button ---------
        #region Configuración Button Events

        private pMantenimientos pMant;

        /// <summary>
        /// With UP_CONFIGURACION, cVEN's devices are closed and unloaded, this page is hidden,
        /// disabled and removed from fMainFrame, and a new pMantenimientos is initialised,
        /// subscribed, added and run. pMant_OnAsistenteClose undoes these steps in reverse. Without
        /// the permission only an information message is shown and devices stay as they were.
        /// </summary>
        private void _ContentButtonConfiguracion_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CONFIGURACION))
            {
                cVEN.CloseDevices();
                cVEN.UnloadDevices();

                this.Visibility = Visibility.Hidden;
                this.IsEnabled = false;
                pMant = new pMantenimientos();
                pMant.WindowOwner = cCore._WindowMain;
                pMant.BeginInit();
                pMant.EndInit();
                pMant.OnAsistenteClose += new pMantenimientos.AsistenteCloseHandler(pMant_OnAsistenteClose);
                // The page is removed before pMant is added, so fMainFrame holds one of the two at
                // a time.
                cCore._WindowMain.fMainFrame.Children.Remove(this);
                cCore._WindowMain.fMainFrame.Children.Add(pMant);
                pMant.Run();
            }
            else
            {
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Information;
                cMessage.Message = gsLanguaje.GetLanguajeString("No tiene permiso para acceder a la configuración.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
            }
        }
        #region Configuracion Button
        /// <summary>
        /// Raised when the maintenance page closes; Run connects it to
        /// cVEN.ConfiguracionButtonClick.
        /// </summary>
        public delegate void ConfiguracionButtonHandler();
        public event ConfiguracionButtonHandler OnConfiguracionButton;

        private void ConfiguracionButton()
        {
            if (OnConfiguracionButton != null)
            {
                OnConfiguracionButton();
            }
        }
        #endregion
        /// <summary>
        /// Puts this page back into fMainFrame before removing pMant, re-enables and shows it, and
        /// drops pMant. It then raises OnConfiguracionButton for cVEN, sets
        /// cTicket.PRINTERINITIALIZED to false, asks an existing payment page to reload its payment
        /// methods and returns focus to cVEN. The same handler serves maintenance opened from
        /// cVEN_OnCrearArticulo.
        /// </summary>
        private void pMant_OnAsistenteClose()
        {
            cCore._WindowMain.fMainFrame.Children.Add(this);
            cCore._WindowMain.fMainFrame.Children.Remove(pMant);
            this.IsEnabled = true;
            this.Visibility = Visibility.Visible;
            pMant = null;
            ConfiguracionButton();
            cTicket.PRINTERINITIALIZED = false;
            if (pCobr != null)
            {
                // pCobr is null until the first payment, so the reload only runs after a payment
                // page has been built.
                pCobr.FillFormasDePago();
            }
            GainFocus();
        }
        #endregion

        // ----------- Buscar Button ---------
        #region Buscar Button Events

        void _ContentButtonBuscar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Same create, CreateLayout, Close pattern as the actions popup; results arrive
            // through the two callbacks attached before CreateLayout.
            cPopup_Busquedas cBuscar = new cPopup_Busquedas(cCore._WindowMain);
            cBuscar.CardCaption = gsLanguaje.GetLanguajeString("Búsquedas ...");
            cBuscar.CardKind = gsEnum.CardKind.Custom;
            cBuscar.CardParent = cCore._WindowMain;
            cBuscar.OnArticuloButtonClick += new cPopup_Busquedas.ArticuloButtonClickHandler(cIF_Sc_OnArticuloButtonClick);
            cBuscar.OnTicketButtonClick += new cPopup_Busquedas.TicketButtonClickHandler(cIF_Sc_OnTicketButtonClick);
            cBuscar.CreateLayout("main");
            cBuscar.Close();
            cBuscar = null;
        }

        /// <summary>
        /// Ticket pick from the search popup: id 0 has cVEN recover the ticket identified by till
        /// code and number, and id 3 loads that ticket and opens the payment page in re-payment
        /// mode through GotoReCobro. Other ids and the accion argument are ignored; the result is
        /// true in every case.
        /// </summary>
        private bool cIF_Sc_OnTicketButtonClick(object sender, int ButtonId, string caja, decimal numero, string accion)
        {
            switch (ButtonId)
            {
                case 0:
                    cVEN.ForceRecover(caja, numero);
                    break;
                case 3:
                    gsTicket ticket = cTicket.zTicket.GetTicketByCodigo(caja, numero);
                    GotoReCobro(ticket);
                    break;
            }

            return true;
        }

        #endregion

        // ----------- Cierre de caja Button ---------
        #region Cierre de caja Button Events
        void _ContentButtonCaja_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
                // Without UP_CIERRE_CAJA the owner window is disabled while the message shows,
                // re-enabled afterwards and focus returned to cVEN; the early return skips all
                // device handling.
                if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CIERRE_CAJA))
                {
                    this.WindowOwner.IsEnabled = false;
                    gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                    cMessage.Kind = gsMessage.MensajeKind.Information;
                    cMessage.Message = gsLanguaje.GetLanguajeString("No tiene permiso para acceder al Parte de Caja.");
                    cMessage.StackTrace = "";
                    cMessage.Run((object)this.WindowOwner);
                    this.WindowOwner.IsEnabled = true;
                    cVEN.GainFocus();
                    return;
                }

                // Devices are released for the cash-report popup and, after it closes, loaded and
                // initialised again in that order; the user identity and training flag are handed
                // to the popup first.
                cVEN.CloseDevices();
                cVEN.UnloadDevices();

                cPopup_Caja cCaja = new cPopup_Caja(cCore._WindowMain);
                cCaja.CardCaption = gsLanguaje.GetLanguajeString("Partes de Caja");
                cCaja.CardKind = gsEnum.CardKind.Custom;
                cCaja.CardParent = cCore._WindowMain;
                cCaja.Codigo_Usuario = Codigo_Usuario;
                cCaja.Nombre_Usuario = Nombre_Usuario;
                cCaja.Foto_Usuario = Foto_Usuario;
                cCaja.Training_Usuario = Training_Usuario;
                cCaja.CreateLayout("main");
                cCaja.Close();
                cCaja = null;

                cVEN.LoadDevices();
                cVEN.InitializeDevices();
        }
        #endregion

        #region Estadisticas Button Events

        /// <summary>
        /// Listings page while it is shown; null otherwise.
        /// </summary>
        private pListados pLis;

        /// <summary>
        /// Same page swap as configuration, except this page is only hidden, not disabled, and the
        /// user code, name and photo are set on pListados after EndInit and before Run. Without
        /// UP_ESTADISTICAS the owner window is disabled around the message and focus goes back to
        /// cVEN.
        /// </summary>
        private void _ContentButtonEstadisticas_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_ESTADISTICAS))
            {
                cVEN.CloseDevices();
                cVEN.UnloadDevices();

                this.Visibility = Visibility.Hidden;
                pLis = new pListados();
                pLis.WindowOwner = cCore._WindowMain;
                pLis.BeginInit();
                pLis.EndInit();
                pLis.Codigo_Usuario = Codigo_Usuario;
                pLis.Nombre_Usuario = Nombre_Usuario;

                pLis.Foto_Usuario = Foto_Usuario;
                pLis.OnAsistenteClose += new pListados.AsistenteCloseHandler(pLis_OnAsistenteClose);
                cCore._WindowMain.fMainFrame.Children.Remove(this);
                cCore._WindowMain.fMainFrame.Children.Add(pLis);
                pLis.Run();
            }
            else
            {
                this.WindowOwner.IsEnabled = false;
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Information;
                cMessage.Message = gsLanguaje.GetLanguajeString("No tiene permiso para acceder a las estadísticas.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                this.WindowOwner.IsEnabled = true;
                cVEN.GainFocus();
            }
        }
        #region Listados Button
        public delegate void ListadosButtonHandler();
        public event ListadosButtonHandler OnListadosButton;

        private void ListadosButton()
        {
            if (OnListadosButton != null)
            {
                OnListadosButton();
            }
        }
        #endregion

        /// <summary>
        /// Restores this page after the listings page closes, in the same add-then-remove order as
        /// the maintenance return, then raises OnComprasButton, which Run connects to
        /// cVEN.ComprasButton, and returns focus to cVEN.
        /// </summary>
        private void pLis_OnAsistenteClose()
        {
            cCore._WindowMain.fMainFrame.Children.Add(this);
            cCore._WindowMain.fMainFrame.Children.Remove(pLis);
            this.Visibility = Visibility.Visible;
            pLis = null;
            ComprasButton();
            GainFocus();
        }
        #endregion

        #region Buscar Button Events

        /// <summary>
        /// Article pick from the search popup: only id 0 adds the article, with its data row, to
        /// the current sale through cVEN.BuscarArticuloAdd; the result is true in every case.
        /// </summary>
        private bool cIF_Sc_OnArticuloButtonClick(object sender, int ButtonId, string articulo, System.Data.DataRow row)
        {
            if (ButtonId == 0)
            {
                cVEN.BuscarArticuloAdd(articulo, row);
            }
            return true;
        }
        #endregion

        #region Compras Button Events

        /// <summary>
        /// Documents page while it is shown; null otherwise.
        /// </summary>
        private pDocumentos pDoc;

        /// <summary>
        /// Same page swap as the statistics button, guarded by UP_COMPRAS, with the denial message
        /// shown as a Custom kind instead of Information.
        /// </summary>
        void _ContentButtonCompras_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_COMPRAS))
            {
                cVEN.CloseDevices();
                cVEN.UnloadDevices();

                this.Visibility = Visibility.Hidden;
                pDoc = new pDocumentos();
                pDoc.WindowOwner = cCore._WindowMain;
                pDoc.BeginInit();
                pDoc.EndInit();
                pDoc.Codigo_Usuario = Codigo_Usuario;
                pDoc.Nombre_Usuario = Nombre_Usuario;

                pDoc.Foto_Usuario = Foto_Usuario;
                pDoc.OnAsistenteClose += new pDocumentos.AsistenteCloseHandler(pDoc_OnAsistenteClose);
                cCore._WindowMain.fMainFrame.Children.Remove(this);
                cCore._WindowMain.fMainFrame.Children.Add(pDoc);
                pDoc.Run();
            }
            else
            {
                this.WindowOwner.IsEnabled = false;
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Custom;
                cMessage.Message = gsLanguaje.GetLanguajeString("No tiene permiso para gestionar compras.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                this.WindowOwner.IsEnabled = true;
                cVEN.GainFocus();
            }
        }
        #region Compras Button
        public delegate void ComprasButtonHandler();
        public event ComprasButtonHandler OnComprasButton;

        private void ComprasButton()
        {
            if (OnComprasButton != null)
            {
                OnComprasButton();
            }
        }
        #endregion

        /// <summary>
        /// Restores this page after the documents page closes, raises OnComprasButton for cVEN and
        /// returns focus.
        /// </summary>
        private void pDoc_OnAsistenteClose()
        {
            cCore._WindowMain.fMainFrame.Children.Add(this);
            cCore._WindowMain.fMainFrame.Children.Remove(pDoc);
            this.Visibility = Visibility.Visible;
            pDoc = null;
            ComprasButton();
            GainFocus();
        }
        #endregion

        #region Cobro Events

        /// <summary>
        /// pCobr is built once and reused: it stays in fMainFrame and is only hidden and shown.
        /// cCobr is the fast payer, built with a null parent and never added to fMainFrame.
        /// TCobroCaja and TCobroCodigo hold the ticket being paid; LastCobroCaja and
        /// LastCobroCodigo hold the last one whose payment finished, and a LastCobroCodigo of 0
        /// means none yet, which the reprint, gift and Fiche Repas actions check.
        /// </summary>
        private pCobro pCobr;
        private cCobro cCobr;
        private string TCobroCaja;
        private decimal TCobroCodigo;
        private string LastCobroCaja = "";
        decimal LastCobroCodigo = 0;

        /// <summary>
        /// Opens the payment page for ticket in normal mode. Unlike the other pages, this page is
        /// hidden but stays in fMainFrame, and pCobr is shown over it. The first call builds,
        /// subscribes and adds pCobr; later calls only refresh its user fields and show it.
        /// </summary>
        public void GotoCobro(gsTicket ticket)
        {
            cVEN.CloseDevices();
            cVEN.UnloadDevices();

            this.Visibility = Visibility.Hidden;
            if (pCobr == null)
            {
                pCobr = new pCobro();
                pCobr.Nombre_Usuario = Nombre_Usuario;
                pCobr.Codigo_Usuario = Codigo_Usuario;
                pCobr.Foto_Usuario = Foto_Usuario;
                pCobr.Training_Usuario = Training_Usuario;
                pCobr.WindowOwner = cCore._WindowMain;
                pCobr.BeginInit();
                pCobr.EndInit();
                pCobr.OnAsistenteClose += new pCobro.AsistenteCloseHandler(pCobro_OnAsistenteClose);
                cCore._WindowMain.fMainFrame.Children.Add(pCobr);
                pCobr.Visibility = Visibility.Visible;
            }
            else
            {
                pCobr.Nombre_Usuario = Nombre_Usuario;
                pCobr.Codigo_Usuario = Codigo_Usuario;
                pCobr.Foto_Usuario = Foto_Usuario;
                pCobr.Training_Usuario = Training_Usuario;
                pCobr.Visibility = Visibility.Visible;
            }

            // Till and number are saved before Run so pCobro_OnAsistenteClose can record them as
            // the last paid ticket.
            TCobroCaja = ticket.GetCabecera().Caja;
            TCobroCodigo = ticket.GetCabecera().Numticket;
            pCobr.TicketActual = ticket;
            // IsRecobro false marks a first payment; pCobro_OnAsistenteClose reads it to decide
            // whether cVEN drops the ticket.
            pCobr.IsRecobro = false;
            pCobr.Run();
            pCobr.GainFocus();
        }

        /// <summary>
        /// Same as GotoCobro for a ticket already stored, reached from the search popup. IsRecobro
        /// is true, so when the page closes the last-ticket values and cVEN's current ticket are
        /// left alone.
        /// </summary>
        public void GotoReCobro(gsTicket ticket)
        {
            cVEN.CloseDevices();
            cVEN.UnloadDevices();

            this.Visibility = Visibility.Hidden;
            //quitamos las formas de pago devueltas
            bool found = true;
            // Removes every payment whose Estado is "R". Each pass scans from the start, removes
            // the first match and starts over, so no index is used after a removal; it stops when
            // a pass finds none or the list is empty. Example: states N, R, R take two removing
            // passes and a third that finds nothing, leaving N.
            while ((ticket.GetPagosTicket().Count > 0) && (found != false))
            {
                found = false;
                for (int i = 0; i < ticket.GetPagosTicket().Count; i++)
                {
                    if (ticket.GetPagosTicket()[i].Estado == "R")
                    {
                        ticket.GetPagosTicket().Remove(ticket.GetPagosTicket()[i]);
                        found = true;
                        break;
                    }
                }
            }

            if (pCobr == null)
            {
                pCobr = new pCobro();
                pCobr.Nombre_Usuario = Nombre_Usuario;
                pCobr.Codigo_Usuario = Codigo_Usuario;
                pCobr.Foto_Usuario = Foto_Usuario;
                pCobr.Training_Usuario = Training_Usuario;
                pCobr.WindowOwner = cCore._WindowMain;
                pCobr.BeginInit();
                pCobr.EndInit();
                pCobr.OnAsistenteClose += new pCobro.AsistenteCloseHandler(pCobro_OnAsistenteClose);
                cCore._WindowMain.fMainFrame.Children.Add(pCobr);
                pCobr.Visibility = Visibility.Visible;
            }
            else
            {
                pCobr.Nombre_Usuario = Nombre_Usuario;
                pCobr.Codigo_Usuario = Codigo_Usuario;
                pCobr.Foto_Usuario = Foto_Usuario;
                pCobr.Training_Usuario = Training_Usuario;
                pCobr.Visibility = Visibility.Visible;
            }

            TCobroCaja = ticket.GetCabecera().Caja;
            TCobroCodigo = ticket.GetCabecera().Numticket;
            pCobr.TicketActual = ticket;
            pCobr.IsRecobro = true;
            pCobr.Run();
            pCobr.GainFocus();
        }

        /// <summary>
        /// Pays ticket at once without the payment page. importe is the amount handed over, and 0
        /// means exactly the total. A non-zero amount below the total only shows a message. Example
        /// with total 12.50: importe 10 is refused; importe 20 is accepted, FinalizarFast(20) runs
        /// and the change shown is 7.50 formatted as currency; importe 0 or 12.50 shows no change
        /// message.
        /// </summary>
        public void GotoCobroFast(gsTicket ticket, decimal importe)
        {

            //se controla el importe
            if (importe != 0 && importe < ticket.GetCabecera().Importe)
            {
                gsAbstractMessage cMsg = new gsAbstractMessage((object)this.WindowOwner);
                cMsg.Kind = gsMessage.MensajeKind.Information;
                cMsg.Message = gsLanguaje.GetLanguajeString("Falta dinero para cubrir el importe.");
                cMsg.StackTrace = "";
                cMsg.Run((object)this);
            }
            else
            {

                // Devices are released only on the accepted path. cCobr is created on first use
                // and reused; each call gives it the current user and ticket and has it load and
                // initialise its own devices, which it closes and unloads after FinalizarFast.
                cVEN.CloseDevices();
                cVEN.UnloadDevices();

                if (cCobr == null)
                {
                    cCobr = new cCobro(null);
                    cCobr.Nombre_Usuario = Nombre_Usuario;
                    cCobr.Codigo_Usuario = Codigo_Usuario;
                    cCobr.Foto_Usuario = Foto_Usuario;
                    cCobr.Training_Usuario = Training_Usuario;
                    cCobr.TicketActualFlat = ticket;
                    cCobr.LoadDevices();
                    cCobr.InitializeDevices();
                }
                else
                {
                    cCobr.Nombre_Usuario = Nombre_Usuario;
                    cCobr.Codigo_Usuario = Codigo_Usuario;
                    cCobr.Foto_Usuario = Foto_Usuario;
                    cCobr.Training_Usuario = Training_Usuario;
                    cCobr.TicketActualFlat = ticket;
                    cCobr.LoadDevices();
                    cCobr.InitializeDevices();
                }

                // Saved before FinalizarFast and copied to LastCobroCaja and LastCobroCodigo after
                // the payment, so the reprint actions target this ticket.
                TCobroCaja = ticket.GetCabecera().Caja;
                TCobroCodigo = ticket.GetCabecera().Numticket;

                cCobr.FinalizarFast(importe);

                // A negative importe passes the check above only when the total is also at or
                // below it, and then no change message is shown because importe is not above 0.
                if (importe > 0 && ticket.GetCabecera().Importe != importe)
                {
                    gsAbstractMessage cMsg = new gsAbstractMessage((object)this.WindowOwner);
                    cMsg.Kind = gsMessage.MensajeKind.Custom;
                    cMsg.Message = gsLanguaje.GetLanguajeString("Cambio a devolver:") + " " + (importe - ticket.GetCabecera().Importe).ToString("C");
                    cMsg.StackTrace = "";
                    cMsg.Run((object)this.WindowOwner);
                }


                cCobr.CloseDevices();
                cCobr.UnloadDevices();


                bool ventaConStock = gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S" ? true : false;

                // After the payment cVEN drops the ticket, the last-ticket values are recorded,
                // OnCobroButton tells cVEN the payment finished and focus returns to cVEN.
                cVEN.RemoveCurrentTicket();
                LastCobroCaja = TCobroCaja;
                LastCobroCodigo = TCobroCodigo;
                CobroButton();
                GainFocus();
            }
        }

        #region Cobro Button
        /// <summary>
        /// Raised when either payment path ends; Run connects it to cVEN.CobroButtonClick.
        /// </summary>
        public delegate void CobroButtonHandler();
        public event CobroButtonHandler OnCobroButton;

        private void CobroButton()
        {
            if (OnCobroButton != null)
            {
                OnCobroButton();
            }
        }
        #endregion

        /// <summary>
        /// Runs when the payment page closes. Only a normal payment whose page cleared TicketActual
        /// counts as finished: its till and number become the last paid ticket and cVEN drops the
        /// ticket. A re-payment, or a normal payment closed with TicketActual still set, only hides
        /// pCobr, shows this page, notifies cVEN and returns focus.
        /// </summary>
        private void pCobro_OnAsistenteClose()
        {
            if ((pCobr.IsRecobro == false) && (pCobr.TicketActual == null))
            {
                LastCobroCaja = TCobroCaja;
                LastCobroCodigo = TCobroCodigo;
                bool ventaConStock = gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S" ? true : false;
                //cerramos el ticket, para que no nos lo deje volver atrás.
                cVEN.RemoveCurrentTicket();
            }
            pCobr.Visibility = Visibility.Hidden;
            this.Visibility = Visibility.Visible;
            CobroButton();
            GainFocus();
        }
        #endregion

        #region Clientes Button Events

        void _ContentButtonClientes_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            cVEN.ClienteButtonClick(sender);
        }
        #endregion

        #region Tarifa Button Events

        void _ContentButtonTarifas_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            cVEN.TarifaButtonClick(sender);
        }

        #endregion


        // GROUP: Form generals methods
        #region Form generals methods

        string ConstructVersion()
        {
            // Prefix is the translated word plus a space; the four version parts follow as
            // Major.Minor.Build and an R before Revision.
            string ret = gsLanguaje.GetLanguajeString("Versión") + " ";
            System.Version objVersion = gsVersion.GetVersion();
            ret = ret + objVersion.Major.ToString() + "." + objVersion.Minor.ToString() + "." + objVersion.Build.ToString() + " R" + objVersion.Revision.ToString();
            return ret;
        }

        /// <summary>
        /// Asks for confirmation, then asks cVEN through OnCanCloseVenta; VentaClose runs only when
        /// both give true. A null dialog result counts as no, and CanCloseVenta is not consulted
        /// unless the answer was yes.
        /// </summary>
        void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
            cMessage.Kind = gsMessage.MensajeKind.Custom;
            cMessage.Message = gsLanguaje.GetLanguajeString("¿Desea salir de la pantalla de Venta?");
            cMessage.StackTrace = "";
            bool? result = cMessage.Run((object)this);

            if ((result == true) && (CanCloseVenta() == true))
            {
                VentaClose();
            }
        }
        #region Accion_AbrirCajon

        /// <summary>
        /// Opens the cash drawer through cVEN, and does nothing when there is no sale controller.
        /// </summary>
        private void Accion_AbrirCajon()
        {
            if (cVEN != null)
            {
                cVEN.OpenCashDrawer();
            }
        }
        #endregion

        #region Accion_Reimprimir
        /// <summary>
        /// Reprints the last ticket finished by a payment path. It refuses when LastCobroCodigo is
        /// 0, then asks for confirmation. With a printer device it requires a non-empty FORMATO
        /// setting, prints with the flag true, closes and disposes the port and increments the
        /// ticket's print count; without a device a message is shown. Declining does nothing.
        /// </summary>
        private void Accion_Reimprimir()
        {
            if (LastCobroCodigo == 0)
            {
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Custom;
                cMessage.Message = gsLanguaje.GetLanguajeString("No hay ningún ticket anterior.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                return;
            }

            bool? result = true;
            gsAbstractMessage cMessagePermission = new gsAbstractMessage((object)this.WindowOwner);
            cMessagePermission.Kind = gsMessage.MensajeKind.Custom;
            cMessagePermission.Message = gsLanguaje.GetLanguajeString("¿Desea realmente reimprimir el último ticket?.");
            cMessagePermission.StackTrace = "";
            result = cMessagePermission.Run((object)this.WindowOwner);

            if ((result == true))
            {
                gsTicket ticket = cTicket.zTicket.GetTicketByCodigo(LastCobroCaja, LastCobroCodigo);
                gsDevicePRT pPRT = dDevices.LoadDevicePRT();
                if (pPRT != null)
                {
                    string TipoFormato = gsConfigData.GetConfig("CLNT", "FORMATO");
                    if (TipoFormato == null || TipoFormato == "")
                    {
                        gsAbstractMessage cMessageEf = new gsAbstractMessage((object)this.WindowOwner);
                        cMessageEf.Kind = gsMessage.MensajeKind.Information;
                        cMessageEf.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                        cMessageEf.StackTrace = "";
                        cMessageEf.Run((object)this.WindowOwner);
                        return;
                    }
                    // Convert.ToInt16 throws FormatException for non-numeric text and
                    // OverflowException for values beyond the Int16 range, so FORMATO must be a
                    // small integer.
                    int num = Convert.ToInt16(TipoFormato);

                    cTicket.zTicket.PrintTicket(ticket, num, true);
                    pPRT.ClosePort();
                    pPRT.DisposePort();
                    pPRT = null;
                    // Only this plain reprint increments the print count; the gift and Fiche Repas
                    // prints do not.
                    cTicket.zTicket.IncNumImpresiones(ticket.GetCabecera().Caja, ticket.GetCabecera().Numticket);
                    return;
                }

                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Information;
                cMessage.Message = gsLanguaje.GetLanguajeString("No tiene ninguna impresora definida en el programa.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                return;
            }
        }

        #endregion

        #region Accion_Regalo
        /// <summary>
        /// Same flow as Accion_Reimprimir with its own confirmation text, printing through
        /// PrintTicketRegalo and leaving the print count unchanged.
        /// </summary>
        private void Accion_Regalo()
        {
            if (LastCobroCodigo == 0)
            {
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Custom;
                cMessage.Message = gsLanguaje.GetLanguajeString("No hay ningún ticket anterior.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                return;
            }

            bool? result = true;
            gsAbstractMessage cMessagePermission = new gsAbstractMessage((object)this.WindowOwner);
            cMessagePermission.Kind = gsMessage.MensajeKind.Custom;
            cMessagePermission.Message = gsLanguaje.GetLanguajeString("¿Desea realmente reimprimir el último ticket como ticket regalo?.");
            cMessagePermission.StackTrace = "";
            result = cMessagePermission.Run((object)this.WindowOwner);

            if ((result == true))
            {
                gsTicket ticket = cTicket.zTicket.GetTicketByCodigo(LastCobroCaja, LastCobroCodigo);
                gsDevicePRT pPRT = dDevices.LoadDevicePRT();
                if (pPRT != null)
                {
                    string TipoFormato = gsConfigData.GetConfig("CLNT", "FORMATO");
                    if (TipoFormato == null || TipoFormato == "")
                    {
                        gsAbstractMessage cMessageEf = new gsAbstractMessage((object)this.WindowOwner);
                        cMessageEf.Kind = gsMessage.MensajeKind.Information;
                        cMessageEf.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                        cMessageEf.StackTrace = "";
                        cMessageEf.Run((object)this.WindowOwner);
                        return;
                    }
                    int num = Convert.ToInt16(TipoFormato);

                    cTicket.zTicket.PrintTicketRegalo(ticket, num, true);
                    pPRT.ClosePort();
                    pPRT.DisposePort();
                    pPRT = null;
                    return;
                }

                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Information;
                cMessage.Message = gsLanguaje.GetLanguajeString("No tiene ninguna impresora definida en el programa.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                return;
            }
        }

        #endregion

        #region Accion_Proforma
        /// <summary>
        /// Prints a proforma of the ticket being edited in cVEN, not the last paid one. Unlike the
        /// reprints it loads no printer device and asks no confirmation; it only needs a non-empty,
        /// numeric FORMATO setting, and with no ticket in edition it shows a message.
        /// </summary>
        private void Accion_Proforma()
        {
            if (cVEN.TicketActual != null)
            {
                string TipoFormato = gsConfigData.GetConfig("CLNT", "FORMATO");
                if (TipoFormato == null || TipoFormato == "")
                {
                    gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                    cMessage.Kind = gsMessage.MensajeKind.Information;
                    cMessage.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                    cMessage.StackTrace = "";
                    cMessage.Run((object)this.WindowOwner);
                    return;
                }
                int num = Convert.ToInt16(TipoFormato);

                cTicket.zTicket.PrintProforma(cVEN.TicketActual, num);
            }
            else
            {
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Custom;
                cMessage.Message = gsLanguaje.GetLanguajeString("No hay ningún ticket en edición.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                return;
            }
        }
        #endregion

        #region Accion_FicheRepas
        /// <summary>
        /// Opens the Fiche Repas popup only when a last paid ticket exists; printing happens in
        /// cI_E_FicheRepasButtonClick when the popup reports button 0 with the values entered.
        /// </summary>
        private void Accion_FicheRepas()
        {
            if (LastCobroCodigo == 0)
            {
                gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                cMessage.Kind = gsMessage.MensajeKind.Custom;
                cMessage.Message = gsLanguaje.GetLanguajeString("No hay ningún ticket anterior.");
                cMessage.StackTrace = "";
                cMessage.Run((object)this.WindowOwner);
                return;
            }

            cVenta_FicheRepas cFiche = new cVenta_FicheRepas(cCore._WindowMain);
            cFiche.CardCaption = gsLanguaje.GetLanguajeString("Fiche Repas");
            cFiche.CardKind = gsEnum.CardKind.Custom;
            cFiche.CardParent = cCore._WindowMain;
            cFiche.FicheRepasButtonClick += new cVenta_FicheRepas.FicheRepasButtonClickHandler(cI_E_FicheRepasButtonClick);
            bool? result = cFiche.CreateLayout("main");
            cFiche.Close();
            cFiche = null;
        }

        #endregion

        #region Show-Hide Windows
        /// <summary>
        /// Creates the sale controller inside _ContentFrame and wires both directions. This page's
        /// configuration, payment, documents and can-close events call into cVEN; cVEN's payment
        /// requests open GotoCobro or GotoCobroFast, its disable and enable requests lock the
        /// toolbar, and its change-user and tariff events update this page. It has to follow
        /// EndInit because _ContentFrame and the buttons are created there, and CreateLayout runs
        /// after every handler is attached.
        /// </summary>
        public void Run()
        {
            cVEN = new cVenta(this._ContentFrame);
            cVEN.WindowParent = this.WindowOwner;
            // Help keys are copied before CreateLayout, so they hold the values cVEN has right
            // after construction.
            HelpCaption = cVEN.HelpCaption;
            HelpMessage = cVEN.HelpMessage;
            cVEN.OnTarifaChanged += new cVenta.TarifaChangedHandler(cVEN_OnTarifaChanged);
            cVEN.OnCrearArticulo += new cVenta.CrearArticuloHandler(cVEN_OnCrearArticulo);
            cVEN.Codigo_Usuario = Codigo_Usuario;
            cVEN.Nombre_Usuario = Nombre_Usuario;
            cVEN.Training_Usuario = Training_Usuario;
            cVEN.Foto_Usuario = Foto_Usuario;
            this.OnConfiguracionButton += new ConfiguracionButtonHandler(cVEN.ConfiguracionButtonClick);
            this.OnCobroButton += new CobroButtonHandler(cVEN.CobroButtonClick);
            this.OnComprasButton += new ComprasButtonHandler(cVEN.ComprasButton);
            this.OnCanCloseVenta += new CanCloseVentaHandler(cVEN.CanCloseVenta);

            // These handlers are never detached here; VentaClose closes cVEN and drops the
            // reference instead.
            cVEN.OnCobroButton += new cVenta.CobroButtonHandler(GotoCobro);
            cVEN.OnCobroFastButton += new cVenta.CobroFastButtonHandler(GotoCobroFast);
            cVEN.OnDisableUI += new cVenta.DisableUIHandler(DisableUI);
            cVEN.OnEnableUI += new cVenta.EnableUIHandler(EnableUI);

            cVEN.OnChangeUserItemClick += new cVenta.ChangeUserItemClickHandler(cVEN_OnChangeUserItemClick);
            cVEN.OnChangeUserItemOnRecover += new cVenta.ChangeUserItemOnRecoverHandler(cVEN_OnChangeUserItemOnRecover);
            cVEN.OnChangeUserForce += new cVenta.ChangeUserForceHandler(cVEN_OnChangeUserForce);
            cVEN.CreateLayout("main");
            cVEN.GainFocus();
        }

        /// <summary>
        /// Change-user prompt raised by cVEN when a ticket is recovered. Devices are released while
        /// the login popup is open and reloaded afterwards whether or not a user was chosen. On
        /// success the new user replaces this page's fields, the notifier, the cCore globals and
        /// cVEN's fields, and line deletion in the ticket grid follows UP_BORRARLINEAS. The
        /// ticket's creator fields are not touched. Returns whether a user was chosen.
        /// </summary>
        bool cVEN_OnChangeUserItemOnRecover(object sender)
        {

            bool ret_yn = false;

            cVEN.CloseDevices();
            cVEN.UnloadDevices();

            pLogin_Popup cLogin = new pLogin_Popup(cCore._WindowMain);
            cLogin.CardCaption = gsLanguaje.GetLanguajeString("Seleccione un nuevo usuario");
            cLogin.CardKind = gsEnum.CardKind.Custom;
            cLogin.CardParent = cCore._WindowMain;
            cLogin.Training_Usuario = this.Training_Usuario;
            bool? result = cLogin.CreateLayout("main");

            if ((result == true))
            {
                Codigo_Usuario = cLogin.Codigo_Usuario;
                Nombre_Usuario = cLogin.Nombre_Usuario;
                Foto_Usuario = cLogin.Foto_Usuario;
                _ContentUsuario.SetValue(Nombre_Usuario);
                // cCore's globals receive the new user before the permission check below, so that
                // check is made with cCore already holding the new user.
                cCore._CodigoUsuario = Codigo_Usuario;
                cCore._FotoUsuario = Foto_Usuario;
                cCore._NombreUsuario = Nombre_Usuario;
                if (cVEN != null)
                {
                    cVEN.Codigo_Usuario = Codigo_Usuario;
                    cVEN.Nombre_Usuario = Nombre_Usuario;
                    cVEN.Foto_Usuario = Foto_Usuario;
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
                    {
                        cVEN.gvTicket.AllowDeleting = true;
                    }
                    else
                    {
                        cVEN.gvTicket.AllowDeleting = false;
                    }
                }
                ret_yn = true;
            }

            cLogin.Close();
            cLogin = null;
            cVEN.LoadDevices();
            cVEN.InitializeDevices();

            return ret_yn;
        }

        /// <summary>
        /// Same as cVEN_OnChangeUserItemOnRecover, but a successful change also writes the new
        /// user's code, photo and name into the current ticket's creator fields when a ticket is
        /// open.
        /// </summary>
        bool cVEN_OnChangeUserItemClick(object sender)
        {

            bool ret_yn = false;

            cVEN.CloseDevices();
            cVEN.UnloadDevices();

            pLogin_Popup cLogin = new pLogin_Popup(cCore._WindowMain);
            cLogin.CardCaption = gsLanguaje.GetLanguajeString("Seleccione un nuevo usuario");
            cLogin.CardKind = gsEnum.CardKind.Custom;
            cLogin.CardParent = cCore._WindowMain;
            cLogin.Training_Usuario = this.Training_Usuario;
            bool? result = cLogin.CreateLayout("main");

            if ((result == true))
            {
                Codigo_Usuario = cLogin.Codigo_Usuario;
                Nombre_Usuario = cLogin.Nombre_Usuario;
                Foto_Usuario = cLogin.Foto_Usuario;
                _ContentUsuario.SetValue(Nombre_Usuario);
                cCore._CodigoUsuario = Codigo_Usuario;
                cCore._FotoUsuario = Foto_Usuario;
                cCore._NombreUsuario = Nombre_Usuario;
                if (cVEN != null)
                {
                    cVEN.Codigo_Usuario = Codigo_Usuario;
                    cVEN.Nombre_Usuario = Nombre_Usuario;
                    cVEN.Foto_Usuario = Foto_Usuario;
                    if (cVEN.TicketActual != null)
                    {
                        cVEN.TicketActual.GetCabecera().UsuarioCreacion = Codigo_Usuario;
                        cVEN.TicketActual.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
                        cVEN.TicketActual.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
                    }
                    if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
                    {
                        cVEN.gvTicket.AllowDeleting = true;
                    }
                    else
                    {
                        cVEN.gvTicket.AllowDeleting = false;
                    }
                }
                ret_yn = true;
            }

            cLogin.Close();
            cLogin = null;
            cVEN.LoadDevices();
            cVEN.InitializeDevices();

            return ret_yn;
        }

        /// <summary>
        /// Applies a user chosen inside cVEN without the login popup and without touching devices;
        /// otherwise it makes the same updates as cVEN_OnChangeUserItemClick, including the
        /// ticket's creator fields.
        /// </summary>
        private void cVEN_OnChangeUserForce(string codigo, string nombre, byte[] foto)
        {
            Codigo_Usuario = codigo;
            Nombre_Usuario = nombre;
            Foto_Usuario = foto;
            _ContentUsuario.SetValue(Nombre_Usuario);
            cCore._CodigoUsuario = Codigo_Usuario;
            cCore._FotoUsuario = Foto_Usuario;
            cCore._NombreUsuario = Nombre_Usuario;
            if (cVEN != null)
            {
                cVEN.Codigo_Usuario = Codigo_Usuario;
                cVEN.Nombre_Usuario = Nombre_Usuario;
                cVEN.Foto_Usuario = Foto_Usuario;
                if (cVEN.TicketActual != null)
                {
                    cVEN.TicketActual.GetCabecera().UsuarioCreacion = Codigo_Usuario;
                    cVEN.TicketActual.GetCabecera().UsuarioCreacion_Foto = Foto_Usuario;
                    cVEN.TicketActual.GetCabecera().UsuarioCreacion_Nombre = Nombre_Usuario;
                }
                if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_BORRARLINEAS))
                {
                    cVEN.gvTicket.AllowDeleting = true;
                }
                else
                {
                    cVEN.gvTicket.AllowDeleting = false;
                }
            }
        }

        /// <summary>
        /// Opens the maintenance page directly on its Articulos card, with the same swap as the
        /// configuration button; closing returns through pMant_OnAsistenteClose.
        /// </summary>
        void cVEN_OnCrearArticulo()
        {
            cVEN.CloseDevices();
            cVEN.UnloadDevices();

            this.Visibility = Visibility.Hidden;
            pMant = new pMantenimientos();
            pMant.WindowOwner = cCore._WindowMain;
            pMant.BeginInit();
            pMant.EndInit();
            pMant.OnAsistenteClose += new pMantenimientos.AsistenteCloseHandler(pMant_OnAsistenteClose);
            cCore._WindowMain.fMainFrame.Children.Remove(this);
            cCore._WindowMain.fMainFrame.Children.Add(pMant);
            pMant.Run((int)pMantenimientos.Fichas.Articulos);
        }

        /// <summary>
        /// Shows the selected tariff's name as the Tariff button's text.
        /// </summary>
        void cVEN_OnTarifaChanged(string nombre)
        {
            _ContentButtonTarifas.ItemText = nombre;
        }
        #endregion

        /// <summary>
        /// Sends focus to cVEN; does nothing before Run or after VentaClose.
        /// </summary>
        public void GainFocus()
        {
            if (cVEN != null)
            {
                cVEN.GainFocus();
            }
        }

        /// <summary>
        /// Sale controller: set by Run, cleared by VentaClose.
        /// </summary>
        public cVenta cVEN;

        #region VentaClose
        public delegate void VentaCloseHandler();
        public event VentaCloseHandler OnVentaClose;

        /// <summary>
        /// Listeners of OnVentaClose run first, while cVEN and the toolbar still exist. Then cVEN
        /// and the fast payer are closed and released, pCobr is only released, and ResetUI clears
        /// the widgets and the keyboard subscription.
        /// </summary>
        private void VentaClose()
        {
            if (OnVentaClose != null)
            {
                OnVentaClose();
            }

            if (cVEN != null)
            {
                cVEN.Close();
            }
            cVEN = null;
            if (cCobr != null)
            {
                cCobr.Close();
            }
            cCobr = null;
            pCobr = null;
            ResetUI();
        }
        /// <summary>
        /// The shared cCore.GsaVK outlives this page, so its subscription is removed here;
        /// otherwise it would keep calling GsaVK_OnKeyboardActivatedChanged, which reads the button
        /// just set to null. A new delegate for the same target and method compares equal, so -=
        /// removes the one added in InitializeLayout.
        /// </summary>
        protected void ResetUI()
        {
            _ContentButtonClientes = null;
            _ContentButtonConfiguracion = null;
            _ContentButtonEstadisticas = null;
            _ContentButtonExit = null;
            _ContentButtonHelp = null;
            _ContentButtonAccion = null;
            _ContentButtonKeyboard = null;

            _ContentButtonTarifas = null;
            _ContentDateTime = null;
            _ContentImageLogotipo = null;
            _ContentVersion = null;
            _ContentUsuario = null;

            cCore.GsaVK.OnKeyboardActivatedChanged -= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);
        }
        #endregion

        #region CanCloseVenta

        public delegate bool CanCloseVentaHandler();
        public event CanCloseVentaHandler OnCanCloseVenta;

        /// <summary>
        /// With no subscriber closing is allowed. With several, only the last handler's result is
        /// returned, as with any multicast delegate.
        /// </summary>
        private bool CanCloseVenta()
        {
            if (OnCanCloseVenta != null)
            {
                return OnCanCloseVenta();
            }
            return true;
        }
        #endregion

        #region EnableDisableUI
        /// <summary>
        /// Called by cVEN through OnEnableUI and OnDisableUI; all eleven toolbar buttons are
        /// switched together, while the logo and notifiers are left alone.
        /// </summary>
        private void EnableUI()
        {
            #region Components

            _ContentButtonClientes.IsEnabled = true;
            _ContentButtonCompras.IsEnabled = true;
            _ContentButtonConfiguracion.IsEnabled = true;
            _ContentButtonEstadisticas.IsEnabled = true;
            _ContentButtonExit.IsEnabled = true;
            _ContentButtonHelp.IsEnabled = true;
            _ContentButtonAccion.IsEnabled = true;
            _ContentButtonKeyboard.IsEnabled = true;
            _ContentButtonTarifas.IsEnabled = true;
            _ContentButtonBuscar.IsEnabled = true;
            _ContentButtonCaja.IsEnabled = true;
            #endregion
        }

        private void DisableUI()
        {
            #region Components

            _ContentButtonClientes.IsEnabled = false;
            _ContentButtonCompras.IsEnabled = false;
            _ContentButtonConfiguracion.IsEnabled = false;
            _ContentButtonEstadisticas.IsEnabled = false;
            _ContentButtonExit.IsEnabled = false;
            _ContentButtonHelp.IsEnabled = false;
            _ContentButtonAccion.IsEnabled = false;
            _ContentButtonKeyboard.IsEnabled = false;
            _ContentButtonTarifas.IsEnabled = false;
            _ContentButtonBuscar.IsEnabled = false;
            _ContentButtonCaja.IsEnabled = false;
            #endregion
        }
        #endregion

        #endregion

        /// <summary>
        /// Opens the cash-movements popup for the open cash part of this till. The part code is
        /// looked up with the training flag, and the till with Get_Caja, before the popup is shown.
        /// </summary>
        private void Accion_AddMovimientoCaja()
        {
            cPopup_Caja_Movimientos cAccion = new cPopup_Caja_Movimientos(cCore._WindowMain);
            cAccion.CardCaption = gsLanguaje.GetLanguajeString("Movimientos Parte de Caja");
            cAccion.CardKind = gsEnum.CardKind.Custom;
            cAccion.CardParent = cCore._WindowMain;
            cAccion.Codigo_Usuario = Codigo_Usuario;
            cAccion.Nombre_Usuario = Nombre_Usuario;
            cAccion.Training_Usuario = Training_Usuario;
            cAccion.Foto_Usuario = Foto_Usuario;
            cAccion.CodigoParte = cTicket.Get_Parte_Caja_Open(Training_Usuario);
            cAccion.CajaParte = cTicket.Get_Caja();

            bool? result = cAccion.CreateLayout("main");
            cAccion.Close();
            cAccion = null;
        }

        #region cVenta_FicheRepas

        /// <summary>
        /// Fiche Repas popup callback. Only id 0 prints: it reloads the last paid ticket and passes
        /// the popup's comensales, total and imp1 strings unchanged to PrintFicheRepas. A missing
        /// format or printer shows a message, and the result is true in every case.
        /// </summary>
        private bool cI_E_FicheRepasButtonClick(object sender, int ButtonId, string comensales, string total, string imp1)
        {
            switch (ButtonId)
            {
                case 0:
                    gsTicket ticket = cTicket.zTicket.GetTicketByCodigo(LastCobroCaja, LastCobroCodigo);
                    gsDevicePRT pPRT = dDevices.LoadDevicePRT();
                    if (pPRT != null)
                    {
                        string TipoFormato = gsConfigData.GetConfig("CLNT", "FORMATO");
                        if (TipoFormato == null || TipoFormato == "")
                        {
                            gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                            cMessage.Kind = gsMessage.MensajeKind.Information;
                            cMessage.Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado.");
                            cMessage.StackTrace = "";
                            cMessage.Run((object)this.WindowOwner);
                        }
                        else
                        {
                            // Same Int16 conversion as the reprint actions, so a non-numeric
                            // FORMATO throws here too.
                            int num = Convert.ToInt16(TipoFormato);

                            cTicket.zTicket.PrintFicheRepas(ticket, num, true, comensales, total, imp1);
                            pPRT.ClosePort();
                            pPRT.DisposePort();
                            pPRT = null;
                        }
                    }
                    else
                    {
                        gsAbstractMessage cMessage = new gsAbstractMessage((object)this.WindowOwner);
                        cMessage.Kind = gsMessage.MensajeKind.Information;
                        cMessage.Message = gsLanguaje.GetLanguajeString("No tiene ninguna impresora definida en el programa.");
                        cMessage.StackTrace = "";
                        cMessage.Run((object)this.WindowOwner);
                    }
                    break;

            }
            return true;
        }

        #endregion

        /// <summary>
        /// The owner window is disabled while the help is shown and enabled again afterwards, so
        /// the page underneath takes no input meanwhile.
        /// </summary>
        private void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsAbstractHelpOnScreen aH = new gsAbstractHelpOnScreen((object)this.WindowOwner);
            aH.Caption = gsLanguaje.GetLanguajeString(HelpCaption);
            aH.Message = gsLanguaje.GetHelpString(HelpMessage);
            this.WindowOwner.IsEnabled = false;
            aH.Run();
            this.WindowOwner.IsEnabled = true;
        }

        private void _ContentButtonUtilidades_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsAbstractHelpOnScreen aH = new gsAbstractHelpOnScreen((object)this.WindowOwner);
            aH.Caption = gsLanguaje.GetLanguajeString(HelpCaption);
            aH.Message = gsLanguaje.GetHelpString(HelpMessage);
            this.WindowOwner.IsEnabled = false;
            aH.Run();
            this.WindowOwner.IsEnabled = true;
        }

        /// <summary>
        /// Switches the button and the shared virtual keyboard together. When Activated changes,
        /// GsaVK_OnKeyboardActivatedChanged finds the button already in the new state and leaves
        /// it.
        /// </summary>
        void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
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
        /// Keeps the button in step when the keyboard is switched from elsewhere; the comparison
        /// skips rewriting ItemActive when it already matches.
        /// </summary>
        void GsaVK_OnKeyboardActivatedChanged(bool activated)
        {
            if (_ContentButtonKeyboard.ItemActive != activated)
            {
                _ContentButtonKeyboard.ItemActive = activated;
            }
        }
    }
}
