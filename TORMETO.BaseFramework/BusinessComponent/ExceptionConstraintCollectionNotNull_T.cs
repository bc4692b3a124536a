/*
 * Fails with the not-null message for EntityName when the Targets list is missing or holds any
 * null element.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象のリスト (ICollectionMethodContext.Targets) とその要素が指定されていることをチェックします。
    /// </summary>
    /// <typeparam name="T">対象の型</typeparam>
    public class ExceptionConstraintCollectionNotNull<T> : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintCollectionNotNull()
            : base(null)
        {
        }

        /// <summary>Targets か要素が null ならメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            // The cast throws InvalidCastException if the context does not implement
            // ICollectionMethodContext<T>; that exception is not turned into a message.
            ICollectionMethodContext<T> context = (ICollectionMethodContext<T>)methodContext;
            // An empty list passes, and a single null among many elements fails the whole check.
            if (context.Targets == null || context.Targets.Exists(target => target == null))
            {
                return ErrorMessageException.GetNotNullMessage(methodContext.EntityName);
            }
            return null;
        }
    }
}
