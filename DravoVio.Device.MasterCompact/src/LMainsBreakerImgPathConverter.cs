/*
 * Maps an integer breaker-mode code to a relative image path for a WPF binding. Codes 0 to 5 each
 * select their own image, and any other integer falls back to the image used for code 1. The
 * conversion is one-way, since ConvertBack always throws NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace DravoVio.Device.MasterCompact.View
{
    [ValueConversion(typeof(String), typeof(Int32))]
    public class LMainsBreakerImgPathConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // System.Convert.ToInt32 turns a null value into 0, which selects the first image. A
            // non-numeric string throws FormatException.
            Int32 iOutput = System.Convert.ToInt32(value);

            String strRes = null;

            switch (iOutput)
            {
                case 0:
                    strRes = @"../Image/ContactOpenPulseClose.png";
                    break;
                case 1:
                    strRes = @"../Image/ContactOpenContactClose.png";
                    break;
                case 2:
                    strRes = @"../Image/CoilOpenPulseClose.png";
                    break;
                case 3:
                    strRes = @"../Image/CoilOpenContactClose.png";
                    break;
                case 4:
                    strRes = @"../Image/PulseOpenPulseClose.png";
                    break;
                case 5:
                    strRes = @"../Image/PulseOpenContactClose.png";
                    break;
                // An out-of-range code such as -1 or 6 gets the code 1 image, so the method never
                // returns null.
                default:
                    strRes = @"../Image/ContactOpenContactClose.png";
                    break;
            }
            return strRes;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
