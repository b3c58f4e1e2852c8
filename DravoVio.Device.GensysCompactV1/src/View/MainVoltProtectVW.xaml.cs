/*
 * Voltage protection settings page for a mains device, with two over-voltage and two under-voltage
 * sections of three variables each. GetPrintView turns the four groups into titled sections of a
 * string table. Each unload calls MAJMainsVoltageProtOutputList on the device's data object. Four
 * combo-box handlers, one per CT variable, restore the previous selection whenever it becomes
 * null.
 */
namespace DravoVio.Device.GensysCompactV1.View {
    using DravoVio.Device.GensysCompactV1.Define;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MainVoltProtectVW : LViewGensysCompact {
        /// <summary>
        /// The twelve variables of the page, in the same order as the four groups below.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {
            "D1_BUS_LV_OVERVOLT", "D1_BUS_TM_OVERVOLT", "D1_BUS_CT_OVERVOLT",
            "D1_BUS_LV_UNDERVOLT", "D1_BUS_TM_UNDERVOLT", "D1_BUS_CT_UNDERVOLT",
            "D1_BUS_LV2_OVERVOLT", "D1_BUS_TM2_OVERVOLT", "D1_BUS_CT2_OVERVOLT",
            "D1_BUS_LV2_UNDERVOLT", "D1_BUS_TM2_UNDERVOLT", "D1_BUS_CT2_UNDERVOLT"
        };

        public static List<string> PageVars {
            get {
                // Returns the shared static list itself rather than a copy.
                return _pageVars;
            }
        }

        /// <summary>
        /// Each group becomes one printed section, with its rows in list order.
        /// </summary>
        private static List<string> _group1 = new List<string>() {
            "D1_BUS_LV_OVERVOLT", "D1_BUS_TM_OVERVOLT", "D1_BUS_CT_OVERVOLT"
        };
        
        private static List<string> _group2 = new List<string>() {
            "D1_BUS_LV_UNDERVOLT", "D1_BUS_TM_UNDERVOLT", "D1_BUS_CT_UNDERVOLT"
        };

        private static List<string> _group3 = new List<string>() {
            "D1_BUS_LV2_OVERVOLT", "D1_BUS_TM2_OVERVOLT", "D1_BUS_CT2_OVERVOLT"
        };

        private static List<string> _group4 = new List<string>() {
            "D1_BUS_LV2_UNDERVOLT", "D1_BUS_TM2_UNDERVOLT", "D1_BUS_CT2_UNDERVOLT"
        };

        public MainVoltProtectVW() {
            InitializeComponent();
            Unloaded += MainVoltProtectVW_Unloaded;
        }

        /// <summary>
        /// Expects DataContext to be a device whose Data is an LDataGensysCompact; the call happens
        /// on every unload.
        /// </summary>
        private void MainVoltProtectVW_Unloaded(object sender, RoutedEventArgs e) {
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            LDataGensysCompact dat = dev.Data as LDataGensysCompact;
            dat.MAJMainsVoltageProtOutputList();
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            // Null for no device or for a non-mains device.
            if (d == null || !d.IsMains) { return null; }

            DataTable tab = new DataTable();
            tab.Columns.Add("Name", Type.GetType("System.String"));
            tab.Columns.Add("Display", Type.GetType("System.String"));
            tab.Columns.Add("Value", Type.GetType("System.String"));
            tab.Columns.Add("Unit", Type.GetType("System.String"));
            LVarParameter vp;

            // Only the title row has "h" in Display; the four section headings below leave all
            // other columns empty.
            tab.Rows.Add(new Object[] { d.Lang["Voltage protection"].Value, "h", "", "" });

            tab.Rows.Add(new Object[] { d.Lang["Over voltage protection"].Value, "", "", "" });
            
            // Each name is looked up, and its number, label, formatted value and unit label are
            // added as one row.
            foreach (string line in _group1) {
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["Under voltage protection"].Value, "", "", "" });
            foreach (string line in _group2) {
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["Over voltage protection 2"].Value, "", "", "" });
            foreach (string line in _group3) {
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["Under voltage protection 2"].Value, "", "", "" });
            foreach (string line in _group4) {
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            return tab;
        }

        /// <summary>
        /// Each CT field holds the last non-null value of its own combo box, starting at 0, and
        /// only its own handler reads or writes it.
        /// </summary>
        private int D1_BUS_CT_OVERVOLT_oldValue = 0;

        /// <summary>
        /// Example: after picking 2 the field holds 2, and if the selection later becomes null the
        /// combo is set back to 2. A null before any pick restores 0.
        /// </summary>
        private void D1_BUS_CT_OVERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) {
                combo.SelectedValue = D1_BUS_CT_OVERVOLT_oldValue;
            } else {
                D1_BUS_CT_OVERVOLT_oldValue = Convert.ToInt32(combo.SelectedValue);
            }
        }

        private int D1_BUS_CT_UNDERVOLT_oldValue = 0;

        /// <summary>
        /// Same pattern for the under-voltage section's CT setting, tracked in its own field so the
        /// sections never share a restore value.
        /// </summary>
        private void D1_BUS_CT_UNDERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) {
                combo.SelectedValue = D1_BUS_CT_UNDERVOLT_oldValue;
            } else {
                D1_BUS_CT_UNDERVOLT_oldValue = Convert.ToInt32(combo.SelectedValue);
            }
        }

        private int D1_BUS_CT2_OVERVOLT_oldValue = 0;

        /// <summary>
        /// Same pattern for the second over-voltage section.
        /// </summary>
        private void D1_BUS_CT2_OVERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) {
                combo.SelectedValue = D1_BUS_CT2_OVERVOLT_oldValue;
            } else {
                D1_BUS_CT2_OVERVOLT_oldValue = Convert.ToInt32(combo.SelectedValue);
            }
        }

        private int D1_BUS_CT2_UNDERVOLT_oldValue = 0;

        /// <summary>
        /// Same pattern for the second under-voltage section.
        /// </summary>
        private void D1_BUS_CT2_UNDERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) {
                combo.SelectedValue = D1_BUS_CT2_UNDERVOLT_oldValue;
            } else {
                D1_BUS_CT2_UNDERVOLT_oldValue = Convert.ToInt32(combo.SelectedValue);
            }
        }
    }
}
