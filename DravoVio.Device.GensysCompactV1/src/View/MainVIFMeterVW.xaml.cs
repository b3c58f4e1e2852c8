/*
 * Shows the mains bus meter page of the device and builds its printable table. On Loaded it reads
 * the device from DataContext, fetches the voltage schema and nominal bus voltage, hides the phase
 * gauges the schema does not use, sets up the current group, then starts a 2-second timer. Each
 * tick asks the device to download the eight variables in PageVars over SCADA_ONE, unless the
 * device is blocked. Unloaded stops the timer. GetPrintView is static and uses only the device
 * passed to it, reading the same variable names grouped by section.
 */
namespace DravoVio.Device.GensysCompactV1.View {
    using DravoVio.Device.GensysCompactV1.Define;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MainVIFMeterVW : LViewGensysCompact {
        /// <summary>
        /// Every variable polled by the timer: the three print groups below plus D1_BUS_FREQ, which
        /// GetPrintView reads on its own.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {
            "D1_BUS_FREQ",
            "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3", 
            "D1_BUS_U31", "D1_BUS_U23", "D1_BUS_U12",
            "D1_BUS_I1"
        };

        public static List<string> PageVars {
            get {
                // Hands out a new copy on each call, so a caller that adds or removes names cannot
                // change what this page polls.
                return new List<string>(_pageVars);
            }
        }

        /// <summary>
        /// Print groups in row order: phase-to-phase voltages, then phase-to-neutral voltages, then
        /// current.
        /// </summary>
        private static List<string> _page1 = new List<string>() {
            "D1_BUS_U31", "D1_BUS_U23", "D1_BUS_U12"
        };

        private static List<string> _page2 = new List<string>() {
            "D1_BUS_V1", "D1_BUS_V2", "D1_BUS_V3"
        };

        private static List<string> _page3 = new List<string>() {
            "D1_BUS_I1"
        };

        /// <summary>
        /// Builds a four-column string table: one title row, then for each section a heading row
        /// followed by one row per parameter holding its number, label, formatted value and unit
        /// label. Returns null when no device is given. Inside the loops, names absent from d.Data
        /// are skipped. Frequency is read directly.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d) {
            if (d == null) { return null; }

            DataTable tab = new DataTable();
            tab.Columns.Add("Name", Type.GetType("System.String"));
            tab.Columns.Add("Display", Type.GetType("System.String"));
            tab.Columns.Add("Value", Type.GetType("System.String"));
            tab.Columns.Add("Unit", Type.GetType("System.String"));
            LVarParameter vp;
            
            // Only the title row carries "h" in the Display column; the section headings leave it
            // empty.
            tab.Rows.Add(new Object[] { d.Lang["Mains voltage/current meters"].Value, "h", "", "" }); 

