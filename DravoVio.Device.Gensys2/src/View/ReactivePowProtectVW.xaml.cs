/*
 * Supplies the variable names and the print table for a Gensys2 page of maximum and minimum kVAR
 * settings. PageVars gives out six variable names, the maximum group listed before the minimum
 * group. GetPrintView looks up each name of _group1 and _group2 in the device's Data and returns a
 * four-column string table: two blank rows, a localized title, then a localized header and three
 * variable rows per group. Every Lang key and variable name used must be present on the device.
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
    /// ReactivePowProtectVW.xaml 的交互逻辑
    /// </summary>
    public partial class ReactivePowProtectVW : LViewGensys2
    {
        /// <summary>
        /// Lists the same names as _group1 and then _group2; the getter returns this one list
        /// instance, not a copy.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            //Maxi KVAR
            "V1037",
            "V1038",
            "V1039",
            //Mini KVAR
            "V1034",
            "V1035",
            "V1036",
        };

        public ReactivePowProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// A null device yields null; otherwise the result always has 11 rows, because both groups
        /// hold exactly three names.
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
            // Adds two empty rows at the top of the printed output, ahead of the title.
            for (int r = 0; r < 2; r++) dt.Rows.Add(new object[] { "", "", "", "" });

            // The title row gets "h" in the Display column and leaves the Unit column unset, since
            // only three values are supplied.
            dt.Rows.Add(new object[] { d.Lang["Maxi kVAR/mini kVAR"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Maxi kVAR"].Value, "", "" });
            //内容
            //Maxi kVAR
            foreach (var vName in _group1)
            {
                // Each name must resolve to an LVarParameter, because v is used without a null
                // check.
                LVarParameter v = d.Data[vName] as LVarParameter;
                dt.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Mini kVAR"].Value, "", "" });
            //Mini kVAR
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
            "V1037",
            "V1038",
            "V1039"
        };

        private static List<string> _group2 = new List<string>()
        {
            "V1034",
            "V1035",
            "V1036"
        };
        #endregion
    }
}
