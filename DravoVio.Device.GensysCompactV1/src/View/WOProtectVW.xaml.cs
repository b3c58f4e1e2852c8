/*
 * Backs a water temperature and oil pressure protection page bound to an LDeviceGensysCompact. It
 * is built like the voltage page: twelve parameter names in four groups of three, a GetPrintView
 * that turns them into a printable DataTable with a heading per group, and four handlers that stop
 * each CT combo from being left with no selection. Unloading the page makes the device data
 * rebuild its engine water/oil protection output list.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for WOProtectVW.xaml
    /// </summary>
    public partial class WOProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Default 0; each holds the last non-null value its combo reported.
        /// </summary>
        private int D1_CT_MAX_WATER_TEMP_oldValue;
        private int D1_CT_MIN_OIL_PRESS_oldValue;
        private int D1_CT2_MAX_WATER_TEMP_oldValue;
        private int D1_CT2_MIN_OIL_PRESS_oldValue;
        public WOProtectVW()
        {
            InitializeComponent();
            // Subscribed once per instance, so the output list is rebuilt on every unload,
            // including repeated unloads of the same page.
            this.Unloaded += new RoutedEventHandler(WOProtectVW_Unloaded);
        }

        void WOProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // There are no null checks: a DataContext that is not an LDeviceGensysCompact, or Data
            // that is not an LDataGensysCompact, makes this throw.
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
            data.MAJEngineWaterOilProtOutputList();
        }

        /// <summary>
        /// Equals the four groups joined in order; GetPrintView reads only the groups, not this
        /// list.
        /// </summary>
        static List<string> _pageVars = new List<string>()
        {
            "D1_LV_MAX_WATER_TEMP", "D1_TM_MAX_WATER_TEMP", "D1_CT_MAX_WATER_TEMP",
            "D1_LV_MIN_OIL_PRESS", "D1_TM_MIN_OIL_PRESS", "D1_CT_MIN_OIL_PRESS",
            "D1_LV2_MAX_WATER_TEMP", "D1_TM2_MAX_WATER_TEMP", "D1_CT2_MAX_WATER_TEMP",
            "D1_LV2_MIN_OIL_PRESS", "D1_TM2_MIN_OIL_PRESS", "D1_CT2_MIN_OIL_PRESS"
        };
        public static List<string> PageVars { get { return _pageVars; } }

        static List<string> _group1 = new List<string>()
        {
            "D1_LV_MAX_WATER_TEMP", "D1_TM_MAX_WATER_TEMP", "D1_CT_MAX_WATER_TEMP"
        };
        static List<string> _group2 = new List<string>()
        {
            "D1_LV_MIN_OIL_PRESS", "D1_TM_MIN_OIL_PRESS", "D1_CT_MIN_OIL_PRESS"
        };
        static List<string> _group3 = new List<string>()
        {
            "D1_LV2_MAX_WATER_TEMP", "D1_TM2_MAX_WATER_TEMP", "D1_CT2_MAX_WATER_TEMP"
        };
        static List<string> _group4 = new List<string>()
        {
            "D1_LV2_MIN_OIL_PRESS", "D1_TM2_MIN_OIL_PRESS", "D1_CT2_MIN_OIL_PRESS"
        };
        /// <summary>
        /// Returns null for a null device. Otherwise it returns a four-column table (Name, Display,
        /// Value, Unit) with a title row and four headings, each followed by three parameter rows,
        /// which is 17 rows for the lists shown. Heading text comes from d.Lang, so it follows the
        /// device's language table.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Display", typeof(string));
            table.Columns.Add("Value", typeof(string));
            table.Columns.Add("Unit", typeof(string));

            // The title row alone carries "h" in Display; every row here supplies three of the
            // four values, so Unit stays unset.
            table.Rows.Add(d.Lang["Water temperature/oil pressure protection"].Value, "h", "");
            table.Rows.Add(d.Lang["Water temperature protection"].Value, "", "");
            foreach (string item in _group1)
            {
                // A name missing from d.Data, or one that maps to something other than an
                // LVarParameter, yields null, and the next line throws.
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            table.Rows.Add(d.Lang["Oil pressure protection"].Value, "", "");
            foreach (string item in _group2)
            {
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            table.Rows.Add(d.Lang["Water temperature protection 2"].Value, "", "");
            foreach (string item in _group3)
            {
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            table.Rows.Add(d.Lang["Oil pressure protection 2"].Value, "", "");
            foreach (string item in _group4)
            {
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return table;
        }

        /// <summary>
        /// When SelectedValue turns null, the saved value is written back and nothing is stored; a
        /// non-null value such as 3 is converted to int and saved.
        /// </summary>
        private void D1_CT_MAX_WATER_TEMP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_CT_MAX_WATER_TEMP_oldValue; return; }
            this.D1_CT_MAX_WATER_TEMP_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }

        /// <summary>
        /// Identical logic, bound to its own field.
        /// </summary>
        private void D1_CT_MIN_OIL_PRESS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_CT_MIN_OIL_PRESS_oldValue; return; }
            this.D1_CT_MIN_OIL_PRESS_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }

        private void D1_CT2_MAX_WATER_TEMP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_CT2_MAX_WATER_TEMP_oldValue; return; }
            this.D1_CT2_MAX_WATER_TEMP_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }

        private void D1_CT2_MIN_OIL_PRESS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_CT2_MIN_OIL_PRESS_oldValue; return; }
            this.D1_CT2_MIN_OIL_PRESS_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }
    }
}
