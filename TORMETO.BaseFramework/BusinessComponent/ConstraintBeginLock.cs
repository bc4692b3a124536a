/*
 * Tries to lock the context's target key; on failure it records constraint error 500 with a
 * message naming the entity and the user holding the lock. Subclasses override Check to change
 * what is locked, as the all-targets variant does.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 対象を排他ロックします。ほかの利用者がロックしていれば制約エラー (500) にします。
    /// ロックはメソッドコンテキストの Unlock で解除します。
    /// </summary>
    public class ConstraintBeginLock : IBusinessConstraint
    {
        /// <summary>ロックできなかったときの制約コードです。</summary>
        public const string LockErrorCode = "500";

        /// <summary>制約をチェックします。</summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public virtual void Check(BCMethodContext methodContext)
        {
            // The key to lock comes from the context's GetLockTargetKey.
            if (!methodContext.Lock(methodContext.GetLockTargetKey()))
            {
                SetLockError(methodContext);
            }
        }

        /// <summary>
        /// ロックできなかったときの制約エラーを設定します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        protected static void SetLockError(BCMethodContext methodContext)
        {
            // With no recorded lock holder, the message gets an empty user name; otherwise the
            // name is looked up through the common system-user component.
            string user = methodContext.ExclusiveLockUser == null ? string.Empty : BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(methodContext.ExclusiveLockUser);
            // The message uses EntityName, which for master contexts is MasterName.
            methodContext.SetConstraintError(LockErrorCode, ErrorMessageConstraint.GetLockMessage1(methodContext.EntityName, user));
        }
    }
}
