namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 全銀協フォーマットの項目種別。
	/// </summary>
	public enum ZenginkyoItemType
	{
		/// <summary>半角英数字・スペース・記号</summary>
		A,
		/// <summary>半角カナ文字列（英大文字・数字・半角カナ・スペース・記号）</summary>
		C,
	}
}
