/*
 * Internal extension of IBCTrialBalanceMonthly that adds a single removal check on a
 * BETrialBalanceAxis.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TrialBalanceMonthly] 勘定科目月次推移表の更新・照会を行うビジネスロジックです。
    /// </summary>
    internal interface IBCTrialBalanceMonthlyInternal : IBCTrialBalanceMonthly
    {
        /// <summary>
        /// The argument order differs from IsRemove on IBCTrialBalancePastComparisonInternal: here
        /// the dictionary comes before collationType.
        /// </summary>
        bool IsRemove(BETrialBalanceAxis beAxis, List<BETrialBalanceMonthly> monthlyList, bool is0Yen, Dictionary<int, bool> shirinkDictionary, DatabaseCollationType collationType);
    }
}
