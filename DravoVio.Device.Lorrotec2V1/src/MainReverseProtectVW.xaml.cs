/*
 * Shows the reverse kW and kVAR protection settings of an LDeviceLorrotec2 and reacts when they
 * change. Any protection combo box change asks the device's LDataLorrotec2 to refresh its output
 * functions for the protections. The static helpers work from twelve keys split into four groups
 * of three. PageVars filters the keys down to those the device actually holds, and GetPrintView
 * prints each group under its own translated heading in a four-column string table.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;


namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MainReverseProtectVW.xaml
    /// </summary>
    public partial class MainReverseProtectVW : LViewLorrotec2
    {
        /// <summary>
        /// Instance method
        /// </summary>
        public MainReverseProtectVW()
        {
            this.InitializeComponent();
        }

        #region event method

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // All four combo boxes share this handler. DataContext must be an LDeviceLorrotec2 whose
            // Data is an LDataLorrotec2, or the call below throws.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            // The refresh runs on each selection change, whether the user or a binding changed the
            // selection.
            data.MAJOutputFunctionsProtections();
        }

        #endregion

        /// <summary>
        /// Variables used
        /// </summary>
        private static List<string> _pageVars = new List<string> 
        { 
            "D1_BUS_LV_REVKW", 
            "D1_BUS_TM_REVKW", 
            "D1_BUS_CT_REVKW",
            "D1_BUS_LV_REVKVAR", 
            "D1_BUS_TM_REVKVAR",
            "D1_BUS_CT_REVKVAR",
            "D1_BUS_LV2_REVKW",
            "D1_BUS_TM2_REVKW",
            "D1_BUS_CT2_REVKW",
            "D1_BUS_LV2_REVKVAR",
            "D1_BUS_TM2_REVKVAR",
            "D1_BUS_CT2_REVKVAR"
        };

        /// <summary>
        /// Used in View Group variable
        /// </summary>
        private static List<string> _page1 = new List<string> 
        { 
            "D1_BUS_LV_REVKW", 
            "D1_BUS_TM_REVKW", 
            "D1_BUS_CT_REVKW" 
        };

        /// <summary>
        /// _page1 to _page4 each take three keys from _pageVars in the same order, one list per
        /// printed section, and together they cover all twelve.
        /// </summary>
        private static List<string> _page2 = new List<string> 
        { 
            "D1_BUS_LV_REVKVAR", 
            "D1_BUS_TM_REVKVAR", 
            "D1_BUS_CT_REVKVAR" 
        };

        private static List<string> _page3 = new List<string> 
        { 
            "D1_BUS_LV2_REVKW", 
            "D1_BUS_TM2_REVKW", 
            "D1_BUS_CT2_REVKW" 
        };

        private static List<string> _page4 = new List<string> 
        { 
            "D1_BUS_LV2_REVKVAR", 
            "D1_BUS_TM2_REVKVAR", 
            "D1_BUS_CT2_REVKVAR" 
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
            // example, a device holding only the six first-stage keys yields a list of six, and a
            // device holding none yields an empty list.
            List<string> rs = new List<string>();            
            if (d == null)
            {
                // A null device gives null, not an empty list, so callers must tell the two apart.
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

            // The title row carries "h" in Display; section rows leave Display empty and value
            // rows hold the variable label.
            x.Rows.Add(d.Lang["Reverse kW/kVAR"].Value, "h", "", "");

            x.Rows.Add(d.Lang["Reverse kW"].Value, "", "", "");
            foreach (string key in _page1)
            {
                // A key that is missing or not an LVarParameter adds no row, so a section heading
                // can appear with nothing under it.
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            x.Rows.Add(d.Lang["Reverse kVAR"].Value, "", "", "");
            foreach (string key in _page2)
            {
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            x.Rows.Add(d.Lang["Reverse kW 2"].Value, "", "", "");
            foreach (string key in _page3)
            {
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            // The second-stage sections follow the same layout, so a full table has one title row,
            // four section rows and up to twelve value rows.
            x.Rows.Add(d.Lang["Reverse kVAR 2"].Value, "", "", "");
            foreach (string key in _page4)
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
