/*
 * Shows a test dialog card that displays strings from a serial device in a single edit box. A
 * caller assigns TheDevice, then calls OpenPort, which subscribes to the device's async data event
 * and starts async reading. Data arrives outside the UI thread and is passed through the
 * Dispatcher before it is written to the edit box. CanCloseCard stops reading, unsubscribes, and
 * closes and disposes the port. It runs both on the Cancel button and on every Closing event. When
 * TheDevice is null or not a serial device, both methods do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using System.Windows.Threading;

using pellaVo.Persistence;
using pellaVo.Devices;


namespace pellaVo.WPF
{
    /// <summary>
    /// gsWindowCardDeviceWANTest
    /// </summary>
    [DesignTimeVisible(true), Serializable]
    public class gsWindowCardDeviceWANTest : gsWindowCard
    {
        /// <summary>
        /// No method in this class reads or writes TicketActual.
        /// </summary>
        public gsTicket TicketActual;

        private gsEditText _ContentText;

        /// <summary>
        /// TheDevice must be set before OpenPort. When it is null or its connection is not Serial,
        /// OpenPort and CanCloseCard skip all device calls.
        /// </summary>
        public gsDeviceWAN TheDevice;

        /// <summary>
        /// Matches DeviceSCN_AsyncDataReceived, so BeginInvoke can call it with a single string
        /// argument.
        /// </summary>
        private delegate void AsyncDataReceivedDefinition(String cadena);

        /// <summary>
        /// Constructor
        /// </summary>
        public gsWindowCardDeviceWANTest()
            : base()
        {
            Kind = gsEnum.CardKind.Device;
            this.windowWidth = 400; 
            this.windowHeight = 270;

            Closing += new CancelEventHandler(gsWindowCardPreviewTicket_Closing);

            Caption = gsLanguaje.GetLanguajeString("Prueba Lector Tarjeta Magnética");

            Activated += new EventHandler(gsWindowCardDeviceWANTest_Activated);

            // Created here so the Activated handler has an object to focus even before
            // InitializeLayout, which replaces it with a new instance.
            _ContentText = new gsEditText();
        }

        void  gsWindowCardDeviceWANTest_Activated(object sender, EventArgs e)
        {
            // Any exception from Focus is swallowed, so activation never fails because of the edit
            // box.
            try
            {
                _ContentText.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm"></param>
        public gsWindowCardDeviceWANTest(Object _TheCallerForm)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
        }

        /// <summary>
        /// Runs the device cleanup on every close. After the Cancel button this is the second
        /// cleanup call. The close is never cancelled.
        /// </summary>
        void gsWindowCardPreviewTicket_Closing(object sender, CancelEventArgs e)
        {
            CanCloseCard();
            e.Cancel = false;
        }

        /// <summary>
        /// Crea el Layout del Card
        /// </summary>
        protected override void InitializeLayout()
        {
            // Builds the edit box only after the base reports the component initialized. The new
            // instance replaces the one created in the constructor.
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentText = new gsEditText();
                _ContentText.BeginInit();
                _ContentText.Caption = gsLanguaje.GetLanguajeString("Pruebe el Lector de Tarjeta Magnética");
                _ContentText.Width = 350;
                _ContentText.Height = 50;
                _ContentText.Parent = this._ContentCanvas;
                _ContentText.Left = 10;
                _ContentText.Top = 80;
                _ContentText.EndInit();
                _ContentText.CreateComponent();
            }
        }

        /// <summary>
        /// Sets the Original State of the Layout
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // Hides the first dialog button and relabels the second, leaving one visible
                // button, which the click handler treats under the name "Cancelar".
                this.TheButtons[0].Visibility = Visibility.Hidden;
                this.TheButtons[1].ButtonText = gsLanguaje.GetLanguajeString("Cerrar");

                _ContentText.Focus();
            }
        }

        /// <summary>
        /// Pulsación de los botones del diálogo
        /// </summary>
        /// <param name="sender"></param>
        protected override void gsMessageDialog_Click(object sender)
        {
            // Only "Cancelar" is handled. Clicks from buttons with any other name do nothing.
            switch (((gsEditButton)sender).Name)
            {
                case "Cancelar":
                    CanCloseCard();
                    OnWindowCardClick(ButtonKindEnum.Cancelar);
                    RunDownAnnimation();
                    DialogResult = false;
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Abre el Puerto de Comunicaciones
        /// </summary>
        public void OpenPort()
        {
            if ((TheDevice != null) &&
                (TheDevice.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial))
            {
                // The handler is subscribed before InitAsync so that data arriving right after
                // reading starts is not missed.
                TheDevice.OnAsyncDataReceived +=
                    new gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                TheDevice.InitAsync();
            }
        }

        protected bool CanCloseCard()
        {
            if ((TheDevice != null) &&
                (TheDevice.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial))
            {
                TheDevice.CloseAsync();
                // Removing a newly created delegate still unsubscribes, because delegates compare
                // equal when they share the same target and method.
                TheDevice.OnAsyncDataReceived -=
                    new gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                TheDevice.ClosePort();
                TheDevice.DisposePort();
            }
            return true;
        }

        private void DeviceSCN_OnAsyncDataReceived(string cadena)
        {
            // Marshals the string to the UI thread without blocking the device thread. Background
            // priority lets higher-priority UI work run first.
            this.Dispatcher.BeginInvoke(
                    new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived),
                    DispatcherPriority.Background,
                    new object[] { cadena });
        }

        private void DeviceSCN_AsyncDataReceived(String cadena)
        {
            this._ContentText.SetCurrentValue(cadena);
        }
    }
}
