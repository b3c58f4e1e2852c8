/*
 * Multi-value binding converter that turns the second bound value into a double and returns a
 * third of it; the first value is not read.
 */
using DravoVio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DravoVio.Device.MasterCompact.View
{
    public class LNominalKWConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            double cons, nominal;
            try
            {
                cons = 0;
                // Only InvalidCastException is caught, and it returns Binding.DoNothing, which
                // leaves the target unchanged.
                nominal = System.Convert.ToDouble(values[1]);
            }
            catch (System.InvalidCastException) { return Binding.DoNothing; }

            // Example: values[1] of 300 gives 100.0.
            if (cons == 0)
            {
                return nominal / 3;
            }
            else
            {
                return cons / 3;
            }
        }

        public Object[] ConvertBack(Object value, Type[] targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: writing back from the target throws.
            throw new NotSupportedException();
        }
    }
}
