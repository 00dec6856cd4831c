using pellaVo.Devices;

namespace pellaVo.WPF
{
    /// <summary>
    /// Payment terminal configuration window, which sets the Tef kind and device.
    /// </summary>
    public class gsWindowCardDeviceTEF : gsWindowCardDeviceGeneric
    {

        public gsWindowCardDeviceTEF()
        {
            //definir aquí lo necesario para la creacion de los componentes de la tarjeta
            this.DeviceKind = gsEnum.DeviceKindEnum.TEF;
            // DeviceKind and TheDevice are set after the base constructor has already run, and
            // before layout reads them.
            this.TheDevice = new gsDeviceTEF();
        }

        public gsWindowCardDeviceTEF(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            //definir aquí lo necesario para la creacion de los componentes de la tarjeta
            this.DeviceKind = gsEnum.DeviceKindEnum.TEF;
            this.TheDevice = new gsDeviceTEF();
        }

        public gsWindowCardDeviceTEF(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            //definir aquí lo necesario para la creacion de los componentes de la tarjeta
            this.DeviceKind = gsEnum.DeviceKindEnum.TEF;
            // A passed-in device is edited in place; it is not copied. Passing null starts a new
            // TEF device. A non-device object throws InvalidCastException.
            if (_theDevice != null)
            {
                this.TheDevice = (gsBaseDevice)_theDevice;
            }
            else
            {
                this.TheDevice = new gsDeviceTEF();
            }
        }

        #region Layout

        protected override void InitializeLayout()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();

            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                base.InitializeStyle();

            }
        }

        #endregion        
    }
}
