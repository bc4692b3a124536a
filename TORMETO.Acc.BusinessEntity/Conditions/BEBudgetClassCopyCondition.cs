/*
 * Serializable condition holding two BEBudgetClass references, a copy source and a copy
 * destination. Both are null until assigned, and nothing here checks that they differ.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetClassCopyCondition です。</summary>
    [Serializable]
    public class BEBudgetClassCopyCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetClassCopyCondition()
        {
        }

        #endregion

        #region プロパティ

        public BEBudgetClass CopyDestination { get; set; }
        public BEBudgetClass CopySource { get; set; }

        #endregion
    }
}
