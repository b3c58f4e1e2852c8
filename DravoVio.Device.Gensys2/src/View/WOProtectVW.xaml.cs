/*
 * Code-behind for a water temperature and oil pressure protection page: it loads its XAML,
 * publishes six variable names, and GetPrintView renders the device's values as a four-column
 * string table. Rows go title, water temperature heading, _group1, oil pressure heading, _group2,
 * each variable row giving name, label, formatted value and unit label.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using DravoVio.Device.Gensys2.Define_Firmware;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour WOProtectVW.xaml
    /// </summary>
    public partial class WOProtectVW : LViewGensys2
    {
        /// <summary>
        /// Unlike _pageVars, printing starts with _group1, so the printed order is V1169 to V1171
        /// then V1166 to V1168.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "V1166", "V1167", "V1168", "V1169", "V1170", "V1171" };
        private static List<string> _group1 = new List<string> { "V1169", "V1170", "V1171" };
        private static List<string> _group2 = new List<string> { "V1166", "V1167", "V1168" };

        public WOProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // A null device yields null rather than an empty table, so callers must check before
            // binding.
            if (d == null) return null;

            DataTable PrintView = new DataTable();
            PrintView.Columns.Add("Name", System.Type.GetType("System.String"));
            PrintView.Columns.Add("Display", System.Type.GetType("System.String"));
            PrintView.Columns.Add("Value", System.Type.GetType("System.String"));
            PrintView.Columns.Add("Unit", System.Type.GetType("System.String"));

            PrintView.Rows.Add(new object[] { d.Lang["Water temperature/oil pressure protection"].Value, "h", "" });
            PrintView.Rows.Add(new object[] { d.Lang["Water temperature protection"].Value, "", "" });

            LVarParameter Var;
            foreach (string item in _group1)
            {
                Var = d.Data[item] as LVarParameter;
                // Each variable row fills all four columns; the heading rows above and below
                // supply only three values.
                PrintView.Rows.Add(new object[] { Var.Name, Var.Label, Var.ValueFormatted, Var.Unit.Label });
            }

            PrintView.Rows.Add(new object[] { d.Lang["Oil pressure protection"].Value, "", "" });

            LVarParameter Var2;
            foreach (string item in _group2)
            {
                Var2 = d.Data[item] as LVarParameter;
                PrintView.Rows.Add(new object[] { Var2.Name, Var2.Label, Var2.ValueFormatted, Var2.Unit.Label });
            }

            return PrintView;
        }
    }
}
