/*
 * Extends the shared transfer amounts with a KmkId, a CanTransfer flag and a list of child rows
 * carrying Bu and Hojo IDs; Children starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceTransfer です。</summary>
    [Serializable]
    public class BEBeginningBalanceTransfer : BEBeginningBalanceTransferBase
    {
        #region コンストラクタ

        public BEBeginningBalanceTransfer()
        {
        }

        #endregion

        #region プロパティ

        public bool CanTransfer { get; set; }
        public List<BEBeginningBalanceTransferChild> Children { get; set; } = new List<BEBeginningBalanceTransferChild>();
        public int KmkId { get; set; }

        #endregion
    }
}
