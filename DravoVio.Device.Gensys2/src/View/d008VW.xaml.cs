/*
 * Code-behind for a view that, on load, uses the device's V4039 value to pick which
 * voltage/current and power panels are visible, then polls the device on a System.Timers.Timer.
 * Each twentieth tick does a SCADA_UNIT download of UnitPageVars and the other ticks a SCADA_ONE
 * download of PageVars. Unloading disables the timer. The static GetPrintView works apart from the
 * timer and turns the device's stored values into a four-column table for printing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
using DravoVio.Widget;

namespace DravoVio.Device.Gensys2.View {
    /// <summary>
    /// Logique d'interaction pour d008.xaml
    /// </summary>
    public partial class d008VW : LViewGensys2 {
        /// <summary>
        /// Static, so every d008VW instance shares this counter; Loaded resets it to 0, so the
        /// first tick after each load takes the unit branch.
        /// </summary>
        private static int nScadaUnit = 0;

        /// <summary>
        /// A new timer is created on each load, and unload only disables it.
        /// </summary>
        private Timer tmrScadaUnit;

        /// <summary>
        /// Set from DataContext on load and passed to the download helpers, which skip the download
        /// when it is null.
        /// </summary>
        private LDeviceGensys2 dev;

        public d008VW() {
            InitializeComponent();

            this.Loaded += d008VW_Loaded;
            this.Unloaded += d008VW_Unloaded;
        }

        #region Event

        private void d008VW_Loaded(object sender, RoutedEventArgs e) {
            dev = this.DataContext as LDeviceGensys2;
            // Case 0 and the default both show the Triphase_120 panels, 1 shows the Biphase_180
            // ones and 3 the Monophase ones. For example, a value of 2 goes to default.
            // Convert.ToInt16 throws if the stored value cannot be converted.
            switch (Convert.ToInt16(dev.Data["V4039"].Value)) {
                case 0:
                    VoltCurrent_Triphase_120.Visibility = Visibility.Visible;
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;

                    Power_Triphase_120.Visibility = Visibility.Visible;
                    Power_Monophase.Visibility = Visibility.Hidden;
                    Power_Biphase_180.Visibility = Visibility.Hidden;

                    break;
                case 1:
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Visible;

                    Power_Triphase_120.Visibility = Visibility.Hidden;
                    Power_Monophase.Visibility = Visibility.Hidden;
                    Power_Biphase_180.Visibility = Visibility.Visible;
                    break;
                case 3:
                    VoltCurrent_Triphase_120.Visibility = Visibility.Hidden;
                    VoltCurrent_Monophase.Visibility = Visibility.Visible;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;

                    Power_Triphase_120.Visibility = Visibility.Hidden;
                    Power_Monophase.Visibility = Visibility.Visible;
                    Power_Biphase_180.Visibility = Visibility.Hidden;
                    break;

                default:
                    VoltCurrent_Triphase_120.Visibility = Visibility.Visible;
                    VoltCurrent_Monophase.Visibility = Visibility.Hidden;
                    VoltCurrent_Biphase_180.Visibility = Visibility.Hidden;

                    Power_Triphase_120.Visibility = Visibility.Visible;
                    Power_Monophase.Visibility = Visibility.Hidden;
                    Power_Biphase_180.Visibility = Visibility.Hidden;
                    break;
            }
            // Reset before the timer starts, so polling opens with a unit download.
            nScadaUnit = 0;
            InitScadaUnitTimer();
        }

        private void d008VW_Unloaded(object sender, RoutedEventArgs e) {
            if (tmrScadaUnit != null) {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaUnitTimer() {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no SynchronizingObject
        /// is set. A counter that is a multiple of 20 downloads UnitPageVars and sets the next wait
        /// to 5000 ms. Any other count downloads PageVars and restores SCADA_INTERVAL. Ticks 0, 20
        /// and 40 take the unit branch and ticks 1 to 19 the data branch.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e) {
            if ((nScadaUnit % 20) == 0) {
                UpdateScadaUnit(dev);
                tmrScadaUnit.Interval = 5000;
            }
            else {
                UpdateScadaData(dev);
                tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            }
            nScadaUnit++;
            // 10000 is a multiple of 20, so after the wrap the unit pass still falls on every
            // twentieth tick.
            if (nScadaUnit >= (10000)) {
                nScadaUnit = 0;
            }
        }

        private void UpdateScadaUnit(LDeviceGensys2 dev) {
            // While bloc_device is set, nothing is downloaded, but the tick still advances the
            // counter.
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_UNIT, UnitPageVars);
        }

        private void UpdateScadaData(LDeviceGensys2 dev) {
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

        #endregion

        #region Variable

        /// <summary>
        /// A new list is built on each get and holds the same names as PageVars, including the
        /// V4039 that Loaded reads.
        /// </summary>
        public static List<string> UnitPageVars {
            get {
                return new List<string>() {
                    "V0000","V0001","V0002","V0003","V0004","V0005","V0006","V0007","V0008","V0009","V0010",
                    "V0011","V0012","V0013","V0014","V0015","V0016","V0017","V0018","V0019",
                    "V0021","V0020",
                    "V4039"
                };
            }
        }

        public static List<string> PageVars {
            get {
                return new List<string>() {
                    "V0000","V0001","V0002","V0003","V0004","V0005","V0006","V0007","V0008","V0009","V0010",
                    "V0011","V0012","V0013","V0014","V0015","V0016","V0017","V0018","V0019",
                    "V0021","V0020",
                    "V4039"
                };
            }
        }

        /// <summary>
        /// _page1, _page2 and _page3 split part of PageVars into print sections. V0020 is printed
        /// on its own and V4039 is not printed.
        /// </summary>
        private static List<string> _page1 {
            get {
                return new List<string>() {
                    "V0009","V0010","V0011","V0012","V0013","V0014","V0015","V0016","V0017"
                };
            }
        }

        private static List<string> _page2 {
            get {
                return new List<string>() {
                    "V0000","V0001","V0002","V0003","V0004","V0005","V0006","V0007","V0008"
                };
            }
        }

        private static List<string> _page3 {
            get {
                return new List<string>() {
                    "V0018","V0019","V0021"
                };
            }
        }

        /// <summary>
        /// Returns null for a null device. Otherwise each name is looked up in d.Data and cast to
        /// LVarParameter before its members are read. The table gets 26 rows: 4 heading rows, 9
        /// voltage/current rows, 12 power rows and 1 frequency row.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d) {
            if (d == null) return null;

            LVarParameter var;
            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));
            // Heading rows pass three values and leave Unit unset. Only this top row puts "h" in
            // Display.
            tbl.Rows.Add(d.Lang["Global view"].Value, "h", "");

            tbl.Rows.Add(d.Lang["Generator voltage/current meters"].Value, "", "");
            foreach (string str in _page2) {
                var = d.Data[str] as LVarParameter;
                tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            tbl.Rows.Add(d.Lang["Generator power meters"].Value, "", "");
            foreach (string str in _page1) {
                var = d.Data[str] as LVarParameter;
                tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);
            }
            foreach (string str in _page3) {
                var = d.Data[str] as LVarParameter;
                tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);
            }

            tbl.Rows.Add(d.Lang["Generator frequency"].Value, "", "");
            var = d.Data["V0020"] as LVarParameter;
            tbl.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);

            return tbl;
        }

        #endregion
    }
}
