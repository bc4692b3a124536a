using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 制約に違反したことを示す例外です。Warning の場合、メッセージはそのまま結果に返ります。
    /// </summary>
    [Serializable]
    public class ExceptionConstraint : TormetoBCException
    {
        /// <summary>
        /// メッセージと重要度を指定して作成します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="entryType">重要度</param>
        public ExceptionConstraint(string message, EventLogEntryType entryType)
            : base(message, entryType)
        {
        }

        /// <summary>
        /// シリアル化したデータから作成します。
        /// </summary>
        protected ExceptionConstraint(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
