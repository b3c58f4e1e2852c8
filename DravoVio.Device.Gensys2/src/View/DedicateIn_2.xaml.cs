/*
 * Code-behind for a page that shows four fixed device variables and builds a printable table of
 * them. The same static name list is exposed through PageVars and walked by GetPrintView, which
 * copies each variable's name, label, formatted value and unit label into a four-column string
 * table under a translated heading row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    public partial class DedicateInVW : LViewGensys2
    {
        private static List<string> _pageVars = new List<string> { "V1453", "V1454", "V1455", "V1990" };

        // Interface propreties of page
        public static List<string> PageVars { get { return _pageVars; } }

        // Interface functions of page
        public DedicateInVW()
        {
            InitializeComponent();
        }
        public static System.Data.DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Without a device there is nothing to look up, so callers get null rather than an
            // empty table.
            if (d == null) return null;
            var dt = new System.Data.DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));
            // Only three values are given, so the Unit cell of this heading row stays empty.
            dt.Rows.Add(d.Lang["Dedicated inputs"].Value, "h", "");
            foreach(var p in _pageVars)
            {
                var vp = d.Data[p] as LVarParameter;
                dt.Rows.Add(vp.Name, vp.Label, vp.ValueFormatted, vp.Unit.Label);
            }
            return dt;
        }
    }
}
