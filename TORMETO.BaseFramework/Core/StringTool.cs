using System;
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
				if (startIndex <= position)
				{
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
			return ExistsSurrogateChar(element) ? 2 : s_ShiftJis.GetByteCount(element);
		}

		#endregion
	}
}
