/*
 * Code-behind for a page of three analog input measurements. On load it takes the device from
 * DataContext and starts a timer that downloads the three values with SCADA_ONE every 2000 ms,
 * skipping the request while bloc_device is set. Unloading the view disables the timer, and
 * GetPrintView builds a print table from the same three values.
 */
using System.Collections.Generic;
using System.Windows;
using DravoVio.Device.GensysCompactV2;
using System.Timers;
using System;
using System.Data;

namespace DravoVio.Device.GensysCompactV2.View
{
    public partial class AnalogInputsVW : LViewGensysCompact
    {
        private static List<string> _pageVars = new List<string>() { "D1_AN_MEASURE1", "D1_AN_MEASURE2", "D1_AN_MEASURE3" };
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the downloads run off the
        /// UI thread.
        /// </summary>
        private Timer tmrScadaUnit;
        private LDeviceGensysCompact dev;
        
        public AnalogInputsVW()
        {
            InitializeComponent();
            Loaded += AnalogInputsVW_Loaded;
            Unloaded += AnalogInputsVW_Unloaded;
        }

        void AnalogInputsVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensysCompact;
            // A view whose DataContext is not a device never starts polling.
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        void AnalogInputsVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        private void InitScadaTimer()
        {
            // Each load creates a new timer, while Unloaded only disables the current one.
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = 2000;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }
        
        private void UpdateScadaData(LDeviceGensysCompact dev)
        {
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);
            }
        }

        public static List<string> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Returns null when there is no device. Otherwise it adds two title rows with the
        /// localized "Analog inputs" caption, the first marked "h" in its Display column, then one
        /// row per page variable with number, label, formatted value and unit label.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;
            DataTable dataTable_CTabItem = new DataTable();
            dataTable_CTabItem.Columns.Add("Name", Type.GetType("System.String"));
            dataTable_CTabItem.Columns.Add("Display", Type.GetType("System.String"));
            dataTable_CTabItem.Columns.Add("Value", Type.GetType("System.String"));
            dataTable_CTabItem.Columns.Add("Unit", Type.GetType("System.String"));
            dataTable_CTabItem.Rows.Add(new object[] { d.Lang["Analog inputs"].Value, "h", "" });
            dataTable_CTabItem.Rows.Add(new object[] { d.Lang["Analog inputs"].Value, "", "" });
            LVarParameter lvp = null;
            foreach (string varName in PageVars)
            {
                lvp = (LVarParameter)d.Data[varName];
                dataTable_CTabItem.Rows.Add(new object[] { lvp.Num, lvp.Label, lvp.ValueFormatted, lvp.Unit.Label });
            }
            return dataTable_CTabItem;
        }

    }

}
