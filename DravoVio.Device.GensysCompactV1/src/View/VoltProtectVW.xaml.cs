/*
 * Backs a voltage protection page bound to an LDeviceGensysCompact. Twelve parameter names in four
 * groups of three describe the page, and GetPrintView reads those parameters from the device and
 * lays them out as a printable DataTable with one heading per group. Four combo handlers keep the
 * last non-null selection of each CT combo and put it back when the selection becomes null. When
 * the page unloads, it asks the device data to rebuild its generator voltage protection output
 * list.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for VoltProtectVW.xaml
    /// </summary>
    public partial class VoltProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Each starts at 0 and holds the last non-null value of its CT combo, which is used to
        /// restore that combo.
        /// </summary>
        private int D1_GEN_CT_OVERVOLT_oldValue;
        private int D1_GEN_CT_UNDERVOLT_oldValue;
        private int D1_GEN_CT2_OVERVOLT_oldValue;
        private int D1_GEN_CT2_UNDERVOLT_oldValue;
        public VoltProtectVW()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(VoltProtectVW_Unloaded);
        }

        /// <summary>
        /// DataContext must be an LDeviceGensysCompact whose Data is an LDataGensysCompact;
        /// otherwise the as-casts give null and the next member access throws.
        /// </summary>
        void VoltProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = device.Data as LDataGensysCompact;
            data.MAJGeneratorVoltageProtOutputList();
        }

        /// <summary>
        /// Union of the four groups, in the same order; a name added here reaches the printout only
        /// if it is also put in a group.
        /// </summary>
        static List<string> _pageVars = new List<string>()
        {
            "D1_GEN_LV_OVERVOLT", "D1_GEN_TM_OVERVOLT", "D1_GEN_CT_OVERVOLT",
            "D1_GEN_LV_UNDERVOLT", "D1_GEN_TM_UNDERVOLT", "D1_GEN_CT_UNDERVOLT",
            "D1_GEN_LV2_OVERVOLT", "D1_GEN_TM2_OVERVOLT", "D1_GEN_CT2_OVERVOLT",
            "D1_GEN_LV2_UNDERVOLT", "D1_GEN_TM2_UNDERVOLT", "D1_GEN_CT2_UNDERVOLT"
        };
        public static List<string> PageVars { get { return _pageVars; } }

        static List<string> _group1 = new List<string>()
        {
            "D1_GEN_LV_OVERVOLT", "D1_GEN_TM_OVERVOLT", "D1_GEN_CT_OVERVOLT"
        };
        static List<string> _group2 = new List<string>()
        {
            "D1_GEN_LV_UNDERVOLT", "D1_GEN_TM_UNDERVOLT", "D1_GEN_CT_UNDERVOLT"
        };
        static List<string> _group3 = new List<string>()
        {
            "D1_GEN_LV2_OVERVOLT", "D1_GEN_TM2_OVERVOLT", "D1_GEN_CT2_OVERVOLT"
        };
        static List<string> _group4 = new List<string>()
        {
            "D1_GEN_LV2_UNDERVOLT", "D1_GEN_TM2_UNDERVOLT", "D1_GEN_CT2_UNDERVOLT"
        };
        /// <summary>
        /// A null device gives null. Otherwise the columns are Name, Display, Value and Unit, and
        /// the rows are a title, then for each group a heading and one row per parameter (Num,
        /// Label, formatted value, unit label): 1 + 4 × (1 + 3) = 17 rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Display", typeof(string));
            table.Columns.Add("Value", typeof(string));
            table.Columns.Add("Unit", typeof(string));

            // Only the title row has "h" in Display, while headings leave it empty; three values
            // fill the first three columns and leave Unit unset.
            table.Rows.Add(d.Lang["Voltage protection"].Value, "h", "");
            table.Rows.Add(d.Lang["Over voltage protection"].Value, "", "");
            foreach (string item in _group1)
            {
                // Each name must map to an LVarParameter in d.Data, or var is null and reading Num
                // throws.
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            table.Rows.Add(d.Lang["Under voltage protection"].Value, "", "");
            foreach (string item in _group2)
            {
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            table.Rows.Add(d.Lang["Over voltage protection 2"].Value, "", "");
            foreach (string item in _group3)
            {
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            table.Rows.Add(d.Lang["Under voltage protection 2"].Value, "", "");
            foreach (string item in _group4)
            {
                LVarParameter var = d.Data[item] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return table;
        }

        /// <summary>
        /// A null selection is undone by restoring the stored value and returning; any other value
        /// is converted to int and stored, so choosing 2 stores 2 for the next restore.
        /// </summary>
        private void D1_GEN_CT_OVERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_GEN_CT_OVERVOLT_oldValue; return; }
            this.D1_GEN_CT_OVERVOLT_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }

        /// <summary>
        /// Same restore-or-record logic; each handler uses only its own field.
        /// </summary>
        private void D1_GEN_CT_UNDERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_GEN_CT_UNDERVOLT_oldValue; return; }
            this.D1_GEN_CT_UNDERVOLT_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }

        private void D1_GEN_CT2_OVERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_GEN_CT2_OVERVOLT_oldValue; return; }
            this.D1_GEN_CT2_OVERVOLT_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }

        private void D1_GEN_CT2_UNDERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.SelectedValue == null) { combo.SelectedValue = this.D1_GEN_CT2_UNDERVOLT_oldValue; return; }
            this.D1_GEN_CT2_UNDERVOLT_oldValue = System.Convert.ToInt32(combo.SelectedValue);
        }
    }
}
