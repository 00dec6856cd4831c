using System;
using pellaVo.Persistence;
using System.Windows;

namespace pellaVo.Devices
{
    /// <summary>
    /// Scale driver. The raw reply is cut out by PARSERFROM and PARSERLENGTH, stripped of
    /// separators and divided by PARSERDEC.
    /// </summary>
    public class gsDeviceSCA : gsBaseDevice
    {
        private Decimal lastValueDecimal;
        private String lastValueString;
        protected String readedValue;

        protected gsDeviceCommand COMMAND_READVALUE;
        protected gsDeviceCommand COMMAND_PARSERFROM;
        protected gsDeviceCommand COMMAND_PARSERLENGTH;
        protected gsDeviceCommand COMMAND_PARSERDEC;

        protected Decimal LastValueDecimal { get { return lastValueDecimal; } }
        protected String LastValueString { get { return lastValueString; } }
        public String ReadedValue { get { return readedValue; } }
        public Decimal ReadedValueDecimal { get { return GetReadedValueDecimal(); } }
        public String ReadedValueString { get { return GetReadedValueString(); } }
        

        public gsDeviceSCA() : base () { }
        public gsDeviceSCA(gsBaseDevice device) : base(device) { }
        
        public override int Command_Test()
        {
            Command_ReadValue();
            Decimal valor = ReadedValueDecimal;

            // The test reports 1 rather than 0, unlike the other devices' tests.
            gsMessage.ShowInfo(gsLanguaje.GetLanguajeString("El valor leído es: ") + valor.ToString("#0.000"), "");
            return 1;
        }
        
        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                    case "READVALUE":
                        COMMAND_READVALUE = command;
                        break;
                    case "PARSERFROM":
                        COMMAND_PARSERFROM = command;
                        break;
                    case "PARSERLENGTH":
                        COMMAND_PARSERLENGTH = command;
                        break;
                    case "PARSERDEC":
                        COMMAND_PARSERDEC = command;
                        break; 
                }
            }
        }
        /// <summary>
        /// Lee el valor de la báscula
        /// </summary>
        /// <returns>0: Todo Ok -1: Error</returns>
        public Int32 Command_ReadValue()
        {
            // Without READVALUE nothing is sent, and success is returned while readedValue keeps
            // its previous content.
            if (COMMAND_READVALUE != null)
            {
                // Timeout de lectura
                ReadTimeout = 2000;
                string lecturaBascula;
                // Any failed read clears readedValue, so parsing afterwards yields "" and 0.
                int result = ReceiveText(COMMAND_READVALUE.ValueConverted, out lecturaBascula);
                // Verificamos que se lea bien la báscula, en caso contrario devolvemos un string vacío.
                if (result == gsBaseDevice.DEVICEOK)
                    readedValue = lecturaBascula;
                else
                    readedValue = "";
                return result;
            }
            
            return gsBaseDevice.DEVICEOK;

        }
        /// <summary>
        /// Lee el valor de la báscula
        /// </summary>
        /// <returns>0: Todo Ok -1: Error</returns>
        public Int32 Command_ReadValue(String SendMensaje)
        {
            // A null message skips the read, and success is returned while readedValue keeps its
            // previous content.
            if (SendMensaje != null)
            {
                // Timeout de lectura
                ReadTimeout = 2000;
                string lecturaBascula;
                int result = ReceiveText(SendMensaje, out lecturaBascula);
                // Verificamos que se lea bien la báscula, en caso contrario devolvemos un string vacío.
                if (result == gsBaseDevice.DEVICEOK)
                    readedValue = lecturaBascula;
                else
                    readedValue = "";
                return result;
            }

            return gsBaseDevice.DEVICEOK;
        }

        /// <summary>
        /// Retorna el valor de la báscula en string
        /// </summary>
        /// <returns>valor de la báscula en String</returns>
        private String GetReadedValueString()
        {
            // Prevención de errores al hacer los cálculos...
            try
            {
                // Any failure here is caught below and turns into "" and 0. That includes a
                // missing parser command, a null reading, or a start and length outside the reply.
                lastValueString = readedValue.Substring(Convert.ToInt16(COMMAND_PARSERFROM.Value), Convert.ToInt16(COMMAND_PARSERLENGTH.Value));
                // Both '.' and ',' are removed, so the decimal position comes only from PARSERDEC.
                // For example, "01.250" becomes "01250", and with PARSERDEC 1000 the weight is
                // 1.25.
                lastValueString = lastValueString.Replace(".", "");
                lastValueString = lastValueString.Replace(",", "");
                // A PARSERDEC of zero throws here, and the catch then resets both cached values.
                lastValueDecimal = (Convert.ToDecimal(lastValueString) / Convert.ToDecimal(COMMAND_PARSERDEC.Value));
                return lastValueString;
            }
            catch
            {
                lastValueString = "";
                lastValueDecimal = 0.0m;
                return "";
            }
        }

        /// <summary>
        /// Retorna el valor de la báscula en decimal
        /// </summary>
        /// <returns>valor de la báscula en decimal</returns>
        private Decimal GetReadedValueDecimal()
        {            
            Decimal valor = 0.0m;
            
            if (COMMAND_PARSERDEC != null)
            {
                // Prevención de errores al hacer las divisiones
                try
                {
                    // ReadedValueString re-parses the reply on every call, and this division
                    // repeats the one already done there. Any conversion failure or a zero divisor
                    // gives 0.
                    valor = Convert.ToDecimal(this.ReadedValueString) / Convert.ToDecimal(COMMAND_PARSERDEC.Value);
                }
                catch
                {
                    valor = 0.0m;
                }
            }                
            else
            {
                // No podemos hacer la conversión
                return 0.0m;
            }            
            return valor;
        }

    }
}
