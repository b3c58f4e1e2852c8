/*
 * While loaded, polls the device once a second for the synchronization readings listed in _group1,
 * using SCADA_ONE downloads. The page must be loaded with an LDeviceLorrotec2 as DataContext
 * before the timer starts, and unloading disables that timer. The same list serves as PageVars and
 * as the rows of the printable DataTable.
 */
using System;
using System.Data;
using System.Windows;
using System.Collections.Generic;
using System.Timers;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V1.ViewModel;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for SynchVW.xaml
	/// </summary>
	public partial class SynchVW : LViewLorrotec2
	{
		/// <summary>
		/// Created in InitScadaTimer on each load. PageUnloaded only disables it.
		/// </summary>
		System.Timers.Timer tmrScadaUnit;
		LDeviceLorrotec2 dev;
		public SynchVW()
		{
			InitializeComponent();
			// add handle
			Loaded += new RoutedEventHandler(PageLoaded);
			Unloaded += new RoutedEventHandler(PageUnloaded);
		}
		void PageLoaded(object sender, RoutedEventArgs e)
		{
			dev = DataContext as LDeviceLorrotec2;
			if (dev == null)
				return;
			// Skipped when DataContext is not a device, so no polling happens in that case.
			InitScadaTimer();
		}

		void PageUnloaded(object sender, RoutedEventArgs e)
		{
			if (tmrScadaUnit != null)
				tmrScadaUnit.Enabled = false;
		}
		void InitScadaTimer()
		{
			tmrScadaUnit = new System.Timers.Timer();
			tmrScadaUnit.Elapsed += OnTimedEvent;
			tmrScadaUnit.Interval = 1000;
			tmrScadaUnit.Enabled = true;
		}
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread. The tick
		/// does nothing while there is no device or bloc_device is set.
		/// </summary>
		void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			if (dev == null || dev.bloc_device)
				return;
			dev.DownloadData(Define.LCommType.SCADA_ONE, _group1);
		}

		static List<string> _group1 = new List<string>
		{
			"D1_VOLT_BUS_GEN",
			"D1_FREQ_BUS_GEN",
			"D1_PHASE_BUS_GEN",
			"D1_ROTOPHASE",
			"D1_V_AUTHORIS",
			"D1_HZ_AUTHORIS",
			"D1_PHI_AUTHORIS",
			"D1_C2S_CHECK_OK",
		};

		/// <summary>
		/// Exposes the same list instance that the timer polls, not a copy.
		/// </summary>
		public static List<string> PageVars
		{
			get { return _group1; }
		}

		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			if (d == null)
				return null;
			DataTable table = new DataTable();
			table.Columns.Add("Name", Type.GetType("System.String"));
			table.Columns.Add("Display", Type.GetType("System.String"));
			table.Columns.Add("Value", Type.GetType("System.String"));
			table.Columns.Add("Unit", Type.GetType("System.String"));

			// Title row marked "h" in the Display column, followed by one row for each polled name
			// that resolves to an LVarParameter.
			table.Rows.Add(d.Lang["Synchronization"].Value, "h", "", "");
			foreach (var item in _group1)
			{
				LVarParameter par = d.Data[item] as LVarParameter;
				if (par != null)
				{
					table.Rows.Add(
						par.Num,
						par.Label,
						par.ValueFormatted,
						par.Unit.Label);
				}
			}
			return table;
		}
	}
}
