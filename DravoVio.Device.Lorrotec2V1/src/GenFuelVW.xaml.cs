/*
 * Drives a view page that, while loaded, polls a fixed set of device variables on a timer, and can
 * also render those variables as a printable table. Loaded takes the device from DataContext and
 * starts a System.Timers.Timer. Each Elapsed tick asks the device to download PageVars unless its
 * bloc_device flag is set, and Unloaded disables the timer. GetPrintView is static and prints the
 * _page1 and _page2 subsets under two section headings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GenFuelVW.xaml
    /// </summary>
    public partial class GenFuelVW : LViewLorrotec2
    {
        #region Variables
        /// <summary>
        /// Created anew by each Loaded that finds a device; Unloaded only sets Enabled to false.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Captured at Loaded and read from the timer's thread-pool callback. It stays null if
        /// DataContext is not an LDeviceLorrotec2, and in that case no timer starts.
        /// </summary>
        private LDeviceLorrotec2 dev;
        #endregion

        #region Interface

        /// <summary>
        /// Khoi tao GenFuelVW
        /// </summary>
        public GenFuelVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GenFuelVW_Loaded);
            this.Unloaded += GenFuelVW_Unloaded;
        }

        void GenFuelVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = (DataContext as LDeviceLorrotec2);
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        void GenFuelVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            // Interval is in milliseconds and must be positive. AutoReset keeps its default of
            // true, so enabling the timer starts repeated ticks until Unloaded.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread, so the download happens off the
        /// dispatcher.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            if (dev != null)
            {
                UpdateScadaData(dev);
            }
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // Ticks that arrive while dev.bloc_device is true are skipped without stopping the
            // timer, so polling resumes by itself once the flag clears.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
            }
        }
        #endregion

        #region Delegate and Event
        /// <summary>
        /// Each read builds a new list, so a caller may change the result without affecting later
        /// reads.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "V00072",
                    "V00202",
                    "V04402",
                    "V02204",
                    "V02105",
                    "V02204",
                    "V2032",
                    "V2025",
                    "V2058"
                };
            }
        }


        /// <summary>
        /// _page1 and _page2 are the first two and the next four PageVars entries; the last three
        /// PageVars names are polled but not printed.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {
                    "V00072",
                    "V00202"
                };
            }
        }
        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "V04402",
                    "V02204",
                    "V02105",
                    "V02204"
                };
            }
        }


        #endregion

        #region Method
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) { return null; }
            DataTable t = new DataTable();
            t.Columns.Add("Name", typeof(System.String));
            t.Columns.Add("Display", typeof(System.String));
            t.Columns.Add("Value", typeof(System.String));
            t.Columns.Add("Unit", typeof(System.String));
            // With every name found the table has 1 title + 2 headings + 6 parameters = 9 rows; a
            // missing name only drops its own row.
            t.Rows.Add(new Object[] { d.Lang["Speed output summary"].Value, "h", "", "" });
            t.Rows.Add(new Object[] { d.Lang["Power/speed meter"].Value, "", "", "" });
            foreach (string s in _page1)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            t.Rows.Add(new Object[] { d.Lang["Power/speed control"].Value, "", "", "" });
            foreach (string s in _page2)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            return t;
        }
        #endregion


    }

}
