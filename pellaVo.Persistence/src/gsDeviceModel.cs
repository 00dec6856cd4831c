/*
 * Describes one device model with its code, name, connection kind, image, device kind and command
 * set. Equality and hashing go by DeviceName alone. LoadCommands builds a fresh, empty command set
 * from the model's current kind and code. DeviceCode therefore has to be set before that call,
 * because the set keeps the code it was given.
 */
using System;
using System.IO;

namespace pellaVo.Persistence
{
    public class gsDeviceModel
    {
        #region implementacion atributos

        private string _deviceCode;

        public string DeviceCode
        {
            get { return this._deviceCode; }
            set { this._deviceCode = value; }
        }

        private string _deviceName;

        public string DeviceName
        {
            get { return this._deviceName; }
            set { this._deviceName = value; }
        }

        private gsEnum.DeviceConnectionKindEnum _deviceModelConnectionKind;

        public gsEnum.DeviceConnectionKindEnum DeviceModelConnectionKind
        {
            get { return this._deviceModelConnectionKind; }
            set { this._deviceModelConnectionKind = value; }
        }

        private MemoryStream _deviceImage;

        public MemoryStream DeviceImage
        {
            get { return this._deviceImage; }
            set { this._deviceImage = value; }
        }

        private gsEnum.DeviceKindEnum _deviceKind;

        public gsEnum.DeviceKindEnum DeviceKind
        {
            get { return this._deviceKind; }
            set { this._deviceKind = value; }
        }

        private gsDeviceCommands _deviceCommands;

        public gsDeviceCommands DeviceCommands
        {
            get { return this._deviceCommands; }
            set { this._deviceCommands = value; }
        }
        #endregion
        #region constructors

        public gsDeviceModel()
        {
        }

        /// <summary>
        /// Leaves DeviceCode, connection kind, image and commands unset; only name and kind are
        /// filled.
        /// </summary>
        public gsDeviceModel(string deviceName, gsEnum.DeviceKindEnum deviceModelKind)
            : this()
        {
            this._deviceName = deviceName;
            this._deviceKind = deviceModelKind;
        }

        #endregion
        #region Methods

        public override string ToString()
        {
            return string.Format("{0}", this._deviceName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            if (this.GetType() != obj.GetType()) return false;
            gsDeviceModel p = (gsDeviceModel)obj;

            // Code, kind and connection play no part, so two models with the same name count as
            // equal.
            if (this._deviceName.Equals(p._deviceName))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return this._deviceName.GetHashCode();
        }

        /// <summary>
        /// Each call replaces any earlier command set with an empty one, dropping commands already
        /// added. The set keeps the kind and code as they are now, so later edits to DeviceCode do
        /// not reach it.
        /// </summary>
        public void LoadCommands()
        {
            _deviceCommands = new gsDeviceCommands(this._deviceKind, this._deviceCode);
        }
        #endregion
    }
}
