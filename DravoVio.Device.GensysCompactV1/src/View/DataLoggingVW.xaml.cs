/*
 * Shows the device's event log and lets the user reload, copy or print it. Loading the view and
 * pressing the refresh button both ask the device in the DataContext to download the log again.
 * Copy and print both read the entries already held in the device data's Logging.Logs, so they
 * show whatever the last download left there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour DataLoggingVW.xaml
    /// </summary>
    public partial class DataLoggingVW : LViewGensysCompact
    {
        public LDataIF Data { get; protected set; }
        public DataLoggingVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(View_Loaded);
        }
        /// <summary>
        /// Fetches the log as soon as the view appears; if DataContext is not a device by then,
        /// DownloadLog does nothing.
        /// </summary>
        void View_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadLog();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DownloadLog();
        }

        /// <summary>
        /// Builds a five-column string table for printing. The columns have fixed English names, so
        /// the first row repeats them as localized text from d.Lang, followed by one row per log
        /// entry in Logs order. With no entries, the table holds only that heading row.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            DataTable view = new DataTable();
            view.Columns.Add("Date", Type.GetType("System.String"));
            view.Columns.Add("Time", Type.GetType("System.String"));
            view.Columns.Add("Label", Type.GetType("System.String"));
            view.Columns.Add("Variable", Type.GetType("System.String"));
            view.Columns.Add("State", Type.GetType("System.String"));
            view.Rows.Add(new object[] { d.Lang["Date"].Value, 
                                         d.Lang["Time"].Value, 
                                         d.Lang["Label"].Value, 
                                         d.Lang["Variable"].Value, 
                                         d.Lang["State"].Value });
            LDataGensysCompact genCatDt = d.Data as LDataGensysCompact;
            foreach (LLog log in genCatDt.Logging.Logs)
            {
                view.Rows.Add(new object[] { log.Date,
                                             log.Time,
                                             log.Label,
                                             log.Variable,
                                             log.State });
            }
            return view;
        }

        /// <summary>
        /// Puts the log on the clipboard as tab-separated text, one line per entry, each ending in
        /// Environment.NewLine. The heading line and the entry lines use different tab counts
        /// between fields so the columns roughly line up when pasted. Clipboard.SetText replaces
        /// whatever the clipboard held.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            if (d == null)
                return;
            LDataGensysCompact genCatLog = d.Data as LDataGensysCompact;
            string strPrints = string.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}",
                                            d.Lang["Date"].Value,
                                            d.Lang["Time"].Value,
                                            d.Lang["Label"].Value,
                                            d.Lang["Variable"].Value,
                                            d.Lang["State"].Value);
            strPrints += Environment.NewLine;
            foreach (LLog log in genCatLog.Logging.Logs)
            {
                strPrints += string.Format("{0}\t{1}\t{2}\t{3}\t\t{4}",
                                             log.Date,
                                             log.Time,
                                             log.Label,
                                             log.Variable,
                                             log.State);
                strPrints += Environment.NewLine;
            }
            Clipboard.SetText(strPrints);
        }

        /// <summary>
        /// Prints the table that GetPrintView builds, titled Logs; nothing happens without a device
        /// in the DataContext.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            if (d == null)
                return;
            DataTable view = GetPrintView(d);
            LDeviceGensysCompact.PrintLog(view, "Logs");
        }

        /// <summary>
        /// Requests the log only when the DataContext is a device and its bloc_device flag is
        /// false, passing the single page variable Log with the LOG request.
        /// </summary>
        private void DownloadLog()
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            if ((d != null) && (d.bloc_device == false))
            {
                List<string> PageVars = new List<string>() { "Log" };
                d.DownloadData(Define.LCommType.LOG, PageVars);
            }
        }

    }
}
