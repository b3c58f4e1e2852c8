/*
 * Code-behind for a frequency protection settings view of an LDeviceGensysCompact device. It
 * exposes twelve parameter names as PageVars and prints the same names as a four-column string
 * DataTable, split into four titled sections. When the view unloads, it casts the DataContext's
 * Data to LDataGensysCompact and calls MAJGeneratorFrequencyProtOutputList. Four ComboBox handlers
 * each store the last non-null integer selection in a field and restore it whenever the selection
 * becomes null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Util;
using System.Data;
using DravoVio.Device.MasterCompact.Define;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for FreqProtectVW.xaml
    /// </summary>
    public partial class FreqProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Last non-null selections of the four CT combo boxes, each written only by its own
        /// SelectionChanged handler; all start at 0, so a null selection before any real one
        /// restores 0.
        /// </summary>
        private int D1_GEN_CT_OVERSPEED_oldValue;
        private int D1_GEN_CT_UNDERSPEED_oldValue;
        private int D1_GEN_CT2_OVERSPEED_oldValue;
        private int D1_GEN_CT2_UNDERSPEED_oldValue;


        public FreqProtectVW()
        {
            InitializeComponent();

            // Only Unloaded is hooked here; this class does nothing on Loaded.
            this.Unloaded += new RoutedEventHandler(FreqProtectVW_Unloaded);
        }

        /// <summary>
        /// Holds exactly the names of _group1 to _group4 joined in that order; keep both in step
        /// when adding a parameter, since printing reads only the groups.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_GEN_LV_OVERSPEED",
            "D1_GEN_TM_OVERSPEED",
            "D1_GEN_CT_OVERSPEED",
            "D1_GEN_LV_UNDERSPEED",
            "D1_GEN_TM_UNDERSPEED",
            "D1_GEN_CT_UNDERSPEED",
            
                "D1_GEN_LV2_OVERSPEED",
                "D1_GEN_TM2_OVERSPEED",
                "D1_GEN_CT2_OVERSPEED",
                "D1_GEN_LV2_UNDERSPEED",
                "D1_GEN_TM2_UNDERSPEED",
                "D1_GEN_CT2_UNDERSPEED"
            
        };

        /// <summary>
        /// Returns the one static list instance rather than a copy, so a caller that adds or
        /// removes names changes it for every later reader.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }           
        }

        /*******************************
         * Printing
         */
        private static List<string> _group1 = new List<string>()
        {
            "D1_GEN_LV_OVERSPEED",
            "D1_GEN_TM_OVERSPEED",
            "D1_GEN_CT_OVERSPEED"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_GEN_LV_UNDERSPEED",
            "D1_GEN_TM_UNDERSPEED",
            "D1_GEN_CT_UNDERSPEED"
        };

        private static List<string> _group3 = new List<string>()
        {
            "D1_GEN_LV2_OVERSPEED",
            "D1_GEN_TM2_OVERSPEED",
            "D1_GEN_CT2_OVERSPEED"
        };

        private static List<string> _group4 = new List<string>()
        {
            "D1_GEN_LV2_UNDERSPEED",
            "D1_GEN_TM2_UNDERSPEED",
            "D1_GEN_CT2_UNDERSPEED"
        };

        /// <summary>
        /// Returns null for a null device; otherwise builds 17 rows: one title row, then for each
        /// of the four groups a section row followed by one row per name (1 + 4 + 12). Every name
        /// must resolve through d.Data to an LVarParameter, because its Num, Label, ValueFormatted
        /// and Unit.Label are read without a null check.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // Only the title row carries h in the Display column; section rows leave Display,
            // Value and Unit empty.
            dt.Rows.Add(new object[] { d.Lang["Frequency protection"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Over frequency protection"].Value, "", "", "" });
            LVarParameter o;

            foreach (string varName in _group1)
            {
                o = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o.Num, o.Label, o.ValueFormatted, o.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Under frequency protection"].Value, "", "", "" });
            LVarParameter o2;

            foreach (string varName in _group2)
            {
                o2 = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o2.Num, o2.Label, o2.ValueFormatted, o2.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Over frequency protection 2"].Value, "", "", "" });
            LVarParameter o3;

            foreach (string varName in _group3)
            {
                o3 = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o3.Num, o3.Label, o3.ValueFormatted, o3.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Under frequency protection 2"].Value, "", "", "" });
            LVarParameter o4;

            foreach (string varName in _group4)
            {
                o4 = d.Data[varName] as LVarParameter;

                dt.Rows.Add(new object[] { o4.Num, o4.Label, o4.ValueFormatted, o4.Unit.Label });
            }

            return dt;
        }

        private void FreqProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            // Both casts are used unchecked, so this needs DataContext still to be an
            // LDeviceGensysCompact whose Data is an LDataGensysCompact when the view unloads.
            LDataGensysCompact data = dev.Data as LDataGensysCompact;
            data.MAJGeneratorFrequencyProtOutputList();
        }

        private void D1_GEN_CT_OVERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // A null SelectedValue is replaced with the stored integer and the handler returns
            // without touching the field; otherwise the value is converted to int and stored, so
            // selecting 3 and then losing the selection puts 3 back.
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_GEN_CT_OVERSPEED_oldValue;
                return;
            }
            D1_GEN_CT_OVERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null pattern, with its own field, so each combo box only ever restores
        /// its own last value.
        /// </summary>
        private void D1_GEN_CT_UNDERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_GEN_CT_UNDERSPEED_oldValue;
                return;
            }
            D1_GEN_CT_UNDERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_GEN_CT2_OVERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_GEN_CT2_OVERSPEED_oldValue;
                return;
            }
            D1_GEN_CT2_OVERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_GEN_CT2_UNDERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_GEN_CT2_UNDERSPEED_oldValue;
                return;
            }
            D1_GEN_CT2_UNDERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

    }
}
