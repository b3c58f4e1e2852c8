/*
 * Backs the bus over-voltage and under-voltage protection view of an LDeviceLorrotec2 and exposes
 * its parameter keys to other code. Any selection change in the protection combo boxes makes the
 * device data recompute output functions through MAJOutputFunctionsProtections. The static
 * _pageVars list is the four three-key groups in order; PageVars filters it against the device's
 * Data, and GetPrintView prints each group under its own heading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MainVoltProtectVW.xaml
    /// </summary>
    public partial class MainVoltProtectVW : LViewLorrotec2
    {
        public MainVoltProtectVW() 
        {
            this.InitializeComponent();
        }

        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler is shared by all four combo boxes. It assumes DataContext is an
            // LDeviceLorrotec2 whose Data is an LDataLorrotec2; otherwise a null dereference follows.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 dat = (dev.Data as LDataLorrotec2);
            dat.MAJOutputFunctionsProtections();
        }

        /// <summary>
        /// Holds _group1 to _group4 concatenated in that order; a key added to a group must also be
        /// added here, or PageVars will not report it.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_BUS_LV_OVERVOLT",
            "D1_BUS_TM_OVERVOLT",
            "D1_BUS_CT_OVERVOLT",

            "D1_BUS_LV_UNDERVOLT",
            "D1_BUS_TM_UNDERVOLT",
            "D1_BUS_CT_UNDERVOLT",

            "D1_BUS_LV2_OVERVOLT",
            "D1_BUS_TM2_OVERVOLT",
            "D1_BUS_CT2_OVERVOLT",

            "D1_BUS_LV2_UNDERVOLT",
            "D1_BUS_TM2_UNDERVOLT",
            "D1_BUS_CT2_UNDERVOLT",
        };
        private static List<string> _group1 = new List<string>()
        {
            "D1_BUS_LV_OVERVOLT",
            "D1_BUS_TM_OVERVOLT",
            "D1_BUS_CT_OVERVOLT",
        };
        private static List<string> _group2 = new List<string>()
        {
            "D1_BUS_LV_UNDERVOLT",
            "D1_BUS_TM_UNDERVOLT",
            "D1_BUS_CT_UNDERVOLT",
        };

        private static List<string> _group3 = new List<string>()
        {
            "D1_BUS_LV2_OVERVOLT",
            "D1_BUS_TM2_OVERVOLT",
            "D1_BUS_CT2_OVERVOLT",
        };
        private static List<string> _group4 = new List<string>()
        {
            "D1_BUS_LV2_UNDERVOLT",
            "D1_BUS_TM2_UNDERVOLT",
            "D1_BUS_CT2_UNDERVOLT",
        };

        /// <summary>
        /// /Lấy danh sách Pacp có trong device
        /// //Check trong device với danh sách viết sẵn có tồn tại
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> dt = new List<string>();
            // A null device gives null rather than an empty list, so callers have to test for
            // null.
            if (d == null) return null;
            foreach (string k in _pageVars)
            {
                // Keeps only keys whose lookup is non-null and preserves the order of _pageVars;
                // for example, if the three second under-voltage keys look up as null, the result
                // has nine keys.
                if (d.Data[k] != null)
                {
                    dt.Add(k);
                }
            }
            return dt;
        }
        
        /// <summary>
        /// Uses the same four-column layout as the other print views: a title row marked "h" in
        /// Display, then for each group a heading row followed by one row per LVarParameter found.
        /// Each heading is written even when none of that group's keys resolve.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable _dt = new DataTable();
            _dt.Columns.Add("Name", System.Type.GetType("System.String"));
            _dt.Columns.Add("Display", System.Type.GetType("System.String"));
            _dt.Columns.Add("Value", System.Type.GetType("System.String"));
            _dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            _dt.Rows.Add(new object[] { d.Lang["Voltage protection"].Value, "h", "", "" });

            _dt.Rows.Add(new object[] { d.Lang["Over voltage protection"].Value, "", "", "" });
            LVarParameter item;
            foreach (string k in _group1)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }

            _dt.Rows.Add(new object[] { d.Lang["Under voltage protection"].Value, "", "", "" });
            foreach (string k in _group2)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }

            _dt.Rows.Add(new object[] { d.Lang["Over voltage protection 2"].Value, "", "", "" });
            foreach (string k in _group3)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }

            _dt.Rows.Add(new object[] { d.Lang["Under voltage protection 2"].Value, "", "", "" });
            foreach (string k in _group4)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }
            return _dt;
        }
    }
}
