namespace TORMETO.BaseFramework
{
	/// <summary>
	/// ステータスバーに出す標準メッセージを提供するコントロール。
	/// </summary>
	public interface ISupportStatusMessage
	{
		/// <summary>
		/// 標準メッセージを返します。
		/// </summary>
		string GetStandardMessage();
	}
}
