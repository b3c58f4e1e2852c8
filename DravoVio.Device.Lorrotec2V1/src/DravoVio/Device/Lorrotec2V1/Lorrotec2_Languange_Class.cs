/*
 * Provides WPF multi-binding converters that turn a numeric code into display text by looking it
 * up in a bound list of LItem. Each converter takes the code as the first bound value and the list
 * as the second. It returns the Label of the first item whose Value equals the code, and otherwise
 * falls back. The variants differ in how they mask the code and in what they return on bad input.
 * The first uses the full value. The second keeps only the low byte unless the value is 0xFFFF.
 * The state-code converter always keeps the low byte and returns the not-found text instead of
 * Binding.DoNothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Data;
using System.Globalization;

namespace DravoVio.Device.Lorrotec2V1
{
    public class LListItemConverter : IMultiValueConverter
    {
        private Dictionary<int, string> _list = new Dictionary<int, string>();
        private string _notFound = "Not found";
        public string NotFound
        {
            get { return _notFound; }
            set { _notFound = value; }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two bound values the target keeps its current value, because
            // Binding.DoNothing tells WPF to skip the update.
            if (values == null || values.Length < 2)
            {
                return Binding.DoNothing;
            }
            int key;
            try
            {
                // Only InvalidCastException is caught. A null first value converts to 0, but a
                // non-numeric string throws FormatException, which passes through.
                key = System.Convert.ToInt32(values[0]);
            }
            catch (InvalidCastException)
            {
                key = 0;
            }
            var list = values[1] as List<LItem>;
            if (list == null)
            {
                return Binding.DoNothing;
            }

            foreach (var item in list)
            {
                if (item.Value == key)
                    return item.Label;
            }

            // An optional third bound value is returned as the fallback text. Without it, NotFound
            // is returned.
            if (values.Length > 2)
            {
                return values[2];
            }
            return NotFound;
        }

        /// <summary>
        /// Conversion is one-way, so a binding that writes back gets an exception.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void Add(int key, string val)
        {
            _list.Add(key, val);
        }
    }

    public class LListItemConverter2 : IMultiValueConverter
    {
        private Dictionary<int, string> _list = new Dictionary<int, string>();
        private string _notFound = "Not found";
        public string NotFound
        {
            get { return _notFound; }
            set { _notFound = value; }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                return Binding.DoNothing;
            }
            int key;
            try
            {
                key = System.Convert.ToInt32(values[0]);
                // 0xFFFF is kept whole so it can match an item with exactly that value. Other
                // codes keep their low 8 bits: 0x0203 becomes 3, and 0x01FF becomes 255.
                if (key != 0xFFFF)
                {
                    key &= 0xFF;
                }
            }
            catch (InvalidCastException)
            {
                key = 0;
            }
            var list = values[1] as List<LItem>;
            if (list == null)
            {
                return Binding.DoNothing;
            }

            foreach (var item in list)
            {
                if (item.Value == key)
                    return item.Label;
            }

            if (values.Length > 2)
            {
                return values[2];
            }
            return NotFound;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void Add(int key, string val)
        {
            _list.Add(key, val);
        }
    }

    public class LStateCodeConverter : IMultiValueConverter
    {
        private string _notFound = "Not found";
        public string NotFound
        {
            get { return _notFound; }
            set { _notFound = value; }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                // Bad input returns the not-found text rather than Binding.DoNothing, so the
                // target always shows some text.
                return _notFound;
            }
            int key;
            try
            {
                key = System.Convert.ToInt32(values[0]);
                // Always masks to the low byte, so 0xFFFF becomes 255 here, unlike in
                // LListItemConverter2.
                key &= 0xFF;
            }
            catch (InvalidCastException)
            {
                key = 0;
            }
            var list = values[1] as List<LItem>;
            if (list == null)
            {
                return _notFound;
            }

            foreach (var item in list)
            {
                if (item.Value == key)
                    return item.Label;
            }

            // There is no third-value fallback here, unlike the other two converters.
            return _notFound;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
