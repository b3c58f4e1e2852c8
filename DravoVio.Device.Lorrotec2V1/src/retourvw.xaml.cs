using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour RetourVW.xaml
    /// </summary>
    public partial class RetourVW : LViewLorrotec2
    {
        // Dictionnary for the print view
        // The dictionnaries are used to put in a table var values

        // List containing the name of the variables
        private static List<string> _pageVars = new List<string>
        {
            "D1_GEN_LV_REVKW", "D1_GEN_TM_REVKW", "D1_GEN_CT_REVKW", 
            "D1_GEN_LV_REVKVAR", "D1_GEN_TM_REVKVAR", "D1_GEN_CT_REVKVAR",
            "D1_GEN_LV2_REVKW", "D1_GEN_TM2_REVKW", "D1_GEN_CT2_REVKW",
            "D1_GEN_LV2_REVKVAR", "D1_GEN_TM2_REVKVAR", "D1_GEN_CT2_REVKVAR"
        };

        // List of var for the page 1
        private static List<string> _page1 = new List<string>
        {
            "D1_GEN_LV_REVKW", "D1_GEN_TM_REVKW", "D1_GEN_CT_REVKW"
        };
        // List of var for page 2
        private static List<string> _page2 = new List<string>
        {
            "D1_GEN_LV_REVKVAR", "D1_GEN_TM_REVKVAR", "D1_GEN_CT_REVKVAR"
        };
        // List of var for page 3
        private static List<string> _page3 = new List<string>
        {
            "D1_GEN_LV2_REVKW", "D1_GEN_TM2_REVKW", "D1_GEN_CT2_REVKW"
        };
        // List of var for page 4
        private static List<string> _page4 = new List<string>
        {
            "D1_GEN_LV2_REVKVAR", "D1_GEN_TM2_REVKVAR", "D1_GEN_CT2_REVKVAR"
        };

        #region Constructor
        /// <summary>
        /// Builds the reverse kW / kVAR page. It follows the same layout and rules as the
        /// reactive-power page.
        /// </summary>
        public RetourVW()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Update the output functions protections when the combobox selection changes
        /// </summary>
        /// <param name="sender">Combobox</param>
        /// <param name="e">Selection changed variable</param>
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get the device
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;

            // Get the function parameters
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;

            // All four combo boxes route here, so any selection change refreshes the
            // output-function protections.
            data.MAJOutputFunctionsProtections();
        }

        /// <summary>
        /// fill the page values
        /// </summary>
        /// <param name="dev"></param>
        public static List<string> PageVars(LDeviceLorrotec2 dev)
        {
            // A null device yields null, not this empty list.
            List<string> pageVarsdict = new List<string>();

            if (dev == null)
                return null;

            // For each key, add values
            foreach (string s in _pageVars)
            {
                // Only names the device actually holds are kept, in _pageVars order.
                if (dev.Data[s] != null)
                    pageVarsdict.Add(s);
            }

            return pageVarsdict;
        }

        /// <summary>
        /// fill the datatable values
        /// </summary>
        /// <param name="dev">device to get the information</param>
        /// <returns>Information filled in a datatable</returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 dev)
        {
            // Shared by the four page loops and reassigned in each one.
            LVarParameter tmpVar;

            if (dev == null)
                return null;

            // Create a new data table
            DataTable dt = new DataTable();

            // Four string columns: number, label, formatted value, unit label.
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Reverse kW/kVAR"].Value, "h", "" });
            // Heading rows supply three of the four cells, and Unit stays at its default. "h"
            // appears in Display only on the title row.
            dt.Rows.Add(new object[] { dev.Lang["Reverse kW"].Value, "", "" });

            // For page 1, get each var
            foreach (string var in _page1)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                // Missing or non-parameter names produce no row, but the section heading above
                // them is still printed.
                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Reverse kVAR"].Value, "", "" });

            // For page 2, get each var
            foreach (string var in _page2)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Reverse kW 2"].Value, "", "" });

            // For page 3, get each var
            foreach (string var in _page3)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Reverse kVAR 2"].Value, "", "" });

            // For page 4, get each var
            foreach (string var in _page4)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            return dt;
        }
    }
}
