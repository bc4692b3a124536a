/*
 * Formats dates either in the Gregorian calendar under the invariant culture or in the Japanese
 * era calendar through one cached ja-JP culture. Both public methods pass through Format, which
 * accepts a custom date format or a composite format string.
 */
using System;
using System.Globalization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// DateTime の拡張メソッド。
	/// </summary>
	public static partial class DateTimeExtension
	{
		#region フィールド

		/// <summary>
		/// 日時が設定されていないことを表す値 (DateTime.MinValue) です。
		/// </summary>
		public static readonly DateTime Empty = DateTime.MinValue;

		/// <summary>
		/// Built once when the type initializes and reused by every ToWarekiString call.
		/// </summary>
		private static readonly CultureInfo s_JapaneseCulture = CreateJapaneseCulture();

		#endregion

		#region メソッド

		/// <summary>
		/// 西暦の書式で文字列にします（.NET のカスタム書式か、"{0:yyyy}年" のような複合書式。不変カルチャ）。
		/// </summary>
		public static string ToSeirekiString(this DateTime date, string format)
		{
			return Format(date, format, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 和暦（元号）の書式で文字列にします（"g" は元号名、"y"/"yy" は和暦年）。
		/// </summary>
		public static string ToWarekiString(this DateTime date, string format)
		{
			return Format(date, format, s_JapaneseCulture);
		}

		private static string Format(DateTime date, string format, CultureInfo culture)
		{
			// A format containing "{0" is treated as composite, so "{0:yyyy}年" goes to
			// string.Format. One without it, such as "yyyy/MM/dd", goes to DateTime.ToString.
			return format.Contains("{0") ? string.Format(culture, format, date) : date.ToString(format, culture);
		}

		private static CultureInfo CreateJapaneseCulture()
		{
			// Cloned because GetCultureInfo returns a read-only shared culture whose calendar
			// cannot be replaced.
			CultureInfo culture = (CultureInfo)CultureInfo.GetCultureInfo("ja-JP").Clone();
			culture.DateTimeFormat.Calendar = new JapaneseCalendar();
			return culture;
		}

		#endregion
	}
}
