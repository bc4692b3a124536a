/*
 * Rejects a report or find request whose department condition names a department group that
 * expands to no members, by setting constraint error "013" on the method context. Both classes
 * skip the check when no group is named or the named target is a plain department. They also stop
 * silently when the group cannot be retrieved. Otherwise they read the expanded ID list that the
 * context has filled in. The report variant checks the single BuCondition, while the find variant
 * checks Bu1 and then Bu2.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：条件指示コレクションに部門グループが指示され、
    /// 対象部門グループ内に部門、部門グループが未登録なのチェック
    /// </summary>
    internal class ConstraintBuGroupEntryNotExists : IBusinessConstraint
    {
        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡された情報を持った
        /// コンテキストオブジェクト
        /// </param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // The context is cast to the report variant because RetrieveBu and BuGroup are read
            // from it, and the condition is read through it as BEAccCondition.
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;

            // 条件指示に部門指定していない OR 部門指定した対象が『部門』の場合
            if (condition.BuCondition.BuId == 0 || !condition.BuCondition.IsGroup)
            {
                return;     // 解除 
            }

            // 部門を取得し、大域変数へセットする
            if (!context.RetrieveBu(condition.BuCondition))
            {
                // A failed retrieval ends the check without an error, so only a group that was
                // found yet expands to nothing is reported.
                return;
            }

            // 部門グループ開集後IDが０なら該当部門データなしと判断
            if (context.BuGroup.ExpandIdList.Count == 0)
            {
                methodContext.SetConstraintError("013", "指定された部門グループには、部門または部門グループが含まれていないため、集計できません。");
                return;
            }
        }
    }

    /// <summary>
    /// ビジネス制約：条件指示に部門グループが指示は指定され、
    /// 対象部門グループ内に部門、部門グループが未登録なのチェック
    /// </summary>
    internal class ConstraintBuGroupEntryNotExistsFindCondition : IBusinessConstraint
    {
        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡された情報を持った
        /// コンテキストオブジェクト
        /// </param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // The find variant works on BCFindMethodContext, whose RetrieveBu1 and RetrieveBu2
            // fill BuGroup1 and BuGroup2 from the two search department conditions.
            BCFindMethodContext context = methodContext as BCFindMethodContext;
            BEAccFindCondition condition = context.Condition as BEAccFindCondition;

            //検索条件部門１
            // 部門指定していない OR 部門指定した対象が『部門』の場合
            if (condition.Bu1.BuId != 0 && condition.Bu1.IsGroup)
            {
                // 部門を取得し、大域変数へセットする
                if (!context.RetrieveBu1())
                {
                    // Returning here also skips the Bu2 block, so a failed Bu1 lookup leaves Bu2
                    // unchecked.
                    return;
                }

                // 部門グループ開集後IDが０なら該当部門データなしと判断
                if (context.BuGroup1.ExpandIdList.Count == 0)
                {
                    methodContext.SetConstraintError("013", "指定された部門グループには、部門または部門グループが含まれていないため、集計できません。");
                    // Returning after the Bu1 error means Bu2 is not examined, so two empty groups
                    // still produce a single "013".
                    return;
                }
            }

            //検索条件部門２
            // 部門指定していない OR 部門指定した対象が『部門』の場合
            if (condition.Bu2.BuId != 0 && condition.Bu2.IsGroup)
            {
                // 部門を取得し、大域変数へセットする
                if (!context.RetrieveBu2())
                {
                    return;
                }

                // 部門グループ開集後IDが０なら該当部門データなしと判断
                if (context.BuGroup2.ExpandIdList.Count == 0)
                {
                    methodContext.SetConstraintError("013", "指定された部門グループには、部門または部門グループが含まれていないため、集計できません。");
                    return;
                }
            }
        }
    }
}
