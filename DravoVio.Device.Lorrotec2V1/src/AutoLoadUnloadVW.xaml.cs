/*
 * Shows load-dependent start/stop settings, refreshes derived state in the device data when the
 * mode selection changes, and lists and prints the page's six variables. PageVars filters the
 * fixed name list down to the names the device's Data holds. GetPrintView walks the same names in
 * the same order and skips any entry that is not an LVarParameter.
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
    /// Interaction logic for AutoLoadUnloadVW.xaml
    /// </summary>
    public partial class AutoLoadUnloadVW : LViewLorrotec2
    {
        public AutoLoadUnloadVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each mode change and hands all the work to MAJLoadUnloadMode on the device data;
        /// no control in the view is changed here.
        /// </summary>
        private void D1_LOAD_UNLOAD_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assumes DataContext is an LDeviceLorrotec2 whose Data is an LDataLorrotec2.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            var data = dev.Data as LDataLorrotec2;
            data.MAJLoadUnloadMode();
        }

        static readonly List<string> _pageVars = new List<string>() {
                "D1_LOAD_UNLOAD_MODE",
                "D1_TPS_AVANT_LOAD",
                "D1_LV_LOAD",
                "D1_TPS_AVANT_UNLOAD",
                "D1_LV_UNLOAD",
                "D1_PRIORITY_NUMBER"
        };

        /// <summary>
        /// Holds the same names as _pageVars, in the same order; the print table reads this list.
        /// </summary>
        static readonly List<string> _group1 = new List<string>() {
                "D1_LOAD_UNLOAD_MODE",
                "D1_TPS_AVANT_LOAD",
                "D1_LV_LOAD",
                "D1_TPS_AVANT_UNLOAD",
                "D1_LV_UNLOAD",
                "D1_PRIORITY_NUMBER"
        };

        /// <summary>
        /// Keeps the fixed order and drops names whose Data lookup gives null. For example, if
        /// D1_PRIORITY_NUMBER is absent, the result has five names. A null device returns null, not
        /// an empty list.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> g = new List<string>();
            if (d == null) return null;
            foreach (string s in _pageVars)
            {
                if (d.Data[s] != null)
                {
                    g.Add(s);
                }
            }
            return g;
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            //init table
            DataTable tbView = new DataTable();
            tbView.Columns.Add("Name", System.Type.GetType("System.String"));
            tbView.Columns.Add("Display", System.Type.GetType("System.String"));
            tbView.Columns.Add("Value", System.Type.GetType("System.String"));
            tbView.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Heading rows pass four values, one per column, so Value and Unit hold empty strings
            // rather than DBNull.
            tbView.Rows.Add(new Object[] { d.Lang["Load dependant start/stop"].Value, "h", "", "" });
            tbView.Rows.Add(new Object[] { d.Lang["Load dependant start/stop"].Value, "", "", "" });

            //fill table
            foreach (string s in AutoLoadUnloadVW._group1)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                if (var == null) continue;
                tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            //return table
            return tbView;
        }
    }
}
