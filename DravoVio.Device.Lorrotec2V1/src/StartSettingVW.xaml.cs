/*
 * When the view loads, it checks whether any of the device's output, relay or CANopen output
 * function parameters holds one of three function values, and it shows or hides the matching crank
 * drop-out row for each value. The external-start combo box hides both the crank and the
 * check-before-start groups when set to 1, and shows them again when set to 0. Static name lists
 * drive the printable DataTable, which has a crank section and a check-before-start section.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Collections.Generic;
using System.Data;
namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for StartSettingVW.xaml
	/// </summary>
	public partial class StartSettingVW : LViewLorrotec2
	{
		/// <summary>
		/// Assigned from DataContext on every call to isCrankOutputSet; the class has no other
		/// setter.
		/// </summary>
		LDeviceLorrotec2 dev;
        public StartSettingVW() 
		{
            InitializeComponent();
            Loaded += StartSettingVW_Loaded;


        }
        /// <summary>
        /// Each crank row is decided on its own: for example, if only one output carries the second
        /// value, only the crank 2 row is visible.
        /// </summary>
        private void StartSettingVW_Loaded(object sender, RoutedEventArgs e)
        {
            if (isCrankOutputSet(4652))
            {
                D1_CRANK1_DROP_OUT_Visibility(true);
            }
            else
            {
                D1_CRANK1_DROP_OUT_Visibility(false);
            }
            if (isCrankOutputSet(4653))
            {
                D1_CRANK2_DROP_OUT_Visibility(true);
            }
            else
            {
                D1_CRANK2_DROP_OUT_Visibility(false);
            }
            if (isCrankOutputSet(4654))
            {
                D1_CRANK3_DROP_OUT_Visibility(true);
            }
            else
            {
                D1_CRANK3_DROP_OUT_Visibility(false);
            }

        }

        /// <summary>
        /// Scans 6 outputs, then 2 relays, then 32 CANopen outputs, 40 entries in all, and returns
        /// true at the first match; it returns false only when none match. Convert.ToInt16 throws
        /// if a stored value is outside the Int16 range or cannot be converted.
        /// </summary>
        private bool isCrankOutputSet(int FunctionValue)
        {
            dev = DataContext as LDeviceLorrotec2;

            // Builds the keys D1_OUTPUT1_FUNCTION through D1_OUTPUT6_FUNCTION.
            for (int i = 1; i <= 6; i++)
            {
                if (Convert.ToInt16(dev.Data["D1_OUTPUT" + i + "_FUNCTION"].Value) == FunctionValue)
                {
                    return true;

                }
            }
            for (int i = 1; i <= 2; i++)
            {
                if (Convert.ToInt16(dev.Data["D1_RELAY" + i + "_FUNCTION"].Value) == FunctionValue)
                {
                    return true;
                }
            }
            for (int i = 1; i <= 32; i++)
            {
                // CANopen keys use two-digit numbers: i = 7 gives D1_FCT_CANOPEN_OUTPUT07, while i
                // = 12 gives D1_FCT_CANOPEN_OUTPUT12.
                if (i < 10)
                {
                    if (Convert.ToInt16(dev.Data["D1_FCT_CANOPEN_OUTPUT0" + i].Value) == FunctionValue)
                    {
                        return true;
                    }
                }
                else
                {
                    if (Convert.ToInt16(dev.Data["D1_FCT_CANOPEN_OUTPUT" + i].Value) == FunctionValue)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// All ten parameters on the page: _group1 followed by _group2, in the same order.
        /// </summary>
        static List<string> _pageVars = new List<string>()
		{
			 "D1_EXTERNAL_START",
			"D1_NB_TENTATIVE_STARTER",
			"D1_STARTER_CONFIG",
			"D1_1ST_STARTER",
			"D1_CRANK1_DROP_OUT",
			"D1_CRANK2_DROP_OUT",
			"D1_CRANK3_DROP_OUT",
            //CHEK BEFORE START
            "D1_LV_WATER_TEMP_PREGLOW",
			"D1_LV_OIL_PRESS_PRELUB",
			"D1_SEUIL_COOLING"
        };

        public static List<string> PageVars
		{
			get { return _pageVars; }
		}
		/// <summary>
		/// Parameters printed under the crank settings label.
		/// </summary>
		static List<string> _group1 = new List<string>
		{
			"D1_EXTERNAL_START",
			"D1_NB_TENTATIVE_STARTER",
			"D1_STARTER_CONFIG",
			"D1_1ST_STARTER",
			"D1_CRANK1_DROP_OUT",
			"D1_CRANK2_DROP_OUT",
			"D1_CRANK3_DROP_OUT"
            };

		/// <summary>
		/// Parameters printed under the check-before-start label.
		/// </summary>
		static List<string> _group2 = new List<string>
		{
			//CHEK BEFORE START
			"D1_LV_WATER_TEMP_PREGLOW",
			"D1_LV_OIL_PRESS_PRELUB",
			"D1_SEUIL_COOLING"
        };

		/// <summary>
		/// Returns null for a null device. Otherwise it builds four string columns, adds a title
		/// row marked "h" in the Display column, and then adds a label row and the matching
		/// parameter rows for each group. Names that are missing from Data or are not an
		/// LVarParameter are skipped without a row. Title and label rows pass only three values, so
		/// their Unit cell keeps its default.
		/// </summary>
		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			if (d == null)
				return null;
			DataTable table = new DataTable();
			table.Columns.Add("Name", Type.GetType("System.String"));
			table.Columns.Add("Display", Type.GetType("System.String"));
			table.Columns.Add("Value", Type.GetType("System.String"));
			table.Columns.Add("Unit", Type.GetType("System.String"));

			table.Rows.Add(d.Lang["Start settings"].Value, "h", "");
			table.Rows.Add(d.Lang["Crank settings"].Value, "", "");
			foreach (var item in _group1)
			{
				LVarParameter par = d.Data[item] as LVarParameter;
				if (par != null)
				{
					table.Rows.Add(
						par.Num,
						par.Label,
						par.ValueFormatted,
						par.Unit.Label);
				}
			}
			table.Rows.Add(d.Lang["Check before start"].Value, "", "");
			foreach (var item in _group2)
			{
				LVarParameter par = d.Data[item] as LVarParameter;
				if (par != null)
				{
					table.Rows.Add(
						par.Num,
						par.Label,
						par.ValueFormatted,
						par.Unit.Label);
				}
			}
			return table;
		}
		/// <summary>
		/// Returns without change if the sender is not a ComboBox or nothing is selected. Item
		/// values other than 0 and 1 leave visibility as it is.
		/// </summary>
		private void D1_EXTERNAL_START_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox box = sender as ComboBox;
			if (box == null)
				return;
			LItem item = box.SelectedItem as LItem;
			if (item == null)
				return;
			switch (item.Value)
			{
				case 0: // disable
					gCrank.Visibility = Visibility.Visible;
					gCheck.Visibility = Visibility.Visible;
					break;
				case 1: // enable
					gCrank.Visibility = Visibility.Hidden;
					gCheck.Visibility = Visibility.Hidden;
					break;
			}
		}
		/// <summary>
		/// Switches the four controls of crank row 1 together. Hidden keeps their layout space, so
		/// the other rows do not move.
		/// </summary>
		private void D1_CRANK1_DROP_OUT_Visibility(bool visible)
        {
            if (visible == false)
            {
				CRANK1_DSP.Visibility = Visibility.Hidden;
				CRANK1_NUD.Visibility = Visibility.Hidden;
				CRANK1_UDSP.Visibility = Visibility.Hidden;
				CRANK1_SL.Visibility = Visibility.Hidden;
			}
            else
            {
				CRANK1_DSP.Visibility = Visibility.Visible;
				CRANK1_NUD.Visibility = Visibility.Visible;
				CRANK1_UDSP.Visibility = Visibility.Visible;
				CRANK1_SL.Visibility = Visibility.Visible;
			}
		}
		/// <summary>
		/// Same as the crank 1 method, for the four crank 2 controls.
		/// </summary>
		private void D1_CRANK2_DROP_OUT_Visibility(bool visible)
		{
			if (visible == false)
			{
				CRANK2_DSP.Visibility = Visibility.Hidden;
				CRANK2_NUD.Visibility = Visibility.Hidden;
				CRANK2_UDSP.Visibility = Visibility.Hidden;
				CRANK2_SL.Visibility = Visibility.Hidden;
			}
			else
			{
				CRANK2_DSP.Visibility = Visibility.Visible;
				CRANK2_NUD.Visibility = Visibility.Visible;
				CRANK2_UDSP.Visibility = Visibility.Visible;
				CRANK2_SL.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Same as the crank 1 method, for the four crank 3 controls.
		/// </summary>
		private void D1_CRANK3_DROP_OUT_Visibility(bool visible)
		{
			if (visible == false)
			{
				CRANK3_DSP.Visibility = Visibility.Hidden;
				CRANK3_NUD.Visibility = Visibility.Hidden;
				CRANK3_UDSP.Visibility = Visibility.Hidden;
				CRANK3_SL.Visibility = Visibility.Hidden;
			}
			else
			{
				CRANK3_DSP.Visibility = Visibility.Visible;
				CRANK3_NUD.Visibility = Visibility.Visible;
				CRANK3_UDSP.Visibility = Visibility.Visible;
				CRANK3_SL.Visibility = Visibility.Visible;
			}
		}
	}
}
