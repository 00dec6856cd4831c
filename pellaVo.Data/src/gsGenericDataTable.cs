/*
 * Presents one of three table backends through a single API and picks it by DataConnectionKind:
 * Ce, Unbound, or one Express backend shared by Express and Sql. Each constructor sets the
 * connection and kind and then calls CreateConnection, which builds the backend and a
 * gsAbstractBinding. The binding's refresh and reload events call back into the backend, and the
 * backend's fill events are relayed through this class's own events. Callers set Query and
 * IsReadOnly before OpenDatabaseTable, which fills the binding and binds it. Destroy unhooks and
 * closes everything and leaves the binding and backend fields null.
 */
using pellaVo.Abstract;
namespace pellaVo.Data
{
    public class gsGenericDataTable
    {
        /// <summary>
        /// Only the field for the kind seen by CreateConnection is created, and the others stay
        /// null. Every switch below therefore has to route to that same kind.
        /// </summary>
        private gsGenericDataTableCE DataTableCE;
        private gsGenericDataTableUnbound DataTableUnbound;
        private gsGenericDataTableExpress DataTableExpress;

        /// <summary>
        /// Shared binding that the backend fills on open and that exposes the data through
        /// DataSource.
        /// </summary>
        private gsAbstractBinding AbstractBinding;

        private bool isReadOnly;
        /// <summary>
        /// Copied into the backend only when OpenDatabaseTable runs, and never for the Unbound
        /// kind.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        private gsEnum.GenericDataConnectionKind dataConnectionKind;
        /// <summary>
        /// Every forwarding switch reads this value, while the backend object was built from the
        /// value it held at construction.
        /// </summary>
        public gsEnum.GenericDataConnectionKind DataConnectionKind
        {
            get { return dataConnectionKind; }
            set { dataConnectionKind = value; }
        }

        private gsGenericDataConnection dataConnection;
        public gsGenericDataConnection DataConnection
        {
            get { return dataConnection; }
            set { dataConnection = value; }
        }

        private string query;
        /// <summary>
        /// Handed to the backend on each OpenDatabaseTable call, and used as the command text by
        /// ExecuteFastCommand.
        /// </summary>
        public string Query
        {
            get { return query; }
            set { query = value; }
        }

        private System.Collections.Generic.List<string> primaryKey;

        /// <summary>
        /// Starts as an empty list in every constructor.
        /// </summary>
        public System.Collections.Generic.List<string> PrimaryKey
        {
            get { return primaryKey; }
            set { primaryKey = value; }
        }

        public gsAbstractBinding BindingSource
        {
            get { return AbstractBinding; }
        }

        /// <summary>
        /// Reads through the binding, so it works only between construction and Destroy.
        /// </summary>
        public object DataSource
        {
            get { return AbstractBinding.DataSource; }
        }

        #region Constructors
        
        /// <summary>
        /// Looks the connection up by Id in gsCommon.gsGDC and takes the kind from that connection.
        /// </summary>
        public gsGenericDataTable(string Id)
        {
            DataConnection = gsCommon.gsGDC.GetDataConnectionFindById(Id);
            DataConnectionKind = gsCommon.gsGDC.GetDataConnectionFindById(Id).DataConnectionKind;
            primaryKey = new System.Collections.Generic.List<string>();
            CreateConnection();
        }

        public gsGenericDataTable(gsGenericDataConnection Id)
        {
            DataConnection = Id;
            DataConnectionKind = Id.DataConnectionKind;
            primaryKey = new System.Collections.Generic.List<string>();
            CreateConnection();
        }

        /// <summary>
        /// The explicit kind overrides the connection's own kind when CreateConnection picks the
        /// backend.
        /// </summary>
        public gsGenericDataTable(string Id, gsEnum.GenericDataConnectionKind kind)
        {
            DataConnectionKind = kind;
            DataConnection = gsCommon.gsGDC.GetDataConnectionFindById(Id);
            primaryKey = new System.Collections.Generic.List<string>();
            CreateConnection();
        }

