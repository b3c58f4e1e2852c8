using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour ScreenSaverVW.xaml
    /// </summary>
    public partial class ScreenSaverVW : LViewLorrotec2
    {
        // Dictionnary for the print view
        // The dictionnaries are used to put in a table var values

        // List containing the name of the variables
        private static List<string> _pageVars = new List<string>
        {
            {"D1_TM_ECR_VEILLE"},
            {"D1_TM_RETRO_ECL"},
            {"D1_LCD_BACKLIGHT_SETUP"},
            {"D1_LCD_CONTRAST_SETUP"},
            {"T0000"},
            {"T0001"}
        };

        /// <summary>
        /// Builds the display-settings page: screen saver, backlight, contrast and two text lines.
        /// </summary>
        public ScreenSaverVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// fill the page values
        /// </summary>
        /// <param name="dev"></param>
        public static List<string> PageVars(LDeviceLorrotec2 dev)
        {
            // For a null device the method returns null, not this empty list.
            List<string> pageVarsdict = new List<string>();

            if (dev == null)
                return null;

            // For each key, add values
            foreach (string s in _pageVars)
            {
                // Keeps only names present on the device, preserving _pageVars order.
                if (dev.Data[s] != null)
                    pageVarsdict.Add(s);
            }

            return pageVarsdict;
        }

        /// <summary>
        /// fill the datatable values
        /// </summary>
        /// <param name="dev">device to get the information</param>
        /// <returns>Information filled in a datatable</returns>
        public static DataTable GetPrintView(LDeviceLorrotec2 dev)
        {
            LVarParameter tmpVar;

            if (dev == null)
                return null;

            // Create a new data table
            DataTable dt = new DataTable();

            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Add specific text
            dt.Rows.Add(new object[] { dev.Lang["Display properties"].Value, "h", "" });

            // For each var get Parameter
            foreach (string var in _pageVars)
            {
                tmpVar = dev.Data[var] as LVarParameter;

                if (tmpVar != null)
                {
                    // Each parameter yields a four-string row. Absent names add nothing after the
                    // single heading row.
                    dt.Rows.Add(new object[] { tmpVar.Num, tmpVar.Label, tmpVar.ValueFormatted, tmpVar.Unit.Label });
                }
            }

            return dt;
        }

        #region Events
        /// <summary>
        /// When the lost focus Lang1, the string is validate
        /// </summary>
        /// <param name="sender">Lang1</param>
        /// <param name="e">Not used</param>
        private void T0000_LostFocus(object sender, RoutedEventArgs e)
        {
            // Get the text box
            TextBox txtBx = sender as TextBox;

            if (txtBx == null)
                return;

            // Every character outside the allowed set becomes "?", so the length is unchanged. For
            // example "Café 1" becomes "Caf? 1". Letters are ASCII only, and the only whitespace
            // kept is a plain space.
            txtBx.Text = Regex.Replace(txtBx.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        /// <summary>
        /// When the lost focus Lang2, the string is validate
        /// </summary>
        /// <param name="sender">Lang2</param>
        /// <param name="e">Not used</param>
        private void T0001_LostFocus(object sender, RoutedEventArgs e)
        {
            // Get the text box
            TextBox txtBx = sender as TextBox;

            if (txtBx == null)
                return;

            // Same filter as the first text line: any character not in the set is replaced
            // one-for-one by "?".
            txtBx.Text = Regex.Replace(txtBx.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }
        #endregion
    }
}
