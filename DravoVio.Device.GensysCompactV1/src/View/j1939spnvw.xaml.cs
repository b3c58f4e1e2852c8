/*
 * Code-behind for the J1939 SPN/FMI page: while loaded it polls J1939 alarm, DM1 lamp and SPN/FMI
 * variables, and it can build a printable table of them. Loaded takes the device from DataContext,
 * asks once for the engine model value, then starts a two-second timer. Each tick downloads
 * PageVars unless the device's bloc_device flag is set. Unloaded disables the timer. GetPrintView
 * is static and reads the device's Data directly, apart from the timer.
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
    /// J1939
    /// </summary>
    public partial class J1939SPNVW : LViewGensysCompact {
        /// <summary>
        /// Created only when Loaded finds a device, so it can still be null when Unloaded runs.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set in Loaded and read later by the timer callback.
        /// </summary>
        private LDeviceGensysCompact dev;

        public J1939SPNVW() {
            InitializeComponent();
            this.Loaded += J1939SPNVW_Loaded;
            this.Unloaded += J1939SPNVW_Unloaded;
        }

        private void J1939SPNVW_Loaded(object sender, RoutedEventArgs e) {
            // Any DataContext of another type leaves dev null, which skips both the download and
            // the timer.
            dev = this.DataContext as LDeviceGensysCompact;

            
            if (dev != null) {
                // The engine model is requested once per load rather than on every tick.
                dev.DownloadDataCurrentValues("D1_J1939_ENGINE_MODEL");
                
                InitScadaTimer();
            }
        }
        private void J1939SPNVW_Unloaded(object sender, RoutedEventArgs e) {
            if(tmrScadaUnit != null) {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer() {

            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Interval is in milliseconds, so this polls every 2 s. With no SynchronizingObject,
            // Elapsed runs on a thread-pool thread, not the UI thread.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e) {
            UpdateScadaData(dev);
        }

        void UpdateScadaData(LDeviceGensysCompact dev) {
            // Skips the tick while bloc_device is true. The next tick checks the flag again.
            if (dev != null && dev.bloc_device == false) {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        #region Static

        /// <summary>
        /// Names downloaded together on every timer tick through PageVars.
        /// </summary>
        private static List<String> _pageVars = new List<String>() { 


            "D1_J1939_ALARM_HIGH_WATER_TEMP",
            "D1_J1939_FAULT_HIGH_WATER_TEMP",
            "D1_J1939_ALARM_LOW_OIL_PRESS",
            "D1_J1939_FAULT_LOW_OIL_PRESS",
            "D1_J1939_ALARM_OVERSPEED",
            "D1_J1939_FAULT_OVERSPEED",
            "D1_J1939_DM1_PROTECT",
            "D1_J1939_DM1_AMBER",
            "D1_J1939_DM1_RED",
            "D1_J1939_DM1_MALFUNCTION",
            "D1_J1939_FAULTS",
            "D1_J1939_SPN_LO_1",
            "D1_J1939_SPN_HI_1",
            "D1_J1939_FMI_1",
            "D1_J1939_SPN_LO_2",
            "D1_J1939_SPN_HI_2",
            "D1_J1939_FMI_2",
            "D1_J1939_SPN_LO_3",
            "D1_J1939_SPN_HI_3",
            "D1_J1939_FMI_3",
            "D1_J1939_SPN_LO_4",
            "D1_J1939_SPN_HI_4",
            "D1_J1939_FMI_4",
            "D1_J1939_SPN_LO_5",
            "D1_J1939_SPN_HI_5",
            "D1_J1939_FMI_5"

        };


        /// <summary>
        /// Holds the same names as _pageVars but is kept as a separate list for the print table, so
        /// editing one list does not change the other.
        /// </summary>
        private static List<String> _page1 = new List<String>() {


            "D1_J1939_ALARM_HIGH_WATER_TEMP",
            "D1_J1939_FAULT_HIGH_WATER_TEMP",
            "D1_J1939_ALARM_LOW_OIL_PRESS",
            "D1_J1939_FAULT_LOW_OIL_PRESS",
            "D1_J1939_ALARM_OVERSPEED",
            "D1_J1939_FAULT_OVERSPEED",
            "D1_J1939_DM1_PROTECT",
            "D1_J1939_DM1_AMBER",
            "D1_J1939_DM1_RED",
            "D1_J1939_DM1_MALFUNCTION",
            "D1_J1939_FAULTS",
            "D1_J1939_SPN_LO_1",
            "D1_J1939_SPN_HI_1",
            "D1_J1939_FMI_1",
            "D1_J1939_SPN_LO_2",
            "D1_J1939_SPN_HI_2",
            "D1_J1939_FMI_2",
            "D1_J1939_SPN_LO_3",
            "D1_J1939_SPN_HI_3",
            "D1_J1939_FMI_3",
            "D1_J1939_SPN_LO_4",
            "D1_J1939_SPN_HI_4",
            "D1_J1939_FMI_4",
            "D1_J1939_SPN_LO_5",
            "D1_J1939_SPN_HI_5",
            "D1_J1939_FMI_5"

        };




        /// <summary>
        /// Returns page view variables used in this page view.
        /// </summary>     
        public static List<String> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Returns null for a null device. Otherwise it returns a table of four string columns:
        /// Name, Display, Value and Unit.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            if (d == null)
                return null;

            DataTable table = new DataTable();

            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));



            // Two heading rows come before the data, and only the first puts "h" in its Display
            // column.
            table.Rows.Add(d.Lang["J1939 SPN/FMI"].Value, "h", "", "");
            table.Rows.Add(d.Lang["J1939 SPN/FMI"].Value, "", "", "");


            LVarParameter v;

            //General
            foreach (String paramVar in _page1) {
                // Every name must resolve to an LVarParameter in d.Data. If one does not, v is
                // null and the next line throws, since nothing here catches it.
                v = d.Data[paramVar] as LVarParameter;
                table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }



            return table;
        }
        #endregion
    }
}
