/*
 * Shows live mains or bus voltage, current and frequency readings for an LDeviceLorrotec2 taken
 * from the DataContext, and builds a printable table of the same values. On Loaded the view reads
 * the device, requests three configuration values, uses the voltage schema to choose which phase
 * gauges are visible, then starts a System.Timers.Timer. Each tick polls the PageVars keys through
 * DownloadData unless the device's bloc_device flag is set, and Unloaded disables the timer.
 * GetPrintView is static and reads only values already held in the device's Data, so it needs no
 * loaded view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Timers;

using DravoVio;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MainVIFMeterVW.xaml
    /// </summary>
    public partial class MainVIFMeterVW : LViewLorrotec2
    {
        /// <summary>
        /// Polling timer, created anew on every Loaded; if the view is loaded twice, this field
        /// holds only the newest timer, and Unloaded disables only that one.
        /// </summary>
        private Timer tmrScadaUnit;
        /// <summary>
        /// Device captured in Loaded and read by the timer callback; it stays null until the first
        /// Loaded.
        /// </summary>
        private LDeviceLorrotec2 dev = null;

        public MainVIFMeterVW()
        {
            this.InitializeComponent();

            // The device is read in Loaded rather than in the constructor, so DataContext is taken
            // when the view enters the tree.
            this.Loaded += new RoutedEventHandler(MainVIFMeterVW_Loaded);
            this.Unloaded += new RoutedEventHandler(MainVIFMeterVW_Unloaded);
        }
        
        private void MainVIFMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // This view assumes its DataContext is an LDeviceLorrotec2. If it is anything else, dev
            // is null and the IsSynchro access just below throws.
            dev = this.DataContext as LDeviceLorrotec2;

            if (dev.IsSynchro)
            {
                // In synchro mode the first two columns of CurrentFreqGrid get zero width; their
                // elements stay in the tree but take no space.
                CurrentFreqGrid.ColumnDefinitions[0].Width = new GridLength(0);
                CurrentFreqGrid.ColumnDefinitions[1].Width = new GridLength(0);
            }
            
            // These three current-value requests are issued before the switch below reads
            // local_D1_VOLTAGE_SCHEMA; D1_BUS_V_NOM and D1_NB_GROUP are not read again in this
            // file.
            dev.DownloadDataCurrentValues("D1_VOLTAGE_SCHEMA");
            dev.DownloadDataCurrentValues("D1_BUS_V_NOM");
            dev.DownloadDataCurrentValues("D1_NB_GROUP");
            
            // The schema chooses the visible phase set: 0 shows only U31 and V1; 1 shows U31, U12,
            // V1 and V3 and hides U23 and V2; 2 and any other value show all three of each.
            // Hidden, not Collapsed, keeps the layout slots, so the remaining gauges do not shift.
            switch (dev.local_D1_VOLTAGE_SCHEMA)
            {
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

            // Started last, after dev is assigned, because OnTimedEvent reads the dev field.
            InitScadaUnitTimer();
        }

        private void MainVIFMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only disables the timer; the object and its Elapsed handler are kept, and the next
            // Loaded replaces the field with a new timer.
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // AutoReset keeps its default, so the timer fires repeatedly every SCADA_INTERVAL
            // milliseconds until it is disabled.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, not the UI thread, so UpdateScadaData and
        /// DownloadData execute off the dispatcher.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.UpdateScadaData(dev);
            // Setting Interval on a running timer restarts its count, so the next tick is measured
            // from the end of this download. For example, with an interval of 1000 ms and a
            // download of 300 ms, ticks fall about 1300 ms apart.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // While bloc_device is set, this tick's poll is skipped; the timer keeps running, so
            // polling resumes on the first tick after the flag clears.
            if (dev != null)
                if (!dev.bloc_device)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, MainVIFMeterVW.PageVars);
                }
        }

        /// <summary>
        /// A new list is built on every access, so a caller may modify the result without affecting
        /// later polls. It holds the keys of _page1, _page2 and _page3 plus D1_BUS_FREQ, which are
        /// the keys GetPrintView reports.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                List<string> _pageVars = new List<string>()
                {
                    "D1_BUS_FREQ",
                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",
                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",
                    "D1_BUS_I1",
                };
                return _pageVars;
            }
        }
        /// <summary>
        /// _page1, _page2 and _page3 split the PageVars keys into print sections; like PageVars,
        /// each access returns a fresh list.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                List<string> _pageVars = new List<string>()
                {
                    "D1_BUS_V1",
                    "D1_BUS_V2",
                    "D1_BUS_V3",
                };
                return _pageVars;
            }
        }
        private static List<string> _page2
        {
            get
            {
                List<string> _pageVars = new List<string>()
                {
                    "D1_BUS_U31",
                    "D1_BUS_U23",
                    "D1_BUS_U12",
                };
                return _pageVars;
            }
        }
        private static List<string> _page3
        {
            get
            {
                List<string> _pageVars = new List<string>()
                {
                    "D1_BUS_I1",
                };
                return _pageVars;
            }
        }

        /// <summary>
        /// Returns null, not an empty table, for a null device. The Display column holds "h" only
        /// on the title row, which sets it apart from section rows, which have an empty Display,
        /// and from value rows, which carry item.Label.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable _dt = new DataTable();
            _dt.Columns.Add("Name", System.Type.GetType("System.String"));
            _dt.Columns.Add("Display", System.Type.GetType("System.String"));
            _dt.Columns.Add("Value", System.Type.GetType("System.String"));
            _dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            //page title
            if (d.IsMultiGroup())
            {
                // IsMultiGroup picks the title: the bus wording for a multi-group device, the
                // mains wording otherwise.
                _dt.Rows.Add(new object[] { d.Lang["Bus voltage/current meters"].Value, "h", "", "" });
            }
            else
            {
                _dt.Rows.Add(new object[] { d.Lang["Mains voltage/current meters"].Value, "h", "", "" });
            }

            LVarParameter item;

            //Page2
            _dt.Rows.Add(new object[] { d.Lang["Phase to phase voltage"].Value, "", "", "" });
            // The phase-to-phase section is printed first, before phase-to-neutral, even though
            // its keys sit in _page2. A key whose lookup yields null or something other than an
            // LVarParameter is skipped, but the section heading is still written, so a section can
            // end with a heading and no rows.
            foreach (string k in _page2)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }

            //page1
            _dt.Rows.Add(new object[] { d.Lang["Phase to neutral voltage"].Value, "", "", "" });
            foreach (string k in _page1)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }
            
            //page3
            _dt.Rows.Add(new object[] { d.Lang["Currents"].Value, "", "" });
            foreach (string k in _page3)
            {
                item = (d.Data[k] as LVarParameter);
                if (item != null)
                {
                    _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
                }
            }

            //page4
            _dt.Rows.Add(new object[] { d.Lang["Bus frequency"].Value, "", "" });
            // Frequency is a single key, so it is looked up directly rather than through a list.
            item = (d.Data["D1_BUS_FREQ"] as LVarParameter);
            if (item != null)
            {
                _dt.Rows.Add(new object[] { item.Num, item.Label, item.ValueFormatted, item.Unit.Label });
            }

            return _dt;
        }
    }
}
