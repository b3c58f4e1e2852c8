/*
 * Backs the battery protection page and its printout. The six page variables are split into two
 * groups of three. GetPrintView prints a page heading, then each group under its own translated
 * subheading for maximum and minimum battery voltage. Taken together, the two groups hold the same
 * names in the same order as PageVars.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for BatteryProtectVW.xaml
    /// </summary>
    public partial class BatteryProtectVW : LViewGensys2
    {
        #region Contructor
        public BatteryProtectVW()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// PageVars returns this static list itself rather than a copy, so any change a caller
        /// makes is seen by all later reads.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "V1086", "V1095", "V1098", "V1172", "V1173", "V1174" };
        private static List<string> _group1 = new List<string> { "V1086", "V1095", "V1098" };
        private static List<string> _group2 = new List<string> { "V1172", "V1173", "V1174" };

        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
                return null;

            DataTable tblPrint = new DataTable();

            tblPrint.Columns.Add("Name", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Display", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Value", System.Type.GetType("System.String"));
            tblPrint.Columns.Add("Unit", System.Type.GetType("System.String"));

            tblPrint.Rows.Add(new object[] { d.Lang["Battery"].Value, "h", "" });
            // Subheading rows leave Display empty, which sets them apart from the "h" page heading
            // row above.
            tblPrint.Rows.Add(new object[] { d.Lang["Maximum battery voltage"].Value, "", "" });

            LVarParameter vp;
            foreach (string varName in _group1)
            {
                // Each name in both groups must resolve to an LVarParameter, since its fields are
                // read without a check.
                vp = d.Data[varName] as LVarParameter;

                tblPrint.Rows.Add(new object[] { vp.Name, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }

            tblPrint.Rows.Add(new object[] { d.Lang["Minimum battery voltage"].Value, "", "" });
            LVarParameter vp2;
            foreach (string varName in _group2)
            {
                vp2 = d.Data[varName] as LVarParameter;

                tblPrint.Rows.Add(new object[] { vp2.Name, vp2.Label, vp2.ValueFormatted, vp2.Unit.Label });
            }
            return tblPrint;

        }
        #endregion
    }
}
