/*
 * Code-behind for a WPF page that edits plant-wide generator settings held in the view's
 * DataContext device. On load it collapses rows and groups depending on whether the device is a
 * prime or a mains unit. Selection handlers then enable or disable the dependent setpoint and
 * timer controls. Static name lists drive both the page variable list and GetPrintView, which
 * flattens the parameters that are present into a four-column table. Editing the group count calls
 * MAJNbGroup(true); unloading a prime device calls MAJNbGroup(false).
 */
using DravoVio.Comm;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV1.View
{
	public partial class PowerPlantOverviewVW : LViewGensysCompact
	{
		private const int MAX_GEN = 32;

		/// <summary>
		/// Last non-null value selected in the voltage check combo, restored when the selection
		/// becomes null; it is 0 until a value has been seen.
		/// </summary>
		private int D1_VOLTAGE_CHECK_CTRL_oldValue;

		/// <summary>
		/// Every variable shown on this page, exposed through PageVars and filtered by
		/// DeleteVarsFromList. The four group lists below split the same names into print sections,
		/// in print order.
		/// </summary>
		private static List<string> _pageVars = new List<string>
		{
			"D1_NB_GROUP",
			"D1_MY_GEN_NUMBER",
			"D1_SYNCHRO_DYN_STATIC",
			"D1_DEADBUS_MODE",
			"D1_VOLTAGE_SCHEMA",
			"D1_VOLTAGE_CHECK_CTRL",
			"D1_MAINS_PARALLEL_MODE",
			"D1_MAINS_REGUL_MODE",
			"D1_BUS_KW_SETPOINT1",
			"D1_BUS_KW_SETPOINT2",
			"D1_GEN_KW_SETPOINT1",
			"D1_GEN_KW_SETPOINT2",
			"D1_PF_SETPOINT",
			"D1_TM_RETOUR_SECTEUR",
			"D1_TM_NORMAL_EMERG"
		};

		/// <summary>
		/// Printed for every device; _group2 to _group4 are printed only for mains devices.
		/// </summary>
		private static List<string> _group1 = new List<string>
		{
			"D1_NB_GROUP",
			"D1_MY_GEN_NUMBER",
			"D1_SYNCHRO_DYN_STATIC",
			"D1_DEADBUS_MODE",
			"D1_VOLTAGE_SCHEMA",
			"D1_VOLTAGE_CHECK_CTRL"
		};

		private static List<string> _group2 = new List<string>
		{
			"D1_MAINS_PARALLEL_MODE",
			"D1_MAINS_REGUL_MODE",
			"D1_PF_SETPOINT"
		};

		private static List<string> _group3 = new List<string>
		{
			"D1_TM_RETOUR_SECTEUR",
			"D1_TM_NORMAL_EMERG"
		};

		private static List<string> _group4 = new List<string>
		{
			"D1_BUS_KW_SETPOINT1",
			"D1_BUS_KW_SETPOINT2",
			"D1_GEN_KW_SETPOINT1",
			"D1_GEN_KW_SETPOINT2"
		};

		public PowerPlantOverviewVW()
		{
			InitializeComponent();
			Loaded += PowerPlantOverviewVW_Loaded;
			Unloaded += PowerPlantOverviewVW_Unloaded;
		}

		public static List<string> PageVars
		{
			get
			{
				return _pageVars;
			}
		}

		private void PowerPlantOverviewVW_Loaded(object sender, RoutedEventArgs e)
		{
			// Without a device as DataContext the layout is left as it is. A device flagged both
			// prime and mains takes only the prime branch.
			LDeviceGensysCompact d = base.DataContext as LDeviceGensysCompact;
			if (d != null)
			{
				if (d.IsPrime)
				{
					D1_MAINS_PARALLEL_MODE_DSP.Visibility = Visibility.Collapsed;
					D1_MAINS_PARALLEL_MODE_SP.Visibility = Visibility.Collapsed;
					D1_MAINS_REGUL_MODE_SP.Visibility = Visibility.Collapsed;
					D1_MAINS_REGUL_MODE_DSP.Visibility = Visibility.Collapsed;
					// A zero height removes row 8's space, while the controls inside it stay in
					// the visual tree.
					PowerPlantOverview_Grid.RowDefinitions[8].Height = new GridLength(0.0);
					PermanentMode_Group.Visibility = Visibility.Collapsed;
					MainsTimers_Group.Visibility = Visibility.Collapsed;
				}
				else if (d.IsMains)
				{
					PowerPlantOverview_Grid.RowDefinitions[0].Height = new GridLength(0.0);
					PowerPlantOverview_Grid.RowDefinitions[1].Height = new GridLength(0.0);
					PowerPlantOverview_Grid.RowDefinitions[5].Height = new GridLength(0.0);
					// Index 2 of the parallel mode combo is the only one that enables the
					// regulation mode choice. Under it, regulation index 0 enables bus kW setpoint
					// 1 and index 1 enables gen kW setpoint 1. Other indices leave the setpoint
					// enable states untouched here.
					if (D1_MAINS_PARALLEL_MODE_CBOX.SelectedIndex == 2)
					{
						if (D1_MAINS_REGUL_MODE_CBOX.SelectedIndex == 0)
						{
							PeakShavingSelected();
						}
						else if (D1_MAINS_REGUL_MODE_CBOX.SelectedIndex == 1)
						{
							BaseLoadSelected();
						}
					}
					// A nonzero mains kW measurement locks the power factor setpoint.
					// Convert.ToInt32 rounds, so 0.4 kW becomes 0 and leaves the setpoint
					// editable. A null value also converts to 0.
					if (Convert.ToInt32(d.Data["D1_MAINS_KW_MEAS"].Value) != 0)
					{
						D1_PF_SETPOINT_DSP.IsEnabled = false;
						D1_PF_SETPOINT_NUP.IsEnabled = false;
					}
				}
			}
		}

		private void PowerPlantOverviewVW_Unloaded(object sender, RoutedEventArgs e)
		{
			LDeviceGensysCompact obj = base.DataContext as LDeviceGensysCompact;
			// Only prime devices call MAJNbGroup on unload, and they pass false, unlike the true
			// passed while the group count is edited.
			LDataGensysCompact val = obj != null ? obj.Data as LDataGensysCompact : null;
			if (obj != null && obj.IsPrime)
			{
				val.MAJNbGroup(false);
			}
		}

		/// <summary>
		/// Returns the page variables that the data actually contains, in _pageVars order, and
		/// drops names with no entry. The input data is not modified; each call builds a new list.
		/// </summary>
		public static List<string> DeleteVarsFromList(LDataGensysCompact data)
		{
			List<string> list = new List<string>();
			foreach (string pageVar in _pageVars)
			{
				if (data[pageVar] != null)
				{
					list.Add(pageVar);
				}
			}
			return list;
		}

		/// <summary>
		/// Columns are Name, Display, Value and Unit, all strings. Header rows put a translated
		/// title in Name, and only the first header carries "h" in Display. Parameter rows hold
		/// Num, Label, the formatted value and the unit label; names missing from the data are
		/// skipped. A null device yields null rather than an empty table.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			if (d == null)
			{
				return null;
			}
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("Name", Type.GetType("System.String"));
			dataTable.Columns.Add("Display", Type.GetType("System.String"));
			dataTable.Columns.Add("Value", Type.GetType("System.String"));
			dataTable.Columns.Add("Unit", Type.GetType("System.String"));
			dataTable.Rows.Add(new object[4]
			{
				d.Lang["General power plant"].Value,
				"h",
				"",
				""
			});
			dataTable.Rows.Add(new object[4]
			{
				d.Lang["Power plant"].Value,
				"",
				"",
				""
			});
			foreach (string group in _group1)
			{
				if (d.Data[group] != null)
				{
					LVarParameter val = d.Data[group] as LVarParameter;
					dataTable.Rows.Add(new object[4]
					{
						val.Num,
						val.Label,
						val.ValueFormatted,
						val.Unit.Label
					});
				}
			}
			// Non-mains devices get only the general section: two headers plus at most six rows
			// from _group1.
			if (d.IsMains)
			{
				foreach (string item in _group2)
				{
					if (d.Data[item] != null)
					{
						LVarParameter val2 = d.Data[item] as LVarParameter;
						dataTable.Rows.Add(new object[4]
						{
							val2.Num,
							val2.Label,
							val2.ValueFormatted,
							val2.Unit.Label
						});
					}
				}
				dataTable.Rows.Add(new object[4]
				{
					d.Lang["Mains timers"].Value,
					"",
					"",
					""
				});
				foreach (string item2 in _group3)
				{
					if (d.Data[item2] != null)
					{
						LVarParameter val3 = d.Data[item2] as LVarParameter;
						dataTable.Rows.Add(new object[4]
						{
							val3.Num,
							val3.Label,
							val3.ValueFormatted,
							val3.Unit.Label
						});
					}
				}
				dataTable.Rows.Add(new object[4]
				{
					d.Lang["Permanent mode"].Value,
					"",
					"",
					""
				});
				foreach (string item3 in _group4)
				{
					if (d.Data[item3] != null)
					{
						LVarParameter val4 = d.Data[item3] as LVarParameter;
						dataTable.Rows.Add(new object[4]
						{
							val4.Num,
							val4.Label,
							val4.ValueFormatted,
							val4.Unit.Label
						});
					}
				}
			}
			return dataTable;
		}

		private void D1_MY_GEN_NUMBER_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Keeps the device's own generator number at or below the group count. For example,
			// with a count of 4, entering 6 resets it to 4. The assignment may re-enter this
			// handler, which then finds nothing to clamp.
			if (D1_MY_GEN_NUMBER.Value > D1_NB_GROUP.Value)
			{
				D1_MY_GEN_NUMBER.Value = D1_NB_GROUP.Value;
			}
		}

		private void D1_NB_GROUP_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Mirror rule: the group count cannot drop below the own generator number. For
			// example, with number 3, lowering the count to 2 puts it back to 3. MAJNbGroup(true)
			// runs on every change, including the corrected one.
			if (D1_NB_GROUP.Value < D1_MY_GEN_NUMBER.Value)
			{
				D1_NB_GROUP.Value = D1_MY_GEN_NUMBER.Value;
			}
			LDeviceGensysCompact obj = base.DataContext as LDeviceGensysCompact;
			LDataGensysCompact val = obj.Data as LDataGensysCompact;
			val.MAJNbGroup(true);
		}

		private void D1_MAINS_PARALLEL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox val = sender as ComboBox;
			if (val == null)
			{
				return;
			}
			LDeviceGensysCompact obj = base.DataContext as LDeviceGensysCompact;
			LDataGensysCompact val2 = obj.Data as LDataGensysCompact;
			// MAJChangeOver runs on every selection change, before any control state is set.
			val2.MAJChangeOver();
			// Index 0 locks the power factor setpoint and unlocks all five normal/emergency timer
			// controls. Any other index locks those timers and unlocks the power factor setpoint
			// only while the mains kW measurement reads 0. UpdateDisabledMenu runs in both
			// branches after the PF controls are set.
			if (val.SelectedIndex == 0)
			{
				D1_PF_SETPOINT_DSP.IsEnabled = false;
				D1_PF_SETPOINT_NUP.IsEnabled = false;
				obj.UpdateDisabledMenu();
				D1_TM_NORMAL_EMERG_DSP.IsEnabled = true;
				D1_TM_NORMAL_EMERG_NUP.IsEnabled = true;
				D1_TM_NORMAL_EMERG_UDSP.IsEnabled = true;
				D1_TM_NORMAL_EMERG_SLD.IsEnabled = true;
				D1_TM_NORMAL_EMERG_LBLU.IsEnabled = true;
			}
			else
			{
				if (Convert.ToInt32(obj.Data["D1_MAINS_KW_MEAS"].Value) == 0)
				{
					D1_PF_SETPOINT_DSP.IsEnabled = true;
					D1_PF_SETPOINT_NUP.IsEnabled = true;
				}
				else
				{
					D1_PF_SETPOINT_DSP.IsEnabled = false;
					D1_PF_SETPOINT_NUP.IsEnabled = false;
				}
				obj.UpdateDisabledMenu();
				D1_TM_NORMAL_EMERG_DSP.IsEnabled = false;
				D1_TM_NORMAL_EMERG_NUP.IsEnabled = false;
				D1_TM_NORMAL_EMERG_UDSP.IsEnabled = false;
				D1_TM_NORMAL_EMERG_SLD.IsEnabled = false;
				D1_TM_NORMAL_EMERG_LBLU.IsEnabled = false;
			}
			// WPF raises IsEnabledChanged only on an actual change, so the setpoints are also
			// locked directly here in case the regulation combo was already disabled.
			if (val.SelectedIndex == 2)
			{
				D1_MAINS_REGUL_MODE_CBOX.IsEnabled = true;
				D1_MAINS_REGUL_MODE_DSP.IsEnabled = true;
			}
			else
			{
				D1_MAINS_REGUL_MODE_CBOX.IsEnabled = false;
				D1_MAINS_REGUL_MODE_DSP.IsEnabled = false;
				RegulModeDisableAll();
			}
		}

		private void D1_MAINS_REGUL_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox val = sender as ComboBox;
			// An invisible combo, for example before the view is shown, leaves the setpoints as
			// they are; the Loaded handler applies its current selection instead.
			if (val != null && val.IsVisible)
			{
				if (val.SelectedIndex == 0)
				{
					PeakShavingSelected();
				}
				else if (val.SelectedIndex == 1)
				{
					BaseLoadSelected();
				}
			}
		}

		private void D1_MAINS_REGUL_MODE_EnableChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ComboBox val = sender as ComboBox;
			// A disabled combo, or a sender that is not a combo, locks both kW setpoint groups.
			// Otherwise the current selection reapplies peak shaving or base load.
			if (val == null || !val.IsEnabled)
			{
				RegulModeDisableAll();
			}
			else if (val.SelectedIndex == 0)
			{
				PeakShavingSelected();
			}
			else if (val.SelectedIndex == 1)
			{
				BaseLoadSelected();
			}
		}

		/// <summary>
		/// Unlocks bus kW setpoint 1 and locks gen kW setpoint 1. BaseLoadSelected does the exact
		/// inverse and RegulModeDisableAll locks both. None of the three touches the second
		/// setpoints.
		/// </summary>
		private void PeakShavingSelected()
		{
			D1_BUS_KW_SETPOINT1_DSP.IsEnabled = true;
			D1_BUS_KW_SETPOINT1_NUP.IsEnabled = true;
			D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = true;
			D1_GEN_KW_SETPOINT1_DSP.IsEnabled = false;
			D1_GEN_KW_SETPOINT1_NUP.IsEnabled = false;
			D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = false;
		}

		private void BaseLoadSelected()
		{
			D1_GEN_KW_SETPOINT1_DSP.IsEnabled = true;
			D1_GEN_KW_SETPOINT1_NUP.IsEnabled = true;
			D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = true;
			D1_BUS_KW_SETPOINT1_DSP.IsEnabled = false;
			D1_BUS_KW_SETPOINT1_NUP.IsEnabled = false;
			D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = false;
		}

		private void RegulModeDisableAll()
		{
			D1_GEN_KW_SETPOINT1_DSP.IsEnabled = false;
			D1_GEN_KW_SETPOINT1_NUP.IsEnabled = false;
			D1_GEN_KW_SETPOINT1_UDSP.IsEnabled = false;
			D1_BUS_KW_SETPOINT1_DSP.IsEnabled = false;
			D1_BUS_KW_SETPOINT1_NUP.IsEnabled = false;
			D1_BUS_KW_SETPOINT1_UDSP.IsEnabled = false;
		}

		private void D1_VOLTAGE_CHECK_CTRL_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox val = sender as ComboBox;
			// A null selection is replaced by the last valid value, or by 0 if none was seen yet.
			// Setting SelectedValue may re-enter this handler.
			if (val.SelectedValue == null)
			{
				val.SelectedValue = D1_VOLTAGE_CHECK_CTRL_oldValue;
			}
			else
			{
				D1_VOLTAGE_CHECK_CTRL_oldValue = Convert.ToInt32(val.SelectedValue);
			}
		}

		private void D1_VOLTAGE_SCHEMA_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox val = sender as ComboBox;
			// Voltage schema index 0 locks the voltage check control; any other index unlocks it.
			if (val.SelectedIndex == 0)
			{
				D1_VOLTAGE_CHECK_CTRL_DSP.IsEnabled = false;
				D1_VOLTAGE_CHECK_CTRL_CBOX.IsEnabled = false;
			}
			else
			{
				D1_VOLTAGE_CHECK_CTRL_DSP.IsEnabled = true;
				D1_VOLTAGE_CHECK_CTRL_CBOX.IsEnabled = true;
			}
		}
	}
}
