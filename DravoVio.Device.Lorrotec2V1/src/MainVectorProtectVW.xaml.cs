/*
 * Backs the vector jump and ROCOF (df/dt) protection page. A selection change in either combo box
 * asks the device's data object to refresh its protection output functions. Two static helpers
 * work without a view instance: PageVars reports which of the page's five variable names the
 * device data holds, and GetPrintView turns the same names into a four-column printable table. The
 * table has one title row, one heading row per section and one row per parameter found. The three
 * group lists together hold exactly the five names of _pageVars, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class MainVectorProtectVW : LViewLorrotec2
    {
        /// <summary>
        /// The order here sets the order of the list that PageVars returns; names missing from the
        /// device data are dropped there.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_LV_SAUT_VECT", "D1_CT_SAUT_VECT", "D1_LV_DF_DT", "D1_CT_DF_DT", "D1_TM_DFDT_VECTOR"};
        private static List<string> _group1 = new List<string>() { "D1_LV_SAUT_VECT", "D1_CT_SAUT_VECT" };
        private static List<string> _group2 = new List<string>() { "D1_LV_DF_DT", "D1_CT_DF_DT" };
        private static List<string> _group3 = new List<string>() { "D1_TM_DFDT_VECTOR" };

        public MainVectorProtectVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both combo boxes share this handler; a DataContext that is not an LDeviceLorrotec2, or
        /// Data that is not LDataLorrotec2, throws here.
        /// </summary>
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 ld = dev.Data as LDataLorrotec2;
            ld.MAJOutputFunctionsProtections();
        }

        
        /// <summary>
        /// Returns a new list on each call, null for a null device, and an empty list if the data
        /// holds none of the names; e.g. if only D1_LV_SAUT_VECT and D1_CT_SAUT_VECT exist, it
        /// returns just those two, in _pageVars order.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> _items = new List<string>();

            if (d == null)
                return null;

            foreach (string name in _pageVars)
            {
                if (d.Data[name] != null)
                    _items.Add(name);
            }
            return _items;
        }

        #region PageHelp

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();

            // Parameter rows fill these columns with number, label, formatted value and unit
            // label; title and heading rows put translated text in Name only.
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The page title row is the only row with "h" in the Display column; the section
            // heading rows leave it empty.
            dt.Rows.Add(new object[] { d.Lang["Vector jump/ROCOF(df/dt)"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Vector jump protection"].Value, "", "", "" });

            // A name whose entry is absent or is not an LVarParameter is skipped, and the heading
            // above is still added even if the group yields no rows.
            foreach (string name in _group1)
            {
                LVarParameter v = d.Data[name] as LVarParameter;
                if (v != null)
                {
                    dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
                }
            }
            dt.Rows.Add(new object[] { d.Lang["ROCOF (df/dt) protection"].Value, "", "", "" });

            foreach (string name in _group2)
            {
                LVarParameter v = d.Data[name] as LVarParameter;
                if (v != null)
                {
                    dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label});
                }
            }
           
            dt.Rows.Add(new object[] { d.Lang["Initialising delay after mains paralleling"].Value, "", "", "" });

            foreach (string name in _group3)
            {
                if (d.Data[name] != null)
                {
                    LVarParameter v = d.Data[name] as LVarParameter;
                    dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
                }
            }

            return dt;
        }
        #endregion

    }
}
