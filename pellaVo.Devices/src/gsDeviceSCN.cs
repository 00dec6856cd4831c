/*
 * Another device type with no commands of its own: its test returns DEVICEOK without any I/O, and
 * command caching is done by gsBaseDevice alone.
 */
using pellaVo.Persistence;
using System.Windows;


namespace pellaVo.Devices
{
    public class gsDeviceSCN : gsBaseDevice
    {
        
        public gsDeviceSCN() : base () { }
        public gsDeviceSCN(gsBaseDevice device) : base(device) { }
        
        public override int Command_Test()
        {
            return DEVICEOK;
        }
        
        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            // No command name is matched, so this loop sets no field.
            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                }
            }
        }        
    }
}
