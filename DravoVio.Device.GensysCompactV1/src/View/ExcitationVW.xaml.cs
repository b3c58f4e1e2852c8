/*
 * Polls a fixed set of excitation variables from the device every two seconds while the view is
 * loaded, and lays the same variables out as a printable table. Loaded stores the device and
 * starts a System.Timers timer whose Elapsed handler requests the PageVars keys; Unloaded disables
 * the timer. GetPrintView splits those keys into two titled sections through _page1 and _page2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class ExcitationVW : LViewGensysCompact
    {
        /// <summary>
        /// A new timer is created on each load and disabled on unload. Its Elapsed event runs on a
        /// thread pool thread, not on the UI thread.
        /// </summary>
        Timer tmrScadaUnit;
        LDeviceGensysCompact dev;

        public ExcitationVW()
        {
            this.InitializeComponent();

            this.Loaded += ExcitationVW_Loaded;
            this.Unloaded += ExcitationVW_Unloaded;
        }

        private void ExcitationVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Every tick reads this field, so it must be set before the timer starts; a null
            // DataContext starts no timer.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void ExcitationVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer ();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            // Skips the request while bloc_device is true; the next tick, 2000 ms later, checks
            // again.
            if (dev != null && dev.bloc_device == false)
            {
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
            }
        }
        /// <summary>
        /// Builds a new list on every call.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>() { "V00050","V00051","V00052","V00073","V02253","V02255","V02250",
                "V2033","V2034","V2035","V2036","V2037","V2038","V2040"};
            }
        }

        /// <summary>
        /// Holds the first four PageVars keys, printed under the meters title. _page2 holds the
        /// other ten, so the two print sections together match the polled set.
        /// </summary>
        private static List<string> _page1 = new List<string>() { "V00050", "V00051", "V00052", "V00073" };

        /// <summary>
        /// Keys printed under the excitation control title.
        /// </summary>
        private static List<string> _page2 = new List<string>() {  "V02253", "V02255", "V02250",
                "V2033","V2034","V2035","V2036","V2037","V2038","V2040"
        };

        /// <summary>
        /// Uses the same four-column layout as the protection print view: an "h" header row, then
        /// each title row followed by one row per key. A null device returns null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable tb = new DataTable();
            tb.Columns.Add("Name", Type.GetType("System.String"));
            tb.Columns.Add("Display", Type.GetType("System.String"));
            tb.Columns.Add("Value", Type.GetType("System.String"));
            tb.Columns.Add("Unit", Type.GetType("System.String"));

            tb.Rows.Add(new object[] {
             d.Lang["AVR output summary"].Value, "h","",""});

            tb.Rows.Add(new object[] {
                 d.Lang["Excitation meters"].Value, "", "", "" });

            LVarParameter varItem;
            foreach (string item in _page1)
            {
                varItem = d.Data[item] as LVarParameter;
                tb.Rows.Add(new object[] { varItem.Num, varItem.Label, varItem.ValueFormatted, 
                   varItem.Unit.Label
                    });
            }

            tb.Rows.Add(new object[] {
                 d.Lang["Excitation control"].Value, "", "", "" });

            foreach (string item in _page2)
            {
                varItem = d.Data[item] as LVarParameter;
                tb.Rows.Add(new object[] { varItem.Num, varItem.Label, varItem.ValueFormatted,
                   varItem.Unit.Label
                    });
            }

            return tb;
        }
    }
}
