/*
 * Wraps a DataTable that the class itself never queries: OpenDatabaseTable creates or clears the
 * table and raises the before-fill event. It then applies the primary key by column name, raises
 * the after-fill event, re-attaches the row hooks and resumes the binding. The row hooks call
 * RefreshDatabaseTable, which commits pending changes through AcceptChanges. The Loading and
 * FastMode flags stop that commit during a load or between BeginUpdate and EndUpdate. Destroy
 * detaches the hooks and drops the table, after which the next OpenDatabaseTable builds a new one.
 */
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;

namespace pellaVo.Data
{
    public class gsGenericDataTableUnbound
    {
        /// <summary>
        /// Multicast delegates behind the two public events; they are null until someone
        /// subscribes, which is why BeforeFillDataTable and AfterFillDataTable test them first.
        /// </summary>
        private gsGenericDataTableUnbound.FillDataTableHandler OnBeforeFillDataTableHandler;
        private gsGenericDataTableUnbound.FillDataTableHandler OnAfterFillDataTableHandler;
        private SqlCeCommand ceCommand;
        private gsGenericDataConnection dataConnection;
        private SqlCeDataReader dataReader;
        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; while true, neither row hook commits, so a
        /// batch of edits stays pending until something calls RefreshDatabaseTable.
        /// </summary>
        private bool FastMode;
        private List<string> primaryKey;
        private string query;
        private SqlCeDataAdapter theDataAdapter;
        private DataTable theDataTable;
        /// <summary>
        /// True only for the span of OpenDatabaseTable, so Commit events raised by the load are
        /// ignored; it is reset on both the success and the error path.
        /// </summary>
        private bool Loading;

        public event gsGenericDataTableUnbound.FillDataTableHandler OnBeforeFillDataTable
        {
            add
            {
                this.OnBeforeFillDataTableHandler += value;
            }
            remove
            {
                this.OnBeforeFillDataTableHandler -= value;
            }
        }

        public event gsGenericDataTableUnbound.FillDataTableHandler OnAfterFillDataTable
        {
            add
            {
                this.OnAfterFillDataTableHandler += value;
            }
            remove
            {
                this.OnAfterFillDataTableHandler -= value;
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

        /// <summary>
        /// Resolves the connection by id from the shared gsCommon.gsGDC registry; the key list
        /// starts empty, so no primary key is applied on load until names are added.
        /// </summary>
        public gsGenericDataTableUnbound(string Id)
        {
            this.DataConnection = gsCommon.gsGDC.GetDataConnectionFindById(Id);
            this.primaryKey = new List<string>();
        }

        public gsGenericDataTableUnbound(gsGenericDataConnection Id)
        {
            this.DataConnection = Id;
            this.primaryKey = new List<string>();
        }

        /// <summary>
        /// Opens the connection first if it is not already open, returns 0 on success and returns
        /// -1 after logging any exception.
        /// </summary>
        public int OpenDatabaseTable(gsAbstractBinding aBinding)
        {
            if (!this.DataConnection.IsConnectionOpened)
                this.DataConnection.OpenConnection();
            // One slot per key column name, sized before the table is loaded.
            DataColumn[] dataColumnArray = new DataColumn[this.primaryKey.Count];
            this.Loading = true;
            try
            {
                // The first load creates the table and hands it to the binding; a reload reuses
                // the same table object, so the binding keeps its reference.
                if (this.TheDataTable == null)
                {
                    this.TheDataTable = new DataTable();
                    this.TheDataTable.BeginLoadData();
                    aBinding.TheDataTable = this.TheDataTable;
                }
                else
                {
                    // The hooks are detached before Clear so that removing the old rows does not
                    // call RefreshDatabaseTable.
                    aBinding.SuspendBinding();
                    this.TheDataTable.RowDeleted -= new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                    this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                    this.TheDataTable.TableNewRow -= new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                    this.TheDataTable.BeginLoadData();
                    this.TheDataTable.Clear();
                }
                this.BeforeFillDataTable();
                // Columns are looked up by name in the table as it stands once the before-fill
                // handlers have run; two names give a two-column composite key in list order.
                if (this.primaryKey.Count > 0)
                {
                    for (int index = 0; index < this.primaryKey.Count; ++index)
                        dataColumnArray[index] = this.TheDataTable.Columns[this.primaryKey[index]];
                    this.TheDataTable.PrimaryKey = dataColumnArray;
                }
                this.AfterFillDataTable();
                // AfterFillDataTable has already re-added RowChanged, so it is removed once and
                // added once here, ending with a single subscription; the other two hooks were
                // detached on reload or never attached on first load, so one add each is enough.
                this.TheDataTable.RowDeleted += new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                this.TheDataTable.RowChanged += new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                this.TheDataTable.TableNewRow += new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                this.TheDataTable.EndLoadData();
                aBinding.ResumeBinding();
                this.Loading = false;
                return 0;
            }
            catch (Exception ex)
            {
                this.Loading = false;
                gsLog.AppendLog(gsMessage.MensajeKind.Error, ex.Message, ex.StackTrace);
                return -1;
            }
        }

        private void TheDataTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
        }

        /// <summary>
        /// Reacts only to Commit actions, raised when a row's changes are accepted, and then
        /// commits the whole table; edits that raise Add or Change actions stay pending.
        /// </summary>
        private void TheDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (this.FastMode || this.Loading || e.Action != DataRowAction.Commit)
                return;
            this.RefreshDatabaseTable();
        }

