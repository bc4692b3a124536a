/*
 * Replaces each trial balance row's CombineFromKmkList with the accounts that its
 * CombineFromKmkIdList names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>残高試算表（BETrialBalance）の一覧にマスターを結び付けます。</summary>
    public static class BETrialBalanceExtension
    {
        #region メソッド

        /// <summary>合算元の科目IDで合算元の科目を結び付けます（見つからない科目は除きます）。</summary>
        public static void JoinWithCombineFromKmkList(this List<BETrialBalance> trialBalanceList, List<BEKmk> kmkList)
        {
            // A null list gives an empty lookup, and duplicate IDs keep the last account.
            var kmks = new Dictionary<int, BEKmk>();
            (kmkList ?? new List<BEKmk>()).ForEach(kmk => kmks[kmk.Id] = kmk);
            // The output follows the order of the ID list, and unknown IDs are dropped.
            trialBalanceList.ForEach(trialBalance =>
                trialBalance.CombineFromKmkList = trialBalance.CombineFromKmkIdList
                    .Where(kmks.ContainsKey)
                    .Select(id => kmks[id])
                    .ToList());
        }

        #endregion
    }
}
