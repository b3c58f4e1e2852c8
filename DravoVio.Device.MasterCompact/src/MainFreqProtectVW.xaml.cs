/*
 * Backs a settings page for over- and under-frequency protection, in two sets. Four combo box
 * handlers remember each box's last non-null integer selection and write it back whenever the
 * selection becomes null. When the page is unloaded, it calls MAJMainsFrequencyProtOutputList on
 * the data of the device bound as DataContext. The static part exposes the page's twelve variable
 * names through PageVars. GetPrintView turns the same names into a printable DataTable of four
 * titled sections, three parameters each, read from the device's current data.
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
    /// Logique d'interaction pour MainFreqProtectVW.xaml
    /// </summary>
    public partial class MainFreqProtectVW : LViewGensysCompact
    {


        /// <summary>
        /// Last non-null value seen in the matching combo box, as an int. It starts at 0, so a
        /// selection that becomes null before any choice is made is restored to 0.
        /// </summary>
        private int D1_BUS_CT_OVERSPEED_oldValue;
        private int D1_BUS_CT_UNDERSPEED_oldValue;

        /// <summary>
        /// Same stored values for the second set of combo boxes (CT2), kept separately from the
        /// first set.
        /// </summary>
        private int D1_BUS_CT2_OVERSPEED_oldValue;
        private int D1_BUS_CT2_UNDERSPEED_oldValue;
        #region Constructor
        public MainFreqProtectVW()
        {
            InitializeComponent();
            this.Unloaded += MainFreqProtectVW_Unloaded;
        }

        /// <summary>
        /// The device and its data are read from DataContext at unload time, so the view must still
        /// be bound when it leaves the tree.
        /// </summary>
        private void MainFreqProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;
            data.MAJMainsFrequencyProtOutputList();
        }
        #endregion


        /// <summary>
        /// Returns the shared static list itself, not a copy, so a caller that changes it changes
        /// it for every later caller.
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
        /// Builds a table with four string columns: Name, Display, Value and Unit. The first row
        /// holds the translated page title with "h" in Display. Each section then adds a header row
        /// with an empty Display, followed by one row per parameter giving its number, label,
        /// formatted value and unit label. Four sections of three parameters give 1 + 4 + 12 = 17
        /// rows. A null device returns null.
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


            dt.Rows.Add(new object[] { d.Lang["Mains frequency protection"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Over frequency protection"].Value, "", "", "" });

            LVarParameter param;

            foreach (string n in _group1)
            {
                // Each name is looked up in the device data and read as an LVarParameter. The
                // printed value is whatever the data holds now; nothing is downloaded here.
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Under frequency protection"].Value, "", "", "" });

            foreach (string n in _group2)
            {
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }

            dt.Rows.Add(new object[] { d.Lang["Over frequency protection 2"].Value, "", "", "" });

            foreach (string n in _group3)
            {
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }
            dt.Rows.Add(new object[] { d.Lang["Under frequency protection 2"].Value, "", "", "" });

            foreach (string n in _group4)
            {
                param = d.Data[n] as LVarParameter;
                dt.Rows.Add(new object[] { param.Num, param.Label, param.ValueFormatted, param.Unit.Label });
            }
           

            return dt;
        }


        /// <summary>
        /// Holds the same twelve names as group1 through group4 joined in that order. A name added
        /// to a print group but not here would be printed without being part of PageVars.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
            {
                "D1_BUS_LV_OVERSPEED", "D1_BUS_TM_OVERSPEED", "D1_BUS_CT_OVERSPEED",
                "D1_BUS_LV_UNDERSPEED", "D1_BUS_TM_UNDERSPEED", "D1_BUS_CT_UNDERSPEED",
                "D1_BUS_LV2_OVERSPEED", "D1_BUS_TM2_OVERSPEED", "D1_BUS_CT2_OVERSPEED",
                "D1_BUS_LV2_UNDERSPEED", "D1_BUS_TM2_UNDERSPEED","D1_BUS_CT2_UNDERSPEED",
            };

        private static List<string> _group1 = new List<string>()
            {
                "D1_BUS_LV_OVERSPEED", "D1_BUS_TM_OVERSPEED", "D1_BUS_CT_OVERSPEED",
            };

        private static List<string> _group2 = new List<string>()
            {
                "D1_BUS_LV_UNDERSPEED", "D1_BUS_TM_UNDERSPEED", "D1_BUS_CT_UNDERSPEED",
            };

        private static List<string> _group3 = new List<string>()
            {
                "D1_BUS_LV2_OVERSPEED", "D1_BUS_TM2_OVERSPEED", "D1_BUS_CT2_OVERSPEED",
            };

        private static List<string> _group4 = new List<string>()
            {
                "D1_BUS_LV2_UNDERSPEED", "D1_BUS_TM2_UNDERSPEED", "D1_BUS_CT2_UNDERSPEED",
            };

        #endregion

        #region Event Handler

        /// <summary>
        /// A null SelectedValue is undone by writing back the stored value. If that value matches
        /// an item, the resulting selection change re-enters this handler with a non-null value,
        /// which is stored again. Convert.ToInt32 expects SelectedValue to be convertible to int.
        /// </summary>
        private void D1_BUS_CT_OVERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_OVERSPEED_oldValue;
                return;
            }

            D1_BUS_CT_OVERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null logic for the first under-frequency box, with its own stored value.
        /// </summary>
        private void D1_BUS_CT_UNDERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT_UNDERSPEED_oldValue;
                return;
            }

            D1_BUS_CT_UNDERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-on-null logic for the second set's boxes, each using its own CT2 stored
        /// value.
        /// </summary>
        private void D1_BUS_CT2_OVERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_OVERSPEED_oldValue;
                return;
            }

            D1_BUS_CT2_OVERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void D1_BUS_CT2_UNDERSPEED_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_BUS_CT2_UNDERSPEED_oldValue;
                return;
            }

            D1_BUS_CT2_UNDERSPEED_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
        #endregion        
    }
}
