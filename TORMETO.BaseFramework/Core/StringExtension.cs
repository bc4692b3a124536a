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
	}
}
