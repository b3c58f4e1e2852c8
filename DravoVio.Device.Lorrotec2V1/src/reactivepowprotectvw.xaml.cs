using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour ReactivePowProtectVW.xaml
    /// </summary>
    public partial class ReactivePowProtectVW : LViewLorrotec2
    {
        // Dictionnary for the print view
        // The dictionnaries are used to put in a table var values

        // List containing the name of the variables
        private static List<string> _pageVars = new List<string>
        {
            "D1_GEN_LV_MAX_KVAR", "D1_GEN_TM_MAX_KVAR", "D1_GEN_CT_MAX_KVAR",
            "D1_GEN_LV_MIN_KVAR", "D1_GEN_TM_MIN_KVAR", "D1_GEN_CT_MIN_KVAR",
            "D1_GEN_LV2_MAX_KVAR", "D1_GEN_TM2_MAX_KVAR", "D1_GEN_CT2_MAX_KVAR",
            "D1_GEN_LV2_MIN_KVAR", "D1_GEN_TM2_MIN_KVAR", "D1_GEN_CT2_MIN_KVAR"
        };

        // List of var for Maxi KVAR group 1
        private static List<string> _group1 = new List<string>
        {
            "D1_GEN_LV_MAX_KVAR", "D1_GEN_TM_MAX_KVAR", "D1_GEN_CT_MAX_KVAR"
        };
        // List of var for Mini KVAR group 1
        private static List<string> _group2 = new List<string>
        {
            "D1_GEN_LV_MIN_KVAR", "D1_GEN_TM_MIN_KVAR", "D1_GEN_CT_MIN_KVAR"
        };
        // List of var for Maxi KVAR group 2
        private static List<string> _group3 = new List<string>
        {
            "D1_GEN_LV2_MAX_KVAR", "D1_GEN_TM2_MAX_KVAR", "D1_GEN_CT2_MAX_KVAR"
        };
        // List of var for Mini KVAR group 2
        private static List<string> _group4 = new List<string>
        {
            "D1_GEN_LV2_MIN_KVAR", "D1_GEN_TM2_MIN_KVAR", "D1_GEN_CT2_MIN_KVAR"
        };

        #region Constructor
        /// <summary>
        /// Builds the reactive-power protection page. The combo boxes declared in its markup all
        /// share one selection handler.
        /// </summary>
        public ReactivePowProtectVW()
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

            // Any of the four protection combo boxes changing re-runs this update, so every
            // selection change, whichever box raised it, refreshes the output-function
            // protections.
            data.MAJOutputFunctionsProtections();
        }

        /// <summary>
        /// fill the page values
        /// </summary>
        /// <param name="dev"></param>
        public static List<string> PageVars(LDeviceLorrotec2 dev)
        {
            // The list is created before the null check, but a null device returns null, not an
            // empty list. Callers must tell these two cases apart.
            List<string> pageVarsdict = new List<string>();

            if (dev == null)
                return null;

            // For each key, add values
            foreach (string s in _pageVars)
            {
                // Names the device has no variable for are skipped, so the result keeps _pageVars
                // order but may be shorter, or empty.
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
            // Reused across the four group loops. Each loop reassigns it before reading it.
            LVarParameter tmpVar;

            if (dev == null)
                return null;

            // Create a new data table
            DataTable dt = new DataTable();

            // All four columns are strings, and each parameter row fills them in order: number,
            // label, formatted value, unit label.
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Maxi kVAR/mini kVAR"].Value, "h", "" });
            // Title and section rows give only three values. The DataTable leaves the fourth
            // column, Unit, at its default. Only the first row puts "h" in the Display column.
            dt.Rows.Add(new object[] { dev.Lang["Maxi kVAR"].Value, "", "" });

            // For group 1, get each var
            foreach (string var in _group1)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                // A name that is missing, or that is not an LVarParameter, adds no row. An empty
                // group still prints its section heading.
                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Mini kVAR"].Value, "", "" });

            // For group 2, get each var
            foreach (string var in _group2)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Maxi kVAR 2"].Value, "", "" });

            // For group 3, get each var
            foreach (string var in _group3)
            {
                // Get Parameter
                tmpVar = dev.Data[var] as LVarParameter;

                if (tmpVar != null)
                {
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            // Add specifictext
            dt.Rows.Add(new object[] { dev.Lang["Mini kVAR 2"].Value, "", "" });

            // For group 4, get each var
            foreach (string var in _group4)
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
