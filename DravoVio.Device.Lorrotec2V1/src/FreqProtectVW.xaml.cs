/*
 * Supports a view page of twelve frequency-protection parameters arranged as four groups of three.
 * PageVars filters the flat name list down to the names the device's data holds. GetPrintView
 * builds a printable table with a title row and, for each group, a heading row followed by that
 * group's parameters. A combo-box selection handler calls MAJOutputFunctionsProtections on the
 * device data. The flat list and the four groups hold the same names but are separate lists, so
 * they have to be edited together.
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
    /// Interaction logic for FreqProtectVW.xaml
    /// </summary>
    public partial class FreqProtectVW : LViewLorrotec2
    {
        #region Variables

        /// <summary>
        /// PageVars
        /// </summary>
        private static List<String> _pageVars = new List<String>()
                                                      {
                                                          "D1_GEN_LV_OVERSPEED",
                                                          "D1_GEN_TM_OVERSPEED",
                                                          "D1_GEN_CT_OVERSPEED",
                                                          "D1_GEN_LV_UNDERSPEED",
                                                          "D1_GEN_TM_UNDERSPEED",
                                                          "D1_GEN_CT_UNDERSPEED",
                                                          "D1_GEN_LV2_OVERSPEED",
                                                          "D1_GEN_TM2_OVERSPEED",
                                                          "D1_GEN_CT2_OVERSPEED",
                                                          "D1_GEN_LV2_UNDERSPEED",
                                                          "D1_GEN_TM2_UNDERSPEED",
                                                          "D1_GEN_CT2_UNDERSPEED"
                                                      };
        /// <summary>
        /// The groups feed only GetPrintView. A name added to _pageVars but to no group is returned
        /// by PageVars yet never printed, and a name added only to a group is printed but not
        /// reported by PageVars. Each group holds the LV, TM and CT forms of one name stem.
        /// </summary>
        private static List<string> _group1 = new List<string>()
            {
                "D1_GEN_LV_OVERSPEED",
                "D1_GEN_TM_OVERSPEED",
                "D1_GEN_CT_OVERSPEED"
            };
        private static List<string> _group2 = new List<string>()
            {
                "D1_GEN_LV_UNDERSPEED",
                "D1_GEN_TM_UNDERSPEED",
                "D1_GEN_CT_UNDERSPEED"
            };
        private static List<string> _group3 = new List<string>()
            {
                "D1_GEN_LV2_OVERSPEED",
                "D1_GEN_TM2_OVERSPEED",
                "D1_GEN_CT2_OVERSPEED"
            };
        private static List<string> _group4 = new List<string>()
            {
                 "D1_GEN_LV2_UNDERSPEED",
                "D1_GEN_TM2_UNDERSPEED",
                "D1_GEN_CT2_UNDERSPEED"
            };
        #endregion
        #region Interface

        /// <summary>
        /// Khoi tao FreqProtectVW
        /// </summary>
        public FreqProtectVW()
        {
            InitializeComponent();
        }

        #endregion

        #region Delegate and Event

        #endregion

        #region Method

        /// <summary>
        /// Page Vars of the FreqProtect View
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> l = new List<string>();
            // Same filtering as the other pages: a null device gives null, names the data lacks
            // are dropped, and the order follows _pageVars.
            if (d == null) { return null; }
            foreach (string s in _pageVars)
            {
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
            // Column captions here are literal strings; only the title and section rows go through
            // d.Lang.
            t.Columns.Add("Name", typeof(System.String));
            t.Columns.Add("Display", typeof(System.String));
            t.Columns.Add("Value", typeof(System.String));
            t.Columns.Add("Unit", typeof(System.String));
            // Title row, the only row with "h" in the second column. Each heading row after it
            // carries its text in the first column and leaves the other three empty.
            t.Rows.Add(new Object[] { d.Lang["Frequency protection"].Value, "h", "", "" });
            // A heading row is added even when none of its group's names is found, so a device
            // lacking all twelve still yields five rows.
            t.Rows.Add(new Object[] { d.Lang["Over frequency protection"].Value, "", "", "" });
            foreach (string s in _group1)
            {
                // Missing or non-LVarParameter entries are skipped. With all twelve present the
                // table has 1 + 4 + 12 = 17 rows.
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            t.Rows.Add(new Object[] { d.Lang["Under frequency protection"].Value, "", "", "" });
            foreach (string s in _group2)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            t.Rows.Add(new Object[] { d.Lang["Over frequency protection 2"].Value, "", "", "" });
            foreach (string s in _group3)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            t.Rows.Add(new Object[] { d.Lang["Under frequency protection 2"].Value, "", "", "" });
            foreach (string s in _group4)
            {
                LVarParameter vs = d.Data[s] as LVarParameter;
                if (vs != null)
                {
                    t.Rows.Add(new Object[] { vs.Num, vs.Label, vs.ValueFormatted, vs.Unit.Label });
                }
            }
            return t;
        }
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler casts without checking, so DataContext must be an LDeviceLorrotec2 whose
            // Data is an LDataLorrotec2 before any selection changes.
            LDeviceLorrotec2 dev = (DataContext as LDeviceLorrotec2);
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            data.MAJOutputFunctionsProtections();
        }


        #endregion

        
    }
}
