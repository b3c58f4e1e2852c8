/*
 * Turns a DataTable into a WPF FlowDocument holding a bold title and one bordered table, then
 * either prints it or turns it into XPS for display. CreateFlowDocument does the layout for both
 * public methods, and only the page size differs. Print takes the size from the printer chosen in
 * the dialog, while CreateDocument uses a fixed 793 by 1122 size and writes the pages into an
 * in-memory XPS package.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// Prints the tables of the pages (GetPrintView) and of the logs: one document, the title on
    /// top, one table row per data row.
    /// </summary>
    public static class LPrinting
    {
        static readonly Color PRINT_COLOR = Color.FromRgb(198, 190, 214);

        private static FlowDocument CreateFlowDocument(DataTable dt, string title, Size page)
        {
            FlowDocument doc = new FlowDocument();
            doc.FontFamily = new FontFamily("Arial");
            doc.FontSize = 12;
            doc.PageWidth = page.Width;
            doc.PageHeight = page.Height;
            // One column as wide as the page keeps the flow document from splitting its content
            // into several columns.
            doc.PagePadding = new Thickness(48);
            doc.ColumnWidth = page.Width;
            doc.Blocks.Add(new Paragraph(new Run(title)) { FontSize = 16, FontWeight = FontWeights.Bold });

            Table table = new Table() { CellSpacing = 0, BorderBrush = new SolidColorBrush(PRINT_COLOR), BorderThickness = new Thickness(1) };
            TableRowGroup group = new TableRowGroup();
            // Only row values are written, so column names get no header row. Convert.ToString
            // gives an empty string for a null cell.
            foreach (DataRow row in dt.Rows)
            {
                TableRow tr = new TableRow();
                foreach (object cell in row.ItemArray)
                {
                    tr.Cells.Add(new TableCell(new Paragraph(new Run(Convert.ToString(cell)))));
                }
                group.Rows.Add(tr);
            }
            table.RowGroups.Add(group);
            doc.Blocks.Add(table);
            return doc;
        }

        /// <summary>
        /// Asks for the printer, then prints.
        /// </summary>
        public static void Print(DataTable dt, string title)
        {
            PrintDialog pdialog = new PrintDialog();
            // Cancelling or closing the dialog returns without printing.
            if (pdialog.ShowDialog() != true)
            {
                return;
            }
            FlowDocument doc = CreateFlowDocument(dt, title, new Size(pdialog.PrintableAreaWidth, pdialog.PrintableAreaHeight));
            pdialog.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, title);
        }

        /// <summary>
        /// The fixed (XPS) form of the document, for the preview window.
        /// </summary>
        public static IDocumentPaginatorSource CreateDocument(DataTable dt, string title)
        {
            FlowDocument doc = CreateFlowDocument(dt, title, new Size(793, 1122));
            MemoryStream stream = new MemoryStream();
            Package package = Package.Open(stream, FileMode.Create);
            // The random part makes each URI unique, since PackageStore does not accept the same
            // URI twice.
            Uri uri = new Uri("memorystream://lorrotec2print" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(uri, package);
            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Normal, uri.AbsoluteUri);
            // The writer paginates the flow document and stores the fixed pages in the package,
            // and the returned sequence reads its pages from there.
            XpsDocument.CreateXpsDocumentWriter(xpsDoc).Write(((IDocumentPaginatorSource)doc).DocumentPaginator);
            return xpsDoc.GetFixedDocumentSequence();
        }
    }
}
