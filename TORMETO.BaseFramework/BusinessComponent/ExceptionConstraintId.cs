namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 既存の対象 (修正・取得・削除) の ID の行があることをチェックし、その行を Source に取得します。
    /// </summary>
    public class ExceptionConstraintId : ExceptionConstraintBase
    {
        /// <summary>メッセージを指定して作成します。</summary>
        /// <param name="message">メッセージ</param>
        public ExceptionConstraintId(string message)
            : base(message)
        {
        }

        /// <summary>対象の ID の行を取得できなければメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            return !methodContext.RetrieveHelper(false) ? ErrorMessageException.GetExistMasterIdMessage(methodContext.EntityName, methodContext.Target) : null;
        }
    }
}
