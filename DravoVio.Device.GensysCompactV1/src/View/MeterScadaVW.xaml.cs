/*
 * Shows generator run time and energy meter values for a Gensys Compact device, refreshes them by
 * polling and builds a printable table. On load the view takes the device from DataContext and
 * starts a two-second timer. Each tick asks the device to download the seven generator variables
 * in _pageVars unless the device is blocked, and unloading disables the timer. GetPrintView reads
 * the same variables from a device's Data into a four-column string table.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using System.Drawing.Printing;
using System.Printing;
using System.Windows.Controls.Primitives;
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Widget;
using System.Timers;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class MeterScadaVW : LViewGensysCompact
    {
        public MeterScadaVW()
        {
            InitializeComponent();
            this.Loaded += MeterScadaVW_Loaded;
            this.Unloaded += MeterScadaVW_Unloaded;
        }
        #region EVENT
        private void MeterScadaVW_Loaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not an LDeviceGensysCompact, dev stays null and polling never
            // starts.
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        private void MeterScadaVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                // The timer is null when the view loaded without a device.
                tmrScadaUnit.Enabled = false;
            } 
        }
        #endregion

        #region TIMER GET DATA

        System.Timers.Timer tmrScadaUnit;
        LDeviceGensysCompact dev;
        /// <summary>
        /// Khởi tạo timer.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // The interval is in milliseconds, so the device is polled every 2 seconds on a
            // thread-pool thread.
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }
        #endregion

        /// <summary>
        /// Upate SCADA data
        /// </summary>
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null)
            {
                // While bloc_device is true no download is requested for that tick.
                if (dev.bloc_device != true)
                {
                    dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                }
            }
        }

        public static List<string> PageVars
        {
            get
            {
                // This returns the shared static list itself, so a caller that changes it alters
                // what every view downloads and prints.
                return _pageVars;
            }
        }

        /// <summary>
        /// Show view to print
        /// </summary>
        /// <param name="d">Device</param>
        /// <returns>DataTable</returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // The first row is a heading that holds the localized "Generator energy meters" text,
            // with empty Value and Unit cells.
            dt.Rows.Add(new object[] { d.Lang["Generator energy meters"].Value, "h", "", "" });
            LVarParameter varr;
            foreach (string name in _pageVars)
            {
                // Each name is looked up in d.Data and cast to LVarParameter. The row then holds
                // its number, label, formatted value and unit label.
                varr = d.Data[name] as LVarParameter;
                dt.Rows.Add(new object[] { varr.Num, varr.Label, varr.ValueFormatted, varr.Unit.Label });
            }
            return dt;
        }

        /// <summary>
        /// This order sets both the download request and the row order of the printed table, with
        /// LSB and MSB pairs for hours, kvarh and kWh.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
                                                            {
                    GEN_VAR_NAMES.D1_GEN_RUN_MINUTES.ToString(),
                    GEN_VAR_NAMES.D1_GEN_LSB_HOUR.ToString() ,
                    GEN_VAR_NAMES.D1_GEN_MSB_HOUR.ToString(),
                    GEN_VAR_NAMES.D1_GEN_LSB_KVARH.ToString() ,
                    GEN_VAR_NAMES.D1_GEN_MSB_KVARH.ToString(),
                    GEN_VAR_NAMES.D1_GEN_LSB_KWH.ToString() ,
                    GEN_VAR_NAMES.D1_GEN_MSB_KWH.ToString() 
                                                            };
    }
}
