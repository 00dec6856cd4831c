/*
 * Runs the same fill and write-back cycle as the SQL CE table, but over SqlClient and on a
 * connection of its own. Each constructor copies the connection string and kind of the source
 * connection into a new gsGenericDataConnection with an empty Id and opens it at once. Destroy
 * closes and drops that connection. The command builder is kept so it can be disposed with the
 * adapter before each rebuild. FillSchema and Update failures are caught and logged or reported as
 * -1, and ExecuteFastCommand runs statements that return no rows.
 */
using pellaVo.Abstract;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace pellaVo.Data
{
    public class gsGenericDataTableExpress
    {
        /// <summary>
        /// Always the private copy made by a constructor, never the entry passed in or found by Id.
        /// </summary>
        private gsGenericDataConnection dataConnection;
		
		/// <summary>
		/// Set by BeginUpdate and cleared by EndUpdate; while it is set, the row handlers do not
		/// write to the database.
		/// </summary>
		private bool FastMode;

		private List<string> primaryKey;
		private string query;
		private SqlDataAdapter theDataAdapter;
		private DataTable theDataTable;
		private bool isReadOnly;

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}
			
		public gsGenericDataConnection DataConnection
		{
			get { return dataConnection; }
			set {  dataConnection = value; }
		}

		public List<string> PrimaryKey {
			get { return primaryKey; }
			set { primaryKey = value;}
		}
		
		public string Query {
			get { return query; }
			set { query = value; }
		}

		public SqlDataAdapter TheDataAdapter {
			get { return theDataAdapter; }
			set { theDataAdapter = value; }
		}
		
		public DataTable TheDataTable {
			get { return theDataTable; }
			set { theDataTable = value; }
		}

		/// <summary>
		/// Disposed together with the adapter before each new adapter is built in
		/// OpenDatabaseTable.
		/// </summary>
		private SqlCommandBuilder cmdBldr;
        public delegate void FillDataTableHandler();

		private FillDataTableHandler _OnBeforeFillDataTable;
		private FillDataTableHandler _OnAfterFillDataTable;
		
		public event FillDataTableHandler OnBeforeFillDataTable {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    		add {
    			_OnBeforeFillDataTable = (FillDataTableHandler) System.Delegate.Combine(_OnBeforeFillDataTable, value);
    		}
   			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    		remove {
    			_OnBeforeFillDataTable = (FillDataTableHandler) System.Delegate.Remove(_OnBeforeFillDataTable, value);
    		}
		}
		
		public event FillDataTableHandler OnAfterFillDataTable {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    		add {
    			_OnAfterFillDataTable = (FillDataTableHandler) Delegate.Combine(_OnAfterFillDataTable, value);
    		}
    		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    		remove {
    			_OnAfterFillDataTable = (FillDataTableHandler) System.Delegate.Remove(_OnAfterFillDataTable, value);
    		}
		}
		
        public void BeforeFillDataTable() {
            if (_OnBeforeFillDataTable != null) {
                this._OnBeforeFillDataTable();
            }
        }
        /// <summary>
        /// RowChanged is detached while after-fill handlers run and attached again afterwards, so
        /// their edits are not written back.
        /// </summary>
        public void AfterFillDataTable()
        {
            theDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
            if (_OnAfterFillDataTable != null) {
                this._OnAfterFillDataTable();
            }
			
            theDataTable.RowChanged += new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
        }
        /// <summary>
        /// Starts true, so RowChanged ignores every change until the first OpenDatabaseTable
        /// finishes.
        /// </summary>
        private bool Loading = true;

        /// <summary>
        /// The Id is looked up twice through gsCommon.gsGDC; an unknown Id throws a
        /// NullReferenceException here.
        /// </summary>
        public gsGenericDataTableExpress(string Id)
        {
            DataConnection = new gsGenericDataConnection();
            DataConnection.ConnectionString = gsCommon.gsGDC.GetDataConnectionFindById(Id).ConnectionString;
            DataConnection.DataConnectionKind = gsCommon.gsGDC.GetDataConnectionFindById(Id).DataConnectionKind;
            DataConnection.Id = "";
            DataConnection.OpenConnection();
            this.primaryKey = new List<string>();
        }

        /// <summary>
        /// Despite its name, the parameter is a connection; only its string and kind are copied.
        /// </summary>
        public gsGenericDataTableExpress(gsGenericDataConnection Id)
        {
            DataConnection = new gsGenericDataConnection();
            DataConnection.ConnectionString = Id.ConnectionString;
            DataConnection.DataConnectionKind = Id.DataConnectionKind;
            DataConnection.Id = "";
            DataConnection.OpenConnection();
            this.primaryKey = new List<string>();
        }

        /// <summary>
        /// Returns 0 on success, or -1 with the error logged. A first call creates the table and
        /// gives it to aBinding; later calls suspend the binding, detach the handlers and clear the
        /// table first.
        /// </summary>
        public int OpenDatabaseTable(gsAbstractBinding aBinding)
        {
            if (this.DataConnection.IsConnectionOpened == false)
            {
                DataConnection.OpenConnection();
            }
            DataColumn[] DBKeys = new DataColumn[this.primaryKey.Count];
            this.Loading = true;
            try
            {
                if (this.TheDataTable == null)
                {
                    this.TheDataTable = new DataTable();
                    TheDataTable.BeginLoadData();
                    aBinding.TheDataTable = TheDataTable;
                }
                else
                {
                    aBinding.SuspendBinding();
                    TheDataTable.RowDeleted -= new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                    TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                    TheDataTable.TableNewRow -= new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                    TheDataTable.BeginLoadData();
                    TheDataTable.Clear();
                }

                // "NOPSELECT * FROM T" becomes "SELECT * FROM T" and is stored back, so only the
                // schema is read now and the next open fills rows; a query under three characters
                // throws and yields -1.
                if (Query.Substring(0, 3) == "NOP")
                {
                    Query = Query.Substring(3);

                    if (cmdBldr != null)
                    {
                        cmdBldr.Dispose();
                    }
                    if (TheDataAdapter != null)
                    {
                        TheDataAdapter.Dispose();
                    }

                    this.TheDataAdapter = new SqlDataAdapter(Query, DataConnection.TheSqlExpressConnection);
                    cmdBldr = new SqlCommandBuilder(this.TheDataAdapter);
                    this.BeforeFillDataTable();
                    if (!IsReadOnly)
                    {
                        // No Fill follows in this branch, so the table gets columns but no rows.
                        TheDataAdapter.FillSchema(TheDataTable, SchemaType.Mapped);
                    }
                    if ((primaryKey.Count > 0))
                    {
                        for (int i = 0; i < primaryKey.Count; i++)
                        {
                            DBKeys[i] = TheDataTable.Columns[primaryKey[i]];
                        }

                        TheDataTable.PrimaryKey = DBKeys;
                    }

                    this.AfterFillDataTable();

                }
                else
                {
                    if (cmdBldr != null)
                    {
                        cmdBldr.Dispose();
                    }
                    if (TheDataAdapter != null)
                    {
                        TheDataAdapter.Dispose();
                    }
                    this.TheDataAdapter = new SqlDataAdapter(Query, DataConnection.TheSqlExpressConnection);
                    cmdBldr = new SqlCommandBuilder(this.TheDataAdapter);

                    this.BeforeFillDataTable();
                    try
                    {
                        if (!IsReadOnly)
                        {
                            TheDataAdapter.FillSchema(TheDataTable, SchemaType.Mapped);
                        }
                    }
                    catch (Exception ex)
                    {
                        gsLog.AppendLog(gsMessage.MensajeKind.Error, ex.Message, ex.StackTrace);
                    }
                    TheDataAdapter.Fill(TheDataTable);
                    if ((primaryKey.Count > 0))
                    {
                        for (int i = 0; i < primaryKey.Count; i++)
                        {
                            DBKeys[i] = TheDataTable.Columns[primaryKey[i]];
                        }

                        TheDataTable.PrimaryKey = DBKeys;
                    }
                    this.AfterFillDataTable();
                }

                TheDataTable.RowDeleted += new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                // Removing before adding leaves exactly one RowChanged subscription after
                // AfterFillDataTable attached one.
                TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                TheDataTable.RowChanged += new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                TheDataTable.TableNewRow += new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                TheDataTable.EndLoadData();
                aBinding.ResumeBinding();
                Loading = false;
                return (0);
            }
            catch (Exception ex)
            {
                Loading = false;
                gsLog.AppendLog(gsMessage.MensajeKind.Error, ex.Message, ex.StackTrace);
                return (-1);
            }
        }

        /// <summary>
        /// Opens the private connection when it is closed, then returns 0 if the statement runs and
        /// -1 on any failure; the using block disposes the command on both paths.
        /// </summary>
        public int ExecuteFastCommand(string thecommand)
        {
            if (this.DataConnection.IsConnectionOpened == false)
            {
                DataConnection.OpenConnection();
            }
            using (SqlCommand theCommand = new SqlCommand(thecommand))
            {
                theCommand.Connection = this.DataConnection.TheSqlExpressConnection;
				
				try {
                	theCommand.ExecuteNonQuery();
                	return 0;
				} catch {
					return -1;
				}
            }
        }
        private void TheDataTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {

        }
        private void TheDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (this.FastMode) {
				return;
			}
		

            if (Loading == true)
            {
                return;
            }

            // Only a Commit action, raised when a row's changes are accepted, sends pending
            // changes to the database.
            if (e.Action == DataRowAction.Commit)
            {
                RefreshDatabaseTable();
            }
        }

        /// <summary>
        /// Loading is not checked here, which is why OpenDatabaseTable detaches this handler before
        /// clearing the table.
        /// </summary>
        private void TheDataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
			if (this.FastMode) {
				return;
			}

            RefreshDatabaseTable();
        }

        /// <summary>
        /// Disposes the table and adapter but keeps the references, handler subscriptions and open
        /// connection.
        /// </summary>
        public int CloseDatabaseTable()
        {
            if (TheDataTable != null)
            {
                TheDataTable.Dispose();
            }
            if (TheDataAdapter != null)
            {
                TheDataAdapter.Dispose();
            }

            return (0);
        }

        /// <summary>
        /// After it, the table, adapter and connection fields are all null, so OpenDatabaseTable
        /// needs a new DataConnection first; a CloseConnection failure is ignored.
        /// </summary>
        public void Destroy()
        {
            if (this.TheDataTable != null)
            {
                TheDataTable.RowDeleted -= new DataRowChangeEventHandler(this.TheDataTable_RowDeleted);
                TheDataTable.RowChanged -= new DataRowChangeEventHandler(this.TheDataTable_RowChanged);
                TheDataTable.TableNewRow -= new DataTableNewRowEventHandler(this.TheDataTable_TableNewRow);
                TheDataTable.Dispose();
            }
            TheDataTable = null;

            if (this.TheDataAdapter != null)
            {
                TheDataAdapter.Dispose();
            }
            TheDataAdapter = null;
            try
            {
                DataConnection.CloseConnection();
            }
            catch
            {

            }

            DataConnection = null;
        }
        public void Locate()
        {
           
        }

        public void BeginUpdate()
        {
            FastMode = true;
        }
		
		/// <summary>
		/// Update errors are logged and rethrown; failed changes stay pending in the table.
		/// </summary>
		public void EndUpdate()
		{
			// FastMode is cleared first, so the row handlers write back again even if this Update
			// throws.
			FastMode = false;
			try {
            	TheDataAdapter.Update(TheDataTable);		
			} catch (Exception ex) {
				gsLog.AppendLog(gsMessage.MensajeKind.Error, ex.Message, ex.StackTrace);
				throw;
			}
		}

        /// <summary>
        /// Returns -1 instead of throwing when Update fails, so the row event that triggered it
        /// carries on; rows that were not written keep their pending state.
        /// </summary>
        public int RefreshDatabaseTable()
        {
            try
            {
            	TheDataAdapter.Update(TheDataTable);
            	return 0;
			} catch {
				return -1;
			}
        }
		
		public int ReloadDatabaseTable()
        {
			
            try {
                Loading = true;
                TheDataTable.Clear();
                // OverwriteChanges replaces both current and original values, so refilled rows
                // come back Unchanged; Loading keeps RowChanged quiet meanwhile.
                TheDataAdapter.FillLoadOption = LoadOption.OverwriteChanges;
                TheDataAdapter.Fill(TheDataTable);
                Loading = false;
                return (0);
            }
            catch
            {
                Loading = false;
                return (-1);
            }
        }
			
    }
}
