/*
 * Shows the synchronization voltage page and builds a printable table: one title row, then one row
 * per name in _group1, which is also what PageVars returns.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for synchvoltagevw.xaml
    /// </summary>
    public partial class SynchVoltageVW
    {
        private static readonly List<string> _group1 = new List<string>
        {
            "V1130",
            "V1131",
            "V1132",
            "V1133",
        };

        public static List<string> PageVars
        {
            get { return _group1; }
        }

        public SynchVoltageVW()
        {
            InitializeComponent();
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            // The title row has "h" in Display and empty Value and Unit cells.
            table.Rows.Add(new object[] { d.Lang["Synchronization voltage"].Value, "h", "", "" });

            foreach (string s in _group1)
            {
                // Each of the four names must resolve in d.Data to an LVarParameter, or the next
                // line throws on null.
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;
        }
    }
}
