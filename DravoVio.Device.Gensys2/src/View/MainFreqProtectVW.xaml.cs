/*
 * Presents the six main over/under frequency protection settings, V1058 to V1063, and builds their
 * print table. GetPrintView writes a translated section heading, then an over-frequency subheading
 * with V1061 to V1063, and finally an under-frequency subheading with V1058 to V1060.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Widget;
using DravoVio.Util;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    public partial class MainFreqProtectVW : LViewGensys2
    {
        static List<string> _pageVars = new List<string>
            {
                "V1058", "V1059", "V1060", "V1061", "V1062", "V1063"
            };
        /// <summary>
        /// These are printed first, under the over-frequency heading; _group2 follows under the
        /// under-frequency heading.
        /// </summary>
        static List<string> _group1 = new List<string>
            {
               "V1061", "V1062", "V1063"
            };
        static List<string> _group2 = new List<string>
            {
               "V1058", "V1059", "V1060"
            };

        public MainFreqProtectVW()
        {
            this.InitializeComponent();
        }
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        /// <summary>
        /// Returns null without a device. Headings come from dev.Lang, so their text depends on the
        /// device's language entries, and heading rows leave the Unit column unset.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 dev)
        {
            if (dev == null)
            {
                return null;
            }
            DataTable dataPrint = new DataTable();
            dataPrint.Columns.Add("Name", Type.GetType("System.String"));
            dataPrint.Columns.Add("Display", Type.GetType("System.String"));
            dataPrint.Columns.Add("Value", Type.GetType("System.String"));
            dataPrint.Columns.Add("Unit", Type.GetType("System.String"));
            dataPrint.Rows.Add(dev.Lang["Over/under frequency"].Value,"h", "");
            dataPrint.Rows.Add(dev.Lang["Over frequency"].Value, "", "");
            foreach (var pageVar in _group1)
            {
                LVarParameter item = dev.Data[pageVar] as LVarParameter;
                dataPrint.Rows.Add(item.Name, item.Label, item.ValueFormatted, item.Unit.Label);
            }
            dataPrint.Rows.Add(dev.Lang["Under frequency"].Value, "", "");
            foreach (var pageVar in _group2)
            {
                LVarParameter item = dev.Data[pageVar] as LVarParameter;
                dataPrint.Rows.Add(item.Name, item.Label, item.ValueFormatted, item.Unit.Label);
            }
            return dataPrint;
        }
    }
}
