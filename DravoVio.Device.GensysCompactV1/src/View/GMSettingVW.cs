/*
 * Shows a generator settings page and adjusts which rows and inputs are usable from values read
 * off the device bound as DataContext. When the page loads, the handler first applies
 * role-specific layout: a mains unit collapses one AVR row and may lock the low and high limit
 * inputs, and a prime unit collapses one generator row. It then sets default enabled states for
 * the AVR gain, offset, pulse window and pulse time inputs. It overrides those defaults if any
 * configured output function, standard or CANopen, holds the code 4705 or 4706. Two static helpers
 * work only from the name lists: one keeps the page names that exist in a device's data, and one
 * builds a four-column print table split into three headed sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour GMSettingVW.xaml
    /// </summary>
    public partial class GMSettingVW : LViewGensysCompact
    {
        public int Vprod;

        /// <summary>
        /// Every variable name the page uses, exposed through PageVars and filtered by
        /// DeleteVarsFromList. It holds the names of _group1, _group2 and _group3 joined in that
        /// order (12 + 2 + 5 = 19 entries). A name added to a print group must also be added here
        /// to appear in PageVars.
        /// </summary>
        private static List<string> _pageVars = new List<string>
                                                            {                                                                
                                                                "D1_GEN_KW_NOM",
                                                                "D1_GEN_KVAR_NOM",
                                                                "D1_GEN_V_NOM",
                                                                "D1_GEN_PT_RATIO",
                                                                "D1_GEN_NOM_KW2",
                                                                "D1_GEN_NOM_KVAR2",
                                                                "D1_VOLT_SETPOINT2",
                                                                "D1_GEN_CT_RATIO",
                                                                "D1_GEN_LOW_LIM",
                                                                "D1_GEN_HIGH_LIM",
                                                                "D1_LOAD_RAMP",
                                                                "D1_UNLOAD_RAMP",
                                                                "D1_TM_RE_SYNC",
                                                                "D1_NB_RE_SYNC",
                                                                
                                                                "D1_AVR_GAIN",
                                                                "D1_AVR_OFFSET",
                                                                "D1_VOLT_DROOP_G",
                                                                "D1_WIN_NONACT_PLUS_MINUS_U",
                                                                "D1_TM_PULSE_PLUS_MINUS_U"
                                                              };

        /// <summary>
        /// Names printed under the "Generator" heading by GetPrintView, in this row order.
        /// </summary>
        private static List<string> _group1 = new List<string>()
                                                                                                { 
                                                                "D1_GEN_KW_NOM",
                                                                "D1_GEN_KVAR_NOM",
                                                                "D1_GEN_V_NOM",
                                                                "D1_GEN_PT_RATIO",
                                                                "D1_GEN_NOM_KW2",
                                                                "D1_GEN_NOM_KVAR2",
                                                                "D1_VOLT_SETPOINT2",
                                                                "D1_GEN_CT_RATIO",
                                                                "D1_GEN_LOW_LIM",
                                                                "D1_GEN_HIGH_LIM",
                                                                "D1_LOAD_RAMP",
                                                                "D1_UNLOAD_RAMP"                                                                
                                                              };

        /// <summary>
        /// Names printed under the "Electrical fault" heading.
        /// </summary>
        private static List<string> _group2 = new List<string>()
                                                                        {
                                                                "D1_TM_RE_SYNC",
                                                                "D1_NB_RE_SYNC"
                                                              };

        /// <summary>
        /// Names printed under the "AVR control" heading. The first two are the gain and offset
        /// inputs, and the last two are the pulse inputs that the Loaded handler always sets to the
        /// opposite enabled state from gain and offset.
        /// </summary>
        private static List<string> _group3 = new List<string>()
                                                                        {
                                                                "D1_AVR_GAIN",
                                                                "D1_AVR_OFFSET",
                                                                "D1_VOLT_DROOP_G",
                                                                "D1_WIN_NONACT_PLUS_MINUS_U",
                                                                "D1_TM_PULSE_PLUS_MINUS_U"
                                                              };
        // Properties
        public static List<string> PageVars { get { return _pageVars; } }
      
        /// <summary>
        /// constructor
        /// </summary>
        public GMSettingVW()
        {
            InitializeComponent();
            // Layout changes wait for Loaded, where the bound device is read from DataContext.
            this.Loaded += new RoutedEventHandler(GMSettingVW_Loaded);
        }

        /// <summary>
        /// page loeaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GMSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast gives null when DataContext is not an LDeviceGensysCompact, and the next
            // line dereferences it. The page therefore expects that device type to be bound before
            // it loads.
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            if (dev.IsMains)
            {
                // Row index 2 of the AVR grid is collapsed to zero height for mains units, so it
                // takes no space while its controls still exist.
                AVRControl_Grid.RowDefinitions[2].Height = new GridLength(0);
                // Only a D1_MAINS_PARALLEL_MODE value of 0 disables the four controls (suffixes
                // _DSP, _NUD, _UDSP, _SL) of both the low and high limits. Any other value leaves
                // them as the XAML defines them.
                if (Convert.ToInt32(dev.Data["D1_MAINS_PARALLEL_MODE"].Value) == 0)
                {
                    D1_GEN_LOW_LIM_DSP.IsEnabled=false;
                    D1_GEN_LOW_LIM_NUD.IsEnabled = false;
                    D1_GEN_LOW_LIM_UDSP.IsEnabled = false;
                    D1_GEN_LOW_LIM_SL.IsEnabled = false;
                    D1_GEN_HIGH_LIM_DSP.IsEnabled = false;
                    D1_GEN_HIGH_LIM_NUD.IsEnabled = false;
                    D1_GEN_HIGH_LIM_UDSP.IsEnabled = false;
                    D1_GEN_HIGH_LIM_SL.IsEnabled = false;
                }
            }
            else if (dev.IsPrime)
            {
                // Prime units collapse row index 10 of the generator grid instead. Because this is
                // an else-if, a device flagged as both mains and prime gets only the mains
                // handling.
                Generator_Grid.RowDefinitions[10].Height = new GridLength(0);
            }
            //Control des taux de speed et tension
            D1_AVR_GAIN_DSP.IsEnabled = true;
            D1_AVR_GAIN_NUD.IsEnabled = true;
            D1_AVR_GAIN_UDSP.IsEnabled = true;
            D1_AVR_GAIN_SL.IsEnabled = true;
            D1_AVR_OFFSET_DSP.IsEnabled = true;
            D1_AVR_OFFSET_NUD.IsEnabled = true;
            D1_AVR_OFFSET_UDSP.IsEnabled = true;
            D1_AVR_OFFSET_SL.IsEnabled = true;
            //parametres uniquement visible si sortie specifique set
            D1_WIN_NONACT_PLUS_MINUS_U_DSP.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_U_NUD.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_U_UDSP.IsEnabled = false;
            D1_WIN_NONACT_PLUS_MINUS_U_SL.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_U_DSP.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_U_NUD.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_U_UDSP.IsEnabled = false;
            D1_TM_PULSE_PLUS_MINUS_U_SL.IsEnabled = false;

            //si sortie speed/volt specifique configuré le taux gain et offset est inaccessible
            foreach (string s in LDataGensysCompact.ListOutputsFunctions)
            {
                //si il y'a une sortie speed out ou voltage out
                if (Convert.ToInt32(dev.Data[s].Value) == 4705 || Convert.ToInt32(dev.Data[s].Value) == 4706)
                {
                    // Reached on the first standard output whose function value is 4705 or 4706.
                    // Gain and offset become read-only and the pulse window and pulse time become
                    // editable, reversing the defaults set above. If no output matches, the
                    // defaults stand.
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
                    D1_TM_PULSE_PLUS_MINUS_U_DSP.IsEnabled = true;
                    D1_TM_PULSE_PLUS_MINUS_U_NUD.IsEnabled = true;
                    D1_TM_PULSE_PLUS_MINUS_U_UDSP.IsEnabled = true;
                    D1_TM_PULSE_PLUS_MINUS_U_SL.IsEnabled = true;
                    // One match decides the outcome, so the scan stops; later matches would set
                    // the same states.
                    break;
                }
            }
            // A nonzero D1_CANOPEN_CONFIG_TYPE adds a second scan over CANopen output functions.
            // That scan can only apply the same switched state, never the defaults, so a match in
            // either scan wins.
            if (Convert.ToInt32(dev.Data["D1_CANOPEN_CONFIG_TYPE"].Value) != 0)
            {
                // The number of CANopen outputs to inspect is the sum of the four modules' digital
                // output counts, e.g. 8 + 8 + 0 + 0 = 16; a total of 0 skips the scan.
                int outputsAvailable = Convert.ToInt32(dev.Data["D1_MOD01_NB_DIGITAL_OUTPUT"].Value) + Convert.ToInt32(dev.Data["D1_MOD02_NB_DIGITAL_OUTPUT"].Value) + Convert.ToInt32(dev.Data["D1_MOD03_NB_DIGITAL_OUTPUT"].Value) + Convert.ToInt32(dev.Data["D1_MOD04_NB_DIGITAL_OUTPUT"].Value);
                if (outputsAvailable > 0)
                {
                    // Counts entries already checked and stops the loop when it equals
                    // outputsAvailable. With 16 available, only the first 16 names of
                    // ListCANOpenOutputsFunctions are read, however long that list is.
                    int outputOccurence = 0;
                    foreach (string s in LDataGensysCompact.ListCANOpenOutputsFunctions)
                    {
                        if (outputOccurence == outputsAvailable)
                            break;//to exit as soon as all the outputs know have been consideerd
                        //si il y'a une sortie speed out ou voltage out
                        if (Convert.ToInt32(dev.Data[s].Value) == 4705 || Convert.ToInt32(dev.Data[s].Value) == 4706)
                        {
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
                            D1_TM_PULSE_PLUS_MINUS_U_DSP.IsEnabled = true;
                            D1_TM_PULSE_PLUS_MINUS_U_NUD.IsEnabled = true;
                            D1_TM_PULSE_PLUS_MINUS_U_UDSP.IsEnabled = true;
                            D1_TM_PULSE_PLUS_MINUS_U_SL.IsEnabled = true;
                            break;
                        }
                        outputOccurence++;
                    }
                }
            }
        }

        /// <summary>
        /// delete null variables from the list to not over request
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // Builds a new list instead of editing _pageVars, so the shared static list keeps
            // every name. A name is kept only when the data indexer returns a non-null variable
            // for it. Order follows _pageVars, and if none exist the result is empty rather than
            // null.
            List<string> theList = new List<string>();
            foreach (string v in _pageVars)
            {
                if (data[v] != null)
                    theList.Add(v);
            }
            return theList;
        }

        /// <summary>
        /// gestion de l'impression en mode data grid
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device yields null instead of a table, so callers must handle both results.
            if (d == null) return null;
            System.Data.DataTable dt = new System.Data.DataTable();
            // Four string columns. Section heading rows carry the localised title in Name and
            // leave the other columns empty, except the first row, which has "h" in Display.
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));


            // The "Generator" title appears twice: once marked with "h" in Display, then as the
            // plain heading of the first section.
            dt.Rows.Add(new object[] { d.Lang["Generator"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Generator"].Value, "", "", "" });
            LVarParameter var;
            foreach (string v in _group1)
            {
                // Missing variables are skipped, so the table lists only what the device has. Each
                // present one is cast to LVarParameter and its Unit is read, so both are expected
                // to be set.
                if (d.Data[v] != null)
                {
                    var = d.Data[v] as LVarParameter;
                    // Row content: parameter number, label, formatted value and unit label.
                    dt.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            // Second section heading; its two names use the same skip-if-missing rule.
            dt.Rows.Add(new object[] { d.Lang["Electrical fault"].Value, "", "", "" });
            LVarParameter var1;
            foreach (string v in _group2)
            {
                if (d.Data[v] != null)
                {
                    var1 = d.Data[v] as LVarParameter;
                    dt.Rows.Add(new object[] { var1.Num, var1.Label, var1.ValueFormatted, var1.Unit.Label });
                }
            }
            // Third section heading, followed by the AVR names from _group3.
            dt.Rows.Add(new object[] { d.Lang["AVR control"].Value, "", "", "" });
            LVarParameter var2;
            foreach (string v in _group3)
            {
                if (d.Data[v] != null)
                {
                    var2 = d.Data[v] as LVarParameter;
                    dt.Rows.Add(new object[] { var2.Num, var2.Label, var2.ValueFormatted, var2.Unit.Label });
                }
            }

            return dt;
        }
    }
}
