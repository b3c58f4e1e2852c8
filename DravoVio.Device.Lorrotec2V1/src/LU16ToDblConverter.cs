/*
 * Multi-value converter that joins two numbers into one double. The first value becomes the high
 * 16 bits and the second the low 16 bits, each parsed from its string form.
 */
using System;
using System.Windows.Data;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public class LU16ToDblConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            uint result;
            try
            {
                // 1 and 4464 give (1 << 16) | 4464 = 70000. Negative or non-numeric text, or fewer
                // than two values, throws and yields Binding.DoNothing, which leaves the target
                // unchanged.
                result = (uint.Parse(values[0].ToString()) << 16) | uint.Parse(values[1].ToString());
            }
            catch (Exception) { return Binding.DoNothing; }
            return (double)result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[2];
        }
    }
}
