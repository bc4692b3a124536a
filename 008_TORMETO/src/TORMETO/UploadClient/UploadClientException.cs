/*
 * Exception type that carries a message and an optional underlying cause, with no other state.
 */
using System;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アプリケーションのロジック層で発生させることを想定した「予期されている業務エラー」を表す例外です。
    /// </summary>
    public class UploadClientException : Exception
    {
        /// <summary>
        /// Both arguments pass unchanged to Exception; omitting innerException leaves it null.
        /// </summary>
        public UploadClientException(string message, Exception? innerException = null) : base(message, innerException)
        {
        }
    }
}
