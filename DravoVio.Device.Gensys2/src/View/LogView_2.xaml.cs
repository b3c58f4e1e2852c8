/*
 * Code-behind for a log page that asks the device for its log each time the page loads and when
 * Refresh is clicked, and closes the device connection when the page unloads. The copy and print
 * actions both read whatever entries are in the device data's Logging.Logs at that moment, so they
 * show the result of the last download. Each export starts with a translated heading row, then one
 * row per log entry with date, time, label, variable and value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    public partial class DataLoggingVW : LViewGensys2
    {
        // Interface propreties of page
        public LDataIF Data { get; protected set; }

        // Interface functions of page
        public DataLoggingVW()
        {
            InitializeComponent();

            // Loaded can fire more than once for the same control, and each time it triggers a
            // fresh download.
            this.Loaded += View_Loaded;
            this.Unloaded += View_Unloaded;
        }
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadLog();
        }
        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            var d = this.DataContext as LDeviceGensys2;
            // The connection is closed whenever the page leaves the visual tree, so a later
            // download must reopen it.
            if (d != null) d.Protocol.Comm.CloseConnect();
        }
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DownloadLog();
        }

        public static System.Data.DataTable GetPrintView(LDeviceGensys2 d)
        {
            var dt = new System.Data.DataTable();
            dt.Columns.Add("Date", Type.GetType("System.String"));
            dt.Columns.Add("Time", Type.GetType("System.String"));
            dt.Columns.Add("Label", Type.GetType("System.String"));
            dt.Columns.Add("Variable", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            // Headings are added as an ordinary first data row, not as column names, so they
            // appear in the printed output.
            dt.Rows.Add(d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["Value"].Value);
            var data = d.Data as LDataGensys2;
            foreach (var v in data.Logging.Logs)
            {
                dt.Rows.Add(v.Date, v.Time, v.Label, v.Variable, v.Value);
            }
            return dt;
        }
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            var d = this.DataContext as LDeviceGensys2;
            if (d == null) return;
            var data = d.Data as LDataGensys2;
            // The heading uses two tabs after date, time and label, while each entry row below
            // uses two tabs only before the value.
            string s = string.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}", d.Lang["Date"].Value, d.Lang["Time"].Value,
                d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["Value"].Value);
            s += Environment.NewLine;
            foreach (var v in data.Logging.Logs)
            {
                s += string.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", v.Date, v.Time,
                    v.Label, v.Variable, v.Value);
                s += Environment.NewLine;
            }
            // Each entry adds to the string by concatenation, so copying builds the whole text in
            // memory before putting it on the clipboard.
            Clipboard.SetText(s);
        }
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            var d = this.DataContext as LDeviceGensys2;
            if (d == null) return;
            var dt = GetPrintView(d);
            // The table passed here is the same one GetPrintView builds, with "Logs" as the print
            // title.
            LDeviceGensys2.PrintLog(dt, "Logs");
        }
        private void DownloadLog()
        {
            var d = this.DataContext as LDeviceGensys2;
            if (d != null)
            {
                // When bloc_device is set no request is sent, and the page keeps showing the
                // entries from the previous download.
                if (!d.bloc_device)
                {
                    // The request uses the FAULTALARM type with "Log" and an empty string as its
                    // parameters.
                    List<string> para = new List<string> { "Log", "" };
                    d.DownloadData(LCommType.FAULTALARM, para);
                }
            }
        }
    }
}
