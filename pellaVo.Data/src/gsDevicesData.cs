/*
 * Loads device models and their commands from the "devices" and "commands" tables and adds the
 * models to the per-kind lists on gsCore. LoadDevices goes through eight device kinds in a fixed
 * order. For each kind, LoadDeviceModels builds one gsDeviceModel per row and fills its commands
 * through LoadDeviceCommands. LoadDeviceModel fills a model the caller passes in, for a single
 * device code. Each query opens its own gsGenericDataTable on "dev", reads its rows, then closes
 * and destroys it. ModelsSource is the exception: it returns the DataSource of a table it leaves
 * open.
 */
using System;
using System.IO;
using System.Data;
using pellaVo.Persistence;

namespace pellaVo.Data
{
    public static class gsDevicesData
    {

        /// <summary>
        /// Cargar Lista de Dispositivos
        /// </summary>
        public static void LoadDevices()
        {
            LoadDevice(gsEnum.DeviceKindEnum.PRT);
            LoadDevice(gsEnum.DeviceKindEnum.VFD);
            LoadDevice(gsEnum.DeviceKindEnum.DRA);
            LoadDevice(gsEnum.DeviceKindEnum.SCN);
            LoadDevice(gsEnum.DeviceKindEnum.TEF);
            LoadDevice(gsEnum.DeviceKindEnum.SCA);
            LoadDevice(gsEnum.DeviceKindEnum.WAN);
            LoadDevice(gsEnum.DeviceKindEnum.NNO);

        }

        /// <summary>
        /// Passes straight through to LoadDeviceModels, so a device kind loads only its models and
        /// their commands.
        /// </summary>
        private static void LoadDevice(gsEnum.DeviceKindEnum devicekind)
        {
            LoadDeviceModels(devicekind);
        }

