/*
 * Shows live timer values of the bound device and refreshes them in the background while the view
 * is loaded. On Loaded, if DataContext holds an LDeviceGensysCompact, a System.Timers.Timer
 * starts. Every 2000 ms it asks the device to download the PageVars names through
 * LCommType.SCADA_ONE. Unloaded disables that timer. GetPrintView turns the same names into a
 * four-column print table.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Threading;
using DravoVio.Util;
using DravoVio.Device.GensysCompactV2.Define;
using System.Data;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Logique d'interaction pour TimerVW.xaml
    /// </summary>
    public partial class TimerVW : LViewGensysCompact
    {
        /// <summary>
        /// This order sets both the order of rows in GetPrintView and the name list passed to every
        /// periodic download.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "D1_SENSOR_LOST_TIMER", 
                                                                    "D1_PRELUB_TIMER", "D1_PREGLOW_TIMER", 
                                                                    "D1_TIMER_IGNITION_ON", "D1_TIMER_GAS_ON", 
                                                                    "D1_CRANK_TIMER", "D1_CRANK_REST", 
                                                                    "D1_WARM_UP_TIMER", "D1_SPEED_STAB_TIMER", 
                                                                    "D1_VOLT_STAB_TIMER", "D1_COOLING_TIMER", 
                                                                    "D1_TIMER_IGNITION_OFF", "D1_STOP_REST_TIMER", 
                                                                    "D1_FAIL_TO_STOP_TIMER", "D1_FAIL_TO_START_TIMER"};

        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Created again on each Loaded. Its Elapsed handler runs on a thread-pool thread, not the
        /// UI thread.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// Set on Loaded and read by the timer callback, so the callback uses whichever device was
        /// bound at the last load.
        /// </summary>
        private LDeviceGensysCompact dev;

        public TimerVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(TimerVW_Loaded);
            this.Unloaded += new RoutedEventHandler(TimerVW_Unloaded);
        }

        private void TimerVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaUnitTimer();
            }
        }

        private void TimerVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }
        void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Skips the download while the device's bloc_device flag is true. The next tick, 2000 ms
        /// later, checks again.
        /// </summary>
        void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null && dev.bloc_device == false)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        /// <summary>
        /// Returns null with no device. Otherwise it adds two title rows, then one row per PageVars
        /// name with number, label, formatted value and unit label. Unlike the settings page, no
        /// name is checked for presence, so every name must resolve to an LVarParameter in the
        /// device data.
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

            dt.Rows.Add(d.Lang["Active timers"].Value, "h", "", "");

            dt.Rows.Add(d.Lang["Active timers"].Value, "", "", "");
            for (int i = 0; i < TimerVW.PageVars.Count; i++)
            {
                LVarParameter var = d.Data[TimerVW.PageVars[i]] as LVarParameter;
                dt.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return dt;
        }
    }
}
