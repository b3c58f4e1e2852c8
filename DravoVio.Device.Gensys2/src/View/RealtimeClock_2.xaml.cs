/*
 * Code-behind for a date/time page that lists the device variables it shows and handles three
 * kinds of input. ResetVar sends the clicked button's Tag string through DownloadHTTPData and
 * shows a wait cursor during the call. ChangeDateFormat swaps the grid columns of the day and
 * month inputs. The two accuracy handlers map the selected item value to a maximum for their
 * numeric input, using 4294967295 divided by 1, 10, 100 or 1000.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DravoVio;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    public partial class DateTimeVW : LViewGensys2
    {
        /// <summary>
        /// The static list is exposed through PageVars.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "V1516", "D0067", "D0068", "D0069", "D0070", "D0071", "V0025",
            "V0125", "V0061", "V0063", "V0065", "V0891", "V0027",
            "A2657", "A2659", "L2657", "L2659", "U2657", "U2659", "V2657", "V2659" };

        // Interface propreties of page
        public static List<string> PageVars { get { return _pageVars; } }

        // Interface functions of page
        public DateTimeVW()
        {
            InitializeComponent();
        }
        private void ResetVar(object sender, RoutedEventArgs e)
        {
            var d = this.DataContext as LDeviceGensys2;
            if (d == null) return;
            // The button's Tag must hold a string, and when it is null or empty nothing is sent.
            var s = (string)(sender as Button).Tag;
            if (String.IsNullOrEmpty(s)) return;
            // The wait cursor is set back to the arrow right after the call returns, so it covers
            // only this one request.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            d.DownloadHTTPData(s);
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        private void ChangeDateFormat(object sender, SelectionChangedEventArgs e)
        {
            var cur = (sender as ComboBox).SelectedItem as LItem;
            if (cur == null) return;
            // Value 0 puts day in column 1 and month in column 3, and value 1 swaps them; any
            // other value leaves both columns as they are.
            switch(cur.Value)
            {
                case 0:
                    Grid.SetColumn(InputDay, 1);
                    Grid.SetColumn(InputMonth, 3);
                    break;
                case 1:
                    Grid.SetColumn(InputDay, 3);
                    Grid.SetColumn(InputMonth, 1);
                    break;
            }
        }
        private void V2657_AccuracyValueChanged(object sender, SelectionChangedEventArgs e)
        {
            var cur = (sender as ComboBox).SelectedItem as LItem;
            if (cur == null) return;
            switch (cur.Value)
            {
                case 0:
                    // 4294967295 is the largest 32-bit unsigned value, so the input can reach the
                    // full unsigned range.
                    V2657_LNumericUpDown.Maximum = 4294967295;
                    break;
                case 16384:
                    // For example, selecting 16384 gives a maximum of 429496729.5, and 32768 and
                    // 49152 divide by 100 and 1000.
                    V2657_LNumericUpDown.Maximum = 4294967295.0/10;
                    break;
                case 32768:
                    V2657_LNumericUpDown.Maximum = 4294967295.0/100;
                    break;
                case 49152:
                    V2657_LNumericUpDown.Maximum = 4294967295.0/1000;
                    break;
                // Any value not listed falls back to the same full-range limit as 0.
                default:
                    V2657_LNumericUpDown.Maximum = 4294967295;
                    break;
            }
        }
        /// <summary>
        /// Same mapping as V2657_AccuracyValueChanged, applied to the V2659 input instead.
        /// </summary>
        private void V2659_AccuracyValueChanged(object sender, SelectionChangedEventArgs e)
        {
            var cur = (sender as ComboBox).SelectedItem as LItem;
            if (cur == null) return;
            switch (cur.Value)
            {
                case 0:
                    V2659_LNumericUpDown.Maximum = 4294967295;
                    break;
                case 16384:
                    V2659_LNumericUpDown.Maximum = 4294967295.0 / 10;
                    break;
                case 32768:
                    V2659_LNumericUpDown.Maximum = 4294967295.0 / 100;
                    break;
                case 49152:
                    V2659_LNumericUpDown.Maximum = 4294967295.0 / 1000;
                    break;
                default:
                    V2659_LNumericUpDown.Maximum = 4294967295;
                    break;
            }
        }
    }
}
