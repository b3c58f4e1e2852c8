/*
 * Converts a breaker mode number into the relative path of the image for that mode, for one-way
 * WPF bindings. It uses the same 0–5 numbering as the breaker settings page.
 */
using System;
using System.Windows;
using System.Windows.Data;

using DravoVio.Widget;

namespace DravoVio.Device.GensysCompactV1.View
{
    [ValueConversion(typeof(string), typeof(int))]
    public class LBreakerImgPathConverter : IValueConverter
    {
        #region IValueConverter Member

        /// <summary>
        /// The value is turned into an int and matched to one of six image paths. For example, "3"
        /// becomes 3 and gives CoilOpenContactClose.png. A null value becomes 0 through
        /// Convert.ToInt32, and a number outside 0–5 falls back to ContactOpenContactClose.png.
        /// </summary>
        public object Convert(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int val = System.Convert.ToInt32(value);
            string imgName = null;

            switch(val)
            {
                case 0: imgName = "../Image/ContactOpenPulseClose.png";
                    break;
                case 1: imgName = "../Image/ContactOpenContactClose.png";
                    break;
                case 2: imgName = "../Image/CoilOpenPulseClose.png";
                    break;
                case 3: imgName = "../Image/CoilOpenContactClose.png";
                    break;
                case 4: imgName = "../Image/PulseOpenPulseClose.png";
                    break;
                case 5: imgName = "../Image/PulseOpenContactClose.png";
                    break;
                default: imgName = "../Image/ContactOpenContactClose.png";
                    break;
            }
            return imgName;
        }
        /// <summary>
        /// ConvertBack always throws NotSupportedException, so a two-way binding that writes back
        /// through this converter fails.
        /// </summary>
        public object ConvertBack(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
