/*
 * Backs the language settings page and its printout: PageVars names the single parameter on the
 * page, and GetPrintView turns it into a four-column table under a translated heading row.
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
    /// Interaction logic for BackLightLangVW.xaml
    /// </summary>
    public partial class BackLightLangVW : LViewGensys2
    {
        #region Constructor
        public BackLightLangVW()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties
        public static List<string> PageVars
        {
            get
            {
                // A new list is built on each read, so callers may change it freely.
                return new List<string> { "V1156"};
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

            // The heading row fills three of the four columns, and its Display column holds "h",
            // the same value the other page printouts put on their heading rows.
            tblPrint.Rows.Add(new object[] { d.Lang["Language settings"].Value, "h", "" });

            LVarParameter vp;

            foreach (string varName in PageVars)
            {
                // Every listed name must resolve to an LVarParameter in d.Data, since its fields
                // and Unit are read without a check.
                vp = d.Data[varName] as LVarParameter;

                tblPrint.Rows.Add(new object[] { vp.Name, vp.Label, vp.ValueFormatted, vp.Unit.Label });
            }
            return tblPrint;

        }
        #endregion
    }
}
