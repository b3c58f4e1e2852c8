/*
 * Provides the parameter ids and the print table for a page of six device settings, split into two
 * sections of three. PageVars hands out the shared static list, so a caller that modifies it
 * changes it for every later caller. GetPrintView reads the bound device's current values and lays
 * them out as Name, Display, Value and Unit strings under translated headings.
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
    /// Interaction logic for MainKWProtectVW.xaml
    /// </summary>
    public partial class MainKWProtectVW : LViewGensys2
    {
        static List<string> _pageVars = new List<string>() { "V1420", "V1421", "V1422", "V1423", "V1424", "V1425" };
        /// <summary>
        /// Printed under the first section heading. It holds the last three ids of _pageVars, so
        /// the printed order differs from the _pageVars order.
        /// </summary>
        static List<string> _page1 = new List<string>() { "V1423", "V1424", "V1425" };
        static List<string> _page2 = new List<string>() { "V1420", "V1421", "V1422" };

        public MainKWProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        static public DataTable GetPrintView(LDeviceGensys2 d)
        {
            // A null device yields null, not an empty table.
            if (d == null) return null;

            DataTable printTable = new DataTable();
            printTable.Columns.Add("Name", System.Type.GetType("System.String"));
            printTable.Columns.Add("Display", System.Type.GetType("System.String"));
            printTable.Columns.Add("Value", System.Type.GetType("System.String"));
            printTable.Columns.Add("Unit", System.Type.GetType("System.String"));

            printTable.Rows.Add(new object[] { d.Lang["Maxi kW/mini kW"].Value, "h", "" });
            printTable.Rows.Add(new object[] { d.Lang["Maxi kW"].Value, "", "" });

            foreach (string var in _page1)
            {
                // Looking up by id assumes every listed variable exists in d.Data as an
                // LVarParameter with a Unit, since both are used directly.
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            printTable.Rows.Add(new object[] { d.Lang["Mini kW"].Value, "", "" });
            foreach (string var in _page2)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            return printTable;
        }
    }
}
