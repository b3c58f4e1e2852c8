/*
 * Shows the power-protection settings page of the device and prepares its twelve named parameters
 * for printing. The names are kept in static lists: one list of all twelve, used to find which
 * ones the device holds, and four groups of three that set the order and headings of the printed
 * rows. When the protection selection changes, the device data object is asked to recompute its
 * output-function protections.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

using DravoVio.Comm;
using DravoVio.Util;
using DravoVio.Device;
using DravoVio.Widget;
using DravoVio.Device.Lorrotec2V1;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for PowProtectVW.xaml
	/// </summary>
	public partial class PowProtectVW : LViewLorrotec2
	{
		/// <summary>
		/// Each name here also appears in exactly one of the four group lists below; PageVars
		/// filters this list, while GetPrintView walks the groups.
		/// </summary>
		private static List<string> _pageVars = 
			new List<string> {"D1_GEN_LV_MAX_KW", "D1_GEN_TM_MAX_KW", "D1_GEN_CT_MAX_KW", 
				"D1_GEN_LV_MIN_KW", "D1_GEN_TM_MIN_KW", "D1_GEN_CT_MIN_KW", "D1_GEN_LV2_MAX_KW", 
				"D1_GEN_TM2_MAX_KW", "D1_GEN_CT2_MAX_KW", "D1_GEN_LV2_MIN_KW", 
				"D1_GEN_TM2_MIN_KW", "D1_GEN_CT2_MIN_KW"
				};
		
		private static List<string> _group1 = 
			new List<string> {"D1_GEN_LV_MAX_KW", "D1_GEN_TM_MAX_KW", "D1_GEN_CT_MAX_KW"};
		private static List<string> _group2 = 
			new List<string> {"D1_GEN_LV_MIN_KW", "D1_GEN_TM_MIN_KW", "D1_GEN_CT_MIN_KW"};
		private static List<string> _group3 = 
			new List<string> {"D1_GEN_LV2_MAX_KW", "D1_GEN_TM2_MAX_KW", "D1_GEN_CT2_MAX_KW"}; 
		private static List<string> _group4 = 
			new List<string> {"D1_GEN_LV2_MIN_KW", "D1_GEN_TM2_MIN_KW", "D1_GEN_CT2_MIN_KW"}; 
		
		public PowProtectVW()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Requires DataContext to be an LDeviceLorrotec2 whose Data is an LDataLorrotec2, since
		/// the as-casts give null otherwise.
		/// </summary>
		void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
			LDataLorrotec2 data = dev.Data as LDataLorrotec2;
			data.MAJOutputFunctionsProtections();
		}
		
		/// <summary>
		/// Returns only the names for which the device data holds a variable, in list order; a null
		/// device gives null rather than an empty list.
		/// </summary>
		public static List<string> PageVars(LDeviceLorrotec2 dev)
		{
			List<string> result = new List<string>();
			if (dev == null) return null;
			foreach (string s in _pageVars)
			{
				if (dev.Data[s] != null)
					result.Add(s);
			}
			return result;
		}
		
		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{

			if (d == null) return null;

			DataTable table = new DataTable ();
			
			// Create new DataColumn, set DataType,
			table.Columns.Add("Name", System.Type.GetType("System.String"));
			table.Columns.Add("Display", System.Type.GetType("System.String"));
			table.Columns.Add("Value", System.Type.GetType("System.String"));
			table.Columns.Add("Unit", System.Type.GetType("System.String"));
			
			// Each group starts with a heading row whose first cell is a translated title. A group
			// member that is missing, or is not an LVarParameter, is skipped, so a group can print
			// with only its heading.
			table.Rows.Add(new object[] {d.Lang["Maxi kW/mini kW"].Value, "h", "" });
			table.Rows.Add(new object[] {d.Lang["Maxi kW"].Value, "", "" });
			LVarParameter varP;
			
			foreach (string s in _group1)
			{
				varP = d.Data[s] as	LVarParameter;		    	
				if (varP != null)
					table.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
			}
			table.Rows.Add(new object[] {d.Lang["Mini kW"].Value, "", "" });
			foreach (string s in _group2)
			{
				varP = d.Data[s] as	LVarParameter;		    	
				if (varP != null)
					table.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
			}	
			table.Rows.Add(new object[] {d.Lang["Maxi kW 2"].Value, "", "" });
			foreach (string s in _group3)
			{
				varP = d.Data[s] as	LVarParameter;		    	
				if (varP != null)
					table.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
			}
			table.Rows.Add(new object[] {d.Lang["Mini kW 2"].Value, "", "" });
			foreach (string s in _group4)
			{
				varP = d.Data[s] as	LVarParameter;		    	
				if (varP != null)
					table.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
			}
			
			return table;	
		}
		
	}
}
