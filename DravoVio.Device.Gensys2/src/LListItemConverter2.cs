/*
 * Turns a numeric code and a list of LItem entries into the label of the matching entry, for a WPF
 * multi-binding. The code is cut to its low byte unless it is 65535, and an optional third bound
 * value replaces the default not-found text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;

namespace DravoVio.Device.Gensys2
{
    public class LListItemConverter2 : IMultiValueConverter
    {
        private Dictionary<int, string> _list = new Dictionary<int, string>();
        private string _notFound = "Not found";

        public string NotFound
        {
            get { return _notFound; }
            set { _notFound = value; }
        }

        public object Convert(object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // With fewer than two bound values there is no list to search, so the binding target
            // is left unchanged.
            if ((values == null) || (values.Length < 2))
                return Binding.DoNothing;
            int val;
            try
            {
                val = System.Convert.ToInt32(values[0]);
                if (val != 65535)
                {
                    // Only the low byte is compared, so 0x0103 becomes 3; 65535 is kept whole so
                    // it can match an entry of its own.
                    val &= 0xff;
                }
            }
            catch (InvalidCastException)
            {
                // A value that cannot be cast is looked up as code 0.
                val = 0;
            }
            List<LItem> list = values[1] as List<LItem>;
            if (list == null)
                return Binding.DoNothing;
            foreach (LItem item in list)
            {
                if (item.Value == val)
                {
                    return item.Label;
                }
            }
            // A third bound value, when present, is returned instead of NotFound.
            if (values.Length > 2)
                return values[2]; // notFound
            return _notFound;
        }

        public object[] ConvertBack(object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void Add(int key, string val)
        {
            _list.Add(key, val);
        }
    }
}
