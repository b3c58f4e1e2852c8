/*
 * Edits maintenance cycle settings and resets individual maintenance counters. PageVars builds a
 * fresh list of ten meter variables plus ten cycle variables on each get, while GetPrintView
 * prints only the cycle variables, hours first and then days. Each of the ten reset buttons writes
 * a distinct single-bit value into D1_RESET_MAINTENANCE_METER and uploads only that variable with
 * a configuration write. The LostFocus handlers rewrite a text box's text so that every character
 * outside a fixed allowed set becomes a question mark.
 */
using System;
using System.Windows;
using DravoVio;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Lorrotec2V1.View
{

    public partial class MaintenanceVW : LViewLorrotec2
    {

        /// <summary>
        /// Builds a new list on each get, so a caller may change the result without affecting later
        /// calls; the meters come first, then the hour cycles, then the day cycles.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                List<string> d = new List<string>() { "D1_METER_1_HOUR", "D1_METER_2_HOUR", "D1_METER_3_HOUR", "D1_METER_4_HOUR", "D1_METER_5_HOUR", "D1_METER_1_DAY", "D1_METER_2_DAY", 
                    "D1_METER_3_DAY", "D1_METER_4_DAY", "D1_METER_5_DAY", "D1_HOUR_CYCLE1", "D1_HOUR_CYCLE2","D1_HOUR_CYCLE3", "D1_HOUR_CYCLE4", "D1_HOUR_CYCLE5", 
                    "D1_DAY_CYCLE1", "D1_DAY_CYCLE2","D1_DAY_CYCLE3", "D1_DAY_CYCLE4", "D1_DAY_CYCLE5"};
                
                return d;
            }
        }

        /// <summary>
        /// Only these cycle variables are printed; the meter variables in PageVars belong to no
        /// print group here.
        /// </summary>
        private static List<string> _group1 = new List<string>() { "D1_HOUR_CYCLE1", "D1_HOUR_CYCLE2", "D1_HOUR_CYCLE3", "D1_HOUR_CYCLE4", "D1_HOUR_CYCLE5" };
        private static List<string> _group2 = new List<string>() { "D1_DAY_CYCLE1", "D1_DAY_CYCLE2","D1_DAY_CYCLE3", "D1_DAY_CYCLE4", "D1_DAY_CYCLE5" };

        /// <summary>
        /// Names the one variable each reset uploads; every reset handler passes this same list to
        /// UploadData.
        /// </summary>
        List<string> ResetMaintenanceMeterVar = new List<string>() { "D1_RESET_MAINTENANCE_METER" };

        public MaintenanceVW()
        {
            InitializeComponent();

            // One handler per counter is attached here; the handlers differ only in the bit value
            // they write.
            CmdReset_HOUR_CYCLE1.Click += CmdReset_HOUR_CYCLE1_Click;
            CmdReset_HOUR_CYCLE2.Click += CmdReset_HOUR_CYCLE2_Click;
            CmdReset_HOUR_CYCLE3.Click += CmdReset_HOUR_CYCLE3_Click;
            CmdReset_HOUR_CYCLE4.Click += CmdReset_HOUR_CYCLE4_Click;
            CmdReset_HOUR_CYCLE5.Click += CmdReset_HOUR_CYCLE5_Click;
            CmdReset_DAY_CYCLE1.Click += CmdReset_DAY_CYCLE1_Click;
            CmdReset_DAY_CYCLE2.Click += CmdReset_DAY_CYCLE2_Click;
            CmdReset_DAY_CYCLE3.Click += CmdReset_DAY_CYCLE3_Click;
            CmdReset_DAY_CYCLE4.Click += CmdReset_DAY_CYCLE4_Click;
            CmdReset_DAY_CYCLE5.Click += CmdReset_DAY_CYCLE5_Click;

        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();

            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Title row marked by "h" in the Display column, then the heading row for the hour
            // cycles.
            dt.Rows.Add(new object[] { d.Lang["Maintenance"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Maintenance cycle in hours"].Value, "", "", "" });

            // Entries that are missing or not LVarParameter are skipped, and the heading is kept
            // even when no rows follow it.
            foreach (string name in _group1)
            {
                LVarParameter v1 = d.Data[name] as LVarParameter;

                if (v1 != null)
                {
                    dt.Rows.Add(new object[] { v1.Num, v1.Label, v1.ValueFormatted, v1.Unit.Label });
                }
            }

            // This heading is added even when no day cycle variable is found.
            dt.Rows.Add(new object[] { d.Lang["Maintenance cycle in days"].Value, "", "", "" });

            foreach (string name in _group2)
            {
                LVarParameter v1 = d.Data[name] as LVarParameter;

                if (v1 != null)
                {
                    dt.Rows.Add(new object[] { v1.Num, v1.Label, v1.ValueFormatted, v1.Unit.Label});
                }
            }

            return dt;
        }

        #region Regex validation
        /// <summary>
        /// Handles a text box's lost focus; the sender decides which text box is changed, and
        /// senders that are not a TextBox are ignored.
        /// </summary>
        private void D1_METER_1_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            // Letters a-z and A-Z, digits, space and the listed punctuation are kept, and each
            // other character becomes one question mark, so the length stays the same; e.g. "12,5
            // h" becomes "12?5 h" and "é" becomes "?".
            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        #region Commands

        private void CmdReset_HOUR_CYCLE1_Click(Object sender, EventArgs e)
        {
            // Without a device DataContext the press does nothing and nothing is uploaded.
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 0 (value 1) selects the first hour counter. The value is stored first, and then
            // UploadData receives only the variable's name.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 1;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation

        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_2_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_HOUR_CYCLE2_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 1 (value 2) selects the second hour counter.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 2;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation

        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_3_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_HOUR_CYCLE3_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 2 (value 4) selects the third hour counter.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 4;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation

        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_4_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_HOUR_CYCLE4_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 3 (value 8) selects the fourth hour counter.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 8;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation

        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_5_HOUR_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_HOUR_CYCLE5_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 4 (value 16) selects the fifth hour counter, the last of the hour bits.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 16;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation

        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_1_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_DAY_CYCLE1_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // The day counters continue after the five hour bits, so day cycle n uses bit n+4;
            // here bit 5 gives value 32.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 32;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation
        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_2_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_DAY_CYCLE2_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 6 (value 64) selects the second day counter.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 64;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation
        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_3_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_DAY_CYCLE3_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 7 (value 128) selects the third day counter.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 128;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation
        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_4_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_DAY_CYCLE4_Click(Object sender, EventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 8 (value 256) selects the fourth day counter.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 256;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }

        #region Regex validation
        /// <summary>
        /// Same character filter as D1_METER_1_HOUR_LostFocus.
        /// </summary>
        private void D1_METER_5_DAY_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion


        private void CmdReset_DAY_CYCLE5_Click(Object sender, EventArgs e){
       
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (d == null)
                return;

            // Bit 9 (value 512) selects the fifth day counter; each press writes a single bit,
            // never a combination of bits.
            d.Data["D1_RESET_MAINTENANCE_METER"].Value = 512;

            d.UploadData(LCommType.WRITECONFIG, ResetMaintenanceMeterVar);
        }
        #endregion
    }
}
