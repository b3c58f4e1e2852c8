/*
 * Builds the language settings page, whose only device variable is D1_LOCAL_LANGUAGE. GetPrintView
 * turns that page into a printable string table with a title row, a sub-heading row and one row
 * per page variable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DravoVio.Widget;


namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for BackLightLangVW.xaml
    /// </summary>
    public partial class BackLightLangVW : LViewGensysCompact
    {
        #region pageVar
        /// <summary>
        /// Each get returns a new one-item list, so a caller that changes it does not affect later
        /// calls.
        /// </summary>
        public static List<string> PageVars
        {
            get { return new List<string>() { "D1_LOCAL_LANGUAGE" }; }
        }
        #endregion

        public BackLightLangVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when there is no device. Otherwise it builds four string columns: Name,
        /// Display, Value and Unit.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The title row holds the localized section name in Name and "h" in Display; Unit is
            // left unset.
            tbl.Rows.Add(new object[] { d.Lang["Language settings"].Value, "h", "" });
            tbl.Rows.Add(new object[] { d.Lang["Language settings"].Value, "", "", "" });

            foreach (string s in PageVars)
            {
                // Each page variable name must resolve in d.Data to an LVarParameter, because its
                // fields are read straight away.
                LVarParameter var = d.Data[s] as LVarParameter;
                tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            return tbl;
        }
    }
}
