/*
 * Polls a device for three analog measurement variables while the view is shown, and builds a
 * printable table of the same variables. On load the DataContext is taken as the device and, if it
 * is one, a timer starts whose Elapsed handler asks the device to download the page's variables.
 * Unload disables that timer. Polling and printing share one static name list, so both cover the
 * same names in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for AnalogInputsVW.xaml
    /// </summary>
    public partial class AnalogInputsVW : LViewLorrotec2
    {
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceLorrotec2 dev;

        public AnalogInputsVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(AnalogInputsVW_Loaded);
            this.Unloaded += new RoutedEventHandler(AnalogInputsVW_Unloaded);
        }

        void AnalogInputsVW_Loaded(object sender, RoutedEventArgs e)
        {
            //get device from page DataContext
            dev = DataContext as LDeviceLorrotec2;
            // If DataContext is not an LDeviceLorrotec2, no timer is made and the page never
            // polls.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        void AnalogInputsVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null) tmrScadaUnit.Enabled = false;
        }

        private void InitScadaTimer()
        {
            //timer parameters
            tmrScadaUnit = new System.Timers.Timer();
            // No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread, not on
            // the UI thread.
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        // Specify what you want to happen when the Elapsed event is  
        // raised.
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // Downloads are skipped while the device's bloc_device flag is set; the timer keeps
            // running and tries again at the next interval.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, AnalogInputsVW.PageVars);
            }
        }

        static readonly List<string> _pageVars = new List<string>() {
                "D1_AN_MEASURE1",
                "D1_AN_MEASURE2",
                "D1_AN_MEASURE3"
        };

        public static List<string> PageVars
        {
            // Returns the shared list itself, not a copy, so a change made by one caller affects
            // every later use.
            get { return _pageVars; }
        }
        /// <summary>
        /// Prepare print table
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            //init table
            DataTable tbView = new DataTable();
            tbView.Columns.Add("Name", System.Type.GetType("System.String"));
            tbView.Columns.Add("Display", System.Type.GetType("System.String"));
            tbView.Columns.Add("Value", System.Type.GetType("System.String"));
            tbView.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Both heading rows pass three values for four columns, so Unit stays DBNull; they
            // differ only by the "h" in Display.
            tbView.Rows.Add(new Object[] { d.Lang["Analog inputs"].Value, "h", "" });
            tbView.Rows.Add(new Object[] { d.Lang["Analog inputs"].Value, "", "" });

            //fill table
            foreach (string s in AnalogInputsVW.PageVars)
            {
                LVarParameter var = d.Data[s] as LVarParameter;
                // Names the device lacks, or whose entry is not an LVarParameter, are left out of
                // the table.
                if (var == null) continue;
                tbView.Rows.Add(new Object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            //return table
            return tbView;
        }
    }
}
