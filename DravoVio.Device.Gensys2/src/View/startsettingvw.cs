/*
 * Shows the start settings page and builds its printable table. One combo box handler calls
 * MAJStartSequence on the device. The other shows or hides the controls for 1326 and 1327
 * according to the selected item's value and whether the device is at advanced level. Both
 * handlers read the device from DataContext on each call, not at load time. GetPrintView lists the
 * crank settings group and then the check before start group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for startsettingvw.xaml
    /// </summary>
    public partial class StartSettingVW
    {
        private LDeviceGensys2 dev;

        /// <summary>
        /// This is _group1 followed by _group2 in the same order, so keep the three lists in step
        /// when adding names.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string>
        {
            "V1608",
            "V1134",
            "V1138",
            "V1325",
            "V1326",
            "V1327",
            "V1154",
            "V1155",
            "V1178",
        };

        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        private static readonly List<string> _group1 = new List<string>
        {
            "V1608",
            "V1134",
            "V1138",
            "V1325",
            "V1326",
            "V1327",
        };

        private static readonly List<string> _group2 = new List<string>
        {
            "V1154",
            "V1155",
            "V1178",
        };

        public StartSettingVW()
        {
            InitializeComponent();
        }

        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));

            // The title row has "h" in Display, while the section rows leave Display empty.
            table.Rows.Add(new object[]{d.Lang["Start settings"].Value, "h", "", ""});
            table.Rows.Add(new object[] {d.Lang["Crank settings"].Value, "", "", ""});
            foreach (string s in _group1)
            {
                // Each name in both groups must be in d.Data as an LVarParameter, or v is null and
                // the next line throws.
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] {v.Name, v.Label, v.ValueFormatted, v.Unit.Label});
            }

            table.Rows.Add(new object[] { d.Lang["Check before start"].Value, "", "", "" });
            foreach (string s in _group2)
            {
                LVarParameter v = d.Data[s] as LVarParameter;
                table.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return table;
        }

        private void CAN_SelectionChanged1608(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Ignores events whose sender is not a ComboBox or whose selection is not an LItem,
            // for example when the selection is cleared.
            if (cb == null) return;
            LItem it = cb.SelectedItem as LItem;
            if (it == null) return;
            // The device is read only after both checks pass and is used with no null check, so
            // DataContext must hold an LDeviceGensys2.
            dev = DataContext as LDeviceGensys2;

            dev.MAJStartSequence();
        }

        private void CAN_SelectionChanged1138(object sender, SelectionChangedEventArgs e)
        {
            dev = DataContext as LDeviceGensys2;
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;
            LItem it = cb.SelectedItem as LItem;
            if (it == null) return;

            // Below advanced level, or at value 1, all eight controls for 1326 and 1327 are
            // hidden.
            if (!dev.LevelAdvanced || it.Value == 1)
            {
                gl1326.Visibility = Visibility.Hidden;
                gv1326.Visibility = Visibility.Hidden;
                gu1326.Visibility = Visibility.Hidden;
                gs1326.Visibility = Visibility.Hidden;
                gl1327.Visibility = Visibility.Hidden;
                gv1327.Visibility = Visibility.Hidden;
                gu1327.Visibility = Visibility.Hidden;
                gs1327.Visibility = Visibility.Hidden;
            }
            
            // At advanced level, value 2 shows only the 1326 set and value 3 shows both sets. For
            // example, switching from 3 to 2 hides the 1327 set again.
            if (dev.LevelAdvanced && it.Value == 2)
            {
                gl1326.Visibility = Visibility.Visible;
                gv1326.Visibility = Visibility.Visible;
                gu1326.Visibility = Visibility.Visible;
                gs1326.Visibility = Visibility.Visible;
                gl1327.Visibility = Visibility.Hidden;
                gv1327.Visibility = Visibility.Hidden;
                gu1327.Visibility = Visibility.Hidden;
                gs1327.Visibility = Visibility.Hidden;
            }

            // At advanced level a value other than 1, 2 or 3 matches no branch, so the controls
            // keep their previous visibility.
            if (dev.LevelAdvanced && it.Value == 3)
            {
                gl1326.Visibility = Visibility.Visible;
                gv1326.Visibility = Visibility.Visible;
                gu1326.Visibility = Visibility.Visible;
                gs1326.Visibility = Visibility.Visible;
                gl1327.Visibility = Visibility.Visible;
                gv1327.Visibility = Visibility.Visible;
                gu1327.Visibility = Visibility.Visible;
                gs1327.Visibility = Visibility.Visible;
            }
        }
    }
}
