/*
 * Wraps a DataTable in a WPF CollectionViewSource so edit controls can move through rows and add,
 * edit, cancel or remove them through one shared current position. Bind creates the view source
 * once and connects its current-item change to PositionChanged. The navigation and editing members
 * reach the view through DataSource, so Bind must run before they are used. Saving goes through
 * EndEdit, which checks required text columns, fills auto-increment fields on new rows, then
 * raises OnCalcUnbound, OnRowChanged and RefreshData in that order; if any of these steps throws,
 * the row's values are put back. Loading, storing and refreshing the data is left to the
 * subscribers of these events.
 */
#region Directivas
using pellaVo.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Data;

#endregion

namespace pellaVo.Abstract
{
    /// <summary>
    /// Clase de binding para los componentes de edición.
    /// </summary>
    public class gsAbstractBinding
    {
        #region Delegados
        /// <summary>
        /// MustRefreshData returns whatever the subscriber returns, or 0 when no one is subscribed.
        /// </summary>
        public delegate int BindingRefreshData(object sender);
        public delegate void NewRowSubscriptedValuesHandle(DataRow Row);
        public delegate void ReloadDataHandle();
        /// <summary>
        /// Shared by OnRowChanged and OnCalcUnbound; EndEdit passes the row and the RowState it
        /// read before calling EndEdit on that row.
        /// </summary>
        public delegate void RowChangedHandler(object sender, DataRow rowchanged, DataRowState rowchangedstate);
        #endregion
        #region Propiedades
        /// <summary>
        /// AddNew reads default values and next-code domains from this list, and EndEdit reads
        /// auto-increment domains from it; entries are matched to table columns by FieldName.
        /// </summary>
        public List<gsField> FieldCollection = new List<gsField>();
        #endregion
        #region Miembros de datos
        private DataTable theDataTable;
        /// <summary>
        /// Stays null until Bind stores a CollectionViewSource here, and Destroy sets it back to
        /// null; every cast below expects that type.
        /// </summary>
        private object dataSource = null;
        /// <summary>
        /// Only records the last call: SuspendBinding and ResumeBinding set it even when their work
        /// inside the try fails.
        /// </summary>
        public bool IsBindingSuspended = false;
        #endregion
        #region Constructores
        public gsAbstractBinding()
        {

        }
        /// <summary>
        /// Only stores the table; Bind still has to be called before navigating or editing.
        /// </summary>
        public gsAbstractBinding(DataTable Origin)
        {
            TheDataTable = Origin;
        }
        #endregion
        #region Propiedades
        public DataTable TheDataTable
        {
            get{ return theDataTable; }
            set { theDataTable = value; }
        }
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }
        #endregion
        #region Metodos de visitación
        /// <summary>
        /// Atar los componentes a la fuente de datos.
        /// Es decir, realizar el DataBind()
        /// </summary>
        public void Bind()
        {
            // Bind acts only while DataSource is null, so a second call does not create another
            // view or attach the handler again.
            if (DataSource == null) { 
                DataSource = new CollectionViewSource(); 
                (DataSource as CollectionViewSource).Source = TheDataTable;
                // Called after Source is assigned because the view that raises CurrentChanged is
                // reached through View.
                EnlazaEventos();
            }
        }
        /// <summary>
        /// Detaching Source leaves the table untouched, so rows can change without the view
        /// following them; errors are ignored.
        /// </summary>
        public void SuspendBinding()
        {
            try
            {
                if (DataSource != null)
                {
                    (DataSource as CollectionViewSource).Source = null;
                }
            }
            catch { }
            IsBindingSuspended = true;
        }

        /// <summary>
        /// Source is cleared before being set again so the assignment always takes effect, even
        /// when it is the same table; Refresh then rebuilds the view from the table's current rows.
        /// </summary>
        public void ResumeBinding()
        {
            try
            {
                if (DataSource != null)
                {
                    (DataSource as CollectionViewSource).Source = null;
                    (DataSource as CollectionViewSource).Source = TheDataTable;
                    (DataSource as CollectionViewSource).View.Refresh();
                }
            }
            catch { }
            IsBindingSuspended = false;
        }

