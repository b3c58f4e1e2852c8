/*
 * Lists the seven variables of the earth fault protection page and prints their current values as
 * a four-column table through the static GetPrintView. No timer or Loaded handler is set up, so
 * this code never polls the device.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DravoVio.Comm;
using DravoVio.Device;
using DravoVio.Util;
using DravoVio.Widget;

using DravoVio.Device.Lorrotec2V1.Define;
using System.Timers;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Form for device Lorrotec2 earth fault protection
    /// </summary>
    public partial class EarthFaultProtectVW : LViewLorrotec2
    {
        public EarthFaultProtectVW()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Danh?sach?ca?c?bie?n?cu?a?t?ng?page hien?thi?trong?man?hin?n?ay
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the same static list instance on every call, so a change made by any caller
            // is seen by later callers and by GetPrintView.
            get { return _pageVars; }
        }

        private static List<string> _pageVars = new List<string>()
            {
			"D1_GEN_CT_RATIO_EARTH_FAULT", 
			"D1_GEN_LV_EARTH_FAULT", 
			"D1_GEN_TM_EARTH_FAULT", 
			"D1_GEN_CT_EARTH_FAULT", 
			"D1_GEN_LV2_EARTH_FAULT", 
			"D1_GEN_TM2_EARTH_FAULT", 
			"D1_GEN_CT2_EARTH_FAULT"
			  
            };

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            // page Earth fault protection
            table.Rows.Add(d.Lang["Earth fault protection"].Value, "h", "");
            // These header rows pass three values for four columns, so DataRowCollection.Add
            // leaves Unit at its default. The same localized title appears twice: first as the "h"
            // title row, then as the section heading.
            table.Rows.Add(d.Lang["Earth fault protection"].Value, "", "");
            // Names that do not give an LVarParameter are skipped. The rest give number, label,
            // formatted value and unit label.
            foreach (string varName in _pageVars)
            {
                LVarParameter var = d.Data[varName] as LVarParameter;
                if (var != null)
                {
                    table.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                }
            }

            return table;
        }
    }
}
