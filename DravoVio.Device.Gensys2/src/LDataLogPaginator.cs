/*
 * Lays out a DataTable of log rows as printable WPF pages, each row one line with Date, Time,
 * Label, Variable and Value columns. PaginateData turns the page height, margin and the height of
 * a sample letter into rows per page and a page count. It runs in the constructor and again
 * whenever PageSize is set, so GetPage always slices rows with current figures. GetPage draws its
 * slice into a DrawingVisual and frames the drawn rows with the pen.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2
{
    public class LDataLogPaginator : DocumentPaginator
    {
        #region Variables

        private DataTable dt;

        private Typeface typeface = null;

        private double fontSize = 0;

        private double margin = 0;

        private Brush brush = null;

        private Pen pen = null;

        private Size pageSize;

        private int pageCount = 0;

        private int rowsPerPage = 0;

        #endregion

        #region DocumentPaginator

        public override Size PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                // Setting the size re-runs pagination, so PageCount and the rows per page follow
                // the new height.
                PaginateData();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dt">wp datatable</param>
        /// <param name="typeface">text typeface to utilize</param>
        /// <param name="fontSize">font size</param>
        /// <param name="margin">page margin for printing</param>
        /// <param name="pageSize">page size for printing</param>
        public LDataLogPaginator(DataTable dt, Typeface typeface, double fontSize, double margin, Size pageSize, Brush brush, Pen pen)
        {
            this.dt = dt;
            this.typeface = typeface;
            this.fontSize = fontSize;
            this.margin = margin;
            this.pageSize = pageSize;
            this.brush = brush;
            this.pen = pen;
            PaginateData();
        }
        #endregion

        /// <summary>
        /// Compute how many printing pages we need to print all data
        /// </summary>
        private void PaginateData()
        {
            // The height of one letter in the print font serves as the line height; each printed
            // row takes 1.1 of it.
            FormattedText ft = GetFormattedText("A");

            //compute how many rows can a page hold
            rowsPerPage = (int)((pageSize.Height - margin * 3 / 2) / (1.1 * ft.Height));
            // One row is held back from the fit; e.g. height 1056, margin 96 and a 16-unit letter
            // give (1056 - 144) / 17.6 = 51.8, cut to 51, then 50 rows.
            rowsPerPage--;

            // With 50 rows per page, 120 rows need Math.Ceiling(2.4) = 3 pages, the last holding
            // 20; an empty table gives zero pages.
            pageCount = (int)(Math.Ceiling((double)(dt.Rows.Count) / (double)rowsPerPage));
        }

        #region Format

        private FormattedText GetFormattedText(string text)
        {
            return GetFormattedText(text, typeface);
        }

        private FormattedText GetFormattedText(string text, Typeface typeface)
        {
            return new FormattedText(
            text,
            System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight,
            typeface,
            fontSize,
            Brushes.Black
            );
        }
        #endregion

        #region DocumentPaginator members

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            get { return pageCount; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }

        //actual method to render text handled by GetPage
        public override DocumentPage GetPage(int pageNumber)
        {
            // Letter width sets the column spacing below, so columns scale with the font.
            FormattedText ft = GetFormattedText("A");

            double margin1 = margin;
            double margin2 = margin1 + ft.Width * 10;
            double margin3 = margin2 + ft.Width * 10;
            double margin4 = margin3 + ft.Width * 20;
            // The value column's right edge: three letter widths inside the right margin.
            double margin5 = pageSize.Width - ft.Width * 3 - margin;

            // Page n covers rows n*rowsPerPage up to but not including (n+1)*rowsPerPage; with 50
            // rows, page 2 shows rows 100 to 149.
            int startFrom = pageNumber * rowsPerPage;
            int end = startFrom + rowsPerPage;

            DrawingVisual visual = new DrawingVisual();
            Point start = new Point(margin, margin);

            //ouverture du dessin
            DrawingContext context = visual.RenderOpen();

            start.Y = margin * 3 / 4;
            double yAvantTitre = start.Y;

            // A white outline the size of the whole page adds no visible ink on white paper but
            // stretches the visual's content bounds to the page.
            context.DrawRectangle(null, new Pen(Brushes.White, 1), new Rect(margin * 3 / 4, margin * 3 / 4, pageSize.Width, pageSize.Height));

            for (int i = startFrom; i < end; ++i)
            {
                // Stops early on the last page, which usually holds fewer rows than rowsPerPage.
                if (i > (dt.Rows.Count) - 1)
                    break;

                // text
                start.X = margin1;
                ft = GetFormattedText(dt.Rows[i]["Date"].ToString());
                context.DrawText(ft, start);

                ft = GetFormattedText(dt.Rows[i]["Time"].ToString());
                start.X = margin2;
                context.DrawText(ft, start);

                string displayValue = dt.Rows[i]["Label"].ToString();
                ft = GetFormattedText(displayValue);
                start.X = margin3;
                context.DrawText(ft, start);

                start.X = margin4;
                ft = GetFormattedText(dt.Rows[i]["Variable"].ToString());
                context.DrawText(ft, start);

                start.X = margin5;
                ft = GetFormattedText(dt.Rows[i]["Value"].ToString());
                // With no maximum width set, right alignment ends the text at start.X, so values
                // line up on margin5.
                ft.TextAlignment = TextAlignment.Right;
                context.DrawText(ft, start);
                // The same 1.1 line factor PaginateData used, so the rows counted per page fit the
                // height.
                start.Y += 1.1 * ft.Height;
            }

            // close the square
            context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, yAvantTitre, pageSize.Width - margin * 3 / 2, start.Y - yAvantTitre));

            //fermeture du dessin
            context.Close();

            // The frame drawn before closing runs from the first row's top to the Y after the last
            // drawn row, so a short last page gets a short frame.
            return new DocumentPage(visual);
        }
        #endregion
    }
}
