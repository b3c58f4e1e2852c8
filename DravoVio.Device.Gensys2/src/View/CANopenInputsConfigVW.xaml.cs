/*
 * Builds and maintains the configuration page for up to 40 CANopen inputs bound to an
 * LDeviceGensys2 data context, and produces the matching variable list and table for printing. On
 * load it reads how many inputs the device has set and clamps that to IOMax. It then shows either
 * the input grid or a "no inputs" label, hides every per-input control and shows the first N
 * again, finding each control by a name prefix plus index. Event handlers stop function combo
 * boxes from keeping an empty or excluded selection, and restore a default label when a label box
 * is left empty. The static printing methods map each input index to five device variable names in
 * a fixed order, and GetPrintView reads them back in groups of five.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Gensys2.View
{
	/// <summary>
	/// Interaction logic for CANopenInputsConfigVW.xaml
	/// </summary>
	public partial class CANopenInputsConfigVW : LViewGensys2
	{
	    /// <summary>
	    /// Upper bound on input rows: the view expects controls suffixed 1 through 40, and both the
	    /// view and the printing methods clamp the device's count to this value.
	    /// </summary>
	    private const int IOMax = 40;
	    /// <summary>
	    /// Assigned from DataContext in Loaded and again in some handlers; SetVisibilityIO reads
	    /// it, so it must be assigned before that method runs.
	    /// </summary>
	    private LDeviceGensys2 dev;
        /// <summary>
        /// Number of inputs shown, after clamping to IOMax; zero selects the "no inputs" layout.
        /// </summary>
        private int NumOfNO; //NumOfCanOpenInput

        public CANopenInputsConfigVW()
        {
            this.InitializeComponent();
            // Setup is deferred to Loaded, where DataContext is read as the device; the
            // constructor only builds the XAML tree.
            this.Loaded += new RoutedEventHandler(this.CANopenInputsConfigVW_Loaded);
        }

        private void CANopenInputsConfigVW_Loaded(object sender, RoutedEventArgs e)
        {
            Grid subGrid = new Grid();
            // The as-cast yields null when DataContext is not an LDeviceGensys2, and the next line
            // would then throw on the method call.
            dev = this.DataContext as LDeviceGensys2;
            NumOfNO = dev.getCurrentNumberOfCANopenInputSet();

            // A device reporting more than 40 inputs still shows only 40 rows, because no controls
            // exist past index 40.
            if (NumOfNO > IOMax)
                NumOfNO = IOMax;

            // A count of zero collapses the five header rows and shows lblNoIO; any other count
            // shows the headers, hides lblNoIO and puts GdCANIO into GBox.
            switch (NumOfNO)
            {
                case 0: //No CANopen Inputs present
                    Tr_Label.Visibility = Visibility.Collapsed;
                    Tr_Validity.Visibility = Visibility.Collapsed;
                    Tr_Delay.Visibility = Visibility.Collapsed;
                    Tr_Direction.Visibility = Visibility.Collapsed;
                    Tr_Function.Visibility = Visibility.Collapsed;
                    lblNoIO.Visibility = Visibility.Visible;
                    break;
                default: //CANopenInputs are present
                    Tr_Label.Visibility = Visibility.Visible;
                    Tr_Validity.Visibility = Visibility.Visible;
                    Tr_Delay.Visibility = Visibility.Visible;
                    Tr_Direction.Visibility = Visibility.Visible;
                    Tr_Function.Visibility = Visibility.Visible;
                    lblNoIO.Visibility = Visibility.Collapsed;
                    GBox.Content = GdCANIO;
                    break;
            }
               

            // Every row is hidden first so rows beyond the current count stay hidden; with a count
            // of 12 the next loop shows rows 1–12 and leaves 13–40 collapsed.
            for (int i = 1; i <= IOMax; i++)
            {
                SetVisibilityIO(i, Visibility.Collapsed);
            }

            for (int k = 1; k <= NumOfNO; k++)
            {
                SetVisibilityIO(k, Visibility.Visible);
            }

            // Below the advanced level, a shown function combo whose selected value is 2850 is
            // disabled so the user cannot change it; only the first NumOfNO combos are checked,
            // the ones just made visible.
            if (!dev.LevelAdvanced)
            {
                for (int i = 1; i <= NumOfNO; i++)
                {
                    ComboBox Fct = (ComboBox)this.FindName("FCT_IO" + i);
                    // Convert.ToInt32 turns a null SelectedValue into 0, so a combo with no
                    // selection is left enabled.
                    if (Convert.ToInt32(Fct.SelectedValue) == 2850)
                        Fct.IsEnabled = false;
                }
            }

        }

		/// <summary>
		/// Sets one visibility on all seven controls of input row noIO, found by name prefix plus
		/// index (noIO 3 finds LBL_IO3, LBLM_IO3 and so on). Each name must exist for the index, or
		/// the property assignment throws a null reference. The method reads dev, so Loaded must
		/// have assigned it first.
		/// </summary>
		public void SetVisibilityIO(int noIO, Visibility setVisible)
		{
			Label LBL_IO = (Label)this.FindName("LBL_IO" + noIO);
			TextBox LBLM_IO = (TextBox)this.FindName("LBLM_IO" + noIO);			
			ComboBox CT_IO = (ComboBox)this.FindName("CT_IO" + noIO);
			Control TM_IO = (Control)this.FindName("TM_IO" + noIO);
			Control TMU_IO = (Control)this.FindName("TMU_IO" + noIO);
			ComboBox POLA_IO = (ComboBox)this.FindName("POLA_IO" + noIO);			
			ComboBox FCT_IO = (ComboBox)this.FindName("FCT_IO" + noIO);

			LBL_IO.Visibility = setVisible;
			LBLM_IO.Visibility = setVisible;
			CT_IO.Visibility = setVisible;
			TM_IO.Visibility = setVisible;
			TMU_IO.Visibility = setVisible;
			POLA_IO.Visibility = setVisible;
			FCT_IO.Visibility = setVisible;

			// When dev.IsGSoftv5 is false, TM_IO is disabled whether the row is being shown or
			// hidden; nothing in this class enables it again.
			if (!dev.IsGSoftv5)
			{
				TM_IO.IsEnabled = false;
			}
		}

        /// <summary>
        /// Value of a function combo's selection when its drop-down opened; one field serves every
        /// combo wired to these handlers, and FCT_IO_DropDownClosed compares against it.
        /// </summary>
        private int CBCurrentValue;
        /// <summary>
        /// Records the selection's LItem.Value before the user picks; a sender that is not a
        /// ComboBox, or a selection that is not an LItem, leaves the stored value unchanged.
        /// </summary>
        private void FCT_IO_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null)
                return;

            LItem itm = cb.SelectedItem as LItem;
            if (itm == null)
                return;

            CBCurrentValue = itm.Value;
        }

        /// <summary>
        /// Runs after the user closes a function drop-down and compares the new item's Value with
        /// the one captured on opening.
        /// </summary>
        private void FCT_IO_DropDownClosed(object sender, EventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ComboBox cb = sender as ComboBox;
            if (cb == null)
                return;

            LItem itm = cb.SelectedItem as LItem;
            if (itm == null)
                return;

            // Closing without changing the selection does nothing.
            if (CBCurrentValue == itm.Value)
                return;

            // An item whose Value is -1 cannot stay selected: the selection returns to the value
            // captured on opening. The assignment also raises that combo's SelectionChanged
            // handler.
            if (itm.Value == -1) //EXC
            {
                cb.SelectedValue = CBCurrentValue;
                return;
            }

            // The input index comes from the combo's name after the six-character "FCT_IO" prefix,
            // so "FCT_IO7" gives 7 and "FCT_IO23" gives 23.
            int noOf = Convert.ToInt16(cb.Name.Substring(6));
            string noOfString = Convert.ToString(noOf);

            if (noOf < 10)
            {
                String number = "0" + noOf;
            }
        }

        /// <summary>
        /// When the user leaves a label box, an empty box gets a default label written to the
        /// device, and a non-empty one has its disallowed characters replaced.
        /// </summary>
        private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensys2;
            TextBox TbLabel = sender as TextBox;
            if (TbLabel == null)
            {
                return;
            }

            // An empty text means the user cleared the label, so the device's label variable is
            // given a default instead.
            if (TbLabel.Text.Length == 0)
            {
                // The index comes from the box's name after the seven-character "LBLM_IO" prefix,
                // so "LBLM_IO12" gives 12.
                int noIO = Convert.ToInt16(TbLabel.Name.Substring(7));
                string noIOString = Convert.ToString(noIO);
                string number = noIOString;

                // Pads to two digits for the default name: 5 becomes "05", giving
                // "CANopenInput05", while 12 stays "12".
                if (noIO < 10)
                {
                    number = "0" + noIO;
                }

                String varNameLabel;

                // Label variables run in two blocks: inputs 1–20 map to V2283–V2302 (input 12
                // gives V2294), and inputs 21–40 map to V2565–V2584 (input 25 gives V2569).
                if (noIO <= 20)
                {
                    varNameLabel = "V" + Convert.ToString(2283 + noIO - 1);
                }
                else
                {
                    varNameLabel = "V" + Convert.ToString(2565 + noIO - 21);
                }

                // The input's function variable lies in one of three blocks: 1–10 map to
                // V1328–V1337, 11–20 to V1368–V1377, and 21–40 to V1680–V1699. These are the same
                // numbers PageVars lists last for each input.
                int FctValue;
                if (noIO <= 10)
                {
                    FctValue = Convert.ToInt32(dev.Data["V" + (1328 + noIO - 1)].Value);
                }
                else if (noIO > 10 && noIO <= 20)
                {
                    FctValue = Convert.ToInt32(dev.Data["V" + (1368 + noIO - 11)].Value);
                }
                else
                {
                    FctValue = Convert.ToInt32(dev.Data["V" + (1680 + noIO - 21)].Value);
                }

                // A function value of 0 or 1 gets the generic "CANopenInput" name plus the padded
                // index; any other value copies the label of the variable that value names.
                if (FctValue == 0 || FctValue == 1)
                {
                    dev.Data[varNameLabel].Label = "CANopenInput" + number;
                }
                else
                {
                    // The function value is formatted as a four-digit variable key, so 42 becomes
                    // "V0042". The as-cast yields null when that entry is not an LVarParameter.
                    LVarParameter FctSet = dev.Data[String.Format("V{0:D4}", FctValue)] as LVarParameter;
                    dev.Data[varNameLabel].Label = FctSet.Label;
                }
            }
            else
            {
                string txtLabel;

                txtLabel = TbLabel.Text;
                // Any character outside letters, digits, space and the listed punctuation is
                // replaced with '?'. For example "Pump é1" becomes "Pump ?1". The filtered text is
                // written back to the box.
                TbLabel.Text = Regex.Replace(txtLabel, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
            }
        }

        /// <summary>
        /// Last non-null selected value of FCT_IO1; it starts at 0 and is the value restored if the
        /// selection becomes null.
        /// </summary>
        private int FCT_IO1_oldValue;
		/// <summary>
		/// Keeps FCT_IO1 from ending on a null selection. Each of the numbered handlers below
		/// repeats this logic for its own combo and field.
		/// </summary>
		private void FCT_IO1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{ 
		    ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {                
                // Assigning the old value raises this handler again. If that value matches an
                // item, SelectedValue is then non-null and it is stored as the old value again.
                CB.SelectedValue = FCT_IO1_oldValue;
                return;
            }
			FCT_IO1_oldValue = Convert.ToInt32(CB.SelectedValue);
		}

        private int FCT_IO2_oldValue;
        private void FCT_IO2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO2_oldValue;
                return;
            }
            FCT_IO2_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO3_oldValue;
		private void FCT_IO3_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO3_oldValue;
                return;
            }
            FCT_IO3_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO4_oldValue;
        private void FCT_IO4_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO4_oldValue;
                return;
            }
            FCT_IO4_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO5_oldValue;
		private void FCT_IO5_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO5_oldValue;
                return;
            }
            FCT_IO5_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO6_oldValue;
		private void FCT_IO6_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO6_oldValue;
                return;
            }
            FCT_IO6_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO7_oldValue;
		private void FCT_IO7_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO7_oldValue;
                return;
            }
            FCT_IO7_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO8_oldValue;
        private void FCT_IO8_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{		
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO8_oldValue;
                return;
            }
            FCT_IO8_oldValue = Convert.ToInt32(CB.SelectedValue);
       }

		private int FCT_IO9_oldValue;
		private void FCT_IO9_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO9_oldValue;
                return;
            }
            FCT_IO9_oldValue = Convert.ToInt32(CB.SelectedValue);
       }

		private int FCT_IO10_oldValue;
		private void FCT_IO10_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO10_oldValue;
                return;
            }
            FCT_IO10_oldValue = Convert.ToInt32(CB.SelectedValue);
		}

        private int FCT_IO11_oldValue;
        private void FCT_IO11_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO11_oldValue;
                return;
            }
            FCT_IO11_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO12_oldValue;
        private void FCT_IO12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO12_oldValue;
                return;
            }
            FCT_IO12_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO13_oldValue;
		private void FCT_IO13_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO13_oldValue;
                return;
            }
            FCT_IO13_oldValue = Convert.ToInt32(CB.SelectedValue);
        }
		
        private int FCT_IO14_oldValue;
		private void FCT_IO14_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO14_oldValue;
                return;
            }
            FCT_IO14_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO15_oldValue;
		private void FCT_IO15_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO15_oldValue;
                return;
            }
            FCT_IO15_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO16_oldValue;
		private void FCT_IO16_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO16_oldValue;
                return;
            }
            FCT_IO16_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO17_oldValue;
        private void FCT_IO17_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO17_oldValue;
                return;
            }
            FCT_IO17_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO18_oldValue;
        private void FCT_IO18_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO18_oldValue;
                return;
            }
            FCT_IO18_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO19_oldValue;
        private void FCT_IO19_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO19_oldValue;
                return;
            }
            FCT_IO19_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO20_oldValue;
		private void FCT_IO20_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO20_oldValue;
                return;
            }
            FCT_IO20_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO21_oldValue;
		private void FCT_IO21_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO21_oldValue;
                return;
            }
            FCT_IO21_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        private int FCT_IO22_oldValue;
		private void FCT_IO22_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO22_oldValue;
                return;
            }
            FCT_IO22_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO23_oldValue;
        private void FCT_IO23_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO23_oldValue;
                return;
            }
            FCT_IO23_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO24_oldValue;
        private void FCT_IO24_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO24_oldValue;
                return;
            }
            FCT_IO24_oldValue = Convert.ToInt32(CB.SelectedValue);
        }
        
		private int FCT_IO25_oldValue;
        private void FCT_IO25_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO25_oldValue;
                return;
            }
            FCT_IO25_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO26_oldValue;
        private void FCT_IO26_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO26_oldValue;
                return;
            }
            FCT_IO26_oldValue = Convert.ToInt32(CB.SelectedValue);
        }
        
        private int FCT_IO27_oldValue;
        private void FCT_IO27_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO27_oldValue;
                return;
            }
            FCT_IO27_oldValue = Convert.ToInt32(CB.SelectedValue);
        }
        
		private int FCT_IO28_oldValue;
        private void FCT_IO28_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO28_oldValue;
                return;
            }
            FCT_IO28_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO29_oldValue;
        private void FCT_IO29_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO29_oldValue;
                return;
            }
            FCT_IO29_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO30_oldValue;
        private void FCT_IO30_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO30_oldValue;
                return;
            }
            FCT_IO30_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO31_oldValue;
        private void FCT_IO31_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{		
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO31_oldValue;
                return;
            }
            FCT_IO31_oldValue = Convert.ToInt32(CB.SelectedValue);
       }

		private int FCT_IO32_oldValue;
        private void FCT_IO32_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO32_oldValue;
                return;
            }
            FCT_IO32_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO33_oldValue;
        private void FCT_IO33_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO33_oldValue;
                return;
            }
            FCT_IO33_oldValue = Convert.ToInt32(CB.SelectedValue);
		}

		private int FCT_IO34_oldValue;
        private void FCT_IO34_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO34_oldValue;
                return;
            }
            FCT_IO34_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO35_oldValue;
        private void FCT_IO35_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO35_oldValue;
                return;
            }
            FCT_IO35_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO36_oldValue;
        private void FCT_IO36_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO36_oldValue;
                return;
            }
            FCT_IO36_oldValue = Convert.ToInt32(CB.SelectedValue);
        }
        
        private int FCT_IO37_oldValue;
        private void FCT_IO37_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO37_oldValue;
                return;
            }
            FCT_IO37_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO38_oldValue;
        private void FCT_IO38_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO38_oldValue;
                return;
            }
            FCT_IO38_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO39_oldValue;
		private void FCT_IO39_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO39_oldValue;
                return;
            }
            FCT_IO39_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

		private int FCT_IO40_oldValue;
        /// <summary>
        /// Handlers and old-value fields run from 1 to 40, one per combo, matching IOMax.
        /// </summary>
        private void FCT_IO40_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            ComboBox CB = sender as ComboBox;
            if (CB.SelectedValue == null)
            {
                CB.SelectedValue = FCT_IO40_oldValue;
                return;
            }
            FCT_IO40_oldValue = Convert.ToInt32(CB.SelectedValue);
        }

        #region Printing Methods
        /// <summary>
        /// Lists the device variable names printed for each configured input, five per input in
        /// this order: label (prefixed "L"), three more parameters, then the function variable. A
        /// null device returns null, and a count of zero returns an empty list.
        /// </summary>
        public static List<String> PageVars(LDeviceGensys2 d)
        {
            List<string> list = new List<string>();
            // The list is created before the null check, so a null device still returns null
            // rather than an empty list.
            if (d == null) { return null; }

            int NumOfNO = d.getCurrentNumberOfCANopenInputSet();
            // Clamped the same way as in Loaded, so print output never lists more rows than the
            // view can show.
            if (NumOfNO > IOMax) { NumOfNO = IOMax; }
            if (NumOfNO != 0)
            {
                for (int i = 1; i <= NumOfNO; i++)
                {
                    if (i <= 10)
                    {
                        // Inputs 1–10 give names such as L2285, V1350, V1340, V1360 and V1330 for
                        // input 3.
                        list.Add("L" + Convert.ToString(2283 + i - 1));
                        list.Add("V" + Convert.ToString(1348 + i - 1));
                        list.Add("V" + Convert.ToString(1338 + i - 1));
                        list.Add("V" + Convert.ToString(1358 + i - 1));
                        list.Add("V" + Convert.ToString(1328 + i - 1));
                    }
                    else if (i > 10 && i <= 20)
                    {
                        // For inputs 11–20 the label number still continues from 2283 (input 11
                        // gives L2293), while the other four restart from base numbers offset by
                        // 11 (input 11 gives V1388, V1378, V1398, V1368).
                        list.Add("L" + Convert.ToString(2283 + i - 1));
                        list.Add("V" + Convert.ToString(1388 + i - 11));
                        list.Add("V" + Convert.ToString(1378 + i - 11));
                        list.Add("V" + Convert.ToString(1398 + i - 11));
                        list.Add("V" + Convert.ToString(1368 + i - 11));
                    }
                    else
                    {
                        // Inputs 21–40 use a separate set of bases; input 21 gives L2565, V1640,
                        // V4170, V1660 and V1680.
                        list.Add("L" + Convert.ToString(2565 + i - 21));
                        list.Add("V" + Convert.ToString(1640 + i - 21));
                        list.Add("V" + Convert.ToString(4170 + i - 21));
                        list.Add("V" + Convert.ToString(1660 + i - 21));
                        list.Add("V" + Convert.ToString(1680 + i - 21));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a four-column table of Name, Display, Value and Unit for printing. It starts with
        /// a heading row, then for each input adds an "Input n" row followed by one row per
        /// variable from PageVars. Returns null for a null device.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            if (d == null) { return null; }

            int NumOfNO = d.getCurrentNumberOfCANopenInputSet();
            if (NumOfNO > IOMax) { NumOfNO = IOMax; }

            DataTable tbl = new DataTable();
            tbl.Columns.Add("Name", Type.GetType("System.String"));
            tbl.Columns.Add("Display", Type.GetType("System.String"));
            tbl.Columns.Add("Value", Type.GetType("System.String"));
            tbl.Columns.Add("Unit", Type.GetType("System.String"));

            // The heading row carries "h" in the Display column, unlike every other row; its text
            // comes from the device's language table.
            tbl.Rows.Add(new object[] { d.Lang["CANopen inputs"].Value, "h", "", "", });

            if (NumOfNO != 0)
            {
                // PageVars adds exactly five names per input in a fixed order, so input i
                // (0-based) owns entries 5*i to 5*i+4. Changing either method's count or order
                // breaks the other.
                List<string> pageVars = PageVars(d);
                for (int i = 0; i < NumOfNO; i++)
                {
                    tbl.Rows.Add(new object[] { "Input " + (i + 1), "", "", "", });
                    for (int j = 5 * i; j < 5 * i + 5; j++)
                    {
                        // Only label entries contain "L", since the other names are "V" plus
                        // digits; the label is looked up under its "V" key, the same key
                        // CtrlIOLbl_LostFocus writes to.
                        if (pageVars[j].Contains("L"))
                        {
                            pageVars[j] = pageVars[j].Replace("L", "V");
                        }

                        // The as-cast yields null when an entry is not an LVarParameter; each row
                        // takes the variable's name, label, formatted value and unit label.
                        LVarParameter vm = d.Data[pageVars[j]] as LVarParameter;
                        tbl.Rows.Add(new object[] { vm.Name, vm.Label, vm.ValueFormatted, vm.Unit.Label });
                    }
                }
            }
            else
            {
                // With no inputs configured, the table holds only the heading row and this single
                // message row.
                tbl.Rows.Add(new object[] { "No CANopen configuration", "", "", "", });
            }

            return tbl;
        }
        #endregion
    }
}
