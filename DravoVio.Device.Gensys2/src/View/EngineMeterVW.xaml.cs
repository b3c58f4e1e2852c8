/*
 * Shows engine meter values for a Gensys2 device and keeps them refreshed. When the view loads
 * with an LDeviceGensys2 as DataContext, it starts a timer that repeatedly asks the device to
 * download every name in PageVars, and unloading disables that timer. GetPrintView separately
 * builds a four-column string table from the smaller _page1 list for printing.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
	public partial class EngineMeterVW : LViewGensys2
	{
#region 1. Property about Data & Fields
		/// <summary>
		/// Names requested on every refresh; _page1 is a subset of these, so the extra A, L and U
		/// names are fetched but not printed.
		/// </summary>
		private static List<string> _pageVars = new List<string>()
		{
            "V0029", "V0030", "V0033", "V0041", "V0031", "V0032", "V0027", "V0065", "V0891", "A2657", "A2659", "L2657", "L2659", "U2657", "U2659", "V2658", "V2657", "V2660", "V2659"

		};

		private static List<string> _page1 = new List<string>()
		{
            "V0029", "V0030", "V0033", "V0041", "V0031", "V0032", "V0027", "V0065", "V0891", "V2657", "V2659"
		};

		/// <summary>
		/// Returns the shared static list itself, so a caller that modifies it changes what every
		/// later refresh downloads.
		/// </summary>
		public static List<string> PageVars
		{
			get { return _pageVars; }
		}

		public static DataTable GetPrintView(LDeviceGensys2 d)
		{
			if (d == null) { return null; }

			DataTable dt = new DataTable();
			dt.Columns.Add("Name", System.Type.GetType("System.String"));
			dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
			dt.Columns.Add("Unit", System.Type.GetType("System.String"));

			// These two heading rows fill only the first three columns, leaving Unit unset.
			dt.Rows.Add(new object[] { d.Lang["Engine meters"].Value, "h", "" });
			dt.Rows.Add(new object[] { d.Lang["Engine meters"].Value, "", "" });

			foreach (string item in EngineMeterVW._page1)
			{
				LVarParameter p = d.Data[item] as LVarParameter;
				dt.Rows.Add(new object[] { p.Name, p.Label, p.ValueFormatted, p.Unit.Label });
			}
			return dt;
		}

		System.Timers.Timer tmrScadaUnit;
		LDeviceGensys2 dev;
#endregion

#region 2. Init & Loaded UserControl
		#region 2.1. Init User Control
		public EngineMeterVW()
		{
			this.InitializeComponent();
			this.Loaded += EngineMeterVW_Loaded;
			this.Unloaded += EngineMeterVW_Unloaded;
		}
		#endregion

		#region 2.2. Loaded
		private void EngineMeterVW_Loaded(object sender, RoutedEventArgs e)
		{
			// Stored in a field because OnTimedEvent reads it; if DataContext is not a device, no
			// timer is started.
			dev = this.DataContext as LDeviceGensys2;
			if (dev == null) { return; }

			this.InitScadaTimer();
		}

		private void EngineMeterVW_Unloaded(object sender, RoutedEventArgs e)
		{
			// Disabling stops further Elapsed callbacks while the view is off screen.
			if (tmrScadaUnit != null) { tmrScadaUnit.Enabled = false; }
		}
		#endregion
#endregion
		private void InitScadaTimer()
		{
			tmrScadaUnit = new System.Timers.Timer();
			tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
			tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL; // 2 seconds
			tmrScadaUnit.Enabled = true;
		}

		/// <summary>
		/// Elapsed of System.Timers.Timer is raised on a thread-pool thread, so this path must not
		/// touch WPF elements.
		/// </summary>
		private void OnTimedEvent(Object source, ElapsedEventArgs e)
		{            
			UpdateScadaData(dev);
		}

		private void UpdateScadaData(LDeviceGensys2 dev)
		{
			// Refreshes are skipped while bloc_device is set, but the timer keeps running.
			if (dev != null && !dev.bloc_device)
			{
				dev.DownloadData(LCommType.SCADA_ONE, EngineMeterVW.PageVars);
			}
		}
	}
}
