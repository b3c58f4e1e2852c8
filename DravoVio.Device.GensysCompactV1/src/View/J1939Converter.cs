/*
 * Three one-way WPF multi-value converters turn LVarParameter readings into display output,
 * showing "..." in place of J1939 'not available' readings and read failures. Each converter reads
 * its inputs from the values array inside a try block, so a null entry, a failed cast or a short
 * array reaches the catch and returns "..." instead of throwing. The first two return the
 * parameter's preformatted string. The third joins two 16-bit words into one scaled number and
 * returns it as a double.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// Treats a reading as unavailable when it equals the top of its raw range, scaled down by the
    /// parameter's number of decimal places.
    /// </summary>
    public class LJ1939Converter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {

            if (values == null) {
                return "...";
            }

            String value;
            Double min, max;
            int accuracy;
            Double curValue;
            
            // The new instance is replaced at once; a null from the cast raises
            // NullReferenceException, which is caught below.
            LVarParameter v = new LVarParameter();
            try {
                v = values[0] as LVarParameter;
                value = v.ValueFormatted;
                min = v.Min;
                accuracy = v.AccuracyValue;
                curValue = System.Convert.ToDouble(v.Value);
            } catch (Exception) {
                return "...";
            }

            
            // The sign of Min picks the sentinel: a negative Min gives -32767, and any other Min
            // gives 65535.
            if (min < 0) {
                max = -32767;
            }else{
                max = 65535;
            }

            int powAccu = ((int)Math.Pow(10, accuracy));
            // max is a double, so this is a floating-point division. With accuracy 2 and Min 0,
            // 65535 / 100 = 655.35, and a curValue of exactly 655.35 then shows "...".
            max = System.Convert.ToDouble(max / powAccu);
            
           
            // This is an exact double comparison, so curValue must match the scaled sentinel to
            // the last bit.
            if (curValue == max) {
                return "...";
            }



            return value;


        }
        /// <summary>
        /// The converters are display-only and ConvertBack throws, so any binding that uses them
        /// must be one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }





    /// <summary>
    /// Same read-and-return pattern as LJ1939Converter, but the sentinel is a fixed value of 3 with
    /// no scaling by accuracy.
    /// </summary>
    public class LJ1939WaterInFuelConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {

            if (values == null) { return "..."; }

            String value;
            Double curValue;


            LVarParameter v = new LVarParameter();
            try {
                v = values[0] as LVarParameter;
                value = v.ValueFormatted;
                Double min = v.Min;
                int accuracy = v.AccuracyValue;
                curValue = System.Convert.ToDouble(v.Value);
            } catch (Exception) {
                return "...";
            }
            
            if (curValue == 3) {
                return "...";
            }

            return value;


        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }





    /// <summary>
    /// Expects the high word in values[0] and the low word in values[1]. A missing second entry
    /// lands in the catch.
    /// </summary>
    public class LJ1939U16ToU32Converter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {

            if (values == null) {
                return "...";
            }

            Double a, b;
            int accuracy_a, accuracy_b;
            

            
            double invalidHighValue, invalidLowValue, u16High, u16Low, value;

            LVarParameter vHigh = new LVarParameter();
            LVarParameter vLow = new LVarParameter();

            try {
                vHigh = values[0] as LVarParameter;
                vLow = values[1] as LVarParameter;
                u16High = System.Convert.ToDouble(vHigh.Value);
                u16Low = System.Convert.ToDouble(vLow.Value);
                a = vHigh.Min;
                b = vLow.Min;
                accuracy_a = vHigh.AccuracyValue;
                accuracy_b = vLow.AccuracyValue;

                // Value holds the scaled reading, so multiplying by 10^accuracy and rounding
                // recovers the raw integer word. For example, 12.3 with accuracy 1 becomes 123.
                if (accuracy_b != 0) {
                    int powAccu = ((int)Math.Pow(10, accuracy_b));
                    u16Low = Math.Round(u16Low * powAccu);
                }

                if (accuracy_a != 0) {
                    int powAccu = ((int)Math.Pow(10, accuracy_a));
                    u16High = Math.Round(u16High * powAccu);
                }

                // uint.Parse fails on negatives, and any failure shows "...".
                // Example: high 1, low 2 gives 65538.
                value = (uint.Parse(u16High.ToString()) << 16) | (uint.Parse(u16Low.ToString()));
                                                            

                // Diagnostic trace of the label, both raw words, the joined value, both Min values
                // and both accuracies.
                System.Diagnostics.Trace.WriteLine("=>" + vLow.Label + " /"+u16High+" /"+ u16Low+" /"+value+" /"+a+" /"+b+" /"+accuracy_a+" /"+accuracy_b);
            }
            catch (Exception) {
                return "...";
            }

            invalidLowValue = 65535;
            invalidHighValue = 65535;

            // Only the low word's accuracy scales the joined number. High 1, low raw 2 and
            // accuracy_b 1 give 65538 / 10 = 6553.8.
            if (accuracy_b != 0) {
                int powAccu = ((int)Math.Pow(10, accuracy_b));
                value = System.Convert.ToDouble(value / powAccu);
            }
            System.Diagnostics.Trace.WriteLine("=>" + vLow.Label + " /" + value );
            // Tests the raw words, not the scaled result, so only a reading where both words are
            // 65535 counts as unavailable.
            if (u16High == invalidHighValue && u16Low == invalidLowValue) {
                return "...";
            }
            
            // This path returns a double, while every failure path returns the string "...".
            return value;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
