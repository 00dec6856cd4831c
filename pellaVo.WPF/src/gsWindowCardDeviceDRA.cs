using pellaVo.Devices;

namespace pellaVo.WPF
{
    /// <summary>
    /// Cash drawer configuration window, which sets the CashDrawer kind and device.
    /// </summary>
    public class gsWindowCardDeviceDRA : gsWindowCardDeviceGeneric
    {
        public gsWindowCardDeviceDRA()
        {
            //definir aquí lo necesario para la creacion de los componentes de la tarjeta
            this.DeviceKind = gsEnum.DeviceKindEnum.DRA;
            // The kind and device must be set here, before layout, because the base window's
            // layout switches on them.
            this.TheDevice = new gsDeviceDRA();
        }

        public gsWindowCardDeviceDRA(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            //definir aquí lo necesario para la creacion de los componentes de la tarjeta
            this.DeviceKind = gsEnum.DeviceKindEnum.DRA;
            this.TheDevice = new gsDeviceDRA();
        }

        public gsWindowCardDeviceDRA(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            //definir aquí lo necesario para la creacion de los componentes de la tarjeta
            this.DeviceKind = gsEnum.DeviceKindEnum.DRA;
            // An existing device is edited by reference. Passing null creates a new drawer device,
            // and an object that is not a gsBaseDevice throws on the cast.
            if (_theDevice != null)
            {
                this.TheDevice = (gsBaseDevice)_theDevice;
            }
            else
            {
                this.TheDevice = new gsDeviceDRA();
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
