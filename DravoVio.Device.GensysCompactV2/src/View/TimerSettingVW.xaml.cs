/*
 * Builds the timer settings page from fifteen named timer parameters, sorted into start-sequence,
 * stop-sequence and other timers. The static members work without a view instance. One filters the
 * name list against a device's data. The other flattens the three groups into a four-column table
 * for printing. When the view loads, it reads engine type, synchronisation mode and external-start
 * values from the device bound as DataContext. It then picks the start-sequence picture, shows or
 * collapses parameter controls and sets grid row heights to match.
 */
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DravoVio.Device.GensysCompactV2.Define;
using System.Data;
namespace DravoVio.Device.GensysCompactV2.View
{
    public partial class TimerSettingVW : LViewGensysCompact
    {
        /// <summary>
        /// Every timer name this page shows, in display order. It is exactly _group1, _group2 and
        /// _group3 joined in that order, so a name added here also needs a place in one group to
        /// appear in the print table.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_TPS_MIN_PREDEM", "D1_TPS_PRECHAUFF", 
                                                                "D1_TPS_IGNITION_ON", "D1_TPS_GAS_ON", 
                                                                "D1_TPS_WARM_UP", "D1_TPS_SPEED_STAB", 
                                                                "D1_SAFETY_ON_TIME_START", "D1_TM_FAIL_TO_START", 
                                                                "D1_TPS_VOLT_STAB", "D1_TPS_MAX_PREDEM", 
                                                                "D1_TPS_WARM_DOWN", "D1_TPS_IGNITION_OFF", 
                                                                "D1_TPS_STOP_ENGINE", "D1_TM_UNEXPECTED_GE_STOP",
                                                                "D1_GEN_TM_STOP_HORN"
                                                                };

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a caller that edits it changes the
        /// names that every instance and DeleteVarsFromList see.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Start-sequence timers, printed by GetPrintView under the first section title.
        /// </summary>
        private static List<string> _group1 = new List<string>() { "D1_TPS_MIN_PREDEM", "D1_TPS_PRECHAUFF", 
                                                                "D1_TPS_IGNITION_ON", "D1_TPS_GAS_ON", 
                                                                "D1_TPS_WARM_UP", "D1_TPS_SPEED_STAB", 
                                                                "D1_SAFETY_ON_TIME_START", "D1_TM_FAIL_TO_START", 
                                                                "D1_TPS_VOLT_STAB", "D1_TPS_MAX_PREDEM"};

        /// <summary>
        /// Stop-sequence timers, printed under the second section title.
        /// </summary>
        private static List<string> _group2 = new List<string>() { "D1_TPS_WARM_DOWN", 
                                                                "D1_TPS_IGNITION_OFF", 
                                                                "D1_TPS_STOP_ENGINE"};

        /// <summary>
        /// Remaining timers, printed under the last section title.
        /// </summary>
        private static List<string> _group3 = new List<string>() { "D1_TM_UNEXPECTED_GE_STOP",
                                                                "D1_GEN_TM_STOP_HORN"};

        /// <summary>
        /// Builds a new list holding only the names for which the given data returns a non-null
        /// entry. It keeps the order of _pageVars and leaves that list unchanged. For example, if
        /// data has no D1_TPS_VOLT_STAB entry, the result holds 14 of the 15 names.
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> pageVarsNew = new List<string>();

            foreach (string o in _pageVars)
            {
                if (data[o] != null)
                {
                    pageVarsNew.Add(o);
                }
            }

