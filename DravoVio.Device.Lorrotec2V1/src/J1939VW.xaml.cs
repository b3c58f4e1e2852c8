/*
 * Code-behind for a WPF view of J1939 engine values held by an LDeviceLorrotec2, plus three
 * multi-value converters that format those values for display. When the view loads it takes its
 * DataContext as the device and reads D1_J1939_ENGINE_MODEL once. That value chooses which panel
 * is shown and whether the MTU error code controls appear. It then starts a System.Timers.Timer
 * that asks the device to download every name in PageVars on each tick, and unloading disables
 * that timer. GetPrintView turns the names in _page1 into a four-column DataTable, and the
 * converters show "..." when input is missing or equals a sentinel maximum.
 */
using DravoVio.Device.Lorrotec2V1.Define;
using System;
using System.Windows;
using System.Timers;
using System.Collections.Generic;
using System.Data;
namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class J1939VW
    {
        /// <summary>
        /// Stays null until a Loaded event finds a device; its Elapsed handler runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer tmrScadaUnit;
        /// <summary>
        /// Set from DataContext in the Loaded handler and read by the timer callback, so polling
        /// always targets the device seen at the last load.
        /// </summary>
        private LDeviceLorrotec2 dev;

        /// <summary>
        /// Names polled on every timer tick; D1_J1939_ENGINE_MODEL is not among them because it is
        /// read only once, at load.
        /// </summary>
        private static List<string> _pageVars = new List<string> { "D1_J1939_ACC_PEDAL_POS"
            , "D1_J1939_LOAD_C_SPEED"
            , "D1_J1939_DD_TORQUE"
            , "D1_J1939_ACTUAL_TORQUE"
            , "D1_J1939_PERCENT_TORQUE"
            , "D1_J1939_INTAKE_MANIFOLD_ABS_PRESS"
            , "D1_J1939_TEMP_RIGHT_MANIFOLD"
            , "D1_J1939_TEMP_LEFT_MANIFOLD"
            , "D1_J1939_FUEL_PRESSURE"
            , "D1_J1939_AUX_PRESSURE1"
            , "D1_J1939_AUX_PRESSURE2"
            , "D1_J1939_PREFILTER_OIL_PRESS"
            , "D1_J1939_INS_ESTIMATED_BRAKE_PW"
            , "D1_J1939_ECU_TEMPERATURE"
            , "D1_J1939_TWINDING1"
            , "D1_J1939_TWINDING2"
            , "D1_J1939_TWINDING3"
            , "D1_J1939_TRIP_FUEL_GASEOUS_LSB"
            , "D1_J1939_TRIP_FUEL_GASEOUS_MSB"
            , "D1_J1939_TOTAL_FUEL_GASEOUS_LSB"
            , "D1_J1939_TOTAL_FUEL_GASEOUS_MSB"
            , "D1_J1939_ENGINE_RATED_POWER"
            , "D1_J1939_ENGINE_RATED_SPEED"
            , "D1_J1939_FAULTS"
            , "D1_J1939_INJECTOR_RAIL_PRESSURE"
            , "D1_J1939_NOMINAL_FRICTION"
            , "D1_J1939_DESIRED_SPEED"
            , "D1_J1939_ENGINE_HOURS_LSB"
            , "D1_J1939_ENGINE_HOURS_MSB"
            , "D1_J1939_ENGINE_TRIP_FUEL_LSB"
            , "D1_J1939_ENGINE_TRIP_FUEL_MSB"
            , "D1_J1939_ENGINE_TOTAL_FUEL_LSB"
            , "D1_J1939_ENGINE_TOTAL_FUEL_MSB"
            , "D1_J1939_FUEL_TEMPERATURE"
            , "D1_J1939_OIL_TEMPERATURE"
            , "D1_J1939_TURBO_OIL_TEMP"
            , "D1_J1939_INTERCOOL_TEMP"
            , "D1_J1939_FUEL_DEL_PRESS"
            , "D1_J1939_EXT_CRANKCASE_PRESS"
            , "D1_J1939_OIL_LEVEL"
            , "D1_J1939_CRANK_CASE_PRESS"
            , "D1_J1939_COOL_PRESSURE"
            , "D1_J1939_COOL_LEVEL"
            , "D1_J1939_FUEL_RATE"
            , "D1_J1939_INS_FUEL_ECONOMY"
            , "D1_J1939_ATMOSPHERIC_PRESSURE"
            , "D1_J1939_AMBIENT_AIR_TEMP"
            , "D1_J1939_INLET_TEMPERATURE"
            , "D1_J1939_PARTICULATE_TRAP_INTLET"
            , "D1_J1939_BOOST_PRESSURE"
            , "D1_J1939_CHARGE_AIR_TEMP"
            , "D1_J1939_AIR_INTLET_PRESSURE"
            , "D1_J1939_AIR_FILTER_DIFF"
            , "D1_J1939_EXHAUST_GAS_TEMP"
            , "D1_J1939_COOL_FILTER_DIFF"
            , "D1_J1939_BATTERY_POTENTIAL"
            , "D1_J1939_KEY_BATTERY_POTENTIAL"
            , "D1_J1939_OIL_FILTER_DIFF_PRESS"
            , "D1_J1939_WATER_IN_FUEL"
            , "D1_J1939_IDLE_SPEED"
            , "D1_J1939_MAX_SPEED"
            , "D1_J1939_MTU_ERROR_CODE" };  // MTU에러코드 추가
        /// <summary>
        /// Returns the shared static list itself, so a caller that edits it changes what every
        /// instance of this view polls.
        /// </summary>
        public static List<string> PageVars { get { return _pageVars; } }
        /// <summary>
        /// Holds the same names as _page1's polling counterpart but is a separate list, so editing
        /// one leaves the other unchanged; GetPrintView emits rows in this order.
        /// </summary>
        private static List<string> _page1 = new List<string>
        {
            "D1_J1939_ACC_PEDAL_POS"
            , "D1_J1939_LOAD_C_SPEED"
            , "D1_J1939_DD_TORQUE"
            , "D1_J1939_ACTUAL_TORQUE"
            , "D1_J1939_PERCENT_TORQUE"
            , "D1_J1939_INTAKE_MANIFOLD_ABS_PRESS"
            , "D1_J1939_TEMP_RIGHT_MANIFOLD"
            , "D1_J1939_TEMP_LEFT_MANIFOLD"
            , "D1_J1939_FUEL_PRESSURE"
            , "D1_J1939_AUX_PRESSURE1"
            , "D1_J1939_AUX_PRESSURE2"
            , "D1_J1939_PREFILTER_OIL_PRESS"
            , "D1_J1939_INS_ESTIMATED_BRAKE_PW"
            , "D1_J1939_ECU_TEMPERATURE"
            , "D1_J1939_TWINDING1"
            , "D1_J1939_TWINDING2"
            , "D1_J1939_TWINDING3"
            , "D1_J1939_TRIP_FUEL_GASEOUS_LSB"
            , "D1_J1939_TRIP_FUEL_GASEOUS_MSB"
            , "D1_J1939_TOTAL_FUEL_GASEOUS_LSB"
            , "D1_J1939_TOTAL_FUEL_GASEOUS_MSB"
            , "D1_J1939_ENGINE_RATED_POWER"
            , "D1_J1939_ENGINE_RATED_SPEED"
            , "D1_J1939_FAULTS"
            , "D1_J1939_INJECTOR_RAIL_PRESSURE"
            , "D1_J1939_NOMINAL_FRICTION"
            , "D1_J1939_DESIRED_SPEED"
            , "D1_J1939_ENGINE_HOURS_LSB"
            , "D1_J1939_ENGINE_HOURS_MSB"
            , "D1_J1939_ENGINE_TRIP_FUEL_LSB"
            , "D1_J1939_ENGINE_TRIP_FUEL_MSB"
            , "D1_J1939_ENGINE_TOTAL_FUEL_LSB"
            , "D1_J1939_ENGINE_TOTAL_FUEL_MSB"
            , "D1_J1939_FUEL_TEMPERATURE"
            , "D1_J1939_OIL_TEMPERATURE"
            , "D1_J1939_TURBO_OIL_TEMP"
            , "D1_J1939_INTERCOOL_TEMP"
            , "D1_J1939_FUEL_DEL_PRESS"
            , "D1_J1939_EXT_CRANKCASE_PRESS"
            , "D1_J1939_OIL_LEVEL"
            , "D1_J1939_CRANK_CASE_PRESS"
            , "D1_J1939_COOL_PRESSURE"
            , "D1_J1939_COOL_LEVEL"
            , "D1_J1939_FUEL_RATE"
            , "D1_J1939_INS_FUEL_ECONOMY"
            , "D1_J1939_ATMOSPHERIC_PRESSURE"
            , "D1_J1939_AMBIENT_AIR_TEMP"
            , "D1_J1939_INLET_TEMPERATURE"
            , "D1_J1939_PARTICULATE_TRAP_INTLET"
            , "D1_J1939_BOOST_PRESSURE"
            , "D1_J1939_CHARGE_AIR_TEMP"
            , "D1_J1939_AIR_INTLET_PRESSURE"
            , "D1_J1939_AIR_FILTER_DIFF"
            , "D1_J1939_EXHAUST_GAS_TEMP"
            , "D1_J1939_COOL_FILTER_DIFF"
            , "D1_J1939_BATTERY_POTENTIAL"
            , "D1_J1939_KEY_BATTERY_POTENTIAL"
            , "D1_J1939_OIL_FILTER_DIFF_PRESS"
            , "D1_J1939_WATER_IN_FUEL"
            , "D1_J1939_IDLE_SPEED"
            , "D1_J1939_MAX_SPEED"
            , "D1_J1939_MTU_ERROR_CODE" };  // MTU에러코드 추가

        public J1939VW()
        {
            InitializeComponent();
            // DataContext is read in the Loaded handler rather than here, since it is normally not
            // yet set while the constructor runs.
            Loaded += J1939VW_Loaded;
            Unloaded += J1939VW_Unloaded;
        }
        private void J1939VW_Loaded(object sender, RoutedEventArgs e)
        {

            dev = DataContext as LDeviceLorrotec2;
            // Stays 1 when no device or no result is available, which selects MTUMDEC1 and hides
            // the MTU error code controls.
            int res = 1;
            List<LVariableIF> result = new List<LVariableIF>();
            
            // Only the engine model is read here; the timer never refreshes it, so the layout is
            // fixed until the view loads again.
            result = dev == null ? null : dev.DownloadDataValues(new List<String> { "D1_J1939_ENGINE_MODEL" });
            if (result == null || result.Count == 0)
                res = 1;
            else
            {
                LVarParameter it = result[0] as LVarParameter;
                // Mapping traced through the branches below: model 0 shows MTUMDEC2 without error
                // code; model 10 shows MTUMDEC1 with all three error code controls; any other
                // value, such as 3, shows MTUMDEC1 without them.
                res = Convert.ToInt16(it.Value);
            }
            if (res == 0)
            {
                MTUMDEC1.Visibility = Visibility.Collapsed;
                MTUMDEC2.Visibility = Visibility.Visible;
            }
            else
            {
                MTUMDEC1.Visibility = Visibility.Visible;
                MTUMDEC2.Visibility = Visibility.Collapsed;
            }

            // Value 10 already fell into the else branch above, so the MTU layout always pairs the
            // error code controls with MTUMDEC1.
            if (res == 10) // MTU Engine
            {
                Ctrl_J1939_MTU_ERROR_CODE.Visibility = Visibility.Visible;
                Lbl_J1939_MTU_ERROR_CODE.Visibility = Visibility.Visible;
                Unit_J1939_MTU_ERROR_CODE.Visibility = Visibility.Visible;
            }
            else
            {
                Ctrl_J1939_MTU_ERROR_CODE.Visibility = Visibility.Collapsed;
                Lbl_J1939_MTU_ERROR_CODE.Visibility = Visibility.Collapsed;
                Unit_J1939_MTU_ERROR_CODE.Visibility = Visibility.Collapsed;
            }
            
            // Polling starts only when DataContext is an LDeviceLorrotec2.
            if (dev != null)
                InitScadaTimer();
        }
        private void J1939VW_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only disables the timer; a later Loaded builds a fresh one through InitScadaTimer.
            if (tmrScadaUnit != null) tmrScadaUnit.Enabled = false;
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new System.Timers.Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            // System.Timers.Timer takes its interval in milliseconds.
            tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;
            // AutoReset defaults to true, so once enabled the timer keeps firing until disabled.
            tmrScadaUnit.Enabled = true;
        }
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Uses the dev field captured at load time and runs off the UI thread.
            UpdateScadaData(dev);
        }
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // While bloc_device is true a tick does nothing; the skipped poll is not queued for
            // later.
            if (dev != null && !dev.bloc_device)
                dev.DownloadData(DravoVio.Device.Lorrotec2V1.Define.LCommType.SCADA_ONE, PageVars);
        }

        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // A null device yields null rather than an empty table, so callers must check for it.
            if (d == null) return null;
            var records = new DataTable();
            records.Columns.Add("Name", Type.GetType("System.String"));
            records.Columns.Add("Display", Type.GetType("System.String"));
            records.Columns.Add("Value", Type.GetType("System.String"));
            records.Columns.Add("Unit", Type.GetType("System.String"));
            // Two heading rows carry the localized "J1939" text; only the first is marked "h" in
            // the Display column.
            records.Rows.Add(new object[] { d.Lang["J1939"].Value, "h", "", "" });
            records.Rows.Add(new object[] { d.Lang["J1939"].Value, "", "", "" });

            foreach (string n in _page1)
            {
                LVarParameter p = d.Data[n] as LVarParameter;
                // Entries that are not LVarParameter are skipped, so the row count can be smaller
                // than the list.
                if (p == null) continue;
                // Row values are Num, Label, ValueFormatted and the unit's Label, matching the
                // four columns in order.
                records.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }
            return records;
        }
    }

    public class LJ1939Converter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Returns the formatted value unless the raw value equals the largest value a 16-bit field
        /// can hold after scaling by the parameter's accuracy. Example: Min 0 and accuracy 1 give
        /// 65535 / 10 = 6553.5, so a value of 6553.5 shows "...".
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return "...";
            string ret = "";
            double min, max;
            int acc;
            double val;
            LVarParameter p = new LVarParameter();
            try
            {
                p = values[0] as LVarParameter;
                if (p == null) return "...";
                ret = p.ValueFormatted;
                min = p.Min;
                acc = p.AccuracyValue;
                // Only InvalidCastException is caught; other conversion failures, such as
                // FormatException for a non-numeric string, pass out of the converter.
                val = System.Convert.ToDouble(p.Value);
            }
            catch (InvalidCastException)
            {
                return "...";
            }
            // A negative Min selects the signed sentinel. Example: Min -40 and accuracy 1 give
            // -32767 / 10 = -3276.7.
            if (min < 0)
                max = -32767;
            else
                max = 65535;

            // Accuracy 0 gives a divisor of 1, leaving the sentinel unscaled.
            int db_accuracy = (int)(Math.Pow(10, acc));
            // Dividing a double by an int keeps the fraction, so 65535 / 100 stays 655.35.
            max = System.Convert.ToDouble(max / db_accuracy);

            // Exact double equality: only a value matching the scaled sentinel exactly is hidden.
            if (val == max)
                return "...";

            return ret;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws, so bindings using any of these converters must stay one-way.
            throw new NotSupportedException();
        }

    }

    public class LJ1939WaterInFuelConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Uses a fixed sentinel of 3 that ignores Min and accuracy. A value of 3 shows "...",
        /// while 1 shows the formatted value.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return "...";
            string ret = "";

            double val;
            double max = 3;
            LVarParameter p = new LVarParameter();
            try
            {
                p = values[0] as LVarParameter;
                if (p == null) return "...";
                ret = p.ValueFormatted;
                double min = p.Min;
                int acc = p.AccuracyValue;
                val = System.Convert.ToDouble(p.Value);
            }
            catch (InvalidCastException)
            {
                return "...";
            }

            if (val == max)
                return "...";

            return ret;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

    public class LJ1939U16ToU32Converter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Joins two 16-bit words into one 32-bit value: values[0] becomes the upper word and
        /// values[1] the lower word. The result is scaled by the accuracy of values[1] only.
        /// Example: values[0] 0.1 and values[1] 0.2, both with accuracy 1, give raw 1 and 2. That
        /// is (1 &lt;&lt; 16) | 2 = 65538, and 65538 / 10 = 6553.8.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return "...";

            int dataAccuracy, dataAccuracy2;
            double valMsb, valLsb, max, max2, ret;

            LVarParameter p = new LVarParameter();
            LVarParameter p2 = new LVarParameter();
            try
            {
                p = values[0] as LVarParameter;
                // A null entry or a single-element array throws inside the try, and the catch-all
                // below turns that into "...".
                p2 = values[1] as LVarParameter;

                valLsb = System.Convert.ToDouble(p.Value);
                valMsb = System.Convert.ToDouble(p2.Value);
                double minVal = p.Min;
                double minVal2 = p2.Min;
                dataAccuracy = p.AccuracyValue;
                dataAccuracy2 = p2.AccuracyValue;

                // Both halves are scaled back to raw integer counts first, because uint.Parse
                // needs a whole, non-negative number. A negative string throws, and the catch below
                // then shows "...".
                if (dataAccuracy2 != 0)
                {
                    int db_accuracy2 = (int)(Math.Pow(10, dataAccuracy2));
                    valMsb = Math.Round(valMsb * db_accuracy2);
                }

                if (dataAccuracy != 0)
                {
                    int db_accuracy = (int)(Math.Pow(10, dataAccuracy));
                    valLsb = Math.Round(valLsb * db_accuracy);
                }

                // Rounded whole doubles format without a decimal separator, so uint.Parse accepts
                // them; a fractional or negative string throws instead.
                ret = (uint.Parse(valLsb.ToString()) << 16) | uint.Parse(valMsb.ToString());
            }
            catch (Exception)
            {
                return "...";
            }

            // Both raw words must equal 65535 for the pair to count as the sentinel.
            max = 65535;
            max2 = 65535;
            if (dataAccuracy2 != 0)
            {
                int db_accuracy = (int)(Math.Pow(10, dataAccuracy2));
                // Dividing a double by an int keeps the fraction, so 65538 / 10 stays 6553.8.
                ret = System.Convert.ToDouble(ret / db_accuracy);
            }
            // Writes one trace line per conversion, using the label of values[1].
            System.Diagnostics.Trace.WriteLine("=>" + p2.Label + " /" + ret);

            // Compares the rescaled raw words, not the combined result, so 0xFFFF in both halves
            // shows "..." whatever the accuracy.
            if (valLsb == max && valMsb == max2)
                return "...";

            // Returns a double rather than a string; formatting is left to the binding.
            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
