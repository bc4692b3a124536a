/*
 * Defines two exception types for the hub library, one under the authorization exception and one
 * under the general hub exception; each constructor forwards a message and an optional inner
 * exception to its base.
 */
using System;
using System.Diagnostics;

namespace TORMETO.Hub
{
	/// <summary>
	/// tormeto-hubクラスライブラリで認証されていない場合に発生した例外。
	/// </summary>
	public class TormetoHubNotAuthorizationException : TormetoHubAuthorizationException
	{
		/// <summary>
		/// Applies only when the caller omits the message argument; an explicit null is passed to
		/// the base unchanged.
		/// </summary>
		private const string DEFAULT_MESSAGE = "認証されていません。";

		/// <summary>
		/// TormetoHubNotAuthorizationExceptionのインスタンスを作成。
		/// </summary>
		public TormetoHubNotAuthorizationException(string message = DEFAULT_MESSAGE, Exception innerException = default)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// ぴったりアシストHUBに接続した際に受信したデータが予期した形式とは異なる場合に発生する例外。
	/// </summary>
	[DebuggerDisplay("Message = {Message}")]
	public class TormetoHubInvalidResponseException : TormetoHubException
	{
		/// <summary>
		/// Default message for replies in an unexpected format, used under the same
		/// omitted-argument rule as above.
		/// </summary>
		private const string DEFAULT_MESSAGE = "応答データは予期せぬ形式です。";

		/// <summary>
		/// TormetoHubInvalidResponseExceptionクラスの新しいインスタンスを初期化。
		/// </summary>
		public TormetoHubInvalidResponseException(string message = DEFAULT_MESSAGE, Exception innerException = default)
			: base(message, innerException)
		{
		}
	}
}
