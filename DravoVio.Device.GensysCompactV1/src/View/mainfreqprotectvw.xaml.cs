/*
 * Code-behind for the mains frequency protection page. Four combo-box handlers remember the last
 * non-null selection of each CT setting and put it back when the selection turns null. On unload
 * the view calls MAJMainsFrequencyProtOutputList on the device data. The static part lists twelve
 * LV/TM/CT variables and prints them as four headed groups of three. It returns no table for a
 * null device or one that is not a mains unit.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// Mains - Frequency Protection
    /// </summary>
    public partial class MainFreqProtectVW : LViewGensysCompact {
        /// <summary>
        /// Last non-null SelectedValue seen by the matching combo box. It is 0 until the first
        /// selection arrives.
        /// </summary>
        private int D1_BUS_CT_OVERSPEED_oldValue;
        private int D1_BUS_CT_UNDERSPEED_oldValue;

        private int D1_BUS_CT2_OVERSPEED_oldValue;
        private int D1_BUS_CT2_UNDERSPEED_oldValue;


        /// <summary>
        /// Unlike the J1939 views, this page starts no polling timer.
        /// </summary>
        public MainFreqProtectVW() {
            InitializeComponent();
            this.Unloaded += MainFreqProtectVW_Unloaded;
        }
        private void MainFreqProtectVW_Unloaded(object sender, RoutedEventArgs e) {
            // Neither cast is checked. When the view unloads, DataContext must be an
            // LDeviceGensysCompact whose Data is an LDataGensysCompact, or a
            // NullReferenceException follows.
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;

            data.MAJMainsFrequencyProtOutputList();    	
        }




        #region Static

        /// <summary>
        /// All twelve names of the four groups below, in the same order.
        /// </summary>
        private static List<String> _pageVars = new List<String>() {           
            
            //Mains - Frequency Protection
            "D1_BUS_LV_OVERSPEED",
            "D1_BUS_TM_OVERSPEED",
            "D1_BUS_CT_OVERSPEED",
            
            "D1_BUS_LV_UNDERSPEED",
            "D1_BUS_TM_UNDERSPEED",
            "D1_BUS_CT_UNDERSPEED",
            
            "D1_BUS_LV2_OVERSPEED",
            "D1_BUS_TM2_OVERSPEED",
            "D1_BUS_CT2_OVERSPEED",
            
            "D1_BUS_LV2_UNDERSPEED",
            "D1_BUS_TM2_UNDERSPEED",
            "D1_BUS_CT2_UNDERSPEED"
        };

        /// <summary>
        /// _group1 to _group4 split _pageVars into the four sections that GetPrintView prints, each
        /// under its own heading.
        /// </summary>
        private static List<String> _group1 = new List<String>() {
            
            //Over frequency protection
            "D1_BUS_LV_OVERSPEED",
            "D1_BUS_TM_OVERSPEED",
            "D1_BUS_CT_OVERSPEED"
            
        };

        private static List<String> _group2 = new List<String>() {
                    
            //Under frequency protection
            "D1_BUS_LV_UNDERSPEED",
            "D1_BUS_TM_UNDERSPEED",
            "D1_BUS_CT_UNDERSPEED"
        };

        private static List<String> _group3 = new List<String>() {

            //Over frequency protection 2
            "D1_BUS_LV2_OVERSPEED",
            "D1_BUS_TM2_OVERSPEED",
            "D1_BUS_CT2_OVERSPEED"
        };

        private static List<String> _group4 = new List<String>() {

            //Under frequency protection 2
            "D1_BUS_LV2_UNDERSPEED",
            "D1_BUS_TM2_UNDERSPEED",
            "D1_BUS_CT2_UNDERSPEED"
        };


        /// <summary>
        /// Returns page view variables used in this page view.
        /// </summary>     
        public static List<String> PageVars { get { return _pageVars; } }

        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            // A device whose IsMains is false gets no print table for this page, the same as a
            // null device.
            if (d == null || d.IsMains == false)
                return null;

            DataTable table = new DataTable();

            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The page title row puts "h" in Display, while each group heading below leaves
            // Display empty.
            table.Rows.Add(d.Lang["Mains frequency protection"].Value, "h", "", "");

            table.Rows.Add(d.Lang["Over frequency protection"].Value, "", "", "");

            LVarParameter v;

            //Over frequency protection
            foreach (String paramVar in _group1) {
                // Each name must resolve to an LVarParameter in d.Data. Otherwise v is null and
                // the next line throws.
                v = d.Data[paramVar] as LVarParameter;
                table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            table.Rows.Add(d.Lang["Under frequency protection"].Value, "", "", "");

            //Under frequency protection
            foreach (String paramVar in _group2) {
                v = d.Data[paramVar] as LVarParameter;
                table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            table.Rows.Add(d.Lang["Over frequency protection 2"].Value, "", "", "");

            //Over frequency protection 2
            foreach (String paramVar in _group3) {
                v = d.Data[paramVar] as LVarParameter;
                table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            table.Rows.Add(d.Lang["Under frequency protection 2"].Value, "", "", "");
                 
            //Under frequency protection 2
            foreach (String paramVar in _group4) {
                v = d.Data[paramVar] as LVarParameter;
                table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }


            return table;
        }
        #endregion

        /// <summary>
        /// When SelectedValue becomes null, the remembered value is put back. If it matches an
        /// item, the selection changes again and this handler runs a second time with a non-null
        /// value, which it stores.
        /// </summary>
        private void D1_BUS_CT_OVERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null) {
                cb.SelectedValue = D1_BUS_CT_OVERSPEED_oldValue;
            } else {
                // Convert.ToInt32 needs a numeric or numeric-string SelectedValue, and throws for
                // anything else.
                D1_BUS_CT_OVERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
            }

            
            
        }

        /// <summary>
        /// Same restore-or-remember logic for the first under-frequency CT box, using its own
        /// stored value.
        /// </summary>
        private void D1_BUS_CT_UNDERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null) {
                cb.SelectedValue = D1_BUS_CT_UNDERSPEED_oldValue;
            } else {
                D1_BUS_CT_UNDERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
            }


        }

        /// <summary>
        /// Same logic for the second over-frequency CT box.
        /// </summary>
        private void D1_BUS_CT2_OVERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null) {
                cb.SelectedValue = D1_BUS_CT2_OVERSPEED_oldValue;
            } else {
                D1_BUS_CT2_OVERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
            }


        }

        /// <summary>
        /// Same logic for the second under-frequency CT box.
        /// </summary>
        private void D1_BUS_CT2_UNDERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;

            if (cb.SelectedValue == null) {
                cb.SelectedValue = D1_BUS_CT2_UNDERSPEED_oldValue;
            } else {
                D1_BUS_CT2_UNDERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
            }


        }
    }
}
