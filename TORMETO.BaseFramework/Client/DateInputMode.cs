namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 休日の日付の指定方法。
	/// </summary>
	public enum DateInputMode
	{
		/// <summary>毎年の月日で指定</summary>
		Day = 0,
		/// <summary>第 n 何曜日で指定</summary>
		WeekIndex = 1,
		/// <summary>毎週の曜日で指定</summary>
		DayOfWeek = 2,
		/// <summary>年月日で指定（その年だけ）</summary>
		Yearly = 3,
	}
}
