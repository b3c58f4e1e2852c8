/*
 * Backs a WPF view for reverse kW and kVAR settings and builds its printable table. GetPrintView
 * fills a four-column string table with a header row, a reverse kW title and its three variables,
 * then a reverse kVAR title and its three variables, with titles read from the device's localized
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Comm;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour RetourVW.xaml
    /// </summary>
    public partial class RetourVW : LViewGensys2
    {

        public RetourVW()
        {
            InitializeComponent();
        }

        #region print

        /// <summary>
        /// PageVars publishes all six names; printing splits them into the two lists below, three
        /// per section.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
            { "V1040", "V1041","V1042", "V1043","V1044", "V1045" };
        private static List<string> _page1 = new List<String>
            { "V1040", "V1041","V1042"};

        private static List<string> _page2 = new List<String>
            { "V1043", "V1044","V1045"};

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Returns null for a null device, otherwise 1 + (1 + 3) + (1 + 3) = 9 rows.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 dev)
        {

            if (dev == null) return null;
            DataTable _printView = new DataTable();

            _printView.Columns.Add("Name", Type.GetType("System.String"));
            _printView.Columns.Add("Display", Type.GetType("System.String"));
            _printView.Columns.Add("Value", Type.GetType("System.String"));
            _printView.Columns.Add("Unit", Type.GetType("System.String"));

            // Header and title rows give only three values for four columns, so their Unit cell
            // keeps the column default.
            _printView.Rows.Add(new object[] { dev.Lang["Reverse kW/kVAR"].Value,
                "h", "" });

            _printView.Rows.Add(new object[] { dev.Lang["Reverse kW"].Value, 
                "", "" });
            foreach (string varName in _page1)
            {
                // An entry that is not an LVarParameter makes var null, and the next line throws.
                LVarParameter var = dev.Data[varName] as LVarParameter;
                _printView.Rows.Add(new object[] { var.Name, var.Label, 
                var.ValueFormatted, var.Unit.Label });
            }
            _printView.Rows.Add(new object[] { dev.Lang["Reverse kVAR"].Value, 
                "", "" });
            foreach (string varName in _page2)
            {
                LVarParameter var = dev.Data[varName] as LVarParameter;
                _printView.Rows.Add(new object[] { var.Name, var.Label, 
                var.ValueFormatted, var.Unit.Label });
            }
            return _printView;
        }

        #endregion
    }
}
