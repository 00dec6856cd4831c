/*
 * Describes one command for a device, identified by device kind and code, with a command name and
 * a raw string value. Equality and hashing use only the command name, so commands with the same
 * name count as duplicates in sets and dictionaries even when their device or value differ.
 * ValueConverted passes the raw value through gsEnum.TextToByteArray in base 16.
 */
using System;

namespace pellaVo.Persistence
{
    public class gsDeviceCommand
    {
        #region implementacion de constructores

        public gsDeviceCommand()
        {
        }

        public gsDeviceCommand(gsEnum.DeviceKindEnum __deviceKind, string __deviceCode, string __command, string __value)
        {
            this._deviceKind = __deviceKind;
            this._deviceCode = __deviceCode;
            this._command = __command;
            this._value = __value;
        }

        #endregion

        #region implementacion de atributos
        private gsEnum.DeviceKindEnum _deviceKind;

        public gsEnum.DeviceKindEnum DeviceKind
        {
            get { return this._deviceKind; }
            set { this._deviceKind = value; }
        }

        private string _deviceCode;

        public string DeviceCode
        {
            get { return this._deviceCode; }
            set { this._deviceCode = value; }
        }

        private string _command;

        public string Command
        {
            get { return this._command; }
            set { this._command = value; }
        }

        private string _value;

        public string Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// Computed on every read and never stored, so it always reflects the current Value.
        /// </summary>
        public string ValueConverted
        {
            get { return GetValueConverted(); }
        }

        #endregion

        #region implementacion de metodos

        /// <summary>
        /// Shows only the command name, for example in lists.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", this._command);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            if (this.GetType() != obj.GetType()) return false;
            gsDeviceCommand p = (gsDeviceCommand)obj;

            // Device kind, device code and value play no part, so two commands count as equal
            // whenever their command names match.
            if (this._command.Equals(p._command))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, so equal commands always share a hash
            // code.
            return this._command.GetHashCode();
        }

        private string GetValueConverted()
        {
            return gsEnum.TextToByteArray(this.Value, gsEnum.StringBase.base_16);
        }
        #endregion
    }
}
