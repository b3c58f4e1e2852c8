/*
 * Code-behind for the over/under frequency page, whose static members give the six variable keys
 * to load and a printable table of them.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Logique d'interaction pour FreqProtectVW.xaml
    /// </summary>
    public partial class FreqProtectVW : LViewGensys2
    {
        public FreqProtectVW()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the same static list instance on every call, so a caller that changes it changes
        /// it for all later callers.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        /// <summary>
        /// After the title row with "h" in Display, each section title row is followed by its
        /// variables: V1022 to V1024 under over frequency and V1025 to V1027 under under frequency;
        /// null when d is null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null)
            {
                return null;
            }

            DataTable table = new DataTable();

            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            table.Rows.Add(d.Lang["Over/under frequency"].Value, "h", string.Empty);
            table.Rows.Add(d.Lang["Over frequency"].Value, string.Empty, string.Empty);

            foreach (string name in _group1)
            {
                LVarParameter point = d.Data[name] as LVarParameter;
                table.Rows.Add(point.Name, point.Label, point.ValueFormatted, point.Unit.Label);
            }

            table.Rows.Add(d.Lang["Under frequency"].Value, string.Empty, string.Empty);

            foreach (string name in _group2)
            {
                LVarParameter point = d.Data[name] as LVarParameter;
                table.Rows.Add(point.Name, point.Label, point.ValueFormatted, point.Unit.Label);
            }

            return table;
        }

        /// <summary>
        /// Holds the keys of _group1 then _group2 in the same order; PageVars returns only this
        /// list, so the groups and this list must be changed together.
        /// </summary>
        private static List<string> _pageVars = new List<string>
        {
            "V1022", "V1023", "V1024", "V1025", "V1026", "V1027"
        };

        private static List<string> _group1 = new List<string>
        {
            "V1022", "V1023", "V1024"
        };

        private static List<string> _group2 = new List<string>
        {
            "V1025", "V1026", "V1027"
        };
    }
}
