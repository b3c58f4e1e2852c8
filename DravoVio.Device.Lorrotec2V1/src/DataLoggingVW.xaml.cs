/*
 * Shows the event log of a Lorrotec2 device and offers refresh, copy and print. Loading the view
 * and pressing Refresh both request the log from the device through DownloadLog. Copy and Print
 * read whatever entries the bound device's Data.Logging.Logs holds at that moment.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for DataLoggingVW.xaml
    /// </summary>
    public partial class DataLoggingVW : LViewLorrotec2
    {
        public new LDataIF Data { get; protected set; }

        public DataLoggingVW()
            : base()
        {
            InitializeComponent();

            Loaded += View_Loaded;
        }

        #region WPF Events

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadLog();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DownloadLog();
        }

        /// <summary>
        /// Adds a header row of localized column titles, then one row per log entry, under columns
        /// named Date, Time, Label, Variable and State. The device's data is cast to LDataLorrotec2
        /// and its log is read as it stands, with no download.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Date", Type.GetType("System.String"));
            dt.Columns.Add("Time", Type.GetType("System.String"));
            dt.Columns.Add("Label", Type.GetType("System.String"));
            dt.Columns.Add("Variable", Type.GetType("System.String"));
            dt.Columns.Add("State", Type.GetType("System.String"));

            dt.Rows.Add(d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["State"].Value);

            LDataLorrotec2 Data = d.Data as LDataLorrotec2;

            foreach (LLog l in Data.Logging.Logs)
            {
                dt.Rows.Add(l.Date, l.Time, l.Label, l.Variable, l.State);
            }

            return dt; ;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            if (device == null)
                return;

            LDataLorrotec2 Data = device.Data as LDataLorrotec2;


            // Header fields are separated by double tabs except before State, while entry lines
            // put a double tab before State only. Each line ends with Environment.NewLine before
            // the whole text goes to the clipboard.
            string sLog = String.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}", device.Lang["Date"].Value,
                device.Lang["Time"].Value, device.Lang["Label"].Value, device.Lang["Variable"].Value,
                device.Lang["State"].Value);
            sLog += Environment.NewLine;

            foreach (LLog log in Data.Logging.Logs)
            {
                sLog += String.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", log.Date, log.Time, log.Label, log.Variable, log.State);
                sLog += Environment.NewLine;
            }

            Clipboard.SetText(sLog);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            if (device == null)
                return;

            DataTable dt = GetPrintView(device);
            // Printing uses the same table GetPrintView builds, under the title "Logs".
            LDeviceLorrotec2.PrintLog(dt, "Logs");
        }
        #endregion

        private void DownloadLog()
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            if (device != null)
            {
                // While bloc_device is set no request is sent, so loading and Refresh do nothing.
                // Otherwise a LOG request is made for the single variable name "Log".
                if (!device.bloc_device)
                {
                    List<string> vars = new List<string>() {"Log"};
                    device.DownloadData(LCommType.LOG, vars);
                }
            }
        }
    }
}
