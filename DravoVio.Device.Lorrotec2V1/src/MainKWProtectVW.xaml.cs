/*
 * Backs a view of maximum and minimum kW protection settings in two sets, each with LV, TM and CT
 * variables. Changing a protection selector makes the device data recompute its protection output
 * functions. PageVars reports which of the twelve kW names the device holds. GetPrintView turns
 * them into a four-column string table made of a title, four section headings and one row per
 * parameter. The names appear both in the flat list and in the four page lists, so both sides need
 * the same edit.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class MainKWProtectVW : LViewLorrotec2
    {
        #region Init
        public MainKWProtectVW()
        {
            InitializeComponent();
        }
        #endregion


        #region Events
        /// <summary>
        /// Any change in the four protection selectors recomputes the protection output functions.
        /// DataContext must already be an LDeviceLorrotec2 whose Data is LDataLorrotec2, as nothing
        /// here checks for null.
        /// </summary>
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            data.MAJOutputFunctionsProtections();
        }
        #endregion


        #region Statique
        /// <summary>
        /// Read only by PageVars. The four page lists below hold the same names, split into print
        /// sections.
        /// </summary>
        private static List<string> _pageVars = new List<string>{
            "D1_BUS_LV_MAX_KW",
            "D1_BUS_TM_MAX_KW",
            "D1_BUS_CT_MAX_KW",

            "D1_BUS_LV_MIN_KW",
            "D1_BUS_TM_MIN_KW",
            "D1_BUS_CT_MIN_KW",

            "D1_BUS_LV2_MAX_KW",
            "D1_BUS_TM2_MAX_KW",
            "D1_BUS_CT2_MAX_KW",

            "D1_BUS_LV2_MIN_KW",
            "D1_BUS_TM2_MIN_KW",
            "D1_BUS_CT2_MIN_KW"
        };
        private static List<string> _page1 = new List<string> {
            "D1_BUS_LV_MAX_KW",
            "D1_BUS_TM_MAX_KW",
            "D1_BUS_CT_MAX_KW"
        };
        private static List<string> _page2 = new List<string> {
            "D1_BUS_LV_MIN_KW",
            "D1_BUS_TM_MIN_KW",
            "D1_BUS_CT_MIN_KW"
        };
        private static List<string> _page3 = new List<string> {
            "D1_BUS_LV2_MAX_KW",
            "D1_BUS_TM2_MAX_KW",
            "D1_BUS_CT2_MAX_KW"
        };
        private static List<string> _page4 = new List<string> {
            "D1_BUS_LV2_MIN_KW",
            "D1_BUS_TM2_MIN_KW",
            "D1_BUS_CT2_MIN_KW"
        };

        /// <summary>
        /// A null device yields null. Otherwise the result keeps each _pageVars name whose d.Data
        /// entry is non-null, in order, and is empty if none match. A device lacking the LV2, TM2
        /// and CT2 entries gives six names.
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

            // Four string columns. Parameter rows hold Num, Label, ValueFormatted and the unit
            // label.
            DataTable res = new DataTable();
            res.Columns.Add("Name", System.Type.GetType("System.String"));
            res.Columns.Add("Display", System.Type.GetType("System.String"));
            res.Columns.Add("Value", System.Type.GetType("System.String"));
            res.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Only this title row puts "h" in Display. The section headings put their text in Name
            // and leave Display empty.
            res.Rows.Add(d.Lang["Maxi kW/mini kW"].Value, "h", "", "");

            // ***** Page "Max kW"
            res.Rows.Add(d.Lang["Maxi kW"].Value, "", "", "");
            foreach (string varName in _page1)
            {
                // Anything missing from d.Data or not of type LVarParameter is skipped, leaving
                // its heading in place. A complete device prints 17 rows: 1 title, 4 headings and
                // 12 parameters.
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // ***** Page "Min KW"
            res.Rows.Add(d.Lang["Mini kW"].Value, "", "", "");
            foreach (string varName in _page2)
            {
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // ***** Page "Max KW 2
            res.Rows.Add(d.Lang["Maxi kW 2"].Value, "", "", "");
            foreach (string varName in _page3)
            {
                data = d.Data[varName] as LVarParameter;
                if ((data != null))
                {
                    res.Rows.Add(data.Num, data.Label, data.ValueFormatted, data.Unit.Label);
                }
            }

            // ***** Page "Min KW 2
            res.Rows.Add(d.Lang["Mini kW 2"].Value, "", "", "");
            foreach (string varName in _page4)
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
