/*
 * Holds the list of cash flow item ids to output and checks that the list is present.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CashFlowItemOutputCondition です。</summary>
    [Serializable]
    public class CashFlowItemOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> CashFlowItemIdList { get; set; } = new List<int>();

        #endregion

        #region メソッド

        /// <summary>出力するキャッシュ・フロー項目の一覧が指定されているかを検証します。</summary>
        public bool Validate(bool value)
        {
            // Only null is rejected: an empty list returns true, as does any list with ids.
            return CashFlowItemIdList != null;
        }

        #endregion
    }
}
