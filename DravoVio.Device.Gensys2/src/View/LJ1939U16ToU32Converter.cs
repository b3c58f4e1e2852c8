/*
 * Joins two 16-bit J1939 values from a multi-binding into one 32-bit number, and shows "..." when
 * that fails. The first LVarParameter is the high word, taken as a whole number. The second is the
 * low word, scaled up by a power of ten chosen from its AccuracyValue. The joined integer is then
 * scaled back down by the same power. Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Timers;

using DravoVio.Util;
using DravoVio.Device;
using DravoVio.Widget;
using DravoVio.Device.Gensys2.Define;
using System.Diagnostics;

using System.Printing;

namespace DravoVio.Device.Gensys2.View
{
    public class LJ1939U16ToU32Converter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //V6487/V6503
            if (values == null)
                return "...";

            double min1 = 0, min2 = 0;
            int prec1, prec2;
            double value1 = 0, value2 = 0;
            double exp = 0;

            LVarParameter param1 = new LVarParameter();
            LVarParameter param2 = new LVarParameter();

            try
            {
                param1 = values[0] as LVarParameter;
                param2 = values[1] as LVarParameter;

                value2 = System.Convert.ToDouble(param1.Value);
                value1 = System.Convert.ToDouble(param2.Value);

                min1 = param1.Min;
                min2 = param2.Min;

                prec1 = param1.AccuracyValue;
                prec2 = param2.AccuracyValue;

                Trace.WriteLine("=>" + value2 + " /" + value1 + " /" + min1 + " /" + min2 + " /" + prec1 + " /" + prec2);

                Trace.WriteLine("=>" + value2 + " /" + value1 + " /" + prec2);
                exp = 0;
                // AccuracyValue 0x4000, 0x8000 and 0xC000 give one, two and three decimal places;
                // 0 or any other value gives none.
                switch (prec2)
                {
                    case 0:
                        exp = 0;
                        break;
                    case 0x4000:
                        exp = 1;
                        break;
                    case 0x8000:
                        exp = 2;
                        break;
                    case 0xC000:
                        exp = 3;
                        break;
                }

                //The V6487 and V6503 (U16b) variables must have the same expontent.
                int ColusValue2 = (int)Math.Round(value1 * Math.Pow(10, exp));
                int ColusValue1 = (int)value2;

                // Example: high word 1 and low word 2.5 with AccuracyValue 0x4000 give exp 1 and a
                // low word of 25. 65536 | 25 = 65561, and dividing by 10 returns 6556.1.
                value1 = ((ColusValue1 << 16) | ColusValue2);

                Trace.WriteLine("=> Value32bits=" + value1);

                value1 = System.Convert.ToDouble(value1 / Math.Pow(10, exp));

                Trace.WriteLine("=> Value32bits=" + value1);
            }
            catch (Exception)
            {
                // Any exception yields the "..." placeholder. Examples are fewer than two values,
                // an item that isn't an LVarParameter, or a non-numeric Value.
                return "...";
            }

            return value1;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
