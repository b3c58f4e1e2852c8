/*
 * Builds the CANopen outputs configuration page for a Gensys2 device and its printable summary. On
 * load, the view takes the device from DataContext. If the device is not GSoftv5, it shows a
 * notice and collapses every row; otherwise it shows as many output rows as the device reports,
 * capped at 16. The function combo boxes record their value when opened and restore it when closed
 * on an item valued -1, while per-row SelectionChanged handlers restore the last non-null value.
 * PageVars and GetPrintView list the same three variables per output, and GetPrintView relies on
 * that order.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// CANopenOutputsConfigVW.xaml 的交互逻辑
    /// </summary>
    public partial class CANopenOutputsConfigVW : LViewGensys2
    {
        #region Param declaration

        /// <summary>
        /// Cap applied to the device's reported output count here, in PageVars and in GetPrintView.
        /// SetVisibilityIO is called for every index from 1 to this value, so the named controls
        /// must exist for each of them.
        /// </summary>
        private const int IOMax = 16;
        /// <summary>
        /// Device taken from DataContext; it is read again in the drop-down and focus handlers, so
        /// those handlers see the current context.
        /// </summary>
        private LDeviceGensys2 dev;
        /// <summary>
        /// Number of output rows shown, set on load after capping to IOMax.
        /// </summary>
        int NumOfNO = 0;

        /// <summary>
        /// Value of a function combo box when its drop-down opened. One field is shared by every
        /// function box, and DropDownClosed compares the new selection against it.
        /// </summary>
        int CBCurrentValue = 0;

        /// <summary>
        /// Last non-null SelectedValue of each function combo box, one field per row. The matching
        /// SelectionChanged handler restores it when the selection becomes null; it starts at 0.
        /// </summary>
        int FCT_IO1_oldValue = 0;
        int FCT_IO2_oldValue = 0;
        int FCT_IO3_oldValue = 0;
        int FCT_IO4_oldValue = 0;
        int FCT_IO5_oldValue = 0;
        int FCT_IO6_oldValue = 0;
        int FCT_IO7_oldValue = 0;
        int FCT_IO8_oldValue = 0;
        int FCT_IO9_oldValue = 0;
        int FCT_IO10_oldValue = 0;
        int FCT_IO11_oldValue = 0;
        int FCT_IO12_oldValue = 0;
        int FCT_IO13_oldValue = 0;
        int FCT_IO14_oldValue = 0;
        int FCT_IO15_oldValue = 0;
        int FCT_IO16_oldValue = 0;
        #endregion

        public CANopenOutputsConfigVW()
        {
            this.InitializeComponent();
            this.Loaded += CANopenOutputsConfigVW_Loaded;
        }

        /// <summary>
        /// Both branches end by calling MAJProtectionsOutputsFunctions on the device, whether or
        /// not rows are shown.
        /// </summary>
        private void CANopenOutputsConfigVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensys2;

            // Devices that are not GSoftv5 get the notice label and no headers or rows, then the
            // method returns before reading the output count.
            if (!dev.IsGSoftv5)
            {
                lblPreviousVersion.Visibility = System.Windows.Visibility.Visible;
                lblNoIO.Visibility = System.Windows.Visibility.Hidden;
                this.Tr_Label.Visibility = System.Windows.Visibility.Hidden;
                this.Tr_Direction.Visibility = System.Windows.Visibility.Hidden;
                this.Tr_Function.Visibility = System.Windows.Visibility.Hidden;

                for (int i = 1; i <= IOMax; i++)
                    SetVisibilityIO(i, System.Windows.Visibility.Collapsed);
                dev.MAJProtectionsOutputsFunctions();
                return;
            }

            lblPreviousVersion.Visibility = System.Windows.Visibility.Hidden;
            NumOfNO = dev.getCurrentNumberOfCANopenOutputSet();

            // Example: a reported count of 20 becomes 16, since only 16 rows can be shown.
            if (NumOfNO > IOMax)
                NumOfNO = IOMax;
            // Zero hides the three header rows and shows lblNoIO. Any other count shows the
            // headers and places GdCANIO into GBox.
            switch (NumOfNO)
            {
                case 0:
                    {
                        this.Tr_Label.Visibility = System.Windows.Visibility.Hidden;
                        this.Tr_Direction.Visibility = System.Windows.Visibility.Hidden;
                        this.Tr_Function.Visibility = System.Windows.Visibility.Hidden;

                        lblNoIO.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                default:
                    {
                        this.Tr_Label.Visibility = System.Windows.Visibility.Visible;
                        this.Tr_Direction.Visibility = System.Windows.Visibility.Visible;
                        this.Tr_Function.Visibility = System.Windows.Visibility.Visible;

                        lblNoIO.Visibility = System.Windows.Visibility.Hidden;
                        GBox.Content = GdCANIO;
                        break;
                    }
            }

            // All rows are collapsed first and then the first NumOfNO are shown, so a reload with
            // fewer outputs hides the rest. Example: NumOfNO 5 shows rows 1 to 5 and leaves 6 to
            // 16 collapsed.
            for (int i = 1; i <= IOMax; i++)
                SetVisibilityIO(i, System.Windows.Visibility.Collapsed);

            for (int i = 1; i <= NumOfNO; i++)
                SetVisibilityIO(i, System.Windows.Visibility.Visible);

            dev.MAJProtectionsOutputsFunctions();
        }

        /// <summary>
        /// Finds the label, label text box, direction box and function box of row noIO by name.
        /// Each lookup must succeed for the index, since the results are used without a null check.
        /// </summary>
        public void SetVisibilityIO(int noIO, System.Windows.Visibility setVisible)
        {
            Label lbl = this.FindName("LBL_IO" + noIO) as Label;
            TextBox txt = this.FindName("LBLM_IO" + noIO) as TextBox;
            ComboBox cbDL = this.FindName("POLA_IO" + noIO) as ComboBox;
            ComboBox cbF = this.FindName("FCT_IO" + noIO) as ComboBox;


            lbl.Visibility = setVisible;
            txt.Visibility = setVisible;
            cbDL.Visibility = setVisible;
            cbF.Visibility = setVisible;
        }

        /// <summary>
        /// Stores the selected item's value before the user picks a new one. A sender that is not a
        /// ComboBox, or a selection that is not an LItem, leaves the stored value unchanged.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb == null)
                return;

            var item = cb.SelectedItem as LItem;

            if (item == null)
                return;

            CBCurrentValue = item.Value;
        }

        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = DataContext as LDeviceGensys2;

            ComboBox cb = sender as ComboBox;

            if (cb == null)
                return;

            var item = cb.SelectedItem as LItem;

            if (item == null)
                return;
            // Picking the same value again needs no action.
            if (CBCurrentValue == item.Value)
                return;
            else
            {
                // An item valued -1 cannot stay selected, so the value recorded on open is put
                // back.
                if (item.Value == -1)
                {
                    cb.SelectedValue = CBCurrentValue;
                    return;
                }
                else
                {
                    string numIO;
                    int numIOIndex = Convert.ToInt16(cb.Name.Substring(6));
                    numIO = Convert.ToString(numIOIndex);
                    if (numIOIndex < 10)
                        numIO = "0" + numIOIndex;
                }
            }
        }

        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensys2;

            TextBox txt = sender as TextBox;

            if (txt == null)
                return;

            // An emptied text box gets its device label rebuilt instead of keeping an empty label.
            if (txt.Text.Length == 0)
            {
                // The index follows the seven characters of "LBLM_IO", so "LBLM_IO3" gives 3.
                int numIOIndex = Convert.ToInt16(txt.Name.Substring(7));
                string numIO = Convert.ToString(numIOIndex);
                string numIOF = numIO;
                // Single digits are padded to two characters: 3 becomes "03", while 12 stays "12".
                if (numIOIndex < 10)
                    numIOF = "0" + numIOIndex;

                // For output 3 the label variable is "V2370", and the variable read next is
                // "V4192".
                string vPortLBL = "V" + Convert.ToString(2368 + numIOIndex - 1);
                int vPort = Convert.ToInt32(dev.Data["V"+(4190+numIOIndex-1)].Value);

                // A value of 0 or 1 gives a generic label built from the language text plus the
                // padded number, for example the "CANopenOut" text followed by " 03 ".
                if (vPort == 0 || vPort == 1)
                {
                    dev.Data[vPortLBL].Label = dev.Lang["CANopenOut"].Value + " " + numIOF + " ";
                    return;
                }
                else
                {
                    // Any other value names a variable with four digits, so 123 becomes "V0123",
                    // and that variable's label is copied.
                    LVarParameter var = dev.Data[string.Format("V{0:D4}", vPort)] as LVarParameter;
                    dev.Data[vPortLBL].Label = var.Label;
                    return;
                }
            }
            else
            {
                // Non-empty text keeps letters, digits, space and the listed punctuation. Every
                // other character becomes "?", so "é" turns into "?". Only the text box text is
                // updated here.
                txt.Text = Regex.Replace(txt.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;=\\[\\]\\^_\\x20]", "?");
            }
        }

        /// <summary>
        /// Rows 2 to 16 use the same pattern, each with its own stored field. A null SelectedValue
        /// restores the last recorded value; any other value is converted to int and recorded.
        /// </summary>
        private void FCT_IO1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO1_oldValue;
                return;
            }
            else
            {
                FCT_IO1_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO2_oldValue;
                return;
            }
            else
            {
                FCT_IO2_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO3_oldValue;
                return;
            }
            else
            {
                FCT_IO3_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO4_oldValue;
                return;
            }
            else
            {
                FCT_IO4_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO5_oldValue;
                return;
            }
            else
            {
                FCT_IO5_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO6_oldValue;
                return;
            }
            else
            {
                FCT_IO6_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO7_oldValue;
                return;
            }
            else
            {
                FCT_IO7_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO8_oldValue;
                return;
            }
            else
            {
                FCT_IO8_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO9_oldValue;
                return;
            }
            else
            {
                FCT_IO9_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO10_oldValue;
                return;
            }
            else
            {
                FCT_IO10_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO11_oldValue;
                return;
            }
            else
            {
                FCT_IO11_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO12_oldValue;
                return;
            }
            else
            {
                FCT_IO12_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO13_oldValue;
                return;
            }
            else
            {
                FCT_IO13_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO14_oldValue;
                return;
            }
            else
            {
                FCT_IO14_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO15_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO15_oldValue;
                return;
            }
            else
            {
                FCT_IO15_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        private void FCT_IO16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = FCT_IO16_oldValue;
                return;
            }
            else
            {
                FCT_IO16_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }

        /// <summary>
        /// Lists three variable names per shown output in a fixed order: the L name, then the
        /// V4206-based name, then the V4190-based name. Example: output 2 gives "L2369", "V4207"
        /// and "V4191". A null device gives null, and zero outputs give an empty list.
        /// </summary>
        public static System.Collections.Generic.List<string> PageVars(LDeviceGensys2 dev)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            if (dev == null)
                return null;
            int NumOfNO = dev.getCurrentNumberOfCANopenOutputSet();

            if (NumOfNO > IOMax)
                NumOfNO = IOMax;
            if (NumOfNO != 0)
                for (int i = 1; i <= NumOfNO; i++)
                {
                    list.Add("L" + Convert.ToString(2368 + i - 1));
                    list.Add("V" + Convert.ToString(4206 + i - 1));
                    list.Add("V" + Convert.ToString(4190 + i - 1));
                }
            
            return list;
        }

        /// <summary>
        /// Returns a four-column table: a header row, then for each output a title row and one row
        /// for each of its three variables. A device with no outputs gets a single notice row
        /// instead, and a null device gives null.
        /// </summary>
        public static System.Data.DataTable GetPrintView(LDeviceGensys2 dev)
        {
            if (dev == null)
                return null;
            int NumOfNO = dev.getCurrentNumberOfCANopenOutputSet();
            if (NumOfNO > IOMax)
                NumOfNO = IOMax;

            System.Data.DataTable dt = new System.Data.DataTable();

            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("Display", Type.GetType("System.String"));
            dt.Columns.Add("Value", Type.GetType("System.String"));
            dt.Columns.Add("Unit", Type.GetType("System.String"));


            // The "h" in the Display column marks this row as the page heading.
            dt.Rows.Add(dev.Lang["CANopen outputs"].Value, "h", "", "");
            if (NumOfNO != 0)
            {
                // The count is capped the same way as in PageVars, so the list holds exactly three
                // names per output looped over below.
                System.Collections.Generic.List<string> vList = PageVars(dev);
                for (int i = 0; i < NumOfNO; i++)
                {
                    dt.Rows.Add("Output " + (i + 1), "", "", "");
                    // Output i takes list entries 3i to 3i+2; for i = 1 these are entries 3, 4 and
                    // 5.
                    for (int j = 3 * i; j < 3 * i + 3; j++)
                    {
                        // The L name is looked up as a V name with the same number, so "L2369"
                        // becomes "V2369", the same label variable that CtrlIOLbl_LostFocus
                        // updates.
                        if (vList[j].Contains("L"))
                            vList[j] = vList[j].Replace("L", "V");

                        LVarParameter var = dev.Data[vList[j]] as LVarParameter;
                        // Each variable row holds its name, label, formatted value and unit label.
                        dt.Rows.Add(var.Name, var.Label, var.ValueFormatted, var.Unit.Label);
                    }
                }
            }
            else
                dt.Rows.Add("No CANopen configuration", "", "", "");

            return dt;
        }
    }
}
