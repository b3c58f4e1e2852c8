/*
 * Shows a page of generator voltages, currents and frequency for the LDeviceGensysCompact taken
 * from the DataContext, and builds a printable table of the same values. On Loaded the view asks
 * the device for D1_VOLTAGE_SCHEMA and uses its local copy to pick which U and V labels and units
 * are visible. It then starts a two-second timer. Each tick downloads the PageVars names through a
 * SCADA_ONE request unless the device is blocked, and Unloaded disables the timer. GetPrintView is
 * static and needs only a device, so it works without an instance of the view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.MasterCompact.ViewModel;
using DravoVio.Device.MasterCompact.Define;
using System.Timers;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for MainVIFMeterVW.xaml
    /// </summary>
    public partial class MainVIFMeterVW : LViewGensysCompact
    {

        /// <summary>
        /// Created in InitScadaUnitTimer on each Loaded that finds a device, and disabled on
        /// Unloaded; it stays null until such a Loaded has run.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Device captured at load time; the timer callback reads this field, so this device is the
        /// one polled even if the DataContext changes later.
        /// </summary>
        private LDeviceGensysCompact dev;
        public MainVIFMeterVW()
        {
            InitializeComponent();
            this.Loaded += MainVIFMeterVW_Loaded;
            this.Unloaded += MainVIFMeterVW_Unloaded;
        }

         private void MainVIFMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of another type gives null, and the view then keeps its XAML defaults
            // and never starts polling.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null) return;
            // Called before the switch, so local_D1_VOLTAGE_SCHEMA is read only after the device
            // has been asked for this value.
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            // Each case sets all twelve labels and units, so the result never depends on an
            // earlier schema. Hidden, not Collapsed, keeps the space of hidden fields in the
            // layout, so the visible ones stay where they are.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
            {
               // Schema 0: only U31 and V1 are visible, each with its unit.
               case 0:
                    lbl_U31.Visibility = System.Windows.Visibility.Visible;
                    lbl_U23.Visibility = System.Windows.Visibility.Hidden;
                    lbl_U12.Visibility = System.Windows.Visibility.Hidden;
                    Unit_U31.Visibility = System.Windows.Visibility.Visible;
                    Unit_U23.Visibility = System.Windows.Visibility.Hidden;
                    Unit_U12.Visibility = System.Windows.Visibility.Hidden;
                    lbl_V1.Visibility = System.Windows.Visibility.Visible;
                    lbl_V2.Visibility = System.Windows.Visibility.Hidden;
                    lbl_V3.Visibility = System.Windows.Visibility.Hidden;
                    Unit_V1.Visibility = System.Windows.Visibility.Visible;
                    Unit_V2.Visibility = System.Windows.Visibility.Hidden;
                    Unit_V3.Visibility = System.Windows.Visibility.Hidden;
                    break;

                // Schema 1: U31, U12, V1 and V3 are visible; the U23 and V2 fields stay hidden.
                case 1:
                    lbl_U31.Visibility = System.Windows.Visibility.Visible;
                    lbl_U23.Visibility = System.Windows.Visibility.Hidden;
                    lbl_U12.Visibility = System.Windows.Visibility.Visible;
                    Unit_U31.Visibility = System.Windows.Visibility.Visible;
                    Unit_U23.Visibility = System.Windows.Visibility.Hidden;
                    Unit_U12.Visibility = System.Windows.Visibility.Visible;
                    lbl_V1.Visibility = System.Windows.Visibility.Visible;
                    lbl_V2.Visibility = System.Windows.Visibility.Hidden;
                    lbl_V3.Visibility = System.Windows.Visibility.Visible;
                    Unit_V1.Visibility = System.Windows.Visibility.Visible;
                    Unit_V2.Visibility = System.Windows.Visibility.Hidden;
                    Unit_V3.Visibility = System.Windows.Visibility.Visible;
                    break;

                // Schema 2 shows all six readings; any other value falls to default, which does
                // the same.
                case 2:
                    lbl_U31.Visibility = System.Windows.Visibility.Visible;
                    lbl_U23.Visibility = System.Windows.Visibility.Visible;
                    lbl_U12.Visibility = System.Windows.Visibility.Visible;
                    Unit_U31.Visibility = System.Windows.Visibility.Visible;
                    Unit_U23.Visibility = System.Windows.Visibility.Visible;
                    Unit_U12.Visibility = System.Windows.Visibility.Visible;
                    lbl_V1.Visibility = System.Windows.Visibility.Visible;
                    lbl_V2.Visibility = System.Windows.Visibility.Visible;
                    lbl_V3.Visibility = System.Windows.Visibility.Visible;
                    Unit_V1.Visibility = System.Windows.Visibility.Visible;
                    Unit_V2.Visibility = System.Windows.Visibility.Visible;
                    Unit_V3.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    lbl_U31.Visibility = System.Windows.Visibility.Visible;
                    lbl_U23.Visibility = System.Windows.Visibility.Visible;
                    lbl_U12.Visibility = System.Windows.Visibility.Visible;
                    Unit_U31.Visibility = System.Windows.Visibility.Visible;
                    Unit_U23.Visibility = System.Windows.Visibility.Visible;
                    Unit_U12.Visibility = System.Windows.Visibility.Visible;
                    lbl_V1.Visibility = System.Windows.Visibility.Visible;
                    lbl_V2.Visibility = System.Windows.Visibility.Visible;
                    lbl_V3.Visibility = System.Windows.Visibility.Visible;
                    Unit_V1.Visibility = System.Windows.Visibility.Visible;
                    Unit_V2.Visibility = System.Windows.Visibility.Visible;
                    Unit_V3.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
            
            InitScadaUnitTimer();
        }

        private void MainVIFMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Null when Loaded found no device, since the timer is created only after that check.
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaUnitTimer()
        {

            // AutoReset keeps its default, so Elapsed repeats every 2000 ms until Enabled is set
            // false.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;

        }

        /// <summary>
        /// Raised on a thread-pool thread, not the UI thread, because no SynchronizingObject is
        /// set; it only starts a download and touches no controls.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            tmrScadaUnit.Interval = 2000;
        }

        private void UpdateScadaUnit(LDeviceGensysCompact dev)
        {

        }
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While bloc_device is set on the device, each tick is skipped; polling resumes on a
            // later tick once it is cleared.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }
        /// <summary>
        /// Each get builds a new list, so a caller that changes it affects no other caller. It
        /// holds the frequency plus every reading that the three print sections use.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {

                return new List<string>()
                {
                    "D1_GEN_FREQ",
                    "D1_GEN_V1",
                    "D1_GEN_V2",
                    "D1_GEN_V3",
                    "D1_GEN_U31",
                    "D1_GEN_U23",
                    "D1_GEN_U12",
                    "D1_GEN_I1"
                };

            }
        }

        /// <summary>
        /// первая таблица
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_U31",
                    "D1_GEN_U23",
                    "D1_GEN_U12"
                };
            }
        }

        /// <summary>
        /// вторая таблица
        /// </summary>
        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                   "D1_GEN_V1",
                    "D1_GEN_V2",
                    "D1_GEN_V3"
                };
            }
        }

        /// <summary>
        /// третья таблица
        /// </summary>
        private static List<string> _page3
        {
            get
            {
                return new List<string>()
                {
                    "D1_GEN_I1"
                };
            }
        }

        #region статика

        /// <summary>
        /// Получить список данных для печати
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // No device means no table: callers get null rather than an empty DataTable.
            if (d == null)
                return null;

            // Four string columns: Name receives the parameter number, Display its label, Value
            // the formatted value and Unit the unit label.
            DataTable printResult = new DataTable();
            printResult.Columns.Add("Name", System.Type.GetType("System.String"));
            printResult.Columns.Add("Display", System.Type.GetType("System.String"));
            printResult.Columns.Add("Value", System.Type.GetType("System.String"));
            printResult.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Only this title row carries "h" in Display; the section heading rows below leave it
            // empty.
            printResult.Rows.Add(new object[] { d.Lang["Mains voltage/current meters"].Value, "h", "", "" });
            printResult.Rows.Add(new object[] { d.Lang["Phase to phase voltage"].Value, "", "", "" });
            // Names absent from d.Data are skipped, so a section may print only its heading; for
            // example, without D1_GEN_U23 this section has its heading and two rows.
            foreach (string p in _page1)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }
            printResult.Rows.Add(new object[] { d.Lang["Phase to neutral voltage"].Value, "", "", "" });
            foreach (string p in _page2)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }
            // This heading and the frequency heading pass three values, so their Unit column takes
            // the column default.
            printResult.Rows.Add(new object[] { d.Lang["Current"].Value, "", "" });
            foreach (string p in _page3)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }
            
            printResult.Rows.Add(new object[] { d.Lang["Mains frequency"].Value, "", "" });
            // Frequency is printed last, after the current section, even though PageVars lists it
            // first.
            LVarParameter parfreq = d.Data["D1_GEN_FREQ"] as LVarParameter;
            printResult.Rows.Add(new object[] { parfreq.Num, parfreq.Label, parfreq.ValueFormatted, parfreq.Unit.Label });
            return printResult;
        }

        #endregion
    }
}
