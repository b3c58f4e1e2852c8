/*
 * Shows the local language setting and prints it as a table with a single variable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for BackLightLangVW.xaml
    /// </summary>
    public partial class BackLightLangVW : LViewLorrotec2
    {
        public BackLightLangVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            // Builds a new one-item list on each read, so every caller gets its own copy.
            get { return new List<string> { "D1_LOCAL_LANGUAGE" }; }
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // A null device yields null rather than an empty table.
            if (d == null) return null;

            //init table
            DataTable tbView = new DataTable();
            tbView.Columns.Add("Name", System.Type.GetType("System.String"));
            tbView.Columns.Add("Display", System.Type.GetType("System.String"));
            tbView.Columns.Add("Value", System.Type.GetType("System.String"));
            tbView.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The first heading row passes three values, leaving Unit as DBNull; the second row
            // fills all four columns.
            tbView.Rows.Add(new Object[] { d.Lang["Language settings"].Value, "h", "" });
            tbView.Rows.Add(new Object[] { d.Lang["Language settings"].Value, "", "", "" });

            //fill table
            foreach (string s in BackLightLangVW.PageVars)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                // If the device has no D1_LOCAL_LANGUAGE parameter, the table holds only the two
                // heading rows.
                if (var == null) continue;
                tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            //return table
            return tbView;
        }
    }
}
