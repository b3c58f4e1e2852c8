/*
 * Code-behind for a page that shows a mains device's vector-jump and ROCOF (df/dt) settings and
 * builds a printable table of them. The static name lists feed both PageVars and GetPrintView,
 * which prints each group under its own translated heading row. The instance side remembers the
 * last valid choice in the D1_CT_SAUT_VECT combo box. When the page unloads, it asks the device
 * data to rebuild its vector-jump protection output list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for MainVectorProtect.xaml
    /// </summary>
    public partial class MainVectorProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Last non-null value picked in the D1_CT_SAUT_VECT combo box; starts at 0 and is restored
        /// whenever the selection becomes null.
        /// </summary>
        private int D1_CT_SAUT_VECT_oldValue = 0;
        /// <summary>
        /// Every variable name the page uses; the three groups below split these same five names
        /// for printing, in print order.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_LV_SAUT_VECT", "D1_CT_SAUT_VECT", "D1_LV_DF_DT", "D1_CT_DF_DT", "D1_TM_DFDT_VECTOR"};
        private static List<string> _group1 = new List<string>() { "D1_LV_SAUT_VECT", "D1_CT_SAUT_VECT" };
        private static List<string> _group2 = new List<string>() { "D1_LV_DF_DT", "D1_CT_DF_DT" };
        private static List<string> _group3 = new List<string>() { "D1_TM_DFDT_VECTOR" };
        public static List<string> PageVars
        {
            get
            {
                // Returns the shared static list itself, so a caller that edits it changes it for
                // every instance.
                return _pageVars;
            }
        }
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null or non-mains device yields no table, so callers must accept null.
            if (d == null || !d.IsMains)
            {
                return null;
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(d.Lang["Vector jump/ROCOF(df/dt)"].Value, "h", "", "");
            dt.Rows.Add(d.Lang["Vector jump protection"].Value, "", "", "");
            LVarParameter v;
            foreach (string s in _group1)
            {
                // Names absent from the device data are skipped, so a missing parameter just drops
                // its row.
                if (d.Data[s] != null)
                {
                    v = d.Data[s] as LVarParameter;
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
                }
            }
            dt.Rows.Add(d.Lang["ROCOF (df/dt) protection"].Value, "", "", "");
            LVarParameter l;
            foreach (string s in _group2)
            {
                if (d.Data[s] != null)
                {
                    l = d.Data[s] as LVarParameter;
                    dt.Rows.Add(l.Num, l.Label, l.ValueFormatted, l.Unit.Label);
                } 
            }
            dt.Rows.Add(d.Lang["Initialising delay after mains paralleling"].Value, "", "", "");
            LVarParameter k;
            foreach (string s in _group3)
            {
                if (d.Data[s] != null)
                {
                    k = d.Data[s] as LVarParameter;
                    dt.Rows.Add(k.Num, k.Label, k.ValueFormatted, k.Unit.Label);
                }
            }
            return dt;
        }

        private void D1_CT_SAUT_VECT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // A null selection is replaced by the remembered value; any other selection must
            // convert to an int before it is stored.
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_SAUT_VECT_oldValue;
            }
            else
            {
                D1_CT_SAUT_VECT_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        public MainVectorProtectVW()
        {
            InitializeComponent();
            this.Unloaded += MainVectorProtectVW_Unloaded;
        }

        private void MainVectorProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Requires a LDeviceGensysCompact DataContext whose Data is a LDataGensysCompact,
            // since both casts are dereferenced directly.
            LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = d.Data as LDataGensysCompact;
            data.MAJMainsVectorJumpProtOutputList();
        }
    }
}
