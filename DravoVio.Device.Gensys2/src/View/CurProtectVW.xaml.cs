/*
 * View for six parameters in two groups of three, V1052–V1054 and V1055–V1057. PageVars exposes
 * all six keys, and GetPrintView lists them as string rows under localized "Over current" and
 * "Neutral current" sub-headings below a top heading.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for CurProtectVW.xaml
    /// </summary>
    public partial class CurProtectVW : LViewGensys2
    {
        /// <summary>
        /// PageVars returns this same static instance, so a change made through it is seen by every
        /// later caller.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {"V1052","V1053","V1054","V1055","V1056","V1057"};
        private static List<string> _group1 = new List<string>()
        {"V1052","V1053","V1054",};
        private static List<string> _group2 = new List<string>()
        {"V1055","V1056","V1057",};

        public CurProtectVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// List var of View
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// GetPrintView
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // A null device gives null, not an empty table.
            if (d == null) return null;

            DataTable _data = new DataTable();
            _data.Columns.Add("Name", System.Type.GetType("System.String"));
            _data.Columns.Add("Display", System.Type.GetType("System.String"));
            _data.Columns.Add("Value", System.Type.GetType("System.String"));
            _data.Columns.Add("Unit", System.Type.GetType("System.String"));
            _data.Rows.Add(d.Lang["Over current/neutral"].Value, "h", "");
            _data.Rows.Add(d.Lang["Over current"].Value, "", "");
            foreach (string item in _group1)
            {
                // Each key must resolve to an LVarParameter; otherwise the cast gives null and the
                // next line throws.
                LVarParameter p = d.Data[item] as LVarParameter;
                _data.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            _data.Rows.Add(d.Lang["Neutral current"].Value, "", "");
            foreach (string item in _group2)
            {
                LVarParameter p = d.Data[item] as LVarParameter;
                _data.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            // A valid device gives 9 rows: 3 headings and 6 parameters.
            return _data;
        }
    }
}
