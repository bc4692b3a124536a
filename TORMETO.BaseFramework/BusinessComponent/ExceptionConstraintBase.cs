/*
 * Runs one rule against a BCMethodContext through Check. The subclass's Validate returns a message
 * on violation or null on success, and Check turns any message into a Warning-level
 * TormetoBCException. A message given to the constructor replaces whatever Validate returned.
 * ValidateEntity is the shared helper that subclasses use for entity content checks.
 */
using System.Diagnostics;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 例外制約の基本クラスです。違反すると TormetoBCException (Warning) を投げます。
    /// </summary>
    public abstract class ExceptionConstraintBase : IBusinessConstraint
    {
        #region フィールド

        /// <summary>
        /// Null means the message returned by Validate is used as it is.
        /// </summary>
        private readonly string m_Message;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// メッセージを指定して作成します。null なら既定のメッセージを使います。
        /// </summary>
        /// <param name="message">メッセージ</param>
        protected ExceptionConstraintBase(string message)
        {
            m_Message = message;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 制約をチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            string message = Validate(methodContext);
            if (message != null)
            {
                // Example: constructed with "X" while Validate returns "Y", the thrown message is
                // "X"; constructed with null, it is "Y".
                throw new TormetoBCException(m_Message ?? message, EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// 違反していれば既定のメッセージを、違反していなければ null を返します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>メッセージ</returns>
        protected abstract string Validate(BCMethodContext methodContext);

        /// <summary>
        /// エンティティの内容を検証し、誤りがあればメッセージを返します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        /// <param name="entityName">エンティティの名前</param>
        /// <returns>メッセージ</returns>
        protected static string ValidateEntity(object entity, string entityName)
        {
            IBusinessEntityBase target = entity as IBusinessEntityBase;
            // Anything that does not implement IBusinessEntityBase, including null, passes without
            // being checked.
            if (target == null || target.Validate())
            {
                return null;
            }
            // The result is the spec message for the entity name, a line break, and then the
            // entity's own invalid message.
            return ErrorMessageException.GetSpecMessage(entityName) + System.Environment.NewLine + target.GetInvalidMessage();
        }

        #endregion
    }
}
