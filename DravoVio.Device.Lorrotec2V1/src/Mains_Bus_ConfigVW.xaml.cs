/*
 * Handles the mains and bus configuration page of an LDeviceLorrotec2. Changing the kW measurement
 * choice makes the device call DeviceMAJkWMesure. Choosing opening mode 3 for the mains breaker
 * enables the four controls of the breaker opening delay. Static helpers filter the eight settings
 * to those the device holds and print them in a four-column table under a mains/bus section and an
 * electrical fault section.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;


namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for Mains_Bus_ConfigVW.xaml
    /// </summary>
    public partial class Mains_Bus_ConfigVW : LViewLorrotec2
    {
        /// <summary>
        /// Instance method
        /// </summary>
        public Mains_Bus_ConfigVW()
        {
            this.InitializeComponent();
        }

        #region event method

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void D1_MAINS_KW_MEAS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The kW measurement is re-evaluated on every selection change, including changes made
            // by binding. DataContext must be an LDeviceLorrotec2.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            dev.DeviceMAJkWMesure(true);
        }

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void D1_CT_MAINS_BREAKER_OPENING_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // If the sender is not a ComboBox, nothing changes.
            if (cb == null)
            {
                return;
            }

            // SelectedValue 3 enables all four D1_TM_MAINS_BREAKER_OPENING controls together. Any
            // other value disables them, including no selection, because a null value converts to
            // 0.
            if (System.Convert.ToInt16(cb.SelectedValue) == 3)
            {
                this.D1_TM_MAINS_BREAKER_OPENING_DSP.IsEnabled = true;
                this.D1_TM_MAINS_BREAKER_OPENING_NUD.IsEnabled = true;
                this.D1_TM_MAINS_BREAKER_OPENING_UDSP.IsEnabled = true;
                this.D1_TM_MAINS_BREAKER_OPENING_SL.IsEnabled = true;
            }
            else
            {
                this.D1_TM_MAINS_BREAKER_OPENING_DSP.IsEnabled = false;
                this.D1_TM_MAINS_BREAKER_OPENING_NUD.IsEnabled = false;
                this.D1_TM_MAINS_BREAKER_OPENING_UDSP.IsEnabled = false;
                this.D1_TM_MAINS_BREAKER_OPENING_SL.IsEnabled = false;
            }
        }

        #endregion


        /// <summary>
        /// Variables used
        /// </summary>
        private static List<string> _pageVars = new List<string> 
        { 
            "D1_MAINS_KW_MEAS", 
            "D1_BUS_CT_RATIO", 
            "D1_BUS_PT_RATIO",
            "D1_BUS_V_NOM", 
            "D1_MAINS_NOMINAL_FREQUENCY", 
            "D1_BREAK_MAINS_FAULT",
            "D1_CT_MAINS_BREAKER_OPENING",
            "D1_TM_MAINS_BREAKER_OPENING"
        };

        /// <summary>
        /// Used in View Group variable
        /// </summary>
        private static List<string> _group1 = new List<string> 
        { 
            "D1_MAINS_KW_MEAS", 
            "D1_BUS_CT_RATIO", 
            "D1_BUS_PT_RATIO", 
            "D1_BUS_V_NOM", 
            "D1_MAINS_NOMINAL_FREQUENCY" 
        };
        /// <summary>
        /// _group1 and _group2 together hold all eight _pageVars keys, five under the mains/bus
        /// heading and three under electrical fault.
        /// </summary>
        private static List<string> _group2 = new List<string> 
        { 
            "D1_BREAK_MAINS_FAULT",
            "D1_CT_MAINS_BREAKER_OPENING", 
            "D1_TM_MAINS_BREAKER_OPENING"
        };

        #region method

        /// <summary>
        /// Transfer-only option
        /// </summary>
        /// <param name="d">Device</param>
        /// <returns>Transfer-only option</returns>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            // Only keys for which d.Data returns non-null are kept, in _pageVars order. For
            // example, a device lacking only the opening delay key yields seven entries.
            List<string> rs = new List<string>();            
            if (d == null)
            {
                // A null device gives null rather than an empty list.
                return null;
            }

            foreach (string key in _pageVars)
            {
                if (d.Data[key] != null)
                {
                    rs.Add(key);
                }
            }
            return rs;
        }

        /// <summary>
        /// It is a method to output to paper.
        /// </summary>
        /// <param name="d">Device</param>
        /// <returns>Display content to output to paper</returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable x = new DataTable();
            x.Columns.Add("Name", System.Type.GetType("System.String"));
            x.Columns.Add("Display", System.Type.GetType("System.String"));
            x.Columns.Add("Value", System.Type.GetType("System.String"));
            x.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The title row and the first section row use the same "Mains/bus" text; only the
            // title row carries "h" in Display.
            x.Rows.Add(d.Lang["Mains/bus"].Value, "h", "", "");
            x.Rows.Add(d.Lang["Mains/bus"].Value, "", "", "");
            foreach (string key in _group1)
            {
                // A missing key or one that is not an LVarParameter adds no row, so the section
                // heading can stand alone.
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            x.Rows.Add(d.Lang["Electrical fault"].Value, "", "", "");
            foreach (string key in _group2)
            {
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return x;
        }

        #endregion
    }
}
