/*
 * Builds the battery protection page, which has four groups of three variables: maximum and
 * minimum battery voltage, plus a second maximum and minimum pair. GetPrintView prints each group
 * under its own localized sub-heading, in the order group 1 to group 4. Four combo box handlers
 * keep the last non-null selection of each CT variable, and put it back if the selection is
 * cleared. When the page unloads, the device data is told to refresh its engine battery protection
 * output list.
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
    /// Interaction logic for BatteryProtectVW.xaml
    /// </summary>
    public partial class BatteryProtectVW : LViewGensysCompact
    {
        #region pageVar
        /// <summary>
        /// These are the four groups joined in print order. PageVars hands out this same static
        /// list, so any change a caller makes to it is seen by every later caller.
        /// </summary>
        static List<string> _pageVars = new List<string>()
        {   
            "D1_LV_MAX_VBATT","D1_TM_MAX_VBATT","D1_CT_MAX_VBATT",
            "D1_LV_MIN_VBATT","D1_TM_MIN_VBATT","D1_CT_MIN_VBATT",
            
            "D1_LV2_MAX_VBATT","D1_TM2_MAX_VBATT","D1_CT2_MAX_VBATT",
            "D1_LV2_MIN_VBATT","D1_TM2_MIN_VBATT","D1_CT2_MIN_VBATT"
        };
        
        /// <summary>
        /// The groups are kept apart only so the print view can put a sub-heading before each set
        /// of three.
        /// </summary>
        static List<string> _group1 = new List<string>()
        {   
            "D1_LV_MAX_VBATT","D1_TM_MAX_VBATT","D1_CT_MAX_VBATT",
        };
        static List<string> _group2 = new List<string>()
        {   
            "D1_LV_MIN_VBATT","D1_TM_MIN_VBATT","D1_CT_MIN_VBATT",
        };

        static List<string> _group3 = new List<string>()
        {   
            "D1_LV2_MAX_VBATT","D1_TM2_MAX_VBATT","D1_CT2_MAX_VBATT"
        };
        static List<string> _group4 = new List<string>()
        {   
            "D1_LV2_MIN_VBATT","D1_TM2_MIN_VBATT","D1_CT2_MIN_VBATT"
        };

        public static List<string> PageVars
        {
            get{ return _pageVars;  }
        }
        #endregion

        public BatteryProtectVW()
        {
            InitializeComponent();
            // The Unloaded subscription runs the output list refresh each time the view leaves the
            // visual tree.
            this.Unloaded += new RoutedEventHandler(BatteryProtectVW_Unloaded);
        }

        /// <summary>
        /// DataContext must be an LDeviceGensysCompact whose Data is an LDataGensysCompact, because
        /// both casts are used without a null check.
        /// </summary>
        void BatteryProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = d.Data as LDataGensysCompact;
            data.MAJEngineBatteryProtOutputList();
        }

        #region Print View
        /// <summary>
        /// Returns null for a null device. Otherwise it gives a title row, then for each group a
        /// sub-heading row followed by one row per variable (Num, Label, formatted value, unit
        /// label). That makes 1 + 4 × 4 = 17 rows in all.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));

            tbl.Rows.Add(new object[] { d.Lang["Battery protection"].Value, "h", "" });
            tbl.Rows.Add(new object[] { d.Lang["Maximum battery voltage protection"].Value, "", "" });

            foreach (string s in _group1)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            tbl.Rows.Add(new object[] { d.Lang["Minimum battery voltage protection"].Value, "", "" });

            foreach (string s in _group2)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            tbl.Rows.Add(new object[] { d.Lang["Maximum battery voltage 2 protection"].Value, "", "" });

            foreach (string s in _group3)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            tbl.Rows.Add(new object[] { d.Lang["Minimum battery voltage 2 protection"].Value, "", "" });

            foreach (string s in _group4)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                tbl.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            return tbl;
        }

        #endregion
        /// <summary>
        /// These hold the last non-null value chosen in each CT combo box. They start at 0 until a
        /// selection is made.
        /// </summary>
        int D1_CT_MAX_VBATT_oldValue;
        int D1_CT_MIN_VBATT_oldValue;
        int D1_CT2_MAX_VBATT_oldValue;
        int D1_CT2_MIN_VBATT_oldValue;
        
        /// <summary>
        /// If SelectedValue becomes null, the stored value is written back and the method returns.
        /// For example, with 2 stored, a cleared selection is set to 2 again. Otherwise the new
        /// value is converted to int and stored, so it must be convertible.
        /// </summary>
        private void D1_CT_MAX_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_CT_MAX_VBATT_oldValue;
                return;
            }
            D1_CT_MAX_VBATT_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }

        /// <summary>
        /// This handler follows the same restore-or-remember pattern, for D1_CT_MIN_VBATT.
        /// </summary>
        private void D1_CT_MIN_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_CT_MIN_VBATT_oldValue;
                return;
            }
            D1_CT_MIN_VBATT_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }

        /// <summary>
        /// This handler follows the same restore-or-remember pattern, for D1_CT2_MAX_VBATT.
        /// </summary>
        private void D1_CT2_MAX_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_CT2_MAX_VBATT_oldValue;
                return;
            }
            D1_CT2_MAX_VBATT_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }

        /// <summary>
        /// This handler follows the same restore-or-remember pattern, for D1_CT2_MIN_VBATT.
        /// </summary>
        private void D1_CT2_MIN_VBATT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.SelectedValue == null)
            {
                comboBox.SelectedValue = D1_CT2_MIN_VBATT_oldValue;
                return;
            }
            D1_CT2_MIN_VBATT_oldValue = Convert.ToInt32(comboBox.SelectedValue);
        }
    }
}
