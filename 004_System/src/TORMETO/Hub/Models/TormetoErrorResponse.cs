using System.Diagnostics;

namespace TORMETO.Hub.Models;

/// <summary>Hub API のエラーレスポンスを表すクラスです。</summary>
[DebuggerDisplay("code = {code}, message = {message}")]
public class TormetoErrorResponse
{
	/// <summary>エラーコード。</summary>
	public string code { get; set; }
	/// <summary>エラーメッセージ。</summary>
	public string message { get; set; }
	/// <summary>API ドメイン。</summary>
	public string domain { get; set; }
	/// <summary>トレース。</summary>
	public string trace { get; set; }
}
