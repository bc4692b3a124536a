/*
 * A lock constraint that locks every target through LockAll instead of one key, and reuses the
 * base class's error setting.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// LockName のすべての対象を排他ロックします。ほかの利用者がどれかをロックしていれば制約エラー (500) にします。
    /// </summary>
    public class ConstraintBeginAllLocks : ConstraintBeginLock
    {
        /// <summary>制約をチェックします。</summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public override void Check(BCMethodContext methodContext)
        {
            // Any target that cannot be locked fails the whole check with constraint code 500.
            if (!methodContext.LockAll())
            {
                SetLockError(methodContext);
            }
        }
    }
}
