using System;
using System.Globalization;
using System.Windows.Data;

namespace DravoVio.Widget
{
    /// <summary>
    /// Binds a variable's Value (an object holding a number) to LNumericUpDown.Value (a double),
    /// and hands the edited double back.
    /// </summary>
    public class LDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
