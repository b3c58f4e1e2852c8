/*
 * Code-behind for a voltage protection page: it loads its XAML, exposes the six variable names the
 * page uses, and GetPrintView turns those variables of a device into a four-column string table
 * for printing. The table holds a title row, an over-voltage heading, the three _group1 variables,
 * an under-voltage heading, then the three _group2 variables.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using DravoVio.Device.Gensys2.Define_Firmware;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour VoltProtectVW.xaml
    /// </summary>
    public partial class VoltProtectVW : LViewGensys2
    {
        /// <summary>
        /// Same names in the same order as _group1 then _group2, so PageVars matches the printed
        /// order.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "V1031", "V1032", "V1033", "V1028", "V1029", "V1030" };
        private static List<string> _group1 = new List<string> { "V1031", "V1032", "V1033" };
        private static List<string> _group2 = new List<string> { "V1028", "V1029", "V1030" };

        public VoltProtectVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the shared static list itself, so a caller adding or removing names changes it
        /// for every page.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable PrintView = new DataTable();
            PrintView.Columns.Add("Name", System.Type.GetType("System.String"));
            PrintView.Columns.Add("Display", System.Type.GetType("System.String"));
            PrintView.Columns.Add("Value", System.Type.GetType("System.String"));
            PrintView.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Heading rows give three values for four columns, leaving Unit empty; only the title
            // row puts "h" in Display.
            PrintView.Rows.Add(new object[] { d.Lang["Over/under voltage"].Value, "h", "" });
            PrintView.Rows.Add(new object[] { d.Lang["Over voltage"].Value, "", "" });

            LVarParameter Var;
            foreach (string item in _group1)
            {
                Var = d.Data[item] as LVarParameter;
                PrintView.Rows.Add(new object[] { Var.Name, Var.Label, Var.ValueFormatted, Var.Unit.Label });
            }

            PrintView.Rows.Add(new object[] { d.Lang["Under voltage"].Value, "", "" });

            LVarParameter Var2;
            foreach (string item in _group2)
            {
                Var2 = d.Data[item] as LVarParameter;
                PrintView.Rows.Add(new object[] { Var2.Name, Var2.Label, Var2.ValueFormatted, Var2.Unit.Label });
            }

            return PrintView;
        }
    }
}
