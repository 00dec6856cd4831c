using pellaVo.Devices;

namespace pellaVo.Nano
{
    public static class Device
    {
        /// <summary>
        /// Must be set before OpenSerial. Its Port text is read as "COMX", with an optional colon:
        /// "COM3" or "COM3:" gives port 3.
        /// </summary>
        public static gsDeviceNNO DeviceNANO;
        public static bool DeviceOpened = false;
        public static bool DeviceVisible = false;
        /// <summary>
        /// This is the file that SyncDatabase sends to the unit.
        /// </summary>
        public static string FilePath = "";


        // ---------------------------------------------------------------------------
        public static int OpenSerial()
        {
            //Verificamos que el dispositivo no esté abierto
            if (DeviceOpened) //Si está abierto el dispositivo, se intenta cerrar.
            {
                // Reopening first closes the current port, which also turns off visible mode, so
                // the open always starts from a known state.
                CloseSerial();
            }

            //Obtenemos el text del Control NanoBox Port cuyo formato es COMX
            // donde X es el Puerto en numero
            int Port = System.Convert.ToInt16(((gsBaseDevice)DeviceNANO).Port.Substring(3).Replace(":", ""));

            // Only a result of exactly 1 counts as open. Any other value leaves DeviceOpened
            // false.
            if (Wrapper.Nano_OpenSerial(Port) == 1)
            {
                DeviceOpened = true;
                return 1;
            }
            DeviceOpened = false;
            return 0;
        }

        /* ---------------------------------------------------------------------------
         * SYNOPSIS: Función que cierra el puerto serial.
         * RETURN: Retorna siempre 0.
         * ---------------------------------------------------------------------------*/
        public static int CloseSerial()
        {
            if (!DeviceOpened)
                return 0;

            // Visible mode must be turned off before the port is marked closed, because
            // DisabledVisibleMode only talks to the unit while DeviceOpened is still true.
            if (DeviceVisible)
                DisabledVisibleMode();

            Wrapper.Nano_CloseSerial();
            DeviceOpened = false;
            return 0;
        }

        // ---------------------------------------------------------------------------
        public static int EnabledVisibleMode()
        {
            // The flag is cleared first, so a closed port or any result other than 1 leaves
            // DeviceVisible false.
            DeviceVisible = false;
            if (DeviceOpened)
            {
                var n = Wrapper.Nano_EnabledVisibleMode();
                if (n == 1)
                    DeviceVisible = true;
                return n;
            }
            return 0;
        }

        // ---------------------------------------------------------------------------
        public static int DisabledVisibleMode()
        {
            if (DeviceOpened)
            {
                var n = Wrapper.Nano_DisabledVisibleMode();
                // The flag is cleared whatever the unit returns.
                DeviceVisible = false;
                return n;
            }
            return 0;
        }

        // ---------------------------------------------------------------------------
        public static int ReqSysInfo(ref string valor)
        {
            // This call goes to the unit without checking DeviceOpened.
            return Wrapper.Nano_ReqSysInfo(ref valor);
        }
        // ---------------------------------------------------------------------------

        public static int EraseDB()
        {
            // This call goes to the unit without checking DeviceOpened. SyncDatabase calls it only
            // while the port is open.
            return Wrapper.Nano_EraseDB();
        }

        // ---------------------------------------------------------------------------
        /* SYNOPSIS: Función que manda enviar la base de datos.
         * RETURN: Retorna siempre 1.
         * ---------------------------------------------------------------------------*/
        public static int SyncDatabase()
        {
            if (DeviceOpened)
            {
                // The unit's database is erased before the file is opened and sent, so the unit
                // ends up holding only the file's contents. The return values of these three calls
                // are ignored.
                EraseDB();
                var buffer = FilePath;
                Wrapper.Nano_OpenDataBase(ref buffer);
                Wrapper.Nano_SendDataBase();
            }

            // The result is 1 even when the port is closed and nothing was sent.
            return 1;
        }

        /* ---------------------------------------------------------------------------
       * SYNOPSIS: Función que realiza una cierta configuración de acuerdo al valor del argumento.
       * INPUTS: -IConfig. Índice de configuración.
       *         -Length. Longitud de la cadena.
       * OUTPUTS: -DataBuffer. Cadena de caracteres.
       * RETURN: Retorna el valor de la interfase, o 0 si el dispositivo no está abierto.
       * ---------------------------------------------------------------------------*/
        public static int RxManager(int IConfig, ref string DataBuffer, ref int Length)
        {
            // The result stays 0 while the port is closed, and DataBuffer and Length are left as
            // they were.
            var rxManager = 0;
            if (DeviceOpened)
            {
                rxManager = Wrapper.Nano_RxManager(IConfig, ref DataBuffer, ref Length);
            }

            return rxManager;
        }

        /* ---------------------------------------------------------------------------
       * SYNOPSIS: Función que manda enviar la tabla vacía.
       * ---------------------------------------------------------------------------*/
        public static void SendEmptyTable()
        {
            //Se envia el Comando a la Interfase
            if (DeviceOpened) Wrapper.Nano_SendEmptyTable();
        }

        /* ---------------------------------------------------------------------------
       * SYNOPSIS: Función que manda enviar la tabla de bloqueo.
       * ---------------------------------------------------------------------------*/
        public static void SendLockTable()
        {
            //Se envia el Comando a la Interfase
            if (DeviceOpened) Wrapper.Nano_SendLockTable();
        }

        /* ---------------------------------------------------------------------------
       * SYNOPSIS: Función que manda una orden a la interfase.
       * RETURN: Ninguno
       * ---------------------------------------------------------------------------*/
        public static void SendOrder(ref string buffer)
        {
            //Se envia el Comando a la Interfase
            if (DeviceOpened) Wrapper.Nano_SendOrder(ref buffer);
        }

        /* ---------------------------------------------------------------------------
       * SYNOPSIS: Función que manda enviar la tabla Out of range
       * OUTPUT: Ninguno
       * RETURN: Ninguno
       * ---------------------------------------------------------------------------*/
        public static void SendOutOfRangeTable()
        {
            //Se envia el Comando a la Interfase
            if (DeviceOpened) Wrapper.Dll_SendOutOfRangeTbl();
        }

        /* ---------------------------------------------------------------------------
       * SYNOPSIS: Función que manda enviar la lista de tablas.
       * OUTPUT: Ninguno
       * RETURN: Ninguno
       * ---------------------------------------------------------------------------*/
        public static void SendTableList(ref string buffer)
        {
            //Se envia el Comando a la Interfase
            if (DeviceOpened) Wrapper.Nano_SendTableList(ref buffer);
        }
    }
}
