/*
 * Uses reflection to swap reversed From/To pairs on any condition object. Each public readable and
 * writable XFrom property is paired with a writable XTo property of the same type.
 */
using System;
using System.Linq;
using System.Reflection;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>条件の「～From」「～To」の組で、両方が指定され大小が逆のものを入れ替えます（手入力の範囲の調整）。</summary>
    internal static class FromToAdjuster
    {
        internal static void Adjust(object condition)
        {
            var properties = condition.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var from in properties.Where(p => p.Name.EndsWith("From") && p.CanRead && p.CanWrite))
            {
                // Pairs by name: DateFrom drops its last four characters to give Date, and the
                // code then looks for DateTo.
                var to = properties.FirstOrDefault(p => p.Name == from.Name.Substring(0, from.Name.Length - 4) + "To" && p.PropertyType == from.PropertyType && p.CanWrite);
                if (to == null || !typeof(IComparable).IsAssignableFrom(from.PropertyType)) continue;
                var fromValue = (IComparable)from.GetValue(condition, null);
                var toValue = to.GetValue(condition, null);
                // A null or empty end skips the pair, so an open-ended range is left alone.
                if (fromValue == null || toValue == null || IsEmpty(fromValue) || IsEmpty(toValue)) continue;
                if (fromValue.CompareTo(toValue) > 0)
                {
                    from.SetValue(condition, toValue, null);
                    to.SetValue(condition, fromValue, null);
                }
            }
        }

        private static bool IsEmpty(object value)
        {
            if (value is string) return ((string)value).Length == 0;
            var type = value.GetType();
            // Empty means an empty string, or a non-enum value type equal to its default. So an
            // amount of 0 counts as unset, and From 0 with To -5 is not swapped.
            return type.IsValueType && !type.IsEnum && value.Equals(Activator.CreateInstance(type));
        }
    }
}
