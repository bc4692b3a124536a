/*
 * Fails with the not-null message for EntityName when Target is null. A message given to the
 * constructor replaces that message.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象 (Target) が指定されていることをチェックします。
    /// </summary>
    public class ExceptionConstraintNotNull : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintNotNull()
            : base(null)
        {
        }

        /// <summary>メッセージを指定して作成します。</summary>
        /// <param name="message">メッセージ</param>
        public ExceptionConstraintNotNull(string message)
            : base(message)
        {
        }

        /// <summary>Target が null ならメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            // Only a null reference fails here; the content of Target is not inspected.
            return methodContext.Target == null ? ErrorMessageException.GetNotNullMessage(methodContext.EntityName) : null;
        }
    }
}
