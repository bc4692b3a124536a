using System.Diagnostics;
using System.Net;

namespace TORMETO.Hub;

/// <summary>TORMETO Hub 上で発生した例外を表すクラスです。</summary>
[DebuggerDisplay("Message = {Message}")]
public class TormetoHubException : Exception
{
	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="innerException">内部例外。</param>
	public TormetoHubException(string message, Exception innerException = null)
		: base(message, innerException)
	{
	}

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="statusCode">HTTP ステータス。</param>
	/// <param name="code">API のエラーコード。</param>
	/// <param name="domain">API ドメイン。</param>
	/// <param name="trace">トレース。</param>
	public TormetoHubException(string message, HttpStatusCode statusCode, string code, string domain, string trace)
		: base(message)
	{
		// Only this constructor sets the API fields; the message-only constructors leave Code,
		// Domain and Trace null and StatusCode 0.
		this.StatusCode = statusCode;
		this.Code = code;
		this.Domain = domain;
		this.Trace = trace;
	}

	/// <summary>HTTP ステータスを取得します。</summary>
	public HttpStatusCode StatusCode { get; }
	/// <summary>API のエラーコードを取得します。</summary>
	public string Code { get; }
	/// <summary>API のドメインを取得します。</summary>
	public string Domain { get; }
	/// <summary>API のトレースを取得します。</summary>
	public string Trace { get; }
}

/// <summary>TORMETO Hub へのアクセスのための URL で形式不正などの問題が発生した場合を表すクラスです。</summary>
[DebuggerDisplay("Message = {Message}, Uri = {Uri}")]
public class TormetoHubUriFormatException : TormetoHubException
{
	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	public TormetoHubUriFormatException(string message)
		: base(message, null)
	{
	}

	/// <summary>例外の詳細を初期化します。</summary>
	public TormetoHubUriFormatException()
		: base("無効な形式の URL です。", null)
	{
	}

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="uri">無効な URL。</param>
	public TormetoHubUriFormatException(string message, string uri)
		: base(message, null)
	{
		// Only this constructor sets Uri; the others leave it null.
		this.Uri = uri;
	}

	/// <summary>無効な URL を取得します。</summary>
	public string Uri { get; }
}

/// <summary>TORMETO Hub への認証が失敗した場合を表すクラスです。</summary>
[DebuggerDisplay("Message = {Message}")]
public class TormetoHubAuthorizationException : TormetoHubException
{
	/// <summary>
	/// The same default text is used by every constructor that takes no message; this and the next
	/// two classes follow one pattern over the shared base constructors.
	/// </summary>
	private const string DEFAULT_MESSAGE = "認証に失敗しました。";

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="innerException">内部例外。</param>
	public TormetoHubAuthorizationException(string message = DEFAULT_MESSAGE, Exception innerException = null)
		: base(message, innerException)
	{
	}

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="statusCode">HTTP ステータス。</param>
	/// <param name="code">API のエラーコード。</param>
	/// <param name="domain">API ドメイン。</param>
	/// <param name="trace">トレース。</param>
	public TormetoHubAuthorizationException(string message, HttpStatusCode statusCode, string code, string domain, string trace)
		: base(message, statusCode, code, domain, trace)
	{
	}
}

/// <summary>TORMETO Hub へのアクセスが拒否された場合を表すクラスです。</summary>
[DebuggerDisplay("Message = {Message}")]
public class TormetoHubAccessDeniedException : TormetoHubException
{
	/// <summary>
	/// This class keeps the same constructor pair as the base; callers choose it by its type, not
	/// by the status code.
	/// </summary>
	private const string DEFAULT_MESSAGE = "アクセスが拒否されました。";

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="innerException">内部例外。</param>
	public TormetoHubAccessDeniedException(string message = DEFAULT_MESSAGE, Exception innerException = null)
		: base(message, innerException)
	{
	}

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="statusCode">HTTP ステータス。</param>
	/// <param name="code">API のエラーコード。</param>
	/// <param name="domain">API ドメイン。</param>
	/// <param name="trace">トレース。</param>
	public TormetoHubAccessDeniedException(string message, HttpStatusCode statusCode, string code, string domain, string trace)
		: base(message, statusCode, code, domain, trace)
	{
	}
}

/// <summary>TORMETO Hub へのリソースが競合が発生した場合を表すクラスです。</summary>
[DebuggerDisplay("Message = {Message}")]
public class TormetoHubConflictException : TormetoHubException
{
	/// <summary>
	/// StatusCode is not checked against the class, so a conflict exception can carry any status.
	/// </summary>
	private const string DEFAULT_MESSAGE = "リソースが競合しています。";

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="innerException">内部例外。</param>
	public TormetoHubConflictException(string message = DEFAULT_MESSAGE, Exception innerException = null)
		: base(message, innerException)
	{
	}

	/// <summary>例外の詳細を初期化します。</summary>
	/// <param name="message">留意事項。</param>
	/// <param name="statusCode">HTTP ステータス。</param>
	/// <param name="code">API のエラーコード。</param>
	/// <param name="domain">API ドメイン。</param>
	/// <param name="trace">トレース。</param>
	public TormetoHubConflictException(string message, HttpStatusCode statusCode, string code, string domain, string trace)
		: base(message, statusCode, code, domain, trace)
	{
	}
}
