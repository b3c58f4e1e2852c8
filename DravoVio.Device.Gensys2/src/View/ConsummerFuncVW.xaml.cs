/*
 * Code-behind for a Gensys2 device view of consumer-function settings: it shows or hides on-screen
 * elements from device variable values and builds a printable table of the same settings. On load
 * it takes the device from the DataContext and sets gconsumer's visibility from V1258. Three
 * combo-box selection handlers each toggle the four elements (gl, gv, gu, gs) of dependent
 * variables from the selected item's value. The static PageVars list names every variable key the
 * view reads, while GetPrintView prints only the _page1 and _page2 subsets under localized
 * headings.
 */
using DravoVio.Device;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for ConsummerFuncVW.xaml
    /// </summary>
    public partial class ConsummerFuncVW : LViewGensys2
    {
        /// <summary>
        /// Device shown by this view; it stays null until the Loaded handler has cast the
        /// DataContext, so code running before load cannot use it.
        /// </summary>
        private LDeviceGensys2 dev = null;

        public ConsummerFuncVW()
        {
            InitializeComponent();
            // The device is read in Loaded rather than here, so a DataContext assigned after
            // construction is still seen.
            this.Loaded += ConsummerFuncVW_Loaded;
        }

        private void ConsummerFuncVW_Loaded(object sender, RoutedEventArgs e)
        {
            // By load time the DataContext must be an LDeviceGensys2 whose Data holds V1258; any
            // other DataContext gives null here and the next line then dereferences it.
            dev = this.DataContext as LDeviceGensys2;

            // Convert.ToInt32 converts whatever boxed type Value holds; a null Value converts to 0
            // and so collapses gconsumer.
            int _v1258 = Convert.ToInt32(dev.Data["V1258"].Value);
            // Values 1, 2 and 3 all show gconsumer and 0 collapses it, so V1258 = 2 gives Visible.
            switch (_v1258)
            {
                // Any value outside 0–3 leaves gconsumer at the visibility it already had.
                default:
                    break;
                case 0:
                    gconsumer.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 1:
                    gconsumer.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 2:
                    gconsumer.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 3:
                    gconsumer.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// List var of View
        /// </summary>
        public static List<string> PageVars
        {
            // A new list is built on each read, so a caller may change the result without
            // affecting later reads. It holds the _page1 and _page2 keys plus V1258, which
            // GetPrintView does not print.
            get
            {
                List<string> _tmp = new List<string>()
                {
                    "V1913","V1911","V1912",
                    "V4121","V4122","V4123","V4124","V4125","V4126","V4127","V4128",
                    "V1905","V1903","V1904","V1908","V1906","V1907",
                    "V1909","V1910","V1258",
                };
                return _tmp;
            }
        }


        /// <summary>
        /// Printed under the "Heavy consumer control" heading; these are the variables whose
        /// elements CAN_SelectionChanged1913 shows or hides.
        /// </summary>
        private static List<string> _page1
        {
            get
            {
                List<string> _tmp = new List<string>()
                {
                    "V1913","V1911","V1912",
                    "V4121","V4122","V4123","V4124","V4125","V4126","V4127","V4128"
                };
                return _tmp;
            }
        }


        /// <summary>
        /// Printed under the "Non-essential consumer trip" heading; the 1905 and 1908 handlers
        /// toggle V1903/V1904 and V1906/V1907 from this set.
        /// </summary>
        private static List<string> _page2
        {
            get
            {
                List<string> _tmp = new List<string>()
                {
                    "V1905","V1903","V1904","V1908","V1906","V1907",
                    "V1909","V1910",
                };
                return _tmp;
            }
        }


        /// <summary>
        /// GetPrintView
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // A null device gives null rather than an empty table, so callers must check for null.
            if (d == null) return null;

            DataTable _data = new DataTable();
            // All four columns hold strings; each parameter row fills every column, while heading
            // rows supply only three values.
            _data.Columns.Add("Name", System.Type.GetType("System.String"));
            _data.Columns.Add("Display", System.Type.GetType("System.String"));
            _data.Columns.Add("Value", System.Type.GetType("System.String"));
            _data.Columns.Add("Unit", System.Type.GetType("System.String"));
            // With three values, Rows.Add fills Name, Display and Value and leaves Unit as DBNull.
            // The top heading carries "h" in Display while the two sub-headings below carry an
            // empty string, which tells the two heading levels apart.
            _data.Rows.Add(d.Lang["Consumer functions"].Value, "h", "");
            _data.Rows.Add(d.Lang["Heavy consumer control"].Value, "", "");
            foreach (string item in _page1)
            {
                // Every key in _page1 must map to an LVarParameter, because a failed cast gives
                // null and the next line then dereferences it.
                LVarParameter p = d.Data[item] as LVarParameter;
                // Each parameter row holds the parameter's name, label, formatted value and unit
                // label, in that column order.
                _data.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            _data.Rows.Add(d.Lang["Non-essential consumer trip"].Value, "", "");
            foreach (string item in _page2)
            {
                LVarParameter p = d.Data[item] as LVarParameter;
                _data.Rows.Add(p.Name, p.Label, p.ValueFormatted, p.Unit.Label);
            }
            // For an existing device the table has 22 rows: 2 headings, 11 from _page1, 1
            // sub-heading and 8 from _page2.
            return _data;
        }

        /// <summary>
        /// CAN_SelectionChanged1913
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CAN_SelectionChanged1913(object sender, SelectionChangedEventArgs e)
        {
            ComboBox Cbx = sender as ComboBox;
            // The handler returns without change if the sender is not a ComboBox or the selected
            // item is not an LItem, such as when the selection is cleared.
            if (Cbx == null) return;
            LItem _item = Cbx.SelectedItem as LItem;
            if (_item == null) return;
            // Each variable owns four elements (gl, gv, gu, gs). Within values 0–3,
            // V4121/V4123/V4125 follow V1911, V4122/V4124/V4126 follow V1912, V4127 (with gm4127)
            // shows for any non-zero value, and V4128 stays visible.
            switch (_item.Value)
            {
                // Values other than 0–3 leave every element at its current visibility.
                default:
                    break;
                // Value 0 hides V1911, V1912 and V4121 to V4127, including gm4127.
                case 0:
                    gl1911.Visibility = Visibility.Collapsed;
                    gv1911.Visibility = Visibility.Collapsed;
                    gu1911.Visibility = Visibility.Collapsed;
                    gs1911.Visibility = Visibility.Collapsed;
                    gl1912.Visibility = Visibility.Collapsed;
                    gv1912.Visibility = Visibility.Collapsed;
                    gu1912.Visibility = Visibility.Collapsed;
                    gs1912.Visibility = Visibility.Collapsed;

                    gl4121.Visibility = Visibility.Collapsed;
                    gv4121.Visibility = Visibility.Collapsed;
                    gu4121.Visibility = Visibility.Collapsed;
                    gs4121.Visibility = Visibility.Collapsed;
                    gl4122.Visibility = Visibility.Collapsed;
                    gv4122.Visibility = Visibility.Collapsed;
                    gu4122.Visibility = Visibility.Collapsed;
                    gs4122.Visibility = Visibility.Collapsed;
                    gl4123.Visibility = Visibility.Collapsed;
                    gv4123.Visibility = Visibility.Collapsed;
                    gu4123.Visibility = Visibility.Collapsed;
                    gs4123.Visibility = Visibility.Collapsed;
                    gl4124.Visibility = Visibility.Collapsed;
                    gv4124.Visibility = Visibility.Collapsed;
                    gu4124.Visibility = Visibility.Collapsed;
                    gs4124.Visibility = Visibility.Collapsed;
                    gl4125.Visibility = Visibility.Collapsed;
                    gv4125.Visibility = Visibility.Collapsed;
                    gu4125.Visibility = Visibility.Collapsed;
                    gs4125.Visibility = Visibility.Collapsed;
                    gl4126.Visibility = Visibility.Collapsed;
                    gv4126.Visibility = Visibility.Collapsed;
                    gu4126.Visibility = Visibility.Collapsed;
                    gs4126.Visibility = Visibility.Collapsed;
                    gl4127.Visibility = Visibility.Collapsed;
                    gv4127.Visibility = Visibility.Collapsed;
                    gu4127.Visibility = Visibility.Collapsed;
                    gs4127.Visibility = Visibility.Collapsed;
                    gm4127.Visibility = Visibility.Collapsed;
                    // V4128 is the one variable left visible in case 0, and every case from 0 to 3
                    // sets it Visible.
                    gl4128.Visibility = Visibility.Visible;
                    gv4128.Visibility = Visibility.Visible;
                    gu4128.Visibility = Visibility.Visible;
                    gs4128.Visibility = Visibility.Visible;
                    break;
                case 1:
                    // Value 1 shows the V1911 branch (V1911, V4121, V4123, V4125) plus V4127 and
                    // V4128, and hides V1912, V4122, V4124 and V4126.
                    gl1911.Visibility = Visibility.Visible;
                    gv1911.Visibility = Visibility.Visible;
                    gu1911.Visibility = Visibility.Visible;
                    gs1911.Visibility = Visibility.Visible;
                    gl1912.Visibility = Visibility.Collapsed;
                    gv1912.Visibility = Visibility.Collapsed;
                    gu1912.Visibility = Visibility.Collapsed;
                    gs1912.Visibility = Visibility.Collapsed;

                    gl4121.Visibility = Visibility.Visible;
                    gv4121.Visibility = Visibility.Visible;
                    gu4121.Visibility = Visibility.Visible;
                    gs4121.Visibility = Visibility.Visible;
                    gl4122.Visibility = Visibility.Collapsed;
                    gv4122.Visibility = Visibility.Collapsed;
                    gu4122.Visibility = Visibility.Collapsed;
                    gs4122.Visibility = Visibility.Collapsed;
                    gl4123.Visibility = Visibility.Visible;
                    gv4123.Visibility = Visibility.Visible;
                    gu4123.Visibility = Visibility.Visible;
                    gs4123.Visibility = Visibility.Visible;
                    gl4124.Visibility = Visibility.Collapsed;
                    gv4124.Visibility = Visibility.Collapsed;
                    gu4124.Visibility = Visibility.Collapsed;
                    gs4124.Visibility = Visibility.Collapsed;
                    gl4125.Visibility = Visibility.Visible;
                    gv4125.Visibility = Visibility.Visible;
                    gu4125.Visibility = Visibility.Visible;
                    gs4125.Visibility = Visibility.Visible;
                    gl4126.Visibility = Visibility.Collapsed;
                    gv4126.Visibility = Visibility.Collapsed;
                    gu4126.Visibility = Visibility.Collapsed;
                    gs4126.Visibility = Visibility.Collapsed;
                    gl4127.Visibility = Visibility.Visible;
                    gv4127.Visibility = Visibility.Visible;
                    gu4127.Visibility = Visibility.Visible;
                    gs4127.Visibility = Visibility.Visible;
                    gm4127.Visibility = Visibility.Visible;
                    gl4128.Visibility = Visibility.Visible;
                    gv4128.Visibility = Visibility.Visible;
                    gu4128.Visibility = Visibility.Visible;
                    gs4128.Visibility = Visibility.Visible;
                    break;
                case 2:
                    // Value 2 mirrors case 1: it shows V1912, V4122, V4124 and V4126 plus V4127
                    // and V4128, and hides V1911, V4121, V4123 and V4125.
                    gl1911.Visibility = Visibility.Collapsed;
                    gv1911.Visibility = Visibility.Collapsed;
                    gu1911.Visibility = Visibility.Collapsed;
                    gs1911.Visibility = Visibility.Collapsed;
                    gl1912.Visibility = Visibility.Visible;
                    gv1912.Visibility = Visibility.Visible;
                    gu1912.Visibility = Visibility.Visible;
                    gs1912.Visibility = Visibility.Visible;

                    gl4121.Visibility = Visibility.Collapsed;
                    gv4121.Visibility = Visibility.Collapsed;
                    gu4121.Visibility = Visibility.Collapsed;
                    gs4121.Visibility = Visibility.Collapsed;
                    gl4122.Visibility = Visibility.Visible;
                    gv4122.Visibility = Visibility.Visible;
                    gu4122.Visibility = Visibility.Visible;
                    gs4122.Visibility = Visibility.Visible;
                    gl4123.Visibility = Visibility.Collapsed;
                    gv4123.Visibility = Visibility.Collapsed;
                    gu4123.Visibility = Visibility.Collapsed;
                    gs4123.Visibility = Visibility.Collapsed;
                    gl4124.Visibility = Visibility.Visible;
                    gv4124.Visibility = Visibility.Visible;
                    gu4124.Visibility = Visibility.Visible;
                    gs4124.Visibility = Visibility.Visible;
                    gl4125.Visibility = Visibility.Collapsed;
                    gv4125.Visibility = Visibility.Collapsed;
                    gu4125.Visibility = Visibility.Collapsed;
                    gs4125.Visibility = Visibility.Collapsed;
                    gl4126.Visibility = Visibility.Visible;
                    gv4126.Visibility = Visibility.Visible;
                    gu4126.Visibility = Visibility.Visible;
                    gs4126.Visibility = Visibility.Visible;
                    gl4127.Visibility = Visibility.Visible;
                    gv4127.Visibility = Visibility.Visible;
                    gu4127.Visibility = Visibility.Visible;
                    gs4127.Visibility = Visibility.Visible;
                    gm4127.Visibility = Visibility.Visible;
                    gl4128.Visibility = Visibility.Visible;
                    gv4128.Visibility = Visibility.Visible;
                    gu4128.Visibility = Visibility.Visible;
                    gs4128.Visibility = Visibility.Visible;
                    break;
                case 3:
                    // Value 3 shows both branches, so every element this handler touches becomes
                    // Visible.
                    gl1911.Visibility = Visibility.Visible;
                    gv1911.Visibility = Visibility.Visible;
                    gu1911.Visibility = Visibility.Visible;
                    gs1911.Visibility = Visibility.Visible;
                    gl1912.Visibility = Visibility.Visible;
                    gv1912.Visibility = Visibility.Visible;
                    gu1912.Visibility = Visibility.Visible;
                    gs1912.Visibility = Visibility.Visible;

                    gl4121.Visibility = Visibility.Visible;
                    gv4121.Visibility = Visibility.Visible;
                    gu4121.Visibility = Visibility.Visible;
                    gs4121.Visibility = Visibility.Visible;
                    gl4122.Visibility = Visibility.Visible;
                    gv4122.Visibility = Visibility.Visible;
                    gu4122.Visibility = Visibility.Visible;
                    gs4122.Visibility = Visibility.Visible;
                    gl4123.Visibility = Visibility.Visible;
                    gv4123.Visibility = Visibility.Visible;
                    gu4123.Visibility = Visibility.Visible;
                    gs4123.Visibility = Visibility.Visible;
                    gl4124.Visibility = Visibility.Visible;
                    gv4124.Visibility = Visibility.Visible;
                    gu4124.Visibility = Visibility.Visible;
                    gs4124.Visibility = Visibility.Visible;
                    gl4125.Visibility = Visibility.Visible;
                    gv4125.Visibility = Visibility.Visible;
                    gu4125.Visibility = Visibility.Visible;
                    gs4125.Visibility = Visibility.Visible;
                    gl4126.Visibility = Visibility.Visible;
                    gv4126.Visibility = Visibility.Visible;
                    gu4126.Visibility = Visibility.Visible;
                    gs4126.Visibility = Visibility.Visible;
                    gl4127.Visibility = Visibility.Visible;
                    gv4127.Visibility = Visibility.Visible;
                    gu4127.Visibility = Visibility.Visible;
                    gs4127.Visibility = Visibility.Visible;
                    gm4127.Visibility = Visibility.Visible;
                    gl4128.Visibility = Visibility.Visible;
                    gv4128.Visibility = Visibility.Visible;
                    gu4128.Visibility = Visibility.Visible;
                    gs4128.Visibility = Visibility.Visible;
                    break;
            }
        }

        #region Consummer

        /// <summary>
        /// CAN_SelectionChanged1905
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CAN_SelectionChanged1905(object sender, SelectionChangedEventArgs e)
        {
            ComboBox Cbx = sender as ComboBox;
            // This handler returns early under the same guards as the 1913 handler, when the
            // sender is not a ComboBox or the selection is not an LItem.
            if (Cbx == null) return;
            LItem _item = Cbx.SelectedItem as LItem;
            if (_item == null) return;
            // Only 0 and 6 are handled. Any other value, such as 3, leaves V1903 and V1904 as the
            // previous selection set them, so their state after such a value depends on earlier
            // choices. Loaded does not set them; only this handler changes them.
            switch (_item.Value)
            {
                case 0:
                    // Value 0 collapses all four elements of both V1903 and V1904.
                    gl1903.Visibility = Visibility.Collapsed;
                    gv1903.Visibility = Visibility.Collapsed;
                    gu1903.Visibility = Visibility.Collapsed;
                    gs1903.Visibility = Visibility.Collapsed;
                    gl1904.Visibility = Visibility.Collapsed;
                    gv1904.Visibility = Visibility.Collapsed;
                    gu1904.Visibility = Visibility.Collapsed;
                    gs1904.Visibility = Visibility.Collapsed;
                    break;
                case 6:
                    // Value 6 makes both V1903 and V1904 visible again.
                    gl1903.Visibility = Visibility.Visible;
                    gv1903.Visibility = Visibility.Visible;
                    gu1903.Visibility = Visibility.Visible;
                    gs1903.Visibility = Visibility.Visible;
                    gl1904.Visibility = Visibility.Visible;
                    gv1904.Visibility = Visibility.Visible;
                    gu1904.Visibility = Visibility.Visible;
                    gs1904.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// CAN_SelectionChanged1908
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CAN_SelectionChanged1908(object sender, SelectionChangedEventArgs e)
        {
            ComboBox Cbx = sender as ComboBox;
            if (Cbx == null) return;
            LItem _item = Cbx.SelectedItem as LItem;
            if (_item == null) return;
            // This works like the V1905 handler but for V1906 and V1907. Value 0 hides them, 6
            // shows them, and every other value keeps their previous visibility.
            switch (_item.Value)
            {
                case 0:
                    gl1906.Visibility = Visibility.Collapsed;
                    gv1906.Visibility = Visibility.Collapsed;
                    gu1906.Visibility = Visibility.Collapsed;
                    gs1906.Visibility = Visibility.Collapsed;
                    gl1907.Visibility = Visibility.Collapsed;
                    gv1907.Visibility = Visibility.Collapsed;
                    gu1907.Visibility = Visibility.Collapsed;
                    gs1907.Visibility = Visibility.Collapsed;
                    break;
                case 6:
                    gl1906.Visibility = Visibility.Visible;
                    gv1906.Visibility = Visibility.Visible;
                    gu1906.Visibility = Visibility.Visible;
                    gs1906.Visibility = Visibility.Visible;
                    gl1907.Visibility = Visibility.Visible;
                    gv1907.Visibility = Visibility.Visible;
                    gu1907.Visibility = Visibility.Visible;
                    gs1907.Visibility = Visibility.Visible;
                    break;
            }
        }

        #endregion

    }
}
