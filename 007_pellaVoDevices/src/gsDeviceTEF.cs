using pellaVo.Persistence;


namespace pellaVo.Devices
{
    /// <summary>
    /// Card payment terminal. It caches no device-specific commands, and its test always reports 0.
    /// </summary>
    public class gsDeviceTEF : gsBaseDevice
    {
        public gsDeviceTEF() : base () { }
        public gsDeviceTEF(gsBaseDevice device) : base(device) { }

        public override int Command_Test()
        {
            return 0;
        }

        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                }
            }
        }
    }
}
