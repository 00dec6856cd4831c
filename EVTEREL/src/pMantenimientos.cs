using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.WPF;
using EVTEREL.Properties;
using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;


namespace EVTEREL
{
    class pMantenimientos : pMaster
    {
        public System.Windows.Controls.Image _ContentImageLogotipo;
        public System.Windows.Controls.Canvas _ContentFrame;

        public pellaVo.WPF.gsGridViewItemCommand _ContentButtonMenu;
        public pellaVo.WPF.gsGridViewItemCommand _ContentButtonHelp;
        public pellaVo.WPF.gsGridViewItemCommand _ContentButtonExit;
        public pellaVo.WPF.gsGridViewItemCommand _ContentButtonKeyboard;

        public pellaVo.Abstract.gsAbstractNotifierDateTime _ContentDateTime;
        public pellaVo.Abstract.gsAbstractNotifierVersion _ContentVersion;

        public pIdioma pI;
        public cMenu cMEN;
        public cDateTime cFEC;
        public cRegiones cRGN;
        public cModelos cMOD;
        public cDivisas cDIV;
        public cDevices cDEV;
        public cDataInfoEmpresa cDIE;
        public cImpuestos cIMP;
        public cIvaSINO cISN;
        public cUsuarios cUSR;
        public cMediosPago cMED;
        public cArticulos cART;
        public cTarifas cTAR;
        public cTarifasWide cTWI;
        public cDIFERENCIACIONESSINO cPSN;
        public cDiferenciaciones cPRP;
        public cZonasSINO cZSN;
        public cPuestos cPUE;
        public cDescuentos cDES;
        public cClientes cCLI;
        public cProveedores cPRO;
        public cCambiarPasswordAdmin cCAM;
        public cPropiedades cPROPI;
        public cParametros cPARAM;
        public cParametros1 cPARAM1;
        public cGruposProduccion cGRUPO;
        public cModificadores cMODIF;
        public cPacks cPACKS;
        public cConfigNano cCNANO;


        //-- ATRIBUTOS
        protected string HelpCaption;
        protected string HelpMessage;

        //-- Pagina activa
        public Fichas PageActual = Fichas.None;

        //-- Ctor
        public pMantenimientos()
            : base()
        {
        }

        public override void EndInit()
        {
            base.EndInit();

            //--
            InitializeLayout();
        }

        protected void InitializeLayout()
        {
            // In training mode the whole screen gets the training background, so it is clear the
            // session is not a live one.
            if (cCore._TrainingUsuario == true)
                _ContentCanvas.Background = new ImageBrush(cCore.BackgroundTraining);

            //IMAGEN DEL LOGOTIPO PRINCIPAL
            _ContentImageLogotipo = new Image();
            RenderOptions.SetBitmapScalingMode(_ContentImageLogotipo, BitmapScalingMode.HighQuality);
            // The logo depends on cCore._Server and cCore._Version. If none of the cases matches,
            // no Source is set and the logo stays empty.
            switch (cCore._Server)
            {
                case 0:
                    switch (cCore._Version)
                    {
                        case 0:
                            _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal);
                            break;
                        case 1:
                            _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal_P);
                            break;
                    }
                    break;
                case 1:
                    _ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(Properties.Resources.LogotipoPrincipal_S);
                    break;
            }
            _ContentImageLogotipo.MouseLeftButtonDown += new MouseButtonEventHandler(_ContentImageLogotipo_MouseLeftButtonDown);
            // The editors are drawn inside this 1024 by 640 frame, placed 60 units down so the
            // logo and date strip across the top are left visible.
            PosicionaLeftTop(_ContentImageLogotipo, 814, 10);
            _ContentCanvas.Children.Add(_ContentImageLogotipo);

            //-- Frame-Content
            _ContentFrame = new Canvas();
            _ContentFrame.Width = 1024;
            _ContentFrame.Height = 640;
            PosicionaLeftTop(_ContentFrame, 0, 60);
            _ContentCanvas.Children.Add(_ContentFrame);


            //-- Botones de Control
            //-- Botón CONTROL derecha
            _ContentButtonMenu = new gsGridViewItemCommand();
            _ContentButtonMenu.OnButtonsGridItemsClick += _ContentButtonRight_OnButtonsGridItemsClick;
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
            PosicionaLeftTop(_ContentButtonMenu, 940, 680);
            _ContentCanvas.Children.Add(_ContentButtonMenu);

