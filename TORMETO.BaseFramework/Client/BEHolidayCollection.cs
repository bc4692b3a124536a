using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 休日の一覧。
	/// </summary>
	[Serializable]
	public class BEHolidayCollection : List<BEHoliday>
	{
	}
}
