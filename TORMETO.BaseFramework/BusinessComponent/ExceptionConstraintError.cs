/*
 * Carries an IBusinessConstraintError as a Warning-level TormetoBCException, keeping the error's
 * message as the exception message and its code in Code.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 制約エラーを例外として投げるときの例外です。
    /// MethodException の変換で、エラーコードの末尾 3 桁を制約コードにした結果になります。
    /// </summary>
    [Serializable]
    public class ExceptionConstraintError : TormetoBCException
    {
        /// <summary>
        /// 制約エラーを指定して作成します。
        /// </summary>
        /// <param name="error">制約エラー</param>
        public ExceptionConstraintError(IBusinessConstraintError error)
            : base(error.Message, EventLogEntryType.Warning)
        {
            // Code can only be set here, so it stays fixed for the life of the exception. A null
            // error throws before this line, because the base arguments read error.Message.
            Code = error.Code;
        }

        /// <summary>
        /// シリアル化したデータから作成します。
        /// </summary>
        protected ExceptionConstraintError(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>制約コードを取得します。</summary>
        public string Code { get; private set; }
    }
}
