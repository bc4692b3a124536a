/*
 * Measures strings in Shift-JIS bytes per text element, cuts substrings on element boundaries, and
 * maps database collation types to comparers. Length, width and substring walk text elements and
 * size each one with GetElementLength, so a surrogate pair counts as 2. Equality, comparison and
 * comparer creation go through GetComparer, while Contains picks its own compare options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 文字列のバイト長（Shift-JIS 換算: 半角 1・全角 2）に関するユーティリティ。
	/// </summary>
	public static partial class StringTool
	{
		#region フィールド

		private static readonly Encoding s_ShiftJis = Encoding.GetEncoding(932);

		#endregion

		#region メソッド

		/// <summary>
		/// 文字列のバイト長を返します。半角は 1、全角は 2、サロゲートペアは 2 と数えます。
		/// </summary>
		public static int GetStringLength(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			int length = 0;
			TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text);
			while (enumerator.MoveNext())
			{
				length += GetElementLength(enumerator.GetTextElement());
			}
			return length;
		}

		/// <summary>
		/// 文字列の表示幅（半角 1 文字分を 1 とする）を返します。
		/// </summary>
		public static int GetStringWidth(string text)
		{
			// Width is the same number as the byte length.
			return GetStringLength(text);
		}

		/// <summary>
		/// 先頭から指定バイト長に収まる部分文字列を返します（全角文字を途中で切りません）。
		/// </summary>
		public static string GetStartSubString(string text, int length)
		{
			return GetSubString(text, 0, length);
		}

		/// <summary>
		/// 開始バイト位置から指定バイト長に収まる部分文字列を返します（全角文字を途中で切りません）。
		/// </summary>
		public static string GetSubString(string text, int startIndex, int length)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			StringBuilder result = new StringBuilder();
			int position = 0;
			TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text);
			while (enumerator.MoveNext())
			{
				string element = enumerator.GetTextElement();
				int elementLength = GetElementLength(element);
				// Elements that begin before startIndex are skipped, so a start inside a
				// double-byte element moves on to the next one. With "aあb" and startIndex 2, "あ"
				// at position 1 is skipped and copying begins at "b".
				if (startIndex <= position)
				{
					// Stops at the first element whose end would pass startIndex + length, so the
					// result never exceeds length bytes. "aあb" with start 0 and length 2 gives
					// "a", because "あ" would end at byte 3.
					if (startIndex + length < position + elementLength)
					{
						break;
					}
					result.Append(element);
				}
				position += elementLength;
			}
			return result.ToString();
		}

		/// <summary>
		/// サロゲート文字を含むかどうかを返します。
		/// </summary>
		public static bool ExistsSurrogateChar(string text)
		{
			if (text != null)
			{
				foreach (char c in text)
				{
					if (char.IsSurrogate(c))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 含まれるサロゲート文字がすべて正しいペアになっているかどうかを返します。
		/// </summary>
		public static bool IsSurrogatePair(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			for (int i = 0; i < text.Length; i++)
			{
				// A high surrogate followed by a low one is skipped as a pair. Any other
				// surrogate, including a lone high one at the end, gives false. Text without
				// surrogates gives true, but null or empty gives false.
				if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
				{
					i++;
				}
				else if (char.IsSurrogate(text[i]))
				{
					return false;
				}
			}
			return true;
		}

		private static int GetElementLength(string element)
		{
			// An element holding a surrogate counts as 2 without being encoded. Other elements use
			// the Shift-JIS byte count, so "a" is 1 and "あ" is 2.
			return ExistsSurrogateChar(element) ? 2 : s_ShiftJis.GetByteCount(element);
		}

		#endregion

		#region 照合順序

		/// <summary>
		/// データベースの照合順序に合わせて 2 つの文字列が等しいかどうかを返します。
		/// </summary>
		public static bool Equals(string x, string y, DatabaseCollationType collation)
		{
			return Compare(x, y, collation) == 0;
		}

		/// <summary>
		/// データベースの照合順序に合わせて 2 つの文字列を比べます。
		/// </summary>
		public static int Compare(string x, string y, DatabaseCollationType collation)
		{
			return GetComparer(collation).Compare(x, y);
		}

		/// <summary>
		/// データベースの照合順序に合わせて、text が value を含むかどうかを返します。
		/// </summary>
		public static bool Contains(string text, string value, DatabaseCollationType collation)
		{
			if (text == null || value == null)
			{
				return false;
			}
			// CaseInsensitive and Standard search ignoring case; every other collation, the
			// Japanese ones included, searches ordinally.
			CompareOptions options = collation == DatabaseCollationType.CaseInsensitive || collation == DatabaseCollationType.Standard ? CompareOptions.IgnoreCase : CompareOptions.Ordinal;
			return CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, value, options) >= 0;
		}

		/// <summary>
		/// データベースの照合順序に合わせた等値比較子を作ります (Dictionary のキーなどに使います)。
		/// </summary>
		public static IEqualityComparer<string> CreateEqualityComparer(DatabaseCollationType collation)
		{
			return GetComparer(collation);
		}

		/// <summary>
		/// 文字列の左を文字で埋めて、文字 (サロゲートペアは 1 文字) の数を length にします。
		/// </summary>
		public static string PadLeftByElements(string text, int length, char paddingChar)
		{
			text = text ?? string.Empty;
			// Counts text elements, so a surrogate pair counts once. Text already at or over
			// length is returned unchanged.
			int count = new StringInfo(text).LengthInTextElements;
			return count >= length ? text : new string(paddingChar, length - count) + text;
		}

		/// <summary>
		/// 文字列を length 文字 (サロゲートペアは 1 文字) ずつに分けます。空の文字列は空の 1 要素です。
		/// </summary>
		public static string[] SplitByLength(string text, int length)
		{
			StringInfo info = new StringInfo(text ?? string.Empty);
			List<string> parts = new List<string>();
			// The last part holds the remainder, so 5 elements split by 2 give parts of 2, 2 and
			// 1.
			for (int i = 0; i < info.LengthInTextElements; i += length)
			{
				parts.Add(info.SubstringByTextElements(i, Math.Min(length, info.LengthInTextElements - i)));
			}
			if (parts.Count == 0)
			{
				parts.Add(string.Empty);
			}
			return parts.ToArray();
		}

		/// <summary>
		/// CaseInsensitive and Standard use ordinal ignore-case, the Japanese collations use a
		/// case-sensitive ja-JP culture comparer, and any other value uses ordinal comparison.
		/// </summary>
		private static StringComparer GetComparer(DatabaseCollationType collation)
		{
			switch (collation)
			{
				case DatabaseCollationType.CaseInsensitive:
				case DatabaseCollationType.Standard:
					return StringComparer.OrdinalIgnoreCase;
				case DatabaseCollationType.Japanese:
				case DatabaseCollationType.JapaneseDictionary:
				case DatabaseCollationType.JP_New:
				case DatabaseCollationType.Sapporo:
					return StringComparer.Create(CultureInfo.GetCultureInfo("ja-JP"), false);
				default:
					return StringComparer.Ordinal;
			}
		}

		#endregion
	}
}
