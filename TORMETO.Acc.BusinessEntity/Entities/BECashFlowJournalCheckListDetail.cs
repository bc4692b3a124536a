/*
 * Pairs one input slip's data with a Lock flag as a row of a cash flow journal check list.
 * SlipData starts null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowJournalCheckListDetail です。</summary>
    [Serializable]
    public class BECashFlowJournalCheckListDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashFlowJournalCheckListDetail()
        {
        }

        #endregion

        #region プロパティ

        public bool Lock { get; set; }
        public BEInputSlipData SlipData { get; set; }

        #endregion
    }
}
