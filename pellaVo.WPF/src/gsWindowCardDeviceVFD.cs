using System.Windows;

using System.Windows.Controls;

using pellaVo.Devices;

namespace pellaVo.WPF
{
    /// <summary>
    /// Device window fixed to the customer display kind. Every constructor sets DeviceKind to VFD
    /// and supplies a device.
    /// </summary>
    public class gsWindowCardDeviceVFD : gsWindowCardDeviceGeneric
    {
        public gsWindowCardDeviceVFD()
            : base()
        {
            DeviceKind = gsEnum.DeviceKindEnum.VFD;
            TheDevice = new gsDeviceVFD();
        }

        public gsWindowCardDeviceVFD(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.VFD;
            TheDevice = new gsDeviceVFD();
        }

        public gsWindowCardDeviceVFD(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.VFD;
            // A device passed in is cast to gsBaseDevice, so any other type throws
            // InvalidCastException. A null value falls back to a new gsDeviceVFD.
            if (_theDevice != null) 
                TheDevice = (gsBaseDevice)_theDevice;
            else 
                TheDevice = new gsDeviceVFD();
        }
    }
}
