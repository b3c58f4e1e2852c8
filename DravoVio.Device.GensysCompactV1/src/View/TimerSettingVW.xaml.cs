/*
 * Shows the device's start, stop and other timer settings and builds a printable table of them.
 * The whole view works from one list of sixteen setting names, which is split into three print
 * groups. When the page loads, it reads two device flags once. These flags decide which groups of
 * setting controls are visible. The static members work from a device or data object that is
 * passed in, so callers can get the variable list, drop names the data does not hold, or build the
 * print table without creating a view.
 */
using DravoVio.Widget;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.GensysCompactV1.Define;


namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// Lógica de interacción para TimerSettingVW.xaml
    /// </summary>
    public partial class TimerSettingVW : LViewGensysCompact {

        /// <summary>
        /// Holds the union of _group1, _group2 and _group3 in the same order. PageVars and
        /// DeleteVarsFromList read this list, so keep it in step with the three groups.
        /// </summary>
        private static List<String> _pageVars = new List<String>() { "D1_TPS_MIN_PREDEM", "D1_TPS_PRECHAUFF",
            "D1_TPS_NON_DEM", "D1_TPS_ENTRE_DEM", "D1_TPS_WARM_UP", "D1_TPS_SPEED_STAB", "D1_SAFETY_ON_TIME_START",
            "D1_TM_FAIL_TO_START", "D1_TPS_VOLT_STAB", "D1_TPS_MAX_PREDEM", "D1_TM_MIN_CRANK", "D1_TPS_WARM_DOWN",
            "D1_TPS_STOP_ENGINE", "D1_TPS_REPOS_APRES_ARRET", "D1_TM_SENSOR_LOST", "D1_GEN_TM_STOP_HORN"};

        /// <summary>
        /// Start sequence settings. They are printed under the "Start sequence timers" heading.
        /// </summary>
        private static List<String> _group1 = new List<String>() { "D1_TPS_MIN_PREDEM", "D1_TPS_PRECHAUFF",
            "D1_TPS_NON_DEM", "D1_TPS_ENTRE_DEM", "D1_TPS_WARM_UP", "D1_TPS_SPEED_STAB", "D1_SAFETY_ON_TIME_START",
            "D1_TM_FAIL_TO_START", "D1_TPS_VOLT_STAB", "D1_TPS_MAX_PREDEM", "D1_TM_MIN_CRANK"};

        /// <summary>
        /// Stop sequence settings. They are printed under the "Stop sequence timers" heading.
        /// </summary>
        private static List<String> _group2 = new List<String>() { "D1_TPS_WARM_DOWN", "D1_TPS_STOP_ENGINE", "D1_TPS_REPOS_APRES_ARRET" };
        /// <summary>
        /// The remaining timers. They are printed under the "Others timers" heading.
        /// </summary>
        private static List<String> _group3 = new List<String>() { "D1_TM_SENSOR_LOST", "D1_GEN_TM_STOP_HORN" };

        public TimerSettingVW() {
            this.InitializeComponent();
            this.Loaded += this.TimerSettingVW_Loaded;
        }

        /// <summary>
        /// Visibility is set only once, on Loaded. If either flag changes on the device later, the
        /// layout does not follow until the page is loaded again.
        /// </summary>
        private void TimerSettingVW_Loaded(object sender, RoutedEventArgs e) {
            this.UpdateDisplayedParameters();
        }

        /// <summary>
        /// The DataContext must be an LDeviceGensysCompact whose Data holds both flag variables.
        /// Each setting is drawn by five controls with the prefixes LBL, LUPDOWN, UDSP, SL and
        /// LBLU, and they are always switched together. Settings not named in this method are left
        /// as the page defines them.
        /// </summary>
        private void UpdateDisplayedParameters() {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;

            // Convert.ToInt16 turns a null value into 0. So a D1_SYNCHRO_DYN_STATIC value of null
            // or 0 hides the voltage stabilisation row, and only 1 shows it. Hidden, unlike
            // Collapsed, still keeps the row's space in the layout.
            if (Convert.ToInt16(dev.Data["D1_SYNCHRO_DYN_STATIC"].Value) == 1) {
                LBL_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Visible;
                UDSP_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Visible;
                SL_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Visible;
                LBLU_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Visible;
            } else {
                LBL_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Hidden;
                SL_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TPS_VOLT_STAB.Visibility = System.Windows.Visibility.Hidden;
            }

            // With D1_EXTERNAL_START equal to 1, four settings are hidden (minimum pre-start,
            // warm-up, preheat and non-start). Fail-to-start and maximum pre-start are shown
            // instead.
            if (Convert.ToInt16(dev.Data["D1_EXTERNAL_START"].Value) == 1) {
                LBL_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                SL_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Hidden;

                LBL_TPS_WARM_UP.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TPS_WARM_UP.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TPS_WARM_UP.Visibility = System.Windows.Visibility.Hidden;
                SL_TPS_WARM_UP.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TPS_WARM_UP.Visibility = System.Windows.Visibility.Hidden;

                LBL_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Hidden;
                SL_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Hidden;

                LBL_TPS_NON_DEM.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TPS_NON_DEM.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TPS_NON_DEM.Visibility = System.Windows.Visibility.Hidden;
                SL_TPS_NON_DEM.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TPS_NON_DEM.Visibility = System.Windows.Visibility.Hidden;

                // In this branch only these two start timers stay visible.
                LBL_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Visible;
                UDSP_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Visible;
                SL_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Visible;
                LBLU_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Visible;

                LBL_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Visible;
                UDSP_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Visible;
                SL_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Visible;
                LBLU_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Visible;
            } else {
                LBL_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Visible;
                UDSP_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Visible;
                SL_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Visible;
                LBLU_TPS_MIN_PREDEM.Visibility = System.Windows.Visibility.Visible;

                LBL_TPS_WARM_UP.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TPS_WARM_UP.Visibility = System.Windows.Visibility.Visible;
                UDSP_TPS_WARM_UP.Visibility = System.Windows.Visibility.Visible;
                SL_TPS_WARM_UP.Visibility = System.Windows.Visibility.Visible;
                LBLU_TPS_WARM_UP.Visibility = System.Windows.Visibility.Visible;

                LBL_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Visible;
                UDSP_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Visible;
                SL_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Visible;
                LBLU_TPS_PRECHAUFF.Visibility = System.Windows.Visibility.Visible;

                LBL_TPS_NON_DEM.Visibility = System.Windows.Visibility.Visible;
                LUPDOWN_TPS_NON_DEM.Visibility = System.Windows.Visibility.Visible;
                UDSP_TPS_NON_DEM.Visibility = System.Windows.Visibility.Visible;
                SL_TPS_NON_DEM.Visibility = System.Windows.Visibility.Visible;
                LBLU_TPS_NON_DEM.Visibility = System.Windows.Visibility.Visible;

                LBL_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Hidden;
                SL_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TM_FAIL_TO_START.Visibility = System.Windows.Visibility.Hidden;

                LBL_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                LUPDOWN_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                UDSP_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                SL_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Hidden;
                LBLU_TPS_MAX_PREDEM.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a caller that changes it also
        /// changes what DeleteVarsFromList reads.
        /// </summary>
        public static List<String> PageVars {
            get {
                return TimerSettingVW._pageVars;
            }
        }

        /// <summary>
        /// Despite its name, this method leaves _pageVars unchanged. It builds a new list that
        /// keeps, in the same order, only the names for which the data indexer returns non-null.
        /// For example, if D1_GEN_TM_STOP_HORN is absent, the result holds 15 names.
        /// </summary>
        public static List<String> DeleteVarsFromList(LDataGensysCompact data) {
            List<String> newList = new List<String>();
            foreach (String p in TimerSettingVW._pageVars) {
                if (data[p] != null)
                    newList.Add(p);
            }
            return newList;
        }

        /// <summary>
        /// Unlike the SynchVW version, there is no IsPrime check here. Only a null device returns
        /// null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            if (d == null)
                return null;

            var table = new DataTable();
            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Heading rows pass three values into four columns, and DataTable leaves the missing
            // Unit cell at its default. The first row carries "h" in Display, while the section
            // rows below carry an empty Display.
            table.Rows.Add(d.Lang["Time-outs and delays"].Value, "h", "");
            table.Rows.Add(d.Lang["Start sequence timers"].Value, "", "");
            
            LVarParameter var;
            // A setting missing from d.Data is skipped, so its section may print fewer rows than
            // the group lists, or none at all.
            foreach (String v in _group1) {
                if (d.Data[v] != null) {
                    var = d.Data[v] as LVarParameter;
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            // The stop section heading comes after every start row, because the table keeps rows
            // in the order they are added.
            table.Rows.Add(d.Lang["Stop sequence timers"].Value, "", "");
            LVarParameter var2;
            foreach (String v in _group2) {
                if (d.Data[v] != null) {
                    var2 = d.Data[v] as LVarParameter;
                    table.Rows.Add(var2.Num, var2.Label, var2.ValueFormatted, var2.Unit.Label);
                }
            }

            // The last section heading, followed by the _group3 rows.
            table.Rows.Add(d.Lang["Others timers"].Value, "", "");
            LVarParameter var3;
            foreach (String v in _group3) {
                if (d.Data[v] != null) {
                    var3 = d.Data[v] as LVarParameter;
                    table.Rows.Add(var3.Num, var3.Label, var3.ValueFormatted, var3.Unit.Label);
                }
            }

            return table;
        }
    }
}
