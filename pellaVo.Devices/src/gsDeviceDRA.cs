using pellaVo.Persistence;


namespace pellaVo.Devices
{
    /// <summary>
    /// Cash drawer driver. The drawer opens only when the device model defines OPENDRAWER, so a
    /// model without it ignores the call.
    /// </summary>
    public class gsDeviceDRA : gsBaseDevice
    {
        protected gsDeviceCommand COMMAND_OPENDRAWER;

        public gsDeviceDRA() : base () { }
        public gsDeviceDRA(gsBaseDevice device) : base(device) { }

        public override int Command_Test()
        {
            Command_OpenDrawer();
            return DEVICEOK;
        }

        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                    case "OPENDRAWER":
                        COMMAND_OPENDRAWER = command;
                        break;
                }
            }
        }

        /// <summary>
        /// Abre el cajón
        /// </summary>
        public void Command_OpenDrawer()
        {
            if (COMMAND_OPENDRAWER != null)
                SendText(COMMAND_OPENDRAWER.ValueConverted);
        }
    }
}
