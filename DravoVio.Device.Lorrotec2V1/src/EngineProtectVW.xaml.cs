/*
 * Shows the engine protection settings for three analog inputs and turns them into print data.
 * Changing any protection combo box makes the device data recompute its output functions. Leaving
 * any of the three min/max text boxes replaces characters outside a fixed ASCII set with "?". The
 * static PageVars and GetPrintView both take their variable names from MAJAIEngineProtect on the
 * device's LDataLorrotec2. PageVars keeps the names that exist in the data, and GetPrintView
 * builds a four-column table with one titled section per input.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;

using Codeplex.Dashboarding;
using DravoVio.Util;
using System.Data;
using System.Printing;
using Microsoft.Win32;


namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class EngineProtectVW : LViewLorrotec2
    {
        public EngineProtectVW()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(EngineProtectVW_Loaded);
        }

        // =====================================================
        void EngineProtectVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
        }

        // =====================================================
        private void CB_Protection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
            LDataLorrotec2 _dta = dev.Data as LDataLorrotec2;
            // Every protection combo box shares this handler, so a change on any of the three
            // inputs recomputes the output functions for all of them. It assumes DataContext is an
            // LDeviceLorrotec2 whose Data is an LDataLorrotec2, because there is no null check.
            _dta.MAJOutputFunctionsProtections();
        }

        // =====================================================
        private void LBL_MIN_MAX1_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
                return;

            // Every character outside ASCII letters, digits, space and the punctuation . ! ? # $ (
            // ) * + - / : ; = [ ] ^ _ becomes "?", one for one, so the length is kept; for example
            // "Tmax 80°C" becomes "Tmax 80?C". The same pattern is repeated in all three handlers,
            // so a change to the allowed set has to be made in each of them.
            txt.Text = Regex.Replace(txt.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        // =====================================================
        private void LBL_MIN_MAX2_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
                return;

            // Same character filter as the first min/max box, applied to the second.
            txt.Text = Regex.Replace(txt.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        // =====================================================
        private void LBL_MIN_MAX3_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
                return;

            // Same character filter again, for the third box.
            txt.Text = Regex.Replace(txt.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }


        // =======================================================
        // =======================================================
        #region PRINT
        // =======================================================
        // =======================================================

        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> lst = new List<string>();

            // A null device gives null rather than an empty list, so callers see two different
            // empty outcomes.
            if (d == null)
                return null;


            LDataLorrotec2 _data = d.Data as LDataLorrotec2;
            // Index 0 is passed here, while the print view asks for 1, 2 and 3 separately; names
            // that the data does not hold are dropped by the check below.
            string[] lstGP = _data.MAJAIEngineProtect(0).ToArray();
            foreach (string s in lstGP)
            {
                if (d.Data[s] != null)
                    lst.Add(s);
            }
        
            return lst;
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null)
                return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Display");
            dt.Columns.Add("Value");
            dt.Columns.Add("Unit");

            // Only this title row carries "h" in the Display column; the per-input title rows
            // below leave it empty.
            dt.Rows.Add(new object[] { d.Lang["Analog inputs protection"].Value, "h", "", "" });

            #region Analog 1 input
            dt.Rows.Add(new object[] { d.Lang["Analog input 1 protection"].Value, "", "", "" });
            // The cast assumes Data is an LDataLorrotec2; the same _data serves all three
            // sections.
            LDataLorrotec2 _data = d.Data as LDataLorrotec2;
            string[] lst1 = _data.MAJAIEngineProtect(1).ToArray();
            foreach (string s in lst1)
            {
                // Only names that resolve to an LVarParameter get a row, holding its number,
                // label, formatted value and unit label; other names are skipped silently. The row
                // reads p.Unit.Label, so each printed parameter needs a unit.
                LVarParameter p = d.Data[s] as LVarParameter;
                if (p != null)
                    dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            #endregion

            #region Analog 2 input
            dt.Rows.Add(new object[] { d.Lang["Analog input 2 protection"].Value, "", "", "" });
            string[] lst2 = _data.MAJAIEngineProtect(2).ToArray();
            foreach (string s in lst2)
            {
                LVarParameter p = d.Data[s] as LVarParameter;
                if (p != null)
                    dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            #endregion

            #region Analog 3 input
            dt.Rows.Add(new object[] { d.Lang["Analog input 3 protection"].Value, "", "", "" });
            string[] lst3 = _data.MAJAIEngineProtect(3).ToArray();
            foreach (string s in lst3)
            {
                LVarParameter p = d.Data[s] as LVarParameter;
                if (p != null)
                    dt.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            #endregion

            return dt;
        }



        #endregion
    }
}
