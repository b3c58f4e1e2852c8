/*
 * Drives a WPF page where fuel, oil and coolant filling are each tied to one of three analog
 * measure inputs, or to none, and given a low and a high level. When the page loads, the device is
 * taken from DataContext and four combo items are built from the "Filling" option list. Items for
 * inputs whose D1_FCT_MEAS value is above 1 are disabled. Each combo's selection is then restored
 * from the device, and reset to 0 if it points at a disabled item. Later selection changes are
 * written back to the device, and they enable or disable the level controls, setting their range
 * from the chosen input's calibration points. A static method builds a DataTable of the nine fill
 * parameters for printing.
 */
namespace DravoVio.Device.GensysCompact.View
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Controls;
    using DravoVio.Device;
    using DravoVio.Util;
    using DravoVio.Widget;
    using MelroFen;

    #endregion

    /// <summary>
    /// Interaction logic for RemplissageVW.xaml
    /// </summary>
    public partial class RemplissageVW : LViewGensysCompact
    {
        #region Fields

        /// <summary>
        /// Names of the nine fill parameters: the input choice, low level and high level for fuel,
        /// oil and coolant, in that order. _group1, _group2 and _group3 below split this same list
        /// into its three triples, and GetPrintView prints them in this order.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
            "D1_ANALOG_FUEL_FILL_INPUT", "D1_ANALOG_FUEL_FILL_LO_LVL", "D1_ANALOG_FUEL_FILL_HI_LVL",
            "D1_ANALOG_OIL_FILL_INPUT", "D1_ANALOG_OIL_FILL_LO_LVL", "D1_ANALOG_OIL_FILL_HI_LVL",
            "D1_ANALOG_COOL_FILL_INPUT", "D1_ANALOG_COOL_FILL_LO_LVL", "D1_ANALOG_COOL_FILL_HI_LVL"
        };

        /// <summary>
        /// Fuel triple: input choice, low level, high level. GetPrintView prints this under the
        /// "Fuel filling" heading.
        /// </summary>
        private static List<string> _group1 = new List<string>()
        {
            "D1_ANALOG_FUEL_FILL_INPUT", "D1_ANALOG_FUEL_FILL_LO_LVL", "D1_ANALOG_FUEL_FILL_HI_LVL"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_ANALOG_OIL_FILL_INPUT", "D1_ANALOG_OIL_FILL_LO_LVL", "D1_ANALOG_OIL_FILL_HI_LVL"
        };

        private static List<string> _group3 = new List<string>()
        {
            "D1_ANALOG_COOL_FILL_INPUT", "D1_ANALOG_COOL_FILL_LO_LVL", "D1_ANALOG_COOL_FILL_HI_LVL"
        };

        /// <summary>
        /// Eleven calibration point names for analog input 1. When a combo selects index 1, the low
        /// and high level controls are bounded by the smallest and largest of these values.
        /// _AnalogCalib2 and _AnalogCalib3 play the same role for indexes 2 and 3.
        /// </summary>
        private static List<string> _AnalogCalib1 = new List<string>()
        {
            "D1_AN1_CALIB01", "D1_AN1_CALIB02", "D1_AN1_CALIB03", "D1_AN1_CALIB04", "D1_AN1_CALIB05", "D1_AN1_CALIB06",
            "D1_AN1_CALIB07", "D1_AN1_CALIB08", "D1_AN1_CALIB09", "D1_AN1_CALIB10", "D1_AN1_CALIB11"
        };

        private static List<string> _AnalogCalib2 = new List<string>()
        {
            "D1_AN2_CALIB01", "D1_AN2_CALIB02", "D1_AN2_CALIB03", "D1_AN2_CALIB04", "D1_AN2_CALIB05", "D1_AN2_CALIB06",
            "D1_AN2_CALIB07", "D1_AN2_CALIB08", "D1_AN2_CALIB09", "D1_AN2_CALIB10", "D1_AN2_CALIB11"
        };

        private static List<string> _AnalogCalib3 = new List<string>()
        {
            "D1_AN3_CALIB01", "D1_AN3_CALIB02", "D1_AN3_CALIB03", "D1_AN3_CALIB04", "D1_AN3_CALIB05", "D1_AN3_CALIB06",
            "D1_AN3_CALIB07", "D1_AN3_CALIB08", "D1_AN3_CALIB09", "D1_AN3_CALIB10", "D1_AN3_CALIB11"
        };

        /// <summary>
        /// Device being edited. It is set only in RemplissageVW_Loaded from DataContext, so every
        /// selection handler relies on Loaded having run first.
        /// </summary>
        private LDeviceGensysCompact dev;
        /// <summary>
        /// Maps each "Filling" option value to its label. It is built from the first four option
        /// items in RemplissageVW_Loaded.
        /// </summary>
        private Dictionary<int, string> items;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemplissageVW"/> class.
        /// </summary>
        public RemplissageVW()
        {
            InitializeComponent();
            // The device is read from DataContext in the Loaded handler rather than here, because
            // DataContext is normally not yet available while the constructor runs.
            this.Loaded += this.RemplissageVW_Loaded;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the page vars.
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the shared static list itself, so any change a caller makes to it is seen by
            // every page and by every later call.
            get
            {
                return _pageVars;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the print view.
        /// </summary>
        /// <param name="d">The LDeviceGensysCompact.</param>
        /// <returns>The data table.</returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // A null device gives null instead of a table, so callers must check the result.
            if (d == null)
            {
                return null;
            }

            // Four string columns: Name, Display, Value and Unit. Section rows fill only Name, and
            // parameter rows fill all four.
            var word = new DataTable();
            word.Columns.Add("Name", Type.GetType("System.String"));
            word.Columns.Add("Display", Type.GetType("System.String"));
            word.Columns.Add("Value", Type.GetType("System.String"));
            word.Columns.Add("Unit", Type.GetType("System.String"));

            // Page title row, with "h" in the Display column. Then come three sections, each made
            // of one heading row and three parameter rows, so a full table has 1 + 3 × (1 + 3) =
            // 13 rows.
            word.Rows.Add(new object[] { d.Lang["Filling"].Value, "h", "", "" });
            word.Rows.Add(new object[] { d.Lang["Fuel filling"].Value, "", "", "" });
            foreach (string iter in _group1)
            {
                // Each row holds the parameter's number, label, formatted value and unit label,
                // taken from the device's data by name.
                var var = d.Data[iter] as LVarParameter;
                word.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            word.Rows.Add(new object[] { d.Lang["Oil filling"].Value, "", "", "" });
            foreach (string iter in _group2)
            {
                var var = d.Data[iter] as LVarParameter;
                word.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            word.Rows.Add(new object[] { d.Lang["Coolant filling"].Value, "", "", "" });
            foreach (string iter in _group3)
            {
                var var = d.Data[iter] as LVarParameter;
                word.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
            }

            return word;
        }

        /// <summary>
        /// find the minimum value in the list.
        /// </summary>
        /// <param name="d">The LDeviceGensysCompact.</param>
        /// <param name="var_list">The list of string.</param>
        /// <returns>The double result.</returns>
        private double find_min(LDeviceGensysCompact d, List<string> var_list)
        {
            // Scans the parameters named in var_list and returns the smallest value, after
            // converting each one to double. Example: calibration values 4, 0 and 20 give 0. An
            // empty list returns double.MaxValue, because the loop never runs.
            double var;
            double min = double.MaxValue;
            LVarParameter param;
            foreach (string iter in var_list)
            {
                param = d.Data[iter] as LVarParameter;
                var = Convert.ToDouble(param.Value);
                // A strict less-than keeps the first of equal values. The result is the same
                // either way, since only the number is returned.
                if (var < min)
                {
                    min = var;
                }
            }

            return min;
        }

        /// <summary>
        /// find the maximum value in the list.
        /// </summary>
        /// <param name="d">The LDeviceGensysCompact.</param>
        /// <param name="var_list">The list of string.</param>
        /// <returns>The double result.</returns>
        private double find_max(LDeviceGensysCompact d, List<string> var_list)
        {
            // Mirror of find_min. It returns the largest converted value, for example 20 for the
            // values 4, 0 and 20, and double.MinValue for an empty list.
            double var;
            double max = double.MinValue;
            LVarParameter param;
            foreach (string iter in var_list)
            {
                param = d.Data[iter] as LVarParameter;
                var = Convert.ToDouble(param.Value);
                if (var > max)
                {
                    max = var;
                }
            }

            return max;
        }

        /// <summary>
        /// Calls when fuel_fill_input selection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void fuel_fill_input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection handler for the fuel input combo. An index of -1 means nothing is
            // selected, for example while the items are being replaced. Then the index is restored
            // from the device's stored value. Setting SelectedIndex raises SelectionChanged again,
            // and that second call does the real work, so this call returns at once.
            if (this.cb4085.SelectedIndex == -1)
            {
                this.cb4085.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_ANALOG_FUEL_FILL_INPUT"].Value);
                return;
            }
            else
            {
                // Any real selection is first stored in the device as the new fuel input choice.
                // This happens before the controls are updated, so the device holds the new value
                // even when a later branch does nothing.
                this.dev.Data["D1_ANALOG_FUEL_FILL_INPUT"].Value = this.cb4085.SelectedIndex;
            }

            // Index 0 means no analog input: the low and high level controls are disabled, their
            // unit labels are collapsed, and the ranges and decimal places from the last input are
            // left as they were.
            if (this.cb4085.SelectedIndex == 0)
            {
                this.t4086.IsEnabled = false;
                this.v4086.IsEnabled = false;
                this.u4086.Visibility = System.Windows.Visibility.Collapsed;
                this.s4086.IsEnabled = false;
                this.t4087.IsEnabled = false;
                this.v4087.IsEnabled = false;
                this.u4087.Visibility = System.Windows.Visibility.Collapsed;
                this.s4087.IsEnabled = false;
                return;
            }
            else if (this.cb4085.SelectedIndex == 1)
            {
                // Indexes 1 to 3 pick analog input 1 to 3. Each of these branches enables both
                // level rows, then adjusts them to that input's measure parameter and calibration
                // list. An index above 3 matches no branch, so it is stored but changes no
                // control.
                this.t4086.IsEnabled = true;
                this.v4086.IsEnabled = true;
                this.u4086.Visibility = System.Windows.Visibility.Visible;
                this.s4086.IsEnabled = true;
                this.t4087.IsEnabled = true;
                this.v4087.IsEnabled = true;
                this.u4087.Visibility = System.Windows.Visibility.Visible;
                this.s4087.IsEnabled = true;

                var aninput = this.dev.Data["D1_AN_MEASURE1"] as LVarParameter;
                var fuellow = this.dev.Data["D1_ANALOG_FUEL_FILL_LO_LVL"] as LVarParameter;
                var fuelhigh = this.dev.Data["D1_ANALOG_FUEL_FILL_HI_LVL"] as LVarParameter;
                // The low and high levels take on the input's accuracy. This must happen before
                // DecimalPlaces is read from them further down, so that the controls show as many
                // decimals as the input measure.
                fuellow.ChangeAccuracy(aninput.Accuracy);
                fuelhigh.ChangeAccuracy(aninput.Accuracy);
                // The numeric fields and sliders for both levels get the same range, from the
                // lowest to the highest of the eleven calibration values. Example: points spanning
                // 0 to 100 limit both the low and the high level to 0–100.
                this.v4086.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.v4086.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.s4086.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.s4086.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.v4087.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.v4087.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.s4087.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.s4087.Maximum = this.find_max(this.dev, _AnalogCalib1);
                // Decimal places come from the level parameters, not from the input, and they
                // reflect the accuracy set just above.
                this.v4086.DecimalPlaces = fuellow.Accuracy.Place;
                this.v4087.DecimalPlaces = fuelhigh.Accuracy.Place;
                // Both levels are shown in the unit of the chosen analog measure.
                this.u4086.Content = aninput.Unit.Label;
                this.u4087.Content = aninput.Unit.Label;
            }
            else if (this.cb4085.SelectedIndex == 2)
            {
                this.t4086.IsEnabled = true;
                this.v4086.IsEnabled = true;
                this.u4086.Visibility = System.Windows.Visibility.Visible;
                this.s4086.IsEnabled = true;
                this.t4087.IsEnabled = true;
                this.v4087.IsEnabled = true;
                this.u4087.Visibility = System.Windows.Visibility.Visible;
                this.s4087.IsEnabled = true;

                // Same steps as the index 1 branch, with D1_AN_MEASURE2 and the second calibration
                // list.
                var aninput = this.dev.Data["D1_AN_MEASURE2"] as LVarParameter;
                var fuellow = this.dev.Data["D1_ANALOG_FUEL_FILL_LO_LVL"] as LVarParameter;
                var fuelhigh = this.dev.Data["D1_ANALOG_FUEL_FILL_HI_LVL"] as LVarParameter;
                fuellow.ChangeAccuracy(aninput.Accuracy);
                fuelhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4086.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.v4086.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.s4086.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.s4086.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.v4087.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.v4087.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.s4087.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.s4087.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.v4086.DecimalPlaces = fuellow.Accuracy.Place;
                this.v4087.DecimalPlaces = fuelhigh.Accuracy.Place;
                this.u4086.Content = aninput.Unit.Label;
                this.u4087.Content = aninput.Unit.Label;
            }
            else if (this.cb4085.SelectedIndex == 3)
            {
                this.t4086.IsEnabled = true;
                this.v4086.IsEnabled = true;
                this.u4086.Visibility = System.Windows.Visibility.Visible;
                this.s4086.IsEnabled = true;
                this.t4087.IsEnabled = true;
                this.v4087.IsEnabled = true;
                this.u4087.Visibility = System.Windows.Visibility.Visible;
                this.s4087.IsEnabled = true;

                // Same steps as the index 1 branch, with D1_AN_MEASURE3 and the third calibration
                // list.
                var aninput = this.dev.Data["D1_AN_MEASURE3"] as LVarParameter;
                var fuellow = this.dev.Data["D1_ANALOG_FUEL_FILL_LO_LVL"] as LVarParameter;
                var fuelhigh = this.dev.Data["D1_ANALOG_FUEL_FILL_HI_LVL"] as LVarParameter;
                fuellow.ChangeAccuracy(aninput.Accuracy);
                fuelhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4086.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.v4086.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.s4086.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.s4086.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.v4087.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.v4087.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.s4087.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.s4087.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.v4086.DecimalPlaces = fuellow.Accuracy.Place;
                this.v4087.DecimalPlaces = fuelhigh.Accuracy.Place;
                this.u4086.Content = aninput.Unit.Label;
                this.u4087.Content = aninput.Unit.Label;
            }
        }

        /// <summary>
        /// Calls when oil_fill_input selection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void oil_fill_input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Oil version of the fuel handler. A -1 index is restored from
            // D1_ANALOG_OIL_FILL_INPUT, and the re-raised SelectionChanged then runs the normal
            // path.
            if (this.cb4088.SelectedIndex == -1)
            {
                this.cb4088.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_ANALOG_OIL_FILL_INPUT"].Value);
                return;
            }
            else
            {
                // The new oil input choice is stored in the device before any control changes.
                this.dev.Data["D1_ANALOG_OIL_FILL_INPUT"].Value = this.cb4088.SelectedIndex;
            }

            // Index 0 disables and hides the oil low and high rows, keeping their last ranges.
            if (this.cb4088.SelectedIndex == 0)
            {
                this.t4089.IsEnabled = false;
                this.v4089.IsEnabled = false;
                this.u4089.Visibility = System.Windows.Visibility.Collapsed;
                this.s4089.IsEnabled = false;
                this.t4090.IsEnabled = false;
                this.v4090.IsEnabled = false;
                this.u4090.Visibility = System.Windows.Visibility.Collapsed;
                this.s4090.IsEnabled = false;
                return;
            }
            else if (this.cb4088.SelectedIndex == 1)
            {
                this.t4089.IsEnabled = true;
                this.v4089.IsEnabled = true;
                this.u4089.Visibility = System.Windows.Visibility.Visible;
                this.s4089.IsEnabled = true;
                this.t4090.IsEnabled = true;
                this.v4090.IsEnabled = true;
                this.u4090.Visibility = System.Windows.Visibility.Visible;
                this.s4090.IsEnabled = true;

                // Input 1 for oil: the levels take the input's accuracy, and the range comes from
                // _AnalogCalib1. Indexes 2 and 3 follow below with the matching measure and
                // calibration list.
                var aninput = this.dev.Data["D1_AN_MEASURE1"] as LVarParameter;
                var oillow = this.dev.Data["D1_ANALOG_OIL_FILL_LO_LVL"] as LVarParameter;
                var oilhigh = this.dev.Data["D1_ANALOG_OIL_FILL_HI_LVL"] as LVarParameter;
                oillow.ChangeAccuracy(aninput.Accuracy);
                oilhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4089.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.v4089.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.s4089.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.s4089.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.v4090.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.v4090.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.s4090.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.s4090.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.v4089.DecimalPlaces = oillow.Accuracy.Place;
                this.v4090.DecimalPlaces = oilhigh.Accuracy.Place;
                this.u4089.Content = aninput.Unit.Label;
                this.u4090.Content = aninput.Unit.Label;
            }
            else if (this.cb4088.SelectedIndex == 2)
            {
                this.t4089.IsEnabled = true;
                this.v4089.IsEnabled = true;
                this.u4089.Visibility = System.Windows.Visibility.Visible;
                this.s4089.IsEnabled = true;
                this.t4090.IsEnabled = true;
                this.v4090.IsEnabled = true;
                this.u4090.Visibility = System.Windows.Visibility.Visible;
                this.s4090.IsEnabled = true;

                var aninput = this.dev.Data["D1_AN_MEASURE2"] as LVarParameter;
                var oillow = this.dev.Data["D1_ANALOG_OIL_FILL_LO_LVL"] as LVarParameter;
                var oilhigh = this.dev.Data["D1_ANALOG_OIL_FILL_HI_LVL"] as LVarParameter;
                oillow.ChangeAccuracy(aninput.Accuracy);
                oilhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4089.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.v4089.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.s4089.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.s4089.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.v4090.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.v4090.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.s4090.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.s4090.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.v4089.DecimalPlaces = oillow.Accuracy.Place;
                this.v4090.DecimalPlaces = oilhigh.Accuracy.Place;
                this.u4089.Content = aninput.Unit.Label;
                this.u4090.Content = aninput.Unit.Label;
            }
            else if (this.cb4088.SelectedIndex == 3)
            {
                this.t4089.IsEnabled = true;
                this.v4089.IsEnabled = true;
                this.u4089.Visibility = System.Windows.Visibility.Visible;
                this.s4089.IsEnabled = true;
                this.t4090.IsEnabled = true;
                this.v4090.IsEnabled = true;
                this.u4090.Visibility = System.Windows.Visibility.Visible;
                this.s4090.IsEnabled = true;

                var aninput = this.dev.Data["D1_AN_MEASURE3"] as LVarParameter;
                var oillow = this.dev.Data["D1_ANALOG_OIL_FILL_LO_LVL"] as LVarParameter;
                var oilhigh = this.dev.Data["D1_ANALOG_OIL_FILL_HI_LVL"] as LVarParameter;
                oillow.ChangeAccuracy(aninput.Accuracy);
                oilhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4089.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.v4089.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.s4089.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.s4089.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.v4090.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.v4090.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.s4090.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.s4090.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.v4089.DecimalPlaces = oillow.Accuracy.Place;
                this.v4090.DecimalPlaces = oilhigh.Accuracy.Place;
                this.u4089.Content = aninput.Unit.Label;
                this.u4090.Content = aninput.Unit.Label;
            }
        }

        /// <summary>
        /// Calls when cool_fill_input selection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void cool_fill_input_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Coolant version of the same handler. A -1 index is restored from
            // D1_ANALOG_COOL_FILL_INPUT, and the call then returns.
            if (this.cb4091.SelectedIndex == -1)
            {
                this.cb4091.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_ANALOG_COOL_FILL_INPUT"].Value);
                return;
            }
            else
            {
                // The new coolant input choice is stored in the device first.
                this.dev.Data["D1_ANALOG_COOL_FILL_INPUT"].Value = this.cb4091.SelectedIndex;
            }

            // Index 0 turns off the coolant level rows. Indexes 1 to 3 turn them on and bound them
            // by the chosen input's calibration points.
            if (this.cb4091.SelectedIndex == 0)
            {
                this.t4092.IsEnabled = false;
                this.v4092.IsEnabled = false;
                this.u4092.Visibility = System.Windows.Visibility.Collapsed;
                this.s4092.IsEnabled = false;
                this.t4093.IsEnabled = false;
                this.v4093.IsEnabled = false;
                this.u4093.Visibility = System.Windows.Visibility.Collapsed;
                this.s4093.IsEnabled = false;
                return;
            }
            else if (this.cb4091.SelectedIndex == 1)
            {
                this.t4092.IsEnabled = true;
                this.v4092.IsEnabled = true;
                this.u4092.Visibility = System.Windows.Visibility.Visible;
                this.s4092.IsEnabled = true;
                this.t4093.IsEnabled = true;
                this.v4093.IsEnabled = true;
                this.u4093.Visibility = System.Windows.Visibility.Visible;
                this.s4093.IsEnabled = true;

                // Accuracy is copied from the measure to both coolant levels before their
                // DecimalPlaces are read.
                var aninput = this.dev.Data["D1_AN_MEASURE1"] as LVarParameter;
                var coollow = this.dev.Data["D1_ANALOG_COOL_FILL_LO_LVL"] as LVarParameter;
                var coolhigh = this.dev.Data["D1_ANALOG_COOL_FILL_HI_LVL"] as LVarParameter;
                coollow.ChangeAccuracy(aninput.Accuracy);
                coolhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4092.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.v4092.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.s4092.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.s4092.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.v4093.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.v4093.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.s4093.Minimum = this.find_min(this.dev, _AnalogCalib1);
                this.s4093.Maximum = this.find_max(this.dev, _AnalogCalib1);
                this.v4092.DecimalPlaces = coollow.Accuracy.Place;
                this.v4093.DecimalPlaces = coolhigh.Accuracy.Place;
                this.u4092.Content = aninput.Unit.Label;
                this.u4093.Content = aninput.Unit.Label;
            }
            else if (this.cb4091.SelectedIndex == 2)
            {
                this.t4092.IsEnabled = true;
                this.v4092.IsEnabled = true;
                this.u4092.Visibility = System.Windows.Visibility.Visible;
                this.s4092.IsEnabled = true;
                this.t4093.IsEnabled = true;
                this.v4093.IsEnabled = true;
                this.u4093.Visibility = System.Windows.Visibility.Visible;
                this.s4093.IsEnabled = true;

                var aninput = this.dev.Data["D1_AN_MEASURE2"] as LVarParameter;
                var coollow = this.dev.Data["D1_ANALOG_COOL_FILL_LO_LVL"] as LVarParameter;
                var coolhigh = this.dev.Data["D1_ANALOG_COOL_FILL_HI_LVL"] as LVarParameter;
                coollow.ChangeAccuracy(aninput.Accuracy);
                coolhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4092.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.v4092.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.s4092.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.s4092.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.v4093.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.v4093.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.s4093.Minimum = this.find_min(this.dev, _AnalogCalib2);
                this.s4093.Maximum = this.find_max(this.dev, _AnalogCalib2);
                this.v4092.DecimalPlaces = coollow.Accuracy.Place;
                this.v4093.DecimalPlaces = coolhigh.Accuracy.Place;
                this.u4092.Content = aninput.Unit.Label;
                this.u4093.Content = aninput.Unit.Label;
            }
            else if (this.cb4091.SelectedIndex == 3)
            {
                this.t4092.IsEnabled = true;
                this.v4092.IsEnabled = true;
                this.u4092.Visibility = System.Windows.Visibility.Visible;
                this.s4092.IsEnabled = true;
                this.t4093.IsEnabled = true;
                this.v4093.IsEnabled = true;
                this.u4093.Visibility = System.Windows.Visibility.Visible;
                this.s4093.IsEnabled = true;

                var aninput = this.dev.Data["D1_AN_MEASURE3"] as LVarParameter;
                var coollow = this.dev.Data["D1_ANALOG_COOL_FILL_LO_LVL"] as LVarParameter;
                var coolhigh = this.dev.Data["D1_ANALOG_COOL_FILL_HI_LVL"] as LVarParameter;
                coollow.ChangeAccuracy(aninput.Accuracy);
                coolhigh.ChangeAccuracy(aninput.Accuracy);
                this.v4092.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.v4092.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.s4092.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.s4092.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.v4093.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.v4093.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.s4093.Minimum = this.find_min(this.dev, _AnalogCalib3);
                this.s4093.Maximum = this.find_max(this.dev, _AnalogCalib3);
                this.v4092.DecimalPlaces = coollow.Accuracy.Place;
                this.v4093.DecimalPlaces = coolhigh.Accuracy.Place;
                this.u4092.Content = aninput.Unit.Label;
                this.u4093.Content = aninput.Unit.Label;
            }
        }

        private void RemplissageVW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs once the page is loaded and sets up the three input combos. DataContext must
            // hold a device of this type, because the rest of the method uses dev without a check.
            this.dev = this.DataContext as LDeviceGensysCompact;
            // Looks up the "Filling" option among the device's constant options, which provide the
            // labels and values of the combo items.
            Dictionary<string, LOption> dico = (this.dev.Data as LDataGensysCompact).Constant.GetOptions();
            LOption opt = new LOption();
            dico.TryGetValue("Filling", out opt);
            List<LItem> tmpItems = new List<LItem>();
            tmpItems = opt.Items;
            items = new Dictionary<int, string>();
            // The option list must have at least four items, and each must have a distinct Value,
            // because Dictionary.Add throws on a repeated key.
            items.Add(tmpItems[0].Value, tmpItems[0].Label);
            items.Add(tmpItems[1].Value, tmpItems[1].Label);
            items.Add(tmpItems[2].Value, tmpItems[2].Label);
            items.Add(tmpItems[3].Value, tmpItems[3].Label);

            // One item per choice: item 0 means no input, and items 1 to 3 stand for analog inputs
            // 1 to 3, in the order the selection handlers expect.
            ComboBoxItemCustom aFilling = new ComboBoxItemCustom(tmpItems[0].Label, tmpItems[0].Value);
            ComboBoxItemCustom bFilling = new ComboBoxItemCustom(tmpItems[1].Label, tmpItems[1].Value);
            ComboBoxItemCustom cFilling = new ComboBoxItemCustom(tmpItems[2].Label, tmpItems[2].Value);
            ComboBoxItemCustom dFilling = new ComboBoxItemCustom(tmpItems[3].Label, tmpItems[3].Value);
            // All three combos share this one array and these same item objects, so disabling an
            // item below disables it in every combo.
            var newItem = new object[] { aFilling, bFilling, cFilling, dFilling };

            // An analog input whose D1_FCT_MEAS value is above 1 cannot be picked for filling.
            // Example: 2 disables the item, while 0 or 1 leaves it enabled. The checks for inputs
            // 2 and 3 follow.
            if (Convert.ToInt32(this.dev.Data["D1_FCT_MEAS1"].Value) > 1)
            {
                bFilling.IsEnabled = false;
            }
            else
            {
                bFilling.IsEnabled = true;
            }

            if (Convert.ToInt32(this.dev.Data["D1_FCT_MEAS2"].Value) > 1)
            {
                cFilling.IsEnabled = false;
            }
            else
            {
                cFilling.IsEnabled = true;
            }

            if (Convert.ToInt32(this.dev.Data["D1_FCT_MEAS3"].Value) > 1)
            {
                dFilling.IsEnabled = false;
            }
            else
            {
                dFilling.IsEnabled = true;
            }

            // The stored fuel choice is applied to SelectedIndex before ItemsSource is set. The
            // index that is read back after ItemsSource is assigned is what the switch checks.
            this.cb4085.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_ANALOG_FUEL_FILL_INPUT"].Value);
            this.cb4085.DisplayMemberPath = "Text";
            this.cb4085.ItemsSource = newItem;
            int result = this.cb4085.SelectedIndex;
            // If the restored choice points to an input that is disabled, the selection falls back
            // to 0 (no input). Through the fuel selection handler, that 0 is also written back to
            // D1_ANALOG_FUEL_FILL_INPUT. Index 0 and unmatched indexes are left as they are.
            switch (result)
            {
                case 1:
                    if (bFilling.IsEnabled == false)
                    {
                        this.cb4085.SelectedIndex = 0;
                    }

                    break;
                case 2:
                    if (cFilling.IsEnabled == false)
                    {
                        this.cb4085.SelectedIndex = 0;
                    }

                    break;
                case 3:
                    if (dFilling.IsEnabled == false)
                    {
                        this.cb4085.SelectedIndex = 0;
                    }

                    break;
            }

            // Same restore-then-validate steps for the oil combo, using D1_ANALOG_OIL_FILL_INPUT.
            this.cb4088.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_ANALOG_OIL_FILL_INPUT"].Value);
            this.cb4088.DisplayMemberPath = "Text";
            this.cb4088.ItemsSource = newItem;
            int result1 = this.cb4088.SelectedIndex;
            switch (result1)
            {
                case 1:
                    if (bFilling.IsEnabled == false)
                    {
                        this.cb4088.SelectedIndex = 0;
                    }

                    break;
                case 2:
                    if (cFilling.IsEnabled == false)
                    {
                        this.cb4088.SelectedIndex = 0;
                    }

                    break;
                case 3:
                    if (dFilling.IsEnabled == false)
                    {
                        this.cb4088.SelectedIndex = 0;
                    }

                    break;
            }

            // Same steps for the coolant combo. Here the switch reads SelectedIndex directly, with
            // no local copy.
            this.cb4091.SelectedIndex = Convert.ToInt32(this.dev.Data["D1_ANALOG_COOL_FILL_INPUT"].Value);
            this.cb4091.DisplayMemberPath = "Text";
            this.cb4091.ItemsSource = newItem;
            switch (this.cb4091.SelectedIndex)
            {
                case 1:
                    if (bFilling.IsEnabled == false)
                    {
                        this.cb4091.SelectedIndex = 0;
                    }

                    break;
                case 2:
                    if (cFilling.IsEnabled == false)
                    {
                        this.cb4091.SelectedIndex = 0;
                    }

                    break;
                case 3:
                    if (dFilling.IsEnabled == false)
                    {
                        this.cb4091.SelectedIndex = 0;
                    }

                    break;
            }

            return;
        }
        #endregion
    }
}
