/*
 * Shows a device's alarm log and acts on it. Loading the view or pressing refresh requests fault
 * and alarm data from the device, and unloading closes the device's connection. Buttons send reset
 * or erase page requests, copy the log to the clipboard, or print it. The device comes from
 * DataContext, and each instance handler does nothing when that is not an LDeviceGensys2. Copy and
 * print both read the alarm entries from the device data's logging, with a row of translated
 * headings first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for AlarmVW.xaml
    /// </summary>
    public partial class AlarmVW : LViewGensys2
    {
        #region Constructor
        public AlarmVW()
        {
            InitializeComponent();
            // Hooked in the constructor so every load fetches fresh alarms and every unload
            // releases the connection.
            this.Loaded += new RoutedEventHandler(View_Loaded);
            this.Unloaded += new RoutedEventHandler(View_Unloaded);
        }
        #endregion

        #region Evet Handlers

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadAlarm();
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Closes the device's communication link when the view is unloaded; with no device in
            // DataContext nothing is closed.
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            if (d != null)
                d.Protocol.Comm.CloseConnect();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DownloadAlarm();
        }

        /// <summary>
        /// Static so it can be called without the view; it expects a device whose Data is an
        /// LDataGensys2, and every column holds strings.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            DataTable tblPrint = new DataTable();

            tblPrint.Columns.Add("Date", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Time", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Label", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Variable", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Value", System.Type.GetType("System.String"));

            // The first row carries the translated headings as data, ahead of one row per alarm
            // entry.
            tblPrint.Rows.Add(new object[] { d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["Value"].Value });

            LDataGensys2 data = d.Data as LDataGensys2;

            foreach (LLog log in data.Logging.Alarms)
            {
                tblPrint.Rows.Add(new object[] { log.Date, log.Time, log.Label, log.Variable, log.Value });
            }
            return tblPrint;

        }
        #endregion

        #region Reset / Erase / 
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            if (d == null)
                return;

            this.Cursor = Cursors.Wait;
            // Reset and erase differ only in the page requested; the wait cursor covers the
            // synchronous call made from the click handler.
            d.DownloadHTTPData("m911.html");
            this.Cursor = Cursors.Arrow;
        }

        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            if (d == null)
                return;

            this.Cursor = Cursors.Wait;
            d.DownloadHTTPData("m3008.html");
            this.Cursor = Cursors.Arrow;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            if (d == null)
                return;

            LDataGensys2 data = d.Data as LDataGensys2;

            // Header Column
            string strCopy = string.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}"
                , d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["Value"].Value);
            strCopy += Environment.NewLine;

            // Data rows use single tabs with a double tab before Value, while the heading line
            // puts double tabs between the first four headings.
            foreach (LLog log in data.Logging.Alarms)
            {
                strCopy += string.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", log.Date, log.Time, log.Label, log.Variable, log.Value);
                strCopy += Environment.NewLine;
            }

            // Replaces the clipboard contents with the whole text, which ends with a line break
            // after the last alarm.
            Clipboard.SetText(strCopy);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            if (d == null)
                return;

            DataTable tblPrint = GetPrintView(d);

            LDeviceGensys2.PrintLog(tblPrint, "Alarms");
        }
        #endregion
        private void DownloadAlarm()
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            // Skipped when there is no device or bloc_device is set, leaving the current log as it
            // is.
            if (d != null && !d.bloc_device)
            {
                List<string> sendlist = new List<string> { "Alarm", "" };
                d.DownloadData(LCommType.FAULTALARM, sendlist);
            }
        }
    }
}
