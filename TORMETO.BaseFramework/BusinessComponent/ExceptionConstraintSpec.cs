/*
 * Runs ValidateEntity on Target under EntityName, so the result is either null or the spec message
 * plus the entity's invalid message.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象 (Target) の内容が正しいことを IBusinessEntityBase.Validate でチェックします。
    /// </summary>
    public class ExceptionConstraintSpec : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintSpec()
            : base(null)
        {
        }

        /// <summary>メッセージを指定して作成します。</summary>
        /// <param name="message">メッセージ</param>
        public ExceptionConstraintSpec(string message)
            : base(message)
        {
        }

        /// <summary>Target の内容に誤りがあればメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            // A null Target, or one that does not implement IBusinessEntityBase, is not rejected
            // here; ExceptionConstraintNotNull is the constraint that fails on null.
            return ValidateEntity(methodContext.Target, methodContext.EntityName);
        }
    }
}