        /// <summary>
        /// Unlike RowChanged, this hook ignores Loading and the action; the AcceptChanges call in
        /// RefreshDatabaseTable then removes the deleted row from the table for good.
        /// </summary>
        private void TheDataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            if (this.FastMode)
                return;
            this.RefreshDatabaseTable();
        }

        public int OpenDatabaseTableReader(string TableName, string IndexName)
        {
            return -1;
        }

        /// <summary>
        /// Disposes the table but keeps the reference and its hooks; Destroy is the call that
        /// detaches the hooks and clears the field.
        /// </summary>
        public int CloseDatabaseTable()
        {
            if (this.TheDataTable != null)
                this.TheDataTable.Dispose();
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
        }

        public void Locate()
        {
        }

        /// <summary>
        /// Pair with EndUpdate; changes made in between are committed only by a later
        /// RefreshDatabaseTable or by a hook firing after EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            this.FastMode = true;
        }

        public void EndUpdate()
        {
            this.FastMode = false;
        }

        /// <summary>
        /// AcceptChanges raises RowChanged with a Commit action for each changed row, which would
        /// call back into this method, so the handler is detached around it; errors, including a
        /// null table, are swallowed and 0 is returned.
        /// </summary>
        public int RefreshDatabaseTable()
        {
            try
            {
                this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                this.TheDataTable.AcceptChanges();
                this.TheDataTable.RowChanged += new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
            }
            catch
            {
            }
            return 0;
        }

        public int ReloadDatabaseTable()
        {
            try
            {
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// OpenDatabaseTable calls this after the table is emptied and before the primary key is
        /// set, with the row hooks detached.
        /// </summary>
        public void BeforeFillDataTable()
        {
            if (this.OnBeforeFillDataTableHandler == null)
                return;
            this.OnBeforeFillDataTableHandler();
        }

        /// <summary>
        /// RowChanged is detached while the after-fill handlers run, so rows they add or edit are
        /// not committed by the hook.
        /// </summary>
        public void AfterFillDataTable()
        {
            this.TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
            if (this.OnAfterFillDataTableHandler != null)
                this.OnAfterFillDataTableHandler();
            this.TheDataTable.RowChanged += new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
        }

        /// <summary>
        /// Parameterless signature shared by both fill events; handlers get no arguments and must
        /// reach the table through this object.
        /// </summary>
        public delegate void FillDataTableHandler();
    }
}
