/*
 * Shows the synchronization check relay page and builds a printable table of its ten parameters
 * under one title row. PageVars returns _group1 itself, so the list callers get and the printed
 * rows come from the same list.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for synchcheckrelayvw.xaml
    /// </summary>
    public partial class SynchCheckRelayVW
    {
        private static readonly List<string> _group1 = new List<string>
        {
            "V1127",
            "V1128",
            "V1129",
            "V1432",
            "V1433",
            "V1434",
            "V1435",
            "V1150",
            "V1928",
            "V1929",
        }; 

        public static List<string> PageVars
        {
            get { return _group1; }
        }

        public SynchCheckRelayVW()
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

            // Gives three values for four columns, so the title row has "h" in Display and leaves
            // Unit at its default.
            table.Rows.Add(new object[] { d.Lang["Synchronization check relay"].Value, "h", "" });

            foreach (string s in _group1)
            {
                // Every listed name must be in d.Data as an LVarParameter, or v is null and the
                // next line throws.
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;
        }
    }
}
