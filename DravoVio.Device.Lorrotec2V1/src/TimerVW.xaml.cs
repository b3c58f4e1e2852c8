/*
 * Polls the device for the active timer values on an interval while the page is loaded, and stops
 * polling on unload. The same name list is used for polling, as PageVars, and for the rows of the
 * printable DataTable.
 */
using System;
using System.Data;
using System.Windows;
using System.Collections.Generic;
using System.Timers;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for TimerVW.xaml
	/// </summary>
	public partial class TimerVW : LViewLorrotec2
	{
		System.Timers.Timer tmrScadaUnit;
		LDeviceLorrotec2 dev;
		public TimerVW()
		{
			InitializeComponent();
			// add handle
			Loaded += new RoutedEventHandler(TimerVW_Loaded);
			Unloaded += new RoutedEventHandler(TimerVW_Unloaded);
		}
		void TimerVW_Loaded(object sender, RoutedEventArgs e)
		{

			dev = DataContext as LDeviceLorrotec2;
			// Without a device in DataContext, no timer is created.
			if (dev != null)
				InitScadaUnitTimer();
		}

		void TimerVW_Unloaded(object sender, RoutedEventArgs e)
		{
			if (tmrScadaUnit != null)
				tmrScadaUnit.Enabled = false;
		}
		void InitScadaUnitTimer()
		{
			tmrScadaUnit = new System.Timers.Timer();
			tmrScadaUnit.Elapsed += OnTimedEvent;
			// Unlike a fixed one-second period, the interval comes from the shared SCADA_INTERVAL
			// constant.
			tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
			tmrScadaUnit.Enabled = true;
		}
		void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			UpdateScadaData(dev);
		}

		/// <summary>
		/// The parameter shadows the dev field. OnTimedEvent passes the field, so the result is the
		/// same.
		/// </summary>
		void UpdateScadaData(LDeviceLorrotec2 dev)
		{
			// Skips the download while bloc_device is set.
			if (dev != null && !dev.bloc_device)
				dev.DownloadData(LCommType.SCADA_ONE, PageVars);
		}

		static List<string> _pageVars = new List<string>()
		{
			"D1_SENSOR_LOST_TIMER",
			"D1_SPEED_STAB_TIMER",
			"D1_VOLT_STAB_TIMER"
        };
        public static List<string> PageVars
		{
			get { return _pageVars; }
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

			// The title row is marked "h". The next row repeats the same text as a section label
			// before the parameter rows.
			table.Rows.Add(d.Lang["Active timers"].Value, "h", "", "");
			table.Rows.Add(d.Lang["Active timers"].Value, "", "", "");
			for (int i = 0; i < PageVars.Count; i++)
			{
				LVarParameter par = d.Data[PageVars[i]] as LVarParameter;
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
