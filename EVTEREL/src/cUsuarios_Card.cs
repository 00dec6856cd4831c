/*
 * Runs the card dialog for creating or editing one user on the data sources handed over by
 * cUsuarios. CreateFields lays out editors for the current "main" row and opens a WAN device.
 * Codes read by that device are passed to the UI thread and written to CodigoTarjeta when they
 * classify as employee cards. Before a post, a count query against ts_Usuarios blocks saving a
 * card code that another user already holds. The post handler is attached in
 * ManuallyCreateComponents and removed in ManuallyDestroyComponents. BeforeClose shuts the device
 * down.
 */
using System;
using System.Linq;
using pellaVo;
using System.Windows;
using System.Data;
using pellaVo.Data;
using pellaVo.Persistence;
using static pellaVo.gsEnum;
using pellaVo.Abstract;
using pellaVo.Devices;
using pellaVo.WebServer.Client;

namespace EVTEREL
{
    public class cUsuarios_Card : gsGenericData
    {
        public String WhereCondition;


        public cUsuarios_Card(Object theParent) :
            base(null)
        {
            this.WindowParent = theParent;
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            this.HelpCaption = "";
            this.HelpMessage = "";

            // The card opens at a fixed size of 620 wide by 570 high.
            this.CardHeight = 570;
            this.CardWidth = 620;
        }


        protected override void CreateFields()
        {
            base.CreateFields();

            // Every editor binds to a field on the "main" source, which cUsuarios defines, so the
            // card only works on the DataSources it is given.
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
            this.EditorAdd("main", EditorKindEnum.Switch, "Ed_Estado", null, 220, 86, 130, 40, gsLanguaje.GetLanguajeString("Estado"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
            this.EditorAdd("main", EditorKindEnum.Image, "Ed_Imagen", null, 420, 80, 155, 150, gsLanguaje.GetLanguajeString("Imagen"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");

            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Direccion", null, 20, 200, 350, gsLanguaje.GetLanguajeString("Dirección"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Poblacion", null, 20, 260, 300, gsLanguaje.GetLanguajeString("Población"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_40");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_CPostal", null, 340, 260, 160, gsLanguaje.GetLanguajeString("CPostal"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_POSTAL");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Provincia", null, 20, 320, 300, gsLanguaje.GetLanguajeString("Provincia"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_30");
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Telefono", null, 340, 320, 160, gsLanguaje.GetLanguajeString("Teléfono"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_20");

            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Password", null, 20, 380, 150, gsLanguaje.GetLanguajeString("Contraseña"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Password"), "DM_PASSWORD_100");
            this.EditorAdd("main", EditorKindEnum.ComboBox, "Ed_TipoAcceso", null, 190, 380, 160, 50, gsLanguaje.GetLanguajeString("Tipo de Acceso"), this.GetDataSourceFindById("main").FieldCollectionFindByName("TipoAcceso"), "DM_TIPO_ACCESO");

            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_CodigoTarjeta", null, 20, 440, 300, gsLanguaje.GetLanguajeString("Tarjeta Cliente"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CodigoTarjeta"), "DM_CODIGO_50");

            // LoadDeviceWAN may return null; the card then works without a reader, and typing the
            // card code by hand stays possible.
            DeviceWAN = dDevices.LoadDeviceWAN();

            if (DeviceWAN != null)
            {
                // The handler is attached before InitAsync starts the asynchronous reading.
                DeviceWAN.OnAsyncDataReceived += new pellaVo.Devices.gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
                DeviceWAN.InitAsync();
            }

            // Las imágenes de usuarios van en la sección usuarios
            this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imagen").DefaultSection = "usuarios";

        }

        /// <summary>
        /// Holds the open reader. It is null when no device was loaded or once BeforeClose has
        /// released it.
        /// </summary>
        private gsDeviceWAN DeviceWAN;

        private delegate void AsyncDataReceivedDefinition(String cadena);

        void DeviceWAN_OnAsyncDataReceived(string cadena)
        {
            // Hands the received string to the dispatcher at Background priority, so the field is
            // set on the UI thread that owns the binding source.
            this.Dispatcher.BeginInvoke(new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived), System.Windows.Threading.DispatcherPriority.Background, cadena);
        }

        /// <summary>
        /// Only codes classified as employee cards are accepted. Any other kind leaves the field
        /// untouched and warns the user instead.
        /// </summary>
        private void DeviceSCN_AsyncDataReceived(string cadena)
        {
            if (pellaVo.gsEnum.GetCardCodeKind(cadena).Equals(pellaVo.gsEnum.CardCodeKindEnum.Empleado))
            {
                // With no current row, a valid employee card is ignored without a message.
                if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                {
                    this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.SetField<string>("CodigoTarjeta", cadena);
                }
            }
            else
            {
                gsAbstractMessage gsMessage = new gsAbstractMessage(this.WindowParent);
                gsMessage.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                gsMessage.Message = gsLanguaje.GetLanguajeString("La tarjeta no continene una codificación válida para usarse en el empleado.");
                gsMessage.StackTrace = "";
                gsMessage.Run(this.WindowParent);
            }
        }

        public override void BeforeClose()
        {
            // Shutdown order is stop async reading, detach the handler, close the port, then
            // dispose it. Setting the field to null makes a second BeforeClose do nothing.
            if (DeviceWAN != null)
            {
                DeviceWAN.CloseAsync();
                DeviceWAN.OnAsyncDataReceived -= DeviceWAN_OnAsyncDataReceived;
                DeviceWAN.ClosePort();
                DeviceWAN.DisposePort();
                DeviceWAN = null;
            }
        }

        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            try
            {
                // Removing before adding keeps exactly one subscription even when this runs more
                // than once; any exception from the removal is discarded.
                GetDataSourceFindById("main").OnBeforePost -= cUsuarios_Card_OnBeforePost;
            }
            catch { }
            GetDataSourceFindById("main").OnBeforePost += cUsuarios_Card_OnBeforePost;

        }

        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            try
            {
                // Detaches the post check so a destroyed card no longer validates posts on the
                // shared source.
                GetDataSourceFindById("main").OnBeforePost -= cUsuarios_Card_OnBeforePost;
            }
            catch { }
        }