        /// <summary>
        /// Doubles each single quote so the code can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and concatenating null adds nothing, so a null code
        /// gives the comparison device_codigo = ''.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Cargar el Modelo de Dispositivos
        /// </summary>
        public static void LoadDeviceModels(gsEnum.DeviceKindEnum DeviceKind)
        {

            // The enum's integer value indexes DeviceKindLit to get the literal stored in
            // device_kind, so that array's order must follow the enum's order.
            string deviceKind = gsEnum.DeviceKindLit[(int)DeviceKind];

            string lquery = "SELECT * FROM devices where device_kind = '" + deviceKind + "' order by device_name asc";
            gsGenericDataTable gsgTable = new gsGenericDataTable("dev");
            gsgTable.Query = lquery;
            gsgTable.OpenDatabaseTable();
            // Rows come back sorted by device_name. Each row gives one new model appended in that
            // order; a kind with no rows adds nothing and leaves that kind's ModelsSource
            // untouched.
            for (int i = 0; i < gsgTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                string device_codigo = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("device_codigo");
                string device_name = gsLanguaje.GetLanguajeString(gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("device_name"));
                string device_kind = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("device_kind");
                // Field<decimal> throws on a database null, so every device row needs a port
                // value. The cast to int below drops any fraction, e.g. 2.0 gives connection kind
                // 2.
                decimal device_port = gsgTable.BindingSource.TheDataTable.Rows[i].Field<decimal>("device_port");

                MemoryStream device_image = null;
                // A null image column leaves DeviceImage null; otherwise the stored bytes are
                // wrapped in a new MemoryStream for that model alone.
                if (gsgTable.BindingSource.TheDataTable.Rows[i].Field<byte[]>("device_image") != null)
                {
                    device_image = new MemoryStream(gsgTable.BindingSource.TheDataTable.Rows[i].Field<byte[]>("device_image"));
                }


                pellaVo.Persistence.gsDeviceModel deviceModel = new pellaVo.Persistence.gsDeviceModel();
                deviceModel.DeviceCode = device_codigo;
                deviceModel.DeviceImage = device_image;
                deviceModel.DeviceName = device_name;
                deviceModel.DeviceModelConnectionKind = gsEnum.EnumFromConnectionKind((int)device_port);
                deviceModel.DeviceKind = gsEnum.EnumFromDeviceKind(device_kind);                

                // LoadDeviceCommands clears DeviceCommands.Commands before adding the database
                // rows, so anything already in that list is replaced. The command rows are read
                // using the row's own device_codigo.
                deviceModel.LoadCommands();
                LoadDeviceCommands(DeviceKind, device_codigo, deviceModel);
                // Models are appended and nothing here clears the gsCore lists, so loading a kind
                // twice adds its models twice. ModelsSource runs again for every row, each time
                // opening a new query and replacing the previous source; with three rows, the
                // third call's source is the one kept. Kinds outside the eight cases are read but
                // not stored.
                switch (DeviceKind)
                {
                    case gsEnum.DeviceKindEnum.DRA:
                        pellaVo.Persistence.gsCore.DeviceModels_CASHDRAWER.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_CASHDRAWER.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.DRA);
                        break;
                    case gsEnum.DeviceKindEnum.PRT:
                        pellaVo.Persistence.gsCore.DeviceModels_PRINTER.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_PRINTER.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.PRT);
                        break;
                    case gsEnum.DeviceKindEnum.SCA:
                        pellaVo.Persistence.gsCore.DeviceModels_SCALE.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_SCALE.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.SCA);
                        break;
                    case gsEnum.DeviceKindEnum.SCN:
                        pellaVo.Persistence.gsCore.DeviceModels_SCANNER.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_SCANNER.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.SCN);
                        break;
                    case gsEnum.DeviceKindEnum.TEF:
                        pellaVo.Persistence.gsCore.DeviceModels_TEF.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_TEF.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.TEF);
                        break;
                    case gsEnum.DeviceKindEnum.VFD:
                        pellaVo.Persistence.gsCore.DeviceModels_VFD.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_VFD.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.VFD);
                        break;
                    case gsEnum.DeviceKindEnum.WAN:
                        pellaVo.Persistence.gsCore.DeviceModels_WAND.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_WAND.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.WAN);
                        break;
                    case gsEnum.DeviceKindEnum.NNO:
                        pellaVo.Persistence.gsCore.DeviceModels_NANO.Models.Add(deviceModel);
                        pellaVo.Persistence.gsCore.DeviceModels_NANO.ModelsSource = ModelsSource(gsEnum.DeviceKindEnum.NNO);
                        break;
                    default:
                        break;
                }
            }
            // Closes and destroys the table once all rows have been copied into models, because
            // the models keep only copied values and their own image streams.
            gsgTable.CloseDatabaseTable();
            gsgTable.Destroy();
            gsgTable = null;
        }

        /// <summary>
        /// Overwrites the fields of the passed-in gsdmodel instead of creating a model, and does
        /// not touch the gsCore lists. If several rows match, each overwrites the last, so the last
        /// row by device_name wins. If no row matches, gsdmodel is left as it was.
        /// </summary>
        public static void LoadDeviceModel(gsEnum.DeviceKindEnum DeviceKind, string device_code, pellaVo.Persistence.gsDeviceModel gsdmodel)
        {
            string deviceKind = gsEnum.DeviceKindLit[(int)DeviceKind];
            string lquery = "SELECT * FROM devices where device_kind = '" + deviceKind + "' and device_codigo = '" + EscapeLiteral(device_code) + "' order by device_name asc";
            gsGenericDataTable gsgTable = new gsGenericDataTable("dev");
            gsgTable.Query = lquery;
            gsgTable.OpenDatabaseTable();
            for (int i = 0; i < gsgTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                string device_codigo = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("device_codigo");
                string device_name = gsLanguaje.GetLanguajeString(gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("device_name"));
                string device_kind = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("device_kind");
                decimal device_port = gsgTable.BindingSource.TheDataTable.Rows[i].Field<decimal>("device_port");

                MemoryStream device_image = null;
                if (gsgTable.BindingSource.TheDataTable.Rows[i].Field<byte[]>("device_image") != null)
                {
                    device_image = new MemoryStream(gsgTable.BindingSource.TheDataTable.Rows[i].Field<byte[]>("device_image"));
                }

                
                gsdmodel.DeviceCode = device_codigo;
                gsdmodel.DeviceImage = device_image;
                gsdmodel.DeviceName = device_name;
                gsdmodel.DeviceModelConnectionKind = gsEnum.EnumFromConnectionKind((int)device_port);
                gsdmodel.DeviceKind = gsEnum.EnumFromDeviceKind(device_kind);

                gsdmodel.LoadCommands();
                LoadDeviceCommands(DeviceKind, device_codigo, gsdmodel);
                
                
            }
            gsgTable.CloseDatabaseTable();
            gsgTable.Destroy();
            gsgTable = null;

        }

        /// <summary>
        /// Cargar los comandos para un determinado Dispositivo
        /// </summary>
        /// <param name="DeviceKind">Tipo de Dispositivo</param>
        /// <param name="device_code">Código del Dispositivo</param>
        /// <param name="gsdmodel">Objeto para manejar los Comandos</param>
        public static void LoadDeviceCommands(gsEnum.DeviceKindEnum DeviceKind, string device_code, pellaVo.Persistence.gsDeviceModel gsdmodel)
        {
            string deviceKind = gsEnum.DeviceKindLit[(int)DeviceKind];
            // Only the device code is escaped; the kind literal comes from DeviceKindLit. Commands
            // are ordered by the command column, ascending.
            string lquery = "SELECT * FROM commands where command_device_kind = '" + deviceKind + "' and command_device_codigo = '" + EscapeLiteral(device_code) + "'order by command asc";
            gsGenericDataTable gsgTable = new gsGenericDataTable("dev");
            gsgTable.Query = lquery;
            gsgTable.OpenDatabaseTable();
            // The list is cleared even when the query returns no rows, so a device with no command
            // rows ends up with an empty command list.
            gsdmodel.DeviceCommands.Commands.Clear();
            for (int i = 0; i < gsgTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                string command_device_codigo = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("command_device_codigo");
                string command_device_kind = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("command_device_kind");
                string command_device_command = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("command");
                string command_device_command_value = gsgTable.BindingSource.TheDataTable.Rows[i].Field<string>("value");


                pellaVo.Persistence.gsDeviceCommand deviceCommand = new pellaVo.Persistence.gsDeviceCommand();

                deviceCommand.DeviceCode = command_device_codigo;
                deviceCommand.DeviceKind = gsEnum.EnumFromDeviceKind(command_device_kind);
                deviceCommand.Command = command_device_command;
                deviceCommand.Value = command_device_command_value;

                gsdmodel.DeviceCommands.Commands.Add(deviceCommand);                
            }
            gsgTable.CloseDatabaseTable();
            gsgTable.Destroy();
            gsgTable = null;
        }

        /// <summary>
        /// Tipo de Modelo
        /// </summary>
        public static object ModelsSource(gsEnum.DeviceKindEnum DeviceKind)
        {

            // Runs the same query as LoadDeviceModels but returns the table's DataSource for
            // binding. The table is neither closed nor destroyed here, since the returned source
            // belongs to it.
            string deviceKind = gsEnum.DeviceKindLit[(int)DeviceKind];

            string lquery = "SELECT * FROM devices where device_kind = '" + deviceKind + "' order by device_name asc";
            gsGenericDataTable gsgTable = new gsGenericDataTable("dev");
            gsgTable.Query = lquery;
            gsgTable.OpenDatabaseTable();
            return gsgTable.DataSource;
        }
    }
}
