/*
 * One-way WPF binding converters: a number shown as registered text, a language item shown as its
 * text, and a digital state shown as a drawn lamp. Each ConvertBack throws NotSupportedException,
 * so these converters suit one-way bindings only. LaguageChoice holds no members.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DravoVio.Util
{
    /// <summary>
    /// Shows a number as the text added for it, else as NotFound.
    /// </summary>
    public class LNumberStringConverter : IValueConverter
    {
        /// <summary>
        /// Filled through Add; adding the same number again replaces its text.
        /// </summary>
        private readonly Dictionary<int, string> _texts = new Dictionary<int, string>();

        /// <summary>
        /// Returned for null, unconvertible or unregistered values; null until it is set.
        /// </summary>
        public string NotFound { get; set; }

        public void Add(int value, string text)
        {
            _texts[value] = text;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text;
            try
            {
                // Numbers and numeric strings become an int, and a double is rounded, so 2.6 looks
                // up key 3, while the string "2.6" throws FormatException.
                if (value != null && _texts.TryGetValue(System.Convert.ToInt32(value), out text))
                    return text;
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }
            // Text, non-convertible objects and numbers outside the int range all land here
            // through the catches above.
            return NotFound;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows a language item as its text.
    /// </summary>
    public class LaguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LLangItem item = value as LLangItem;
            // Any other value passes through unchanged, so a plain string still shows.
            return item != null ? item.Value : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Declared as a resource by the AMF pages.
    /// </summary>
    public class LaguageChoice
    {
    }

    /// <summary>
    /// Lamp of a digital input or output: lit for a non-zero state, dark for 0.
    /// </summary>
    public class LStateDIOImageConverter : IValueConverter
    {
        /// <summary>
        /// Both lamps are drawn and frozen once, and every converter instance shares them.
        /// </summary>
        private static readonly ImageSource _on = Lamp(Brushes.LimeGreen);
        private static readonly ImageSource _off = Lamp(Brushes.DarkGray);

        private static ImageSource Lamp(Brush fill)
        {
            // A 16 by 16 lamp: centre (8,8) and radius 7, with a black outline 1 wide reaching
            // from 0.5 to 15.5.
            DrawingImage img = new DrawingImage(new GeometryDrawing(fill, new Pen(Brushes.Black, 1), new EllipseGeometry(new System.Windows.Point(8, 8), 7, 7)));
            img.Freeze();
            return img;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double state;
            // The value is read through invariant text: 1 or "1" gives lit, "0.0" gives dark, and
            // null or unparsable text gives dark.
            if (value == null || !double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out state))
                return _off;
            return state != 0 ? _on : _off;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
