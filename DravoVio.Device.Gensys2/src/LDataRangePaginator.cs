/*
 * Lays out a DataTable of parameter rows as WPF pages, printing only a range of pages.
 * PaginateData fixes rows per page from the page height and takes the page count from the range,
 * defaulting its end to page 30; it runs in the constructor and whenever PageSize is set. GetPage
 * maps its page index into the range, then draws each row by its Display and Name cells: filled
 * title bars, parameter lines, boxed bold headings, section frames and blank gaps. A frame opened
 * at the last title is closed around the rows drawn after it.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows;

namespace DravoVio.Device.Gensys2
{
    public class LDataRangePaginator : DocumentPaginator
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
        /// The pages to print, numbered from 1; PaginateData may set its end.
        /// </summary>
        private PageRange pageRange;

        private int pageCount = 0;

        private int rowsPerPage = 0;

        #endregion

        #region DocumentPaginator members

        public override Size PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                PaginateData();
            }
        }

        public LDataRangePaginator(DataTable dt, Typeface typeface, double fontSize, double margin, Size pageSize, PageRange pageRange, Brush brush, Pen pen)
        {
            this.dt = dt;
            this.typeface = typeface;
            this.fontSize = fontSize;
            this.margin = margin;
            this.pageSize = pageSize;
            this.pageRange = pageRange;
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
            FormattedText ft = GetFormattedText("A");

            //compute how many rows can a page hold
            rowsPerPage = (int)((pageSize.Height - margin * 3 / 2) / (1.1 * ft.Height));
            // One row is held back from the number that fit between the margins at 1.1 letter
            // heights per row.
            rowsPerPage--;

            // An end of zero becomes page 30, so a range given only a start prints up to page 30.
            if (pageRange.PageTo == 0)
                pageRange.PageTo = 30;

            // Counts pages from the range alone, not from the row count; e.g. pages 2 to 4 give 3.
            pageCount = pageRange.PageTo - pageRange.PageFrom + 1;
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

        #region DocumentPaginator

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
            FormattedText ft = GetFormattedText("A");

            double margin1 = margin;
            double margin2 = margin1 + ft.Width * 10;
            double margin3 = pageSize.Width - ft.Width * 3 - margin;
            // The unit starts half a letter right of margin3, where the right-aligned value ends.
            double margin4 = pageSize.Width - ft.Width * 2.5 - margin;

            // Offsets into the range: with pages 2 to 4 and 50 rows per page, index 0 starts at
            // row 50 and index 2 at row 150.
            int startFrom = pageNumber * rowsPerPage + (pageRange.PageFrom - 1) * rowsPerPage;
            int end = startFrom + rowsPerPage;

            DrawingVisual visual = new DrawingVisual();
            Point start = new Point(margin, margin);

            //ouverture du dessin
            DrawingContext context = visual.RenderOpen();

            // Bold face of the print font, for title and heading names.
            Typeface typeface1 = new Typeface(typeface.FontFamily, System.Windows.FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

            // Each page starts three quarters of a margin from the top; the later start.Y !=
            // margin*3/4 tests use this to skip gaps and frames while nothing is drawn yet.
            start.Y = margin * 3 / 4;
            double yAvantTitre = start.Y;

            for (int i = startFrom; i < end; ++i)
            {
                // The second test skips every row on pages whose index passes pageCount, since end
                // > (PageTo+1)*rowsPerPage reduces to pageNumber > PageTo - PageFrom + 1.
                if (i > (dt.Rows.Count) - 1 || end > ((pageRange.PageTo + 1) * rowsPerPage))
                    break;

                // title
                if (dt.Rows[i]["Display"].ToString() == "h")
                {
                    // Remembers where this title starts, so the next section frame reaches up to
                    // it.
                    yAvantTitre = start.Y;
                    // The title bar is filled with the brush, 1.2 letter heights tall, spanning
                    // the width between the frame margins.
                    context.DrawRectangle(brush, null, new Rect(margin * 3 / 4, start.Y, pageSize.Width - margin * 3 / 2, 1.2 * ft.Height));
                    start.X = margin1;
                    ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), typeface1);
                    ft.TextAlignment = TextAlignment.Justify;
                    context.DrawText(ft, start);
                    start.Y += 1.2 * ft.Height;
                }

                // text
                if (dt.Rows[i]["Display"].ToString() != "" && dt.Rows[i]["Display"].ToString() != "h")
                {
                    // Any Display text other than h makes a parameter line: name, Display text,
                    // right-aligned value ending at margin3, and unit.
                    start.X = margin1;
                    ft = GetFormattedText(dt.Rows[i]["Name"].ToString());
                    context.DrawText(ft, start);

                    ft = GetFormattedText(dt.Rows[i]["Display"].ToString());
                    start.X = margin2;
                    context.DrawText(ft, start);

                    string displayValue = dt.Rows[i]["Value"].ToString();
                    ft = GetFormattedText(displayValue);
                    start.X = margin3;
                    ft.TextAlignment = TextAlignment.Right;
                    context.DrawText(ft, start);

                    start.X = margin4;
                    ft = GetFormattedText(dt.Rows[i]["Unit"].ToString());
                    context.DrawText(ft, start);
                    // Parameter lines advance 1.1 letter heights, the factor PaginateData used.
                    start.Y += 11 * ft.Height / 10;
                }

                // values
                if (dt.Rows[i]["Display"].ToString() == "" && dt.Rows[i]["Name"].ToString() != "" && dt.Rows[i]["Name"].ToString() != "s")
                {
                    // A row with empty Display and a Name neither empty nor s is a bold heading
                    // with an unfilled pen box around it.
                    start.X = margin1;
                    ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), typeface1);
                    context.DrawText(ft, start);

                    context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, start.Y, pageSize.Width - margin * 3 / 2, 1.2 * ft.Height));

                    start.Y += 1.2 * ft.Height;
                }

                // exit rectangle

                if (dt.Rows[i]["Name"].ToString() == "s" && start.Y != margin * 3 / 4)
                {
                    // A row named s closes the section: the frame runs from the last title, or the
                    // page top, down to the current Y.
                    context.DrawRectangle(null, pen, new Rect(margin * 3 / 4, yAvantTitre, pageSize.Width - margin * 3 / 2, start.Y - yAvantTitre));

                    // ft holds whatever text was drawn last, so the gap size follows that text's
                    // height.
                    start.Y += 11 * ft.Height / 10;
                }

                // exit line else
                if (dt.Rows[i]["Name"].ToString() == "" && start.Y != margin * 3 / 4)
                    start.Y += 11 * ft.Height / 10;

            }

            // The open section is closed unconditionally on the last two pages of the range,
            // otherwise only when the page's last row has a Name.
            if (pageNumber < (pageCount - 2))
            {
                // we should not draw the last line if the last title is on it
                if (end - 1 >= dt.Rows.Count || dt.Rows[end - 1]["Name"].ToString() != "")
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
