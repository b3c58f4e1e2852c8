/*
 * Holds parsed device log entries in dispatcher-bound observable lists, and prints DataTables
 * through three WPF DocumentPaginator classes. Each paginator measures the height of one 'A' line
 * to derive rows per page in PaginateData, reruns that whenever PageSize is set, and draws one
 * page per GetPage call as a DrawingVisual. LDataPaginator and LDataRangePaginator read Display,
 * Name, Value and Unit cells and choose a heading, value, title or separator layout from them.
 * LDataLogPaginator reads Date, Time, Label, Variable and State and draws every row alike.
 * LDataRangePaginator maps its zero-based page numbers onto a chosen one-based page range.
 */
using System;
using System.Linq;
using System.Windows;

using QuantumBitDesigns.Core;

using System.Data;
using DravoVio.Util;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Markup;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1
{
    /// <summary>
    /// Contains logs for Gensys Compact
    /// </summary>
    public class LLoggingGensysCompact
    {
        /// <summary>
        /// Captures date, time, label, a numeric index and a signed value, and needs the
        /// "&lt;elnetia&gt;" marker after each entry.
        /// </summary>
        public const string LOG_PATTERN = @"(\d+/\d+/\d+) (\d+:\d+:\d+) ([\w \<\/>°\.!\$%&\(\)\*\+\-,/:;]+?) (\d+)=\s*([\+\-]?\w+)\s*<elnetia>";
        /// <summary>
        /// The constructor creates all three lists, and only this class can replace them, so
        /// bindings can keep hold of the same instances.
        /// </summary>
        public ObservableList<LLog> Alarms { get; private set; }
        public ObservableList<LLog> Faults { get; private set; }
        public ObservableList<LLog> Logs { get; private set; }

        public LLoggingGensysCompact()
        {
            // Each list gets the dispatcher of the thread running this constructor, so the object
            // should be built on the thread that owns the bound UI.
            Alarms = new ObservableList<LLog>(Dispatcher.CurrentDispatcher);
            Faults = new ObservableList<LLog>(Dispatcher.CurrentDispatcher);
            Logs   = new ObservableList<LLog>(Dispatcher.CurrentDispatcher);
        }
    }

    /// <summary>
    /// Represents a log of gensys compact
    /// </summary>
    public class LLog : LPropertyChanged
    {
        private string _date;
        public string Date
        {
            get { return _date; }
            set
            {
                _date = value;
                // Every setter raises PropertyChanged with the literal property name, even when
                // the new value equals the old one; renaming a property means updating that string
                // too.
                OnPropertyChanged("Date");
            }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set
            {
                _time = value;
                OnPropertyChanged("Time");
            }
        }

        private string _label;
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        private string _variable;
        public string Variable
        {
            get { return _variable; }
            set
            {
                _variable = value;
                OnPropertyChanged("Variable");
            }
        }

        private string _state;
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public LLog()
        {
            // Every field starts as the same marker text, so an entry that is never filled shows a
            // non-null value in each column instead of an empty cell.
            Date = "__UNKNOWN__";
            Time = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Variable = "__UNKNOWN__";
            State = "__UNKNOWN__";
        }
    }

    /// <summary>
    /// Splits a DataTable into fixed-size row slices and draws each slice as one page; the table
    /// needs Display, Name, Value and Unit columns, or reading them in GetPage throws.
    /// </summary>
    public class LDataPaginator : DocumentPaginator
    {
        private DataTable dt;
        private Typeface typeface;
        private double fontSize;
        /// <summary>
        /// Used as the left text indent, and scaled by 3/4 as the top and frame offset; frames and
        /// bands span the page width minus 1.5 × margin.
        /// </summary>
        private double margin = 0;
        private Brush brush;
        private Pen pen;
        private Size pageSize;
        /// <summary>
        /// PaginateData recomputes both together, and GetPage reads them to find each page's row
        /// slice.
        /// </summary>
        int pageCount;
        int rowsPerPage;

        public override Size PageSize
        {
            get { return pageSize; }
            // Setting the size reruns pagination, so PageCount and the per-page slices match the
            // new height.
            set { pageSize = value; PaginateData(); }

        }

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


        void PaginateData()
        {
            // The line height of a single 'A' in the current typeface and size is the unit for
            // every vertical step.
            FormattedText ft = GetFormattedText("A");

            // Calcul de nb de lignes
            rowsPerPage = (int)((pageSize.Height - margin * 1.5) / (1.1 * ft.Height));

            // Ajout d'un offset pour afficher un titre de bloc au page suivante s'il ne rentre pas dans page actuel
            rowsPerPage--;
            // Example: page height 1056, margin 96 and a 16-unit line give (1056 − 144) / 17.6 =
            // 51.8, truncated to 51, minus one = 50 rows; 120 rows then need ceil(120 / 50) = 3
            // pages, and an empty table gives 0.
            pageCount = (int)Math.Ceiling((double)dt.Rows.Count / (double)rowsPerPage);
        }

        private FormattedText GetFormattedText(string text)
        {
            return GetFormattedText(text, this.typeface);
        }

        /// <summary>
        /// Text is always black and laid out left to right in the current culture; the
        /// constructor's brush only fills heading bands.
        /// </summary>
        private FormattedText GetFormattedText(string text, Typeface typeface)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
            typeface, fontSize, Brushes.Black);
        }
        /// <summary>
        /// Always reports the count as final, since PaginateData fixes it before any page is
        /// requested.
        /// </summary>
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
        public override DocumentPage GetPage(int pageNumber)
        {
            FormattedText ft = GetFormattedText("A");

            // Four column starts: Name at the left margin, Display ten 'A' widths to the right,
            // and Value and Unit near the right edge, three and two and a half widths in from it.
            double x1 = margin;
            double x2 = x1 + (ft.Width * 10);
            double x3 = pageSize.Width - (ft.Width * 3) - margin;
            double x4 = pageSize.Width - (ft.Width * 2.5) - margin;
            // Page n covers rows n × rowsPerPage up to but excluding (n + 1) × rowsPerPage; with
            // 50 rows per page, page 2 covers rows 100 to 149.
            int from = pageNumber * rowsPerPage;
            int to = from + rowsPerPage;

            DrawingVisual drawingVisual = new DrawingVisual();
            System.Windows.Point p = new Point(margin, margin);

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Typeface boldFont = new Typeface(typeface.FontFamily, FontStyles.Normal,
                                        FontWeights.Bold, FontStretches.Normal);
                // Drawing starts three quarters of the margin from the top, and y0 starts there
                // too, so a block carried over from the previous page is framed from the page top.
                p.Y = margin * (3.0 / 4);
                double y0 = p.Y;

                // A white outline one full page in size, drawn from the top-left offset; it leaves
                // no visible mark on white but extends the drawn area to the page size.
                dc.DrawRectangle(null, new Pen(Brushes.White, 1.0), new Rect(margin * (3.0 / 4), margin * (3.0 / 4), pageSize.Width, pageSize.Height));
                for (int i = from; i < to; i++)
                {
                    // Rows
                    if (i > dt.Rows.Count - 1)
                        break;

                    // Sous-titres
                    if (dt.Rows[i]["Display"].ToString() == "h")
                    {
                        y0 = p.Y;
                        dc.DrawRectangle(brush, null, new Rect(margin * (3.0 / 4), p.Y, pageSize.Width - (margin * 1.5), 1.2 * ft.Height));
                        p.X = x1;
                        ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), boldFont);
                        ft.TextAlignment = TextAlignment.Justify;
                        dc.DrawText(ft, p);
                        p.Y += 1.2 * ft.Height;
                    }

                    // Valeur
                    if (dt.Rows[i]["Display"].ToString() != "" && dt.Rows[i]["Display"].ToString() != "h" && dt.Rows[i]["Display"].ToString() != "log")
                    {
                        p.X = x1;
                        ft = GetFormattedText(dt.Rows[i]["Name"].ToString());
                        dc.DrawText(ft, p);
                        ft = GetFormattedText(dt.Rows[i]["Display"].ToString());
                        p.X = x2;
                        dc.DrawText(ft, p);
                        string nameData = dt.Rows[i]["Value"].ToString();
                        ft = GetFormattedText(nameData);
                        p.X = x3;
                        ft.TextAlignment = TextAlignment.Right;
                        dc.DrawText(ft, p);
                        p.X = x4;
                        ft = GetFormattedText(dt.Rows[i]["Unit"].ToString());
                        dc.DrawText(ft, p);
                        p.Y += (1.1) * ft.Height;
                    }

                    // Cadre affiche
                    if (dt.Rows[i]["Display"].ToString() == "" && dt.Rows[i]["Name"].ToString() != "" && dt.Rows[i]["Name"].ToString() != "s")
                    {
                        p.X = x1;
                        ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), boldFont);
                        dc.DrawText(ft, p);
                        dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), p.Y, pageSize.Width - (margin * 1.5), 1.2 * ft.Height));
                        p.Y += 1.2 * ft.Height;
                    }

                    // Separation
                    if (dt.Rows[i]["Name"].ToString() == "s" && p.Y != margin * (3.0 / 4))
                    {
                        dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
                        // ft still holds whichever text was drawn last, so the gap height follows
                        // that line's height.
                        p.Y += (1.1) * ft.Height;
                    }

                    // Separation (ligne unie)
                    if (dt.Rows[i]["Name"].ToString() == "" && p.Y != margin * (3.0 / 4))
                    {
                        p.Y += (1.1) * ft.Height;
                    }
                }

                // Attache into cell for each page
                if (pageNumber < pageCount - 1)
                {
                    // to − 1 is the last row of this page's slice; on a non-last page it lies
                    // within the table, because every page before the last is full.
                    if (dt.Rows[to - 1]["Name"].ToString() != "")
                    {
                        dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
                    }
                }
                else   // Last page
                {
                    dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
                }
            }
            return new DocumentPage(drawingVisual);
        }
    }

    /// <summary>
    /// Uses the same layout as LDataPaginator but prints only the pages of a one-based PageRange,
    /// counting the page numbers passed to GetPage from the start of that range.
    /// </summary>
    public class LDataRangePaginator : DocumentPaginator
    {
        private DataTable dt;
        private Typeface typeface;
        private double fontSize;
        private double margin = 0;
        private Brush brush;
        private Pen pen;
        private Size pageSize;
        /// <summary>
        /// PageRange is a struct, so this field is a copy, and changes made to it in PaginateData
        /// do not reach the caller's value.
        /// </summary>
        private System.Windows.Controls.PageRange pageRange;

        int pageCount;
        int rowsPerPage;

        public override Size PageSize
        {
            get { return pageSize; }
            set { pageSize = value; PaginateData(); }

        }

        public LDataRangePaginator(DataTable dt, Typeface typeface, double fontSize, double margin, Size pageSize, System.Windows.Controls.PageRange pageRange, Brush brush, Pen pen)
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


        void PaginateData()
        {
            FormattedText ft = GetFormattedText("A");

            // Calcul de nb de lignes
            rowsPerPage = (int)((pageSize.Height - margin * 1.5) / (1.1 * ft.Height));

            // Ajout d'un offset pour afficher un titre de bloc au page suivante s'il ne rentre pas dans page actuel
            rowsPerPage--;

            // A PageTo of 0 is treated as page 30, so an unset end prints up to thirty pages.
            if (this.pageRange.PageTo == 0)
            {
                this.pageRange.PageTo = 30;
            }
            // Example: PageFrom 3 and PageTo 5 give 3 pages, and PageFrom 1 with PageTo 0 gives
            // 30; the count does not depend on how many rows the table holds.
            pageCount = pageRange.PageTo - pageRange.PageFrom + 1;
        }

        private FormattedText GetFormattedText(string text)
        {
            return GetFormattedText(text, this.typeface);
        }

        private FormattedText GetFormattedText(string text, Typeface typeface)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
            typeface, fontSize, Brushes.Black);
        }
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
        public override DocumentPage GetPage(int pageNumber)
        {
            FormattedText ft = GetFormattedText("A");

            double x1 = margin;
            double x2 = x1 + (ft.Width * 10);
            double x3 = pageSize.Width - (ft.Width * 3) - margin;
            double x4 = pageSize.Width - (ft.Width * 2.5) - margin;
            // Shifts the slice by PageFrom − 1 whole pages: with 50 rows per page and PageFrom 3,
            // GetPage(0) draws rows 100 to 149 and GetPage(2) draws rows 200 to 249.
            int from = (pageNumber * rowsPerPage) + ((pageRange.PageFrom - 1) * rowsPerPage);
            int to = from + rowsPerPage;


            DrawingVisual drawingVisual = new DrawingVisual();

            System.Windows.Point p = new Point(margin, margin);


            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Typeface boldFont = new Typeface(typeface.FontFamily, FontStyles.Normal,
                                        FontWeights.Bold, FontStretches.Normal);

                p.Y = margin * (3.0 / 4);
                double y0 = p.Y;

                for (int i = from; i < to; i++)
                {
                    // Stops at the table end, and draws no rows at all when the slice ends past
                    // (PageTo + 1) pages of rows; with PageTo 5 and 50 rows per page that limit is
                    // row 300.
                    if (i > dt.Rows.Count - 1 || to > (this.pageRange.PageTo + 1) * rowsPerPage)
                        break;

                    // Sous-titres
                    if (dt.Rows[i]["Display"].ToString() == "h")
                    {
                        y0 = p.Y;
                        dc.DrawRectangle(brush, null, new Rect(margin * (3.0 / 4), p.Y, pageSize.Width - (margin * 1.5), 1.2 * ft.Height));
                        p.X = x1;
                        ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), boldFont);
                        ft.TextAlignment = TextAlignment.Justify;
                        dc.DrawText(ft, p);
                        p.Y += 1.2 * ft.Height;
                    }

                    // Valeur
                    if (dt.Rows[i]["Display"].ToString() != "" && dt.Rows[i]["Display"].ToString() != "h")
                    {
                        p.X = x1;
                        ft = GetFormattedText(dt.Rows[i]["Name"].ToString());
                        dc.DrawText(ft, p);
                        ft = GetFormattedText(dt.Rows[i]["Display"].ToString());
                        p.X = x2;
                        dc.DrawText(ft, p);
                        string nameData = dt.Rows[i]["Value"].ToString();
                        ft = GetFormattedText(nameData);
                        p.X = x3;
                        ft.TextAlignment = TextAlignment.Right;
                        dc.DrawText(ft, p);
                        p.X = x4;
                        ft = GetFormattedText(dt.Rows[i]["Unit"].ToString());
                        dc.DrawText(ft, p);
                        p.Y += (1.1) * ft.Height;
                    }

                    // Cadre affiche
                    if (dt.Rows[i]["Display"].ToString() == "" && dt.Rows[i]["Name"].ToString() != "" && dt.Rows[i]["Name"].ToString() != "s")
                    {
                        p.X = x1;
                        ft = GetFormattedText(dt.Rows[i]["Name"].ToString(), boldFont);
                        dc.DrawText(ft, p);
                        dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), p.Y, pageSize.Width - (margin * 1.5), 1.2 * ft.Height));
                        p.Y += 1.2 * ft.Height;
                    }

                    // Separation
                    if (dt.Rows[i]["Name"].ToString() == "s" && p.Y != margin * (3.0 / 4))
                    {
                        dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
                        p.Y += (1.1) * ft.Height;
                    }

                    // Separation (ligne unie)
                    if (dt.Rows[i]["Name"].ToString() == "" && p.Y != margin * (3.0 / 4))
                    {
                        p.Y += (1.1) * ft.Height;
                    }

                }
                // The closing frame rule follows the page count and the table end.
                if (pageNumber < pageCount - 1 && to <= dt.Rows.Count)
                {
                    // A page whose slice reaches past the table end falls to the else branch and
                    // is always framed, which also keeps to − 1 inside the table here.
                    if (dt.Rows[to - 1]["Name"].ToString() != "")
                    {
                        dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
                    }
                }
                else   // Last page
                {
                    dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
                }
            }

            return new DocumentPage(drawingVisual);
        }
    }

    /// <summary>
    /// Prints log rows from a table with Date, Time, Label, Variable and State columns, one text
    /// line per row with no headings or separators, and frames all rows of a page in one rectangle.
    /// </summary>
    public class LDataLogPaginator : DocumentPaginator
    {
        private DataTable dt;
        private Typeface typeface;
        private double fontSize;
        private double margin = 0;
        private Brush brush;
        private Pen pen;
        private Size pageSize;
        int pageCount;
        int rowsPerPage;

        public override Size PageSize
        {
            get { return pageSize; }
            set { pageSize = value; PaginateData(); }

        }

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


        void PaginateData()
        {
            FormattedText ft = GetFormattedText("A");

            rowsPerPage = (int)((pageSize.Height - margin * 1.5) / (1.1 * ft.Height));
            rowsPerPage--;
            // Uses the same row count as the other paginators: the available height over 1.1
            // lines, minus one spare row.
            pageCount = (int)Math.Ceiling((double)dt.Rows.Count / (double)rowsPerPage);
        }

        private FormattedText GetFormattedText(string text)
        {
            return GetFormattedText(text, this.typeface);
        }

        private FormattedText GetFormattedText(string text, Typeface typeface)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
            typeface, fontSize, Brushes.Black);
        }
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
        public override DocumentPage GetPage(int pageNumber)
        {
            FormattedText ft = GetFormattedText("A");

            // Columns: Date at the margin, Time 10 'A' widths later, Label 10 more, Variable 20
            // more, and State right-aligned three widths in from the right edge.
            double x1 = margin;
            double x2 = x1 + (ft.Width * 10);
            double x3 = x2 + (ft.Width * 10);
            double x4 = x3 + (ft.Width * 20);
            double x5 = pageSize.Width - (ft.Width * 3) - margin;
            int from = pageNumber * rowsPerPage;
            int to = from + rowsPerPage;

            DrawingVisual drawingVisual = new DrawingVisual();
            System.Windows.Point p = new Point(margin, margin);

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Typeface boldFont = new Typeface(typeface.FontFamily, FontStyles.Normal,
                                        FontWeights.Bold, FontStretches.Normal);

                p.Y = margin * (3.0 / 4);
                double y0 = p.Y;

                // The same page-sized white outline as in LDataPaginator.
                dc.DrawRectangle(null, new Pen(Brushes.White, 1.0), new Rect(margin * (3.0 / 4), margin * (3.0 / 4), pageSize.Width, pageSize.Height));
                for (int i = from; i < to; i++)
                {
                    // Rows
                    if (i > dt.Rows.Count - 1)
                        break;


                    // Valeur
                    p.X = x1;
                    ft = GetFormattedText(dt.Rows[i]["Date"].ToString());
                    dc.DrawText(ft, p);
                    ft = GetFormattedText(dt.Rows[i]["Time"].ToString());
                    p.X = x2;
                    dc.DrawText(ft, p);
                    string nameData = dt.Rows[i]["Label"].ToString();
                    ft = GetFormattedText(nameData);
                    p.X = x3;
                    dc.DrawText(ft, p);
                    p.X = x4;
                    ft = GetFormattedText(dt.Rows[i]["Variable"].ToString());
                    dc.DrawText(ft, p);
                    p.X = x5;
                    ft = GetFormattedText(dt.Rows[i]["State"].ToString());
                    ft.TextAlignment = TextAlignment.Right;
                    dc.DrawText(ft, p);
                    // 11/10 is the same 1.1-line step the other paginators use.
                    p.Y += (11.0 / 10) * ft.Height;
                }
                // Attache into cell for each page
                dc.DrawRectangle(null, this.pen, new Rect(margin * (3.0 / 4), y0, pageSize.Width - (margin * 1.5), p.Y - y0));
            }
            return new DocumentPage(drawingVisual);
        }
    }
}
