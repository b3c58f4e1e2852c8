/*
 * Supplies the variable names and the print table for a Gensys2 page of maximum and minimum kVAR
 * settings. PageVars gives out six variable names. GetPrintView reads the two three-name groups
 * from the device's Data and builds a string table: blank padding, a localized title, then for
 * each group a localized header followed by one row per variable. The device's Lang and Data must
 * hold every key that GetPrintView looks up.
 */
using DravoVio.Comm;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// PowProtectVW.xaml 的交互逻辑
    /// </summary>
    public partial class PowProtectVW : LViewGensys2
    {
        /// <summary>
        /// Holds the names of _group1 followed by those of _group2, in the same order; PageVars
        /// returns this one shared static instance.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            //Maxi kW
            "V1049",
            "V1050",
            "V1051",

            //Mini kW
            "V1046",
            "V1047",
            "V1048",
        };

        public PowProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Returns null for a null device; otherwise returns 11 rows: 2 blank rows, 1 title row,
        /// then for each group a header row and 3 variable rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            //打印标题
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));
            for (int r = 0; r < 2; r++) dt.Rows.Add(new object[] { "", "", "", "" });

            // Only three values are given for the four columns, so Unit stays unset in the title
            // row and the header rows.
            dt.Rows.Add(new object[] {d.Lang["Maxi kW/mini kW"].Value, "h", "" });
            dt.Rows.Add(new object[] {d.Lang["Maxi kW"].Value, "", ""});
            //内容
            //Maxi kW
            foreach (var vName in _group1)
            {
                // Each name must resolve to an LVarParameter, because v is used without a null
                // check.
                LVarParameter v = d.Data[vName] as LVarParameter;
                dt.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label});
            }

            dt.Rows.Add(new object[] {d.Lang["Mini kW"].Value, "", ""});
            //Mini kW
            foreach (var vName in _group2)
            {
                LVarParameter v = d.Data[vName] as LVarParameter;
                dt.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return dt;
        }

        #region 定义每组显示变量;
        private static List<string> _group1 = new List<string>()
        {
            "V1049",
            "V1050",
            "V1051"
        };

        private static List<string> _group2 = new List<string>()
        {
            "V1046",
            "V1047",
            "V1048"
        };
        #endregion
    }
}
