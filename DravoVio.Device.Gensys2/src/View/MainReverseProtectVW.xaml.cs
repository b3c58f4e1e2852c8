/*
 * Lists the six parameter ids of one settings page and renders them for printing. GetPrintView
 * returns null for a null device. Otherwise it builds Name, Display, Value and Unit string columns
 * and adds a translated page heading, then two translated section headings, each followed by three
 * parameter rows read from the device.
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
    /// Interaction logic for MainReverseProtectVW.xaml
    /// </summary>
    public partial class MainReverseProtectVW : LViewGensys2
    {
        /// <summary>
        /// Here _page1 and _page2 follow _pageVars in order, so the printout lists the ids in
        /// ascending order.
        /// </summary>
        static List<string> _pageVars = new List<string>() { "V1414", "V1415", "V1416", "V1417", "V1418", "V1419" };
        static List<string> _page1 = new List<string>() { "V1414", "V1415", "V1416" };
        static List<string> _page2 = new List<string>() { "V1417", "V1418", "V1419" };

        public MainReverseProtectVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        static public DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable printTable = new DataTable();
            printTable.Columns.Add("Name", System.Type.GetType("System.String"));
            printTable.Columns.Add("Display", System.Type.GetType("System.String"));
            printTable.Columns.Add("Value", System.Type.GetType("System.String"));
            printTable.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The first row marks the page title with "h" in Display. Section headings leave
            // Display empty, and neither kind of heading fills Unit.
            printTable.Rows.Add(new object[] { d.Lang["Reverse kW/kVAR"].Value, "h", "" });
            printTable.Rows.Add(new object[] { d.Lang["Reverse kW"].Value, "", "" });

            foreach (string var in _page1)
            {
                // Every id here is expected to map to an LVarParameter whose Unit is set, as
                // neither is null-checked.
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            printTable.Rows.Add(new object[] { d.Lang["Reverse kVAR"].Value, "", "" });
            foreach (string var in _page2)
            {
                LVarParameter varData = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { varData.Name, varData.Label, varData.ValueFormatted, varData.Unit.Label });
            }

            return printTable;
        }
    }
}
