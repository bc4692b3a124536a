namespace TORMETO.BaseFramework
{
	/// <summary>
	/// クライアントアプリケーションの処理（画面）を表します。コントロールは保持して引き渡すだけです。
	/// </summary>
	public interface IClientProcess
	{
	}
}