        /// <summary>
        /// Mover la posición a la primera fila, en vez de IsAtBeginning
        /// </summary>
        public void MoveFirst()
        {
            // All four navigation methods swallow every exception, so before Bind (DataSource
            // null) they silently do nothing.
            try { (DataSource as CollectionViewSource).View.MoveCurrentToFirst(); }
            catch { }
        }
        /// <summary>
        /// Mover la posición del cursor en la fuente de datos a el siguiente registro.
        /// En vez de MoveNext()
        /// </summary>
        public void MoveNext()
        {
            // Moving past the last item leaves the view after-last, where CurrentPosition equals
            // the item count; with 3 rows it becomes 3, and Current then returns null.
            try { (DataSource as CollectionViewSource).View.MoveCurrentToNext(); }
            catch { }
        }
        /// <summary>
        /// Mover la posición del cursor de la fuente de datos a la última fila.
        /// En vez de IsAtEnd
        /// </summary>
        public void MoveLast()
        {
            try { (DataSource as CollectionViewSource).View.MoveCurrentToLast(); }
            catch { }
        }
        /// <summary>
        /// Mover la posición del cursor de la fuente de datos anterior a la actual.
        /// En vez de MovePrevious()
        /// </summary>
        public void MovePrevious()
        {
            try { (DataSource as CollectionViewSource).View.MoveCurrentToPrevious(); }
            catch { }
        }
        /// <summary>
        /// Counts rows in TheDataTable, not items in the view, so view filtering does not change
        /// this number.
        /// </summary>
        public int Count
        {
            get { return TheDataTable.Rows.Count; }
        }
        public int FieldCount
        {
            get { return TheDataTable.Columns.Count; }
        }
        /// <summary>
        /// An index outside 0..FieldCount-1 throws from the columns collection.
        /// </summary>
        public string FieldName(int ColumnIndex)
        {
            return TheDataTable.Columns[ColumnIndex].ColumnName;
        }
        /// <summary>
        /// Devolver o asignar (movimiento) la posición actual en el DataSource.
        /// En vez de Position.
        /// </summary>
        public int Position
        {
            // Needs Bind to have run: unlike the navigation methods nothing is caught here, so a
            // null DataSource throws. Returns -1 when the source has no view.
            get {
                if ((DataSource as CollectionViewSource).View != null)
                    return (DataSource as CollectionViewSource).View.CurrentPosition;
                else return -1;
            }
            // MoveCurrentToPosition rejects values below -1 or above the item count with an
            // exception, which CancelEdit catches to fall back to the first row.
            set {
                if ((DataSource as CollectionViewSource).View != null)
                    (DataSource as CollectionViewSource).View.MoveCurrentToPosition(value);
            }
        }
        /// <summary>
        /// Poner en modo edición / lectura.
        /// En vez de BeginEdit.
        /// </summary>
        public void BeginEdit()
        {
            // The view position is used directly as an index into TheDataTable.Rows, so this
            // relies on the view listing rows in table order; with no current item nothing
            // happens.
            if ((DataSource as CollectionViewSource).View.CurrentPosition != -1)
                TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].BeginEdit();
        }
        /// <summary>
        /// Salir del modo edición / lectura aceptando los cambios.
        /// En vez de EndEdit
        /// </summary>
        public void EndEdit()
        {
            // With no current item nothing is checked or saved and no event is raised.
            if ((DataSource as CollectionViewSource).View.CurrentPosition != -1)
            {
                for (int i = 0; i < this.FieldCount; i++)
                {
                    // Any element-mapped, non-nullable string column holding "" in the current row
                    // stops the save with a translated message before anything is changed; a null
                    // value is not equal to "" and passes this check.
                    if ((TheDataTable.Columns[i].ColumnMapping == MappingType.Element) && (TheDataTable.Columns[i].DataType.Name == "String") && (!TheDataTable.Columns[i].AllowDBNull)
                        && (TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].Field<string>(i) == ""))
                        throw new Exception(gsLanguaje.GetLanguajeString("Falta información en algunas columnas o bien el código ya existe. \nVerifique que la información introducida es correcta."));
                }
                // procedemos a demanejar el campo...
                if (TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].RowState == DataRowState.Added)
                {
                    // Auto-increment runs only for rows still in the Added state, so an existing
                    // row keeps its key.
                    foreach (gsField Field in FieldCollection)
                        if (Field.FieldDomainObject != null)
                        {
                            gsDataDomain LookupField = (gsDataDomain)Field.FieldDomainObject;
                            if (LookupField.Domain_InfoKind == DataDomainInfoKind.Autoinc)
                            {
                                // The lookup's binding is reloaded and moved to its first row; its
                                // Position tells whether any row exists.
                                gsAbstractBinding absBind = (gsAbstractBinding)LookupField.Domain_Lookup.LookABSTRACTBINDING;
                                // Raises OnReloadData on the lookup binding so its subscribers
                                // refill the table before the first row is read.
                                absBind.ReloadData();
                                absBind.MoveFirst();
                                // With no current lookup row (an empty result), the field is set
                                // to 1 in the else branch.
                                if (absBind.Position >= 0)
                                {
                                    int nextId = 0;
                                    // Reads the first column of the first row of the lookup's
                                    // table directly; a DBNull there counts as 0.
                                    if (((DataTable)(LookupField.Domain_Lookup.LookSOURCE as CollectionViewSource).Source).Rows[0].IsNull(0))
                                        nextId = 0; 
                                    else nextId = ((DataTable)(LookupField.Domain_Lookup.LookSOURCE as CollectionViewSource).Source).Rows[0].Field<int>(0);
                                    // For example, a first row holding 41 gives 42, and a DBNull
                                    // gives 1.
                                    nextId = nextId + 1;
                                    TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].SetField(Field.FieldName, nextId);
                                }
                                else
                                    TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].SetField(Field.FieldName, 1);
                            }
                        }
                }
                // generar el nuevo señuelo!
                DataRowState rowchangedstate = TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].RowState;
                // The index is kept so that CalcUnbound and RowChanged get the same row that
                // EndEdit just closed.
                int rowchanged = (DataSource as CollectionViewSource).View.CurrentPosition;
                // Clone copies only the schema, so the detached row built from it is a snapshot of
                // the current values, used to put them back if saving fails.
                DataTable copy = TheDataTable.Clone();
                DataRow ownCopy = copy.NewRow();
                ownCopy.ItemArray = TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].ItemArray;
                bool dirty = false;
                Exception allExceptResult = null;
                try
                {
                    // Order matters: the row's EndEdit, then OnCalcUnbound, then OnRowChanged,
                    // then RefreshData; a throw at any step skips the steps after it.
                    TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].EndEdit();
                    // guardar...
                    CalcUnbound(TheDataTable.Rows[rowchanged], rowchangedstate);
                    // señalar...
                    RowChanged(TheDataTable.Rows[rowchanged], rowchangedstate);
                    // refrescar...
                    MustRefreshData();
                }
                catch (Exception theException) {
                    allExceptResult = theException;
                    dirty = true; 
                }
                finally {
                    // On failure the row is reopened for editing and every column is written back
                    // from the snapshot, which undoes values set by the handlers; the original
                    // exception is then thrown again to the caller.
                    if (dirty) {
                        TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].BeginEdit();
                        for (int i = 0; i < this.FieldCount; i++)
                            TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].SetField(i, ownCopy.ItemArray[i]);
                        // In both branches the snapshot row and its cloned table are thrown away.
                        ownCopy.Delete();
                        copy.Dispose();
                        copy = null;
                        throw allExceptResult;
                    } else {
                        ownCopy.Delete();
                        copy.Dispose();
                        copy = null;
                    }
                }
            }
            
        }
        /// <summary>
        /// Cancelar los cambios en la edición.
        /// </summary>
        public void CancelEdit()
        {
            // With no current item nothing is cancelled.
            if ((DataSource as CollectionViewSource).View.CurrentPosition != -1)
            {
                int oldIndex = (DataSource as CollectionViewSource).View.CurrentPosition;
                // RejectChanges on an Added row takes it out of the table, so the position returns
                // to the row that was current before AddNew; if that index is no longer valid the
                // view moves to the first row.
                if (TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].RowState == DataRowState.Added)
                {
                    TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].RejectChanges();
                    try
                    {
                        this.Position = RegisterActualBeforeAdd;
                    }
                    catch
                    {
                        (DataSource as CollectionViewSource).View.MoveCurrentToFirst();
                    }
                }
                else
                {
                    // On an existing row RejectChanges brings back the values from the last
                    // AcceptChanges and the view stays on the same index.
                    TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition].RejectChanges();
                    try
                    {
                        this.Position = oldIndex;
                    }
                    catch {
                        (DataSource as CollectionViewSource).View.MoveCurrentToFirst();
                    }
                }
            }
        }
        /// <summary>
        /// Position saved by the last AddNew, -1 until then; only CancelEdit reads it.
        /// </summary>
        private int RegisterActualBeforeAdd = -1;
        /// <summary>
        /// Agregar un nuevo registro a la fuente de datos.
        /// En vez de Add New.
        /// </summary>
        public void AddNew()
        {
            // Reading Position throws when Bind has not run, so AddNew also needs a bound source.
            RegisterActualBeforeAdd = this.Position;

            DataRow newRow = TheDataTable.NewRow();
            // Fills each column of the new row: first from a matching bound field's default,
            // otherwise with a placeholder when the column cannot be null.
            for (int i = 0; i < FieldCount; i++)
            {
                bool exist = false;
                foreach (gsField Field in FieldCollection)
                {
                    // A default must already have the column's CLR type or the cast throws; for
                    // Byte[] it is instead a resource name whose bytes are loaded. If more than
                    // one field matches, the last one wins.
                    if ((!Field.IsUnbound) && (Field.FieldName == TheDataTable.Columns[i].ColumnName) && (Field.FieldDefaultValue != null))
                    {
                        switch (TheDataTable.Columns[i].DataType.Name)
                        {
                            case "String": newRow.SetField<string>(i, (string)Field.FieldDefaultValue); break;
                            case "Int32": newRow.SetField<int>(i, (int)Field.FieldDefaultValue); break;
                            case "Decimal": newRow.SetField<decimal>(i, (decimal)Field.FieldDefaultValue); break;
                            case "DateTime": newRow.SetField<DateTime>(i, (DateTime)Field.FieldDefaultValue); break;
                            case "Byte[]": newRow.SetField<Byte[]>(i, gsResourceManager.getResourceByteByName((string)Field.FieldDefaultValue)); break;
                        }
                        // Set even when the column type is outside the five handled cases, so such
                        // a column gets neither the default nor a placeholder.
                        exist = true;
                    }
                }
                // Placeholders keep the row within the column's non-null rule when it is added:
                // "", 0, 0m, the current time or the bytes of the empty.png resource. A ""
                // placeholder still fails EndEdit's check unless the user fills it in.
                if ((TheDataTable.Columns[i].ColumnMapping == MappingType.Element) && (!TheDataTable.Columns[i].AllowDBNull) && (!exist))
                {
                    if (TheDataTable.Columns[i].DataType.Name == "String") newRow.SetField<string>(i, "");
                    if (TheDataTable.Columns[i].DataType.Name == "Int32") newRow.SetField<int>(i, 0);
                    if (TheDataTable.Columns[i].DataType.Name == "Decimal") newRow.SetField<decimal>(i, new decimal(0));
                    if (TheDataTable.Columns[i].DataType.Name == "DateTime") newRow.SetField<DateTime>(i, DateTime.Now);
                    if (TheDataTable.Columns[i].DataType.Name == "Byte[]")
                    {                      
                        newRow.SetField<Byte[]>(i, gsResourceManager.getResourceByteByName("empty.png"));
                    }
                }
            }
            // Fields naming a next-code domain get a computed code: the domain is created by name,
            // resolved with no argument, and its rows are passed to GetNextCode on the lookup
            // display column.
            foreach (gsField Field in FieldCollection) { 
                if ((Field.FieldDomainNext != null) && (Field.FieldDomainNext != "")) {
                    gsDataDomain theDomain = gsDataDomainWrapper.InstanciaDomain(Field.FieldDomainNext);
                    object valor = theDomain.ResolveValue(null);
                    string valorstr = "1";
                    if (valor != null) {
                        // Only a DataRowCollection result gives a computed code; any other
                        // non-null result, or null, leaves "1". The code is always stored as a
                        // string.
                        if (valor.GetType().Name == "DataRowCollection")
                            valorstr = Convert.ToString(GetNextCode(((DataRowCollection)valor), theDomain.Domain_Lookup.LookupSourceDisplay));
                    }
                    else valorstr = "1";
                    newRow.SetField(Field.FieldName, valorstr);
                    // The domain is destroyed right after use, so a new one is created for each
                    // field and each AddNew.
                    theDomain.Destroy();
                    theDomain = null;
                }
            }            
            // Subscribers can set values while the row is still detached, before Add brings it
            // into the table and the view.
            NewRowSubscriptedValues(newRow);
            TheDataTable.Rows.Add(newRow);
            (DataSource as CollectionViewSource).View.MoveCurrentToLast();
        }
        /// <summary>
        /// Returns the largest number found in the column plus 1; strings count by their digits
        /// alone. For example "C07", "C12" and an Int32 5 give 12 + 1 = 13, and no usable values
        /// give 1.
        /// </summary>
        public decimal GetNextCode(DataRowCollection rows, string fieldName)
        {
            decimal result = new decimal(0);
            foreach (DataRow row in rows) {
                object fieldValue = row.Field<object>(fieldName);
                // Field<object> returns null for DBNull, so empty cells are skipped.
                if (fieldValue == null) continue;
                string typeName = fieldValue.GetType().Name;
                switch (typeName) {                    
                    case "String":
                        string cadena = row.Field<string>(fieldName);
                        if ((cadena != null) && (cadena != "")) {                            
                            // Every non-digit is removed and the remaining digits are joined, so
                            // "A1B2" reads as 12 and "AB-012" as 12; a digit run too long for
                            // decimal makes Convert.ToDecimal throw.
                            string cadenaSinLetras = System.Text.RegularExpressions.Regex.Replace(cadena, @"[\D]", "");
                            if ((cadenaSinLetras != null) && (cadenaSinLetras != "")) {
                                decimal valueConverted = Convert.ToDecimal(cadenaSinLetras);
                                if (valueConverted > result) {
                                    result = valueConverted;
                                }
                            }
                        }
                        break;
                    // Only String and Int32 values count; cells of any other type, such as
                    // decimal, are ignored.
                    case "Int32":
                        int? v1 = row.Field<int?>(fieldName);
                        if (v1.HasValue) {
                            int v2 = v1.Value;
                            if (v2 > result) {
                                result = v2;
                            }
                        }
                        break;
                }
            }
            result = result + 1;
            return result;
        }

        /// <summary>
        /// Eliminar el registro actual de la fuente de datos.
        /// En vez de Remove.
        /// </summary>
        public void RemoveCurrent()
        {
            try {
                // Having no current row is ignored, and then no refresh happens; a failure to save
                // the removal is shown.
                TheDataTable.Rows.RemoveAt((DataSource as CollectionViewSource).View.CurrentPosition);
                // RefreshData is raised only when RemoveAt succeeded.
                MustRefreshData();
            }
            catch (IndexOutOfRangeException) { }
            catch (Exception e) { gsMessage.Show(e.Message, e.StackTrace); }
        }
        /// <summary>
        /// Eliminar la fila a través de programación
        /// </summary>
        /// <param name="RowIndex"></param>
        public void RemoveAt(int RowIndex)
        {
            // Nothing is caught here: a bad index throws to the caller and no refresh happens.
            // Rows.RemoveAt takes the row out of the table instead of marking it Deleted.
            TheDataTable.Rows.RemoveAt(RowIndex);
            MustRefreshData();
        }
        /// <summary>
        /// Actual consultar o asignar fila.
        /// </summary>
        public DataRow Current
        {
            // Returns null, never throws: when not bound, when there is no view, with no current
            // item, or when the position is past the last row (for example after MoveNext from the
            // last row).
            get
            {
                try
                {
                    if ((DataSource as CollectionViewSource).View != null)
                    {
                        if ((DataSource as CollectionViewSource).View.CurrentPosition >= 0)
                            return TheDataTable.Rows[(DataSource as CollectionViewSource).View.CurrentPosition];
                        else return null;
                    }
                    else return null;
                }
                catch { return null; }
            }
            // Any failure, such as no bound source, is ignored and the position does not move.
            set { 
                try {
                    (DataSource as CollectionViewSource).View.MoveCurrentTo(value);
                }
                catch { }
            }
        }
        #endregion
        #region Eventos
        /// <summary>
        /// Called only from Bind, which attaches the handler once to the view that exists at that
        /// moment.
        /// </summary>
        private void EnlazaEventos()
        {
            (DataSource as CollectionViewSource).View.CurrentChanged += new EventHandler(View_CurrentChanged);
        }
        /// <summary>
        /// A new delegate with the same target and method equals the attached one, so the removal
        /// works; a missing source is ignored.
        /// </summary>
        public void DesenlazaEventos()
        {
            try
            {
                (DataSource as CollectionViewSource).View.CurrentChanged -= new EventHandler(View_CurrentChanged);
            }
            catch { }
        }
        public event EventHandler PositionChanged;
        private void View_CurrentChanged(object sender, EventArgs e)
        {
            // Passes on the view as sender, not this binding.
            if (PositionChanged != null) PositionChanged(sender, e);
        }
        public event RowChangedHandler OnRowChanged;
        public event RowChangedHandler OnCalcUnbound;
        public void RowChanged(DataRow rowchanged, DataRowState rowchangedstate)
        {
            if (OnRowChanged != null) OnRowChanged(this, rowchanged, rowchangedstate);
        }
        /// <summary>
        /// EndEdit raises this before OnRowChanged, so values computed here are already in the row
        /// when OnRowChanged is raised.
        /// </summary>
        public void CalcUnbound(DataRow rowchanged, DataRowState rowchangedstate)
        {
            if (OnCalcUnbound != null) OnCalcUnbound(this, rowchanged, rowchangedstate);
        }

        public event EventHandler RefreshComponent;
        public event BindingRefreshData RefreshData;
        /// <summary>
        /// With several subscribers only the return value of the last one invoked comes back.
        /// </summary>
        public int MustRefreshData()
        {
            if (RefreshData != null)
                return RefreshData(this);
            else return 0;
        }
        public event ReloadDataHandle OnReloadData;
        /// <summary>
        /// EndEdit calls this on lookup bindings so their tables are filled before the next
        /// auto-increment value is read.
        /// </summary>
        public void ReloadData()
        {
            if (OnReloadData != null)
                OnReloadData();
        }

        public event NewRowSubscriptedValuesHandle OnNewRowSubscriptedValues;
        /// <summary>
        /// Raised by AddNew with the row still detached from the table.
        /// </summary>
        public void NewRowSubscriptedValues(DataRow Row) {
            if (OnNewRowSubscriptedValues != null)
                OnNewRowSubscriptedValues(Row);
        }
        #endregion


        /// <summary>
        /// Only drops the view source reference; navigation then does nothing and Bind would build
        /// a new view source.
        /// </summary>
        public void Destroy()
        {
            dataSource = null;
        }
    }
}
