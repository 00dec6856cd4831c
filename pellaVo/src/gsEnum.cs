/*
 * Shared enumerations, plus translators between them and outside values: fixed integer codes for
 * connection kinds, three-letter device codes, System.IO.Ports serial settings, and Spanish
 * display labels. Each switch-based translator falls back to a default instead of throwing on
 * unknown input. The device code and label arrays are different: they are indexed directly by enum
 * value and depend on declaration order. The switches keep their numbers fixed whatever that
 * order.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using pellaVo;

namespace pellaVo
{
    /// <summary>
    /// Enumeradores básicos de pellaVo.
    /// </summary>
    public static class gsEnum
    {
        public enum Resolution { r800, r1024 };

        /// <summary>
        /// Edición licenciada (cCore._Version, gsCore._Version): 0 básica (One), 1 completa (Pro).
        /// </summary>
        public enum VersionEnum { BASIC, FULL };

        /// <summary>
        /// Papel del puesto licenciado (cCore._Server, gsCore._Server): 0 cliente, 1 servidor.
        /// </summary>
        public enum ServerEnum { CLIENT, SERVER };

        /// <summary>
        /// Tipo de ficha
        /// </summary>
        public enum CardKind
        {
            None,
            Insert,
            Edit,
            Custom,
            Directory,
            Device,
            Unbound,
            Puestos
        } 

        /// <summary>
		/// Modo para la rutina de Movimiento.
		/// </summary>
        public enum RecordStatEnum
        {
            rsNone,
            rsRead,
            rsEdit,
            rsInsert
        }

        /// <summary>
        /// Tipo de Campo
        /// </summary>
        public enum FieldKindEnum
        {
            Codigo,
            Nombre,
            Integer,
            Memo,
            Percent,
            Money,
            Switch,
            Image,
            State
        }

        public enum EditorKindEnum
        {
            Edit, 
            Switch, 
            Grid, 
            Memo, 
            Button, 
            Label,
            ButtonsGrid,
            Image,
            Lookup,
            ComboBox,
            Panel,
            ComboDate,
            DateRange,
            TabComponent,
            TabPage,
            /// <summary>
            /// Text is an alias with the same value as Edit, so the two compare equal and a switch
            /// cannot list both as cases.
            /// </summary>
            Text = Edit

        }

        /// <summary>
        /// Modo de entrada en el ButtonsGrid
        /// </summary>
        public enum ButtonsGridModeEnum
        {
            Normal,
            Edit,
            Selection,
            SelectionONE,
            SelectionONEPLUS
        }

        /// <summary>
        /// Alineacion del texto en el boton
        /// </summary>
        public enum CaptionVerticalAlignEnum
        {
            Top,
            Center,
            Botton
        }


        /// <summary>
        /// Acciones disponibles en la toolbar
        /// </summary>
        public enum ToolBarAction
        {
            First,
            Prior,
            Next,
            Last,
            Insert,
            Edit,
            Delete,
            Preview,
            Print,
            Help,
            Custom,
            Ok,
            Cancel,
            ChangeView
        }
        /// <summary>
        /// Modo de busqueda de rango de fechas
        /// </summary>
        public enum DateRangeModeEnum
        {
            Year,
            Month,
            Day,
            Period,
            All
        }

        /// <summary>
        /// DeviceKindLit spells each member in this same order, and DeviceKindFromEnum and
        /// EnumFromDeviceKind depend on that match.
        /// </summary>
        public enum DeviceKindEnum
        {
            PRT,
            VFD,
            DRA,
            SCN,
            TEF,
            SCA,
            WAN,
            NNO
        }



        /// <summary>
        /// Maps each connection kind to a fixed integer from 0 to 6 by name, so reordering the enum
        /// does not change the numbers. A cast value outside the enum falls to the default and
        /// becomes 0, the same code as Serial.
        /// </summary>
        public static int ConnectionKindFromEnum(DeviceConnectionKindEnum _PortKind)
        {
            switch (_PortKind)
            {
                case DeviceConnectionKindEnum.Serial:
                    return 0;
                case DeviceConnectionKindEnum.Paralel:
                    return 1;
                case DeviceConnectionKindEnum.USB:
                    return 2;
                case DeviceConnectionKindEnum.Network:
                    return 3;
                case DeviceConnectionKindEnum.Windows:
                    return 4;
                case DeviceConnectionKindEnum.Printer:
                    return 5;
                case DeviceConnectionKindEnum.Keyboard:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of ConnectionKindFromEnum; any integer outside 0 to 6, such as -1 or 9, comes
        /// back as Serial.
        /// </summary>
        public static DeviceConnectionKindEnum EnumFromConnectionKind(int _PortKind)
        {
            switch (_PortKind)
            {
                case 0:
                    return DeviceConnectionKindEnum.Serial;
                case 1:
                    return DeviceConnectionKindEnum.Paralel;
                case 2:
                    return DeviceConnectionKindEnum.USB;
                case 3:
                    return DeviceConnectionKindEnum.Network;
                case 4:
                    return DeviceConnectionKindEnum.Windows;
                case 5:
                    return DeviceConnectionKindEnum.Printer;
                case 6:
                    return DeviceConnectionKindEnum.Keyboard;
                default:
                    return DeviceConnectionKindEnum.Serial;
            }
        }

        /// <summary>
        /// DeviceConnectionKindLit is read in this order, so a new member needs its label added at
        /// the same position.
        /// </summary>
        public enum DeviceConnectionKindEnum
        {
            Serial,
            Paralel,
            USB,
            Network,
            Windows,
            Printer,
            Keyboard
        }


        //Etiquetas del enumerador de clases de dispositivo
        public static string[] DeviceKindLit = new string[] { "PRT", "VFD", "DRA", "SCN", "TEF", "SCA", "WAN", "NNO" };

        /// <summary>
        /// Indexes DeviceKindLit by the enum's numeric value, so the array must follow
        /// DeviceKindEnum's order; a cast value outside 0 to 7 throws IndexOutOfRangeException.
        /// </summary>
        public static string DeviceKindFromEnum(DeviceKindEnum _DeviceKind)
        {
            return (DeviceKindLit[(int)_DeviceKind]);
        }

        /// <summary>
        /// Returns the member at the position of an exact, case-sensitive match in DeviceKindLit,
        /// e.g. "SCN" gives SCN; a lowercase, unknown or null code falls through to PRT. The result
        /// comes from the inner loop's first match, and the outer loop only runs that same scan
        /// again.
        /// </summary>
        public static DeviceKindEnum EnumFromDeviceKind(String _DeviceKind)
        {
            for (int i = 0; i < DeviceKindLit.Length; i++)
            {
                for (int j = 0; j < DeviceKindLit.Count(); j++)
                {
                    if (DeviceKindLit[j] == _DeviceKind)
                        return (DeviceKindEnum)j;
                }
            }
            return DeviceKindEnum.PRT;
        }

        //Etiquetas del enumerador de tipo de puerto
        public static string[] DeviceConnectionKindLit = new string[] { "Serie", "Paralelo", "USB", "Red", "Windows", "Impresora", "Teclado" };


        /// <summary>
        /// Transforma el texto de una dirección MAC en un array de bytes con el equivalente en ASCII de un string
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        public static string TextToByteArray(string Source, StringBase Base)
        {
            // Reads the text two characters at a time and parses each pair in the chosen base. For
            // example, "4142" in base_16 gives bytes 0x41 and 0x42, which decode to "AB"; in
            // base_10 the same letters need "6566". An odd trailing character is dropped by the
            // integer division, and a pair that is not valid in that base throws FormatException
            // from Convert.ToByte.
            int l = Source.Length;
            byte[] barr = new byte[l / 2];
            for (int i = 0; i < Source.Length / 2; i++)
            {
                switch (Base)
                {
                    case StringBase.base_10:
                        barr[i] = Convert.ToByte(Source.Substring(i * 2, 2), 10);
                        break;
                    case StringBase.base_16:
                        barr[i] = Convert.ToByte(Source.Substring(i * 2, 2), 16);
                        break;
                    default:
                        break;
                }


            }
            // The bytes are decoded with the system's default encoding, so values above 127 can
            // give different characters on machines with other code pages.
            return System.Text.Encoding.Default.GetString(barr);
        }

        /// <summary>
        /// Returns the bits-per-second rate named by each member; anything unmatched becomes 9600.
        /// </summary>
        public static int BaudFromEnum(SerialPortSpeedEnum _PortSpeed)
        {
            switch (_PortSpeed)
            {
                case SerialPortSpeedEnum.bps_300:
                    return 300;
                case SerialPortSpeedEnum.bps_600:
                    return 600;
                case SerialPortSpeedEnum.bps_1200:
                    return 1200;
                case SerialPortSpeedEnum.bps_2400:
                    return 2400;
                case SerialPortSpeedEnum.bps_4800:
                    return 4800;
                case SerialPortSpeedEnum.bps_9600:
                    return 9600;
                case SerialPortSpeedEnum.bps_14400:
                    return 14400;
                case SerialPortSpeedEnum.bps_19200:
                    return 19200;
                case SerialPortSpeedEnum.bps_38400:
                    return 38400;
                case SerialPortSpeedEnum.bps_57600:
                    return 57600;
                case SerialPortSpeedEnum.bps_115200:
                    return 115200;
                default:
                    return 9600;

            }

        }

        /// <summary>
        /// Only the eleven listed rates are recognized. Any other number, such as 56000, maps to
        /// bps_9600, so a round trip through BaudFromEnum turns it into 9600.
        /// </summary>
        public static SerialPortSpeedEnum EnumFromBaud(int Baud)
        {
            switch (Baud)
            {
                case 300:
                    return SerialPortSpeedEnum.bps_300;

                case 600:
                    return SerialPortSpeedEnum.bps_600;
                case 1200:
                    return SerialPortSpeedEnum.bps_1200;
                case 2400:
                    return SerialPortSpeedEnum.bps_2400;
                case 4800:
                    return SerialPortSpeedEnum.bps_4800;
                case 9600:
                    return SerialPortSpeedEnum.bps_9600;
                case 14400:
                    return SerialPortSpeedEnum.bps_14400;
                case 19200:
                    return SerialPortSpeedEnum.bps_19200;
                case 38400:
                    return SerialPortSpeedEnum.bps_38400;
                case 57600:
                    return SerialPortSpeedEnum.bps_57600;
                case 115200:
                    return SerialPortSpeedEnum.bps_115200;
                default:
                    return SerialPortSpeedEnum.bps_9600;
            }
        }

        /// <summary>
        /// A switch is needed because this enum orders None, Even, Odd while System.IO.Ports.Parity
        /// orders None, Odd, Even, so a plain cast would swap Even and Odd.
        /// </summary>
        public static Parity ParityFromEnum(SerialPortParityEnum _PortParity)
        {
            switch (_PortParity)
            {
                case SerialPortParityEnum.prt_Even:
                    return Parity.Even;
                case SerialPortParityEnum.prt_None:
                    return Parity.None;
                case SerialPortParityEnum.prt_Odd:
                    return Parity.Odd;
                default:
                    return Parity.None;
            }

        }

        /// <summary>
        /// Mark and Space have no counterpart here and come back as prt_None.
        /// </summary>
        public static SerialPortParityEnum EnumFromParity(Parity _PortParity)
        {
            switch (_PortParity)
            {
                case Parity.Even:
                    return SerialPortParityEnum.prt_Even;
                case Parity.None:
                    return SerialPortParityEnum.prt_None;
                case Parity.Odd:
                    return SerialPortParityEnum.prt_Odd;
                default:
                    return SerialPortParityEnum.prt_None;
            }
        }

        /// <summary>
        /// sb_0 maps to StopBits.One, so this method never yields StopBits.None, which SerialPort
        /// rejects. Reading the result back through EnumFromStopBits therefore turns sb_0 into
        /// sb_1.
        /// </summary>
        public static StopBits StopBitsFromEnum(SerialPortStopBitsEnum _PortStopBits)
        {
            switch (_PortStopBits)
            {
                case SerialPortStopBitsEnum.sb_0:
                    return StopBits.One;
                case SerialPortStopBitsEnum.sb_1:
                    return StopBits.One;
                case SerialPortStopBitsEnum.sb_15:
                    return StopBits.OnePointFive;
                case SerialPortStopBitsEnum.sb_2:
                    return StopBits.Two;
                default:
                    return StopBits.One;
            }
        }

        /// <summary>
        /// StopBits.None and any undefined value both map to sb_0.
        /// </summary>
        public static SerialPortStopBitsEnum EnumFromStopBits(StopBits _PortStopBits)
        {
            switch (_PortStopBits)
            {
                case StopBits.None:
                    return SerialPortStopBitsEnum.sb_0;
                case StopBits.One:
                    return SerialPortStopBitsEnum.sb_1;
                case StopBits.OnePointFive:
                    return SerialPortStopBitsEnum.sb_15;
                case StopBits.Two:
                    return SerialPortStopBitsEnum.sb_2;
                default:
                    return SerialPortStopBitsEnum.sb_0;
            }
        }

        /// <summary>
        /// Only 7 and 8 data bits are modeled; any other member value gives 8, and EnumFromBits
        /// below likewise turns counts such as 5 or 6 into b_8.
        /// </summary>
        public static int BitsFromEnum(SerialPortBitsEnum _PortBits)
        {
            switch (_PortBits)
            {
                case SerialPortBitsEnum.b_7:
                    return 7;
                case SerialPortBitsEnum.b_8:
                    return 8;
                default:
                    return 8;

            }
        }

        public static SerialPortBitsEnum EnumFromBits(int _PortBits)
        {
            switch (_PortBits)
            {
                case 7:
                    return SerialPortBitsEnum.b_7;
                case 8:
                    return SerialPortBitsEnum.b_8;
                default:
                    return SerialPortBitsEnum.b_8;
            }

        }



        /// <summary>
        /// SerialPortSpeedLit lists its labels in this exact order, so the enum and the array must
        /// change together.
        /// </summary>
        public enum SerialPortSpeedEnum
        {
            bps_300,
            bps_600,
            bps_1200,
            bps_2400,
            bps_4800,
            bps_9600,
            bps_14400,
            bps_19200,
            bps_38400,
            bps_57600,
            bps_115200
        }

        public enum SerialPortParityEnum
        {
            prt_None,
            prt_Even,
            prt_Odd
        }

        public enum SerialPortStopBitsEnum
        {
            sb_0,
            sb_1,
            sb_15,
            sb_2
        }

        public enum SerialPortBitsEnum
        {
            b_7,
            b_8
        }

        /// <summary>
        /// These four label arrays each parallel the serial port enum with the matching stem, and
        /// are read with the enum value as the index.
        /// </summary>
        public static String[] SerialPortSpeedLit = new string[] { "300 bps", "600 bps", "1200 bps", "2400 bps", "4800 bps", "9600 bps", "14400 bps", "19200 bps", "38400 bps", "57600 bps", "115200 bps" };
        public static String[] SerialPortParityLit = new string[] { "Ninguna", "Par", "Impar" };
        public static String[] SerialPortStopBitsLit = new string[] { "0", "1", "1.5", "2" };
        public static String[] SerialPortBitsLit = new string[] { "7 bits", "8 bits" };

        /// <summary>
        /// Selects how TextToByteArray parses each two-character pair.
        /// </summary>
        public enum StringBase
        {
            base_10,
            base_16
        }


        /// <summary>
        /// Classifies a code by its first two characters, compared case-sensitively: "CL0001" gives
        /// Cliente and "EM7" gives Empleado, while "cl01", "X" or null give Unknown.
        /// </summary>
        public static CardCodeKindEnum GetCardCodeKind(string codigo)
        {
            if (codigo == null)
                return CardCodeKindEnum.Unknown;
            if (codigo.Length < 2)
                return CardCodeKindEnum.Unknown;
            switch (codigo.Substring(0, 2))
            {
                case "CL":
                    return CardCodeKindEnum.Cliente;
                case "EM":
                    return CardCodeKindEnum.Empleado;
            }
            return CardCodeKindEnum.Unknown;
        }

        public enum CardCodeKindEnum
        {
            Cliente,
            Empleado,
            Unknown
        }

        #region gsButtonsGrid

        //Tipos comunes de gsButtonsGrid
        public enum gsButtonsGridKind
        {
            Default,
            Selection,
            EditSimple,
            EditFull,
            DragAndDrop,
            OneSelect
        }

        public enum gsButtonGridState
        {
            Normal,
            Selected,
            UnSelected,
            Disabled
        }

        public enum gsContainerViewModeEnum
        {
            Normal,
            Editing,
            Moving
        }

        public enum gsGridOrderModeEnum
        {
            Order,
            Code,
            Text,
            Count
        }

        public enum gsButtonGridRender
        {
            Normal,
            Trimmed,
            Dragging
        }

        /// <summary>
        /// Captions for five scroll buttons; gsGridButtonDesplButtonsImages holds their images at
        /// the same indexes.
        /// </summary>
        public static string[] gsGridButtonDesplButtonsText = new String[]
        {
            "Desplaz.",
            "Pag. Arr.",
            "Linea Arr.",
            "Línea Ab.",
            "Pag. Ab."
        };

        /// <summary>
        /// Image resource names parallel to the captions above, e.g. index 1 pairs "Pag. Arr." with
        /// "PArr.png".
        /// </summary>
        public static string[] gsGridButtonDesplButtonsImages = new String[]
        {
            "Desplegar.png",
            "PArr.png",
            "LArr.png",
            "LAba.png",
            "PAba.png"
        };
        #endregion

        #region gsGridView

        public enum gsGridViewScrollerBarModeEnum
        {
            None,
            LitleV,
            LitleH,
            FullWide,
            FullNormal
        }

        public enum gsUnboundKindEnum
        {
            Domain
        }


        //Tipos comunes de gsItemsGrid
        public enum gsItemsGridKind
        {
            Default,
            Selection,
            EditSimple,
            EditFull,
            DragAndDrop,
            OneSelect
        }

        public enum gsItemGridState
        {
            Normal,
            Selected,
            UnSelected,
            Disabled
        }

        public enum gsItemGridRender
        {
            Normal,
            Trimmed,
            Dragging
        }


        public enum gsItemsGridHeaderColumnKindEnum
        {
            Numeric,
            String,
            Bitmap
        }

        public enum gsItemsGridFooterColumnKindEnum
        {
            Numeric,
            String,
            Bitmap
        }

        public enum gsItemsGridBodyColumnKindEnum
        {
            Numeric,
            String,
            Bitmap
        }

        #endregion

        #region gsContainerView

        public enum gsContainerViewItemRenderEnum
        {
            Normal,
            Trimmed,
            Dragging
        }

        public enum gsContainerViewItemStateEnum
        {
            Normal,
            Selected,
            UnSelected,
            Disabled
        }

        #endregion

        /// <summary>
        /// Only three distinct values exist, and each later name is an alias sharing one of them. A
        /// switch can therefore hold a case for only one name of each pair, and ToString may return
        /// either name.
        /// </summary>
        public enum gsGenericDataImportActionEnum
        {
            Reset,
            Append,
            Override,
            EraseInsertModify = Reset,
            InsertModify = Append,
            ValidateEmptyFields = Override
        }

        /// <summary>
        /// Four distinct values exist, CE, Express, Server and Unbound as 0 to 3, and every other
        /// name is an alias of one of them. For example, SQLCE, LOCAL and OleDB all equal CE and
        /// cannot be told apart at run time.
        /// </summary>
        public enum GenericDataConnectionKind
        {
            CE,
            Express,
            Server,
            Unbound,
            Ce = CE,
            SQLCE = CE,
            LOCAL = CE,
            OleDB = CE,
            SQLEXPRESS = Express,
            MAINSQLEXPRESS = Express,
            Sql = Server,
            SQLSERVER = Server,
            SQLServer = Server,
            MSSQLServer = Server,
            MAINSQLSERVER = Server,
            MAINODBC = Unbound,
            ODBC = Unbound,
            Internal = Unbound
        }

        public enum gsGenericDataKindEnum
        {
            OneRecord,
            Grid
        }

        #region gsSimpleButton

        public enum gsSimpleButtonState
        {
            Normal,
            Selected,
            Pressed,
            Disabled
        }

        #endregion



        /// <summary>
        /// Tipos de Teclado virtual
        /// </summary>
        public enum VirtualKeyboardKindEnum
        {
            Qwerty,
            Numeric
        }

        public enum VirtualLanguageLayout
        {
            Spanish,
            French
        }

        /// <summary>
        /// Tipos de Teclado virtual
        /// </summary>
        public enum VirtualKeyPadKindEnum
        {
            Password,
            Venta,
            Documento
        }
    }
}
