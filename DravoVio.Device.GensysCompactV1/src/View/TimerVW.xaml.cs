/*
 * Shows the device's running timers live and builds a printable table of them. When the page loads
 * with an LDeviceGensysCompact as its DataContext, it starts a System.Timers.Timer that fires
 * every two seconds. Each tick downloads the twelve timer variables over SCADA_ONE, unless the
 * device is blocked. Unloading disables the timer. PageVars exposes the same list for polling and
 * printing.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// Lógica de interacción para TimerVW.xaml
    /// </summary>
    public partial class TimerVW : LViewGensysCompact {

        private Timer tmrScadaUnit;
        private LDeviceGensysCompact dev;

        /// <summary>
        /// The twelve live timer variables. The polling and GetPrintView both read them through
        /// PageVars.
        /// </summary>
        private static List<String> _pageVars = new List<String>() { "D1_SENSOR_LOST_TIMER", "D1_PRELUB_TIMER", "D1_PREGLOW_TIMER",
            "D1_CRANK_TIMER", "D1_CRANK_REST", "D1_WARM_UP_TIMER", "D1_SPEED_STAB_TIMER", "D1_VOLT_STAB_TIMER", "D1_COOLING_TIMER",
            "D1_STOP_REST_TIMER", "D1_FAIL_TO_STOP_TIMER", "D1_FAIL_TO_START_TIMER" };
        
        public TimerVW() {
            this.InitializeComponent();
            this.Loaded += this.TimerVW_Loaded;
            this.Unloaded += this.TimerVW_Unloaded;
        }
        
        /// <summary>
        /// If the DataContext is not a device of this type, no timer is started.
        /// </summary>
        private void TimerVW_Loaded(object sender, RoutedEventArgs e) {
            this.dev = this.DataContext as LDeviceGensysCompact;

            if (this.dev != null) {
                InitScadaUnitTimer();
            }
        }

        /// <summary>
        /// A later load creates a new timer instead of re-enabling this one.
        /// </summary>
        private void TimerVW_Unloaded(object sender, RoutedEventArgs e) {
            //-- Stop when unloading page
            if (this.tmrScadaUnit != null)
                this.tmrScadaUnit.Enabled = false;
        }

        private void InitScadaUnitTimer() {
            //-- Initialize unit timer parameters
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += this.OnTimedEvent;
            // Two seconds, so this page polls half as often as SynchVW.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;

        }

        /// <summary>
        /// This runs on a thread-pool thread. UpdateScadaData only asks the device for data and
        /// touches no controls.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e) {
            UpdateScadaData(this.dev);
        }

        private void UpdateScadaData(LDeviceGensysCompact dev) {
            if ((dev == null) || (dev.bloc_device))
                return;

            // A blocked device skips only this tick. Polling goes on at the next interval.
            dev.DownloadData(LCommType.SCADA_ONE, TimerVW.PageVars);
        }

        public static List<String> PageVars {
            get {
                return TimerVW._pageVars;
            }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            if (d == null)
                return null;

            var table = new DataTable();
            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Prints a heading row marked "h", then a section row with the same "Active timers"
            // text and an empty Display.
            table.Rows.Add(d.Lang["Active timers"].Value, "h", "", "");
            table.Rows.Add(d.Lang["Active timers"].Value, "", "", "");
            for (int i = 0; i < PageVars.Count; i++) {
                // No null check here, so each of the twelve names must resolve to an LVarParameter
                // in d.Data.
                LVarParameter var = d.Data[PageVars[i]] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return table;
        }
    }
}