            tab.Rows.Add(new Object[] { d.Lang["Phase to phase voltage"].Value, "", "", "" });
            foreach (string line in _page1) {
                if (d.Data[line] == null) { continue; }
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["Phase to neutral voltage"].Value, "", "", "" });
            foreach (string line in _page2) {
                if (d.Data[line] == null) { continue; }
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            // This heading and the frequency heading pass three values, so DataTable fills the
            // fourth column, Unit, with its default.
            tab.Rows.Add(new Object[] { d.Lang["Currents"].Value, "", "" });
            foreach (string line in _page3) {
                if (d.Data[line] == null) { continue; }
                vp = d.Data[line] as LVarParameter;
                tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tab.Rows.Add(new Object[] { d.Lang["Mains frequency"].Value, "", "" });
            vp = d.Data["D1_BUS_FREQ"] as LVarParameter;
            tab.Rows.Add(new Object[] { vp.Num, vp.Label, vp.ValueFormatted, vp.Unit.Label });

            return tab;
        }

        /// <summary>
        /// Polling timer, created anew on each Loaded and only disabled on Unloaded.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;

        /// <summary>
        /// Device taken from DataContext on Loaded. The timer callback reads this field, so it
        /// stays null if the DataContext is not a device.
        /// </summary>
        LDeviceGensysCompact dev;

        public MainVIFMeterVW() {
            InitializeComponent();
            Loaded += MainVIFMeterVW_Loaded;
            Unloaded += MainVIFMeterVW_Unloaded;
        }

        private void MainVIFMeterVW_Loaded(object sender, RoutedEventArgs e) {
            dev = DataContext as LDeviceGensysCompact;
            // Without a device nothing is fetched, no gauges are adjusted and no timer starts.
            if (dev == null) return;
            // The switch below reads local_D1_VOLTAGE_SCHEMA right after these two downloads.
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            dev.DownloadDataCurrentValues("D1_BUS_V_NOM");
            // The label, gauge and unit of each phase are shown or hidden together. Schema 0 shows
            // only U31 and V1. Schema 1 adds U12 and V3 and leaves U23 and V2 hidden. Schema 2 and
            // any other value show all six. Hidden keeps the layout space of the controls it
            // hides.
            switch (dev.local_D1_VOLTAGE_SCHEMA) {
                case 0:
                    lbl_U31.Visibility = Visibility.Visible;
                    lbl_U23.Visibility = Visibility.Hidden;
                    lbl_U12.Visibility = Visibility.Hidden;
                    Gauge_U31.Visibility = Visibility.Visible;
                    Gauge_U23.Visibility = Visibility.Hidden;
                    Gauge_U12.Visibility = Visibility.Hidden;
                    Unit_U31.Visibility = Visibility.Visible;
                    Unit_U23.Visibility = Visibility.Hidden;
                    Unit_U12.Visibility = Visibility.Hidden;
                    lbl_V1.Visibility = Visibility.Visible;
                    lbl_V2.Visibility = Visibility.Hidden;
                    lbl_V3.Visibility = Visibility.Hidden;
                    Gauge_V1.Visibility = Visibility.Visible;
                    Gauge_V2.Visibility = Visibility.Hidden;
                    Gauge_V3.Visibility = Visibility.Hidden;
                    Unit_V1.Visibility = Visibility.Visible;
                    Unit_V2.Visibility = Visibility.Hidden;
                    Unit_V3.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    lbl_U31.Visibility = Visibility.Visible;
                    lbl_U23.Visibility = Visibility.Hidden;
                    lbl_U12.Visibility = Visibility.Visible;
                    Gauge_U31.Visibility = Visibility.Visible;
                    Gauge_U23.Visibility = Visibility.Hidden;
                    Gauge_U12.Visibility = Visibility.Visible;
                    Unit_U31.Visibility = Visibility.Visible;
                    Unit_U23.Visibility = Visibility.Hidden;
                    Unit_U12.Visibility = Visibility.Visible;
                    lbl_V1.Visibility = Visibility.Visible;
                    lbl_V2.Visibility = Visibility.Hidden;
                    lbl_V3.Visibility = Visibility.Visible;
                    Gauge_V1.Visibility = Visibility.Visible;
                    Gauge_V2.Visibility = Visibility.Hidden;
                    Gauge_V3.Visibility = Visibility.Visible;
                    Unit_V1.Visibility = Visibility.Visible;
                    Unit_V2.Visibility = Visibility.Hidden;
                    Unit_V3.Visibility = Visibility.Visible;
                    break;
                case 2:
                    lbl_U31.Visibility = Visibility.Visible;
                    lbl_U23.Visibility = Visibility.Visible;
                    lbl_U12.Visibility = Visibility.Visible;
                    Gauge_U31.Visibility = Visibility.Visible;
                    Gauge_U23.Visibility = Visibility.Visible;
                    Gauge_U12.Visibility = Visibility.Visible;
                    Unit_U31.Visibility = Visibility.Visible;
                    Unit_U23.Visibility = Visibility.Visible;
                    Unit_U12.Visibility = Visibility.Visible;
                    lbl_V1.Visibility = Visibility.Visible;
                    lbl_V2.Visibility = Visibility.Visible;
                    lbl_V3.Visibility = Visibility.Visible;
                    Gauge_V1.Visibility = Visibility.Visible;
                    Gauge_V2.Visibility = Visibility.Visible;
                    Gauge_V3.Visibility = Visibility.Visible;
                    Unit_V1.Visibility = Visibility.Visible;
                    Unit_V2.Visibility = Visibility.Visible;
                    Unit_V3.Visibility = Visibility.Visible;
                    break;
                default:
                    lbl_U31.Visibility = Visibility.Visible;
                    lbl_U23.Visibility = Visibility.Visible;
                    lbl_U12.Visibility = Visibility.Visible;
                    Gauge_U31.Visibility = Visibility.Visible;
                    Gauge_U23.Visibility = Visibility.Visible;
                    Gauge_U12.Visibility = Visibility.Visible;
                    Unit_U31.Visibility = Visibility.Visible;
                    Unit_U23.Visibility = Visibility.Visible;
                    Unit_U12.Visibility = Visibility.Visible;
                    lbl_V1.Visibility = Visibility.Visible;
                    lbl_V2.Visibility = Visibility.Visible;
                    lbl_V3.Visibility = Visibility.Visible;
                    Gauge_V1.Visibility = Visibility.Visible;
                    Gauge_V2.Visibility = Visibility.Visible;
                    Gauge_V3.Visibility = Visibility.Visible;
                    Unit_V1.Visibility = Visibility.Visible;
                    Unit_V2.Visibility = Visibility.Visible;
                    Unit_V3.Visibility = Visibility.Visible;
                    break;
            }
            // For a mains device the current group is disabled when D1_MAINS_KW_MEAS is non-zero
            // and enabled when it is 0. A non-mains prime device hides the group, and any other
            // device leaves it unchanged.
            if (dev.IsMains) {
                if (Convert.ToInt32(dev.Data["D1_MAINS_KW_MEAS"].Value) != 0) { 
                    CurGroup.IsEnabled = false;
                } else {
                    CurGroup.IsEnabled = true;
                }
            } else {
                if (dev.IsPrime) {
                    CurGroup.Visibility = Visibility.Hidden;
                }
            }
            // Started last, so the first poll comes 2 s after the page has been set up.
            InitScadaUnitTimer();
        }

        private void MainVIFMeterVW_Unloaded(object sender, RoutedEventArgs e) {
            // Disabling stops further ticks; the same timer object stays in the field.
            if (tmrScadaUnit != null) { tmrScadaUnit.Enabled = false; }
        }

        private void InitScadaUnitTimer() {
            tmrScadaUnit = new System.Timers.Timer();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread. The
            // callback only asks the device to download and touches no control.
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Setting Interval to the same 2000 ms restarts the countdown, so the next tick comes 2 s
        /// after this download returns rather than on a fixed schedule.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e) {
            UpdateScadaData(dev);
            tmrScadaUnit.Interval = 2000;
        }

        private void UpdateScadaUnit(LDeviceGensysCompact dev) {
        }

        /// <summary>
        /// Skips the download when no device is set or its bloc_device flag is true. Otherwise it
        /// requests the copy of PageVars through the SCADA_ONE comm type.
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev) {
            if (dev != null && !dev.bloc_device) {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }
    }
}
