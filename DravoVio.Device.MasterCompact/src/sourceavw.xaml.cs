/*
 * Backs the Source A page. PageVars and DeleteVarsFromList expose the page's variable names, the
 * latter filtered against a device's data, and GetPrintView builds a printable
 * Name/Display/Value/Unit table from a device's values. The table has two sections, the Source A
 * settings from _group1 and the Electrical fault settings from _group2. Each section is a title
 * row followed by one row per variable the device holds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.MasterCompact;
using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Page Source A
    /// </summary>
    public partial class SourceAVW : LViewGensysCompact
    {
        private static List<string> _pageVars = new List<string> { "D1_GEN_V_NOM", "D1_GEN_PT_RATIO", "D1_TM_RE_SYNC", "D1_NB_RE_SYNC" };
        private static List<string> _group1 = new List<string> { "D1_GEN_V_NOM", "D1_GEN_PT_RATIO"};
        private static List<string> _group2 = new List<string> { "D1_TM_RE_SYNC", "D1_NB_RE_SYNC" };

        public SourceAVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the static list itself, so changes made through it also change what
        /// DeleteVarsFromList reads.
        /// </summary>
        public static List<string> PageVars { get => _pageVars; }

        /// <summary>
        /// Delete vars may be not on device's data
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> tempList = new List<string>();
            // Builds a new list in _pageVars order and leaves _pageVars unchanged; for example, if
            // only D1_NB_RE_SYNC is missing from data, the result holds the other three names.
            foreach (string var in _pageVars)
            {
                if (data[var] != null)
                {
                    tempList.Add(var);
                }
            }
            return tempList;
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable t = new DataTable();

            t.Columns.Add("Name");
            t.Columns.Add("Display");
            t.Columns.Add("Value");
            t.Columns.Add("Unit");

            t.Rows.Add(d.Lang["Source A"].Value, "h", "", "");
            t.Rows.Add(d.Lang["Source A"].Value, "", "", "");
            foreach (string s in _group1)
            {
                // Variables the device lacks are skipped, so a section can end up with only its
                // title row.
                if (d.Data[s] == null)
                {
                    continue;
                }
                LVarParameter the = d.Data[s] as LVarParameter;
                t.Rows.Add(the.Num, the.Label, the.ValueFormatted, the.Unit.Label);
            }

            t.Rows.Add(d.Lang["Electrical fault"].Value, "", "", "");
            foreach (string s in _group2)
            {
                if (d.Data[s] == null)
                {
                    continue;
                }
                LVarParameter the = d.Data[s] as LVarParameter;
                t.Rows.Add(the.Num, the.Label, the.ValueFormatted, the.Unit.Label);
            }

            return t;
        }
    }
}
