using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データアクセス層で発生した例外です。
    /// </summary>
    [Serializable]
    public class TormetoDAException : TormetoException
    {
        #region コンストラクタ

        /// <summary>
        /// メッセージと原因の例外を指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">原因の例外</param>
        public TormetoDAException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// メッセージを指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public TormetoDAException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// シリアル化したデータから作成します。
        /// </summary>
        protected TormetoDAException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
