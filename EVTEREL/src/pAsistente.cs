/*
 * Runs a step-by-step setup wizard on a WPF canvas. InitializeLayout builds the shared parts: the
 * logo, a 1024x640 frame that holds one page at a time, the date, time and version notifiers, and
 * six command buttons. Run(int) closes the page named by PageActual and then builds the requested
 * Fichas page in that frame. The Next and Previous handlers pick a target page from the current
 * one, skipping pages by edition (BASIC or FULL) and by S/N flags, and pass it to Run. Each page
 * object lives in its own field from creation until Run closes it, and PageActual changes only
 * after the new page is built. The wizard ends in AsistenteClose, which drops the shared controls,
 * unsubscribes from the virtual keyboard and raises OnAsistenteClose.
 */
using System;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using pellaVo.WPF;

namespace EVTEREL
{
    /// <summary>
    /// Keeps the shared controls on _ContentCanvas for the whole wizard, while exactly one page
    /// object at a time draws into _ContentFrame. Navigation, help and exit act on whichever page
    /// PageActual names. Callers must finish initialisation (EndInit) before calling Run, because
    /// the frame and buttons exist only after InitializeLayout.
    /// </summary>
    internal class pAsistente : pMaster
    {
        /// <summary>
        /// Signature for subscribers to OnAsistenteClose. It takes no arguments, so a listener
        /// learns only that the wizard ended, not how: through the Fin page, a completed
        /// registration, or leaving MultiTPV on an already completed setup.
        /// </summary>
        public delegate void AsistenteCloseHandler();

        /// <summary>
        /// The values run without gaps from 0 to 32, and the navigation handlers rely on this: a
        /// plain Next is PageActual + 1 and a plain Previous is PageActual - 1. Each value ending
        /// in SINO sits directly before the page it unlocks, so when its flag is not "S" the
        /// handlers jump past that next value. Renumbering or inserting a value shifts every
        /// default step and every cast from int in Run.
        /// </summary>
        public enum Fichas
        {
            /// <summary>
            /// Marks that no page is open. Run's close switch has no case for it, so the first Run
            /// call only builds a page. Run(int) also sets PageActual to None before re-entering
            /// itself from the MultiTPV close.
            /// </summary>
            None = -1,
            Registro = 0,
            MultiTPV = 1,
            ConfigSQL = 2,
            Bienvenida = 3,
            FechaHora = 4,
            Regiones = 5,
            Modelos = 6,
            Divisas = 7,
            Devices = 8,
            DataInfoEmpresa = 9,
            Impuestos = 10,
            IvaSINO = 11,
            Usuarios = 12,
            Medios = 13,
            DIFERENCIACIONESSINO = 14,
            Diferenciaciones = 15,
            CLASIFICACIONESSINO = 16,
            Clasificaciones = 17,
            MODIFICADORESSINO = 18,
            Modificadores = 19,
            PACKSSINO = 20,
            Packs = 21,
            GRUPOSPRODUCCIONSINO = 22,
            GruposProduccion = 23,
            Tarifas = 24,
            Articulos = 25,
            ZonasSINO = 26,
            Puestos = 27,
            Descuentos = 28,
            Clientes = 29,
            Proveedores = 30,
            Parametros = 31,
            Fin = 32
        }

        /// <summary>
        /// Starts as None and is written only at the end of a Run call that was not cancelled. The
        /// Exit, Next and Previous handlers and the close phase of the next Run all decide their
        /// behaviour from it.
        /// </summary>
        public Fichas PageActual = Fichas.None;
        /// <summary>
        /// HelpCaption and HelpMessage are copied from each page as Run creates it, so the Help
        /// button always shows the text of the most recently opened page. The caption is translated
        /// with GetLanguajeString and the message with GetHelpString.
        /// </summary>
        protected string HelpCaption;
        protected string HelpMessage;

        /// <summary>
        /// Logo image at the top right. Its source is chosen from cCore._Server and cCore._Version
        /// in InitializeLayout, and again in cREG_RegisterComplete. Clicking it minimises the main
        /// window.
        /// </summary>
        public System.Windows.Controls.Image _ContentImageLogotipo;
        /// <summary>
        /// Parent canvas handed to every page constructor. Pages draw their own layout into it, so
        /// it must exist, which means InitializeLayout must have run, before Run or RunConfigurator
        /// is called.
        /// </summary>
        public System.Windows.Controls.Canvas _ContentFrame;

        /// <summary>
        /// The six command buttons are built the same way in InitializeLayout. Each one is set to
        /// null in AsistenteClose, which is why Run and SetButtonsNavigation guard or catch when
        /// they touch them.
        /// </summary>
        public gsGridViewItemCommand _ContentButtonLeft;
        public gsGridViewItemCommand _ContentButtonRight;
        public gsGridViewItemCommand _ContentButtonHelp;
        public gsGridViewItemCommand _ContentButtonExit;
        public gsGridViewItemCommand _ContentButtonKeyboard;
        public gsGridViewItemCommand _ContentButtonRestore;

        /// <summary>
        /// Date/time and version notifiers. They are positioned by their own Left and Top
        /// properties instead of PosicionaLeftTop, and they attach themselves to _ContentCanvas
        /// through Parent when CreateComponent runs.
        /// </summary>
        public pellaVo.Abstract.gsAbstractNotifierDateTime _ContentDateTime;
        public pellaVo.Abstract.gsAbstractNotifierVersion _ContentVersion;
        //
        //La data de ContentFrame es:
        //-1 Sin Ningún Asistente visible
        //0 Registro
        //1 MultiTPV
        //2 Config SQL Server
        //3 Bienvenida
        //4 Fecha y Hora
        //5 Regiones
        //6 Modelos
        //7 Divisas
        //8 Devices
        //9 Data Info Empresa
        //10 Impuestos
        //11 Configuración Básica de IVA //-->Sí ó No
        //12 Usuarios
        //13 Medios de Pago
        //14 Diferenciaciones //DIFERENCIACIONESSINO
        //15 Diferenciaciones .... Para S
        //16 Propiedades //PROPIEDADESSINO
        //17 Propiedades ... Para S
        //18 Modificadores MODIFICADORESSINO
        //19 Modificadores ... Para S
        //20 Packs PACKSSINO
        //21 Packs ... Para S
        //22 GruposProduccion GRUPOSSINO
        //23 GruposProduccion ... Para S
        //24 Tarifas
        //25 Articulos
        //26 Zonas //ZONASSINO
        //27 Puestos
        //28 Descuentos
        //29 Clientes
        //30 Proveedores
        //31 Parámetros
        //32 Fin del Asistente

        //Páginas sobre las que tenemos que avisar
        public cRegistro cREG;
        /// <summary>
        /// Page fields. Run assigns the matching field when it opens a page and reads it when it
        /// closes that page. Most are reset to null on close; cBIE keeps its reference after its
        /// page is closed.
        /// </summary>
        public cBienvenida cBIE;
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
        /// <summary>
        /// cPSN holds the DIFERENCIACIONESSINO page and cPRP the Diferenciaciones page. The
        /// handlers reach these fields through PageActual, not through their names.
        /// </summary>
        public cDIFERENCIACIONESSINO cPSN;
        public cDiferenciaciones cPRP;
        public cZonasSINO cZSN;
        public cPuestos cPUE;
        public cDescuentos cDES;
        public cClientes cCLI;
        public cProveedores cPRO;
        public cFin cFIN;
        /// <summary>
        /// The Clasificaciones page is stored here as a cPropiedades instance, and its SINO page in
        /// cPRSN as cPropiedadesSINO. Look for these types when changing the CLASIFICACIONES steps.
        /// </summary>
        public cPropiedades cCLA;
        public cModificadores cMDF;
        public cPacks cPAK;
        public cGruposProduccion cGPR;
        public cParametros cPAR;
        public cMultiTPV cMUL;
        public cConfigSQL cSQL;

        /// <summary>
        /// The four SINO pages for Clasificaciones, Modificadores, Packs and GruposProduccion. In
        /// FULL the Next handler calls CanClose on them before it reads the matching cCore flag.
        /// </summary>
        public cPropiedadesSINO cPRSN;
        public cModificadoresSINO cMOSN;
        public cPacksSINO cPASN;
        public cGruposProduccionSINO cGRSN;


        /// <summary>
        /// Builds nothing. All controls are created in InitializeLayout, which runs from EndInit,
        /// so an instance used without BeginInit/EndInit has no frame and no buttons.
        /// </summary>
        public pAsistente()
        {
        }

        /// <summary>
        /// base.EndInit runs first, and only then InitializeLayout builds the controls and adds
        /// them to _ContentCanvas.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            this.InitializeLayout();
        }

