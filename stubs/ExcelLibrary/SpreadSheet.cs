// Stand-in for ExcelLibrary's spreadsheet model (ExcelLibrary.SpreadSheet), with the members
// that pellaVo.Data's gsGenericDataExport and gsGenericDataImport call; written from those
// callers. Save writes an .xls (BIFF8) file through NPOI's HSSF.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelLibrary.SpreadSheet
{
    public class Workbook
    {
        public readonly List<Worksheet> Worksheets = new List<Worksheet>();

        public void Save(string filename)
        {
            HSSFWorkbook xls = new HSSFWorkbook();
            foreach (Worksheet worksheet in Worksheets)
            {
                ISheet sheet = xls.CreateSheet(worksheet.Name);
                foreach (KeyValuePair<Tuple<int, int>, Cell> item in worksheet.Cells.Items)
                {
                    object value = item.Value.Value;
                    if (value == null) continue;
                    IRow row = sheet.GetRow(item.Key.Item1) ?? sheet.CreateRow(item.Key.Item1);
                    ICell cell = row.CreateCell(item.Key.Item2);
                    if (value is string) cell.SetCellValue((string)value);
                    else if (value is bool) cell.SetCellValue((bool)value);
                    else cell.SetCellValue(Convert.ToDouble(value));
                }
            }
            using (FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write))
                xls.Write(file);
        }
    }

    public class Worksheet
    {
        public string Name;
        public readonly CellCollection Cells = new CellCollection();

        public Worksheet(string name) { Name = name; }
    }

    public class CellCollection
    {
        internal readonly SortedDictionary<Tuple<int, int>, Cell> Items = new SortedDictionary<Tuple<int, int>, Cell>();
        public int LastRowIndex = -1;
        public int LastColIndex = -1;

        public Cell this[int row, int col]
        {
            get { Cell cell; return Items.TryGetValue(Tuple.Create(row, col), out cell) ? cell : new Cell(null); }
            set
            {
                Items[Tuple.Create(row, col)] = value;
                LastRowIndex = Math.Max(LastRowIndex, row);
                LastColIndex = Math.Max(LastColIndex, col);
            }
        }
    }

    public class Cell
    {
        public object Value;

        public Cell(object value) { Value = value; }

        public string StringValue { get { return Convert.ToString(Value); } }
    }
}
