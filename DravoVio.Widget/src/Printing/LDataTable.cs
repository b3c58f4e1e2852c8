using System;
using System.Data;

namespace DravoVio.Widget.Printing
{
    /// <summary>
    /// The rows of a printout, in the columns LDataPaginator lays out: Name, Display, Value, Unit.
    /// A header is a framed bold title, a sub-header a shaded bar that opens a block, and a space
    /// closes the block with a frame and leaves a gap.
    /// </summary>
    public class LDataTable : DataTable
    {
        public LDataTable()
        {
            Columns.Add("Name", typeof(string));
            Columns.Add("Display", typeof(string));
            Columns.Add("Value", typeof(string));
            Columns.Add("Unit", typeof(string));
        }

        public void AddHeader(string title)
        {
            Rows.Add(new object[] { title, "", "", "" });
        }

        public void AddSubHeader(string title)
        {
            Rows.Add(new object[] { title, "h", "", "" });
        }

        /// <summary>
        /// One parameter line: its name, label, formatted value and unit.
        /// </summary>
        public void AddRow(string name, string label, string valueFormatted, string unitLabel)
        {
            Rows.Add(new object[] { name, label, valueFormatted, unitLabel });
        }

        public void AddSpace()
        {
            Rows.Add(new object[] { "s", "", "", "" });
            Rows.Add(new object[] { "", "", "", "" });
        }
    }
}
