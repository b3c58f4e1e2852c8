/*
 * Vector jump and ROCOF protection settings page for a mains device. GetPrintView lists the five
 * settings in three titled sections. Leaving the page calls MAJMainsVectorJumpProtOutputList on
 * the device's data object. A combo-box handler keeps the D1_CT_SAUT_VECT selection from being
 * left empty.
 */
namespace DravoVio.Device.GensysCompactV1.View {
    using DravoVio.Device.GensysCompactV1.Define;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MainVectorProtectVW : LViewGensysCompact {
        private static List<string> _pageVars = new List<string>() {
            "D1_LV_SAUT_VECT", "D1_CT_SAUT_VECT",
            "D1_LV_DF_DT", "D1_CT_DF_DT",
            "D1_TM_DFDT_VECTOR"
        };

        public static List<string> PageVars {
            get {
                // Returns the shared static list itself, not a copy, so changes made by a caller
                // affect every instance.
                return _pageVars;
            }
        }

        private static List<string> _group1 = new List<string>() {
            "D1_LV_SAUT_VECT",
            "D1_CT_SAUT_VECT"
        };
        
        private static List<string> _group2 = new List<string>() {
            "D1_LV_DF_DT",
            "D1_CT_DF_DT"
        };

        private static List<string> _group3 = new List<string>() {
            "D1_TM_DFDT_VECTOR"
        };
        
        public MainVectorProtectVW() {
            InitializeComponent();
            Unloaded += MainVectorProtectVW_Unloaded;
        }

        /// <summary>
        /// Runs on every unload and expects DataContext to be a device whose Data is an
        /// LDataGensysCompact.
        /// </summary>
        private void MainVectorProtectVW_Unloaded(object sender, RoutedEventArgs e) {
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            LDataGensysCompact dat = dev.Data as LDataGensysCompact;
            dat.MAJMainsVectorJumpProtOutputList();
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            // Returns null with no device or when the device is not a mains unit, so other devices
            // get no table.
            if (d == null || !d.IsMains) { return null; }

            DataTable tab = new DataTable();
            tab.Columns.Add("Name", Type.GetType("System.String"));
            tab.Columns.Add("Display", Type.GetType("System.String"));
            tab.Columns.Add("Value", Type.GetType("System.String"));
            tab.Columns.Add("Unit", Type.GetType("System.String"));

            // The title row is marked "h" in Display. Each section heading after it has empty
            // Display, Value and Unit and is followed by one row per parameter present in d.Data.
            tab.Rows.Add(new Object[] { d.Lang["Vector jump/ROCOF(df/dt)"].Value, "h" , "", "" });

            tab.Rows.Add(new Object[] { d.Lang["Vector jump protection"].Value, "", "", "" });
            LVarParameter vp;
            foreach (string line in _group1) {
                if (d.Data[line] == null) { continue; }
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["ROCOF (df/dt) protection"].Value, "", "", "" });
            foreach (string line in _group2) {
                if (d.Data[line] == null) { continue; }
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["Initialising delay after mains paralleling"].Value, "", "", "" });
            foreach (string line in _group3) {
                if (d.Data[line] == null) { continue; }
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }
            return tab;
        }

        /// <summary>
        /// Last non-null selection, starting at 0.
        /// </summary>
        private int D1_CT_SAUT_VECT_oldValue = 0;

        /// <summary>
        /// When the selection becomes null, the combo is set back to the last recorded value;
        /// otherwise the new value is recorded. Example: choose 1 and the field becomes 1; if the
        /// selection then goes to null, the combo is set to 1 again.
        /// </summary>
        private void D1_CT_SAUT_VECT_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) {
                combo.SelectedValue = D1_CT_SAUT_VECT_oldValue;
            } else {
                D1_CT_SAUT_VECT_oldValue = Convert.ToInt32(combo.SelectedValue);
            }
        }
    }
}
