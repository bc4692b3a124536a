/*
 * Checks whether every character of a string is allowed in a given Zengin format item type.
 * Digits, uppercase ASCII letters and the listed symbols pass for both types. Type C also accepts
 * half-width katakana, except the small forms, plus the kana-only symbols.
 */
namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 全銀協フォーマットで使える文字の判定。
	/// </summary>
	public static class ZenginkyoTool
	{
		#region 定数

		// 全銀協で使える記号（スペース ( ) . - / , ￥ の \ ）
		private const string Symbols = " ().-/,\\";

		// 半角カナ項目でだけ使える記号（｢ ｣ 濁点 半濁点）
		private const string KanaSymbols = "｢｣ﾞﾟ";

		// 全銀協で使えない小書きの半角カナ
		private const string SmallKana = "ｧｨｩｪｫｬｭｮｯ";

		#endregion

		#region メソッド

		/// <summary>
		/// 文字列がすべて指定の項目種別で使える文字かどうかを返します。
		/// </summary>
		public static bool ConsistsEntirelyZenginkyoChar(string text, ZenginkyoItemType type)
		{
			if (text == null)
			{
				// A null string fails the check, while an empty string passes because the loop
				// never runs.
				return false;
			}
			foreach (char ch in text)
			{
				if (!IsZenginkyoChar(ch, type))
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsZenginkyoChar(char ch, ZenginkyoItemType type)
		{
			if (('0' <= ch && ch <= '9') || ('A' <= ch && ch <= 'Z') || 0 <= Symbols.IndexOf(ch))
			{
				return true;
			}
			if (type == ZenginkyoItemType.C)
			{
				return (('ｦ' <= ch && ch <= 'ﾝ') && SmallKana.IndexOf(ch) < 0) || 0 <= KanaSymbols.IndexOf(ch);
			}
			return false;
		}

		#endregion
	}
}
