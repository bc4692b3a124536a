namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 新しく作成する対象に ID が指定されていないことをチェックします。
    /// </summary>
    public class ExceptionConstraintId : ExceptionConstraintBase
    {
        /// <summary>メッセージを指定して作成します。</summary>
        /// <param name="message">メッセージ</param>
        public ExceptionConstraintId(string message)
            : base(message)
        {
        }

        /// <summary>対象の ID が 0 でなければメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            return methodContext.GetTargetId() != 0 ? ErrorMessageException.GetExistMasterIdMessage(methodContext.EntityName, methodContext.Target) : null;
        }
    }
}
