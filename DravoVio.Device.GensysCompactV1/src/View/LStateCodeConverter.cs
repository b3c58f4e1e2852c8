using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Text of a generator's power state: values[0] is the state code, values[1] the items of the
    /// "PowerState" option; the label of the item with that code, else the code itself.
    /// </summary>
    public class LStateCodeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || values[0] == null)
                return Binding.DoNothing;
            int code;
            try
            {
                code = System.Convert.ToInt32(values[0]);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }
            List<LItem> items = values[1] as List<LItem>;
            if (items != null)
            {
                foreach (LItem item in items)
                {
                    if (item.Value == code)
                        return item.Label;
                }
            }
            return code.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
