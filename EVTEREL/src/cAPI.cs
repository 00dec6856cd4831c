/*
 * Reads, writes and checks serial device settings kept in the local t0_Dispositivos table, and
 * shows a wizard page that sets the system clock. Rows are keyed by the device_kind column. Each
 * public Load, Save and IsDeviceConfigured method passes a fixed kind code to one private helper.
 * That helper opens a gsGenericDataTable on the "local" connection, works on the matching rows,
 * then closes and destroys the table before returning. The printer slots CO1 to CO6 and PRT share
 * the gsDevicePRT type and differ only in their kind code. cDateTime builds its controls in
 * CreateLayout, applies the chosen date and time in CanClose and disposes the controls in Close.
 */
using System;
using System.Data;

using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.Abstract;

using CustomPrinterLib;
using InterchangeDataLib;
using pellaVo.Devices;
using pellaVo;

namespace EVTEREL
{
    /// <summary>
    /// Keeps no state between calls: every method opens and releases its own table, so a Load after
    /// a Save reads the newly written row.
    /// </summary>
    public static class dDevices
    {
        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Cargar los dispositivos
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################

        public static gsDeviceDRA LoadDeviceDRA()
        {
            // Returns null when no row has device_kind "DRA", so callers must check before use.
            // Otherwise the base settings read by LoadDevice are wrapped in the DRA-specific type;
            // the other loaders below follow the same pattern.
            gsBaseDevice _gsBaseDevice = LoadDevice("DRA", "DRA");
            if (_gsBaseDevice != null)
            {
                gsDeviceDRA _Device = new gsDeviceDRA(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDeviceTEF LoadDeviceTEF()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("TEF", "TEF");
            if (_gsBaseDevice != null)
            {
                gsDeviceTEF _Device = new gsDeviceTEF(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDeviceWAN LoadDeviceWAN()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("WAN", "WAN");
            if (_gsBaseDevice != null)
            {
                gsDeviceWAN _Device = new gsDeviceWAN(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDevicePRT LoadDeviceCO1()
        {
            // CO1 to CO6 each read their own row but all return gsDevicePRT.
            // cCocina.PrintTicketCocina maps its six kitchen slots, index 0 to 5, onto these six
            // loaders.
            gsBaseDevice _gsBaseDevice = LoadDevice("CO1", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDevicePRT LoadDeviceCO2()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("CO2", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDevicePRT LoadDeviceCO3()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("CO3", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDevicePRT LoadDeviceCO4()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("CO4", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDevicePRT LoadDeviceCO5()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("CO5", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDevicePRT LoadDeviceCO6()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("CO6", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        /// <summary>
        /// The PRT slot uses the same printer type under its own key, so its settings stay separate
        /// from the six kitchen slots.
        /// </summary>
        public static gsDevicePRT LoadDevicePRT()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("PRT", "PRT");
            if (_gsBaseDevice != null)
            {
                gsDevicePRT _Device = new gsDevicePRT(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDeviceVFD LoadDeviceVFD()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("VFD", "VFD");
            if (_gsBaseDevice != null)
            {
                gsDeviceVFD _Device = new gsDeviceVFD(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDeviceSCA LoadDeviceSCA()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("SCA", "SCA");
            if (_gsBaseDevice != null)
            {
                gsDeviceSCA _Device = new gsDeviceSCA(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDeviceSCN LoadDeviceSCN()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("SCN", "SCN");
            if (_gsBaseDevice != null)
            {
                gsDeviceSCN _Device = new gsDeviceSCN(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        public static gsDeviceNNO LoadDeviceNNO()
        {
            gsBaseDevice _gsBaseDevice = LoadDevice("NNO", "NNO");
            if (_gsBaseDevice != null)
            {
                gsDeviceNNO _Device = new gsDeviceNNO(_gsBaseDevice);
                return _Device;
            }
            return null;
        }

        /// <summary>
        /// Copies the port settings of the first row whose device_kind equals kind onto a new
        /// device object. If several rows match, only Rows[0] is read.
        /// </summary>
        static private gsBaseDevice LoadDevice(string kind, string devicekind)
        {
            // The table is opened on the "local" connection named in the constructor, the same one
            // used by SaveDevice, DeleteDevice and IsDeviceConfigured.
            gsGenericDataTable _gsTable = new gsGenericDataTable("local");
            _gsTable.Query = "SELECT * FROM t0_Dispositivos where device_kind = '" + kind + "'";
            _gsTable.OpenDatabaseTable();
            if (_gsTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                // A gsDeviceVFD instance carries the base settings whatever the kind is. Each
                // public loader then passes it to the constructor of its own device type.
                gsBaseDevice _Device = new gsDeviceVFD();
                // DeviceKind comes from device_kind_codigo, not from device_kind. For example, a
                // CO3 row holds "PRT" there, because SaveDeviceCO3 writes that value.
                _Device.DeviceKind = gsEnum.EnumFromDeviceKind(_gsTable.BindingSource.TheDataTable.Rows[0].Field<string>("device_kind_codigo"));
                _Device.Port = _gsTable.BindingSource.TheDataTable.Rows[0].Field<string>("device_port");
                // Speed is stored as a plain baud number and mapped back to the enum with
                // EnumFromBaud. Parity, data bits and stop bits are stored as the integer values
                // of their enums and cast back.
                _Device.PortSpeed = gsEnum.EnumFromBaud(_gsTable.BindingSource.TheDataTable.Rows[0].Field<int>("device_speed"));
                _Device.DeviceName = _gsTable.BindingSource.TheDataTable.Rows[0].Field<string>("device_codigo");
                _Device.PortParity = (gsEnum.SerialPortParityEnum)_gsTable.BindingSource.TheDataTable.Rows[0].Field<int>("device_parity");
                _Device.PortBits = (gsEnum.SerialPortBitsEnum)_gsTable.BindingSource.TheDataTable.Rows[0].Field<int>("device_bits");
                _Device.PortStopBits = (gsEnum.SerialPortStopBitsEnum)_gsTable.BindingSource.TheDataTable.Rows[0].Field<int>("device_stopbits");

                // All fields are copied to the device before the table is closed and destroyed.
                // This cleanup is repeated on the no-row path, so the table is released whichever
                // branch runs.
                _gsTable.CloseDatabaseTable();
                _gsTable.Destroy();
                _gsTable = null;
                return _Device;
            }
            _gsTable.CloseDatabaseTable();
            _gsTable.Destroy();
            _gsTable = null;
            return null;
        }

        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Guardar los dispositivos
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################

        public static void SaveDeviceWAN(gsDeviceWAN device)
        {
            SaveDevice(device, "WAN", "WAN");
        }

        public static void SaveDeviceTEF(gsDeviceTEF device)
        {
            SaveDevice(device, "TEF", "TEF");
        }

        public static void SaveDeviceDRA(gsDeviceDRA device)
        {
            SaveDevice(device, "DRA", "DRA");
        }

        public static void SaveDeviceCO1(gsDevicePRT device)
        {
            // Each save passes the row key and a type code. For all printer slots the type code is
            // "PRT", which LoadDevice later turns back into DeviceKind.
            SaveDevice(device, "CO1", "PRT");
        }

        public static void SaveDeviceCO2(gsDevicePRT device)
        {
            SaveDevice(device, "CO2", "PRT");
        }

        public static void SaveDeviceCO3(gsDevicePRT device)
        {
            SaveDevice(device, "CO3", "PRT");
        }


        public static void SaveDeviceCO4(gsDevicePRT device)
        {
            SaveDevice(device, "CO4", "PRT");
        }

        public static void SaveDeviceCO5(gsDevicePRT device)
        {
            SaveDevice(device, "CO5", "PRT");
        }

        public static void SaveDeviceCO6(gsDevicePRT device)
        {
            SaveDevice(device, "CO6", "PRT");
        }

        public static void SaveDevicePRT(gsDevicePRT device)
        {
            SaveDevice(device, "PRT", "PRT");
        }

        public static void SaveDeviceVFD(gsDeviceVFD device)
        {
            SaveDevice(device, "VFD", "VFD");
        }

        public static void SaveDeviceSCA(gsDeviceSCA device)
        {
            SaveDevice(device, "SCA", "SCA");
        }

        public static void SaveDeviceSCN(gsDeviceSCN device)
        {
            SaveDevice(device, "SCN", "SCN");
        }

        public static void SaveDeviceNNO(gsDeviceNNO device)
        {
            SaveDevice(device, "NNO", "NNO");
        }


        /// <summary>
        /// Replaces the configuration instead of updating it. Existing rows for kind are deleted
        /// and committed, then one new row is added and committed, so LoadDevice reads only the
        /// values written here.
        /// </summary>
        static private void SaveDevice(gsBaseDevice device, string kind, string devicekind)
        {
            gsGenericDataTable _gsTable = new gsGenericDataTable("local");
            _gsTable.Query = "SELECT * FROM t0_Dispositivos where device_kind = '" + kind + "'";
            _gsTable.OpenDatabaseTable();

            while (_gsTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                _gsTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            // The deletions are committed before the new row is created, so the insert is not
            // mixed with the removal of the old rows.
            _gsTable.BindingSource.MustRefreshData();

            DataRow theRow = _gsTable.BindingSource.TheDataTable.NewRow();
            theRow.SetField<string>("device_kind", kind);
            theRow.SetField<string>("device_kind_codigo", devicekind);
            theRow.SetField<string>("device_codigo", device.DeviceName);
            theRow.SetField<string>("device_port", device.Port);
            // The field mapping mirrors LoadDevice: speed is written as a baud number through
            // BaudFromEnum, and the other serial settings are written as integer enum values.
            theRow.SetField<int>("device_speed", gsEnum.BaudFromEnum(device.PortSpeed));
            theRow.SetField<int>("device_parity", (int)device.PortParity);
            theRow.SetField<int>("device_bits", (int)device.PortBits);
            theRow.SetField<int>("device_stopbits", (int)device.PortStopBits);

            // The row is added, EndEdit ends its edit, and only then does MustRefreshData commit
            // it.
            _gsTable.BindingSource.TheDataTable.Rows.Add(theRow);
            theRow.EndEdit();
            _gsTable.BindingSource.MustRefreshData();

            // Close and Destroy run once both commits have been requested, releasing the table as
            // the other helpers do.
            _gsTable.CloseDatabaseTable();
            _gsTable.Destroy();
            _gsTable = null;
        }

        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Borrar los dispositivos
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################

        public static void DeleteDevice(string kind)
        {
            // Doubles single quotes in kind so the value stays inside the SQL string literal; null
            // is treated as an empty string. For example, CO'1 becomes 'CO''1'. No replacement row
            // is added, so afterwards IsDeviceConfigured returns false for that kind and its
            // loader returns null.
            gsGenericDataTable _gsTable = new gsGenericDataTable("local");
            _gsTable.Query = "SELECT * FROM t0_Dispositivos where device_kind = '" + (kind ?? "").Replace("'", "''") + "'";
            _gsTable.OpenDatabaseTable();

            while (_gsTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                _gsTable.BindingSource.TheDataTable.Rows[0].Delete();
            }
            // Commits the deletions made by the loop above before the table is closed.
            _gsTable.BindingSource.MustRefreshData();

            _gsTable.CloseDatabaseTable();
            _gsTable.Destroy();
            _gsTable = null;
        }


        // ######################################################################################################################
        // ----------------------------------------------------------------------------------------------------------------------
        // Comprobar los dispositivos
        // ----------------------------------------------------------------------------------------------------------------------
        // ######################################################################################################################

        public static bool IsDeviceConfiguredWAN()
        {
            // These checks only test whether a row exists for the kind. They do not open the
            // stored port.
            return IsDeviceConfigured("WAN");
        }

        public static bool IsDeviceConfiguredTEF()
        {
            return IsDeviceConfigured("TEF");
        }

        public static bool IsDeviceConfiguredDRA()
        {
            return IsDeviceConfigured("DRA");
        }

        public static bool IsDeviceConfiguredCO1()
        {
            return IsDeviceConfigured("CO1");
        }
        
        public static bool IsDeviceConfiguredCO2()
        {
            return IsDeviceConfigured("CO2");
        }

        public static bool IsDeviceConfiguredCO3()
        {
            return IsDeviceConfigured("CO3");
        }

        public static bool IsDeviceConfiguredCO4()
        {
            return IsDeviceConfigured("CO4");
        }

        public static bool IsDeviceConfiguredCO5()
        {
            return IsDeviceConfigured("CO5");
        }

        public static bool IsDeviceConfiguredCO6()
        {
            return IsDeviceConfigured("CO6");
        }

        public static bool IsDeviceConfiguredPRT()
        {
            return IsDeviceConfigured("PRT");
        }

        public static bool IsDeviceConfiguredVFD()
        {
            return IsDeviceConfigured("VFD");
        }

        public static bool IsDeviceConfiguredSCA()
        {
            return IsDeviceConfigured("SCA");
        }

        public static bool IsDeviceConfiguredSCN()
        {
            return IsDeviceConfigured("SCN");
        }

        public static bool IsDeviceConfiguredNNO()
        {
            return IsDeviceConfigured("NNO");
        }

        /// <summary>
        /// Returns true as soon as at least one row matches kind. The table is closed and destroyed
        /// on both paths before the result is returned.
        /// </summary>
        static private bool IsDeviceConfigured(string kind)
        {
            gsGenericDataTable _gsTable = new gsGenericDataTable("local");
            _gsTable.Query = "SELECT * FROM t0_Dispositivos where device_kind = '" + kind + "'";
            _gsTable.OpenDatabaseTable();
            if (_gsTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                _gsTable.CloseDatabaseTable();
                _gsTable.Destroy();
                _gsTable = null;
                return true;
            }
            _gsTable.CloseDatabaseTable();
            _gsTable.Destroy();
            _gsTable = null;
            return false;
        }

    }

    /// <summary>
    /// A wizard page that lets the user pick a date and a time, and applies them as the system
    /// clock when the page is asked whether it can close.
    /// </summary>
    public class cDateTime : gsGenericData
    {
        /// <summary>
        /// The page frame. Its _ContentCanvas becomes Parent for every control created in
        /// CreateLayout.
        /// </summary>
        protected pAsistentePage pAP;

        protected gsAbstractEditLabel __ContentLabelAviso;
        protected gsAbstractEditLabel __ContentLabelFecha;
        protected gsAbstractEditLabel __ContentLabelHora;
        protected gsAbstractEditCalendar __ContentCalendar;
        protected gsAbstractEditTime __ContentDateTime;
        protected pellaVo.WPF.gsEditPanel __ContentRectangle;

        protected string ValorAnterior = "";

        /// <summary>
        /// theParent must be a WPF Canvas, or the casts throw. Its existing children are cleared
        /// and replaced by the page, so anything shown there before disappears.
        /// </summary>
        public cDateTime(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Selección de la fecha y la hora");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            // base(null) leaves Parent unset, so it is assigned here. CreateLayout builds every
            // control against this canvas and needs it set first.
            base.Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Selección de la fecha y la hora";
            HelpMessage = "HELPFECHAHORA";
        }

        /// <summary>
        /// Creates all six controls, then lays them out and presets their values. The date and time
        /// labels are created here too, because Close disposes them together with the rest.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            __ContentLabelAviso = new gsAbstractEditLabel(base.Parent);
            __ContentRectangle = new pellaVo.WPF.gsEditPanel();
            __ContentLabelFecha = new gsAbstractEditLabel(base.Parent);
            __ContentLabelHora = new gsAbstractEditLabel(base.Parent);
            __ContentCalendar = new gsAbstractEditCalendar(base.Parent);
            __ContentDateTime = new gsAbstractEditTime(base.Parent);
            CreateComponents();
            // Must follow CreateComponents, because LoadSelection writes into the calendar and
            // time editor that it sets up.
            LoadSelection();
            return true;
        }

        /// <summary>
        /// Places the help label at left 120, width 200, to the left of a panel that spans x 340 to
        /// 920 (340 + 580) and y 100 to 600 (100 + 500). The calendar at (360, 120) and the time
        /// editor at (360, 480) sit inside that panel.
        /// </summary>
        protected void CreateComponents()
        {
            __ContentLabelAviso.ElementBorderThickness = new System.Windows.Thickness(0);
            __ContentLabelAviso.Top = 100;
            __ContentLabelAviso.Left = 120;
            __ContentLabelAviso.Width = 200;
            __ContentLabelAviso.Height = 500;
            __ContentLabelAviso.Parent = Parent;
            __ContentLabelAviso.Caption = gsLanguaje.GetHelpString("INFODATETIME");
            __ContentLabelAviso.CreateComponent();

            // The panel's settings are grouped between BeginInit and EndInit. Its black brush gets
            // opacity 0.15, so the panel shows as a faint tint.
            __ContentRectangle.BeginInit();
            __ContentRectangle.ElementBorderThickness = new System.Windows.Thickness(0);
            __ContentRectangle.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            __ContentRectangle.ElementBackground.Opacity = 0.15;
            __ContentRectangle.Left = 340;
            __ContentRectangle.Top = 100;
            __ContentRectangle.Width = 580;
            __ContentRectangle.Height = 500;
            __ContentRectangle.Parent = base.Parent;
            __ContentRectangle.EndInit();

            __ContentCalendar.Top = 120;
            __ContentCalendar.Left = 360;
            __ContentCalendar.Height = 238;
            __ContentCalendar.Width = 180;
            __ContentCalendar.Parent = base.Parent;
            __ContentCalendar.Caption = gsLanguaje.GetLanguajeString("Seleccione la fecha actual");
            __ContentCalendar.CreateComponent();

            __ContentDateTime.Top = 480;
            __ContentDateTime.Left = 360;
            __ContentDateTime.Parent = base.Parent;
            __ContentDateTime.Caption = gsLanguaje.GetLanguajeString("Seleccione la hora actual");
            __ContentDateTime.CreateComponent();
        }

        private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
        }

        /// <summary>
        /// Presets both controls to the current time, so a date is already selected when CanClose
        /// reads it.
        /// </summary>
        private void LoadSelection()
        {
            __ContentCalendar.SetSelectedDate(DateTime.Now);

            __ContentDateTime.SetValue(DateTime.Now);
        }

        /// <summary>
        /// Builds the new clock value from the calendar's year, month and day and the editor's
        /// hour, minute and second; milliseconds become zero. It expects a selected date, because
        /// Value is read from the nullable result. It always returns true and sets the clock on
        /// each call.
        /// </summary>
        public override bool CanClose()
        {
            DateTime dt;
            dt = new DateTime(__ContentCalendar.GetSelectedDate().Value.Year, __ContentCalendar.GetSelectedDate().Value.Month, __ContentCalendar.GetSelectedDate().Value.Day, __ContentDateTime.GetValue().Hour, __ContentDateTime.GetValue().Minute, __ContentDateTime.GetValue().Second);

            gsDateTime.SetSystemDateTime(dt);
            return true;
        }

        /// <summary>
        /// Expects CreateLayout to have run, since each of the six controls is disposed and set to
        /// null without a null check. base.Close runs only after that.
        /// </summary>
        public override void Close()
        {
            __ContentCalendar.Dispose();
            __ContentCalendar = null;
            __ContentDateTime.Dispose();
            __ContentDateTime = null;
            __ContentLabelAviso.Dispose();
            __ContentLabelAviso = null;
            __ContentLabelFecha.Dispose();
            __ContentLabelFecha = null;
            __ContentLabelHora.Dispose();
            __ContentLabelHora = null;
            __ContentRectangle.Dispose();
            __ContentRectangle = null;

            base.Close();
        }
    }
}
