/*
 * Backs a generator current-protection page. It names the twelve device variables the page shows
 * and builds a printable table of them in four sections of three. For four combo boxes, it refuses
 * a cleared selection by putting back the last value seen. When the view unloads, it reads the
 * device from DataContext and calls a data-layer update. The four group lists must be kept in step
 * with _pageVars by hand, because GetPrintView reads only the groups.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget;
using System.Data;

namespace DravoVio.Device.GensysCompactV1.View
{
	public partial class CurProtectVW : LViewGensysCompact
	{
        /// <summary>
        /// Last non-null selection for each of the four combos, one field per handler below. Each
        /// starts at 0, which is what a null selection restores before any value has been recorded.
        /// </summary>
        private int D1_GEN_CT_MAX_I_oldValue;
        private int D1_GEN_CT_MAX_IN_oldValue;
        private int D1_GEN_CT2_MAX_I_oldValue;
        private int D1_GEN_CT2_MAX_IN_oldValue;

		public CurProtectVW()
		{
			// Required to initialize variables
			InitializeComponent();

            // Only Unloaded is hooked here; nothing on this page changes which controls are
            // enabled.
            Unloaded += CurProtectVW_Unloaded;
		}

        private void CurProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // DataContext is read at unload time. If it is not an LDeviceGensysCompact, dev is
            // null and the next line throws.
            LDeviceGensysCompact dev = (DataContext as LDeviceGensysCompact);

            LDataGensysCompact data = (dev.Data as LDataGensysCompact);
            data.MAJGeneratorCurrentProtOutputList();
        }

		/// <summary>
		/// All twelve names, exposed through PageVars. The groups below split them, in the same
		/// order, into four sets of three.
		/// </summary>
		private static List<string> _pageVars = new List<string> {   "D1_GEN_LV_MAX_I",
                                                                     "D1_GEN_TM_MAX_I",
                                                                     "D1_GEN_CT_MAX_I",

                                                                     "D1_GEN_LV_MAX_IN",
                                                                     "D1_GEN_TM_MAX_IN",
                                                                     "D1_GEN_CT_MAX_IN",

                                                                     "D1_GEN_LV2_MAX_I",
                                                                     "D1_GEN_TM2_MAX_I",
                                                                     "D1_GEN_CT2_MAX_I",

                                                                     "D1_GEN_LV2_MAX_IN",
                                                                     "D1_GEN_TM2_MAX_IN",
                                                                     "D1_GEN_CT2_MAX_IN"};

        /// <summary>
        /// First over-current set: the LV, TM and CT variables. Each group becomes one section of
        /// the print table, in list order.
        /// </summary>
        private static List<string> _group1 = new List<string> { 
                                                                     "D1_GEN_LV_MAX_I",
                                                                     "D1_GEN_TM_MAX_I",
                                                                     "D1_GEN_CT_MAX_I",
                                                                    };

        private static List<string> _group2 = new List<string> {
                                                                     "D1_GEN_LV_MAX_IN",
                                                                     "D1_GEN_TM_MAX_IN",
                                                                     "D1_GEN_CT_MAX_IN",
                                                                    };

        private static List<string> _group3 = new List<string> {

                                                                     "D1_GEN_LV2_MAX_I",
                                                                     "D1_GEN_TM2_MAX_I",
                                                                     "D1_GEN_CT2_MAX_I",
                                                                    };

        private static List<string> _group4 = new List<string> {
                                                                    
                                                                     "D1_GEN_LV2_MAX_IN",
                                                                     "D1_GEN_TM2_MAX_IN",
                                                                     "D1_GEN_CT2_MAX_IN"};


        public static List<string> PageVars
        {
            // Returns the shared static list itself, not a copy. A caller that changes it changes
            // it for every later caller.
            get { return _pageVars; }
        }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Returns null only for a null device; unlike the load-shedding page, there is no
            // IsPrime check. The table has four string columns and a title row with "h" in
            // Display. Each group then adds a section heading row followed by its three variables,
            // giving 17 rows in all.
            if (d == null) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            dt.Rows.Add(new object[] { d.Lang["Current protection"].Value, "h", "", "" });

            dt.Rows.Add(new object[] { d.Lang["Over current protection"].Value, "", "", "" });

            LVarParameter v;
            foreach (string varName in _group1) {
                v = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Neutral current protection"].Value, "", "", "" });

            LVarParameter v2;
            foreach (string varName in _group2) {
                v2 = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { v2.Num, v2.Label, v2.ValueFormatted, v2.Unit.Label });
            }
            
            // This heading row passes three values for four columns. DataTable.Rows.Add fills the
            // missing Unit cell from the column default, so that cell holds DBNull rather than an
            // empty string. The same holds for the neutral protection 2 heading below.
            dt.Rows.Add(new object[] { d.Lang["Over current protection 2"].Value, "", "" });

            LVarParameter v3;
            foreach (string varName in _group3)
            {
                v3 = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { v3.Num, v3.Label, v3.ValueFormatted, v3.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Neutral current protection 2"].Value, "", "" });

            LVarParameter v4;
            foreach (string varName in _group4)
            {
                v4 = d.Data[varName] as LVarParameter;
                dt.Rows.Add(new object[] { v4.Num, v4.Label, v4.ValueFormatted, v4.Unit.Label });
            }

            return dt;
        }

        /// <summary>
        /// Shared pattern for the four handlers. A null SelectedValue is replaced by the stored
        /// value and the handler returns. Otherwise the value is stored through Convert.ToInt32.
        /// The sender is cast without a null check, so each handler must only be attached to a
        /// ComboBox.
        /// </summary>
        private void D1_GEN_CT_MAX_I_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;

            if (cbb.SelectedValue == null)
            {
                cbb.SelectedValue = D1_GEN_CT_MAX_I_oldValue;
                return;
            }

            D1_GEN_CT_MAX_I_oldValue = Convert.ToInt32(cbb.SelectedValue);
        }

        /// <summary>
        /// Same restore-or-record rule, for the CT MAX IN combo and its own stored value.
        /// </summary>
        private void D1_GEN_CT_MAX_IN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;

            if (cbb.SelectedValue == null)
            {
                cbb.SelectedValue = D1_GEN_CT_MAX_IN_oldValue;
                return;
            }

            D1_GEN_CT_MAX_IN_oldValue = Convert.ToInt32(cbb.SelectedValue);
        }

        /// <summary>
        /// Same restore-or-record rule, for the second over-current CT combo.
        /// </summary>
        private void D1_GEN_CT2_MAX_I_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;

            if (cbb.SelectedValue == null)
            {
                cbb.SelectedValue = D1_GEN_CT2_MAX_I_oldValue;
                return;
            }

            D1_GEN_CT2_MAX_I_oldValue = Convert.ToInt32(cbb.SelectedValue);
        }

        /// <summary>
        /// Same restore-or-record rule, for the second neutral-current CT combo.
        /// </summary>
        private void D1_GEN_CT2_MAX_IN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;

            if (cbb.SelectedValue == null)
            {
                cbb.SelectedValue = D1_GEN_CT2_MAX_IN_oldValue;
                return;
            }

            D1_GEN_CT2_MAX_IN_oldValue = Convert.ToInt32(cbb.SelectedValue);
        }
	}
}
