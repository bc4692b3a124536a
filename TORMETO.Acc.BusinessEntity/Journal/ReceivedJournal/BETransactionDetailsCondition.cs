using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BETransactionDetailsCondition です。</summary>
    [Serializable]
    public class BETransactionDetailsCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETransactionDetailsCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Holds a single int value, not a collection.
        /// </summary>
        public int MLAccountInfos { get; set; }
        public IntDate PeriodDate { get; set; }

        #endregion
    }
}
