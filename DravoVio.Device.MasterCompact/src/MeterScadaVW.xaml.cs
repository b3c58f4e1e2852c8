/*
 * Polls four mains energy counters from the device every two seconds while the view is loaded, and
 * builds a printable table of the same counters. Loaded captures the device from DataContext and
 * starts a System.Timers.Timer, and Unloaded disables it. Each tick downloads the static PageVars
 * list unless bloc_device is set. GetPrintView reads the same list and leaves out any name it
 * cannot turn into a row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

using DravoVio.Device.MasterCompact.Define;
using DravoVio.Device.MasterCompact;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for MeterScadaVW.xaml
    /// </summary>
    public partial class MeterScadaVW : LViewGensysCompact
    {
        private System.Timers.Timer tmrScadaUnit;
        LDeviceGensysCompact dev = null;

        /// <summary>
        /// Shared by polling and printing; PageVars returns this same instance.
        /// </summary>
        private static List<string> _pageVars = new List<string> { 
        "D1_BUS_LSB_KVARH", "D1_BUS_MSB_KVARH", "D1_BUS_LSB_KWH", "D1_BUS_MSB_KWH"
        };
        
        public MeterScadaVW()
        {
            InitializeComponent();
            Loaded += new System.Windows.RoutedEventHandler(MeterScadaVW_Loaded);
            Unloaded += new System.Windows.RoutedEventHandler(MeterScadaVW_Unloaded);
        }

        private void MeterScadaVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Ticks use this field, so the device is fixed at the time of the last load.
            dev = DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void MeterScadaVW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            // Called on every load, so a reload replaces the field with a new timer; the earlier
            // timer was disabled by Unloaded.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread, because no SynchronizingObject is set on the timer.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // While bloc_device is true a tick does nothing; the timer keeps running and downloads
            // resume once it clears.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// Returns null for a null device; otherwise one header row marked "h" in Display, followed
        /// by up to four counter rows in PageVars order.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;
            DataTable t = new DataTable();

            // Add Columns
            t.Columns.Add("Name", System.Type.GetType("System.String"));
            t.Columns.Add("Display", System.Type.GetType("System.String"));
            t.Columns.Add("Value", System.Type.GetType("System.String"));
            t.Columns.Add("Unit", System.Type.GetType("System.String"));
            t.Rows.Add(new object[] { d.Lang["Mains energy meters"].Value, "h", "", "" });

            LVarParameter prm;
            foreach (string s in _pageVars)
            {
                // A name whose lookup or row fails, such as one that is not an LVarParameter, is
                // traced and left out. With one failing name the table has 4 rows instead of 5.
                try
                {
                    prm = d.Data[s] as LVarParameter;
                    t.Rows.Add(new object[] { prm.Num, prm.Label, prm.ValueFormatted, prm.Unit.Label });
                }
                catch
                {
                    Trace.WriteLine("Catch GetPrintView: " + s);
                }
            }
            return t;
        }
    }
}
