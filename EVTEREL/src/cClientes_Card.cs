/*
 * Edits one client in a card form. CreateFields lays out the editors bound to the "main" fields
 * and adds a Recargo switch and a LOPD print button only when cCore.IsRegionSpain() is true. It
 * also opens a WAN card-reading device if dDevices supplies one. Codes read by the device are
 * queued onto this card's Dispatcher thread and written into the current row's CodigoTarjeta.
 * Before each post, a count query rejects a card code already assigned to another client. The
 * device lives from CreateFields until BeforeClose releases it, and the post check is attached and
 * detached in ManuallyCreateComponents and ManuallyDestroyComponents.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using EVTEREL.Properties;
using System;
using System.Data;
using System.Linq;
using pellaVo.Devices;
using System.Windows.Threading;

namespace EVTEREL
{
    class cClientes_Card:gsGenericData
    {
        public string WhereCondition;

        /// <summary>
        /// theParent becomes WindowParent, which the messages and the duplicate-card query use as
        /// their owner; the card is 760 high by 560 wide.
        /// </summary>
        public cClientes_Card(object theParent): base(null)
        {
            this.WindowParent = theParent;
            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "";
            this.HelpMessage = "";
            this.CardHeight = 760;
            this.CardWidth = 560;
        }
        protected override void CreateFields()
        {
            base.CreateFields();
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"),this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"),"DM_CODIGO_20");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Switch, "Ed_Estado", null, 390, 86, 130, 40, gsLanguaje.GetLanguajeString("Estado"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 500, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Direccion", null, 20, 200, 300, gsLanguaje.GetLanguajeString("Dirección"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_CPostal", null, 340, 200, 180, gsLanguaje.GetLanguajeString("CPostal"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_POSTAL");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Poblacion", null, 20, 260, 300, gsLanguaje.GetLanguajeString("Población"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_40");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Provincia", null, 340, 260, 180, gsLanguaje.GetLanguajeString("Provincia"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_30");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_NIF", null, 20, 320, 150, gsLanguaje.GetLanguajeString("NIF"), this.GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_20");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Telefono", null, 190, 320, 150, gsLanguaje.GetLanguajeString("Teléfono"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_20");
            base.EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Descuento", null, 360, 320, 140, 50, gsLanguaje.GetLanguajeString("Descuento"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Descuento"), "DM_DESCUENTOS");
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_EMAIL", null, 20, 380, 300, gsLanguaje.GetLanguajeString("e-mail"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Email"), "DM_NOMBRE_60");

            base.EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Tarifa", null, 340, 380, 150, gsLanguaje.GetLanguajeString("Tarifa Especial"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa"), "DM_TARIFAS_VENTA");

            // The Recargo switch and the LOPD button exist only on Spanish installs.
            // ViewInitialized repeats this test because it looks the button up by name and would
            // not find it otherwise. The LOPD button has no field, so it edits no column and only
            // reacts to clicks.
            if (cCore.IsRegionSpain())
            {
                base.EditorAdd("main", gsEnum.EditorKindEnum.Switch, "Ed_Recargo", null, 180, 86, 160, 40, gsLanguaje.GetLanguajeString("Recargo"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Recargo"), "DM_RECARGO");
                base.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Ed_LOPD", null, 350, 450, 80, gsLanguaje.GetLanguajeString("LOPD"), null, "DM_CODIGO_50");
            }
            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_CodigoTarjeta", null, 20, 440, 300, gsLanguaje.GetLanguajeString("Tarjeta Cliente"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CodigoTarjeta"), "DM_CODIGO_50");

            base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Observaciones", null, 20, 500, 500, 180, gsLanguaje.GetLanguajeString("Observaciones"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Observaciones"), "DM_MEMO");

            // When LoadDeviceWAN returns null, the card works without card reading. The handler is
            // attached before InitAsync starts the device, and BeforeClose undoes both.
            DeviceWAN = dDevices.LoadDeviceWAN();
            if (DeviceWAN != null)
            {
                DeviceWAN.OnAsyncDataReceived += new pellaVo.Devices.gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
                DeviceWAN.InitAsync();
            }
        }

        /// <summary>
        /// Hooks the LOPD click once the view exists. ComponentReference is cast to
        /// gsAbstractEditButton, so Ed_LOPD must stay a Button editor.
        /// </summary>
        protected override void ViewInitialized()
        {
            if (cCore.IsRegionSpain())
            {
                ((gsAbstractEditButton)this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_LOPD").ComponentReference).OnAbstractButtonClick += new gsAbstractEditButton.AbstractEditButtonClickHandler(cPopup_Clientes_Card_OnAbstractButtonClick);
            }
        }
        /// <summary>
        /// Prints the LOPD document for the current row twice, giving two copies. Any exception
        /// from printing is swallowed, so a failed print leaves the card open with no message.
        /// </summary>
        private void cPopup_Clientes_Card_OnAbstractButtonClick(object sender)
        {

            try
            {
                cTicket.zTicket.PrintLOPD(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current);
                cTicket.zTicket.PrintLOPD(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current);
            }
            catch
            {

            }
        }
        

        /// <summary>
        /// Signature used to queue DeviceSCN_AsyncDataReceived on the Dispatcher.
        /// </summary>
        delegate void AsyncDataReceivedDefinition(string cadena);

        gsDeviceWAN DeviceWAN;
        /// <summary>
        /// BeginInvoke queues the code at Background priority and returns at once, so the device's
        /// caller does not wait, and the row is changed on this card's Dispatcher thread.
        /// </summary>
        private void DeviceWAN_OnAsyncDataReceived(string cadena)
        {
            this.Dispatcher.BeginInvoke(new AsyncDataReceivedDefinition(DeviceSCN_AsyncDataReceived), DispatcherPriority.Background, new object[] { cadena });
        }
        /// <summary>
        /// Accepts only strings that gsEnum.GetCardCodeKind classifies as a client card; these go
        /// into the current row's CodigoTarjeta, and with no current row the read is dropped
        /// silently. Any other code shows an information message and changes nothing.
        /// </summary>
        private void DeviceSCN_AsyncDataReceived(string cadena)
        {
            if (gsEnum.GetCardCodeKind(cadena) == gsEnum.CardCodeKindEnum.Cliente)
            {
                if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
                    this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.SetField<string>("CodigoTarjeta", cadena);
            }
            else
            {
                gsAbstractMessage TheMessage;
                gsAbstractMessage Mensaje;

                Mensaje = new gsAbstractMessage();
                Mensaje.Kind = gsMessage.MensajeKind.Information;
                Mensaje.Message = gsLanguaje.GetLanguajeString("La tarjeta no continene una codificación válida para usarse en el cliente.");
                Mensaje.StackTrace = "";
                TheMessage = new gsAbstractMessage(WindowParent);
                TheMessage.Kind = Mensaje.Kind;
                TheMessage.Message = Mensaje.Message;
                TheMessage.StackTrace = Mensaje.StackTrace;
                TheMessage.Run(WindowParent);
            }
        }

        /// <summary>
        /// Releases the device in this order: stop async reading, detach the handler, then close
        /// and dispose the port. Removing with a new delegate works because delegates compare equal
        /// by target and method. Setting DeviceWAN to null makes a second call do nothing.
        /// </summary>
        public override void BeforeClose()
        {
            if (DeviceWAN != null)
            {
                DeviceWAN.CloseAsync();
                DeviceWAN.OnAsyncDataReceived -= new pellaVo.Devices.gsBaseDevice.AsyncDataReceivedHandler(DeviceWAN_OnAsyncDataReceived);
                DeviceWAN.ClosePort();
                DeviceWAN.DisposePort();
                DeviceWAN = null;
            }
        }

        /// <summary>
        /// The handler is removed before it is added, so repeated calls leave exactly one
        /// subscription and the duplicate check runs once per post. The try/catch keeps a failing
        /// removal from stopping the add.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            base.ManuallyCreateComponents();

            try {  this.GetDataSourceFindById("main").OnBeforePost -= cClientes_Card_OnBeforePost; } catch { }
            this.GetDataSourceFindById("main").OnBeforePost += cClientes_Card_OnBeforePost;
        }

        protected override void ManuallyDestroyComponents()
        {
            base.ManuallyDestroyComponents();

            try { this.GetDataSourceFindById("main").OnBeforePost -= cClientes_Card_OnBeforePost; } catch { }
        }

        /// <summary>
        /// Blocks saving a card code that another client already holds, and skips the check when
        /// CodigoTarjeta is null or empty. The query counts rows with the same card but a different
        /// Codigo, so the client being edited never conflicts with itself. For example, saving C1
        /// with card 123 while C2 holds 123 gives count 1, so the method shows a message and
        /// returns false. If only C1 holds 123, the count is 0 and the post goes ahead.
        /// </summary>
        bool cClientes_Card_OnBeforePost(object sender, DataRow rowchanged)
        {
            gsGenericDataSource gdsNew;
            if(this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("CodigoTarjeta")==""||
            this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("CodigoTarjeta")==null)
                return true;

            // Each single quote is doubled before the value goes into the SQL literal, so a'b
            // becomes a''b.
            string codigoTarjeta = this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("CodigoTarjeta").Replace("'", "''");
            // A null Codigo becomes an empty string before escaping, so the query can still be
            // built.
            string codigo = (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo") ?? "").Replace("'", "''");

            gdsNew = new gsGenericDataSource(WindowParent);
            gdsNew.ConnectionId = "main";
            gdsNew.Query = "SELECT count (*) from tm_Clientes where CodigoTarjeta = '" + codigoTarjeta +
                    "' and Codigo <> '" + codigo + "'";
            gdsNew.ActivateDataConnection(false);
            // When the query returns no row at all, the post also goes ahead through the final
            // return true.
            if(gdsNew.DatabaseTable.BindingSource.TheDataTable.Rows.Count>0)
            {
                if(gdsNew.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>(0) == 0)
                    return true;

                 gsAbstractMessage TheMessage;
                gsAbstractMessage Mensaje;

                Mensaje = new gsAbstractMessage();
                Mensaje.Kind = gsMessage.MensajeKind.Information;
                Mensaje.Message = gsLanguaje.GetLanguajeString("La tarjeta ya se ha asignado a otro cliente.");
                Mensaje.StackTrace = "";
                TheMessage = new gsAbstractMessage(WindowParent);
                TheMessage.Kind = Mensaje.Kind;
                TheMessage.Message = Mensaje.Message;
                TheMessage.StackTrace = Mensaje.StackTrace;
                TheMessage.Run(WindowParent);
                return false;
            }
            return true;
        }

    }
}
