/*
 * Shows the synchronization page, polls the device for its values while the page is loaded, and
 * builds a printable table of the same variables. On load it reads the device from DataContext
 * and, if one is present, starts a one-second timer whose ticks call DownloadData for _group1.
 * Unloading disables the timer. SynchStatusConverter maps numeric values to the texts "Not OK" and
 * "OK" for display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Windows;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for synchvw.xaml
    /// </summary>
    public partial class SynchVW
    {
        private Timer tmrScadaUnit; 
        private LDeviceGensys2 dev;

        private static readonly List<string> _group1 = new List<string>
        {
            "V0037",
            "V0038",
            "V0039",
            "V0813",
            "V1847",
            "V1848",
            "V1849",
            "V1850",
            "V2042",
            "V2043",
            "V2044",
            "V1929",
        };

        public static List<string> PageVars
        {
            get { return _group1; }
        }

        public SynchVW()
        {
            InitializeComponent();
            Loaded += PageLoaded;
            Unloaded += PageUnloaded;
        }

        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;

            // With no device no timer is created, so there is no polling and unloading has nothing
            // to stop.
            if (dev == null) return;

            InitScadaTimer();

        } // PageLoaded

        private void PageUnloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        } // PageUnloaded

        private void InitScadaTimer()
        {
            // Creates a new timer on every load; the earlier one was disabled on unload.
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 1000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this runs off the UI
        /// thread.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Skips the poll while bloc_device is set and polls again on the next tick once it is
            // cleared.
            if ((dev == null) || dev.bloc_device) return;

                dev.DownloadData(LCommType.SCADA_ONE, _group1);

        } // OnTimedEvent

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(new object[] { d.Lang["Synchronization"].Value, "h", "", "" });

            foreach (string s in _group1)
            {
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;

        }
    }

    public class SynchStatusConverter : LNumberStringConverter
    {
        public SynchStatusConverter()
        {
            Add(0, "Not OK");
            Add(1, "OK");

            // NotFound gets the same text as the entry for 1.
            NotFound = "OK";
        }
    }
}
