using System;
using System.Drawing;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 休日（カレンダーに表示する祝日・休業日）。
	/// </summary>
	[Serializable]
	public class BEHoliday
	{
		#region プロパティ

		/// <summary>
		/// 名称。
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 表示色。
		/// </summary>
		public Color ForeColor { get; set; }

		/// <summary>
		/// 日付の指定方法。
		/// </summary>
		public DateInputMode InputMode { get; set; }

		/// <summary>
		/// 年（InputMode が Yearly のとき）。
		/// </summary>
		public int Year { get; set; }

		/// <summary>
		/// 月。
		/// </summary>
		public int Month { get; set; }

		/// <summary>
		/// 日（InputMode が Day / Yearly のとき）。
		/// </summary>
		public int Day { get; set; }

		/// <summary>
		/// 曜日（InputMode が WeekIndex / DayOfWeek のとき）。
		/// </summary>
		public DayOfWeek DayOfWeek { get; set; }

		/// <summary>
		/// 第何週（InputMode が WeekIndex のとき）。
		/// </summary>
		public WeekIndex WeekIndex { get; set; }

		/// <summary>
		/// 法律で定められた祝日かどうか（日曜なら振替休日を設けます）。
		/// </summary>
		public bool LegalClass { get; set; }

		#endregion
	}
}
