/*
 * Shows the mains power meter page for an LDeviceLorrotec2 and keeps its bus kW, kVAR and cos(phi)
 * readings fresh while the view is loaded. On Loaded the view takes the device from DataContext
 * and requests three current values once. It then starts a System.Timers.Timer whose Elapsed
 * handler downloads the keys in _pageVars on each tick, and Unloaded disables that timer. The
 * static GetPrintView builds a four-column string table of the same readings for printing, and it
 * needs no view instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using System.Timers;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for MainPMeterVW.xaml
    /// </summary>
    public partial class MainPMeterVW : LViewLorrotec2
    {
        /// <summary>
        /// Clock
        /// </summary>
        private Timer tmrScadaUnit = null;

        /// <summary>
        /// Device
        /// </summary>
        private LDeviceLorrotec2 dev = null;

        /// <summary>
        /// Instance method
        /// </summary>
        public MainPMeterVW()
        {
            // Handlers are attached here, so they fire on every load and unload of this instance,
            // not just the first.
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(MainPMeterVW_Loaded);
            this.Unloaded += new RoutedEventHandler(MainPMeterVW_Unloaded);
        }

        #region event method

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void MainPMeterVW_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be an LDeviceLorrotec2 by the time the view loads; otherwise dev is
            // null and the next line throws.
            this.dev = this.DataContext as LDeviceLorrotec2;
            // These three values are requested once per load; the periodic poll only covers the
            // three keys in _pageVars.
            this.dev.DownloadDataCurrentValues("D1_NB_GROUP");
            this.dev.DownloadDataCurrentValues("D1_TOT_NOM_KW");
            this.dev.DownloadDataCurrentValues("D1_TOT_NOM_KVAR");

            // Polling starts only after dev has been set, so the first tick reads the device that
            // was just taken from DataContext.
            this.InitScadaUnitTimer();
        }

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void MainPMeterVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // tmrScadaUnit stays null until the first Loaded creates it, so an unload before any
            // load is skipped.
            if (tmrScadaUnit != null)
            {
                // The timer is only disabled; the next Loaded builds a fresh timer and replaces
                // this reference.
                tmrScadaUnit.Enabled = false;
            }
        }

        #endregion


        /// <summary>
        /// Timer
        /// </summary>
        private void InitScadaUnitTimer()
        {
            // Elapsed is raised on a thread-pool thread, not the UI thread, so OnTimedEvent and
            // the download it calls run off the dispatcher.
            this.tmrScadaUnit = new Timer();
            this.tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            this.tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            this.tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Event method of under
        /// </summary>
        /// <param name="source">Event source</param>
        /// <param name="e">Event</param>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(this.dev);

            // AutoReset is left at its default of true, so assigning Interval on an enabled timer
            // restarts its countdown. The next tick therefore comes a full SCADA_INTERVAL after
            // this download returns, not on a fixed schedule.
            this.tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // While bloc_device is set, each tick is skipped but the timer keeps running, so
            // polling resumes on its own once the flag clears.
            if ((dev != null) && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, _pageVars);
            }
        }

        #region property

        /// <summary>
        /// Variables used
        /// </summary>
        private static List<string> _pageVars = new List<string> 
        { 
            "D1_BUS_KW", 
            "D1_BUS_KVAR", 
            "D1_BUS_COSPHI"
        };

        /// <summary>
        /// Variables on view
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                // Returns the shared static list itself, so a caller that changes it also changes
                // what every instance polls.
                return _pageVars;
            }
        }

        /// <summary>
        /// Group of variable
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                // Each access builds a new one-item list; _page1 to _page3 split the _pageVars
                // keys into the three printed sections.
                return new List<string> 
                { 
                    "D1_BUS_KW"
                };
            }
        }

        private static List<string> _page2
        {
            get
            {
                return new List<string> 
                { 
                    "D1_BUS_KVAR"
                };
            }
        }

        private static List<string> _page3
        {
            get
            {
                return new List<string> 
                { 
                    "D1_BUS_COSPHI"
                };
            }
        }

        #endregion


        /// <summary>
        /// It is a method to output to paper.
        /// </summary>
        /// <param name="d">Device</param>
        /// <returns>Display content to output to paper</returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
            {
                // A null device gives a null table rather than an empty one.
                return null;
            }

            DataTable x = new DataTable();
            x.Columns.Add("Name", System.Type.GetType("System.String"));
            x.Columns.Add("Display", System.Type.GetType("System.String"));
            x.Columns.Add("Value", System.Type.GetType("System.String"));
            x.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Only the title text depends on IsMultiGroup; every row after it is the same in both
            // cases.
            if (d.IsMultiGroup())
            {
                // The title row carries "h" in the Display column, while section rows leave
                // Display empty and value rows hold the variable label.
                x.Rows.Add(d.Lang["Bus power meters"].Value, "h", "", "");
            }
            else
            {
                x.Rows.Add(d.Lang["Mains power meters"].Value, "h", "", "");
            }

            x.Rows.Add(d.Lang["Active power"].Value, "", "", "");
            foreach (string key in _page1)
            {
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    // A key missing from d.Data or not holding an LVarParameter adds no row, so a
                    // section heading can stand with nothing under it.
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            x.Rows.Add(d.Lang["Reactive power"].Value, "", "", "");
            foreach (string key in _page2)
            {
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            // This heading is a fixed string and, unlike the other headings, is not looked up in
            // d.Lang.
            x.Rows.Add("Cos(phi)", "", "", "");
            foreach (string key in _page3)
            {
                LVarParameter var = d.Data[key] as LVarParameter;
                if (var != null)
                {
                    x.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return x;
        }
    }
}
