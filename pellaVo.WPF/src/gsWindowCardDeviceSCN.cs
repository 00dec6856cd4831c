using System.Windows;

using System.Windows.Controls;

using pellaVo.Devices;

namespace pellaVo.WPF
{
    /// <summary>
    /// Device window fixed to the scanner kind. Every constructor sets DeviceKind to SCN
    /// and supplies a device.
    /// </summary>
    public class gsWindowCardDeviceSCN : gsWindowCardDeviceGeneric
    {
        public gsWindowCardDeviceSCN()
            : base()
        {
            DeviceKind = gsEnum.DeviceKindEnum.SCN;
            TheDevice = new gsDeviceSCN();
        }

        public gsWindowCardDeviceSCN(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.SCN;
            TheDevice = new gsDeviceSCN();
        }

        public gsWindowCardDeviceSCN(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.SCN;
            // A device passed in is cast to gsBaseDevice, so any other type throws
            // InvalidCastException. A null value falls back to a new gsDeviceSCN.
            if (_theDevice != null) 
                TheDevice = (gsBaseDevice)_theDevice;
            else 
                TheDevice = new gsDeviceSCN();
        }

        /// <summary>
        /// Both tests open the scanner test card: a serial scanner is read through the port, a
        /// keyboard scanner types into its text field.
        /// </summary>
        public override void _PanelSerie_OnButtonTestClick(object sender)
        {
            if (TheDevice != null)
            {
                gsWindowCardDeviceSCNTest TheTest = new gsWindowCardDeviceSCNTest();
                TheTest.BeginInit();
                TheTest.TheDevice = (gsDeviceSCN)TheDevice;
                TheTest.EndInit();
                TheTest.Run();
                TheTest.OpenPort();
                TheTest.ShowDialog();
            }
        }

        public override void _PanelKeyboard_OnButtonTestClick(object sender)
        {
            _PanelSerie_OnButtonTestClick(sender);
        }
    }
}