            //-- Botón AYUDA derecha
            _ContentButtonHelp = new gsGridViewItemCommand();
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
            _ContentButtonHelp.ItemCodigo = "0";
            _ContentButtonHelp.ItemImage = gsCore.Command_Help;
            _ContentButtonHelp.ItemText = gsLanguaje.GetLanguajeString("Ayuda");
            _ContentButtonHelp.EndInit();
            PosicionaLeftTop(_ContentButtonHelp, 120, 680);
            _ContentCanvas.Children.Add(_ContentButtonHelp);

            //-- Botón EXIT derecha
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

            //-- Botón KEYBOARD portada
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
            _ContentButtonKeyboard.GridViewMode = ButtonsGridModeEnum.Selection;
            _ContentButtonKeyboard.EndInit();
            PosicionaLeftTop(_ContentButtonKeyboard, 220, 680);
            _ContentCanvas.Children.Add(_ContentButtonKeyboard);

            //-- El botón del teclado estará pulsado si procede
            _ContentButtonKeyboard.ItemActive = cCore.GsaVK.Activated;

            //-- Creación del componente DateTime
            _ContentDateTime = new gsAbstractNotifierDateTime();
            _ContentDateTime.Left = 720;
            _ContentDateTime.Top = 4;
            _ContentDateTime.Width = 80;
            _ContentDateTime.Height = 40;
            _ContentDateTime.Parent = _ContentCanvas;
            _ContentDateTime.ParentWindow = this;
            _ContentDateTime.CreateComponent();

            //-- Creación del componente Version
            _ContentVersion = new gsAbstractNotifierVersion();
            _ContentVersion.Left = 875;
            _ContentVersion.Top = 37;
            _ContentVersion.Width = 140;
            _ContentVersion.Height = 20;
            _ContentVersion.Parent = _ContentCanvas;
            _ContentVersion.ParentWindow = this;
            _ContentVersion.CreateComponent();

            //-- La información de la versión
            _ContentVersion.SetValue(ConstructVersion());

