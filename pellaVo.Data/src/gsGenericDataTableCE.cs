/*
 * Loads the rows of a SQL query from a SQL Server Compact connection into a DataTable shared with
 * an abstract binding, and writes edits back through an adapter whose commands come from a command
 * builder. OpenDatabaseTable builds or clears the table, fills schema and rows, sets the primary
 * key from the column names in PrimaryKey, and only then attaches the row handlers. Those handlers
 * send the table's pending changes to the database on each committed row change or deletion. When
 * BeginUpdate has set FastMode, they do nothing, and EndUpdate later sends everything in one
 * Update. The Loading flag stops a fill from writing back the rows it just loaded.
 */
using pellaVo.Abstract;
using pellaVo.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace pellaVo.Data
{
    public class gsGenericDataTableCE
    {
        public delegate void FillDataTableHandler();

        /// <summary>
        /// The command behind DataReader; OpenDatabaseTableReader creates it and CloseDatabaseTable
        /// or Destroy disposes it.
        /// </summary>
        private SqlCeCommand ceCommand;

        private gsGenericDataConnection dataConnection;

        private SqlCeDataReader dataReader;

        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; while it is set, neither row handler writes
        /// to the database.
        /// </summary>
        private bool FastMode;

        /// <summary>
        /// Names of the columns that make up TheDataTable.PrimaryKey after each fill; an empty list
        /// leaves whatever key FillSchema produced.
        /// </summary>
        private List<string> primaryKey;

        private string query;

        private SqlCeDataAdapter theDataAdapter;

        private DataTable theDataTable;

        /// <summary>
        /// When true, FillSchema is skipped, so the table gets only the columns that Fill itself
        /// adds.
        /// </summary>
        private bool isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                this.isReadOnly = value;
            }
        }
        public gsGenericDataConnection DataConnection
        {
            get
            {
                return this.dataConnection;
            }
            set
            {
                this.dataConnection = value;
            }
        }

        public SqlCeDataReader DataReader
        {
            get
            {
                return this.dataReader;
            }
        }

        public List<string> PrimaryKey
        {
            get
            {
                return this.primaryKey;
            }
            set
            {
                this.primaryKey = value;
            }
        }

        public string Query
        {
            get
            {
                return this.query;
            }
            set
            {
                this.query = value;
            }
        }

        public SqlCeDataAdapter TheDataAdapter
        {
            get
            {
                return this.theDataAdapter;
            }
            set
            {
                this.theDataAdapter = value;
            }
        }

        public DataTable TheDataTable
        {
            get
            {
                return this.theDataTable;
            }
            set
            {
                this.theDataTable = value;
            }
        }

        private FillDataTableHandler _OnBeforeFillDataTable;

        private FillDataTableHandler _OnAfterFillDataTable;

        public event FillDataTableHandler OnBeforeFillDataTable
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._OnBeforeFillDataTable = (FillDataTableHandler)System.Delegate.Combine(this._OnBeforeFillDataTable, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._OnBeforeFillDataTable = (FillDataTableHandler)System.Delegate.Remove(this._OnBeforeFillDataTable, value);
            }
        }

        public event FillDataTableHandler OnAfterFillDataTable
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._OnAfterFillDataTable = (FillDataTableHandler)System.Delegate.Combine(this._OnAfterFillDataTable, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._OnAfterFillDataTable = (FillDataTableHandler)System.Delegate.Remove(this._OnAfterFillDataTable, value);
            }
        }

        /// <summary>
        /// Called after the new adapter exists but before FillSchema and Fill, so handlers can
        /// still change TheDataAdapter or TheDataTable.
        /// </summary>
        public void BeforeFillDataTable()
        {
            if (this._OnBeforeFillDataTable != null)
            {
                this._OnBeforeFillDataTable();
            }
        }

        /// <summary>
        /// RowChanged is detached while after-fill handlers run, so rows they touch are not written
        /// back, and it is attached again afterwards.
        /// </summary>
        public void AfterFillDataTable()
        {
            this.TheDataTable.RowChanged -= new System.Data.DataRowChangeEventHandler(this.TheDataTable_RowChanged);
            if (this._OnAfterFillDataTable != null)
            {
                this._OnAfterFillDataTable();
            }
            this.TheDataTable.RowChanged += new System.Data.DataRowChangeEventHandler(this.TheDataTable_RowChanged);
        }

        /// <summary>
        /// The connection is looked up by Id through gsCommon.gsGDC. An unknown Id leaves
        /// DataConnection null, so OpenDatabaseTable throws at its first line, before its try
        /// block.
        /// </summary>
        public gsGenericDataTableCE(string Id)
        {
            this.DataConnection = gsCommon.gsGDC.GetDataConnectionFindById(Id);
            this.primaryKey = new List<string>();
        }

        /// <summary>
        /// Uses the given connection object itself, so opening or closing it here affects every
        /// other holder of it.
        /// </summary>
        public gsGenericDataTableCE(gsGenericDataConnection Id)
        {
            this.DataConnection = Id;
            this.primaryKey = new List<string>();
        }

        /// <summary>
        /// True while OpenDatabaseTable or ReloadDatabaseTable is filling the table, so RowChanged
        /// does not push the loaded rows back.
        /// </summary>
        private bool Loading;

        /// <summary>
        /// Returns 0 on success, or -1 with the error logged when anything in the try block throws.
        /// The first call creates the table and gives it to aBinding. Later calls suspend the
        /// binding, detach the three row handlers and clear the table before refilling it.
        /// </summary>
        public int OpenDatabaseTable(gsAbstractBinding aBinding)
        {
            if (!this.DataConnection.IsConnectionOpened)
            {
                this.DataConnection.OpenConnection();
            }

            // One slot per name in PrimaryKey; with names "Id" and "Code", slot 0 and slot 1 get
            // those columns of the filled table.
            var DBKeys = new DataColumn[this.primaryKey.Count];
            this.Loading = true;
            try
            {
                if (this.TheDataTable == null)
                {
                    this.TheDataTable = new DataTable();
                    this.TheDataTable.BeginLoadData();
                    aBinding.TheDataTable = this.TheDataTable;
                }
                else
                {
                    aBinding.SuspendBinding();
                    this.TheDataTable.RowDeleted -= new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                    this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                    this.TheDataTable.TableNewRow -= new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                    this.TheDataTable.BeginLoadData();
                    this.TheDataTable.Clear();
                }

                // A query shorter than three characters makes Substring throw, which the catch
                // below turns into -1. "NOPSELECT * FROM T" becomes "SELECT * FROM T" and is
                // stored back in Query, so the next open runs a full fill.
                if (this.Query.Substring(0, 3) == "NOP")
                {
                    this.Query = this.Query.Substring(3);

                    if (this.TheDataAdapter != null)
                    {
                        this.TheDataAdapter.Dispose();
                    }
                    this.TheDataAdapter = new SqlCeDataAdapter(this.Query, this.DataConnection.TheSqlCEConnection);
                    // The builder attaches itself to the adapter to generate its insert, update
                    // and delete commands; no reference to it is kept.
                    new SqlCeCommandBuilder(this.TheDataAdapter);
                    this.BeforeFillDataTable();
                    if (!isReadOnly)
                    {
                        // This branch never calls Fill, so the table ends up with columns but no
                        // rows.
                        this.TheDataAdapter.FillSchema(this.TheDataTable, SchemaType.Mapped);
                    }
                    if (this.primaryKey.Count > 0)
                    {
                        for (int i = 0; i < this.primaryKey.Count; i++)
                        {
                            DBKeys[i] = this.TheDataTable.Columns[this.primaryKey[i]];
                        }
                        this.TheDataTable.PrimaryKey = DBKeys;
                    }

                    this.AfterFillDataTable();
                }
                else
                {
                    if (this.TheDataAdapter != null)
                    {
                        this.TheDataAdapter.Dispose();
                    }
                    this.TheDataAdapter = new SqlCeDataAdapter(this.Query, this.DataConnection.TheSqlCEConnection);
                    new SqlCeCommandBuilder(this.TheDataAdapter);

                    this.BeforeFillDataTable();
                    // The DataTable compares strings case-sensitively only when the database
                    // reports "case sensitive" as "True".
                    var Info = this.DataConnection.TheSqlCEConnection.GetDatabaseInfo();
                    foreach (var _item in Info) {
                        if (_item.Key == "case sensitive" && _item.Value == "True")
                        {
                            this.TheDataTable.CaseSensitive = true;
                        }
                    }
                   // Any FillSchema error is swallowed here, so Fill still runs and creates the
                   // columns it needs.
                   try {
                        if (!isReadOnly)
                        {
                            this.TheDataAdapter.FillSchema(this.TheDataTable, SchemaType.Mapped);
                        }
                    } catch {

                    }
                    

                    this.TheDataAdapter.Fill(this.TheDataTable);
                    if (this.primaryKey.Count > 0)
                    {
                        for (int i = 0; i < this.primaryKey.Count; i++)
                        {
                            DBKeys[i] = this.TheDataTable.Columns[this.primaryKey[i]];
                        }
                        this.TheDataTable.PrimaryKey = DBKeys;
                    }
                    this.AfterFillDataTable();
                }

                // Handlers are attached only after all filling is done, so loading a table never
                // writes to the database.
                this.TheDataTable.RowDeleted += new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                // Removing before adding leaves exactly one RowChanged subscription, because
                // AfterFillDataTable has already attached one.
                this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                this.TheDataTable.RowChanged += new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                this.TheDataTable.TableNewRow += new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                this.TheDataTable.EndLoadData();
                aBinding.ResumeBinding();
                Loading = false;
                return 0;
            }
            catch (Exception ex)
            {
                Loading = false;
                gsLog.AppendLog(gsMessage.MensajeKind.Error, ex.Message, ex.StackTrace);
                return -1;
            }
        }

        private void TheDataTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
        }

        /// <summary>
        /// Only a Commit action, raised when a row's changes are accepted, sends the table's
        /// pending changes to the database.
        /// </summary>
        private void TheDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (this.FastMode)
            {
                return;
            }

            if (Loading)
            {
                return;
            }

            if (e.Action == DataRowAction.Commit)
            {
                RefreshDatabaseTable();
            }
        }

        /// <summary>
        /// This handler does not check Loading, which is why OpenDatabaseTable detaches it before
        /// clearing the table.
        /// </summary>
        private void TheDataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            if (this.FastMode)
            {
                return;
            }

            RefreshDatabaseTable();
        }

        /// <summary>
        /// Returns 0 once a TableDirect reader is open on TableName with the given index, which
        /// DataReader then exposes. Returns -1 when ExecuteReader fails or for any connection kind
        /// other than SQLCE.
        /// </summary>
        public int OpenDatabaseTableReader(string TableName, string IndexName)
        {
            if (!this.DataConnection.IsConnectionOpened)
            {
                this.DataConnection.OpenConnection();
            }

            switch (this.DataConnection.DataConnectionKind)
            {
                case gsEnum.GenericDataConnectionKind.SQLCE:
                    this.ceCommand = this.DataConnection.TheSqlCEConnection.CreateCommand();
                    this.ceCommand.CommandType = CommandType.TableDirect;
                    this.ceCommand.CommandText = TableName;
                    this.ceCommand.IndexName = IndexName;
                    try
                    {
                        this.dataReader = this.ceCommand.ExecuteReader(CommandBehavior.Default);
                        return 0;
                    }
                    catch
                    {
                        return -1;
                    }
                case gsEnum.GenericDataConnectionKind.SQLEXPRESS:
                    return -1;
                case gsEnum.GenericDataConnectionKind.SQLSERVER:
                    return -1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Disposes the table, adapter and command but keeps the references and handler
        /// subscriptions; Destroy also detaches the handlers and nulls the fields.
        /// </summary>
        public int CloseDatabaseTable()
        {
            if (this.TheDataTable != null)
            {
                this.TheDataTable.Dispose();
            }
            if (this.TheDataAdapter != null)
            {
                this.TheDataAdapter.Dispose();
            }
            if (this.ceCommand != null)
            {
                this.ceCommand.Dispose();
            }

            return 0;
        }

        public void Destroy()
        {
            if (this.TheDataTable != null)
            {
                this.TheDataTable.RowDeleted -= new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                this.TheDataTable.TableNewRow -= new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                this.TheDataTable.Dispose();
            }
            this.TheDataTable = null;

            if (this.TheDataAdapter != null)
            {
                this.TheDataAdapter.Dispose();
            }
            this.TheDataAdapter = null;

            if (this.ceCommand != null)
            {
                this.ceCommand.Dispose();
            }

            this.ceCommand = null;
        }

        public void Locate()
        {
        }

        public void BeginUpdate()
        {
            FastMode = true;
        }

        /// <summary>
        /// Update errors are logged and rethrown; failed changes remain pending.
        /// </summary>
        public void EndUpdate()
        {
            // FastMode is cleared before Update, so the row handlers are active again even if
            // Update throws.
            FastMode = false;
            try
            {
                this.TheDataAdapter.Update(this.TheDataTable);
            }
            catch (Exception ex)
            {
                gsLog.AppendLog(gsMessage.MensajeKind.Error, ex.Message, ex.StackTrace);
                throw;
            }

        }

        /// <summary>
        /// No catch here: an Update failure goes up to the row event that called this, and 0 comes
        /// back only when Update succeeds.
        /// </summary>
        public int RefreshDatabaseTable()
        {
            this.TheDataAdapter.Update(this.TheDataTable);
            return 0;
        }

        /// <summary>
        /// Returns 0, or -1 when the clear or refill throws; Loading is reset on both paths.
        /// </summary>
        public int ReloadDatabaseTable()
        {
            try
            {
                Loading = true;
                this.TheDataTable.Clear();
                // OverwriteChanges replaces both current and original values with the database's,
                // so refilled rows come back Unchanged.
                this.TheDataAdapter.FillLoadOption = LoadOption.OverwriteChanges;
                this.TheDataAdapter.Fill(this.TheDataTable);
                Loading = false;
                return 0;
            }
            catch
            {
                Loading = false;
                return -1;
            }
        }
    }
}
