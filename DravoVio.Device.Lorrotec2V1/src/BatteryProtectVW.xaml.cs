/*
 * Shows battery voltage protection settings in four blocks of three variables each, and prints
 * them as a table split the same way. A change in the protection selection asks the device data to
 * recompute through MAJOutputFunctionsProtections. PageVars keeps those of the twelve page names
 * that the device's Data holds. GetPrintView writes a titled block for each of the four group
 * lists.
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
    /// Interaction logic for BatteryProtectVW.xaml
    /// </summary>
    public partial class BatteryProtectVW : LViewLorrotec2
    {
        public BatteryProtectVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On each selection change, the recomputation is left to the device data; no control in
        /// the view is touched directly.
        /// </summary>
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            var data = dev.Data as LDataLorrotec2;
            data.MAJOutputFunctionsProtections();
        }

        static readonly List<string> _pageVars = new List<string>() {
                "D1_LV_MAX_VBATT",
                "D1_TM_MAX_VBATT",
                "D1_CT_MAX_VBATT",
                "D1_LV_MIN_VBATT",
                "D1_TM_MIN_VBATT",
                "D1_CT_MIN_VBATT",
                "D1_LV2_MAX_VBATT",
                "D1_TM2_MAX_VBATT",
                "D1_CT2_MAX_VBATT",
                "D1_LV2_MIN_VBATT",
                "D1_TM2_MIN_VBATT",
                "D1_CT2_MIN_VBATT"
        };

        /// <summary>
        /// Each group is one print block of three names that share a threshold suffix; together the
        /// four groups list exactly the names in _pageVars.
        /// </summary>
        static readonly List<string> _group1 = new List<string>() {
                "D1_LV_MAX_VBATT",
                "D1_TM_MAX_VBATT",
                "D1_CT_MAX_VBATT"
        };
        static readonly List<string> _group2 = new List<string>() {
                "D1_LV_MIN_VBATT",
                "D1_TM_MIN_VBATT",
                "D1_CT_MIN_VBATT"
        };
        static readonly List<string> _group3 = new List<string>() {
                "D1_LV2_MAX_VBATT",
                "D1_TM2_MAX_VBATT",
                "D1_CT2_MAX_VBATT"
        };
        static readonly List<string> _group4 = new List<string>() {
                "D1_LV2_MIN_VBATT",
                "D1_TM2_MIN_VBATT",
                "D1_CT2_MIN_VBATT"
        };

        /// <summary>
        /// Keeps _pageVars order and drops names the device lacks. For example, a device without
        /// any of the D1_*2_* names yields six names. A null device gives null.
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

            // Heading rows pass three values, so Unit stays DBNull. The first row carries the "h"
            // marker, and the others are block titles.
            tbView.Rows.Add(new Object[] { d.Lang["Battery protection"].Value, "h", "" });
            tbView.Rows.Add(new Object[] { d.Lang["Maximum battery voltage protection"].Value, "", "" });

             //fill table
            foreach (string s in BatteryProtectVW._group1)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                // Missing or non-LVarParameter entries are skipped, but the block title above is
                // still printed, so an empty block shows only its heading.
                if (var == null) continue;
                tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            // Block titles are added between the loops so that each group's rows follow their own
            // title; reordering these steps would mix the blocks.
            tbView.Rows.Add(new Object[] { d.Lang["Minimum battery voltage protection"].Value, "", "" });

            //fill table
            foreach (string s in BatteryProtectVW._group2)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                if (var == null) continue;
                tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            tbView.Rows.Add(new Object[] { d.Lang["Maximum battery voltage 2 protection"].Value, "", "" });

            //fill table
            foreach (string s in BatteryProtectVW._group3)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                if (var == null) continue;
                tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            tbView.Rows.Add(new Object[] { d.Lang["Minimum battery voltage 2 protection"].Value, "", "" });

            //fill table
            foreach (string s in BatteryProtectVW._group4)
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
