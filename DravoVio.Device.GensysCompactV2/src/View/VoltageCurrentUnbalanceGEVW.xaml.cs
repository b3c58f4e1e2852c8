/*
 * Backs a WPF page of generator voltage and current unbalance settings. A static list tells
 * callers which device variables the page uses, and GetPrintView turns the same variables into a
 * four-column table for printing. Each CT combo-box handler keeps its own last valid integer,
 * starting at zero, and puts it back whenever its box's selected value turns null. GetPrintView
 * needs no view instance and reads labels and values only from the device passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.GensysCompactV2.View
{
	/// <summary>
	/// Interaction logic for VoltageCurrentUnbalanceGEVW.xaml
	/// </summary>
	public partial class VoltageCurrentUnbalanceGEVW : LViewGensysCompact
	{
		/// <summary>
		/// Holds the same twelve names as the four group lists below together, in the same order.
		/// </summary>
		private static List<string> _pageVars = new List<string>{
			"D1_GEN_LV_VOLT_UNBALANCE",
			"D1_GEN_TM_VOLT_UNBALANCE",
			"D1_GEN_CT_VOLT_UNBALANCE",
			"D1_GEN_LV2_VOLT_UNBALANCE",
			"D1_GEN_TM2_VOLT_UNBALANCE",
			"D1_GEN_CT2_VOLT_UNBALANCE",
			"D1_GEN_LV_I_UNBALANCE",
			"D1_GEN_TM_I_UNBALANCE",
			"D1_GEN_CT_I_UNBALANCE",
			"D1_GEN_LV2_I_UNBALANCE",
			"D1_GEN_TM2_I_UNBALANCE",
			"D1_GEN_CT2_I_UNBALANCE"
		};
		/// <summary>
		/// Returns the shared static list itself, so every caller sees one list.
		/// </summary>
		public static List<string> PageVars { get { return _pageVars; } }

		/// <summary>
		/// The four groups split the page variables into printed sections of three: voltage,
		/// voltage 2, current and current 2, each ordered LV, TM, CT.
		/// </summary>
		private static List<string> _group1 = new List<string>{
			"D1_GEN_LV_VOLT_UNBALANCE",
			"D1_GEN_TM_VOLT_UNBALANCE",
			"D1_GEN_CT_VOLT_UNBALANCE"
		};
		private static List<string> _group2 = new List<string>{
			"D1_GEN_LV2_VOLT_UNBALANCE",
			"D1_GEN_TM2_VOLT_UNBALANCE",
			"D1_GEN_CT2_VOLT_UNBALANCE"
		};
		private static List<string> _group3 = new List<string>{
			"D1_GEN_LV_I_UNBALANCE",
			"D1_GEN_TM_I_UNBALANCE",
			"D1_GEN_CT_I_UNBALANCE"
		};
		private static List<string> _group4 = new List<string>{
			"D1_GEN_LV2_I_UNBALANCE",
			"D1_GEN_TM2_I_UNBALANCE",
			"D1_GEN_CT2_I_UNBALANCE"
		};

		/// <summary>
		/// Returns null when no device is given. Otherwise it writes a title row, then for each
		/// group a heading row followed by one row per variable with its number, label, formatted
		/// value and unit label. With four groups of three this yields 1 + 4 × 4 = 17 rows.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			if (d == null)
			{
				return null;
			}
			var res = new DataTable();
			// All four columns are string-typed, so numbers and values are stored as text.
			res.Columns.Add("Name", System.Type.GetType("System.String"));
			res.Columns.Add("Display", System.Type.GetType("System.String"));
			res.Columns.Add("Value", System.Type.GetType("System.String"));
			res.Columns.Add("Unit", System.Type.GetType("System.String"));

			// Only the title row carries "h" in Display; heading rows leave every column but Name
			// empty.
			res.Rows.Add(d.Lang["Voltage/Current unbalance"].Value, "h", "", "");
			res.Rows.Add(d.Lang["Voltage unbalance"].Value, "", "", "");
			foreach (string p in _group1)
			{
				// Each variable is looked up by name in the device data and read as an
				// LVarParameter for its row fields.
				var v = d.Data[p] as LVarParameter;
				res.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
			}
			res.Rows.Add(d.Lang["Voltage unbalance 2"].Value, "", "", "");
			foreach (string p in _group2)
			{
				var v = d.Data[p] as LVarParameter;
				res.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
			}

			res.Rows.Add(d.Lang["Current unbalance"].Value, "", "", "");
			foreach (string p in _group3)
			{
				var v = d.Data[p] as LVarParameter;
				res.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
			}
			res.Rows.Add(d.Lang["Current unbalance 2"].Value, "", "", "");
			foreach (string p in _group4)
			{
				var v = d.Data[p] as LVarParameter;
				res.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
			}
			return res;
		}
		public VoltageCurrentUnbalanceGEVW()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Last non-null value of this combo box as an int; zero until the first selection.
		/// </summary>
		private int D1_GEN_CT_VOLT_UNBALANCE_oldValue;
		/// <summary>
		/// Keeps the box from staying empty: a null selected value is replaced by the stored one
		/// and the method returns, otherwise the new value is converted with Convert.ToInt32 and
		/// stored. For example, after choosing 3 and then a change that leaves no selection, the
		/// box is set back to 3.
		/// </summary>
		private void D1_GEN_CT_VOLT_UNBALANCE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
			if (comboBox.SelectedValue == null)
			{
				comboBox.SelectedValue = D1_GEN_CT_VOLT_UNBALANCE_oldValue;
				return;
			}
			D1_GEN_CT_VOLT_UNBALANCE_oldValue = System.Convert.ToInt32(comboBox.SelectedValue);
		}
		/// <summary>
		/// Same pattern as above, for the CT2 voltage combo box and its own stored value.
		/// </summary>
		private int D1_GEN_CT2_VOLT_UNBALANCE_oldValue;
		private void D1_GEN_CT2_VOLT_UNBALANCE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
			if (comboBox.SelectedValue == null)
			{
				comboBox.SelectedValue = D1_GEN_CT2_VOLT_UNBALANCE_oldValue;
				return;
			}
			D1_GEN_CT2_VOLT_UNBALANCE_oldValue = System.Convert.ToInt32(comboBox.SelectedValue);
		}
		/// <summary>
		/// Same pattern, for the CT current combo box.
		/// </summary>
		private int D1_GEN_CT_I_UNBALANCE_oldValue;
		private void D1_GEN_CT_I_UNBALANCE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
			if (comboBox.SelectedValue == null)
			{
				comboBox.SelectedValue = D1_GEN_CT_I_UNBALANCE_oldValue;
				return;
			}
			D1_GEN_CT_I_UNBALANCE_oldValue = System.Convert.ToInt32(comboBox.SelectedValue);
		}
		/// <summary>
		/// Same pattern, for the CT2 current combo box.
		/// </summary>
		private int D1_GEN_CT2_I_UNBALANCE_oldValue;
		private void D1_GEN_CT2_I_UNBALANCE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
			if (comboBox.SelectedValue == null)
			{
				comboBox.SelectedValue = D1_GEN_CT2_I_UNBALANCE_oldValue;
				return;
			}
			D1_GEN_CT2_I_UNBALANCE_oldValue = System.Convert.ToInt32(comboBox.SelectedValue);
		}
	}
}
