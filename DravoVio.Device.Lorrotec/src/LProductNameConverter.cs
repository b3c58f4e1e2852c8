/*
 * One-way WPF converter that turns a numeric hardware type into its product name.
 */
using System;
using System.Globalization;

namespace DravoVio.Device.Lorrotec
{
	using System.Windows;
	using System.Windows.Data;

	[ValueConversion(typeof(double), typeof(string))]
	public class LProductNameConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			int i;
			try
			{
				// Convert.ToInt32 rounds doubles to the nearest even integer (2.5 gives 2) and
				// turns null into 0. Values it cannot convert leave the binding target unchanged.
				i = System.Convert.ToInt32(value);
			}
			catch (Exception)
			{
				return Binding.DoNothing;
			}
			return LConstantLorrotec.GetProductName(i);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
