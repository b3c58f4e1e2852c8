/*
 * Serves a page of maximum and minimum kW settings. It names twelve device parameters in four
 * groups of three, builds a printable table from them and guards four combo boxes against a null
 * selection. GetPrintView pulls labels from the device's Lang lookup and values from its Data
 * lookup, writing a title, then a subheading and three parameter rows per group. On unload the
 * view calls MAJMainsKwProtOutputList on the device data object, so the DataContext must still
 * hold the device at that point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DravoVio.Device.GensysCompactV1.Define;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Logique d'interaction pour MainKWProtectVW.xaml
    /// </summary>
    public partial class MainKWProtectVW : LViewGensysCompact
    {
        #region FIELDS
        /// <summary>
        /// The union of _page1 to _page4 in the same order. Only PageVars exposes it, and
        /// GetPrintView ignores it, so a key must be added both here and to a page list to be both
        /// listed and printed.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_BUS_LV_MAX_KW", "D1_BUS_TM_MAX_KW", "D1_BUS_CT_MAX_KW",
            "D1_BUS_LV_MIN_KW", "D1_BUS_TM_MIN_KW", "D1_BUS_CT_MIN_KW",
            "D1_BUS_LV2_MAX_KW", "D1_BUS_TM2_MAX_KW", "D1_BUS_CT2_MAX_KW",
            "D1_BUS_LV2_MIN_KW", "D1_BUS_TM2_MIN_KW", "D1_BUS_CT2_MIN_KW"
        };
        
        /// <summary>
        /// One block of the printout per list. The three keys print in the order written here,
        /// under the subheading that precedes the loop.
        /// </summary>
        private static List<string> _page1 = new List<string>()
        {
            "D1_BUS_LV_MAX_KW", "D1_BUS_TM_MAX_KW", "D1_BUS_CT_MAX_KW",
        };
        private static List<string> _page2 = new List<string>()
        {
            "D1_BUS_LV_MIN_KW", "D1_BUS_TM_MIN_KW", "D1_BUS_CT_MIN_KW",
        };
        private static List<string> _page3 = new List<string>()
        {
            "D1_BUS_LV2_MAX_KW", "D1_BUS_TM2_MAX_KW", "D1_BUS_CT2_MAX_KW",
        };
        private static List<string> _page4 = new List<string>()
        {
            "D1_BUS_LV2_MIN_KW", "D1_BUS_TM2_MIN_KW", "D1_BUS_CT2_MIN_KW",
        };
        #endregion

        #region CONSTRUCTOR
        public MainKWProtectVW()
        {
            this.InitializeComponent();
            this.Unloaded += MainKWProtectVW_Unloaded;
        }

        private void MainKWProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Requires an LDeviceGensysCompact DataContext whose Data is an LDataGensysCompact,
            // because the output-list call below is made on that data object.
            var dev = DataContext as LDeviceGensysCompact;
            var data = dev.Data as LDataGensysCompact;

            data.MAJMainsKwProtOutputList();
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Hands out the single static list shared by all instances, so edits through it affect
        /// every caller.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Returns null for a null device or one that is not mains; otherwise returns 17 rows in
        /// Name, Display, Value and Unit string columns. That is one title row, then four blocks of
        /// one subheading and three parameter rows each.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {

            if (d == null || !d.IsMains)
            {
                return null;
            }

            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Name", Type.GetType("System.String"));
            dataTable.Columns.Add("Display", Type.GetType("System.String"));
            dataTable.Columns.Add("Value", Type.GetType("System.String"));
            dataTable.Columns.Add("Unit", Type.GetType("System.String"));

            // The title carries "h" in the Display column while subheadings leave it empty, which
            // is the only difference between the two kinds of row.
            dataTable.Rows.Add(new object[] { d.Lang["Maxi kW/mini kW"].Value, "h", "", "" });
            dataTable.Rows.Add(new object[] { d.Lang["Maxi kW"].Value, "", "", "" });
            foreach (string pageVar in _page1)
            {
                // Assumes each key is present in d.Data as an LVarParameter with a Unit. Its
                // number, label, formatted value and unit label go into the four columns in order.
                LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
            }

            dataTable.Rows.Add(new object[] { d.Lang["Mini kW"].Value, "", "", "" });
            foreach (string pageVar in _page2)
            {
                LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
            }

            dataTable.Rows.Add(new object[] { d.Lang["Maxi kW 2"].Value, "", "", "" });
            foreach (string pageVar in _page3)
            {
                LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
            }

            dataTable.Rows.Add(new object[] { d.Lang["Mini kW 2"].Value, "", "", "" });
            foreach (string pageVar in _page4)
            {
                LVarParameter varParameter = (d.Data[pageVar] as LVarParameter);
                dataTable.Rows.Add(new object[] { varParameter.Num, varParameter.Label, varParameter.ValueFormatted, varParameter.Unit.Label });
            }


            return dataTable;
        }

        #endregion

        #region Events

        /// <summary>
        /// Per-instance record of the last non-null int chosen in each CT combo, starting at 0.
        /// </summary>
        int D1_BUS_CT_MAX_KW_oldValue = 0;
        int D1_BUS_CT_MIN_KW_oldValue = 0;

        int D1_BUS_CT2_MAX_KW_oldValue = 0;
        int D1_BUS_CT2_MIN_KW_oldValue = 0;
        /// <summary>
        /// A null selection is replaced by the stored value, and a real selection becomes the new
        /// stored value. Example: after choosing 2, a reset that empties the box sets it back to 2;
        /// with no earlier choice it goes back to 0.
        /// </summary>
        private void D1_BUS_CT_MAX_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_MAX_KW_oldValue;
                return;
            }
            // The selected value must convert to an int, so the combo's values have to be numeric.
            D1_BUS_CT_MAX_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT_MIN_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_MIN_KW_oldValue;
                return;
            }
            D1_BUS_CT_MIN_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT2_MAX_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_MAX_KW_oldValue;
                return;
            }
            D1_BUS_CT2_MAX_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT2_MIN_KW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_MIN_KW_oldValue;
                return;
            }
            D1_BUS_CT2_MIN_KW_oldValue = Convert.ToInt32(cb.SelectedValue);
        }


        #endregion
    }
}
