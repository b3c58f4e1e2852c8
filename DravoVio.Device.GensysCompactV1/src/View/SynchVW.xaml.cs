/*
 * Polls and prints the synchronization readings of a GensysCompact device. When the page loads
 * with an LDeviceGensysCompact as its DataContext, it starts a one-second System.Timers.Timer. On
 * each tick the timer asks the device to download the eight names in _group1 over SCADA_ONE,
 * unless the device is blocked. Unloading disables the timer. The static PageVars property and
 * GetPrintView use the same list, so other code can learn which variables this page reads and can
 * build a printable table of them without creating the view.
 */
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Widget;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// Lógica de interacción para SynchVW.xaml
    /// </summary>
    public partial class SynchVW : LViewGensysCompact {

        private Timer tmrScadaUnit;
        private LDeviceGensysCompact dev;

        /// <summary>
        /// These names drive the polling, PageVars and the print table, so adding or removing one
        /// here changes all three.
        /// </summary>
        private static List<String> _group1 = new List<String>() { "D1_VOLT_BUS_GEN", "D1_FREQ_BUS_GEN",
            "D1_PHASE_BUS_GEN", "D1_ROTOPHASE", "D1_V_AUTHORIS", "D1_HZ_AUTHORIS", "D1_PHI_AUTHORIS", "D1_C2S_CHECK_OK"};

        public SynchVW() {
            this.InitializeComponent();
            this.Loaded += this.PageLoaded;
            this.Unloaded += this.PageUnloaded;
        }

        private void PageLoaded(object sender, System.Windows.RoutedEventArgs e) {
            // If the DataContext is missing or is another type, dev stays null and no timer is
            // created, so the page never polls.
            this.dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
                return;

            //-- Initialize Timer parameters
            InitScadaTimer();
        }

        /// <summary>
        /// Only disables the timer. Each later PageLoaded builds a new Timer rather than
        /// re-enabling this one.
        /// </summary>
        private void PageUnloaded(object sender, System.Windows.RoutedEventArgs e) {
            //-- Stop timer when unloading page
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        private void InitScadaTimer() {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += this.OnTimedEvent;
            // The interval is in milliseconds, so the page asks for fresh data once per second.
            tmrScadaUnit.Interval = 1000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so this
        /// handler touches only the device and no controls.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e) {
            // A blocked device skips this tick only. The next tick one second later tries again.
            if ((this.dev == null) || (this.dev.bloc_device))
                return;

            dev.DownloadData(LCommType.SCADA_ONE, SynchVW._group1);
        }

        public static List<String> PageVars {
            get {
                return SynchVW._group1;
            }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            // A device that is not prime gets no print table at all. The TimerSettingVW and
            // TimerVW versions skip this check.
            if ((d == null) || (!d.IsPrime))
                return null;

            var table = new DataTable();
            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));

            // This is a heading row. Its Display column is "h" and its Name text is looked up in
            // the device language table.
            table.Rows.Add(d.Lang["Synchronization"].Value, "h", "", "");

            LVarParameter var;
            foreach (String v in SynchVW._group1) {
                // Nothing checks for null here, so every name in _group1 must resolve to an
                // LVarParameter in d.Data before printing.
                var = d.Data[v] as LVarParameter;
                table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            return table;
        }
    }
}
