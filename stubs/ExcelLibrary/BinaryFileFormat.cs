// Stand-in for ExcelLibrary's .xls readers (ExcelLibrary.CompoundDocumentFormat.CompoundDocument,
// ExcelLibrary.BinaryFileFormat.WorkbookDecoder), with the members that pellaVo.Data's
// gsGenericDataImport calls; written from that caller, handing on to NPOI (POIFS and HSSF).
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.Util;
using ExcelLibrary.SpreadSheet;

namespace ExcelLibrary.CompoundDocumentFormat
{
    public class CompoundDocument
    {
        private POIFSFileSystem fileSystem;

        public static CompoundDocument Open(string filename)
        {
            using (FileStream file = File.OpenRead(filename))
                return new CompoundDocument { fileSystem = new POIFSFileSystem(file) };
        }

        public byte[] GetStreamData(string streamName)
        {
            using (DocumentInputStream stream = fileSystem.CreateDocumentInputStream(streamName))
                return IOUtils.ToByteArray(stream);
        }

        public void Close() { fileSystem.Close(); }
    }
}

namespace ExcelLibrary.BinaryFileFormat
{
    public static class WorkbookDecoder
    {
        public static Workbook Decode(Stream stream)
        {
            POIFSFileSystem fileSystem = new POIFSFileSystem();
            fileSystem.CreateDocument(stream, "Workbook");
            HSSFWorkbook xls = new HSSFWorkbook(fileSystem);
            Workbook workbook = new Workbook();
            for (int i = 0; i < xls.NumberOfSheets; i++)
            {
                ISheet sheet = xls.GetSheetAt(i);
                Worksheet worksheet = new Worksheet(sheet.SheetName);
                foreach (IRow row in sheet)
                    foreach (ICell cell in row)
                    {
                        if (cell.CellType == CellType.Numeric) worksheet.Cells[cell.RowIndex, cell.ColumnIndex] = new Cell(cell.NumericCellValue);
                        else if (cell.CellType == CellType.Boolean) worksheet.Cells[cell.RowIndex, cell.ColumnIndex] = new Cell(cell.BooleanCellValue);
                        else if (cell.CellType == CellType.String) worksheet.Cells[cell.RowIndex, cell.ColumnIndex] = new Cell(cell.StringCellValue);
                    }
                workbook.Worksheets.Add(worksheet);
            }
            return workbook;
        }
    }
}
