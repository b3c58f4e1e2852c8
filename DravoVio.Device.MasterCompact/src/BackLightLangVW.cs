/*
 * Defines the language-settings view page, whose single variable name is listed by PageVars, and a
 * GetPrintView that turns that name into a printable four-column table from the device's language
 * strings and data.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.MasterCompact.View
{
    public partial class BackLightLangVW : LViewGensysCompact
    {
        public BackLightLangVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get
            {
                // A new list is built on every get, so callers may change the returned list
                // without affecting later reads.
                return new List<string>
                {
                    "D1_LOCAL_LANGUAGE"
                };
            }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Only three values are given here, so the Unit cell takes the column default.
            dt.Rows.Add(new object[] { d.Lang["Language settings"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Language settings"].Value, "", "", "" });

            LVarParameter p;
            foreach (String name in PageVars)
            {
                p = d.Data[name] as LVarParameter;
                dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            return dt;
        }
    }
}
