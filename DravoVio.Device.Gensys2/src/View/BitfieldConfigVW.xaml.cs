/*
 * WPF code-behind for a page of 80 bit-variable parameters, sixteen per register B6525 to B6529.
 * The static helpers walk the same key list and reset to 0 any parameter whose value is not a
 * variable known to the device. They then return the list or build a print table from it. The
 * instance handlers keep each numeric field's companion labels in step with its value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget;
using DravoVio.Device;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for BitfieldConfigVW.xaml
    /// </summary>
    public partial class BitfieldConfigVW : LViewGensys2
    {
        #region Fields
        /// <summary>
        /// Keys into the device's Data collection; their order sets the row order of the print
        /// table.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "B6525.00", "B6525.01", "B6525.02", "B6525.03", "B6525.04", "B6525.05", "B6525.06", "B6525.07",
            "B6525.08", "B6525.09", "B6525.10", "B6525.11", "B6525.12", "B6525.13", "B6525.14", "B6525.15",
            "B6526.00", "B6526.01", "B6526.02", "B6526.03", "B6526.04", "B6526.05", "B6526.06", "B6526.07",
            "B6526.08", "B6526.09", "B6526.10", "B6526.11", "B6526.12", "B6526.13", "B6526.14", "B6526.15",
            "B6527.00", "B6527.01", "B6527.02", "B6527.03", "B6527.04", "B6527.05", "B6527.06", "B6527.07",
            "B6527.08", "B6527.09", "B6527.10", "B6527.11", "B6527.12", "B6527.13", "B6527.14", "B6527.15",
            "B6528.00", "B6528.01", "B6528.02", "B6528.03", "B6528.04", "B6528.05", "B6528.06", "B6528.07",
            "B6528.08", "B6528.09", "B6528.10", "B6528.11", "B6528.12", "B6528.13", "B6528.14", "B6528.15",
            "B6529.00", "B6529.01", "B6529.02", "B6529.03", "B6529.04", "B6529.05", "B6529.06", "B6529.07",
            "B6529.08", "B6529.09", "B6529.10", "B6529.11", "B6529.12", "B6529.13", "B6529.14", "B6529.15"
        };
        #endregion

        #region Constructor
        public BitfieldConfigVW()
        {
            InitializeComponent();            
        }
        #endregion

        #region static method
        /// <summary>
        /// Besides returning the shared key list, this writes to the device's parameters: any value
        /// that IsVarExist rejects becomes 0.
        /// </summary>
        public static List<string> PageVars(LDeviceGensys2 d)
        {
            LVarParameter p;
            //For para
            foreach (var a in _pageVars)
            {
                p = d.Data[a] as LVarParameter;
                if(!d.IsVarExist(p.Value))
                    p.Value = 0;
            }

            return _pageVars;

        }

        /// <summary>
        /// A null device yields null rather than an empty table.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));
            
            // Heading row: the language entry goes in Name, "h" in Display and an empty string in
            // Value, with Unit left unset.
            table.Rows.Add(new object[] { d.Lang["User bitfields config"].Value, "h", ""});

            //For para
            LVarParameter p;
            foreach (var a in _pageVars)
            {
                p = d.Data[a] as LVarParameter;

                // Same reset as in PageVars, so the printed value never shows an unknown variable.
                if (!d.IsVarExist(p.Value))
                    p.Value = 0;

                // One row per key, in _pageVars order.
                table.Rows.Add(new object[] { p.Name, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return table;
        }
        #endregion

        #region event handler
        private void OnNUDValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var d = DataContext as LDeviceGensys2;
            LNumericUpDown nud = sender as LNumericUpDown;
            if (nud == null) return;            

            // Companion labels are found by name: the control name minus its first four characters
            // is the shared suffix, so "NUD_X" maps to "LBL_BIT_X" and "LBL_X".
            Label l = FindName("LBL_BIT_" + nud.Name.Substring(4)) as Label;
            if (l != null)
            {
                l.Content = d.BitfieldConfigHelper(nud.Value);
            }

            Label name = FindName("LBL_" + nud.Name.Substring(4)) as Label;
            if (name != null)
            {
                // A value of 0 greys out the name label; any other value enables it.
                if (nud.Value == 0)
                {
                    name.IsEnabled = false;
                }
                else
                {
                    name.IsEnabled = true;
                }
            }
        }

        private void OnNUDLostFocus(object sender, RoutedEventArgs e)
        {
            var d = DataContext as LDeviceGensys2;
            LNumericUpDown nud = sender as LNumericUpDown;
            if (nud == null) return;

            // On leaving the field, a value the device does not know is replaced by 0, and the bit
            // label is refreshed for that new value.
            if(!d.IsVarExist(nud.Value))
            {
                nud.Value = 0;

                Label l = FindName("LBL_BIT_" + nud.Name.Substring(4)) as Label;
                l.Content = d.BitfieldConfigHelper(nud.Value);
            }
        }
        #endregion
    }
}
