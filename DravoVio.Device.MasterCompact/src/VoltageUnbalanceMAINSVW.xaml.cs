/*
 * Backs a view of twelve bus unbalance variables, six for voltage and six for current. A static
 * list publishes all twelve names. The static GetPrintView builds a four-column string table from
 * a device, with the names split into four titled print groups. Four SelectionChanged handlers
 * each keep the last non-null integer value of their ComboBox in their own field. When a selection
 * is cleared to null, the handler restores that value.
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
    /// Interaction logic for VoltageUnbalanceMAINSVW.xaml
    /// </summary>
    public partial class VoltageUnbalanceMAINSVW : LViewGensysCompact
    {        
        //Old combo box values
        private int D1_BUS_CT_VOLT_UNBALANCE_oldValue;
        private int D1_BUS_CT2_VOLT_UNBALANCE_oldValue;
        private int D1_BUS_CT_I_UNBALANCE_oldValue;
        private int D1_BUS_CT2_I_UNBALANCE_oldValue;


        public VoltageUnbalanceMAINSVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the same names as _group1 to _group4 combined, in the same order. Keep them in
        /// step, because GetPrintView reads only the groups, so a name added only here is never
        /// printed.
        /// </summary>
        private static List<string> _pageVars = new List<string>() 
        {
            "D1_BUS_LV_VOLT_UNBALANCE",
            "D1_BUS_TM_VOLT_UNBALANCE",
            "D1_BUS_CT_VOLT_UNBALANCE",
            "D1_BUS_LV2_VOLT_UNBALANCE",
            "D1_BUS_TM2_VOLT_UNBALANCE" ,
            "D1_BUS_CT2_VOLT_UNBALANCE",        
            "D1_BUS_LV_I_UNBALANCE",    
            "D1_BUS_TM_I_UNBALANCE",    
            "D1_BUS_CT_I_UNBALANCE",    
            "D1_BUS_LV2_I_UNBALANCE",    
            "D1_BUS_TM2_I_UNBALANCE",    
            "D1_BUS_CT2_I_UNBALANCE",    

        };
        public static List<string> PageVars 
        {
            get { return VoltageUnbalanceMAINSVW._pageVars; }
        }

        //Gom nhom 1 cho print
        private static List<string> _group1 = new List<string>()
        {
            "D1_BUS_LV_VOLT_UNBALANCE",
            "D1_BUS_TM_VOLT_UNBALANCE",
            "D1_BUS_CT_VOLT_UNBALANCE"
        };
        //Gom nhom 2 cho print
        private static List<string> _group2 = new List<string>()
        {            
            "D1_BUS_LV2_VOLT_UNBALANCE",
            "D1_BUS_TM2_VOLT_UNBALANCE",
            "D1_BUS_CT2_VOLT_UNBALANCE",
        };

        //Gom nhom 3 cho print
        private static List<string> _group3 = new List<string>()
        {            
            "D1_BUS_LV_I_UNBALANCE",    
            "D1_BUS_TM_I_UNBALANCE",    
            "D1_BUS_CT_I_UNBALANCE",    
        };

        //Gom nhom 4 cho print
        private static List<string> _group4 = new List<string>()
        {            
            "D1_BUS_LV2_I_UNBALANCE",    
            "D1_BUS_TM2_I_UNBALANCE",    
            "D1_BUS_CT2_I_UNBALANCE",    
        };

        /// <summary>
        /// Returns null for a null device. Otherwise it emits one heading row plus, for each of the
        /// four groups, a title row and three variable rows: 1 + 4 × (1 + 3) = 17 rows.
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

            // Only this heading row has "h" in Display; the title rows for the groups leave
            // Display empty.
            dt.Rows.Add(new object[] { d.Lang["Voltage/Current unbalance"].Value, "h", "", "" });

            dt.Rows.Add(new object[] { d.Lang["Voltage unbalance"].Value, "", "", "" });
            foreach (string varName in _group1)
            {                
                // Each listed name must map to an LVarParameter in d.Data, since Num, Label,
                // ValueFormatted and Unit.Label are read without a null check. The same holds in
                // the three loops below.
                LVarParameter _var = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { _var.Num, _var.Label, _var.ValueFormatted, _var.Unit.Label });                
            }
            dt.Rows.Add(new object[] { d.Lang["Voltage unbalance 2"].Value, "", "", "" });
            foreach (string varName in _group2)
            {
                LVarParameter _var = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { _var.Num, _var.Label, _var.ValueFormatted, _var.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Current unbalance"].Value, "", "", "" });
            foreach (string varName in _group3)
            {
                LVarParameter _var = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { _var.Num, _var.Label, _var.ValueFormatted, _var.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Current unbalance 2"].Value, "", "", "" });
            foreach (string varName in _group4)
            {
                LVarParameter _var = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { _var.Num, _var.Label, _var.ValueFormatted, _var.Unit.Label });
            }

            return dt;            
        }

        /// <summary>
        /// A null selection is replaced by the remembered value, which is 0 until a non-null choice
        /// arrives. A non-null value is stored after Convert.ToInt32. Example: selecting 5 stores
        /// 5, and a later null restores 5. Restoring raises this event again, and that call stores
        /// the same value.
        /// </summary>
        private void D1_BUS_CT_VOLT_UNBALANCE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = sender as ComboBox;

            if (c.SelectedValue == null)
            {
                c.SelectedValue = D1_BUS_CT_VOLT_UNBALANCE_oldValue;
            }
            else
            {
                D1_BUS_CT_VOLT_UNBALANCE_oldValue = Convert.ToInt32(c.SelectedValue);
            }
        }

        private void D1_BUS_CT2_VOLT_UNBALANCE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = sender as ComboBox;

            if (c.SelectedValue == null)
            {
                c.SelectedValue = D1_BUS_CT2_VOLT_UNBALANCE_oldValue;
            }
            else
            {
                D1_BUS_CT2_VOLT_UNBALANCE_oldValue = Convert.ToInt32(c.SelectedValue);
            }
        }

        /// <summary>
        /// Same restore-on-null rule as the voltage handlers. Each of the four handlers reads and
        /// writes only its own field, so the ComboBoxes never share a remembered value.
        /// </summary>
        private void D1_BUS_CT_I_UNBALANCE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = sender as ComboBox;

            if (c.SelectedValue == null)
            {
                c.SelectedValue = D1_BUS_CT_I_UNBALANCE_oldValue;
            }
            else
            {
                D1_BUS_CT_I_UNBALANCE_oldValue = Convert.ToInt32(c.SelectedValue);
            }
        }

        private void D1_BUS_CT2_I_UNBALANCE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var c = sender as ComboBox;

            if (c.SelectedValue == null)
            {
                c.SelectedValue = D1_BUS_CT2_I_UNBALANCE_oldValue;
            }
            else
            {
                D1_BUS_CT2_I_UNBALANCE_oldValue = Convert.ToInt32(c.SelectedValue);
            }
        }
    }
}
