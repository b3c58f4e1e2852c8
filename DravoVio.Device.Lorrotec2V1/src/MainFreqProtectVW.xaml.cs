/*
 * Backs a view of over- and under-frequency protection settings in two sets, each with LV, TM and
 * CT variables. Changing any protection selector makes the device data recompute its protection
 * output functions. Two static helpers share the same twelve variable names. PageVars returns the
 * names the device actually holds. GetPrintView lays the settings out as a four-column string
 * table for printing. The flat name list and the four group lists repeat the same names, so a
 * variable must be added to both sides to be both listed and printed.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class MainFreqProtectVW : LViewLorrotec2
    {
        public MainFreqProtectVW()
        {
            InitializeComponent();
        }

        #region Events
        /// <summary>
        /// Recomputes the output functions tied to protections whenever any of the four protection
        /// selectors changes. There is no null check, so the view must have an LDeviceLorrotec2 with
        /// LDataLorrotec2 data as DataContext before a selection can change.
        /// </summary>
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            data.MAJOutputFunctionsProtections();
        }
        #endregion

        #region Статические методы
        /// <summary>
        /// The twelve names in the same order as the four groups below. Only PageVars reads this
        /// list, and GetPrintView reads only the group lists.
        /// </summary>
        private static List<string> _pageVars = new List<string>
        {
            "D1_BUS_LV_OVERSPEED",
            "D1_BUS_TM_OVERSPEED",
            "D1_BUS_CT_OVERSPEED",

            "D1_BUS_LV_UNDERSPEED",
            "D1_BUS_TM_UNDERSPEED",
            "D1_BUS_CT_UNDERSPEED",

            "D1_BUS_LV2_OVERSPEED",
            "D1_BUS_TM2_OVERSPEED",
            "D1_BUS_CT2_OVERSPEED",

            "D1_BUS_LV2_UNDERSPEED",
            "D1_BUS_TM2_UNDERSPEED",
            "D1_BUS_CT2_UNDERSPEED"
        };

        /// <summary>
        /// Each group supplies one print section, printed in order from _group1 to _group4 under
        /// its own heading row.
        /// </summary>
        private static List<string> _group1 = new List<string>
        {
            "D1_BUS_LV_OVERSPEED",
            "D1_BUS_TM_OVERSPEED",
            "D1_BUS_CT_OVERSPEED"
        };
        private static List<string> _group2 = new List<string>
        {
            "D1_BUS_LV_UNDERSPEED",
            "D1_BUS_TM_UNDERSPEED",
            "D1_BUS_CT_UNDERSPEED"
        };
        private static List<string> _group3 = new List<string>
        {
            "D1_BUS_LV2_OVERSPEED",
            "D1_BUS_TM2_OVERSPEED",
            "D1_BUS_CT2_OVERSPEED"
        };
        private static List<string> _group4 = new List<string>
        {
            "D1_BUS_LV2_UNDERSPEED",
            "D1_BUS_TM2_UNDERSPEED",
            "D1_BUS_CT2_UNDERSPEED"
        };

        /// <summary>
        /// Returns null for a null device. Otherwise it returns the _pageVars names whose d.Data
        /// entry is non-null, in list order, and the list is empty when none are present. For
        /// example, if the device holds no LV2, TM2 or CT2 entries, those six are dropped and six
        /// names come back.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> result = new List<string>();

            if ((d == null))
            {
                return null;
            }

            foreach (string varName in _pageVars)
            {
                if ((d.Data[varName] != null))
                {
                    result.Add(varName);
                }
            }

            return result;
        }
        /// <summary>
        /// Mise en forme tableau pour impression vue
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if ((d == null))
            {
                return null;
            }
            LVarParameter data;

            // Every column is a string column. Parameter rows fill them with Num, Label,
            // ValueFormatted and the unit label, while title and heading rows put their text in
            // Name.
            DataTable res = new DataTable();
            res.Columns.Add("Name", System.Type.GetType("System.String"));
            res.Columns.Add("Display", System.Type.GetType("System.String"));
            res.Columns.Add("Value", System.Type.GetType("System.String"));
            res.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The title row carries "h" in Display, and the section heading rows below leave
            // Display empty.
            res.Rows.Add(d.Lang["Mains frequency protection"].Value, "h", "", "");

            // ***** Page "Over frequency protection
            res.Rows.Add(d.Lang["Over frequency protection"].Value, "", "", "");
            foreach (string varName in _group1)
            {
                // Names missing from d.Data or not of type LVarParameter are skipped, so a section
                // can be a heading with no rows. With all twelve present, the table has 1 title, 4
                // headings and 12 parameter rows, 17 in all.
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // ***** Page "Under frequency protection
            res.Rows.Add(d.Lang["Under frequency protection"].Value, "", "", "");
            foreach (string varName in _group2)
            {
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // ***** Page "Over frequency protection 2
            res.Rows.Add(d.Lang["Over frequency protection 2"].Value, "", "", "");
            foreach (string varName in _group3)
            {
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // ***** Page "Under frequency protection 2
            res.Rows.Add(d.Lang["Under frequency protection 2"].Value, "", "", "");
            foreach (string varName in _group4)
            {
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            return res;
        }
        #endregion
    }
}