        /// <summary>
        /// Builds the shared chrome top to bottom: logo, page frame, six command buttons,
        /// notifiers. It then subscribes to keyboard changes, forces the BASIC flag and runs the
        /// one-time device copy. The canvas layout works out as follows. The header strip is 60
        /// pixels high, the frame spans y 60 to 700, and the buttons sit at y 680 with a height of
        /// 80.
        /// </summary>
        protected void InitializeLayout()
        {
            this._ContentImageLogotipo = new System.Windows.Controls.Image();
            // High-quality bitmap scaling keeps the logo smooth when WPF resizes the bitmap.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(this._ContentImageLogotipo, System.Windows.Media.BitmapScalingMode.HighQuality);

            // The logo depends on server and edition. A client till with any edition other than
            // BASIC or FULL, or an unknown server, leaves the image without a source.
            switch (EVTEREL.cCore._Server)
            {
                case (int)pellaVo.gsEnum.ServerEnum.CLIENT:
                    switch (EVTEREL.cCore._Version)
                    {
                        case (int)pellaVo.gsEnum.VersionEnum.BASIC:
                            this._ContentImageLogotipo.Source = (System.Windows.Media.ImageSource)pellaVo.WPF.gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal);
                            break;

                        case (int)pellaVo.gsEnum.VersionEnum.FULL:
                            this._ContentImageLogotipo.Source = (System.Windows.Media.ImageSource)pellaVo.WPF.gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_P);
                            break;
                    }
                    break;

