/*
 * Imports rows from a spreadsheet into a database table opened through gsGenericDataSource. Rows
 * whose primary key is new are inserted, and rows whose key already exists are edited. DoAction
 * drives the run: OpenTable opens TableName over GenericDataConnection, ProcessInfoXLS may empty
 * the table and then merges each data row of the first worksheet of Filename, and CloseTable
 * releases the connection. Filename, GenericDataConnection, TableName and DataImportAction must be
 * set before DoAction. Most failures are caught and written to Log, and the steps report 0 for
 * success and -1 for failure. gsGenericDataImportLine splits one semicolon-separated text line
 * into column values and honours double quotes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Linq;
using pellaVo;
using pellaVo.Data;

namespace pellaVo.Data
{
    /// <summary>
    /// Holds one delimited text line and its column values. Setting Cadena re-splits the line at
    /// once, so values follow the current text.
    /// </summary>
    public class gsGenericDataImportLine
    {
        /// <summary>
        /// Column texts of the current line, indexed from 0, with double quotes removed. A trailing
        /// empty column after a final ';' stays null.
        /// </summary>
        private string[] values;

        private string cadena;
        public string Cadena
        {
            get { return cadena; }
            set
            {
                cadena = value;
                // Parsing happens inside the setter, so assigning null fails here on the Length
                // read.
                GetColumnsValues();
            }
        }

        /// <summary>
        /// Scans the line twice with the same loop: the first pass only counts separators to size
        /// values, and the second cuts each piece out. A piece ends at the first ';' that is not
        /// between double quotes. Each piece and its ';' are removed from the front of a working
        /// copy. Example: a;"b;c";d counts 2 separators, allocates 3 slots and yields a, b;c and d.
        /// </summary>
        private void GetColumnsValues()
        {
            //Calcula el numero de columnas
            int numero_columnas = 0;

            int index = 0;
            string cadena2 = cadena;
            // Each turn consumes one piece plus its separator. The loop stops on an empty
            // remainder or on a last piece with no ';' after it.
            while (cadena2.Length > 0)
            {
                index = 0;
                while (cadena2[index] != ';')
                {
                    // An opening quote makes the scan skip to the matching closing quote, so
                    // separators between the quotes are kept as data.
                    if (cadena2[index] == '\"')
                    {
                        index++;
                        if (index >= cadena2.Length)
                            break;
                        while (cadena2[index] != '\"')
                        {
                            index++;
                            if (index >= cadena2.Length)
                                break;
                        }
                    }
                    // These length checks stop the scan at the end of the text when the last piece
                    // has no trailing ';' or a quote is never closed.
                    if (index >= cadena2.Length)
                        break;
                    index++;
                    if (index >= cadena2.Length)
                        break;
                };

                // Reaching the end means the last piece had no separator after it, so it is not
                // counted; the +1 below makes room for it.
                if (index >= cadena2.Length)
                    break;
                cadena2 = cadena2.Remove(0, index + 1);
                numero_columnas++;
            }

            // One more slot than separators: a line with 2 separators holds 3 values. An empty
            // line gets one slot, which stays null because the second pass never runs.
            values = new string[numero_columnas + 1];

            //Calcula los valores
            numero_columnas = 0;
            index = 0;
            cadena2 = cadena;
            while (cadena2.Length > 0)
            {
                index = 0;
                while (cadena2[index] != ';')
                {
                    if (cadena2[index] == '\"')
                    {
                        index++;
                        if (index >= cadena2.Length)
                            break;
                        while (cadena2[index] != '\"')
                        {
                            index++;
                            if (index >= cadena2.Length)
                                break;
                        }
                    }
                    if (index >= cadena2.Length)
                        break;
                    index++;
                    if (index >= cadena2.Length)
                        break;
                };

                // Quotes are stripped only after the piece is cut, so quoted separators survive
                // while every quote character in the piece disappears.
                values[numero_columnas] = cadena2.Substring(0, index).Replace("\"","");

                if (index >= cadena2.Length)
                    break;
                // After a trailing ';' the remainder is empty and the loop ends, so the final slot
                // stays null. For example, a; gives a and null.
                cadena2 = cadena2.Remove(0, index + 1);
                numero_columnas++;
            }
        }

        /// <summary>
        /// Indexes are 0-based. An index outside the array throws IndexOutOfRangeException from the
        /// array access.
        /// </summary>
        public string GetColumnValue(int column)
        {
            return values[column];
        }

        /// <summary>
        /// Counts every slot, including a null last slot, so a; reports 2 and an empty line reports
        /// 1.
        /// </summary>
        public int GetColumnCount()
        {
            return values.Count();
        }
    }

    public class gsGenericDataImport
    {
        /// <summary>
        /// Parsed text lines filled by AddLine. The spreadsheet path does not use it.
        /// </summary>
        private List<gsGenericDataImportLine> dataImportLines;

        /// <summary>
        /// Header names in source order. A header's position is the column index read from every
        /// data row, and its text is matched against DataTable column names.
        /// </summary>
        private string[] fields;


        /// <summary>
        /// Created anew by each OpenTable call and shared by the erase, merge and close steps, so
        /// those steps depend on a successful open.
        /// </summary>
        private gsGenericDataSource dataTable;

        private string filename;
        public string Filename { get { return filename; } set { filename = value; } }
        /// <summary>
        /// EraseInsertModify empties the table before merging. InsertModify makes unexpected
        /// per-row errors pass without a log entry.
        /// </summary>
        private gsEnum.gsGenericDataImportActionEnum dataImportAction;
        public gsEnum.gsGenericDataImportActionEnum DataImportAction { get { return dataImportAction; } set { dataImportAction = value; } }

        private gsGenericDataConnection genericDataConnection;
        public gsGenericDataConnection GenericDataConnection { get { return genericDataConnection; } set { genericDataConnection = value; } }

        private string tableName;
        public string TableName { get { return tableName; } set { tableName = value; } }

        /// <summary>
        /// Accumulates messages over the object's life. Nothing here clears it, so a second
        /// DoAction appends to the entries of the first run.
        /// </summary>
        private List<string> log;
        public List<string> Log { get { return log; } }

        /// <summary>
        /// When true, each inserted or modified row adds a success entry; failures are logged
        /// either way.
        /// </summary>
        public bool VERBOSE = true;

        /// <summary>
        /// Rebuilt from Log on every read.
        /// </summary>
        public string LogString { get { return ConvertLogToString(); } }

        #region constructor
        public gsGenericDataImport()
        {
            dataImportLines = new List<gsGenericDataImportLine>();
            log = new List<string>();
        }
        #endregion

        /// <summary>
        /// The line is parsed by the Cadena setter before it is stored.
        /// </summary>
        private void AddLine(string linea)
        {
            gsGenericDataImportLine napoleon = new gsGenericDataImportLine();
            napoleon.Cadena = linea;
            dataImportLines.Add(napoleon);
        }

        /// <summary>
        /// Returns 0 only when the table opened and the spreadsheet merge reported no failure, and
        /// -1 otherwise. The table is closed whenever it was opened, even after a failed merge.
        /// </summary>
        public int DoAction()
        {
            int results = -1;

            if (OpenTable() != -1)
            {
                if (ProcessInfoXLS() != -1)
                    results = 0;
                CloseTable();
            }
            return results;
        }

        private int ReadFileLines()
        {
            StreamReader objReader;
            string sLine;
            try
            {
                objReader = new StreamReader(filename, Encoding.Default);
                sLine = objReader.ReadLine();

                if (sLine != null)
                {
                    fields = sLine.ToString().Split(';');
                    sLine = objReader.ReadLine();
                }

                while (sLine != null)
                {
                    AddLine(sLine.ToString());
                    try
                    {
                        sLine = objReader.ReadLine();
                    }
                    catch
                    {
                        sLine = null;
                    }
                }
                objReader.Close();
                log.Add("Archivo " + filename + " leido correctamente. Total: " + dataImportLines.Count.ToString() + " lineas.");
                return 0;
            }
            catch (Exception e)
            {
                log.Add("No se ha podido leer el Archivo " + filename + ". Error: " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Opens TableName with a query selecting all its rows and columns, so the merge can look
        /// up existing rows by primary key. A failure is logged with the table name and reported as
        /// -1 without rethrowing.
        /// </summary>
        private int OpenTable()
        {
            //Abrimos la tabla, habilitamos la connexion
            dataTable = new gsGenericDataSource(null);
            // Reads Id from GenericDataConnection, so that property must be set before DoAction.
            dataTable.ConnectionId = genericDataConnection.Id;

            dataTable.Query = "SELECT * FROM " + TableName;
            try
            {
                dataTable.ActivateDataConnection(false);
                log.Add(gsLanguaje.GetLanguajeString("Tabla") + " " + TableName + " " + gsLanguaje.GetLanguajeString("abierta correctamente."));
                return 0;
            }
            catch
            {
                log.Add(gsLanguaje.GetLanguajeString("Fallo al abrir la tabla") + " " + TableName);
                return -1;
            }
        }

        private void CloseTable()
        {
            dataTable.CloseDataConnection();
        }

        /// <summary>
        /// Removes rows through the binding one at a time from position 0 until none remain, so
        /// deletions go through the same binding the merge later writes to. Any exception stops the
        /// loop, is logged and returns -1, which makes the merge skip every row.
        /// </summary>
        private int EraseTable()
        {

            try
            {
                while (dataTable.DatabaseTable.BindingSource.Count > 0)
                {
                    dataTable.DatabaseTable.BindingSource.RemoveAt(0);
                }

                log.Add(gsLanguaje.GetLanguajeString("Tabla") + " " + TableName + " " + gsLanguaje.GetLanguajeString("borrada correctamente."));
                return 0;
            }
            catch (Exception e)
            {
                log.Add(gsLanguaje.GetLanguajeString("Error borrando la tabla") + " " + TableName + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                return -1;
            }

        }

        private int ProcessInfo()
        {
            int results = 0;

            if (DataImportAction == gsEnum.gsGenericDataImportActionEnum.EraseInsertModify)
            {
                results = EraseTable();
            }

            if (results == 0)
            {
                for (int i = 0; i < dataImportLines.Count; i++)
                {
                    object[] key = new object[dataTable.DatabaseTable.BindingSource.TheDataTable.PrimaryKey.Count()];

                    int j = 0;
                    foreach (DataColumn col in dataTable.DatabaseTable.BindingSource.TheDataTable.PrimaryKey)
                    {
                        int numberCol = fields.ToList().IndexOf(col.ColumnName);
                        key[j] = dataImportLines[i].GetColumnValue(numberCol);
                        j++;
                    }

                    DataRow dr = dataTable.DatabaseTable.BindingSource.TheDataTable.Rows.Find(key);
                    if (dr != null)
                    {
                        dr.BeginEdit();
                    }
                    else
                    {
                        dr = dataTable.DatabaseTable.BindingSource.TheDataTable.NewRow();
                    }

                    try
                    {
                        for (int j2 = 0; j2 < fields.Count(); j2++)
                        {
                            string type = dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[j2]].DataType.Name;
                            switch (type)
                            {
                                case "String":
                                    if (dataImportLines[i].GetColumnValue(j2) == null || dataImportLines[i].GetColumnValue(j2) == "")
                                    {
                                        if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[j2]].AllowDBNull)
                                            dr.SetField<string>(fields[j2], null);
                                        else
                                            dr.SetField<string>(fields[j2], "");
                                    }
                                    else
                                        dr.SetField<string>(fields[j2], dataImportLines[i].GetColumnValue(j2));
                                    break;
                                case "Int32?":
                                case "Int32":
                                    if (dataImportLines[i].GetColumnValue(j2) == null || dataImportLines[i].GetColumnValue(j2) == "")
                                    {
                                        if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[j2]].AllowDBNull)
                                            dr.SetField<int?>(fields[j2], null);
                                        else
                                            dr.SetField<int>(fields[j2], 0);
                                    }
                                    else
                                        dr.SetField<int>(fields[j2], Convert.ToInt32(dataImportLines[i].GetColumnValue(j2)));
                                    break;
                                case "Decimal?":
                                case "Decimal":
                                    if (dataImportLines[i].GetColumnValue(j2) == null || dataImportLines[i].GetColumnValue(j2) == "")
                                    {
                                        if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[j2]].AllowDBNull)
                                            dr.SetField<decimal?>(fields[j2], null);
                                        else
                                            dr.SetField<decimal>(fields[j2], (decimal)0);
                                    }
                                    else
                                        dr.SetField<decimal>(fields[j2], Convert.ToDecimal(dataImportLines[i].GetColumnValue(j2)));
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Add(gsLanguaje.GetLanguajeString("Fallo al asignar valores a los campos en el registro") + " " + dataImportLines[i].Cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                        results = -1;
                    }

                    try
                    {
                        if (dr.RowState == DataRowState.Detached)
                        {
                            try
                            {
                                dataTable.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);
                                if (VERBOSE)
                                    log.Add(gsLanguaje.GetLanguajeString("Registro") + " " + dataImportLines[i].Cadena + " " + gsLanguaje.GetLanguajeString("insertado correctamente."));
                            }
                            catch (Exception e)
                            {
                                log.Add(gsLanguaje.GetLanguajeString("Fallo al insertar el registro") + " " + dataImportLines[i].Cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                                results = -1;
                            }
                        }
                        else 
                        {
                            try
                            {
                                dr.EndEdit();
                                if (VERBOSE)
                                    log.Add(gsLanguaje.GetLanguajeString("Registro") + " " + dataImportLines[i].Cadena + " " + gsLanguaje.GetLanguajeString("modificado correctamente."));
                            }
                            catch (Exception e)
                            {
                                log.Add(gsLanguaje.GetLanguajeString("Fallo al modificar el registro") + " " + dataImportLines[i].Cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                                results = -1;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        if (DataImportAction != gsEnum.gsGenericDataImportActionEnum.InsertModify)
                        {
                            log.Add(gsLanguaje.GetLanguajeString("Fallo general al insertar o modificar el registro") + " " + dataImportLines[i].Cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                            results = -1;
                        }
                    }
                }
                if (results != -1)
                {
                    dataTable.DatabaseTable.BindingSource.MustRefreshData();
                }
            }
            return results;
        }

        /// <summary>
        /// Merges the first worksheet of Filename into the open table. Row 0 supplies the headers,
        /// and each later row is matched to an existing DataRow by its primary key values or
        /// becomes a new row. Only headers that name a DataTable column are written, and only
        /// String, Int32 and Decimal columns receive values. results turns -1 at the first failure
        /// and stays there, while later rows are still processed.
        /// </summary>
        private int ProcessInfoXLS()
        {
            int results = 0;

            // The erase runs before the file is opened, so with EraseInsertModify a file that
            // cannot be read still leaves the table emptied.
            if (DataImportAction == gsEnum.gsGenericDataImportActionEnum.EraseInsertModify)
            {
                results = EraseTable();
            }

            if (results == 0)
            {
                ExcelLibrary.CompoundDocumentFormat.CompoundDocument xlsDocument;
                ExcelLibrary.SpreadSheet.Workbook workbook;
                ExcelLibrary.SpreadSheet.Worksheet worksheet;

                byte[] workbookSteamData;

                try
                {
                    // The file is read as a binary compound document, and its Workbook stream is
                    // decoded into the workbook model. Only the sheet at index 0 is used.
                    xlsDocument = ExcelLibrary.CompoundDocumentFormat.CompoundDocument.Open(filename);
                    workbookSteamData = xlsDocument.GetStreamData("Workbook");
                    workbook = ExcelLibrary.BinaryFileFormat.WorkbookDecoder.Decode(new MemoryStream(workbookSteamData));

                    worksheet = workbook.Worksheets[0];
                }
                catch (Exception)
                {
                    // This failure is not written to Log; the caller only sees -1.
                    results = -1;
                    return results;
                }

                //Reads the fields
                if (worksheet != null)
                {
                    //Reads the names
                    fields = new string[worksheet.Cells.LastColIndex + 1];
                    // Row 0 is the header row. LastColIndex is the last used column, so a sheet
                    // using columns 0 to 2 yields three field names. fC and fR advance together.
                    int fC = 0;

                    for (int fR = 0; fR <= worksheet.Cells.LastColIndex; fR++)
                    {
                        fields[fC] = Convert.ToString(worksheet.Cells[0, fR].Value);
                        fC++;
                    }

                    //Reads the data
                    for (int rowIndex = 1; rowIndex <= worksheet.Cells.LastRowIndex; rowIndex++)
                    {
                        // The key has one entry per DataTable primary key column, in PrimaryKey
                        // order, which Rows.Find expects. Each entry is the text of the cell under
                        // the header with the same name. Example: PrimaryKey {Id} with headers Id,
                        // Name, Price reads column 0 of the row.
                        object[] key = new object[dataTable.DatabaseTable.BindingSource.TheDataTable.PrimaryKey.Count()];

                        int j = 0;
                        foreach (DataColumn col in dataTable.DatabaseTable.BindingSource.TheDataTable.PrimaryKey)
                        {
                            int numberCol = fields.ToList().IndexOf(col.ColumnName);
                            key[j] = Convert.ToString(worksheet.Cells[rowIndex, numberCol].Value);
                            j++;
                        }

                        // A found row is edited in place between BeginEdit and EndEdit. Otherwise
                        // a detached new row is built, and its Detached state later tells the two
                        // cases apart.
                        DataRow dr = dataTable.DatabaseTable.BindingSource.TheDataTable.Rows.Find(key);
                        if (dr != null)
                        {
                            dr.BeginEdit();
                        }
                        else
                        {
                            dr = dataTable.DatabaseTable.BindingSource.TheDataTable.NewRow();
                        }

                        // Collects the written cell texts, each followed by '|', to identify the
                        // row in log messages. Cells skipped by the name or type checks are left
                        // out.
                        string cadena = "";

                        try
                        {
                            //Fill the data
                            for (int fC2 = 0; fC2 < fields.Count(); fC2++)
                            {
                                // Headers with no matching column in the DataTable are ignored.
                                if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns.IndexOf(fields[fC2]) >= 0)
                                {
                                    //Check the data type
                                    string type = dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[fC2]].DataType.Name;
                                    switch (type)
                                    {
                                        case "String":
                                            // An empty cell becomes DBNull when the column allows
                                            // nulls, and an empty string otherwise.
                                            if (worksheet.Cells[rowIndex, fC2].StringValue == "")
                                            {
                                                if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[fC2]].AllowDBNull)
                                                    dr.SetField<string>(fields[fC2], null);
                                                else
                                                    dr.SetField<string>(fields[fC2], "");
                                            }
                                            else
                                                dr.SetField<string>(fields[fC2], worksheet.Cells[rowIndex, fC2].StringValue);
                                            cadena = cadena + worksheet.Cells[rowIndex, fC2].StringValue + "|";
                                            break;
                                        case "Int32?":
                                        case "Int32":
                                            // An empty cell becomes DBNull or 0. Other text goes
                                            // through Convert.ToInt32, which throws on text such
                                            // as 12.5 and sends the row to the catch below.
                                            if (worksheet.Cells[rowIndex, fC2].StringValue == "")
                                            {
                                                if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[fC2]].AllowDBNull)
                                                    dr.SetField<int?>(fields[fC2], null);
                                                else
                                                    dr.SetField<int>(fields[fC2], 0);
                                            }
                                            else
                                                dr.SetField<int>(fields[fC2], Convert.ToInt32(worksheet.Cells[rowIndex, fC2].StringValue));
                                            cadena = cadena + worksheet.Cells[rowIndex, fC2].StringValue + "|";
                                            break;
                                        case "Decimal?":
                                        case "Decimal":
                                            // Convert.ToDecimal parses with the current culture,
                                            // so the decimal separator in the cells must match it.
                                            if (worksheet.Cells[rowIndex, fC2].StringValue == "")
                                            {
                                                if (dataTable.DatabaseTable.BindingSource.TheDataTable.Columns[fields[fC2]].AllowDBNull)
                                                    dr.SetField<decimal?>(fields[fC2], null);
                                                else
                                                    dr.SetField<decimal>(fields[fC2], (decimal)0);
                                            }
                                            else
                                                dr.SetField<decimal>(fields[fC2], Convert.ToDecimal(worksheet.Cells[rowIndex, fC2].StringValue));
                                            cadena = cadena + worksheet.Cells[rowIndex, fC2].StringValue + "|";
                                            break;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A conversion failure abandons the whole row: an existing row has its
                            // pending edits cancelled, a new row is never added, and the loop
                            // moves on to the next row.
                            log.Add(gsLanguaje.GetLanguajeString("Fallo al asignar valores a los campos en el registro") + " " + cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                            results = -1;
                            if (dr.RowState != DataRowState.Detached)
                                dr.CancelEdit();
                            continue;
                        }

                        try
                        {
                            // Detached means the row came from NewRow and still has to be added.
                            // Otherwise it is the found row, and its edit is committed.
                            if (dr.RowState == DataRowState.Detached)
                            {
                                try
                                {
                                    // Adding can throw, for example a ConstraintException on a
                                    // duplicate key. That is logged as an insert failure.
                                    dataTable.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dr);
                                    if (VERBOSE)
                                        log.Add(gsLanguaje.GetLanguajeString("Registro") + " " + cadena + " " + gsLanguaje.GetLanguajeString("insertado correctamente."));
                                }
                                catch (Exception e)
                                {
                                    log.Add(gsLanguaje.GetLanguajeString("Fallo al insertar el registro") + " " + cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                                    results = -1;
                                }
                            }
                            else 
                            { 
                                try
                                {
                                    // EndEdit commits the values set since BeginEdit. A constraint
                                    // failure here is logged as a modify failure.
                                    dr.EndEdit();
                                    if (VERBOSE)
                                        log.Add(gsLanguaje.GetLanguajeString("Registro") + " " + cadena + " " + gsLanguaje.GetLanguajeString("modificado correctamente."));
                                }
                                catch (Exception e)
                                {
                                    log.Add(gsLanguaje.GetLanguajeString("Fallo al modificar el registro") + " " + cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                                    results = -1;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors outside the two inner handlers are logged and counted only
                            // when the action is not InsertModify. Under InsertModify they pass
                            // without a log entry.
                            if (DataImportAction != gsEnum.gsGenericDataImportActionEnum.InsertModify)
                            {
                                log.Add(gsLanguaje.GetLanguajeString("Fallo general al insertar o modificar el registro") + " " + cadena + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + e.Message);
                                results = -1;
                            }
                        }
                    }
                }

                xlsDocument.Close();

                // MustRefreshData runs only when results stayed 0 through the erase and every row.
                if (results != -1)
                {
                    dataTable.DatabaseTable.BindingSource.MustRefreshData();
                }
            }
            return results;
        }

        /// <summary>
        /// Reads a semicolon-delimited text file into a new DataTable through the Jet OLE DB text
        /// driver. The driver treats the folder as the database and the file as a table, and
        /// HDR=Yes takes column names from the first line. Returns null when the file does not
        /// exist.
        /// </summary>
        public static DataTable ParseCSV(string path)
        {
            if (!File.Exists(path))
                return null;

            // The full path is split because the connection string needs the folder and the query
            // needs the bare file name.
            string full = Path.GetFullPath(path);
            string file = Path.GetFileName(full);
            string dir = Path.GetDirectoryName(full);

            //create the "database" connection string 
            string connString = "Provider=Microsoft.Jet.OLEDB.4.0;"
              + "Data Source=\"" + dir + "\\\";"
              + "Extended Properties=\"text;HDR=Yes;FMT=Delimited(;)\"";

            //create the database query 
            string query = "SELECT * FROM [" + file + "]";

            //create a DataTable to hold the query results 
            DataTable dTable = new DataTable();

            //create an OleDbDataAdapter to execute the query 
            System.Data.OleDb.OleDbDataAdapter dAdapter
                = new System.Data.OleDb.OleDbDataAdapter(query, connString);

            // On InvalidOperationException the table is returned as it stands, possibly with no
            // rows.
            try { dAdapter.Fill(dTable); }
            catch (InvalidOperationException) { /* Ignore an empty result set */ }

            dAdapter.Dispose();

            return dTable;
        }

        /// <summary>
        /// Each entry is followed by a newline, so two entries give the first entry, a newline, the
        /// second entry and a newline. An empty log gives an empty string.
        /// </summary>
        protected string ConvertLogToString()
        {
            string results = "";
            foreach (string l in log)
            {
                results = results + l + "\n";
            }
            return results;
        }

    }
}
