/*
 * Supplies a view page of six PID-related device parameters. PageVars filters the fixed name list
 * down to the names the device's data holds, and GetPrintView turns the same list into a
 * four-column table for printing. Both methods are static and read only the device passed in, so
 * neither needs an instance of the view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for FreqPidVW.xaml
    /// </summary>
    public partial class FreqPidVW : LViewLorrotec2
    {
        #region Variables

        /// <summary>
        /// PageVars
        /// </summary>
        private static List<String> _pageVars = new List<String>()
                                                      {
                                                          "D1_FREQ_P",
                                                          "D1_FREQ_I",
                                                          "D1_PHASE_P",
                                                          "D1_PHASE_I",
                                                          "D1_U_EQ_U_P",
                                                          "D1_U_EQ_U_I"
                                                      };
        #endregion
        #region Interface

        /// <summary>
        /// Khoi tao FreqPidVW
        /// </summary>
        public FreqPidVW()
        {
            InitializeComponent();
        }

        #endregion

        #region Delegate and Event

        #endregion

        #region Method

        /// <summary>
        /// Page Vars of the FreqPid View
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> l = new List<string>();
            // A null device yields null, not an empty list; a device that knows none of the names
            // yields an empty list.
            if (d == null) { return null; }
            foreach (string s in _pageVars)
            {
                // Names for which the device's data indexer returns null are dropped. For example,
                // if only the four FREQ and PHASE entries exist, the result holds four names.
                if (d.Data[s] != null)
                {
                    l.Add(s);
                }
            }
            return l;

        }

        /// <summary>
        /// Print View.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) { return null; }
            DataTable t = new DataTable();
            // Column captions come from the device's Lang table; each row below fills them in the
            // order Num, Label, ValueFormatted, unit label.
            t.Columns.Add(d.Lang["Name"].Value, typeof(System.String));
            t.Columns.Add(d.Lang["Label"].Value, typeof(System.String));
            t.Columns.Add(d.Lang["Value"].Value, typeof(System.String));
            t.Columns.Add(d.Lang["Unit"].Value, typeof(System.String));
            // Title row, the only row with "h" in the second column.
            t.Rows.Add(new Object[] { d.Lang["Frequency PID and phase PID"].Value, "h", "", "" });
            foreach (string s in _pageVars)
            {
                // Entries that are missing or not an LVarParameter become null and are skipped,
                // and a found parameter whose Unit is null throws at the row below. With all six
                // present the table has seven rows.
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }

            return t;
        }
        #endregion


    }

}
