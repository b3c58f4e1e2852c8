/*
 * Runs the settings page for up to 32 CANopen outputs of the LDeviceLorrotec2 found in the
 * DataContext. On load it asks the device how many outputs are set. It shows that many rows of
 * label, polarity and function controls and collapses the rest, or shows a notice when the count
 * is zero. The function drop-downs share CBCurrentValue: opening one records the current choice,
 * and closing it either reverts a -1 pick or copies a matching label onto the output's D1_DO
 * variable. The label text box falls back to that same label when cleared. Two static helpers
 * build the variable name list and a printable DataTable for the same outputs, and 32
 * SelectionChanged handlers each restore their own last non-null value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Widget;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class OutMessConfig1to10VW : LViewLorrotec2
	{
        #region Local Variable(s)

        /// <summary>
        /// Device taken from DataContext. It is set on Loaded and again on every drop-down close,
        /// and CtrlIOLbl_LostFocus reads it without refreshing it, so that handler relies on Loaded
        /// having run first.
        /// </summary>
        private LDeviceLorrotec2 dev;
        /// <summary>
        /// Function value the combo box held when its drop-down opened. FCT_IO_DropDownOpened
        /// writes it and FCT_IO_DropDownClosed compares against it, so it only has meaning between
        /// an open and the matching close.
        /// </summary>
        private int CBCurrentValue;
        /// <summary>
        /// Output count the device reported at load time; it decides which of the 32 rows are
        /// shown.
        /// </summary>
        private int NumOfNO;

        //Last valid selection of each function ComboBox
        private int D1_FCT_CANOPEN_OUTPUT01_oldValue;
        /// <summary>
        /// Like every other _oldValue field here, starts at 0 and keeps that value until its combo
        /// box first reports a non-null selection.
        /// </summary>
        private int D1_FCT_CANOPEN_OUTPUT02_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT03_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT04_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT05_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT06_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT07_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT08_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT09_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT10_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT11_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT12_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT13_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT14_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT15_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT16_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT17_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT18_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT19_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT20_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT21_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT22_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT23_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT24_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT25_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT26_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT27_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT28_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT29_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT30_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT31_oldValue;
        private int D1_FCT_CANOPEN_OUTPUT32_oldValue;
        #endregion Local Variable(s)

        #region Constructor(s)
        public OutMessConfig1to10VW()
        {
            // Setup that needs the device is left to the Loaded handler, which reads DataContext;
            // nothing in the constructor touches the device.
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OutMessConfig1to10VW_Loaded);
        }

        private void OutMessConfig1to10VW_Loaded(object sender, RoutedEventArgs e)
        {
            // Expects DataContext to be an LDeviceLorrotec2; the count it reports drives both the
            // header visibility and the number of visible rows.
            dev = DataContext as LDeviceLorrotec2;
            NumOfNO = dev.getCurrentNumberOfCANopenOutputSet();

            int iIndex, iIdx;

            // Zero hides the three header rows and shows lblNoIO. Any other count, including a
            // negative one, takes the default branch, shows the headers and puts the GdCANIO grid
            // into GBox.
            switch (NumOfNO)
            {
                case 0: //not configured
                    Tr_Label.Visibility = Visibility.Hidden;
                    Tr_Direction.Visibility = Visibility.Hidden;
                    Tr_Function.Visibility = Visibility.Hidden;
                    lblNoIO.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    Tr_Label.Visibility = Visibility.Visible;
                    Tr_Direction.Visibility = Visibility.Visible;
                    Tr_Function.Visibility = Visibility.Visible;
                    lblNoIO.Visibility = System.Windows.Visibility.Hidden;
                    GBox.Content = GdCANIO;
                    break;
            }

            //Make all the rows invisible.
            for (iIdx = 1; iIdx <= 32; iIdx++)
            {
                // Collapsing all 32 rows first means the second loop starts from a known state
                // even if Loaded fires again with a smaller count.
                SetVisibilityIO(iIdx, Visibility.Collapsed);
            }

            //Make visible only the number of NO.
            for (iIndex = 1; iIndex <= NumOfNO; iIndex++)
            {
                // Caps the shown rows at the 32 sets of controls. For example, a count of 5 shows
                // rows 1 to 5 and leaves 6 to 32 collapsed, a count of 40 still shows just rows 1
                // to 32, and a negative count shows none.
                if (iIndex <= 32)
                {
                    SetVisibilityIO(iIndex, Visibility.Visible);
                }
            }
        }

        /// <summary>
        /// Finds the four controls of one row by name, using the prefix plus the unpadded index
        /// such as FCT_IO7, and applies one Visibility to all four. Every one of the four names
        /// must exist in the XAML for indexes 1 to 32.
        /// </summary>
        public void SetVisibilityIO(int noIO, Visibility setVisible)
        {
            // Each cast yields null when the name is missing or belongs to another control type,
            // and the assignments below would then fail.
            Label lbl = FindName("LBL_IO" + noIO) as Label;
            TextBox lbltxt = FindName("LBLM_IO" + noIO) as TextBox;
            ComboBox pol = FindName("POLA_IO" + noIO) as ComboBox;
            ComboBox fct = FindName("FCT_IO" + noIO) as ComboBox;

            lbl.Visibility = setVisible;
            lbltxt.Visibility = setVisible;
            pol.Visibility = setVisible;
            fct.Visibility = setVisible;

        }
        #endregion Constructor(s)

        #region Method(s)

        /// <summary>
        /// Records the value selected before the user picks, so DropDownClosed can tell whether the
        /// choice changed and what to revert to. An empty selection, or an item that is not an
        /// LItem, leaves CBCurrentValue as it was.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox item = sender as ComboBox;
            if (item == null)
                return;

            LItem li = item.SelectedItem as LItem;
            if (li == null)
                return;

            CBCurrentValue = li.Value;
        }

        /// <summary>
        /// Runs after DropDownOpened on the same combo box and reuses the CBCurrentValue recorded
        /// there.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            // Reads the device afresh from DataContext rather than relying on the field set at
            // load.
            dev = DataContext as LDeviceLorrotec2;

            ComboBox item = sender as ComboBox;

            if (item == null)
                return;

            // As in DropDownOpened, a selection that is not an LItem ends the handler without any
            // change.
            LItem li = item.SelectedItem as LItem;
            if (li == null)
                return;

            // Closing with the same choice changes nothing, so no label is rewritten.
            if (CBCurrentValue == li.Value)
                return;

            // A pick of -1 is not accepted. The box snaps back to the value it had when opened,
            // and no label changes.
            if (li.Value == -1)
            {
                item.SelectedValue = CBCurrentValue;
                return;
            }
            // The control name is FCT_IO followed by the output number, so skipping the six prefix
            // characters leaves the number: FCT_IO7 gives 7 and FCT_IO12 gives 12. A non-numeric
            // tail makes Convert throw a FormatException.
            int noCntr = Convert.ToInt16(item.Name.Substring(6));
            string strCntr = Convert.ToString(noCntr);
            string strVarCntr = strCntr;

            // Device variables use two-digit numbers while control names do not, so 7 becomes 07
            // and 12 stays 12.
            if (noCntr < 10)
            {
                strVarCntr = "0" + noCntr;
            }

            int fctValue = Convert.ToInt32(dev.Data["D1_FCT_CANOPEN_OUTPUT" + strVarCntr].Value);

            // Function 0 gets the default label built from the padded number, for example CANopen
            // Out 07 for output 7.
            if (li.Value == 0)
            {
                dev.Data["D1_DO" + strVarCntr].Label = "CANopen Out " + strVarCntr;
                return;
            }

            // Any other function value is turned into text and used as a variable number for
            // GetVarByNum, and that variable's label is copied to the output. If no LVarParameter
            // comes back, the output keeps its current label.
            LVarParameter vParam = dev.GetVarByNum(Convert.ToString(li.Value)) as LVarParameter;
            // Need to ensure vParam is not NULL
            if (vParam != null)
            {
                dev.Data["D1_DO" + strVarCntr].Label = vParam.Label;
            }
        }

        /// <summary>
        /// When the label text box loses focus, an empty box restores a default label on the
        /// output's D1_DO variable; otherwise the typed text is filtered.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            if (tb.Text.Length == 0)
            {
                // LBLM_IO is seven characters long, so LBLM_IO3 yields 3 and, after padding, the
                // variable names D1_FCT_CANOPEN_OUTPUT03 and D1_DO03.
                int noCntr = Convert.ToInt16(tb.Name.Substring(7));
                string strCntr = Convert.ToString(noCntr);
                string strVarCntr = strCntr;

                if (noCntr < 10)
                {
                    strVarCntr = "0" + noCntr;
                }

                // Here the label is chosen from the function value stored on the device, not from
                // a combo box selection.
                int fctValue = Convert.ToInt32(dev.Data["D1_FCT_CANOPEN_OUTPUT" + strVarCntr].Value);

                // Same rule as in FCT_IO_DropDownClosed: function 0 gives CANopen Out NN, and any
                // other value borrows the label of the variable with that number when it is an
                // LVarParameter.
                if (fctValue == 0)
                {
                    dev.Data["D1_DO" + strVarCntr].Label = "CANopen Out " + strVarCntr;
                    return;
                }

                LVarParameter vParam = dev.GetVarByNum(Convert.ToString(fctValue)) as LVarParameter;
                if (vParam != null)
                {
                    dev.Data["D1_DO" + strVarCntr].Label = vParam.Label;
                }
                return;
            }
            // Replaces each character outside letters, digits, space and the listed punctuation
            // with one question mark, so the text keeps its length. For example, Pumpe ä 2 becomes
            // Pumpe ? 2.
            tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
        }

        /// <summary>
        /// Var Page
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {

            // Returns null for a null device, and otherwise a list that is empty when the device
            // reports no outputs.
            List<string> ListChVars = new List<string>();

            if (d == null)
                return null;
            // Unlike the view, this count is not capped at 32, so every reported output gets
            // names.
            int noNumOfCANOutputSet = d.getCurrentNumberOfCANopenOutputSet();

            if (noNumOfCANOutputSet != 0)
            {
                // Adds three names per output in the order label, polarity, function, padding the
                // number to two digits below 10. A count of 2 gives D1_DO01,
                // D1_POLA_CANOPEN_OUTPUT01, D1_FCT_CANOPEN_OUTPUT01, D1_DO02,
                // D1_POLA_CANOPEN_OUTPUT02 and D1_FCT_CANOPEN_OUTPUT02, six entries in all.
                for (int noOutputSet = 1; noOutputSet <= noNumOfCANOutputSet; noOutputSet++)
                {
                    if (noOutputSet < 10)
                    {
                        ListChVars.Add("D1_DO0" + Convert.ToString(noOutputSet));
                        ListChVars.Add("D1_POLA_CANOPEN_OUTPUT0" + Convert.ToString(noOutputSet));
                        ListChVars.Add("D1_FCT_CANOPEN_OUTPUT0" + Convert.ToString(noOutputSet));
                    }
                    else
                    {
                        ListChVars.Add("D1_DO" + Convert.ToString(noOutputSet));
                        ListChVars.Add("D1_POLA_CANOPEN_OUTPUT" + Convert.ToString(noOutputSet));
                        ListChVars.Add("D1_FCT_CANOPEN_OUTPUT" + Convert.ToString(noOutputSet));
                    }

                }
            }
            return ListChVars;
        }

        /// <summary>
        /// Print view
        /// </summary>		
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // A null device yields null rather than an empty table.
            if (d == null)
                return null;

            int noNumOfCANOutputSet = d.getCurrentNumberOfCANopenOutputSet();

            DataTable dt = new DataTable();

            // Every row below fills Name, Display, Value and Unit in this column order.
            dt.Columns.Add("Name", System.Type.GetType("System.String"));
            dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // The first row always holds the localized Outputs text in Name and h in Display,
            // before any output rows.
            dt.Rows.Add(new Object[] { d.Lang["Outputs"].Value, "h", "", "" });

            if (noNumOfCANOutputSet != 0)
            {
                for (int noOutputSet = 1; noOutputSet <= noNumOfCANOutputSet; noOutputSet++)
                {
                    // Each output opens with a title row whose Name is the localized text with the
                    // number appended directly, with no separator.
                    dt.Rows.Add(new Object[] { d.Lang["CANopen output"].Value + noOutputSet, "", "", "" }); //No

                    // Padding to two digits matches the device variable names, so output 4 reads
                    // D1_POLA_CANOPEN_OUTPUT04 and output 11 reads D1_POLA_CANOPEN_OUTPUT11.
                    if (noOutputSet < 10)
                    {
                        LVarParameter v1 = d.Data["D1_POLA_CANOPEN_OUTPUT0" + Convert.ToString(noOutputSet)] as LVarParameter;

                        // A variable that is not an LVarParameter is skipped, so an output can
                        // have its title row without a polarity or function row. With both
                        // present, one output adds three rows, and a count of 2 gives seven rows
                        // including the first.
                        if (v1 != null)
                        {
                            dt.Rows.Add(new Object[] { v1.Num, v1.Label, v1.ValueFormatted, v1.Unit.Label }); //Polarity
                        }

                        LVarParameter v2 = d.Data["D1_FCT_CANOPEN_OUTPUT0" + Convert.ToString(noOutputSet)] as LVarParameter;

                        if (v2 != null)
                        {
                            dt.Rows.Add(new Object[] { v2.Num, v2.Label, v2.ValueFormatted, v2.Unit.Label }); //Function
                        }
                    }

                    else
                    {
                        // Same two lookups without the zero prefix, for outputs 10 and above.
                        LVarParameter v1 = d.Data["D1_POLA_CANOPEN_OUTPUT" + Convert.ToString(noOutputSet)] as LVarParameter;

                        if (v1 != null)
                        {
                            dt.Rows.Add(new Object[] { v1.Num, v1.Label, v1.ValueFormatted, v1.Unit.Label }); //Polarity
                        }

                        LVarParameter v2 = d.Data["D1_FCT_CANOPEN_OUTPUT" + Convert.ToString(noOutputSet)] as LVarParameter;

                        if (v2 != null)
                        {
                            dt.Rows.Add(new Object[] { v2.Num, v2.Label, v2.ValueFormatted, v2.Unit.Label }); //Function
                        }
                    }
                }
            }
            else
            {
                // With no outputs the table ends with a single row holding the localized No
                // CANopen configuration text, two rows in all.
                dt.Rows.Add(new Object[] { d.Lang["No CANopen configuration"].Value, "", "", "" }); //Sin CANopen
            }

            return dt;
        }

        // Each function ComboBox restores its last valid value when its selection becomes empty
        #region selectionchanged management for all 32 Output combobox
        private void D1_FCT_CANOPEN_OUTPUT01_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender must be a ComboBox. Setting SelectedValue back raises SelectionChanged
            // again; when the stored value is in the list, that nested call takes the else branch
            // and stores the same value again.
            ComboBox d1_FCT_CANOPEN_OUTPUT01 = sender as ComboBox;

            if (d1_FCT_CANOPEN_OUTPUT01.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT01.SelectedValue = D1_FCT_CANOPEN_OUTPUT01_oldValue;
            }
            else
            {
                // Convert.ToInt32 turns the selected value into the int kept in the field; a value
                // that cannot be converted throws.
                D1_FCT_CANOPEN_OUTPUT01_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT01.SelectedValue);
            }
        }

        /// <summary>
        /// Same pattern as output 01, with its own remembered value.
        /// </summary>
        private void D1_FCT_CANOPEN_OUTPUT02_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT02 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT02.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT02.SelectedValue = D1_FCT_CANOPEN_OUTPUT02_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT02_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT02.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT03_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT03 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT03.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT03.SelectedValue = D1_FCT_CANOPEN_OUTPUT03_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT03_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT03.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT04_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT04 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT04.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT04.SelectedValue = D1_FCT_CANOPEN_OUTPUT04_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT04_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT04.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT05_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT05 = sender as ComboBox;

            if (d1_FCT_CANOPEN_OUTPUT05.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT05.SelectedValue = D1_FCT_CANOPEN_OUTPUT05_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT05_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT05.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT06_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT06 = sender as ComboBox;

            if (d1_FCT_CANOPEN_OUTPUT06.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT06.SelectedValue = D1_FCT_CANOPEN_OUTPUT06_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT06_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT06.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT07_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT07 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT07.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT07.SelectedValue = D1_FCT_CANOPEN_OUTPUT07_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT07_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT07.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT08_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT08 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT08.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT08.SelectedValue = D1_FCT_CANOPEN_OUTPUT08_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT08_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT08.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT09_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT09 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT09.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT09.SelectedValue = D1_FCT_CANOPEN_OUTPUT09_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT09_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT09.SelectedValue);
            }
        }

        /// <summary>
        /// From output 10 on, the numbers already have two digits and match the variable names
        /// without padding.
        /// </summary>
        private void D1_FCT_CANOPEN_OUTPUT10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT10 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT10.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT10.SelectedValue = D1_FCT_CANOPEN_OUTPUT10_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT10_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT10.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT11 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT11.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT11.SelectedValue = D1_FCT_CANOPEN_OUTPUT11_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT11_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT11.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT12 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT12.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT12.SelectedValue = D1_FCT_CANOPEN_OUTPUT12_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT12_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT12.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT13 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT13.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT13.SelectedValue = D1_FCT_CANOPEN_OUTPUT13_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT13_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT13.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT14 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT14.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT14.SelectedValue = D1_FCT_CANOPEN_OUTPUT14_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT14_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT14.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT15_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT15 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT15.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT15.SelectedValue = D1_FCT_CANOPEN_OUTPUT15_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT15_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT15.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT16 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT16.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT16.SelectedValue = D1_FCT_CANOPEN_OUTPUT16_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT16_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT16.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT17_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT17 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT17.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT17.SelectedValue = D1_FCT_CANOPEN_OUTPUT17_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT17_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT17.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT18_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT18 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT18.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT18.SelectedValue = D1_FCT_CANOPEN_OUTPUT18_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT18_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT18.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT19_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT19 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT19.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT19.SelectedValue = D1_FCT_CANOPEN_OUTPUT19_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT19_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT19.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT20_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT20 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT20.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT20.SelectedValue = D1_FCT_CANOPEN_OUTPUT20_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT20_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT20.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT21_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT21 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT21.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT21.SelectedValue = D1_FCT_CANOPEN_OUTPUT21_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT21_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT21.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT22_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT22 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT22.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT22.SelectedValue = D1_FCT_CANOPEN_OUTPUT22_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT22_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT22.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT23_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT23 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT23.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT23.SelectedValue = D1_FCT_CANOPEN_OUTPUT23_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT23_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT23.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT24_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT24 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT24.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT24.SelectedValue = D1_FCT_CANOPEN_OUTPUT24_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT24_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT24.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT25_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT25 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT25.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT25.SelectedValue = D1_FCT_CANOPEN_OUTPUT25_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT25_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT25.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT26_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT26 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT26.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT26.SelectedValue = D1_FCT_CANOPEN_OUTPUT26_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT26_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT26.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT27_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT27 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT27.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT27.SelectedValue = D1_FCT_CANOPEN_OUTPUT27_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT27_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT27.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT28_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT28 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT28.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT28.SelectedValue = D1_FCT_CANOPEN_OUTPUT28_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT28_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT28.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT29_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT29 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT29.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT29.SelectedValue = D1_FCT_CANOPEN_OUTPUT29_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT29_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT29.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT30_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT30 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT30.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT30.SelectedValue = D1_FCT_CANOPEN_OUTPUT30_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT30_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT30.SelectedValue);
            }
        }

        private void D1_FCT_CANOPEN_OUTPUT31_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT31 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT31.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT31.SelectedValue = D1_FCT_CANOPEN_OUTPUT31_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT31_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT31.SelectedValue);
            }
        }

        /// <summary>
        /// Last of the 32 handlers, matching the 32 rows the view can show.
        /// </summary>
        private void D1_FCT_CANOPEN_OUTPUT32_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox d1_FCT_CANOPEN_OUTPUT32 = sender as ComboBox;
            if (d1_FCT_CANOPEN_OUTPUT32.SelectedValue == null)
            {
                d1_FCT_CANOPEN_OUTPUT32.SelectedValue = D1_FCT_CANOPEN_OUTPUT32_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_OUTPUT32_oldValue = Convert.ToInt32(d1_FCT_CANOPEN_OUTPUT32.SelectedValue);
            }
        }
        #endregion selectionchanged management for all 32 Output comboboxs
        #endregion Method(s)
    }
}
