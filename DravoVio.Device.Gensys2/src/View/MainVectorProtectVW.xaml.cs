/*
 * Supplies the five parameter ids of one settings page and a printable DataTable of their current
 * values. GetPrintView writes a translated title row, then three translated headings, each
 * followed by the rows of its group: two ids, two ids, then one. Each parameter row copies the
 * device variable's Name, Label, formatted value and unit label as strings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;


using DravoVio.Device.Gensys2.ViewModel;
namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for MainVectorProtectVW.xaml
    /// </summary>
    public partial class MainVectorProtectVW : LViewGensys2
    {
        /// <summary>
        /// Holds exactly the ids of _group1, _group2 and _group3 combined, in the same order.
        /// </summary>
        static List<string> _pageVars = new List<string>() { "V1070", "V1071", "V1072", "V1073", "V1637" };

        static List<string> _group1 = new List<string>() { "V1070", "V1071" };
        static List<string> _group2 = new List<string>() { "V1072", "V1073" };
        /// <summary>
        /// A one-element group still gets its own heading row, so the table has 9 rows: the title,
        /// three headings and five parameters.
        /// </summary>
        static List<string> _group3 = new List<string>() { "V1637" };

        public MainVectorProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        static public DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Because a null device returns null, callers must check the result before binding or
            // printing it.
            if (d == null) return null;

            DataTable printTable = new DataTable();
            printTable.Columns.Add("Name", System.Type.GetType("System.String"));
            printTable.Columns.Add("Display", System.Type.GetType("System.String"));
            printTable.Columns.Add("Value", System.Type.GetType("System.String"));
            printTable.Columns.Add("Unit", System.Type.GetType("System.String"));

            printTable.Rows.Add(new object[] { d.Lang["Vector jump/ROCOF(df/dt)"].Value, "h", "" });
            printTable.Rows.Add(new object[] { d.Lang["Vector jump protection"].Value, "", "" });
            foreach (string var in _group1)
            {
                // Assumes the id is present in d.Data as an LVarParameter.
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }
            printTable.Rows.Add(new object[] { d.Lang["ROCOF (df/dt) protection"].Value, "", "" });
            foreach (string var in _group2)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            printTable.Rows.Add(new object[] { d.Lang["Initialising delay after mains paralleling"].Value, "", "" });
            foreach (string var in _group3)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            return printTable;
        }
    }
}
