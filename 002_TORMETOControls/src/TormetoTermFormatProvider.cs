/*
 * Custom formatter for integers that pack two parts as first*100+second. Format "y" returns the
 * quotient by 100 and "M" the remainder. GetFormat returns this object only when asked for
 * ICustomFormatter.
 */
namespace TORMETO.Controls
{
    using System;
    /// <summary>
    /// 年月の値を年 ("y") または月 ("M") で表示するプロバイダ
    /// </summary>
	internal class TormetoTermFormatProvider : System.IFormatProvider, System.ICustomFormatter
	{

		public object GetFormat(System.Type formatType)
		{
			if (formatType == typeof(System.ICustomFormatter))
			{
				return this;
			}
			else
			{
				return null;
			}
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null)
			{
				return string.Empty;
			}

			// The argument must be a boxed int; any other type throws InvalidCastException.
			int intVal = (int)arg;
			// デフォルトの数値表示
			string defaultIntStr = intVal.ToString();
			// デフォルトの表示形式
			if (string.IsNullOrEmpty(format))
            {
                return defaultIntStr;
			}

            // Zero prints as "0" for every format.
            if (intVal == 0)
            {
                return defaultIntStr;
            }

			// 年度
			int valueYear = intVal / 100;
			// 月度
			int valueMonth = intVal % 100;

			switch (format)
			{
                case "y":
                    return valueYear.ToString();
                case "M":
                    return valueMonth.ToString();
                default:
                    return defaultIntStr;
			}
		}
	}
}
