/*
 * Extension helpers for the Hub client code: tolerant JSON property access, fluent header and
 * cookie setters that return the same request or content for chaining, content parsing that
 * requires application/json, a cancellable wait for HttpListener, and flattening of exception
 * chains into text. Each helper checks its receiver for null first and otherwise lets the
 * underlying library's exceptions through.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TORMETO.Hub;

/// <summary>API の便利機能を格納するクラスです。</summary>
public static class Extentions
{
	/// <summary>指定された <see cref="JToken"/> プロパティを取得します。取得できない場合は、指定された既定値を返します。</summary>
	public static T Property<T>(this JToken token, string propertyName, [NotNullWhen(true)] T defaultValue = null) where T : JToken, new()
	{
		if (token is null)
			throw new ArgumentNullException(nameof(token));

		// A missing property, or one holding another token type, is removed and replaced, so the
		// token is changed in place. For example, on {"a":1}, Property<JObject>("a") replaces 1
		// with {} and returns that empty object.
		var value = token[propertyName];
		if (value is T jsonValue)
			return jsonValue;

		// value.Parent is the JProperty that holds the value, so removing it drops the whole
		// name/value pair before the new value is assigned.
		value?.Parent?.Remove();
		if (defaultValue is null)
			defaultValue = new T();
		token[propertyName] = defaultValue;

		return defaultValue;
	}

	/// <summary>ヘッダに値を追加した HttpRequestMessage を返す拡張メソッドです。</summary>
	public static HttpRequestMessage WithHeader(this HttpRequestMessage message, string name, string value, bool ignoreNullOrEmpty = false)
	{
		if (message is null)
			throw new ArgumentNullException(nameof(message));

		// A null or empty value is skipped only when asked. Otherwise it goes to Headers.Add,
		// which also rejects content headers such as Content-Type on a request.
		if (string.IsNullOrEmpty(value) && ignoreNullOrEmpty)
			return message;

		message.Headers.Add(name, value);
		return message;
	}

	/// <summary>ヘッダに値を追加した HttpRequestMessage を返す拡張メソッドです。</summary>
	public static HttpRequestMessage WithHeader(this HttpRequestMessage message, string name, IEnumerable<string> values)
	{
		if (message is null)
			throw new ArgumentNullException(nameof(message));

		message.Headers.Add(name, values);
		return message;
	}

	/// <summary>ヘッダに値を追加した HttpRequestMessage を返す拡張メソッドです。</summary>
	public static HttpRequestMessage WithHeaders(this HttpRequestMessage message, IEnumerable<KeyValuePair<string, string>> headers)
	{
		if (message is null)
			throw new ArgumentNullException(nameof(message));

		if (headers != null)
		{
			// A repeated key is added again, so its values build up under one header.
			foreach (var header in headers)
			{
				message.Headers.Add(header.Key, header.Value);
			}
		}
		return message;
	}

	/// <summary>ヘッダに値を追加した HttpContent を返す拡張メソッドです。</summary>
	public static T WithHeader<T>(this T content, string name, string value) where T : HttpContent
	{
		if (content is null)
			throw new ArgumentNullException(nameof(content));

		content.Headers.Add(name, value);
		return content;
	}

	/// <summary>指定された <see cref="CookieContainer"/> を使用して Cookie を書き込んだ HttpRequestMessage を返す拡張メソッドです。</summary>
	public static HttpRequestMessage WithCookie(this HttpRequestMessage message, CookieContainer cookieContainer)
	{
		if (message is null)
			throw new ArgumentNullException(nameof(message));
		if (cookieContainer is null)
			throw new ArgumentNullException(nameof(cookieContainer));
		// Without a request URI there is nothing to match cookies against, so the message is
		// returned unchanged.
		if (message.RequestUri is null)
			return message;

		// Names and values are sent as stored; an empty container still adds an empty Cookie header.
		var value = string.Join("; ", cookieContainer.GetCookies(message.RequestUri).Cast<Cookie>().Select(cookie => cookie.Name + "=" + cookie.Value));
		message.Headers.Add("Cookie", value);
		return message;
	}

	/// <summary>指定された HttpContent を非同期に JToken として解析します。</summary>
	public static async Task<JToken> ReadAsJsonAsync(this HttpContent content)
	{
		if (content is null)
			throw new ArgumentNullException(nameof(content));
		// MediaType leaves out parameters, so a charset is accepted. Any other media type, such as
		// application/problem+json, or a missing Content-Type, throws.
		if (content.Headers.ContentType?.MediaType != "application/json")
			throw new TormetoHubException("Content-Type は application/json ではありません。");

		return JToken.Parse(await content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false));
	}

	/// <summary>HttpListener の受信をキャンセル可能な形で非同期に待機し、<see cref="HttpListenerContext"/> を取得するメソッドです。</summary>
	public static async Task<HttpListenerContext> GetContextAsync(this HttpListener listener, CancellationToken cancellationToken)
	{
		if (listener is null)
			throw new ArgumentNullException(nameof(listener));

		try
		{
			// Listenerの受信処理を行うタスクを作る
			var listenTask = listener.GetContextAsync();

			// キャンセル用のタスクを作成
			var waitCancelTask = new TaskCompletionSource<bool>();


			// TaskCompletionSourceがキャンセルで完了するようにしておく
			using (cancellationToken.Register(s =>
			{
				(s as TaskCompletionSource<bool>)?.TrySetResult(true);
			}, waitCancelTask))
			{
				// 受信待受タスクが完了したのかキャンセルされたのかを調べる
				var waitTask = listenTask;

				// 受信待受タスクかキャンセルで使用するタスク、いずれかが完了するのを待つ
				var completed = await Task.WhenAny(listenTask, waitCancelTask.Task).ConfigureAwait(continueOnCapturedContext: false);
				// On cancellation only the wait is dropped; the listener's own GetContextAsync
				// call stays pending.
				if (waitTask != completed)
					throw new OperationCanceledException(cancellationToken);
			}
			// By this point listenTask has completed, so awaiting it returns the context or
			// rethrows the listener's exception.
			return await listenTask.ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (Exception)
		{
			throw;
		}
	}

	/// <summary>指定された System.Exception を再帰的に展開し、アセンブルされたメッセージ文字列インスタンスを返します。</summary>
	/// <param name="exception">メッセージ文字列に展開する System.Exception オブジェクトのインスタンス。</param>
	/// <param name="depth">System.Exception#InnerException をどれだけ深く辿るかの深さ。0 ならば最後の例外を辿るまで、それ以外ならばその数の InnerException まで辿ります。</param>
	/// <param name="separator">メッセージ毎の区切り文字（group separator）。既定値は改行（\n）。</param>
	/// <returns>アセンブルされたメッセージ文字列インスタンス。</returns>
	public static string ExpandMessage(this Exception exception, int depth = 1, string separator = "\n")
	{
		if (exception is null)
			throw new ArgumentNullException(nameof(exception));

		var result = new System.Text.StringBuilder();
		// d runs from 0 up to depth inclusive, so depth 1 yields two messages and a negative depth
		// yields an empty string. For example, outer "A" with inner "B" gives "A", a newline, the
		// separator, "B", a newline, the separator.
		for (int d = 0; (exception is not null) && (depth == 0 || d <= depth); exception = exception.InnerException, d++)
		{
			result.AppendLine(exception.Message);
			result.Append(separator);
		}

		return result.ToString();
	}

	/// <summary>指定された <see cref="JToken"/> オブジェクトのデシリアライズされた型セーフのオブジェクトを返します。</summary>
	/// <returns>デシリアライズされたオブジェクト。token が null ならば null。</returns>

	public static T DeserializeObject<T>(this JToken token)
		=> (token == null) ? default : JsonConvert.DeserializeObject<T>(token.ToString());

	/// <summary>指定されたロガーのログを書き出して閉じます。</summary>
	/// <param name="logger">閉じるロガー (<see cref="IDisposable"/> でなければ何もしません)。</param>
	public static void CloseAndFlush(this Serilog.ILogger logger)
		=> (logger as IDisposable)?.Dispose();
}
