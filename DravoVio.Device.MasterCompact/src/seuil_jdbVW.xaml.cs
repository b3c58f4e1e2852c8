/*
 * Backs the busbar threshold page. The constructor loads its XAML, PageVars publishes the page's
 * variable names, and GetPrintView turns a device's values for those names into a four-column
 * table for printing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device;
using System.Collections.Generic;
using DravoVio.Device.MasterCompact;
using System.Data;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Page Seuil JDB
    /// </summary>
    public partial class seuil_jdbVW : LViewGensysCompact
    {
        /// <summary>
        /// Both lists hold the same eight names in the same order: PageVars hands out the first,
        /// while GetPrintView iterates the second.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "V4038", "V4001", "V4002", "V4003", "V4004", "V4005", "V4000", "V1633" };
        private static List<string> _group1 = new List<string> { "V4038", "V4001", "V4002", "V4003", "V4004", "V4005", "V4000", "V1633" };

        public seuil_jdbVW()
        {
            InitializeComponent();
        }

        public static List<string> PageVars { get => _pageVars; }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable t = new DataTable();

            t.Columns.Add("Name");
            t.Columns.Add("Display");
            t.Columns.Add("Value");
            t.Columns.Add("Unit");

            //Seuils de la Jeu de barres
            t.Rows.Add(d.Lang["Busbar thresh. control"].Value, "h", "", "");

            // The title is written twice, first with "h" in the Display column and then with empty
            // cells, before one row is added per variable.
            t.Rows.Add(d.Lang["Busbar thresh. control"].Value, "", "", "");

            foreach (string s in _group1)
            {
                LVarParameter the = d.Data[s] as LVarParameter;
                t.Rows.Add(the.Num, the.Label, the.ValueFormatted, the.Unit.Label);
            }

            return t;
        }
    }
}
