/*
 * Test window for a scanner device that shows one edit text and fills it with whatever the device
 * sends. TheDevice must be set before OpenPort is called. OpenPort subscribes to the device's
 * async data event and starts reading. Each string that arrives is queued onto the window's
 * Dispatcher and written into the edit text. Closing the window, by the Cancel button or any other
 * way, runs CanCloseCard, which stops reading, unsubscribes, and closes and disposes the port. A
 * null or non-serial device is left untouched by both paths.
 */
using System;
using System.Linq;
using pellaVo.Persistence;
using pellaVo.Devices;

namespace pellaVo.WPF
{
    public class gsWindowCardDeviceSCNTest : gsWindowCard 
        
    {
        public gsTicket TicketActual;
        private gsEditText _ContentText;
        private delegate void AsyncDataReceivedDefinition(string cadena);
        /// <summary>
        /// Opened and closed by this window only when its ConnectionKind is Serial.
        /// </summary>
        public gsDeviceSCN TheDevice;

        public gsWindowCardDeviceSCNTest()
        {
            Kind = gsEnum.CardKind.Device;
            windowWidth = 400;
            windowHeight = 270;
            Closing += new System.ComponentModel.CancelEventHandler(gsWindowCardPreviewTicket_Closing);
            Caption = gsLanguaje.GetLanguajeString("Prueba Scanner");
            Activated += new EventHandler(gsWindowCardDeviceSCNTest_Activated);
            // Created here so Activated has a control to focus, and replaced by the laid-out
            // instance in InitializeLayout.
            _ContentText = new gsEditText();

        }

        void gsWindowCardDeviceSCNTest_Activated(object sender, EventArgs e)
        {
            try
            {
                // Any exception from Focus is swallowed, so activation itself never fails.
                _ContentText.Focus();
            }
            catch { };
        }

        public gsWindowCardDeviceSCNTest(object _TheCallerForm)
            : this()
        {
            TheCallerWindow = (System.Windows.Window)_TheCallerForm;

        }

        /// <summary>
        /// Releases the port however the window is closed, and never blocks closing.
        /// </summary>
        void gsWindowCardPreviewTicket_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.CanCloseCard();
            e.Cancel = false;
        }

        protected override void InitializeLayout()
        {
            // Nothing is built until the base reports ComponentInitialized.
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                _ContentText = new gsEditText();
                _ContentText.BeginInit();
                _ContentText.Caption = gsLanguaje.GetLanguajeString("Pruebe el Scanner");
                _ContentText.Width = 350;
                _ContentText.Height = 50;
                _ContentText.Parent = _ContentCanvas;
                _ContentText.Left = 10;
                _ContentText.Top = 80;
                _ContentText.EndInit();
                _ContentText.CreateComponent();
            }

        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {

                base.InitializeStyle();
                // Hides the first dialog button and relabels the second.
                TheButtons[0].Visibility = System.Windows.Visibility.Hidden;
                TheButtons[1].ButtonText = gsLanguaje.GetLanguajeString("Cerrar");

                _ContentText.Focus();
            }
        }

        #region Message Dialogs Handling

        protected override void gsMessageDialog_Click(object sender)
        {
            switch (((pellaVo.WPF.gsEditButton)(sender)).Name)
            {
                case "Cancelar":
                    // Releases the port before Close; Closing then calls CanCloseCard again on the
                    // same device, repeating each release step.
                    this.CanCloseCard();
                    OnWindowCardClick(gsWindowCard.ButtonKindEnum.Cancelar);
                    RunDownAnnimation();
                    DialogResult = false;
                    Close();
                    break;

            }

        }
        #endregion



        /// <summary>
        /// Starts asynchronous reading from the serial port scanner
        /// </summary>
        public void OpenPort()
        {
            if (TheDevice != null && TheDevice.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
            {
                TheDevice.OnAsyncDataReceived += new gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                TheDevice.InitAsync();
            }
        }

        protected bool CanCloseCard()
        {
            if (TheDevice != null && TheDevice.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
            {
                TheDevice.CloseAsync();
                // A new delegate for the same target and method compares equal, so this removes
                // the handler added in OpenPort.
                TheDevice.OnAsyncDataReceived -= new gsBaseDevice.AsyncDataReceivedHandler(DeviceSCN_OnAsyncDataReceived);
                TheDevice.ClosePort();
                TheDevice.DisposePort();
            }
            // Always true, so closing is never refused by this check.
            return true;
        }

        #region Metodos no GUI

        private void DeviceSCN_OnAsyncDataReceived(string cadena)
        {
                // Posts the update to the window's Dispatcher at Background priority, so the
                // control is written on its own thread whichever thread raised the event.
                this.Dispatcher.BeginInvoke(new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived), 
                    System.Windows.Threading.DispatcherPriority.Background, 
                    new object[] { cadena });
            
        }

        private void DeviceSCN_AsyncDataReceived(string cadena)
        {
            // Strings are applied one at a time in the order they were queued.
            _ContentText.SetCurrentValue(cadena);

        }
        #endregion

    }
}
