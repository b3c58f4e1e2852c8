/*
 * Formats a 16-bit state code for WPF bindings as four flag digits from its top bits plus the low
 * byte as three decimal digits; converting back is not supported.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class LStateCodeConverter : IValueConverter
    {
        private const string FMT = "{0}{1}{2}{3} {4:000}";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UInt16 code;
            try
            {
                code = System.Convert.ToUInt16(value);
            }
            catch (InvalidCastException)
            {
                return Binding.DoNothing;
            }

            // Bits 15 to 12 give one digit each and bits 11 to 8 are dropped, e.g. 0x9005 becomes
            // "1001 005".
            return string.Format(
                FMT,
                (code & 0x8000) >> 15,
                (code & 0x4000) >> 14,
                (code & 0x2000) >> 13,
                (code & 0x1000) >> 12,
                code & 0x00FF);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
