/*
 * Groups the commands of one device under a kind and code that are fixed at construction. The list
 * starts empty and is handed out by reference, so callers fill it through Commands.
 */
using System.Collections.Generic;

namespace pellaVo.Persistence
{
    public class gsDeviceCommands
    {
        #region Implementacion de constructores
        #region constructores
        public gsDeviceCommands(gsEnum.DeviceKindEnum __deviceKind, string __deviceCode)
        {
            this._deviceKind = __deviceKind;
            this._deviceCode = __deviceCode;
            this._commands = new List<gsDeviceCommand>();
        }
        #endregion

        #endregion

        #region Implementacion de atributos

        private readonly gsEnum.DeviceKindEnum _deviceKind;

        public gsEnum.DeviceKindEnum DeviceKind
        {
            get { return this._deviceKind; }
        }

        private readonly string _deviceCode;

        public string DeviceCode
        {
            get { return this._deviceCode; }
        }

        private List<gsDeviceCommand> _commands;

        /// <summary>
        /// No setter: the list object never changes after construction, but its contents can be
        /// edited freely.
        /// </summary>
        public List<gsDeviceCommand> Commands
        {
            get { return this._commands; }
        }

        #endregion
    }
}
