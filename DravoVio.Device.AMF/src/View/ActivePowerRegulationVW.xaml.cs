/*
 * Shows and polls the active-power regulation values of the device held in the DataContext. On
 * load it collapses two rows of each PID grid for AMF devices and starts a 2-second timer; each
 * tick asks the device to download DisplayVars over SCADA_ONE, unless the device is blocked.
 * Unloading disables that timer. The static lists name the device variables this page uses:
 * PageVars can be filtered against the device data, and the print groups set the row order of the
 * four-column table built by GetPrintView.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Timers;

using DravoVio.Device.AMF.ViewModel;
using DravoVio.Device.AMF.Define;

namespace DravoVio.Device.AMF.View
{
	public partial class ActivePowerRegulationVW : LViewGensysCompact
	{
		/// <summary>
		/// Created by InitScadaTimer on each load and only disabled on unload, so it stays null
		/// when the DataContext was not a device.
		/// </summary>
		private Timer tmrScadaUnit = null;		// Timer pour maj scada variables
		/// <summary>
		/// Set on load and read by the timer callback, which runs on a thread-pool thread, not the
		/// UI thread.
		/// </summary>
		private LDeviceGensysCompact dev;		// pointeur sur device en cours


		public ActivePowerRegulationVW()
		{
			InitializeComponent();

			this.Loaded += new RoutedEventHandler(this.ActivePowerRegulationVW_Loaded);
			this.Unloaded += new RoutedEventHandler(this.ActivePowerRegulationVW_Unloaded);
		}

		private void ActivePowerRegulationVW_Loaded(object sender, RoutedEventArgs e)
		{
			// Pointer sur la structure data du device en cours
			dev = this.DataContext as LDeviceGensysCompact;
			// Returning here skips the timer, so a view without a device never polls.
			if(dev == null) return;

			// Affichage différents si AMF
			if(dev.IsAMF)
			{
				// Height 0 collapses rows 3 and 4, counted from zero, so the fourth and fifth
				// rows; each grid must define at least five rows or the indexer throws
				// ArgumentOutOfRangeException.
				frequencyPID_Grid.RowDefinitions[3].Height	= new GridLength(0);
				frequencyPID_Grid.RowDefinitions[4].Height	= new GridLength(0);
				voltagePID_Grid.RowDefinitions[3].Height	= new GridLength(0);
				voltagePID_Grid.RowDefinitions[4].Height	= new GridLength(0);
			}

			// On active le Scada pour le device
			this.InitScadaTimer();
		}

		private void ActivePowerRegulationVW_Unloaded(object sender, RoutedEventArgs e)
		{
			// On désactive le Scada pour le device
			if(tmrScadaUnit != null)
				this.tmrScadaUnit.Enabled = false;
		}

		// Timer
		private void InitScadaTimer()
		{
			// Timer permettant d'afficher le mode Gensys en cours
			tmrScadaUnit = new Timer();
			tmrScadaUnit.Elapsed += this.OnTimedEvent;
			// 2000 ms between ticks; AutoReset keeps its default of true, so ticks repeat until
			// Enabled is set to false.
			tmrScadaUnit.Interval = 2000;
			tmrScadaUnit.Enabled = true;
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so this call does not pass
		/// through the dispatcher.
		/// </summary>
		private void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			this.UpdateScadaData(dev);
		}

		/// <summary>
		/// The parameter hides the field; bloc_device is checked on every tick, so a blocked device
		/// is skipped without stopping the timer.
		/// </summary>
		private void UpdateScadaData(LDeviceGensysCompact dev)
		{
			// On vérifie que le device est toujours actif
			if(dev != null && (dev.bloc_device == false))
				dev.DownloadData(LCommType.SCADA_ONE, ActivePowerRegulationVW.DisplayVars);
		}

		// Liste des labels modifiés dans la vue ++++++++++++++++++++++++++++

		#region List des labels affichés
		// Liste des labels affichés
		private static List<string> _displayVars = new List<string>()
		{
			"D1_GEN_F_PCT",
			"D1_PHASE_BUS_GEN",
			"D1_GEN_U31_PCT",
			"D1_MY_PERCENT_KW",
			"D1_MY_PERCENT_KVAR"
		};

		/// <summary>
		/// Returns the same static instance to every caller and every view.
		/// </summary>
		public static List<string> DisplayVars { get { return _displayVars; } }
		#endregion

		#region List des labels utilisés
		// Liste de toutes les données affichées
		private static List<string> _pageVars = new List<string>()
		{
			"D1_FREQ_P"			,
			"D1_FREQ_I"			,
			"D1_FREQ_D"			,
			"D1_PHASE_P"		,
			"D1_PHASE_I"		,
			"D1_PHASE_D"		,
			"D1_U_EQ_U_P"		,
			"D1_U_EQ_U_I"		,
			"D1_U_EQ_U_D"		,
			"D1_ILS_P"			,
			"D1_ILS_I"			,
			"D1_ILS_D"			,
			"D1_FCENTER_G"		,
			"D1_SHARE_Q_P"		,
			"D1_SHARE_Q_I"		,
			"D1_SHARE_Q_D"		,
			"D1_UCENTER_G"
		};

		public static List<string> PageVars { get { return _pageVars; } }
		#endregion

		// Méthodes +++++++++++++++++++++++++++++++++++++++++++++++++++++++++
		public static List<string> DeleteVarsFromList(LDataGensysCompact data)
		{
			// Builds a new list and leaves _pageVars unchanged; it keeps only the names whose data
			// entry is non-null, e.g. if "D1_UCENTER_G" is missing, 16 of the 17 names come back,
			// in _pageVars order.
			List<string> tmp = new List<string>();

			foreach(string s in _pageVars)
			{
				if(data[s] != null)
					tmp.Add(s);
			}

			return tmp;
		}

		#region PRINT

		/// <summary>
		/// Groups 2 to 6 each hold part of _pageVars; GetPrintView prints them in that order, each
		/// under its own translated heading.
		/// </summary>
		private static List<string> _group2 = new List<string>()
		{
			"D1_ILS_P"			,
			"D1_ILS_I"			,
			"D1_ILS_D"			,
			"D1_FCENTER_G"		
		};

		private static List<string> _group3 = new List<string>()
		{
			"D1_FREQ_P"			,
			"D1_FREQ_I"			,
			"D1_FREQ_D"			
		};

		private static List<string> _group4 = new List<string>()
		{
			"D1_SHARE_Q_P"		,
			"D1_SHARE_Q_I"		,
			"D1_SHARE_Q_D"		,
			"D1_UCENTER_G"
		};

		private static List<string> _group5 = new List<string>()
		{
			"D1_U_EQ_U_P"		,
			"D1_U_EQ_U_I"		,
			"D1_U_EQ_U_D"		
		};

		private static List<string> _group6 = new List<string>()
		{
			"D1_PHASE_P"		,
			"D1_PHASE_I"		,
			"D1_PHASE_D"		
		};

		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			// A null device gives null, not an empty table.
			if(d == null)
				return null;

			DataTable dt = new DataTable();

			// Column list ++++++++++++++++++++++++++++++
			dt.Columns.Add("Name", Type.GetType("System.String"));			// Var name
			dt.Columns.Add("Display", Type.GetType("System.String"));
			dt.Columns.Add("Value", Type.GetType("System.String"));
			dt.Columns.Add("Unit", Type.GetType("System.String"));

			// Line 1 ++++++++++++++++++++++++++++++++++++
			dt.Rows.Add(new object[] { d.Lang["Control loops"].Value,	"h",	"",			""});		// Header
			// Title rows carry translated text in the first column and leave Value and Unit empty;
			// the top row alone has "h" in Display.
			dt.Rows.Add(new object[] { d.Lang["kW PID"].Value,			"",		"",			""});		// Header

			// 2nd group ++++++++++++++++++++++++++++++++++
			LVarParameter var;

			foreach(string s in _group2)
			{
				// Variables missing from the device data are skipped, so a section heading can
				// stand with no rows beneath it.
				if(d.Data[s] != null)
				{
					var = d.Data[s] as LVarParameter;
					// Num goes into the "Name" column and Label into "Display"; every column holds
					// strings.
					dt.Rows.Add(new object[] { var.Num, var.Label,	var.ValueFormatted,	var.Unit.Label});
				}
			}

			dt.Rows.Add(new object[] { d.Lang["Frequency PID"].Value,	"",		"",			""});		// Header

			// 3rd group ++++++++++++++++++++++++++++++++++
			LVarParameter varw;

			foreach(string s in _group3)
			{
				if(d.Data[s] != null)
				{
					varw = d.Data[s] as LVarParameter;
					dt.Rows.Add(new object[] { varw.Num, varw.Label,	varw.ValueFormatted,	varw.Unit.Label});
				}
			}

			dt.Rows.Add(new object[] { d.Lang["kVAR PID"].Value,		"",		"",			""});		// Header

			// 4th group ++++++++++++++++++++++++++++++++++
			LVarParameter vart;

			foreach(string s in _group4)
			{
				if(d.Data[s] != null)
				{
					vart = d.Data[s] as LVarParameter;
					dt.Rows.Add(new object[] { vart.Num, vart.Label,	vart.ValueFormatted,	vart.Unit.Label});
				}
			}

			dt.Rows.Add(new object[] { d.Lang["Voltage PID"].Value,	"",		"",			""});		// Header

			// 5th group ++++++++++++++++++++++++++++++++++
			LVarParameter varz;

			foreach(string s in _group5)
			{
				if(d.Data[s] != null)
				{
					varz = d.Data[s] as LVarParameter;
					dt.Rows.Add(new object[] { varz.Num, varz.Label,	varz.ValueFormatted,	varz.Unit.Label});
				}
			}

			dt.Rows.Add(new object[] { d.Lang["Phase PID"].Value,		"",		"",			""});		// Header

			// 6th group ++++++++++++++++++++++++++++++++++
			LVarParameter varo;

			foreach(string s in _group6)
			{
				if(d.Data[s] != null)
				{
					varo = d.Data[s] as LVarParameter;
					dt.Rows.Add(new object[] { varo.Num, varo.Label,	varo.ValueFormatted,	varo.Unit.Label});
				}
				
			}

			// With all 17 variables present the table has 23 rows: the top title, five section
			// headings and 4+3+4+3+3 parameter rows.
			return dt;
		}
		#endregion

	}
}
