/*
 * Backs a WPF page of bus voltage unbalance settings, with six variables in two groups of three.
 * PageVars exposes the variable names the page uses, and GetPrintView renders them from a given
 * device into a four-column string table for printing. Each of the two combo-box handlers
 * remembers its last non-null integer value, starting at zero, and restores it when its selection
 * becomes null.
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
	/// Interaction logic for VoltageUnbalanceMAINSVW.xaml
	/// </summary>
	public partial class VoltageUnbalanceMAINSVW : LViewGensysCompact
	{
		/// <summary>
		/// Same six names as _group1 and _group2 together, in the same order.
		/// </summary>
		private static List<string> _pageVars = new List<string>{
			"D1_BUS_LV_VOLT_UNBALANCE",
			"D1_BUS_TM_VOLT_UNBALANCE",
			"D1_BUS_CT_VOLT_UNBALANCE",
			"D1_BUS_LV2_VOLT_UNBALANCE",
			"D1_BUS_TM2_VOLT_UNBALANCE",
			"D1_BUS_CT2_VOLT_UNBALANCE"
		};
		/// <summary>
		/// Returns the shared static list itself rather than a new one.
		/// </summary>
		public static List<string> PageVars { get { return _pageVars; } }

		private static List<string> _group1 = new List<string>{
			"D1_BUS_LV_VOLT_UNBALANCE",
			"D1_BUS_TM_VOLT_UNBALANCE",
			"D1_BUS_CT_VOLT_UNBALANCE"
		};
		private static List<string> _group2 = new List<string>{
			"D1_BUS_LV2_VOLT_UNBALANCE",
			"D1_BUS_TM2_VOLT_UNBALANCE",
			"D1_BUS_CT2_VOLT_UNBALANCE"
		};

		/// <summary>
		/// Returns null for a null device. Otherwise it adds a title row, then per group a heading
		/// row and one row per variable, giving 1 + 2 × 4 = 9 rows.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			if (d == null)
			{
				return null;
			}
			var res = new DataTable();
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
				var v = d.Data[p] as LVarParameter;
				res.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
			}
			res.Rows.Add(d.Lang["Voltage unbalance 2"].Value, "", "", "");
			foreach (string p in _group2)
			{
				var v = d.Data[p] as LVarParameter;
				res.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
			}

			return res;
		}
		public VoltageUnbalanceMAINSVW()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Last non-null value of the CT combo box as an int, zero before any selection.
		/// </summary>
		private int D1_BUS_CT_VOLT_UNBALANCE_oldValue;
		/// <summary>
		/// A null selected value is replaced by the stored one; any other value is converted with
		/// Convert.ToInt32 and stored, so a value that does not convert throws here.
		/// </summary>
		private void D1_BUS_CT_VOLT_UNBALANCE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
			if (comboBox.SelectedValue == null)
			{
				comboBox.SelectedValue = D1_BUS_CT_VOLT_UNBALANCE_oldValue;
				return;
			}
			D1_BUS_CT_VOLT_UNBALANCE_oldValue = System.Convert.ToInt32(comboBox.SelectedValue);
		}
		/// <summary>
		/// Same pattern for the CT2 combo box, with its own stored value.
		/// </summary>
		private int D1_BUS_CT2_VOLT_UNBALANCE_oldValue;
		private void D1_BUS_CT2_VOLT_UNBALANCE_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
			if (comboBox.SelectedValue == null)
			{
				comboBox.SelectedValue = D1_BUS_CT2_VOLT_UNBALANCE_oldValue;
				return;
			}
			D1_BUS_CT2_VOLT_UNBALANCE_oldValue = System.Convert.ToInt32(comboBox.SelectedValue);
		}
	}
}
