/*
 * A device type that copies its model's BEGINCHAR and ENDCHAR commands into public fields so that
 * other code can read them; its test returns DEVICEOK without any I/O.
 */
using pellaVo.Persistence;
using System.IO.Ports;

namespace pellaVo.Devices
{
    public class gsDeviceWAN : gsBaseDevice
    {
        /// <summary>
        /// Stays null when the model defines no BEGINCHAR entry, so readers must check it before
        /// use.
        /// </summary>
        public gsDeviceCommand COMMAND_BEGINCHAR;
        public gsDeviceCommand COMMAND_ENDCHAR;

        public gsDeviceWAN() : base() { }
        public gsDeviceWAN(gsBaseDevice device) : base(device) { }

        public override int Command_Test()
        {            
            return DEVICEOK;
        }

        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch(command.Command)
                {
                    case "BEGINCHAR":
                        COMMAND_BEGINCHAR = command;
                        break;
                    case "ENDCHAR":
                        COMMAND_ENDCHAR = command;
                        break;
                    // Unrecognised command names are skipped without error.
                    default:
                        break;
                }
            }
        }
    }
}
