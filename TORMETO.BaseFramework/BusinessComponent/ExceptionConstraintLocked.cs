/*
 * Fails with the not-locked message unless ConstraintLocked.IsCallerLocking reports that the
 * caller holds the lock.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 呼び出し元が対象のロック (AllIdLocked ならすべての対象のロック) を持っていることをチェックします。
    /// </summary>
    public class ExceptionConstraintLocked : ExceptionConstraintBase
    {
        /// <summary>既定のメッセージで作成します。</summary>
        public ExceptionConstraintLocked()
            : base(null)
        {
        }

        /// <summary>すべての対象のロックを求めるかどうかを取得または設定します。</summary>
        public bool AllIdLocked { get; set; }

        /// <summary>ロックを持っていなければメッセージを返します。</summary>
        protected override string Validate(BCMethodContext methodContext)
        {
            // AllIdLocked is read at check time, so setting it after construction changes every
            // later Check.
            return ConstraintLocked.IsCallerLocking(methodContext, AllIdLocked) ? null : ErrorMessageException.GetNotLocked;
        }
    }
}
