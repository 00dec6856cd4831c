/*
 * Builds a wizard page with three columns, each a label over a button, that activate, pair and
 * synchronise a NANO device. The constructor puts the page on the given canvas. CreateLayout then
 * creates the controls and sets which buttons are enabled. It does this from the registration
 * check and from whether a device loads and its serial port opens. Each handler works through the
 * shared pellaVo.Nano.Device.DeviceNANO reference and keeps its own copy in the DeviceNANO field.
 * Close releases the controls and closes the port of that copy only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.Devices;

namespace EVTEREL
{
    /// <summary>
    /// Page object whose controls live on the content canvas of a pAsistentePage; the buttons'
    /// Enabled flags carry all of its state between clicks.
    /// </summary>
    class cConfigNano : gsGenericData
    {
        /// <summary>
        /// Hosting wizard page; its _ContentCanvas becomes this.Parent, so every control created
        /// later is placed inside it rather than directly on the caller's canvas.
        /// </summary>
        protected pAsistentePage pAP;
        protected gsAbstractEditLabel _LabelMain;
        protected gsAbstractEditLabel _LabelActivar;
        protected gsAbstractEditButton _ButtonActivar;
        protected gsAbstractEditLabel _LabelEmparejar;
        protected gsAbstractEditButton _ButtonEmparejar;
        protected gsAbstractEditLabel _LabelSincronizar;
        protected gsAbstractEditButton _ButtonSincronizar;
        /// <summary>
        /// Last device this page loaded itself. The activate handler and LoadSelection always
        /// reload it and overwrite the shared reference with it. The pair and sync handlers load it
        /// only when the shared reference is null, so it can stay null while a shared device is in
        /// use.
        /// </summary>
        private gsDeviceNNO DeviceNANO;  
        protected string ValorAnterior = "";

        /// <summary>
        /// theParent must be a Canvas: both the FrameOwner assignment and the Children calls cast
        /// it, and any other type throws InvalidCastException. All existing children are cleared
        /// first, so whatever page was shown on that canvas is replaced, not stacked.
        /// </summary>
        public cConfigNano(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Parámetros NANO");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);
            // Marks the page as the Grid kind and names the help entry shown for it.
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Parámetros NANO";
            this.HelpMessage = "HELPNANO";
        }

        /// <summary>
        /// The id argument is ignored. CreateComponents must run before LoadSelection, because
        /// LoadSelection sets Enabled on the three buttons, which are still null until they are
        /// created.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            CreateComponents();
            LoadSelection();
            return true;
        }

        protected void CreateComponents()
        {
            // Layout: the main text spans the top at y 60, and the three columns sit at x 35.5,
            // 261 and 512. Each label is 200 by 150 at y 150, so it ends at 300, and each button
            // starts at 310, leaving a 10 pixel gap.
            _LabelMain = new gsAbstractEditLabel(this.Parent);
            _LabelMain.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelMain.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _LabelMain.Top = 60;
            _LabelMain.Left = 212;
            _LabelMain.Width = 600;
            _LabelMain.Height = 90;
            _LabelMain.Parent = this.Parent;
            _LabelMain.Caption = gsLanguaje.GetHelpString("INFONANO");
            _LabelMain.CreateComponent();

            _LabelActivar = new gsAbstractEditLabel(this.Parent);
            _LabelActivar.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelActivar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _LabelActivar.Top = 150;
            _LabelActivar.Left = 35.5;
            _LabelActivar.Width = 200;
            _LabelActivar.Height = 150;
            _LabelActivar.Parent = this.Parent;
            _LabelActivar.Caption = gsLanguaje.GetHelpString("INFONANOACTIVAR");
            _LabelActivar.CreateComponent();

            // Buttons are built without a parent argument, unlike the labels, and get their Parent
            // through the property before CreateComponent is called.
            _ButtonActivar = new gsAbstractEditButton();
            _ButtonActivar.Top = 310;
            _ButtonActivar.Left = 35.5;
            _ButtonActivar.Width = 200;
            _ButtonActivar.Height = 44;
            _ButtonActivar.Parent =  this.Parent;
            _ButtonActivar.ButtonText = gsLanguaje.GetLanguajeString("Activar");
            _ButtonActivar.OnAbstractButtonClick += _ButtonActivar_OnAbstractButtonClick;
            _ButtonActivar.CreateComponent();

            _LabelEmparejar = new gsAbstractEditLabel(this.Parent);
            _LabelEmparejar.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelEmparejar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _LabelEmparejar.Top = 150;
            _LabelEmparejar.Left = 261;
            _LabelEmparejar.Width = 200;
            _LabelEmparejar.Height = 150;
            _LabelEmparejar.Parent = this.Parent;
            _LabelEmparejar.Caption = gsLanguaje.GetHelpString("INFONANOEMPAREJAR");
            _LabelEmparejar.CreateComponent();

            _ButtonEmparejar = new gsAbstractEditButton();
            _ButtonEmparejar.Top = 310;
            _ButtonEmparejar.Left = 261;
            _ButtonEmparejar.Width = 200;
            _ButtonEmparejar.Height = 44;
            _ButtonEmparejar.Parent = this.Parent;
            _ButtonEmparejar.ButtonText = gsLanguaje.GetLanguajeString("Emparejar");
            _ButtonEmparejar.OnAbstractButtonClick += _ButtonEmparejar_OnAbstractButtonClick;
            _ButtonEmparejar.CreateComponent();

            _LabelSincronizar = new gsAbstractEditLabel(this.Parent);
            _LabelSincronizar.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _LabelSincronizar.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _LabelSincronizar.Top = 150;
            _LabelSincronizar.Left = 512;
            _LabelSincronizar.Width = 200;
            _LabelSincronizar.Height = 150;
            _LabelSincronizar.Parent = this.Parent;
            _LabelSincronizar.Caption = gsLanguaje.GetHelpString("INFONANOSINCRONIZAR");
            _LabelSincronizar.CreateComponent();

            _ButtonSincronizar = new gsAbstractEditButton();
            _ButtonSincronizar.Top = 310;
            _ButtonSincronizar.Left = 512;
            _ButtonSincronizar.Width = 200;
            _ButtonSincronizar.Height = 44;
            _ButtonSincronizar.Parent = this.Parent;
            _ButtonSincronizar.ButtonText = gsLanguaje.GetLanguajeString("Sincronizar");
            _ButtonSincronizar.OnAbstractButtonClick += _ButtonSincronizar_OnAbstractButtonClick;
            _ButtonSincronizar.CreateComponent();
        }

        /// <summary>
        /// Synchronise asks for confirmation first; the whole window is disabled while the table
        /// file is generated and sent to the device.
        /// </summary>
        void _ButtonSincronizar_OnAbstractButtonClick(object sender)
        {
            gsWindowMessage msg = new gsWindowMessage(null);
            msg.BeginInit();
            msg.Kind = gsMessage.MensajeKind.Custom;
            msg.Message = gsLanguaje.GetLanguajeString("¿Desea realmente sobreescribir tola la información del punto de acceso?");
            msg.StackTrace = "";
            msg.EndInit();
            // ShowDialog returns a nullable bool, so only an explicit true goes on; false or null
            // leaves everything untouched and the window stays enabled.
            if (msg.ShowDialog() == true)
            {
                ((Window)WindowParent).IsEnabled = false;

                //Generar el fichero nanotables
                EVTEREL.cNano.FilePath = Environment.CurrentDirectory + "\\Databases\\nanotables.txt";
                // The table file is rewritten even if no device can be loaded afterwards. The
                // device is later given the same path, built the same way from
                // Environment.CurrentDirectory, so both must point at the same file.
                EVTEREL.cNano.GenerateNanoFile();

                //Si no hay nano lo cargamos
                if (pellaVo.Nano.Device.DeviceNANO == null)
                {
                    // Loads a device only when no shared one exists yet; an already shared device
                    // is reused as it is.
                    DeviceNANO = dDevices.LoadDeviceNNO();
                    if (DeviceNANO != null)
                    {
                        pellaVo.Nano.Device.DeviceNANO = DeviceNANO;
                    }
                }

                //Inicializamos el nano y lo actualizamos
                if (pellaVo.Nano.Device.DeviceNANO != null)
                {                    
                    // The path set here must match the one cNano wrote above, or SyncDatabase
                    // would read a different file.
                    pellaVo.Nano.Device.FilePath = Environment.CurrentDirectory + "\\Databases\\nanotables.txt";
                    pellaVo.Nano.Device.SyncDatabase();

                    msg = new gsWindowMessage(null);
                    msg.BeginInit();
                    msg.Kind = gsMessage.MensajeKind.Information;
                    msg.Message = gsLanguaje.GetLanguajeString("Punto de acceso sincronizado.");
                    msg.StackTrace = "";
                    msg.EndInit();
                    // The window is re-enabled only after the user closes this confirmation.
                    msg.ShowDialog();

                    ((Window)WindowParent).IsEnabled = true;
                }
                else
                {
                    // Failure path when no device exists even after the load attempt; the file
                    // generated above is kept.
                    msg = new gsWindowMessage(null);
                    msg.BeginInit();
                    msg.Kind = gsMessage.MensajeKind.Custom;
                    msg.Message = gsLanguaje.GetLanguajeString("No se ha podido sincronizar el punto de acceso.");
                    msg.StackTrace = "";
                    msg.EndInit();
                    msg.ShowDialog();
                    ((Window)WindowParent).IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Pairing has no confirmation. It takes the shared device, loading one only if none is
        /// shared yet.
        /// </summary>
        void _ButtonEmparejar_OnAbstractButtonClick(object sender)
        {
            if (pellaVo.Nano.Device.DeviceNANO == null)
            {
                DeviceNANO = dDevices.LoadDeviceNNO();
                if (DeviceNANO != null)
                {
                    pellaVo.Nano.Device.DeviceNANO = DeviceNANO;
                }
            }

            if (pellaVo.Nano.Device.DeviceNANO != null)
            {
                // Activar modo visible del nano para emparejar el dispositivo
                pellaVo.Nano.Device.EnabledVisibleMode();

                // The visible mode stays on exactly as long as this dialog is open. Its result is
                // ignored, so accept and cancel both end pairing and switch the mode off below.
                gsWindowMessage msg = new gsWindowMessage(null);
                msg.BeginInit();
                msg.Kind = gsMessage.MensajeKind.Information;
                msg.Message = gsLanguaje.GetLanguajeString("Enlace ahora los mandos. Pulse aceptar o cancelar cuando finalice el proceso.");
                msg.StackTrace = "";
                msg.EndInit();
                msg.ShowDialog();

                // Desactivar modo visible del nano.
                pellaVo.Nano.Device.DisabledVisibleMode();
            }
            else
            {
                // Reached when loading returned null; visible mode was never switched on, so
                // nothing has to be switched off.
                gsWindowMessage msg = new gsWindowMessage(null);
                msg.BeginInit();
                msg.Kind = gsMessage.MensajeKind.Custom;
                msg.Message = gsLanguaje.GetLanguajeString("No se ha podido inicializar el dispositivo NANO.");
                msg.StackTrace = "";
                msg.EndInit();
                msg.ShowDialog();
                ((Window)WindowParent).IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the registration popup, then rechecks registration and sets the buttons from the
        /// result. Registered, device loaded, port opened: pair and sync on, activate off.
        /// Registered but load or open failed: all three off. Not registered: only activate on.
        /// </summary>
        void _ButtonActivar_OnAbstractButtonClick(object sender)
        {
            cPopup_RegistroNano registro = new cPopup_RegistroNano(WindowParent);
            registro.CardCaption = gsLanguaje.GetLanguajeString("Activar licencia NANO.");
            registro.CardKind = pellaVo.gsEnum.CardKind.Custom;
            registro.CardParent = WindowParent;            
            // The registration check below runs after this call returns, so a licence entered in
            // the popup is seen by VerifyRegistrationNano.
            registro.CreateLayout("main");

            //Miramos si el punto de acceso está activado o no.
            if (cCore.VerifyRegistrationNano() == true)
            {                
                DeviceNANO = dDevices.LoadDeviceNNO();
                if (DeviceNANO != null)
                {
                    pellaVo.Nano.Device.DeviceNANO = DeviceNANO;
                    // Here a non-zero OpenSerial result counts as success; LoadSelection tests the
                    // same call the other way round, with 0 meaning failure.
                    if (pellaVo.Nano.Device.OpenSerial() != 0)
                    {
                        _ButtonEmparejar.Enabled = true;
                        _ButtonSincronizar.Enabled = true;
                        _ButtonActivar.Enabled = false;
                    }
                    else
                    {
                        _ButtonEmparejar.Enabled = false;
                        _ButtonSincronizar.Enabled = false;
                        _ButtonActivar.Enabled = false;

                        new gsAbstractMessage(null)
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("No se ha podido inicializar el dispositivo NANO."),
                            StackTrace = ""
                        }.Run(null);
                    }
                }
                else
                {
                    _ButtonEmparejar.Enabled = false;
                    _ButtonSincronizar.Enabled = false;
                    _ButtonActivar.Enabled = false;
                }
            }
            else
            {
                _ButtonEmparejar.Enabled = false;
                _ButtonSincronizar.Enabled = false;
                _ButtonActivar.Enabled = true;
            }

            // The popup is closed only after the button states are set, and both paths reach this
            // point.
            registro.Close();
            registro = null;
           
        }

        /// <summary>
        /// Closing is never refused; the page holds no unsaved input.
        /// </summary>
        public override bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Carga la pestaña de punto de acceso NANO
        /// </summary>
        private void LoadSelection()
        {
            // Unlike the activate handler, demo mode also passes this check. Example: in demo mode
            // without registration, with a device that loads and OpenSerial returning 1, pair and
            // sync are enabled and activate is disabled.
            if (cCore.VerifyRegistrationNano() == true||cCore.IsDemo)
            {
                DeviceNANO = dDevices.LoadDeviceNNO();
                if (DeviceNANO != null)
                {
                    pellaVo.Nano.Device.DeviceNANO = DeviceNANO;
                    // OpenSerial returning 0 is treated as failure: every button is disabled and
                    // an error message is shown.
                    if (pellaVo.Nano.Device.OpenSerial() == 0)
                    {
                        _ButtonEmparejar.Enabled = false;
                        _ButtonSincronizar.Enabled = false;
                        _ButtonActivar.Enabled = false;                        

                        new gsAbstractMessage(null)
                        {
                            Kind = gsMessage.MensajeKind.Error,
                            Message = gsLanguaje.GetLanguajeString("No se ha podido inicializar el dispositivo NANO."),
                            StackTrace = ""
                        }.Run(null);
                    }
                    else
                    {
                        _ButtonEmparejar.Enabled = true;
                        _ButtonSincronizar.Enabled = true;
                        _ButtonActivar.Enabled = false;
                    }
                }
                else
                {
                    // No device could be loaded although registration or demo passed. All buttons
                    // are disabled and no message is shown.
                    _ButtonEmparejar.Enabled = false;
                    _ButtonSincronizar.Enabled = false;
                    _ButtonActivar.Enabled = false;
                }
            }
            else
            {
                // Without registration and outside demo mode, activating is the only action
                // offered.
                _ButtonEmparejar.Enabled = false;
                _ButtonSincronizar.Enabled = false;
                _ButtonActivar.Enabled = true;
            }

        }

        /// <summary>
        /// Returns true without checking anything.
        /// </summary>
        private bool SaveSelection()
        {
            return true;
        }
        
        /// <summary>
        /// Assumes CreateLayout has run. If it has not, the control fields are still null and the
        /// first Dispose throws NullReferenceException.
        /// </summary>
        public override void Close()
        {
            _LabelMain.Dispose();
            _LabelMain = null;

            _ButtonActivar.Dispose();
            _ButtonActivar = null;

            _LabelActivar.Dispose();
            _LabelActivar = null;

          
            _ButtonEmparejar.Dispose();
            _ButtonEmparejar = null;

            _LabelEmparejar.Dispose();
            _LabelEmparejar = null;

            _ButtonSincronizar.Dispose();
            _ButtonSincronizar = null;

            _LabelSincronizar.Dispose();
            _LabelSincronizar = null;

            // Only a device this page loaded is closed here. The shared
            // pellaVo.Nano.Device.DeviceNANO reference is left as it is.
            if (DeviceNANO != null)            
            {
                DeviceNANO.ClosePort();
                DeviceNANO = null;
            }

            // The base close runs last, after the controls and this page's port are released.
            base.Close();
        }

    }
}
