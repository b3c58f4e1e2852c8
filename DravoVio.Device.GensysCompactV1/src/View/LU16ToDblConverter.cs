/*
 * Combines two 16-bit values from a multi-binding into one double, with values[0] as the high word
 * and values[1] as the low word.
 */
#region Namespaces

using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

#endregion

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Convertit une valeur 2xU16 en un double
    /// </summary>
    public class LU16ToDblConverter : IMultiValueConverter
    {
        /// <summary>
        /// Example: {1, 34464} gives (1 &lt;&lt; 16) | 34464 = 100000. Null, missing, negative or
        /// non-numeric inputs throw, and Binding.DoNothing is returned.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            UInt32 val;
            try
            {
                val = (UInt32.Parse(values[0].ToString()) << 16) |
                             UInt32.Parse(values[1].ToString());
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }

            return (double)val;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
    }
}
