/*
 * Carries a header id, an IncludesBSIncome flag and an int OutputSheetType as the arguments for
 * getting trial balance patterns.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalancePatternGetCondition です。</summary>
    [Serializable]
    public class BETrialBalancePatternGetCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalancePatternGetCondition()
        {
        }

        #endregion

        #region プロパティ

        public int HeaderId { get; set; }
        public bool IncludesBSIncome { get; set; }
        public int OutputSheetType { get; set; }

        #endregion
    }
}
