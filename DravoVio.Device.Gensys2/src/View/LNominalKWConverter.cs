/*
 * Divides the first bound value by three for display, or the second value when the first is zero.
 * Example: 0 and 300 give 100; 450 and 300 give 150.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using DravoVio.Device;
using DravoVio.Device.Gensys2.Define;
using System.Windows;

namespace DravoVio.Device.Gensys2.View
{
    public class LNominalKWConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double s, m;

            try
            {
                s = System.Convert.ToDouble(values[0]);
                m = System.Convert.ToDouble(values[1]);
            }
            catch(System.InvalidCastException)
            {
                // Binding.DoNothing leaves the target unchanged when a value is not IConvertible,
                // such as DependencyProperty.UnsetValue.
                return Binding.DoNothing;
            }

            if (s == 0)
                return m / 3;

            return s / 3;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