        private bool cUsuarios_Card_OnBeforePost(object sender, DataRow rowchanged)
        {
            // An empty or null card code skips the duplicate check and lets the post continue.
            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("CodigoTarjeta") == "" || this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("CodigoTarjeta") == null)
            {
                return true;
            }
            gsGenericDataSource gda = new gsGenericDataSource(this.WindowParent);
            gda.ConnectionId = "main";
            // Counts other users holding the same card, leaving out the row's own Codigo. Single
            // quotes are doubled inside both literals, so AB'1 becomes 'AB''1', and a null Codigo
            // is compared as "".
            gda.Query = "SELECT count (*) from ts_Usuarios where CodigoTarjeta = '" + this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("CodigoTarjeta").Replace("'", "''") + "' and Codigo <> '" + (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo") ?? "").Replace("'", "''") + "'";
            gda.ActivateDataConnection(false);
            // If the query returns no rows, the post is allowed by the final return true.
            if (gda.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                // Reads the count as Int32. A count of 0 lets the post continue; any other count
                // shows the alert and returns false, which blocks the post.
                if (gda.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<Int32>(0) == 0)
                {
                    return true;
                }
                else
                {
                    gsAbstractMessage gsMessage = new gsAbstractMessage(this.WindowParent);
                    gsMessage.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                    gsMessage.Message = gsLanguaje.GetLanguajeString("La tarjeta ya se ha asignado a otro empleado.");
                    gsMessage.StackTrace = "";
                    gsMessage.Run(this.WindowParent);

                    return false;
                }
            }
            return true;
        }
    }
}
