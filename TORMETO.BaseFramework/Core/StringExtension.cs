/*
 * Wraps StringTool's length and width measures as extension methods, and converts half-width
 * ASCII, spaces and katakana to full-width.
 */
using System.Text;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// string の拡張メソッド。
	/// </summary>
	public static class StringExtension
	{
		/// <summary>
		/// バイト長（半角 1・全角 2）を返します。
		/// </summary>
		public static int GetStringLength(this string text)
		{
			return StringTool.GetStringLength(text);
		}

		/// <summary>
		/// 表示幅（半角 1 文字分を 1）を返します。
		/// </summary>
		public static int GetStringWidth(this string text)
		{
			return StringTool.GetStringWidth(text);
		}

		/// <summary>
		/// 半角の英数字・記号・空白・カナを全角にした文字列を返します。
		/// </summary>
		public static string ToZenkakuKana(this string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder builder = new StringBuilder(text.Length);
			for (int index = 0; index < text.Length; index++)
			{
				char ch = text[index];
				if (ch >= '\uFF61' && ch <= '\uFF9F')
				{
					// 半角カナは濁点・半濁点と合わせて全角にします。
					int start = index;
					// Consecutive half-width kana are gathered into one run so that NFKC
					// normalization can merge a kana with a following voiced or semi-voiced mark
					// into a single full-width character.
					while (index + 1 < text.Length && text[index + 1] >= '\uFF61' && text[index + 1] <= '\uFF9F')
					{
						index++;
					}
					builder.Append(text.Substring(start, index - start + 1).Normalize(NormalizationForm.FormKC));
				}
				else
				{
					// A space becomes the ideographic space, and printable ASCII is shifted by
					// 0xFEE0, so 'A' (0x41) becomes 0xFF21. Other characters are kept as they are.
					builder.Append(ch == ' ' ? '\u3000' : ch >= '!' && ch <= '~' ? (char)(ch + 0xFEE0) : ch);
				}
			}
			return builder.ToString();
		}
	}
}
