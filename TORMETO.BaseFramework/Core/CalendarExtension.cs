/*
 * Adds GetYearEx, which takes the era year from WarekiDateInfo when the calendar is a
 * JapaneseCalendar and otherwise asks the calendar's own GetYear.
 */
using System;
using System.Globalization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// Calendar の拡張メソッド。
	/// </summary>
	public static class CalendarExtension
	{
		/// <summary>
		/// 年を返します。和暦カレンダーでは元号表（WarekiDateInfo）に従った和暦年を返します。
		/// </summary>
		public static int GetYearEx(this Calendar calendar, DateTime time)
		{
			if (calendar is JapaneseCalendar)
			{
				return WarekiDateInfo.Instance.GetYear(time);
			}
			return calendar.GetYear(time);
		}
	}
}
