/*
 * Returns one BEBeginningBalance along with the exclusive lock record of each related master: Bu,
 * foreign currency, Hojo and Kmk. Each record stays null unless the caller fills it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBeginningBalanceWithOtherLockResult です。</summary>
    [Serializable]
    public class BIBeginningBalanceWithOtherLockResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBeginningBalanceWithOtherLockResult()
        {
        }

        #endregion

        #region プロパティ

        public BEExclusiveRecord ExclusiveRecordBu { get; set; }
        public BEExclusiveRecord ExclusiveRecordForeignCurrency { get; set; }
        public BEExclusiveRecord ExclusiveRecordHojo { get; set; }
        public BEExclusiveRecord ExclusiveRecordKmk { get; set; }
        public BEBeginningBalance Target { get; set; }

        #endregion
    }
}
