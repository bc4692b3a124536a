/*
 * Stores a date as one yyyymmdd int, so ordering, equality and hashing are plain integer
 * operations, and year, month and day come back by division. Adding days, months or years and most
 * formatting go through the DateTime conversion, which needs a real date. Validate guards the
 * formatting paths that must accept Empty (0) or impossible values. Era output takes its name and
 * year from WarekiDateInfo.
 */
using System;
using System.Globalization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// yyyymmdd 形式の整数で日付を表します。0 は未入力（Empty）です。
	/// </summary>
	[Serializable]
	public struct IntDate : IComparable, IComparable<IntDate>, IEquatable<IntDate>, IFormattable
	{
		#region フィールド

		/// <summary>
		/// The only state. Construction does no checking, so any int, such as 0 or 20240230, can be
		/// held.
		/// </summary>
		private readonly int m_Value;

		/// <summary>
		/// 未入力の日付（0）。
		/// </summary>
		public static readonly IntDate Empty = new IntDate(0);

		/// <summary>
		/// 扱える最小の日付。
		/// </summary>
		public static readonly IntDate MinDate = new IntDate(10101);

		/// <summary>
		/// 扱える最大の日付。
		/// </summary>
		public static readonly IntDate MaxDate = new IntDate(99991231);

		/// <summary>
		/// 和暦（元号）で書式化する書式プロバイダ。
		/// </summary>
		public static readonly IFormatProvider JapaneseFormatProvider = CreateJapaneseFormatProvider();

		#endregion

		#region コンストラクタ

		/// <summary>
		/// yyyymmdd 形式の整数から作成します。
		/// </summary>
		public IntDate(int value)
		{
			this.m_Value = value;
		}

		/// <summary>
		/// 年・月・日から作成します（日 0 も可）。
		/// </summary>
		public IntDate(int year, int month, int day)
		{
			// For example (2024, 3, 5) gives 20240305; a day of 0 gives 20240300, which Validate
			// rejects.
			this.m_Value = year * 10000 + month * 100 + day;
		}

		/// <summary>
		/// DateTime の日付部分から作成します。
		/// </summary>
		public IntDate(DateTime date)
			: this(date.Year, date.Month, date.Day)
		{
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 今日の日付。
		/// </summary>
		public static IntDate Today
		{
			get { return new IntDate(DateTime.Today); }
		}

		/// <summary>
		/// 年。
		/// </summary>
		public int Year
		{
			// 20240305 / 10000 = 2024.
			get { return this.m_Value / 10000; }
		}

		/// <summary>
		/// 月。
		/// </summary>
		public int Month
		{
			// 20240305 / 100 = 202403, and % 100 gives the month, 3.
			get { return this.m_Value / 100 % 100; }
		}

		/// <summary>
		/// 日。
		/// </summary>
		public int Day
		{
			get { return this.m_Value % 100; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 指定の整数が実在する日付（yyyymmdd）かどうかを返します。
		/// </summary>
		public static bool Validate(int value)
		{
			// Splits the value like the properties do. The year and month range checks must run
			// first because DaysInMonth throws outside them; for example 20230229 fails since
			// February 2023 has 28 days.
			int year = value / 10000, month = value / 100 % 100, day = value % 100;
			return 1 <= year && year <= 9999 && 1 <= month && month <= 12
				&& 1 <= day && day <= DateTime.DaysInMonth(year, month);
		}

		/// <summary>
		/// 閏年かどうかを返します。
		/// </summary>
		public static bool IsLeapYear(int year)
		{
			return DateTime.IsLeapYear(year);
		}

		/// <summary>
		/// 二つの日付を比較します。
		/// </summary>
		public static int Compare(IntDate a, IntDate b)
		{
			return a.m_Value.CompareTo(b.m_Value);
		}

		/// <summary>
		/// 日数を加算した日付を返します。
		/// </summary>
		public IntDate AddDays(int days)
		{
			// Converts through the explicit DateTime operator, so an invalid value such as Empty
			// throws there.
			return new IntDate(((DateTime)this).AddDays(days));
		}

		/// <summary>
		/// 月数を加算した日付を返します（月末は丸めます）。
		/// </summary>
		public IntDate AddMonths(int months)
		{
			// DateTime.AddMonths clamps to the month's end: 20240131 plus one month gives
			// 20240229.
			return new IntDate(((DateTime)this).AddMonths(months));
		}

		/// <summary>
		/// 年数を加算した日付を返します（2/29 は 2/28 になります）。
		/// </summary>
		public IntDate AddYears(int years)
		{
			return new IntDate(((DateTime)this).AddYears(years));
		}

		/// <summary>
		/// 西暦の書式で文字列にします。
		/// </summary>
		public string ToSeirekiString(string format)
		{
			return ((DateTime)this).ToSeirekiString(format);
		}

		/// <summary>
		/// 和暦の書式で文字列にします。
		/// </summary>
		public string ToWarekiString(string format)
		{
			return ((DateTime)this).ToWarekiString(format);
		}

		/// <summary>
		/// 会計の帳票で使う西暦の文字列 (yyyy/MM/dd) にします。空の日付は空文字列です。
		/// </summary>
		public string ToAccSeirekiString()
		{
			// An empty or invalid value yields an empty string instead of throwing from the
			// DateTime conversion.
			return Validate(this.m_Value) ? this.ToSeirekiString("yyyy/MM/dd") : string.Empty;
		}

		/// <summary>
		/// 会計の帳票で使う和暦の文字列 (元号 y年M月d日) にします。
		/// displayGannen なら 1 年を「元年」と書き、padding なら年月日を 2 桁にそろえます (空白で埋めます)。
		/// </summary>
		public string ToAccWarekiString(bool displayGannen, bool padding)
		{
			if (!Validate(this.m_Value))
			{
				return string.Empty;
			}
			DateTime date = (DateTime)this;
			// The era year comes from WarekiDateInfo, not from the JapaneseCalendar.
			int year = WarekiDateInfo.Instance.GetYear(date);
			// "{0,2}" right-aligns to width two, so 3 becomes " 3".
			string format = padding ? "{0,2}" : "{0}";
			// In the first year of an era with displayGannen, the year text is "元"; with padding,
			// month 5 and day 1 render as " 5月 1日".
			string yearText = displayGannen && year == 1 ? "元" : string.Format(format, year);
			return WarekiDateInfo.Instance.GetName(date) + yearText + "年" + string.Format(format, date.Month) + "月" + string.Format(format, date.Day) + "日";
		}

		/// <summary>
		/// 書式を指定して文字列にします。実在しない日付は数値のまま返します。
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (!Validate(this.m_Value))
			{
				// A non-zero invalid value comes back as its digits, for example "20240230", and 0
				// gives an empty string.
				return this.m_Value == 0 ? string.Empty : this.m_Value.ToString(CultureInfo.InvariantCulture);
			}
			// A null provider falls back to invariant date formatting.
			return ((DateTime)this).ToString(format, formatProvider ?? DateTimeFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// yyyymmdd の数値文字列を返します。
		/// </summary>
		public override string ToString()
		{
			return this.m_Value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 比較します。
		/// </summary>
		public int CompareTo(IntDate other)
		{
			return this.m_Value.CompareTo(other.m_Value);
		}

		/// <summary>
		/// 比較します。
		/// </summary>
		public int CompareTo(object obj)
		{
			// Anything that is not an IntDate, including null, sorts before this value.
			return obj is IntDate ? this.CompareTo((IntDate)obj) : 1;
		}

		/// <summary>
		/// 等しいかどうかを返します。
		/// </summary>
		public bool Equals(IntDate other)
		{
			return this.m_Value == other.m_Value;
		}

		/// <summary>
		/// 等しいかどうかを返します。
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is IntDate && this.Equals((IntDate)obj);
		}

		/// <summary>
		/// ハッシュ値。
		/// </summary>
		public override int GetHashCode()
		{
			// The int itself serves as the hash, so it matches Equals.
			return this.m_Value;
		}

		private static IFormatProvider CreateJapaneseFormatProvider()
		{
			// Cloned because the culture from GetCultureInfo is read-only and its calendar could
			// not be set.
			CultureInfo culture = (CultureInfo)CultureInfo.GetCultureInfo("ja-JP").Clone();
			culture.DateTimeFormat.Calendar = new JapaneseCalendar();
			return culture;
		}

		#endregion

		#region 演算子

		/// <summary>整数から変換します。</summary>
		public static implicit operator IntDate(int value) { return new IntDate(value); }
		/// <summary>整数へ変換します。</summary>
		public static explicit operator int(IntDate date) { return date.m_Value; }
		/// <summary>DateTime から変換します。</summary>
		public static explicit operator IntDate(DateTime date) { return new IntDate(date); }
		/// <summary>DateTime へ変換します。</summary>
		public static explicit operator DateTime(IntDate date) { return new DateTime(date.Year, date.Month, date.Day); }
		/// <summary>等しい。</summary>
		public static bool operator ==(IntDate a, IntDate b) { return a.m_Value == b.m_Value; }
		/// <summary>等しくない。</summary>
		public static bool operator !=(IntDate a, IntDate b) { return a.m_Value != b.m_Value; }
		/// <summary>より小さい。</summary>
		public static bool operator <(IntDate a, IntDate b) { return a.m_Value < b.m_Value; }
		/// <summary>より大きい。</summary>
		public static bool operator >(IntDate a, IntDate b) { return a.m_Value > b.m_Value; }
		/// <summary>以下。</summary>
		public static bool operator <=(IntDate a, IntDate b) { return a.m_Value <= b.m_Value; }
		/// <summary>以上。</summary>
		public static bool operator >=(IntDate a, IntDate b) { return a.m_Value >= b.m_Value; }

		#endregion
	}
}
