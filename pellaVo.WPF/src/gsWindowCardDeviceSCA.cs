/*
 * Card-device window for the SCA device kind. Each constructor passes through to
 * gsWindowCardDeviceGeneric, sets DeviceKind to SCA and supplies a gsDeviceSCA unless a device is
 * given.
 */
using System.Windows;

using System.Windows.Controls;

using pellaVo.Devices;

namespace pellaVo.WPF
{
    public class gsWindowCardDeviceSCA : gsWindowCardDeviceGeneric
    {
        public gsWindowCardDeviceSCA()
            : base()
        {
            DeviceKind = gsEnum.DeviceKindEnum.SCA;
            TheDevice = new gsDeviceSCA();
        }

        public gsWindowCardDeviceSCA(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.SCA;
            TheDevice = new gsDeviceSCA();
        }

        public gsWindowCardDeviceSCA(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.SCA;
            // A given device is cast to gsBaseDevice, so an object of another type throws
            // InvalidCastException; null falls back to a new gsDeviceSCA.
            if (_theDevice != null) 
                TheDevice = (gsBaseDevice)_theDevice;
            else 
                TheDevice = new gsDeviceSCA();
        }

        /// <summary>
        /// Adds only a ComponentInitialized guard before the base call.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
            }
        }
        
    }
}
