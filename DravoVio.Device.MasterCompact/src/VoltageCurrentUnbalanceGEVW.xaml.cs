/*
 * Backs a view of six generator voltage unbalance variables. A static list publishes those names,
 * and the static GetPrintView turns a device's values for them into a four-column string table
 * split into two titled groups. Two SelectionChanged handlers each remember the last non-null
 * integer value of a ComboBox in a per-instance field, and put it back when the selection becomes
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for VoltageCurrentUnbalanceGEVW.xaml
    /// </summary>
    public partial class VoltageCurrentUnbalanceGEVW : LViewGensysCompact
    {        
        //Old combo box values
        private int D1_GEN_CT_VOLT_UNBALANCE_oldValue;
        private int D1_GEN_CT2_VOLT_UNBALANCE_oldValue;

        public VoltageCurrentUnbalanceGEVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PageVars returns this same list object, so a caller that adds or removes names changes
        /// it for every view and every later reader.
        /// </summary>
        private static List<string> _pageVars = new List<string>() 
        {
            "D1_GEN_LV_VOLT_UNBALANCE",
            "D1_GEN_TM_VOLT_UNBALANCE",
            "D1_GEN_CT_VOLT_UNBALANCE",
            "D1_GEN_LV2_VOLT_UNBALANCE",
            "D1_GEN_TM2_VOLT_UNBALANCE" ,
            "D1_GEN_CT2_VOLT_UNBALANCE",        
        };
        public static List<string> PageVars 
        {
            get { return VoltageCurrentUnbalanceGEVW._pageVars; }
        }

        //Gom nhom 1 cho print
        private static List<string> _group1 = new List<string>()
        {
            "D1_GEN_LV_VOLT_UNBALANCE",
            "D1_GEN_TM_VOLT_UNBALANCE",
            "D1_GEN_CT_VOLT_UNBALANCE"
        };
        //Gom nhom 2 cho print
        private static List<string> _group2 = new List<string>()
        {            
            "D1_GEN_LV2_VOLT_UNBALANCE",
            "D1_GEN_TM2_VOLT_UNBALANCE",
            "D1_GEN_CT2_VOLT_UNBALANCE",
        };

        /// <summary>
        /// Returns null for a null device. Otherwise it adds a first row with the "Voltage
        /// unbalance" text and "h" in Display, then a title row per group followed by one row per
        /// variable, so 1 + (1 + 3) + (1 + 3) = 9 rows.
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

            dt.Rows.Add(new object[] { d.Lang["Voltage unbalance"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Voltage unbalance"].Value, "", "", "" });
            foreach (string varName in _group1)
            {                
                // Every name in the group must resolve to an LVarParameter in d.Data, because the
                // as-cast result is used without a null check.
                LVarParameter _var = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { _var.Num, _var.Label, _var.ValueFormatted, _var.Unit.Label });                
            }
            dt.Rows.Add(new object[] { d.Lang["Voltage unbalance 2"].Value, "", "", "" });
            foreach (string varName in _group2)
            {
                LVarParameter _var = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { _var.Num, _var.Label, _var.ValueFormatted, _var.Unit.Label });
            }

            return dt;            
        }

        /// <summary>
        /// The remembered value starts at 0, so a null before any real choice restores 0. Example:
        /// choosing the value 3 stores 3, and a later null puts 3 back. Setting SelectedValue
        /// raises this event again, which then stores the restored value.
        /// </summary>
        private void D1_GEN_CT_VOLT_UNBALANCE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = sender as ComboBox;

            if (c.SelectedValue == null)
            {
                c.SelectedValue = D1_GEN_CT_VOLT_UNBALANCE_oldValue;
            }
            else
            {
                D1_GEN_CT_VOLT_UNBALANCE_oldValue = Convert.ToInt32(c.SelectedValue);
            }
        }

        private void D1_GEN_CT2_VOLT_UNBALANCE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = sender as ComboBox;

            if (c.SelectedValue == null)
            {
                c.SelectedValue = D1_GEN_CT2_VOLT_UNBALANCE_oldValue;
            }
            else
            {
                D1_GEN_CT2_VOLT_UNBALANCE_oldValue = Convert.ToInt32(c.SelectedValue);
            }
        }
    }
}
