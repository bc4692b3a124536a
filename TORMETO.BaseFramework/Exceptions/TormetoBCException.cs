/*
 * Business-component exception that carries an EventLogEntryType severity. The parameterless and
 * message-only constructors both chain to the message-and-severity constructor with Error, so
 * Error is the default severity.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスコンポーネントの処理で発生した例外です。Warning の例外は利用者へのメッセージとして結果に返します。
    /// </summary>
    [Serializable]
    public class TormetoBCException : TormetoException
    {
        #region プロパティ

        /// <summary>
        /// 例外の重要度を取得します。
        /// </summary>
        public EventLogEntryType EntryType { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 既定のメッセージで作成します。
        /// </summary>
        public TormetoBCException()
            : this(null, EventLogEntryType.Error)
        {
        }

        /// <summary>
        /// メッセージを指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public TormetoBCException(string message)
            : this(message, EventLogEntryType.Error)
        {
        }

        /// <summary>
        /// メッセージと重要度を指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="entryType">重要度</param>
        public TormetoBCException(string message, EventLogEntryType entryType)
            : base(message)
        {
            // This is the only constructor that sets EntryType; the other two public constructors
            // reach it through chaining.
            EntryType = entryType;
        }

        /// <summary>
        /// シリアル化したデータから作成します。
        /// </summary>
        protected TormetoBCException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
