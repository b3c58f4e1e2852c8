/*
 * Backs the synchronization check relay page. PageVars and GetPrintView share one list of five
 * names, and the print table takes its column headers from the device's Lang lookup. A ComboBox
 * handler keeps the non-mains-parallel selection from going empty.
 */
using DravoVio.Device.MasterCompact;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Logique d'interaction pour SynchCheckRelayVW.xaml
    /// </summary>
    public partial class SynchCheckRelayVW : LViewGensysCompact
    {
        private static List<string> _group1 = new List<string> { "D1_VOLTAGE_MATCH_WIN", "D1_FREQ_MATCH_WIN", "D1_PHASE_MATCH_WIN", "D1_TPS_ECHEC_SYNC", "D1_CT_NON_MAINS_PARALLEL" };

        public SynchCheckRelayVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars { get => _group1; }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable t = new DataTable();

            t.Columns.Add(d.Lang["Name"].Value);
            t.Columns.Add(d.Lang["Label"].Value);
            t.Columns.Add(d.Lang["Value"].Value);
            t.Columns.Add(d.Lang["Unit"].Value);

            // Only one title row, marked "h", precedes the five variable rows.
            t.Rows.Add(d.Lang["Synchronization check relay"].Value, "h", "", "");

            foreach (string s in _group1)
            {
                LVarParameter the = d.Data[s] as LVarParameter;
                t.Rows.Add(the.Num, the.Label, the.ValueFormatted, the.Unit.Label);
            }

            return t;
        }

        /// <summary>
        /// Holds the last non-null value chosen in the combo box; it starts at 0, which is what an
        /// empty selection reverts to before any choice is made.
        /// </summary>
        int D1_CT_NON_MAINS_PARALLEL_oldValue = 0;

        private void D1_CT_NON_MAINS_PARALLEL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            // For example, after value 2 is picked the field holds 2, and if the selection then
            // becomes null it is set back to 2.
            if (cbb.SelectedValue == null)
            {
                cbb.SelectedValue = D1_CT_NON_MAINS_PARALLEL_oldValue;
            }
            else
            {
                D1_CT_NON_MAINS_PARALLEL_oldValue = Convert.ToInt32(cbb.SelectedValue);
            }
        }
    }
}
