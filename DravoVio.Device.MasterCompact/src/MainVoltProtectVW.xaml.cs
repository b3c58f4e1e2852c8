/*
 * Shows the mains voltage protection settings of the device bound as DataContext, and builds a
 * printable table of the same twelve parameters. PageVars lists all twelve names, and the four
 * private groups split them into first and second over and under voltage sets, in the order the
 * print table follows. Four combo box handlers each keep the last non-null selection in their own
 * field and put it back when the selection is cleared. When the view unloads, it calls
 * MAJMainsVoltageProtOutputList on the device data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

using DravoVio.Device.MasterCompact.Define;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for MainVoltProtectVW.xaml
    /// </summary>
    public partial class MainVoltProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Each of these four fields holds the last non-null value of one combo box and is read and
        /// written only by that box's SelectionChanged handler below. They start at 0, so a box
        /// cleared before any pick is set back to 0.
        /// </summary>
        int D1_BUS_CT_OVERVOLT_oldValue = 0;
        int D1_BUS_CT_UNDERVOLT_oldValue = 0;
        int D1_BUS_CT2_OVERVOLT_oldValue = 0;
        int D1_BUS_CT2_UNDERVOLT_oldValue = 0;
        /// <summary>
        /// All twelve parameter names of the page, returned by PageVars; the same names are split
        /// across _group1 to _group4.
        /// </summary>
        private static List<string> _pageVars = new List<string> { 
            "D1_BUS_LV_OVERVOLT", "D1_BUS_TM_OVERVOLT", "D1_BUS_CT_OVERVOLT",
            "D1_BUS_LV_UNDERVOLT", "D1_BUS_TM_UNDERVOLT", "D1_BUS_CT_UNDERVOLT",
            "D1_BUS_LV2_OVERVOLT", "D1_BUS_TM2_OVERVOLT", "D1_BUS_CT2_OVERVOLT",
            "D1_BUS_LV2_UNDERVOLT", "D1_BUS_TM2_UNDERVOLT", "D1_BUS_CT2_UNDERVOLT"
        };

        public MainVoltProtectVW()
        {
            InitializeComponent();
            // Registered once per instance, so MAJMainsVoltageProtOutputList runs each time this
            // view unloads, including after later reloads.
            Unloaded += new System.Windows.RoutedEventHandler(MainVoltProtectVW_Unloaded);
        }

        private void MainVoltProtectVW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both casts are used directly, so the view must be bound to an LDeviceGensysCompact
            // whose Data is an LDataGensysCompact before it unloads.
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            LDataGensysCompact mDat = dev.Data as LDataGensysCompact;
            mDat.MAJMainsVoltageProtOutputList();
        }
        public static List<string> PageVars
        {
            get
            {
                // Returns the shared static list itself, so every caller sees the same instance.
                return _pageVars;
            }
        }

        /// <summary>
        /// The four groups, in order, give the four print sections; each name must be a key of the
        /// device Data.
        /// </summary>
        private static List<string> _group1 = new List<string> { 
            "D1_BUS_LV_OVERVOLT", "D1_BUS_TM_OVERVOLT", "D1_BUS_CT_OVERVOLT",
        };

        private static List<string> _group2 = new List<string> { 
            "D1_BUS_LV_UNDERVOLT", "D1_BUS_TM_UNDERVOLT","D1_BUS_CT_UNDERVOLT"
        };

        private static List<string> _group3 = new List<string> { 
            "D1_BUS_LV2_OVERVOLT", "D1_BUS_TM2_OVERVOLT", "D1_BUS_CT2_OVERVOLT",
        };

        private static List<string> _group4 = new List<string> { 
            "D1_BUS_LV2_UNDERVOLT", "D1_BUS_TM2_UNDERVOLT","D1_BUS_CT2_UNDERVOLT"
        };

        /// <summary>
        /// Returns null for a null device; otherwise a table of four string columns. With three
        /// names per group it has 17 rows: one page header, then for each of the four groups a
        /// section title row followed by three parameter rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable t = new DataTable();

            // Add Columns
            t.Columns.Add("Name", System.Type.GetType("System.String"));
            t.Columns.Add("Display", System.Type.GetType("System.String"));
            t.Columns.Add("Value", System.Type.GetType("System.String"));
            t.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The page header is the only row with "h" in Display; the section title rows below
            // leave Display empty.
            t.Rows.Add(new object[] { d.Lang["Voltage protection"].Value, "h", "", "" });

            t.Rows.Add(new object[] { d.Lang["Over voltage protection"].Value, "", "", "" });
            LVarParameter prm;
            foreach (string s in _group1)
            {
                // Each name must resolve to an LVarParameter with a Unit; if it does not, the row
                // access below throws and the whole table build ends.
                prm = d.Data[s] as LVarParameter;

                // In parameter rows the Name column holds Num and Display holds the parameter
                // label, unlike header and title rows.
                t.Rows.Add(new object[] { prm.Num, prm.Label, prm.ValueFormatted, prm.Unit.Label });
            }

            t.Rows.Add(new object[] { d.Lang["Under voltage protection"].Value, "", "", "" });
            foreach (string s in _group2)
            {
                prm = d.Data[s] as LVarParameter;
                t.Rows.Add(new object[] { prm.Num, prm.Label, prm.ValueFormatted, prm.Unit.Label });
            }

            t.Rows.Add(new object[] { d.Lang["Over voltage protection 2"].Value, "", "", "" });
            LVarParameter prm2;
            foreach (string s in _group3)
            {
                prm2 = d.Data[s] as LVarParameter;
                t.Rows.Add(new object[] { prm2.Num, prm2.Label, prm2.ValueFormatted, prm2.Unit.Label });
            }

            t.Rows.Add(new object[] { d.Lang["Under voltage protection 2"].Value, "", "", "" });
            LVarParameter prm3;
            foreach (string s in _group4)
            {
                prm3 = d.Data[s] as LVarParameter;
                t.Rows.Add(new object[] { prm3.Num, prm3.Label, prm3.ValueFormatted, prm3.Unit.Label });
            }

            return t;
        }

        /// <summary>
        /// If the selection becomes null, the box is set back to the stored value; otherwise the
        /// new value, converted to int, is stored. For example, picking 2 stores 2, and a later
        /// clear sets the box back to 2. The three handlers below do the same for their own box and
        /// field.
        /// </summary>
        private void D1_BUS_CT_OVERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
                cb.SelectedValue = D1_BUS_CT_OVERVOLT_oldValue;
            else
                D1_BUS_CT_OVERVOLT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT_UNDERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
                cb.SelectedValue = D1_BUS_CT_UNDERVOLT_oldValue;
            else
                D1_BUS_CT_UNDERVOLT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT2_OVERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
                cb.SelectedValue = D1_BUS_CT2_OVERVOLT_oldValue;
            else
                D1_BUS_CT2_OVERVOLT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT2_UNDERVOLT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
                cb.SelectedValue = D1_BUS_CT2_UNDERVOLT_oldValue;
            else
                D1_BUS_CT2_UNDERVOLT_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
    }
}
