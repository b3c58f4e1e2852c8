/*
 * WPF code-behind for a device's CANopen input page: it shows a row of controls for each
 * configured input and keeps each input's function selection and label text within allowed values.
 * When the view loads, it reads the device from DataContext and asks it how many inputs are
 * configured. It collapses all 32 rows, then reveals only that many, and swaps the group box
 * content for the input grid when there is at least one. The function combo boxes share one
 * remembered value across their drop-down events, while each of the 32 SelectionChanged handlers
 * keeps its own last value. The static helpers rebuild the same per-input variable names to
 * produce a name filter and a printable table, independent of any view instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Lorrotec2V1;

namespace DravoVio.Device.Lorrotec2V2.View
{
    /// <summary>
    /// Interaction logic for InMessConfigVW.xaml
    /// </summary>
    public partial class InMessConfigVW : LViewLorrotec2
    {
        /// <summary>
        /// Device taken from DataContext; set on load and set again at the start of the
        /// drop-down-closed and lost-focus handlers.
        /// </summary>
        LDeviceLorrotec2 dev;
        /// <summary>
        /// Number of CANopen inputs the device reports, read once per Loaded event and used to
        /// decide how many rows are visible.
        /// </summary>
        int NumOfNO;
        /// <summary>
        /// Value of the selected item when a function drop-down last opened; one field shared by
        /// every function combo box, so it always belongs to the most recently opened one.
        /// </summary>
        int CBCurrentValue;

		#region Old Value
		/// <summary>
		/// One field per input (01 to 32) holding the last non-null SelectedValue of that input's
		/// function combo box. Each starts at 0 until its handler first sees a selection.
		/// </summary>
		int D1_FCT_CANOPEN_INPUT01_oldValue;
		int D1_FCT_CANOPEN_INPUT02_oldValue;
		int D1_FCT_CANOPEN_INPUT03_oldValue;
		int D1_FCT_CANOPEN_INPUT04_oldValue;
		int D1_FCT_CANOPEN_INPUT05_oldValue;
		int D1_FCT_CANOPEN_INPUT06_oldValue;
		int D1_FCT_CANOPEN_INPUT07_oldValue;
		int D1_FCT_CANOPEN_INPUT08_oldValue;
		int D1_FCT_CANOPEN_INPUT09_oldValue;
		int D1_FCT_CANOPEN_INPUT10_oldValue;
		int D1_FCT_CANOPEN_INPUT11_oldValue;
		int D1_FCT_CANOPEN_INPUT12_oldValue;
		int D1_FCT_CANOPEN_INPUT13_oldValue;
		int D1_FCT_CANOPEN_INPUT14_oldValue;
		int D1_FCT_CANOPEN_INPUT15_oldValue;
		int D1_FCT_CANOPEN_INPUT16_oldValue;
		int D1_FCT_CANOPEN_INPUT17_oldValue;
		int D1_FCT_CANOPEN_INPUT18_oldValue;
		int D1_FCT_CANOPEN_INPUT19_oldValue;
		int D1_FCT_CANOPEN_INPUT20_oldValue;
		int D1_FCT_CANOPEN_INPUT21_oldValue;
		int D1_FCT_CANOPEN_INPUT22_oldValue;
		int D1_FCT_CANOPEN_INPUT23_oldValue;
		int D1_FCT_CANOPEN_INPUT24_oldValue;
		int D1_FCT_CANOPEN_INPUT25_oldValue;
		int D1_FCT_CANOPEN_INPUT26_oldValue;
		int D1_FCT_CANOPEN_INPUT27_oldValue;
		int D1_FCT_CANOPEN_INPUT28_oldValue;
		int D1_FCT_CANOPEN_INPUT29_oldValue;
		int D1_FCT_CANOPEN_INPUT30_oldValue;
		int D1_FCT_CANOPEN_INPUT31_oldValue;
		int D1_FCT_CANOPEN_INPUT32_oldValue;
		#endregion

        /// <summary>
        /// The layout depends on DataContext, so it is built in the Loaded handler rather than
        /// here; Loaded can fire again when the view is re-attached, which reruns that setup.
        /// </summary>
        public InMessConfigVW()
        {
            InitializeComponent();
            this.Loaded += InMessConfigVW_Loaded;
        }

        /// <summary>
        /// Sets up the page for the device's current input count; runs on every Loaded event.
        /// </summary>
        void InMessConfigVW_Loaded(object sender, RoutedEventArgs e)
        {
            Grid GdCAN = new Grid();
            // DataContext must already be an LDeviceLorrotec2 here, because the next line calls a
            // method on the result of the cast directly.
            dev = this.DataContext as LDeviceLorrotec2;
            NumOfNO = dev.getCurrentNumberOfCANopenInputSet();
            
            // A count of zero shows only the "no I/O" label and leaves GBox content untouched; any
            // other count, negative included, shows the four column headers and places GdCANIO in
            // GBox.
            switch (NumOfNO)
            {
                case 0:
                    Tr_Label.Visibility = Visibility.Hidden;
                    Tr_Delay.Visibility = Visibility.Hidden;
                    Tr_Direction.Visibility = Visibility.Hidden;
                    Tr_Function.Visibility = Visibility.Hidden;
                    lblNoIO.Visibility = Visibility.Visible;
                    break;
                default:
                    Tr_Label.Visibility = Visibility.Visible;
                    Tr_Delay.Visibility = Visibility.Visible;
                    Tr_Direction.Visibility = Visibility.Visible;
                    Tr_Function.Visibility = Visibility.Visible;
                    lblNoIO.Visibility = Visibility.Hidden;
                    GBox.Content = GdCANIO;
                    break;
            }

            // Collapsing all 32 rows first means rows past the count are hidden even when the
            // count has shrunk since an earlier load.
            for (int noIO = 1;noIO <= 32;noIO++)
            {
                SetVisibilityIO(noIO, Visibility.Collapsed);
            }
            // Reveals rows 1 to NumOfNO, capped at 32: a count of 40 shows rows 1 to 32 and breaks
            // at 33; a count of 0 or less shows none.
            for (int noIO = 1; noIO <= NumOfNO;noIO++)
            {
                if (noIO <= 32)
                {
                    SetVisibilityIO(noIO, Visibility.Visible);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the six controls of one row by name with an unpadded index, e.g. noIO 7 gives
        /// LBL_IO7, LBLM_IO7, TM_IO7, TMU_IO7, POLA_IO7 and FCT_IO7. Every one of those names must
        /// exist for each index passed in, because the results are used without a null check.
        /// </summary>
        public void SetVisibilityIO(int noIO, Visibility setVisible)
        {
            Label lblVar   = this.FindName("LBL_IO" + noIO) as Label;
            TextBox lblson = this.FindName("LBLM_IO" + noIO) as TextBox;
            Control TMVar  = this.FindName("TM_IO" + noIO) as Control;
            Control TMU    = this.FindName("TMU_IO" + noIO) as Control;
            ComboBox pola  = this.FindName("POLA_IO" + noIO) as ComboBox;
            ComboBox fsVar = this.FindName("FCT_IO" + noIO) as ComboBox;

            lblVar.Visibility = setVisible;
            lblson.Visibility = setVisible;
            TMVar.Visibility = setVisible;
            TMU.Visibility = setVisible;
            pola.Visibility = setVisible;
            fsVar.Visibility = setVisible;
        }
        
        /// <summary>
        /// Records the current selection before the user picks from the list, so DropDownClosed can
        /// compare against it. A null sender or an empty selection leaves the earlier stored value
        /// in place.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, System.EventArgs e)
        {
            ComboBox CB = sender as ComboBox;
            if (CB == null) return;
            LItem item = CB.SelectedItem as LItem;
            if (item == null) return;
            this.CBCurrentValue = item.Value;
        }
        /// <summary>
        /// After the list closes, does nothing if the selection is unchanged. If the newly chosen
        /// item has value -1, it sets SelectedValue back to the value recorded on open, so an item
        /// with value -1 never stays selected through the drop-down.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, System.EventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            ComboBox CB = sender as ComboBox;
            if (CB == null) return;
            LItem item = CB.SelectedItem as LItem;
            if (item == null) return;

            // Comparison against CBCurrentValue, which DropDownOpened set for this same box, since
            // opening and closing happen in pairs.
            if (this.CBCurrentValue == item.Value) return;

            if (item.Value == -1)
            {
                CB.SelectedValue = this.CBCurrentValue;
            }
        }
        
        /// <summary>
        /// When a label box loses focus with empty text, puts a default label back on the matching
        /// D1_CANOPEN_DI variable. Otherwise it swaps every disallowed character in the text for
        /// '?'.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            TextBox CtrlTB = sender as TextBox;
            if (CtrlTB == null) return;

            if (CtrlTB.Text.Length == 0)
            {
                // Skips the 7-character "LBLM_IO" prefix of the control name to get the input
                // number, e.g. "LBLM_IO12" gives 12; the name must follow that pattern or the
                // conversion throws.
                int selectIdx = Convert.ToInt16(CtrlTB.Name.Substring(7));
                string convValue1 = Convert.ToString(selectIdx);
                string convValue2 = convValue1;
                // Function variables use a two-digit number while DI variables do not: for index
                // 5, convValue1 is "5" and convValue2 is "05".
                if (selectIdx < 10)
                {
                    convValue2 = "0" + selectIdx;
                }
                int functionValue = Convert.ToInt32(dev.Data["D1_FCT_CANOPEN_INPUT" + convValue2].Value);
                // Function value 0 gives the generic label, e.g. input 5 gets "CANopenInput05" on
                // D1_CANOPEN_DI5. Any other value is treated as a variable number, and that
                // variable's label is copied; if no LVarParameter has that number, the label is
                // left as it was.
                if(functionValue == 0)
                {
                    dev.Data["D1_CANOPEN_DI" + convValue1].Label = "CANopenInput" + convValue2;
                }
                else
                {
                    LVarParameter Var = dev.GetVarByNum(Convert.ToString(functionValue)) as LVarParameter;
                    if (Var != null)
                    {
                        dev.Data["D1_CANOPEN_DI" + convValue1].Label = Var.Label;
                    }
                }
            }
            else
            {
                // Allowed characters are ASCII letters, digits, space and . ! ? # $ ( ) * + - / :
                // ; = [ ] ^ _; each other character becomes '?', so "Pump ä" becomes "Pump ?".
                CtrlTB.Text = Regex.Replace(CtrlTB.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
            }
        }

        /// <summary>
        /// Builds the names of the variables shown on this page: four per configured input. A null
        /// device returns null (checked only after the list is created), and a count of zero
        /// returns an empty list.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> filter = new List<string>();
            if (d == null) return null;
            int noIO = d.getCurrentNumberOfCANopenInputSet();
            if (noIO == 0) return filter;

            // The count is not capped at 32 here as it is on load. For Idx 3 the names are
            // D1_CANOPEN_DI3 followed by the TM, POLA and FCT names ending in INPUT03; from 10 on,
            // none of the four is padded.
            for (int Idx = 1; Idx <= noIO; Idx++)
            {
                filter.Add("D1_CANOPEN_DI" + Convert.ToString(Idx));
                if (Idx < 10)
                {
                    filter.Add("D1_TM_CANOPEN_INPUT0" + Convert.ToString(Idx));
                    filter.Add("D1_POLA_CANOPEN_INPUT0" + Convert.ToString(Idx));
                    filter.Add("D1_FCT_CANOPEN_INPUT0" + Convert.ToString(Idx));
                }
                else
                {
                    filter.Add("D1_TM_CANOPEN_INPUT" + Convert.ToString(Idx));
                    filter.Add("D1_POLA_CANOPEN_INPUT" + Convert.ToString(Idx));
                    filter.Add("D1_FCT_CANOPEN_INPUT" + Convert.ToString(Idx));
                }
            }

            return filter;
        }

        /// <summary>
        /// Builds a four-column string table for printing. The first row holds the "Inputs" text
        /// with "h" in the Display column; a device with no inputs gets one more row with the
        /// no-configuration text, and null gives null.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;
            int noNO = d.getCurrentNumberOfCANopenInputSet();
            LVarParameter var;

            DataTable printTable = new DataTable();
            // All four columns are System.String; numbers and units are added in their formatted
            // text form.
            printTable.Columns.Add("Name", Type.GetType("System.String"));
            printTable.Columns.Add("Display", Type.GetType("System.String"));
            printTable.Columns.Add("Value", Type.GetType("System.String"));
            printTable.Columns.Add("Unit", Type.GetType("System.String"));
            printTable.Rows.Add(d.Lang["Inputs"].Value, "h", "", "");

            if (noNO == 0)
            {
                printTable.Rows.Add(d.Lang["No CANopen configuration"].Value, "", "", "");
                return printTable;
            }

            // For each input, adds a title row made of the localized text with the index appended,
            // then up to three rows: delay, polarity and function.
            for (int Idx = 1; Idx <= noNO; Idx++)
            {
                printTable.Rows.Add(d.Lang["CANopen input"].Value + Idx, "", "", "");
                // Same zero-padding rule as PageVars: indices 1 to 9 get a leading 0 in the
                // variable name, and D1_CANOPEN_DI variables are not printed.
                if (Idx < 10)
                {
                    // Entries that are missing or not LVarParameter are skipped without leaving a
                    // row; Unit is read directly, so each variable found must have one.
                    var = d.Data["D1_TM_CANOPEN_INPUT0" + Convert.ToString(Idx)] as LVarParameter;
                    if (var != null)
                    {
                        printTable.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                    }

                    var = d.Data["D1_POLA_CANOPEN_INPUT0" + Convert.ToString(Idx)] as LVarParameter;
                    if (var != null)
                    {
                        printTable.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                    }

                    var = d.Data["D1_FCT_CANOPEN_INPUT0" + Convert.ToString(Idx)] as LVarParameter;
                    if (var != null)
                    {
                        printTable.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                    }
                }
                else
                {
                    // Two-digit indices need no padding, e.g. Idx 12 reads D1_TM_CANOPEN_INPUT12.
                    var = d.Data["D1_TM_CANOPEN_INPUT" + Convert.ToString(Idx)] as LVarParameter;
                    if (var != null)
                    {
                        printTable.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                    }

                    var = d.Data["D1_POLA_CANOPEN_INPUT" + Convert.ToString(Idx)] as LVarParameter;
                    if (var != null)
                    {
                        printTable.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                    }

                    var = d.Data["D1_FCT_CANOPEN_INPUT" + Convert.ToString(Idx)] as LVarParameter;
                    if (var != null)
                    {
                        printTable.Rows.Add(var.Num, var.Label, var.ValueFormatted, var.Unit.Label);
                    }
                }
            }
            // Row count is 1 for the header, then 1 title row plus up to 3 variable rows per
            // input, e.g. at most 9 rows for 2 inputs.
            return printTable;
        }
        
        #region Event changed value
		/// <summary>
		/// Every handler in this region follows one pattern for its own input. A null SelectedValue
		/// is replaced with that input's stored value, which raises SelectionChanged again with a
		/// non-null value when a matching item exists; any non-null value is converted to int and
		/// stored. The stored value is 0 until the first non-null selection.
		/// </summary>
		private void D1_FCT_CANOPEN_INPUT01_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT01_oldValue;
                return;
            }
            // Convert.ToInt32 needs SelectedValue to be numeric or numeric text; this value is
            // what a later null selection is restored to.
            D1_FCT_CANOPEN_INPUT01_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT02_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT02_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT02_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT03_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT03_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT03_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT04_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT04_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT04_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT05_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT05_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT05_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT06_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT06_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT06_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT07_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT07_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT07_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT08_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT08_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT08_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT09_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT09_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT09_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		/// <summary>
		/// Same pattern for input 10; the first two-digit index, named like the others with no
		/// padding change.
		/// </summary>
		private void D1_FCT_CANOPEN_INPUT10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT10_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT10_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT11_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT11_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT12_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT12_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT13_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT13_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT13_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT14_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT14_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT14_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT15_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT15_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT15_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		/// <summary>
		/// Same pattern for input 16, using only its own stored field.
		/// </summary>
		private void D1_FCT_CANOPEN_INPUT16_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT16_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT16_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT17_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT17_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT17_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT18_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT18_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT18_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT19_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT19_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT19_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT20_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT20_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT20_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT21_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT21_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT21_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT22_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT22_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT22_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT23_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT23_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT23_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		/// <summary>
		/// Same pattern for input 24.
		/// </summary>
		private void D1_FCT_CANOPEN_INPUT24_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT24_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT24_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT25_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT25_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT25_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT26_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT26_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT26_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT27_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT27_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT27_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT28_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT28_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT28_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT29_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT29_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT29_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT30_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT30_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT30_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		private void D1_FCT_CANOPEN_INPUT31_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT31_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT31_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		/// <summary>
		/// Same pattern for input 32, the last row that SetVisibilityIO can show.
		/// </summary>
		private void D1_FCT_CANOPEN_INPUT32_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_FCT_CANOPEN_INPUT32_oldValue;
                return;
            }
            D1_FCT_CANOPEN_INPUT32_oldValue = Convert.ToInt32(cb.SelectedValue);
        }
		#endregion
    }
}
