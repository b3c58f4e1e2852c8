/*
 * Code-behind for a WPF view that edits up to 32 CANopen inputs of the LDeviceLorrotec2 found in
 * its DataContext, and that also builds print data for those inputs. When the view loads, it reads
 * how many inputs are set and shows that many rows of named controls, up to 32. It collapses the
 * rest, and it shows a placeholder label when the count is zero. The function combo boxes and
 * label text boxes keep each input's display label in dev.Data matched to its function value:
 * opening a drop-down records the value, closing it compares and relabels, and an emptied label is
 * rebuilt when its text box loses focus. The static PageVars and GetPrintView work from a device
 * alone and list the same parameters for printing. One SelectionChanged handler per input
 * remembers the last non-null function value and restores it when the selection becomes null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Lorrotec2V1.View 
{
    /// <summary>
    /// InMessConfigVW.xaml 的交互逻辑
    /// </summary>
    public partial class InMessConfigVW : LViewLorrotec2
    {
        /// <summary>
        /// Device shown by this view; it is re-read from DataContext in the load and edit handlers
        /// instead of being cached once.
        /// </summary>
        LDeviceLorrotec2 dev;

        /// <summary>
        /// Number of CANopen inputs reported by the device at load time; it decides which of the 32
        /// rows are shown.
        /// </summary>
        int NumOfNO;
        /// <summary>
        /// Value of the function combo box when its drop-down opened; FCT_IO_DropDownClosed
        /// compares against it and falls back to it. One field serves every combo box, so it relies
        /// on Opened and Closed running as a pair for the same box.
        /// </summary>
        int CBCurrentValue;

        /// <summary>
        /// One remembered function value per input, 01 through 32, each written and read only by
        /// the matching SelectionChanged handler; all of them start at 0.
        /// </summary>
        private int D1_FCT_CANOPEN_INPUT01_oldValue;
        private int D1_FCT_CANOPEN_INPUT02_oldValue;
        private int D1_FCT_CANOPEN_INPUT03_oldValue;
        private int D1_FCT_CANOPEN_INPUT04_oldValue;
        private int D1_FCT_CANOPEN_INPUT05_oldValue;
        private int D1_FCT_CANOPEN_INPUT06_oldValue;
        private int D1_FCT_CANOPEN_INPUT07_oldValue;
        private int D1_FCT_CANOPEN_INPUT08_oldValue;
        private int D1_FCT_CANOPEN_INPUT09_oldValue;
        private int D1_FCT_CANOPEN_INPUT10_oldValue;
        private int D1_FCT_CANOPEN_INPUT11_oldValue;
        private int D1_FCT_CANOPEN_INPUT12_oldValue;
        private int D1_FCT_CANOPEN_INPUT13_oldValue;
        private int D1_FCT_CANOPEN_INPUT14_oldValue;
        private int D1_FCT_CANOPEN_INPUT15_oldValue;
        private int D1_FCT_CANOPEN_INPUT16_oldValue;
        private int D1_FCT_CANOPEN_INPUT17_oldValue;
        private int D1_FCT_CANOPEN_INPUT18_oldValue;
        private int D1_FCT_CANOPEN_INPUT19_oldValue;
        private int D1_FCT_CANOPEN_INPUT20_oldValue;
        private int D1_FCT_CANOPEN_INPUT21_oldValue;
        private int D1_FCT_CANOPEN_INPUT22_oldValue;
        private int D1_FCT_CANOPEN_INPUT23_oldValue;
        private int D1_FCT_CANOPEN_INPUT24_oldValue;
        private int D1_FCT_CANOPEN_INPUT25_oldValue;
        private int D1_FCT_CANOPEN_INPUT26_oldValue;
        private int D1_FCT_CANOPEN_INPUT27_oldValue;
        private int D1_FCT_CANOPEN_INPUT28_oldValue;
        private int D1_FCT_CANOPEN_INPUT29_oldValue;
        private int D1_FCT_CANOPEN_INPUT30_oldValue;
        private int D1_FCT_CANOPEN_INPUT31_oldValue;
        private int D1_FCT_CANOPEN_INPUT32_oldValue;
        /// <summary>
        /// DataContext is not read here; the layout work waits for Loaded, when the device is
        /// expected to be in DataContext.
        /// </summary>
        public InMessConfigVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(InMessConfigVW_Loaded);
        }

        void InMessConfigVW_Loaded(object sender, RoutedEventArgs e)
        {
            new Grid();
            // The cast gives null if DataContext is not an LDeviceLorrotec2, and the next line
            // calls into dev, so the view must be bound to that type.
            dev = this.DataContext as LDeviceLorrotec2;
            NumOfNO = dev.getCurrentNumberOfCANopenInputSet();

            // A count of zero hides the five header rows and shows lblNoIO in their place; any
            // other value, including a negative one, shows the headers and puts GdCANIO into the
            // group box.
            switch (NumOfNO)
            {
                case 0:
                    Tr_Label.Visibility = Visibility.Collapsed;
                    Tr_Validity.Visibility = Visibility.Collapsed;
                    Tr_Delay.Visibility = Visibility.Collapsed;
                    Tr_Direction.Visibility = Visibility.Collapsed;
                    Tr_Function.Visibility = Visibility.Collapsed;
                    lblNoIO.Visibility = Visibility.Visible;
                    break;
                default:
                    Tr_Label.Visibility = Visibility.Visible;
                    Tr_Validity.Visibility = Visibility.Visible;
                    Tr_Delay.Visibility = Visibility.Visible;
                    Tr_Direction.Visibility = Visibility.Visible;
                    Tr_Function.Visibility = Visibility.Visible;
                    lblNoIO.Visibility = Visibility.Collapsed;
                    GBox.Content = GdCANIO;
                    break;
            }
            // Every row is collapsed first, so rows left visible from an earlier Loaded with a
            // larger count do not stay on screen.
            for (int i = 1; i <= 32; i++)
                SetVisibilityIO(i, Visibility.Collapsed);

            // Shows rows 1..NumOfNO and never passes 32, since only 32 rows are named. Example:
            // NumOfNO = 5 leaves rows 1-5 visible and 6-32 collapsed; NumOfNO = 40 shows all 32.
            for (int i = 1; i <= NumOfNO; i++)
            {
                if (i <= 32)
                    SetVisibilityIO(i, Visibility.Visible);
            }
        }

        /// <summary>
        /// Finds the seven controls of one input row by name (prefix + row number, e.g. "CT_IO7")
        /// and gives them all the same visibility. Each of the seven names must exist in the XAML
        /// for every noIO passed in; otherwise FindName returns null and the assignment fails.
        /// </summary>
        public void SetVisibilityIO(int noIO, Visibility setVisible)
        {
            Label lbl = FindName("LBL_IO" + noIO) as Label;
            TextBox lblm = FindName("LBLM_IO" + noIO) as TextBox;
            ComboBox ct = FindName("CT_IO" + noIO) as ComboBox;
            Control tm = FindName("TM_IO" + noIO) as Control;
            Control tmu = FindName("TMU_IO" + noIO) as Control;
            ComboBox polaio = FindName("POLA_IO" + noIO) as ComboBox;
            ComboBox fct = FindName("FCT_IO" + noIO) as ComboBox;

            lbl.Visibility = setVisible;
            lblm.Visibility = setVisible;
            ct.Visibility = setVisible;
            tm.Visibility = setVisible;
            tmu.Visibility = setVisible;
            polaio.Visibility = setVisible;
            fct.Visibility = setVisible;
        }

        #region CANopen control      
        //======================讀取舊值================================
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            // Records the selected function value before the user picks a new one. Nothing is
            // recorded if the sender is not a ComboBox or nothing is selected, so CBCurrentValue
            // keeps the value from the last box opened.
            ComboBox control1 = sender as ComboBox;
            if (control1 == null) { return; }
            LItem item = control1.SelectedItem as LItem;
            if (item == null) { return; }
            CBCurrentValue = item.Value;
        }

        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ComboBox control = sender as ComboBox;
            if (control == null) { return; }
            
            LItem item = control.SelectedItem as LItem;
            if (item == null) return;
            // No relabelling is needed when the user closed the list on the same value.
            if (CBCurrentValue == item.Value) { return; }

            // Value -1 is not accepted as a choice: the box is set back to the value it had when
            // it opened.
            if (item.Value == -1)
            {
                control.SelectedValue = CBCurrentValue;
                return;//return前要把值改回:control.SelectedValue = CBCurrentValue;
            }
            // The input number comes from the control name after its six-character prefix, e.g.
            // "FCT_IO12" gives 12. index is the plain number and index_2 is zero-padded to two
            // digits (7 gives "07"), because the FCT parameters use padded names and the
            // D1_CANOPEN_DI entries do not.
            int i = Convert.ToInt16(control.Name.Substring(6));
            string index = Convert.ToString(i);
            string index_2 = index;
            if (i < 10)
                index_2 = "0" + i;

            int temp = Convert.ToInt32(dev.Data["D1_FCT_CANOPEN_INPUT" + index_2].Value);
            
            // Function 0 gives the input its default label, e.g. input 7 becomes "CANopenInput07"
            // on D1_CANOPEN_DI7.
            if (item.Value == 0)
            {
                dev.Data["D1_CANOPEN_DI" + index].Label = "CANopenInput" + index_2;
                return;
            }
            else
            {
                // Any other function value is looked up as a parameter number, and that
                // parameter's label is copied to the input. If no LVarParameter has that number,
                // the label stays as it was.
                LVarParameter temp2 = dev.GetVarByNum(Convert.ToString(item.Value)) as LVarParameter;
                if (temp2 != null)
                {
                    dev.Data["D1_CANOPEN_DI" + index].Label = temp2.Label;
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles the input's label text box when it loses focus. Empty text rebuilds the default
        /// label from the function parameter; any other text is cleaned of characters outside the
        /// allowed set.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            TextBox tb = sender as TextBox;
            if (tb == null) return;
            if (tb.Text.Length == 0)
            {
                // "LBLM_IO" is seven characters, so "LBLM_IO3" gives 3. Padding follows the same
                // rule as in FCT_IO_DropDownClosed.
                int i = Convert.ToInt16(tb.Name.Substring(7));
                string index = Convert.ToString(i);
                string index_2 = index;
                if (i < 10)
                    index_2 = "0" + i;
                // Unlike the drop-down handler, which uses the newly chosen item, this reads the
                // function value already stored in dev.Data.
                int temp = Convert.ToInt32(dev.Data["D1_FCT_CANOPEN_INPUT" + index_2].Value);
                if (temp == 0)
                {
                    dev.Data["D1_CANOPEN_DI" + index].Label = "CANopenInput" + index_2;
                }
                else
                {
                    LVarParameter temp2 = dev.GetVarByNum(Convert.ToString(temp)) as LVarParameter;
                    if (temp2 != null)
                    {
                        dev.Data["D1_CANOPEN_DI" + index].Label = temp2.Label;
                    }
                }
            }
            else
            {
                // Each character that is not an ASCII letter, digit, space or one of the listed
                // punctuation marks becomes '?'. For example "Pump ä" becomes "Pump ?" and "A,B"
                // becomes "A?B".
                tb.Text = Regex.Replace(tb.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
            }
        }
        #region 列印
        /// <summary>
        /// Lists the parameter names on this page for the given device: for each configured input,
        /// one D1_CANOPEN_DI name plus its CT, TM, POLA and FCT names, so 5 names per input (12
        /// inputs give 60). It returns null for a null device and an empty list when the count is
        /// zero.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> list = new List<string>();
            if (d == null)
                return null;
            int NumOfNO = d.getCurrentNumberOfCANopenInputSet();
            if (NumOfNO != 0)
            {
                for (int i = 1; i <= NumOfNO; i++)
                {
                    list.Add("D1_CANOPEN_DI" + Convert.ToString(i));
                    // Only the four INPUT names are zero-padded below 10. For i = 3 the names are
                    // D1_CANOPEN_DI3 and D1_CT_CANOPEN_INPUT03, and likewise for TM, POLA and FCT.
                    if (i < 10)
                    {
                        list.Add("D1_CT_CANOPEN_INPUT0" + Convert.ToString(i));
                        list.Add("D1_TM_CANOPEN_INPUT0" + Convert.ToString(i));
                        list.Add("D1_POLA_CANOPEN_INPUT0" + Convert.ToString(i));
                        list.Add("D1_FCT_CANOPEN_INPUT0" + Convert.ToString(i));
                    }
                    else
                    {
                        list.Add("D1_CT_CANOPEN_INPUT" + Convert.ToString(i));
                        list.Add("D1_TM_CANOPEN_INPUT" + Convert.ToString(i));
                        list.Add("D1_POLA_CANOPEN_INPUT" + Convert.ToString(i));
                        list.Add("D1_FCT_CANOPEN_INPUT" + Convert.ToString(i));

                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds the print table for this page. It has four string columns (Name, Display, Value,
        /// Unit) and starts with a localized "Inputs" heading row. For each configured input it
        /// adds a title row, followed by one row per parameter that is present in d.Data as an
        /// LVarParameter. It returns null for a null device.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;
            int NumOfNO = d.getCurrentNumberOfCANopenInputSet();

            DataTable table = new DataTable();
            // Type.GetType("System.String") resolves to the same type as typeof(string), so all
            // four columns hold strings.
            table.Columns.Add("Name", System.Type.GetType("System.String"));
            table.Columns.Add("Display", System.Type.GetType("System.String"));
            table.Columns.Add("Value", System.Type.GetType("System.String"));
            table.Columns.Add("Unit", System.Type.GetType("System.String"));
            table.Rows.Add(d.Lang["Inputs"].Value, "h", "", "");
            if (NumOfNO != 0)
            {
                for (int i = 1; i <= NumOfNO; i++)
                {
                    // The title row joins the localized text and the input number with no
                    // separator, e.g. the text for "CANopen input" followed by 4.
                    table.Rows.Add(d.Lang["CANopen input"].Value + i, "", "", "");
                    // Parameter names are zero-padded for inputs 1-9, the same rule PageVars uses,
                    // so both methods refer to the same entries.
                    if (i < 10)
                    {
                        LVarParameter var1 = d.Data["D1_CT_CANOPEN_INPUT0" + Convert.ToString(i)] as LVarParameter;
                        // A parameter that is not an LVarParameter is left out and adds no row, so
                        // one input can have between zero and four rows under its title.
                        if (var1 != null)
                            table.Rows.Add(var1.Num, var1.Label, var1.ValueFormatted, var1.Unit.Label);
                        LVarParameter var2 = d.Data["D1_TM_CANOPEN_INPUT0" + Convert.ToString(i)] as LVarParameter;
                        if (var2 != null)
                            table.Rows.Add(var2.Num, var2.Label, var2.ValueFormatted, var2.Unit.Label);
                        LVarParameter var3 = d.Data["D1_POLA_CANOPEN_INPUT0" + Convert.ToString(i)] as LVarParameter;
                        if (var3 != null)
                            table.Rows.Add(var3.Num, var3.Label, var3.ValueFormatted, var3.Unit.Label);
                        LVarParameter var4 = d.Data["D1_FCT_CANOPEN_INPUT0" + Convert.ToString(i)] as LVarParameter;
                        if (var4 != null)
                            table.Rows.Add(var4.Num, var4.Label, var4.ValueFormatted, var4.Unit.Label);
                    }
                    else
                    {
                        LVarParameter var1 = d.Data["D1_CT_CANOPEN_INPUT" + Convert.ToString(i)] as LVarParameter;
                        if (var1 != null)
                            table.Rows.Add(var1.Num, var1.Label, var1.ValueFormatted, var1.Unit.Label);
                        LVarParameter var2 = d.Data["D1_TM_CANOPEN_INPUT" + Convert.ToString(i)] as LVarParameter;
                        if (var2 != null)
                            table.Rows.Add(var2.Num, var2.Label, var2.ValueFormatted, var2.Unit.Label);
                        LVarParameter var3 = d.Data["D1_POLA_CANOPEN_INPUT" + Convert.ToString(i)] as LVarParameter;
                        if (var3 != null)
                            table.Rows.Add(var3.Num, var3.Label, var3.ValueFormatted, var3.Unit.Label);
                        LVarParameter var4 = d.Data["D1_FCT_CANOPEN_INPUT" + Convert.ToString(i)] as LVarParameter;
                        if (var4 != null)
                            table.Rows.Add(var4.Num, var4.Label, var4.ValueFormatted, var4.Unit.Label);
                    }
                }
            }
            else
            {
                // With no inputs configured, the heading row is followed by a single localized
                // message row.
                table.Rows.Add(d.Lang["No CANopen configuration"].Value, "", "", "");
            }
            return table;
        }
        #endregion
        #region
        /// <summary>
        /// Each SelectionChanged handler keeps its combo box from staying on a null value: a
        /// non-null value is stored, and a null value is replaced by the last stored one (0 if none
        /// was stored yet). Setting SelectedValue here can raise SelectionChanged again; if an item
        /// matches, that nested call takes the storing branch. The cast assumes the sender is a
        /// ComboBox.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT01_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT01_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT01_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same restore-or-store rule for input 02.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT02_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT02_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT02_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 03, using its own field.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT03_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT03_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT03_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 04.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT04_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT04_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT04_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 05.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT05_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT05_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT05_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 06.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT06_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT06_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT06_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 07.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT07_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT07_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT07_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 08.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT08_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT08_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT08_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 09, the last input with a zero-padded name.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT09_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT09_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT09_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 10; names from here on are not padded.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT10_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT10_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 11.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT11_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT11_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 12.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT12_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT12_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 13.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT13_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT13_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 14.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT14_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT14_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 15.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT15_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT15_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT15_oldValue = Convert.ToInt32(box.SelectedValue);
            }
        }

        /// <summary>
        /// Same rule for input 16.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT16_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT16_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 17.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT17_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT17_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT17_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 18.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT18_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT18_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT18_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 19.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT19_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT19_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT19_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 20.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT20_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT20_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT20_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 21.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT21_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT21_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT21_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 22.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT22_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT22_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT22_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 23.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT23_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT23_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT23_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 24.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT24_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT24_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT24_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }

        /// <summary>
        /// Same rule for input 25.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT25_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT25_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT25_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 26.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT26_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT26_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT26_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 27.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT27_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT27_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT27_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 28.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT28_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT28_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT28_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 29.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT29_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT29_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT29_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 30.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT30_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT30_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT30_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 31.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT31_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT31_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT31_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        /// <summary>
        /// Same rule for input 32, the last row that SetVisibilityIO can show.
        /// </summary>
        private void D1_FCT_CANOPEN_INPUT32_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (box.SelectedValue == null)
            {
                box.SelectedValue = D1_FCT_CANOPEN_INPUT32_oldValue;
            }
            else
            {
                D1_FCT_CANOPEN_INPUT32_oldValue = Convert.ToInt32(box.SelectedValue);
            }

        }
        #endregion
    }
}
