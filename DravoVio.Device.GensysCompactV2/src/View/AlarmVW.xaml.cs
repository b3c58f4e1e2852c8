/*
 * Shows the device's alarm log and offers actions on it. Loading the view and Refresh both request
 * the log with an ALARM download, and Reset and Erase write a single command variable with a
 * WRITECONFIG upload. Copy and Print render Logging.Alarms from the device data as tab-separated
 * clipboard text or as a DataTable. Every handler reads the device from the DataContext again and
 * returns without effect when it is not an LDeviceGensysCompact.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using DravoVio.Device.GensysCompactV2.Define;


namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for AlarmVW.xaml
    /// </summary>
    public partial class AlarmVW : LViewGensysCompact
    {
        public AlarmVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(View_Loaded);
        }

        #region Events methods

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadAlarm();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DownloadAlarm();
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
            {
                return;
            }

            // This check can only pass, since null already returned above.
            if (dev != null)
            {
                if (!dev.bloc_device)
                {
                    // The value is set locally, then only this one variable is sent. Unlike Erase,
                    // the local value stays 1 afterwards.
                    dev.Data["D1_FAULTS_RESET"].Value = 1;
                    dev.UploadData(LCommType.WRITECONFIG, new System.Collections.Generic.List<string>() { "D1_FAULTS_RESET" });
                }
            }
        }

        private void Erase_Click(object sender, RoutedEventArgs e) { 
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
            {
                return;
            }

            dev.Data["D1_ERASE_ARCHIVAGE"].Value = 1;
            dev.UploadData(LCommType.WRITECONFIG, new System.Collections.Generic.List<string>() { "D1_ERASE_ARCHIVAGE" });
            // Click handlers run on the dispatcher, so both sleeps freeze the UI for 600 ms in
            // total. The reset to 0 only changes the local copy and is not uploaded again.
            System.Threading.Thread.Sleep(100);
            dev.Data["D1_ERASE_ARCHIVAGE"].Value = 0;              	    
        
            System.Threading.Thread.Sleep(500);

            // The log is requested again after the two waits, so the view reflects the erase.
            DownloadAlarm();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null)
            {
                return;
            }

            // If Data is not an LDataGensysCompact, data is null and the loop below throws.
            LDataGensysCompact data = dev.Data as LDataGensysCompact;

            // The header and the rows use different tab counts. The header puts two tabs between
            // columns except before State, while rows put one tab except before State.
            string cp = string.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}", dev.Lang["Date"].Value, dev.Lang["Time"].Value, dev.Lang["Label"].Value, dev.Lang["Variable"].Value, dev.Lang["State"].Value);
            cp += System.Environment.NewLine;
            foreach (LLog log in data.Logging.Alarms)
            {
                cp += string.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", log.Date, log.Time, log.Label, log.Variable, log.State);
                cp += System.Environment.NewLine;
            }

            // Clipboard.SetText needs an STA thread, which a WPF click handler runs on.
            System.Windows.Clipboard.SetText(cp);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact device = this.DataContext as LDeviceGensysCompact;
            if (device == null)
            {
                return;
            }

            DataTable dtTemp = GetPrintView(device);
            
            LDeviceGensysCompact.PrintLog(dtTemp, "Alarms");
        }
        #endregion

        #region Business methods

        private void DownloadAlarm()
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;

            if (dev != null)
            {
                if (!dev.bloc_device)
                {
                    System.Collections.Generic.List<string> var = new System.Collections.Generic.List<string>() { "Alarm" };
                    dev.DownloadData(LCommType.ALARM, var);
                }
            }
        }

        #endregion
        /// <summary>
        /// There is no null check on device, so callers must pass a real device; Print_Click
        /// ensures this. The first row repeats the translated column titles as data, so the table
        /// has one row more than there are alarms.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact device)
        {
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add("Date", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("Time", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("Label", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("Variable", System.Type.GetType("System.String"));
            dtTemp.Columns.Add("State", System.Type.GetType("System.String"));

            dtTemp.Rows.Add(new object[] { device.Lang["Date"].Value, device.Lang["Time"].Value, device.Lang["Label"].Value, device.Lang["Variable"].Value, device.Lang["State"].Value });

            LDataGensysCompact data = device.Data as LDataGensysCompact;
            foreach (LLog log in data.Logging.Alarms)
            {
                dtTemp.Rows.Add(new object[] { log.Date, log.Time, log.Label, log.Variable, log.State });
            }

            return dtTemp;
        }

    }
}
