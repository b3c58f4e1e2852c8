/*
 * Backs the Source B page with the same pattern as the Source A page: PageVars exposes the bus
 * voltage variable names, DeleteVarsFromList keeps those present in a device's data, and
 * GetPrintView prints them under a single Source B section.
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
    /// Page Source B
    /// </summary>
    public partial class SourceBVW : LViewGensysCompact
    {
        private static List<string> _pageVars = new List<string> { "D1_BUS_PT_RATIO", "D1_BUS_V_NOM" };
        private static List<string> _group1 = new List<string> { "D1_BUS_PT_RATIO", "D1_BUS_V_NOM" };

        public SourceBVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the static list by reference, and DeleteVarsFromList reads the same instance.
        /// </summary>
        public static List<string> PageVars { get => _pageVars; }

        /// <summary>
        /// Delete vars may be not on device's data
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> tempList = new List<string>();
            // The result is a new list in _pageVars order, holding each name whose lookup in data
            // is non-null.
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

            // The section title goes in twice, once with "h" in the Display column and once with
            // empty cells.
            t.Rows.Add(d.Lang["Source B"].Value, "h", "", "");
            t.Rows.Add(d.Lang["Source B"].Value, "", "", "");
            foreach (string s in _group1)
            {
                // A name missing from the device's data produces no row.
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
