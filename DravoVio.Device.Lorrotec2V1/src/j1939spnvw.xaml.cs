/*
 * Code-behind for a J1939 SPN/FMI page covering five slots, each with a low and a high SPN part
 * and an FMI. On Loaded it fetches D1_J1939_ENGINE_MODEL from the device to choose between the
 * MTUMDEC1 and MTUMDEC2 panels. It then starts a timer that periodically downloads the fifteen
 * page variables with communication type SCADA_ONE, and Unloaded disables that timer. The static
 * GetPrintView builds a printable table of the same variables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Timers;

using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// J1939SPNVW.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class J1939SPNVW : LViewLorrotec2
	{
		static List<string> _pageVars = new List<string>() {
			"D1_J1939_SPN_LO_1",
			"D1_J1939_SPN_HI_1",
			"D1_J1939_FMI_1",
			"D1_J1939_SPN_LO_2",
			"D1_J1939_SPN_HI_2",
			"D1_J1939_FMI_2",
			"D1_J1939_SPN_LO_3",
			"D1_J1939_SPN_HI_3",
			"D1_J1939_FMI_3",
			"D1_J1939_SPN_LO_4",
			"D1_J1939_SPN_HI_4",
			"D1_J1939_FMI_4",
			"D1_J1939_SPN_LO_5",
			"D1_J1939_SPN_HI_5",
			"D1_J1939_FMI_5",
		};
        /// <summary>
        /// _page1 holds the same fifteen names in the same order as _pageVars. GetPrintView prints
        /// from _page1 while the timer downloads PageVars, so a change to one list is not seen by
        /// the other.
        /// </summary>
        static List<string> _page1 = new List<string>() { 
			"D1_J1939_SPN_LO_1",
            "D1_J1939_SPN_HI_1",
            "D1_J1939_FMI_1",
            "D1_J1939_SPN_LO_2",
            "D1_J1939_SPN_HI_2",
            "D1_J1939_FMI_2",
            "D1_J1939_SPN_LO_3",
            "D1_J1939_SPN_HI_3",
            "D1_J1939_FMI_3",
            "D1_J1939_SPN_LO_4",
            "D1_J1939_SPN_HI_4",
            "D1_J1939_FMI_4",
            "D1_J1939_SPN_LO_5",
            "D1_J1939_SPN_HI_5",
            "D1_J1939_FMI_5",
        };

		/// <summary>
		/// Created by InitScadaTimer on each Loaded that finds a device. Its Elapsed handler reads
		/// the dev field set by that same Loaded call.
		/// </summary>
		private System.Timers.Timer tmrScadaUnit;
		private LDeviceLorrotec2 dev;

		void HwVariantLoaded(object sender, RoutedEventArgs e)
		{
			dev = this.DataContext as LDeviceLorrotec2;

			int iVersion = 1;

            List<LVariableIF> vars = new List<LVariableIF>();
            if (dev != null) vars = dev.DownloadDataValues(new List<string> { "D1_J1939_ENGINE_MODEL" });

            // With no device or no returned value the model defaults to 1, which shows MTUMDEC1.
            if (vars == null || vars.Count == 0) iVersion = 1;
            else
            {
                LVarParameter varSx = vars[0] as LVarParameter;
                iVersion = Convert.ToInt16(varSx.Value);
            }

			// Model 0 shows MTUMDEC2, and every other model, including the default 1, shows
			// MTUMDEC1.
			if(iVersion == 0)
			{
				MTUMDEC1.Visibility = Visibility.Collapsed;
				MTUMDEC2.Visibility = Visibility.Visible;
			}
			else 
			{
				MTUMDEC1.Visibility = Visibility.Visible;
				MTUMDEC2.Visibility = Visibility.Collapsed;
			}
			   
			if (dev != null)
			{
				InitScadaTimer();
			}
		}

		private void J1939SPNVW_Unloaded(object sender, RoutedEventArgs e)
		{
			if(tmrScadaUnit != null) tmrScadaUnit.Enabled = false;
		}

		private void InitScadaTimer()
		{
			tmrScadaUnit = new System.Timers.Timer();

	        //Hook up the Elapsed event for the timer. 
	        tmrScadaUnit.Elapsed += OnTimedEvent;
	        //Set the Interval to 2 seconds.
	        tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
	        tmrScadaUnit.Enabled = true;
		}

	    /// <summary>
	    /// System.Timers.Timer raises Elapsed on a thread-pool thread rather than the UI thread, so
	    /// UpdateScadaData runs off the dispatcher.
	    /// </summary>
	    private void OnTimedEvent(Object source, ElapsedEventArgs e)
	    {
	        UpdateScadaData(dev);
	    }
	    
	    private void UpdateScadaData(LDeviceLorrotec2 dev)
	    {   
	        // No download happens while bloc_device is set; that tick is dropped, not queued.
	        if (dev != null && !dev.bloc_device)
	        {
	        	dev.DownloadData(LCommType.SCADA_ONE, PageVars);
	  		}
	    }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));

			tbl.Rows.Add(new object[] { 
						d.Lang["J1939 SPN/FMI"].Value,
						"h",
						"", 
				 		"",
            });

            // A second title row repeats the localized text with an empty Display cell, so the
            // table opens with two title rows before the data rows.
            tbl.Rows.Add(new object[] { 
						d.Lang["J1939 SPN/FMI"].Value,
						"",
						"", 
						"",
            });

            LVarParameter var;
            
            foreach (string p in _page1)
            {
                var = d.Data[p] as LVarParameter;
                if (var == null) continue;

                tbl.Rows.Add(new object[] { 
							var.Num,
							var.Label,
							var.ValueFormatted,
							var.Unit.Label,
				});

            }
            return tbl;

        }
		public J1939SPNVW()
		{
			InitializeComponent();
			Loaded += new RoutedEventHandler(HwVariantLoaded);
			this.Unloaded += new RoutedEventHandler(J1939SPNVW_Unloaded);
		}

	}
}