        public gsGenericDataTable(gsGenericDataConnection Id, gsEnum.GenericDataConnectionKind kind)
        {
            DataConnectionKind = kind;
            DataConnection = Id;
            primaryKey = new System.Collections.Generic.List<string>();
            CreateConnection();
        }

        #endregion

        /// <summary>
        /// Tears down in order: unhook this class from the binding's events, let the binding
        /// release its own handlers and resources, close the backend table, then destroy the
        /// backend. Any error from the unhooking is ignored. Afterwards the binding and all backend
        /// fields are null.
        /// </summary>
        public void Destroy()
        {
            //Desenlazar eventos
            try
            {
                AbstractBinding.RefreshData -= new gsAbstractBinding.BindingRefreshData(AbstractBinding_RefreshData);
                AbstractBinding.OnReloadData -= new gsAbstractBinding.ReloadDataHandle(AbstractBinding_OnReloadData);
            }
            catch
            {
            }
            AbstractBinding.DesenlazaEventos();
            AbstractBinding.Destroy();

            CloseDatabaseTable();

            AbstractBinding = null;

            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    DataTableCE.Destroy();
                    break;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    DataTableUnbound.Destroy();
                    break;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    DataTableExpress.Destroy();
                    break;
            }
            DataTableCE = null;
            DataTableExpress = null;
            DataTableUnbound = null;
        }

