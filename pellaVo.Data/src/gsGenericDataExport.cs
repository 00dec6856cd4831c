/*
 * Exports a table to a spreadsheet file at Filename: one worksheet named after TableName, a
 * caption row, then one row per record, with binary (Byte[]) columns left out. DoAction opens
 * TableName through GenericDataConnection and, if that works, builds and saves the workbook.
 * DoInternalTableAction does the same from a DataTable the caller already has. ProcessInfo and
 * WriteFileLines form a separate text path: ProcessInfo fills dataExportLines with
 * semicolon-joined lines, and WriteFileLines writes them out. Each step adds a localized message
 * to log, which LogString returns as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using ExcelLibrary.BinaryFileFormat;
using ExcelLibrary.SpreadSheet;

namespace pellaVo.Data
{
    /// <summary>
    /// Clase para Exportar una tabla
    /// </summary>
    public class gsGenericDataExportLine
    {
        public List<String> values;

        private String cadena;

        public String Cadena
        {
            get
            {
                // Rebuilt from values on every read, so values added after an earlier read are
                // included; the cadena field holds only the latest result.
                cadena = GetColumnsConcat();
                return cadena;
            }
        }

        /// <summary>
        /// Puts a semicolon before every value except the first and adds no quoting. For example,
        /// "a", null and "3" give "a;;3", because appending a null string adds nothing; an empty
        /// list gives an empty string.
        /// </summary>
        private String GetColumnsConcat()
        {
            String lstring = "";

            for (int i = 0; i < values.Count; i++)
            {
                if (i != 0)
                {
                    lstring = lstring + ";";
                }
                lstring = lstring + values[i];
            }
            return lstring;
        }

        public gsGenericDataExportLine()
        {
            values = new List<string>();
        }
    }
    public class gsGenericDataExport
    {
        /// <summary>
        /// ProcessInfo fills this list through AddLine and WriteFileLines writes it in order.
        /// Nothing here clears it, so lines from an earlier run stay in it.
        /// </summary>
        List<gsGenericDataExportLine> dataExportLines;
        string[] fields;

        /// <summary>
        /// Set by OpenTable and read by ProcessInfoXLS, ProcessInfo and CloseTable, so OpenTable
        /// must run before any of those.
        /// </summary>
        gsGenericDataTable dataTable;

        string filename;

        /// <summary>
        /// Nombre del archivo
        /// </summary>
        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        gsGenericDataConnection genericDataConnection;

        /// <summary>
        /// Conexion en el formato de Conexiones Genericas
        /// </summary>
        public gsGenericDataConnection GenericDataConnection
        {
            get { return genericDataConnection; }
            set { genericDataConnection = value; }
        }

        string tableName;
        /// <summary>
        /// Nombre de la tabla que se va a exportar
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        List<String> log;
        public List<String> Log
        {
            get { return log; }
        }

        public String LogString
        {
            get { return ConvertLogToString(); }
        }



        public gsGenericDataExport()
        {
            dataExportLines = new List<gsGenericDataExportLine>();

            log = new List<string>();

        }

        /// <summary>
        /// Añadir línea al archivo a exportar
        /// </summary>
        /// <returns>Línea añadida</returns>
        private gsGenericDataExportLine AddLine()
        {
            gsGenericDataExportLine gExportLine = new gsGenericDataExportLine();
            dataExportLines.Add(gExportLine);
            return gExportLine;
        }

        /// <summary>
        /// Ejecución de la acción
        /// </summary>
        /// <returns>El resultado de la acción</returns>
        public int DoAction()
        {
            // Returns -1 when the table cannot be opened, and then no file is written. Otherwise
            // it returns 0 whatever ProcessInfoXLS returns; an exception while building or saving
            // the workbook is not caught here.
            int ret = -1;
            if (OpenTable() != -1)
            {
                ProcessInfoXLS();
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// Skips OpenTable and the connection and builds the workbook straight from DT. TableName
        /// still names the worksheet and Filename the output file, so both must be set first.
        /// </summary>
        public int DoInternalTableAction(DataTable DT)
        {
            return ProcessInfoXLSInternalTable(DT);            
        }


        /// <summary>
        /// Escribe las lineas en el archivo
        /// </summary>
        /// <returns>El resultado de la accion</returns>
        private int WriteFileLines()
        {
            StreamWriter newwriter;
            int lCont;
            int ret;
            try
            {
                // The existing file is deleted before writing. A failure in the delete or in any
                // write goes to the catch, which logs the exception message and returns -1.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                newwriter = new StreamWriter(filename, false, System.Text.Encoding.UTF8, 512);

                for (lCont = 0; lCont < dataExportLines.Count; lCont++)
                {
                    newwriter.WriteLine(dataExportLines[lCont].Cadena);
                }
                newwriter.Close();
                // The total counts every line written; a header line plus 10 record lines from
                // ProcessInfo reports 11.
                log.Add(gsLanguaje.GetLanguajeString("Archivo") + " " + filename + " " + gsLanguaje.GetLanguajeString("escrito correctamente") + ". " + gsLanguaje.GetLanguajeString("Total") + ": " + dataExportLines.Count.ToString() + " " + gsLanguaje.GetLanguajeString("lineas") + ".");
                ret = 0;
            }
            catch (Exception ex)
            {
                log.Add(gsLanguaje.GetLanguajeString("No se ha podido escribir el Archivo") + " " + filename + ". " + gsLanguaje.GetLanguajeString("Error") + ": " + ex.Message);
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Abrir Tabla
        /// </summary>
        private int OpenTable()
        {
            // Creates a new gsGenericDataTable on every call, replacing any earlier one. The code
            // from OpenDatabaseTable is passed back unchanged, with -1 treated and logged as
            // failure.
            dataTable = new gsGenericDataTable(GenericDataConnection);
            // TableName goes into the SQL text as it is, e.g. "articles" gives "SELECT * FROM
            // articles".
            dataTable.Query = "SELECT * FROM " + TableName;
            int ret = dataTable.OpenDatabaseTable();
            if (ret == -1)
            {
                log.Add(gsLanguaje.GetLanguajeString("Fallo al abrir la tabla") + " " + TableName);
            }
            else
            {
                log.Add(gsLanguaje.GetLanguajeString("Tabla") + " " + TableName + " " + gsLanguaje.GetLanguajeString("abierta correctamente."));
            }
            return ret;
        }

        /// <summary>
        /// Cerrar Tabla
        /// </summary>
        private void CloseTable()
        {
            dataTable.CloseDatabaseTable();
        }

        /// <summary>
        /// Procesa la información de la tabla
        /// </summary>
        private int ProcessInfoXLS()
        {
            Workbook xFile = new Workbook();
            Worksheet newSheet = new Worksheet(TableName);
            int currentColumn = 0;
            int currentRow = 0;
            int i;
            string fieldIgnoredByte;
            // Byte[] columns get no header cell and no data cell, so the columns after them shift
            // left. With Id, Photo (Byte[]) and Name, Id goes to column 0 and Name to column 1.
            for (i = 0; i < dataTable.BindingSource.FieldCount; i++)
            {
                fieldIgnoredByte = dataTable.BindingSource.TheDataTable.Columns[i].DataType.Name;
                if (fieldIgnoredByte != "Byte[]")
                {
                    newSheet.Cells[currentRow, currentColumn] = new Cell(dataTable.BindingSource.TheDataTable.Columns[i].Caption);
                    currentColumn++;
                }
            }
            currentRow++;

            int ret = 0;
            // oldPos holds the position from before each MoveNext. If MoveNext leaves Position
            // unchanged, the loop below stops, so it ends even if Position never reaches Count.
            int oldPos = 9999;
            dataTable.BindingSource.MoveFirst();



            while (dataTable.BindingSource.Position < dataTable.BindingSource.Count)
            {
                currentColumn = 0;

                // String, Int32 and Decimal columns are typed explicitly; any other non-binary type
                // is written as its raw value so every value stays under its caption.
                for (int j = 0; j < dataTable.BindingSource.FieldCount; j++)
                {
                    string formatName = dataTable.BindingSource.TheDataTable.Columns[j].DataType.Name;
                    switch (formatName)
                    {
                        case "String":
                            string newString = dataTable.BindingSource.Current.Field<string>(j);
                            newSheet.Cells[currentRow, currentColumn] = new Cell(newString);
                            currentColumn++;
                            break;
                        case "Int32?":
                        case "Int32":
                            // Read as nullable so a null database value becomes an empty cell
                            // instead of throwing. The column counter still advances, keeping
                            // later values under their captions; the Decimal case below works the
                            // same way.
                            Int32? newInt32 = dataTable.BindingSource.Current.Field<Int32?>(j);
                            if (newInt32 != null)
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(newInt32.Value);
                            }
                            else
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(null);
                            }
                            currentColumn++;
                            break;
                        case "Decimal?":
                        case "Decimal":
                            decimal? newDecimal = dataTable.BindingSource.Current.Field<decimal?>(j);
                            if (newDecimal != null)
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(newDecimal.Value);
                            }
                            else
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(null);
                            }
                            currentColumn++;
                            break;

                        default:
                            if (formatName != "Byte[]")
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(dataTable.BindingSource.Current.Field<object>(j));
                                currentColumn++;
                            }
                            break;
                    }
                }
                currentRow++;
                oldPos = dataTable.BindingSource.Position;
                dataTable.BindingSource.MoveNext();
                if (oldPos == dataTable.BindingSource.Position) break;
            }

            // The sheet is added only after all rows are filled, then the whole workbook is saved
            // to Filename in one call.
            xFile.Worksheets.Add(newSheet);
            xFile.Save(filename);


            return ret;
        }



        /// <summary>
        /// Same layout as ProcessInfoXLS, but it walks DT.Rows with foreach, so there is no
        /// position handling. Rows are written in DT's order, and ret is never changed from 0.
        /// </summary>
        private int ProcessInfoXLSInternalTable(DataTable DT)
        {
            Workbook xFile = new Workbook();
            Worksheet newSheet = new Worksheet(TableName);
            int currentColumn = 0;
            int currentRow = 0;
            int i;
            string fieldIgnoredByte;

            for (i = 0; i < DT.Columns.Count; i++)
            {
                fieldIgnoredByte = DT.Columns[i].DataType.Name;

                if (fieldIgnoredByte != "Byte[]")
                {
                    newSheet.Cells[currentRow, currentColumn] = new Cell(DT.Columns[i].Caption);
                    currentColumn++;
                }
            }
            currentRow++;

            int ret = 0;


            foreach (DataRow row in DT.Rows)
            {
                currentColumn = 0;

                for (int j = 0; j < DT.Columns.Count; j++)
                {
                    string formatName = DT.Columns[j].DataType.Name;
                    switch (formatName)
                    {
                        case "String":
                            string newString = row.Field<string>(j);

                            newSheet.Cells[currentRow, currentColumn] = new Cell(newString);
                            currentColumn++;
                            break;
                        case "Int32?":
                        case "Int32":

                            Int32? newInt32 = row.Field<Int32?>(j);

                            if (newInt32 != null)
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(newInt32.Value);
                            }
                            else
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(null);
                            }
                            currentColumn++;
                            break;
                        case "Decimal?":
                        case "Decimal":

                            decimal? newDecimal = row.Field<decimal?>(j);

                            if (newDecimal != null)
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(newDecimal.Value);
                            }
                            else
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(null);
                            }
                            currentColumn++;
                            break;

                        default:
                            if (formatName != "Byte[]")
                            {
                                newSheet.Cells[currentRow, currentColumn] = new Cell(row.Field<object>(j));
                                currentColumn++;
                            }
                            break;
                    }
                }

                currentRow++;

            }

            xFile.Worksheets.Add(newSheet);
            xFile.Save(filename);

            log.Add(gsLanguaje.GetLanguajeString("Tabla") + " " + TableName + " " + gsLanguaje.GetLanguajeString("abierta correctamente."));

            return ret;
        }

        /// <summary>
        /// Builds the text lines for WriteFileLines. The header line uses FieldName for each
        /// non-binary column, not Caption, and the records follow, starting from the first.
        /// </summary>
        private int ProcessInfo()
        {

            int ret = 0;
            int oldPos = 9999;
            dataTable.BindingSource.MoveFirst();

            gsGenericDataExportLine exportLine = AddLine();
            for (int i = 0; i < dataTable.BindingSource.FieldCount; i++)
            {
                string fieldIgnoredByte = dataTable.BindingSource.TheDataTable.Columns[i].DataType.Name;
                if (fieldIgnoredByte != "Byte[]")
                {
                    exportLine.values.Add(dataTable.BindingSource.FieldName(i));
                }
            }


            while (dataTable.BindingSource.Position < dataTable.BindingSource.Count)
            {
                exportLine = AddLine();

                for (int i = 0; i < dataTable.BindingSource.FieldCount; i++)
                {
                    string formatName = dataTable.BindingSource.TheDataTable.Columns[i].DataType.Name;
                    switch (formatName)
                    {
                        case "String":
                            string newString = dataTable.BindingSource.Current.Field<string>(i);
                            if (newString != null)
                            {
                                // Double quotes inside the text become single quotes before the
                                // value is wrapped in double quotes, so He said "hi" becomes "He
                                // said 'hi'". A null string stays null and leaves an empty field
                                // between the semicolons.
                                newString = "\"" + newString.Replace('"', '\'') + "\"";
                            }
                            exportLine.values.Add(newString);
                            break;
                        case "Int32?":
                        case "Int32":
                            Int32? newInt32 = dataTable.BindingSource.Current.Field<Int32?>(i);
                            if (newInt32 != null)
                            {
                                exportLine.values.Add(Convert.ToString(newInt32.Value));
                            }
                            else
                            {
                                exportLine.values.Add("");
                            }
                            break;
                        case "Decimal?":
                        case "Decimal":
                            decimal? newDecimal = dataTable.BindingSource.Current.Field<decimal?>(i);
                            if (newDecimal != null)
                            {
                                // Convert.ToString uses the current culture, so 1.5 can come out
                                // as "1,5"; the semicolon separator keeps that value in a single
                                // field.
                                exportLine.values.Add(Convert.ToString(newDecimal.Value));
                            }
                            else
                            {
                                exportLine.values.Add("");
                            }
                            break;

                    }
                }
                // The same end-of-data guard as in ProcessInfoXLS: the loop stops once MoveNext no
                // longer changes Position.
                oldPos = dataTable.BindingSource.Position;
                dataTable.BindingSource.MoveNext();
                if (oldPos == dataTable.BindingSource.Position) break;
            }
            return ret;
        }

        /// <summary>
        /// Convertir Log a String para verlo en un TextControl
        /// </summary>
        /// <returns>String con el Log</returns>
        protected String ConvertLogToString()
        {
            String lstring = "";
            // Every entry is followed by a newline, including the last, so "A" and "B" give
            // "A\nB\n" and an empty log gives an empty string.
            foreach (String s in log)
            {
                lstring = lstring + s + "\n";
            }
            return lstring;
        }
    }
}
