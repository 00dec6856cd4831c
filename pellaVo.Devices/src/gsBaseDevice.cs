/*
 * Holds a device's kind, model and serial settings and talks to it over one lazily created
 * SerialPort. Assigning DeviceModel, directly or through the copy constructor, runs the
 * overridable Cache_Commands, which keeps the model's named commands in fields. Subclasses add
 * their own names there and send the commands' values through SendText or ReceiveText. Both calls
 * open the port first and return DEVICEOK or DEVICEERROR, logging any exception instead of
 * throwing it. InitAsync starts a background thread that raises OnAsyncDataReceived for each line
 * until CloseAsync clears the thread field.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using pellaVo.Persistence;

namespace pellaVo.Devices
{
    /// <summary>
    /// Base de los dispositivos. Guarda el modelo y los parámetros del puerto serie; el puerto se
    /// abre en el primer envío o lectura y queda abierto hasta ClosePort.
    /// </summary>
    public abstract class gsBaseDevice
    {
        /// <summary>
        /// Result codes of the port calls; subclasses may return further negative codes of their
        /// own.
        /// </summary>
        public const int DEVICEOK = 0;
        public const int DEVICEERROR = -1;

        /// <summary>
        /// Raised on the background reader thread, not the UI thread, once for each non-empty line.
        /// </summary>
        public delegate void AsyncDataReceivedHandler(string cadena);
        public event AsyncDataReceivedHandler OnAsyncDataReceived;

        /// <summary>
        /// Created on first use by OpenPort and shared by the send, receive and async reading
        /// paths; it is null again only after DisposePort.
        /// </summary>
        protected SerialPort ThePort;
        /// <summary>
        /// Thread currently allowed to read; volatile so the reader loop sees the null written by
        /// CloseAsync without locking.
        /// </summary>
        private volatile Thread asyncThread;

        /// <summary>
        /// Filled by Cache_Commands; each stays null when the model has no command of that name.
        /// </summary>
        protected gsDeviceCommand COMMAND_DEFAULTPORT;
        protected gsDeviceCommand COMMAND_DEFAULTSPEED;
        protected gsDeviceCommand COMMAND_DEFAULTPARITY;
        protected gsDeviceCommand COMMAND_DEFAULTBITS;
        protected gsDeviceCommand COMMAND_DEFAULTSTOPBITS;

        private gsEnum.DeviceKindEnum deviceKind;
        private string deviceName;
        private gsDeviceModel deviceModel;
        private string port;
        /// <summary>
        /// Defaults are 9600 bps, no parity, 8 data bits, 1 stop bit and a 500 ms read timeout.
        /// </summary>
        private gsEnum.SerialPortSpeedEnum portSpeed = gsEnum.SerialPortSpeedEnum.bps_9600;
        private gsEnum.SerialPortParityEnum portParity = gsEnum.SerialPortParityEnum.prt_None;
        private gsEnum.SerialPortBitsEnum portBits = gsEnum.SerialPortBitsEnum.b_8;
        private gsEnum.SerialPortStopBitsEnum portStopBits = gsEnum.SerialPortStopBitsEnum.sb_1;
        private int readTimeout = 500;

        public gsEnum.DeviceKindEnum DeviceKind { get { return deviceKind; } set { deviceKind = value; } }
        /// <summary>
        /// Código del modelo (device_codigo).
        /// </summary>
        public string DeviceName { get { return deviceName; } set { deviceName = value; } }
        public string Port { get { return port; } set { port = value; } }
        public gsEnum.SerialPortSpeedEnum PortSpeed { get { return portSpeed; } set { portSpeed = value; } }
        public gsEnum.SerialPortParityEnum PortParity { get { return portParity; } set { portParity = value; } }
        public gsEnum.SerialPortBitsEnum PortBits { get { return portBits; } set { portBits = value; } }
        public gsEnum.SerialPortStopBitsEnum PortStopBits { get { return portStopBits; } set { portStopBits = value; } }

        /// <summary>
        /// Al asignar un modelo se cargan sus comandos.
        /// </summary>
        public gsDeviceModel DeviceModel
        {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                if (deviceModel != null)
                    Cache_Commands();
            }
        }

        /// <summary>
        /// Reads through the model, so DeviceModel must be set first.
        /// </summary>
        public gsEnum.DeviceConnectionKindEnum ConnectionKind
        {
            get { return deviceModel.DeviceModelConnectionKind; }
        }

        /// <summary>
        /// Timeout de lectura en milisegundos
        /// </summary>
        public int ReadTimeout
        {
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        public gsBaseDevice() { }

        /// <summary>
        /// Copia la configuración de otro dispositivo; sin modelo, lo busca por tipo y código.
        /// </summary>
        public gsBaseDevice(gsBaseDevice device)
        {
            // Fields are copied directly, but the model goes through the DeviceModel property so
            // Cache_Commands runs, including a subclass override. If the source has no model and
            // none is found for its kind and code, no commands are cached.
            deviceKind = device.DeviceKind;
            deviceName = device.DeviceName;
            port = device.Port;
            portSpeed = device.PortSpeed;
            portParity = device.PortParity;
            portBits = device.PortBits;
            portStopBits = device.PortStopBits;
            DeviceModel = device.DeviceModel ?? GetDeviceModel(device.DeviceKind, device.DeviceName);
        }

        public abstract int Command_Test();

        protected virtual void Cache_Commands()
        {
            // When a model lists the same command name twice, the later one wins. Names not
            // matched here are ignored, and subclasses match their own.
            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                    case "DEFAULTPORT":
                        COMMAND_DEFAULTPORT = command;
                        break;
                    case "DEFAULTSPEED":
                        COMMAND_DEFAULTSPEED = command;
                        break;
                    case "DEFAULTPARITY":
                        COMMAND_DEFAULTPARITY = command;
                        break;
                    case "DEFAULTBITS":
                        COMMAND_DEFAULTBITS = command;
                        break;
                    case "DEFAULTSTOPBITS":
                        COMMAND_DEFAULTSTOPBITS = command;
                        break;
                }
            }
        }

        private static gsDeviceModel GetDeviceModel(gsEnum.DeviceKindEnum kind, string code)
        {
            switch (kind)
            {
                case gsEnum.DeviceKindEnum.PRT: return pellaVo.Persistence.gsCore.DeviceModels_PRINTER.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.VFD: return pellaVo.Persistence.gsCore.DeviceModels_VFD.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.DRA: return pellaVo.Persistence.gsCore.DeviceModels_CASHDRAWER.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.SCN: return pellaVo.Persistence.gsCore.DeviceModels_SCANNER.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.TEF: return pellaVo.Persistence.gsCore.DeviceModels_TEF.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.SCA: return pellaVo.Persistence.gsCore.DeviceModels_SCALE.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.WAN: return pellaVo.Persistence.gsCore.DeviceModels_WAND.GetModelByCode(code);
                case gsEnum.DeviceKindEnum.NNO: return pellaVo.Persistence.gsCore.DeviceModels_NANO.GetModelByCode(code);
            }
            // Kinds not listed get null.
            return null;
        }

        #region Valores por defecto del modelo

        /// <summary>
        /// Each returns null when the model has no such command, so callers must handle a missing
        /// default.
        /// </summary>
        public string GetDefaultPort() { return COMMAND_DEFAULTPORT != null ? COMMAND_DEFAULTPORT.Value : null; }
        public string GetDefaultSpeed() { return COMMAND_DEFAULTSPEED != null ? COMMAND_DEFAULTSPEED.Value : null; }
        public string GetDefaultParity() { return COMMAND_DEFAULTPARITY != null ? COMMAND_DEFAULTPARITY.Value : null; }
        public string GetDefaultBits() { return COMMAND_DEFAULTBITS != null ? COMMAND_DEFAULTBITS.Value : null; }
        public string GetDefaultStopBits() { return COMMAND_DEFAULTSTOPBITS != null ? COMMAND_DEFAULTSTOPBITS.Value : null; }

        #endregion

        #region Puerto

        /// <summary>
        /// Abre el puerto si no lo está. Los caracteres se envían con la codificación con la que
        /// gsDeviceCommand convierte los valores; las líneas recibidas acaban en CR.
        /// </summary>
        protected bool OpenPort()
        {
            try
            {
                // The port object is built once with the settings of that moment; later changes to
                // Port, PortSpeed and the rest take effect only after DisposePort.
                if (ThePort == null)
                {
                    ThePort = new SerialPort(Port, gsEnum.BaudFromEnum(PortSpeed), gsEnum.ParityFromEnum(PortParity), gsEnum.BitsFromEnum(PortBits), gsEnum.StopBitsFromEnum(PortStopBits));
                    ThePort.Encoding = Encoding.Default;
                    ThePort.NewLine = "\r";
                }
                // Applied on every call, so a new ReadTimeout counts from the next send or read
                // even while the port stays open.
                ThePort.ReadTimeout = ReadTimeout;
                if (!ThePort.IsOpen)
                    ThePort.Open();
                return true;
            }
            catch (Exception e)
            {
                // Open failures, such as a missing or busy port, are logged and reported as false.
                gsLog.AppendLog(gsMessage.MensajeKind.Error, e.Message, e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Closes but keeps the SerialPort object, so the next OpenPort reopens it with its old
        /// settings.
        /// </summary>
        public void ClosePort()
        {
            if (ThePort != null && ThePort.IsOpen)
                ThePort.Close();
        }

        /// <summary>
        /// Drops the object so the next OpenPort builds a new one from the current settings.
        /// </summary>
        public void DisposePort()
        {
            if (ThePort != null)
                ThePort.Dispose();
            ThePort = null;
        }

        /// <summary>
        /// Envía el texto al dispositivo
        /// </summary>
        /// <returns>0: Todo Ok -1: Error</returns>
        public int SendText(string texto)
        {
            if (!OpenPort())
                return DEVICEERROR;
            try
            {
                ThePort.Write(texto);
                return DEVICEOK;
            }
            catch (Exception e)
            {
                gsLog.AppendLog(gsMessage.MensajeKind.Error, e.Message, e.StackTrace);
                return DEVICEERROR;
            }
        }

        /// <summary>
        /// Envía el texto completado con espacios o recortado a la longitud indicada
        /// </summary>
        public int SendText(string texto, int longitud)
        {
            // Example: ("ABC", 5) sends "ABC" followed by two spaces, and ("ABCDEFG", 5) sends
            // "ABCDE".
            return SendText(texto.PadRight(longitud).Substring(0, longitud));
        }

        /// <summary>
        /// Envía el texto y lee la respuesta hasta el fin de línea o hasta que pase ReadTimeout
        /// </summary>
        /// <returns>0: Todo Ok -1: Error</returns>
        public int ReceiveText(string texto, out string recibido)
        {
            recibido = "";
            if (!OpenPort())
                return DEVICEERROR;
            try
            {
                // Unread input is discarded first so a stale line is not taken as the answer.
                ThePort.DiscardInBuffer();
                ThePort.Write(texto);
                // ReadLine stops at CR. If the device ends lines with CR LF, the LF stays in the
                // buffer and starts the next line, and the Trim removes it.
                recibido = ThePort.ReadLine().Trim('\n');
                return DEVICEOK;
            }
            catch (Exception e)
            {
                gsLog.AppendLog(gsMessage.MensajeKind.Error, e.Message, e.StackTrace);
                return DEVICEERROR;
            }
        }

        #endregion

        #region Lectura asíncrona

        /// <summary>
        /// Abre el puerto y lanza OnAsyncDataReceived con cada línea recibida hasta CloseAsync
        /// </summary>
        public void InitAsync()
        {
            // Does nothing when a reader is already running or the port cannot be opened; the
            // caller is not told which.
            if (asyncThread != null || !OpenPort())
                return;
            asyncThread = new Thread(AsyncRead);
            asyncThread.IsBackground = true;
            asyncThread.Start();
        }

        /// <summary>
        /// Only clears the field. The reader exits at its next check, within about one ReadTimeout,
        /// and the port stays open.
        /// </summary>
        public void CloseAsync()
        {
            asyncThread = null;
        }

        private void AsyncRead()
        {
            // The port is captured once, so DisposePort setting ThePort to null does not change
            // the object this loop reads.
            SerialPort thePort = ThePort;
            while (asyncThread == Thread.CurrentThread)
            {
                // A timeout just restarts the loop so the exit condition is checked again; any
                // other exception, such as reading from a closed or disposed port, ends the
                // thread.
                try
                {
                    string cadena = thePort.ReadLine().Trim('\n');
                    // A line finished after CloseAsync, or after a newer InitAsync, is dropped
                    // because the thread check is repeated here.
                    if (cadena != "" && OnAsyncDataReceived != null && asyncThread == Thread.CurrentThread)
                        OnAsyncDataReceived(cadena);
                }
                catch (TimeoutException) { }
                catch { break; }
            }
        }

        #endregion
    }
}
