/*
 * Polls excitation values from the device while the view is on screen, and lays out the same
 * values for printing. Loaded stores the DataContext device in a field and starts a
 * System.Timers.Timer. Each tick downloads the PageVars names with SCADA_ONE unless the device is
 * missing or bloc_device is set, and Unloaded only disables the timer. GetPrintView groups the
 * same names under two headed sections, using _page1 and _page2.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Windows.Threading;
using System.Windows.Documents;

using System.Windows;
using System.Windows.Controls;
using DravoVio.Util;
using System.Windows.Threading;
using System.Timers;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;
using Codeplex.Dashboarding;
using System.Threading;
using System.Data;
using System.Printing;
using Microsoft.Win32;

namespace DravoVio.Device.Lorrotec2V1.View
{
	public partial class ExcitationVW : LViewLorrotec2
	{
        /// <summary>
        /// Created anew on each Loaded; Unloaded disables it but keeps the object, so a later
        /// Loaded replaces it with a fresh timer.
        /// </summary>
        private System.Timers.Timer tmrScadaUnit;
        private LDeviceLorrotec2 dev;

		public ExcitationVW()
		{
            InitializeComponent();

			Loaded += new RoutedEventHandler(ExcitationVW_Loaded);
			Unloaded += new RoutedEventHandler(ExcitationVW_Unloaded);
		}

        // =====================================================
        private void ExcitationVW_Loaded(object sender, RoutedEventArgs e)
        {
	        // The timer starts only when DataContext is an LDeviceLorrotec2 at load time; the
	        // field keeps that device for the timer callbacks.
	        dev = DataContext as LDeviceLorrotec2;
            if (dev != null)
            {
                InitScadaTimer();
            }
        }

        // =====================================================
        private void ExcitationVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }


        // =====================================================
        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Timer.Interval is in milliseconds, so this constant sets the polling period.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        // =====================================================
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, not the UI thread, because no
            // SynchronizingObject is set, so this download runs off the dispatcher.
            UpdateScadaData(dev);
        }
        // =====================================================
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            if (dev == null)
                return;

            // While bloc_device is set the tick is skipped, not queued; polling resumes on the
            // first tick after the flag clears.
            if (dev.bloc_device)
                return;

            dev.DownloadData(LCommType.SCADA_ONE, PageVars);
        }

		#region Print
		/// <summary>
		/// The list is rebuilt on every get. The list must stay the concatenation of _page1 and
		/// _page2 so that printing shows what is polled.
		/// </summary>
		public static List<string> PageVars
		{
			get
			{
				return new List<string>
					{
						"V00050",
						"V00051",
						"V00052",
						"V00073",
						"V02253",
						"V02255",
						"V02250",
						"V2033",
						"V2034",
						"V2035",
						"V2036",
						"V2037",
						"V2038",
						"V2040"
					};
			}
		}

		static List<string> _page1
		{
			get
			{
				return new List<string>
					{
						"V00050",
						"V00051",
						"V00052",
						"V00073"
					};
			}
		}

		static List<string> _page2
		{
			get
			{
				return new List<string>
					{
						"V02253",
						"V02255",
						"V02250",
						"V2033",
						"V2034",
						"V2035",
						"V2036",
						"V2037",
						"V2038",
						"V2040"
					};
			}
		}

		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			if (d == null)
				return null;

			DataTable dt = new DataTable();
			dt.Columns.Add("Name");
			dt.Columns.Add("Display");
			dt.Columns.Add("Value");
			dt.Columns.Add("Unit");

			// Only this title row carries "h" in Display; the two section rows below leave it
			// empty.
			dt.Rows.Add(new object[] { d.Lang["AVR output summary"].Value, "h", "", "" });

			dt.Rows.Add(new object[] { d.Lang["Excitation meters"].Value, "", "", "" });

			// _page1 and _page2 build a new list on each read. Names that are not an LVarParameter
			// in the data produce no row.
			foreach (string s in _page1)
			{
				LVarParameter p = d.Data[s] as LVarParameter;
				if (p != null)
					dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
			}

			dt.Rows.Add(new object[] { d.Lang["Excitation control"].Value, "", "", "" });

			foreach (string s in _page2)
			{
				LVarParameter p = d.Data[s] as LVarParameter;
				if (p != null)
					dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
			}

			return dt;
		}
		#endregion
	}
}
