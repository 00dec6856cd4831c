/*
 * Drives a character display with command strings cached from the device model: clear screen,
 * cursor position, and the column and row counts. Each send method does nothing when its command
 * was not found in the model, so a missing entry gives no output and no error. Command_Test clears
 * the screen, then writes a caption at position (1,1) and a twenty-digit ruler at (1,2), and it
 * always returns DEVICEOK.
 */
using System;
using System.Text;
using pellaVo.Persistence;
using System.Windows;


namespace pellaVo.Devices
{
    public class gsDeviceVFD : gsBaseDevice
    {
        
        protected gsDeviceCommand COMMAND_CLEAR;
        protected gsDeviceCommand COMMAND_RETURN;
        protected gsDeviceCommand COMMAND_POSITION;
        /// <summary>
        /// Stays 0 when the model has no COLS entry; the fallback of 20 is used only when the value
        /// fails to parse, and ROWS falls back to 2 in the same way.
        /// </summary>
        protected int COLS;
        protected int ROWS;

        public gsDeviceVFD() : base () { }
        public gsDeviceVFD(gsBaseDevice device) : base(device) { }

        public override int Command_Test()
        {   
            Command_SendClear();

            Command_Position(1, 1);
            SendText(gsLanguaje.GetLanguajeString("Prueba VFD"), 20);
            Command_Position(1, 2);
            SendText("12345678901234567890", 20);
            return DEVICEOK;

            
        }

        protected override void Cache_Commands()
        {
            base.Cache_Commands();

            foreach (gsDeviceCommand command in this.DeviceModel.DeviceCommands.Commands)
            {
                switch (command.Command)
                {
                    case "CLEAR":
                        COMMAND_CLEAR = command;
                        break;
                    case "RETURN":
                        COMMAND_RETURN = command;
                        break;
                    case "POSITION":
                        COMMAND_POSITION = command;
                        break;
                    case "COLS":
                        try { COLS = Convert.ToInt16(command.Value); } catch { COLS = 20; }
                        break;
                    case "ROWS":
                        try { ROWS = Convert.ToInt16(command.Value); } catch { ROWS = 2; }
                        break;                        
                }
            }
        }

        public void Command_SendClear()
        {
            if (COMMAND_CLEAR != null)
                SendText(COMMAND_CLEAR.ValueConverted);
        }

        public void Command_Position(int xPos, int yPos)
        {
            if (COMMAND_POSITION != null)
            {
                Byte[] pos = new Byte[2];
                // Parsing the decimal text back gives the raw number rather than an ASCII digit,
                // so x=1, y=2 yields bytes 0x01 0x02; values outside 0 to 255 throw
                // OverflowException.
                pos[0] = Convert.ToByte(xPos.ToString(), 10);
                pos[1] = Convert.ToByte(yPos.ToString(), 10);

                // The two position bytes become characters appended to the position prefix and go
                // out in a single send.
                SendText(COMMAND_POSITION.ValueConverted + Encoding.ASCII.GetString(pos));
            }
        }

        public int GetCols()
        {
            return COLS;
        }

        public int GetRows()
        {
            return ROWS;
        }

    }
}
