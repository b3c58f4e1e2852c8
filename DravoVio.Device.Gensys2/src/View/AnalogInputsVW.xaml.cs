/*
 * Shows the analog inputs page of a device and polls the device for the page's variables on a
 * timer while the page is loaded. Loaded takes the device from DataContext and starts the timer.
 * Each tick asks the device to download the PageVars list unless the device is flagged blocked,
 * and Unloaded stops the timer. GetPrintView builds a printable table of the same variables.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Timers;

using DravoVio.Device.Gensys2.Define;
using System.Data;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour AnalogInputsVW.xaml
    /// </summary>
    public partial class AnalogInputsVW : LViewGensys2
    {
        /// <summary>
        /// Created on each Loaded when a device is present; on Unloaded it is disabled but not
        /// disposed.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceGensys2 dev;
        
        /// <summary>
        /// Variables polled for SCADA; _page1 lists the variables that GetPrintView prints.
        /// </summary>
        static List<string> _pageVars = new List<string> { "V0031", "V0032" };
        static List<string> _page1 = new List<string> { "V0031", "V0032" };

	    public AnalogInputsVW() : base()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(AnalogInputsVW_Loaded);
            this.Unloaded += new RoutedEventHandler(AnalogInputsVW_Unloaded);
        }

        private void AnalogInputsVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an LDeviceGensys2 as DataContext no timer is started, so nothing is polled.
            dev = this.DataContext as LDeviceGensys2;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void AnalogInputsVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            // Create a timer and set a two second interval.
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the download is requested
        /// off the UI thread.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // The poll is skipped while bloc_device is set; the next tick checks again.
            if (dev != null && dev.bloc_device == false)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
        }

        public static List<string> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Get all info
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Returns null without a device; otherwise the table starts with two title rows, the
            // first marked "h" in Display, then one row per variable with name, label, formatted
            // value and unit label.
            if (d == null) return null;
            
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(System.String));
            dt.Columns.Add("Display", typeof(System.String));
            dt.Columns.Add("Value", typeof(System.String));
            dt.Columns.Add("Unit", typeof(System.String));
            dt.Rows.Add(new object[] { d.Lang["Analog inputs"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Analog inputs"].Value, "", "" });

            LVarParameter param;

            foreach (string var in _page1)
            {
                param = d.Data[var] as LVarParameter;
                dt.Rows.Add(new object[] { param.Name, param.Label, param.ValueFormatted, param.Unit.Label });
            }
            return dt;
        }
    }
}
