using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ファイルの入出力で発生した例外です。
    /// </summary>
    [Serializable]
    public class TormetoFileIOException : TormetoException
    {
        #region コンストラクタ

        /// <summary>
        /// メッセージと原因の例外を指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">原因の例外</param>
        public TormetoFileIOException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// メッセージを指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public TormetoFileIOException(string message)
            : base(message)
        {
        }

        #endregion
    }
}
