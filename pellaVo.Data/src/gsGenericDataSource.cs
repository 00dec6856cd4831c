/*
 * Binds one query, opened through a gsGenericDataTable and its binding source, to a list of
 * declared fields that a form works against. Fields are declared with FieldAdd.
 * ActivateDataConnection then creates the table from ConnectionId, Query and BBDDKeys, opens it
 * and hooks the binding-source events back into this class. Edit, insert, delete, post and cancel
 * actions each ask a Before event for permission, act on the binding source, set or clear
 * ModificationsPending and raise the matching After event. When OnBindingValueChanged has a
 * subscriber, each position change publishes the current row's values through it.
 * subscriptorItem_OnSubscriptorOriginChanged rebuilds Query from QueryOriginal with a filter made
 * from another source's values and reopens. Unbound fields get hidden columns that are computed
 * from an origin column after each fill and whenever the binding source raises OnCalcUnbound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using pellaVo.Abstract;
using pellaVo.Persistence;

namespace pellaVo.Data
{
    public class gsGenericDataSource
    {
        private enum HasUnboundColumnsEnum
        {
            NA,
            YES,
            NO
        }

        private HasUnboundColumnsEnum HasUnboundColumns;
        
        //
        //	DataSource and table attributes. 
        //	
        private string connectionId;
        private string id;
        /// <summary>
        /// Set to true after every open attempt in the normal and subscriptor branches of
        /// ActivateDataConnection, even when the open failed, and after a reload;
        /// CloseDataConnection clears it. It decides whether a reopen first raises BeforeClose, and
        /// whether the next activation must reopen even with an unchanged query.
        /// </summary>
        private bool isConnectionActivated;
        private object parent;
        private string query;

        private gsEnum.RecordStatEnum recordStat;
        /// <summary>
        /// Unfiltered base query. Only the Query setter writes it, and the subscriptor filter
        /// writes the private query field instead, so each new filter is rebuilt from this text and
        /// replaces the previous filter rather than being appended to it.
        /// </summary>
        private string QueryOriginal;

        /// <summary>
        /// Chooses the branch in ActivateDataConnection. While no Subscriptor has arrived, a
        /// subscripted source only opens its table with the query prefixed by "NOP", and hooks no
        /// row events.
        /// </summary>
        private bool isSubscripted;

        /// <summary>
        /// Handed to the table as PrimaryKey when ActivateDataConnection or
        /// BindingSource_OnReloadData creates it. Later changes do not reach a table that already
        /// exists.
        /// </summary>
        private List<string> bBDDKeys;
        private string tableName;

        private bool isReadOnly;

        /// <summary>
        /// Created lazily by ActivateDataConnection or BindingSource_OnReloadData and dropped by
        /// Destroy. The actions, navigation and lookup methods dereference it without a null check,
        /// so the connection must be activated before any of them is called.
        /// </summary>
        public gsGenericDataTable DatabaseTable;
        /// <summary>
        /// Declared fields in the order FieldAdd appended them. After each successful open the list
        /// is handed to the binding source, and it drives the hidden unbound columns and the values
        /// exported on position change.
        /// </summary>
        public List<gsField> FieldCollection;
        /// <summary>
        /// Set to true by Action_Edit and Action_Insert. Navigation, delete, save and discard clear
        /// it, and save and discard clear it even when they fail with an exception.
        /// </summary>
        public bool ModificationsPending;
        /// <summary>
        /// True when the last successful open or reload left the binding source with at least one
        /// row. GenericDataSourceStat reads it to decide whether to add a blank row.
        /// </summary>
        public bool RecordLoaded;
        /// <summary>
        /// Last subscriptor received by subscriptorItem_OnSubscriptorOriginChanged. Its field maps
        /// seed new rows, and its presence switches a subscripted source from the placeholder open
        /// to a real one.
        /// </summary>
        public gsSubscriptor Subscriptor;
        /// <summary>
        /// Export list of field names and current-row values. BindingSource_PositionChanged
        /// refreshes it in place, and every OnBindingValueChanged call passes this same list
        /// instance, so a subscriber that keeps the reference sees later updates.
        /// </summary>
        protected List<gsSubscriptorFieldMap> ValuesCollection;

        #region Propertys
        //
        // Propertys Region
        //

        public List<string> BBDDKeys
        {
            get { return bBDDKeys; }
            set { bBDDKeys = value; }
        }

        /// <summary>
        /// Read only when the table is created, so changing it after the first activation does not
        /// move an existing table to another connection.
        /// </summary>
        public string ConnectionId
        {
            get
            {
                return connectionId;
            }
            set
            {
                connectionId = value;
            }
        }
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public bool IsConnectionActivated
        {
            get
            {
                return isConnectionActivated;
            }
            set
            {
                isConnectionActivated = value;
            }
        }
        /// <summary>
        /// Copied to the table when ActivateDataConnection creates it. Setting it afterwards has no
        /// effect on an existing table.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
            }
        }
        public bool IsSubscripted
        {
            get { return isSubscripted; }
            set { isSubscripted = value; }
        }
        public object Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        /// <summary>
        /// The setter also overwrites QueryOriginal. Assigning Query therefore discards any
        /// subscriptor filter and makes the new text the base for future filters.
        /// </summary>
        public string Query
        {
            get
            {
                return query;
            }
            set
            {
                query = value;
                QueryOriginal = query;
            }
        }

        public gsEnum.RecordStatEnum RecordStat
        {
            get
            {
                return recordStat;
            }
            
        }

        /// <summary>
        /// Name broadcast through gsGenericDataDomainBinder.TableChanged after a delete or a
        /// successful save.
        /// </summary>
        public string TableName { get { return tableName; } set { tableName = value; } }

        /// <summary>
        /// Parent is later passed as owner to every error and confirmation message. Both
        /// collections start empty, so FieldAdd can be called before any connection exists.
        /// </summary>
        public gsGenericDataSource(object theParent)
        {

            Parent = theParent;

            FieldCollection = new List<gsField>();
            ValuesCollection = new List<gsSubscriptorFieldMap>();

        }

        public gsField FieldCollectionFindByName(string theField)
        {
            // List.Find compares names with exact, case-sensitive equality and returns the first
            // match, or the default value when no field matches. Duplicate names are not prevented
            // by FieldAdd, so only the earliest one is found.
            return FieldCollection.Find(o => o.FieldName == theField);
        }

        #endregion

        /// <summary>
        /// Builds a bound field with no default value and FieldIsCode false, appends it to
        /// FieldCollection and returns it so the caller can adjust it further. Nothing checks for
        /// an existing field with the same name.
        /// </summary>
        public gsField FieldAdd(string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead)
        {
            gsField f = new gsField();
            f.FieldName = fieldName;
            f.FieldDomain = fieldDomain;
            f.FieldRequired = fieldRequired;
            f.FieldOnlyRead = fieldOnlyRead;
            f.FieldDefaultValue = null;
            f.DataSource = this;
            f.FieldIsCode = false;
            FieldCollection.Add(f);
            return f;

        }

        /// <summary>
        /// Same as the first overload, except that the caller decides FieldIsCode.
        /// </summary>
        public gsField FieldAdd(string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, bool fieldIsCode)
        {
            gsField f = new gsField();
            f.FieldName = fieldName;
            f.FieldDomain = fieldDomain;
            f.FieldRequired = fieldRequired;
            f.FieldOnlyRead = fieldOnlyRead;
            f.FieldDefaultValue = null;
            f.DataSource = this;
            f.FieldIsCode = fieldIsCode;
            FieldCollection.Add(f);
            return f;

        }

        /// <summary>
        /// Same as the first overload, but with a caller-supplied default value stored in
        /// FieldDefaultValue.
        /// </summary>
        public gsField FieldAdd(string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, object fieldDefaultValue)
        {
            gsField f = new gsField();
            f.FieldName = fieldName;
            f.FieldDomain = fieldDomain;
            f.FieldRequired = fieldRequired;
            f.FieldOnlyRead = fieldOnlyRead;
            f.FieldDefaultValue = fieldDefaultValue;
            f.DataSource = this;
            f.FieldIsCode = false;
            FieldCollection.Add(f);
            return f;

        }

        /// <summary>
        /// When fieldUnbound is true, the field gets UnboundInfo with the origin column name and a
        /// domain instance from gsDataDomainWrapper.InstanciaDomain. When it is false, originField
        /// is ignored and UnboundInfo is left unset. The hidden column itself is added later by
        /// AfterFillDataTable or BindingSource_OnCalcUnbound.
        /// </summary>
        public gsField FieldAdd(string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, bool fieldUnbound, string originField)
        {
            gsField f = new gsField();
            f.FieldName = fieldName;
            f.FieldDomain = fieldDomain;
            f.FieldRequired = fieldRequired;
            f.FieldOnlyRead = fieldOnlyRead;
            f.FieldDefaultValue = null;
            f.DataSource = this;
            f.FieldIsCode = false;
            f.IsUnbound = fieldUnbound;
            if (fieldUnbound)
            {
                f.UnboundInfo = new gsUnbound();
                f.UnboundInfo.OriginField = originField;
                f.UnboundInfo.Domain = gsDataDomainWrapper.InstanciaDomain(fieldDomain);
            }
            FieldCollection.Add(f);
            return f;
        }

        /// <summary>
        /// Unbound overload that also stores a default value. The unbound setup is the same as in
        /// the overload without a default.
        /// </summary>
        public gsField FieldAdd(string fieldName, string fieldDomain, bool fieldRequired, bool fieldOnlyRead, bool fieldUnbound, string originField, object fieldDefaultValue)
        {
            gsField f = new gsField();
            f.FieldName = fieldName;
            f.FieldDomain = fieldDomain;
            f.FieldRequired = fieldRequired;
            f.FieldOnlyRead = fieldOnlyRead;
            f.FieldDefaultValue = fieldDefaultValue;
            f.DataSource = this;
            f.FieldIsCode = false;
            f.IsUnbound = fieldUnbound;
            if (fieldUnbound)
            {
                f.UnboundInfo = new gsUnbound();
                f.UnboundInfo.OriginField = originField;
                f.UnboundInfo.Domain = gsDataDomainWrapper.InstanciaDomain(fieldDomain);
            }
            FieldCollection.Add(f);
            return f;

        }

        /// <summary>
        /// Evento para recibir la información de filtrado para este origen de datos
        /// El parámetro Subscriptor NO determina la conexión de datos de Events, debe ir prefijado por el origen de datos sobre el que se aplica el filtro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="subscriptor"></param>
        public void subscriptorItem_OnSubscriptorOriginChanged(object sender, gsSubscriptor subscriptor)
        {
            // Stored so that BindingSource_OnNewRowSubscriptedValues can seed new rows and
            // ActivateDataConnection takes its subscriptor branch.
            Subscriptor = subscriptor;
            string filtroOrigenDatos = "";
            string filtro;
            string filtroNull;
            // Each field map becomes one condition, joined with AND. A string value gives
            // FieldDestino = 'value passed through gsCore.Normalize', a null value gives
            // FieldDestino is null, and a value of any other type adds nothing. Example: maps CODE
            // = "A1" and DATE = null give "CODE = 'A1' AND DATE is null" when Normalize leaves A1
            // as it is.
            foreach (gsSubscriptorSource sources in subscriptor.SourceCollection)
            {
                foreach (gsSubscriptorFieldMap values in sources.FieldMaps)
                {
                    if (values.ValueOrigen != null)
                    {
                        string typeName = values.ValueOrigen.GetType().Name;
                        switch (typeName)
                        {
                            case "String":
                                filtro = values.FieldDestino + " = '" + gsCore.Normalize((string)values.ValueOrigen) + "'";
                                if (filtroOrigenDatos == "")
                                {
                                    filtroOrigenDatos = filtroOrigenDatos + filtro;
                                }
                                else
                                {
                                    filtroOrigenDatos = filtroOrigenDatos + " AND " + filtro;
                                }
                                break;
                        }
                    }
                    else
                    {
                        filtroNull = values.FieldDestino + " is null";
                        if (filtroOrigenDatos == "")
                        {
                            filtroOrigenDatos = filtroOrigenDatos + filtroNull;
                        }
                        else
                        {
                            filtroOrigenDatos = filtroOrigenDatos + " AND " + filtroNull;
                        }
                    }
                }
            }
            // An empty filter adds no keyword. Otherwise the filter is joined with AND when the
            // text WHERE occurs anywhere in QueryOriginal, compared in upper case, and begins with
            // WHERE when it does not.
            if (filtroOrigenDatos != "")
            {
                int positionWhere = QueryOriginal.ToUpper().IndexOf("WHERE");

                if (positionWhere >= 0)
                {
                    filtroOrigenDatos = " AND " + filtroOrigenDatos;
                }
                else
                {
                    filtroOrigenDatos = "WHERE " + filtroOrigenDatos;
                }
            }
            //ordenación

            int positionOrder = QueryOriginal.ToUpper().IndexOf("ORDER");
            // The filter is inserted before the first ORDER in QueryOriginal so that an ORDER BY
            // stays last. Example: "SELECT * FROM T ORDER BY A" with "WHERE X = 'b'" becomes
            // "SELECT * FROM T  WHERE X = 'b' ORDER BY A". The write goes to the private query
            // field, so QueryOriginal stays unfiltered.
            if (positionOrder >= 0)
            {
                query = QueryOriginal.Substring(0, positionOrder) + " " + filtroOrigenDatos + " " + QueryOriginal.Substring(positionOrder);
            }
            else
            {
                query = QueryOriginal + " " + filtroOrigenDatos;
            }


            // Reopens with the filtered query. For a non-subscripted source this reopens only when
            // the text differs from the table's current query; a subscripted source with a
            // Subscriptor reopens every time.
            ActivateDataConnection(false);


        }
        /// <summary>
        /// Destruye la conexión de datos y todas sus relaciones
        /// </summary>
        public void Destroy()
        {

            // The fill handlers are detached before the connection is closed and the table is
            // destroyed. Destroy then sets DatabaseTable to null, so a second call does no table
            // work, and CloseDataConnection skips its close steps once the flag is cleared.
            if (DatabaseTable != null)
            {
                DatabaseTable.OnAfterFillDataTable -= new gsGenericDataTable.FillDataTableHandler(AfterFillDataTable);
                DatabaseTable.OnBeforeFillDataTable -= new gsGenericDataTable.FillDataTableHandler(BeforeFillDataTable);
            }

            CloseDataConnection();

            if (DatabaseTable != null)
            {
                DatabaseTable.Destroy();
                DatabaseTable = null;
            }
        }


        /// <summary>
        /// Establece la conexión de datos .NET con las tablas del sistema
        /// </summary>
        public void ActivateDataConnection(bool OneRecord)
        {


            // There are three paths: a normal source, a subscripted source that already has a
            // Subscriptor, and a subscripted source still waiting for one. All three end by
            // hooking PositionChanged and publishing the current row once.
            if (!IsSubscripted)
            {
                // The table is built once, with the read-only flag, keys and fill hooks, and later
                // activations reuse it. Because of this, ConnectionId, IsReadOnly and BBDDKeys
                // only matter the first time.
                if (DatabaseTable == null)
                {
                    DatabaseTable = new gsGenericDataTable(ConnectionId);

                    DatabaseTable.IsReadOnly = IsReadOnly;

                    DatabaseTable.PrimaryKey = BBDDKeys;

                    DatabaseTable.OnAfterFillDataTable += new gsGenericDataTable.FillDataTableHandler(AfterFillDataTable);
                    DatabaseTable.OnBeforeFillDataTable += new gsGenericDataTable.FillDataTableHandler(BeforeFillDataTable); 
                }

                // A reopen happens only when Query changed since the table last opened or the
                // connection is inactive. Activating again with the same query keeps the current
                // rows and position, yet IsConnectionActivated is still set below.
                if (DatabaseTable.Query != Query || !IsConnectionActivated)
                {

                    DatabaseTable.Query = Query;

                    if (IsConnectionActivated)
                    {
                        // BeforeClose and BeforeOpen are raised for their handlers only. Their
                        // Boolean results are ignored, so they cannot stop the reopen.
                        BeforeClose(this, null);
                        
                    }

                    BeforeOpen(this, null);
                        // A result of -1 from OpenDatabaseTable means the open failed. The user
                        // sees the query text in an information message, and no row events are
                        // hooked for this open.
                        if (DatabaseTable.OpenDatabaseTable() == -1)
                        {
                            gsAbstractMessage theMessage = new gsAbstractMessage(Parent);
                            theMessage.Kind = gsMessage.MensajeKind.Information;
                            theMessage.Message = gsLanguaje.GetLanguajeString("Error en la QUERY ") + Query;
                            theMessage.Run(Parent);
                        }
                        else
                        {

                            // Each handler is removed before it is added, so reopening the same
                            // table does not subscribe it twice and fire it twice. Any exception
                            // from the removal is ignored.
                            try
                            {
                                DatabaseTable.BindingSource.OnRowChanged -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                                DatabaseTable.BindingSource.OnCalcUnbound -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                                DatabaseTable.BindingSource.OnNewRowSubscriptedValues -= new gsAbstractBinding.NewRowSubscriptedValuesHandle(BindingSource_OnNewRowSubscriptedValues);
                                DatabaseTable.BindingSource.OnReloadData -= new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                            }
                            catch { }
                            DatabaseTable.BindingSource.OnRowChanged += new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                            DatabaseTable.BindingSource.OnCalcUnbound += new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                            DatabaseTable.BindingSource.OnNewRowSubscriptedValues += new gsAbstractBinding.NewRowSubscriptedValuesHandle(BindingSource_OnNewRowSubscriptedValues);
                            DatabaseTable.BindingSource.OnReloadData += new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                            // The binding source is set to its first row before RecordLoaded is
                            // computed from its row count. The field list is handed over after the
                            // events are hooked.
                            DatabaseTable.BindingSource.MoveFirst();
                            if (DatabaseTable.BindingSource.Count > 0) RecordLoaded = true;
                            else RecordLoaded = false;
                            DatabaseTable.BindingSource.FieldCollection = FieldCollection;


                            // With OneRecord set and an empty result, GenericDataSourceStat adds a
                            // blank row, so the source starts in insert mode. With rows present
                            // nothing changes.
                            if (OneRecord)
                            {
                                GenericDataSourceStat(); // Si es unakey debe de forzar a que tenga el siguiente estado
                            }
                        }
                }

                IsConnectionActivated = true;
            }
            else
            {
                // Same steps as the normal branch, except that the query-change test is absent, so
                // every activation after a subscriptor change reopens the table.
                if(Subscriptor!=null)
                { 
                    if (DatabaseTable == null)
                    {
                        DatabaseTable = new gsGenericDataTable(ConnectionId);

                        DatabaseTable.IsReadOnly = IsReadOnly;

                        DatabaseTable.PrimaryKey = BBDDKeys;

                        DatabaseTable.OnAfterFillDataTable += new gsGenericDataTable.FillDataTableHandler(AfterFillDataTable);
                        DatabaseTable.OnBeforeFillDataTable += new gsGenericDataTable.FillDataTableHandler(BeforeFillDataTable); 
                    }
                    
                    DatabaseTable.Query = Query;

                    if (IsConnectionActivated)
                    {
                        BeforeClose(this, null);
                        
                    }

                    BeforeOpen(this, null);
                        if (DatabaseTable.OpenDatabaseTable() == -1)
                        {
                            gsAbstractMessage theMessage = new gsAbstractMessage(Parent);
                            theMessage.Kind = gsMessage.MensajeKind.Information;
                            theMessage.Message = gsLanguaje.GetLanguajeString("Error en la QUERY ") + Query;
                            theMessage.Run(Parent);
                        }
                        else
                        {

                            try
                            {
                                DatabaseTable.BindingSource.OnRowChanged -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                                DatabaseTable.BindingSource.OnCalcUnbound -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                                DatabaseTable.BindingSource.OnNewRowSubscriptedValues -= new gsAbstractBinding.NewRowSubscriptedValuesHandle(BindingSource_OnNewRowSubscriptedValues);
                                DatabaseTable.BindingSource.OnReloadData -= new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                            }
                            catch { }
                            DatabaseTable.BindingSource.OnRowChanged += new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                            DatabaseTable.BindingSource.OnCalcUnbound += new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                            DatabaseTable.BindingSource.OnNewRowSubscriptedValues += new gsAbstractBinding.NewRowSubscriptedValuesHandle(BindingSource_OnNewRowSubscriptedValues);
                            DatabaseTable.BindingSource.OnReloadData += new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                            DatabaseTable.BindingSource.MoveFirst();
                            if (DatabaseTable.BindingSource.Count > 0) RecordLoaded = true;
                            else RecordLoaded = false;
                            DatabaseTable.BindingSource.FieldCollection = FieldCollection;


                            if (OneRecord)
                            {
                                GenericDataSourceStat(); // Si es unakey debe de forzar a que tenga el siguiente estado
                            }
                        }
    
                    IsConnectionActivated = true;
                }
                else
                {
                    // Placeholder open for a subscripted source without a Subscriptor. The table
                    // may be created here without keys, read-only flag or fill hooks, the query is
                    // sent with a "NOP" prefix, and neither row events nor IsConnectionActivated
                    // are touched.
                    if (DatabaseTable == null)
                    {
                        DatabaseTable = new gsGenericDataTable(ConnectionId);
                    }
                    DatabaseTable.Query = "NOP" + Query;
                    if (DatabaseTable.OpenDatabaseTable() == -1)
                    {
                        gsAbstractMessage theMessage = new gsAbstractMessage(Parent);
                        theMessage.Kind = gsMessage.MensajeKind.Information;
                        theMessage.Message = gsLanguaje.GetLanguajeString("Error en la QUERY ") + Query;
                        theMessage.Run(Parent);
                    }
                }

            }

            // PositionChanged is removed and added in every path, so there is never more than one
            // subscription. Calling the handler directly publishes the row that is current right
            // after opening, without waiting for a move.
            try
            {
                
                DatabaseTable.BindingSource.PositionChanged -= new EventHandler(BindingSource_PositionChanged);
            }
            catch
            {
            }
            
            DatabaseTable.BindingSource.PositionChanged += new EventHandler(BindingSource_PositionChanged);

            BindingSource_PositionChanged(this, null);
                
        }

        /// <summary>
        /// Runs when the binding source raises OnReloadData. It reopens with the current Query and
        /// skips the Before events. On success it re-hooks the row handlers, including this one,
        /// moves to the first row and recomputes RecordLoaded. A missing table is rebuilt with keys
        /// and fill hooks.
        /// </summary>
        private void BindingSource_OnReloadData()
        {
           if (DatabaseTable == null)
           {
               DatabaseTable = new gsGenericDataTable(ConnectionId);

               DatabaseTable.PrimaryKey = BBDDKeys;

               DatabaseTable.OnAfterFillDataTable += new gsGenericDataTable.FillDataTableHandler(AfterFillDataTable);
               DatabaseTable.OnBeforeFillDataTable += new gsGenericDataTable.FillDataTableHandler(BeforeFillDataTable); 
           }

               DatabaseTable.Query = Query;

                   if (DatabaseTable.OpenDatabaseTable() == -1)
                   {
                       gsAbstractMessage theMessage = new gsAbstractMessage(Parent);
                       theMessage.Kind = gsMessage.MensajeKind.Information;
                       theMessage.Message = gsLanguaje.GetLanguajeString("Error en la QUERY ") + Query;
                       theMessage.Run(Parent);
                   }
                   else
                   {

                       try
                       {
                           DatabaseTable.BindingSource.OnRowChanged -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                           DatabaseTable.BindingSource.OnCalcUnbound -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                           DatabaseTable.BindingSource.OnNewRowSubscriptedValues -= new gsAbstractBinding.NewRowSubscriptedValuesHandle(BindingSource_OnNewRowSubscriptedValues);
                           DatabaseTable.BindingSource.OnReloadData -= new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                       }
                       catch { }
                       DatabaseTable.BindingSource.OnRowChanged += new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                       DatabaseTable.BindingSource.OnCalcUnbound += new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                       DatabaseTable.BindingSource.OnNewRowSubscriptedValues += new gsAbstractBinding.NewRowSubscriptedValuesHandle(BindingSource_OnNewRowSubscriptedValues);
                       DatabaseTable.BindingSource.OnReloadData += new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                       DatabaseTable.BindingSource.MoveFirst();
                       if (DatabaseTable.BindingSource.Count > 0) RecordLoaded = true;
                       else RecordLoaded = false;
                       DatabaseTable.BindingSource.FieldCollection = FieldCollection;

                   }

           IsConnectionActivated = true;
       }

       /// <summary>
       /// Copies the subscriptor's values into a newly added row, so linked fields are filled
       /// without first visiting the query record. Only string values are written, into the column
       /// named by FieldDestino. Nulls and other types are skipped, and a FieldDestino with no
       /// matching column makes SetField throw. Example: FieldDestino "PAC" with value "123" sets
       /// the new row's PAC to "123".
       /// </summary>
       private void BindingSource_OnNewRowSubscriptedValues(DataRow Row)
       {
           //Cargo los valores del subscriptor que conectan con el origen de datos (sin necesidad de posicionarme en la ficha de consulta), Mejora para el tema de cumplimentar datos del paciente directamente en el alta HCE
           if(Subscriptor!=null){
               
               foreach (gsSubscriptorSource sources in Subscriptor.SourceCollection)
               {
                   foreach (gsSubscriptorFieldMap values in sources.FieldMaps)
                   {
                       if (values.ValueOrigen != null)
                       {
                           string typeName = values.ValueOrigen.GetType().Name;
                           switch (typeName)
                             {
                                 case "String":
                                     Row.SetField(values.FieldDestino,(string)values.ValueOrigen);
                                     break;
                             }

                       } 
                   }
               }
           }
       }

       /// <summary>
       /// Two passes: the first ensures a hidden column exists for every unbound field, the second
       /// computes that field for the one changed row. FindValue is set before ResultValue is read,
       /// and the origin value is read with Field&lt;object&gt;, which returns null for DBNull, so
       /// a null origin gives a null FindValue rather than text.
       /// </summary>
       private void BindingSource_OnCalcUnbound(object sender, DataRow rowchanged, DataRowState rowchangedstate)
       {
           //Añade en la tabla origen cada campo virtual que no havia sido añadido previamente en la creación del DataTAble, pues en ese momento no se conocían
           foreach (gsField theField in FieldCollection)
           {
               if (theField.IsUnbound)
               {
                   Boolean find = false;
                   // Linear scan with exact, case-sensitive name comparison; find stays true once
                   // any column matches.
                   for (int i=0; i<DatabaseTable.BindingSource.TheDataTable.Columns.Count; i++)
                   {
                       if (DatabaseTable.BindingSource.TheDataTable.Columns[i].ColumnName == theField.FieldName)
                       {
                           find = true;
                       }
                   }

                   if (!find)
                   {
                       DataColumn new_column = new DataColumn();
                       new_column.Caption = theField.FieldName;
                       new_column.ColumnName = theField.FieldName;
                       new_column.AllowDBNull = true;
                       // Hidden mapping marks the column as internal to the table. AllowDBNull
                       // lets existing rows hold no value until the calculation writes one.
                       new_column.ColumnMapping = MappingType.Hidden;
                       DatabaseTable.BindingSource.TheDataTable.Columns.Add(new_column);
                   }
               }
           }

           foreach (gsField theField in FieldCollection)
           {
               if (theField.IsUnbound)
               {
                   object originValue = rowchanged.Field<object>(theField.UnboundInfo.OriginField);
                   theField.UnboundInfo.FindValue = originValue == null ? null : Convert.ToString(originValue);
                   rowchanged.SetField(theField.FieldName, theField.UnboundInfo.ResultValue);
               }
           }

       }

       private void BindingSource_OnRowChanged(object sender, global::System.Data.DataRow rowchanged, global::System.Data.DataRowState rowchangedstate)
       {

           // After an added row, the current values are published again as if the position had
           // moved. Every row change, of any state, is then forwarded to this class's OnRowChanged
           // subscribers.
           if (rowchangedstate == DataRowState.Added)
           {
               
               BindingSource_PositionChanged(this, null);

           }

           if (OnRowChanged != null) OnRowChanged(sender, rowchanged, rowchangedstate);

       }

        /// <summary>
        /// Lógica que se debe de aplicar a las acciones que implican apertura de edicion o insert para mantener la coherencia del estado generico en todos los orígenes de datos
        /// </summary>
       private void GenericDataSourceStat() //gsGenericDataSourceStat
       {
           // Called only when ActivateDataConnection runs with OneRecord. When the open returned
           // rows it does nothing; with an empty result AddNew puts the binding source into insert
           // mode on a blank row.
           if (RecordLoaded) return;

           DatabaseTable.BindingSource.AddNew();  // Fuerza a que se añada una nueva linea y el datasource pase a estado insert       Siempre que el query haya devuelto vacio, es decir que el sping este en modo añadir
       }

        /// <summary>
        /// Cierre de la conexión con las tablas del BDD
        /// </summary>
        public void CloseDataConnection()
        {
            // Only an active connection is closed. BeforeClose is raised with its result ignored,
            // then the table is closed, AfterClose is raised and the binding handlers are
            // detached, with removal errors ignored. The flag is cleared in every case, which lets
            // Destroy call this method safely on an inactive source.
            if (IsConnectionActivated)
            {
                BeforeClose(this, null);


                DatabaseTable.CloseDatabaseTable();

                AfterClose(this);

                try
                {
                    
                    DatabaseTable.BindingSource.PositionChanged -= new EventHandler(BindingSource_PositionChanged);
                    DatabaseTable.BindingSource.OnRowChanged -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnRowChanged);
                    DatabaseTable.BindingSource.OnCalcUnbound -= new gsAbstractBinding.RowChangedHandler(BindingSource_OnCalcUnbound);
                    DatabaseTable.BindingSource.OnReloadData -= new gsAbstractBinding.ReloadDataHandle(BindingSource_OnReloadData);
                }
                catch
                {

                }


            }


            IsConnectionActivated = false;
        }

        /// <summary>
        /// Elimina del DataTable el registro sobre el que está posicionado (No aplica los cambios, ver ApplyUpdate
        /// </summary>
        public void DeleteCurrentRecord()
        {
            //Se lanza el evento BeforeDelete en el que el programador podrá cancelar el borrado
            if (BeforeDelete(this, DatabaseTable.BindingSource.Current))
            {
                
                
                // The row is removed from the in-memory binding source only. ModificationsPending
                // is cleared, AfterDelete is raised, and TableName goes to every OnTableChanged
                // subscriber. Unlike Action_Delete, no confirmation is asked.
                DatabaseTable.BindingSource.RemoveCurrent();
                ModificationsPending = false;
                //Se lanza el evento AfterDelete en cuanto ha finalizado el borrado del registro en memoria
                AfterDelete(this);
                gsGenericDataDomainBinder.TableChanged(this, TableName);
            }

        }

        /// <summary>
        /// Aplica los cambios realizados sobre la tabla de Datos (AddRecord ó EditRecord) hacia la BDD
        /// </summary>
        public bool SaveChanges()
        {
            // Returns true only when BeforePost allows the save and EndEdit on the binding source
            // completes. A false from BeforePost leaves the edit open and ModificationsPending
            // unchanged. AfterPost and the table-change broadcast follow only a successful
            // EndEdit.
            try
            {
                //Se lanza el evento BeforePost en el que el programador podrá cancelar el posteo
                if (BeforePost(this, DatabaseTable.BindingSource.Current))
                {
                    
                    DatabaseTable.BindingSource.EndEdit();
                    

                    ModificationsPending = false;
                    AfterPost(this);
                    gsGenericDataDomainBinder.TableChanged(this, TableName);
                    return true;
                }
                else { return false; }
                
            }
            catch (Exception e)
            {
                // On any exception the message and stack trace are shown to the user, and
                // ModificationsPending is cleared even though nothing was committed.
                gsAbstractMessage theMessage = new gsAbstractMessage(Parent);
                theMessage.Kind = gsMessage.MensajeKind.Information;
                theMessage.Message = gsLanguaje.GetLanguajeString("Error guardando cambios. ") + e.Message;
                theMessage.StackTrace = e.StackTrace;
                theMessage.Run(Parent);

                ModificationsPending = false;
                return false;
            }
        }

        /// <summary>
        /// Descarta los cambios realizados sobre la tabla de Datos (AddRecord ó EditRecord)
        /// </summary>
        public bool DiscardChanges()
        {
            // A veto from BeforeCancel returns false and keeps the edit open. Exceptions are
            // swallowed without a message, clear ModificationsPending and return false.
            try
            {
                //Despacha el evento BeforeCancel para cancelar los cambios
                if (BeforeCancel(this, DatabaseTable.BindingSource.Current))
                {
                    

                    DatabaseTable.BindingSource.CancelEdit();
                    ModificationsPending = false;
                    AfterCancel(this);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                ModificationsPending = false;
                return false;
            }
        }

        /// <summary>
        /// Ejecuta la acción de desplazar a la siguiente posición
        /// </summary>
        public void Action_Next()
        {

            // Navigation clears ModificationsPending without saving or cancelling any edit in
            // progress; that is left to the binding source.
            DatabaseTable.BindingSource.MoveNext();
            ModificationsPending = false;


        }

        /// <summary>
        /// Ejecuta la acción de Editar cambiando el modo de acceso de Consulta a Edición
        /// </summary>
        public Boolean Action_Edit()
        {
            //Se despacha el evento BeforeEdit para poder cancelar la edición del registro posicionado
            if (BeforeEdit(this, DatabaseTable.BindingSource.Current))
            {
                // Only the flag and AfterEdit change here; no edit call is made on the binding
                // source in this method.
                ModificationsPending = true;
                //Se despacha el evento AfterEdit para informar que el dato ha entrado en modo edicion
                AfterEdit(this);
                return true;
            }
            else
            {
                return false;

                
            }

        }

        /// <summary>
        /// Ejecuta la acción de desplazar a la posición anterior
        /// </summary>
        public void Action_Prior()
        {

            DatabaseTable.BindingSource.MovePrevious();
            ModificationsPending = false;
        }

        /// <summary>
        /// Ejecuta la acción de insertar un nuevo registro en blanco y cambia el modo de acceso de consulta a edición
        /// </summary>
        public Boolean Action_Insert()
        {
            //Se despacha el evento BeforeInsert, para poder cancelar la insercción de un nuevo registro
            if (BeforeInsert(this, null))
            {
                // BeforeInsert receives a null row because none exists yet. AddNew then creates
                // the blank row and the source is marked as modified.
                DatabaseTable.BindingSource.AddNew();
                
                ModificationsPending = true;
                AfterInsert(this);
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Ejecuta la acción de desplazar al primer registro
        /// </summary>
        public void Action_First()
        {

            DatabaseTable.BindingSource.MoveFirst();
            ModificationsPending = false;
            
        }

        /// <summary>
        /// Ejecuta la acción de desplazar al último registro
        /// </summary>
        public void Action_Last()
        {

            DatabaseTable.BindingSource.MoveLast();
            ModificationsPending = false;
        }

        /// <summary>
        /// Ejecuta la acción de eliminar
        /// </summary>
        public Boolean Action_Delete()
        {
            // Asks for confirmation with an alert message. The delete goes ahead only when Run
            // returns exactly true, so false or null cancels it. The remaining steps match
            // DeleteCurrentRecord.
            Boolean? leReturn = new gsAbstractMessage(Parent) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("¿Desea eliminar la información?"), StackTrace = "" }.Run(Parent);
            if (leReturn == true)
            {
                if (BeforeDelete(this, DatabaseTable.BindingSource.Current))
                {


                    DatabaseTable.BindingSource.RemoveCurrent();
                    ModificationsPending = false;
                    AfterDelete(this);
                    gsGenericDataDomainBinder.TableChanged(this,TableName);

                    return true;
                }
                else { return false; }
            }
            else return false;
        }

        /// <summary>
        /// Guarda todos los cambios pendientes al realizar un posteo en base de datos de o + registros 
        /// </summary>
        public void Action_OK()
        {
            // The Boolean from SaveChanges is dropped here. Callers that need to know whether the
            // save happened must call SaveChanges directly.
            SaveChanges();
        }

        /// <summary>
        /// Descarta todos los cambios pendientes tras la cancelación de o + registros 
        /// </summary>
        public void Action_Cancel()
        {
            // As with Action_OK, the result of DiscardChanges is dropped.
            DiscardChanges();

        }

        /// <summary>
        /// Reconsulta de los datos de la tabla de Datos contenidos en la BDD
        /// </summary>
        public void Action_Refresh()
        {
            // Reloads through the table directly. No Before or After events are raised here, and
            // RecordLoaded is not recomputed by this call.
            DatabaseTable.ReloadDatabaseTable();
        }

        //
        // EVENTOS
        //
        #region EVENTOS
        //
        // EVENTOS
        //
        //
        //	Events to link with user code.
        //
        public delegate Boolean DataTableActionBeforeHandler(object sender, global::System.Data.DataRow rowchanged);
        public delegate void DataTableActionAfterHandler(object sender);

        /// <summary>
        /// Each Before event lets a handler veto the action by returning false. With several
        /// subscribers, the caller only sees the last handler's return value, because a multicast
        /// delegate returns the result of its last invocation.
        /// </summary>
        public event DataTableActionBeforeHandler OnBeforeEdit;
        public event DataTableActionAfterHandler OnAfterEdit;

        public event DataTableActionBeforeHandler OnBeforeDelete;
        public event DataTableActionAfterHandler OnAfterDelete;

        public event DataTableActionBeforeHandler OnBeforeInsert;
        public event DataTableActionAfterHandler OnAfterInsert;

        public event DataTableActionBeforeHandler OnBeforePost;
        public event DataTableActionAfterHandler OnAfterPost;

        public event DataTableActionBeforeHandler OnBeforeCancel;
        public event DataTableActionAfterHandler OnAfterCancel;

        public event DataTableActionBeforeHandler OnBeforeOpen;
        public event DataTableActionAfterHandler OnAfterOpen;

        public event DataTableActionBeforeHandler OnBeforeClose;
        public event DataTableActionAfterHandler OnAfterClose;

        /// <summary>
        /// The Before helpers all work the same way: with no subscriber they return true, so the
        /// action proceeds; otherwise they return what the handlers return.
        /// </summary>
        protected Boolean BeforeEdit(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforeEdit != null)
            {
                return OnBeforeEdit(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }
        protected Boolean BeforeDelete(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforeDelete != null)
            {
                return OnBeforeDelete(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }
        protected Boolean BeforeInsert(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforeInsert != null)
            {
                return OnBeforeInsert(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }
        protected Boolean BeforePost(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforePost != null)
            {
                return OnBeforePost(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }
        protected Boolean BeforeCancel(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforeCancel != null)
            {
                return OnBeforeCancel(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// ActivateDataConnection and CloseDataConnection ignore this result and BeforeClose's, so
        /// these two events notify but cannot stop an open or close.
        /// </summary>
        protected Boolean BeforeOpen(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforeOpen != null)
            {
                return OnBeforeOpen(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }
        protected Boolean BeforeClose(object sender, global::System.Data.DataRow rowchanged)
        {
            if (OnBeforeClose != null)
            {
                return OnBeforeClose(sender, rowchanged);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The After helpers raise their event only when a subscriber exists, so an action with no
        /// listeners does not throw.
        /// </summary>
        protected void AfterEdit(object sender)
        {
            if (OnAfterEdit != null)
            {
                OnAfterEdit(sender);
            }
        }
        protected void AfterDelete(object sender)
        {
            if (OnAfterDelete != null)
            {
                OnAfterDelete(sender);
            }
        }
        protected void AfterInsert(object sender)
        {
            if (OnAfterInsert != null)
            {
                OnAfterInsert(sender);
            }
        }
        protected void AfterPost(object sender)
        {
            if (OnAfterPost != null)
            {
                OnAfterPost(sender);
            }
        }
        protected void AfterCancel(object sender)
        {
            if (OnAfterCancel != null)
            {
                OnAfterCancel(sender);
            }
        }
        protected void AfterOpen(object sender)
        {
            if (OnAfterOpen != null)
            {
                OnAfterOpen(sender);
            }
        }
        protected void AfterClose(object sender)
        {
            if (OnAfterClose != null)
            {
                OnAfterClose(sender);
            }
        }

        public delegate void RowChangedHandler(object sender, global::System.Data.DataRow rowchanged, global::System.Data.DataRowState rowchangedstate);
        /// <summary>
        /// Fed from the binding source by BindingSource_OnRowChanged, which forwards every row
        /// change unchanged after its own handling of added rows.
        /// </summary>
        public event RowChangedHandler OnRowChanged;

        #endregion
        //
        // EVENTOS
        //
        #region Binding
        public delegate void BindingValueChangedHandler(object sender, List<gsSubscriptorFieldMap> valuesCollection);
        /// <summary>
        /// Raised with ValuesCollection when the position changes, and also when
        /// BindingValueChanged is called directly.
        /// </summary>
        public event BindingValueChangedHandler OnBindingValueChanged;

        /// <summary>
        /// Public entry to publish a values list without moving the binding source. With no
        /// subscriber it does nothing.
        /// </summary>
        public void BindingValueChanged(List<gsSubscriptorFieldMap> valuesCollection)
        {
            if (OnBindingValueChanged != null) OnBindingValueChanged(this, valuesCollection);
        }

        /// <summary>
        /// Does nothing unless OnBindingValueChanged has a subscriber. Export entries are matched
        /// to fields by comparing FieldOrigen with the field name, and each match takes the current
        /// row's value through Field&lt;object&gt;, which yields null for DBNull. When Current is
        /// null, stored values stay as they were. Any exception, such as a field with no column, is
        /// swallowed, and the event is then not raised.
        /// </summary>
        private void BindingSource_PositionChanged(object sender, EventArgs e)
        {

            try
            {
                if (OnBindingValueChanged != null)
                {
                    //La lista de campos de ExportaValores también la dará el origen de datos
                    Boolean existe = false;
                    foreach (gsField field in FieldCollection)
                    {
                        foreach (gsSubscriptorFieldMap exports in ValuesCollection)
                        {

                            if (field.FieldName == exports.FieldOrigen)
                            {
                                if (DatabaseTable.BindingSource.Current != null) exports.ValueOrigen = DatabaseTable.BindingSource.Current.Field<object>(field.FieldName);
                                existe = true;
                                break;
                            }
                        }
                        if (!existe)
                        {
                            gsSubscriptorFieldMap exports = new gsSubscriptorFieldMap();
                            exports.FieldOrigen = field.FieldName;
                            if (DatabaseTable.BindingSource.Current != null) exports.ValueOrigen = DatabaseTable.BindingSource.Current.Field<object>(field.FieldName);
                            ValuesCollection.Add(exports);
                        }
                    }

                    //Los propios orígenes de datos comunicarán que han cambiado de registro		
                    //Pues el Scrolling es solo lectura y no se enrutaliza
                    BindingValueChanged(ValuesCollection);

                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Función para relacionar dos orígenes de datos
        /// </summary>
        /// <param name="origen"></param>
        /// <param name="SourceKey"></param>
        /// <param name="SourceDisplay"></param>
        /// <returns></returns>
        public object DataSourceFind( object origen, string SourceKey, string SourceDisplay)
        {
            //Busca una clave en la tabla de datos de todas las lookup incluidas en la forma
            if (SourceKey!="")
            {
                // With a key, DataTable.Select finds rows where SourceKey equals origen after
                // gsCore.Normalize, and SourceDisplay of the first match is returned, or null when
                // nothing matches. Example: SourceKey "ID" and origen "7" give the filter ID='7'
                // when Normalize leaves 7 unchanged. origen is cast to string, so a value of
                // another type throws InvalidCastException.
                DataRow[] r = DatabaseTable.BindingSource.TheDataTable.Select(SourceKey + "='" + gsCore.Normalize((string)origen) + "'");
                if (r.Length > 0)
                {
                    DataRow row = r[0];
                    if (row != null)
                    {
                        return row.Field<object>(SourceDisplay);
                    }
                    else
                    {
                        return null;
                    }
                    
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // With an empty key, the lookup ignores origen and returns SourceDisplay from the
                // table's first row, or null for an empty table.
                if (DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    DataRow row = DatabaseTable.BindingSource.TheDataTable.Rows[0];
                    if (row != null)
                    {
                        return row.Field<object>(SourceDisplay);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Devuelve todas los filas de las tablas como un Enumerator
        /// </summary>
        /// <returns></returns>
        public object DataSourceRows()
        {

            // Returns the table's own row collection, not a snapshot, typed as object. Callers
            // must cast it, and they see later additions and removals.
            return DatabaseTable.BindingSource.TheDataTable.Rows;

        }

        /// <summary>
        /// Suspends binding for the duration of a fill, so bound controls are not updated row by
        /// row. AfterFillDataTable resumes it. Exceptions are ignored.
        /// </summary>
        public void BeforeFillDataTable()
        {
            try
            {
                DatabaseTable.BindingSource.SuspendBinding();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Evitar cálculos innecesarios
        /// </summary>
        public void AfterFillDataTable()
        {
            //Añade en la tabla origen cada campo virtual que no havia sido añadido previamente en la creación del DataTAble, pues en ese momento no se conocían
            foreach (gsField theField in FieldCollection)
            {
                // Same column check as in BindingSource_OnCalcUnbound. It is repeated here because
                // a fill can rebuild the table's columns before any row change occurs.
                if (theField.IsUnbound)
                {
                    Boolean find = false;
                    for (int i = 0; i < DatabaseTable.BindingSource.TheDataTable.Columns.Count; i++)
                    {
                        if (DatabaseTable.BindingSource.TheDataTable.Columns[i].ColumnName == theField.FieldName)
                        {
                            find = true;
                        }
                    }

                    if (!find)
                    {
                        DataColumn new_column = new DataColumn();
                        new_column.Caption = theField.FieldName;
                        new_column.ColumnName = theField.FieldName;
                        new_column.AllowDBNull = true;
                        new_column.ColumnMapping = MappingType.Hidden;
                        DatabaseTable.BindingSource.TheDataTable.Columns.Add(new_column);
                    }
                }
            }

            // The row loop and AcceptChanges run only when at least one unbound field exists.
            // Otherwise the fill ends with binding resumed and the rows untouched.
            Boolean hayUnCampoCalculado = false;
            foreach (gsField theField in FieldCollection)
            {
                if (theField.IsUnbound)
                {
                    hayUnCampoCalculado = true;
                }
            }
            if (hayUnCampoCalculado)
            {
                foreach (DataRow rowchanged in DatabaseTable.BindingSource.TheDataTable.Rows)
                {

                    foreach (gsField theField in FieldCollection)
                    {
                        if (theField.IsUnbound)
                        {
                            // The origin column's type decides how FindValue is read. A string
                            // column is read as is, so a null stays null. Any other type goes
                            // through Convert.ToString, which turns null into an empty string and
                            // 12.5m into "12.5" under the current culture.
                            string currentType = DatabaseTable.BindingSource.TheDataTable.Columns[theField.UnboundInfo.OriginField].DataType.Name;
                            switch (currentType)
                            {
                                case "String":
                                    theField.UnboundInfo.FindValue = rowchanged.Field<string>(theField.UnboundInfo.OriginField);
                                    break;
                                default:
                                    theField.UnboundInfo.FindValue = Convert.ToString(rowchanged.Field<object>(theField.UnboundInfo.OriginField));
                                    break;
                            }
                            // Fields without a domain get FindValue set but no value written to
                            // their column in this loop. Numeric, money and percent domains unbox
                            // ResultValue as decimal, so it must hold a boxed decimal for those
                            // kinds; every other kind casts it to string.
                            if (theField.FieldDomain != null && theField.FieldDomain != "")
                            {
                                // The domain is looked up by id for every row and field, not
                                // cached across rows.
                                gsDataDomain ThisDomain = gsCommonDomains.GetDataDomainFindById(theField.FieldDomain);
                                switch (ThisDomain.Domain_InfoKind)
                                {
                                    case DataDomainInfoKind.Numeric_Custom:
                                    case DataDomainInfoKind.Money_2_Dec:
                                    case DataDomainInfoKind.Numeric_1_Dec:
                                    case DataDomainInfoKind.Numeric_2_Dec:
                                    case DataDomainInfoKind.Numeric_0_Dec:
                                    case DataDomainInfoKind.Numeric_3_Dec:
                                    case DataDomainInfoKind.Percent_0_Dec:
                                    case DataDomainInfoKind.Percent_1_Dec:
                                    case DataDomainInfoKind.Percent_2_Dec:
                                    case DataDomainInfoKind.Money_3_Dec:
                                    case DataDomainInfoKind.Percent_3_Dec:
                                    case DataDomainInfoKind.Money_0_Dec:
                                    case DataDomainInfoKind.Money_1_Dec:
                                        rowchanged.SetField(theField.FieldName, (decimal)theField.UnboundInfo.ResultValue);
                                        break;
                                    default:
                                        rowchanged.SetField(theField.FieldName, (string)theField.UnboundInfo.ResultValue);
                                        break;
                                }
                               
                            }
                        }
                    }

                }
                // AcceptChanges marks every row Unchanged, so writing calculated values does not
                // count as an edit. It also accepts any other pending changes held by the table at
                // that moment.
                DatabaseTable.BindingSource.TheDataTable.AcceptChanges();
            }

            try
            {
                // Re-enables the binding suspended in BeforeFillDataTable. This runs whether or
                // not any unbound field was calculated, and exceptions are ignored.
                DatabaseTable.BindingSource.ResumeBinding();
            }
            catch
            {

            }
        }
    }
}
