/*
 * Shows the state of the device's digital inputs, digital outputs, relay outputs and analog
 * inputs, refreshes them while the view is loaded, and exports them as a print table. On load the
 * DataContext is taken as the device. If one is present, a two-second System.Timers.Timer
 * downloads all 20 page variables through SCADA_ONE until unload disables it. The print method
 * reads the same variables, grouped by the four private lists, straight from the device.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

using DravoVio.Comm;
using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for IOStateVW.xaml
    /// </summary>
    public partial class IOStateVW : LViewGensysCompact
    {
        #region Data members
        /// <summary>
        /// Created anew on each load that finds a device, and disabled but not disposed on unload;
        /// Elapsed runs on a thread-pool thread.
        /// </summary>
        private Timer tmrScadaUnit;
        #endregion

        #region Properties
        /// <summary>
        /// Call all page var
        /// </summary>
        public static List<String> PageVars
        {
            // All 20 variables polled on each tick: inputs 1 to 9, outputs 1 to 6, relays 1 and 2,
            // and analog measures 1 to 3. A new list is returned on every get.
            get
            {
                return new List<String> {
                "D1_INPUT1","D1_INPUT2","D1_INPUT3","D1_INPUT4","D1_INPUT5","D1_INPUT6","D1_INPUT7","D1_INPUT8","D1_INPUT9",
                "D1_OUTPUT1","D1_OUTPUT2","D1_OUTPUT3","D1_OUTPUT4","D1_OUTPUT5","D1_OUTPUT6",
                "D1_RELAY1","D1_RELAY2",
                "D1_AN_MEASURE1","D1_AN_MEASURE2","D1_AN_MEASURE3"};
            }
        }

        /// <summary>
        /// Groups used only by GetPrintView and rebuilt on each access: inputs here, analog
        /// measures in _page2, outputs in _page3 and relays in _page4. Together they hold exactly
        /// the 20 PageVars names.
        /// </summary>
        private static List<String> _page1
        {
            get
            {
                return new List<String> {
                "D1_INPUT1","D1_INPUT2","D1_INPUT3","D1_INPUT4","D1_INPUT5","D1_INPUT6","D1_INPUT7","D1_INPUT8","D1_INPUT9"};
            }
        }

        private static List<String> _page2
        {
            get
            {
                return new List<String> {
                "D1_AN_MEASURE1","D1_AN_MEASURE2","D1_AN_MEASURE3"};
            }
        }

        private static List<String> _page3
        {
            get
            {
                return new List<String> {
                "D1_OUTPUT1","D1_OUTPUT2","D1_OUTPUT3","D1_OUTPUT4","D1_OUTPUT5","D1_OUTPUT6"};
            }
        }

        private static List<String> _page4
        {
            get
            {
                return new List<String> {
                "D1_RELAY1","D1_RELAY2"};
            }
        }
        #endregion

        LDeviceGensysCompact dev;

        #region Contructor
        public IOStateVW()
        {
            InitializeComponent();

            Loaded += IOStateVW_Loaded;
            Unloaded += IOStateVW_Unloaded;
        }

        #endregion

        void IOStateVW_Loaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not this device type, dev stays null and no timer is started.
            dev = this.DataContext as LDeviceGensysCompact;

            if (dev != null)
            {
                InitScadaTimer();
            }
        }
        void IOStateVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        #region Timers
        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        /// <summary>
        /// Skips the download while bloc_device is set; the parameter shadows the field with the
        /// same value.
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }
        #endregion
        #region Print

        /// <summary>
        /// Print this view
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Only a null device yields null; any other device gets a table, with no IsPrime
            // check.
            if (d == null)
                return null;

            DataTable t = new DataTable();
            t.Columns.Add("Name", Type.GetType("System.String"));
            t.Columns.Add("Display", Type.GetType("System.String"));
            t.Columns.Add("Value", Type.GetType("System.String"));
            t.Columns.Add("Unit", Type.GetType("System.String"));

            //Title
            t.Rows.Add(new object[] { d.Lang["Inputs/outputs state"].Value,"h","","" });
            // Detail Digital inputs
            t.Rows.Add(new object[] { d.Lang["Digital inputs"].Value,"","","" });

            // Print order is digital inputs, analog inputs, digital outputs, then relay outputs,
            // each after its own header row, which differs from the PageVars order. The table ends
            // with 25 rows: 1 title, 4 headers and 20 variables.
            foreach (var item in _page1)
            {
                LVarParameter p = (d.Data[item] as LVarParameter);
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            t.Rows.Add(new object[] { d.Lang["Analog inputs"].Value, "", "", "" });
            foreach (var item in _page2)
            {
                LVarParameter p = (d.Data[item] as LVarParameter);
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            t.Rows.Add(new object[] { d.Lang["Digital outputs"].Value, "", "", "" });
            foreach (var item in _page3)
            {
                LVarParameter p = (d.Data[item] as LVarParameter);
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            t.Rows.Add(new object[] { d.Lang["Relay outputs"].Value, "", "", "" });
            foreach (var item in _page4)
            {
                LVarParameter p = (d.Data[item] as LVarParameter);
                t.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return t;

        }
        #endregion

    }
}
