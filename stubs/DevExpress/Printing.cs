// Stand-in for the DevExpress WPF printing system (DevExpress.Wpf.Printing,
// DevExpress.Wpf.Printing.UI), with the members that pellaVo.WPF's gsEditGrid and gsEditChart
// use. A link takes the rows of a grid view as the grid shows them and makes of them a WPF
// FlowDocument table (shown and printed by the preview window), an .xls file (through NPOI) or
// a .pdf file (through PdfPig).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace DevExpress.Wpf.Printing
{
    /// <summary>
    /// A view that can be printed: its column captions first, then each row's texts.
    /// </summary>
    public interface IRootDataNodeSource
    {
        List<string[]> GetTextRows();
    }

    public class VisualDataNodeLink
    {
        IRootDataNodeSource source;
        string documentName;

        public VisualDataNodeLink(IRootDataNodeSource source, string documentName = "Document")
        {
            this.source = source;
            this.documentName = documentName;
            PrintingSystem = new FlowDocument();
        }

        /// <summary>
        /// The document that CreateDocument fills, for a preview window to show.
        /// </summary>
        public FlowDocument PrintingSystem { get; private set; }

        public void CreateDocument(bool buildPagesInBackground)
        {
            TableRowGroup group = new TableRowGroup();
            foreach (string[] cells in source.GetTextRows())
            {
                TableRow row = new TableRow();
                foreach (string cell in cells)
                    row.Cells.Add(new TableCell(new Paragraph(new Run(cell))));
                group.Rows.Add(row);
            }
            group.Rows[0].FontWeight = FontWeights.Bold;
            System.Windows.Documents.Table table = new System.Windows.Documents.Table();
            table.RowGroups.Add(group);
            PrintingSystem.Blocks.Clear();
            PrintingSystem.Blocks.Add(table);
        }

        public void ExportToXls(string fileName)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet(documentName);
            List<string[]> rows = source.GetTextRows();
            for (int r = 0; r < rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (FileStream file = File.Create(fileName))
                book.Write(file);
        }

        // One line a row, the cells in columns 100 points wide, on as many A4 landscape pages as it
        // takes, in the system's Arial (the program runs on Windows).
        public void ExportToPdf(string fileName)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            builder.DocumentInformation.Title = documentName;
            PdfDocumentBuilder.AddedFont font = builder.AddTrueTypeFont(File.ReadAllBytes(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf")));
            PdfPageBuilder page = null;
            double y = 0;
            foreach (string[] cells in source.GetTextRows())
            {
                if (page == null || y < 40)
                {
                    page = builder.AddPage(PageSize.A4, false);
                    y = page.PageSize.Height - 40;
                }
                for (int c = 0; c < cells.Length; c++)
                    page.AddText(cells[c], 9, new PdfPoint(40 + c * 100, y), font);
                y -= 14;
            }
            File.WriteAllBytes(fileName, builder.Build());
        }
    }
}

namespace DevExpress.Wpf.Printing.UI
{
    /// <summary>
    /// Shows a link's document, with a button to print it.
    /// </summary>
    public class PrintPreviewWindow : Window
    {
        FlowDocumentReader reader = new FlowDocumentReader();

        public PrintPreviewWindow()
        {
            Button print = new Button() { Content = ApplicationCommands.Print.Text, Command = ApplicationCommands.Print, CommandTarget = reader };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(print, Dock.Top);
            panel.Children.Add(print);
            panel.Children.Add(reader);
            Content = panel;
        }

        public FlowDocument PrintingSystem
        {
            get { return reader.Document; }
            set { reader.Document = value; }
        }
    }
}
