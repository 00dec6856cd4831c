/*
 * Drives the payment window. It builds a fixed layout of logo, clock, version label, command
 * buttons and a print switch, then swaps child pages into one shared frame as the user moves
 * between plain payment, splitting a ticket and paying the split-off part. Run(int) is where pages
 * change: it first hides or closes the page being left, then creates or reshows the next, and the
 * toolbar handlers branch on PageActual to send each press to whichever child page is live.
 * TicketActual and TicketNuevo carry the original and split-off tickets between pages.
 * AsistenteClose releases devices through cCOB, unhooks the keyboard event and raises
 * OnAsistenteClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using pellaVo.WPF;
using pellaVo;
using pellaVo.Persistence;
using pellaVo.Abstract;
using System.Windows.Threading;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Nano;
using System.Diagnostics;
using gsCore = pellaVo.WPF.gsCore;
using gsResourceManager = pellaVo.WPF.gsResourceManager;

namespace EVTEREL
{
    /// <summary>
    /// Ventana de cobro
    /// </summary>
    partial class pCobro : pMaster
    {
        /// <summary>
        /// Copied into cCOB each time Run enters the payment page, and read by SetButtonsNavigation
        /// to decide whether Fraccionar and Proforma are offered; the split-payment page is always
        /// given false instead.
        /// </summary>
        public bool IsRecobro = false;

        /// <summary>
        /// Overwritten from the child page each time Run shows one, and read by the help button, so
        /// the help shown always belongs to the page displayed last.
        /// </summary>
        protected string HelpCaption = "";
        protected string HelpMessage = "";

        /// <summary>
        /// These user values are copied into cCOB and cSEPCOB every time Run enters their pages, so
        /// a value changed after a page was built takes effect on that page's next entry.
        /// </summary>
        private string codigo_Usuario = "";
        public string Codigo_Usuario
        {
            get { return codigo_Usuario; }
            set { codigo_Usuario = value;  }
        }

        private string nombre_Usuario = "";
        public string Nombre_Usuario
        {
            get { return nombre_Usuario; }
            set { nombre_Usuario = value; }
        }

        /// <summary>
        /// InitializeLayout reads this once to pick the background, so it must be set before
        /// EndInit for the training background to appear.
        /// </summary>
        private bool training_Usuario = false;
        public bool Training_Usuario
        {
            get { return training_Usuario; }
            set { training_Usuario = value; }
        }

        private byte[] foto_Usuario = null;
        public byte[] Foto_Usuario
        {
            get { return foto_Usuario; }
            set { foto_Usuario = value; }
        }

        /// <summary>
        /// The ticket being paid; Fraccionar records its diner count, the split page works on it,
        /// and after a split it holds the part that remains.
        /// </summary>
        protected gsTicket ticketActual = null;
        public gsTicket TicketActual
        {
               get {

                            return ticketActual;
                  }
             // The ticket is pushed to cCOB only when the new value differs and cCOB already
             // exists; when cCOB is built later, Run copies the ticket across on entering the
             // payment page.
             set {

                              if (this.ticketActual != value)
                              {
                                      this.ticketActual = value;

                                      if (cCOB != null)
                                      {
                                            cCOB.TicketActual = this.TicketActual;
                                      }
                            }
             }
        }
        /// <summary>
        /// The part split off by the split page. Finalizar or Proforma on that page copy it from
        /// cSEP, Run hands it to the split-payment page, and it is cleared once that page finishes.
        /// </summary>
        protected gsTicket TicketNuevo = null;

        /// <summary>
        /// Run(int) receives these as integers; None has no page, so switching to it only hides or
        /// closes the page currently showing.
        /// </summary>
        public enum Fichas
        {
            None = -1,
            Cobro = 0,
            Separar = 1,
            CobroSeparado = 2
        }

        /// <summary>
        /// Assigned at the very end of Run, so while Run executes it still names the page being
        /// left, which is how the teardown switch knows what to hide or close.
        /// </summary>
        public Fichas PageActual = Fichas.None;

        public Image _ContentImageLogotipo;
        /// <summary>
        /// Passed to the constructor of every child page, so all pages draw into this one canvas in
        /// turn.
        /// </summary>
        public Canvas _ContentFrame;
        public gsGridViewItemCommand _ContentButtonHelp;
        public gsGridViewItemCommand _ContentButtonExit;
        public gsGridViewItemCommand _ContentButtonKeyboard;
        public gsAbstractNotifierDateTime _ContentDateTime;
        public gsAbstractNotifierVersion _ContentVersion;
        public gsGridViewItemCommandV2 _ContentButtonDescuento;
        public gsGridViewItemCommandV2 _ContentButtonCliente;
        public gsGridViewItemCommandV2 _ContentButtonFraccionar;
        public gsGridViewItemCommandV2 _ContentButtonAbrirCajon;
        public gsGridViewItemCommandV2 _ContentButtonContinuar;
        public gsGridViewItemCommandV2 _ContentButtonFinalizar;
        public gsGridViewItemCommandV2 _ContentButtonProforma;
        public gsAbstractEditSwitch _ContentButtonImprimirSINO;

        /// <summary>
        /// cCOB lives across page switches and is only hidden; cSEP and cSEPCOB are created on
        /// entry to their pages and closed and set to null on exit, so they are null whenever their
        /// page is not showing.
        /// </summary>
        public cCobro cCOB;
        public cCobro_DividirTicket cSEP;
        public cCobro cSEPCOB;

        /// <summary>
        /// Finaliza la inicialización y crea el contenido de la ventana
        /// </summary>
        public override void EndInit()
        {
            // The base initialisation finishes before the layout is built; user values such as
            // Training_Usuario must already be set by then.
            base.EndInit();

            this.InitializeLayout();
        }

        /// <summary>
        /// Crea el contenido de la ventana
        /// </summary>
        protected void InitializeLayout()
        {
            // Training users get a different canvas background so the session is visibly not a
            // live one.
            if (this.Training_Usuario)
            {
                this._ContentCanvas.Background = new ImageBrush(cCore.BackgroundTraining);
            }

            this._ContentImageLogotipo = new Image();

            RenderOptions.SetBitmapScalingMode(this._ContentImageLogotipo, BitmapScalingMode.HighQuality);

            // Logo by server and version: _Server 0 with _Version 0 gives LogotipoPrincipal,
            // _Server 0 with _Version 1 gives LogotipoPrincipal_P, and _Server 1 gives
            // LogotipoPrincipal_S whatever the version; any other combination leaves the image
            // with no source.
            switch (cCore._Server)
            {
                case 0:                    
                    switch (cCore._Version)
                    {
                        case 0:
                            this._ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(global::EVTEREL.Properties.Resources.LogotipoPrincipal);
                            break;
                        case 1:
                            this._ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(global::EVTEREL.Properties.Resources.LogotipoPrincipal_P);
                            break;
                    }
                    break;
                case 1:
                    this._ContentImageLogotipo.Source = gsResourceManager.getResourceBitmapSourceByBitmap(global::EVTEREL.Properties.Resources.LogotipoPrincipal_S);
                    break;
            }

            // The child-page area is 1024 by 640 and placed 60 down, below the row of action
            // buttons at the top.
            this._ContentFrame = new Canvas();
            this._ContentFrame.Width = 1024;
            this._ContentFrame.Height = 640;

            this.PosicionaLeftTop(this._ContentImageLogotipo, 814, 10);
            this._ContentCanvas.Children.Add(this._ContentImageLogotipo);

            this.PosicionaLeftTop(this._ContentFrame, 0, 60);
            this._ContentCanvas.Children.Add(this._ContentFrame);

            #region "Línea de comandos"
            // The three command buttons (Volver, Ayuda, Teclado) share one transparent style and
            // sit along the bottom at y 680, at x 20, 120 and 220.
            _ContentButtonHelp = new gsGridViewItemCommand();
            _ContentButtonHelp.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonHelp_OnButtonsGridItemsClick);

            _ContentButtonHelp.BeginInit();
            _ContentButtonHelp.Width = 64;
            _ContentButtonHelp.Height = 80;
            _ContentButtonHelp.ItemSelected = true;
            _ContentButtonHelp.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonHelp.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonHelp.ElementBorderCornerRadius = new CornerRadius(0.0);
            _ContentButtonHelp.ElementBorderPadding = new Thickness(0);
            _ContentButtonHelp.ElementBorderThickness = new Thickness(0);
            _ContentButtonHelp.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonHelp.ItemCodigo = "0";
            _ContentButtonHelp.ItemImage = gsCore.Command_Help;
            _ContentButtonHelp.ItemText = gsLanguaje.GetLanguajeString("Ayuda");
            _ContentButtonHelp.EndInit();

            this.PosicionaLeftTop(this._ContentButtonHelp, 120, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonHelp);

            _ContentButtonExit = new gsGridViewItemCommand();
            _ContentButtonExit.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonExit_OnButtonsGridItemsClick);

            _ContentButtonExit.BeginInit();
            _ContentButtonExit.Width = 64;
            _ContentButtonExit.Height = 80;
            _ContentButtonExit.ItemSelected = true;
            _ContentButtonExit.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonExit.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonExit.ElementBorderCornerRadius = new CornerRadius(0.0);
            _ContentButtonExit.ElementBorderPadding = new Thickness(0);
            _ContentButtonExit.ElementBorderThickness = new Thickness(0);
            _ContentButtonExit.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonExit.ItemCodigo = "0";
            _ContentButtonExit.ItemImage = gsCore.Command_Exit;
            _ContentButtonExit.ItemText = gsLanguaje.GetLanguajeString("Volver");
            _ContentButtonExit.EndInit();

            this.PosicionaLeftTop(this._ContentButtonExit, 20, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonExit);

            // The exit button starts disabled, and SetButtonsNavigation disables it again on every
            // page switch.
            this._ContentButtonExit.IsEnabled = false;

            this._ContentButtonKeyboard = new gsGridViewItemCommand();
            this._ContentButtonKeyboard.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonTeclado_OnButtonsGridItemsClick);

            this._ContentButtonKeyboard.BeginInit();
            this._ContentButtonKeyboard.Width = 64;
            this._ContentButtonKeyboard.Height = 80;
            this._ContentButtonKeyboard.ItemSelected = true;
            this._ContentButtonKeyboard.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonKeyboard.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonKeyboard.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonKeyboard.ElementBorderPadding = new Thickness(0);
            this._ContentButtonKeyboard.ElementBorderThickness = new Thickness(0);
            this._ContentButtonKeyboard.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonKeyboard.ItemCodigo = "0";
            this._ContentButtonKeyboard.ItemImage = gsCore.Command_Keyboard;
            this._ContentButtonKeyboard.ItemText = gsLanguaje.GetLanguajeString("Teclado");
            // Selection mode lets the button show an on/off state through ItemActive, which is
            // used below to mirror the on-screen keyboard.
            this._ContentButtonKeyboard.GridViewMode = pellaVo.gsEnum.ButtonsGridModeEnum.Selection;
            this._ContentButtonKeyboard.EndInit();

            this.PosicionaLeftTop(this._ContentButtonKeyboard, 220, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonKeyboard);
            // Starts in step with the global on-screen keyboard; the OnKeyboardActivatedChanged
            // subscription below keeps it in step afterwards.
            this._ContentButtonKeyboard.ItemActive = cCore.GsaVK.Activated;
            #endregion

            #region "Piepagina"
            // The clock and version notifiers are placed through their own Left and Top values and
            // attached to the canvas by CreateComponent, not through PosicionaLeftTop.
            this._ContentDateTime = new gsAbstractNotifierDateTime();
            this._ContentDateTime.Left = 720;
            this._ContentDateTime.Top = 4;
            this._ContentDateTime.Width = 80;
            this._ContentDateTime.Height = 40;
            this._ContentDateTime.Parent = this._ContentCanvas;
            this._ContentDateTime.ParentWindow = this;
            this._ContentDateTime.CreateComponent();

            this._ContentVersion = new gsAbstractNotifierVersion();
            this._ContentVersion.Left = 875;
            this._ContentVersion.Top = 37;
            this._ContentVersion.Width = 140;
            this._ContentVersion.Height = 20;
            this._ContentVersion.Parent = this._ContentCanvas;
            this._ContentVersion.ParentWindow = this;
            this._ContentVersion.CreateComponent();
            // Shows text such as "Versión 2.3.1 R45", built by ConstructVersion.
            this._ContentVersion.SetValue(this.ConstructVersion());

            // The keyboard object is shared through cCore, so this subscription outlives the
            // window unless AsistenteClose removes it.
            cCore.GsaVK.OnKeyboardActivatedChanged += new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);
            #endregion

            #region "Botones"
            // The action buttons form a row at y 0 spaced 100 apart: Fraccionar 10, Descuento 110,
            // Cliente 210, Cajón 310, Continuar 410, Proforma 510, Finalizar 610. Which of them
            // are enabled, and the labels of Continuar and Finalizar, are set per page by
            // SetButtonsNavigation.
            this._ContentButtonFraccionar = new gsGridViewItemCommandV2();
            this._ContentButtonFraccionar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonFraccionar_OnButtonsGridItemsClick);

            this._ContentButtonFraccionar.BeginInit();
            this._ContentButtonFraccionar.Width = 90;
            this._ContentButtonFraccionar.Height = 60;
            this._ContentButtonFraccionar.ItemSelected = false;
            this._ContentButtonFraccionar.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonFraccionar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonFraccionar.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonFraccionar.ElementBorderPadding = new Thickness(0);
            this._ContentButtonFraccionar.ElementBorderThickness = new Thickness(0);
            this._ContentButtonFraccionar.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonFraccionar.ItemCodigo = "0";
            this._ContentButtonFraccionar.ItemImage = gsCore.Command_DividirTicket;
            this._ContentButtonFraccionar.ItemText = gsLanguaje.GetLanguajeString("Fraccionar");
            this._ContentButtonFraccionar.EndInit();

            this.PosicionaLeftTop(this._ContentButtonFraccionar, 10, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonFraccionar);

            this._ContentButtonDescuento = new gsGridViewItemCommandV2();
            this._ContentButtonDescuento.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonDescuento_OnButtonsGridItemsClick);

            this._ContentButtonDescuento.BeginInit();
            this._ContentButtonDescuento.Width = 90;
            this._ContentButtonDescuento.Height = 60;
            this._ContentButtonDescuento.ItemSelected = false;
            this._ContentButtonDescuento.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonDescuento.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonDescuento.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonDescuento.ElementBorderPadding = new Thickness(0);
            this._ContentButtonDescuento.ElementBorderThickness = new Thickness(0);
            this._ContentButtonDescuento.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonDescuento.ItemCodigo = "0";
            this._ContentButtonDescuento.ItemImage = gsCore.Command_Descuentos;
            this._ContentButtonDescuento.ItemText = gsLanguaje.GetLanguajeString("Descuento");
            this._ContentButtonDescuento.EndInit();

            this.PosicionaLeftTop(this._ContentButtonDescuento, 110, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonDescuento);

            this._ContentButtonCliente = new gsGridViewItemCommandV2();
            this._ContentButtonCliente.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonCliente_OnButtonsGridItemsClick);

            this._ContentButtonCliente.BeginInit();
            this._ContentButtonCliente.Width = 90;
            this._ContentButtonCliente.Height = 60;
            this._ContentButtonCliente.ItemSelected = false;
            this._ContentButtonCliente.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonCliente.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonCliente.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonCliente.ElementBorderPadding = new Thickness(0);
            this._ContentButtonCliente.ElementBorderThickness = new Thickness(0);
            this._ContentButtonCliente.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonCliente.ItemCodigo = "0";
            this._ContentButtonCliente.ItemImage = gsCore.Command_Clientes;
            this._ContentButtonCliente.ItemText = gsLanguaje.GetLanguajeString("Cliente");
            this._ContentButtonCliente.EndInit();

            this.PosicionaLeftTop(this._ContentButtonCliente, 210, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonCliente);

            this._ContentButtonAbrirCajon = new gsGridViewItemCommandV2();
            this._ContentButtonAbrirCajon.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonAbrirCajon_OnButtonsGridItemsClick);

            this._ContentButtonAbrirCajon.BeginInit();
            this._ContentButtonAbrirCajon.Width = 90;
            this._ContentButtonAbrirCajon.Height = 60;
            this._ContentButtonAbrirCajon.ItemSelected = false;
            this._ContentButtonAbrirCajon.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonAbrirCajon.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonAbrirCajon.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonAbrirCajon.ElementBorderPadding = new Thickness(0);
            this._ContentButtonAbrirCajon.ElementBorderThickness = new Thickness(0);
            this._ContentButtonAbrirCajon.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonAbrirCajon.ItemCodigo = "0";
            this._ContentButtonAbrirCajon.ItemImage = gsCore.Command_AbrirCajon;
            this._ContentButtonAbrirCajon.ItemText = gsLanguaje.GetLanguajeString("Cajón");
            this._ContentButtonAbrirCajon.EndInit();

            this.PosicionaLeftTop(this._ContentButtonAbrirCajon, 310, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonAbrirCajon);

            this._ContentButtonContinuar = new gsGridViewItemCommandV2();
            this._ContentButtonContinuar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonContinuar_OnButtonsGridItemsClick);

            this._ContentButtonContinuar.BeginInit();
            this._ContentButtonContinuar.Width = 90;
            this._ContentButtonContinuar.Height = 60;
            this._ContentButtonContinuar.ItemSelected = false;
            this._ContentButtonContinuar.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonContinuar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonContinuar.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonContinuar.ElementBorderPadding = new Thickness(0);
            this._ContentButtonContinuar.ElementBorderThickness = new Thickness(0);
            this._ContentButtonContinuar.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonContinuar.ItemCodigo = "0";
            this._ContentButtonContinuar.ItemImage = gsCore.Command_Continuar;
            this._ContentButtonContinuar.ItemText = gsLanguaje.GetLanguajeString("Continuar");
            this._ContentButtonContinuar.EndInit();

            this.PosicionaLeftTop(this._ContentButtonContinuar, 410, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonContinuar);

            this._ContentButtonFinalizar = new gsGridViewItemCommandV2();
            this._ContentButtonFinalizar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonFinalizar_OnButtonsGridItemsClick);

            this._ContentButtonFinalizar.BeginInit();
            this._ContentButtonFinalizar.Width = 90;
            this._ContentButtonFinalizar.Height = 60;
            this._ContentButtonFinalizar.ItemSelected = false;
            this._ContentButtonFinalizar.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonFinalizar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonFinalizar.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonFinalizar.ElementBorderPadding = new Thickness(0);
            this._ContentButtonFinalizar.ElementBorderThickness = new Thickness(0);
            this._ContentButtonFinalizar.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonFinalizar.ItemCodigo = "0";
            this._ContentButtonFinalizar.ItemImage = gsCore.Command_Finalizar;
            this._ContentButtonFinalizar.ItemText = gsLanguaje.GetLanguajeString("Finalizar");
            this._ContentButtonFinalizar.EndInit();

            this.PosicionaLeftTop(this._ContentButtonFinalizar, 610, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonFinalizar);

            this._ContentButtonProforma = new gsGridViewItemCommandV2();
            this._ContentButtonProforma.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButtonProforma_OnButtonsGridItemsClick);

            this._ContentButtonProforma.BeginInit();
            this._ContentButtonProforma.Width = 90;
            this._ContentButtonProforma.Height = 60;
            this._ContentButtonProforma.ItemSelected = false;
            this._ContentButtonProforma.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonProforma.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonProforma.ElementBorderCornerRadius = new CornerRadius(0.0);
            this._ContentButtonProforma.ElementBorderPadding = new Thickness(0);
            this._ContentButtonProforma.ElementBorderThickness = new Thickness(0);
            this._ContentButtonProforma.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            this._ContentButtonProforma.ItemCodigo = "0";
            this._ContentButtonProforma.ItemImage = gsCore.Command_Proforma;
            this._ContentButtonProforma.ItemText = gsLanguaje.GetLanguajeString("Proforma");
            this._ContentButtonProforma.EndInit();

            this.PosicionaLeftTop(this._ContentButtonProforma, 510, 0);
            this._ContentCanvas.Children.Add(this._ContentButtonProforma);

            #endregion

            #region "Botón de impresión"
            // The print switch holds "S" or "N"; LoadDefaultValues sets its first value from
            // configuration and the click handler writes every change back.
            this._ContentButtonImprimirSINO = new gsAbstractEditSwitch();
            this._ContentButtonImprimirSINO.Top = 690;
            this._ContentButtonImprimirSINO.Left = 859;
            this._ContentButtonImprimirSINO.Width = 140;
            this._ContentButtonImprimirSINO.Height = 44;
            this._ContentButtonImprimirSINO.Parent = this._ContentCanvas;
            this._ContentButtonImprimirSINO.OnAbstractSwitchClick += new gsAbstractEditSwitch.AbstractEditSwitchClickHandler(_ContentButtonImprimirSINO_OnAbstractSwitchClick);
            this._ContentButtonImprimirSINO.ValueYes = "S";
            this._ContentButtonImprimirSINO.ValueNo = "N";
            this._ContentButtonImprimirSINO.TextYes = "Imp. Activa";
            this._ContentButtonImprimirSINO.TextNo = "Imp. Inactiva";
            this._ContentButtonImprimirSINO.CreateComponent();
            #endregion

            // All three handlers send focus back to cCOB so the payment page keeps receiving
            // input.
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(pCobro_PreviewKeyDown);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(pCobro_KeyDown);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(pCobro_IsEnabledChanged);

            // Runs last because it sets the print switch, which must already be created above.
            this.LoadDefaultValues();
        }

        /// <summary>
        /// On the payment page, success clears the ticket and closes the window; on the split page
        /// (labelled "Cobrar") it checks both halves before opening split payment; on split
        /// payment, success returns to the payment page with the remaining ticket.
        /// </summary>
        private void _ContentButtonFinalizar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (this.PageActual)
            {
                case Fichas.Cobro:
                    if (this.cCOB != null && this.cCOB.Finalizar(null))
                    {
                        // Cleared through the property so cCOB drops the ticket as well, before
                        // AsistenteClose releases devices and raises the close event.
                        TicketActual = null;

                        AsistenteClose();
                    }
                    break;
                case Fichas.Separar:                    

                    // Sets the diner count to one less than the count that Fraccionar stored before
                    // the split, for the part being split off. It never goes below 1, and a null
                    // count is left as is. This runs on every press, before the line checks below,
                    // and gives the same count each time.
                    if (this.TicketActual.GetCabecera().comensales_originales != null)
                    {
                        if (this.TicketActual.GetCabecera().comensales_originales > 1)
                        {
                            this.TicketActual.GetCabecera().Comensales = this.TicketActual.GetCabecera().comensales_originales - 1;
                        }
                    }                    

                    // Read afresh from cSEP on every press, so it reflects the split as it stands
                    // at that moment.
                    this.TicketNuevo = this.cSEP.TicketNuevo;

                    if (this.TicketNuevo != null)
                    {
                        // Only lines whose Estado is "A" count. Example: a new ticket with two "A"
                        // lines and a current ticket with none reaches the "El ticket actual no
                        // contiene líneas." alert and the split page stays open.
                        int numLineasNuevo = 0;
                        foreach (gsTicketLinea linea in this.TicketNuevo.GetLineasTicket())
                        {
                            if (linea.Estado == "A")
                            {
                                numLineasNuevo++;
                            }
                        }

                        if (numLineasNuevo > 0)
                        {

                            int numLineasActual = 0;
                            foreach (gsTicketLinea linea in this.TicketActual.GetLineasTicket())
                            {
                                if (linea.Estado == "A")
                                {
                                    numLineasActual++;
                                }
                            }

                            // Both halves must hold at least one active line; only then does Run
                            // close cSEP and open the split-payment page on TicketNuevo.
                            if (numLineasActual > 0)
                            {
                                this.Run((int)Fichas.CobroSeparado);
                            }
                            else
                            {
                                // The owner window is disabled while the modal message runs and
                                // enabled again when it returns, so it cannot be used behind the
                                // alert.
                                this.WindowOwner.IsEnabled = false;
                                gsAbstractMessage gsaMessage = new gsAbstractMessage(this.WindowOwner);
                                gsaMessage.Kind = gsMessage.MensajeKind.Alert;
                                gsaMessage.Message = gsLanguaje.GetLanguajeString("El ticket actual no contiene líneas.");
                                gsaMessage.StackTrace = "";
                                gsaMessage.Run(this.WindowOwner);
                                this.WindowOwner.IsEnabled = true;
                            }

                        }
                        else
                        {
                            this.WindowOwner.IsEnabled = false;
                            gsAbstractMessage gsaMessage = new gsAbstractMessage(this.WindowOwner);
                            gsaMessage.Kind = gsMessage.MensajeKind.Alert;
                            gsaMessage.Message = gsLanguaje.GetLanguajeString("El ticket nuevo no contiene líneas.");
                            gsaMessage.StackTrace = "";
                            gsaMessage.Run(this.WindowOwner);
                            this.WindowOwner.IsEnabled = true;
                        }
                    }
                    else
                    {
                        // A null TicketNuevo gets the same message as one without active lines.
                        this.WindowOwner.IsEnabled = false;
                        gsAbstractMessage gsaMessage = new gsAbstractMessage(this.WindowOwner);
                        gsaMessage.Kind = gsMessage.MensajeKind.Alert;
                        gsaMessage.Message = gsLanguaje.GetLanguajeString("El ticket nuevo no contiene líneas.");
                        gsaMessage.StackTrace = "";
                        gsaMessage.Run(this.WindowOwner);
                        this.WindowOwner.IsEnabled = true;
                    }
                    break;
                case Fichas.CobroSeparado:
                    // On success TicketNuevo is cleared before Run(Cobro), which closes cSEPCOB
                    // and reshows cCOB with TicketActual, the part left after the split.
                    if (this.cSEPCOB.Finalizar(null))
                    {
                        this.TicketNuevo = null;
                        this.Run((int)Fichas.Cobro);
                    }
                    break;

            }
        }

        /// <summary>
        /// On the payment page a successful proforma closes the window. On the split page it moves
        /// to split payment straight away, without counting lines as Finalizar does. On split
        /// payment, success returns to the payment page.
        /// </summary>
        private void _ContentButtonProforma_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (this.PageActual)
            {
                case Fichas.Cobro:
                    if (this.cCOB != null && this.cCOB.Proforma())
                    {
                        AsistenteClose();
                    }
                    break;
                case Fichas.Separar:

                    this.TicketNuevo = this.cSEP.TicketNuevo;

                    this.Run((int)Fichas.CobroSeparado);

                    break;
                case Fichas.CobroSeparado:
                    if (this.cSEPCOB.Proforma())
                    {
                        this.TicketNuevo = null;
                        this.Run((int)Fichas.Cobro);
                    }
                    break;

            }
        }

        /// <summary>
        /// On the payment page it hands over to cCOB and closes on success. On both split pages the
        /// button is labelled "Volver" and returns to the payment page only if the child page
        /// agrees to undo the split.
        /// </summary>
        private void _ContentButtonContinuar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            switch (this.PageActual)
            {
                case Fichas.Cobro:
                    if (this.cCOB != null && this.cCOB.Continuar())
                    {
                        AsistenteClose();
                    }
                    break;
                case Fichas.Separar:
                    if (this.cSEP != null && this.cSEP.QueryDeshacerDivision())
                    {
                        this.Run((int)Fichas.Cobro);
                    }
                    break;
                case Fichas.CobroSeparado:
                    // The undo on the split-payment page receives both the original and the
                    // split-off ticket, since cSEPCOB only holds the split-off one.
                    if (this.cSEPCOB != null && this.cSEPCOB.QueryDeshacerDivision(this.TicketActual, this.TicketNuevo))
                    {
                        this.Run((int)Fichas.Cobro);
                    }
                    break;
            }
        }

        /// <summary>
        /// The drawer is always opened through cCOB, including on the split-payment page where the
        /// button is enabled and cCOB is hidden but still alive.
        /// </summary>
        private void _ContentButtonAbrirCajon_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (this.cCOB != null)
            {
                this.cCOB.AbrirCajon();
            }
        }

        /// <summary>
        /// Any stored value other than "N", including an empty one, is treated as "S" and written
        /// back, so afterwards the setting holds only "S" or "N".
        /// </summary>
        private void LoadDefaultValues()
        {
            string impActiva = gsConfigData.GetConfig("CAJA", "IMPRACTIVA");

            if (impActiva != "N")
            {
                this._ContentButtonImprimirSINO.SetValue("S");
                gsConfigData.SetConfig("CAJA", "IMPRACTIVA", "S");
            }
            else
            {
                this._ContentButtonImprimirSINO.SetValue("N");
                gsConfigData.SetConfig("CAJA", "IMPRACTIVA", "N");
            }
        }

        /// <summary>
        /// Any switch value other than "S" is stored as "N".
        /// </summary>
        private void _ContentButtonImprimirSINO_OnAbstractSwitchClick(object sender)
        {
            if (this._ContentButtonImprimirSINO.GetValue() == "S")
            {
                gsConfigData.SetConfig("CAJA", "IMPRACTIVA", "S");
            }
            else
            {
                gsConfigData.SetConfig("CAJA", "IMPRACTIVA", "N");
            }
        }

        private string ConstructVersion()
        {
            string retVal = gsLanguaje.GetLanguajeString("Versión") + " ";
            System.Version version = gsVersion.GetVersion();
            retVal += version.Major.ToString() + "." +
            version.Minor.ToString() + "." +
            version.Build.ToString() + " R" +
            version.Revision.ToString();

            return retVal;
        }

        /// <summary>
        /// Only the change to enabled refocuses cCOB; becoming disabled does nothing, and nothing
        /// happens before cCOB exists.
        /// </summary>
        private void pCobro_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && this.cCOB != null)
            {
                cCOB.GainFocus();
            }
        }

        /// <summary>
        /// Handled stays false so the key carries on to its normal target after focus has moved.
        /// </summary>
        private void pCobro_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (this.cCOB != null)
            {
                cCOB.GainFocus();
            }
            e.Handled = false;
        }

        /// <summary>
        /// The preview pass reaches the window before its children, so cCOB gets focus before the
        /// key arrives; Handled stays false so the key still routes on.
        /// </summary>
        private void pCobro_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (this.cCOB != null)
            {
                cCOB.GainFocus();
            }
            e.Handled = false;
        }

        /// <summary>
        /// Da prioridad al control
        /// </summary>
        public void GainFocus()
        {
            // The window is focused first and cCOB second, so focus ends on the payment page.
            this.Focus();

            if (cCOB != null)
            {
                this.cCOB.GainFocus();
            }
        }

        /// <summary>
        /// Vuelve a la pantalla de venta
        /// </summary>
        private void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // The message returns a nullable result; only an explicit true goes on, while false or
            // null leaves the current page as it is.
            bool? retMessageVal = new gsAbstractMessage(this.WindowOwner)
            {
                Kind = gsMessage.MensajeKind.Custom,
                Message = gsLanguaje.GetLanguajeString("¿Desea volver a la pantalla de venta?"),
                StackTrace = ""
            }.Run(this);

            if (retMessageVal == true)
            {
                this.Focus();

                this.GainFocus();

                // Run(None) hides or closes the current page; AsistenteClose then calls Run(None)
                // again when cCOB exists, which finds PageActual already None and changes nothing.
                this.Run((int)Fichas.None);

                this.AsistenteClose();
            }
        }

        /// <summary>
        /// Muestra el diálogo de ayuda
        /// </summary>
        private void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // The text comes from the HelpCaption and HelpMessage that Run copied from the page
            // shown last; the owner is disabled while the help runs.
            gsAbstractHelpOnScreen gsaHELP = new gsAbstractHelpOnScreen(this.WindowOwner);
            gsaHELP.Caption = gsLanguaje.GetLanguajeString(this.HelpCaption);
            gsaHELP.Message = gsLanguaje.GetHelpString(this.HelpMessage);

            this.WindowOwner.IsEnabled = false;
            gsaHELP.Run();
            this.WindowOwner.IsEnabled = true;
        }

        /// <summary>
        /// Activa y desactiva el teclado en pantalla
        /// </summary>
        private void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Both the button and the global keyboard are flipped; if the keyboard then raises its
            // change event, the handler below finds the button already matching and leaves it.
            if (this._ContentButtonKeyboard.ItemActive)
            {
                this._ContentButtonKeyboard.ItemActive = false;
                cCore.GsaVK.Activated = false;
            }
            else
            {
                this._ContentButtonKeyboard.ItemActive = true;
                cCore.GsaVK.Activated = true;
            }
        }

        /// <summary>
        /// Keeps the button in step when the keyboard is switched from somewhere else; the
        /// comparison avoids setting the same value again.
        /// </summary>
        private void GsaVK_OnKeyboardActivatedChanged(bool activated)
        {
            if (this._ContentButtonKeyboard.ItemActive != activated)
            {
                this._ContentButtonKeyboard.ItemActive = activated;
            }
        }

        /// <summary>
        /// Needs cCOB with a ticket. The diner count is recorded before the payment check, so it is
        /// stored even when the split is refused. Example: a ticket with 4 diners stores 4, which
        /// the split page's Finalizar later turns into 3.
        /// </summary>
        private void _ContentButtonFraccionar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (this.cCOB != null && this.cCOB.TicketActual != null)
            {
                this.TicketActual.GetCabecera().comensales_originales = this.TicketActual.GetCabecera().Comensales;

                int nLinPagoTpv = 0;
                // Only payments whose Estado is "A" block the split. Example: one active payment
                // shows the alert and the window stays on the payment page.
                foreach (gsTicketPago gsTP in this.TicketActual.GetPagosTicket())
                {
                    if (gsTP.Estado == "A")
                    {
                        nLinPagoTpv++;
                    }
                }

                if (nLinPagoTpv == 0)
                {
                    // With no active payments Run hides cCOB and opens a new split page over
                    // TicketActual.
                    this.Run((int)Fichas.Separar);
                }
                else
                {
                    gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowOwner);
                    gsAM.Kind = gsMessage.MensajeKind.Alert;
                    gsAM.Message = gsLanguaje.GetLanguajeString("No puede dividir un ticket si ha introducido líneas de pago.");
                    gsAM.StackTrace = "";
                    gsAM.Run(this.WindowOwner);
                }
            }
        }

        /// <summary>
        /// The sender is passed on so cCOB can work with the button that was pressed.
        /// </summary>
        private void _ContentButtonCliente_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if(this.cCOB!=null)
            {
                this.cCOB.ClienteButtonClick(sender);
            }
        }

        private void _ContentButtonDescuento_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Permission is checked first; without it an alert is shown and the method returns
            // before cCOB is touched.
            if (!cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_DESCUENTOS))
            {
                new gsAbstractMessage(this.WindowOwner)
                {
                    Kind = gsMessage.MensajeKind.Alert,
                    Message = gsLanguaje.GetLanguajeString("No tiene permisos para aplicar descuentos."),
                    StackTrace = ""
                }.Run(this.WindowOwner);

                return;
            }

            if (this.cCOB != null)
            {
                this.cCOB.DescuentoButtonClick(sender);
            }
        }

        /// <summary>
        /// Ejecuta la ventana y muestra la pestaña principal
        /// </summary>
        public void Run()
        {
            // Starts on the payment page, then moves focus to it.
            Run((int)Fichas.Cobro);
            this.GainFocus();
        }

        /// <summary>
        /// Ejecuta la ventana y muestra la pestaña que se le envíe
        /// </summary>
        public void Run(int NumAsistente)
        {
            // Works in two phases: first the page named by PageActual is hidden (Cobro) or closed
            // and nulled (Separar, CobroSeparado), then the requested page is built or reshown.
            // None or any value without a case leaves the frame empty.
            Fichas nextPage;

            switch (this.PageActual)
            {
                case Fichas.Cobro:
                    // Hidden rather than closed, so cCOB and its state are still there when the
                    // user comes back from a split.
                    this.cCOB.pAP.Visibility = Visibility.Hidden;
                    break;

                case Fichas.Separar:
                    // Closed and nulled so a fresh instance is built on the next entry; the
                    // handlers test these fields for null.
                    this.cSEP.Close();
                    this.cSEP = null;
                    break;

                case Fichas.CobroSeparado:
                    this.cSEPCOB.Close();
                    this.cSEPCOB = null;
                    break;

            }

            // The number is cast without a range check; a value outside the enum matches no case
            // below and is still stored in PageActual.
            nextPage = (Fichas)NumAsistente;

            switch (nextPage)
            {
                case Fichas.Cobro:
                    // Buttons are set before the page is built, so the toolbar matches the page
                    // while it loads.
                    this.SetButtonsNavigation(nextPage);
                    if (this.cCOB == null)
                    {
                        // First entry builds cCOB; the finalize handler is attached only here, so
                        // it is subscribed once however often the page is revisited.
                        this.cCOB = new cCobro(this._ContentFrame);
                        this.cCOB.Codigo_Usuario = this.Codigo_Usuario;
                        this.cCOB.Nombre_Usuario = this.Nombre_Usuario;
                        this.cCOB.Foto_Usuario = this.Foto_Usuario;
                        this.cCOB.Training_Usuario = this.Training_Usuario;
                        this.cCOB.OnFinalizarAction += new cCobro.FinalizarActionHandler(cCOB_OnFinalizarAction);
                        this.cCOB.WindowParent = this.WindowOwner;
                        this.HelpCaption = cCOB.HelpCaption;
                        this.HelpMessage = cCOB.HelpMessage;
                        this.cCOB.IsRecobro = this.IsRecobro;
                        this.cCOB.CreateLayout("main");                        
                    }
                    else
                    {
                        // On later entries the user values and IsRecobro are copied again, the
                        // page is shown, and ResetValores runs before the ticket is assigned
                        // below.
                        this.cCOB.Codigo_Usuario = this.Codigo_Usuario;
                        this.cCOB.Nombre_Usuario = this.Nombre_Usuario;
                        this.cCOB.Foto_Usuario = this.Foto_Usuario;
                        this.cCOB.Training_Usuario = this.Training_Usuario;
                        this.cCOB.pAP.Visibility = Visibility.Visible;
                        this.cCOB.IsRecobro = this.IsRecobro;
                        this.cCOB.ResetValores();
                    }

                    // Assigned after creation or reset in both branches, so cCOB always ends up
                    // holding the window's current ticket.
                    this.cCOB.TicketActual = this.TicketActual;
                    break;

                case Fichas.Separar:
                    this.SetButtonsNavigation(nextPage);

                    // A new split page is built on every entry and works on the window's current
                    // ticket.
                    this.cSEP = new cCobro_DividirTicket(this._ContentFrame);
                    this.cSEP.WindowParent = this.WindowOwner;
                    this.HelpCaption = cSEP.HelpCaption;
                    this.HelpMessage = cSEP.HelpMessage;
                    this.cSEP.CreateLayout("main");

                    this.cSEP.TicketActual = this.TicketActual;
                    break;

                case Fichas.CobroSeparado:
                    this.SetButtonsNavigation(nextPage);

                    // A second cCobro, separate from cCOB, with its own finalize handler; it
                    // always runs with IsRecobro false and is given the split-off ticket.
                    this.cSEPCOB = new cCobro(this._ContentFrame);
                    this.cSEPCOB.Codigo_Usuario = this.Codigo_Usuario;
                    this.cSEPCOB.Nombre_Usuario = this.Nombre_Usuario;
                    this.cSEPCOB.Foto_Usuario = this.Foto_Usuario;
                    this.cSEPCOB.Training_Usuario = this.Training_Usuario;
                    this.cSEPCOB.OnFinalizarAction += new cCobro.FinalizarActionHandler(cSEPCOB_OnFinalizarAction);
                    this.cSEPCOB.WindowParent = this.WindowOwner; 
                    this.HelpCaption = cSEPCOB.HelpCaption;
                    this.HelpMessage = cSEPCOB.HelpMessage;
                    this.cSEPCOB.IsRecobro = false;
                    this.cSEPCOB.CreateLayout("main");
                    
                    this.cSEPCOB.TicketActual = this.TicketNuevo;
                    break;
            }            

            //Fija el elemento del menú como el actual
            this.PageActual = nextPage;
        }

        /// <summary>
        /// Raised by the split-payment page itself; does the same as a successful Finalizar on that
        /// page.
        /// </summary>
        private void cSEPCOB_OnFinalizarAction(object sender)
        {
            this.TicketNuevo = null;
            this.Run((int)Fichas.Cobro);
        }

        /// <summary>
        /// Raised by the payment page itself; clears the ticket and closes, like a successful
        /// Finalizar on that page.
        /// </summary>
        private void cCOB_OnFinalizarAction(object sender)
        {
            TicketActual = null;
            AsistenteClose();
        }

        /// <summary>
        /// The code must parse as a 16-bit integer and is used as a page number: "1" opens Separar,
        /// "-1" runs None; non-numeric text makes Convert throw.
        /// </summary>
        private void cMEN_OnMenuItemClick(object sender, string ButtonCodigo)
        {
            this.Run(System.Convert.ToInt16(ButtonCodigo));
        }

        /// <summary>
        /// The exit button is turned off for every page. Example: on the payment page with
        /// IsRecobro, Fraccionar and Proforma are off; without IsRecobro and with _Version 0,
        /// Fraccionar is off and Proforma on.
        /// </summary>
        private void SetButtonsNavigation(Fichas Ficha)
        {
            this._ContentButtonExit.ItemSelected = false;
            this._ContentButtonExit.IsEnabled = false;

            switch (Ficha)
            {
                case Fichas.Cobro:
                    if (!IsRecobro)
                    {
                        this._ContentButtonAbrirCajon.IsEnabled = true;
                        this._ContentButtonCliente.IsEnabled = true;
                        this._ContentButtonContinuar.IsEnabled = true;
                        this._ContentButtonDescuento.IsEnabled = true;
                        this._ContentButtonFinalizar.IsEnabled = true;
                        if (cCore._Version == 0)
                        {
                            this._ContentButtonFraccionar.IsEnabled = false;
                        }
                        else
                        {
                            this._ContentButtonFraccionar.IsEnabled = true;
                        }
                        this._ContentButtonImprimirSINO.Enabled = true;
                        this._ContentButtonProforma.IsEnabled = true;
                        this._ContentButtonContinuar.ItemText = gsLanguaje.GetLanguajeString("Continuar");
                        this._ContentButtonFinalizar.ItemText = gsLanguaje.GetLanguajeString("Finalizar");
                    }
                    else
                    {
                        this._ContentButtonAbrirCajon.IsEnabled = true;
                        this._ContentButtonCliente.IsEnabled = true;
                        this._ContentButtonContinuar.IsEnabled = true;
                        this._ContentButtonDescuento.IsEnabled = true;
                        this._ContentButtonFinalizar.IsEnabled = true;
                        this._ContentButtonFraccionar.IsEnabled = false;
                        this._ContentButtonImprimirSINO.Enabled = true;
                        this._ContentButtonProforma.IsEnabled = false;
                        this._ContentButtonContinuar.ItemText = gsLanguaje.GetLanguajeString("Continuar");
                        this._ContentButtonFinalizar.ItemText = gsLanguaje.GetLanguajeString("Finalizar");
                    }
                    break;
                // On the split page only Continuar (relabelled "Volver") and Finalizar (relabelled
                // "Cobrar") stay usable, and the print switch is off.
                case Fichas.Separar:
                    this._ContentButtonAbrirCajon.IsEnabled = false;
                    this._ContentButtonCliente.IsEnabled = false;
                    this._ContentButtonContinuar.IsEnabled = true;
                    this._ContentButtonDescuento.IsEnabled = false;
                    this._ContentButtonFinalizar.IsEnabled = true;
                    this._ContentButtonFraccionar.IsEnabled = false;
                    this._ContentButtonImprimirSINO.Enabled = false;
                    this._ContentButtonProforma.IsEnabled = false;
                    this._ContentButtonContinuar.ItemText = gsLanguaje.GetLanguajeString("Volver");
                    this._ContentButtonFinalizar.ItemText = gsLanguaje.GetLanguajeString("Cobrar");
                    break;
                // On split payment the drawer, print switch and Proforma are on, while Cliente,
                // Descuento and Fraccionar are off.
                case Fichas.CobroSeparado:
                    this._ContentButtonAbrirCajon.IsEnabled = true;
                    this._ContentButtonCliente.IsEnabled = false;
                    this._ContentButtonContinuar.IsEnabled = true;
                    this._ContentButtonDescuento.IsEnabled = false;
                    this._ContentButtonFinalizar.IsEnabled = true;
                    this._ContentButtonFraccionar.IsEnabled = false;
                    this._ContentButtonImprimirSINO.Enabled = true;
                    this._ContentButtonProforma.IsEnabled = true;
                    this._ContentButtonContinuar.ItemText = gsLanguaje.GetLanguajeString("Volver");
                    this._ContentButtonFinalizar.ItemText = gsLanguaje.GetLanguajeString("Finalizar");
                    break;
            }
        }

        /// <summary>
        /// Raised at the end of AsistenteClose with no arguments, so the owner can take over once
        /// payment ends.
        /// </summary>
        public delegate void AsistenteCloseHandler();

        public event AsistenteCloseHandler OnAsistenteClose;

        /// <summary>
        /// Cierra el cobro, libera los dispositivos y avisa del cierre
        /// </summary>
        private void AsistenteClose()
        {
            // Devices are closed and unloaded through cCOB before the page is taken down; with no
            // cCOB this whole step is skipped.
            if (this.cCOB != null)
            {
                this.cCOB.CloseDevices();

                this.cCOB.UnloadDevices();

                this.Focus();
                this.GainFocus();
                this.Run((int)Fichas.None);
            }

            // Removal works with a new delegate instance because delegates are compared by target
            // and method.
            cCore.GsaVK.OnKeyboardActivatedChanged -= new gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

            // With no subscribers the event is null and is not raised.
            if (this.OnAsistenteClose != null)
            {
                this.OnAsistenteClose();
            }
        }

        /// <summary>
        /// Does nothing until Run has built cCOB on the payment page.
        /// </summary>
        public void FillFormasDePago()
        {
            if (this.cCOB != null)
            {
                this.cCOB.FillFormasDePago();
            }
        }
    }
}
