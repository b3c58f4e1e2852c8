/*
 * Shows live generator measurements and keeps them refreshed while the page is loaded. On Loaded
 * it caches the bound device and reads the voltage schema from the device, falling back to its
 * stored data. The schema chooses which of three voltage/current diagrams is visible, and then a
 * two-second timer starts. Each tick downloads the eleven PageVars names through SCADA_ONE unless
 * the device is blocked; Unloaded disables the timer. Static helpers expose those names, filter
 * them against a data set and build a printable table of voltages, current, power and frequency.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.MasterCompact.Define;


namespace DravoVio.Device.MasterCompact.View 
{
    /// <summary>
    /// Logique d'interaction pour MainGlobalViewVW.xaml
    /// </summary>
    public partial class MainGlobalViewVW : LViewGensysCompact
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so each tick's download runs
        /// off the UI thread.
        /// </summary>
        System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device cached in Loaded and read by the timer callback. It keeps whatever Loaded found
        /// until the next Loaded.
        /// </summary>
        LDeviceGensysCompact dev;


        #region Constructor

        public MainGlobalViewVW()
        {
            InitializeComponent();

            this.Loaded += MainGlobalViewVW_Loaded;
            this.Unloaded += MainGlobalViewVW_Unloaded;
        }

        private void MainGlobalViewVW_Loaded(object source, RoutedEventArgs e)
        {
            // Without a bound device the method returns before the timer is created, so no polling
            // happens for this load.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null) return;
            int voltSchema = 2;
            List<LVariableIF> ll = new List<LVariableIF>();
            // Asks the device for a fresh D1_VOLTAGE_SCHEMA. A null or empty result falls back to
            // the value already held in dev.Data; otherwise the first returned parameter is used.
            ll = dev.DownloadDataValues(new List<string>() { "D1_VOLTAGE_SCHEMA" });
            if (ll == null || ll.Count == 0)
            {
                 voltSchema = Convert.ToInt32(dev.Data["D1_VOLTAGE_SCHEMA"].Value);
            }
            else
            {
                LVarParameter p1 = ll[0] as LVarParameter;
                 voltSchema = Convert.ToInt16(p1.Value);
            }
            // Schema 0 shows VoltCurrent_Monophase, 1 shows VoltCurrent_Biphase_180 and 2 shows
            // VoltCurrent_Triphase_120. Any other value, e.g. 5, also shows
            // VoltCurrent_Biphase_180. Hidden keeps the layout space of the diagrams not shown.
            switch(voltSchema)
            {
                case 0:
                    VoltCurrent_Monophase.Visibility = Visibility.Visible;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Visible;
                    break;
                default:
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Visible;
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    break;
            }
            InitScadaUnitTimer();

        }

        /// <summary>
        /// Disables only the timer held in the field. Each Loaded builds a new timer through
        /// InitScadaUnitTimer, so reloading the page starts polling again.
        /// </summary>
        private void MainGlobalViewVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null) tmrScadaUnit.Enabled = false;
        }
        #endregion

        #region Function

        /// <summary>
        /// Interval is in milliseconds, so once Enabled is set the device is polled every 2 s.
        /// AutoReset keeps its default of true, so the timer repeats.
        /// </summary>
        void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();

            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {         
            UpdateScadaData(dev);
            // Setting Interval on a running timer restarts its count. The next tick therefore
            // comes 2 s after this download returns, not 2 s after this tick began.
            tmrScadaUnit.Interval = 2000;
        }
        void UpdateScadaUnit(LDeviceGensysCompact dev)
        {

        }
        void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // Skips the download when the device is missing or bloc_device is set.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        #endregion
        #region Function Static
        /// <summary>
        /// Returns a new list on each call with the same eleven names as PageVars, so callers can
        /// modify the result freely.
        /// </summary>
        public static List<string> UnitPageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_V1", "D1_GEN_V2", "D1_GEN_V3", //ph-n Voltage
                    "D1_GEN_U31", "D1_GEN_U23", "D1_GEN_U12", //ph-ph Voltage 
                    "D1_GEN_I1", "D1_GEN_KW", "D1_GEN_KVAR", //Current, power
                    "D1_GEN_COSPHI", //Cos phi
                    "D1_GEN_FREQ", //Freq. 
                };
            }
        }

        /// <summary>
        /// A new list per call; these eleven names are what the timer downloads on each tick.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_V1", "D1_GEN_V2", "D1_GEN_V3", //ph-n Voltage
                    "D1_GEN_U31", "D1_GEN_U23", "D1_GEN_U12", //ph-ph Voltage 
                    "D1_GEN_I1", "D1_GEN_KW", "D1_GEN_KVAR", //Current, power
                    "D1_GEN_COSPHI", //Cos phi
                    "D1_GEN_FREQ", //Freq. 
                };
            }
        }
        /// <summary>
        /// Keeps, in PageVars order, only the names for which data has a non-null entry. For
        /// example, if data had no D1_GEN_KVAR entry, the result would hold ten names. Nothing is
        /// removed from data itself.
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> activeVars = new List<string>();
                foreach (string item in PageVars)
                {
                    if (data[item] != null)
                    {
                        activeVars.Add(item);
                    }
                }
            return activeVars;
        }
        /// <summary>
        /// Together with _page3 and D1_GEN_FREQ, this covers all eleven PageVars names, split into
        /// the print sections.
        /// </summary>
        static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_V1", "D1_GEN_V2", "D1_GEN_V3", //ph-n Voltage
                    "D1_GEN_U31", "D1_GEN_U23", "D1_GEN_U12", //ph-ph Voltage 
                    "D1_GEN_I1", //Current

                };
            }
        }

        static List<string> _page3
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_KW", "D1_GEN_KVAR", //Power
                    "D1_GEN_COSPHI", //Cos phi
                   

                };
            }
        }

        /// <summary>
        /// Builds four string columns: Name, Display, Value and Unit. A title row has "h" in
        /// Display; each section then adds a header row with an empty Display and one row per
        /// parameter (number, label, formatted value, unit label). Names missing from d.Data are
        /// skipped in the first two sections, so the table has at most 1 + 1 + 7 + 1 + 3 + 1 + 1 =
        /// 15 rows. A null device returns null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;

            LVarParameter param;

            // Creation of a Sample Table
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] { d.Lang["Power plant global view"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Power plant voltage/current meters"].Value, "", "", "" });

            foreach (string n in _page2)
            {
                if (d.Data[n] != null)
                {
                    param = d.Data[n] as LVarParameter;
                    dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
                }

            }
            dt.Rows.Add(new object[] { d.Lang["Sum of power meters"].Value, "", "", "" });

            foreach (string n in _page3)
            {
                if (d.Data[n] != null)
                {
                    param = d.Data[n] as LVarParameter;
                    dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
                }
            }

            dt.Rows.Add(new object[] { d.Lang["Frequency"].Value, "", "", "" });

            // The frequency section holds a single row, read straight from D1_GEN_FREQ.
            param = d.Data["D1_GEN_FREQ"] as LVarParameter;
            dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });

            return dt;
        }

        #endregion
    }
}