        /// <summary>
        /// Subscribes this class's relay methods to the backend's before and after fill events. It
        /// then creates the binding, whose RefreshData and OnReloadData events call
        /// RefreshDatabaseTable and ReloadDatabaseTable. A kind outside the switch gets only the
        /// binding.
        /// </summary>
        private void CreateConnection()
        {
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    DataTableCE = new gsGenericDataTableCE(DataConnection);
                    DataTableCE.OnAfterFillDataTable += new gsGenericDataTableCE.FillDataTableHandler(AfterFillDataTable);
                    DataTableCE.OnBeforeFillDataTable += new gsGenericDataTableCE.FillDataTableHandler(BeforeFillDataTable);
                    break;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    DataTableUnbound = new gsGenericDataTableUnbound(DataConnection);
                    DataTableUnbound.OnAfterFillDataTable += new gsGenericDataTableUnbound.FillDataTableHandler(AfterFillDataTable);
                    DataTableUnbound.OnBeforeFillDataTable += new gsGenericDataTableUnbound.FillDataTableHandler(BeforeFillDataTable);
                    break;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    DataTableExpress = new gsGenericDataTableExpress(DataConnection);
                    DataTableExpress.OnAfterFillDataTable += new gsGenericDataTableExpress.FillDataTableHandler(AfterFillDataTable);
                    DataTableExpress.OnBeforeFillDataTable += new gsGenericDataTableExpress.FillDataTableHandler(BeforeFillDataTable);
                    break;
            }
            AbstractBinding = new gsAbstractBinding();
            AbstractBinding.RefreshData += new gsAbstractBinding.BindingRefreshData(AbstractBinding_RefreshData);
            AbstractBinding.OnReloadData += new gsAbstractBinding.ReloadDataHandle(AbstractBinding_OnReloadData);
        }

        #region open table
        /// <returns>0 Good, -1 Error</returns>
        public int OpenDatabaseTable()
        {
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    DataTableCE.IsReadOnly = IsReadOnly;
                    DataTableCE.Query = Query;
                    gsTrace.AppendLog(Query);

                    // The backend fills the shared binding, and Bind runs whatever result the
                    // backend returns.
                    int results = DataTableCE.OpenDatabaseTable(AbstractBinding);                    
                    AbstractBinding.Bind();
                    return results;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    DataTableUnbound.Query = Query;

                    // Unbound gets neither IsReadOnly nor a trace entry for its query.
                    int results3 = DataTableUnbound.OpenDatabaseTable(AbstractBinding);                    
                    AbstractBinding.Bind();
                    return results3;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    DataTableExpress.IsReadOnly = IsReadOnly;
                    DataTableExpress.Query = Query;
                    gsTrace.AppendLog(Query);

                    int results2 = DataTableExpress.OpenDatabaseTable(AbstractBinding);                    
                    AbstractBinding.Bind();
                    return results2;
                default:
                    return -1;
            }
        }
        #endregion

        #region execute fast command

        /// <summary>
        /// Only Express and Sql run Query as a command through the backend. Ce and Unbound return 0
        /// without running anything, and any other kind returns -1.
        /// </summary>
        public int ExecuteFastCommand()
        {
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    return 0;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    return 0;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    return DataTableExpress.ExecuteFastCommand(Query);
                default:
                    return -1;
            }
        }

        #endregion

        #region Refresh / Reload
        /// <summary>
        /// Handler for the binding's RefreshData event; its result goes back to the binding.
        /// </summary>
        int AbstractBinding_RefreshData(object sender)
        {
            return RefreshDatabaseTable();
        }

        private void AbstractBinding_OnReloadData()
        {
            ReloadDatabaseTable();
        }

        public int OpenDatabaseTableReader(string TableName, string IndexName)
        {
            return -1;
        }

        /// <returns>0 Good, -1 Error</returns>
        public int RefreshDatabaseTable()
        {
            // Forwards to the backend of the current kind, and returns -1 for any other kind.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    return DataTableCE.RefreshDatabaseTable();
                case gsEnum.GenericDataConnectionKind.Unbound:
                    return DataTableUnbound.RefreshDatabaseTable();
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    return DataTableExpress.RefreshDatabaseTable();
                default:
                    return -1;
            }
        }

        public bool IsBindingSuspended()
        {
            // Returns false after Destroy, since the binding is null then.
            return AbstractBinding != null && AbstractBinding.IsBindingSuspended;
        }

        /// <returns>0 Good, -1 Error</returns>
        public int ReloadDatabaseTable()
        {
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    return DataTableCE.ReloadDatabaseTable();
                case gsEnum.GenericDataConnectionKind.Unbound:
                    return DataTableUnbound.ReloadDatabaseTable();
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    return DataTableExpress.ReloadDatabaseTable();
                default:
                    return -1;
            }
        }
        #endregion

        #region close table
        /// <returns>0 Good, -1 Error</returns>
        public int CloseDatabaseTable()
        {
            // The backend's close outcome is not passed on: the three known kinds report 0, and
            // any other kind reports -1.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    DataTableCE.CloseDatabaseTable();
                    return 0;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    DataTableUnbound.CloseDatabaseTable();
                    return 0;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    DataTableExpress.CloseDatabaseTable();
                    return 0;
                default:
                    return -1;
            }
        }
        #endregion


        /// <summary>
        /// Raised when the backend raises its own fill events, which CreateConnection wires to the
        /// two methods below.
        /// </summary>
        public delegate void FillDataTableHandler();
        public event FillDataTableHandler OnBeforeFillDataTable;
        public event FillDataTableHandler OnAfterFillDataTable;

        public void BeforeFillDataTable()
        {
            // The event is null when nobody subscribed, so raising it is skipped.
            if (OnBeforeFillDataTable != null)
                OnBeforeFillDataTable();
        }
        public void AfterFillDataTable()
        {
            if (OnAfterFillDataTable != null)
                OnAfterFillDataTable();
        }

        #region BeginEnd
        public void BeginUpdate()
        {
            // Kinds outside the switch do nothing, here and in EndUpdate.
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    DataTableCE.BeginUpdate();
                    break;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    DataTableUnbound.BeginUpdate();
                    break;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    DataTableExpress.BeginUpdate();
                    break;
            }
        }

        public void EndUpdate()
        {
            switch (DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.Ce:
                    DataTableCE.EndUpdate();
                    break;
                case gsEnum.GenericDataConnectionKind.Unbound:
                    DataTableUnbound.EndUpdate();
                    break;
                case gsEnum.GenericDataConnectionKind.Express:
                case gsEnum.GenericDataConnectionKind.Sql:
                    DataTableExpress.EndUpdate();
                    break;
            }
        }
        #endregion
    }
}
