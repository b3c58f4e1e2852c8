/*
 * Backs the timer settings page, which covers one variable. PageVars and DeleteVarsFromList expose
 * its name, the latter only when the device's data holds it. GetPrintView prints it under a Timers
 * heading and an Others timers subsection.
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
    /// Page Timer Setting
    /// </summary>
    public partial class TimerSettingVW : LViewGensysCompact
    {
        /// <summary>
        /// This is a single-name list, so DeleteVarsFromList returns either this one name or an
        /// empty list.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "D1_GEN_TM_STOP_HORN" };
        private static List<string> _group1 = new List<string> { "D1_GEN_TM_STOP_HORN" };

        public TimerSettingVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars { get => _pageVars; }

        /// <summary>
        /// Delete vars may be not on device's data
        /// </summary>
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            List<string> tempList = new List<string>();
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
            // Unit is the fourth column; the two title rows below pass only three values, so their
            // Unit cell keeps the column's default.
            t.Columns.Add("Unit");

            //Timers
            t.Rows.Add(d.Lang["Timers"].Value, "h", "");

            //Others timers
            t.Rows.Add(d.Lang["Others timers"].Value, "", "");

            foreach (string s in _group1)
            {
                // When the device lacks the variable, the table ends with just the two title rows.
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
