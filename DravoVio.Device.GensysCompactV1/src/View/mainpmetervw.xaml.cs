/*
 * Shows mains active power, reactive power and cos(phi) and polls them from the device while the
 * view is loaded. On Loaded it keeps the device from the DataContext and, for a mains device,
 * enables or disables the kVAR and cos(phi) groups from D1_MAINS_KW_MEAS. It then requests current
 * values for D1_TOT_NOM_KW and D1_TOT_NOM_KVAR and starts a 2000 ms timer. Each tick downloads the
 * three page keys with SCADA_ONE unless bloc_device is set, and Unloaded disables the timer.
 * GetPrintView builds a printable table from the same three keys independently.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;

using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour MainPMeterVW.xaml
    /// </summary>
    public partial class MainPMeterVW : LViewGensysCompact
    {
        #region FIELDS
        /// <summary>
        /// The three keys polled on every tick and exposed through PageVars; _page1 to _page3
        /// repeat them, one key per list, for printing.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_BUS_KW", "D1_BUS_KVAR", "D1_BUS_COSPHI"
        };
        #endregion

        #region CONSTRUCTOR

        System.Timers.Timer tmrScadaUnit; // hr timer to execute Update()
        LDeviceGensysCompact dev; // since timer elapse event is not within windows thread
        public MainPMeterVW()
        {
            this.InitializeComponent();
            this.Loaded += MainPMeterVW_Loaded;
            this.Unloaded += MainPMeterVW_Unloaded;
        }

        private void MainPMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler requires the DataContext to be an LDeviceGensysCompact by the time the
            // view loads. It is kept in a field so the timer tick can reach it later.
            dev = DataContext as LDeviceGensysCompact;
            if (dev.IsMains)
            {
                // Any non-zero D1_MAINS_KW_MEAS disables both groups, and zero enables them. For
                // example, 1 disables the kVAR and cos(phi) groups, while 0 leaves them editable.
                // A non-mains device skips this and leaves both groups as they already are.
                int kWMeasValue = Convert.ToInt32(dev.Data["D1_MAINS_KW_MEAS"].Value);
                if (kWMeasValue != 0)
                {
                    kVarGroup.IsEnabled = false;
                    cosPhiGroup.IsEnabled = false;
                }
                else
                {
                    kVarGroup.IsEnabled = true;
                    cosPhiGroup.IsEnabled = true;
                }
            }
            // These two requests run on every load, mains or not, and are made before the polling
            // timer starts.
            dev.DownloadDataCurrentValues("D1_TOT_NOM_KW");
            dev.DownloadDataCurrentValues("D1_TOT_NOM_KVAR");
                        
            InitScadaUnitTimer(); // start timer for scada unit update
        }

        private void MainPMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // The null check covers an Unloaded with no earlier Loaded, when no timer exists.
            // Disabling stops further ticks but keeps the timer object.
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false; // stop timer
            }
        }

        /// <summary>
        /// Creates a new timer on each call, so every load starts its own polling cycle. AutoReset
        /// keeps its default, so ticks repeat until Unloaded disables the timer.
        /// </summary>
        private void InitScadaUnitTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }


        /// <summary>
        /// Works from the dev captured at load rather than the DataContext, and makes no control
        /// access during the tick.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
            // Assigning the interval again restarts the count from this point, so the next tick
            // falls 2000 ms after this download returns.
            tmrScadaUnit.Interval = 2000;
        }

        private void UpdateScadaUnit(LDeviceGensysCompact dev)
        {
        }

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // Skips the download when the device is null or bloc_device is set; the timer keeps
            // running and tries again on the next tick.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, MainPMeterVW._pageVars);
            }
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Returns the shared static list, not a copy, so a change made through it also changes
        /// what every tick downloads.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Each getter builds a fresh one-key list on every access, so callers cannot change what
        /// later printouts use.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_KW"
                };
            }
        }
        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_KVAR"
                };
            }
        }
        private static List<string> _page3
        {
            get
            {
                return new List<string>()
                {
                    "D1_BUS_COSPHI"
                };
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Unlike the protection pages, this prints for any non-null device, mains or not. It
        /// yields up to 7 rows: the title, then for each list a subheading and its one parameter
        /// row.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Name", Type.GetType("System.String"));
            dataTable.Columns.Add("Display", Type.GetType("System.String"));
            dataTable.Columns.Add("Value", Type.GetType("System.String"));
            dataTable.Columns.Add("Unit", Type.GetType("System.String"));

            dataTable.Rows.Add(new object[] { d.Lang["Mains power meters"].Value, "h", "", "" });
            dataTable.Rows.Add(new object[] { d.Lang["Active power"].Value, "", "", "" });
            foreach (string pageVar in _page1)
            {
                // A key whose d.Data entry is null adds no row, leaving its subheading alone. If
                // all three are null the table has just 4 rows.
                if ((d.Data[pageVar] != null))
                {
                    LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                    dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
                }
            }
            dataTable.Rows.Add(new object[] { d.Lang["Reactive power"].Value, "", "", "" });
            foreach (string pageVar in _page2)
            {
                if ((d.Data[pageVar] != null))
                {
                    LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                    dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
                }
            }
            dataTable.Rows.Add(new object[] { d.Lang["Cos(phi)"].Value, "", "", "" });
            foreach (string pageVar in _page3)
            {
                if ((d.Data[pageVar] != null))
                {
                    LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                    dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
                }
            }

            return dataTable;
        }

#endregion

        }
}
