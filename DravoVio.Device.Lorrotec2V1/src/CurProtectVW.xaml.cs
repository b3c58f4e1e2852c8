/*
 * Code-behind for the current-protection page of a Lorrotec2 device. Changing the protection combo
 * box asks the device data to recompute its output-function protections. Two static methods can be
 * used without the view. One lists which of twelve current-protection variables the device
 * defines, and the other builds a printable four-column table grouping them into over-current and
 * neutral-current sections, each in a first and a second set.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for CurProtectVW.xaml
    /// </summary>
    public partial class CurProtectVW : LViewLorrotec2
    {
        public CurProtectVW()
            : base()
        {
            InitializeComponent();
        }

        #region ComboBox Event

        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            // Assumes both a bound device and lorrotec2 data; either cast yielding null makes the
            // next call throw.
            LDataLorrotec2 Data = device.Data as LDataLorrotec2;

            // Runs on every selection change of the combo box, with no check of which item was
            // chosen.
            Data.MAJOutputFunctionsProtections();
        }

        #endregion

        /// <summary>
        /// Concatenating the four group lists below in order gives exactly these twelve names;
        /// PageVars reads this list and GetPrintView reads the groups.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_GEN_LV_MAX_I",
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
            "D1_GEN_CT2_MAX_IN"
        };

        /// <summary>
        /// Each group holds the LV, TM and CT names of one section, in that order, and that order
        /// becomes the print order.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        {
            "D1_GEN_LV_MAX_I",
            "D1_GEN_TM_MAX_I",
            "D1_GEN_CT_MAX_I"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_GEN_LV_MAX_IN",
            "D1_GEN_TM_MAX_IN",
            "D1_GEN_CT_MAX_IN"
        };

        private static List<string> _group3 = new List<string>()
        {
            "D1_GEN_LV2_MAX_I",
            "D1_GEN_TM2_MAX_I",
            "D1_GEN_CT2_MAX_I"
        };
        private static List<string> _group4 = new List<string>()
        {
            "D1_GEN_LV2_MAX_IN",
            "D1_GEN_TM2_MAX_IN",
            "D1_GEN_CT2_MAX_IN"
        };

        /// <summary>
        /// Returns null when d is null. Otherwise it returns the names from _pageVars that resolve
        /// to a non-null entry in the device data, kept in list order. A device that defines only
        /// the first protection set would yield six names.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> vars = new List<string>();

            if (d == null)
                return null;

            foreach (string var in _pageVars)
            {
                if (d.Data[var] != null)
                    vars.Add(var);
            }

            return vars;
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            // The table starts with a title row carrying "h" in Display. Each group then adds a
            // section heading followed by one row per variable found as an LVarParameter. With all
            // twelve variables defined, the table has 1 + 4 + 12 = 17 rows.
            dt.Rows.Add(d.Lang["Current protection"].Value, "h", "","");
            dt.Rows.Add(d.Lang["Over current protection"].Value, "", "","");
            foreach (string var in _group1)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            dt.Rows.Add(d.Lang["Neutral current protection"].Value, "", "", "");
            foreach (string var in _group2)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            dt.Rows.Add(d.Lang["Over current protection 2"].Value, "", "");
            foreach (string var in _group3)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            dt.Rows.Add(d.Lang["Neutral current protection 2"].Value, "", "");
            foreach (string var in _group4)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            return dt;
        }
    }
}
