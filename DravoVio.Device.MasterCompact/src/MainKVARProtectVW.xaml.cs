/*
 * Backs a settings page for maximum and minimum kVAR protection, in two sets. Four combo box
 * handlers keep each box's last non-null integer selection and restore it if the selection becomes
 * null. On unload the page calls MAJMainsKvarProtOutputList on the bound device's data.
 * Statically, PageVars serves the twelve variable names, and GetPrintView lays them out as a
 * printable table of four titled sections of three parameters each, taken from the device's
 * current data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.MasterCompact.Define;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Logique d'interaction pour MainKVARProtectVW.xaml
    /// </summary>
    public partial class MainKVARProtectVW : LViewGensysCompact
    {


        /// <summary>
        /// Last non-null int from the matching combo box. It stays 0 until the first selection, so
        /// a null before then restores 0.
        /// </summary>
        private int D1_BUS_CT_MAX_KVAR_oldValue;
        private int D1_BUS_CT_MIN_KVAR_oldValue;

        /// <summary>
        /// Same stored values for the second set of boxes (CT2), kept apart from the first set.
        /// </summary>
        private int D1_BUS_CT2_MAX_KVAR_oldValue;
        private int D1_BUS_CT2_MIN_KVAR_oldValue;
        #region Constructor
        public MainKVARProtectVW()
        {
            InitializeComponent();
            this.Unloaded += MainKVARProtectVW_Unloaded;
        }

        /// <summary>
        /// The device and its data are taken from DataContext when the view unloads, so the binding
        /// must still be in place at that point.
        /// </summary>
        private void MainKVARProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;
            data.MAJMainsKvarProtOutputList();
        }
        #endregion


        /// <summary>
        /// Hands out the static list instance itself, not a copy; changes made through it are seen
        /// by every caller.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }

        #region Print
        /// <summary>
        /// The table has Name, Display, Value and Unit string columns. Row 1 is the translated
        /// title with "h" in Display. Each of the four sections then adds a header row and three
        /// parameter rows (number, label, formatted value, unit label), giving 17 rows in all. A
        /// null device yields null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;


            // Creation of a Sample Table
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));


            dt.Rows.Add(new object[] { d.Lang["Maxi kVAR/mini kVAR"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Maxi kVAR"].Value, "", "", "" });

            LVarParameter param;

            foreach (string n in _page1)
            {
                // Values come from what the device data already holds; this method triggers no
                // download.
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Mini kVAR"].Value, "", "", "" });

            foreach (string n in _page2)
            {
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Maxi kVAR 2"].Value, "", "", "" });

            foreach (string n in _page3)
            {
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Mini kVAR 2"].Value, "", "", "" });

            foreach (string n in _page4)
            {
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }
           

            return dt;
        }

        /// <summary>
        /// Equals _page1 through _page4 concatenated in order. A name added to a print group but
        /// not here would be printed without being part of PageVars.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
            {
                "D1_BUS_LV_MAX_KVAR", "D1_BUS_TM_MAX_KVAR", "D1_BUS_CT_MAX_KVAR",
                "D1_BUS_LV_MIN_KVAR", "D1_BUS_TM_MIN_KVAR", "D1_BUS_CT_MIN_KVAR",
                "D1_BUS_LV2_MAX_KVAR", "D1_BUS_TM2_MAX_KVAR", "D1_BUS_CT2_MAX_KVAR",
                "D1_BUS_LV2_MIN_KVAR", "D1_BUS_TM2_MIN_KVAR","D1_BUS_CT2_MIN_KVAR",
            };

        private static List<string> _page1 = new List<string>()
            {
                "D1_BUS_LV_MAX_KVAR", "D1_BUS_TM_MAX_KVAR", "D1_BUS_CT_MAX_KVAR",
            };

        private static List<string> _page2 = new List<string>()
            {
                "D1_BUS_LV_MIN_KVAR", "D1_BUS_TM_MIN_KVAR", "D1_BUS_CT_MIN_KVAR",
            };

        private static List<string> _page3 = new List<string>()
            {
                "D1_BUS_LV2_MAX_KVAR", "D1_BUS_TM2_MAX_KVAR", "D1_BUS_CT2_MAX_KVAR",
            };

        private static List<string> _page4 = new List<string>()
            {
                "D1_BUS_LV2_MIN_KVAR", "D1_BUS_TM2_MIN_KVAR", "D1_BUS_CT2_MIN_KVAR",
            };

        #endregion
        #region Event Handler

        /// <summary>
        /// A null SelectedValue is reverted by writing back the stored value. If that value matches
        /// an item, the resulting change re-enters this handler with a non-null value, which is
        /// stored again. Convert.ToInt32 expects SelectedValue to be convertible to int.
        /// </summary>
        private void D1_BUS_CT_MAX_KVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_MAX_KVAR_oldValue;
                return;
            }

            D1_BUS_CT_MAX_KVAR_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null logic for the first minimum kVAR box, with its own stored value.
        /// </summary>
        private void D1_BUS_CT_MIN_KVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_MIN_KVAR_oldValue;
                return;
            }

            D1_BUS_CT_MIN_KVAR_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore logic for the second set's maximum and minimum boxes, each with its own CT2
        /// stored value.
        /// </summary>
        private void D1_BUS_CT2_MAX_KVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_MAX_KVAR_oldValue;
                return;
            }

            D1_BUS_CT2_MAX_KVAR_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT2_MIN_KVAR_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_MIN_KVAR_oldValue;
                return;
            }

            D1_BUS_CT2_MIN_KVAR_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
        #endregion
    }
}