            //-- gsVirtualKeyboard---
            //-- Me aseguro que con un evento siempre mantendré actualizado el estado del botón del teclado
            cCore.GsaVK.OnKeyboardActivatedChanged += new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);
            //----
        }

        /// <summary>
        /// Clicking the logo minimises the application's main window, not only this screen.
        /// </summary>
        void _ContentImageLogotipo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Builds text such as "Versión 2.3.41 R7" from the Major, Minor, Build and Revision
        /// numbers, with the word "Versión" taken from the current language.
        /// </summary>
        private string ConstructVersion()
        {
            string myResultado;

            myResultado = gsLanguaje.GetLanguajeString("Versión") + " ";
            Version myVersion = gsVersion.GetVersion();
            myResultado = myResultado + myVersion.Major.ToString() + "." + myVersion.Minor.ToString() + "." + myVersion.Build.ToString() + " R" + myVersion.Revision.ToString();

            return myResultado;
        }

        //*** Miselaneos
        private void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Run with None closes the open page, honouring its CanClose, before the screen tears
            // down. A page that refused to close keeps the screen open.
            Run((int)Fichas.None);
            if (this.PageActual != Fichas.None)
                return;

            //----
            AsistenteClose();
            //----
        }

        /// <summary>
        /// The owner window is disabled while the help window runs, so the screen behind it cannot
        /// be used until help is closed.
        /// </summary>
        private void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsAbstractHelpOnScreen myHOS = new gsAbstractHelpOnScreen(WindowOwner);
            myHOS.Caption = gsLanguaje.GetLanguajeString(this.HelpCaption);
            myHOS.Message = gsLanguaje.GetHelpString(this.HelpMessage);
            WindowOwner.IsEnabled = false;
            myHOS.Run();
            WindowOwner.IsEnabled = true;
        }

        private void _ContentButtonRight_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            Run((int)Fichas.Menu);
        }

        /// <summary>
        /// Opens the screen on the main menu. If no page is open yet, PageActual is None and
        /// nothing needs closing first.
        /// </summary>
        public void Run()
        {
            Run((int)Fichas.Menu);
        }

        /// <summary>
        /// The button and the keyboard manager are always set to the same new value, so their
        /// states match even if the device was turned off elsewhere.
        /// </summary>
        private void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            //-- Antes de nada, mantengo el estado del botón coherente con el estado del dispotivo
            if (_ContentButtonKeyboard.ItemActive == true)
            {
                //-- Me estoy asegurando que el gestor de teclado esté en el mismo estado
                //-- y que el dispositivo no haya sido cerrado por problemas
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
        /// The button state is only written when it differs from the keyboard state, so a change
        /// made from the button does not set the same value a second time.
        /// </summary>
        private void GsaVK_OnKeyboardActivatedChanged(bool activated)
        {
            if (_ContentButtonKeyboard.ItemActive != activated)
                _ContentButtonKeyboard.ItemActive = activated;
        }
        //**********************

        #region Público

        public void Run(int NumAsistente)
        {
            // Utilities run as one-shot actions and return at once: PageActual is left unchanged
            // and the current page is not closed, so after backup, restore, clear, reset, import
            // or export the same page stays on screen.
            switch ((Fichas)(NumAsistente))
            {
                case Fichas.UtBackup:
                    cUtilidades.DoBackup(WindowOwner);
                    return;
                case Fichas.UtRestore:
                    cUtilidades.DoRestore(WindowOwner);
                    return;
                case Fichas.UtBorrarVentas:
                    cUtilidades.DoClear(WindowOwner);
                    return;
                case Fichas.UtInicializar:
                    cUtilidades.DoReset(WindowOwner);
                    return;
                case Fichas.UtExportar:
                    pExportar pE = new pExportar(WindowOwner);
                    pE.BeginInit();
                    pE.Caption = gsLanguaje.GetLanguajeString("Exportación de Datos");
                    pE.Message = "";
                    pE.EndInit();
                    // The owner window is disabled around the modal dialog and enabled again when
                    // ShowDialog returns.
                    WindowOwner.IsEnabled = false;
                    pE.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    return;                    
                case Fichas.UtImportar:
                    pImportar pM = new pImportar(WindowOwner);
                    pM.BeginInit();
                    pM.Caption = gsLanguaje.GetLanguajeString("Importación de Datos");
                    pM.Message = "";
                    pM.EndInit();
                    WindowOwner.IsEnabled = false;
                    pM.ShowDialog();
                    WindowOwner.IsEnabled = true;
                    return;
            }

            //-- Provocamos el CanClose y el Close
            switch (this.PageActual)
            {
                case Fichas.Menu:
                    // The menu is only hidden, never closed or set to null, so cMEN is reused the
                    // next time Menu is requested.
                    cMEN.Visibility = Visibility.Collapsed;
                    break;
                case Fichas.FechaHora:
                    // The result of CanClose is ignored for the date and time page; it is always
                    // closed.
                    cFEC.CanClose();
                    cFEC.Close();
                    cFEC = null;
                    break;
                case Fichas.Divisas:
                    if (!cDIV.CanClose())
                        return;
                    cDIV.Close();
                    cDIV = null;
                    break;
                // Pages without a CanClose call, such as this one, are closed unconditionally when
                // another page is requested.
                case Fichas.Devices:
                    cDEV.Close();
                    cDEV = null;
                    break;
                case Fichas.Regiones:
                    if (!cRGN.CanClose())
                        return;
                    cRGN.Close();
                    cRGN = null;
                    break;
                case Fichas.Modelos:
                    if (!cMOD.CanClose())
                        return;
                    cMOD.Close();
                    cMOD = null;
                    break;
                case Fichas.DataInfoEmpresa:
                    if (!cDIE.CanClose())
                        return;
                    cDIE.Close();
                    cDIE = null;
                    break;
                case Fichas.Impuestos:
                    if (!cIMP.CanClose())
                        return;
                    cIMP.Close();
                    cIMP = null;
                    break;
                case Fichas.IvaSINO:
                    if (!cISN.CanClose())
                        return;
                    cISN.Close();
                    cISN = null;
                    break;
                case Fichas.Usuarios:
                    cUSR.Close();
                    cUSR = null;
                    break;
                case Fichas.Medios:
                    if (!cMED.CanClose())
                        return;
                    cMED.Close();
                    cMED = null;
                    break;
                case Fichas.Articulos:
                    cART.Close();
                    cART = null;
                    break;
                case Fichas.Tarifas:
                    if (!cTAR.CanClose())
                        return;
                    cTAR.Close();
                    cTAR = null;
                    break;
                case Fichas.TarifasWide:
                    if (!cTWI.CanClose())
                        return;
                    cTWI.Close();
                    cTWI = null;
                    break;
                case Fichas.DIFERENCIACIONESSINO:
                    if (!cPSN.CanClose())
                        return;
                    cPSN.Close();
                    cPSN = null;
                    break;
                case Fichas.Diferenciaciones:
                    cPRP.Close();
                    cPRP = null;
                    break;
                case Fichas.ZonasSINO:
                    if (!cZSN.CanClose())
                        return;
                    cZSN.Close();
                    cZSN = null;
                    break;
                case Fichas.Puestos:
                    cPUE.Close();
                    cPUE = null;
                    break;
                case Fichas.Descuentos:
                    cDES.Close();
                    cDES = null;
                    break;
                case Fichas.Clientes:
                    cCLI.Close();
                    cCLI = null;
                    break;
                case Fichas.Proveedores:
                    cPRO.Close();
                    cPRO = null;
                    break;
                case Fichas.CambiarPasswordAdmin:
                    cCAM.Close();
                    cCAM = null;
                    break;
                case Fichas.Propiedades:
                    cPROPI.Close();
                    cPROPI = null;
                    break;
                case Fichas.Parametros:
                    if (!cPARAM.CanClose())
                        return;
                    cPARAM.Close();
                    cPARAM = null;
                    break;
                case Fichas.Parametros1:
                    if (!cPARAM1.CanClose())
                        return;
                    cPARAM1.Close();
                    cPARAM1 = null;
                    break;
                case Fichas.GruposProduccion:
                    cGRUPO.Close();
                    cGRUPO = null;
                    break;
                case Fichas.Modificadores:
                    cMODIF.Close();
                    cMODIF = null;
                    break;
                case Fichas.Packs:
                    cPACKS.Close();
                    cPACKS = null;
                    break;
                case Fichas.ConfigNano:
                    cCNANO.Close();
                    cCNANO = null;
                    break;
            }

            //--
            switch ((Fichas)(NumAsistente))
            {
                case Fichas.Idioma:
                    // The language page disables both Exit and Menu. The only way back is
                    // pI_OnLanguageClick, which always returns to the menu.
                    SetButtonsNavigation(false, false);
                    pAsistentePage pPI = new pAsistentePage();
                    pPI.BeginInit();
                    pPI.Caption = gsLanguaje.GetLanguajeString("Selección del IDIOMA");
                    pPI.FrameOwner = this._ContentFrame;
                    pPI.EndInit();
                    //--
                    String xIdioma = gsConfigData.GetConfig("CAJA", "IDIOMA");
                    pI = new pIdioma(true);
                    pI.OnLanguageClick += new pIdioma.LanguageClick(pI_OnLanguageClick);
                    pI.WindowOwner = this.WindowOwner;
                    pI.CanvasOwner = this._ContentFrame;
                    pI.BeginInit();
                    pI.EndInit();
                    try
                    {
                        pI.SetIdioma(Convert.ToInt16(xIdioma));
                    }
                    catch
                    {
                    }

                    // The frame is cleared first so only the caption page and the language
                    // selector are shown; the caption page is added first, so the selector is
                    // drawn above it.
                    _ContentFrame.Children.Clear();
                    _ContentFrame.Children.Add(pPI);
                    _ContentFrame.Children.Add(pI);
                    break;
                case Fichas.Menu:
                    // On the menu, Exit is enabled and the Menu button is disabled; on every
                    // editor page this is the other way round.
                    SetButtonsNavigation(true, false);
                    // The menu is built once, with CreateLayout, on the first visit only. Later
                    // visits put its pAP element back into the cleared frame and call
                    // ReconfigureActions instead of rebuilding.
                    if (cMEN == null)
                    {
                        cMEN = new cMenu(_ContentFrame);
                        cMEN.OnMenuItemClick += new cMenu.MenuItemClickHandler(cMEN_OnMenuItemClick);
                        cMEN.WindowParent = this.WindowOwner;
                        //--
                        HelpCaption = cMEN.HelpCaption;
                        HelpMessage = cMEN.HelpMessage;
                        //--
                        cMEN.CreateLayout("main");
                        cMEN.UpdateLayout();
                    }
                    else
                    {
                        _ContentFrame.Children.Clear();
                        _ContentFrame.Children.Add(cMEN.pAP);
                        cMEN.ReconfigureActions();
                        //--
                        HelpCaption = cMEN.HelpCaption;
                        HelpMessage = cMEN.HelpMessage;
                        //--
                        cMEN.Visibility = Visibility.Visible;
                    }
                    break;
                case Fichas.FechaHora:
                    SetButtonsNavigation(false, true);
                    cFEC = new cDateTime(_ContentFrame);
                    cFEC.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cFEC.HelpCaption;
                    HelpMessage = cFEC.HelpMessage;
                    //--
                    cFEC.CreateLayout("main");
                    break;
                case Fichas.Regiones:
                    SetButtonsNavigation(false, true);
                    cRGN = new cRegiones(_ContentFrame);
                    cRGN.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cRGN.HelpCaption;
                    HelpMessage = cRGN.HelpMessage;
                    //--
                    cRGN.CreateLayout("main");
                    break;
                case Fichas.Modelos:
                    SetButtonsNavigation(false, true);
                    cMOD = new cModelos(_ContentFrame);
                    cMOD.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cMOD.HelpCaption;
                    HelpMessage = cMOD.HelpMessage;
                    //--
                    cMOD.CreateLayout("main");
                    break;
                case Fichas.Divisas:
                    SetButtonsNavigation(false, true);
                    cDIV = new cDivisas(_ContentFrame);
                    cDIV.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cDIV.HelpCaption;
                    HelpMessage = cDIV.HelpMessage;
                    //--
                    cDIV.CreateLayout("main");
                    break;
                case Fichas.Devices:
                    SetButtonsNavigation(false, true);
                    cDEV = new cDevices(_ContentFrame);
                    cDEV.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cDEV.HelpCaption;
                    HelpMessage = cDEV.HelpMessage;
                    //--
                    cDEV.CreateLayout("main");
                    break;
                case Fichas.DataInfoEmpresa:
                    SetButtonsNavigation(false, true);
                    cDIE = new cDataInfoEmpresa(_ContentFrame);
                    cDIE.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cDIE.HelpCaption;
                    HelpMessage = cDIE.HelpMessage;
                    //--
                    cDIE.CreateLayout("main");
                    break;
                case Fichas.Impuestos:
                    SetButtonsNavigation(false, true);
                    cIMP = new cImpuestos(_ContentFrame);
                    cIMP.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cIMP.HelpCaption;
                    HelpMessage = cIMP.HelpMessage;
                    //--
                    cIMP.CreateLayout("main");
                    break;
                case Fichas.IvaSINO:
                    SetButtonsNavigation(false, true);
                    cISN = new cIvaSINO(_ContentFrame);
                    cISN.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cISN.HelpCaption;
                    HelpMessage = cISN.HelpMessage;
                    //--
                    cISN.CreateLayout("main");
                    break;
                case Fichas.Usuarios:
                    SetButtonsNavigation(false, true);
                    cUSR = new cUsuarios(_ContentFrame);
                    cUSR.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cUSR.HelpCaption;
                    HelpMessage = cUSR.HelpMessage;
                    //--
                    cUSR.CreateLayout("main");
                    break;
                case Fichas.Medios:
                    SetButtonsNavigation(false, true);
                    cMED = new cMediosPago(_ContentFrame);
                    cMED.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cMED.HelpCaption;
                    HelpMessage = cMED.HelpMessage;
                    //--
                    cMED.CreateLayout("main");
                    break;
                case Fichas.Articulos:
                    SetButtonsNavigation(false, true);
                    cART = new cArticulos(_ContentFrame);
                    cART.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cART.HelpCaption;
                    HelpMessage = cART.HelpMessage;
                    //--
                    cART.CreateLayout("main");
                    break;
                case Fichas.Tarifas:
                    SetButtonsNavigation(false, true);
                    cTAR = new cTarifas(_ContentFrame);
                    cTAR.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cTAR.HelpCaption;
                    HelpMessage = cTAR.HelpMessage;
                    //--
                    cTAR.CreateLayout("main");
                    break;
                case Fichas.TarifasWide:
                    SetButtonsNavigation(false, true);
                    cTWI = new cTarifasWide(_ContentFrame);
                    cTWI.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cTWI.HelpCaption;
                    HelpMessage = cTWI.HelpMessage;
                    //--
                    cTWI.CreateLayout("main");
                    break;
                case Fichas.DIFERENCIACIONESSINO:
                    SetButtonsNavigation(false, true);
                    cPSN = new cDIFERENCIACIONESSINO(_ContentFrame);
                    cPSN.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPSN.HelpCaption;
                    HelpMessage = cPSN.HelpMessage;
                    //--
                    cPSN.CreateLayout("main");
                    break;
                case Fichas.Diferenciaciones:
                    SetButtonsNavigation(false, true);
                    cPRP = new cDiferenciaciones(_ContentFrame);
                    cPRP.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPRP.HelpCaption;
                    HelpMessage = cPRP.HelpMessage;
                    //--
                    cPRP.CreateLayout("main");
                    break;
                case Fichas.ZonasSINO:
                    SetButtonsNavigation(false, true);
                    cZSN = new cZonasSINO(_ContentFrame);
                    cZSN.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cZSN.HelpCaption;
                    HelpMessage = cZSN.HelpMessage;
                    //--
                    cZSN.CreateLayout("main");
                    break;
                case Fichas.Puestos:
                    SetButtonsNavigation(false, true);
                    cPUE = new cPuestos(_ContentFrame);
                    cPUE.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPUE.HelpCaption;
                    HelpMessage = cPUE.HelpMessage;
                    //--
                    cPUE.CreateLayout("main");
                    break;
                case Fichas.Descuentos:
                    SetButtonsNavigation(false, true);
                    cDES = new cDescuentos(_ContentFrame);
                    cDES.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cDES.HelpCaption;
                    HelpMessage = cDES.HelpMessage;
                    //--
                    cDES.CreateLayout("main");
                    break;
                case Fichas.Clientes:
                    SetButtonsNavigation(false, true);
                    cCLI = new cClientes(_ContentFrame);
                    cCLI.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cCLI.HelpCaption;
                    HelpMessage = cCLI.HelpMessage;
                    //--
                    cCLI.CreateLayout("main");
                    break;
                case Fichas.Proveedores:
                    SetButtonsNavigation(false, true);
                    cPRO = new cProveedores(_ContentFrame);
                    cPRO.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPRO.HelpCaption;
                    HelpMessage = cPRO.HelpMessage;
                    //--
                    cPRO.CreateLayout("main");
                    break;
                case Fichas.CambiarPasswordAdmin:
                    SetButtonsNavigation(false, true);
                    cCAM = new cCambiarPasswordAdmin(_ContentFrame);
                    cCAM.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cCAM.HelpCaption;
                    HelpMessage = cCAM.HelpMessage;
                    //--
                    cCAM.CreateLayout("main");
                    break;
                case Fichas.Propiedades:
                    SetButtonsNavigation(false, true);
                    cPROPI = new cPropiedades(_ContentFrame);
                    cPROPI.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPROPI.HelpCaption;
                    HelpMessage = cPROPI.HelpMessage;
                    //--
                    cPROPI.CreateLayout("main");
                    break;
                case Fichas.Parametros:
                    SetButtonsNavigation(false, true);
                    cPARAM = new cParametros(_ContentFrame);
                    cPARAM.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPARAM.HelpCaption;
                    HelpMessage = cPARAM.HelpMessage;
                    //--
                    cPARAM.CreateLayout("main");
                    break;
                case Fichas.Parametros1:
                    SetButtonsNavigation(false, true);
                    cPARAM1 = new cParametros1(_ContentFrame);
                    cPARAM1.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPARAM1.HelpCaption;
                    HelpMessage = cPARAM1.HelpMessage;
                    //--
                    cPARAM1.CreateLayout("main");
                    break;
                case Fichas.GruposProduccion:
                    SetButtonsNavigation(false, true);
                    cGRUPO = new cGruposProduccion(_ContentFrame);
                    cGRUPO.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cGRUPO.HelpCaption;
                    HelpMessage = cGRUPO.HelpMessage;
                    //--
                    cGRUPO.CreateLayout("main");
                    break;
                case Fichas.Modificadores:
                    SetButtonsNavigation(false, true);
                    cMODIF = new cModificadores(_ContentFrame);
                    cMODIF.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cMODIF.HelpCaption;
                    HelpMessage = cMODIF.HelpMessage;
                    //--
                    cMODIF.CreateLayout("main");
                    break;
                case Fichas.Packs:
                    SetButtonsNavigation(false, true);
                    cPACKS = new cPacks(_ContentFrame);
                    cPACKS.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cPACKS.HelpCaption;
                    HelpMessage = cPACKS.HelpMessage;
                    //--
                    cPACKS.CreateLayout("main");
                    break;
                case Fichas.ConfigNano:
                    SetButtonsNavigation(false, true);
                    cCNANO = new cConfigNano(_ContentFrame);
                    cCNANO.WindowParent = this.WindowOwner;
                    //--
                    HelpCaption = cCNANO.HelpCaption;
                    HelpMessage = cCNANO.HelpMessage;
                    //--
                    cCNANO.CreateLayout("main");
                    break;
            }

            // PageActual records the page just opened, so the next call knows which one to close.
            // For Fichas.None it becomes None, so no page is closed on a later call.
            this.PageActual = (Fichas)(NumAsistente);
        }

        #endregion

        #region Eventos

        protected void pI_OnLanguageClick(object sender, int Value)
        {
            // A value of -1 means no language was chosen: nothing is saved, and the menu is shown
            // anyway.
            if (Value != -1)
            {
                // The new language is only saved to the configuration; the texts already on screen
                // keep their current language until the program restarts.
                gsConfigData.SetConfig("CAJA", "IDIOMA", Value.ToString());
                gsAbstractMessage myMessage = new gsAbstractMessage(this.WindowOwner);
                myMessage.Kind = gsMessage.MensajeKind.Information;
                myMessage.Message = gsLanguaje.GetLanguajeString("El cambio de idioma no será efectivo hasta que no reinicie el programa.");
                myMessage.StackTrace = "";
                myMessage.Run(this);
            }
            Run((int)Fichas.Menu);
        }

        private void cMEN_OnMenuItemClick(object sender, string ButtonCodigo)
        {
            // Menu item codes must be the numeric value of a Fichas member. Convert.ToInt16 throws
            // on a code that is not a number or does not fit in a short.
            Run(Convert.ToInt16(ButtonCodigo));
        }

        #endregion

        #region SetButtonsNavigation

        /// <summary>
        /// Each button's selected look and its enabled state are set to the same value, so a
        /// disabled button also looks unselected.
        /// </summary>
        private void SetButtonsNavigation(bool ExitButton, bool MenuButton)
        {
            _ContentButtonExit.ItemSelected = ExitButton;
            _ContentButtonExit.IsEnabled = ExitButton;
            _ContentButtonMenu.ItemSelected = MenuButton;
            _ContentButtonMenu.IsEnabled = MenuButton;
        }

        #endregion

        #region Eventos

        public delegate void AsistenteCloseHandler();
        public event AsistenteCloseHandler OnAsistenteClose;
        #endregion

        #region AsistenteClose

        void AsistenteClose()
        {
            // The handler is removed so the shared keyboard manager in cCore no longer refers to
            // this screen once it closes. Without it, later keyboard changes would reach the
            // button field, which is set to null below.
            cCore.GsaVK.OnKeyboardActivatedChanged -= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

            _ContentButtonExit = null;
            _ContentButtonHelp = null;
            _ContentButtonKeyboard = null;
            _ContentButtonMenu = null;
            _ContentDateTime = null;
            _ContentImageLogotipo = null;
            _ContentVersion = null;

            // OnAsistenteClose is raised last, after the event handler is removed and the fields
            // are cleared.
            if (OnAsistenteClose != null)
                OnAsistenteClose();
        }
        #endregion

        /// <summary>
        /// Menu items send these values as numeric text. Idioma and None are negative so they
        /// cannot clash with menu entries numbered from 0. The values after Menu are set by their
        /// order, so inserting or reordering members changes the codes the menu must send.
        /// </summary>
        public enum Fichas
        {
            Idioma = -2,
            None = -1,
            Menu = 0,
            FechaHora,
            Regiones,
            Modelos,
            Divisas,
            Devices,
            DataInfoEmpresa,
            Impuestos,
            IvaSINO,
            Usuarios,
            Medios,
            DIFERENCIACIONESSINO,
            Diferenciaciones,
            Articulos,
            Tarifas,
            Puestos,
            Descuentos,
            Clientes,
            Proveedores,
            TarifasWide,
            ZonasSINO,
            UtBackup,
            UtRestore,
            UtBorrarVentas,
            UtInicializar,
            UtImportar,
            UtExportar,
            CambiarPasswordAdmin,
            Propiedades,
            Parametros,
            Parametros1,
            GruposProduccion,
            Modificadores,
            Packs,
            ConfigNano,
        }
    }
}
