/*
 * Builds a WPF card where the user picks a device model and edits its connection settings, then
 * keeps one shared device object in step with what the card shows. Subclasses set DeviceKind and
 * TheDevice in their constructors. InitializeLayout then uses DeviceKind to choose the image,
 * caption and model list, creates three overlapping connection panels, and loads the device's
 * stored values into them. Choosing a model in the combo box looks the model up, shows the panel
 * for its connection kind, and may reload settings. Edits in the serial or Windows panel are
 * copied back into TheDevice, and GetCurrentConfig returns that same object.
 */
using System;
using pellaVo.WPF;
using pellaVo.Devices;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Base card for every device kind; subclasses only fix DeviceKind and the device instance, and
    /// all per-kind branching happens here through switches on DeviceKind.
    /// </summary>
    public class gsWindowCardDeviceGeneric : gsWindowCard
    {
        /// <summary>
        /// Read by InitializeLayout, PopulateModels and the model-change handler; subclasses set it
        /// after the base constructor has run, so it is already in place when layout is
        /// initialized. A value outside the switch cases leaves the card with no image, caption or
        /// model list.
        /// </summary>
        protected gsEnum.DeviceKindEnum DeviceKind;
        /// <summary>
        /// Holds whatever the caller assigns through DataSourceModels; the property adds no logic
        /// around it.
        /// </summary>
        protected object dataSourceModels = null;
        protected object dataSourceModelsList = null;
        /// <summary>
        /// Device picture placed at (5,70); its bitmap scaling mode is set to high quality in the
        /// constructor.
        /// </summary>
        protected System.Windows.Controls.Image _ContentImageDevice;
        /// <summary>
        /// Model picker whose list shows DeviceName and whose key is DeviceCode, so its
        /// value-changed event passes a code string to _ContentModels_OnControlValueChanged.
        /// </summary>
        protected gsEditComboBox _ContentModels;
        /// <summary>
        /// Serial, keyboard and Windows panels all sit at (200,140) with the same 400x240 size;
        /// they start hidden and the model handler makes at most one of them visible.
        /// </summary>
        protected gsPanelDeviceConfigSerial _PanelSerie;
        protected gsPanelDeviceConfigKeyboard _PanelKeyboard;
        protected gsPanelDeviceConfigWindows _PanelWindows;

        /// <summary>
        /// Backing field of TheDevice; the test handlers reach it directly, so both names refer to
        /// the same object.
        /// </summary>
        private gsBaseDevice theDevice = null;

        public object DataSourceModels
        {
            get { return dataSourceModels; }
            set
            {
                dataSourceModels = value;
            }
        }

        public object DataSourceModelsList
        {
            get { return dataSourceModelsList; }
            set
            {
                dataSourceModelsList = value;
            }
        }

        /// <summary>
        /// Shared device object that the panels write into and GetCurrentConfig hands out; most
        /// members dereference it, but only some check it for null.
        /// </summary>
        protected gsBaseDevice TheDevice
        {
            get { return theDevice; }
            set { theDevice = value; }
        }

        /// <summary>
        /// Creates the image and combo box and subscribes to model changes; the configuration
        /// panels are not built here but later, in InitializeLayout.
        /// </summary>
        public gsWindowCardDeviceGeneric()
        {
            Kind = gsEnum.CardKind.Device;
            // Fixed card size of 640x480 used by the base card.
            windowWidth = 640;
            windowHeight = 480;

            _ContentImageDevice = new System.Windows.Controls.Image();
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(_ContentImageDevice, System.Windows.Media.BitmapScalingMode.HighQuality);

            _ContentModels = new gsEditComboBox();

            this._ContentModels.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler(_ContentModels_OnControlValueChanged);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls and the model subscription exist
        /// before the caller window is stored.
        /// </summary>
        public gsWindowCardDeviceGeneric(object _TheCallerForm)
            : this()
        {
            // A non-null argument that is not a Window throws InvalidCastException here; null is
            // stored as null.
            this.TheCallerWindow = (System.Windows.Window)_TheCallerForm;
        }

        /// <summary>
        /// Runs only once ComponentInitialized is true; the order of the steps below matters
        /// because later steps use controls created by earlier ones.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();

                // The image is added to the canvas directly, while the combo box and panels are
                // attached by setting their Parent property.
                this._ContentCanvas.Children.Add(_ContentImageDevice);

                // Properties are set between BeginInit and EndInit so the control takes them as
                // one batch.
                _ContentModels.BeginInit();
                _ContentModels.ElementFontColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                _ContentModels.Caption = gsLanguaje.GetLanguajeString("Seleccione el modelo del dispositivo:");
                _ContentModels.Parent = _ContentCanvas;
                _ContentModels.Width = 360;
                _ContentModels.EndInit();

                // Each device kind gets its own image and localized caption; DRA, for example,
                // gets Image_DRA and the drawer caption. An unlisted kind keeps the base caption
                // and no image.
                switch (DeviceKind)
                {
                    case gsEnum.DeviceKindEnum.VFD:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_VFD);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo VISOR");
                        break;
                    case gsEnum.DeviceKindEnum.DRA:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_DRA);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo CAJÓN");
                        break;
                    case gsEnum.DeviceKindEnum.PRT:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_PRN);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo IMPRESORA");
                        break;
                    case gsEnum.DeviceKindEnum.SCA:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_SCA);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo BALANZA");
                        break;
                    case gsEnum.DeviceKindEnum.SCN:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_SCN);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo SCANNER");
                        break;
                    case gsEnum.DeviceKindEnum.TEF:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_TEF);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo DE PAGO");
                        break;
                    case gsEnum.DeviceKindEnum.WAN:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_WAN);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo DE BANDA MAGNÉTICA");
                        break;
                    case gsEnum.DeviceKindEnum.NNO:
                        gsResourceManager.AssignImage(_ContentImageDevice, gsCore.Image_NNO);
                        this.Caption = gsLanguaje.GetLanguajeString("Configuración del Dispositivo PUNTO DE ACCESO NANO");
                        break;
                }

                // The panels must exist before the next two calls, because filling the combo box
                // may raise the model handler and LoadDeviceParams writes into the panels.
                CreateConfigurationPanels();

                // Sets the combo box list from the catalogue for DeviceKind.
                PopulateModels();

                // Passing true makes LoadDeviceParams skip the defaults prompt and end by
                // selecting the device's current model in the combo box.
                LoadDeviceParams(true);
            }
        }

        /// <summary>
        /// Also gated on ComponentInitialized; it reapplies the combo box width and places the
        /// image and combo box side by side on the same row.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeStyle();

                _ContentModels.Width = 360;

                PosicionaLeftTop(_ContentImageDevice, 5, 70);
                PosicionaLeftTop(_ContentModels, 200, 70);
            }
        }

        #region Panels

        /// <summary>
        /// Builds the three connection panels with the same size and position and leaves them
        /// hidden; the serial and Windows panels get both test and value-change handlers, while the
        /// keyboard panel gets only its test handler here.
        /// </summary>
        protected void CreateConfigurationPanels()
        {
            _PanelSerie = new gsPanelDeviceConfigSerial();
            _PanelSerie.BeginInit();
            _PanelSerie.Parent = this._ContentCanvas;
            _PanelSerie.Width = 400;
            _PanelSerie.Height = 240;
            _PanelSerie.EndInit();
            // Hidden after EndInit so that only the model handler decides which panel shows.
            _PanelSerie.Visibility = System.Windows.Visibility.Hidden;
            _PanelSerie.OnButtonTestClick += new gsPanelDeviceConfigGeneric.TestButtonHandler(_PanelSerie_OnButtonTestClick);
            _PanelSerie.OnControlValueChanged += new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelSerie_OnControlValueChanged);
            PosicionaLeftTop(_PanelSerie, 200, 140);

            _PanelKeyboard = new gsPanelDeviceConfigKeyboard();
            _PanelKeyboard.BeginInit();
            _PanelKeyboard.Parent = this._ContentCanvas;
            _PanelKeyboard.Width = 400;
            _PanelKeyboard.Height = 240;
            _PanelKeyboard.EndInit();
            _PanelKeyboard.Visibility = System.Windows.Visibility.Hidden;
            _PanelKeyboard.OnButtonTestClick += new gsPanelDeviceConfigGeneric.TestButtonHandler(_PanelKeyboard_OnButtonTestClick);
            // Its value-change handler is added only in LoadDeviceParams, when the stored model
            // uses a keyboard connection.
            PosicionaLeftTop(_PanelKeyboard, 200, 140);

            _PanelWindows = new gsPanelDeviceConfigWindows();
            _PanelWindows.BeginInit();
            _PanelWindows.Parent = this._ContentCanvas;
            _PanelWindows.Width = 400;
            _PanelWindows.Height = 240;
            _PanelWindows.EndInit();
            _PanelWindows.Visibility = System.Windows.Visibility.Hidden;
            _PanelWindows.OnButtonTestClick += new gsPanelDeviceConfigGeneric.TestButtonHandler(_PanelWindows_OnButtonTestClick);
            _PanelWindows.OnControlValueChanged += new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelWindows_OnControlValueChanged);
            PosicionaLeftTop(_PanelWindows, 200, 140);
        }

        /// <summary>
        /// Copies all five serial settings from the panel into TheDevice whenever any one of them
        /// changes, so TheDevice always mirrors the whole panel, not just the edited field.
        /// </summary>
        void _PanelSerie_OnControlValueChanged(object sender, object newvalue)
        {
            if (TheDevice != null)
            {
                TheDevice.PortBits = GetDeviceSerialBits();
                TheDevice.PortParity = GetDeviceSerialParity();
                TheDevice.Port = GetDeviceSerialPortNumber();
                TheDevice.PortSpeed = GetDeviceSerialSpeed();
                TheDevice.PortStopBits = GetDeviceSerialStopBits();
            }
        }

        /// <summary>
        /// The Windows queue name is stored in the same Port property that serial devices use for
        /// the port number.
        /// </summary>
        void _PanelWindows_OnControlValueChanged(object sender, object newvalue)
        {
            if (TheDevice != null)
            {
                TheDevice.Port = GetDeviceWindowsQueue();
            }
        }

        void _PanelKeyboard_OnControlValueChanged(object sender, object newvalue)
        {

        }

        /// <summary>
        /// Returns the live TheDevice reference, so later edits in the card still show through the
        /// returned object.
        /// </summary>
        public virtual object GetCurrentConfig()
        {
            return this.TheDevice;
        }

        /// <summary>
        /// Checks only the panel that matches the model's connection kind; it returns false when no
        /// model is set, and for Network or any other kind.
        /// </summary>
        public bool Filled()
        {
            if (this.TheDevice.DeviceModel != null)
            {
                switch (this.TheDevice.DeviceModel.DeviceModelConnectionKind)
                {
                    case gsEnum.DeviceConnectionKindEnum.Serial:
                        return _PanelSerie.Filled();
                    case gsEnum.DeviceConnectionKindEnum.Keyboard:
                        return _PanelKeyboard.Filled();
                    case gsEnum.DeviceConnectionKindEnum.Windows:
                        return _PanelWindows.Filled();
                    default:
                        return false;
                }
            }
            else
                return false;
        }

        #endregion

        /// <summary>
        /// The combo box displays each model's DeviceName and reports its DeviceCode, which the
        /// model handler later passes to GetModelByCode.
        /// </summary>
        public void PopulateModels()
        {
            _ContentModels.DataSourceListPath = "DeviceName";
            _ContentModels.DataSourceListKey = "DeviceCode";
            
            // The same DeviceKind mapping as in InitializeLayout; for example, DRA reads
            // DeviceModels_CASHDRAWER.Models. An unlisted kind leaves DataSourceList as it was.
            switch (DeviceKind)
            {
                case gsEnum.DeviceKindEnum.VFD:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_VFD.Models;
                    break;
                case gsEnum.DeviceKindEnum.DRA:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_CASHDRAWER.Models;
                    break;
                case gsEnum.DeviceKindEnum.PRT:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_PRINTER.Models;
                    break;
                case gsEnum.DeviceKindEnum.SCA:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_SCALE.Models;
                    break;
                case gsEnum.DeviceKindEnum.SCN:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_SCANNER.Models;
                    break;
                case gsEnum.DeviceKindEnum.TEF:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_TEF.Models;
                    break;
                case gsEnum.DeviceKindEnum.WAN:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_WAND.Models;
                    break;
                case gsEnum.DeviceKindEnum.NNO:
                    _ContentModels.DataSourceList = Persistence.gsCore.DeviceModels_NANO.Models;
                    break;
            }
        }

        /// <summary>
        /// Pushes TheDevice's stored connection values into the matching panel. With
        /// loaddevicemodel false, a serial model that has a default speed first asks whether to
        /// apply the defaults. With true, it ends by selecting the model through SetDeviceModel.
        /// Nothing happens without a device or a model.
        /// </summary>
        protected void LoadDeviceParams(bool loaddevicemodel)
        {
            if (TheDevice != null && TheDevice.DeviceModel != null)
            {
                //primero cargar los valores devueltos por el dispositivo
                switch (TheDevice.DeviceModel.DeviceModelConnectionKind)
                {
                    case gsEnum.DeviceConnectionKindEnum.Serial:
                        // The serial handler is detached while the panel is refilled; if setting
                        // one panel property raised it, it would copy the not-yet-updated fields
                        // back over TheDevice. The -= and += pair also keeps exactly one
                        // subscription, however often this runs.
                        this._PanelSerie.OnControlValueChanged -= new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelSerie_OnControlValueChanged);
                        // The prompt appears only on a model change made through the combo box
                        // (loaddevicemodel false), never on the first load of the card.
                        if (TheDevice.GetDefaultSpeed() != null && loaddevicemodel == false)
                        {
                            gsWindowMessage gswmessage = new gsWindowMessage(null);
                            gswmessage.BeginInit();
                            gswmessage.Kind = gsMessage.MensajeKind.Alert;
                            gswmessage.Message = gsLanguaje.GetLanguajeString("¿Desea utilizar los valores por defecto de este dispositivo?");
                            gswmessage.StackTrace = "";
                            gswmessage.EndInit();
                            // ShowDialog returns a nullable bool; only true applies the defaults,
                            // and false or null keeps the current values.
                            bool? result = gswmessage.ShowDialog();

                            if (result == true && result != null)
                            {
                                // The default speed comes back as text, is converted to an int and
                                // mapped to the speed enum; for example, "9600" becomes 9600 and
                                // is passed to EnumFromBaud. Text that is not a number makes
                                // Convert throw here.
                                TheDevice.PortSpeed = gsEnum.EnumFromBaud(Convert.ToInt32(TheDevice.GetDefaultSpeed()));
                                if (TheDevice.GetDefaultPort() != null)
                                    TheDevice.Port = TheDevice.GetDefaultPort();
                                
                                if (TheDevice.GetDefaultBits() != null)
                                {
                                    // Only the exact strings "7" and "8" are mapped; any other
                                    // string leaves PortBits unchanged.
                                    switch (TheDevice.GetDefaultBits())
                                    {
                                        case "7":
                                            TheDevice.PortBits = gsEnum.SerialPortBitsEnum.b_7;
                                            break;
                                        case "8":
                                            TheDevice.PortBits = gsEnum.SerialPortBitsEnum.b_8;
                                            break;
                                    }
                                }

                                if (TheDevice.GetDefaultStopBits() != null)
                                {
                                    // Matches the exact strings "0", "1", "15" and "2"; any other
                                    // string keeps the current stop bits.
                                    switch (TheDevice.GetDefaultStopBits())
                                    {
                                        case "0":
                                            TheDevice.PortStopBits = gsEnum.SerialPortStopBitsEnum.sb_0;
                                            break;
                                        case "1":
                                            TheDevice.PortStopBits = gsEnum.SerialPortStopBitsEnum.sb_1;
                                            break;
                                        case "15":
                                            TheDevice.PortStopBits = gsEnum.SerialPortStopBitsEnum.sb_15;
                                            break;
                                        case "2":
                                            TheDevice.PortStopBits = gsEnum.SerialPortStopBitsEnum.sb_2;
                                            break;
                                    }
                                }

                                if (TheDevice.GetDefaultParity() != null)
                                {
                                    // The parity strings are matched case-sensitively: "Even",
                                    // "None" or "Odd"; anything else leaves PortParity as it was.
                                    switch (TheDevice.GetDefaultParity())
                                    {
                                        case "Even":
                                            TheDevice.PortParity = gsEnum.SerialPortParityEnum.prt_Even;
                                            break;
                                        case "None":
                                            TheDevice.PortParity = gsEnum.SerialPortParityEnum.prt_None;
                                            break;
                                        case "Odd":
                                            TheDevice.PortParity = gsEnum.SerialPortParityEnum.prt_Odd;
                                            break;
                                    }
                                }
                            }
                            // Runs whether or not the defaults were accepted, so the panel always
                            // shows what TheDevice now holds.
                            SetDeviceSerialBits(TheDevice.PortBits);
                            SetDeviceSerialParity(TheDevice.PortParity);
                            SetDeviceSerialPortNumber(TheDevice.Port);
                            SetDeviceSerialSpeed(TheDevice.PortSpeed);
                            SetDeviceSerialStopBits(TheDevice.PortStopBits);
                        }
                        else
                        {
                            SetDeviceSerialBits(TheDevice.PortBits);
                            SetDeviceSerialParity(TheDevice.PortParity);
                            SetDeviceSerialPortNumber(TheDevice.Port);
                            SetDeviceSerialSpeed(TheDevice.PortSpeed);
                            SetDeviceSerialStopBits(TheDevice.PortStopBits);
                        }
                        // Reattached only after all five panel values are in place.
                        this._PanelSerie.OnControlValueChanged += new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelSerie_OnControlValueChanged);
                        // Selects the model in the combo box and runs the model handler once; that
                        // handler calls this method again only with false, so the recursion stops
                        // after one level.
                        if (loaddevicemodel == true)
                            SetDeviceModel();
                        break;
                    case gsEnum.DeviceConnectionKindEnum.Windows:
                        // The same detach, fill and reattach order as the serial case, here for
                        // the single queue name.
                        this._PanelWindows.OnControlValueChanged -= new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelWindows_OnControlValueChanged);
                        SetDeviceWindowsQueue(TheDevice.Port);
                        this._PanelWindows.OnControlValueChanged += new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelWindows_OnControlValueChanged);
                        if (loaddevicemodel == true)
                            SetDeviceModel();
                        break;
                    case gsEnum.DeviceConnectionKindEnum.Keyboard:
                        // There are no values to load; the -= and += pair only makes sure the
                        // keyboard handler is attached exactly once.
                        _PanelKeyboard.OnControlValueChanged -= new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelKeyboard_OnControlValueChanged);
                        _PanelKeyboard.OnControlValueChanged += new gsPanelDeviceConfigGeneric.ControlValueChangedHandler(_PanelKeyboard_OnControlValueChanged);
                        if (loaddevicemodel == true)
                            SetDeviceModel();
                        break;
                }
            }
        }

        /// <summary>
        /// Reacts to a model code from the combo box or from SetDeviceModel. It resolves the code
        /// against the catalogue for DeviceKind and records whether the model changed. It then
        /// shows the matching panel and reloads parameters only for a different model.
        /// </summary>
        private void _ContentModels_OnControlValueChanged(object sender, object newvalue)
        {
            // Ignores null and anything that is not a string, such as a non-string item the combo
            // box may report.
            if (newvalue != null && newvalue.GetType().Name.ToString() == "String")
            {
                // Stays false unless the current model equals the one the code resolves to. A
                // false value later triggers LoadDeviceParams(false), so picking the same model
                // again keeps the user's edits.
                bool isequal = false;

                // Assumes TheDevice is set; unlike the panel handlers, this method does not check
                // it for null.
                TheDevice.DeviceKind = DeviceKind;
                switch (DeviceKind)
                {
                    case gsEnum.DeviceKindEnum.VFD:
                        try
                        {
                            // Compared before assigning, because the next step replaces
                            // DeviceModel. A lookup that throws leaves isequal false.
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_VFD.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            // If the lookup throws, DeviceModel becomes null, so the panels below
                            // stay hidden and no parameters are loaded. The same pattern repeats
                            // for every device kind below.
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_VFD.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.DRA:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_CASHDRAWER.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = Persistence.gsCore.DeviceModels_CASHDRAWER.GetModelByCode((string)newvalue);
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.PRT:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_PRINTER.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_PRINTER.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.SCA:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_SCALE.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_SCALE.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.SCN:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_SCANNER.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_SCANNER.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.TEF:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_TEF.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_TEF.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.WAN:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_WAND.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_WAND.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                    case gsEnum.DeviceKindEnum.NNO:
                        try
                        {
                            if (TheDevice.DeviceModel == Persistence.gsCore.DeviceModels_NANO.GetModelByCode((string)newvalue))
                                isequal = true;
                        }
                        catch { }

                        try
                        {
                            TheDevice.DeviceModel = (Persistence.gsCore.DeviceModels_NANO.GetModelByCode((string)newvalue));
                        }
                        catch
                        {
                            TheDevice.DeviceModel = null;
                        }
                        break;
                }

                // All panels are hidden first so that a switch between connection kinds never
                // leaves two visible; a Network model or a null model leaves all three hidden.
                _PanelSerie.Visible = false;
                _PanelKeyboard.Visible = false;
                _PanelWindows.Visible = false;

                // DeviceName receives the same string that was used as the model code for the
                // lookup.
                TheDevice.DeviceName = (string)newvalue;
                TheDevice.DeviceKind = DeviceKind;
                if (TheDevice.DeviceModel != null)
                {
                    switch (TheDevice.DeviceModel.DeviceModelConnectionKind)
                    {
                        case gsEnum.DeviceConnectionKindEnum.Serial:
                            _PanelSerie.Visible = true;
                            break;
                        case gsEnum.DeviceConnectionKindEnum.Keyboard:
                            _PanelKeyboard.Visible = true;
                            break;
                        case gsEnum.DeviceConnectionKindEnum.Windows:
                            _PanelWindows.Visible = true;
                            break;
                        case gsEnum.DeviceConnectionKindEnum.Network:
                            break;
                    }

                    // Loads with false so the serial defaults prompt can appear and SetDeviceModel
                    // is not called again.
                    if (isequal == false)
                        LoadDeviceParams(false);
                }
            }
        }

        #region TestEvent

        /// <summary>
        /// Runs the device's test command and always closes and disposes the port afterwards; an
        /// exception from Command_Test still propagates once the port is released.
        /// </summary>
        public virtual void _PanelSerie_OnButtonTestClick(object sender)
        {
            if (TheDevice != null)
            {
                try
                {
                    TheDevice.Command_Test();
                }
                finally
                {
                    // ClosePort runs before DisposePort, even when the test failed.
                    TheDevice.ClosePort();
                    this.theDevice.DisposePort();
                }
            }
        }

        /// <summary>
        /// Keyboard devices get no test action here; subclasses may override this.
        /// </summary>
        public virtual void _PanelKeyboard_OnButtonTestClick(object sender)
        {

        }

        /// <summary>
        /// Same test-and-release sequence as the serial test, used for Windows-connected devices.
        /// </summary>
        public virtual void _PanelWindows_OnButtonTestClick(object sender)
        {
            if (TheDevice != null)
            {
                try
                {
                    TheDevice.Command_Test();
                }
                finally
                {
                    TheDevice.ClosePort();
                    this.theDevice.DisposePort();
                }
            }
        }

        #endregion

        /// <summary>
        /// Selects the device's model code in the combo box and then calls the model handler
        /// directly with that code. Any exception is swallowed, so a model code missing from the
        /// list leaves the card unchanged instead of failing.
        /// </summary>
        protected void SetDeviceModel()
        {
            //veririca el modelo y llama a la función del evento del cambio del modelo
            try
            {
                if (TheDevice.DeviceModel != null)
                {
                    _ContentModels._ContentComboBox.SelectedValue = this.TheDevice.DeviceModel.DeviceCode;
                    // Called explicitly so the panel visibility and the isequal check run even if
                    // setting SelectedValue raises no event.
                    _ContentModels_OnControlValueChanged(this, this.TheDevice.DeviceModel.DeviceCode);
                }
            }
            catch { }
        }

        #region GrupoImpresora

        /// <summary>
        /// These getters and setters pass values straight to the serial and Windows panels; they
        /// need CreateConfigurationPanels to have run first.
        /// </summary>
        public gsEnum.SerialPortSpeedEnum GetDeviceSerialSpeed()
        {
            return _PanelSerie.PortSpeed;
        }

        public void SetDeviceSerialSpeed(gsEnum.SerialPortSpeedEnum speed)
        {
            _PanelSerie.PortSpeed = speed;
        }

        public gsEnum.SerialPortBitsEnum GetDeviceSerialBits()
        {
            return _PanelSerie.PortBits;
        }

        public void SetDeviceSerialBits(gsEnum.SerialPortBitsEnum bits)
        {
            _PanelSerie.PortBits = bits;
        }

        public gsEnum.SerialPortStopBitsEnum GetDeviceSerialStopBits()
        {
            return _PanelSerie.PortStopBits;
        }

        public void SetDeviceSerialStopBits(gsEnum.SerialPortStopBitsEnum stopbits)
        {
            _PanelSerie.PortStopBits = stopbits;
        }

        public gsEnum.SerialPortParityEnum GetDeviceSerialParity()
        {
            return _PanelSerie.PortParity;
        }

        public void SetDeviceSerialParity(gsEnum.SerialPortParityEnum Parity)
        {
            _PanelSerie.PortParity = Parity;
        }

        public string GetDeviceSerialPortNumber()
        {
            return _PanelSerie.PortNumber;
        }

        public void SetDeviceSerialPortNumber(string number)
        {
            _PanelSerie.PortNumber = number;
        }

        /// <summary>
        /// The Windows panel's queue name is what ends up in TheDevice.Port for Windows-connected
        /// devices.
        /// </summary>
        public string GetDeviceWindowsQueue()
        {
            return _PanelWindows.QueueName;
        }

        public void SetDeviceWindowsQueue(string queue)
        {
            _PanelWindows.QueueName = queue;
        }

        #endregion

    }
}
