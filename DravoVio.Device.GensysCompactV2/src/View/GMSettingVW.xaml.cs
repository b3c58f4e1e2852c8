/*
 * Code-behind for a WPF settings view that, once loaded, enables or disables its limit and AVR
 * controls from values in the bound device's Data, and builds a printable table of the same
 * parameters. The Loaded handler reads DataContext as LDeviceGensysCompact, applies a mains-only
 * rule, sets default AVR control states and then lets two scans of output-function values override
 * them. Three static name lists drive printing in GetPrintView section by section, while _pageVars
 * holds all of them for DeleteVarsFromList. The static members need no view instance and read only
 * the data or device passed to them.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Windows;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Logique d'interaction pour GMSettingVW.xaml
    /// </summary>
    public partial class GMSettingVW : LViewGensysCompact
    {
        #region Attributs statiques

        /// <summary>
        /// Holds the 17 names of _group1, _group2 and _group3 in the same order; nothing links them
        /// in code, so a name added to a group but not here is printed yet not returned by
        /// DeleteVarsFromList.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "D1_GEN_KW_NOM", "D1_GEN_KVAR_NOM", "D1_GEN_V_NOM", "D1_GEN_PT_RATIO", "D1_GEN_CT_RATIO", "D1_GEN_LOW_LIM_PCT", "D1_GEN_HIGH_LIM_PCT", "D1_LOAD_RAMP", "D1_UNLOAD_RAMP", "D1_TM_RE_SYNC", "D1_NB_RE_SYNC", "D1_AVR_OUTPUT_INVERT", "D1_AVR_GAIN", "D1_AVR_OFFSET", "D1_VOLT_DROOP_G", "D1_WIN_NONACT_PLUS_MINUS_U", "D1_PULSE_U_DIVIDER" };
        /// <summary>
        /// Names printed under the "Generator" section of GetPrintView.
        /// </summary>
        private static List<string> _group1 = new List<string> { "D1_GEN_KW_NOM", "D1_GEN_KVAR_NOM", "D1_GEN_V_NOM", "D1_GEN_PT_RATIO", "D1_GEN_CT_RATIO", "D1_GEN_LOW_LIM_PCT", "D1_GEN_HIGH_LIM_PCT", "D1_LOAD_RAMP", "D1_UNLOAD_RAMP" };
        /// <summary>
        /// Names printed under the "Electrical fault" section.
        /// </summary>
        private static List<string> _group2 = new List<string> { "D1_TM_RE_SYNC", "D1_NB_RE_SYNC" };
        /// <summary>
        /// Names printed under the "AVR control" section; the Loaded handler switches the same
        /// parameters' controls.
        /// </summary>
        private static List<string> _group3 = new List<string> { "D1_AVR_OUTPUT_INVERT", "D1_AVR_GAIN", "D1_AVR_OFFSET", "D1_VOLT_DROOP_G", "D1_WIN_NONACT_PLUS_MINUS_U", "D1_PULSE_U_DIVIDER" };

        #endregion

        #region Constructeur

        public GMSettingVW()
        {
            InitializeComponent();
            // The enabling logic waits for Loaded so that DataContext is set; WPF can raise Loaded
            // more than once, and each time the states are recomputed from the current data.
            Loaded += GMSettingVW_Loaded;
        }

        #endregion
        #region Public attributs

        /// <summary>
        /// Returns the shared static list itself, so a caller that changes it changes what every
        /// view and DeleteVarsFromList see.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public int Vprod;
        #endregion

        #region Methods

        private void GMSettingVW_Loaded(object sender, RoutedEventArgs e)
        {


            var d = DataContext as LDeviceGensysCompact;
            //----------------Mains----------------------- 
            if (d.IsMains)
            {
                // For a mains device the fourth row of the AVR grid is collapsed to zero height,
                // hiding whatever that row holds.
                AVRControl_Grid.RowDefinitions[3].Height = new System.Windows.GridLength(0);
                // Only a parallel mode value of 0 disables the low and high limit controls; any
                // other value leaves them in their XAML state, as they are not re-enabled here.
                if (Convert.ToInt32(d.Data["D1_MAINS_PARALLEL_MODE"].Value) == 0)
                {
                    D1_GEN_LOW_LIM_DSP.IsEnabled = false;
                    D1_GEN_LOW_LIM_NUD.IsEnabled = false;
                    D1_GEN_LOW_LIM_UDSP.IsEnabled = false;
                    D1_GEN_LOW_LIM_SL.IsEnabled = false;
                    D1_GEN_HIGH_LIM_DSP.IsEnabled = false;
                    D1_GEN_HIGH_LIM_NUD.IsEnabled = false;
                    D1_GEN_HIGH_LIM_UDSP.IsEnabled = false;
                    D1_GEN_HIGH_LIM_SL.IsEnabled = false;
                }

            }
            //----------------Start----------------------- 

            D1_AVR_OUTPUT_INVERT_DSP.IsEnabled = true;
            // These defaults must be set before the two scans below, since the scans only flip
            // states on a match; moving them after would undo any match.
            D1_AVR_OUTPUT_INVERT_Checkbox.IsEnabled = true;
            D1_AVR_GAIN_DSP.IsEnabled = true;
            D1_AVR_GAIN_NUD.IsEnabled = true;
            D1_AVR_GAIN_UDSP.IsEnabled = true;
            D1_AVR_GAIN_SL.IsEnabled = true;
            D1_AVR_OFFSET_DSP.IsEnabled = true;
            D1_AVR_OFFSET_NUD.IsEnabled = true;
            D1_AVR_OFFSET_UDSP.IsEnabled = true;
            D1_AVR_OFFSET_SL.IsEnabled = true;
            D1_WIN_NONACT_PLUS_MINUS_U_DSP.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_U_NUD.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_U_UDSP.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_U_SL.IsEnabled = false;
            D1_PULSE_U_DIVIDER_DSP.IsEnabled = false;
            D1_PULSE_U_DIVIDER_NUD.IsEnabled = false;
            D1_PULSE_U_DIVIDER_UDSP.IsEnabled = false;
            D1_PULSE_U_DIVIDER_SL.IsEnabled = false;


            // The first output function whose value is 4701 or 4702 swaps the states: invert, gain
            // and offset controls are disabled and the window and divider controls enabled; break
            // stops after that first match because later matches would set the same states.
            foreach (var d1s_cfg_output in LDataGensysCompact.ListOutputsFunctions)
            {
                if ((Convert.ToInt32(d.Data[d1s_cfg_output].Value) == 4701) || (Convert.ToInt32(d.Data[d1s_cfg_output].Value) == 4702))
                {
                    D1_AVR_OUTPUT_INVERT_DSP.IsEnabled = false;
                    D1_AVR_OUTPUT_INVERT_Checkbox.IsEnabled = false;
                    D1_AVR_GAIN_DSP.IsEnabled = false;
                    D1_AVR_GAIN_NUD.IsEnabled = false;
                    D1_AVR_GAIN_UDSP.IsEnabled = false;
                    D1_AVR_GAIN_SL.IsEnabled = false;
                    D1_AVR_OFFSET_DSP.IsEnabled = false;
                    D1_AVR_OFFSET_NUD.IsEnabled = false;
                    D1_AVR_OFFSET_UDSP.IsEnabled = false;
                    D1_AVR_OFFSET_SL.IsEnabled = false;
                    D1_WIN_NONACT_PLUS_MINUS_U_DSP.IsEnabled = true;
                    D1_WIN_NONACT_PLUS_MINUS_U_NUD.IsEnabled = true;
                    D1_WIN_NONACT_PLUS_MINUS_U_UDSP.IsEnabled = true;
                    D1_WIN_NONACT_PLUS_MINUS_U_SL.IsEnabled = true;
                    D1_PULSE_U_DIVIDER_DSP.IsEnabled = true;
                    D1_PULSE_U_DIVIDER_NUD.IsEnabled = true;
                    D1_PULSE_U_DIVIDER_UDSP.IsEnabled = true;
                    D1_PULSE_U_DIVIDER_SL.IsEnabled = true;
                    break;
                }
            }
            {
                // The CAN scan runs only when D1_MOD_ID_01 is non-zero; otherwise the states from
                // the first scan stand.
                if (Convert.ToInt32(d.Data["D1_MOD_ID_01"].Value) != 0)
                {
                    // Adds the digital output counts of four modules; the sum caps how many CAN
                    // output entries are inspected below.
                    int nbDigitalOutputs = Convert.ToInt32(d.Data["D1_MOD01_NB_DIGITAL_OUTPUT"].Value) + Convert.ToInt32(d.Data["D1_MOD02_NB_DIGITAL_OUTPUT"].Value) + Convert.ToInt32(d.Data["D1_MOD03_NB_DIGITAL_OUTPUT"].Value) + Convert.ToInt32(d.Data["D1_MOD04_NB_DIGITAL_OUTPUT"].Value);
                    if (nbDigitalOutputs > 0)
                    {
                        // Counts non-matching entries, so the loop stops after nbDigitalOutputs
                        // entries: with a sum of 3, only the first three entries of
                        // ListCANOpenOutputsFunctions are checked.
                        int counter = 0;
                        foreach( var ddea_cfg_output in LDataGensysCompact.ListCANOpenOutputsFunctions)
                        {
                            if (counter == nbDigitalOutputs)
                                break;
                            // A value of 4705 or 4706 applies the same swap as the first scan; it
                            // can only move controls toward that state, never back to the
                            // defaults.
                            if ((Convert.ToInt32(d.Data[ddea_cfg_output].Value) == 4705) || (Convert.ToInt32(d.Data[ddea_cfg_output].Value) == 4706))
                            {
                                D1_AVR_OUTPUT_INVERT_DSP.IsEnabled = false;
                                D1_AVR_OUTPUT_INVERT_Checkbox.IsEnabled = false;
                                D1_AVR_GAIN_DSP.IsEnabled = false;
                                D1_AVR_GAIN_NUD.IsEnabled = false;
                                D1_AVR_GAIN_UDSP.IsEnabled = false;
                                D1_AVR_GAIN_SL.IsEnabled = false;
                                D1_AVR_OFFSET_DSP.IsEnabled = false;
                                D1_AVR_OFFSET_NUD.IsEnabled = false;
                                D1_AVR_OFFSET_UDSP.IsEnabled = false;
                                D1_AVR_OFFSET_SL.IsEnabled = false;
                                D1_WIN_NONACT_PLUS_MINUS_U_DSP.IsEnabled = true;
                                D1_WIN_NONACT_PLUS_MINUS_U_NUD.IsEnabled = true;
                                D1_WIN_NONACT_PLUS_MINUS_U_UDSP.IsEnabled = true;
                                D1_WIN_NONACT_PLUS_MINUS_U_SL.IsEnabled = true;
                                D1_PULSE_U_DIVIDER_DSP.IsEnabled = true;
                                D1_PULSE_U_DIVIDER_NUD.IsEnabled = true;
                                D1_PULSE_U_DIVIDER_UDSP.IsEnabled = true;
                                D1_PULSE_U_DIVIDER_SL.IsEnabled = true;
                                break;
                            }
                            else
                            {
                                ++counter;
                                continue;
                            }
                        }
                             
                        
                    }
                    
                }  
            }

        }

        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // Builds a new list each call, keeping _pageVars order and leaving out any name for
            // which data returns null; it is empty when none is present.
            List<string> res = new List<string>();
            foreach (string var in _pageVars)
            {
                if (data[var] != null) res.Add(var);
            }
            return res;
        }

        #endregion

        #region Print

        /// <summary>
        /// Permet de retourner la DataTable pour l'impression.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns>DataTable pour l'impression.</returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device yields null rather than an empty table, so callers must check the
            // result.
            if (d == null) return null;
            var dt = new DataTable();
            // All four columns hold strings; parameter rows fill Name with the parameter number,
            // Display with its label, Value with the formatted value and Unit with the unit label.
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));
            // The first row puts the localized "Generator" text in Name with "h" in Display, and
            // the next row repeats the text with empty cells as the section title; later sections
            // get only the plain title row.
            dt.Rows.Add(d.Lang["Generator"].Value, "h", "", "");
            dt.Rows.Add(d.Lang["Generator"].Value, "", "", "");
            LVarParameter varParam;
            foreach (string var in _group1)
            {
                // Names absent from Data are skipped, so a section whose names are all missing
                // prints as its title row alone.
                if (d.Data[var] != null)
                {
                    varParam = d.Data[var] as LVarParameter;
                    dt.Rows.Add(varParam.Num, varParam.Label, varParam.ValueFormatted, varParam.Unit.Label);
                }
            }
            dt.Rows.Add(d.Lang["Electrical fault"].Value, "", "", "");
            LVarParameter varParam2;
            foreach (string var in _group2)
            {
                if (d.Data[var] != null)
                {
                    varParam2 = d.Data[var] as LVarParameter;
                    dt.Rows.Add(varParam2.Num, varParam2.Label, varParam2.ValueFormatted, varParam2.Unit.Label);
                }
            }
            dt.Rows.Add(d.Lang["AVR control"].Value, "", "", "");
            LVarParameter varParam3;
            foreach (string var in _group3)
            {
                if (d.Data[var] != null)
                {
                    varParam3 = d.Data[var] as LVarParameter;
                    dt.Rows.Add(varParam3.Num, varParam3.Label, varParam3.ValueFormatted, varParam3.Unit.Label);
                }
            }
            // Rows follow the group lists' order: the two "Generator" rows, then the group rows,
            // then each later title followed by its rows.
            return dt;
        }

        #endregion

    }
}
