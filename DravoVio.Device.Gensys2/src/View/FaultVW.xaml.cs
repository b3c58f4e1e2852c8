/*
 * Shows the fault log of a Gensys2 device and offers refresh, reset, erase, copy and print actions
 * on it. Loading the view and Refresh both ask the device to download the fault list, while
 * unloading closes the device's communication connection. Copy and Print both read whatever
 * entries data.Logging.Faults holds at that moment. Reset and Erase each request a fixed page
 * through DownloadHTTPData.
 */
using System.Data;
using System.Windows;

using DravoVio.Device.Gensys2.Define;
using System.Windows.Input;
using System;
using DravoVio.Util;
using System.Windows.Controls;
using System.Collections.Generic;

namespace DravoVio.Device.Gensys2.View
{
	public partial class FaultVW : LViewGensys2
	{
		public FaultVW()
		{
			this.InitializeComponent();
			this.Loaded += FaultVW_Loaded;
			this.Unloaded += FaultVW_Unloaded;
		}

		private void FaultVW_Loaded(object sender, RoutedEventArgs e)
		{
			this.DownloadFault();
		}

		private void FaultVW_Unloaded(object sender, RoutedEventArgs e)
		{
			// Unlike DownloadFault, this does not check bloc_device; the connection is closed
			// whenever a device is present.
			LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
			if (d != null)
			{
                d.Protocol.Comm.CloseConnect();
			}
		}

		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			this.DownloadFault();
		}

		/// <summary>
		/// Expects a non-null device whose Data is an LDataGensys2. The first row repeats the
		/// localized column titles, followed by one row per fault entry in log order.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensys2 d)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("Date", System.Type.GetType("System.String"));
			dt.Columns.Add("Time", System.Type.GetType("System.String"));
			dt.Columns.Add("Label", System.Type.GetType("System.String"));
			dt.Columns.Add("Variable", System.Type.GetType("System.String"));
			dt.Columns.Add("Value", System.Type.GetType("System.String"));
			dt.Rows.Add(new object[] { d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["Value"].Value });

			LDataGensys2 data = d.Data as LDataGensys2;

            foreach (LLog item in data.Logging.Faults)
			{
				dt.Rows.Add(new object[] { item.Date, item.Time, item.Label, item.Variable, item.Value });
			}

			return dt;
		}

		private void Reset_Click(object sender, RoutedEventArgs e)
		{
			LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
			if (d == null) { return; }
			// The wait cursor is shown only for the duration of the DownloadHTTPData call.
			this.Cursor = Cursors.Wait;

            d.DownloadHTTPData("m910.html");

			this.Cursor = Cursors.Arrow;
		}

		private void Erase_Click(object sender, RoutedEventArgs e)
		{
			LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
			if (d == null) { return; }
			this.Cursor = Cursors.Wait;
            d.DownloadHTTPData("m3008.html");


			this.Cursor = Cursors.Arrow;
		}

		private void Copy_Click(object sender, RoutedEventArgs e)
		{
			LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
			if (d == null) { return; }

			LDataGensys2 data = d.Data as LDataGensys2;

			// Builds tab-separated text: the header puts two tabs after Date, Time and Label,
			// while each entry row puts a double tab only before Value.
			string str = string.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}", d.Lang["Date"].Value, d.Lang["Time"].Value, d.Lang["Label"].Value, d.Lang["Variable"].Value, d.Lang["Value"].Value);
			str += Environment.NewLine;

            foreach (LLog item in data.Logging.Faults)
			{
				str += string.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", item.Date, item.Time, item.Label, item.Variable, item.Value);
				str += Environment.NewLine;
			}

			Clipboard.SetText(str);
		}

		private void Print_Click(object sender, RoutedEventArgs e)
		{
			LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
			if (d == null) { return; }

			DataTable dt = FaultVW.GetPrintView(d);
			LDeviceGensys2.PrintLog(dt, "Faults");
		}

		private void DownloadFault()
		{
			LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
			if (d != null && !d.bloc_device)
			{
				// The FAULTALARM request is sent with "Fault" and an empty string as its variable
				// list, and is skipped while bloc_device is set.
				List<string> vars = new List<string>() { "Fault", "" };
				d.DownloadData(LCommType.FAULTALARM, vars);
			}
		}

	}
}