                case (int)pellaVo.gsEnum.ServerEnum.SERVER:
                    this._ContentImageLogotipo.Source = (System.Windows.Media.ImageSource)pellaVo.WPF.gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_S);
                    break;
            }
            // Only a left click is handled. It minimises the application's main window, which need
            // not be this wizard.
            this._ContentImageLogotipo.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(_ContentImageLogotipo_MouseLeftButtonDown);
            // x 814 places the logo at the right end of the header strip, just beside the version
            // notifier at x 875, y 37.
            this.PosicionaLeftTop(this._ContentImageLogotipo, 814, 10);
            this._ContentCanvas.Children.Add(this._ContentImageLogotipo);



            // Page area sized 1024 by 640 and placed at y 60 below the header. Every page
            // constructor receives this canvas.
            this._ContentFrame = new System.Windows.Controls.Canvas();
            this._ContentFrame.Width = 1024;
            this._ContentFrame.Height = 640;
            this.PosicionaLeftTop(this._ContentFrame, 0, 60);
            this._ContentCanvas.Children.Add(this._ContentFrame);

            // Every button follows the same order: subscribe the click handler, cast to
            // ISupportInitialize, BeginInit, set size, transparent brushes and zero borders,
            // EndInit, position, add to the canvas. The visual properties are set between
            // BeginInit and EndInit so the control receives them as one batch.
            this._ContentButtonLeft = new gsGridViewItemCommand();
            this._ContentButtonLeft.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(_ContentButtonLeft_OnButtonsGridItemsClick);

            // The cast is explicit because the BeginInit/EndInit calls go through the
            // ISupportInitialize interface.
            System.ComponentModel.ISupportInitialize myIContentButtonLeft = (System.ComponentModel.ISupportInitialize)this._ContentButtonLeft;
            myIContentButtonLeft.BeginInit();

            this._ContentButtonLeft.Width = 64;
            this._ContentButtonLeft.Height = 80;
            // ItemSelected starts true, and SetButtonsNavigation later writes it together with
            // IsEnabled, so selected and enabled stay equal for the Previous and Next buttons.
            this._ContentButtonLeft.ItemSelected = true;
            this._ContentButtonLeft.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonLeft.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonLeft.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            this._ContentButtonLeft.ElementBorderPadding = new System.Windows.Thickness(0);
            this._ContentButtonLeft.ElementBorderThickness = new System.Windows.Thickness(0);
            this._ContentButtonLeft.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            // ItemCodigo "0" reaches the click handlers as ButtonCodigo. None of this class's
            // handlers reads it, so each button is told apart by its handler alone.
            this._ContentButtonLeft.ItemCodigo = "0";
            this._ContentButtonLeft.ItemImage = gsCore.Command_Back;
            this._ContentButtonLeft.ItemText = pellaVo.gsLanguaje.GetLanguajeString("Anterior");
            myIContentButtonLeft.EndInit();
            // Previous at x 840 and Next at x 940 form the right-hand pair. On the left, Exit,
            // Help, Keyboard and Restore sit at x 20, 120, 220 and 320, in 100-pixel steps that
            // leave 36 pixels between the 64-pixel buttons.
            this.PosicionaLeftTop(this._ContentButtonLeft, 840, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonLeft);

            this._ContentButtonRight = new gsGridViewItemCommand();
            this._ContentButtonRight.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(_ContentButtonRight_OnButtonsGridItemsClick);

            System.ComponentModel.ISupportInitialize myIContentButtonRight = (System.ComponentModel.ISupportInitialize)this._ContentButtonRight;
            myIContentButtonRight.BeginInit();

            this._ContentButtonRight.Width = 64;
            this._ContentButtonRight.Height = 80;
            this._ContentButtonRight.ItemSelected = true;
            this._ContentButtonRight.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonRight.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonRight.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            this._ContentButtonRight.ElementBorderPadding = new System.Windows.Thickness(0);
            this._ContentButtonRight.ElementBorderThickness = new System.Windows.Thickness(0);
            this._ContentButtonRight.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonRight.ItemCodigo = "0";
            this._ContentButtonRight.ItemImage = gsCore.Command_Forward;
            this._ContentButtonRight.ItemText = pellaVo.gsLanguaje.GetLanguajeString("Siguiente");
            myIContentButtonRight.EndInit();
            this.PosicionaLeftTop(this._ContentButtonRight, 940, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonRight);

            this._ContentButtonHelp = new gsGridViewItemCommand();
            this._ContentButtonHelp.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(_ContentButtonHelp_OnButtonsGridItemsClick);

            System.ComponentModel.ISupportInitialize myContentButtonHelp = (System.ComponentModel.ISupportInitialize)this._ContentButtonHelp;
            myContentButtonHelp.BeginInit();

            this._ContentButtonHelp.Width = 64;
            this._ContentButtonHelp.Height = 80;
            this._ContentButtonHelp.ItemSelected = true;
            this._ContentButtonHelp.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonHelp.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonHelp.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            this._ContentButtonHelp.ElementBorderPadding = new System.Windows.Thickness(0);
            this._ContentButtonHelp.ElementBorderThickness = new System.Windows.Thickness(0);
            this._ContentButtonHelp.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonHelp.ItemCodigo = "0";
            this._ContentButtonHelp.ItemImage = gsCore.Command_Help;
            this._ContentButtonHelp.ItemText = pellaVo.gsLanguaje.GetLanguajeString("Ayuda");
            myContentButtonHelp.EndInit();
            this.PosicionaLeftTop(this._ContentButtonHelp, 120, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonHelp);

            this._ContentButtonExit = new gsGridViewItemCommand();
            this._ContentButtonExit.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(this._ContentButtonExit_OnButtonsGridItemsClick);

            System.ComponentModel.ISupportInitialize myIbuttonExit = (System.ComponentModel.ISupportInitialize)this._ContentButtonExit;
            myIbuttonExit.BeginInit();

            this._ContentButtonExit.Width = 64;
            this._ContentButtonExit.Height = 80;
            this._ContentButtonExit.ItemSelected = true;
            this._ContentButtonExit.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonExit.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonExit.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            this._ContentButtonExit.ElementBorderPadding = new System.Windows.Thickness(0);
            this._ContentButtonExit.ElementBorderThickness = new System.Windows.Thickness(0);
            this._ContentButtonExit.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonExit.ItemCodigo = "0";
            this._ContentButtonExit.ItemImage = gsCore.Command_Exit;
            this._ContentButtonExit.ItemText = pellaVo.gsLanguaje.GetLanguajeString("Salir");
            myIbuttonExit.EndInit();
            this.PosicionaLeftTop(this._ContentButtonExit, 20, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonExit);

            this._ContentButtonKeyboard = new gsGridViewItemCommand();
            this._ContentButtonKeyboard.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(this._ContentButtonTeclado_OnButtonsGridItemsClick);

            System.ComponentModel.ISupportInitialize myIbuttonKeyboard = (System.ComponentModel.ISupportInitialize)this._ContentButtonKeyboard;
            myIbuttonKeyboard.BeginInit();

            this._ContentButtonKeyboard.Width = 64;
            this._ContentButtonKeyboard.Height = 80;
            this._ContentButtonKeyboard.ItemSelected = true;
            this._ContentButtonKeyboard.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonKeyboard.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonKeyboard.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            this._ContentButtonKeyboard.ElementBorderPadding = new System.Windows.Thickness(0);
            this._ContentButtonKeyboard.ElementBorderThickness = new System.Windows.Thickness(0);
            this._ContentButtonKeyboard.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonKeyboard.ItemCodigo = "0";
            this._ContentButtonKeyboard.ItemImage = gsCore.Command_Keyboard;
            this._ContentButtonKeyboard.ItemText = pellaVo.gsLanguaje.GetLanguajeString("Teclado");
            // Only the keyboard button gets Selection mode. Its ItemActive state is what the
            // toggle handler flips and the keyboard event mirrors.
            this._ContentButtonKeyboard.GridViewMode = pellaVo.gsEnum.ButtonsGridModeEnum.Selection;
            myIbuttonKeyboard.EndInit();
            this.PosicionaLeftTop(this._ContentButtonKeyboard, 220, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonKeyboard);
            // Set after the button is on the canvas, from the current state of the shared virtual
            // keyboard, so the button starts out matching the keyboard.
            this._ContentButtonKeyboard.ItemActive = EVTEREL.cCore.GsaVK.Activated;

            this._ContentButtonRestore = new gsGridViewItemCommand();
            this._ContentButtonRestore.OnButtonsGridItemsClick += new pellaVo.WPF.gsGridViewItem.ButtonsGridItemsClick(this._ContentButtonRestore_OnButtonsGridItemsClick);

            System.ComponentModel.ISupportInitialize myIbuttonRestore = (System.ComponentModel.ISupportInitialize)this._ContentButtonRestore;
            myIbuttonRestore.BeginInit();

            this._ContentButtonRestore.Width = 64;
            this._ContentButtonRestore.Height = 80;
            this._ContentButtonRestore.ItemSelected = true;
            this._ContentButtonRestore.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonRestore.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonRestore.ElementBorderCornerRadius = new System.Windows.CornerRadius(0);
            this._ContentButtonRestore.ElementBorderPadding = new System.Windows.Thickness(0);
            this._ContentButtonRestore.ElementBorderThickness = new System.Windows.Thickness(0);
            this._ContentButtonRestore.ElementButtonTextBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonRestore.ItemCodigo = "0";
            this._ContentButtonRestore.ItemImage = gsCore.Command_Restore;
            this._ContentButtonRestore.ItemText = pellaVo.gsLanguaje.GetLanguajeString("Restaurar");
            myIbuttonRestore.EndInit();
            this.PosicionaLeftTop(this._ContentButtonRestore, 320, 680);
            this._ContentCanvas.Children.Add(this._ContentButtonRestore);


            // Parent and ParentWindow must be assigned before CreateComponent, which builds the
            // notifier into that parent.
            this._ContentDateTime = new pellaVo.Abstract.gsAbstractNotifierDateTime();
            this._ContentDateTime.Left = 720;
            this._ContentDateTime.Top = 4;
            this._ContentDateTime.Width = 80;
            this._ContentDateTime.Height = 40;
            this._ContentDateTime.Parent = this._ContentCanvas;
            this._ContentDateTime.ParentWindow = this;
            this._ContentDateTime.CreateComponent();

            this._ContentVersion = new pellaVo.Abstract.gsAbstractNotifierVersion();
            this._ContentVersion.Left = 875;
            this._ContentVersion.Top = 37;
            this._ContentVersion.Width = 140;
            this._ContentVersion.Height = 20;
            this._ContentVersion.Parent = this._ContentCanvas;
            this._ContentVersion.ParentWindow = this;
            this._ContentVersion.CreateComponent();
            // The version text is set once, right after the component is created. ConstructVersion
            // runs only here.
            this._ContentVersion.SetValue(ConstructVersion());


            // Keeps the keyboard button in step when the shared keyboard is switched elsewhere.
            // AsistenteClose removes this subscription, and it needs the same target method to do
            // so.
            EVTEREL.cCore.GsaVK.OnKeyboardActivatedChanged += new pellaVo.Abstract.gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);


            // On BASIC the DIFERENCIACIONESSINO flag is written as "N" each time the layout is
            // built. This matters only to the FULL routing that reads the same CLNT key, since
            // BASIC navigation never visits pages 14 to 23.
            if (cCore._Version == (int)pellaVo.gsEnum.VersionEnum.BASIC)
            {
                pellaVo.Data.gsConfigData.SetConfig("CLNT", "DIFERENCIACIONESSINO", "N");
            }


            // Runs last, after the shared controls exist, because the data sources it creates take
            // WindowOwner.
            CreateDefaultMachine();
        }

        /// <summary>
        /// Minimises Application.Current.MainWindow rather than this window, so the whole
        /// application drops to the taskbar.
        /// </summary>
        private void _ContentImageLogotipo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// The wizard is disabled while DoRestore runs with the main window and enabled again when
        /// it returns, so the other buttons cannot be clicked in the meantime.
        /// </summary>
        private void _ContentButtonRestore_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            this.IsEnabled = false;
            EVTEREL.cUtilidades.DoRestore(System.Windows.Application.Current.MainWindow);
            this.IsEnabled = true;
        }

        /// <summary>
        /// Builds the text for the version notifier: the translated word "Versión", a space, then
        /// Major.Minor.Build, a space, "R" and the Revision from gsVersion.GetVersion(). For
        /// instance, a version whose four parts are a, b, c and d reads "Versión a.b.c Rd" after
        /// translation.
        /// </summary>
        private string ConstructVersion()
        {
            string Ret = pellaVo.gsLanguaje.GetLanguajeString("Versión") + " ";

            System.Version x = gsVersion.GetVersion();

            Ret += x.Major.ToString() + "." + x.Minor.ToString() + "." + x.Build.ToString() + " R" + x.Revision.ToString();
            return Ret;
        }

        /// <summary>
        /// There are two exit paths. On the Bienvenida page a confirmation also clears the stored
        /// language. On any other page a pTipoSalir dialog offers to quit the program or to quit
        /// and power off the machine.
        /// </summary>
        private void _ContentButtonExit_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (this.PageActual != Fichas.Bienvenida)
            {
                EVTEREL.pTipoSalir f = new EVTEREL.pTipoSalir(this.WindowOwner);
                f.BeginInit();
                f.Caption = pellaVo.gsLanguaje.GetLanguajeString("Salir del Programa");
                f.Message = "";
                f.EndInit();
                // The owner window is disabled around ShowDialog and enabled again afterwards, so
                // nothing behind the dialog reacts while it is open.
                this.WindowOwner.IsEnabled = false;
                bool? fResult = f.ShowDialog();
                this.WindowOwner.IsEnabled = true;

                // Only an explicit true result acts. A false or null dialog result, or an option
                // other than "1" or "2", leaves the wizard open on the same page.
                if (fResult == true)
                {
                    switch (f.OpcionEscogida)
                    {
                        // Option "1" ends the application.
                        case "1":
                            System.Windows.Application.Current.Shutdown();
                            break;

                        // Option "2" asks Windows to shut down with zero delay (shutdown.exe -s -t
                        // 0). A failure to start that process is swallowed, and the application
                        // ends either way.
                        case "2":
                            try
                            {
                                System.Diagnostics.Process.Start("shutdown.exe", "-s -t 0");
                            }
                            catch
                            {

                            }
                            System.Windows.Application.Current.Shutdown();
                            break;
                    }
                }
            }
            else
            {
                // Leaving from Bienvenida warns that the language will be asked for again on the
                // next start, and the program ends only if the user confirms.
                pellaVo.Abstract.gsAbstractMessage fMsg = new pellaVo.Abstract.gsAbstractMessage(this.WindowOwner);
                fMsg.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                fMsg.Message = pellaVo.gsLanguaje.GetLanguajeString("Si sale ahora del programa, al reiniciarlo, le volverá a solicitar la selección de idioma.\n¿Desea realmente salir?");
                fMsg.StackTrace = "";

                bool? stResult = fMsg.Run(this.WindowOwner);

                if (stResult == true)
                {
                    // The IDIOMA key is deleted before Shutdown. That deletion is what makes the
                    // next start ask for the language again, as the message says.
                    pellaVo.Data.gsConfigData.DelConfig("CAJA", "IDIOMA");
                    System.Windows.Application.Current.Shutdown();
                }
            }


        }

        /// <summary>
        /// Shows the help text of the current page, taken from the HelpCaption and HelpMessage that
        /// Run copied. The owner window is disabled while the help screen runs.
        /// </summary>
        private void _ContentButtonHelp_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            pellaVo.Abstract.gsAbstractHelpOnScreen f = new pellaVo.Abstract.gsAbstractHelpOnScreen(WindowOwner);
            f.Caption = pellaVo.gsLanguaje.GetLanguajeString(HelpCaption);
            f.Message = pellaVo.gsLanguaje.GetHelpString(HelpMessage);
            this.WindowOwner.IsEnabled = false;
            f.Run();
            this.WindowOwner.IsEnabled = true;
        }

        /// <summary>
        /// Works out the next page and hands it to Run. Run can still refuse through the current
        /// page's CanClose, and then PageActual stays unchanged. If cCore._Version is neither BASIC
        /// nor FULL, the click does nothing.
        /// </summary>
        private void _ContentButtonRight_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // At Fin (32) or beyond there is no next page, so the button is disabled and nothing
            // is opened. From None (-1) the default step opens page 0.
            if ((int)this.PageActual >= (int)Fichas.Fin)
            {
                this._ContentButtonRight.IsEnabled = false;
                return;
            }

            switch (cCore._Version)
            {
                case (int)pellaVo.gsEnum.VersionEnum.BASIC:
                    switch (PageActual)
                    {
                        // BASIC goes from Medios (13) straight to Tarifas (24), so the SINO pages
                        // and their detail pages, 14 to 23, are never shown going forward. After
                        // Articulos (25) it goes to ZonasSINO (26), and from there the default
                        // step reaches Puestos (27) whatever the ZONASSINO flag says.
                        case Fichas.Medios:
                            Run((int)Fichas.Tarifas);
                            break;

                        case Fichas.Articulos:
                            Run((int)Fichas.ZonasSINO);
                            break;

                        default:
                            Run((int)PageActual + 1);
                            break;
                    }
                    break;

                case (int)pellaVo.gsEnum.VersionEnum.FULL:
                    switch (this.PageActual)
                    {
                        // In FULL, leaving MultiTPV depends first on cMUL.Advertencia(). If it
                        // returns false the click does nothing. Otherwise the CAJA MULTITPV
                        // setting decides: "N" goes back to Bienvenida, and any other value goes
                        // to ConfigSQL.
                        case Fichas.MultiTPV:
                            if (cMUL.Advertencia())
                            {
                                //Aquí tenemos que ver si venimos de desactivar el MultiTPV

                                if (pellaVo.Data.gsConfigData.GetConfig("CAJA", "MULTITPV") == "N")
                                {
                                    Run((int)Fichas.Bienvenida);
                                }
                                else
                                {
                                    Run((int)Fichas.ConfigSQL);
                                }
                            }
                            break;

                        // CanClose is called before the CLNT flag is read, and its result is not
                        // checked here. Run calls CanClose again in its close phase and can still
                        // refuse. The flag "S" opens Diferenciaciones (15); otherwise the wizard
                        // skips to CLASIFICACIONESSINO (16).
                        case Fichas.DIFERENCIACIONESSINO:
                            this.cPSN.CanClose();
                            if (pellaVo.Data.gsConfigData.GetConfig("CLNT", "DIFERENCIACIONESSINO") == "S")
                            {
                                Run((int)Fichas.Diferenciaciones);
                            }
                            else
                            {
                                Run((int)Fichas.CLASIFICACIONESSINO);
                            }
                            break;

                        // The next three SINO pages read their flags from cCore properties instead
                        // of gsConfigData. Each skips its detail page when the flag is not "S": 16
                        // goes to 18, 18 to 20, 20 to 22, and GRUPOSPRODUCCIONSINO (22) goes to
                        // Tarifas (24).
                        case Fichas.CLASIFICACIONESSINO:
                            this.cPRSN.CanClose();
                            if (cCore.CLASIFICACIONESSINO == "S")
                            {
                                Run((int)Fichas.Clasificaciones);
                            }
                            else
                            {
                                Run((int)Fichas.MODIFICADORESSINO);
                            }
                            break;

                        case Fichas.MODIFICADORESSINO:
                            this.cMOSN.CanClose();
                            if (cCore.MODIFICADORESSINO == "S")
                            {
                                Run((int)Fichas.Modificadores);
                            }
                            else
                            {
                                Run((int)Fichas.PACKSSINO);
                            }
                            break;

                        case Fichas.PACKSSINO:
                            this.cPASN.CanClose();
                            if (cCore.PACKSSINO == "S")
                            {
                                Run((int)Fichas.Packs);
                            }
                            else
                            {
                                Run((int)Fichas.GRUPOSPRODUCCIONSINO);
                            }
                            break;

                        case Fichas.GRUPOSPRODUCCIONSINO:
                            this.cGRSN.CanClose();
                            if (cCore.GRUPOSPRODUCCIONSINO == "S")
                            {
                                Run((int)Fichas.GruposProduccion);
                            }
                            else
                            {
                                Run((int)Fichas.Tarifas);
                            }
                            break;

                        // ZonasSINO reads the CLNT ZONASSINO key. "S" opens Puestos (27);
                        // otherwise the wizard goes to Descuentos (28), skipping the puestos
                        // setup.
                        case Fichas.ZonasSINO:
                            this.cZSN.CanClose();
                            if (pellaVo.Data.gsConfigData.GetConfig("CLNT", "ZONASSINO") == "S")
                            {
                                Run((int)Fichas.Puestos);
                            }
                            else
                            {
                                Run((int)Fichas.Descuentos);
                            }
                            break;



                        // Pages with no special rule step to the next number, for example Registro
                        // 0 to MultiTPV 1, or Tarifas 24 to Articulos 25.
                        default:
                            Run((int)PageActual + 1);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors the Next handler. Each SINO skip is reversed by checking the flag of the step
        /// before, so going back lands on the detail page when its flag is "S" and on the SINO page
        /// otherwise. As with Next, Run can refuse the move.
        /// </summary>
        private void _ContentButtonLeft_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Bienvenida is the first page the user can go back from to nowhere: the button is
            // disabled and no page is opened. Run also opens Bienvenida with Previous already off.
            if (PageActual == Fichas.Bienvenida)
            {
                this._ContentButtonLeft.IsEnabled = false;
                return;
            }

            switch (cCore._Version)
            {
                case (int)pellaVo.gsEnum.VersionEnum.BASIC:
                    switch (PageActual)
                    {
                        // BASIC reverses its forward jumps: Tarifas goes back to Medios over pages
                        // 14 to 23, and Descuentos goes back to Puestos without looking at
                        // ZONASSINO.
                        case Fichas.Tarifas:
                            Run((int)Fichas.Medios);
                            break;

                        case Fichas.Descuentos:
                            Run((int)Fichas.Puestos);
                            break;

                        default:
                            Run((int)PageActual - 1);
                            break;
                    }
                    break;

                case (int)pellaVo.gsEnum.VersionEnum.FULL:
                    switch (this.PageActual)
                    {
                        // Example: from CLASIFICACIONESSINO (16), a DIFERENCIACIONESSINO flag of
                        // "S" means Diferenciaciones (15) was shown, so the wizard returns there;
                        // otherwise it returns to DIFERENCIACIONESSINO (14).
                        case Fichas.CLASIFICACIONESSINO:
                            if (pellaVo.Data.gsConfigData.GetConfig("CLNT", "DIFERENCIACIONESSINO") == "S")
                            {
                                Run((int)Fichas.Diferenciaciones);
                            }
                            else
                            {
                                Run((int)Fichas.DIFERENCIACIONESSINO);
                            }
                            break;

                        case Fichas.MODIFICADORESSINO:
                            if (cCore.CLASIFICACIONESSINO == "S")
                            {
                                Run((int)Fichas.Clasificaciones);
                            }
                            else
                            {
                                Run((int)Fichas.CLASIFICACIONESSINO);
                            }
                            break;

                        case Fichas.PACKSSINO:
                            if (cCore.MODIFICADORESSINO == "S")
                            {
                                Run((int)Fichas.Modificadores);
                            }
                            else
                            {
                                Run((int)Fichas.MODIFICADORESSINO);
                            }
                            break;

                        case Fichas.GRUPOSPRODUCCIONSINO:
                            if (cCore.PACKSSINO == "S")
                            {
                                Run((int)Fichas.Packs);
                            }
                            else
                            {
                                Run((int)Fichas.PACKSSINO);
                            }
                            break;

                        case Fichas.Tarifas:
                            if (cCore.GRUPOSPRODUCCIONSINO == "S")
                            {
                                Run((int)Fichas.GruposProduccion);
                            }
                            else
                            {
                                Run((int)Fichas.GRUPOSPRODUCCIONSINO);
                            }
                            break;

                        // From Descuentos (28) the wizard returns to Puestos (27) only when
                        // ZONASSINO is "S", which matches the forward skip from ZonasSINO.
                        case Fichas.Descuentos: // 28:
                            if (pellaVo.Data.gsConfigData.GetConfig("CLNT", "ZONASSINO") == "S")
                            {
                                Run((int)Fichas.Puestos);
                            }
                            else
                            {
                                Run((int)Fichas.ZonasSINO);
                            }
                            break;

                        default:
                            Run((int)PageActual - 1);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts the wizard at Registro (page 0). Called while PageActual is None, this closes
        /// nothing.
        /// </summary>
        public void Run()
        {
            Run(0);
        }

        /// <summary>
        /// Flips the button state and the shared keyboard's Activated flag together, so the two
        /// always end up equal after a click.
        /// </summary>
        private void _ContentButtonTeclado_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            if (_ContentButtonKeyboard.ItemActive == true)
            {
                this._ContentButtonKeyboard.ItemActive = false;
                EVTEREL.cCore.GsaVK.Activated = false;
            }
            else
            {
                this._ContentButtonKeyboard.ItemActive = true;
                EVTEREL.cCore.GsaVK.Activated = true;
            }
        }

        /// <summary>
        /// Mirrors keyboard changes made outside this window onto the button, and writes ItemActive
        /// only when it differs from the new state.
        /// </summary>
        private void GsaVK_OnKeyboardActivatedChanged(bool activated)
        {
            if (this._ContentButtonKeyboard.ItemActive != activated)
            {
                this._ContentButtonKeyboard.ItemActive = activated;
            }
        }

        /// <summary>
        /// Shows the SQL configuration page on its own, outside the page sequence, with both
        /// navigation buttons off. It does not touch PageActual or cSQL, so Run's close phase has
        /// no record of this page.
        /// </summary>
        public void RunConfigurator()
        {
            this.SetButtonsNavigation(false, false);

            cConfigSQL myConfigSQL = new cConfigSQL(this._ContentFrame);
            myConfigSQL.WindowParent = this.WindowOwner;
            this.HelpCaption = myConfigSQL.HelpCaption;
            this.HelpMessage = myConfigSQL.HelpMessage;
            myConfigSQL.CreateLayout("main");
            myConfigSQL.UpdateLayout();
        }

        /// <summary>
        /// Works in two phases. First it closes the page named by PageActual; a CanClose that
        /// returns false aborts the whole call, leaving that page open and PageActual unchanged.
        /// Then it builds the page NumAsistente names, sets the navigation buttons and help text,
        /// and records the new page. Calling it with the current page's number closes that page and
        /// builds a fresh one.
        /// </summary>
        public void Run(int NumAsistente)
        {
            Fichas AST;
            // The old page is captured before anything changes, because the MultiTPV close path
            // resets PageActual before it calls Run again.
            Fichas PageActualOLD = this.PageActual;

            // The close phase. These pages can veto the move through CanClose: MultiTPV, Regiones,
            // Modelos, Divisas, DataInfoEmpresa, Impuestos, IvaSINO, Usuarios, Medios, Tarifas and
            // the five SINO pages. The rest close unconditionally. None has no case, so nothing is
            // closed.
            switch (PageActualOLD)
            {
                case Fichas.Registro: // 0:
                    this.cREG.Close();
                    this.cREG = null;
                    break;

                // Leaving MultiTPV with multi-till off takes a different route. If the setup is
                // not yet complete, the wizard is forced to Bienvenida whatever page was asked
                // for. If it is complete, AsistenteClose ends the wizard and the call then carries
                // on to the requested page.
                case Fichas.MultiTPV: // 1:
                    if (this.cMUL.CanClose() == false)
                    {
                        return;
                    }
                    this.cMUL.Close();
                    this.cMUL = null;

                    if (cCore._MultiTPV == (int)cCore.MultiCaja.MULTITPV_NO)
                    {
                        if (cCore.IsAsistenteCompleted() == false)
                        {
                            // PageActual is set to None before the nested call so that the nested
                            // Run skips its close phase. Without this it would reach the MultiTPV
                            // case again and call CanClose on the cMUL field that was just set to
                            // null.
                            this.PageActual = Fichas.None;
                            Run((int)Fichas.Bienvenida);
                            return;
                        }
                        else
                        {
                            this.AsistenteClose();
                        }
                    }
                    break;

                case Fichas.ConfigSQL: // 2:
                    this.cSQL.Close();
                    this.cSQL = null;
                    break;

                // Errors from closing the welcome page are swallowed, and cBIE is not cleared, so
                // the Bienvenida field still refers to the closed page.
                case Fichas.Bienvenida: // 3:
                    try
                    {
                        this.cBIE.Close();
                    }
                    catch
                    {

                    }
                    break;

                // CanClose runs before Close, but its result does not stop the move, so the date
                // and time page always closes.
                case Fichas.FechaHora: //4
                    this.cFEC.CanClose();
                    this.cFEC.Close();
                    this.cFEC = null;
                    break;

                case Fichas.Divisas: // 7:
                    if (this.cDIV.CanClose() == false)
                    {
                        return;
                    }
                    this.cDIV.Close();
                    this.cDIV = null;
                    break;

                case Fichas.Devices: // 8:
                    this.cDEV.Close();
                    this.cDEV = null;
                    break;

                case Fichas.Regiones: // 5:
                    if (this.cRGN.CanClose() == false)
                    {
                        return;
                    }
                    this.cRGN.Close();
                    this.cRGN = null;
                    break;

                case Fichas.Modelos: // 6:
                    if (this.cMOD.CanClose() == false)
                    {
                        return;
                    }
                    this.cMOD.Close();
                    this.cMOD = null;
                    break;

                case Fichas.DataInfoEmpresa: // 9:
                    if (this.cDIE.CanClose() == false)
                    {
                        return;
                    }
                    this.cDIE.Close();
                    this.cDIE = null;
                    break;

                case Fichas.Impuestos: // 10:
                    if (this.cIMP.CanClose() == false)
                    {
                        return;
                    }
                    this.cIMP.Close();
                    this.cIMP = null;
                    break;

                case Fichas.IvaSINO: //11:
                    if (this.cISN.CanClose() == false)
                    {
                        return;
                    }
                    this.cISN.Close();
                    this.cISN = null;
                    break;

                case Fichas.Usuarios: //12:
                    if (this.cUSR.CanClose() == false)
                    {
                        return;
                    }
                    this.cUSR.Close();
                    this.cUSR = null;
                    break;

                case Fichas.Medios: //13:
                    if (this.cMED.CanClose() == false)
                    {
                        return;
                    }
                    this.cMED.Close();
                    this.cMED = null;
                    break;

                case Fichas.Articulos:
                    this.cART.Close();
                    this.cART = null;
                    break;

                case Fichas.Tarifas:
                    if (this.cTAR.CanClose() == false)
                    {
                        return;
                    }
                    this.cTAR.Close();
                    this.cTAR = null;
                    break;



                case Fichas.DIFERENCIACIONESSINO: //14:
                    if (this.cPSN.CanClose() == false)
                    {
                        return;
                    }
                    this.cPSN.Close();
                    this.cPSN = null;
                    break;

                case Fichas.Diferenciaciones: //15:
                    this.cPRP.Close();
                    this.cPRP = null;
                    break;


                case Fichas.CLASIFICACIONESSINO:
                    if (this.cPRSN.CanClose() == false)
                    {
                        return;
                    }
                    this.cPRSN.Close();
                    this.cPRSN = null;
                    break;

                case Fichas.Clasificaciones:
                    this.cCLA.Close();
                    this.cCLA = null;
                    break;

                case Fichas.MODIFICADORESSINO:
                    if (this.cMOSN.CanClose() == false)
                    {
                        return;
                    }
                    this.cMOSN.Close();
                    this.cMOSN = null;
                    break;

                case Fichas.Modificadores:
                    this.cMDF.Close();
                    this.cMDF = null;
                    break;

                case Fichas.PACKSSINO:
                    if (this.cPASN.CanClose() == false)
                    {
                        return;
                    }
                    this.cPASN.Close();
                    this.cPASN = null;
                    break;

                case Fichas.Packs:
                    this.cPAK.Close();
                    this.cPAK = null;
                    break;

                case Fichas.GRUPOSPRODUCCIONSINO:
                    if (this.cGRSN.CanClose() == false)
                    {
                        return;
                    }
                    this.cGRSN.Close();
                    this.cGRSN = null;
                    break;

                case Fichas.GruposProduccion:
                    this.cGPR.Close();
                    this.cGPR = null;
                    break;




                case Fichas.ZonasSINO: //26
                    if (this.cZSN.CanClose() == false)
                    {
                        return;
                    }
                    this.cZSN.Close();
                    this.cZSN = null;
                    break;

                case Fichas.Puestos: //27
                    cPUE.Close();
                    cPUE = null;
                    break;

                case Fichas.Descuentos: // 28
                    cDES.Close();
                    cDES = null;
                    break;

                case Fichas.Clientes: //29:
                    cCLI.Close();
                    cCLI = null;
                    break;

                case Fichas.Proveedores: // 30:
                    cPRO.Close();
                    cPRO = null;
                    break;

                case Fichas.Parametros: //31:
                    cPAR.Close();
                    cPAR = null;
                    break;

                case Fichas.Fin: //32:
                    cFIN.Close();
                    cFIN = null;
                    break;
            }


            // The number is cast without a range check. A value outside 0 to 32 builds no page,
            // yet it is still stored in PageActual at the end.
            AST = (Fichas)NumAsistente;

            // The null check covers calls made after AsistenteClose has cleared the button. The
            // Restore button is shown only on Bienvenida and Registro and hidden on every other
            // page.
            if (this._ContentButtonRestore != null)
            {
                if (AST == Fichas.Bienvenida || (int)AST == (int)Fichas.Registro)
                {
                    this._ContentButtonRestore.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this._ContentButtonRestore.Visibility = System.Windows.Visibility.Hidden;
                }
            }

            // The open phase. Each case sets the buttons, creates the page on _ContentFrame, sets
            // WindowParent before CreateLayout("main"), and copies that page's help strings. Most
            // pages get both Previous and Next.
            switch (AST)
            {
                // Registration shows neither navigation button. It moves on only through its
                // RegisterComplete event, and it calls UpdateLayout after CreateLayout.
                case Fichas.Registro:// 0:
                    SetButtonsNavigation(false, false);
                    this.cREG = new cRegistro(this._ContentFrame);
                    this.cREG.RegisterComplete += new cRegistro.RegisterCompleteEvent(cREG_RegisterComplete);
                    this.cREG.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cREG.HelpCaption;
                    this.HelpMessage = this.cREG.HelpMessage;
                    this.cREG.CreateLayout("main");
                    this.cREG.UpdateLayout();
                    break;

                // MultiTPV allows only Next. Moving on from it goes through the Advertencia check
                // in the Next handler and the CanClose check in the close phase.
                case Fichas.MultiTPV: //1:
                    SetButtonsNavigation(false, true);
                    this.cMUL = new cMultiTPV(this._ContentFrame);
                    this.cMUL.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cMUL.HelpCaption;
                    this.HelpMessage = this.cMUL.HelpMessage;
                    this.cMUL.CreateLayout("main");
                    break;

                case Fichas.ConfigSQL: //2:
                    // For the ProServer licences both navigation buttons are off
                    // here. For the other licences only Previous is on, and in Run's close phase
                    // leaving ConfigSQL needs no CanClose check.
                    switch (cCore.GetLicenseKind())
                    {
                        case pellaVo.gsUniqueID.Product.ProServerDemo:
                        case pellaVo.gsUniqueID.Product.ProServerRetail:
                            SetButtonsNavigation(false, false);
                            break;

                        default:
                            SetButtonsNavigation(true, false);
                            break;
                    }
                    this.cSQL = new cConfigSQL(this._ContentFrame);
                    this.cSQL.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cSQL.HelpCaption;
                    this.HelpMessage = this.cSQL.HelpMessage;
                    this.cSQL.RegisterComplete += new cConfigSQL.RegisterCompleteEvent(cSQL_RegisterComplete);
                    this.cSQL.CreateLayout("main");
                    break;

                // Previous is off on Bienvenida, so the wizard cannot be stepped back into
                // registration, multi-till or SQL setup from here.
                case Fichas.Bienvenida: //3:
                    SetButtonsNavigation(false, true);
                    this.cBIE = new cBienvenida(this._ContentFrame);
                    this.cBIE.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cBIE.HelpCaption;
                    this.HelpMessage = this.cBIE.HelpMessage;
                    this.cBIE.CreateLayout("main");
                    break;

                case Fichas.FechaHora:// 4:
                    SetButtonsNavigation(true, true);
                    this.cFEC = new cDateTime(this._ContentFrame);
                    this.cFEC.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cFEC.HelpCaption;
                    this.HelpMessage = this.cFEC.HelpMessage;
                    this.cFEC.CreateLayout("main");
                    break;

                case Fichas.Regiones:// 5:
                    SetButtonsNavigation(true, true);
                    this.cRGN = new cRegiones(this._ContentFrame);
                    this.cRGN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cRGN.HelpCaption;
                    this.HelpMessage = this.cRGN.HelpMessage;
                    this.cRGN.CreateLayout("main");
                    break;

                case Fichas.Modelos: //6:
                    SetButtonsNavigation(true, true);
                    this.cMOD = new cModelos(this._ContentFrame);
                    this.cMOD.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cMOD.HelpCaption;
                    this.HelpMessage = this.cMOD.HelpMessage;
                    this.cMOD.CreateLayout("main");
                    break;

                case Fichas.Divisas: //7:
                    SetButtonsNavigation(true, true);
                    this.cDIV = new cDivisas(this._ContentFrame);
                    this.cDIV.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cDIV.HelpCaption;
                    this.HelpMessage = this.cDIV.HelpMessage;
                    this.cDIV.CreateLayout("main");
                    break;

                case Fichas.Devices: //8:
                    SetButtonsNavigation(true, true);
                    this.cDEV = new cDevices(this._ContentFrame);
                    this.cDEV.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cDEV.HelpCaption;
                    this.HelpMessage = this.cDEV.HelpMessage;
                    this.cDEV.CreateLayout("main");
                    break;

                case Fichas.DataInfoEmpresa: //9:
                    SetButtonsNavigation(true, true);
                    this.cDIE = new cDataInfoEmpresa(this._ContentFrame);
                    this.cDIE.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cDIE.HelpCaption;
                    this.HelpMessage = this.cDIE.HelpMessage;
                    this.cDIE.CreateLayout("main");
                    break;

                case Fichas.Impuestos://10:
                    SetButtonsNavigation(true, true);
                    this.cIMP = new cImpuestos(this._ContentFrame);
                    this.cIMP.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cIMP.HelpCaption;
                    this.HelpMessage = this.cIMP.HelpMessage;
                    this.cIMP.CreateLayout("main");
                    break;

                case Fichas.IvaSINO://11:
                    SetButtonsNavigation(true, true);
                    this.cISN = new cIvaSINO(this._ContentFrame);
                    this.cISN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cISN.HelpCaption;
                    this.HelpMessage = this.cISN.HelpMessage;
                    this.cISN.CreateLayout("main");
                    break;

                case Fichas.Usuarios: //12:
                    SetButtonsNavigation(true, true);
                    this.cUSR = new cUsuarios(this._ContentFrame);
                    this.cUSR.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cUSR.HelpCaption;
                    this.HelpMessage = this.cUSR.HelpMessage;
                    this.cUSR.CreateLayout("main");
                    break;

                case Fichas.Medios:// 13:
                    SetButtonsNavigation(true, true);
                    this.cMED = new cMediosPago(this._ContentFrame);
                    this.cMED.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cMED.HelpCaption;
                    this.HelpMessage = this.cMED.HelpMessage;
                    this.cMED.CreateLayout("main");
                    break;

                case Fichas.Articulos:
                    SetButtonsNavigation(true, true);
                    this.cART = new cArticulos(this._ContentFrame);
                    this.cART.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cART.HelpCaption;
                    this.HelpMessage = this.cART.HelpMessage;
                    this.cART.CreateLayout("main");
                    break;

                case Fichas.Tarifas:
                    SetButtonsNavigation(true, true);
                    this.cTAR = new cTarifas(this._ContentFrame);
                    this.cTAR.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cTAR.HelpCaption;
                    this.HelpMessage = this.cTAR.HelpMessage;
                    this.cTAR.CreateLayout("main");
                    break;


                case Fichas.DIFERENCIACIONESSINO://14:
                    SetButtonsNavigation(true, true);
                    this.cPSN = new cDIFERENCIACIONESSINO(this._ContentFrame);
                    this.cPSN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPSN.HelpCaption;
                    this.HelpMessage = this.cPSN.HelpMessage;
                    this.cPSN.CreateLayout("main");
                    break;

                case Fichas.Diferenciaciones://15:
                    SetButtonsNavigation(true, true);
                    this.cPRP = new cDiferenciaciones(this._ContentFrame);
                    this.cPRP.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPRP.HelpCaption;
                    this.HelpMessage = this.cPRP.HelpMessage;
                    this.cPRP.CreateLayout("main");
                    break;


                case Fichas.CLASIFICACIONESSINO:
                    SetButtonsNavigation(true, true);
                    this.cPRSN = new cPropiedadesSINO(this._ContentFrame);
                    this.cPRSN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPRSN.HelpCaption;
                    this.HelpMessage = this.cPRSN.HelpMessage;
                    this.cPRSN.CreateLayout("main");
                    break;

                case Fichas.Clasificaciones:
                    SetButtonsNavigation(true, true);
                    this.cCLA = new cPropiedades(this._ContentFrame);
                    this.cCLA.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cCLA.HelpCaption;
                    this.HelpMessage = this.cCLA.HelpMessage;
                    this.cCLA.CreateLayout("main");
                    break;

                case Fichas.MODIFICADORESSINO:
                    SetButtonsNavigation(true, true);
                    this.cMOSN = new cModificadoresSINO(this._ContentFrame);
                    this.cMOSN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cMOSN.HelpCaption;
                    this.HelpMessage = this.cMOSN.HelpMessage;
                    this.cMOSN.CreateLayout("main");
                    break;

                case Fichas.Modificadores:
                    SetButtonsNavigation(true, true);
                    this.cMDF = new cModificadores(this._ContentFrame);
                    this.cMDF.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cMDF.HelpCaption;
                    this.HelpMessage = this.cMDF.HelpMessage;
                    this.cMDF.CreateLayout("main");
                    break;

                case Fichas.PACKSSINO:
                    SetButtonsNavigation(true, true);
                    this.cPASN = new cPacksSINO(this._ContentFrame);
                    this.cPASN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPASN.HelpCaption;
                    this.HelpMessage = this.cPASN.HelpMessage;
                    this.cPASN.CreateLayout("main");
                    break;

                case Fichas.Packs:
                    SetButtonsNavigation(true, true);
                    this.cPAK = new cPacks(this._ContentFrame);
                    this.cPAK.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPAK.HelpCaption;
                    this.HelpMessage = this.cPAK.HelpMessage;
                    this.cPAK.CreateLayout("main");
                    break;

                case Fichas.GRUPOSPRODUCCIONSINO:
                    SetButtonsNavigation(true, true);
                    this.cGRSN = new cGruposProduccionSINO(this._ContentFrame);
                    this.cGRSN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cGRSN.HelpCaption;
                    this.HelpMessage = this.cGRSN.HelpMessage;
                    this.cGRSN.CreateLayout("main");
                    break;

                case Fichas.GruposProduccion:
                    SetButtonsNavigation(true, true);
                    this.cGPR = new cGruposProduccion(this._ContentFrame);
                    this.cGPR.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cGPR.HelpCaption;
                    this.HelpMessage = this.cGPR.HelpMessage;
                    this.cGPR.CreateLayout("main");
                    break;





                case Fichas.ZonasSINO: //26
                    SetButtonsNavigation(true, true);
                    this.cZSN = new cZonasSINO(this._ContentFrame);
                    this.cZSN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cZSN.HelpCaption;
                    this.HelpMessage = this.cZSN.HelpMessage;
                    this.cZSN.CreateLayout("main");
                    break;

                case Fichas.Puestos: //27:
                    SetButtonsNavigation(true, true);
                    this.cPUE = new cPuestos(this._ContentFrame);
                    this.cPUE.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPUE.HelpCaption;
                    this.HelpMessage = this.cPUE.HelpMessage;
                    this.cPUE.CreateLayout("main");
                    break;

                case Fichas.Descuentos: // 28:
                    SetButtonsNavigation(true, true);
                    this.cDES = new cDescuentos(this._ContentFrame);
                    this.cDES.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cDES.HelpCaption;
                    this.HelpMessage = this.cDES.HelpMessage;
                    this.cDES.CreateLayout("main");
                    break;

                case Fichas.Clientes: // 29:
                    SetButtonsNavigation(true, true);
                    this.cCLI = new cClientes(this._ContentFrame);
                    this.cCLI.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cCLI.HelpCaption;
                    this.HelpMessage = this.cCLI.HelpMessage;
                    this.cCLI.CreateLayout("main");
                    break;

                case Fichas.Proveedores:// 30:
                    SetButtonsNavigation(true, true);
                    this.cPRO = new cProveedores(this._ContentFrame);
                    this.cPRO.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPRO.HelpCaption;
                    this.HelpMessage = this.cPRO.HelpMessage;
                    this.cPRO.CreateLayout("main");
                    break;

                case Fichas.Parametros:// 31:
                    SetButtonsNavigation(true, true);
                    this.cPAR = new cParametros(this._ContentFrame);
                    this.cPAR.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cPAR.HelpCaption;
                    this.HelpMessage = this.cPAR.HelpMessage;
                    this.cPAR.CreateLayout("main");
                    break;

                // The last page disables Next. The wizard then ends through the page's
                // OnAsistenteClose event, not through navigation.
                case Fichas.Fin:// 32:
                    this.SetButtonsNavigation(true, false);
                    this.cFIN = new cFin(this._ContentFrame);
                    this.cFIN.WindowParent = this.WindowOwner;
                    this.HelpCaption = this.cFIN.HelpCaption;
                    this.HelpMessage = this.cFIN.HelpMessage;
                    // The Fin page's close event is forwarded to AsistenteClose, which raises this
                    // class's own OnAsistenteClose.
                    this.cFIN.OnAsistenteClose += new cFin.AsistenteCloseHandler(cFIN_OnAsistenteClose);
                    this.cFIN.CreateLayout("main");
                    break;
            }
            // Written only after the new page exists, so during CreateLayout PageActual still
            // names the previous page.
            this.PageActual = AST;
        }

        private void cSQL_RegisterComplete()
        {

        }

        /// <summary>
        /// Runs when the registration page reports completion, while PageActual is still Registro.
        /// Each Run call made here therefore closes the registration page from inside its own
        /// event. Any path that calls no Run, including a missing database with a licence that is
        /// not one of the four Pro kinds, ends the wizard through AsistenteClose.
        /// </summary>
        private void cREG_RegisterComplete()
        {
            // Repeats InitializeLayout's choice of logo, this time reading _Server and _Version as
            // they are when registration completes.
            switch (EVTEREL.cCore._Server)
            {
                case (int)pellaVo.gsEnum.ServerEnum.CLIENT:
                    switch (EVTEREL.cCore._Version)
                    {
                        case (int)pellaVo.gsEnum.VersionEnum.BASIC:
                            this._ContentImageLogotipo.Source = (System.Windows.Media.ImageSource)pellaVo.WPF.gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal);
                            break;

                        case (int)pellaVo.gsEnum.VersionEnum.FULL:
                            this._ContentImageLogotipo.Source = (System.Windows.Media.ImageSource)pellaVo.WPF.gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_P);
                            break;
                    }
                    break;

                case (int)pellaVo.gsEnum.ServerEnum.SERVER:
                    this._ContentImageLogotipo.Source = (System.Windows.Media.ImageSource)pellaVo.WPF.gsResourceManager.getResourceBitmapSourceByBitmap(EVTEREL.Properties.Resources.LogotipoPrincipal_S);
                    break;
            }

            // Setup not yet complete. With CAJA MULTITPV set to "S", the wizard checks for the
            // sg_v2 database on the configured SQL server. If the database is missing, a ProServer
            // licence goes to ConfigSQL and a Pro licence to MultiTPV. If it exists, the wizard
            // ends.
            if (cCore.IsAsistenteCompleted() == false)
            {
                if (pellaVo.Data.gsConfigData.GetConfig("CAJA", "MULTITPV") == "S")
                {
                    string myServer = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLSERVER");
                    string myUsuario = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                    string myPassword = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                    // Server, user and password come from the CAJA settings and are passed to the
                    // "main" data connection's existence check for the database named sg_v2.
                    bool existeBD = pellaVo.Data.gsCommon.gsGDC.GetDataConnectionFindById("main").GetDatabaseExists(myServer, "sg_v2", myUsuario, myPassword);
                    if (existeBD == false)
                    {
                        switch (cCore.GetLicenseKind())
                        {
                            case pellaVo.gsUniqueID.Product.ProServerDemo:
                            case pellaVo.gsUniqueID.Product.ProServerRetail:
                                Run((int)Fichas.ConfigSQL);
                                return;

                            case pellaVo.gsUniqueID.Product.ProDemo:
                            case pellaVo.gsUniqueID.Product.ProRetail:
                                Run((int)Fichas.MultiTPV);
                                return;
                        }
                    }
                }
                else
                {
                    // "N" means a single till, so setup continues at Bienvenida. Any other value
                    // that is not "S" sends the licence to its setup page: ConfigSQL for
                    // ProServer, MultiTPV for Pro, and Bienvenida for every other licence.
                    if (pellaVo.Data.gsConfigData.GetConfig("CAJA", "MULTITPV") == "N")
                    {
                        Run((int)Fichas.Bienvenida);
                        return;
                    }
                    else
                    {
                        pellaVo.gsUniqueID.Product myPRODUCT = cCore.GetLicenseKind();
                        switch (myPRODUCT)
                        {
                            case pellaVo.gsUniqueID.Product.ProServerDemo:
                            case pellaVo.gsUniqueID.Product.ProServerRetail:
                                Run((int)Fichas.ConfigSQL);
                                break;

                            case pellaVo.gsUniqueID.Product.ProDemo:
                            case pellaVo.gsUniqueID.Product.ProRetail:
                                Run((int)Fichas.MultiTPV);
                                break;

                            default:
                                Run((int)Fichas.Bienvenida);
                                break;
                        }
                        return;
                    }
                }
            }
            else
            {
                // Setup already complete. Only a multi-till install whose database cannot be found
                // is sent back to ConfigSQL or MultiTPV according to the licence. Every other case
                // closes the wizard.
                if (cCore._MultiTPV == (int)cCore.MultiCaja.MULTITPV_SI)
                {
                    string myServer = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLSERVER");
                    string myUsuario = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLUSUARIO");
                    string myPassword = pellaVo.Data.gsConfigData.GetConfig("CAJA", "SQLPASSWORD");

                    bool existeBD = pellaVo.Data.gsCommon.gsGDC.GetDataConnectionFindById("main").GetDatabaseExists(myServer, "sg_v2", myUsuario, myPassword);
                    if (existeBD == false)
                    {
                        switch (cCore.GetLicenseKind())
                        {
                            case pellaVo.gsUniqueID.Product.ProServerDemo:
                            case pellaVo.gsUniqueID.Product.ProServerRetail:
                                Run((int)Fichas.ConfigSQL);
                                return;

                            case pellaVo.gsUniqueID.Product.ProDemo:
                            case pellaVo.gsUniqueID.Product.ProRetail:
                                Run((int)Fichas.MultiTPV);
                                return;
                        }
                    }
                }
            }
            
            

            // Reached when no branch above opened a page, so the wizard ends.
            this.AsistenteClose();
            return;
        }

        /// <summary>
        /// Sets ItemSelected and IsEnabled together for Previous and Next. Any exception is
        /// swallowed, which includes the null buttons left after AsistenteClose, so a Run call
        /// after the wizard has closed does not fail here.
        /// </summary>
        private void SetButtonsNavigation(bool LeftButton, bool RightButton)
        {
            try
            {
                this._ContentButtonLeft.ItemSelected = LeftButton;
                this._ContentButtonLeft.IsEnabled = LeftButton;
                this._ContentButtonRight.ItemSelected = RightButton;
                this._ContentButtonRight.IsEnabled = RightButton;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Lets the Fin page end the wizard through the same path as the other endings.
        /// </summary>
        private void cFIN_OnAsistenteClose()
        {
            AsistenteClose();
        }

        /// <summary>
        /// Backing delegate for OnAsistenteClose. It is read only in AsistenteClose.
        /// </summary>
        private AsistenteCloseHandler _onAsistenteClose;

        /// <summary>
        /// Both accessors carry MethodImplOptions.Synchronized, so on this instance member they
        /// lock the instance while a handler is added or removed.
        /// </summary>
        public event AsistenteCloseHandler OnAsistenteClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onAsistenteClose += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onAsistenteClose -= value;
            }
        }

        /// <summary>
        /// Ends the wizard. It clears the fields of the shared controls without removing them from
        /// _ContentCanvas, unsubscribes from the keyboard, and then notifies listeners. After this,
        /// handlers that touch these fields meet nulls, except where Run and SetButtonsNavigation
        /// guard against them.
        /// </summary>
        private void AsistenteClose()
        {
            this._ContentButtonExit = null;
            this._ContentButtonHelp = null;
            this._ContentButtonKeyboard = null;
            this._ContentButtonLeft = null;
            this._ContentButtonRight = null;
            this._ContentDateTime = null;
            this._ContentImageLogotipo = null;
            this._ContentVersion = null;

            this._ContentButtonRestore = null;

            // Removing a newly built delegate works because delegate equality compares the target
            // and the method, so this matches the one added in InitializeLayout.
            cCore.GsaVK.OnKeyboardActivatedChanged -= new pellaVo.Abstract.gsAbstractVirtualKeyboard.KeyboardActivatedChangedHandler(GsaVK_OnKeyboardActivatedChanged);

            // Raised only when at least one listener has subscribed. The listeners run
            // synchronously, after the references above are gone.
            if (_onAsistenteClose != null)
            {
                _onAsistenteClose();
            }
        }

        /// <summary>
        /// Copies every row of t0_Dispositivos from the local "hardware" database into the same
        /// table on the "main" connection. It does this once per installation, guarded by the CAJA
        /// HARDWAREINIT setting. InitializeLayout calls it each time, and the flag makes every call
        /// after a finished copy do nothing.
        /// </summary>
        public void CreateDefaultMachine()
        {
            // The flag stays unset if an exception escapes before the last line, so a failed copy
            // is tried again on the next layout.
            if (pellaVo.Data.gsConfigData.GetConfig("CAJA", "HARDWAREINIT") != "S")
            {
                pellaVo.Data.gsCommon.gsGDC.CreateConnection("hardware", "Data Source='.\\Repository\\sg_machine.sdf'; Pwd=<password>; flush interval=1");
                // When the hardware database cannot be opened (OpenConnection returns -1), the
                // connection is removed and the flag is still set to "S". The copy is then not
                // attempted again.
                if (pellaVo.Data.gsCommon.gsGDC.OpenConnection("hardware") == -1)
                {
                    pellaVo.Data.gsCommon.gsGDC.DeleteConnection("hardware");
                    pellaVo.Data.gsConfigData.SetConfig("CAJA", "HARDWAREINIT", "S");
                    return;
                }

                // Two data sources read the same table: gdsTemp from the hardware database as the
                // source, gdsMain from the main database as the target. Both are loaded before any
                // row changes.
                pellaVo.Data.gsGenericDataSource gdsTemp = new pellaVo.Data.gsGenericDataSource(WindowOwner);
                gdsTemp.ConnectionId = "hardware";
                gdsTemp.Query = "SELECT * from t0_Dispositivos";
                gdsTemp.ActivateDataConnection(false);

                pellaVo.Data.gsGenericDataSource gdsMain = new pellaVo.Data.gsGenericDataSource(WindowOwner);
                gdsMain.ConnectionId = "main";
                gdsMain.Query = "SELECT * from t0_Dispositivos";
                gdsMain.ActivateDataConnection(false);

                // Every delete goes through index 0 while the main table still reports rows,
                // instead of enumerating the collection that is being changed.
                while (gdsMain.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    gdsMain.DatabaseTable.BindingSource.TheDataTable.Rows[0].Delete();
                }

                // Fields are copied by position for each column of the source table. This relies
                // on both tables having the same column order, with the main table holding at
                // least as many columns as the source.
                foreach (System.Data.DataRow var in gdsTemp.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    System.Data.DataRow varNew = gdsMain.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    for (int i = 0; i < gdsTemp.DatabaseTable.BindingSource.TheDataTable.Columns.Count; i++)
                    {
                        varNew.SetField(i, var.Field<System.Object>(i));
                    }
                    gdsMain.DatabaseTable.BindingSource.TheDataTable.Rows.Add(varNew);
                }
                // Called after all new rows are added, and before either connection is closed.
                gdsMain.DatabaseTable.BindingSource.MustRefreshData();

                gdsMain.CloseDataConnection();
                gdsMain.Destroy();
                gdsMain = null;

                gdsTemp.CloseDataConnection();
                gdsTemp.Destroy();
                gdsTemp = null;

                // The temporary hardware connection is removed and the flag is set only after both
                // data sources have been closed and destroyed.
                pellaVo.Data.gsCommon.gsGDC.DeleteConnection("hardware");
                pellaVo.Data.gsConfigData.SetConfig("CAJA", "HARDWAREINIT", "S");
            }
        }

    }
}
