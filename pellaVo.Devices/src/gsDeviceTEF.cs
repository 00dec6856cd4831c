using System;
using pellaVo.Persistence;


namespace pellaVo.Devices
{
    /// <summary>
    /// Card payment terminal, driven by the model's TRANSACTION and ACCEPTED commands. Its test always reports 0.
    /// </summary>
    public class gsDeviceTEF : gsBaseDevice
    {
        protected gsDeviceCommand COMMAND_TRANSACTION;
        protected gsDeviceCommand COMMAND_ACCEPTED;

        public gsDeviceTEF() : base () { }
        public gsDeviceTEF(gsBaseDevice device) : base(device) { }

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
                    case "TRANSACTION":
                        COMMAND_TRANSACTION = command;
                        break;
                    case "ACCEPTED":
                        COMMAND_ACCEPTED = command;
                        break;
                }
            }
        }

        /// <summary>
        /// Envía al terminal el importe en céntimos tras el comando TRANSACTION (negativo si es una devolución)
        /// y compara su respuesta con ACCEPTED
        /// </summary>
        /// <returns>0: aceptada -1: fallo de comunicación -2: no aceptada</returns>
        public int CommitTransaction(decimal importe, bool devolucion)
        {
            if (COMMAND_TRANSACTION == null)
                return DEVICEERROR;
            string respuesta;
            // El cliente tarda en pasar la tarjeta: se espera la respuesta hasta un minuto
            ReadTimeout = 60000;
            long centimos = (long)Math.Round(importe * 100) * (devolucion ? -1 : 1);
            int res = ReceiveText(COMMAND_TRANSACTION.ValueConverted + centimos + "\r", out respuesta);
            // Cada cobro carga su propio terminal (cCobro.CobroTef) y no lo cierra: se libera el puerto aquí
            ClosePort();
            if (res != DEVICEOK)
                return DEVICEERROR;
            return COMMAND_ACCEPTED != null && respuesta.Trim() == COMMAND_ACCEPTED.Value ? DEVICEOK : -2;
        }
    }
}
