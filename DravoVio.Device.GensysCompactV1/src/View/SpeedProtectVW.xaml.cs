/*
 * Backs the engine speed protection page, which has over-speed and under-speed groups in two sets,
 * each group made of LV, TM and CT variables. Four combo-box handlers keep their CT selection from
 * becoming null by restoring the last non-null value each one stored. On unload the device's data
 * object runs MAJEngineSpeedProtOutputList. Static members expose the twelve variable names and a
 * print table that lists them in four groups of three under translated sub-headers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;


namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for SpeedProtectVW.xaml
    /// </summary>
    public partial class SpeedProtectVW : LViewGensysCompact
    {

        /// <summary>
        /// Holds the last non-null SelectedValue of each of the four CT combo boxes, one field per
        /// box. Each starts at 0, which is what a null before any real choice is reset to.
        /// </summary>
        int D1_CT_OVERSPEED_ENGINE_oldValue;
        int D1_CT_UNDERSPEED_ENGINE_oldValue;


        int D1_CT2_OVERSPEED_ENGINE_oldValue;
        int D1_CT2_UNDERSPEED_ENGINE_oldValue;


        public SpeedProtectVW()
        {
            InitializeComponent();
            // Only Unloaded is hooked, and DataContext must hold an LDeviceGensysCompact when it
            // fires.
            this.Unloaded += SpeedProtectVW_Unloaded;

           

        }

        /// <summary>
        /// After the page is unloaded, calls MAJEngineSpeedProtOutputList on the LDataGensysCompact
        /// behind the device, once edits on this page are done.
        /// </summary>
        void SpeedProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact _device = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact _data = _device.Data as LDataGensysCompact;
            _data.MAJEngineSpeedProtOutputList();
        }

        /// <summary>
        /// Holds twelve variable names in four blocks of three, as one static instance shared by
        /// every page of this type.
        /// </summary>
        static List<string> _pageVars = new List<string>()
        {
            "D1_LV_OVERSPEED_ENGINE",
            "D1_TM_OVERSPEED_ENGINE",
            "D1_CT_OVERSPEED_ENGINE",

            "D1_LV_UNDERSPEED_ENGINE",
            "D1_TM_UNDERSPEED_ENGINE",
            "D1_CT_UNDERSPEED_ENGINE",

            "D1_LV2_OVERSPEED_ENGINE",
            "D1_TM2_OVERSPEED_ENGINE",
            "D1_CT2_OVERSPEED_ENGINE",

            "D1_LV2_UNDERSPEED_ENGINE",
            "D1_TM2_UNDERSPEED_ENGINE",
            "D1_CT2_UNDERSPEED_ENGINE",
        };

        /// <summary>
        /// Returns the shared list itself rather than a copy, so a caller that changes it changes
        /// what every later caller gets.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }


        /// <summary>
        /// The four _group lists split _pageVars into its four blocks, in the same order, for
        /// GetPrintView.
        /// </summary>
        static List<string> _group1 = new List<string>()
        {            
            "D1_LV_OVERSPEED_ENGINE",
            "D1_TM_OVERSPEED_ENGINE",
            "D1_CT_OVERSPEED_ENGINE",
        };

        static List<string> _group2 = new List<string>()
        {            
            "D1_LV_UNDERSPEED_ENGINE",
            "D1_TM_UNDERSPEED_ENGINE",
            "D1_CT_UNDERSPEED_ENGINE",
        };

        static List<string> _group3 = new List<string>()
        {            
            "D1_LV2_OVERSPEED_ENGINE",
            "D1_TM2_OVERSPEED_ENGINE",
            "D1_CT2_OVERSPEED_ENGINE",
        };

        static List<string> _group4 = new List<string>()
        {            
            "D1_LV2_UNDERSPEED_ENGINE",
            "D1_TM2_UNDERSPEED_ENGINE",
            "D1_CT2_UNDERSPEED_ENGINE",
        };

        /// <summary>
        /// Builds the printable table: a page header row, then for each of the four groups a
        /// translated sub-header row followed by one row per variable with its number, label,
        /// formatted value and unit label. Returns null when no device is given.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();

            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));
            
            LVarParameter v;
            // Header and sub-header rows give three values for four columns, leaving Unit at its
            // default. Only the page title puts "h" in Display.
            table.Rows.Add(new object[] { d.Lang["Speed protection"].Value, "h", "" });

            table.Rows.Add(new object[] { d.Lang["Over speed protection"].Value, "", "" });
            foreach (var item in _group1)
            {
                v = d.Data[item] as LVarParameter;
                table.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            table.Rows.Add(new object[] { d.Lang["Under speed protection"].Value, "", "" });
            foreach (var item in _group2)
            {
                v = d.Data[item] as LVarParameter;
                table.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            table.Rows.Add(new object[] { d.Lang["Over speed protection 2"].Value, "", "" });
            foreach (var item in _group3)
            {
                v = d.Data[item] as LVarParameter;
                table.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            table.Rows.Add(new object[] { d.Lang["Under speed protection 2"].Value, "", "" });
            foreach (var item in _group4)
            {
                v = d.Data[item] as LVarParameter;
                table.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }


            return table;
        }


        /// <summary>
        /// If the selection is cleared, the last stored value is written back to SelectedValue;
        /// otherwise the new value is stored as an int for next time. The other three handlers
        /// follow the same pattern, each with its own field.
        /// </summary>
        private void D1_CT_OVERSPEED_ENGINE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            // cb is used without a null check, so this handler expects to be attached only to a
            // ComboBox.
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = this.D1_CT_OVERSPEED_ENGINE_oldValue;
            }
            else
            {
                this.D1_CT_OVERSPEED_ENGINE_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void D1_CT_UNDERSPEED_ENGINE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = this.D1_CT_UNDERSPEED_ENGINE_oldValue;
            }
            else
            {
                this.D1_CT_UNDERSPEED_ENGINE_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void D1_CT2_OVERSPEED_ENGINE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = this.D1_CT2_OVERSPEED_ENGINE_oldValue;
            }
            else
            {
                this.D1_CT2_OVERSPEED_ENGINE_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void D1_CT2_UNDERSPEED_ENGINE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = this.D1_CT2_UNDERSPEED_ENGINE_oldValue;
            }
            else
            {
                this.D1_CT2_UNDERSPEED_ENGINE_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }
    }
}
