/*
 * WPF code-behind for a page of 20 virtual-input rows bound to a Gensys2 device taken from the
 * DataContext. When the page loads, it disables the controls of the first N rows, where N is the
 * device's count of CANopen inputs set, capped at 20. Below advanced level, it also disables any
 * function combo already set to 2850. DropDownOpened must run before DropDownClosed, because the
 * two share CBCurrentValue to revert a pick of -1. The label box's LostFocus rebuilds an empty
 * label in device data, and the static variable lists feed PageVars and the DataTable built by
 * GetPrintView.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Logique d'interaction pour VI1to20VW.xaml
    /// </summary>
    public partial class VI1to20VW : LViewGensys2
    {
        /// <summary>
        /// Device read from the DataContext; it is fetched again in Loaded, DropDownClosed and
        /// LostFocus rather than cached once.
        /// </summary>
        private LDeviceGensys2 dev;
        /// <summary>
        /// Value of a function combo when its drop-down opened. It is one field for all rows, so it
        /// only holds the right value while opens and closes alternate on a single combo; it starts
        /// at 0.
        /// </summary>
        private int CBCurrentValue;

        // Declare 20 Previous Selection Changed value
        private int FCT_IO1_oldValue = 0;
        /// <summary>
        /// Like FCT_IO1_oldValue, each of these holds the last non-null SelectedValue of the FCT_IO
        /// combo with the same number. Starting at 0 means a null before any real selection reverts
        /// that combo to 0.
        /// </summary>
        private int FCT_IO2_oldValue = 0;
        private int FCT_IO3_oldValue = 0;
        private int FCT_IO4_oldValue = 0;
        private int FCT_IO5_oldValue = 0;
        private int FCT_IO6_oldValue = 0;
        private int FCT_IO7_oldValue = 0;
        private int FCT_IO8_oldValue = 0;
        private int FCT_IO9_oldValue = 0;
        private int FCT_IO10_oldValue = 0;
        private int FCT_IO11_oldValue = 0;
        private int FCT_IO12_oldValue = 0;
        private int FCT_IO13_oldValue = 0;
        private int FCT_IO14_oldValue = 0;
        private int FCT_IO15_oldValue = 0;
        private int FCT_IO16_oldValue = 0;
        private int FCT_IO17_oldValue = 0;
        private int FCT_IO18_oldValue = 0;
        private int FCT_IO19_oldValue = 0;
        private int FCT_IO20_oldValue = 0;

        /// <summary>
        /// 100 names, five per row for rows 1 to 20: an L entry, then four V entries. The fourth V
        /// entry of each row is the one LostFocus reads, e.g. row 1 uses V1328 and row 11 uses
        /// V1368. The print list below reuses the first four entries of each row with a V in place
        /// of the L.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "L2283", "V1348", "V1358", "V1328", "V1338",
                                                                     "L2284", "V1349", "V1359", "V1329", "V1339",
                                                                     "L2285", "V1350", "V1360", "V1330", "V1340",
                                                                     "L2286", "V1351", "V1361", "V1331", "V1341",
                                                                     "L2287", "V1352", "V1362", "V1332", "V1342",
                                                                     "L2288", "V1353", "V1363", "V1333", "V1343",
                                                                     "L2289", "V1354", "V1364", "V1334", "V1344",
                                                                     "L2290", "V1355", "V1365", "V1335", "V1345",
                                                                     "L2291", "V1356", "V1366", "V1336", "V1346",
                                                                     "L2292", "V1357", "V1367", "V1337", "V1347",
                                                                     "L2293", "V1388", "V1398", "V1368", "V1378",
                                                                     "L2294", "V1389", "V1399", "V1369", "V1379",
                                                                     "L2295", "V1390", "V1400", "V1370", "V1380",
                                                                     "L2296", "V1391", "V1401", "V1371", "V1381",
                                                                     "L2297", "V1392", "V1402", "V1372", "V1382",
                                                                     "L2298", "V1393", "V1403", "V1373", "V1383",
                                                                     "L2299", "V1394", "V1404", "V1374", "V1384",
                                                                     "L2300", "V1395", "V1405", "V1375", "V1385",
                                                                     "L2301", "V1396", "V1406", "V1376", "V1386",
                                                                     "L2302", "V1397", "V1407", "V1377", "V1387"};
        /// <summary>
        /// 80 names, four per row in row order; GetPrintView reads entries 4*i to 4*i+3 for row
        /// i+1, so any row with more or fewer than four entries shifts every later row.
        /// </summary>
        private static List<string> _printVars = new List<string>() { "V2283", "V1348", "V1358", "V1328",
                                                                     "V2284", "V1349", "V1359", "V1329",
                                                                     "V2285", "V1350", "V1360", "V1330",
                                                                     "V2286", "V1351", "V1361", "V1331",
                                                                     "V2287", "V1352", "V1362", "V1332",
                                                                     "V2288", "V1353", "V1363", "V1333",
                                                                     "V2289", "V1354", "V1364", "V1334",
                                                                     "V2290", "V1355", "V1365", "V1335",
                                                                     "V2291", "V1356", "V1366", "V1336",
                                                                     "V2292", "V1357", "V1367", "V1337",
                                                                     "V2293", "V1388", "V1398", "V1368",
                                                                     "V2294", "V1389", "V1399", "V1369",
                                                                     "V2295", "V1390", "V1400", "V1370",
                                                                     "V2296", "V1391", "V1401", "V1371",
                                                                     "V2297", "V1392", "V1402", "V1372",
                                                                     "V2298", "V1393", "V1403", "V1373",
                                                                     "V2299", "V1394", "V1404", "V1374",
                                                                     "V2300", "V1395", "V1405", "V1375",
                                                                     "V2301", "V1396", "V1406", "V1376",
                                                                     "V2302", "V1397", "V1407", "V1377"};

        /// <summary>
        /// The rest of setup waits for Loaded, where the DataContext is read.
        /// </summary>
        public VI1to20VW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(VI1to20VW_Loaded);
        }

        /// <summary>
        /// Disables the rows already taken by CANopen inputs and applies the advanced-level
        /// restriction on function 2850.
        /// </summary>
        void VI1to20VW_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything below dereferences dev, so the DataContext must be an LDeviceGensys2 by
            // the time the view loads.
            dev = DataContext as LDeviceGensys2;
            TextBox txtBox;
            ComboBox cbBox;
            Control c1;
            Control c2;
            ComboBox cbPOLA;
            ComboBox cbFunc;
            // Capped at 20 because the page only has rows 1 to 20; a count of 0 leaves every row
            // editable and hides lblNoIO.
            int noIO = dev.getCurrentNumberOfCANopenInputSet();

            if (noIO > 20)
                noIO = 20;
            if (noIO != 0)
            {
                lblNoIO.Visibility = System.Windows.Visibility.Visible;

                // Rows 1 to noIO are disabled and the rest stay editable, e.g. noIO = 3 locks rows
                // 1, 2 and 3 only. Each row needs controls named LBLM_IO, CT_IO, TM_IO, TMU_IO,
                // POLA_IO and FCT_IO plus its number, or the cast yields null and the next lines
                // throw.
                for (int i = 1; i <= noIO; i++)
                {
                    txtBox = this.FindName(("LBLM_IO" + i)) as TextBox;
                    cbBox = this.FindName(("CT_IO" + i)) as ComboBox;
                    c1 = this.FindName(("TM_IO" + i)) as Control;
                    c2 = this.FindName(("TMU_IO" + i)) as Control;
                    cbPOLA = this.FindName(("POLA_IO" + i)) as ComboBox;
                    cbFunc = this.FindName(("FCT_IO" + i)) as ComboBox;

                    txtBox.IsEnabled = false;
                    cbBox.IsEnabled = false;
                    c1.IsEnabled = false;
                    c2.IsEnabled = false;
                    cbPOLA.IsEnabled = false;
                    cbFunc.IsEnabled = false;
                }
            }
            else
                lblNoIO.Visibility = System.Windows.Visibility.Collapsed;

            (dev.Data as LDataGensys2).Constant.GetOptions();
            List<LItem> optionReqLT = new List<LItem>();
            List<LItem> optionReq = new List<LItem>();


            // Below advanced level, function 2850 is passed with false to IsFunctionEnable for
            // both option lists. Then every function combo from 1 to 20, not only the first noIO,
            // that already holds 2850 is disabled.
            if (!dev.LevelAdvanced)
            {
                (dev.Data as LDataGensys2).Constant.IsFunctionEnable("FunctionRequestLT", "2850", false);
                (dev.Data as LDataGensys2).Constant.IsFunctionEnable("FunctionRequest", "2850", false);


                for (int i = 1; i <= 20; i++)
                {
                    cbFunc = this.FindName(("FCT_IO" + i)) as ComboBox;
                    // Convert.ToInt32 turns a null SelectedValue into 0, so an empty combo never
                    // matches 2850.
                    if (Convert.ToInt32(cbFunc.SelectedValue) == 2850)
                    {
                        cbFunc.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Records the selected item's value so DropDownClosed can tell whether the choice changed;
        /// it returns early and leaves the old value in place when no LItem is selected.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem csValue = cb.SelectedItem as LItem;
            if (csValue == null) return;

            CBCurrentValue = csValue.Value;
        }

        /// <summary>
        /// Acts only when the selection after closing differs from the value stored on opening. A
        /// pick of -1 is undone by restoring the stored value.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = DataContext as LDeviceGensys2;
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem csValue = cb.SelectedItem as LItem;
            if (csValue == null)
                return;

            // Closing without a new pick, or picking the same item, ends here.
            if (CBCurrentValue == csValue.Value)
                return;

            if (csValue.Value == -1)
            {
                // Setting SelectedValue changes the selection again, so that combo's
                // SelectionChanged handler also runs and stores the restored value.
                cb.SelectedValue = CBCurrentValue;
                return;
            }

            // "FCT_IO" is six characters, so Substring(6) of "FCT_IO12" gives "12".
            // Convert.ToInt16 throws if the rest of the name is not a number; ioNoStr is padded to
            // two digits, e.g. 7 becomes "07".
            int ioNo = Convert.ToInt16(cb.Name.Substring(6));
            string ioNoStr = Convert.ToString(ioNo);
            if (ioNo < 10)
                ioNoStr = "0" + ioNo;

        }

        /// <summary>
        /// When the label box is left empty, the row's label variable in device data is set to a
        /// default label. Any other text is rewritten to a limited character set.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensys2;
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            // For non-empty text, each character outside letters, digits, space and . ! ? # $ ( )
            // * + - / : ; = [ ] ^ _ becomes '?', e.g. "Pompe é" becomes "Pompe ?".
            if (txtBox.Text.Length == 0)
            {
                // "LBLM_IO" is seven characters, so "LBLM_IO5" yields 5; ioNoStr2 pads it to "05"
                // for the default label.
                int ioNo = Convert.ToInt16(txtBox.Name.Substring(7));
                string ioNoStr = Convert.ToString(ioNo);
                string ioNoStr2 = ioNoStr;
                if (ioNo < 10)
                    ioNoStr2 = "0" + ioNo;

                string varLabel;

                // Rows 1 to 20 map to V2283 to V2302, the first entries of the print list, e.g.
                // row 4 gives V2286. Numbers from 21 on map to V2565 upward, e.g. 21 gives V2565,
                // although the loops here only go to 20.
                if (ioNo <= 20)
                    varLabel = "V" + Convert.ToString(2283 + ioNo - 1);
                else
                    varLabel = "V" + Convert.ToString(2565 + ioNo - 21);

                int vData;
                // The value is read in three ranges: rows 1 to 10 from V1328 upward, rows 11 to 20
                // from V1368 upward, and 21 on from V1680 upward. For example, row 12 reads V1369
                // and row 3 reads V1330.
                if (ioNo <= 10)
                    vData = Convert.ToInt32(dev.Data["V" + (1328 + ioNo - 1)].Value);
                else if ((ioNo > 10) && (ioNo <= 20))
                    vData = Convert.ToInt32(dev.Data["V" + (1368 + ioNo - 11)].Value);
                else
                    vData = Convert.ToInt32(dev.Data["V" + (1680 + ioNo - 21)].Value);

                // A value of 0 or 1 gives the default label "CANopenInput" plus the padded number,
                // e.g. row 5 gets "CANopenInput05". Any other value is read as a variable number
                // and copied from that variable's label, e.g. 1234 looks up V1234. That entry must
                // be an LVarParameter, or lVW is null and the next line throws.
                if ((vData == 0) || (vData == 1))
                    dev.Data[varLabel].Label = "CANopenInput" + ioNoStr2;
                else
                {
                    var lVW = dev.Data[string.Format("V{0:D4}", vData)] as LVarParameter;
                    dev.Data[varLabel].Label = lVW.Label;
                }
            }
            else
                txtBox.Text = Regex.Replace(txtBox.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;=\\[\\]\\^_\\x20]", "?");
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a caller that changes it changes
        /// it for every later reader.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Returns null for a null device. Otherwise the table has one header row from the language
        /// entry "Virtual inputs 1" with Display "h", then one "VI n" title row and four variable
        /// rows for each of the 20 rows: 101 rows in all.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            var tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));
            tbl.Rows.Add(new object[] { d.Lang["Virtual inputs 1"].Value, "h", "", "" });
            for (var i = 0; i < 20; i++)
            {
                tbl.Rows.Add(new object[] { "VI " + (i + 1), "", "", "" });
                // For row index i, entries 4*i to 4*i+3 are read, e.g. i = 2 (VI 3) reads V2285,
                // V1350, V1360 and V1330. Each must be an LVarParameter with a Unit, or jv or
                // jv.Unit is null and the row build throws.
                for (var j = 4 * i; j < 4 * i + 4; j++)
                {
                    var jv = d.Data[_printVars[j]] as LVarParameter;
                    tbl.Rows.Add(new object[] { jv.Name, jv.Label, jv.ValueFormatted, jv.Unit.Label });
                }
            }
            return tbl;
        }
        /// <summary>
        /// Keeps combo 1 from staying empty: a null SelectedValue is replaced by the last stored
        /// value, and any other value becomes the new stored value. The sender is cast without a
        /// null check, so this handler must only be wired to a ComboBox.
        /// </summary>
        private void FCT_IO1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO1_oldValue;
                return;
            }
            FCT_IO1_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Same restore-or-store rule for combo 2, backed by FCT_IO2_oldValue.
        /// </summary>
        private void FCT_IO2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO2_oldValue;
                return;
            }
            FCT_IO2_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 3 version; restoring a value also raises SelectionChanged again, which then stores
        /// that value.
        /// </summary>
        private void FCT_IO3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO3_oldValue;
                return;
            }
            FCT_IO3_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 4 version, using FCT_IO4_oldValue.
        /// </summary>
        private void FCT_IO4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO4_oldValue;
                return;
            }
            FCT_IO4_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 5 version, using FCT_IO5_oldValue.
        /// </summary>
        private void FCT_IO5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO5_oldValue;
                return;
            }
            FCT_IO5_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 6 version; before any non-null selection, a null reverts it to 0.
        /// </summary>
        private void FCT_IO6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO6_oldValue;
                return;
            }
            FCT_IO6_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 7 version, using FCT_IO7_oldValue.
        /// </summary>
        private void FCT_IO7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO7_oldValue;
                return;
            }
            FCT_IO7_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 8 version, using FCT_IO8_oldValue.
        /// </summary>
        private void FCT_IO8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO8_oldValue;
                return;
            }
            FCT_IO8_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 9 version, using FCT_IO9_oldValue.
        /// </summary>
        private void FCT_IO9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO9_oldValue;
                return;
            }
            FCT_IO9_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 10 version; Convert.ToInt32 needs a SelectedValue that converts to an int.
        /// </summary>
        private void FCT_IO10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO10_oldValue;
                return;
            }
            FCT_IO10_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 11 version, using FCT_IO11_oldValue.
        /// </summary>
        private void FCT_IO11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO11_oldValue;
                return;
            }
            FCT_IO11_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 12 version, using FCT_IO12_oldValue.
        /// </summary>
        private void FCT_IO12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO12_oldValue;
                return;
            }
            FCT_IO12_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 13 version, using FCT_IO13_oldValue.
        /// </summary>
        private void FCT_IO13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO13_oldValue;
                return;
            }
            FCT_IO13_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 14 version, using FCT_IO14_oldValue.
        /// </summary>
        private void FCT_IO14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO14_oldValue;
                return;
            }
            FCT_IO14_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 15 version, using FCT_IO15_oldValue.
        /// </summary>
        private void FCT_IO15_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO15_oldValue;
                return;
            }
            FCT_IO15_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Combo 16 version, using FCT_IO16_oldValue.
        /// </summary>
        private void FCT_IO16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO16_oldValue;
                return;
            }
            FCT_IO16_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
        /// <summary>
        /// Combo 17 version, using FCT_IO17_oldValue.
        /// </summary>
        private void FCT_IO17_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO17_oldValue;
                return;
            }
            FCT_IO17_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
        /// <summary>
        /// Combo 18 version, using FCT_IO18_oldValue.
        /// </summary>
        private void FCT_IO18_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO18_oldValue;
                return;
            }
            FCT_IO18_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
        /// <summary>
        /// Combo 19 version, using FCT_IO19_oldValue.
        /// </summary>
        private void FCT_IO19_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO19_oldValue;
                return;
            }
            FCT_IO19_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
        /// <summary>
        /// Combo 20 version, the last row covered by Loaded and GetPrintView.
        /// </summary>
        private void FCT_IO20_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO20_oldValue;
                return;
            }
            FCT_IO20_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
    }
}