            return pageVarsNew;
        }

        /// <summary>
        /// Returns null when no device is given. Otherwise it builds a table with Name, Display,
        /// Value and Unit columns. Section titles come from the device's language table and fill
        /// only the leading columns. Each parameter row holds its number, label, formatted value
        /// and unit label.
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

            // The leading title row carries "h" in the Display column, where the section title
            // rows below leave it empty.
            dt.Rows.Add(d.Lang["Timers"].Value, "h", "");
            dt.Rows.Add(d.Lang["Start sequence timers"].Value, "", "");
            foreach (string e in _group1)
            {
                // Names the device data does not hold are skipped, so a section can end up as a
                // title with no parameter rows under it.
                if (d.Data[e] != null)
                {
                    LVarParameter var = d.Data[e] as LVarParameter;
                    dt.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            dt.Rows.Add(d.Lang["Stop sequence timers"].Value, "", "");
            foreach (string e in _group2)
            {
                if (d.Data[e] != null)
                {
                    LVarParameter var = d.Data[e] as LVarParameter;
                    dt.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }
            dt.Rows.Add(d.Lang["Others timers"].Value, "", "");
            foreach (string e in _group3)
            {
                if (d.Data[e] != null)
                {
                    LVarParameter var = d.Data[e] as LVarParameter;
                    dt.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return dt;
        }

        /// <summary>
        /// The device is not read here; all layout changes wait for Loaded, when DataContext is
        /// read.
        /// </summary>
        public TimerSettingVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(TimerSettingVW_Loaded);
        }

        /// <summary>
        /// Reads three device values, each converted with Convert.ToInt16, and adjusts the view
        /// once per load. D1_ENGINE_TYPE 0 selects the diesel start-sequence picture and any other
        /// value the gas one. D1_SYNCHRO_DYN_STATIC 1 shows the five D1_TPS_VOLT_STAB controls, and
        /// any other value collapses them.
        /// </summary>
        void TimerSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must hold an LDeviceGensysCompact by the time the view loads, because
            // dev.Data is read directly below.
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;

            // BeginInit and EndInit bracket the UriSource assignment so the image loads once from
            // the chosen pack URI, a resource in the DravoVio.Device.GensysCompactV2 assembly.
            BitmapImage bi3 = new BitmapImage();
            bi3.BeginInit();
            if (Convert.ToInt16(dev.Data["D1_ENGINE_TYPE"].Value) == 0)
            {
                bi3.UriSource = new Uri("pack://application:,,,/DravoVio.Device.GensysCompactV2;component/Image/StartSequenceDiesel.png", UriKind.Absolute);
            }
            else
            {
                bi3.UriSource = new Uri("pack://application:,,,/DravoVio.Device.GensysCompactV2;component/Image/StartSequenceGas.png", UriKind.Absolute);
            }
            bi3.EndInit();
            StartSequenceImg.Source = bi3;

            if (Convert.ToInt16(dev.Data["D1_SYNCHRO_DYN_STATIC"].Value) == 1)
            {
                LBL_TPS_VOLT_STAB.Visibility = Visibility.Visible;
                LUPDOWN_TPS_VOLT_STAB.Visibility = Visibility.Visible;
                UDSP_TPS_VOLT_STAB.Visibility = Visibility.Visible;
                SL_TPS_VOLT_STAB.Visibility = Visibility.Visible;
                LBLU_TPS_VOLT_STAB.Visibility = Visibility.Visible;
            }
            else
            {
                LBL_TPS_VOLT_STAB.Visibility = Visibility.Collapsed;
                LUPDOWN_TPS_VOLT_STAB.Visibility = Visibility.Collapsed;
                UDSP_TPS_VOLT_STAB.Visibility = Visibility.Collapsed;
                SL_TPS_VOLT_STAB.Visibility = Visibility.Collapsed;
                LBLU_TPS_VOLT_STAB.Visibility = Visibility.Collapsed;
            }

            // With D1_EXTERNAL_START at 1, the TPS_MIN_PREDEM, TPS_WARM_UP and TPS_PRECHAUFF
            // controls collapse, and the TM_FAIL_TO_START and TPS_MAX_PREDEM controls show. With
            // any other value the reverse holds. Each parameter has five controls, the LBL,
            // LUPDOWN, UDSP, SL and LBLU ones. All five must change together or a row shows in
            // part.
            if (Convert.ToInt16(dev.Data["D1_EXTERNAL_START"].Value) == 1)
            {
                LBL_TPS_MIN_PREDEM.Visibility = Visibility.Collapsed;
                LUPDOWN_TPS_MIN_PREDEM.Visibility = Visibility.Collapsed;
                UDSP_TPS_MIN_PREDEM.Visibility = Visibility.Collapsed;
                SL_TPS_MIN_PREDEM.Visibility = Visibility.Collapsed;
                LBLU_TPS_MIN_PREDEM.Visibility = Visibility.Collapsed;
                LBL_TPS_WARM_UP.Visibility = Visibility.Collapsed;
                LUPDOWN_TPS_WARM_UP.Visibility = Visibility.Collapsed;
                UDSP_TPS_WARM_UP.Visibility = Visibility.Collapsed;
                SL_TPS_WARM_UP.Visibility = Visibility.Collapsed;
                LBLU_TPS_WARM_UP.Visibility = Visibility.Collapsed;
                LBL_TPS_PRECHAUFF.Visibility = Visibility.Collapsed;
                LUPDOWN_TPS_PRECHAUFF.Visibility = Visibility.Collapsed;
                UDSP_TPS_PRECHAUFF.Visibility = Visibility.Collapsed;
                SL_TPS_PRECHAUFF.Visibility = Visibility.Collapsed;
                LBLU_TPS_PRECHAUFF.Visibility = Visibility.Collapsed;

                LBL_TM_FAIL_TO_START.Visibility = Visibility.Visible;
                LUPDOWN_TM_FAIL_TO_START.Visibility = Visibility.Visible;
                UDSP_TM_FAIL_TO_START.Visibility = Visibility.Visible;
                SL_TM_FAIL_TO_START.Visibility = Visibility.Visible;
                LBLU_TM_FAIL_TO_START.Visibility = Visibility.Visible;
                LBL_TPS_MAX_PREDEM.Visibility = Visibility.Visible;
                LUPDOWN_TPS_MAX_PREDEM.Visibility = Visibility.Visible;
                UDSP_TPS_MAX_PREDEM.Visibility = Visibility.Visible;
                SL_TPS_MAX_PREDEM.Visibility = Visibility.Visible;
                LBLU_TPS_MAX_PREDEM.Visibility = Visibility.Visible;


                // Collapsed controls leave an Auto row empty. Here the heights of start grid rows
                // 2 and 3 (preheat and warm-up) and stop grid row 1 are forced to 0. The other
                // branch sets these heights back to Auto.
                this.StartSequenceTimers_Grid.RowDefinitions[2].Height = new GridLength(0);
                this.StartSequenceTimers_Grid.RowDefinitions[3].Height = new GridLength(0);
                this.StopSequenceTimers_Grid.RowDefinitions[1].Height = new GridLength(0);
            }
            else
            {
                // Row heights go back to Auto before the controls are shown again, undoing zero
                // heights that an earlier load with external start at 1 may have left.
                this.StartSequenceTimers_Grid.RowDefinitions[2].Height = GridLength.Auto;
                this.StartSequenceTimers_Grid.RowDefinitions[3].Height = GridLength.Auto;
                this.StopSequenceTimers_Grid.RowDefinitions[1].Height = GridLength.Auto;

                LBL_TPS_MIN_PREDEM.Visibility = Visibility.Visible;
                LUPDOWN_TPS_MIN_PREDEM.Visibility = Visibility.Visible;
                UDSP_TPS_MIN_PREDEM.Visibility = Visibility.Visible;
                SL_TPS_MIN_PREDEM.Visibility = Visibility.Visible;
                LBLU_TPS_MIN_PREDEM.Visibility = Visibility.Visible;
                LBL_TPS_WARM_UP.Visibility = Visibility.Visible;
                LUPDOWN_TPS_WARM_UP.Visibility = Visibility.Visible;
                UDSP_TPS_WARM_UP.Visibility = Visibility.Visible;
                SL_TPS_WARM_UP.Visibility = Visibility.Visible;
                LBLU_TPS_WARM_UP.Visibility = Visibility.Visible;
                LBL_TPS_PRECHAUFF.Visibility = Visibility.Visible;
                LUPDOWN_TPS_PRECHAUFF.Visibility = Visibility.Visible;
                UDSP_TPS_PRECHAUFF.Visibility = Visibility.Visible;
                SL_TPS_PRECHAUFF.Visibility = Visibility.Visible;
                LBLU_TPS_PRECHAUFF.Visibility = Visibility.Visible;

                LBL_TM_FAIL_TO_START.Visibility = Visibility.Collapsed;
                LUPDOWN_TM_FAIL_TO_START.Visibility = Visibility.Collapsed;
                UDSP_TM_FAIL_TO_START.Visibility = Visibility.Collapsed;
                SL_TM_FAIL_TO_START.Visibility = Visibility.Collapsed;
                LBLU_TM_FAIL_TO_START.Visibility = Visibility.Collapsed;
                LBL_TPS_MAX_PREDEM.Visibility = Visibility.Collapsed;
                LUPDOWN_TPS_MAX_PREDEM.Visibility = Visibility.Collapsed;
                UDSP_TPS_MAX_PREDEM.Visibility = Visibility.Collapsed;
                SL_TPS_MAX_PREDEM.Visibility = Visibility.Collapsed;
                LBLU_TPS_MAX_PREDEM.Visibility = Visibility.Collapsed;
            }
        }
    }
}
