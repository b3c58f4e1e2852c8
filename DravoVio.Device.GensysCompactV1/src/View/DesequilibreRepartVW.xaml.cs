/*
 * Shows the device's uneven kW and kVAR load-sharing settings and builds a printable table of
 * them. GetPrintView lists the two groups of three parameters under title rows, and does so only
 * for devices that report IsPrime. When the page unloads, it calls
 * MAJUnevenLoadSharingProtOutputList on the device data. The two control combos restore their last
 * non-null selection whenever it becomes null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1;
using System.Data;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for DesequilibreRepartVW.xaml
    /// </summary>
    public partial class DesequilibreRepartVW : LViewGensysCompact
    {
        /// <summary>
        /// All six variables; _group1 and _group2 split the same names between the kW and kVAR
        /// sections of the print table.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
                                                {   "D1_UNEVEN_KW_THRESHOLD",
                                                    "D1_UNEVEN_KW_DELAY",
                                                    "D1_UNEVEN_KW_CTRL",
                                                    "D1_UNEVEN_KVAR_THRESHOLD",
                                                    "D1_UNEVEN_KVAR_DELAY",
                                                    "D1_UNEVEN_KVAR_CTRL"
                                                 };
        private static List<string> _group1 = new List<string>()
                                                {   "D1_UNEVEN_KW_THRESHOLD",
                                                    "D1_UNEVEN_KW_DELAY",
                                                    "D1_UNEVEN_KW_CTRL"
                                                };
        private static List<string> _group2 = new List<string>()
                                                {   "D1_UNEVEN_KVAR_THRESHOLD",
                                                    "D1_UNEVEN_KVAR_DELAY",
                                                    "D1_UNEVEN_KVAR_CTRL"
                                                };

        /// <summary>
        /// Last non-null value of each control combo, 0 until a selection is made.
        /// </summary>
        private int D1_UNEVEN_KW_CTRL_oldValue;
        private int D1_UNEVEN_KVAR_CTRL_oldValue;


        public DesequilibreRepartVW()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(DesequilibreRepartVW_Unloaded);
        }
        
        /// <summary>
        /// Expects DataContext to be a device whose Data is LDataGensysCompact; it runs each time
        /// the page leaves the visual tree.
        /// </summary>
        private void DesequilibreRepartVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact device = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
            data.MAJUnevenLoadSharingProtOutputList();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Returns null for no device or a device without IsPrime. Otherwise it returns a
        /// four-column string table with nine rows: a page title row with "h" in Display, then, for
        /// each group, a title row followed by one row per parameter.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;
            if (!d.IsPrime)
                return null;

            DataTable tab = new DataTable();
            tab.Columns.Add("Name", Type.GetType("System.String"));
            tab.Columns.Add("Display", Type.GetType("System.String"));
            tab.Columns.Add("Value", Type.GetType("System.String"));
            tab.Columns.Add("Unit", Type.GetType("System.String"));

            tab.Rows.Add(new object[] { d.Lang["Uneven load sharing"].Value, "h", "", "" });

            tab.Rows.Add(new object[] { d.Lang["Uneven kW"].Value, "", "", "" });
            foreach (string varName in _group1)
            {
                LVarParameter varPara = d.Data[varName] as LVarParameter;
                // Num, Label, ValueFormatted and Unit.Label fill the four columns in order.
                tab.Rows.Add(new object[] { varPara.Num, varPara.Label, varPara.ValueFormatted, varPara.Unit.Label });
            }

            tab.Rows.Add(new object[] { d.Lang["Uneven kVAR"].Value, "", "", "" });
            foreach (string varName in _group2)
            {
                LVarParameter varPara = d.Data[varName] as LVarParameter;
                tab.Rows.Add(new object[] { varPara.Num, varPara.Label, varPara.ValueFormatted, varPara.Unit.Label });
            }

            return tab;
        }


        /// <summary>
        /// When the selection becomes null, the last stored value is put back and the method
        /// returns; otherwise the new value is remembered for the next such case.
        /// </summary>
        private void D1_UNEVEN_KW_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null)
            {
                combo.SelectedValue = D1_UNEVEN_KW_CTRL_oldValue;
                return;
            }
            D1_UNEVEN_KW_CTRL_oldValue = Convert.ToInt32(combo.SelectedValue);
        }
        private void D1_UNEVEN_KVAR_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null)
            {
                combo.SelectedValue = D1_UNEVEN_KVAR_CTRL_oldValue;
                return;
            }
            D1_UNEVEN_KVAR_CTRL_oldValue = Convert.ToInt32(combo.SelectedValue);
        }
    }
}
