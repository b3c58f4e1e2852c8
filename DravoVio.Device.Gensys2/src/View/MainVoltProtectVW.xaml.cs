/*
 * Code-behind for the over/under voltage page: it publishes the six parameter names the page uses
 * and builds a printable DataTable from them. GetPrintView writes a heading row, then an "Over
 * voltage" section from _group1 and an "Under voltage" section from _group2. Each parameter
 * becomes one row of name, label, formatted value and unit label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for MainVoltProtectVW.xaml
    /// </summary>
    public partial class MainVoltProtectVW : LViewGensys2
    {
        /// <summary>
        /// PageVars returns this same list rather than a copy, so a caller that changes it changes
        /// it for every page.
        /// </summary>
        private static List<string> _pageVars = new List<string>() 
        {
            //-Under voltage
            "V1064", "V1065", "V1066", 
            //-Over voltage
            "V1067", "V1068", "V1069"
        };
        /// <summary>
        /// The print order is the reverse of _pageVars: over voltage (_group1) is printed before
        /// under voltage (_group2).
        /// </summary>
        private static List<string> _group1 = new List<string>() { "V1067", "V1068", "V1069" };
        private static List<string> _group2 = new List<string>() { "V1064", "V1065", "V1066" };

        public MainVoltProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Since d is already an LDeviceGensys2, this only catches a null argument, which
            // yields null instead of a table.
            LDeviceGensys2 dev = d as LDeviceGensys2;
            if (dev == null)
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Heading rows pass three values for four columns, so the Unit column of those rows
            // stays empty.
            dt.Rows.Add(new object[] { dev.Lang["Over/under voltage"].Value, "h", "" });
            dt.Rows.Add(new object[] { dev.Lang["Over voltage"].Value, "", "" });

            LVarParameter var;
            foreach (string item in _group1)
            {
                // If the entry is not an LVarParameter, the as cast gives null and reading its
                // members on the next line throws.
                var = d.Data[item] as LVarParameter;
                dt.Rows.Add(new object[] { var.Name, var.Label, var.ValueFormatted, var.Unit.Label });
            }
            dt.Rows.Add(new object[] { dev.Lang["Under voltage"].Value, "", "" });
            LVarParameter var2;
            foreach (string item in _group2)
            {
                var2 = d.Data[item] as LVarParameter;
                dt.Rows.Add(new object[] { var2.Name, var2.Label, var2.ValueFormatted, var2.Unit.Label });
            }
            return dt;
        }
    }
}
