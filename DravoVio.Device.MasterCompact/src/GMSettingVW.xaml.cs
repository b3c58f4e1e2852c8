/*
 * Keeps a fixed list of twelve device variable names for a settings page and turns them into a
 * printable table. DeleteVarsFromList returns only those names whose entry in the given data is
 * non-null. GetPrintView splits the same names into two groups. Each group follows a heading row
 * from the device's language table and gets one row per variable present in the device data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DravoVio;
using DravoVio.Widget;
using DravoVio.Comm;
using DravoVio.Util;
using System.Windows;

namespace DravoVio.Device.MasterCompact.View
{
    public partial class GMSettingVW : LViewGensysCompact
    {
        static List<string> _pageVars = new List<string> {
            "D1_PPLANT_KW_MEAS",
            "D1_GEN_V_NOM",
            "D1_GEN_PT_RATIO",
            "D1_GEN_CT_RATIO",
            "D1_GEN_LOW_LIM_PCT",
            "D1_GEN_HIGH_LIM_PCT",
            "D1_LOAD_RAMP",
            "D1_UNLOAD_RAMP",
            "D1_POWER_PLANT_MIN_KW",
            "D1_POWER_PLANT_MIN_NB_GE",
            "D1_TM_RE_SYNC",
            "D1_NB_RE_SYNC"
        };

        /// <summary>
        /// _group1 and _group2 together hold the same twelve names as _pageVars, in the same order,
        /// so a name added to _pageVars appears in the print view only if it is also added to a
        /// group.
        /// </summary>
        static List<string> _group1 = new List<string>
        { 
            "D1_PPLANT_KW_MEAS",
            "D1_GEN_V_NOM",
            "D1_GEN_PT_RATIO",
            "D1_GEN_CT_RATIO",
            "D1_GEN_LOW_LIM_PCT",
            "D1_GEN_HIGH_LIM_PCT",
            "D1_LOAD_RAMP",
            "D1_UNLOAD_RAMP",
            "D1_POWER_PLANT_MIN_KW",
            "D1_POWER_PLANT_MIN_NB_GE"
        };

        static List<string> _group2 = new List<string>
        { 
            "D1_TM_RE_SYNC",
            "D1_NB_RE_SYNC"
        };

        public int Vprod = 0;

		public GMSettingVW() : base()
		{
			this.InitializeComponent();
		}

        public static List<string> PageVars
		{
			get{ return _pageVars; }
		}

		public static List<string> DeleteVarsFromList(LDataGensysCompact data) {
			List<string> listVars = new List<string>();
			// Results keep the order of _pageVars, and if no name is present an empty list is
			// returned rather than null.
			foreach(string vn in _pageVars)
	        {
	            if(data[vn] != null)
	            {
					listVars.Add(vn);
	            }
	        }
			return listVars;
		}

		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			// A null device gives null instead of an empty table, so callers must check the
			// result.
			if(d == null) return null;
			
			DataTable printView = new DataTable();

	        printView.Columns.Add("Name", Type.GetType("System.String"));
			printView.Columns.Add("Display", Type.GetType("System.String"));
	        printView.Columns.Add("Value", Type.GetType("System.String"));
			printView.Columns.Add("Unit", Type.GetType("System.String"));
			// This first row repeats the heading with "h" in the Display column, while the heading
			// rows after it leave that column empty.
			printView.Rows.Add(new object[] { d.Lang["Power plant"].Value, "h", "", "" });
			printView.Rows.Add(new object[] { d.Lang["Power plant"].Value, "", "", "" });
	        foreach (string vn in _group1)
	        {
	            if(d.Data[vn] != null)
	            {
	                LVarParameter v = d.Data[vn] as LVarParameter;
					printView.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
	            }
	        }
			printView.Rows.Add(new object[] { d.Lang["Electrical fault"].Value, "", "", "" });
	        foreach (string vn in _group2)
	        {
	            if(d.Data[vn] != null)
	            {
	                LVarParameter v = d.Data[vn] as LVarParameter;
					printView.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
	            }
	        }
	        return printView;
	    }
	}
}
