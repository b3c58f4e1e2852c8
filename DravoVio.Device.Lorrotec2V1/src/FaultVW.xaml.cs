/*
 * Shows, refreshes, resets, erases, copies and prints the device's fault log. Loading the view and
 * the refresh button both request a FAULT download, which is skipped when no device is bound or
 * bloc_device is set. Reset and erase each pulse one flag variable: write 1 to the device, wait
 * 100 ms, then set the local value back to 0. Erase then waits another 500 ms and downloads again.
 * Copy and print both read the entries currently in Logging.Faults without downloading first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Threading;
using System.Data;
using DravoVio.Util;
using System.Printing;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for FaultVW.xaml
    /// </summary>
    public partial class FaultVW : LViewLorrotec2
    {
        public FaultVW()
        {
            InitializeComponent();

            // The fault list is requested each time the view raises Loaded, not only the first
            // time.
            this.Loaded += new RoutedEventHandler(View_Loaded);
        }

        // =====================================================
        void View_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadFault();
        }

        // =====================================================
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DownloadFault();
        }

        // =====================================================
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;

            if (dev == null)
                return;

            // Same pulse as erase: one upload of 1, then a local reset to 0 without an upload. The
            // sleep blocks the UI thread for 100 ms.
            dev.Data["D1_FAULTS_RESET"].Value = 1;

            dev.UploadData(LCommType.WRITECONFIG, new  List<string> { "D1_FAULTS_RESET" } );
            Thread.Sleep(100);
            dev.Data["D1_FAULTS_RESET"].Value = 0;
        }

        // =====================================================
        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
            if (dev == null)
                return;
            dev.Data["D1_ERASE_ARCHIVAGE"].Value = 1;
            dev.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_ERASE_ARCHIVAGE" });
            Thread.Sleep(100);
            dev.Data["D1_ERASE_ARCHIVAGE"].Value = 0;
            // A further 500 ms passes after the 100 ms above before the log is downloaded again;
            // the UI thread is blocked for both pauses.
            Thread.Sleep(500);
            DownloadFault();
        }

        // =====================================================
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
            if (dev == null)
                return;
            LDataLorrotec2 _data = dev.Data as LDataLorrotec2;
            // The header puts double tabs after Date, Time and Label and a single tab before
            // State. Each entry uses single tabs except for a double tab before State. The text
            // grows by concatenation, one line per fault.
            String strCopy = String.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}", dev.Lang["Date"].Value, 
                                                                      dev.Lang["Time"].Value, 
                                                                      dev.Lang["Label"].Value, 
                                                                      dev.Lang["Variable"].Value, 
                                                                      dev.Lang["State"].Value);
            strCopy += Environment.NewLine;
            foreach (LLog log in _data.Logging.Faults)
            {
                strCopy += String.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", log.Date, log.Time, log.Label, log.Variable, log.State);
                strCopy += Environment.NewLine;
            }
            Clipboard.SetText(strCopy);
        }

        // =====================================================
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
            if (dev == null)
                return;
            System.Data.DataTable dt = GetPrintView(dev);

            // The table comes from GetPrintView, whose first row holds the translated column
            // titles.
            LDeviceLorrotec2.PrintLog(dt, "Faults");
        }

        // =====================================================
        private void DownloadFault()
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;

            if (dev == null)
                return;

            if (dev.bloc_device)
                return;

            // A single name, "Fault", is passed with the FAULT request instead of a list of page
            // variables.
            List<string> varlst = new List<string> { "Fault" };
            dev.DownloadData(LCommType.FAULT, varlst);
        }

		// =======================================================
		// =======================================================
		#region PRINT
		// =======================================================
		// =======================================================

		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			// d is not null-checked here; Print_Click checks it before calling.
			DataTable dt = new DataTable();
            dt.Columns.Add("Date");
            dt.Columns.Add("Time");
            dt.Columns.Add("Label");
            dt.Columns.Add("Variable");
            dt.Columns.Add("State");
            
            // The DataTable's column names stay in English, and the translated titles go into the
            // first data row, so they print as the table's first line.
            dt.Rows.Add(new object[] { d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["State"].Value });

			LDataLorrotec2 _data = d.Data as LDataLorrotec2;
			foreach (LLog log in _data.Logging.Faults)
			{
				dt.Rows.Add(new object[] {
												log.Date,
                                                log.Time,
												log.Label,
												log.Variable,
                                                log.State
											});
			}

			return dt;
		}
		#endregion
	}
}
