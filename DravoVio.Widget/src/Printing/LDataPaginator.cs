/*
 * Lays out a DataTable of parameter rows as WPF pages, with an optional page range. PaginateData
 * derives rows per page and the full page count from the page height and a sample letter, in the
 * constructor and whenever PageSize is set. PageCount and GetPage narrow to PageRange when its
 * start is above zero, GetPage turning its 0-based index into an absolute page. Each row is drawn
 * by its Display and Name cells as a filled title bar, a parameter line, a boxed bold heading, a
 * section frame or a blank gap, with open sections framed at page end.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows;

namespace DravoVio.Widget.Printing
{
    public class LDataPaginator : DocumentPaginator
    {
        #region Variables

        private DataTable dt;

        private Typeface typeface = null;

        private double fontSize = 0;

        private double margin = 0;

        private Brush brush = null;

        private Pen pen = null;

        private Size pageSize;

        /// <summary>
        /// Pages needed for the whole table, before any range is applied.
        /// </summary>
        private int pageCount = 0;

        private int rowsPerPage = 0;

        private PageRange pageRange;

        #endregion

        #region DocumentPaginator

        public override Size PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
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
        public LDataPaginator(DataTable dt, Typeface typeface, double fontSize, double margin, Size pageSize, Brush brush, Pen pen)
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

        /// <summary>
        /// Prints an LDataTable with the look the device printouts share: Arial 14, a one-inch
        /// margin, lilac title bars and frames.
        /// </summary>
        public LDataPaginator(LDataTable data, Size pageSize)
            : this(data, new Typeface("Arial"), 14, 96, pageSize, new SolidColorBrush(Color.FromRgb(198, 190, 214)), null)
        {
            // Made after the chained constructor has stored the brush, so frames share the title
            // bars' brush instance, 3 units wide.
            pen = new Pen(brush, 3);
        }

        /// <summary>
        /// The pages to print, numbered from 1 as in the print dialog. Left unset, every page is
        /// printed.
        /// </summary>
        public PageRange PageRange
        {
            get { return pageRange; }
            set { pageRange = value; }
        }
        #endregion

        /// <summary>
        /// Compute how many printing pages we need to print all data
        /// </summary>
        private void PaginateData()
        {
            FormattedText ft = GetFormattedText("A");

            //compute how many rows can a page hold
            rowsPerPage = (int)((pageSize.Height - margin * 3 / 2) / (1.1 * ft.Height));
            // One row is held back from the fit; e.g. height 1056, margin 96 and a 16-unit letter
            // give 912 / 17.6 = 51.8, cut to 51, then 50.
            rowsPerPage--;

            // E.g. 120 rows at 50 per page give Math.Ceiling(2.4) = 3 pages.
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
            get
            {
                // A start of zero or less means no range, so the full count is reported.
                if (pageRange.PageFrom <= 0)
                    return pageCount;
                // Clamps the range to real pages: with 5 pages, 2 to 3 gives 2, 4 to 9 gives
                // min(9,5) - 4 + 1 = 2, and 7 to 9 gives 0.
                return Math.Max(0, Math.Min(pageRange.PageTo, pageCount) - pageRange.PageFrom + 1);
            }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }

        //actual method to render text handled by GetPage
        public override DocumentPage GetPage(int pageNumber)
        {
            // Within a page range, page 0 is the range's first page.
            if (pageRange.PageFrom > 0)
                pageNumber += pageRange.PageFrom - 1;

            // Letter width sets the column spacing, so columns scale with the font.
            FormattedText ft = GetFormattedText("A");

            double margin1 = margin;
            double margin2 = margin1 + ft.Width * 10;
            // margin3 is where right-aligned values end; the unit at margin4 starts half a letter
            // to its right.
            double margin3 = pageSize.Width - ft.Width * 3 - margin;
            double margin4 = pageSize.Width - ft.Width * 2.5 - margin;

            // pageNumber is now absolute: with range 2 to 3 and 50 rows per page, index 0 draws
            // rows 50 to 99.
            int startFrom = pageNumber * rowsPerPage;
            int end = startFrom + rowsPerPage;

            DrawingVisual visual = new DrawingVisual();
            Point start = new Point(margin, margin);

            //ouverture du dessin
            DrawingContext context = visual.RenderOpen();

            Typeface typeface1 = new Typeface(typeface.FontFamily, System.Windows.FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

            // Each page starts three quarters of a margin down; the later start.Y != margin*3/4
            // tests skip gaps and frames while nothing has been drawn.
            start.Y = margin * 3 / 4;
            double yAvantTitre = start.Y;

            // A white outline the size of the page adds no visible ink on white paper but
            // stretches the visual's content bounds to the whole page.
            context.DrawRectangle(null, new Pen(Brushes.White, 1), new Rect(margin * 3 / 4, margin * 3 / 4, pageSize.Width, pageSize.Height));

            for (int i = startFrom; i < end; ++i)
            {
                if (i > (dt.Rows.Count) - 1)
                    break;

                // title
                if (dt.Rows[i]["Display"].ToString() == "h")
                {
                    // Marks where the current section begins, so its frame reaches up to this
                    // title.
                    yAvantTitre = start.Y;
                    context.DrawRectangle(brush, null, new Rect(margin * 3 / 4, start.Y, pageSize.Width - margin * 3 / 2, 1.2 * ft.Height));
                    start.X = margin1;
                    ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), typeface1);
                    ft.TextAlignment = TextAlignment.Justify;
                    context.DrawText(ft, start);
                    start.Y += 1.2 * ft.Height;
                }

                // text
                if (dt.Rows[i]["Display"].ToString() != "" && dt.Rows[i]["Display"].ToString() != "h" && dt.Rows[i]["Display"].ToString() != "log")
                {
                    start.X = margin1;
                    ft = GetFormattedText(dt.Rows[i]["Name"].ToString());
                    context.DrawText(ft, start);

                    ft = GetFormattedText(dt.Rows[i]["Display"].ToString());
                    start.X = margin2;
                    context.DrawText(ft, start);

                    string displayValue = dt.Rows[i]["Value"].ToString();
                    ft = GetFormattedText(displayValue);
                    start.X = margin3;
                    // With no maximum width, right alignment makes the value end at margin3.
                    ft.TextAlignment = TextAlignment.Right;
                    context.DrawText(ft, start);

                    start.X = margin4;
                    ft = GetFormattedText(dt.Rows[i]["Unit"].ToString());
                    context.DrawText(ft, start);
                    start.Y += 11 * ft.Height / 10;
                }

                // values
                if (dt.Rows[i]["Display"].ToString() == "" && dt.Rows[i]["Name"].ToString() != "" && dt.Rows[i]["Name"].ToString() != "s")
                {
                    start.X = margin1;
                    ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), typeface1);
                    context.DrawText(ft, start);

                    // The heading gets its own pen box, 1.2 letter heights tall.
                    context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, start.Y, pageSize.Width - margin * 3 / 2, 1.2 * ft.Height));

                    start.Y += 1.2 * ft.Height;
                }

                // exit rectangle
                if (dt.Rows[i]["Name"].ToString() == "s" && start.Y != margin * 3 / 4)
                {
                    // Closes the section frame from the last title, or the page top, down to the
                    // current Y.
                    context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, yAvantTitre, pageSize.Width - margin * 3 / 2, start.Y - yAvantTitre));

                    // ft is the last text drawn, so the gap follows its height.
                    start.Y += 11 * ft.Height / 10;
                }

                // exit line else
                if (dt.Rows[i]["Name"].ToString() == "" && start.Y != margin * 3 / 4)
                    start.Y += 11 * ft.Height / 10;

            }

            // pageCount is a ceiling, so before the document's last page row end-1 always exists;
            // the frame then depends on that row's Name.
            if (pageNumber < pageCount - 1)
            {
                // we should not draw the last line if the last title is on it
                if (dt.Rows[end - 1]["Name"].ToString() != "")
                    context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, yAvantTitre, pageSize.Width - margin * 3 / 2, start.Y - yAvantTitre));
            }
            else
            {
                // close the square
                context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, yAvantTitre, pageSize.Width - margin * 3 / 2, start.Y - yAvantTitre));
            }

            //fermeture du dessin
            context.Close();

            return new DocumentPage(visual);
        }
        #endregion
    }
}
