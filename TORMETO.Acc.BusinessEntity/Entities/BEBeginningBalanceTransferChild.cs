/*
 * Adds a BuId, a HojoId and its own CanTransfer flag to the shared transfer amounts; these rows
 * fill a BEBeginningBalanceTransfer's Children list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceTransferChild です。</summary>
    [Serializable]
    public class BEBeginningBalanceTransferChild : BEBeginningBalanceTransferBase
    {
        #region コンストラクタ

        public BEBeginningBalanceTransferChild()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public bool CanTransfer { get; set; }
        public int HojoId { get; set; }

        #endregion
    }
}
