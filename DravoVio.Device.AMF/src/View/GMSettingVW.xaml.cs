/*
 * A WPF view for a fixed set of device variables, which also offers static helpers that work from
 * device data without an instance. The variable-name lists drive both helpers. DeleteVarsFromList
 * filters the full page list against a data set. GetPrintView turns two sub-groups into a
 * four-column string table, with a localized label row before each group.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DravoVio.Device.AMF;
using System.Data;

namespace DravoVio.Device.AMF.View
{
    /// <summary>
    /// Interaction logic for GMSettingVW.xaml
    /// </summary>
    public partial class GMSettingVW : LViewGensysCompact
    {
        public int Vprod;

        public GMSettingVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The full set of variable names for this page, including AVR, droop and pulse entries
        /// that GetPrintView does not print.
        /// </summary>
        private static List<string> _pageVars = new List<string> {
            "D1_GEN_KW_NOM",
            "D1_GEN_KVAR_NOM",
            "D1_GEN_V_NOM",
            "D1_GEN_PT_RATIO",
            "D1_GEN_CT_RATIO",
            "D1_TM_RE_SYNC",
            "D1_NB_RE_SYNC",
            "D1_AVR_OUTPUT_INVERT",
            "D1_AVR_GAIN",
            "D1_AVR_OFFSET",
            "D1_VOLT_DROOP_G",
            "D1_WIN_NONACT_PLUS_MINUS_U",
            "D1_PULSE_U_DIVIDER"
        };

        /// <summary>
        /// These variables are printed under the "Generator" label row.
        /// </summary>
        private static List<string> _group1 = new List<string> {
            "D1_GEN_KW_NOM",
            "D1_GEN_KVAR_NOM",
            "D1_GEN_V_NOM",
            "D1_GEN_PT_RATIO",
            "D1_GEN_CT_RATIO",
        };

        /// <summary>
        /// These variables are printed under the "Electrical fault" label row.
        /// </summary>
        private static List<string> _group2 = new List<string> {
            "D1_TM_RE_SYNC",
            "D1_NB_RE_SYNC"
        };

        public static List<string> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Keeps the _pageVars order and returns only names that the data can resolve; for example,
        /// if only D1_GEN_V_NOM and D1_AVR_GAIN resolve, the result holds just those two.
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> deleteVars = new List<string>();
            foreach (string s in _pageVars)
            {
                if (data[s] != null)
                {
                    deleteVars.Add(s);
                }
            }
            return deleteVars;
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device yields a null table rather than an empty one.
            if (d == null)
            {
                return null;
            }

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            // The first row carries "h" in the Display column, and the next row repeats the same
            // localized label with empty cells.
            table.Rows.Add(d.Lang["Generator"].Value, "h", "", "");
            table.Rows.Add(d.Lang["Generator"].Value, "", "", "");
            foreach (string s in _group1)
            {
                // Unresolved variables are skipped, so a group can print fewer rows than its list
                // holds.
                if (d.Data[s] != null)
                {
                    LVarParameter v = d.Data[s] as LVarParameter;
                    table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
                }
                
            }

            table.Rows.Add(d.Lang["Electrical fault"].Value, "", "", "");
            foreach (string s in _group2)
            {
                if (d.Data[s] != null)
                {
                    LVarParameter v = d.Data[s] as LVarParameter;
                    table.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
                }
                
            }
            return table;
        }
    }
}
