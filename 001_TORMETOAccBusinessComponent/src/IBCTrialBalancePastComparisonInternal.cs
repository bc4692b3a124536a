/*
 * Internal extension of IBCTrialBalancePastComparison that adds an IsRemove check over a
 * BETrialBalancePastComparison list.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TrialBalancePastComparison] 勘定科目前年比較表の更新・照会を行うビジネスロジックです。
    /// </summary>
    internal interface IBCTrialBalancePastComparisonInternal : IBCTrialBalancePastComparison
    {
        /// <summary>
        /// Here collationType comes before shirinkDictionary, the reverse of the monthly variant,
        /// so callers must not swap them.
        /// </summary>
        bool IsRemove(BETrialBalanceAxis beAxis, List<BETrialBalancePastComparison> pastComparisonList, bool is0Yen, DatabaseCollationType collationType, Dictionary<int, bool> shirinkDictionary);
    }
}
