/*
 * Defines a view page whose static list of device variable names is exposed through PageVars, plus
 * a static GetPrintView that turns the same names into a printable table. GetPrintView takes a
 * device, adds two title rows from its language table, then one row per name in _group1, reading
 * each parameter from the device's data. PageVars and _group1 hold equal lists but are separate
 * objects, so editing one leaves the other unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.MasterCompact.View
{
    public partial class AutoLoadUnloadVW : LViewGensysCompact
    {
        /// <summary>
        /// PageVars returns this list itself, not a copy, so a caller that edits it changes it for
        /// every later reader.
        /// </summary>
        static List<string> _pageVars = new List<string>
        {
            // Breakerread
            "D1_DEPART_BUS_GESTION",
            "D1_DEPART_BUS_KW_01",
            "D1_DEPART_BUS_KW_02",
            "D1_DEPART_BUS_KW_03",
            "D1_DEPART_BUS_KW_04",
            "D1_DEPART_BUS_KW_05",
            "D1_DEPART_BUS_KW_06",
            "D1_DEPART_BUS_KW_07",
            "D1_DEPART_BUS_KW_08",
            "D1_DEPART_BUS_KW_09",
            "D1_DEPART_BUS_KW_10",
            "D1_DEPART_BUS_TEMPO_01",
            "D1_DEPART_BUS_TEMPO_02",
            "D1_DEPART_BUS_TEMPO_03",
            "D1_DEPART_BUS_TEMPO_04",
            "D1_DEPART_BUS_TEMPO_05",
            "D1_DEPART_BUS_TEMPO_06",
            "D1_DEPART_BUS_TEMPO_07",
            "D1_DEPART_BUS_TEMPO_08",
            "D1_DEPART_BUS_TEMPO_09",
            "D1_DEPART_BUS_TEMPO_10"
        };
        public AutoLoadUnloadVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars { get { return _pageVars; } }
        /// <summary>
        /// Sets which rows GetPrintView adds and their order. Readonly fixes only the reference,
        /// not the contents.
        /// </summary>
        private static readonly List<string> _group1 = new List<string> { 
            // Breakerread
            "D1_DEPART_BUS_GESTION",
            "D1_DEPART_BUS_KW_01",
            "D1_DEPART_BUS_KW_02",
            "D1_DEPART_BUS_KW_03",
            "D1_DEPART_BUS_KW_04",
            "D1_DEPART_BUS_KW_05",
            "D1_DEPART_BUS_KW_06",
            "D1_DEPART_BUS_KW_07",
            "D1_DEPART_BUS_KW_08",
            "D1_DEPART_BUS_KW_09",
            "D1_DEPART_BUS_KW_10",
            "D1_DEPART_BUS_TEMPO_01",
            "D1_DEPART_BUS_TEMPO_02",
            "D1_DEPART_BUS_TEMPO_03",
            "D1_DEPART_BUS_TEMPO_04",
            "D1_DEPART_BUS_TEMPO_05",
            "D1_DEPART_BUS_TEMPO_06",
            "D1_DEPART_BUS_TEMPO_07",
            "D1_DEPART_BUS_TEMPO_08",
            "D1_DEPART_BUS_TEMPO_09",
            "D1_DEPART_BUS_TEMPO_10"
        };
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device gives a null table rather than an empty one, so callers must check the
            // result.
            if (d == null) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));

            dt.Rows.Add(new object[] { d.Lang["Power management system"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Unload breaker"].Value, "", "", "" });

            LVarParameter p;

            // Each name must resolve through d.Data to an LVarParameter, because the as-cast
            // result is used without a null check. The names produce rows in list order: GESTION,
            // then KW_01 to KW_10, then TEMPO_01 to TEMPO_10, which gives 21 rows after the two
            // title rows.
            foreach (String name in _group1)
            {
                p = d.Data[name] as LVarParameter;
                dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return dt;
        }

    }
}
