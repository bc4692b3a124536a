/*
 * Checks each element of Targets with ValidateEntity and reports only the first invalid element's
 * message.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象のリスト (ICollectionMethodContext.Targets) の各要素の内容が正しいことをチェックします。
    /// </summary>
    /// <typeparam name="T">対象の型</typeparam>
    public class ExceptionConstraintCollectionSpec<T> : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintCollectionSpec()
            : base(null)
        {
        }

        /// <summary>誤りのある要素があればメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            // A null Targets is not caught here and ends in a NullReferenceException;
            // ExceptionConstraintCollectionNotNull is the constraint that reports that case as a
            // message. An empty list passes.
            foreach (T target in ((ICollectionMethodContext<T>)methodContext).Targets)
            {
                // Elements that are null or do not implement IBusinessEntityBase pass.
                string message = ValidateEntity(target, methodContext.EntityName);
                if (message != null)
                {
                    return message;
                }
            }
            return null;
        }
    }
}
