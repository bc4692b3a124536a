/*
 * Carries the BEBeginningBalanceTransfer rows, a CanTransfer flag and the exclusive lock record
 * for one beginning balance transfer. Target starts empty, and the flag defaults to false.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBeginningBalanceTransferResult です。</summary>
    [Serializable]
    public class BIBeginningBalanceTransferResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBeginningBalanceTransferResult()
        {
        }

        #endregion

        #region プロパティ

        public bool CanTransfer { get; set; }
        public BEExclusiveRecord ExclusiveRecord { get; set; }
        public List<BEBeginningBalanceTransfer> Target { get; set; } = new List<BEBeginningBalanceTransfer>();

        #endregion
    }
}
