/*
 * Runs a settings page that chooses which of three analog measurement inputs, if any, feeds the
 * fuel, oil and coolant filling levels, each with a low and a high level. On load, it takes the
 * device from the DataContext and builds four combo entries from the "Filling" option list. It
 * disables the entries for inputs whose D1_FCT_MEASn value is above 1, then fills the three combo
 * boxes from the stored parameters. Each selection handler writes the chosen index back to the
 * device and sets up that fluid's pair of level controls from the chosen input's calibration
 * points, accuracy and unit. GetPrintView builds a printable table from the same nine parameters
 * that PageVars lists. The handlers use the dev field, which is set only in the Loaded handler.
 */
using DravoVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DravoVio.Device.GensysCompactV1.View
{
    public partial class RemplissageVW : LViewGensysCompact
    {
        /// <summary>
        /// The device is not read here, because the DataContext is only read once the view has
        /// loaded.
        /// </summary>
        public RemplissageVW()
        {
            InitializeComponent();
			// All device-dependent setup waits for Loaded, so dev stays null until then.
			Loaded += RemplissageVW_Loaded;
        }

		/// <summary>
		/// Set from the DataContext when the view loads, and read by every selection handler to
		/// read and write parameters.
		/// </summary>
		private LDeviceGensysCompact dev;
		/// <summary>
		/// Maps each of the first four "Filling" option values to its label. It is filled on load.
		/// </summary>
		private Dictionary<int, string> items;
		/// <summary>
		/// Builds the shared entry list, applies the per-input enable rules, and sets each combo
		/// box from its stored parameter. It expects the DataContext to be an LDeviceGensysCompact
		/// with at least four "Filling" items.
		/// </summary>
		private void RemplissageVW_Loaded(object sender, RoutedEventArgs e)
		{
			// The as cast leaves dev null when the DataContext is some other type, and the next
			// line then dereferences it.
			dev = this.DataContext as LDeviceGensysCompact;
			Dictionary<string, LOption> options = (dev.Data as LDataGensysCompact).Constant.GetOptions();
			LOption tmpIfs = new LOption();
			// TryGetValue replaces the LOption created above with the stored entry, or with the
			// default value when the key is absent.
			options.TryGetValue("Filling", out tmpIfs);

			List<LItem> _ifItems = new List<LItem>();
			_ifItems = tmpIfs.Items;

			// Dictionary.Add throws if two of the first four items share a Value.
			items = new Dictionary<int, string>();
			items.Add(_ifItems[0].Value, _ifItems[0].Label);
			items.Add(_ifItems[1].Value, _ifItems[1].Label);
			items.Add(_ifItems[2].Value, _ifItems[2].Label);
			items.Add(_ifItems[3].Value, _ifItems[3].Label);

			// Index 0 is the first option and is never disabled below. Items 1 to 3 pair with
			// measurement inputs 1 to 3 by position.
			ComboBoxItemCustom item0 = new ComboBoxItemCustom(_ifItems[0].Label, _ifItems[0].Value);
			ComboBoxItemCustom item1 = new ComboBoxItemCustom(_ifItems[1].Label, _ifItems[1].Value);
			ComboBoxItemCustom item2 = new ComboBoxItemCustom(_ifItems[2].Label, _ifItems[2].Value);
			ComboBoxItemCustom item3 = new ComboBoxItemCustom(_ifItems[3].Label, _ifItems[3].Value);
			// The same four instances back all three combo boxes, so disabling an entry here
			// disables it in every one of them.
			object[] standardOptions = new object[] { item0, item1, item2, item3 };

            // An input whose D1_FCT_MEAS1 value is above 1 cannot be picked for any filling level.
            // For example, a value of 2 disables item1, while 0 or 1 keeps it enabled.
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                item1.IsEnabled = false;
            }
            else
            {
                item1.IsEnabled = true;
            }

            // The same rule as above, applied to the second input and item2.
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS2"].Value) > 1)
            {
                item2.IsEnabled = false;
            }
            else
            {
                item2.IsEnabled = true;
            }

            // The same rule as above, applied to the third input and item3.
            if (Convert.ToInt32(dev.Data["D1_FCT_MEAS3"].Value) > 1)
            {
                item3.IsEnabled = false;
            }
            else
            {
                item3.IsEnabled = true;
            }

            // The stored parameter is converted to an int and used directly as the list position,
            // so the stored values are expected to run 0 to 3.
            cb4085.SelectedIndex = Convert.ToInt32(dev.Data["D1_ANALOG_FUEL_FILL_INPUT"].Value);
            cb4085.DisplayMemberPath = "Text";
            // The entries show their Text property as the visible label.
            cb4085.ItemsSource = standardOptions;
			// A stored value that points at a disabled input falls back to entry 0. For example, a
			// stored 2 with D1_FCT_MEAS2 at 3 selects entry 0 instead. The device parameter itself
			// is changed only when the selection handler writes the new index back.
			switch (cb4085.SelectedIndex) {
			case 1: if (!item1.IsEnabled) cb4085.SelectedIndex = 0; break;
			case 2: if (!item2.IsEnabled) cb4085.SelectedIndex = 0; break;
			case 3: if (!item3.IsEnabled) cb4085.SelectedIndex = 0; break;
			}

            // Oil uses the same load sequence and fallback rule as fuel, with its own stored
            // parameter.
            cb4088.SelectedIndex = Convert.ToInt32(dev.Data["D1_ANALOG_OIL_FILL_INPUT"].Value);
            cb4088.DisplayMemberPath = "Text";
            cb4088.ItemsSource = standardOptions;
			switch (cb4088.SelectedIndex)
			{
				case 1: if (!item1.IsEnabled) cb4088.SelectedIndex = 0; break;
				case 2: if (!item2.IsEnabled) cb4088.SelectedIndex = 0; break;
				case 3: if (!item3.IsEnabled) cb4088.SelectedIndex = 0; break;
			}

            // Coolant uses the same load sequence and fallback rule, with its own stored
            // parameter.
            cb4091.SelectedIndex = Convert.ToInt32(dev.Data["D1_ANALOG_COOL_FILL_INPUT"].Value);
            cb4091.DisplayMemberPath = "Text";
            cb4091.ItemsSource = standardOptions;
			switch (cb4091.SelectedIndex)
			{
				case 1: if (!item1.IsEnabled) cb4091.SelectedIndex = 0; break;
				case 2: if (!item2.IsEnabled) cb4091.SelectedIndex = 0; break;
				case 3: if (!item3.IsEnabled) cb4091.SelectedIndex = 0; break;
			}
		}

        /// <summary>
        /// Holds nine parameter names, three per fluid, each group in the order input selection,
        /// low level, high level.
        /// </summary>
        private static List<string> _pageVars = new List<string>() {
            "D1_ANALOG_FUEL_FILL_INPUT", "D1_ANALOG_FUEL_FILL_LO_LVL", "D1_ANALOG_FUEL_FILL_HI_LVL",
            "D1_ANALOG_OIL_FILL_INPUT", "D1_ANALOG_OIL_FILL_LO_LVL", "D1_ANALOG_OIL_FILL_HI_LVL",
            "D1_ANALOG_COOL_FILL_INPUT", "D1_ANALOG_COOL_FILL_LO_LVL", "D1_ANALOG_COOL_FILL_HI_LVL" };
        /// <summary>
        /// Exposes the static name list for callers outside this view. It returns the list instance
        /// itself.
        /// </summary>
        public static List<string> PageVars
        {
            get =>
                    _pageVars;
        }

        // Print
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Builds a four-column text table: one title row, then for each fluid a heading row
            // followed by one row per parameter of that fluid's group. A null device gives null
            // rather than an empty table. The method is static and works only from the passed
            // device, not from any view instance.
            if (d == null)
            {
                return null;
            }

            // All four columns are strings, so numbers and values are stored in their formatted
            // form.
            DataTable printTable = new DataTable();
            printTable.Columns.Add("Name", Type.GetType("System.String"));
            printTable.Columns.Add("Display", Type.GetType("System.String"));
            printTable.Columns.Add("Value", Type.GetType("System.String"));
            printTable.Columns.Add("Unit", Type.GetType("System.String"));

            // The title row puts "h" in the Display column and leaves Value and Unit empty.
            printTable.Rows.Add(new object[] { d.Lang["Filling"].Value, "h", "", "" });

            // Each heading row carries only the translated fluid name in the first column.
            printTable.Rows.Add(new object[] { d.Lang["Fuel filling"].Value, "", "", "" });
            // Each parameter is cast to LVarParameter, and its number, label, formatted value and
            // unit label are read from it. A name that is not an LVarParameter gives a null here.
            foreach (string var in _group1)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            printTable.Rows.Add(new object[] { d.Lang["Oil filling"].Value, "", "", "" });
            foreach (string var in _group2)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            printTable.Rows.Add(new object[] { d.Lang["Coolant filling"].Value, "", "", "" });
            foreach (string var in _group3)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                printTable.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }

            return printTable;
        }

		/// <summary>
		/// These three groups hold the same names as PageVars, split by fluid for the print
		/// sections.
		/// </summary>
		private static List<string> _group1 = new List<string>() {
            "D1_ANALOG_FUEL_FILL_INPUT", "D1_ANALOG_FUEL_FILL_LO_LVL", "D1_ANALOG_FUEL_FILL_HI_LVL"};

        private static List<string> _group2 = new List<string>() {
            "D1_ANALOG_OIL_FILL_INPUT", "D1_ANALOG_OIL_FILL_LO_LVL", "D1_ANALOG_OIL_FILL_HI_LVL"};

        private static List<string> _group3 = new List<string>() {
            "D1_ANALOG_COOL_FILL_INPUT", "D1_ANALOG_COOL_FILL_LO_LVL", "D1_ANALOG_COOL_FILL_HI_LVL"};

        /// <summary>
        /// Holds eleven calibration point names for analog input 1. The selection handlers bound
        /// the level controls by the lowest and highest of these values.
        /// </summary>
        private static List<string> _AnalogCalib1 = new List<string>() {
            "D1_AN1_CALIB01" ,"D1_AN1_CALIB02" ,"D1_AN1_CALIB03" ,"D1_AN1_CALIB04" ,"D1_AN1_CALIB05" ,
			"D1_AN1_CALIB06" ,"D1_AN1_CALIB07" ,"D1_AN1_CALIB08" ,"D1_AN1_CALIB09" ,"D1_AN1_CALIB10" ,"D1_AN1_CALIB11" };

        /// <summary>
        /// Holds the eleven calibration point names for analog input 2.
        /// </summary>
        private static List<string> _AnalogCalib2 = new List<string>() {
            "D1_AN2_CALIB01" ,"D1_AN2_CALIB02" ,"D1_AN2_CALIB03" ,"D1_AN2_CALIB04" ,"D1_AN2_CALIB05" ,
			"D1_AN2_CALIB06" ,"D1_AN2_CALIB07" ,"D1_AN2_CALIB08" ,"D1_AN2_CALIB09" ,"D1_AN2_CALIB10" ,"D1_AN2_CALIB11" };

        /// <summary>
        /// Holds the eleven calibration point names for analog input 3.
        /// </summary>
        private static List<string> _AnalogCalib3 = new List<string>() {
            "D1_AN3_CALIB01" ,"D1_AN3_CALIB02" ,"D1_AN3_CALIB03" ,"D1_AN3_CALIB04" ,"D1_AN3_CALIB05" ,
			"D1_AN3_CALIB06" ,"D1_AN3_CALIB07" ,"D1_AN3_CALIB08" ,"D1_AN3_CALIB09" ,"D1_AN3_CALIB10" ,"D1_AN3_CALIB11" };

        private double find_min(LDeviceGensysCompact d, List<string> var_list)
        {
            double val = 0.0;
            double min = double.MaxValue;

            // Each name is cast to LVarParameter before its Value is read, so every name must
            // resolve to a parameter of that type.
            foreach (string var in  var_list)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                val = Convert.ToDouble(v.Value);
                if (val < min)
                {
                    min = val;
                }
            }

            // Ties keep the first smallest value. This makes no difference, because only the
            // number is returned.
            return min;
        }

        private double find_max(LDeviceGensysCompact d, List<string> var_list)
        {
            double val = 0.0;
            double max = double.MinValue;

            foreach (string var in var_list)
            {
                LVarParameter v = d.Data[var] as LVarParameter;
                val = Convert.ToDouble(v.Value);
                if (val > max)
                {
                    max = val;
                }
            }

            // This is paired with find_min to give a [min, max] range for one input's calibration
            // table.
            return max;
        }

        /// <summary>
        /// Stores the fuel input choice and sets up the fuel low (4086) and high (4087) level
        /// controls. Index 0 turns them off. Indexes 1 to 3 bind them to measurement input n and
        /// calibration list n. An index above 3 is stored, but no control is changed.
        /// </summary>
        private void fuel_fill_input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 means no entry is selected. The stored value is put back, and the method
            // returns without writing, so the device keeps its previous choice.
            if (cb4085.SelectedIndex == -1)
            {
                cb4085.SelectedIndex = Convert.ToInt32(dev.Data["D1_ANALOG_FUEL_FILL_INPUT"].Value);
                return;
            }

            // The index is stored as-is, so list position and device value are the same number.
            dev.Data["D1_ANALOG_FUEL_FILL_INPUT"].Value = cb4085.SelectedIndex;
            // Index 0 turns off the text, value and slider controls and hides the unit labels for
            // both levels. The stored level values stay unchanged.
            if (cb4085.SelectedIndex == 0)
            {
                t4086.IsEnabled = false;
                v4086.IsEnabled = false;
                u4086.Visibility = Visibility.Hidden;
                s4086.IsEnabled = false;
                t4087.IsEnabled = false;
                v4087.IsEnabled = false;
                u4087.Visibility = Visibility.Hidden;
                s4087.IsEnabled = false;
            }
            else if (cb4085.SelectedIndex == 1)
            {
                // Input 1 is selected, so both fuel level rows are re-enabled and their unit
                // labels shown.
                t4086.IsEnabled = true;
                v4086.IsEnabled = true;
                u4086.Visibility = Visibility.Visible;
                s4086.IsEnabled = true;
                t4087.IsEnabled = true;
                v4087.IsEnabled = true;
                u4087.Visibility = Visibility.Visible;
                s4087.IsEnabled = true;

                // The chosen measurement input supplies the accuracy and unit used by both fuel
                // thresholds.
                LVarParameter var = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
                LVarParameter fuel_lo = dev.Data["D1_ANALOG_FUEL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter fuel_hi = dev.Data["D1_ANALOG_FUEL_FILL_HI_LVL"] as LVarParameter;
                // This runs before DecimalPlaces is read below, so both value controls take their
                // decimal places from fuel_lo and fuel_hi after the measure's accuracy has been
                // passed in.
                fuel_lo.ChangeAccuracy(var.Accuracy);
                fuel_hi.ChangeAccuracy(var.Accuracy);

                // The low level may range over input 1's calibration values. For example, points
                // spanning 0 to 100 give Minimum 0 and Maximum 100 for both the value box and the
                // slider.
                v4086.Minimum = find_min(dev, _AnalogCalib1);
                v4086.Maximum = find_max(dev, _AnalogCalib1);
                s4086.Minimum = find_min(dev, _AnalogCalib1);
                s4086.Maximum = find_max(dev, _AnalogCalib1);

                // The high level uses the same range as the low level. Nothing here keeps the high
                // level above the low level.
                v4087.Minimum = find_min(dev, _AnalogCalib1);
                v4087.Maximum = find_max(dev, _AnalogCalib1);
                s4087.Minimum = find_min(dev, _AnalogCalib1);
                s4087.Maximum = find_max(dev, _AnalogCalib1);

                // The two value controls can take different decimal places, because each reads
                // from its own parameter.
                v4086.DecimalPlaces = fuel_lo.Accuracy.Place;
                v4087.DecimalPlaces = fuel_hi.Accuracy.Place;

                // Both unit labels show the measurement input's unit, not the unit of the level
                // parameters.
                u4086.Content = var.Unit.Label;
                u4087.Content = var.Unit.Label;
            }
            else if (cb4085.SelectedIndex == 2)
            {
                t4086.IsEnabled = true;
                v4086.IsEnabled = true;
                u4086.Visibility = Visibility.Visible;
                s4086.IsEnabled = true;
                t4087.IsEnabled = true;
                v4087.IsEnabled = true;
                u4087.Visibility = Visibility.Visible;
                s4087.IsEnabled = true;

                // This is the same setup as index 1, using measurement input 2 and calibration
                // list 2.
                LVarParameter var = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
                LVarParameter fuel_lo = dev.Data["D1_ANALOG_FUEL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter fuel_hi = dev.Data["D1_ANALOG_FUEL_FILL_HI_LVL"] as LVarParameter;
                fuel_lo.ChangeAccuracy(var.Accuracy);
                fuel_hi.ChangeAccuracy(var.Accuracy);

                v4086.Minimum = find_min(dev, _AnalogCalib2);
                v4086.Maximum = find_max(dev, _AnalogCalib2);
                s4086.Minimum = find_min(dev, _AnalogCalib2);
                s4086.Maximum = find_max(dev, _AnalogCalib2);

                v4087.Minimum = find_min(dev, _AnalogCalib2);
                v4087.Maximum = find_max(dev, _AnalogCalib2);
                s4087.Minimum = find_min(dev, _AnalogCalib2);
                s4087.Maximum = find_max(dev, _AnalogCalib2);

                v4086.DecimalPlaces = fuel_lo.Accuracy.Place;
                v4087.DecimalPlaces = fuel_hi.Accuracy.Place;

                u4086.Content = var.Unit.Label;
                u4087.Content = var.Unit.Label;
            }
            else if (cb4085.SelectedIndex == 3)
            {
                t4086.IsEnabled = true;
                v4086.IsEnabled = true;
                u4086.Visibility = Visibility.Visible;
                s4086.IsEnabled = true;
                t4087.IsEnabled = true;
                v4087.IsEnabled = true;
                u4087.Visibility = Visibility.Visible;
                s4087.IsEnabled = true;

                // This is the same setup as index 1, using measurement input 3 and calibration
                // list 3.
                LVarParameter var = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
                LVarParameter fuel_lo = dev.Data["D1_ANALOG_FUEL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter fuel_hi = dev.Data["D1_ANALOG_FUEL_FILL_HI_LVL"] as LVarParameter;
                fuel_lo.ChangeAccuracy(var.Accuracy);
                fuel_hi.ChangeAccuracy(var.Accuracy);

                v4086.Minimum = find_min(dev, _AnalogCalib3);
                v4086.Maximum = find_max(dev, _AnalogCalib3);
                s4086.Minimum = find_min(dev, _AnalogCalib3);
                s4086.Maximum = find_max(dev, _AnalogCalib3);

                v4087.Minimum = find_min(dev, _AnalogCalib3);
                v4087.Maximum = find_max(dev, _AnalogCalib3);
                s4087.Minimum = find_min(dev, _AnalogCalib3);
                s4087.Maximum = find_max(dev, _AnalogCalib3);

                v4086.DecimalPlaces = fuel_lo.Accuracy.Place;
                v4087.DecimalPlaces = fuel_hi.Accuracy.Place;

                u4086.Content = var.Unit.Label;
                u4087.Content = var.Unit.Label;
            }
        }

        /// <summary>
        /// Does the same work as the fuel handler for the oil input choice, with the low (4089) and
        /// high (4090) level controls and D1_ANALOG_OIL_FILL_INPUT.
        /// </summary>
        private void oil_fill_input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 restores the stored oil choice without writing anything back.
            if (cb4088.SelectedIndex == -1)
            {
                cb4088.SelectedIndex = Convert.ToInt32(dev.Data["D1_ANALOG_OIL_FILL_INPUT"].Value);
                return;
            }

            dev.Data["D1_ANALOG_OIL_FILL_INPUT"].Value = cb4088.SelectedIndex;
            // Index 0 disables both oil level rows and hides their units.
            if (cb4088.SelectedIndex == 0)
            {
                t4089.IsEnabled = false;
                v4089.IsEnabled = false;
                u4089.Visibility = Visibility.Hidden;
                s4089.IsEnabled = false;
                t4090.IsEnabled = false;
                v4090.IsEnabled = false;
                u4090.Visibility = Visibility.Hidden;
                s4090.IsEnabled = false;
            }
            else if (cb4088.SelectedIndex == 1)
            {
                t4089.IsEnabled = true;
                v4089.IsEnabled = true;
                u4089.Visibility = Visibility.Visible;
                s4089.IsEnabled = true;
                t4090.IsEnabled = true;
                v4090.IsEnabled = true;
                u4090.Visibility = Visibility.Visible;
                s4090.IsEnabled = true;

                // Input 1 sets the oil levels' accuracy, range and unit from measurement 1 and
                // calibration list 1. The ChangeAccuracy calls must stay before DecimalPlaces is
                // read.
                LVarParameter var = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
                LVarParameter oil_lo = dev.Data["D1_ANALOG_OIL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter oil_hi = dev.Data["D1_ANALOG_OIL_FILL_HI_LVL"] as LVarParameter;
                oil_lo.ChangeAccuracy(var.Accuracy);
                oil_hi.ChangeAccuracy(var.Accuracy);

                v4089.Minimum = find_min(dev, _AnalogCalib1);
                v4089.Maximum = find_max(dev, _AnalogCalib1);
                s4089.Minimum = find_min(dev, _AnalogCalib1);
                s4089.Maximum = find_max(dev, _AnalogCalib1);

                v4090.Minimum = find_min(dev, _AnalogCalib1);
                v4090.Maximum = find_max(dev, _AnalogCalib1);
                s4090.Minimum = find_min(dev, _AnalogCalib1);
                s4090.Maximum = find_max(dev, _AnalogCalib1);

                v4089.DecimalPlaces = oil_lo.Accuracy.Place;
                v4090.DecimalPlaces = oil_hi.Accuracy.Place;

                u4089.Content = var.Unit.Label;
                u4090.Content = var.Unit.Label;
            }
            else if (cb4088.SelectedIndex == 2)
            {
                t4089.IsEnabled = true;
                v4089.IsEnabled = true;
                u4089.Visibility = Visibility.Visible;
                s4089.IsEnabled = true;
                t4090.IsEnabled = true;
                v4090.IsEnabled = true;
                u4090.Visibility = Visibility.Visible;
                s4090.IsEnabled = true;

                // This is the same as index 1, using measurement input 2 and calibration list 2.
                LVarParameter var = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
                LVarParameter oil_lo = dev.Data["D1_ANALOG_OIL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter oil_hi = dev.Data["D1_ANALOG_OIL_FILL_HI_LVL"] as LVarParameter;
                oil_lo.ChangeAccuracy(var.Accuracy);
                oil_hi.ChangeAccuracy(var.Accuracy);

                v4089.Minimum = find_min(dev, _AnalogCalib2);
                v4089.Maximum = find_max(dev, _AnalogCalib2);
                s4089.Minimum = find_min(dev, _AnalogCalib2);
                s4089.Maximum = find_max(dev, _AnalogCalib2);

                v4090.Minimum = find_min(dev, _AnalogCalib2);
                v4090.Maximum = find_max(dev, _AnalogCalib2);
                s4090.Minimum = find_min(dev, _AnalogCalib2);
                s4090.Maximum = find_max(dev, _AnalogCalib2);

                v4089.DecimalPlaces = oil_lo.Accuracy.Place;
                v4090.DecimalPlaces = oil_hi.Accuracy.Place;

                u4089.Content = var.Unit.Label;
                u4090.Content = var.Unit.Label;
            }
            else if (cb4088.SelectedIndex == 3)
            {
                t4089.IsEnabled = true;
                v4089.IsEnabled = true;
                u4089.Visibility = Visibility.Visible;
                s4089.IsEnabled = true;
                t4090.IsEnabled = true;
                v4090.IsEnabled = true;
                u4090.Visibility = Visibility.Visible;
                s4090.IsEnabled = true;

                // This is the same as index 1, using measurement input 3 and calibration list 3.
                LVarParameter var = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
                LVarParameter oil_lo = dev.Data["D1_ANALOG_OIL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter oil_hi = dev.Data["D1_ANALOG_OIL_FILL_HI_LVL"] as LVarParameter;
                oil_lo.ChangeAccuracy(var.Accuracy);
                oil_hi.ChangeAccuracy(var.Accuracy);

                v4089.Minimum = find_min(dev, _AnalogCalib3);
                v4089.Maximum = find_max(dev, _AnalogCalib3);
                s4089.Minimum = find_min(dev, _AnalogCalib3);
                s4089.Maximum = find_max(dev, _AnalogCalib3);

                v4090.Minimum = find_min(dev, _AnalogCalib3);
                v4090.Maximum = find_max(dev, _AnalogCalib3);
                s4090.Minimum = find_min(dev, _AnalogCalib3);
                s4090.Maximum = find_max(dev, _AnalogCalib3);

                v4089.DecimalPlaces = oil_lo.Accuracy.Place;
                v4090.DecimalPlaces = oil_hi.Accuracy.Place;

                u4089.Content = var.Unit.Label;
                u4090.Content = var.Unit.Label;
            }
        }

        /// <summary>
        /// Does the same work as the fuel handler for the coolant input choice, with the low (4092)
        /// and high (4093) level controls and D1_ANALOG_COOL_FILL_INPUT.
        /// </summary>
        private void cool_fill_input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 restores the stored coolant choice without writing anything back.
            if (cb4091.SelectedIndex == -1)
            {
                cb4091.SelectedIndex = Convert.ToInt32(dev.Data["D1_ANALOG_COOL_FILL_INPUT"].Value);
                return;
            }

            dev.Data["D1_ANALOG_COOL_FILL_INPUT"].Value = cb4091.SelectedIndex;
            // Index 0 disables both coolant level rows and hides their units.
            if (cb4091.SelectedIndex == 0)
            {
                t4092.IsEnabled = false;
                v4092.IsEnabled = false;
                u4092.Visibility = Visibility.Hidden;
                s4092.IsEnabled = false;
                t4093.IsEnabled = false;
                v4093.IsEnabled = false;
                u4093.Visibility = Visibility.Hidden;
                s4093.IsEnabled = false;
            }
            else if (cb4091.SelectedIndex == 1)
            {
                t4092.IsEnabled = true;
                v4092.IsEnabled = true;
                u4092.Visibility = Visibility.Visible;
                s4092.IsEnabled = true;
                t4093.IsEnabled = true;
                v4093.IsEnabled = true;
                u4093.Visibility = Visibility.Visible;
                s4093.IsEnabled = true;

                // Input 1 sets the coolant levels' accuracy, range and unit from measurement 1 and
                // calibration list 1.
                LVarParameter var = dev.Data["D1_AN_MEASURE1"] as LVarParameter;
                LVarParameter cool_lo = dev.Data["D1_ANALOG_COOL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter cool_hi = dev.Data["D1_ANALOG_COOL_FILL_HI_LVL"] as LVarParameter;
                cool_lo.ChangeAccuracy(var.Accuracy);
                cool_hi.ChangeAccuracy(var.Accuracy);

                v4092.Minimum = find_min(dev, _AnalogCalib1);
                v4092.Maximum = find_max(dev, _AnalogCalib1);
                s4092.Minimum = find_min(dev, _AnalogCalib1);
                s4092.Maximum = find_max(dev, _AnalogCalib1);

                v4093.Minimum = find_min(dev, _AnalogCalib1);
                v4093.Maximum = find_max(dev, _AnalogCalib1);
                s4093.Minimum = find_min(dev, _AnalogCalib1);
                s4093.Maximum = find_max(dev, _AnalogCalib1);

                v4092.DecimalPlaces = cool_lo.Accuracy.Place;
                v4093.DecimalPlaces = cool_hi.Accuracy.Place;

                u4092.Content = var.Unit.Label;
                u4093.Content = var.Unit.Label;
            }
            else if (cb4091.SelectedIndex == 2)
            {
                t4092.IsEnabled = true;
                v4092.IsEnabled = true;
                u4092.Visibility = Visibility.Visible;
                s4092.IsEnabled = true;
                t4093.IsEnabled = true;
                v4093.IsEnabled = true;
                u4093.Visibility = Visibility.Visible;
                s4093.IsEnabled = true;

                // This is the same as index 1, using measurement input 2 and calibration list 2.
                LVarParameter var = dev.Data["D1_AN_MEASURE2"] as LVarParameter;
                LVarParameter cool_lo = dev.Data["D1_ANALOG_COOL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter cool_hi = dev.Data["D1_ANALOG_COOL_FILL_HI_LVL"] as LVarParameter;
                cool_lo.ChangeAccuracy(var.Accuracy);
                cool_hi.ChangeAccuracy(var.Accuracy);

                v4092.Minimum = find_min(dev, _AnalogCalib2);
                v4092.Maximum = find_max(dev, _AnalogCalib2);
                s4092.Minimum = find_min(dev, _AnalogCalib2);
                s4092.Maximum = find_max(dev, _AnalogCalib2);

                v4093.Minimum = find_min(dev, _AnalogCalib2);
                v4093.Maximum = find_max(dev, _AnalogCalib2);
                s4093.Minimum = find_min(dev, _AnalogCalib2);
                s4093.Maximum = find_max(dev, _AnalogCalib2);

                v4092.DecimalPlaces = cool_lo.Accuracy.Place;
                v4093.DecimalPlaces = cool_hi.Accuracy.Place;

                u4092.Content = var.Unit.Label;
                u4093.Content = var.Unit.Label;
            }
            else if (cb4091.SelectedIndex == 3)
            {
                t4092.IsEnabled = true;
                v4092.IsEnabled = true;
                u4092.Visibility = Visibility.Visible;
                s4092.IsEnabled = true;
                t4093.IsEnabled = true;
                v4093.IsEnabled = true;
                u4093.Visibility = Visibility.Visible;
                s4093.IsEnabled = true;

                // This is the same as index 1, using measurement input 3 and calibration list 3.
                LVarParameter var = dev.Data["D1_AN_MEASURE3"] as LVarParameter;
                LVarParameter cool_lo = dev.Data["D1_ANALOG_COOL_FILL_LO_LVL"] as LVarParameter;
                LVarParameter cool_hi = dev.Data["D1_ANALOG_COOL_FILL_HI_LVL"] as LVarParameter;
                cool_lo.ChangeAccuracy(var.Accuracy);
                cool_hi.ChangeAccuracy(var.Accuracy);

                v4092.Minimum = find_min(dev, _AnalogCalib3);
                v4092.Maximum = find_max(dev, _AnalogCalib3);
                s4092.Minimum = find_min(dev, _AnalogCalib3);
                s4092.Maximum = find_max(dev, _AnalogCalib3);

                v4093.Minimum = find_min(dev, _AnalogCalib3);
                v4093.Maximum = find_max(dev, _AnalogCalib3);
                s4093.Minimum = find_min(dev, _AnalogCalib3);
                s4093.Maximum = find_max(dev, _AnalogCalib3);

                v4092.DecimalPlaces = cool_lo.Accuracy.Place;
                v4093.DecimalPlaces = cool_hi.Accuracy.Place;

                // Both coolant units follow the selected measurement input.
                u4092.Content = var.Unit.Label;
                u4093.Content = var.Unit.Label;
            }
        }
    }
}
