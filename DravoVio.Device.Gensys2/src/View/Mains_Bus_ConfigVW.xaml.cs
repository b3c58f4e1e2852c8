/*
 * Backs a configuration page of fifteen device parameters. Besides PageVars and the print table,
 * its code-behind reacts to selection changes. A change of V1464 or V1846 re-reads the device from
 * DataContext and calls its recalculation methods. A change of V4132 shows or hides four named
 * elements according to the selected item's value. GetPrintView lists eleven parameters under one
 * heading and four under a second.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;


using DravoVio.Device.Gensys2.ViewModel;
namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for Mains_Bus_ConfigVW.xaml
    /// </summary>
    public partial class Mains_Bus_ConfigVW : LViewGensys2
    {
        /// <summary>
        /// _group1 followed by _group2 gives exactly this list: 11 + 4 = 15 ids.
        /// </summary>
        static List<string> _pageVars = new List<string>() { "V1464", "V1020", "V1021", "V1930", "V1931", "V1932", "V1016", "V4008", "V4009", "V1606", "V1620", "V1846", "V1841", "V4132", "V4133" };
        static List<string> _group1 = new List<string>() { "V1464", "V1020", "V1021", "V1930", "V1931", "V1932", "V1016", "V4008", "V4009", "V1606", "V1620" };
        static List<string> _group2 = new List<string>() { "V1846", "V1841", "V4132", "V4133" };
        public int v1148;

        public Mains_Bus_ConfigVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        static public DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable printTable = new DataTable();
            printTable.Columns.Add("Name", System.Type.GetType("System.String"));
            printTable.Columns.Add("Display", System.Type.GetType("System.String"));
            printTable.Columns.Add("Value", System.Type.GetType("System.String"));
            printTable.Columns.Add("Unit", System.Type.GetType("System.String"));

            printTable.Rows.Add(new object[] { d.Lang["Mains/bus"].Value, "h", "" });
            // The same translated text is used twice: first as the page title with "h" in Display,
            // then as the heading of the first section.
            printTable.Rows.Add(new object[] { d.Lang["Mains/bus"].Value, "", "" });
            foreach (string var in _group1)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            printTable.Rows.Add(new object[] { d.Lang["Mains electrical fault"].Value, "", "" });
            foreach (string var in _group2)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            return printTable;
        }

        /// <summary>
        /// Reassigned by each handler below. No other member here reads it.
        /// </summary>
        LDeviceGensys2 dev;
        private void SelectionChanged_V1464(object sender, SelectionChangedEventArgs e)
        {
            // DataContext must be an LDeviceGensys2 here, because the result is used without a
            // null check.
            dev = this.DataContext as LDeviceGensys2;
            // Both calls run on every selection change, in this order.
            dev.MAJ_kW_Measurements();
            dev.MAJEarthFaultProtection();
        }

        private void SelectionChanged_V1846(object sender, SelectionChangedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJMainsElectFaultMarine();
        }

        private void SelectionChanged_V4132(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // If the sender is not a ComboBox or nothing is selected, the visibility is left as it
            // was.
            if (cb == null) return;

            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;

            // Values 0, 1 and 2 collapse gl4133, gv4133, gu4133 and gs4133, so they take no layout
            // space. Any other value, for example 3, makes all four visible.
            if (item.Value == 0 || item.Value == 1 || item.Value == 2)
            {
                gl4133.Visibility = System.Windows.Visibility.Collapsed;
                gv4133.Visibility = System.Windows.Visibility.Collapsed;
                gu4133.Visibility = System.Windows.Visibility.Collapsed;
                gs4133.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                gl4133.Visibility = System.Windows.Visibility.Visible;
                gv4133.Visibility = System.Windows.Visibility.Visible;
                gu4133.Visibility = System.Windows.Visibility.Visible;
                gs4133.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
