/*
 * Code-behind for the active power page, which polls the device while shown. Loaded stores the
 * device from DataContext and, if present, starts a System.Timers.Timer at SCADA_INTERVAL. Each
 * tick downloads the shared page variable list with SCADA_ONE unless bloc_device is set, and
 * Unloaded disables the timer. GetPrintView lays the same keys out as a table.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Timers;
    using System.Windows;
    using DravoVio.Device.Gensys2.Define;

    /// <summary>
    /// Logique d'interaction pour GenPowVW.xaml 
    /// </summary>
    public partial class GenPowVW : LViewGensys2
    {
        /// <summary>
        /// Set by InitScadaTimer and null until the page loads with a device, hence the check in
        /// Unloaded.
        /// </summary>
        private Timer tmrScadaUnit;

        private LDeviceGensys2 dev;

        public GenPowVW()
        {
            this.InitializeComponent();

            this.Loaded += this.GenPowVW_Loaded;
            this.Unloaded += this.GenPowVW_Unloaded;
        }

        /// <summary>
        /// If DataContext is not a device, no timer starts and the page never polls.
        /// </summary>
        private void GenPowVW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = this.DataContext as LDeviceGensys2;
            if (this.dev != null)
            {
                this.InitScadaTimer();
            }
        }

        private void GenPowVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        /////
        //// SCADA
        /////

        private void InitScadaTimer()
        {
            // With no SynchronizingObject set, Elapsed fires on a thread-pool thread, so
            // OnTimedEvent and UpdateScadaData run off the UI thread.
            this.tmrScadaUnit = new Timer { };
            this.tmrScadaUnit.Elapsed += this.OnTimedEvent;
            this.tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            this.tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            this.UpdateScadaData(this.dev);
        }

        /// <summary>
        /// The parameter shadows the field, and OnTimedEvent passes the field in; a true
        /// bloc_device skips this tick with no retry before the next one.
        /// </summary>
        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            if (dev != null)
            {
                if (!dev.bloc_device)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        ////
        //// PagePrint
        ////

        private static List<string> _pageVars = new List<string>
                        {
                            "V1179",
                            "V0924",
                            "V0925",
                            "V0926",
                            "V0927",
                            "V0928",
                            "V0929",
                            "V0930",
                            "V0931",
                            "V0932",
                            "V0933",
                            "V0934",
                            "V0935",
                            "V0936",
                            "V0937",
                            "V0938",
                            "V0939",
                            "V0940",
                            "V0941",
                            "V0942",
                            "V0943",
                            "V0944",
                            "V0945",
                            "V0946",
                            "V0947",
                            "V0948",
                            "V0949",
                            "V0950",
                            "V0951",
                            "V0952",
                            "V0953",
                            "V0954",
                            "V0955"
                        };

        /// <summary>
        /// Returns one static list shared by every caller: index 0 is V1179 and indexes 1 to 32 are
        /// V0924 to V0955.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Under the title row V1179 gets its own row, then a second "Active power" heading
        /// precedes indexes 1 to 32, so the list needs at least 33 entries in this order; null when
        /// d is null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable table = new DataTable();

            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(d.Lang["Active power"].Value, "h", "", "");

            // The as cast yields null for an entry that is not an LVarParameter, and the next line
            // would then throw.
            LVarParameter p = d.Data[PageVars[0]] as LVarParameter;
            table.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);

            table.Rows.Add(d.Lang["Active power"].Value, "", "", "");

            for (int i = 1; i <= 32; i++)
            {
                p = d.Data[PageVars[i]] as LVarParameter;
                table.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }

            return table;
        }
    }
}
