/*
 * Shows the load dependant start/stop settings of a device and builds a printable table of the
 * same eight variables. When the 1258 selector changes, the 1914 selector is reset to 0 and the
 * device is asked to update its load/unload state. The 1914 selector in turn switches which of the
 * 1254 and 1915 control groups is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Data;

using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour AutoLoadUnloadVW.xaml
    /// </summary>
    public partial class AutoLoadUnloadVW : LViewGensys2
    {
        /// <summary>
        /// These static lists are shared by every instance: PageVars exposes the first, and
        /// GetPrintView walks the second.
        /// </summary>
        static List<string> _pageVars = new List<string> { "V1258", "V1914", "V1256", "V1254", "V1915", "V1257", "V1255", "V1617" };
        static List<string> _group1 = new List<string> { "V1258", "V1914", "V1256", "V1254", "V1915", "V1257", "V1255", "V1617" };

	    public AutoLoadUnloadVW() : base()
        {
            this.InitializeComponent();
        }

        public static List<string> PageVars { get { return _pageVars; } }

        /// <summary>
        /// Get all info
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Returns null without a device; otherwise the table gets two title rows, the first
            // marked "h" in Display, followed by one row per variable.
            if (d == null) return null;
            
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(System.String));
            dt.Columns.Add("Display", typeof(System.String));
            dt.Columns.Add("Value", typeof(System.String));
            dt.Columns.Add("Unit", typeof(System.String));
            dt.Rows.Add(new object[] { d.Lang["Load dependant start/stop"].Value, "h", "", "" });
            dt.Rows.Add(new object[] { d.Lang["Load dependant start/stop"].Value, "", "", "" });

            LVarParameter param;

            foreach (string var in _group1)
            {
                param = d.Data[var] as LVarParameter;
                dt.Rows.Add(new object[] { param.Name, param.Label, param.ValueFormatted, param.Unit.Label });
            }
            return dt;
        }

        private void CAN_SelectionChanged1258(object sender, SelectionChangedEventArgs e)
        {
            // Each change of the 1258 choice puts the 1914 selector back to value 0 before the
            // device updates its load/unload state.
            gv1914.SelectedValue = 0;

            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            dev.MAJLoadUnload();
        }

        private void CAN_SelectionChanged1914(object sender, SelectionChangedEventArgs e)
        {
            // Events without a ComboBox sender or without an LItem selection, such as a cleared
            // selection, are ignored.
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem ListItem = cb.SelectedItem as LItem;
            if (ListItem == null) return;
            switch (ListItem.Value)
            {
                // Value 0 shows the gl, gv, gu and gs controls of 1254 and hides those of 1915;
                // value 1 does the reverse.
                case 0:
                    gl1254.Visibility = Visibility.Visible;
                    gv1254.Visibility = Visibility.Visible;
                    gu1254.Visibility = Visibility.Visible;
                    gs1254.Visibility = Visibility.Visible;

                    gl1915.Visibility = Visibility.Collapsed;
                    gv1915.Visibility = Visibility.Collapsed;
                    gu1915.Visibility = Visibility.Collapsed;
                    gs1915.Visibility = Visibility.Collapsed;
                    break;

                case 1:
                    gl1254.Visibility = Visibility.Collapsed;
                    gv1254.Visibility = Visibility.Collapsed;
                    gu1254.Visibility = Visibility.Collapsed;
                    gs1254.Visibility = Visibility.Collapsed;

                    gl1915.Visibility = Visibility.Visible;
                    gv1915.Visibility = Visibility.Visible;
                    gu1915.Visibility = Visibility.Visible;
                    gs1915.Visibility = Visibility.Visible;
                    break;

                // Any other value leaves the current visibility unchanged.
                default:
                    break;
            }
        }
    }
}
