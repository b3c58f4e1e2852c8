/*
 * Describes the consumer-function page of a Lorrotec2 device to other code. PageVars filters a
 * fixed list of ten variable names down to those present in the device data. GetPrintView turns
 * the same names into a four-column string table for printing. Both static methods read only the
 * device passed in, not the view's DataContext, so they can run without the view being shown.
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
    /// Interaction logic for ConsummerFuncVW.xaml
    /// </summary>
    public partial class ConsummerFuncVW : LViewLorrotec2
    {
        public ConsummerFuncVW()
            : base()
        {
            InitializeComponent();
        }

        private void D1_CT_UNDERFREQ_MAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 Data = device.Data as LDataLorrotec2;
        }

        private void D1_CT_MAX_KW_MAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 device = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 Data = device.Data as LDataLorrotec2;
        }

        /// <summary>
        /// The order here sets the order of the names PageVars returns; a name missing from the
        /// device data is dropped rather than left as a gap.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_CT_UNDERFREQ_MAR",
            "D1_LV1_UNDERFREQ_MAR",
            "D1_LV2_UNDERFREQ_MAR",
            "D1_CT_MAX_KW_MAR",
            "D1_LV1_MAX_KW_MAR",
            "D1_LV2_MAX_KW_MAR",
            "D1_TM_LV1_MAR",
            "D1_TM_LV2_MAR",
            "D1_TM_TRIP_OUT",
            "D1_LAST_TRIP_OUT"
        };

        /// <summary>
        /// Returns null for a null device. Otherwise it returns a new list, in list order, of the
        /// names whose lookup in the device data is non-null, or an empty list if none match. For
        /// example, if only D1_TM_LV1_MAR and D1_TM_TRIP_OUT are defined, the result is those two
        /// names.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> vars = new List<string>();

            if (d == null)
                return null;

            foreach (string var in _pageVars)
            {
                if(d.Data[var] != null)
                    vars.Add(var);
            }

            return vars;
        }

        /// <summary>
        /// Builds a fresh list on every get, holding the same names as _pageVars.
        /// </summary>
        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "D1_CT_UNDERFREQ_MAR",
                    "D1_LV1_UNDERFREQ_MAR",
                    "D1_LV2_UNDERFREQ_MAR",
                    "D1_CT_MAX_KW_MAR",
                    "D1_LV1_MAX_KW_MAR",
                    "D1_LV2_MAX_KW_MAR",
                    "D1_TM_LV1_MAR",
                    "D1_TM_LV2_MAR",
                    "D1_TM_TRIP_OUT",
                    "D1_LAST_TRIP_OUT"
                };
            }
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

            // Two heading rows come first: only the page title carries "h" in the Display column,
            // and the section row leaves it empty. Each name that resolves to an LVarParameter
            // then adds a row of number, label, formatted value and unit label; other names are
            // skipped.
            dt.Rows.Add(d.Lang["Consumer functions"].Value, "h", "", "");
            dt.Rows.Add(d.Lang["Load shedding"].Value, "", "", "");
            foreach (string var in _page2)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                if (v != null)
                    dt.Rows.Add(v.Num, v.Label, v.ValueFormatted, v.Unit.Label);
            }

            return dt;
        }
    }
}
