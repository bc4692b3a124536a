/*
 * Shared body for every master's bulk tax-class update: each context passes itself and a
 * data-access delegate. It adds a constraint that takes all locks and checks the constraints, then
 * either returns the error result with the locking user or runs the delegate and unlocks.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Master
{
    /// <summary>
    /// 課税仕入の8％軽減税率対応で、マスタの消費税区分を一括で更新する処理の共通部分です。
    /// </summary>
    internal static class Update8PercentTaxClassExecutor
    {
        /// <summary>
        /// すべてのロックを取ってから更新し、ロックを解除します。
        /// ロックを取れないときはロック中のユーザーを返します。
        /// </summary>
        /// <param name="methodContext">マスタのメソッドコンテキスト</param>
        /// <param name="update">消費税区分の更新（データアクセス）</param>
        /// <returns>実行結果</returns>
        internal static AccBusinessResult Execute(BCMethodContext methodContext, Action update)
        {
            // The constraint is appended to the context's list, so it is checked together with any
            // constraints already added there.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            AccBusinessResult result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // The lock holder is copied onto the result so the caller can report who is
                // blocking the update.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // Unlock below runs only when this delegate returns normally.
            update();

            // On success, the same result object that came from the constraint check is returned.
            methodContext.Unlock();
            return result;
        }
    }
}
