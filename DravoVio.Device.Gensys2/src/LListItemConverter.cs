/*
 * Multi-binding converter that turns a numeric code into the Label of the matching item in a bound
 * list of LItem.
 */
namespace DravoVio.Device.Gensys2
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Collections.Generic;
    
    using DravoVio.Util;

    
    public class LListItemConverter : IMultiValueConverter
    {
        #region DataMember
        private Dictionary<int, string> _list = new Dictionary<int, string>();
        private string _notFound = "Not found";
        #endregion


        public string NotFound
        {
            get { return _notFound; }
            set { _notFound = value; }
        }
               
        #region IMultiValueConverter Members
        /// <summary>
        /// Expects values[0] as the code and values[1] as a List&lt;LItem&gt;; with fewer values or
        /// another list type, the binding is left unchanged. A code that throws
        /// InvalidCastException counts as 0. The first item whose Value equals the code gives its
        /// Label, so 2 against items with Values 0 and 2 returns the second label. With no match,
        /// the optional values[2] is returned, or else NotFound.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                return Binding.DoNothing;
            }

            int key;
            try
            {
                // En principe cela devrait être binding.DoNothing lorsqu'aucune valeur est disponible
                // (IsAsyncPeningChanged).
                key = System.Convert.ToInt32(values[0]);
            }
            catch (System.InvalidCastException)
            {
                key = 0;
            }

            List<LItem> items = values[1] as List<LItem>;
            if (items == null)
            {
                return Binding.DoNothing;
            }
            foreach (LItem item in items)
            {
                if (item.Value == key)
                {
                    return item.Label;
                }
            }

            if (values.Length > 2)
            {
                return values[2];
            }
            return _notFound;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void Add(int key, string val)
        {
            _list.Add(key, val);
        }
        #endregion
    }
}
