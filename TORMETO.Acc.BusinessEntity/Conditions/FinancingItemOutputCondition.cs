/*
 * Holds the list of financing item ids to output and checks that the list is present.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FinancingItemOutputCondition です。</summary>
    [Serializable]
    public class FinancingItemOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> FinancingItemIdList { get; set; } = new List<int>();

        #endregion

        #region メソッド

        /// <summary>出力する資金繰計算項目の一覧が指定されているかを検証します。</summary>
        public bool Validate(bool value)
        {
            // Only null is rejected: an empty list returns true, as does any list with ids.
            return FinancingItemIdList != null;
        }

        #endregion
    }
}
