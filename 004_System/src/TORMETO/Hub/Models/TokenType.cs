namespace TORMETO.Hub.Models;

/// <summary>トークンの種類です。</summary>
public enum TokenType
{
	/// <summary>アクセストークン。</summary>
	access_token,
	/// <summary>リフレッシュトークン。</summary>
	refresh_token,
}
