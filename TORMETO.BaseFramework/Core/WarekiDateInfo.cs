/*
 * Holds one shared, read-only list of eras ordered by start date and answers lookups by name,
 * symbol, index or date. Date lookups scan from the newest era backwards and take the first that
 * starts on or before the date, so the list order matters. The era year is the Gregorian year
 * minus the era's start year plus one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 元号（和暦）の一覧と変換を提供します。
	/// </summary>
	public sealed class WarekiDateInfo
	{
		#region フィールド

		private static readonly WarekiDateInfo s_Instance = new WarekiDateInfo();

		private readonly ReadOnlyCollection<WarekiEntry> m_Entries;

		#endregion

		#region コンストラクタ

		private WarekiDateInfo()
		{
			// Entries must stay in ascending start-date order, because GetIndex(DateTime),
			// LatestIndex and MinDate rely on it.
			this.m_Entries = new ReadOnlyCollection<WarekiEntry>(new[]
			{
				new WarekiEntry("明治", 'M', new DateTime(1868, 9, 8)),
				new WarekiEntry("大正", 'T', new DateTime(1912, 7, 30)),
				new WarekiEntry("昭和", 'S', new DateTime(1926, 12, 25)),
				new WarekiEntry("平成", 'H', new DateTime(1989, 1, 8)),
				new WarekiEntry("令和", 'R', new DateTime(2019, 5, 1)),
			});
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 唯一のインスタンス。
		/// </summary>
		public static WarekiDateInfo Instance
		{
			get { return s_Instance; }
		}

		/// <summary>
		/// 古い順の元号一覧。
		/// </summary>
		public IList<WarekiEntry> Entries
		{
			get { return this.m_Entries; }
		}

		/// <summary>
		/// 最新の元号のインデックス。
		/// </summary>
		public int LatestIndex
		{
			get { return this.m_Entries.Count - 1; }
		}

		/// <summary>
		/// 和暦で扱える最小の日付。
		/// </summary>
		public DateTime MinDate
		{
			get { return this.m_Entries[0].StartDate; }
		}

		/// <summary>
		/// 和暦で扱える最大の日付。
		/// </summary>
		public DateTime MaxDate
		{
			// The only upper bound is DateTime's own maximum, so the newest era covers every later
			// date.
			get { return DateTime.MaxValue.Date; }
		}

		/// <summary>
		/// 和暦で扱える最小の西暦年。
		/// </summary>
		public int MinYear
		{
			get { return this.MinDate.Year; }
		}

		/// <summary>
		/// 和暦で扱える最大の西暦年。
		/// </summary>
		public int MaxYear
		{
			get { return this.MaxDate.Year; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 元号名（または略号）のインデックスを返します。見つからなければ -1。
		/// </summary>
		public int GetIndex(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return -1;
			}
			name = name.Trim();
			for (int i = 0; i < this.m_Entries.Count; i++)
			{
				WarekiEntry entry = this.m_Entries[i];
				// A full name must match exactly after trimming. A single character is also tried
				// as a symbol ignoring case, so "r" and "R" both give index 4.
				if (entry.Name == name || (name.Length == 1 && char.ToUpperInvariant(name[0]) == entry.Symbol))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 日付が属する元号のインデックスを返します。最初の元号より前なら -1。
		/// </summary>
		public int GetIndex(DateTime date)
		{
			// The time of day is dropped, so any moment on a start date belongs to the new era:
			// 1989-01-07 gives index 2 and 1989-01-08 gives 3.
			for (int i = this.m_Entries.Count - 1; 0 <= i; i--)
			{
				if (this.m_Entries[i].StartDate <= date.Date)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 略号（M/T/S/H/R）の元号名を返します。該当がなければ空文字列。
		/// </summary>
		public string GetName(char symbol)
		{
			symbol = char.ToUpperInvariant(symbol);
			foreach (WarekiEntry entry in this.m_Entries)
			{
				if (entry.Symbol == symbol)
				{
					return entry.Name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// インデックスの元号名を返します。範囲外なら空文字列。
		/// </summary>
		public string GetName(int index)
		{
			return (0 <= index && index < this.m_Entries.Count) ? this.m_Entries[index].Name : string.Empty;
		}

		/// <summary>
		/// 日付が属する元号名を返します。
		/// </summary>
		public string GetName(DateTime date)
		{
			return this.GetName(this.GetIndex(date));
		}

		/// <summary>
		/// 日付の和暦年（元年 = 1）を返します。元号より前なら西暦年。
		/// </summary>
		public int GetYear(DateTime date)
		{
			int index = this.GetIndex(date);
			// For example, 2019-05-01 gives 2019 - 2019 + 1 = 1, and 2023-04-01 gives 5. Dates
			// before the first era return the plain Gregorian year.
			return index < 0 ? date.Year : date.Year - this.m_Entries[index].Year + 1;
		}

		#endregion
	}
}
