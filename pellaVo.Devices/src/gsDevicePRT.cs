using System;
using pellaVo.Persistence;
using System.Windows;


namespace pellaVo.Devices
{
    /// <summary>
    /// Receipt printer driver. Each getter returns the configured command when the model defines
    /// one, and otherwise a built-in default.
    /// </summary>
    public class gsDevicePRT : gsBaseDevice
    {
        protected gsDeviceCommand COMMAND_SETPITCH;
        protected gsDeviceCommand COMMAND_LARGE;
        protected gsDeviceCommand COMMAND_SMALL;
        protected gsDeviceCommand COMMAND_CHARACTERS;
        protected gsDeviceCommand COMMAND_LENGTH;
        
        
        

        public gsDevicePRT() : base () { }
        public gsDevicePRT(gsBaseDevice device) : base(device) { }
        
        public override int Command_Test()
        {
            
            return DEVICEOK;
        }
        
        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                    case "SETPITCH":
                        COMMAND_SETPITCH = command;
                        break;
                    case "LARGE":
                        COMMAND_LARGE = command;
                        break;
                    case "SMALL":
                        COMMAND_SMALL = command;
                        break;
                    case "CHARACTERS":
                        COMMAND_CHARACTERS = command;
                        break;
                    case "LENGTH":
                        COMMAND_LENGTH = command;
                        break; 
                }
            }
        }


        /// <summary>
        /// Devuelve el comando para configurar el Pitch
        /// </summary>
        /// <returns>Array de Byte con el comado</returns>
        public Byte[] Get_Command_Pitch()
        {
            if (COMMAND_SETPITCH != null)
            {
                Byte[] result = new Byte[COMMAND_SETPITCH.ValueConverted.Length];

                for (int i = 0; i < COMMAND_SETPITCH.ValueConverted.Length; i ++)
                {
                    // Convert.ToByte on a char throws for characters above 255, so the configured
                    // value must hold only single-byte characters.
                    result[i] = Convert.ToByte(COMMAND_SETPITCH.ValueConverted[i]);
                }
                return result;
            }
            else
            {
                // Por defecto el comando ESC M
                Byte[] result = new Byte[2];
                result[0] = 27; //ESC
                result[1] = 77; //M
                return result;
            }
        }

        /// <summary>
        /// Devuelve el comando para imprimir grande
        /// </summary>
        /// <returns>Array de Byte con el comado</returns>
        public Byte[] Get_Command_Large()
        {
            if (COMMAND_LARGE != null)
            {
                Byte[] result = new Byte[COMMAND_LARGE.ValueConverted.Length];

                for (int i = 0; i < COMMAND_LARGE.ValueConverted.Length; i++)
                {
                    result[i] = Convert.ToByte(COMMAND_LARGE.ValueConverted[i]);
                }
                return result;
            }
            else
            {
                // Por defecto un único byte nulo
                return new Byte[1];
                
            }
        }

        /// <summary>
        /// Devuelve el comando para ancho normal
        /// </summary>
        /// <returns>Array de Byte con el comado</returns>
        public Byte[] Get_Command_Small()
        {
            if (COMMAND_SMALL != null)
            {
                Byte[] result = new Byte[COMMAND_SMALL.ValueConverted.Length];

                for (int i = 0; i < COMMAND_SMALL.ValueConverted.Length; i++)
                {
                    result[i] = Convert.ToByte(COMMAND_SMALL.ValueConverted[i]);
                }
                return result;
            }
            else
            {
                // Por defecto el comando SOH
                Byte[] result = new Byte[1];
                result[0] = 1; // SOH
                return result;
            }
        }

        /// <summary>
        /// Lee de la base de datos el fichero de caracteres para la impresora si existe uno,
        /// dependiendo del modelo de impresora que tengamos
        /// </summary>
        /// <returns>Ruta al fichero de caracteres</returns>
        public string Get_Command_Characters()
        {
            if (COMMAND_CHARACTERS != null)
                return COMMAND_CHARACTERS.Value;
            // This is a relative path, resolved against the process working directory.
            return @"xml\InternationalChars.xml";
        }

        public string Get_Command_Length()
        {
            if (COMMAND_LENGTH != null)
                return COMMAND_LENGTH.Value;
            // The page length is returned as text, and callers must parse it. The default is "60".
            return "60";
        }
    }
}
