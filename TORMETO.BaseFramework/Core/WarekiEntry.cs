using System;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 元号一つ分の情報。
	/// </summary>
	[Serializable]
	public class WarekiEntry
	{
		#region コンストラクタ

		/// <summary>
		/// 元号名・略号・開始日から作成します。
		/// </summary>
		public WarekiEntry(string name, char symbol, DateTime startDate)
		{
			this.Name = name;
			this.Symbol = symbol;
			this.StartDate = startDate;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 元号名（例: 令和）。
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// 略号（例: R）。
		/// </summary>
		public char Symbol { get; private set; }

		/// <summary>
		/// 元号の開始日。
		/// </summary>
		public DateTime StartDate { get; private set; }

		/// <summary>
		/// 元年の西暦年。
		/// </summary>
		public int Year
		{
			get { return this.StartDate.Year; }
		}

		#endregion
	}
}
