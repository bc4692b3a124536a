using System;

namespace System;

/// <summary>System.DateTime に関する便利機能を格納するクラスです。</summary>
public static class DateTimeUtils
{
	/// <summary>2つの System.DateTime の間の時間差が指定時間以内ならば true を返します。</summary>
	/// <param name="value1">検査元の時間。</param>
	/// <param name="value2">比較先の時間。</param>
	/// <param name="acceptable">比較に用いる制限値。</param>
	/// <returns>時間差が指定時間以内ならば true。</returns>
	public static bool Within(this DateTime? value1, DateTime? value2, TimeSpan acceptable)
	{
		// どちらもなし（= 検査対象なし）
		if (value1.HasValue == false && value2.HasValue == false)
			return true;

		// どちらか片方ある（= 検査対象として相応しくない）
		if (value1.HasValue == false || value2.HasValue == false)
			return false;

		// 差を算出
		var more = ((value1 > value2) ? (value1 - value2) : (value2 - value1));

		// The bound is inclusive: times 5 seconds apart with acceptable = 5 seconds count as
		// within.
		return (more <= acceptable);
	}

	/// <summary>2つの System.DateTime の間の時間差が指定時間以内ならば true を返します。</summary>
	/// <param name="value1">検査元の時間。</param>
	/// <param name="value2">比較先の時間。</param>
	/// <param name="acceptable">比較に用いる制限値。</param>
	/// <returns>時間差が指定時間以内ならば true。</returns>
	public static bool Within(this DateTime value1, DateTime value2, TimeSpan acceptable)
		=> new DateTime?(value1).Within(value2, acceptable);
}
