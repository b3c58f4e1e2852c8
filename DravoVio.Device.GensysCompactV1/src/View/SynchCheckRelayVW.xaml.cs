/*
 * Shows the synchronization check relay parameters and builds a printable table of them, whose
 * column headers come from d.Lang. Its only handler keeps the D1_CT_NON_MAINS_PARALLEL box from
 * being left with no selected value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class SynchCheckRelayVW : LViewGensysCompact
    {
        private static List<String> _group1 = new List<string> 
        {
            "D1_VOLTAGE_MATCH_WIN",
            "D1_FREQ_MATCH_WIN",
            "D1_PHASE_MATCH_WIN",
            "D1_TPS_ECHEC_SYNC",
            "D1_CT_NON_MAINS_PARALLEL"
        };
        public static List<String> PageVars
        {
            get { return SynchCheckRelayVW._group1; }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;
            DataTable tbl = new DataTable();

            tbl.Columns.Add(d.Lang["Name"].Value, typeof(String));
            tbl.Columns.Add(d.Lang["Label"].Value, typeof(String));
            tbl.Columns.Add(d.Lang["Value"].Value, typeof(String));
            tbl.Columns.Add(d.Lang["Unit"].Value, typeof(String));

            // The title row fills all four columns, with "h" in the second.
            tbl.Rows.Add(d.Lang["Synchronization check relay"].Value, "h", "", "");

            foreach (String str in SynchCheckRelayVW._group1)
            {
                LVarParameter p = d.Data[str] as LVarParameter;
                tbl.Rows.Add(p.Num, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            return tbl;
        }

        public SynchCheckRelayVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Last non-null selection; it stays 0 until a selection has been made.
        /// </summary>
        int D1_CT_NON_MAINS_PARALLEL_oldValue;
        private void D1_CT_NON_MAINS_PARALLEL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // A null selection is replaced by the previously stored value, which is 0 before any
            // selection has been recorded.
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_NON_MAINS_PARALLEL_oldValue;
                return;
            }

            D1_CT_NON_MAINS_PARALLEL_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
    }
}
