/*
 * Code-behind for a WPF page that shows virtual inputs 21 to 40 of a Gensys2 device, plus a static
 * builder for a printable table of the same inputs. When the page loads, it reads the device from
 * DataContext and disables the controls of inputs taken by CANopen inputs. Below advanced level,
 * it also disables function value 2850. The drop-down open and close handlers share CBCurrentValue
 * to undo a choice of value -1, and each FCT_IO selection handler keeps its own last value to undo
 * a null selection. The label box handler either rebuilds an empty label from the linked variable
 * or masks characters outside an allowed set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for VI21to40VW.xaml
    /// </summary>
    public partial class VI21to40VW : LViewGensys2
    {
        /// <summary>
        /// Device taken from DataContext; the Loaded handler, DropDownClosed and the label handler
        /// each reassign it, so it follows the current DataContext rather than the one present at
        /// construction.
        /// </summary>
        private LDeviceGensys2 dev;

        /// <summary>
        /// Value the combo box selection had when its drop-down opened; every box wired to these
        /// handlers shares it, so a close is compared only against the most recent open.
        /// </summary>
        private int CBCurrentValue = 0;

        /// <summary>
        /// Exposes the 100 variable names the page uses, five per input in the order L25xx,
        /// V1640+n, V1660+n, V1680+n, V4170+n, for n from 0 (input 21) to 19 (input 40).
        /// </summary>
        public static List<String> PageVars
        {
            get { return _pageVars; }
        }

        private static List<String> _pageVars = new List<String>()
        {
            "L2565", "V1640", "V1660", "V1680", "V4170",
            "L2566", "V1641", "V1661", "V1681", "V4171",
            "L2567", "V1642", "V1662", "V1682", "V4172",
            "L2568", "V1643", "V1663", "V1683", "V4173",
            "L2569", "V1644", "V1664", "V1684", "V4174",
            "L2570", "V1645", "V1665", "V1685", "V4175",
            "L2571", "V1646", "V1666", "V1686", "V4176",
            "L2572", "V1647", "V1667", "V1687", "V4177",
            "L2573", "V1648", "V1668", "V1688", "V4178",
            "L2574", "V1649", "V1669", "V1689", "V4179",
            "L2575", "V1650", "V1670", "V1690", "V4180",
            "L2576", "V1651", "V1671", "V1691", "V4181",
            "L2577", "V1652", "V1672", "V1692", "V4182",
            "L2578", "V1653", "V1673", "V1693", "V4183",
            "L2579", "V1654", "V1674", "V1694", "V4184",
            "L2580", "V1655", "V1675", "V1695", "V4185",
            "L2581", "V1656", "V1676", "V1696", "V4186",
            "L2582", "V1657", "V1677", "V1697", "V4187",
            "L2583", "V1658", "V1678", "V1698", "V4188",
            "L2584", "V1659", "V1679", "V1699", "V4189"
        };

        /// <summary>
        /// Four names per input for the printout, in input order; GetPrintView reads entries 4*i to
        /// 4*i+3 for input 21+i. Each group has V25xx where PageVars has L25xx and leaves out the
        /// V41xx entry.
        /// </summary>
        private static List<String> _printVars = new List<String>()
        {
            "V2565", "V1640", "V1660", "V1680",
            "V2566", "V1641", "V1661", "V1681",
            "V2567", "V1642", "V1662", "V1682",
            "V2568", "V1643", "V1663", "V1683",
            "V2569", "V1644", "V1664", "V1684",
            "V2570", "V1645", "V1665", "V1685",
            "V2571", "V1646", "V1666", "V1686",
            "V2572", "V1647", "V1667", "V1687",
            "V2573", "V1648", "V1668", "V1688",
            "V2574", "V1649", "V1669", "V1689",
            "V2575", "V1650", "V1670", "V1690",
            "V2576", "V1651", "V1671", "V1691",
            "V2577", "V1652", "V1672", "V1692",
            "V2578", "V1653", "V1673", "V1693",
            "V2579", "V1654", "V1674", "V1694",
            "V2580", "V1655", "V1675", "V1695",
            "V2581", "V1656", "V1676", "V1696",
            "V2582", "V1657", "V1677", "V1697",
            "V2583", "V1658", "V1678", "V1698",
            "V2584", "V1659", "V1679", "V1699"
        };
        
        #region ComboBox Distinct Value
        /// <summary>
        /// Last non-null SelectedValue of each combo box from FCT_IO21 to FCT_IO40, one field per
        /// box, which its SelectionChanged handler uses to restore a null selection; each starts at
        /// 0.
        /// </summary>
        private int FCT_IO21_oldValue = 0;
        private int FCT_IO22_oldValue = 0;
        private int FCT_IO23_oldValue = 0;
        private int FCT_IO24_oldValue = 0;
        private int FCT_IO25_oldValue = 0;
        private int FCT_IO26_oldValue = 0;
        private int FCT_IO27_oldValue = 0;
        private int FCT_IO28_oldValue = 0;
        private int FCT_IO29_oldValue = 0;
        private int FCT_IO30_oldValue = 0;
        private int FCT_IO31_oldValue = 0;
        private int FCT_IO32_oldValue = 0;
        private int FCT_IO33_oldValue = 0;
        private int FCT_IO34_oldValue = 0;
        private int FCT_IO35_oldValue = 0;
        private int FCT_IO36_oldValue = 0;
        private int FCT_IO37_oldValue = 0;
        private int FCT_IO38_oldValue = 0;
        private int FCT_IO39_oldValue = 0;
        private int FCT_IO40_oldValue = 0;
        #endregion ComboBox Distinct Value

        #region Print View
        /// <summary>
        /// Builds a four-column string table (Name, Display, Value, Unit) for printing: one heading
        /// row, then for each of the 20 inputs a title row followed by four parameter rows, 101
        /// rows in all. A null device returns null instead of a table.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) return null;

            DataTable dt = new DataTable();
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The heading row takes its text from the device's language table and puts "h" in the
            // Display column.
            dt.Rows.Add(new object[] { d.Lang["Virtual inputs 2"].Value, "h", "", "" });
            for (int i = 0; i < 20; i++)
            {
                dt.Rows.Add(new object[] { "VI " + (i + 21), "", "", "" });
                // Example: i = 2 gives the title "VI 23" and j = 8 to 11, which are the names
                // V2567, V1642, V1662 and V1682.
                for (int j = (i * 4); j < (i * 4) + 4; j++)
                {
                    // Each name must resolve to an LVarParameter that has a Unit, because the next
                    // line reads its members without a null check.
                    LVarParameter param = d.Data[_printVars[j]] as LVarParameter;
                    dt.Rows.Add(new object[] { param.Name, param.Label, param.ValueFormatted, param.Unit.Label });
                }
            }

            return dt;
        }
        #endregion Print View

        public VI21to40VW()
        {
            InitializeComponent();
            // Control setup needs the DataContext, so it is done in the Loaded handler rather than
            // in the constructor.
            this.Loaded += new RoutedEventHandler(VI21to40VW_Loaded);
        }

        // window loaded
        private void VI21to40VW_Loaded(object sender, RoutedEventArgs e)
        {

            // DataContext must hold an LDeviceGensys2 by the time the page loads, since every
            // later step here dereferences dev.
            dev = (this.DataContext) as LDeviceGensys2;

            // The count is capped at 40, the last input on this page.
            int nCANopenInput = dev.getCurrentNumberOfCANopenInputSet();
            if (nCANopenInput > 40)
            {
                nCANopenInput = 40;
            }

            // A nonzero count shows lblNoIO and disables the controls of inputs 21 up to the
            // count. A count of 20 or less shows the label but disables nothing here. Example: a
            // count of 25 disables the six controls of each input from 21 to 25.
            if (nCANopenInput != 0)
            {
                lblNoIO.Visibility = Visibility.Visible;
                for (int i = 21; i <= nCANopenInput; i++)
                {

                    // Controls are found by prefix plus input number, so the XAML names must
                    // follow LBLM_IO21, CT_IO21 and so on; a missing name leaves a null that the
                    // assignments below dereference.
                    TextBox lblm = FindName("LBLM_IO" + i) as TextBox;
                    ComboBox ct = FindName("CT_IO" + i) as ComboBox;
                    Control tm = FindName("TM_IO" + i) as Control;
                    Control tmu = FindName("TMU_IO" + i) as Control;
                    ComboBox pola = FindName("POLA_IO" + i) as ComboBox;
                    ComboBox fct = FindName("FCT_IO" + i) as ComboBox;
                    lblm.IsEnabled = false;
                    ct.IsEnabled = false;
                    tm.IsEnabled = false;
                    tmu.IsEnabled = false;
                    pola.IsEnabled = false;
                    fct.IsEnabled = false;
                }
            }
            else
            {
                lblNoIO.Visibility = Visibility.Collapsed;
            }

            LDataGensys2 data = ((dev.Data as LDataGensys2));
            // Options are loaded first, so the function-enable calls below act on the current
            // list.
            data.Constant.GetOptions(); // device function list from datasheet.

            // Below advanced level, IsFunctionEnable is called with false for value 2850 on both
            // function lists. Any FCT_IO box whose current value is already 2850 is then disabled,
            // so it keeps that setting.
            if (dev.LevelAdvanced == false)
            {
                LDataGensys2 da = ((dev.Data as LDataGensys2));
                da.Constant.IsFunctionEnable("FunctionRequestLT", "2850", false);
                da.Constant.IsFunctionEnable("FunctionRequest", "2850", false);

                for (int j = 21; j <= 40; j++)
                {
                    ComboBox fAdvCtrl = FindName("FCT_IO" + j) as ComboBox;
                    // Checks all 20 boxes, including those already disabled by the CANopen loop
                    // above.
                    if (Convert.ToInt32(fAdvCtrl.SelectedValue) == 2850)
                    {
                        fAdvCtrl.IsEnabled = false;
                    }
                }
            }
        }

        #region ComboBox Selection Change
        //protect for combobox chage event without change
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            // Records the value of the current item so DropDownClosed can tell whether the
            // selection moved and, if needed, restore it.
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem li = cb.SelectedItem as LItem;
            if (li == null) return;

            CBCurrentValue = li.Value;
        }

        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = (this.DataContext) as LDeviceGensys2;

            #region Series Value
            ComboBox cb = sender as ComboBox;
            if (cb == null) return;

            LItem li = cb.SelectedItem as LItem;
            if (li == null) return;

            // The selection did not change, so there is nothing to check.
            if (CBCurrentValue == li.Value) return;

            // Value -1 is refused as a choice, and the box is reset to the value recorded on open.
            // Example: open on 5, pick the -1 item and close; SelectedValue is set back to 5.
            if (li.Value == -1)
            {
                cb.SelectedValue = CBCurrentValue;
                return;
            }
            #endregion Series Value
        }
        #endregion ComboBox Selection Change

        #region c# protect for text box data. jump into vm for whole protect.
        /// <summary>
        /// When a label box loses focus, empty text makes the code give the data variable a default
        /// label; otherwise disallowed characters in the text are masked.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = (this.DataContext) as LDeviceGensys2;

            TextBox txtbox = sender as TextBox;
            if (txtbox == null) return;

            if (txtbox.Text.Length == 0)
            {
                // The input number comes from the text box name after "LBLM_IO", so a name without
                // a numeric suffix throws here. Numbers below 10 get a leading zero in idxS; for
                // example, 5 gives "05".
                int cbIdx = Convert.ToInt16(txtbox.Name.Substring("LBLM_IO".Length));
                String cbSideIdx = Convert.ToString(cbIdx);
                String idxS = cbSideIdx;
                if (cbIdx < 10) idxS = "0" + cbIdx;

                // The label variable for inputs 1 to 20 is V2283 to V2302, and for inputs 21 and
                // up it starts at V2565; input 23 gives V2567.
                String lblLine;
                if (cbIdx <= 20)
                    lblLine = "V" + Convert.ToString(2283 + cbIdx - 1);
                else
                    lblLine = "V" + Convert.ToString(2565 + cbIdx - 21);

                Object obj2Save;
                int iLinkAddr;
                String linkVarLabel;

                // The link address comes from V1328 to V1337 for inputs 1 to 10, from V1368 to
                // V1377 for inputs 11 to 20, and from V1680 onward for 21 and up; input 23 reads
                // V1682.
                if (cbIdx <= 10)
                    iLinkAddr = Convert.ToInt32(dev.Data["V" + (1328 + cbIdx - 1)].Value);
                else if (cbIdx > 10 && cbIdx <= 20)
                    iLinkAddr = Convert.ToInt32(dev.Data["V" + (1368 + cbIdx - 11)].Value);
                else
                    iLinkAddr = Convert.ToInt32(dev.Data["V" + (1680 + cbIdx - 21)].Value);
                // no linked variable: use the default label
                if ((iLinkAddr == 0) || (iLinkAddr == 1))
                {
                    // Example: input 23 with link value 0 gets the label "CANopenInput23".
                    dev.Data[lblLine].Label = "CANopenInput" + idxS;
                }
                else
                {
                    // The link value is padded to four digits to form the variable name; for
                    // example, 850 gives V0850, whose label is copied to the input's label
                    // variable.
                    obj2Save = dev.Data["V" + string.Format("{0:D4}", iLinkAddr)] as LVarParameter;
                    linkVarLabel = (obj2Save as LVarParameter).Label;
                    dev.Data[lblLine].Label = linkVarLabel;
                }

                // This branch leaves the text box itself unchanged; it sets only the label of the
                // data variable.
                return;
            }
            // Every character other than letters, digits, space and . ! ? # $ ( ) * + - / : ; = [
            // ] ^ _ becomes "?"; for example, "Pump%1" becomes "Pump?1".
            txtbox.Text = Regex.Replace(txtbox.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;=\\[\\]\\^_\\x20]", "?");
            return;
        }
        #endregion c# protect for text box data. jump into vm for whole protect.

        /// <summary>
        /// All 20 FCT_IO selection handlers work the same way, each on its own field: a null
        /// SelectedValue is replaced by the last stored value, and any other value is stored.
        /// </summary>
        private void FCT_IO21_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // When the stored value matches an item, restoring it raises this handler again with
            // that value, which is then stored.
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO21_oldValue; return; }
            // Convert.ToInt32 requires a SelectedValue that converts to a number.
            FCT_IO21_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO22_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO22_oldValue; return; }
            FCT_IO22_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO23_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO23_oldValue; return; }
            FCT_IO23_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO24_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO24_oldValue; return; }
            FCT_IO24_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO25_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO25_oldValue; return; }
            FCT_IO25_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO26_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO26_oldValue; return; }
            FCT_IO26_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO27_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO27_oldValue; return; }
            FCT_IO27_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO28_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO28_oldValue; return; }
            FCT_IO28_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO29_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO29_oldValue; return; }
            FCT_IO29_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO30_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO30_oldValue; return; }
            FCT_IO30_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO31_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO31_oldValue; return; }
            FCT_IO31_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO32_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO32_oldValue; return; }
            FCT_IO32_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO33_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO33_oldValue; return; }
            FCT_IO33_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO34_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO34_oldValue; return; }
            FCT_IO34_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO35_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO35_oldValue; return; }
            FCT_IO35_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO36_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO36_oldValue; return; }
            FCT_IO36_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO37_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO37_oldValue; return; }
            FCT_IO37_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO38_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO38_oldValue; return; }
            FCT_IO38_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        private void FCT_IO39_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO39_oldValue; return; }
            FCT_IO39_oldValue = Convert.ToInt32(cb.SelectedValue);
        }

        /// <summary>
        /// Input 40 is the last on this page, matching the cap of 40 applied to the CANopen count
        /// in the Loaded handler.
        /// </summary>
        private void FCT_IO40_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null) { cb.SelectedValue = FCT_IO40_oldValue; return; }
            FCT_IO40_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
    }
}
