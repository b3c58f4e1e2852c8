/*
 * Lists the synchronization check relay parameters and renders them as a printable DataTable.
 * PageVars returns a new list each call that holds only the names present in the device's Data, in
 * _pageVars order; it returns null for a null device. GetPrintView takes its column headers from
 * the device's Lang table. It adds a title row and then one row per name that resolves to an
 * LVarParameter.
 */
using System;
using System.Data;
using System.Collections.Generic;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for SynchCheckRelayVW.xaml
	/// </summary>
	public partial class SynchCheckRelayVW : LViewLorrotec2
	{
		public SynchCheckRelayVW()
		{
            InitializeComponent();
		}

        static List<string> _pageVars = new List<string>()
        { "D1_VOLTAGE_MATCH_WIN",
                "D1_FREQ_MATCH_WIN",
                "D1_PHASE_MATCH_WIN",
                "D1_TPS_ECHEC_SYNC",
                "D1_CT_NON_MAINS_PARALLEL"
        };
        /// <summary>
        /// A name is kept only when d.Data[item] is non-null. For example, if one of the five names
        /// is absent, the returned list has four entries.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> _pageTestVars = new List<string>();
            if (d == null)
            {
                return null;
            }

            foreach (var item in _pageVars)
            {
                if (d.Data[item] != null)
                {
                    _pageTestVars.Add(item);
                }

            }
            return _pageTestVars;
        }
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable table = new DataTable();
            table.Columns.Add(d.Lang["Name"].Value, Type.GetType("System.String"));
            table.Columns.Add(d.Lang["Label"].Value, Type.GetType("System.String"));
            table.Columns.Add(d.Lang["Value"].Value, Type.GetType("System.String"));
            table.Columns.Add(d.Lang["Unit"].Value, Type.GetType("System.String"));

            // The "h" in the second cell marks this row as the section title.
            table.Rows.Add(d.Lang["Synchronization check relay"].Value, "h", "", "");
            foreach (var item in _pageVars)
            {
                LVarParameter par = d.Data[item] as LVarParameter;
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
