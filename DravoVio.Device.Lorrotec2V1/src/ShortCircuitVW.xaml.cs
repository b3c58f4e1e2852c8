/*
 * Backs the short-circuit protection page of a Lorrotec 2 device and keeps the curve type in step
 * with four coefficient parameters. On Loaded it compares K, C, ALPHA and IS against six fixed
 * presets and sets ShortCircuitCurveType to the matching index, or to 6 when none match. Choosing
 * a curve in the combo box does the reverse: for 0–5 it writes the preset values, and for 6 it
 * unlocks the coefficient fields. The CT combo box enables or disables the protection inputs and
 * then asks the device data to refresh output protections. Static helpers list the page variables
 * and build a printable table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    ///<summary>Short circuit protection view.</summary>
    public partial class ShortCircuitVW : LViewLorrotec2
    {
        #region variables
        /// <summary>
        /// Candidate names for the page; PageVars returns only those present in the device's data.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            #region Affichage

            "D1_GEN_CT_SHORT_CIRCUIT",
            "D1_GEN_I_NOM",
            "D1_GEN_K_SHORT_CIRCUIT",
            "D1_GEN_C_SHORT_CIRCUIT",
            "D1_GEN_ALPHA_SHORT_CIRCUIT",
            "D1_GEN_IS_SHORT_CIRCUIT",
            "D1_GEN_TMS_SHORT_CIRCUIT"

            #endregion
        };

        /// <summary>
        /// Builds a new list on every read, so a caller can change the result without affecting
        /// later reads; it holds the same names as _pageVars.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {              
                   "D1_GEN_CT_SHORT_CIRCUIT",
                   "D1_GEN_I_NOM",
                   "D1_GEN_K_SHORT_CIRCUIT",
                   "D1_GEN_C_SHORT_CIRCUIT",
                   "D1_GEN_ALPHA_SHORT_CIRCUIT",
                   "D1_GEN_IS_SHORT_CIRCUIT",
                   "D1_GEN_TMS_SHORT_CIRCUIT"
                };
            }
        }

        #endregion

        ///<summary>Constructeur principale.</summary>
        public ShortCircuitVW()
        {
            InitializeComponent();
            this.Loaded += ShortCircuitVW_Loaded; 
        }

        void ShortCircuitVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Each handler looks the device up from DataContext itself; nothing is cached in a
            // field.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;

            double K = Convert.ToDouble(dev.Data["D1_GEN_K_SHORT_CIRCUIT"].Value);
            double C = Convert.ToDouble(dev.Data["D1_GEN_C_SHORT_CIRCUIT"].Value);
            double ALPHA = Convert.ToDouble(dev.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value);
            double IShortCircuit = Convert.ToDouble(dev.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value);

            // The tests run in order, each needs IS equal to 110, and each uses exact double
            // equality, so a K of 0.1400001 falls through to custom type 6. For example, K=13.5,
            // C=0, ALPHA=1, IS=110 fails the first test and matches the second, giving type 1.
            if( (K == 0.14) && (C == 0) && (ALPHA == 0.02) && (IShortCircuit == 110))
            {
                dev.ShortCircuitCurveType = 0;
            }
            else if((K == 13.5) && (C == 0) && (ALPHA == 1) && (IShortCircuit == 110))
            {
                dev.ShortCircuitCurveType = 1;
            }
            else if ((K == 80) && (C == 0) && (ALPHA == 2) && (IShortCircuit == 110))
            {
                dev.ShortCircuitCurveType = 2;
            }
            else if ((K == 0.515) && (C == 0.114) && (ALPHA == 0.02) && (IShortCircuit == 110))
            {
                dev.ShortCircuitCurveType = 3;
            }
            else if ((K == 19.61) && (C == 0.491) && (ALPHA == 2) && (IShortCircuit == 110))
            {
                dev.ShortCircuitCurveType = 4;
            }
            else if ((K == 28.2) && (C == 0.1217) && (ALPHA == 2) && (IShortCircuit == 110))
            {
                dev.ShortCircuitCurveType = 5;
            }
            else
            {
                // Any combination not in the table is treated as type 6, the one for which
                // CurveType_SelectionChanged enables the coefficient inputs.
                dev.ShortCircuitCurveType = 6;
            }
        }
        
        private void CT_SHORT_CIRCUIT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // lDevice is only dereferenced after the switch, when the data is refreshed.
            LDeviceLorrotec2 lDevice = this.DataContext as LDeviceLorrotec2;
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;
		LDataLorrotec2 data;

            // Value 0 locks every protection input, and any other value unlocks nominal current,
            // curve choice and TMS. In both branches the four coefficient inputs end up disabled;
            // in this class only curve type 6 in CurveType_SelectionChanged enables them.
            switch (item.Value)
            {
                #region case 0
                case 0:
                    this.NUD_geninom.IsEnabled = false;
                    this.SL_geninom.IsEnabled = false;
                    this.CB_shortcircuit.IsEnabled = false;
                    SetEnablePage(false);
                    this.NUD_tmsshort.IsEnabled = false;
                    this.SL_tmsshort.IsEnabled = false;
                    break;
                #endregion

                #region default
                default:
                    this.NUD_geninom.IsEnabled = true;
                    this.SL_geninom.IsEnabled = true;
                    this.CB_shortcircuit.IsEnabled = true;
                    SetEnablePage(false);
                    this.NUD_tmsshort.IsEnabled = true;
                    this.SL_tmsshort.IsEnabled = true;
                    break;
                #endregion

            }       
		// Runs after the controls are updated, whatever value was picked; it requires Data to be
		// an LDataLorrotec2.
		data = lDevice.Data as LDataLorrotec2;
		data.MAJOutputFunctionsProtections();
        }

        /// <summary>
        /// Covers only K, C, ALPHA and IS, each as a numeric box and slider pair; nominal current
        /// and TMS are handled by the callers.
        /// </summary>
        private void SetEnablePage(bool enable)
        {
            this.NUD_kshort.IsEnabled = enable;
            this.SL_kshort.IsEnabled = enable;
            this.NUD_cshort.IsEnabled = enable;
            this.SL_cshort.IsEnabled = enable;
            this.NUD_alphashort.IsEnabled = enable;
            this.SL_alphashort.IsEnabled = enable;
            this.NUD_isshort.IsEnabled = enable;
            this.SL_isshort.IsEnabled = enable;
        }

        private void CurveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 lDevice = this.DataContext as LDeviceLorrotec2;
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem item = cb.SelectedItem as LItem;
            if (item == null) return;
            // Cases 0 to 5 write the same four values that ShortCircuitVW_Loaded tests, so
            // reloading the page maps the values back to the same index; values outside 0–6 change
            // nothing.
            switch (item.Value)
            {
                #region case 0
                case 0:
                    SetEnablePage(false);
                    lDevice.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = (Double)0.14;
                    lDevice.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0;
                    lDevice.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = (Double)0.02;
                    // IS is 110 in every preset, matching the condition shared by all load tests.
                    lDevice.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;
                    lDevice.ShortCircuitCurveType = 0;
                    break;
                #endregion

                #region case 1
                case 1:
                    SetEnablePage(false);
                    lDevice.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = (Double)13.5;
                    lDevice.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0;
                    lDevice.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 1;
                    lDevice.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;
                    lDevice.ShortCircuitCurveType = 1;
                    break;
                #endregion

                #region case 2
                case 2:
                    SetEnablePage(false);
                    lDevice.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = 80;
                    lDevice.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = 0;
                    lDevice.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 2;
                    lDevice.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;
                    lDevice.ShortCircuitCurveType = 2;
                    break;
                #endregion

                #region case 3
                case 3:
                    SetEnablePage(false);
                    lDevice.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = (Double)0.515;
                    lDevice.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = (Double)0.114;
                    lDevice.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = (Double)0.02;
                    lDevice.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;
                    lDevice.ShortCircuitCurveType = 3;
                    break;
                #endregion

                #region case 4
                case 4:
                    SetEnablePage(false);
                    lDevice.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = (Double)19.61;
                    lDevice.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = (Double)0.491;
                    lDevice.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 2;
                    lDevice.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;
                    lDevice.ShortCircuitCurveType = 4;
                    break;
                #endregion

                #region case 5
                case 5:
                    SetEnablePage(false);
                    lDevice.Data["D1_GEN_K_SHORT_CIRCUIT"].Value = (Double)28.2;
                    lDevice.Data["D1_GEN_C_SHORT_CIRCUIT"].Value = (Double)0.1217;
                    lDevice.Data["D1_GEN_ALPHA_SHORT_CIRCUIT"].Value = 2;
                    lDevice.Data["D1_GEN_IS_SHORT_CIRCUIT"].Value = 110;
                    lDevice.ShortCircuitCurveType = 5;
                    break;
                #endregion

                #region case 6
                case 6:
                    // Custom curve: the inputs are unlocked and the current coefficient values are
                    // kept as they are.
                    SetEnablePage(true);
                    lDevice.ShortCircuitCurveType = 6;
                    break;
                #endregion
            }
        }


        ///<summary>Retourne la liste des variables de la page.</summary>  
        public static List<String> PageVars(LDeviceLorrotec2 d) 
        {
            List<String> vars = new List<String>();
            // A null device gives null rather than an empty list.
            if (d == null) return null;
            foreach (String s in _pageVars)
            {
                if (d.Data[s] != null) vars.Add(s);
            }
            return vars;
        }

        ///<summary>Retourne la liste des propriétés d'impression de la page.</summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d) 
        {
            if (d == null) return null;
            LVarParameter x;
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));
            // A heading row marked "h" in Display, followed by an unmarked subtitle row; both
            // leave Unit at its column default.
            dt.Rows.Add(new Object[] { d.Lang["Short circuit protection"].Value, "h", "" });
            dt.Rows.Add(new Object[] { d.Lang["Short circuit protection setting"].Value, "", "" });
            foreach (String s in _page1)
            {
                // Only LVarParameter entries are printed; other or missing names are skipped.
                x = d.Data[s] as LVarParameter;
                if (x != null) dt.Rows.Add(new Object[] { x.Num, x.Label, x.ValueFormatted, x.Unit.Label });
            }
            return dt;
        }
    }
}
