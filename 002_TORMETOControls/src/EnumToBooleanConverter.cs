/*
 * Converts between an enum value and a bool telling whether it equals the member named by the
 * string parameter, e.g. value A with parameter "A" gives true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TORMETO.Controls
{
	public class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value != null && Enum.TryParse(value.GetType(), parameter as string, out var result)
				? result.Equals(value)
				: DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only true maps back to the parsed member; false gives UnsetValue, so the binding
			// writes nothing back.
			return value != null && Enum.TryParse(targetType, parameter as string, out var result)
				? true.Equals(value)
					? result
					: DependencyProperty.UnsetValue
				: DependencyProperty.UnsetValue;
		}
	}
}
