namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 月の第何週か。
	/// </summary>
	public enum WeekIndex
	{
		/// <summary>第 1</summary>
		First = 0,
		/// <summary>第 2</summary>
		Second = 1,
		/// <summary>第 3</summary>
		Third = 2,
		/// <summary>第 4</summary>
		Fourth = 3,
		/// <summary>最終</summary>
		Last = 4,
	}
}
