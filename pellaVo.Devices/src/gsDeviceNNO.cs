/*
 * A device type with no commands of its own: Command_Test reports DEVICEOK without talking to the
 * device, and command caching is left to the base class.
 */
using pellaVo.Persistence;
using System.Windows;


namespace pellaVo.Devices
{
    public class gsDeviceNNO : gsBaseDevice
    {
        public gsDeviceNNO() : base () { }
        public gsDeviceNNO(gsBaseDevice device) : base(device) { }
        
        public override int Command_Test()
        {
            return DEVICEOK;
        }
        
        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            // Each command in the model is visited, but the empty switch stores none of them.
            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                }
            }
        }

        

    }
}
