/*
 * Shows the device alarm log. Loading and Refresh request it with an ALARM download. Reset and
 * Erase set a command variable in the local data and upload just that name through WRITECONFIG;
 * Erase then reloads the log. Copy and Print both work from the alarms already held in
 * Logging.Alarms, as tab-separated clipboard text or as a DataTable passed to PrintLog.
 */
using System;
using System.Windows;
using System.Threading;
using System.Collections.Generic;
using System.Data;

using DravoVio.Device.AMF.ViewModel;
using DravoVio.Device.AMF.Define;

namespace DravoVio.Device.AMF.View
{
	public partial class AlarmVW : LViewGensysCompact
	{
		public AlarmVW()
		{
			InitializeComponent();

			// There is no Unloaded handler; each load downloads the log again.
			this.Loaded += new RoutedEventHandler(this.View_Loaded);
		}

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
			// On récupère le device et ses données
			var cont = this.DataContext as LDeviceGensysCompact;
			if(cont == null) return;

			// A blocked device gets no reset and no message.
			if(cont != null && cont.bloc_device == false)
			{
				// The value is set locally first, since UploadData is given only the variable name
				// to send.
				cont.Data["D1_FAULTS_RESET"].Value = 1;
				cont.UploadData(LCommType.WRITECONFIG, new List<string>() {"D1_FAULTS_RESET"});
			}
		}

		private void Erase_Click(object sender, RoutedEventArgs e)
		{
			// On récupère le device et ses données
			var cont = this.DataContext as LDeviceGensysCompact;
			if(cont == null) return;

			cont.Data["D1_ERASE_ARCHIVAGE"].Value = 1;
			cont.UploadData(LCommType.WRITECONFIG, new List<string>() {"D1_ERASE_ARCHIVAGE"});
			// The sleeps run on the UI thread and block it for about 600 ms; after 100 ms only the
			// local copy goes back to 0 and is not uploaded.
			Thread.Sleep(100);
			cont.Data["D1_ERASE_ARCHIVAGE"].Value = 0;
			Thread.Sleep(500);

			// The log is requested again only after the 500 ms pause.
			DownloadAlarm();
		}

		private void Copy_Click(object sender, RoutedEventArgs e)
		{
			var cont = this.DataContext as LDeviceGensysCompact;
			if(cont == null) return;

			var data = cont.Data as LDataGensysCompact;
			// Headings use double tabs between the first columns and rows use single tabs, so the
			// text lines up in columns only roughly.
			String str = String.Format("{0}\t\t{1}\t\t{2}\t\t{3}\t{4}", cont.Lang["Date"].Value,
																		cont.Lang["Time"].Value,
																		cont.Lang["Label"].Value,
																		cont.Lang["Variable"].Value,
																		cont.Lang["State"].Value);
			str += Environment.NewLine;

			// Copies the alarms from the last download; nothing is fetched here.
			foreach(LLog l in data.Logging.Alarms)
			{
				str += String.Format("{0}\t{1}\t{2}\t{3}\t\t{4}", l.Date, l.Time, l.Label, l.Variable, l.State);
				str += Environment.NewLine;
			}

			Clipboard.SetText(str);
		}

		private void Print_Click(object sender, RoutedEventArgs e)
		{
			// On récupère le device et ses données
			var cont = this.DataContext as LDeviceGensysCompact;
			if(cont == null) return;

			// The first row of the table holds the translated headings as data.
			DataTable pt = GetPrintView(cont);
			LDeviceGensysCompact.PrintLog(pt, "Alarms");
		}

		private void DownloadAlarm()
		{
			var cont = this.DataContext as LDeviceGensysCompact;
			// A missing or blocked device sends no request and leaves the shown log as it is.
			if(cont != null && cont.bloc_device == false)
				cont.DownloadData(LCommType.ALARM, new List<string>() {"Alarm"});
		}

		/// <summary>
		/// Needs a non-null device; the table has five string columns, a heading row, then one row
		/// per alarm, so 3 alarms give 4 rows.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			DataTable dt = new DataTable();

			// Column list ++++++++++++++++++++++++++++++
			dt.Columns.Add("Date", Type.GetType("System.String"));
			dt.Columns.Add("Time", Type.GetType("System.String"));
			dt.Columns.Add("Label", Type.GetType("System.String"));
			dt.Columns.Add("Variable", Type.GetType("System.String"));
			dt.Columns.Add("State", Type.GetType("System.String"));

			// Line 1 ++++++++++++++++++++++++++++++++++++
			dt.Rows.Add(new object[] { d.Lang["Date"].Value,
										d.Lang["Time"].Value,
										d.Lang["Label"].Value,
										d.Lang["Variable"].Value,
										d.Lang["State"].Value});

			var data = d.Data as LDataGensysCompact;

			foreach(LLog l in data.Logging.Alarms)
			{
				dt.Rows.Add(new object[] { l.Date, l.Time, l.Label, l.Variable, l.State });
			}

			return dt;
		}
	}
}
