/*
 * Settings view for the generator and AVR control parameters of a Lorrotec2 device. On Loaded it
 * takes the device from DataContext and calls MAJAVRControl on its LDataLorrotec2 data. Two static
 * helpers work from a device without the view: PageVars returns the names from _pageVars that the
 * device's data has entries for, and GetPrintView lays out _group1 and _group3 as titled sections
 * of a print table.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GMSettingVW.xaml
    /// AVR CONTROL GENERATORS SETTINGS
    /// </summary>
    public partial class GMSettingVW : LViewLorrotec2
    {
        public GMSettingVW()
        {
            InitializeComponent();

            this.Loaded += GMSettingVW_Loaded;
        }
        /// <summary>
        /// Requires DataContext to be an LDeviceLorrotec2 whose Data is an LDataLorrotec2; otherwise a
        /// null dereference follows.
        /// </summary>
        private void GMSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;

            // This runs on every Loaded, so each time the view is shown again the data goes
            // through MAJAVRControl once more.
            data.MAJAVRControl();

        }

        /// <summary>
        /// Takes the device so it can filter: a name is kept only if d.Data[name] is non-null, and
        /// _pageVars order is preserved. A null device gives null, not an empty list.
        /// </summary>
        new public static List<String> PageVars(LDeviceLorrotec2 d)
        {
                List<String> result = new List<string>();

                if (d == null)
                {
                    return null;
                }

                foreach (var item in _pageVars)
                {
                    if(d.Data[item] != null)
                        result.Add(item);
                }

                return result;
        }

        new public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", System.Type.GetType("System.String"));
            tbl.Columns.Add("Display", System.Type.GetType("System.String"));
            tbl.Columns.Add("Value", System.Type.GetType("System.String"));
            tbl.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The first "Generator" row carries "h" in Display, and the second, with empty fields,
            // titles the section that follows, so the word appears twice.
            tbl.Rows.Add(d.Lang["Generator"].Value, "h", "", "");

            tbl.Rows.Add(d.Lang["Generator"].Value, "", "", "");
            LVarParameter tmp;
            foreach (var item in _group1)
            {
                tmp = d.Data[item] as LVarParameter;
                if (tmp != null)
                {
                    tbl.Rows.Add(tmp.Num, tmp.Label, tmp.ValueFormatted, tmp.Unit.Label);
                }
            }

            tbl.Rows.Add(d.Lang["AVR control"].Value, "", "", "");
            foreach (var item in _group3)
            {
                tmp = d.Data[item] as LVarParameter;
                if (tmp != null)
                {
                    tbl.Rows.Add(tmp.Num, tmp.Label, tmp.ValueFormatted, tmp.Unit.Label);
                }
            }

            return tbl;
        }

        /// <summary>
        /// Holds the 12 _group1 names followed by the 5 _group3 names in the same order, so
        /// PageVars covers every variable GetPrintView can print. A variable added to either group
        /// needs the same name added here.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_GEN_KW_NOM","D1_GEN_KVAR_NOM","D1_GEN_V_NOM","D1_GEN_PT_RATIO","D1_GEN_NOM_KW2","D1_GEN_NOM_KVAR2","D1_VOLT_SETPOINT2","D1_GEN_CT_RATIO",
            "D1_GEN_LOW_LIM","D1_GEN_HIGH_LIM","D1_LOAD_RAMP","D1_UNLOAD_RAMP","D1_AVR_GAIN","D1_AVR_OFFSET","D1_VOLT_DROOP_G","D1_WIN_NONACT_PLUS_MINUS_U","D1_TM_PULSE_PLUS_MINUS_U"
         };
        private static List<string> _group1 = new List<string>()
        {
            "D1_GEN_KW_NOM","D1_GEN_KVAR_NOM","D1_GEN_V_NOM","D1_GEN_PT_RATIO","D1_GEN_NOM_KW2","D1_GEN_NOM_KVAR2","D1_VOLT_SETPOINT2","D1_GEN_CT_RATIO",
            "D1_GEN_LOW_LIM","D1_GEN_HIGH_LIM","D1_LOAD_RAMP","D1_UNLOAD_RAMP"
        };
        private static List<string> _group3 = new List<string>()
        {
            "D1_AVR_GAIN","D1_AVR_OFFSET","D1_VOLT_DROOP_G","D1_WIN_NONACT_PLUS_MINUS_U","D1_TM_PULSE_PLUS_MINUS_U"
        };
    }
}
