/*
 * Edits and prints display settings: screen-saver and backlight times, LCD backlight and contrast,
 * and two text entries T0000 and T0001. Both text boxes sanitize their contents on losing focus,
 * turning disallowed characters into '?'. GetPrintView lists every PageVars entry under one
 * localized title row.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for ScreenSaverVW.xaml
    /// </summary>
    public partial class ScreenSaverVW : LViewGensysCompact
    {
        public ScreenSaverVW()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it without affecting later calls.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_TM_ECR_VEILLE",
                    "D1_TM_RETRO_ECL",
                    "D1_LCD_BACKLIGHT_SETUP",
                    "D1_LCD_CONTRAST_SETUP",
                    "T0000",
                    "T0001"
                };
            }
        }

        /// <summary>
        /// Same four-column layout as the other print views: a title row, then number, label,
        /// formatted value and unit label per variable; null device yields null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable tb = new DataTable();
            tb.Columns.Add("Name", Type.GetType("System.String"));
            tb.Columns.Add("Display", Type.GetType("System.String"));
            tb.Columns.Add("Value", Type.GetType("System.String"));
            tb.Columns.Add("Unit", Type.GetType("System.String"));
            tb.Rows.Add(new object[] { d.Lang["Display properties"].Value, "h", "" });
            foreach (string s in PageVars)
            {
                LVarParameter va = d.Data[s] as LVarParameter;
                tb.Rows.Add(new object[] { va.Num, va.Label, va.ValueFormatted, va.Unit.Label });
            }
            return tb;
        }

        private void T0000_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            // Every character outside ASCII letters, digits, space and the listed punctuation
            // becomes '?', e.g. "Café 1" becomes "Caf? 1"; length is unchanged because each
            // character is replaced one for one.
            textBox.Text = Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        /// <summary>
        /// Same character filter as T0000, applied to the second text entry.
        /// </summary>
        private void T0001_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            textBox.Text = Regex.Replace(textBox.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
    }
}
